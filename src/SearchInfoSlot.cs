/*
 * Row in the personal search list that shows one BlessInfo code and its state and lets the player
 * claim a reward. OnReset picks the text and button sprite by state. OnClickGetReward sends the
 * claim for bi.id only in state 2.
 */
using UnityEngine;
using ZalleVik;

public class SearchInfoSlot : UIItemSlot
{
    public UILabel code;
    public UILabel state;
    public UISprite btnSpr;

    private BlessInfo bi;

    protected override void OnReset()
    {
        base.OnReset();

        bi = GetItemData<BlessInfo>();

        if (bi != null)
        {
            code.text = bi.code;

            // State 2 alone gets the AnNiu_1 sprite and is the only claimable state. States 1 and
            // 3 and any unknown value use AnNiu_2, and unknown values share state 1's text.
            switch (bi.state)
            { 
                case 1:
                    state.text = DataManager.GetStringLangById(510000951);
                    btnSpr.spriteName = "AnNiu_2";
                    break;
                case 2:
                    state.text = DataManager.GetStringLangById(510000952);
                    btnSpr.spriteName = "AnNiu_1";
                    break;
                case 3:
                    state.text = DataManager.GetStringLangById(510000953);
                    btnSpr.spriteName = "AnNiu_2";
                    break;
                default:
                    state.text = DataManager.GetStringLangById(510000951);
                    btnSpr.spriteName = "AnNiu_2";
                    break;
            }
        }
    }

    //领取奖励
    void OnClickGetReward()
    {
        if (bi != null)
        {
            // Other states ignore the click, which matches the sprite chosen in OnReset.
            if (bi.state == 2)
            {
                Hero.MyHero.GameServerSession.SendBlessRewardGet(bi.id);
            }
        }
    }
}
