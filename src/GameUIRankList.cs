/*
 * Hosts the ranking tabs: each tab button asks the server for a ranking list, and the matching
 * load event switches the sub-table and description text. Awake sets the static instance, Start
 * subscribes the event handler to MPEventManager, and OnDestroy removes it and clears the
 * instance. Opening selects the DengJi toggle and requests list 0.
 */
using UnityEngine;
using ZalleVik;

public class GameUIRankList : TableForm
{
	
    /// <summary>
    /// Stays null until Awake runs and returns to null in OnDestroy.
    /// </summary>
    private static GameUIRankList mIntance = null;

    public static GameUIRankList Instance
    {
        get
        {
            return mIntance;
        }
    }

	public UILabel  m_lbl_desc;
    public GameObject m_btn_dengji;

    public GameObject m_go_help;

    protected override void Start ()
    {
		base.Start();

        // Paired with the removal in OnDestroy. Removing a new delegate works because delegates
        // compare equal by target and method.
        MPEventManager.Instance.onMPEvent += new MPEventManager.OnEventHandler(OnMPEventHandler);
    }

    protected override void Awake()
    {
        base.Awake();

        mIntance = this;
    }
    
    private void OnDestroy()
    {
        MPEventManager.Instance.onMPEvent -= new MPEventManager.OnEventHandler(OnMPEventHandler);
        mIntance = null;
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_RANK;
    }

    protected override void OnOpen()
    {
        // Setting the toggle marks the DengJi tab selected. The request goes through
        // Hero.MyHero.GameServerSession, while the buttons use GameSession.Instance.
        m_btn_dengji.gameObject.GetComponent<UIToggle>().value = true;
        Hero.MyHero.GameServerSession.SendGetRankingList(0);
    }

	protected override void OnMPEventHandler(MPEventArgs args)
	{
		if ( !gameObject.activeSelf)
			return;
		
		// Each load event names the sub-table to show and sets the matching description; events
		// not listed leave the view unchanged.
		switch(args.Type)
		{
		    case MPETypes.ZHANLI_RANKLIST_LOAD_LIST:
				SetNextTable("ZhanliRankListView", false);
				m_lbl_desc.text = DataManager.GetStringLangById(400000213);
			break;
			case MPETypes.CAIFU_RANKLIST_LOAD_LIST:
				SetNextTable("CaifuRankListView", false);
				m_lbl_desc.text = DataManager.GetStringLangById(400000214);
			break;
			case MPETypes.DENGJI_RANKLIST_LOAD_LIST:
				SetNextTable("DengJiRankListView", false);
				m_lbl_desc.text = DataManager.GetStringLangById(30000411);
			break;
		    case MPETypes.JIANGSHAN_ZONGHE_RANKLIST_LOAD_LIST:
				SetNextTable("JiangshanRankListView", false);
				m_lbl_desc.text = DataManager.GetStringLangById(400000215);
			break;
		    case MPETypes.JIANGSHAN_JIANDUAN_RANKLIST_LOAD_LIST:
				SetNextTable("JianduanRankListView",false);
				m_lbl_desc.text = DataManager.GetStringLangById(400000216);
			break;
		    case MPETypes.MEILI_RANKLIST_LOAD_LIST:
				SetNextTable("MeiliRankListView", false);
				m_lbl_desc.text = DataManager.GetStringLangById(400000217);
			break;
		    case MPETypes.SHENBING_RANKLIST_LOAD_LIST:
				SetNextTable("ShenbingRankListView", false);
				m_lbl_desc.text = DataManager.GetStringLangById(400000218);
			break;
		    case MPETypes.VILLAIN_RANKLIST_LOAD_LIST:
				SetNextTable("VillainRankListView", false);
				m_lbl_desc.text = DataManager.GetStringLangById(400000220);
			break;
		}
	}
	#region Button's Click Event
    ///<summary>
    ///关闭界面
    ///</summary>
    void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_RANK);
    }

    /// <summary>
    /// Tab buttons only send the request; the view changes when the load event reaches
    /// OnMPEventHandler.
    /// </summary>
    void OnClickDengJi()
    {
        GameSession.Instance.SendGetRankingList(0);
    }

    void OnClickZhanli()
    {
        GameSession.Instance.SendGetRankingList(1);
    }

    void OnClickJiangshan()
    {
        GameSession.Instance.SendGetRankingList(2);
    }

    void OnClickJianduan()
    {
        GameSession.Instance.SendGetRankingList(3);
    }

    void OnClickCaifu()
    {
        GameSession.Instance.SendGetRankingList(4);
    }
    /// <summary>
    /// The help panel is toggled locally without a server request.
    /// </summary>
    void OnClickShowHelp()
    {
        NGUITools.SetActive(m_go_help, true);
    }
    void OnClickCloseHelp()
    {
        NGUITools.SetActive(m_go_help, false);
    }
	#endregion
}
