/*
 * Fills a gang ranking row with rank, name, level, data[3] and a remark sprite chosen from
 * data[3]. Rows fill only when nIndex is set and GameUIRankList has an instance.
 */
using UnityEngine;
using ZalleVik;


public class UIRankListJianduanItemSlot : UIItemSlot
{
    public UILabel m_lbl_mingci;
    public UILabel m_lbl_banghuimingcheng;
    public UILabel m_lbl_dengji;
    public UILabel m_lbl_zhandouzhi;
    public UISprite m_spr_position;



    public UISprite m_spr_remark;



  

    public RankingItem rk;


    protected override void OnReset()
    {
        base.OnReset();
        if (this.nIndex == -1)
        {
            return;
        }
        if (GameUIRankList.Instance != null)
        {
            rk = this.GetItemData<RankingItem>();
            if (rk != null)
            {
                // Medal ranks show the position sprite without setting its name.
                if (rk.data[0] <= 3)
                {
                    NGUITools.SetActive(m_lbl_mingci.gameObject, false);
                    NGUITools.SetActive(m_spr_position.gameObject, true);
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
                // DataManager maps the value in data[3] to a remark sprite name.
                m_spr_remark.spriteName = DataManager.GetRankListGangRemarkSpriteByFighting(rk.data[3]);
                // For any sprite other than empty, the widget takes the atlas sprite's own width
                // and height, so remarks of different sizes are not stretched.
                if(!string.Equals(m_spr_remark.spriteName,"empty"))
                {
                    m_spr_remark.height = m_spr_remark.GetAtlasSprite().height;
                    m_spr_remark.width = m_spr_remark.GetAtlasSprite().width;
                }
            }
        }
    }
}
