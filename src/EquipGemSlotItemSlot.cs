/*
 * Shows one gem socket of an item in a grid cell. An index inside both the item's gem array and
 * its usable slot count shows that gem's icon and quality, or an empty clickable cell when no gem
 * is set there. Any other index, or a missing item, locks the cell.
 */
using UnityEngine;
public class EquipGemSlotItemSlot : ZalleVik.UIItemSlot
{
    public UISprite icon;
    public UIToggle toggleCheck;
    public UISprite iconNone;
    public UISprite iconCheck;
    public UISprite iconQuality;
    [HideInInspector]
    public uint gemId;

    /// <summary>
    /// Locks the cell: clears gemId and the icons, shows iconNone, and turns off the toggle and
    /// collider so the cell cannot be picked.
    /// </summary>
    void SetLock()
    {
        gemId = 0;
        icon.spriteName = string.Empty;
        icon.gameObject.SetActive(false);
        iconNone.gameObject.SetActive(true);
        toggleCheck.value = false;
        toggleCheck.enabled = false;
        gameObject.GetComponent<BoxCollider>().enabled = false;
        iconCheck.alpha = 0;
        iconQuality.spriteName = string.Empty;
    }
    protected override void OnReset()
    {
        // A cell with nIndex -1 is not refreshed.
        if (nIndex == -1)
            return;

        base.OnReset();
        Item item = GetItemData<Item>();
        if (item == null)
        {
            SetLock();
            return;
        }

        uint[] gemIds = item.GetGemId();
        if (gemIds != null && nIndex < gemIds.Length && nIndex < item.GetUsableGemSlot())
        {
            gemId = item.GetGemId()[nIndex];
            if (gemId == 0)
            {
                gemId = 0;
                iconQuality.gameObject.SetActive(false);
                iconNone.gameObject.SetActive(false);
                toggleCheck.enabled = true;
                gameObject.GetComponent<BoxCollider>().enabled = true;
                icon.spriteName = string.Empty;
            }
            else
            {
                DataManager.GetItemIconPath(gemId, icon);
                // A cell that is already toggled on runs its selection again when its gem is
                // shown.
                if (toggleCheck.value)
                    OnSelected();
                icon.gameObject.SetActive(true);
                iconNone.gameObject.SetActive(false);
                toggleCheck.enabled = true;
                gameObject.GetComponent<BoxCollider>().enabled = true;
                iconQuality.gameObject.SetActive(true);
                DataManager.GetItemQualitySprite(gemId,iconQuality);
            }
        }
        else
        {
            SetLock();
        }
    }
}
