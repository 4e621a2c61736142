/*
 * Changes how a gift item slot shows selection. Selecting shows the highlight sprite only when the
 * slot and its parent are both active, and turns the select effect on; deselecting hides both.
 * Neither override calls the base version.
 */
using ZalleVik;
using UnityEngine;


/// <summary>
/// 好礼二礼包物品格子
/// </summary>
public class GachaItemSlot : GameItemSlot
{

    protected override void OnSelected()
    {

        if (null != mSelectSprite)
        {
            // Checks the slot's parent too, so a slot in a hidden container gets no visible
            // highlight even while selected.
            if (gameObject.activeSelf && gameObject.transform.parent.gameObject.activeSelf)
            {
                mSelectSprite.alpha = 1;
            }
        }

        if (null != mSelectSfx)
        {
            mSelectSfx.SetActive(true);
        }

    }

    protected override void UnSelected()
    {
        if (null != mSelectSprite)
        {
            mSelectSprite.alpha = 0;
        }

        if (null != mSelectSfx)
        {
            mSelectSfx.SetActive(false);
        }

    }
}
