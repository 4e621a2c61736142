using UnityEngine;

public class UIFaceExpression : MonoBehaviour
{
    public const string SYMBOL_PREFIX = "#";

    public UIAtlas atlas;

    // The text typed into chat for an emoticon sprite: the prefix followed by the sprite name.
    public string GetFaceExpressionSymbolStringFromSpriteName(string spriteName)
    {
        if (string.IsNullOrEmpty(spriteName))
        {
            return string.Empty;
        }
        return SYMBOL_PREFIX + spriteName;
    }
}
