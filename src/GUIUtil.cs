/*
 * Shared GUI helpers kept in static state: a base text style that scales with the main GUI area
 * (or, in landscape, the screen height), number formatters that shorten large values with letter
 * suffixes, and a font-size search that fits text to a box. Sizes found by FontSizeCalc or passed
 * to SetupFonts collect in fontSizes. SetupFonts also warms the font's glyph cache for each size,
 * one character per frame. SecondsToMinutesPrettyString reuses one static StringBuilder, so its
 * calls must not overlap.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class GUIUtil
{
    public static GUIStyle baseTextStyle;
    /// <summary>
    /// Index k is the suffix for 10^(3k), from no suffix at index 0 up to index 5; larger groups
    /// use the repeated letters built in the Suffixify methods.
    /// </summary>
    private static string[] earlySuffixes;
    private static StringBuilder sBuilder;
    public static List<int> fontSizes;
    private static readonly string kPrecacheFontGlyphsString = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789!@#$%^&*()-_+=~`[]{}|\\:;\"'<>,.?/ ";

    /// <summary>
    /// Loaded by a field initializer, which runs before the static constructor body, so the font is
    /// in place when baseTextStyle is built; the as cast leaves it null if the asset is not a Font.
    /// </summary>
    private static Font minecraftFont = Resources.Load("Fonts/minecraft", typeof(Font)) as Font;
    private static FontStyle minecraftFontStyle = FontStyle.Normal;

    static GUIUtil()
    {
        baseTextStyle = new GUIStyle();
        baseTextStyle.font = minecraftFont;
        // Scales 34 by the area width against a 640 reference: a 1280-wide area gives (1280 / 640)
        // * 34 = 68.
        baseTextStyle.fontSize = (int)((mainGUI.MainGUIArea.width / 640f) * 34f);
        baseTextStyle.normal.textColor = Color.white;
        baseTextStyle.alignment = TextAnchor.MiddleLeft;
        baseTextStyle.clipping = TextClipping.Clip;
        sBuilder = new StringBuilder();
        earlySuffixes = new string[]{"", "K", "M", "B", "T", "Q"};
        fontSizes = new List<int>();
    }

    public static void UpdateBaseTextStyleSize()
    {
        // In landscape the size follows screen height against a 1137 reference instead, so a
        // 1137-high screen gets 34; portrait keeps the width-based rule of the static constructor.
        if (GUIextensions.IsLandscape)
        {
            baseTextStyle.fontSize = (int)(Screen.height / 1137f * 34f);
        }
        else
        {
            baseTextStyle.fontSize = (int)((mainGUI.MainGUIArea.width / 640) * 34);
        }
    }

    public static string SuffixifyDouble(double num)
    {
        // Anything below 1, negatives included, prints as "0", which also keeps lognum from going
        // negative below.
        if (num < 1)
        {
            return "0";
        }
        
        // Counts whole thousands groups: 1,234,567 has a log10 of about 6.09, so lognum is 2 and
        // the suffix is earlySuffixes[2].
        int lognum = (int)Math.Floor(Math.Log10(Math.Abs(num)) / 3);
        
        string suff = "";
        if (lognum <= 5)
        {
            suff = earlySuffixes[lognum];
        }
        else if (lognum > 5)
        {
            int tmp = lognum - 6;
            int rep = tmp / 26;
            int alpha = tmp % 26;
            char c = (char)('a' + alpha);
            suff = new string(c, rep + 2);
        }
        
        double normnum = num / Math.Pow(10, lognum*3);
        int firstPart = (int)(normnum);
        // Keeps one truncated decimal digit: for 1,234,567 the scaled value 12.34 gives 2, so the
        // result is "1.2 M"; a zero digit is dropped, so 1,034,567 gives "1 M".
        int secondPart = (int)(num * 10 / Math.Pow(10, lognum*3)) % 10;
        
        return firstPart.ToString() + ((secondPart > 0) ? "." + secondPart.ToString() : "") + (!string.IsNullOrEmpty(suff) ? " " + suff : "");
    }

    /// <summary>
    /// Same steps as SuffixifyDouble in single precision; float tops out near 3.4e38, so lognum
    /// stays at 12 or below and the suffix goes no further than "gg".
    /// </summary>
    public static string SuffixifyFloat(float num)
    {
        if (num < 1)
        {
            return "0";
        }
        
        int lognum = (int)Mathf.Floor(Mathf.Log10(Mathf.Abs(num)) / 3);
        
        string suff = "";
        if (lognum <= 5)
        {
            suff = earlySuffixes[lognum];
        }
        else if (lognum > 5)
        {
            int tmp = lognum - 6;
            int rep = tmp / 26;
            int alpha = tmp % 26;
            char c = (char)('a' + alpha);
            suff = new string(c, rep + 2);
        }
        
        float normnum = num / Mathf.Pow(10, lognum*3);
        int firstPart = (int)(normnum);
        int secondPart = (int)(num * 10 / Mathf.Pow(10, lognum*3)) % 10;
        
        return firstPart.ToString() + ((secondPart > 0) ? "." + secondPart.ToString() : "") + (!string.IsNullOrEmpty(suff) ? " " + suff : "");
    }

    public static int NumOfDigits(double num)
    {
        // Values below 1 count as one digit; otherwise 999 gives floor(3.9996) = 3 and 1000 gives
        // 4.
        if (num < 1)
        {
            return 1;
        }
        return (int)Math.Floor(Math.Log10(num) + 1);
    }

    public static string SuffixifyDoubleWithComma(double num)
    {
        // The fraction is dropped first, so the digit count and the grouped output see only the
        // integer part.
        num = Math.Truncate(num);
        int diff = NumOfDigits(num) - 15;
        int neg = diff/3;
        // Only numbers over 15 digits are shortened, with neg = diff / 3 + 1 thousands divided
        // out: 17 digits (diff 2) lose one group and get "K", while 18 digits (diff 3) lose two
        // and get "M", leaving 12 to 14 digits.
        if (diff > 0)
        {
            neg = neg + 1;
            for (int i = 0; i < neg; i++)
            {
                num = num / 1000;
            }
            string suff = "";
            if (neg <= 5)
            {
                suff = earlySuffixes[neg];
            }
            else if (neg > 5)
            {
                int tmp = neg - 6;
                int rep = tmp / 26;
                int alpha = tmp % 26;
                char c = (char)('a' + alpha);
                suff = new string(c, rep + 2);
            }
            // n0 groups digits with the current culture's separator and rounds the fraction left
            // by the divisions to a whole number.
            return string.Format("{0:n0}", num) + (!string.IsNullOrEmpty(suff) ? " " + suff : "");
        }
        else
        {
            return string.Format("{0:n0}", num);
        }
    }

    public static Texture2D RotateTexture(Texture2D input)
    {
        // Only square textures are handled; anything else returns null.
        if (input.width != input.height)
        {
            return null;
        }

        Color32[] inputColors = input.GetPixels32();

        int targetWidth = input.width;
        Color32[] outputColors = new Color32[targetWidth * targetWidth];

        for (int y = 0; y < targetWidth; y++)
        {
            for (int x = 0; x < targetWidth; x++)
            {
                int toPos = y * targetWidth + x;
                // Output pixel (x, y) takes input column y, row width - 1 - x, a quarter turn; in
                // a 4x4 texture, output (0, 0) comes from input index 12, the start of the last
                // row.
                int fromPos = (targetWidth - x - 1) * targetWidth + y;
                outputColors[toPos] = inputColors[fromPos];
            }
        }

        Texture2D output = new Texture2D(targetWidth, targetWidth);
        output.SetPixels32(outputColors);
        return output;
    }

    public static void SetupFonts(int[] sizes)
    {
        // An empty array leaves the previous fontSizes list in place.
        if (sizes.Length < 1)
        {
            return;
        }

        fontSizes = new List<int>(sizes);

        for (int i = 0; i < fontSizes.Count; i++)
        {
            // Coroutines need a MonoBehaviour host, so they run on ResourceManager.gameLogic, and
            // all sizes warm up side by side.
            ResourceManager.gameLogic.StartCoroutine(PrecacheFontGlyphs(fontSizes[i]));
        }
    }

    public static IEnumerator PrecacheFontGlyphs(int fontSize)
    {
        for (int i = 0; i < kPrecacheFontGlyphsString.Length; i++)
        {
            minecraftFont.RequestCharactersInTexture(kPrecacheFontGlyphsString[i].ToString(), fontSize, minecraftFontStyle);
            // Yielding after each glyph spreads the atlas work out, at one frame per character of
            // the string for each size.
            yield return null;
        }
    }

    private static void AddFontSize(int size)
    {
        // Keeps fontSizes free of duplicates.
        if (!fontSizes.Contains(size))
        {
            fontSizes.Add(size);
        }
    }

    //Returns optimal font size (sets it on the passed in style)
    public static int FontSizeCalc(GUIStyle style, string text, Vector2 box)
    {
        // Caps the total passes across all three loops at 200, so the search always ends.
        int safety = 200;

        GUIContent c = new GUIContent(text);

        // Starts small, and leaves its answer in style.fontSize as well as returning it.
        style.fontSize = 4;
        Vector2 v = style.CalcSize(c);

        //Quickly get to right-ish size
        while (v.x < box.x && v.y < box.y && safety > 0)
        {
            style.fontSize *= 2;
            --safety;
            v = style.CalcSize(c);
        }

        //too big!
        while ((v.x > box.x || v.y > box.y) && safety > 0)
        {
            // Cuts a quarter per pass using integer division, so 64 becomes 48; below 4 the step
            // is 0, and only the safety count ends the loop.
            style.fontSize -= style.fontSize / 4;
            --safety;
            v = style.CalcSize(c);
        }

        // Then grows one point at a time until the text no longer fits strictly inside the box,
        // e.g. 48, 49, 50, stopping at 51.
        while (v.x < box.x && v.y < box.y && safety > 0)
        {
            ++style.fontSize;
            --safety;
            v = style.CalcSize(c);
        }

        //rollback because it was too big on the last pass
        --style.fontSize;

        AddFontSize(style.fontSize);

        return style.fontSize;
    }

    public static Color hexToColor(string hex)
    {
        // Both prefixes are removed wherever they appear, so "#FF8000" and "0xFF8000" parse the
        // same.
        hex = hex.Replace ("0x", "");
        hex = hex.Replace ("#", "");
        byte a = 255;
        // The first six digits are red, green and blue; fewer than six characters makes Substring
        // throw, and non-hex digits make byte.Parse throw.
        byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
        // Alpha comes from digits 7 and 8 only when exactly eight remain; otherwise it stays
        // opaque, so "#FF8000" gives (255, 128, 0, 255).
        if (hex.Length == 8){
            a = byte.Parse(hex.Substring(6,2), System.Globalization.NumberStyles.HexNumber);
        }
        return new Color32(r,g,b,a);
    }

    public static Texture2D colorPixel(Color color)
    {
        Texture2D tex = new Texture2D(1, 1);
        tex.SetPixel (0, 0, color);
        // Apply uploads the pixel to the GPU so the texture can be drawn.
        tex.Apply ();
        return tex;
    }

    public static string SecondsToMinutesPrettyString(int totalSeconds)
    {
        int minutes = totalSeconds / 60;
        int seconds = totalSeconds % 60;

        // Clears the shared builder; ToString copies the result out before the next call reuses
        // it.
        sBuilder.Length = 0;
        if (minutes > 0)
        {
            sBuilder.Append(minutes);
            sBuilder.Append(':');
        }
        // Seconds are zero-padded only after a minutes part: 125 gives "2:05", 600 gives "10:00",
        // and 45 gives "45".
        if (seconds < 10 && minutes > 0)
        {
            sBuilder.Append('0');
        }
        sBuilder.Append(seconds);

        return sBuilder.ToString();
    }

    public static void PrintLargestStrings(List<string> stringList, GUIStyle style)
    {
        int lengthm = 0;
        string mstring = "";

        foreach (string str in stringList)
        {
            if (str.Length > lengthm)
            {
                lengthm = str.Length;
                mstring = str;
            }
        }

        int lengthmcount = 1;
        foreach (string str in stringList)
        {
            if (str.Length == mstring.Length)
            {
                lengthmcount++;
            }
        }

        float width = 0;
        string szstring = "";

        foreach (string str in stringList)
        {
            GUIContent gc = new GUIContent(str);
            Vector2 v = style.CalcSize(gc);
            if (v.x > width)
            {
                width = v.x;
                szstring = str;
            }
        }

        int sizezcount = 1;
        foreach (string str in stringList)
        {
            GUIContent gc = new GUIContent(str);
            if (style.CalcSize(gc).x == width)
            {
                sizezcount++;
            }
        }
    }
}
