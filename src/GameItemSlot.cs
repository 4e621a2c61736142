using System;
using UnityEngine;
using ProtoTable;

public class GameItemSlot : ZalleVik.UIItemSlot
{
    public UILabel m_lblNumber;
    public UISprite m_imgItem;
    public UISprite m_imgItemQuality;
    public UILabel m_lblName;
    public UISprite m_bindIcon;
    public UILabel m_lblAttr;//词缀
    public UILabel m_lblBagNum;
    public UILabel m_lblLevel;
    public UILabel m_lblStrenth;
    public UILabel m_lblGemLevel;
    public UILabel lblStar;
    public UISprite iconUpDown;//装备上下箭头
    public UISprite m_iconChoose;
    public GameObject lockState;//锁定状态
    public UISprite iconRedPoint;//技能证可升级红点
    public GameObject itemDisObj;//物品显示对象
    public GameObject storageAddObj;//背包增加对象
    public UILabel lblGet;
    public CurrencyType currencyType;

    protected Item m_item;
    protected UIGameItemData uiItem;
    protected string numCountColor;

    public bool bSetlblNumPos = true;
    public bool showTip = true;
    public bool isShowBt = true;
    public uint needLvMoney = 0;
    public UILabel m_Acquire;
    public bool isSaveXiaoshu;
    protected override void OnReset()
    {
        base.OnReset();
        uiItem = this.GetItemData<UIGameItemData>();
        if (uiItem != null)
        {
            m_item = uiItem.pItem;
        }
        else
        {
            m_item = this.GetItemData<Item>();    
        }
#if !LOGIC_SERVER
        ShowData();
#endif
    }
    public Item Item
    {
        get
        {
            return m_item;
        }
    }

    public UIGameItemData UIGItemData
    {
        get
        {
            return uiItem;
        }
    }

    public void ShowData()
    {
        if (lblStar != null)
        {
             lblStar.text = string.Empty;
        }
        if (lblGet != null)
        {
            lblGet.gameObject.SetActive(false);
        }
        if (m_item == null && uiItem == null)
        {
            if (itemDisObj != null) 
            {
                itemDisObj.SetActive(false);
            }
            if (storageAddObj != null)
            {
                storageAddObj.SetActive(true);
            }
            if (m_imgItem != null)
            {
                m_imgItem.spriteName = string.Empty;
            }
        }
        else
        {
            if (itemDisObj != null)
            {
                itemDisObj.SetActive(true);
            }
            if (storageAddObj != null)
            {
                storageAddObj.SetActive(false);
            }
            if (iconRedPoint != null)
            {
                if( m_item != null )
                {
                    if(m_item.GetItemType() == (uint)ItemTable.eType.SKILLRUNE || m_item.GetItemType() == (uint)ItemTable.eType.INCRUNE)
                    {
                        if (m_item.m_pProto.levelLimit <= Hero.MyHero.Level)
                        {
                            iconRedPoint.gameObject.SetActive(true);
                        }
                        else
                        {
                            iconRedPoint.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        iconRedPoint.gameObject.SetActive(false);
                    }
                }
            }
            if (m_lblName != null)
            {
                if (m_item != null)
                {
                    m_lblName.color = GetItemQualityTextColor(m_item.m_pProto.quality);
                    m_lblName.text = DataManager.GetStringLangById(m_item.m_pProto.nameId);
                }
                else
                {
                    m_lblName.color = DataManager.GetCurrencyQualityTextColor(uiItem.currencyType);
                    m_lblName.text = DataManager.GetMoneyName((uint)uiItem.currencyType);
                }
            }
            if (m_imgItem != null)
            {
                if (m_item == null)
                {
                    if (m_imgItemQuality != null)
                    {
                        if (uiItem.isPet) //是宠物
                        {
                            DataManager.GetItemIconPath(uiItem.itemId, m_imgItem);
                            DataManager.GetItemQualitySprite(uiItem.itemId, m_imgItemQuality);

                            if (this.lblStar != null)
                            {
                                this.lblStar.text = string.Format("☆{0}", uiItem.star);
                            }
                        }
                        else
                        {
                            DataManager.GetCurrencyQualitySprite(uiItem.currencyType, m_imgItemQuality);
                        }
                    }
                    DataManager.GetIconPathByMoneyType(m_imgItem, uiItem.currencyType);
                    if (m_lblNumber != null)
                    {
                        if (uiItem.bConsume || uiItem.setIconGray)
                        {
                            uint ic = (uint)Hero.MyHero.GetMoney((uint)uiItem.currencyType);
                            m_lblNumber.color = Color.white;
                            numCountColor = ic < uiItem.number ? "FF0000FF" : "00FF00FF";
                            string total = uiItem.number < 10000 ? uiItem.number.ToString() : string.Format(DataManager.GetStringLangById(510000455), uiItem.number / 10000);
                            string own = ic < 10000 ? ic.ToString() : string.Format(DataManager.GetStringLangById(510000455), ic / 10000);
                            needLvMoney = uiItem.number;
                            m_lblNumber.text = string.Format("{0}/[{1}]{2}[-]", own, numCountColor, total);
                            if (uiItem.currencyType == CurrencyType.eSpellEnergy && ic < uiItem.number && m_Acquire != null)
                            {
                                m_Acquire.gameObject.SetActive(true);
                            }
                            else if(uiItem.currencyType != CurrencyType.eSpellEnergy || ic >= uiItem.number)
                            {
                                if (m_Acquire != null)
                                {
                                    m_Acquire.gameObject.SetActive(false);
                                }
                            }
                            if (bSetlblNumPos)
                            {
                                m_lblNumber.pivot = UIWidget.Pivot.Center;
#if !LOGIC_SERVER
                                m_lblNumber.transform.localPosition = new Vector3(0, m_lblNumber.transform.localPosition.y, 0);
#endif
                            }
                        }
                        else if(uiItem.currencyType == CurrencyType.eExp && isSaveXiaoshu)
                        {
                            if (uiItem.number < 10000)
                            {
                                m_lblNumber.text = uiItem.number.ToString();
                            }
                            else
                            {
                                uint a = uiItem.number%10000/1000;
                                if (a == 0)
                                {
                                    m_lblNumber.text = string.Format(DataManager.GetStringLangById(510000455), uiItem.number/10000);
                                }
                                else
                                {
                                    string b = (uiItem.number/10000) + "."+a;
                                    m_lblNumber.text = string.Format(DataManager.GetStringLangById(510000455), b);
                                }
                            }
                        }
                        else
                        {
                            m_lblNumber.text = uiItem.number < 10000 ? uiItem.number.ToString() : string.Format(DataManager.GetStringLangById(510000455), uiItem.number / 10000);
                        }
                    }
                }
                else
                {
                    if (m_item.m_pProto.iconId == 0)
                    {
                        this.gameObject.SetActive(false);
                        return;
                    }
                    else
                    {
                        DataManager.GetIconPath(m_item.m_pProto.iconId, m_imgItem);
                    }
                    if (m_lblNumber != null)
                    {
                        if (uiItem != null)
                        {
                            if (uiItem.bConsume || uiItem.setIconGray)
                            {
                                uint ic = Hero.MyHero.GetItemStorage().GetItemCount(m_item.GetItemId());
                                
                                if (uiItem.bConsume)
                                {
                                    m_lblNumber.color = Color.white;
                                    numCountColor = ic < uiItem.number ? "FF0000FF" : "00FF00FF";
                                    m_lblNumber.text = string.Format("{0}/[{1}]{2}[-]", ic, numCountColor, uiItem.number);
                                }
                                if (uiItem.setIconGray)
                                {
                                    m_lblNumber.color = ic < uiItem.number ? Color.red : Color.white;
                                    m_lblNumber.text = string.Format("{0}", ic);
                                }
                                ShowGet();
                            }
                            else
                            {
                                m_lblNumber.text = uiItem.number.ToString();
                            }
                            
                        }
                        else if (m_item != null)
                        {
                            if (!BagForm.isItemCheck)
                                m_lblNumber.text = m_item.GetOverlap().ToString();
                            else
                            {
                                m_lblNumber.text = m_item.GetSellNum().ToString();
                            }
                        }
                    }
                    if (m_lblStrenth != null)
                    {
                        if (m_item.m_strengthenLevel > 0)
                        {
                            m_lblStrenth.text = string.Format("+{0}", m_item.m_strengthenLevel);
                        }
                        else
                        {
                            m_lblStrenth.text = string.Empty;
                        }
                    }
                }
            }
            if (m_lblLevel != null && m_item != null)
            {
                m_lblLevel.text = string.Format(DataManager.GetStringLangById(520000409), m_item.m_pProto.level);
            }
            if (m_lblGemLevel != null && m_item != null)
            {
                if (m_item.GetItemType() == (uint)ItemTable.eType.OTHER && m_item.GetSubType() == (uint)ItemTable.eSubType.GEM)
                {
                    m_lblGemLevel.text = string.Format(DataManager.GetStringLangById(520000409), m_item.m_pProto.level);
                    m_lblGemLevel.gameObject.SetActive(true);
                }
                else
                {
                    m_lblGemLevel.gameObject.SetActive(false);
                }
            }
            if (m_imgItemQuality != null && m_item != null)
            {
                if (m_item.GetSubType() == (int)ItemTable.eSubType.WING)
                {
                    uint streng = m_item.GetWingStrengLv(m_imgItemQuality);
                    if (m_lblStrenth != null)
                    {
                        m_lblStrenth.text = streng == 0 ? string.Empty : "+" + streng.ToString();
                    }
                    if (m_imgItem != null)
                    {
                        ItemWing wing = ItemWing.GetWing(m_item.GetItemId(), m_item.GetEquipStrengthenLevel());
                        if (wing == null)
                        {
                            Debug.LogWarning("ItemWing " + m_item.GetItemId() + " " + m_item.GetEquipStrengthenLevel());
                        }
                        else
                        {
                            m_imgItem.spriteName = ResourceTextureInfo.mTemplateList[uint.Parse(wing.icon)].path;
                        }
                    }
                }
                else
                {
                    DataManager.GetItemQualitySprite(m_item.GetItemId(), m_imgItemQuality);
                }
            }
            if (m_bindIcon != null)
            {
                if (m_item == null)
                {
                    NGUITools.SetActive(m_bindIcon.gameObject, false);
                }
                else
                {
                    NGUITools.SetActive(m_bindIcon.gameObject, m_item.IsBinded());
                }
            }
            if (m_lblAttr != null)
            {
                if (m_item == null)
                {
                    m_lblAttr.text = string.Empty;
                }
                else
                {
                    ItemGem itemGem = null;
                    if (!ItemGem.mTemplateList.TryGetValue(m_item.m_pProto.itemId, out itemGem))
                    {
                        m_lblAttr.text = string.Empty;
                    }
                    else
                    {
                        m_lblAttr.text = UnitDef.FIGHT_ATTRIBUTES[itemGem.attrid] +
                            (itemGem.calType == 0 ? " + " : " * ") +
                            itemGem.attrivalue.ToString();
                    }
                }
            }
            if (m_lblBagNum != null)
            {
               m_lblBagNum.text=Hero.MyHero.GetItemStorage().GetItemCount(uiItem.pItem.GetItemId()).ToString();
            }
            if(iconUpDown != null && m_item != null)
            {
                bool bCareerLimt = (m_item.GetHeroTypeLimit() > 0 && (m_item.GetHeroTypeLimit() & Hero.MyHero.GetI32Value(16U)) == 0);
                if(m_item.GetEquip() != null && Hero.MyHero.Level >= m_item.GetRequireLevel() && !bCareerLimt)
                {
                    iconUpDown.gameObject.SetActive(true);
                    iconUpDown.transform.localEulerAngles = new Vector3(0, 0, 180);
                    Item eqItem = Hero.MyHero.GetItemStorage().GetItem(m_item.GetEquip().part);
                    if(eqItem != null)
                    {
                        uint itemFighting = m_item.GetFighting();
                        uint eqItemFighting = eqItem.GetFighting();
                        if (itemFighting > eqItemFighting)
                            iconUpDown.spriteName = "down";
                        else if (itemFighting < eqItemFighting)
                            iconUpDown.spriteName = "up";
                        else
                            iconUpDown.gameObject.SetActive(false);
                    }
                    else
                    {
                        iconUpDown.spriteName = "down";
                    }
                }
                else
                {
                    iconUpDown.gameObject.SetActive(false);
                }
            }
            
            if (uiItem !=null && uiItem.setIconGray)
            {
                if (Hero.MyHero.GetItemStorage().GetItemCount(m_item.GetItemId()) < uiItem.number)
                {
                    if (m_imgItem != null)
                    {
                        m_imgItem.color = Color.gray;
                    }
                    if (m_imgItemQuality != null)
                    {
                        m_imgItemQuality.color = Color.gray;
                    }
                    if (m_lblName != null)
                    {
                        m_lblName.color = Color.gray;
                    }
                    if (m_lblNumber != null)
                    {
                        m_lblNumber.color = Color.gray;
                    }
                }
                else
                {
                    if (m_imgItem != null)
                    {
                        m_imgItem.color = Color.white;
                    }
                    if (m_imgItemQuality != null)
                    {
                        m_imgItemQuality.color = Color.white;
                    }
                    if (m_lblName != null)
                    {
                        m_lblName.color = Color.white;
                    }
                    if (m_lblNumber != null)
                    {
                        m_lblNumber.color = Color.white;
                    }
                }
            }
            if (uiItem != null && lockState!= null)
            {
                lockState.SetActive(uiItem.lockState);
                m_lblNumber.gameObject.SetActive(!uiItem.lockState);
            }
        }
    }
    protected void ShowGet()
    {
         if (lblGet !=null)
         {
             if(uiItem.bConsume)
             {
                 bool bCon = numCountColor.CompareTo("FF0000FF") == 0;
                 lblGet.gameObject.SetActive(bCon);
             }
             else
             {
                 lblGet.gameObject.SetActive(false);
             }
             m_lblNumber.pivot = UIWidget.Pivot.Center;
             m_lblNumber.transform.localPosition = new Vector3(0, m_lblNumber.transform.localPosition.y, 0);
         }
    }
	public void OnClickShowTip()
    {
        if (showTip)
        {
            ShowTip();
        }
    }
    private void ShowTip()
    {
        if (this.Item != null)
        {
            GameTipItem form = ZalleVik.MainUILayer.Instance.PushForm("GameTips") as GameTipItem;
            if (!isShowBt)
            {
                form.SetItem(this.Item, 0, false);
            }
            else
            {
                form.SetItem(this.Item);
            }
        }
        else
        {
            GameTipMoney form = ZalleVik.MainUILayer.Instance.PushForm("MoneyTips") as GameTipMoney;
            if (uiItem != null)
            {
                form.SetMoney(uiItem.currencyType);
            }
            else
            {
                form.SetMoney(currencyType);
            }
        }
    }


    public static Color GetItemQualityTextColor(uint quality)
    {
        Color color = Color.white;
        switch (quality)
        {
            case 0:
            case 1:
                color = new Color32(58, 58, 58, 255);
                break;
            case 2:
                color = new Color(0/255.0f, 127/255.0f, 6/255.0f);
                break;
            case 3:
                color = new Color(13 / 255.0f, 105 / 255.0f, 198 / 255.0f);
                break;
            case 4:
                color = new Color(219 / 255.0f, 0 / 255.0f, 245 / 255.0f);
                break;
            case 5:
                color = new Color(182 / 255.0f, 94 / 255.0f, 0 / 255.0f);
                break;
            case 6:
                color = new Color(198 / 255.0f, 13 / 255.0f, 13 / 255.0f);
                break;
            case 7:
                color = new Color(198 / 255.0f, 13 / 255.0f, 13 / 255.0f);
                break;
        }
        return color;
    }
	
	protected void OnMPEventHandler(MPEventArgs args)
    {
        MPETypes type = args.Type;

        switch (type)
		{
            case MPETypes.ITEM_CHANGE_COUNT:
                if (this.Item != null && this.Item.GetGuid() == args.UID)
                {
                    OnReset();
                }
                break;
		}
	}
}

public class GameItemSlotBySkill : GameItemSlot
{
    private int m_itemId = 10207025;

    protected override void OnReset()
    {
        base.OnReset();
    }

    public override void OnClickItem()
    {
        base.OnClickItem();

        //需要前往的图纸
        if (m_Acquire.gameObject.activeSelf == true)
        {
            ItemGuideView itemguide = ZalleVik.MainUILayer.Instance.PushForm("ItemGuideView") as ItemGuideView;
            itemguide.Show((uint)m_itemId);  
        }
        else
        {
            if (showTip && !BagForm.isItemCheck)
            {
                if (this.Item != null)
                {
                    if (this.Item.GetItemId() == 13600001u)//觉醒之羽ID
                    {
                        GameTipMoney form = ZalleVik.MainUILayer.Instance.PushForm("MoneyTips") as GameTipMoney;
                        form.SetMoney(CurrencyType.eDemonScore);
                    }
                    else
                    {
                        if (uiItem != null)
                        {
                            if (uiItem.bConsume && numCountColor.CompareTo("FF0000FF") == 0)
                            {
                                ItemGuideView itemguide = ZalleVik.MainUILayer.Instance.PushForm("ItemGuideView") as ItemGuideView;
                                itemguide.Show(m_item.GetItemId());
                            }
                            else
                            {
                                GameTipItem form = ZalleVik.MainUILayer.Instance.PushForm("GameTips") as GameTipItem;
                                form.SetItem(this.Item);
                            }
                        }
                        else
                        {
                            GameTipItem form = ZalleVik.MainUILayer.Instance.PushForm("GameTips") as GameTipItem;
                            form.SetItem(this.Item);
                        }
                    }
                }
                else if (UIGItemData != null)
                {
                    GameTipMoney form = ZalleVik.MainUILayer.Instance.PushForm("MoneyTips") as GameTipMoney;
                    form.SetMoney(UIGItemData.currencyType);
                }
            }
        }
    }
}

/// <summary>
/// 聊天中显示物品tip的item
/// </summary>
public class GameItemSlotInChatTip : GameItemSlot
{
    //选中后的操作
    public override void OnClickItem()
    {
        if (this.Item != null)
        {
            ChatForm.Instance.mInsertItemString = string.Format("[url={0}][{1}][{2}][-][/url]",
                        this.Item.GetGuid(),
                        this.Item.GetItemHexQualityColor(),
                        this.Item.GetName());

            if (ChatForm.Instance.m_input_chat.value.Length + ChatForm.Instance.mInsertItemString.Length < ChatForm.Instance.m_input_chat.characterLimit)
            {
                InsertItemHyperlink(
                    ref ChatForm.Instance.mInsertItemString,
                    ref ChatForm.Instance.mRealMainSendString, 
                    ref ChatForm.Instance.m_input_chat);
                ChatForm.Instance.OnClickShowBag();
            }
        }
    }

    private void InsertItemHyperlink(ref string InsertItemString, ref string RealSendString, ref UIInput input)
    {
        if (!string.IsNullOrEmpty(RealSendString) && !string.Equals(NGUIText.StripSymbols(RealSendString), input.value))
        {
            var add = input.value.Replace(NGUIText.StripSymbols(RealSendString), string.Empty);
            RealSendString += add + InsertItemString;
        }
        else if (string.IsNullOrEmpty(RealSendString))
        {
            RealSendString += input.value + InsertItemString;
        }
        else
        {
            RealSendString += InsertItemString;
        }

        input.value += NGUIText.StripSymbols(InsertItemString);
        InsertItemString = string.Empty;
    }

    private void LongPressOnClickShowTips()
    {
        if (showTip && !BagForm.isItemCheck)
        {
            if (this.Item != null)
            {
                if (this.Item.GetItemId() == 13600001u)//觉醒之羽ID
                {
                    GameTipMoney form = ZalleVik.MainUILayer.Instance.PushForm("MoneyTips") as GameTipMoney;
                    form.SetMoney(CurrencyType.eDemonScore);
                }
                else
                {
                    if (uiItem != null)
                    {
                        if (uiItem.bConsume && numCountColor.CompareTo("FF0000FF") == 0)
                        {
                            ItemGuideView itemguide = ZalleVik.MainUILayer.Instance.PushForm("ItemGuideView") as ItemGuideView;
                            itemguide.Show(m_item.GetItemId());
                        }
                        else
                        {
                            GameTipItem form = ZalleVik.MainUILayer.Instance.PushForm("GameTips") as GameTipItem;
                            form.SetItem(this.Item);
                        }
                    }
                    else
                    {
                        GameTipItem form = ZalleVik.MainUILayer.Instance.PushForm("GameTips") as GameTipItem;
                        form.SetItem(this.Item);
                    }
                }
            }
            else if (UIGItemData != null)
            {
                GameTipMoney form = ZalleVik.MainUILayer.Instance.PushForm("MoneyTips") as GameTipMoney;
                form.SetMoney(UIGItemData.currencyType);
            }
        }
    }
}

public class GameItemSlotTip : GameItemSlot
{
    public GameObject bindObj;
    public bool m_showDelBtn = true;
    protected override void OnReset()
    {
        base.OnReset();
        if (bindObj != null)
        {
            bindObj.SetActive(m_item != null && m_item.IsBinded());
        }
    }

    /// <summary>
    /// 点击但不弹出tip
    /// </summary>
    public void OnClickItemNoTip()
    {
        base.OnClickItem();
    }

    public override void OnClickItem()
    {
        base.OnClickItem();

        //点击增加背包
        if (BagForm.Instance != null && storageAddObj != null && storageAddObj.activeSelf)          
        {
            BagForm.Instance.OnClickAddCapacity();
            return;
        }

        if (showTip && !BagForm.isItemCheck)
        {
            if (this.Item != null)
            {
                if (this.Item.GetItemId() == 13600001u)//觉醒之羽ID
                {
                    GameTipMoney form = ZalleVik.MainUILayer.Instance.PushForm("MoneyTips") as GameTipMoney;
                    form.SetMoney(CurrencyType.eDemonScore);
                }
                else
                {
                    if (uiItem != null)
                    {
                        if (uiItem.bConsume && numCountColor.CompareTo("FF0000FF") == 0)
                        {
                            ItemGuideView itemguide = ZalleVik.MainUILayer.Instance.PushForm("ItemGuideView") as ItemGuideView;
                            itemguide.Show(m_item.GetItemId());
                        }
                        else
                        {
                            GameTipItem form = ZalleVik.MainUILayer.Instance.PushForm("GameTips") as GameTipItem;
                            form.bShowDelBtn = m_showDelBtn;
                            form.SetItem(this.Item);
                        }
                    }
                    else
                    {
                        GameTipItem form = ZalleVik.MainUILayer.Instance.PushForm("GameTips") as GameTipItem;
                        form.bShowDelBtn = m_showDelBtn;
                        form.SetItem(this.Item);
                    }
                }    
            }
            else if ( UIGItemData != null)
            {
                GameTipMoney form = ZalleVik.MainUILayer.Instance.PushForm("MoneyTips") as GameTipMoney;
                form.SetMoney(UIGItemData.currencyType);
                    
            }
        }
    }
#region 销毁界面
    public void OnClickGouXuan()
    {
        base.OnClickItem();
    }

    private void OnClickAddSell()
    {
        SetLeftItem();
        if (this.Item.GetOverlap() <= 1 && BagForm.Instance.sell_rightList.Contains(this.Item))
        {
            BagForm.Instance.sell_rightList.Remove(this.Item);
        }

        BagForm.Instance.UpdateSellGrid();
    }
    private void SetLeftItem()
    {
        if (this.Item != null && this.Item.GetOverlap() > 1)
        {
            OpenSplitForm();
            return;
        }
        if (BagForm.Instance.sell_rightList.Contains(this.Item))
        {
            BagForm.Instance.sell_rightList.Remove(this.Item);
        }
        if (this.Item.CanEquip())
        {
            BagForm.Instance.sell_centerList.Add(this.Item);
            BagForm.Instance.UpdateSellGrid();
            return;
        }

        bool isIn = false;
        Item temp = null;
        foreach (Item item in BagForm.Instance.sell_centerList)
        {
            if (item.GetGuid() == this.Item.GetGuid())
            {
                isIn = true;
                temp = item;
                break;
            }
        }

        if (isIn)
        {
            temp.SetSellNum(temp.GetSellNum() + this.Item.GetSellNum());
        }
        else
        {
            BagForm.Instance.sell_centerList.Add(this.Item);
        }

        BagForm.Instance.UpdateSellGrid();
    }
    private void OnClickCancelSell()
    {
        SetRightItem();

        if (BagForm.Instance.sell_centerList.Contains(this.Item))
        {
            BagForm.Instance.sell_centerList.Remove(this.Item);
        }

        BagForm.Instance.UpdateSellGrid();
    }
    private void SetRightItem()
    {
        if (this.Item.CanEquip())
        {
            BagForm.Instance.sell_rightList.Add(this.Item);
            return;
        }

        bool isIn = false;
        Item temp = null;
        foreach (Item item in BagForm.Instance.sell_rightList)
        {
            if (item.GetGuid() == this.Item.GetGuid())
            {
                isIn = true;
                temp = item;
                break;
            }
        }

        if (isIn)
        {
            temp.SetSellNum(temp.GetSellNum() + this.Item.GetSellNum());
        }
        else
        {
            BagForm.Instance.sell_rightList.Add(this.Item);
        }
    }
#endregion
    public void OpenSplitForm()
    {
        SplitNumForm form = (SplitNumForm)ZalleVik.MainUILayer.Instance.PushForm("SplitNumForm");
        form.SetItem(this.Item);
    }
}

public class GameSelectItemSlot : ZalleVik.UIItemSlot
{
    public UILabel m_lblNumber;
    public UISprite m_imgItem;
    public UISprite m_imgItemQuality;
    public UILabel m_lblName;
    public UISprite m_iconSelect;

    public UIGameSelectItemData m_Item;

    public bool IsSelected
    {
        get
        {
            return m_iconSelect != null && m_iconSelect.gameObject.activeSelf;
        }
        set
        {
            if (m_iconSelect != null)
            {
                NGUITools.SetActive(m_iconSelect.gameObject, value);
            }
        }
    }

    protected override void OnReset()
    {
        base.OnReset();
        m_Item = this.GetItemData<UIGameSelectItemData>();

        if (m_Item != null)
        {
            if (m_lblName != null && m_Item.pItem != null)
            {
                m_lblName.color = DataManager.GetItemQualityTextColor(m_Item.pItem.m_pProto.quality);

                StringLang stemp = null;
                if (StringLang.mTemplateList.TryGetValue(m_Item.pItem.m_pProto.nameId, out stemp))
                {
                    m_lblName.text = stemp.text[0];
                }
            }
            if (m_imgItem != null)
            {
                if (m_Item.pItem == null)
                {
                    if (m_Item.currencyType == CurrencyType.eSilver)
                    {
                        m_imgItem.spriteName = "icon_yiyuan";
                    }
                    else if (m_Item.currencyType == CurrencyType.eBindGold)
                    {
                        m_imgItem.spriteName = "icon_yuanbao_bang";
                    }
                    else if (m_Item.currencyType == CurrencyType.eGold)
                    {
                        m_imgItem.spriteName = "icon_yuanbao";
                    }
                    else
                    {
                        this.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (m_Item.pItem.m_pProto.iconId == 0)
                    {
                        this.gameObject.SetActive(false);
                        return;
                    }
                    else
                    {
                        DataManager.GetIconPath(m_Item.pItem.m_pProto.iconId, m_imgItem);
                    }
                }
            }
            if (m_lblNumber != null)
            {
                if (m_Item.number != 0)
                {
                    m_lblNumber.text = m_Item.number.ToString();
                }
                else
                {
                    m_lblNumber.text = string.Empty;
                }
            }
            if (m_imgItemQuality != null && m_Item.pItem != null)
            {
                DataManager.GetItemQualitySprite(m_Item.pItem.GetItemId(), m_imgItemQuality);
            }
            if (this.IsSelected)
            {
                NGUITools.SetActive(m_iconSelect.gameObject, this.IsSelected);
            }
        }
    }
	protected override void OnSelected()
    {
        base.OnSelected();
        this.IsSelected = !this.IsSelected;
    }
}
