/*
 * Fills a combat power ranking row with rank, name, class icon, class name and data[4], and on
 * click asks the server to inspect player data[1]. When the row's name matches the hero, it writes
 * the hero's rank into FightingView's first label.
 */
using UnityEngine;
using ZalleVik;


public class UIRankListFightingItemSlot : UIItemSlot
{
    public UILabel m_lbl_mingci;
    public UILabel m_lbl_xingming;
    public UISprite m_spr_class;
    public UILabel lblClassName;
    public UILabel m_lbl_fighting;
    public UISprite m_spr_position;

    public RankingItem rk;


    protected override void OnSelected()
    {
        base.OnSelected();
        
        if (rk != null && rk.data[1] != Hero.MyHero.Guid)
        {
        }
    }

    protected override void UnSelected()
    {
        base.UnSelected();
    }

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
            // Ranks 1 to 3 take RankingView's medal sprites, so rank 2 shows mu_abattoir_2.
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

            m_lbl_xingming.text = rk.str[0];
            // data[2] is reduced to its base class id before the head icon is picked, while the
            // label shows the class name for the full id.
            m_spr_class.spriteName = IconSet.Instance.GetPlayerHeadIconByClass((PlayerClass)DataManager.GetBaseClassId(rk.data[2]));
            lblClassName.text = DataManager.GetPlayerClassById(rk.data[2]);
            m_lbl_fighting.text = rk.data[4].ToString();
			if(m_lbl_xingming.text == Hero.MyHero.Name)
			     FightingView.mInstance.lblMyattri[0].text = rk.data[0].ToString();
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
