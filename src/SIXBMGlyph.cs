/*
 * Per-character bitmap font metrics, plus a kerning list keyed by the character that precedes this
 * one.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SIXBMGlyph
{
	public struct S_Kerning
	{
		public int id;
		public int amount;

		public S_Kerning(int _id) {
			id = _id;
			amount = 0;
		}
	}

	public int nChar;

	public int x;
	public int y;
	public int width;
	public int height;
	public int xoffset;
	public int yoffset;
	public int xadvance;
	public int page;
	public int chnl;

	public List<S_Kerning> kerning;

	public SIXBMGlyph(int _nChar) {
		nChar = _nChar;
	}

	public int GetKerning(int nPrevChar) {
		// Linear scan that returns 0 when the list is null or has no entry for nPrevChar; the
		// first matching entry wins.
		if(null != kerning) {
			for(int i = 0; i < kerning.Count; ++i) {
				if(kerning[i].id == nPrevChar) {
					return kerning[i].amount;
				}
			}
		}
		return 0;
	}
}
