/*
 * A grid slot showing an escort cart's name, coloured by its tier. OnReset looks up the cart id
 * from the slot's BiaoJuItemData in BiaoJuProtoType.mTemplateList.
 */
using UnityEngine;
using ZalleVik;

public class BiaoJuSlot : UIItemSlot
{
    public UILabel lblName;

    /// <summary>
    /// Maps each tier to a fixed RGB colour; any value not listed falls back to white.
    /// </summary>
    public static Color GetColor(BiaoJuColorType colorType)
    {
        switch (colorType)
        {
            case BiaoJuColorType.E_BIAOJU_COLOR_GREEN:
                return new Color(0, 126.0f / 255.0f, 6.0f / 255.0f);
            case BiaoJuColorType.E_BIAOJU_COLOR_BLUE:
                return new Color(13.0f / 255.0f, 105.0f / 255.0f, 198.0f / 255.0f);
            case BiaoJuColorType.E_BIAOJU_COLOR_PURLE:
                return new Color(219.0f / 255.0f, 0, 245.0f / 255.0f);
            case BiaoJuColorType.E_BIAOJU_COLOR_GOLD:
                return new Color(182.0f / 255.0f, 94.0f / 255.0f, 0);
        }
        return Color.white;
    }

    protected override void OnReset()
    {
        base.OnReset();
        BiaoJuItemData data = GetItemData<BiaoJuItemData>();
        BiaoJuProtoType proto;
        // Missing data or an unknown cart id blanks the label instead of throwing.
        if (data == null || !BiaoJuProtoType.mTemplateList.TryGetValue(data.m_biaoJuId, out proto))
        {
            lblName.text = string.Empty;
            return;
        }
        lblName.text = DataManager.GetStringLangById(proto._nameId);
        lblName.color = GetColor((BiaoJuColorType)proto._colorType);
    }
}
