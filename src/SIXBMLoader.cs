/*
 * Parser subclass whose callbacks copy BMFont-style XML attributes into a SIXBMFont: common
 * metrics, the page file name, glyphs and kerning pairs. The callbacks ignore their argument and
 * read this instance's own attribute table, so they work only when registered on this same loader.
 */
using System.Collections.Generic;

public class SIXBMLoader : SIXXmlStreamParser
{
	// 변수
	SIXBMFont m_font;

	// 생성자
	public SIXBMLoader(SIXBMFont font) {
		m_font = font;
	}

	// method
	public void		OnCallbackCommon(SIXXmlStreamParser xml) {
		// Missing attributes read as 0; non-numeric text or values outside Int16 make Convert
		// throw.
		m_font.height = GetItem_AInt16("lineHeight");
		m_font.baseoffset = GetItem_AInt16("base");
		m_font.texwidth = GetItem_AInt16("scaleW");
		m_font.texheight = GetItem_AInt16("scaleH");
		m_font.pages = GetItem_AInt16("pages");
		m_font.packed = GetItem_AInt16("packed");
	}
	
	public void		OnCallbackPage(SIXXmlStreamParser xml) {
		string strSprtieName = GetItem_AStr("file");
		if(string.IsNullOrEmpty(strSprtieName)) {
			return;
		}
		// Drops the last four characters, so "font.png" becomes "font". With several pages, the
		// last one read sets the name.
		m_font.spritename = strSprtieName.Remove(strSprtieName.Length - 4);
	}

	public	void		OnCallbackChar(SIXXmlStreamParser xml) {
		SIXBMGlyph sGlyph = m_font.GetGlyph(GetItem_AUInt16("id"), true);

		sGlyph.x = GetItem_AInt("x");
		sGlyph.y = GetItem_AInt("y");
		sGlyph.width = GetItem_AInt("width");
		sGlyph.height = GetItem_AInt("height");
		sGlyph.xoffset = GetItem_AInt("xoffset");
		sGlyph.yoffset = GetItem_AInt("yoffset");
		sGlyph.xadvance = GetItem_AInt("xadvance");
		sGlyph.page = GetItem_AInt("page");
		sGlyph.chnl = GetItem_AInt("chnl");
	}

	public void		OnCallbackKerning(SIXXmlStreamParser xml) {
		// Kerning is stored on the second character with the first as id, matching GetKerning's
		// lookup by previous character.
		SIXBMGlyph sGlyph = m_font.GetGlyph(GetItem_AUInt16("second"), true);
		SIXBMGlyph.S_Kerning sKerning;

		sKerning.id = GetItem_AInt("first");
		sKerning.amount = GetItem_AInt("amount");

		if(null == sGlyph.kerning) {
			sGlyph.kerning = new List<SIXBMGlyph.S_Kerning>();
		}
		sGlyph.kerning.Add(sKerning);
	}
}
