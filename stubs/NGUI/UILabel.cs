// Stand-in for NGUI: UILabel, a widget showing text. It keeps its text, colour and font size; the text is not drawn,
// and its printed size is worked out by NGUIText from the character count and the font size.
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    [SerializeField] int mFontSize = 20;
    [SerializeField] Font mTrueTypeFont;

    public string text { get { return mText; } set { mText = value ?? ""; } }
    public int fontSize { get { return mFontSize; } set { mFontSize = Mathf.Max(value, 1); } }
    public Font trueTypeFont { get { return mTrueTypeFont; } set { mTrueTypeFont = value; } }

    /// <summary>
    /// Only the font size reaches NGUIText here; NGUI's UILabel.UpdateNGUIText also sets the font,
    /// style, spacing, region size and other settings that printed size depends on.
    /// </summary>
    public void UpdateNGUIText()
    {
        NGUIText.fontSize = mFontSize;
    }

    public override void MakePixelPerfect()
    {
        UpdateNGUIText();
        Vector2 size = NGUIText.CalculatePrintedSize(mText);
        SetDimensions(Mathf.CeilToInt(size.x), Mathf.CeilToInt(size.y));
    }

    public int GetCharacterIndexAtPosition(Vector3 worldPos)
    {
        UpdateNGUIText();
        Vector3 local = transform.InverseTransformPoint(worldPos);
        Vector3[] corners = localCorners;
        return NGUIText.GetCharacterIndexAtPosition(mText, new Vector2(local.x - corners[1].x, corners[1].y - local.y));
    }

    public string GetUrlAtPosition(Vector3 worldPos)
    {
        int index = GetCharacterIndexAtPosition(worldPos);
        int start = UrlStart(index);
        if (start < 0) return null;
        int end = mText.IndexOf(']', start + 5);
        return end < 0 ? null : mText.Substring(start + 5, end - start - 5);
    }

    public string GetNameAfterUrlAtPosition(Vector3 worldPos)
    {
        int index = GetCharacterIndexAtPosition(worldPos);
        int start = UrlStart(index);
        if (start < 0) return null;
        int close = mText.IndexOf("[/url]", start);
        if (close < 0) close = mText.Length;
        return NGUIText.StripSymbols(mText.Substring(start, close - start));
    }

    int UrlStart(int index)
    {
        if (index < 0 || index >= mText.Length) return -1;
        int start = mText.LastIndexOf("[url=", Mathf.Min(index + 4, mText.Length - 1));
        if (start < 0) return -1;
        int close = mText.IndexOf("[/url]", start);
        return close >= 0 && index > close + 5 ? -1 : start;
    }
}
