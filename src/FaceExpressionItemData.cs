/*
 * Grid entry pairing a face-expression component with one of its atlas sprite names.
 */
using UnityEngine;

public class FaceExpressionItemData : ZalleVik.UIItemData
{
	public UIFaceExpression uiFaceExpression;
	public string spriteName;
}
