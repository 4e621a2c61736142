/*
 * Tip form that describes one currency: SetMoney fills the icon, a name tinted by that currency's
 * quality color, and a description, all through DataManager lookups. GetFormType identifies it as
 * FORM_TYPE_TIP_MONEY, and the close click calls SafeClose.
 */
using UnityEngine;
using ZalleVik;


public class GameTipMoney : TableForm
{
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_TIP_MONEY;
    }

    public UISprite icon;
    public UILabel name;
    public UILabel desc;

    public void SetMoney(CurrencyType currencyType)
    {
        DataManager.GetIconPathByMoneyType(icon, currencyType, true);
        name.text = DataManager.GetCurrencyTypeName(currencyType);
        name.color = DataManager.GetCurrencyQualityTextColor(currencyType);
        desc.text = DataManager.GetCurrencyDescByType(currencyType);
    }

    /// <summary>
    /// 设置在前面
    /// </summary>
    public override bool IsNeedSetLayer()
    {
        return false;
    }

    private void OnClickClose()
    {
        this.SafeClose();
    }
}
