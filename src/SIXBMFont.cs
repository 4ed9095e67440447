/*
 * Serializable container for one bitmap font's common metrics, page sprite name and glyph list,
 * filled in by SIXBMLoader. Glyphs are kept sorted by character code so GetGlyph can binary-search
 * them; creating a missing glyph appends it and re-sorts to keep that order.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SIXBMFont
{
	// 변수
	[UnityEngine.SerializeField]
	private int m_nLineHeight;
	[UnityEngine.SerializeField]
	private int m_nBase;
	[UnityEngine.SerializeField]
	private int m_nWidth;
	[UnityEngine.SerializeField]
	private int m_nHeight;
	[UnityEngine.SerializeField]
	private int m_nPages;
	[UnityEngine.SerializeField]
	private int m_nPacked;

	[UnityEngine.SerializeField]
	private List<SIXBMGlyph> m_listGlyphs = new List<SIXBMGlyph>();
	[UnityEngine.SerializeField]
	private string m_strSpriteName = string.Empty;

	// 프로퍼티
	public string	spritename {
		get {
			return m_strSpriteName;
		}
		set {
			m_strSpriteName = value;
		}
	}
	public int	baseoffset {
		get {
			return m_nBase;
		}
		set {
			m_nBase = value;
		}
	}
	public int	texwidth {
		get {
			return m_nWidth;
		}
		set {
			m_nWidth = value;
		}
	}
	public int	texheight {
		get {
			return m_nHeight;
		}
		set {
			m_nHeight = value;
		}
	}
	public int	height {
		get {
			return m_nLineHeight;
		}
		set {
			m_nLineHeight = value;
		}
	}
	public int	pages {
		get {
			return m_nPages;
		}
		set {
			m_nPages = value;
		}
	}
	public int	packed {
		get {
			return m_nPacked;
		}
		set {
			m_nPacked = value;
		}
	}

	// method
	public	void				Reset() {
		// Only the glyph list is cleared; metrics and the sprite name keep their values.
		m_listGlyphs.Clear();
	}

	public	SIXBMGlyph			GetGlyph(int index) {
		SIXBMGlyph sGlyph = GetGlyph(index, false);
		return sGlyph;
	}
	
	public	SIXBMGlyph			GetGlyph(int nIndex, bool IsCreate) {
		SIXBMGlyph sGlyph = null;
		// BinarySearch needs m_listGlyphs sorted by nChar under CompGlyph, which the create branch
		// maintains; a negative result means the glyph is absent.
		int iFound = m_listGlyphs.BinarySearch(new SIXBMGlyph(nIndex), new CompGlyph());
		if(0 <= iFound) {
			sGlyph = m_listGlyphs[iFound];
		}
		else if(IsCreate) {
			sGlyph = new SIXBMGlyph(nIndex);
			m_listGlyphs.Add(sGlyph);
			// Re-sorting after each append keeps the list searchable. Example: with glyphs 32 and
			// 65, creating 66 gives 32, 65, 66.
			m_listGlyphs.Sort(new CompGlyph());
		}
		return sGlyph;
	}

	// Comparer
	public class CompGlyph : IComparer<SIXBMGlyph>
	{
		public int Compare(SIXBMGlyph lhs, SIXBMGlyph rhs) {
			// Orders by character code only, so two glyphs with the same code compare equal.
			if(lhs.nChar>rhs.nChar)
				return 1;
			if(lhs.nChar<rhs.nChar)
				return -1;
			return 0;
		}
	};
}
