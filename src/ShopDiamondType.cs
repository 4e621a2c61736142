using ZalleVik;

// A tab of the diamond shop: the main and sub label class of ShopBindDiamond.mTemplateTypeDic.
public class ShopDiamondType : UIItemData
{
    public uint mainType;
    public uint subType;
}
