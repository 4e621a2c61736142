/*
 * One row in the group picker opened from FriendTip. It shows a social group's name and, when
 * clicked, hands its group id to the open NewChangeFriendForm through ChangeGroupId.
 */
using UnityEngine;

    public class NewChangeFriendSlot : ZalleVik.UIItemSlot
    {
		public uint groupId;

        
		public SocialGroupItemData data;
        
		public UILabel lbl_name;

        public GameObject goCheck;

		protected override void OnReset()
		{
			base.OnReset();
		
			data = GetItemData<SocialGroupItemData>();            
			if (data != null)
			{
                groupId = data.groupid;
				lbl_name.text = data.groupname;                

                // OnReset only ever hides the check mark, never shows it. While the form's
                // tagetGroupId is still 0, every row starts unchecked.
                if (NewChangeFriendForm.Instance != null && NewChangeFriendForm.Instance.tagetGroupId == 0)
                {
                    goCheck.SetActive(false);
                }
                
			}
		}

        public void OnClickCheck()
        {            
            if(NewChangeFriendForm.Instance != null)
            {
                NewChangeFriendForm form = NewChangeFriendForm.Instance;
                form.ChangeGroupId(groupId);
            }
        }
    }
