using UnityEngine;
using ZalleVik;


/// <summary>
/// Fills a weapon ranking row with rank, the item name for data[2], data[3] and the owner's name.
/// It shows a view button on selection for rows that are not the hero's. A click asks the server to
/// inspect player data[1].
/// </summary>
public class UIRankListShenbingItemSlot : UIItemSlot
{
    public UILabel m_lbl_mingci;
    public UILabel m_lbl_shenbing;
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
        if (this.nIndex == -1)
        {
            // nIndex -1 marks a slot with no row, which stays blank.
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

                // data[2] is an item id that DataManager turns into the displayed name.
                m_lbl_shenbing.text = DataManager.GetItemName(rk.data[2]);
                m_lbl_zhanli.text = rk.data[3].ToString();
                m_lbl_yongyouzhe.text = rk.str[0];
            }
        }
    }
    void OnClickCheckPlayer()
    {
        if (rk != null)
        {
            GameSession.Instance.m_CharacterHandler.SendCheckOtherPlayer(rk.data[1]);
        }
    }
}
