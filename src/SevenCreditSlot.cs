/*
 * Shows one score-milestone reward of the seven-day event and claims it on click. Claim state
 * comes from bits 8 to 15 of rewardachieveid, read as the id of the last reward taken. With 0x0305
 * that byte is 3, so rewards up to id 3 show as taken, and a higher id becomes claimable once
 * achievementSevenScore reaches its sore.
 */
using UnityEngine;
using ZalleVik;

public class SevenCreditSlot : UIItemSlot
{
    public UISprite m_spr_reward;
    public UISprite m_img_quality;
    public UILabel m_lbl_itemNum;
    public UISprite m_alreadyGet;
    public UILabel m_lbl_score;
    public GameObject getFX;
    AchievementReward reward;
    private const float Slider_Length = 800.0f;

    protected override void OnReset()
    {
        base.OnReset();
        // Slots are reset in place, so the taken mark and the effect are cleared before the state
        // is applied again.
        gameObject.SetActive(true);
        m_alreadyGet.gameObject.SetActive(false);
        reward = this.GetItemData<AchievementReward>();
        if (reward != null)
        {
            if (reward.rewardItemId != 0)
            {
                DataManager.GetItemIconPath(reward.rewardItemId, m_spr_reward);
                m_lbl_itemNum.text = reward.rewardItemNum.ToString();
                if (m_spr_reward.GetAtlasSprite() != null)
                {
                    // The icon is resized to 40 by 40 only when its sprite was found in the atlas.
                    m_spr_reward.SetDimensions(40, 40);
                }
            }
            if (m_lbl_score != null)
            {
                m_lbl_score.text = string.Format("{0}", reward.sore);
            }
            m_spr_reward.alpha = 1f;
            getFX.SetActive(false);
            if (Hero.MyHero.achievementSevenScore >= reward.sore)
            {
                if (((byte)(Hero.MyHero.rewardachieveid >> 8)) < reward.id)
                {
                    m_spr_reward.alpha = 1f;
                    getFX.SetActive(true);
                }
                else
                {
                    m_alreadyGet.gameObject.SetActive(true);
                    m_spr_reward.alpha = 0.5f;
                    getFX.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Sends the claim with the reward id cast to a byte; anything not claimable shows the item tip
    /// instead.
    /// </summary>
    void OnClickGetReward()
    {
        if (Hero.MyHero.achievementSevenScore >= reward.sore)
        {
            if (((byte)(Hero.MyHero.rewardachieveid >> 8)) < reward.id)
            {
                Hero.MyHero.GameServerSession.SendAchievementReward((byte)reward.id);
            }
            else
            {
                OnClickShowTip();
            }
        }
        else
        {
            OnClickShowTip();
        }
    }

    void OnClickShowTip()
    {
        // Only item rewards have a tip.
        if (reward.rewardItemId != 0)
        {
            GameTipItem tips = MainUILayer.Instance.PushForm("GameTips") as GameTipItem;
            UIGameItemData gameItemData = Item.CreateGameItemData(reward.rewardItemId);
            tips.SetItem(gameItemData.pItem, (int)ITEM_TIP_TYPE.ITIP_YUANBAO, true);
        }
    }
}
