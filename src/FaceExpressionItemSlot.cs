/*
 * Grid cell for a face expression; on reset it shows the entry's sprite from its component's atlas
 * at native pixel size.
 */
using UnityEngine;

public class FaceExpressionItemSlot : ZalleVik.UIItemSlot
{
    public UISprite m_sprite;

	FaceExpressionItemData m_Item;

	protected override void OnReset()
	{
		base.OnReset();
        m_Item = this.GetItemData<FaceExpressionItemData>();
		if (m_Item != null)
		{
			m_sprite.atlas = m_Item.uiFaceExpression.atlas;
			m_sprite.spriteName = m_Item.spriteName;
			m_sprite.MakePixelPerfect();
		}
	}
}
