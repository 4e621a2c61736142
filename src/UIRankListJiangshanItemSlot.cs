/*
 * Fills a gang ranking row with rank, gang name, level and value. When the name matches the hero's
 * gang, it writes the rank into FightingView's first label.
 */
using UnityEngine;
using ZalleVik;


public class UIRankListJiangshanItemSlot : UIItemSlot
{
    public UILabel m_lbl_mingci;
    public UILabel m_lbl_banghuimingcheng;
    public UILabel m_lbl_dengji;
    public UILabel m_lbl_zhandouzhi;
    public UISprite m_spr_position;

    public RankingItem rk;


    protected override void OnReset()
    {
        base.OnReset();
        if (this.nIndex == -1)
        {
            return;
        }
        rk = this.GetItemData<RankingItem>();
        if (rk != null)
        {
            // Ranks 1 to 3 take RankingView's medal sprites; higher ranks show the number instead.
            if (rk.data[0] <= 3)
            {
                NGUITools.SetActive(m_lbl_mingci.gameObject, false);
                NGUITools.SetActive(m_spr_position.gameObject, true);
                m_spr_position.spriteName = RankingView.GetPositionSprite(rk.data[0]);
            }
            else
            {
                NGUITools.SetActive(m_lbl_mingci.gameObject, true);
                NGUITools.SetActive(m_spr_position.gameObject, false);
                m_lbl_mingci.text = rk.data[0].ToString();
            }


            m_lbl_banghuimingcheng.text = rk.str[0];
            m_lbl_dengji.text = rk.data[2].ToString();
            m_lbl_zhandouzhi.text = rk.data[3].ToString();

            // The null check runs first, so a hero without a gang skips the name comparison.
            if (Hero.MyHero.m_gang != null && rk.str[0] == Hero.MyHero.m_gang.m_gangInfo.name)
                FightingView.mInstance.lblMyattri[0].text = rk.data[0].ToString();
        }
    }
}
