/*
 * Provides a lazily created singleton that loads a fixed set of NGUI atlases once and maps every
 * sprite name to the atlas slot holding it. Callers can then look up an atlas by sprite name or by
 * texture id. Slots follow the order of strIcons: LoadIconSet fills slots 0 and 2 through 9, and
 * each getter reads a fixed slot. A helper maps a player class to a head-icon sprite name and
 * assigns both the atlas and the sprite name to an NGUI sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class IconSet
{
    /// <summary>
    /// Guards LoadIconSet so that atlases load at most once per instance.
    /// </summary>
    bool isLoadIconSet = false;
    public UIAtlas[] m_AtlasData;
    /// <summary>
    /// Maps a sprite name to its slot index in m_AtlasData.
    /// </summary>
    Dictionary<string, int> m_dicIcon;
    /// <summary>
    /// Slot names; the length of this array sets the size of m_AtlasData.
    /// </summary>
    public string[] strIcons = {
                                  "playerheadicon",
                                  "flagIcon",
                                  "UI_Icon",
                                  "UI_IconEquip",
                                  "UI_IconItem",
                                  "UI_SkillIcon",
                                  "UI_Main",
                                  "UI_Other",
                                  "UI_Other1",
                                  "UI_Font"
                              };
    static IconSet mInstance = null;

    public IconSet()
    {
        // Both collections must exist before LoadIconSet runs, because it writes into them.
        m_AtlasData = new UIAtlas[strIcons.Length];
        m_dicIcon = new Dictionary<string, int>();
        LoadIconSet();
    }

    public static IconSet Instance
    {
        get
        {
            if ( mInstance == null )
                mInstance = new IconSet();
            return mInstance;
        }
    }

    public void LoadIconSet()
    {
        if (isLoadIconSet)
            return;
        // The flag is set before loading, so a later call will not retry atlases that came back
        // null.
        isLoadIconSet = true;

		UIAtlas playerheadicon = ResourceManager.Instance.GetAtlas("UIAtlas/UI_PlayerIcon/playerheadicon");
        // A missing atlas leaves its slot null and contributes no sprite names.
        if (playerheadicon != null)
            SaveUIAtlas(0, playerheadicon);

		UIAtlas UI_Icon = ResourceManager.Instance.GetAtlas("UIAtlas/UI_Icon/UI_Icon");
        if (UI_Icon != null)
            SaveUIAtlas(2, UI_Icon);

		UIAtlas UI_IconEquip = ResourceManager.Instance.GetAtlas("UIAtlas/UI_IconEquip/UI_IconEquip");
        if (UI_IconEquip != null)
            SaveUIAtlas(3, UI_IconEquip);

		UIAtlas UI_IconItem = ResourceManager.Instance.GetAtlas("UIAtlas/UI_IconItem/UI_IconItem");
        if (UI_IconItem != null)
            SaveUIAtlas(4, UI_IconItem);

		UIAtlas UI_SkillIcon = ResourceManager.Instance.GetAtlas("UIAtlas/UI_SkillIcon/UI_SkillIcon");
        if (UI_SkillIcon != null)
            SaveUIAtlas(5, UI_SkillIcon);

		UIAtlas UI_Main = ResourceManager.Instance.GetAtlas("UIAtlas/UI_Main_/UI_Main_");
        if (UI_Main != null)
            SaveUIAtlas(6, UI_Main);

		UIAtlas UI_Other = ResourceManager.Instance.GetAtlas("UIAtlas/UI_Other/UI_Other");
        if (UI_Other != null)
            SaveUIAtlas(7, UI_Other);

        
        UIAtlas UI_Other1 = ResourceManager.Instance.GetAtlas("UIAtlas/UI_Other1/UI_Other1");
        if (UI_Other1 != null)
            SaveUIAtlas(8, UI_Other1);

		UIAtlas UI_Font = ResourceManager.Instance.GetAtlas("UIAtlas/UI_Font/UI_Font");
        if (UI_Font != null)
            SaveUIAtlas(9, UI_Font);
    }

    public void SaveUIAtlas(int nIndex, UIAtlas UIvalue)
    {
        // When several atlases share a sprite name, the entry points at the slot saved last; with
        // this load order, that is the higher index.
        m_AtlasData[nIndex] = UIvalue;
        foreach (string name in UIvalue.GetListOfSprites())
        {
            m_dicIcon[(string)name.Clone()] = nIndex;
        }
    }

    /// <summary>
    /// Returns null for an unknown name; for a known name, returns whatever is stored in its slot.
    /// </summary>
    public UIAtlas FindAtlasBySpriteName(string name)
    {
        int index = 0;
        if (m_dicIcon.TryGetValue(name, out index))
        {
            return m_AtlasData[index];
        }

        return null;
    }

    public UIAtlas FindAtlasBySpriteId(uint textureId)
    {
        ResourceTextureInfo textureInfo;
        if (ResourceTextureInfo.mTemplateList.TryGetValue(textureId, out textureInfo))
        {
            // Uses the texture path's file name without extension as the sprite name; for example,
            // "Icons/Items/sword_01.png" looks up "sword_01".
            string filename = System.IO.Path.GetFileNameWithoutExtension(textureInfo.path);
            return FindAtlasBySpriteName(filename);
        }

        return null;
    }

    /// <summary>
    /// Can be null if the head-icon atlas failed to load.
    /// </summary>
    public UIAtlas GetPlayerHeadIconAtlas()
    {
        return m_AtlasData[0];
    }

    public UIAtlas GetFlagIconAtlas()
    {
        return m_AtlasData[0];
    }

    public UIAtlas GetUIIconAtlas()
    {
        return m_AtlasData[2];
    }

    public UIAtlas GetOther1Atlas()
    {
        return m_AtlasData[8];
    }

    public UIAtlas GetMain()
    {
        return m_AtlasData[6];
    }

    public UIAtlas GetUI_Other()
    {
        return m_AtlasData[7];
    }

    /// <summary>
    /// 设置职业头像
    /// </summary>
    /// <param name="sprite"></param>
    /// <param name="cls"></param>
    public void SetPlayerHeadIconClass(UISprite sprite, PlayerClass cls)
    {
        sprite.atlas = GetPlayerHeadIconAtlas();
        sprite.spriteName = GetPlayerHeadIconByClass(cls);
    }

    /// <summary>
    /// Returns string.Empty for the CIKE classes and for any class not listed, which leaves the
    /// sprite with an empty name.
    /// </summary>
    public string GetPlayerHeadIconByClass(PlayerClass cls)
    {
        switch (cls)
        {
            case PlayerClass.CLASS_ZHANSHI:
                return string.Format("pl_soldier_1");

            case PlayerClass.CLASS_LIEREN:
                return string.Format("pl_gunner_2");

            case PlayerClass.CLASS_CIKE:
                return string.Empty;

            case PlayerClass.CLASS_FASHI:
                return string.Format("pl_rabbi_1");

            case PlayerClass.CLASS_AZHANSHI:
                return string.Format("pl_soldier_16");

            case PlayerClass.CLASS_MZHANSHI:
                return string.Format("pl_soldier_32");

            case PlayerClass.CLASS_DZHANSHI:
                return string.Format("pl_soldier_64");

            case PlayerClass.CLASS_ALIEREN:
                return string.Format("pl_gunner_128");

            case PlayerClass.CLASS_MLIEREN:
                return string.Format("pl_gunner_256");

            case PlayerClass.CLASS_DLIEREN:
                return string.Format("pl_gunner_512");

            case PlayerClass.CLASS_ACIKE:
                return string.Empty;

            case PlayerClass.CLASS_MCIKE:
                return string.Empty;

            case PlayerClass.CLASS_DCIKE:
                return string.Empty;

            case PlayerClass.CLASS_AFASHI:
                return string.Format("pl_rabbi_8192");

            case PlayerClass.CLASS_MFASHI:
                return string.Format("pl_rabbi_16384");

            case PlayerClass.CLASS_DFASHI:
                return string.Format("pl_rabbi_32768");
        }
        return string.Empty;
    }

}
