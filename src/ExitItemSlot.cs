/*
 * Fills one row of a feature-status list chosen by the slot's index rather than by item data. Each
 * handled index names a feature and, based on the hero's level, shows either an open state or the
 * level required.
 */
using UnityEngine;
using ZalleVik;

/// <summary>
/// item列表没有图表，就用索引替代
/// </summary>
public class ExitItemSlot : UIItemSlot
{
    public UILabel lbl_name;
    public UILabel lbl_value;

    void Start()
    {
    }
    void OnDestroy()
    {

    }
    protected override void OnReset()
    {
        // Index -1 marks an unbound slot and leaves both labels untouched.
        if (this.nIndex == -1)
        {
            return;
        }

        switch (nIndex)
        {
            case 0:
                lbl_name.text = DataManager.GetCommonName(CommonName.eBabel)+":";
                // The threshold 35 is both the check and the number inserted into the limit text,
                // so at level 34 the text is formatted with 35.
                if (Hero.MyHero.Level >= 35)
                {
                    lbl_value.text = DataManager.GetCommomState(StateName.eOpenAll);
                }
                else
                {
                    lbl_value.text = string.Format(DataManager.GetCommomState(StateName.eOpenLimit1),35);
                }
                break;
            case 1:
                lbl_name.text = DataManager.GetCommonName(CommonName.eGangCombat)+":";
                if (Hero.MyHero.Level >= 30)
                {
                    // At level 30 or higher, the value is the open-time text formatted with 20 and
                    // 21.
                    lbl_value.text = string.Format(DataManager.GetCommomState(StateName.eOpenTime), 20, 21);
                }
                else
                {
                    lbl_value.text = string.Format(DataManager.GetCommomState(StateName.eOpenLimit1),30);
                }
                break;
            case 3:
                lbl_name.text = DataManager.GetCommonName(CommonName.eGangAll)+":";
                if (Hero.MyHero.Level >= 20)
                {
                    lbl_value.text = DataManager.GetCommomState(StateName.eOpenAll);
                }
                else
                {
                    lbl_value.text = string.Format(DataManager.GetCommomState(StateName.eOpenLimit1), 20);
                }
                break;
            case 4:
                lbl_name.text = DataManager.GetCommonName(CommonName.eHuoliRemain)+":";
                stPlayerBaseInfo playerInfo = null;
                // Defaults to 200 and is replaced by that level's PowerTop when the hero's level
                // has a template entry.
                int value = 200;
                if (stPlayerBaseInfo.mTemplateList.TryGetValue((uint)Hero.MyHero.Level, out playerInfo))
                {
                    value = playerInfo.PowerTop;
                }
                break;
            case 5:
                lbl_name.text = DataManager.GetCommonName(CommonName.eArenaCurrencyGet)+":";
                lbl_value.text = string.Empty;
                break;
            // Indexes without a case leave both labels as they were.
            default:
                break;

        }

    }


}
