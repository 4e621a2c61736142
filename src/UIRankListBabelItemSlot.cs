/*
 * Fills a tower ranking row with the rank as a medal or number, the name, a localized floor text
 * and data[3]. A click asks the server to show player data[1].
 */
using UnityEngine;
using ZalleVik;


public class UIRankListBabelItemSlot : UIItemSlot
{
    public UILabel m_lblRank;
    public UISprite m_sprRank;
    public UILabel m_lblName;
    public UILabel m_lblFloor;
    public UILabel m_lblFight;

    public RankingItem rk;


    string GetPositionSpriteName(uint i)
    {
        // Ranks 1 to 3 map to this slot's own sprites; any other value returns an empty string.
        string position = string.Empty;
        switch (i)
        {
            case 1:
                position = "ranking_one";
                break;
            case 2:
                position = "ranking_two";
                break;
            case 3:
                position = "ranking_three";
                break;
        }
        return position;
    }
    protected override void OnReset()
    {
        base.OnReset();
        rk = this.GetItemData<RankingItem>();

        if (rk != null)
        {

            // A rank of 0 also lands in this branch and gets an empty sprite name.
            if (rk.data[0] <= 3)
            {
                NGUITools.SetActive(m_lblRank.gameObject, false);
                NGUITools.SetActive(m_sprRank.gameObject, true);
                m_sprRank.spriteName = GetPositionSpriteName(rk.data[0]);
            }
            else
            {
                NGUITools.SetActive(m_lblRank.gameObject, true);
                NGUITools.SetActive(m_sprRank.gameObject, false);
                m_lblRank.text = rk.data[0].ToString();
            }

            m_lblName.text = rk.str[0];
            // data[2] fills the format's placeholder, so floor 12 gives the localized text with 12
            // in it.
            m_lblFloor.text = string.Format(DataManager.GetStringLangById(40000067), rk.data[2]);
            m_lblFight.text = rk.data[3].ToString();
        }
    }


    void OnClickItem()
    {
        if(rk !=null)
        {
            GameSession.Instance.m_CharacterHandler.SendCheckOtherPlayer(rk.data[1]);
        }
    }


}
