/*
 * Fills a wealth ranking row and shows a view button while the row is selected, unless the row
 * belongs to the hero. Rows fill only when nIndex is set and GameUIRankList has an instance. A
 * click asks the server to inspect player data[1].
 */
using UnityEngine;
using ZalleVik;


public class UIRankListCaifuItemSlot : UIItemSlot
{
    public UILabel m_lbl_mingci;
    public UISprite m_spr_class;
    public UILabel m_lbl_fuhao;
    public UILabel m_lbl_caifushu;
    public UISprite m_spr_position;
    public GameObject m_btn_view;
    public RankingItem rk;


    protected override void OnSelected()
    {
        base.OnSelected();
        
        // data[1] is compared with the hero's Guid, so the hero's own row never shows the view
        // button.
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
        // nIndex -1 marks a slot with no row, which stays blank.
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
                    // The position sprite is shown but its name is not set here, so it keeps the
                    // sprite it already had.
                    NGUITools.SetActive(m_lbl_mingci.gameObject, false);
                    NGUITools.SetActive(m_spr_position.gameObject, true);
                }
                else
                {
                    NGUITools.SetActive(m_lbl_mingci.gameObject, true);
                    NGUITools.SetActive(m_spr_position.gameObject, false);
                    m_lbl_mingci.text = rk.data[0].ToString();
                }

                m_spr_class.atlas = IconSet.Instance.GetPlayerHeadIconAtlas();
                // data[3] is cast to PlayerClass to pick the head icon; data[2] fills the value
                // label.
                m_spr_class.spriteName = IconSet.Instance.GetPlayerHeadIconByClass((PlayerClass)rk.data[3]);
                m_lbl_fuhao.text = ((string)rk.str[0]).ToString();
                m_lbl_caifushu.text = rk.data[2].ToString();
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
