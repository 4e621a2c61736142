public class PlayerTrade
{
}
