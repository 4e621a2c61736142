/*
 * Fills a ranking row with rank, value and owner name, and shows a view button on selection for
 * rows that are not the hero's. A click asks the server to inspect player data[1].
 */
using UnityEngine;
using ZalleVik;


public class UIRankListFabaoItemSlot : UIItemSlot
{
    public UILabel m_lbl_mingci;
    public UILabel m_lbl_fabao;
    public UILabel m_lbl_zhanli;
    public UILabel m_lbl_yongyouzhe;
    public UISprite m_spr_position;
    public GameObject m_btn_view;
    public RankingItem rk;


    protected override void OnSelected()
    {
        base.OnSelected();
        
        if (rk != null && rk.data[1] != Hero.MyHero.Guid)
        {
            NGUITools.SetActive(m_btn_view, true);
        }
    }

    protected override void UnSelected()
    {
        base.UnSelected();
        NGUITools.SetActive(m_btn_view, false);
    }

    protected override void OnReset()
    {
        base.OnReset();
        // nIndex -1 marks a slot with no row; a missing GameUIRankList instance also leaves the
        // slot blank.
        if (this.nIndex == -1)
        {
            return;
        }
        if (GameUIRankList.Instance != null)
        {
            rk = this.GetItemData<RankingItem>();
            if (rk != null)
            {
                if (rk.data[0] <= 3)
                {
                    // Ranks 1 to 3 show the position sprite as it already is, in place of the
                    // number label.
                    NGUITools.SetActive(m_lbl_mingci.gameObject, false);
                    NGUITools.SetActive(m_spr_position.gameObject, true);
                }
                else
                {
                    NGUITools.SetActive(m_lbl_mingci.gameObject, true);
                    NGUITools.SetActive(m_spr_position.gameObject, false);
                    m_lbl_mingci.text = rk.data[0].ToString();
                }

                // data[3] fills the value column and str[0] the owner's name.
                m_lbl_zhanli.text = rk.data[3].ToString();
                m_lbl_yongyouzhe.text = ((string)rk.str[0]).ToString();
            }
        }
    }
    void OnClickCheckPlayer()
    {
        if(rk !=null)
        {
            GameSession.Instance.m_CharacterHandler.SendCheckOtherPlayer(rk.data[1]);
        }
    }
}
