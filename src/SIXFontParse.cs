/*
 * Lays out text one character at a time, using either a bitmap font or a Unity dynamic font, and
 * keeps the cursor in static fields shared by every call. A caller runs BeginText, then calls
 * GetText until it returns false, with each call filling one S_TextInfo quad, and finishes with
 * EndText. GetPixelSize makes a measuring pass through the same loop with line-width tracking on,
 * filling maxSize and listLineWidth. Center and right alignment read those values during a later
 * drawing pass, so the measurement, or values set through those properties, must come first. When
 * enabled, inline "[rrggbb]", "[rrggbbaa]" and "[-]" tags switch the colour.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public static class SIXFontParse
{
    public enum E_ALIGNMENT
    {
        None,
        Left,
        Center,
        Right
    }
    /// <summary>
    /// Counts the slots GetText consumes: each drawn or unfound character and each carriage return.
    /// Spaces, line breaks and colour tags add nothing.
    /// </summary>
    private static int m_nMeshCount = 0;

    /// <summary>
    /// The text as UTF-16 little-endian bytes; m_nSel is a byte offset into it that moves by 2 per
    /// character.
    /// </summary>
    private static byte[] m_szWChar = null;
    private static Vector2 m_ptPos; // pixel
    private static Vector2 m_ptSize; // pixel
    private static int m_nPrevChar = 0;
    private static int m_nSel = 0;

    private static Color32 m_Color;
    private static bool m_IsColor = false;
    /// <summary>
    /// Set by a colour tag and cleared after the next drawn glyph, so only that first glyph reports
    /// the change.
    /// </summary>
    private static bool m_IsUpdateColor = false;

    private static int m_nLineCnt = 0;
    private static E_ALIGNMENT m_eAlign = E_ALIGNMENT.None;
    private static char m_szEnter = '|';

    private static EVDAZOFont m_bmFont = null;
    private static Font m_dynamicFont = null;
    private static int m_nFontSize = 0;
    private static FontStyle m_eFontStyle = FontStyle.Normal;
    /// <summary>
    /// Holds the widest x reached on each line, indexed by m_nLineCnt. Alignment needs an entry for
    /// every line it draws.
    /// </summary>
    private static List<float> m_listLineWidth = new List<float>();
    private static CharacterInfo m_ci;
    /// <summary>
    /// Vertical offset subtracted from dynamic-font glyphs so that they sit on a common line.
    /// </summary>
    private static float m_fBaseLine = 0.0f;

    public struct S_TextInfo
    {
        public Vector2 ptPos;
        public Vector2 ptSize;
        public Vector2 ptUVPos;
        public Vector2 ptUVSize;
        public Color32 color;
        public int nChannel;
        public bool IsSetColor;
        public bool IsUpdateColor;
        public bool IsMakeMesh;
        public bool IsFlipped;
    }

    public static char szEnter
    {
        get { return m_szEnter;  }
        set { m_szEnter = value;  }
    }

    public static List<float> listLineWidth
    {
        get { return m_listLineWidth; }
        // Copies the values into the existing list instead of keeping the caller's list.
        set
        {
            m_listLineWidth.Clear();
            for (int i = 0; i < value.Count; i++)
            {
                m_listLineWidth.Add(value[i]);
            }
        }
    }

    public static Vector2 maxSize
    {
        get { return m_ptSize; }
        set { m_ptSize = value; }
    }

    public static int fontSize
    {
        get { return m_nFontSize; }
    }

    public static bool BeginText(EVDAZOFont bmFont, Font dynamicFont, string str, E_ALIGNMENT eAlign, int nFontSize, FontStyle eFontStyle)
    {
        // Empty text or having no font at all leaves nothing to lay out, and the shared state
        // stays untouched.
        if (str.Length == 0 || (null == bmFont && (null == dynamicFont)))
            return false;

        m_bmFont = bmFont;
        m_dynamicFont = dynamicFont;

        m_eAlign = eAlign;
        m_szWChar = Encoding.Unicode.GetBytes(str);
        m_ptPos = Vector2.zero;
        m_nPrevChar = 0;
        m_nSel = 0;
        m_nMeshCount = 0;

        m_IsColor = false;
        m_IsUpdateColor = false;

        m_nLineCnt = 0;

        _UpdateFontSize(nFontSize, eFontStyle);

        if (null != m_dynamicFont)
        {
            // Requesting characters can rebuild the font atlas, so affected labels get flagged
            // while the requests run.
            m_dynamicFont.textureRebuildCallback = OnTextureRebuildCallback;
            m_dynamicFont.RequestCharactersInTexture(str, m_nFontSize, m_eFontStyle);

            // Makes sure '*' is in the atlas, because password mode draws it in place of each
            // character.
            if (!dynamicFont.GetCharacterInfo('*', out m_ci, m_nFontSize, m_eFontStyle))
                dynamicFont.RequestCharactersInTexture("*", m_nFontSize, m_eFontStyle);

            dynamicFont.RequestCharactersInTexture(")_-", m_nFontSize, m_eFontStyle);
            if (!dynamicFont.GetCharacterInfo(')', out m_ci, m_nFontSize, m_eFontStyle))
            {
                dynamicFont.RequestCharactersInTexture("A", m_nFontSize, m_eFontStyle);
                if (!dynamicFont.GetCharacterInfo('A', out m_ci, m_nFontSize, m_eFontStyle))
                {
                    m_fBaseLine = 0.0f;
                    return true;
                }
            }

            float yMax = m_ci.vert.yMax;
            float yMin = m_ci.vert.yMin;
            // Centres the font size around the glyph's vertical extent. With font size 20, yMax 15
            // and yMin -3, this gives 15 + (20 - 15 - 3) * 0.5 = 16.
            m_fBaseLine = Mathf.Round(yMax + (m_nFontSize - yMax + yMin) * 0.5f);

            // The callback is detached once the requests are done, so later atlas rebuilds no
            // longer mark labels.
            m_dynamicFont.textureRebuildCallback = null;
        }

        return true;

    }

    static void OnTextureRebuildCallback()
    {
        // A rebuilt atlas moves glyphs, so any active dynamic label using the same font and style
        // is marked changed and rebuilt with fresh UVs.
        QUADELORLabel[] szLabelList = Object.FindObjectsOfType(typeof(QUADELORLabel)) as QUADELORLabel[];
        int nMaxCnt = szLabelList.Length;
        for (int i = 0; i < nMaxCnt; i++)
        {
            QUADELORLabel szLabel = szLabelList[i];
            if ((szLabel.type == QUADELORLabel.E_TYPE.Dynamic) &&
                (m_dynamicFont == szLabel.dynamicFont) &&
                (m_eFontStyle == szLabel.dynamicFontStyle) &&
                szLabel.gameObject.activeInHierarchy)
            {
                szLabel.changed = true;
            }
        }
    }

    public static bool GetText(ref S_TextInfo stData, int nLineWidth, int nLineHeight, bool IsPassword, bool IsEncoding, bool IsMultiline, bool IsLineWidth, bool IsShowLastChar)
    {
        // Returns false once fewer than two bytes remain, which ends the caller's loop.
        if (m_nSel + 2 > m_szWChar.Length)
            return false;

        ushort n = System.BitConverter.ToUInt16(m_szWChar, m_nSel);

        // A carriage return produces no quad but still uses one mesh slot.
        if (n == 13/*skip*/)
        {
            m_nMeshCount++;
            m_nSel += 2;
            return true;
        }
        else if (m_szEnter == n || n == 10)
        {
            // In single-line mode a line break ends the text; nothing after it is laid out.
            if (!IsMultiline)
                return false;

            _Enter(IsLineWidth, nLineHeight);

            m_nSel += 2;
            return GetText(ref stData, nLineWidth, nLineHeight, IsPassword, IsEncoding, IsMultiline, IsLineWidth, IsShowLastChar);
        }
        else if (IsEncoding && n == (ushort)'[')
        {
            // Scans for the closing ']' two bytes at a time and looks only at each character's low
            // byte.
            byte[] szTemp = new byte[4];
            for (int i = m_nSel + 2; i < m_szWChar.Length; i += 2)
            {
                // check ']'
                if (m_szWChar[i] == 93)
                {
                    bool IsCheck = false;

                    // A '-' just before ']' turns the custom colour off, so the following glyphs
                    // report IsSetColor false.
                    if (m_szWChar[i - 2] == (byte)'-')
                    {
                        IsCheck = true;
                        m_IsColor = false;
                        m_IsUpdateColor = true;
                    }
                    else
                    {
                        int[] nHex = new int[4] { 0, 0, 0, 0 };
                        int nHexCount = 0;
                        // The first four characters after '[' must be hex, and then each pair of
                        // hex digits is parsed as one byte. "[ff8800]" gives r 255, g 136 and b 0.
                        if (_IsHexCheck(m_szWChar, m_nSel + 2, 8))
                        {
                            for (int j = m_nSel + 2; j < i - 2; j += 4)
                            {
                                if (nHexCount < 4 && _IsHexCheck(m_szWChar, j, 4))
                                {
                                    System.Buffer.BlockCopy(m_szWChar, j, szTemp, 0, 4);
                                    nHex[nHexCount] = System.Convert.ToInt32(Encoding.Unicode.GetString(szTemp), 16);
                                    nHexCount++;
                                }
                                else
                                    break;
                            }
                        }

                        // Three pairs are needed; a fourth sets alpha, which otherwise defaults to
                        // 255.
                        if (3 <= nHexCount)
                        {
                            IsCheck = true;
                            m_IsColor = true;
                            m_IsUpdateColor = true;

                            m_Color.r = (byte)nHex[0];
                            m_Color.g = (byte)nHex[1];
                            m_Color.b = (byte)nHex[2];

                            if (3 < nHexCount)
                                m_Color.a = (byte)nHex[3];
                            else
                                m_Color.a = 255;
                        }
                        szTemp = null;
                        nHex = null;
                    }

                    // When a tag is not valid, the scan stops and the '[' falls through to be
                    // drawn as an ordinary character.
                    if (IsCheck)
                    {
                        m_nSel = i + 2;
                        return GetText(ref stData, nLineWidth, nLineHeight, IsPassword, IsEncoding, IsMultiline, IsLineWidth, IsShowLastChar);
                    }
                    break;
                }
            }
            szTemp = null;
        }

        // Password mode draws '*' for every character; when IsShowLastChar is set, the last
        // character of the text is drawn as it is.
        ushort nChar = (IsPassword && ((IsShowLastChar && m_nSel + 2 != m_szWChar.Length) || !IsShowLastChar) ? (ushort)'*' : System.BitConverter.ToUInt16(m_szWChar, m_nSel));

        SIXBMGlyph glyph = (null != m_bmFont) ? m_bmFont.font.GetGlyph(nChar) : null;

        CharacterInfo ci = new CharacterInfo();

        int nKerning = 0;
        bool bResult = false;
        // The bitmap font takes priority, and the dynamic font is used only when no bitmap glyph
        // was found.
        if (glyph != null)
            bResult = true;
        else if (null != m_dynamicFont)
            bResult = m_dynamicFont.GetCharacterInfo((char)nChar, out ci, m_nFontSize, m_eFontStyle);
            
        if (bResult)
        {
            stData.IsMakeMesh = true;

            if (glyph != null && m_nPrevChar != 0)
            {
                nKerning = glyph.GetKerning(m_nPrevChar);
            }

            // A space only moves the pen and updates the measured widths. It makes no quad and
            // takes the next character in the same call.
            if (nChar == (ushort)' ')
            {
                m_nPrevChar = nChar;
                m_ptPos.x += nKerning + (glyph != null ? glyph.xadvance : ci.width);

                m_nSel += 2;

                if (IsLineWidth)
                {
                    m_listLineWidth[m_nLineCnt] = Mathf.Max(m_listLineWidth[m_nLineCnt], m_ptPos.x);
                    m_ptSize.x = Mathf.Max(m_ptSize.x, m_ptPos.x);
                }

                return GetText(ref stData, nLineWidth, nLineHeight, IsPassword, IsEncoding, IsMultiline, IsLineWidth, IsShowLastChar);
            }

            if (nLineWidth != 0)
            {
                // Wraps per character, not per word, when this glyph's right edge would pass
                // nLineWidth. A width of 0 turns wrapping off.
                if ((nLineWidth) < m_ptPos.x + (glyph != null ? (glyph.xoffset + glyph.width) : ci.width))
                {
                    if (!IsMultiline)
                        return false;

                    _Enter(IsLineWidth, nLineHeight);
                }
            }

            if (glyph != null)
            {
                Texture2D tex = m_bmFont.texture;
                stData.nChannel = glyph.chnl;
                // The glyph's x offset is left out at the start of a line, so each line begins
                // flush at x = 0.
                stData.ptPos.x = m_ptPos.x + (m_ptPos.x == 0.0f ? 0.0f : (glyph.xoffset));
                stData.ptPos.y = m_ptPos.y - glyph.yoffset;
                stData.ptSize.x = glyph.width;
                stData.ptSize.y = glyph.height;
                // BMFont y counts from the top of the texture, while UVs count from the bottom, so
                // the row is flipped; uv adds an offset in pixels.
                stData.ptUVPos = new Vector2((glyph.x + m_bmFont.uv.x) / tex.width, (m_bmFont.font.texheight - (glyph.y + glyph.height) + m_bmFont.uv.y) / tex.height);
                stData.ptUVSize = new Vector2((float)glyph.width / (float)tex.width, (float)glyph.height / (float)tex.height);
                stData.IsFlipped = false;
            }
            else
            {
                stData.nChannel = 0;
                stData.ptPos.x = m_ptPos.x + (m_ptPos.x == 0.0f ? 0.0f : ci.vert.xMin);
                // The dynamic glyph's top is placed relative to the pen, minus the baseline; its
                // height is stored negated.
                stData.ptPos.y = m_ptPos.y + ci.vert.yMin - m_fBaseLine;
                stData.ptSize.x = Mathf.Min(ci.vert.width, ci.width);
                stData.ptSize.y = -ci.vert.height;
                stData.ptUVPos = new Vector2(ci.uv.x, ci.uv.y);
                stData.ptUVSize = new Vector2(ci.uv.size.x, ci.uv.size.y);
                stData.IsFlipped = ci.flipped;
            }

            stData.color = m_Color;
            stData.IsSetColor = m_IsColor;
            stData.IsUpdateColor = m_IsUpdateColor;

            switch (m_eAlign)
            {
                case E_ALIGNMENT.Center: stData.ptPos.x += (m_ptSize.x / 2) - m_listLineWidth[m_nLineCnt] / 2; break;
                case E_ALIGNMENT.Right: stData.ptPos.x += (m_ptSize.x) - m_listLineWidth[m_nLineCnt]; break;
            }

            m_nPrevChar = nChar;
            m_ptPos.x += nKerning + (glyph != null ? glyph.xadvance : ci.width);
            
            // The colour change is reported only once, on the first glyph after a tag.
            m_IsUpdateColor = false;

            if (IsLineWidth)
            {
                m_listLineWidth[m_nLineCnt] = Mathf.Max(m_listLineWidth[m_nLineCnt], m_ptPos.x);
                m_ptSize.x = Mathf.Max(m_ptSize.x, m_ptPos.x);
            }
        }
        else
        {
            // No glyph exists in either font; the caller should skip this quad, and the other
            // fields keep their previous values.
            stData.IsMakeMesh = false;
        }

        m_nMeshCount++;
        m_nSel += 2;
        
        return true;
    }

    public static void EndText()
    {
        // Releases the text; calling GetText after this requires a new BeginText.
        m_szWChar = null;
    }

    public static Vector2 GetPixelSize(EVDAZOFont bmFont, Font dynamicFont, string str, int nLineWidth, int nLineHeight, bool IsPassword, bool IsEncoding, bool IsMultiline, bool IsShowLastChar, int nFontSize, FontStyle eFontStyle)
    {
        m_bmFont = bmFont;
        m_dynamicFont = dynamicFont;
        
        if (null == m_bmFont && (null == m_dynamicFont))
        {
            m_ptSize.x = 0.0f; m_ptSize.y = 0.0f;
        }
        else
        {
            _UpdateFontSize(nFontSize, eFontStyle);

            m_ptSize.x = 0.0f;

            // Height starts at one line and grows by font size plus spacing for each line break.
            m_ptSize.y = m_nFontSize;
            m_listLineWidth.Clear();
            m_listLineWidth.Add(0.0f);
            if (BeginText(bmFont, dynamicFont, str, E_ALIGNMENT.None, nFontSize, m_eFontStyle))
            {
                S_TextInfo szInfo = new S_TextInfo();
                // Consumes the whole text with width tracking on. In single-line mode it stops at
                // the first overflow or line break, so the size covers only the text up to that
                // point.
                while (GetText(ref szInfo, nLineWidth, nLineHeight, IsPassword, IsEncoding, IsMultiline, true, IsShowLastChar))
                {

                }
                EndText();
            }
        }
        return m_ptSize;
    }

    public static int GetMeshCount()
    {
        return m_nMeshCount;
    }

    public static Vector2 GetMaxSize()
    {
        return m_ptSize;
    }

    private static void _Enter(bool IsLineWidth, int nLineHeight)
    {
        m_nPrevChar = 0;
        m_ptPos.x = 0.0f;
        // Moves the pen down by font size plus extra spacing and clears the previous character, so
        // kerning does not carry across lines.
        m_ptPos.y -= m_nFontSize + nLineHeight;
        m_nLineCnt++;

        if (IsLineWidth)
        {
            m_ptSize.y += m_nFontSize + nLineHeight;

            m_listLineWidth.Add(0.0f);
        }
    }

    private static bool _IsHexCheck(byte[] szChar, int nOffset, int nCount)
    {
        // Checks every other byte from nOffset, which is the low byte of each UTF-16 character,
        // against a-f, A-F and 0-9.
        for (int i = nOffset; i < nOffset + nCount; i += 0x2)
        {
            if ((0x61 > szChar[i] || 0x66 < szChar[i]) &&
                (0x41 > szChar[i] || 0x46 < szChar[i]) &&
                (0x30 > szChar[i] || 0x39 < szChar[i]))
                return false;
        }
        return true;
    }

    private static void _UpdateFontSize(int nFontSize, FontStyle eFontStlye)
    {
        if (null != m_bmFont)
        {
            // A bitmap font uses its own line height and ignores the requested size and style.
            m_nFontSize = m_bmFont.font.height;
        }
        else
        {
            m_nFontSize = nFontSize;
            m_eFontStyle = eFontStlye;
        }
    }
}
