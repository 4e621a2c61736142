// Which view the right side of the team hall shows.
public enum Team_RightUI
{
    BattleView = 0,
    ChangeView = 1,
}
