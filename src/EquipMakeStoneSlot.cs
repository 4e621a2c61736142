/*
 * Item slot that also shows the use text of the item's blueprint book and reveals lblGet only
 * while the item count is zero.
 */
using UnityEngine;

public class EquipMakeStoneSlot : GameItemSlot
{
    public UILabel stoneDesc;
    protected override void OnReset()
    {
        base.OnReset();

        if (UIGItemData == null)
        {
            return;
        }

        ItemBlueprintBook bookBlueprint;

        // Items without a book entry keep the previous description text.
        if (ItemBlueprintBook.mTemplateList.TryGetValue(UIGItemData.pItem.m_pProto.itemId, out bookBlueprint))
        {
            stoneDesc.text = DataManager.GetStringLangById(bookBlueprint.use);
        }

        if (lblGet != null)
        {
            lblGet.gameObject.SetActive(!(UIGItemData.number != 0));
        }
    }
}
