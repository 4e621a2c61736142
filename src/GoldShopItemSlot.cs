using ZalleVik;

/// <summary>
/// 金币商店类型数据
/// </summary>
public class GoldShopItemType : UIItemData {
    //主类型
    public uint mainType;
    //子类型
    public uint subType;
    //职业
    public uint heroClass;
}

/// <summary>
/// 装备条件筛选栏
/// </summary>
public class EquipConditionData : UIItemData {
    //筛选类型0英雄等级1装备部位2装备品质
    public uint conditionType;
    //备选条件0英雄等级0-150级1到170级2到180级3到190级4到200级5全部1装备部位0臂甲1胸甲2腿甲3头盔4腰带5项链6背饰7戒指8武器100全部2装备品质8全部
    public uint _id;
}

/// <summary>
/// 搜索数据
/// </summary>
public class SearchItemData : UIItemData {
    //搜索道具id
    public uint itemId;
    //搜索历史
    public bool isHistory;
}
