/// <summary>
/// Holds a player name and a gang name, each null unless passed in.
/// </summary>
public class DailyQuestTipsMoZhuKillData
{
    public string playerName;
    public string gangName;
    public DailyQuestTipsMoZhuKillData(string playerName = null, string gangName = null)
    {
        this.playerName = playerName;
        this.gangName = gangName;
    }
}
