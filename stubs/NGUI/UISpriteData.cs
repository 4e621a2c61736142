// Stand-in for NGUI: UISpriteData, one sprite's name and size in an atlas.
using System;

[Serializable]
public class UISpriteData
{
    public string name = "Sprite";
    public int width;
    public int height;
}
