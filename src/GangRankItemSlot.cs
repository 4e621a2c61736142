/*
 * Fills one ranking row with position, name, level and power, plus a status label chosen from
 * power bands. Rows whose nIndex is -1 are left unchanged.
 */
using ZalleVik;
using UnityEngine;

public class GangRankItemSlot : UIItemSlot
{
    public UILabel m_lbl_mingci;
    public UILabel m_lbl_banghuimingcheng;
    public UILabel m_lbl_dengji;
    public UILabel m_lbl_zhandouzhi;
    public UILabel lblState;
    public RankingItem rk;

    protected override void OnReset()
    {
        base.OnReset();
        if (this.nIndex != -1)
        {
            this.rk = base.GetItemData<RankingItem>();
            if (this.rk != null)
            {
                this.m_lbl_mingci.text = this.rk.data[0].ToString();
                // A name longer than 6 characters is cut to its first 6 followed by "...".
                this.m_lbl_banghuimingcheng.text = (this.rk.str[0].Length > 6) ? (this.rk.str[0].Substring(0, 6) + "...") : this.rk.str[0];
                this.m_lbl_dengji.text = this.rk.data[2].ToString();
                this.m_lbl_zhandouzhi.text = this.rk.data[3].ToString();
                uint fightPower = this.rk.data[3];
                // Bands are checked from highest down and the first match wins. In decimal they
                // are 3,000,000, 2,100,000, 1,400,000, 900,000 and 600,000, and anything lower
                // gets the last label. For example, 1,500,000 gets the third label.
                if (fightPower >= 0x2dc6c0)
                {
                    this.lblState.text = DataManager.GetStringLangById(400000755);
                }
                else if (fightPower >= 0x200b20)
                {
                    this.lblState.text = DataManager.GetStringLangById(400000756);
                }
                else if (fightPower >= 0x155cc0)
                {
                    this.lblState.text = DataManager.GetStringLangById(400000757);
                }
                else if (fightPower >= 0xdbba0)
                {
                    this.lblState.text = DataManager.GetStringLangById(400000758);
                }
                else if (fightPower >= 0x927c0)
                {
                    this.lblState.text = DataManager.GetStringLangById(400000759);
                }
                else
                {
                    this.lblState.text = DataManager.GetStringLangById(400000760);
                }
            }
        }
    }
}
