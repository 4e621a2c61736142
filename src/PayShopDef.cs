public class PayShopDef
{
}
