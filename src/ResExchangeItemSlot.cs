/*
 * Grid slot for one exchange rate: on reset it shows the target item's icon, quality frame and
 * name, plus how many exchanges the hero can afford now, as computed by GetCombineNum.
 */
using UnityEngine;
using ZalleVik;

public class ResExchangeItemSlot : UIItemSlot
{
    public UISprite icon;
    public UISprite iconQulity;
    public UILabel lblName;
    public UILabel lblNum;

    public Exchange_rate uiItem;
    public int trueCombineNum;

    protected override void OnReset()
    {
        base.OnReset();
        uiItem = GetItemData<Exchange_rate>();
        trueCombineNum = 0;
        // An empty slot keeps trueCombineNum at 0 and leaves the widgets as they were.
        if (uiItem == null)
        {
            return;
        }
        trueCombineNum = GetCombineNum(uiItem);
        DataManager.GetItemIconPath(uiItem.targetitemid, icon);
        DataManager.GetItemQualitySprite(uiItem.targetitemid, iconQulity);
        lblName.text = DataManager.GetItemName(uiItem.targetitemid);
        if (lblNum != null)
        {
            // A count of 0 is shown as blank text.
            lblNum.text = trueCombineNum > 0 ? trueCombineNum.ToString() : string.Empty;
        }
    }

    // The most exchanges the bag's material and the held money both cover.
    public static int GetCombineNum(Exchange_rate rate)
    {
        int combineNum = int.MaxValue;
        if (rate.srcitemcount > 0)
        {
            uint have = Hero.MyHero.GetItemStorage().GetItemCount(rate.srcitemid, false);
            combineNum = Mathf.Min(combineNum, (int)(have / rate.srcitemcount));
        }
        if (rate.srcmoneycount > 0)
        {
            int money = Hero.MyHero.GetMoney(rate.srcmoneytype);
            // Money of 0 or less allows no exchange.
            combineNum = Mathf.Min(combineNum, money > 0 ? (int)((uint)money / rate.srcmoneycount) : 0);
        }
        // Each cost that applies caps the count: 25 items at 10 each allow 2 and 300 money at 200
        // each allows 1, so the result is 1. A rate with neither cost stays at int.MaxValue and
        // returns 0.
        return combineNum == int.MaxValue ? 0 : combineNum;
    }
}
