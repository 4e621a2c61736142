/*
 * Shows one gang level-up requirement as an icon and a "required/owned" count, either for an item
 * counted in gang storage or for a currency checked against the gang's money. OnReset reads the
 * slot data, preferring a UIGameItemData wrapper and falling back to a bare Item, then calls
 * ShowData to draw it. A subscription made in Awake re-runs OnReset when the shown item's count
 * changes. Clicking opens an item tip or a money tip, depending on which kind of data the slot
 * holds.
 */
using System;
using UnityEngine;

public class GangLevelUpNeedItem : ZalleVik.UIItemSlot {

    public UILabel m_lblNumber;
    public UISprite m_imgItem;

    //物品相关
    private Item m_item;
    /// <summary>
    /// When set, this holds the required number and currency type; its pItem, if any, becomes
    /// m_item.
    /// </summary>
    private UIGameItemData uiItem;

    public Item Item {
        get { return m_item; }
    }

    protected override void OnReset() {
        // An inactive object skips the whole refresh, including base.OnReset, so data assigned
        // while hidden is not read until the next reset.
        if (!base.gameObject.activeSelf)
            return;

        base.OnReset();

        uiItem = GetItemData<UIGameItemData>();
        if (uiItem != null)
            m_item = uiItem.pItem;
        else
            m_item = GetItemData<Item>();
        ShowData();
    }

    public void ShowData() {
        // This is the currency branch: there is no item, only a required amount of
        // uiItem.currencyType.
        if (m_item == null && uiItem == null)
            return;
        
        if (m_item == null) {
            if (m_imgItem != null) {
                DataManager.GetIconPathByMoneyType(m_imgItem, uiItem.currencyType, true);
            }

            if (m_lblNumber != null) {
                uint haveNum = Hero.MyHero.m_gang.m_gangInfo.money;

                // Red marks a shortfall; white means the gang has enough.
                if (haveNum < uiItem.number) {
                    m_lblNumber.color = Color.red;
                }
                else {
                    m_lblNumber.color = Color.white;
                }

                // Values of 10000 or more are divided by 10000 using integer division and placed
                // into a localized format string. For example, 25000 becomes 2, while 9999 is
                // printed as is.
                string uiInumStr = uiItem.number < 10000u ? uiItem.number.ToString() : string.Format(DataManager.GetStringLangById(510000455u), uiItem.number / 10000u);
                string haveNumStr = haveNum < 10000u ? haveNum.ToString() : string.Format(DataManager.GetStringLangById(510000455u), haveNum / 10000u);

                m_lblNumber.text = string.Format("{0}/{1}", uiInumStr, haveNumStr);
            }


        }
        else {
            if (m_imgItem != null) {
                DataManager.GetIconPath(m_item.m_pProto.iconId, m_imgItem, true);
            }

            if (m_lblNumber != null) {
                uint haveNum = Hero.MyHero.m_gang.GetItemCount(m_item.m_pProto.itemId);

                // A bare Item with no wrapper carries no requirement, so only the owned count is
                // shown, in white.
                if (uiItem == null) {
                    m_lblNumber.color = Color.white;
                    m_lblNumber.text = haveNum.ToString();
                    return;
                }

                if (haveNum < uiItem.number) {
                    m_lblNumber.color = Color.red;
                }
                else {
                    m_lblNumber.color = Color.white;
                }

                m_lblNumber.text = string.Format("{0}/{1}", uiItem.number, haveNum);
            }
        }
    }

    /// <summary>
    /// 点击显示物品tips
    /// </summary>
    public void OnClickShowTip() {
        if (Item != null) {
            GameTipItem itemTip = ZalleVik.MainUILayer.Instance.PushForm("GameTips") as GameTipItem;
            itemTip.SetItem(Item, 7, true);
        }

        else {
            GameTipMoney tip = ZalleVik.MainUILayer.Instance.PushForm("MoneyTips") as GameTipMoney;
            tip.SetMoney(uiItem.currencyType);
        }
    }

    //背包中有物品个数变化
    void Awake() {
        MPEventManager.Instance.onMPEvent += OnMPEventHandler;
    }

    void OnDestroy() {
        MPEventManager.Instance.onMPEvent -= OnMPEventHandler;
    }

    /// <summary>
    /// Only a count change on the item this slot shows, matched by guid, triggers a refresh.
    /// </summary>
    protected void OnMPEventHandler(MPEventArgs args) {
        var msgType = args.Type;
        if (msgType == MPETypes.ITEM_CHANGE_COUNT) {
            if (Item != null && Item.GetGuid() == args.UID) {
                OnReset();
            }
        }
    }
}
