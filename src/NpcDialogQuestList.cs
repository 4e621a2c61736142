/*
 * Holds an NPC's GUID and its 3D GameObject, a chat id, a main quest id and a fixed array of four
 * quest entries. Clear resets only questId, questCount and gameObject.
 */
using UnityEngine;

public class NpcDialogQuestList 
    {
        public ulong objGUID;
		//3d表现的Npc
		public GameObject gameObject;
        public int chatId;
        public int questId; //主线任务ID
        public byte questCount;
        public UIQuestItemData[] questList = new UIQuestItemData[4]; 

        public NpcDialogQuestList()
        {
            
        }


        public void Clear()
        {
            questId = 0;
            questCount = 0;
            gameObject = null;
        }
    }
