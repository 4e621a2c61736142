/*
 * Shows one cumulative-draw milestone. On reset it reads the slot's GachaTimesPrize and the hero's
 * gacha config, writes the required draw count and styles the icons for claimable, claimed or
 * not-yet-reached. Clicking a claimable milestone sends a claim by id; any other click opens
 * reward tips for that milestone.
 */
using ZalleVik;
using UnityEngine;


/// <summary>
/// 好礼二礼包累积档位奖励领取格子
/// </summary>
public class GachaTimesPrizeSlot : UIItemSlot
{
	
	public UILabel lblValue;
	/// <summary>
	/// Indexes 0 to 4 are used, so the array needs at least five sprites; index 4 is the one that
	/// spins in Update.
	/// </summary>
	public UISprite[] iconItem;
	
    private GachaTimesPrize mTimesPrize;

    private GachaConfigData mGachaConfigData;

    private UIGameItemData prizeItem;

    protected override void OnReset()
    {
        base.OnReset();

		mTimesPrize = GetItemData<GachaTimesPrize>();
        mGachaConfigData = Hero.MyHero.GetGachaConfigData();

		if (mTimesPrize == null || mGachaConfigData == null)
        {
            // Without a prize or gacha config the slot hides itself, but the click handler checks
            // only the prize.
            gameObject.SetActive(false);
            return;
        }

        prizeItem = Item.CreateGameItemData(mTimesPrize._prize, 1);

        lblValue.text = string.Format(DataManager.GetStringLangById(510000837), mTimesPrize._times);

		string hao6 = "hao6";
		string hao7 = "hao7";

        // CanGet is checked before HasGet, so an entry that passes both is styled as claimable.
        // The claimed branch leaves iconItem[0]'s sprite and size as they were, and the last
        // branch covers every remaining case.
        if (mTimesPrize.CanGet(mGachaConfigData))
        {
			iconItem[0].spriteName = "item_xz1";
			iconItem[0].SetDimensions(54, 54);
			iconItem[1].spriteName = hao6;
			iconItem[2].gameObject.SetActive(false);
			iconItem[3].gameObject.SetActive(false);
			iconItem[4].gameObject.SetActive(true);
        }
        else if (mTimesPrize.HasGet(mGachaConfigData))
        {
			iconItem[1].spriteName = hao7;
			iconItem[2].gameObject.SetActive(true);
			iconItem[3].gameObject.SetActive(true);
			iconItem[4].gameObject.SetActive(false);
        }
        else if(mTimesPrize.CanGet(mGachaConfigData) == false)
        {
			iconItem[0].spriteName = "item_xz6";
			iconItem[0].SetDimensions(70, 70);
			iconItem[1].spriteName = hao7;
			iconItem[2].gameObject.SetActive(false);
			iconItem[3].gameObject.SetActive(false);
			iconItem[4].gameObject.SetActive(false);
        }
    }

    protected override void Update()
    {
        base.Update();
		// Turns one degree about z per frame, so the speed follows the frame rate: 60 fps gives 60
		// degrees per second.
		iconItem[4].transform.Rotate(0, 0, 1);
    }

    void OnClickGetPrize()
    {
        if (mTimesPrize == null)
        {
            return;
        }

        if (mTimesPrize.CanGet(mGachaConfigData))
        {
            Hero.MyHero.GameServerSession.m_GachaHandler.SendGetTimesPrize((int)(mTimesPrize._id));
        }
        else
        {
            ActivityRewardTips form = (MainUILayer.Instance.PushForm("ActivityRewardTips") as ActivityRewardTips);
            // _index counts from 0 and the tips box number from 1, so index 0 shows box 1.
            form.boxNum = mTimesPrize._index + 1;
            form.SetRewardTips();
        }
    }
}
