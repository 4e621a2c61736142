/*
 * Draws a star-level slot: each reset reads the slot's EquipSlotData and, when a current star is
 * set, shows its localized name in the level's color and picks a background sprite from the star
 * id.
 */
using ZalleVik;
using UnityEngine;

public class CharacterStarSlot : UIItemSlot
{
    public UILabel starLevelName;

    public UISprite qualitySpr;
    private EquipSlotData data;

    protected override void OnReset()
    {
        base.OnReset();
        data = GetItemData<EquipSlotData>();
        // With no data or no current star nothing is touched, so the labels keep what they last
        // showed.
        if (data != null && data.currenetStar != null)
        {
            starLevelName.text = DataManager.GetStringLangById(data.currenetStar.nameid);
            starLevelName.color = DataManager.GetStarLevelColorByLevel(data.currenetStar.id);
            // Cleared first so that an id outside 1 to 18 leaves no sprite rather than a stale
            // one.
            qualitySpr.spriteName = string.Empty;
            // Ids map to sprites in bands of three; id 8, for example, falls in the 7 to 9 band.
            switch (data.currenetStar.id)
            {
                case 1:
                case 2:
                case 3:
                    qualitySpr.spriteName = "ZhuangBei(BaiZhuang)";
                    break;
                case 4:
                case 5:
                case 6:
                    qualitySpr.spriteName = "ZhuangBei(LvZhuang)";
                    break;
                case 7:
                case 8:
                case 9:
                    qualitySpr.spriteName = "ZhuangBei(LanZhuang)";
                    break;
                case 10:
                case 11:
                case 12:
                    qualitySpr.spriteName = "ZhuangBei(ZiZhuang)";
                    break;
                case 13:
                case 14:
                case 15:
                    qualitySpr.spriteName = "ZhuangBei(ChengZhuang)";
                    break;
                case 16:
                case 17:
                case 18:
                    qualitySpr.spriteName = "bj_zb6";
                    break;
            }

        }
    }
}
