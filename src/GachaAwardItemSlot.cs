/*
 * Fills one reward or cost slot in the UI with an item, a currency amount or a companion entry.
 * OnReset reads the slot's bound data, either as a UIGameItemData wrapper or as a bare Item, keeps
 * both in fields and then calls ShowData to set every widget. When there is no Item, the entry is
 * drawn from the wrapper's currency type, pet flag and amount. Clicking goes through
 * OnClickShowTip to push an item tip or a money tip form. An item-count-change event for the shown
 * item's guid runs the whole reset again.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using ZalleVik;

public class GachaAwardItemSlot : UIItemSlot
{
    /// <summary>
    /// Amount label: shows "held/required" on consume entries, a plain count otherwise, and is
    /// hidden while the entry is locked.
    /// </summary>
    public UILabel m_lblNumber;
    public UISprite m_imgItem;
    public UISprite m_imgItemQuality;
    public UILabel m_lblName;
    public UISprite m_bindIcon;
    public UILabel m_lblAttr;
    public UILabel m_lblBagNum;
    public UILabel m_lblLevel;
    /// <summary>
    /// Shows "+N" for the strengthen level and is left blank at zero; wing items overwrite it later
    /// in ShowData.
    /// </summary>
    public UILabel m_lblStrenth;
    public UILabel m_lblGemLevel;
    /// <summary>
    /// Cleared at the start of every ShowData and filled only for pet entries, so an old star text
    /// never stays on a reused slot.
    /// </summary>
    public UILabel lblStar;
        /// <summary>
        /// Shown only for the eSpellEnergy currency when the hero holds less than the amount
        /// required.
        /// </summary>
        public UILabel m_Acquire;

    public UISprite iconUpDown;
    public UISprite m_iconChoose;
    /// <summary>
    /// Follows uiItem.lockState; while it is active the amount label is hidden.
    /// </summary>
    public GameObject lockState;
    public UISprite iconRedPoint;
    public GameObject itemDisObj;
    /// <summary>
    /// Shown in place of itemDisObj when the slot has neither an Item nor a wrapper.
    /// </summary>
    public GameObject storageAddObj;
    /// <summary>
    /// Hidden at the start of ShowData; ShowGet turns it on only when a consumed item is short.
    /// </summary>
    public UILabel lblGet;
    /// <summary>
    /// Currency used by ShowTip when the slot has neither an Item nor a wrapper.
    /// </summary>
    public CurrencyType currencyType;

    /// <summary>
    /// When true, experience amounts of 10000 or more keep one decimal digit in the amount label.
    /// </summary>
    public bool isSaveXiaoshu=false;

    public Item Item
    {
        get { return m_item; }
    }
    public UIGameItemData UIGItemData
    {
        get { return uiItem; }
    }

    /// <summary>
    /// Lets the currency consume path re-centre the amount label horizontally.
    /// </summary>
    public bool bSetlblNumPos = true;

    /// <summary>
    /// Null when the wrapper describes a currency or a pet rather than a real item.
    /// </summary>
    protected Item m_item;
    protected UIGameItemData uiItem;

    /// <summary>
    /// NGUI colour code written by the consume branches and compared in ShowGet; it keeps its last
    /// value until a consume branch runs again.
    /// </summary>
    protected string numCountColor;

    /// <summary>
    /// 需要等级所花费的金钱
    /// </summary>
    public uint needLvMoney;

    /// <summary>
    /// OnClickShowTip does nothing when this is false.
    /// </summary>
    public bool showTip = true;
    /// <summary>
    /// Chooses which SetItem arguments ShowTip passes to the item tip form.
    /// </summary>
    public bool isShowBt = true;

    /// <summary>
    /// The wrapper is checked first. Its pItem becomes m_item, so a wrapper around a currency
    /// leaves m_item null. Only when no wrapper is bound is the data read as a bare Item. ShowData
    /// must run after both fields are set, because every branch tests them.
    /// </summary>
    protected override void OnReset()
    {
        base.OnReset();
        uiItem = GetItemData<UIGameItemData>();
        if (uiItem != null)
        {
            m_item = uiItem.pItem;
        }
        else
        {
            m_item = GetItemData<Item>();
        }
        ShowData();
    }
        /// <summary>
        /// Each widget field is optional and is null-checked before it is used. The method resets
        /// the star and "get" widgets first and then fills the name, icon, amount, level, quality,
        /// bind, attribute, compare-arrow, grey and lock states in that order.
        /// </summary>
        public void ShowData()
        {
            if (lblStar != null)
                lblStar.text = string.Empty;
            if (lblGet != null)
                lblGet.gameObject.SetActive(false);

            // Empty slot: the item display is swapped for storageAddObj and the icon is cleared,
            // and every later step is skipped.
            if (m_item == null && uiItem == null)
            {
                if (itemDisObj != null)
                    itemDisObj.SetActive(false);
                if (storageAddObj != null)
                    storageAddObj.SetActive(true);
                if (m_imgItem != null)
                    m_imgItem.spriteName = string.Empty;
                return;
            }
            if (itemDisObj != null)
                itemDisObj.SetActive(true);
            if (storageAddObj != null)
                storageAddObj.SetActive(false);

            // The red point is shown only for item types 25 and 27 whose proto level limit is at
            // most the hero's level. It is hidden for every other item.
            if (iconRedPoint != null && m_item != null)
            {
                if (m_item.GetItemType() == 25 || m_item.GetItemType() == 27)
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

            if (m_lblName != null)
            {
                if (m_item != null)
                {
                    m_lblName.color = GetItemQualityTextColor(m_item.m_pProto.quality);
                    string strText = DataManager.GetStringLangById(m_item.m_pProto.nameId);
                    string strTemp = null;
                    // Names longer than 8 characters are cut to the first 8 and given "..."; for
                    // example, a 10-character name shows its first 8 characters followed by "...".
                    if (strText.Length > 8)
                    {
                        for (int i = 0; i < 8; i++)
                        {
                            strTemp += strText[i];
                        }
                        strTemp += "...";
                        m_lblName.text = strTemp;
                    }
                    else
                    {
                        m_lblName.text = strText;
                    }
                }
                else
                {
                    //生成货币名称
                    m_lblName.color = DataManager.GetCurrencyQualityTextColor(uiItem.currencyType);
                    // Currency entries take their name colour and text from the currency type.
                    m_lblName.text = DataManager.GetMoneyName((uint)uiItem.currencyType);
                }
            }
            if (m_imgItem != null)
            {
                if (m_item == null)
                {
                    //生成对应货币图片
                    if (m_imgItemQuality != null)
                    {
                        // Pet entries take their icon and quality frame from the item id and show
                        // "☆" plus the star count.
                        if (uiItem.isPet)
                        {
                            DataManager.GetItemIconPath(uiItem.itemId, m_imgItem);
                            DataManager.GetItemQualitySprite(uiItem.itemId, m_imgItemQuality);
                            //伙伴星级
                            if (lblStar != null)
                            {
                                lblStar.text = string.Format("☆{0}", uiItem.star);
                            }
                        }
                        else
                        {
                            DataManager.GetCurrencyQualitySprite(uiItem.currencyType, m_imgItemQuality);
                        }
                    }

                    DataManager.GetIconPathByMoneyType(m_imgItem, uiItem.currencyType, true);

                    if (m_lblNumber != null)
                    {
                        // Consume and grey entries show the hero's current money against the
                        // required amount.
                        if (uiItem.bConsume || uiItem.setIconGray)
                        {
                            uint size = (uint)Hero.MyHero.GetMoney((uint)uiItem.currencyType);

                            m_lblNumber.color = Color.white;
                            // The first colour code is used when the held amount is below the
                            // required amount. ShowGet later compares against that same string.
                            numCountColor = size < uiItem.number ? "FF0000FF" : "00FF00FF";

                            // Amounts of 10000 or more are divided by 10000 and inserted into
                            // localized string 510000455. For example, 25000 gives 2 in that
                            // format and 9999 stays "9999". The held amount gets the same
                            // treatment.
                            string numSize = uiItem.number < 10000 ? uiItem.number.ToString() : string.Format(DataManager.GetStringLangById(510000455), uiItem.number / 10000);
                            string mofangNumSize = size < 10000 ? size.ToString() : string.Format(DataManager.GetStringLangById(510000455), size / 10000);
                            needLvMoney = uiItem.number;
                            m_lblNumber.text = string.Format("{0}/[{1}]{2}[-]", mofangNumSize, numCountColor, numSize);
                            if (uiItem.currencyType == CurrencyType.eSpellEnergy && size < uiItem.number)
                            {
                                if (m_Acquire != null)
                                    m_Acquire.gameObject.SetActive(true);
                            }
                            else
                            {
                                if (m_Acquire != null)
                                    m_Acquire.gameObject.SetActive(false);
                            }

                            // Centring resets the x position to zero and keeps the label's current
                            // y.
                            if (bSetlblNumPos)
                            {
                                m_lblNumber.pivot = UIWidget.Pivot.Center;
                                m_lblNumber.transform.localPosition = new Vector3(0, m_lblNumber.transform.localPosition.y, 0);
                            }
                        }
                        else
                        {
                            //计算化简数字结果
                            if (uiItem.currencyType == CurrencyType.eExp && isSaveXiaoshu)
                            {
                                if (uiItem.number < 10000)
                                {
                                    m_lblNumber.text = uiItem.number.ToString();
                                }
                                else
                                {
                                    // One decimal digit comes from the thousands place. For
                                    // example, 25300 gives remainder 5300, then 5, so "2.5" is
                                    // shown. 25030 gives 0, so only the whole part 2 is formatted.
                                    uint yushu = uiItem.number % 10000 / 1000;
                                    if (yushu != 0)
                                    {
                                        string userStr = (uiItem.number / 10000) + "." + yushu;
                                        m_lblNumber.text = string.Format(DataManager.GetStringLangById(510000455), userStr);
                                    }
                                    else
                                    {
                                        m_lblNumber.text = string.Format(DataManager.GetStringLangById(510000455), uiItem.number / 10000);
                                    }
                                }
                            }
                            else
                                m_lblNumber.text = uiItem.number < 10000 ? uiItem.number.ToString() : string.Format(DataManager.GetStringLangById(510000455), uiItem.number / 10000);
                        }
                    }
                }
                else
                {
                    // An item whose proto has icon id 0 hides the whole slot game object and
                    // stops, so no later widget is updated.
                    if (m_item.m_pProto.iconId == 0)
                    {
                        gameObject.SetActive(false);
                        return;
                    }
                    DataManager.GetIconPath(m_item.m_pProto.iconId, m_imgItem, true);

                    if (m_lblNumber != null)
                    {
                        if (uiItem != null)
                        {
                            if (uiItem.bConsume || uiItem.setIconGray)
                            {
                                // Compares the count held in the hero's item storage against the
                                // wrapper's required number.
                                uint size = Hero.MyHero.GetItemStorage().GetItemCount(m_item.GetItemId(), false);
                                if (uiItem.bConsume)
                                {
                                    m_lblNumber.color = Color.white;
                                    numCountColor = size < uiItem.number ? "FF0000FF" : "00FF00FF";
                                    m_lblNumber.text = string.Format("{0}/[{1}]{2}[-]", size, numCountColor, uiItem.number);
                                }
                                // When both flags are set, this branch runs second and replaces
                                // the "held/required" text with the held count alone, shown in red
                                // when short and white otherwise.
                                if (uiItem.setIconGray)
                                {
                                    m_lblNumber.color = size < uiItem.number ? Color.red : Color.white;
                                    m_lblNumber.text = string.Format("{0}", size);
                                }

                                ShowGet();
                            }
                            else
                                m_lblNumber.text = uiItem.number.ToString();
                        }
                        else if (m_item != null)
                        {
                            // A bag item with no wrapper shows its stack count, or its sell count
                            // while BagForm.isItemCheck is set.
                            if (!BagForm.isItemCheck)
                            {
                                m_lblNumber.text = m_item.GetOverlap().ToString();
                            }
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
                // Item level is inserted into localized string 520000409.
                m_lblLevel.text = string.Format(DataManager.GetStringLangById(520000409), m_item.m_pProto.level);
            }

            if (m_lblGemLevel != null && m_item != null)
            {
                // The gem level label is shown only for item type 13 with sub type 3, using the
                // same level format as above.
                if (m_item.GetItemType() == 13 && m_item.GetSubType() == 3)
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
                // Sub type 10 takes a separate path: GetWingStrengLv receives the quality sprite
                // and returns the strengthen level shown as "+N". The icon is then looked up
                // through the wing template's icon id, which is parsed as a uint.
                if (m_item.GetSubType() == 10)
                {
                    uint strengthLv = m_item.GetWingStrengLv(m_imgItemQuality);
                    if (m_lblStrenth != null)
                    {
                        m_lblStrenth.text = (strengthLv == 0) ? string.Empty : "+" + strengthLv;
                    }
                    if (m_imgItem != null)
                    {
                        ItemWing wing = ItemWing.GetWing(m_item.GetItemId(), m_item.GetEquipStrengthenLevel());
                        // With no matching wing template, a warning is logged and the icon set
                        // earlier is kept.
                        if (wing == null) Debug.LogWarning("ItemWing " + m_item.GetItemId() + " " + m_item.GetEquipStrengthenLevel());
                        else
                            m_imgItem.spriteName = ResourceTextureInfo.mTemplateList[uint.Parse(wing.icon)].path;
                    }
                }
                else
                {
                    // Other items take their quality frame from the item id.
                    DataManager.GetItemQualitySprite(m_item.GetItemId(), m_imgItemQuality);
                }
            }

            if (m_bindIcon != null)
            {
                if (m_item == null)
                {
                    // Currency and pet entries never show the bind icon.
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
                    ItemGem data = null;
                    // The attribute label is filled only when the item id has a gem template.
                    // Otherwise it is cleared.
                    if (!ItemGem.mTemplateList.TryGetValue(m_item.m_pProto.itemId, out data))
                    {
                        m_lblAttr.text = string.Empty;
                    }
                    else
                    {
                        // Gives the attribute name, then " + " when calType is 0 or " * "
                        // otherwise, then the value, for example "name + 30".
                        m_lblAttr.text = UnitDef.FIGHT_ATTRIBUTES[data.attrid] + (data.calType == 0 ? " + " : " * ") + data.attrivalue.ToString();
                    }
                }
            }
            if (m_lblBagNum != null)
            {
                m_lblBagNum.text = Hero.MyHero.GetItemStorage().GetItemCount(uiItem.pItem.GetItemId(), false).ToString();
            }
            if (iconUpDown != null && m_item != null)
            {
                // bCareer is true when the item has a nonzero hero type mask that shares no bit
                // with the hero's value at index 16. Such items get no compare arrow.
                bool bCareer = m_item.GetHeroTypeLimit() > 0 && (m_item.GetHeroTypeLimit() & Hero.MyHero.GetI32Value(16)) == 0;
                // The compare arrow is shown only for equipment whose required level the hero
                // meets and that passes the mask check above.
                if (m_item.GetEquip() != null && Hero.MyHero.Level >= m_item.GetRequireLevel() && !bCareer)
                {
                    iconUpDown.gameObject.SetActive(true);
                    // The sprite is rotated 180 degrees before its name is chosen; both "up" and
                    // "down" are drawn with this rotation.
                    iconUpDown.transform.localEulerAngles = new Vector3(0, 0, 180);
                    // Looks up the item in the hero's storage slot for the same equip part and
                    // compares fighting values. The arrow is hidden when the values are equal and
                    // shows "down" when that slot is empty.
                    Item item = Hero.MyHero.GetItemStorage().GetItem(m_item.GetEquip().part);
                    if (item != null)
                    {
                        uint szItem = m_item.GetFighting();
                        uint szDes = item.GetFighting();
                        if (szItem > szDes)
                        {
                            iconUpDown.spriteName = "down";
                        }
                        else if (szItem < szDes)
                        {
                            iconUpDown.spriteName = "up";
                        }
                        else
                        {
                            iconUpDown.gameObject.SetActive(false);
                        }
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

            // 药剂不足显示为灰色
            if (uiItem != null && uiItem.setIconGray)
            {
                // Grey mode tints the icon, quality frame, name and amount grey when the stored
                // count is below the required number, and resets them to white otherwise.
                if (Hero.MyHero.GetItemStorage().GetItemCount(m_item.GetItemId(), false) < uiItem.number)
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

            // 判断宠物是否解锁
            if (uiItem != null && lockState != null)
            {
                // Lock state comes straight from the wrapper; the amount label is shown only while
                // the entry is unlocked.
                lockState.SetActive(uiItem.lockState);
                m_lblNumber.gameObject.SetActive(!uiItem.lockState);
            }
        }

        /// <summary>
        /// Called from the item consume path after numCountColor has been set for this entry. The
        /// "get" label appears only for consume entries whose held count was short.
        /// </summary>
        protected void ShowGet()
        {
            if (lblGet != null)
            {
                if (uiItem.bConsume)
                {
                    bool state = numCountColor.CompareTo("FF0000FF") == 0;
                    lblGet.gameObject.SetActive(state);
                }
                else
                    lblGet.gameObject.SetActive(false);

                // The amount label is re-centred whenever lblGet exists, even when the label stays
                // hidden.
                m_lblNumber.pivot = UIWidget.Pivot.Center;
                m_lblNumber.transform.localPosition = new Vector3(0, m_lblNumber.transform.localPosition.y, 0);
            }
        }

        /// <summary>
        /// 点击function
        /// </summary>
        public void OnClickShowTip()
        {
            // Gate for click handling: when showTip is false, the click is ignored.
            if(showTip)
            {
                ShowTip();
            }
            else
                return;
        }

        /// <summary>
        /// 点击后触发显示Icon的详细信息
        /// </summary>
        private void ShowTip()
        {
            // A real Item opens the "GameTips" form. With isShowBt set, it passes 7 and true to
            // SetItem; otherwise it passes 0 and false. Any entry without an Item opens the
            // "MoneyTips" form, using the wrapper's currency or the currencyType field when there
            // is no wrapper.
            if (Item != null)
            {
                if (!isShowBt)
                {
                    GameTipItem form = MainUILayer.Instance.PushForm("GameTips") as GameTipItem;
                    form.SetItem(Item,0, false);
                }
                else
                {
                    GameTipItem form = MainUILayer.Instance.PushForm("GameTips") as GameTipItem;
                    form.SetItem(Item, 7, true);
                }
            }
            else
            {
                GameTipMoney form = MainUILayer.Instance.PushForm("MoneyTips") as GameTipMoney;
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

        /// <summary>
        /// Maps quality to a name colour. Qualities 0 and 1 share one colour, as do 6 and 7, and
        /// any value above 7 stays white.
        /// </summary>
        public static Color GetItemQualityTextColor(uint quality)
        {
            Color color = UnityEngine.Color.white;

            switch (quality)
            {
                case 0:
                case 1:
                    color = new Color32(0x3a, 0x3a, 0x3a, 0xff);
                    break;
                case 2:
                    color = new Color(0f, 0.498039246f, 0.0235294122f);
                    break;
                case 3:
                    color = new Color(0.0509803928f, 0.4117647f, 0.7764706f);
                    break;
                case 4:
                    color = new Color(0.858823538f, 0f, 0.960784316f);
                    break;
                case 5:
                    color = new Color(0.7137255f, 0.3686275f, 0f);
                    break;
                case 6:
                    color = new Color(0.7764706f, 0.0509803928f, 0.0509803928f);
                    break;
                case 7:
                    color = new Color(0.7764706f, 0.0509803928f, 0.0509803928f);
                    break;
            }
            return color;
        }

    /// <summary>
    /// Refreshes only for ITEM_CHANGE_COUNT events whose UID equals the shown item's guid. Currency
    /// and pet entries have no Item and never refresh here.
    /// </summary>
    protected void OnMPEventHandler(MPEventArgs args)
    {
        MPETypes eventType = args.Type;
        if (eventType == MPETypes.ITEM_CHANGE_COUNT)
        {
            if (Item != null && Item.GetGuid() == args.UID)
            {
                OnReset();
            }
        }
    }


}
