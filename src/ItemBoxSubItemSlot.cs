/*
 * Item-box entry that labels one reward with its name and a count. OnReset pulls a UIGameItemData
 * from the slot and hides the whole object when there is none; otherwise ShowData draws it.
 */
using UnityEngine;
using ZalleVik;


public class ItemBoxSubItemSlot : UIItemSlot
{
    public UILabel lblItemName;
    public UILabel lblItemNum;
    private UIGameItemData uiItem;

    protected override void OnReset()
    {
        base.OnReset();

        uiItem = GetItemData<UIGameItemData>();
        if (uiItem == null)
        {
            gameObject.SetActive(false);
            return;
        }

        ShowData();
    }

    private void ShowData()
    {
        // A prototype-backed item takes its item quality color and localized name; an entry with
        // no pItem is shown as currency.
        if (uiItem.pItem != null)
        {
            ItemPrototype proto = uiItem.pItem.m_pProto;

            lblItemName.color = DataManager.GetItemQualityTextColor(proto.quality);
            lblItemName.text = DataManager.GetStringLangById(proto.nameId);
        }
        else if(uiItem != null)
        {
			lblItemName.color = DataManager.GetCurrencyQualityTextColor(uiItem.currencyType);
			lblItemName.text = DataManager.GetMoneyName((uint)uiItem.currencyType);

        }

        // The count reuses the name's color and is prefixed with "x", so a number of 3 shows as
        // "x3".
        lblItemNum.color = lblItemName.color;
        lblItemNum.text = string.Format("x{0}", uiItem.number);
    }
}
