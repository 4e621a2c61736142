/*
 * Shows one row of a territory bid ranking: a rank badge or number from the slot index, the gang
 * label, and the bid amount, which stays hidden during signup.
 */
using UnityEngine;
using ZalleVik;
/// <summary>
/// 据点界面据点竞价块
/// </summary>
public class GangTerritoryPriceSlot : UIItemSlot
{
    public UISprite rankTopSpr;
    public UILabel rankLbl;
    public UILabel gangName;
    public UILabel money;
    private ManorBid data;

    protected override void OnReset()
    {
        base.OnReset();
        data = GetItemData<ManorBid>();
        if (data != null)
        {
            // Indexes 0 to 2 use sprites "mu_abattoir_1" to "mu_abattoir_3" and blank the number;
            // later rows show nIndex + 1, so index 4 shows "5".
            if (nIndex < 3)
            {
                rankTopSpr.spriteName = "mu_abattoir_" + (nIndex + 1);
                rankLbl.text = string.Empty;
            }
            else
            {
                rankTopSpr.spriteName = string.Empty;
                rankLbl.text = (nIndex + 1).ToString();
            }
            gangName.text = string.Format(DataManager.GetStringLangById(510001414), data._globalGangId._gsId, data._gangName);
            if (GangTerritoryFightForm.Instance.ActiveType == Struct_ModuleConfig.EModule.CROSS_SIGNUP)
            {
                // During the signup module the amount is masked as "???".
                money.text = "???";
            }
            else
            {
                // The amount is shown divided by 10000, so 250000 displays as 25.
                money.text = string.Format(DataManager.GetStringLangById(510001390), data._money / 10000);
            }
        }
    }
}
