/*
 * Draws one character of a number as a single cell of a 12-by-4 sprite sheet on a mesh, acting as
 * one slot of an item grid. Awake shrinks the material's texture scale to one cell. Each reset
 * moves the texture offset to the cell for the slot's character: the character picks the column
 * and its colour picks the row.
 */
using UnityEngine;
using ZalleVik;

public class HeadItemNumSlot : UIItemSlot {
    public UISprite icon;

    public MeshRenderer meshRender;

    /// <summary>
    /// Column and row counts of the number sheet. Awake uses both for the cell size, and OnReset
    /// uses the column count for the X offset.
    /// </summary>
    private float countX = 12f;

    private float countY = 4f;

    protected void Awake() {
        Vector2 tSize = new Vector2(1f / countX, 1f / countY);
        // Reading material gives this renderer its own material instance, so an offset set in one
        // slot does not move the digits of the other slots.
        meshRender.material.mainTextureScale = tSize;
    }

    protected override void OnReset() {
        // An index of -1 skips the base reset and leaves the texture offset as it was.
        if(nIndex == -1) {
            return;
        }

        base.OnReset();
        NumData data = GetItemData<NumData>();
        char ss = data.data;

        int pos = 0;
        // Row offset along V: Grey 0, Yellow 0.25, Red 0.5, Green 0.75. Any other colour falls
        // back to the yellow row.
        float SingleHigh = 0.25f;
        if(data.color == NUMColor.Yellow) {
            SingleHigh = 0.25f;
        } else if(data.color == NUMColor.Red) {
            SingleHigh = 0.5f;
        } else if(data.color == NUMColor.Grey) {
            SingleHigh = 0;
        } else if(data.color == NUMColor.Green) {
            SingleHigh = 0.75f;
        }

        // Digits 0 to 9 take columns 0 to 9, '-' takes column 10 and '+' column 11, and the X
        // offset is the column over 12. For example '7' in red gives an offset of (7/12 ≈ 0.583,
        // 0.5). Every column is below 12, so the modulo leaves it unchanged.
        switch(ss) {
            case '-':
            pos = 10;
            float curX = pos % countX;
            float uiX = curX / countX;
            meshRender.material.SetTextureOffset("_MainTex", new Vector2(uiX, SingleHigh));
            break;

            case '+':
            pos = 11;
            float curX1 = pos % countX;
            float uiX1 = curX1 / countX;
            meshRender.material.SetTextureOffset("_MainTex", new Vector2(uiX1, SingleHigh));
            break;

            case '0':
            pos = 0;
            float curX2 = pos % countX;
            float uiX2 = curX2 / countX;
            meshRender.material.SetTextureOffset("_MainTex", new Vector2(uiX2, SingleHigh));
            break;

            case '1':
            pos = 1;
            float curX3 = pos % countX;
            float uiX3 = curX3 / countX;
            meshRender.material.SetTextureOffset("_MainTex", new Vector2(uiX3, SingleHigh));
            break;

            case '2':
            pos = 2;
            float curX4 = pos % countX;
            float uiX4 = curX4 / countX;
            meshRender.material.SetTextureOffset("_MainTex", new Vector2(uiX4, SingleHigh));
            break;

            case '3':
            pos = 3;
            float curX5 = pos % countX;
            float uiX5 = curX5 / countX;
            meshRender.material.SetTextureOffset("_MainTex", new Vector2(uiX5, SingleHigh));
            break;

            case '4':
            pos = 4;
            float curX6 = pos % countX;
            float uiX6 = curX6 / countX;
            meshRender.material.SetTextureOffset("_MainTex", new Vector2(uiX6, SingleHigh));
            break;

            case '5':
            pos = 5;
            float curX7 = pos % countX;
            float uiX7 = curX7 / countX;
            meshRender.material.SetTextureOffset("_MainTex", new Vector2(uiX7, SingleHigh));
            break;

            case '6':
            pos = 6;
            float curX8 = pos % countX;
            float uiX8 = curX8 / countX;
            meshRender.material.SetTextureOffset("_MainTex", new Vector2(uiX8, SingleHigh));
            break;

            case '7':
            pos = 7;
            float curX9 = pos % countX;
            float uiX9 = curX9 / countX;
            meshRender.material.SetTextureOffset("_MainTex", new Vector2(uiX9, SingleHigh));
            break;

            case '8':
            pos = 8;
            float curX10 = pos % countX;
            float uiX10 = curX10 / countX;
            meshRender.material.SetTextureOffset("_MainTex", new Vector2(uiX10, SingleHigh));
            break;

            case '9':
            pos = 9;
            float curX11 = pos % countX;
            float uiX11 = curX11 / countX;
            meshRender.material.SetTextureOffset("_MainTex", new Vector2(uiX11, SingleHigh));
            break;

            // Any other character sets no offset, so the slot keeps showing its previous cell.
            default:
            break;
        }
    }
}
