/*
 * Fills a score ranking row with rank, name and data[2]. For the hero's own row, it writes the
 * hero's place into IntegralActivityMainView.
 */
using UnityEngine;
using ZalleVik;

public class UIRankListJiFengItemslot : UIItemSlot
{
    public UILabel m_lbl_mingci;
    public UILabel lblname;
    public UILabel lblscore;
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
            // The medal branch is chosen by row position, while the sprite and number come from
            // data[0]; a top-three row whose data[0] is above 3 gets an empty sprite name.
            if (nIndex + 1 <= 3)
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

            lblname.text = rk.str[0];
            lblscore.text = rk.data[2].ToString();

            if(rk.str[0] == Hero.MyHero.Name)
            {
                // The place is nIndex plus one, so the third row reports 3.
                IntegralActivityMainView.Instance.lblSelfInfo1.text = string.Format(DataManager.GetStringLangById(510001265), nIndex + 1);
            }
        }
    }
}
