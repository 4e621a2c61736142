/*
 * Shows one filter category's header: its title and the choice currently set for it. The slot's
 * nIndex is read as an EquipConditionType, so the slot order must match that enum's values. The
 * current choice is looked up in the view's equipSelectConditionDic and named the same way the
 * option slots name theirs. Clicking stores this slot on the view as SelectEquipCondition.
 * SetArrowDir lets callers show whether the list is open, and each reset sets it back to
 * collapsed.
 */
using UnityEngine;
using ZalleVik;

/// <summary>
/// 装备条件筛选栏
/// </summary>
public class EquipConditionSlot : UIItemSlot {

    //标题
    public UILabel title;
    //选择条件名字
    public UILabel name;
    //箭头
    public Transform arrow;

    protected override void OnReset() {
        uint conditionId;
        // With no entry for this type, the title and name keep their previous text, but the arrow
        // is still reset below.
        if (GoldShopBuyView.Instance.equipSelectConditionDic.TryGetValue((GoldShopBuyView.EquipConditionType)nIndex , out conditionId)) {
            if (nIndex == (uint)GoldShopBuyView.EquipConditionType.ECT_LEVEL) {
                title.text = DataManager.GetStringLangById(520000511);
                if (conditionId == (uint)GoldShopBuyView.HeroLevelStage.HLS_ALL) {
                    name.text = DataManager.GetStringLangById(510000161);
                }else {
                    name.text = GoldShopBuyView.Instance.heroLevelStage[conditionId];
                }
                
            } else if (nIndex == (uint)GoldShopBuyView.EquipConditionType.ECT_PART) {
                title.text = DataManager.GetStringLangById(520000513);
                
                if (conditionId == (uint)GoldShopBuyView.EquipConditionPart.ALL) {
                    name.text = DataManager.GetStringLangById(510000161);
                }else {
                    name.text = DataManager.GetEquipPartName((ItemEquip.EQUIP_PART)conditionId);
                }
            } else if (nIndex == (uint)GoldShopBuyView.EquipConditionType.ECT_QUALITY) {
                title.text = DataManager.GetStringLangById(520000514);
                
                if (conditionId == (uint)GoldShopBuyView.EquipConditionQuality.ALL) {
                    name.text = DataManager.GetStringLangById(510000161);
                }else {
                    name.text = DataManager.GetEquipQualityName((ItemPrototype.ITEM_QUALITY)conditionId);
                }
            }
        }
        
        
        //设置收起状态箭头方向
        SetArrowDir(false);
    }

    /// <summary>
    /// Sets an absolute rotation: 0 degrees when collapsed, 180 degrees about z when spread.
    /// Repeated calls with the same flag leave the same result.
    /// </summary>
    public void SetArrowDir(bool isSpread) {
        if (!isSpread) {
            arrow.localEulerAngles = new Vector3(0f, 0f, 0f);
        }else {
            arrow.localEulerAngles = new Vector3(0f, 0f, 180f);
        }
        
    }

    public override void OnClickItem() {
        base.OnClickItem();

        // Runs after base.OnClickItem, so the view gets this header only once the base click
        // handling has finished.
        GoldShopBuyView.Instance.SelectEquipCondition = this;
    }

}
