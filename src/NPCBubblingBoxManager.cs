/*
 * Shows speech bubbles over NPCs as forms under HintUILayer and remembers each one, so that
 * CloseForm can close them all together.
 */
using System.Collections.Generic;
using ZalleVik;

public class NPCBubblingBoxManager
{
    private static NPCBubblingBoxManager mInstance = new NPCBubblingBoxManager();
    public static NPCBubblingBoxManager Instance
    {
        get { return mInstance; }
    }

    private List<NPCBubblingBox> m_Boxes = new List<NPCBubblingBox>();

    public void PopMsgBox(string text, LocatableController npc, float time)
    {
        // Nothing is shown without an NPC or a hint layer.
        if (npc == null || HintUILayer.Instance == null)
        {
            return;
        }
        NPCBubblingBox box = FormManager.Instance.GetForm("NPCBubblingBox", HintUILayer.Instance.gameObject) as NPCBubblingBox;
        if (box == null)
        {
            return;
        }
        // Contains keeps each box listed once, even if GetForm returns one that is already
        // tracked.
        if (!m_Boxes.Contains(box))
        {
            m_Boxes.Add(box);
        }
        box.gameObject.layer = FormManager.Instance.ActiveLayerMask;
        box.Open();
        box.ShowBox(text, npc, time);
    }

    public void CloseForm()
    {
        for (int i = 0; i < m_Boxes.Count; i++)
        {
            if (m_Boxes[i] != null)
            {
                m_Boxes[i].Close();
            }
        }
        // Closed boxes stay in the list; only destroyed ones, which Unity compares equal to null,
        // are dropped.
        m_Boxes.RemoveAll(b => b == null);
    }
}
