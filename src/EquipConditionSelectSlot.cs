/*
 * Labels one choice in an equipment filter list and hands the picked choice to the shop view.
 * OnReset reads the slot's EquipConditionData and picks the text source by conditionType. A hero
 * level comes from the view's heroLevelStage table. A part or quality name comes from DataManager
 * after _id is cast to the matching enum. Each type's ALL value shares one language string.
 * OnClickItem passes that same data object to GoldShopBuyView.Instance.SetEquipCondition.
 */
using UnityEngine;
using ZalleVik;

/// <summary>
/// 装备条件选择筛选栏
/// </summary>
public class EquipConditionSelectSlot : UIItemSlot {

    //名字
    public UILabel name;
    //筛选数据
    private EquipConditionData data;

    protected override void OnReset() {
        base.OnReset();
        // If the slot holds no EquipConditionData, data stays null, the label keeps its old text
        // and clicks are ignored.
        data = GetItemData<EquipConditionData>();
        if (data!=null) {
            if (data.conditionType == (uint)GoldShopBuyView.EquipConditionType.ECT_LEVEL) {
                if (data._id == (uint)GoldShopBuyView.HeroLevelStage.HLS_ALL) {
                    name.text = DataManager.GetStringLangById(510000161);
                } else {
                    // _id is used directly as the key, so each non-ALL level id must have an entry
                    // in heroLevelStage.
                    name.text = GoldShopBuyView.Instance.heroLevelStage[data._id];
                }
                
            } else if (data.conditionType == (uint)GoldShopBuyView.EquipConditionType.ECT_PART) {
                
                if (data._id == (uint)GoldShopBuyView.EquipConditionPart.ALL) {
                    name.text = DataManager.GetStringLangById(510000161);
                }else {
                    name.text = DataManager.GetEquipPartName((ItemEquip.EQUIP_PART)data._id);
                }
            } else if (data.conditionType == (uint)GoldShopBuyView.EquipConditionType.ECT_QUALITY) {
                
                if (data._id == (uint)GoldShopBuyView.EquipConditionQuality.ALL) {
                    name.text = DataManager.GetStringLangById(510000161);
                } else {
                    name.text = DataManager.GetEquipQualityName((ItemPrototype.ITEM_QUALITY)data._id);
                }
            }
        }
    }

    public override void OnClickItem() {
        // Stops before base.OnClickItem, so a slot with no data does not react to clicks.
        if (data == null) {
            return;
        }

        base.OnClickItem();

        GoldShopBuyView.Instance.SetEquipCondition(data);
    }
}
