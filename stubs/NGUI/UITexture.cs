// Stand-in for NGUI: UITexture, a widget showing a whole texture. It keeps the texture and material it is given; until
// it is given one, its texture is a blank placeholder of its size (the art is not here), a render texture as the
// model views (FormManager.DrawModel) are given in the editor. Nothing is drawn.
using UnityEngine;

public class UITexture : UIBasicSprite
{
    [SerializeField] Texture mTexture;
    [SerializeField] Material mMaterial;

    public Texture mainTexture { get { Awake(); return mTexture; } set { mTexture = value; } }
    public Material material { get { return mMaterial; } set { mMaterial = value; } }

    // Also on the first read, as a saved texture is there before any Awake (the joystick reads its sizes in its own).
    protected virtual void Awake()
    {
        if (mTexture == null) mTexture = new RenderTexture(mWidth, mHeight, 24);
    }
}
