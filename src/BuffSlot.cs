/*
 * Two grid slot types that display a buff from the slot's ItemData. Both hide themselves when
 * there is no data or the effect icon is 0, set the icon, and pick a quality frame sprite for icon
 * types 0 and 1. BuffDesSlot also fills the name and description and refreshes the remaining time
 * each frame.
 */
using UnityEngine;
using ZalleVik;

public class BuffDesSlot : UIItemSlot
{
    public UISprite sp_icon;
    public UISprite sp_quality;
    public UILabel bf_name;
	public UILabel bf_time;
    public UILabel bf_des;
    public ItemData data;
	

    protected override void OnReset()
    {
        base.OnReset();

        data = this.GetItemData<ItemData>();
        if (data == null)
        {
            this.gameObject.SetActive(false);
            return;
        }

        if (data.effectIcon == 0)
        {
            this.gameObject.SetActive(false);
            return;
        }

        DataManager.GetIconPath((uint)data.effectIcon, this.sp_icon);
        if (sp_quality != null)
        {
            // Icon types other than 0 and 1 leave the frame sprite as it was.
            if (data.effectIconType == 0)
            {
                this.sp_quality.spriteName = "ZhuangBei(LvZhuang)";
            }
            else if (data.effectIconType == 1)
            {
                this.sp_quality.spriteName = "bj_zb6";
            }
        }
        bf_name.text = DataManager.GetStringLangById((uint)data.bf_name);
        bf_des.text = DataManager.GetStringLangById((uint)data.bf_des);
    }
	protected override void Update()
    {
        base.Update();
        // Skips the refresh while the slot is hidden, including after OnReset hid it for missing
        // data or icon.
        if (data == null || !this.gameObject.activeSelf)
            return;
        
        // The difference is cast to int before dividing by 1000, so the result truncates toward
        // zero: 4300 gives 4, and -500 gives 0.
        bf_time.text = ((int)(data.maxDuriation - data.deltaTime) / 1000).ToString();
    }
}

public class BuffSlot : UIItemSlot
{
    public UISprite sp_icon;
    public UISprite sp_quality;
    public ItemData data;

    protected override void OnReset()
    {
        base.OnReset();

        data = this.GetItemData<ItemData>();
        if (data == null)
        {
            this.gameObject.SetActive(false);
            return;
        }

        if (data.effectIcon == 0)
        {
            this.gameObject.SetActive(false);
            return;
        }

        DataManager.GetIconPath((uint)data.effectIcon, this.sp_icon);
        if (data.effectIconType == 0)
        {
            this.sp_quality.spriteName = "ZhuangBei(LvZhuang)";
        }
        else if (data.effectIconType == 1)
        {
            this.sp_quality.spriteName = "bj_zb6";
        }
    }
}
