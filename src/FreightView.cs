/*
 * Shows a gang freight panel: item data in a grid, a fill count, a timer label refreshed every
 * second, and a completion button. ReadData stores the list and a self flag, and OnReset redraws
 * the labels, button and grid from them. Opening always selects the self view, which shows the
 * count, timer and button; the other view hides them. Server events update a times label, redraw
 * on item changes, and reload the list from the gang handler when gang goods change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZalleVik;

public class FreightView : TableForm
{
	/// <summary>
	/// Set in Awake to the most recently woken panel.
	/// </summary>
	public static FreightView Instance;
    public UILabel[] lblinfo = new UILabel[3];
    public UIItemGrid gridInfo;
    public UIButton btn;
    public uint[] m_num;

    bool m_bSelf;
	List<UIItemData> m_lstData;


	protected override void Awake()
	{
		base.Awake ();
        Instance = this;
	}

    public void ReadData(bool bSelf, List<UIItemData> data, uint[] num)
    {
        m_bSelf = bSelf;
        m_lstData = data;
        Dirty(true);
    }

    private void OnClickComFill()
    {
        // Fills below 5 do nothing, matching the button style chosen in OnReset.
        if (m_bSelf && GameSession.Instance.m_GangHandler.m_numFill >= 5)
        {
            // At 8 fills it completes at once; for 5 to 7 it asks for confirmation first, and
            // Cancel leaves the panel open.
            if (GameSession.Instance.m_GangHandler.m_numFill == 8)
            {
                GameSession.Instance.m_GangHandler.SendGangGoodsComplete();
                OnClickClose();
            }
            else
            {
                MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(98307024), DataManager.GetCommandName(CommandName.eOK), new Response((box) => { 
                    GameSession.Instance.m_GangHandler.SendGangGoodsComplete();
                    OnClickClose();
                }), DataManager.GetCommandName(CommandName.eCancel), null);

            }
        }
    }

	protected override void OnOpen ()
	{
		// Set before base.OnOpen so anything it runs sees the self view.
		m_bSelf = true;
		base.OnOpen ();
		GameSession.Instance.m_TeamHandler.SendGetHelpTimes ();
	}

    void ShowTime()
    {
        lblinfo[0].text = string.Format(DataManager.GetStringLangById(510000834), UnityHelper.TimeDiffInDay());
    }

    protected override void OnClose ()
    {
        // Also includes this panel's own components, so the repeating ShowTime call stops when the
        // panel closes.
        MonoBehaviour[] sList = GetComponentsInChildren<MonoBehaviour>();
        for (int i = 0; i < sList.Length; ++i)
        {
            sList[i].CancelInvoke();
        }
        base.OnClose ();
    }

    void OnDestroy()
    {
    }

	protected override void OnReset ()
	{
		base.OnReset ();

		// Nothing is drawn until ReadData has supplied a list.
		if (m_lstData == null)
			return;

        if (m_bSelf)
        {
            btn.gameObject.SetActive(true);
            lblinfo[2].text = string.Format(DataManager.GetStringLangById(510000835), GameSession.Instance.m_GangHandler.m_numFill);

            string btnState = GameSession.Instance.m_GangHandler.m_numFill >= 5 ? "AnNiu(Da)" : "AnNiu_2";
            UnityHelper.ShowOrHideBtn(btn, true, string.Empty, btnState);
            
            // Clears any earlier repeat so each reset leaves only one ShowTime running.
            CancelInvoke();
            InvokeRepeating("ShowTime", 0, 1);
        }
        else
        {
            // The other view hides the button and blanks the timer and fill labels.
            btn.gameObject.SetActive(false);
            CancelInvoke("ShowTime");
            lblinfo[0].text = string.Empty;
            lblinfo[2].text = string.Empty;
        }
		gridInfo.DataProvider = m_lstData;

		RefreshCurrencyNum ();
	}

	public override FormType GetFormType ()
	{
		return FormType.FORM_TYPE_FREIGHT_VIEW;
	}

	private void OnClickClose ()
	{
        ZalleVik.Form.SafeClose(FormType.FORM_TYPE_FREIGHT_VIEW);
	}


	protected override void OnMPEventHandler (MPEventArgs args)
	{
        if (!gameObject.activeSelf)
            return;

        if (args.Type == MPETypes.EVIL_PRETEND_TIMES)
        {
            if (m_bSelf)
            {
                lblinfo[1].text = DataManager.GetStringLangById(98307025);
            }
            else
            {
				// Remaining times is Params[1] minus Params[0], floored at zero: 5 and 3 give 2,
				// while 3 and 5 give 0.
				int times = int.Parse (args.Params [1].ToString()) - int.Parse(args.Params [0].ToString());
				if( times <= 0 )
					times = 0;
				lblinfo[1].text = string.Format(DataManager.GetStringLangById(510000836), times);
            }
        }
     
        if (args.Type == MPETypes.ITEM_ADD || args.Type == MPETypes.ITEM_REMOVE || args.Type == MPETypes.ITEM_UPDATE)
        {
            Dirty(true);
        }
        else if (args.Type == MPETypes.GANG_GOODS_UPDATE)
        {
            if (GameSession.Instance.m_GangHandler.m_GanggoodsState == GANGGOODS_STATE.GGS_ACTIVED)
            {
                // Members of another gang get a hint instead of a reload.
                if (Hero.MyHero.IsInOtherGang)
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100727), true);
                    
                }
                else
                {
                    // Keeps the current view mode and takes the handler's latest goods list.
                    ReadData(m_bSelf, GameSession.Instance.m_GangHandler.m_lstGangGoodsdata, GameSession.Instance.m_GangHandler.m_goodsState);
                }
            }
        }

      
	}

}
