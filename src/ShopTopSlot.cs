/*
 * Category tab slot in the normal shop: each reset reads its ShopTopData and, when present, shows
 * the name looked up by nameid; clicks go to the base handler.
 */
using UnityEngine;
using ZalleVik;

public class ShopTopSlot : UIItemSlot
{
    public UILabel lbl_name;
    public ShopTopData data;

    protected override void OnReset()
    {
        base.OnReset();
        data = this.GetItemData<ShopTopData>();
        if (data == null)
        {
            return;
        }

        lbl_name.text = DataManager.GetStringLangById(data.nameid);
    }

    /// <summary>
    /// 鼠标点击
    /// </summary>
    public override void OnClickItem()
    {
        base.OnClickItem();
    }
}
