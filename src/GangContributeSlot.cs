/*
 * Fills one offering row of the gang contribution list from a GangDineConfig. It sets an icon
 * chosen by slot index, the contribution and gang-money rewards, the cost with its currency name
 * and icon, the used-of-total count and a remaining count that switches to a fixed text when there
 * is no cap.
 */
using UnityEngine;

using ZalleVik;

public class GangContributeSlot : UIItemSlot
{
    public UILabel addContribute;

    public UILabel addMoney;

    public UILabel needMoney;

    
    public UILabel remainTimes;

    public UISprite icon;

    public UISprite moneyTypeIcon;

    private GangDineConfig gd;

    public UILabel residueTimesLbl;
	
    protected override void OnReset()
    {
        base.OnReset();
        gd = GetItemData<GangDineConfig>();
        if (gd != null)
        {
            // The sprite name uses the one-based slot position, so the first slot gets
            // "lbl_pray_1".
            icon.spriteName = "lbl_pray_" + (this.nIndex + 1);
            addContribute.text = "+" + (int)gd.rewardContribute;
            addMoney.text = "+" + (int)gd.rewardGangMoney;
            needMoney.text = string.Format(DataManager.GetStringLangById(510001349), DataManager.GetCurrencyTypeName((CurrencyType)gd.needMoneyType), gd.needMoney);
            DataManager.GetIconPathByMoneyType(moneyTypeIcon, (CurrencyType)gd.needMoneyType, true);

            // The used count is totalTimes minus residueTimes. For example, 5 total with 2 left
            // passes 3 and 5.
            residueTimesLbl.text = string.Format( DataManager.GetStringLangById( 339 ), gd.totalTimes - gd.residueTimes, gd.totalTimes );

            // A realmaxcount of 0 selects the uncapped text. Otherwise the remainder, realmaxcount
            // minus currcount, is shown out of realmaxcount.
            if (gd.realmaxcount != 0)
                remainTimes.text = string.Format(DataManager.GetStringLangById(510001350), gd.realmaxcount - gd.currcount, gd.realmaxcount);
            else
                remainTimes.text = string.Format(DataManager.GetStringLangById(510001351));
        }
    }
}
