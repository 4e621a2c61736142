/*
 * Fills one guild match row. It converts the integer _time to a date shown as year-month-day
 * hour:minute, and shows a win or fail sprite by comparing the winner with the player's guild id.
 * It then names whichever side is not that guild.
 */
using ZalleVik;

public class LegionProgressSlot : UIItemSlot
{
    public UILabel time;
    public UISprite isWin;
    public UILabel enemyGangName;

    private LeagueMatchResult data;

    protected override void OnReset()
    {
        base.OnReset();
        data = GetItemData<LeagueMatchResult>();
        if (data != null)
        {
            System.DateTime dateTime = UnityHelper.ConvertIntDatetime(data._time);
            time.text = dateTime.ToString("yyyy-M-d HH:mm");
            isWin.spriteName = data._winner == Hero.MyHero.m_gang.m_gangInfo.Id ? "mu_win" : "mu_fail";
            enemyGangName.text = data._matchA == Hero.MyHero.m_gang.m_gangInfo.Id ? data._matchBName : data._matchAName;
        }
    }

}
