/*
 * Runs the gang-war declaration window, which has two views: the gangs already in declarations,
 * and the list of gangs that can be challenged, with a name search. Opening shows the first view
 * and requests its list. GANG_LIST events, keyed on the UID flags, refresh whichever view is
 * active from ServerDataCache. A successful declaration removes that gang from the apply list.
 * Rows call back through the static Instance to open the war-notice box, whose send step checks a
 * diamond-item cost. Close steps back from the apply view before it closes the form.
 */
using UnityEngine;
using ZalleVik;
using System.Collections.Generic;

/// <summary>
/// 帮派战之帮派宣战
/// </summary>
public class GangFightDeclareForm : TableForm
{
    /// <summary>
    /// Set in Awake so item slots can reach the live form to open the war-notice input.
    /// </summary>
    private static GangFightDeclareForm mInstance;

    public UILabel formTitle;

    //宣战信息
    public GameObject DeclareInfoObj;
    public UIItemGrid DeclareInfoGrid;
    public GameObject noDeclareInfo;

    public GameObject GauntletApplyObj;
    public UIItemGrid applyInfoGrid;
    public GameObject noApplyInfo;
    public UIInput inputName;

    //战报
    public GameObject fightBookTip;
    public UILabel fightBookTitle;
    public UIInput fightBookInput;

    /// <summary>
    /// Gang targeted by the war notice, set by OpenSendFightBook and read when the notice is sent.
    /// A value of 0 blocks sending.
    /// </summary>
    private uint gangSendFightBookId;

    /// <summary>
    /// Copy of the cached gang list for the apply view, so entries can be removed locally after a
    /// successful declaration.
    /// </summary>
    List<UIItemData> gangListTemp = new List<UIItemData>();

    public Transform[] buttons;

    public static GangFightDeclareForm Instance
    {
        get
        {
            return mInstance;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        DataManager.ChangeButton(buttons);

        mInstance = this;
    }

    public override bool ReOpen()
    {
        return true;
    }

    void OnSelfAttributeChanged( uint attId )
    {
        if( !gameObject.activeInHierarchy )
        {
            return;
        }

        if( attId == ( uint )AttributeId.ATT_MONEY_MONEY_BIND 
         || attId == ( uint )AttributeId.ATT_MONEY_MONEY_CARD
         || attId == ( uint )AttributeId.ATT_MONEY_MONEY_NOBIND )
        {
            RefreshCurrencyNum();
        }
    }

    protected override void OnOpen()
    {
        base.OnOpen();

        // Paired with the unsubscribe in OnClose, so the currency labels update only while the
        // form is open.
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += OnSelfAttributeChanged;

        formTitle.text = DataManager.GetStringLangById(520000545);

        DeclareInfoObj.SetActive(true);
        DeclareInfoGrid.DataProvider = null;
        noDeclareInfo.SetActive(false);

        GauntletApplyObj.SetActive(false);
        fightBookTip.SetActive(false);

        Hero.MyHero.GameServerSession.m_GangHandler.SendGangList(0, 0, string.Empty, eGangListFilter.eTypeGauntAll);

        RefreshCurrencyNum();
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        if (args.Type == MPETypes.GANG_LIST)
        {
            uint type = (uint)args.UID;
            // A UID with the 0x4 or 0x8 bit set refreshes the declaration view. The exact values
            // 16 or 1 refresh the apply view instead.
            if ((type & 0x00000004) != 0 || (type & 0x00000008) != 0)
            {
                RefreshData();
            }
            else if (type == 16 || type == 1)
            {
                RefreshTipData();
            }
        }

        if (args.Type == MPETypes.GANG_GAUNTLET_SUC)
        {
            //发送宣战成功消息
            if (GauntletApplyObj.activeSelf)
            {
                uint gangId = (uint)args.UID;

                //刷新宣战信息列表
                foreach (GangInformation gang in gangListTemp)
                {
                    // The loop breaks right after Remove, because continuing to enumerate a
                    // modified List throws.
                    if (gang.Id == gangId)
                    {
                        gangListTemp.Remove(gang);
                        break;
                    }
                }

                if (gangListTemp.Count == 0)
                {
                    noApplyInfo.SetActive(true);
                    applyInfoGrid.DataProvider = null;
                }
                else
                {
                    noApplyInfo.SetActive(false);
                    applyInfoGrid.DataProvider = gangListTemp;
                    applyInfoGrid.GetComponent<UIScrollView>().ResetPosition();
                }
            }
        }
    }

    private void RefreshData()
    {
        if (DeclareInfoObj.activeSelf)
        {
            if (ServerDataCache.Instance._gangGauntletList.Count == 0)
            {
                noDeclareInfo.SetActive(true);
                DeclareInfoGrid.gameObject.SetActive(false);
            }
            else
            {
                noDeclareInfo.SetActive(false);
                DeclareInfoGrid.gameObject.SetActive(true);
                // The cached list is sorted in place with CompareGangList before it is shown.
                ServerDataCache.Instance._gangGauntletList.Sort(CompareGangList);
                DeclareInfoGrid.DataProvider = ServerDataCache.Instance._gangGauntletList;
                DeclareInfoGrid.GetComponent<UIScrollView>().ResetPosition();
            }
        }
    }

    private int CompareGangList(UIItemData a, UIItemData b)
    {
        GangInformation _itemDataA = (GangInformation)a;
        GangInformation _itemDataB = (GangInformation)b;

        // Gangs whose gauntletedInfo contains our own gang id sort first. Inside each group,
        // higher levels come first. For example, A holding the entry and B not returns -1, so A
        // comes first. Two gangs in the same group with levels 3 and 7 put the level-7 gang first.
        if (_itemDataB.gauntletedInfo.ContainsKey(Hero.MyHero.m_gang.m_gangInfo.Id))
        {
            if (_itemDataA.gauntletedInfo.ContainsKey(Hero.MyHero.m_gang.m_gangInfo.Id))
            {
                if (_itemDataB.level > _itemDataA.level)
                {
                    return 1;
                }
                else if (_itemDataB.level < _itemDataA.level)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 1;
            }
        }
        else
        {
            if (!_itemDataA.gauntletedInfo.ContainsKey(Hero.MyHero.m_gang.m_gangInfo.Id))
            {
                if (_itemDataB.level > _itemDataA.level)
                {
                    return 1;
                }
                else if (_itemDataB.level < _itemDataA.level)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
            else
                return -1;
        }
    }

    private void RefreshTipData()
    {
        if (GauntletApplyObj.activeSelf)
        {
            gangListTemp.Clear();
            // The list is rebuilt from the cache each time, discarding earlier local removals.
            ServerDataCache.Instance._gangInfoList.ForEach(i => { gangListTemp.Add(i); });

            if (gangListTemp.Count == 0)
            {
                noApplyInfo.SetActive(true);
                applyInfoGrid.DataProvider = null;
            }
            else
            {
                noApplyInfo.SetActive(false);
                applyInfoGrid.DataProvider = gangListTemp;
                applyInfoGrid.GetComponent<UIScrollView>().ResetPosition();
            }
        }
    }

    protected override void OnClose()
    {
        base.OnClose();

        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= OnSelfAttributeChanged;
    }

    protected override void OnReset()
    {
        base.OnReset();
    }

    void OnClickGauntletApplyList()
    {
        if (!GauntletApplyObj.activeSelf)
        {
            formTitle.text = DataManager.GetStringLangById(520000546);

            DeclareInfoObj.SetActive(false);
            GauntletApplyObj.SetActive(true);

            // Clearing the grid and hiding the empty hint right away avoids showing stale rows
            // until the server replies.
            applyInfoGrid.DataProvider = null;
            noApplyInfo.SetActive(false);
        }

        Hero.MyHero.GameServerSession.m_GangHandler.SendGangList(0, 0, string.Empty, eGangListFilter.eTypeNoInGauntletAndGauntleted);
    }

    void OnClickSearch()
    {
        string name = inputName.value.Trim();
        if (name == string.Empty)
        {
            return;
        }

        // Searches by trimmed name, with 10 passed as the second argument. The reply arrives as a
        // GANG_LIST event.
        Hero.MyHero.GameServerSession.m_GangHandler.SendGangList(0, 10, name, eGangListFilter.eTypeNone);
    }

    //设置战报信息
    public void OpenSendFightBook(uint gangId)
    {
        gangSendFightBookId = gangId;
        fightBookTip.SetActive(true);
        fightBookInput.value = string.Empty;
    }

    void OnClickSendFightBook()
    {
        string name = fightBookInput.value.Trim();
        if (name == string.Empty)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001352), true);
            return;
        }

        if (gangSendFightBookId == 0)
        {
            return;
        }

        // Sending costs at least 20 diamond items. When short, the buy form opens for the
        // difference, so holding 5 requests 15.
        if (Hero.MyHero.GetMoney( (uint)CurrencyType.eDiamondItem ) < 20)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001278), true);

            BuyForm buy = MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BUY) as BuyForm;
            buy.Show((uint)CurrencyType.eDiamondItem, (int)BuyType.BUY_DIAMONDITEM, (uint)(20 - Hero.MyHero.GetMoney((uint)CurrencyType.eDiamondItem)));

            return;
        }

        Hero.MyHero.GameServerSession.m_GangHandler.SendGangGauntletMsg(gangSendFightBookId, name);
        // The input box is hidden right after sending; success is not awaited.
        fightBookTip.SetActive(false);
    }

    void OnClickCloseFightBookTip()
    {
        fightBookTip.SetActive(false);
    }

    void OnClickClose()
    {
        // In the apply view, close returns to the declaration view and re-shows its list. The form
        // itself closes only from the declaration view.
        if (GauntletApplyObj.activeSelf)
        {
            formTitle.text = DataManager.GetStringLangById(520000545);

            DeclareInfoObj.SetActive(true);
            GauntletApplyObj.SetActive(false);

            RefreshData();
        }
        else
        {
            Form.SafeClose(this);
        }
    }
}
