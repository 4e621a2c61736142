public class PlayerTradeTargetData
{
}
