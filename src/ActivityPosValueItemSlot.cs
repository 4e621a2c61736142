/*
 * Shows one digit of a number as a sprite named "huodong_" plus that digit, resized to the
 * sprite's pixel size.
 */
using UnityEngine;
using ZalleVik;

public class ActivityPosValueItemSlot : UIItemSlot
{
	public UISprite icon;


    public void SetSpriteNum(string num)
    {
        icon.spriteName = "huodong_" + num;
        icon.MakePixelPerfect();
    }
}
