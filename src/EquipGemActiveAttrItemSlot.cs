/*
 * GemActiveAttrData carries one gem attribute row, and the slot writes it out on reset: num fills
 * a localized heading, the attribute becomes its description text and washMax goes to an optional
 * label.
 */
using ZalleVik;
using UnityEngine;

public class GemActiveAttrData : UIItemData
{
    public int num;
    public int washMax;
    public Item.ItemActiveAttr activeAttr;
}

public class EquipGemActiveAttrItemSlot : UIItemSlot
{
    public UILabel lblName;

    public UILabel lblContent;

    public UILabel lblWashMax;

    void Awake()
    {
    }

    void OnDestroy()
    {
    }

    protected override void OnReset()
    {
        // A slot at index -1 skips the whole reset, base reset included, and keeps its labels
        // unchanged.
        if (nIndex == -1)
            return;

        base.OnReset();
        var data = GetItemData<GemActiveAttrData>();

        if (data == null)
            return;

        lblName.text = string.Format(DataManager.GetStringLangById(510000709), data.num);
        lblContent.text = DataManager.GetActiveAttrDesc(data.activeAttr);
        if (lblWashMax != null)
            lblWashMax.text = data.washMax.ToString();
    }
}
