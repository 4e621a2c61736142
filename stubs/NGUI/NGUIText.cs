// Stand-in for NGUI: NGUIText, the text helpers. Colour and style tags ([ff0000], [-], [b], [url=...]) are parsed;
// a printed character is fontSize wide and a line fontSize high, as nothing is drawn.
using System;
using System.Text;
using UnityEngine;

public static class NGUIText
{
    /// <summary>
    /// Starts at 20, unlike NGUI, whose NGUIText.fontSize starts at 16; every size and position
    /// below is measured in units of this value.
    /// </summary>
    public static int fontSize = 20;

    public static int ParseSymbol(string text, int index)
    {
        if (text == null || index < 0 || index >= text.Length || text[index] != '[') return 0;
        int close = text.IndexOf(']', index);
        if (close < 0) return 0;
        string tag = text.Substring(index + 1, close - index - 1);
        switch (tag)
        {
            case "-": case "b": case "/b": case "i": case "/i": case "u": case "/u": case "s": case "/s":
            case "c": case "/c": case "sub": case "/sub": case "sup": case "/sup": case "/url":
                return tag.Length + 2;
        }
        if (tag.StartsWith("url=")) return tag.Length + 2;
        if (tag.Length != 2 && tag.Length != 6 && tag.Length != 8) return 0;
        foreach (char c in tag)
        {
            if (!Uri.IsHexDigit(c)) return 0;
        }
        return tag.Length + 2;
    }

    public static string StripSymbols(string text)
    {
        if (text == null) return null;
        StringBuilder sb = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length; )
        {
            int len = ParseSymbol(text, i);
            if (len > 0)
            {
                i += len;
                continue;
            }
            sb.Append(text[i++]);
        }
        return sb.ToString();
    }

    public static Vector2 CalculatePrintedSize(string text)
    {
        if (string.IsNullOrEmpty(text)) return Vector2.zero;
        string[] lines = StripSymbols(text).Split('\n');
        int longest = 0;
        foreach (string line in lines) longest = Mathf.Max(longest, line.Length);
        // Unlike NGUI, which measures the font's glyphs, this counts characters after the tags are
        // stripped: "[ff0000]ab[-]\nc" becomes "ab" and "c", so it gives 2 × 20 by 2 × 20, that is
        // 40 by 40, at the default size.
        return new Vector2(longest * fontSize, lines.Length * fontSize);
    }

    public static int GetCharacterIndexAtPosition(string text, Vector2 offset)
    {
        if (string.IsNullOrEmpty(text) || offset.x < 0f || offset.y < 0f) return -1;
        int line = (int)(offset.y / fontSize), column = (int)(offset.x / fontSize);
        int l = 0, c = 0;
        for (int i = 0; i < text.Length; )
        {
            int len = ParseSymbol(text, i);
            if (len > 0)
            {
                i += len;
                continue;
            }
            if (text[i] == '\n')
            {
                if (l == line) return -1;
                l++;
                c = 0;
            }
            else if (l == line && c++ == column)
            {
                return i;
            }
            i++;
        }
        return -1;
    }
}
