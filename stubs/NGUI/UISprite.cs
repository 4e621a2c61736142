// Stand-in for NGUI: UISprite, a widget showing one sprite of an atlas. It keeps the sprite name and atlas; missing art is a blank sprite.
using UnityEngine;

public class UISprite : UIBasicSprite
{
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName;

    public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }

    public UISpriteData GetAtlasSprite()
    {
        UISpriteData sd = mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
        if (sd == null)
        {
            sd = new UISpriteData();
            sd.name = mSpriteName;
            sd.width = mWidth;
            sd.height = mHeight;
        }
        return sd;
    }

    public override void MakePixelPerfect()
    {
        UISpriteData sd = GetAtlasSprite();
        SetDimensions(sd.width, sd.height);
    }
}
