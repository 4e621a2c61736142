public class ShopDiamondType
{
}
