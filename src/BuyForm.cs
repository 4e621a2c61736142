/*
 * Shows a quantity dialog for buying one shop item or for exchanging one currency into another,
 * and sends the purchase or exchange to the server on confirm. Show picks the mode: shop type 8
 * loads an exchange rate for the given currency id, and any other type looks the item up in the
 * shop templates and forces m_shopType to 6. The quantity lives in m_buyNum and is kept between 1
 * and maxCount by the text input, the slider and the plus and minus buttons. isCloseInput and
 * isCloseSlider stop each control's change handler from reacting to a value the other control just
 * wrote. When the player lacks a convertible currency, confirm stacks a second instance of this
 * form in exchange mode for the missing amount.
 */
using UnityEngine;
using System;
using ZalleVik;
using System.Collections.Generic;


/// <summary>
/// 购买表单
/// </summary>
public class BuyForm : TableForm
{
    // Show's shop types; 8 is the exchange for a missing amount, as EquipSoulForm opens it.
    public enum TYPES
    {
        Wash = 8,
    }

    #region 属性
    //----------
    public BuyForm mInstance;
    public UILabel lblGoodsName;  //< 物品名称
    public UILabel lblNumInfo;     //< 单次数量
    public UILabel BuyPrice;       //< < 购买物品的价格和单位标识

    /// <summary>
    /// After Show has run this is either 8 (exchange) or 6 (every shop purchase); OnClickBuyConfirm
    /// and ShowMoney branch on it.
    /// </summary>
    private byte m_shopType;            //< 商店种类
    public UISprite iconItem;
    public UISprite iconqulity;
    /// <summary>
    /// Loaded only in exchange mode, keyed by the currency id that Show receives as its item id.
    /// </summary>
    private Exchange_rate m_exchangeRate;
    public UISprite iconNeedMoney;

    /// <summary>
    /// Counts lots, not single items: each lot is itemNum items costing sellprice, or
    /// targetmoneyCount currency costing srcmoneycount.
    /// </summary>
    private int m_buyNum;               //< 购买数量
    public UnityEngine.Transform[] buttons;
    public UILabel lbl_maxCount;
    public ShopItem SelectGoodsItem;   //< 选中购买的物品信息
    /// <summary>
    /// Set by Show to the number of lots the player's money covers, floored and raised to at least
    /// 1, so it is 1 even when nothing is affordable.
    /// </summary>
    int maxCount;               //< 最大购买个数
    /// <summary>
    /// Set by SliderValueChange while it writes the input text, so that OnInputEnter skips one call
    /// instead of re-clamping and moving the slider.
    /// </summary>
    bool isCloseInput;          //< 是否关闭输入框委托
    /// <summary>
    /// Set while code moves the slider, so that SliderValueChange skips one call instead of
    /// recomputing m_buyNum from the slider position.
    /// </summary>
    bool isCloseSlider;         //< 是否关闭slider委托
    public UIInput BuyNUM;
    public UISlider slider;
    //----------

    protected override void Awake()
    {
        base.Awake();
        DataManager.ChangeButton(buttons);
        mInstance = this;
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        // On every open the quantity goes back to 1 and the slider to 0; SelectGoodsItem is
        // cleared so that Show's lookup decides it anew.
        ResetInput();
        SelectGoodsItem = null;
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    protected override void OnReset()
    {
    }

    /// <summary>
    /// 关闭按钮的响应
    /// </summary>
    private void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_BUY);
    }

    /// <summary>
    /// 获取表单的类型
    /// </summary>
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_BUY;
    }

    public override bool IsNeedSetLayer()
    {
        return false;
    }

    /// <summary>
    /// 显示表单
    /// </summary>
    public bool Show(uint itemId, byte type = 0, uint num = 1)
    {
        this.m_shopType = type;
        lblNumInfo.text = string.Empty;
        if (this.m_shopType == 8) //兑换
        {
            // Here itemId is a currency id: it keys the exchange rate and names the money shown in
            // the title.
            m_exchangeRate = Exchange_rate.GetItem(itemId);
            string shopName = string.Format("{0} x{1}", DataManager.GetMoneyName(itemId), m_exchangeRate.targetmoneyCount);
            lblGoodsName.text = shopName;
            //显示固定数量
            num = num / m_exchangeRate.targetmoneyCount + ((num % m_exchangeRate.targetmoneyCount > 0) ? 1u : 0u);
            if (m_exchangeRate.targetmoneyCount >= 1)
            {
                lblNumInfo.text = string.Format("{0}", m_exchangeRate.targetmoneyCount);
            }
            DataManager.GetIconPathByMoneyType(iconNeedMoney, (CurrencyType)m_exchangeRate.srcmoneytype);
            DataManager.GetIconPathByMoneyType(iconItem, (CurrencyType)m_exchangeRate.targetmoneytype);
            DataManager.GetCurrencyQualitySprite((CurrencyType)m_exchangeRate.targetmoneytype, iconqulity);
            // Exchanges the player can afford: 250 source money at srcmoneycount 100 gives
            // floor(2.5) = 2. The next line raises 0 to 1, so the dialog always allows one.
            maxCount = (int)Math.Floor((double)(Hero.MyHero.GetMoney(m_exchangeRate.srcmoneytype) / (float)m_exchangeRate.srcmoneycount));
            maxCount = Mathf.Max(1, maxCount);
            lbl_maxCount.text = string.Format(DataManager.GetStringLangById(510000588), maxCount);
            // Writing the text and then calling OnInputEnter clamps num to 1..maxCount and
            // refreshes the price label and the slider.
            BuyNUM.value = num.ToString();
            OnInputEnter();
            return true;
        }
        else
        {
            //忽略掉其他的参数
            m_shopType = 6;//显示帮派物品等于显示热卖道具
            // Takes the first template, in dictionary enumeration order, whose item id matches and
            // whose shop type is 6, 7, 9 or 13; the type passed in does not narrow this search.
            foreach (KeyValuePair<uint, UIItemData> item in ShopItem.mTemplateList)
            {
                ShopItem shopItem = (ShopItem)item.Value;
                if (shopItem.itemid == itemId && (shopItem.shopType == 7 || shopItem.shopType == 6
                    || shopItem.shopType == 9 || shopItem.shopType == 13))
                {
                    SelectGoodsItem = shopItem;
                    break;
                }
            }


            // When nothing matches, a hint is shown, the form closes and Show returns false.
            if (SelectGoodsItem == null)
            {
                //没有找到该商品
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400001000), true);
                Form.SafeClose(this);
                return false;
            }

            DataManager.GetItemIconPath(itemId, iconItem);
            DataManager.GetItemQualitySprite(itemId, iconqulity);

            DataManager.GetIconPathByMoneyType(iconNeedMoney, (CurrencyType)SelectGoodsItem.currency);
            string shopName = string.Format("{0} x{1}", DataManager.GetItemName(SelectGoodsItem.itemid), SelectGoodsItem.itemNum);
            lblGoodsName.text = shopName;
            //显示固定数量
            num = num / SelectGoodsItem.itemNum + ((num % SelectGoodsItem.itemNum > 0) ? 1u : 0u);
            if (SelectGoodsItem.itemNum >= 1)
            {
                lblNumInfo.text = string.Format("{0}", SelectGoodsItem.itemNum);
            }
            // Lots affordable in the item's currency at sellprice each, never less than 1.
            maxCount = (int)Math.Floor((double)(Hero.MyHero.GetMoney((uint)SelectGoodsItem.currency) / (float)SelectGoodsItem.sellprice));
            maxCount = Mathf.Max(1, maxCount);
            lbl_maxCount.text = string.Format(DataManager.GetStringLangById(510000588), maxCount);

            BuyNUM.value = num.ToString();
            OnInputEnter();
            return true;
        }
    }

    /// <summary>
    /// 确认购买123
    /// </summary>
    private void OnClickBuyConfirm()
    {
        // int.Parse throws on non-numeric text; any exception ends confirm without sending
        // anything.
        try
        {
            if (BuyNUM.value == string.Empty)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(349), true);
                return;
            }
            int buyNum = 0;

            buyNum = int.Parse(BuyNUM.value);
            if (buyNum <= 0)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000590), true);
                return;
            }

            if (this.m_shopType == 8) //兑换
            {
                // If there is not enough source currency for buyNum exchanges, type 2 sends the
                // player to charging and type 6 to the normal shop. Any other type opens another
                // BuyForm to exchange for the shortfall first.
                if (Hero.MyHero.GetMoney(m_exchangeRate.srcmoneytype) < m_exchangeRate.srcmoneycount * buyNum)
                {
                    // Example: srcmoneycount 100, buyNum 3 and 250 held give a shortfall of 50.
                    uint missingMoney = (uint)(m_exchangeRate.srcmoneycount * buyNum - Hero.MyHero.GetMoney(m_exchangeRate.srcmoneytype));

                    if (m_exchangeRate.srcmoneytype == 2)
                    {
                        this.OnClickClose();
                        UnityHelper.ShowChargeMsg();
                        return;
                    }
                    else if (m_exchangeRate.srcmoneytype == 6)
                    {
                        this.OnClickClose();
                        UnityHelper.ShowShopNormalView();
                        return;
                    }

                    BuyForm inputForm = (BuyForm)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BUY);
                    // The new form receives the short currency as its item id. Its Show looks up
                    // the rate that produces that currency and rounds the 50 up to whole
                    // exchanges.
                    inputForm.Show(m_exchangeRate.srcmoneytype, 8, missingMoney);
                    return;
                }
                else
                {
                    // With enough money, the server is sent the rate id and the number of
                    // exchanges.
                    GameSession.Instance.m_ItemHandler.SendMoneyExchange(m_exchangeRate.id, (uint)buyNum);
                }
                return;
            }

            if (SelectGoodsItem == null)
            {
                return;
            }

            // The cost is the price per lot times the number of lots, in uint: 30 per lot times 4
            // gives 120.
            uint consumeMoney = SelectGoodsItem.sellprice;
            consumeMoney *= (uint)buyNum;


            // This is always true here once Show has run, since every non-exchange purchase is
            // stored as type 6. Currencies not named below skip the client-side money check and go
            // straight to the server.
            if (m_shopType == 6)
            {
                // Being short on gold closes this form and shows the charge message.
                if (SelectGoodsItem.currency == (uint)CurrencyType.eGold)
                {
                    if (Hero.MyHero.GetMoney((uint)SelectGoodsItem.currency) < consumeMoney)
                    {
                        this.OnClickClose();
                        UnityHelper.ShowChargeMsg();
                        return;
                    }
                }
                else if (SelectGoodsItem.currency == (uint)CurrencyType.kCurrencyType_Bull || SelectGoodsItem.currency == (uint)CurrencyType.eGangContribute)
                {
                    // Being short on either of these currencies shows a hint and stacks an
                    // exchange form for the exact shortfall.
                    if (Hero.MyHero.GetMoney((uint)SelectGoodsItem.currency) < consumeMoney)
                    {
                        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000591), true);
                        BuyForm inputForm = (BuyForm)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BUY);
                        inputForm.Show(SelectGoodsItem.currency, 8, (uint)(consumeMoney - Hero.MyHero.GetMoney((uint)SelectGoodsItem.currency)));
                        return;
                    }

                }
                else if (SelectGoodsItem.currency == (uint)CurrencyType.kCurrencyType_VNcoin)
                {
                    // Being short on this currency only shows a hint; no exchange is offered.
                    if (Hero.MyHero.GetMoney((uint)SelectGoodsItem.currency) < consumeMoney)
                    {
                        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100506), true);//越南币不足
                        return;
                    }
                }
            }

            // Sends the shop entry id, not the item id, together with the lot count.
            Hero.MyHero.GameServerSession.m_ItemHandler.SendBuyItem(SelectGoodsItem.id, (uint)buyNum);

        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// 显示购买需要消耗的钱
    /// </summary>
    /// <param name="num">数量</param>
    private void ShowMoney(int num, bool isMul = true)
    {
        uint total = 0;
        // Writing the input text keeps it in step with m_buyNum, whichever control changed the
        // quantity.
        BuyNUM.value = num.ToString();
        if (m_shopType == 8)
        {
            //显示固定数量
            total = m_exchangeRate.targetmoneyCount * (uint)num;
            // The label shows the source money needed: srcmoneycount 100 times 3 exchanges reads
            // 300, followed by the currency name.
            BuyPrice.text = (m_exchangeRate.srcmoneycount * num).ToString() + DataManager.GetMoneyName(m_exchangeRate.srcmoneytype);
            this.m_buyNum = num;
            return;
        }
        this.m_buyNum = num;

        total = SelectGoodsItem.sellprice;
        total *= (uint)num;
        // The unit suffix comes from GangShopItemNeedType, indexed by the item's currency.
        BuyPrice.text = total.ToString() + DataManager.GangShopItemNeedType[SelectGoodsItem.currency];
    }

    //重置输入框
    private void ResetInput()
    {
        isCloseSlider = false;
        isCloseInput = false;
        m_buyNum = 1;
        BuyNUM.value = m_buyNum.ToString();

        // While isCloseSlider is set, a SliderValueChange call made by this assignment returns
        // early and clears the flag, so m_buyNum stays 1.
        isCloseSlider = true;
        slider.value = 0f;
        isCloseSlider = false;

        slider.GetComponent<UISprite>().autoResizeBoxCollider = false;
    }

    /// <summary>
    /// 判断数值
    /// </summary>
    public void OnInputEnter()
    {
        try
        {
            // Empty text leaves m_buyNum unchanged and only sets the slider's valueNotOnChange to
            // 0.
            if (BuyNUM.value == string.Empty)
            {
                slider.valueNotOnChange = 0;
                return;
            }
            // Skips the single call caused by SliderValueChange writing the text, so the slider
            // position the player dragged is kept.
            if (isCloseInput)
            {
                isCloseInput = false;
                return;
            }
            int typedCount;
            // Unparsable text leaves typedCount at 0, which the next check clamps to 1.
            int.TryParse(BuyNUM.value, out typedCount);
            // With maxCount 5, typing 8 gives 5, typing 3 gives 3, and typing 0 or -2 gives 1.
            if (typedCount <= 1)
            {
                m_buyNum = 1;
            }
            else if (typedCount >= maxCount)
            {
                m_buyNum = maxCount;
            }
            else
            {
                m_buyNum = typedCount;
            }
            ShowMoney(m_buyNum, false);
            isCloseSlider = true;
            // A quantity of 1 puts the slider at 0 rather than 1/maxCount, which matches
            // SliderValueChange mapping the lowest positions to 1. A quantity of 3 out of 5 puts
            // it at 0.6.
            if (m_buyNum == 1)
            {
                slider.value = 0;
            }
            else
            {
                slider.value = ((float)m_buyNum) / maxCount;
            }
            isCloseSlider = false;
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// 拖动滑块
    /// </summary>
    public void SliderValueChange()
    {
        if (isCloseSlider)
        {
            isCloseSlider = false;
            return;
        }
        // With maxCount 5, a slider value of 0.5 gives floor(2.5) = 2 and 1.0 gives 5; anything
        // below 2/maxCount becomes 1.
        m_buyNum = (int)Math.Floor(maxCount * slider.value);
        if (m_buyNum <= 1)
        {
            m_buyNum = 1;
        }
        // Marks the input text written by ShowMoney, so OnInputEnter ignores that change.
        isCloseInput = true;
        ShowMoney(m_buyNum, true);
        isCloseInput = false;
    }

    public void OnClickAdd()
    {
        if (BuyNUM.value == string.Empty)
        {
            return;
        }
        try
        {
            // Capped at maxCount. The buttons do not set the slider themselves; they only update
            // the text and the price.
            m_buyNum++;
            if (m_buyNum >= maxCount)
            {
                m_buyNum = maxCount;
            }
            isCloseSlider = false;
            isCloseInput = false;
            ShowMoney(m_buyNum, true);
        }
        catch (System.Exception)
        {
        }
    }
    /// <summary>
    /// Lowers the quantity by one, never below 1, and like OnClickAdd updates only the text and the
    /// price.
    /// </summary>
    public void OnClickReduce()
    {
        if (BuyNUM.value == string.Empty)
        {
            return;
        }
        try
        {
            if (m_buyNum >= 1)
            {
                m_buyNum--;
                if (m_buyNum <= 1)
                {
                    m_buyNum = 1;
                }
                isCloseSlider = false;
                isCloseInput = false;
                ShowMoney(m_buyNum, true);
            }
        }
        catch (System.Exception)
        {
        }
    }
    #endregion

}
