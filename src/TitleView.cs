/*
 * The title panel lists every title template in the grid and shows the name, icon and set button
 * for one chosen title. OnReset keeps the title chosen last; when none has been chosen yet, it
 * shows the hero's current title as owned. PLAYER_TITLE_ADD and PLAYER_TITLE_SET events mark the
 * panel dirty. The set button asks the server to equip the chosen title.
 */
using System.Collections.Generic;
using ZalleVik;

public class TitleView : TableForm
{
    public static TitleView Instance;

    public UIItemGrid titleGrid;
    public UILabel lblTitleName;
    public UISprite sprTitleIcon;
    public UIButton btnSetTitle;

    /// <summary>
    /// 0 means no title has been chosen yet, and then m_bHave is not used by OnReset.
    /// </summary>
    private uint m_titleId;
    private bool m_bHave;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_TITLE;
    }

    public override bool ReOpen()
    {
        return true;
    }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    protected override void OnOpen()
    {
        // Instance is reassigned on every open, not only on Awake.
        Instance = this;
        base.OnOpen();
    }

    protected override void OnReset()
    {
        base.OnReset();
        List<UIItemData> titles = new List<UIItemData>();
        foreach (KeyValuePair<uint, TitleItem> kv in TitleItem.mTemplateDict)
        {
            titles.Add(kv.Value);
        }
        titleGrid.DataProvider = titles;
        // Before any choice m_titleId is 0, so the current title is shown with bHave set to true.
        ShowTitleDetail(m_titleId != 0 ? m_titleId : Hero.MyHero.m_currtitle, m_titleId != 0 ? m_bHave : true);
    }

    public void ShowTitleDetail(uint titleId, bool bHave)
    {
        m_titleId = titleId;
        m_bHave = bHave;
        TitleItem item;
        // An id missing from the table clears the name and icon and disables the button.
        if (!TitleItem.mTemplateDict.TryGetValue(titleId, out item))
        {
            lblTitleName.text = string.Empty;
            sprTitleIcon.spriteName = string.Empty;
            UnityHelper.SetBtn(btnSetTitle, false, string.Empty);
            return;
        }
        lblTitleName.text = item.designationname;
        DataManager.GetIconPath(item.appearance, sprTitleIcon, false);
        // The button is enabled only for an owned title that is not already the current one.
        UnityHelper.SetBtn(btnSetTitle, bHave && titleId != Hero.MyHero.m_currtitle, string.Empty);
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (args.Type == MPETypes.PLAYER_TITLE_ADD || args.Type == MPETypes.PLAYER_TITLE_SET)
        {
            Dirty(true);
        }
    }

    void OnClickSetTitle()
    {
        // Nothing is sent for an unowned or unset title.
        if (!m_bHave || m_titleId == 0)
        {
            return;
        }
        GameSession.Instance.SendSetTitle(Hero.MyHero.Guid, m_titleId);
    }

    void OnClickClose()
    {
        SafeClose();
    }
}
