// Stand-in for NGUI: UIAtlas, the list of sprites in an atlas. The art itself is not here.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        foreach (UISpriteData sd in spriteList)
        {
            if (sd != null && sd.name == name) return sd;
        }
        return null;
    }

    public List<string> GetListOfSprites()
    {
        List<string> names = new List<string>();
        foreach (UISpriteData sd in spriteList) names.Add(sd.name);
        return names;
    }
}
