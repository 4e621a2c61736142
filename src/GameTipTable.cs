using UnityEngine;
using ZalleVik;

// The folding side panel of the main view with the quest and team tables.
public class GameTipTable : TableForm
{
    public static GameTipTable Instance;

    public GameObject content;

    private bool m_isShowed = true;

    public bool IsShowed
    {
        get { return m_isShowed; }
    }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_GAMETIP;
    }

    // Folds the panel in or out.
    public void OnClickLeftOrRight()
    {
        m_isShowed = !m_isShowed;
        if (content != null)
        {
            NGUITools.SetActive(content, m_isShowed);
        }
    }

    public void OnClickMission()
    {
        SetNextTable("QuestTable", true);
    }
}
