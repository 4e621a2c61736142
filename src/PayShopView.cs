/*
 * Runs the top-up shop window. Opening it asks the server for the shop list, and PAY_SHOP_UPDATA
 * or INVESTMENT_UPDATA events rebuild m_lstGoods through PrepareData and mark the form dirty.
 * Confirming a purchase sends an order and a statistics record for goodId, stamps m_lastSendTime
 * and raises PAY_SHOP_WAIT. The wait overlay GBWait then stays up until PAY_SHOP_FINISH arrives or
 * Update sees ten seconds pass. Changes to the deposit, accumulated-spending or VIP-level
 * attributes redraw the VIP digits and progress bar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PayShopView : ZalleVik.TableForm
{
    /// <summary>
    /// Purchase-source categories; the value of m_index is sent as a uint with each order
    /// statistic.
    /// </summary>
    public enum STATIST_S
    {
        S_VIP = 0,
        S_HEAD = 1,
        S_MALL = 2,
        S_FIRSTPAY = 3,
        S_FIRSTPAYLEVEL =4,
        S_EXT0 = 5,
        S_EXT1 = 6,
        S_EXT2 = 7,
        S_GOODS1 = 8,
        S_GOODS2 = 9,
        S_GOODS3 = 10,
        S_GOODS4 = 11,
        S_GOODS5 = 12,
        S_GOODS6 = 13,
        S_GOODS7 = 14,
        S_GOODS8 = 15,
    }

    public UILabel lblGold;
    public UILabel lblSilver;
    public UILabel lblBindGold;
    public ZalleVik.UIItemGrid ShopGrid;
    public GameObject GBWait;
    public UIInput BuyNUM;
    public UIButton m_btn_plus;
    public UIButton m_btn_minus;
    public GameObject BuyForm;
    /// <summary>
    /// Product id that OnClickBuyConfirm sends with both the order and the statistic.
    /// </summary>
    [HideInInspector]
    public uint goodId;
    public uint goodStatistId;
    /// <summary>
    /// Time.time of the last order, which Update uses to time out the wait overlay.
    /// </summary>
    [HideInInspector]
    public float m_lastSendTime;

    public PayShopView.STATIST_S m_index;
    public UILabel lblviplv;
    public UILabel lblvipRate;
    public UISlider sliderVip;

    public UILabel m_lbl_vipupgradetip;

    private List<ZalleVik.UIItemData> m_lstGoods = new List<ZalleVik.UIItemData>();
    public static PayShopView mInstance;

    public class CompareByPrice : IComparer<ZalleVik.UIItemData>
    {
        /// <summary>
        /// Orders entries by ascending id; both arguments must be PayShopDef, which holds because
        /// PrepareData only adds PayShopDef entries.
        /// </summary>
        public int Compare(ZalleVik.UIItemData left, ZalleVik.UIItemData right)
        {
            var l = left as PayShopDef;
            var r = right as PayShopDef;

            if (l.id < r.id)
            {
                return -1;
            }
            else if (l.id == r.id)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
    }

    public override bool ReOpen()
    {
        return true;
    }

    protected override void Awake()
    {
        base.Awake();
        Hero.MyHero.onAttrDataChanged += myOnAtrDataChanged;

        mInstance = this;
        // Six is the starting quantity and also the floor that OnClickReduce and OnClickBuyConfirm
        // enforce.
        BuyNUM.value = "6";
    }

    protected override void Start()
    {
        // NGUI EventDelegate finds the handler by method name, so renaming OnClickAdd or
        // OnClickReduce breaks the repeat buttons without any compile error.
        m_btn_plus.gameObject.GetComponent<UIRepeatButton>().onPressListeners.Add(new EventDelegate(this, "OnClickAdd"));
        m_btn_minus.gameObject.GetComponent<UIRepeatButton>().onPressListeners.Add(new EventDelegate(this, "OnClickReduce"));
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        // The list arrives later through PAY_SHOP_UPDATA; each opening also clears any stale wait
        // overlay and closes the buy form.
        GameSession.Instance.m_PlayerTradeHandler.SendPlayerShopGetList();
        GBWait.SetActive(false);

        OnClickCloseBuy();

        ShopGrid.GetComponent<UIScrollView>().SetDragAmount(0);
    }

    
    protected override void Update()
    {
        if (GBWait.activeSelf)
        {
            // Overlay timeout: an order sent at 5.0 s hides the overlay on the first frame after
            // 15.0 s, unless PAY_SHOP_FINISH came first.
            if (Time.time - m_lastSendTime > 10.0f)
            {
                GBWait.SetActive(false);
            }
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    #region MPEvent
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events that arrive while the window is inactive are dropped rather than queued.
        if(!this.gameObject.activeSelf)
        {
            return;
        }


        if (args.Type == MPETypes.PAY_SHOP_UPDATA || args.Type == MPETypes.INVESTMENT_UPDATA)
        {
            PrepareData();
            Dirty(true);
        }
        else if (args.Type == MPETypes.PAY_SHOP_WAIT)
        {
            GBWait.SetActive(true);
        }
        else if (args.Type == MPETypes.PAY_SHOP_FINISH)
        {
            GBWait.SetActive(false);
        }
    }
    #endregion

    protected override void OnReset()
    {
        showMoney();

        // An empty list hides the grid and shows noPayText; the grid receives the list in both
        // branches.
        if(m_lstGoods.Count == 0)
        {
            this.ShopGrid.gameObject.SetActive(false);
            ShopGrid.DataProvider = m_lstGoods;
            noPayText.SetActive(true);
        }
        else
        {
            this.ShopGrid.gameObject.SetActive(true);
            ShopGrid.DataProvider = m_lstGoods;
            noPayText.SetActive(false);
        }
    }

    private void showMoney()
    {
        RefreshVipProgress();
    }

    /// <summary>
    /// Digit 1 uses a narrower sprite width (14) than every other digit (20).
    /// </summary>
    static int GetNumIconWidth(int digit)
    {
        int iw = 0;
        switch (digit)
        {
            case 1:
                iw = 14;
                break;
            default:
                iw = 20;
                break;
        }
        return iw;
    }

    public UISprite iconNum1;
    public UISprite iconNum2;

    void ShowVipLevel(uint level)
    {
        // A single digit sits at x = 3. For two digits, the tens go in iconNum2 and the ones in
        // iconNum1 at x = 10. For example, level 12 shows XingJi1 at width 14 and then XingJi2 at
        // width 20.
        if (level < 10)
        {
            iconNum2.gameObject.SetActive(false);
            iconNum1.spriteName = string.Format("XingJi{0}", level);
            iconNum1.transform.localPosition = new Vector3(3.0f, 0.0f, 0.0f);
            iconNum1.SetDimensions(GetNumIconWidth((int)level), 24);
        }
        else
        {
            iconNum2.gameObject.SetActive(true);
            iconNum2.spriteName = string.Format("XingJi{0}", level / 10);
            iconNum2.SetDimensions(GetNumIconWidth((int)level / 10), 24);

            iconNum1.spriteName = string.Format("XingJi{0}", level % 10);
            iconNum1.transform.localPosition = new Vector3(10.0f, 0.0f, 0.0f);
            iconNum1.SetDimensions(GetNumIconWidth((int)level % 10), 24);
        }
    }

    
    void RefreshVipProgress()
    {
        ShowVipLevel(Hero.MyHero.VipLevel);
        // Targets the next VIP level, capped at the maximum, so the template lookup still finds a
        // row when the hero is at the top level.
        uint viplevel = Math.Min(Hero.MyHero.VipLevel + 1, VipBenefitDef.GetMaxVipLevel());
        VipBenefitDef vipRef;
        // If the target template is missing or needs zero rmb, nothing is updated and the previous
        // slider and labels remain.
        if (VipBenefitDef.mTemplateList.TryGetValue(viplevel, out vipRef) && vipRef.needrmb != 0)
        {
            var deltaRmb = DataManager.GetNeedRmbCountForVipLevelUp(Hero.MyHero.m_adduprmb);
            if (Hero.MyHero.VipLevel == VipBenefitDef.GetMaxVipLevel())
            {
                // At the maximum level, progress is the spending above that level's requirement,
                // shown against a fixed scale of 1000000.
                deltaRmb = Hero.MyHero.m_adduprmb - DataManager.GetNeedRmbCountByVipLevel(Hero.MyHero.VipLevel);
                sliderVip.value = (float)deltaRmb / 1000000f;
                lblvipRate.text = deltaRmb + " / 1000000";
                m_lbl_vipupgradetip.text = string.Format(DataManager.GetStringLangById(98701000), viplevel);
            }
            else
            {
                // Otherwise deltaRmb is treated as the amount still missing: needrmb 500 with
                // deltaRmb 200 gives slider 0.6 and the label 300 / 500.
                sliderVip.value = (float)(vipRef.needrmb - deltaRmb) / (float)(vipRef.needrmb);
                lblvipRate.text = (vipRef.needrmb - deltaRmb).ToString() + " / " + vipRef.needrmb.ToString();
                m_lbl_vipupgradetip.text = string.Format(DataManager.GetStringLangById(98701001), deltaRmb, viplevel);
            }
        }
        
    }

    void OnDestroy()
    {
        MPEventManager.Instance.onMPEvent -= OnMPEventHandler;
        Hero.MyHero.onAttrDataChanged -= myOnAtrDataChanged;
    }

    void OnClickClose()
    {

    }

    void OnClickVipForm()
    {

    }

    public GameObject noPayText;


    void PrepareData()
    {
        // Rebuilds the list from scratch. Only entries for channel android with channelId 1 are
        // kept, and any entry tied to an investment the player already holds is skipped.
        m_lstGoods.Clear();
        foreach (System.Collections.Generic.KeyValuePair<uint, PayShopDef> it in GameSession.Instance.m_PlayerTradeHandler.m_PayShopDefDir)
        {
            if (it.Value.channelName != "android" || it.Value.channelId != 1)
                continue;

            PayShopDef itemData = new PayShopDef();
            itemData = it.Value;
            CharacterInvestment investment;
            if (it.Value.investId != 0 && Hero.MyHero.GameServerSession.m_InvestmentHandler.m_playerInvestment.TryGetValue(it.Value.investId, out investment))
            {
                continue;
            }
            m_lstGoods.Add(itemData);
        }

        m_lstGoods.Sort(new CompareByPrice());
    }

    void OnClickAdd()
    {
        try
        {
            // uint.Parse throws on empty, non-numeric, negative or overflowing text; the catch
            // then leaves the field unchanged.
            var buyNum = uint.Parse(BuyNUM.value);
            buyNum += 1;
            BuyNUM.value = buyNum.ToString();
        }
        catch (Exception)
        {
            
        }
    }

    void myOnAtrDataChanged(uint attrId)
    {
        if (!this.gameObject.activeSelf)
        {
            return;
        }


        // Only deposit, accumulated-rmb and VIP-level changes affect what this window shows.
        if (attrId == (uint)ENUM_ATTRIBUTE.EROLE_RMB_DEPOSIT
            || attrId == (uint)ENUM_ATTRIBUTE.EROLE_ADDUPRMB
            || attrId == (uint)ENUM_ATTRIBUTE.EROLE_VIPLEVEL
            )
        {
            showMoney();
            RefreshVipProgress();
        }
    }

    public void OnClickBuyConfirm()
    {
        try
        {
            // Quantities below six show a message box instead of ordering. Unparsable text falls
            // into the catch, and the buy form closes on every path.
            var buyNum = Convert.ToInt32(BuyNUM.value);
            if (buyNum >= 6)
            {
                GameSession.Instance.m_PlayerTradeHandler.SendPlayerGetOrder(goodId);

                GameSession.Instance.m_PlayerTradeHandler.SendPlayerOrderStatist((uint)mInstance.m_index, goodId);
                m_lastSendTime = Time.time;
                // PAY_SHOP_WAIT is the event that OnMPEventHandler answers by showing GBWait, and
                // m_lastSendTime starts Update's ten-second timeout.
                MPEventManager.Instance.AddNewEvent(MPETypes.PAY_SHOP_WAIT);
            }
            else
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000188), true);
            }
        }
        catch (Exception)
        {
            
        }

        OnClickCloseBuy();
    }

    void OnClickReduce()
    {
        try
        {
            var buyNum = uint.Parse(BuyNUM.value);
            // Values at or below six are left as they are: 7 becomes 6, and 6 stays 6.
            if (buyNum <= 6)
            {
                return;
            }
            buyNum -= 1;
            BuyNUM.value = buyNum.ToString();
        }
        catch (Exception)
        {
            
        }
    }

    void OnClickCloseBuy()
    {
        this.BuyForm.SetActive(false);
    }
}
