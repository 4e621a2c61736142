/// <summary>
/// Holds one boss result for the reward popup: a show flag, a success flag and a rank.
/// </summary>
public class GangBuildBossRewardData
{
	public bool isShow;

	public bool isSuc;

	public int rank;
}
