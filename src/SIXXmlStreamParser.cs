/*
 * A single-pass character scanner that pulls values out of XML text for one slash-separated tag
 * path, such as "font/chars/char". It tracks open elements on a stack, collects attributes of each
 * element at the path's last level and the text of elements nested below it, and hands each
 * finished match to one callback. The tables are cleared after every callback and after
 * LoadString, so the GetItem methods are meaningful only inside the callback. Only one callback is
 * held, so reading several paths takes one LoadString per path, with SetCallback changed in
 * between.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class SIXXmlStreamParser
{
	public delegate void	FuncNode(SIXXmlStreamParser xml);

	// 변수
	protected string	m_strTag = string.Empty;
    public static bool LOG = false;

	private	int									m_nDepth;
	/// <summary>
	/// Defaults to a no-op, so a parser without SetCallback still scans without failing.
	/// </summary>
	private FuncNode							m_OnCallback = _OnDefaultNode;
	private Dictionary<string, string>			m_hashAttribute;
	private Dictionary<string, string>			m_hashValue;
	private List<string>						m_listDepth;
	private StringBuilder						m_sbCopy;
	private string[]							m_strTagItems;

	// 생성자
	public SIXXmlStreamParser() {
		m_hashAttribute = new Dictionary<string,string>();
		m_hashValue = new Dictionary<string, string>();
		m_listDepth = new List<string>();
		m_sbCopy = new StringBuilder();
	}

    // method
    public void SetCallback(FuncNode funcCallback) { m_OnCallback = funcCallback; }

	public bool		LoadString(string strXML, string strTag) {
		m_strTag = strTag;
		m_strTagItems = m_strTag.Split('/');
		// m_nDepth is the number of path levels: "font/common" gives 2.
		m_nDepth = m_strTagItems.Length;

		_Reset();
		_Process(ref strXML);

		// Clearing after the pass leaves nothing for GetItem to return afterwards; the result is
		// always true.
		m_hashAttribute.Clear();
		m_hashValue.Clear();
		m_listDepth.Clear();

		return true;
	}
	
	public bool		IsValidNode(string strItem) {
		return m_hashValue.ContainsKey(strItem);
	}

	// Virtual method
	protected	virtual	void	_Reset() {}
	protected	virtual	void	_Process(ref string strXML) {
		string strNode = string.Empty;
		bool bGetValue = false;

		for(int i = 0; i < strXML.Length; ++i) {
			if('<' == strXML[i]) {
				bool bTagEnd = _GetTag(ref i, ref strXML);
				// A match ends at a self-closing tag while an element is open, or at a closing tag
				// that brings the stack one level above the path's last element while text is
				// being gathered. Example with path "a/b": after <a><b><x>5</x></b>, the </b>
				// leaves the stack at [a] with bGetValue set, so the callback fires with x=5.
				if( (bTagEnd && 1 <= m_listDepth.Count)
					|| (bGetValue && m_nDepth - 1 == m_listDepth.Count) ) {

					if(_IsTagDepth()) {
						// The callback is skipped when nothing was collected.
						if(0 < m_hashValue.Count || 0 < m_hashAttribute.Count) {
							m_OnCallback(this);
						}
					}

					m_hashAttribute.Clear();
					m_hashValue.Clear();
					strNode = string.Empty;
					bGetValue = false;
				}
				else if(m_nDepth <= m_listDepth.Count && _IsTagDepth()) {
					// The stack is at or below the path's last level and agrees with it, so text
					// collection is armed; text is copied only for elements deeper than that
					// level.
					bGetValue = true;
					if(m_nDepth < m_listDepth.Count) {
						// 값을 찾아 쓴다
						for(int j = i + 1; j < strXML.Length; ++j) {
							if('<' == strXML[j]) {
								int nCopyIdx = i + 1;
								// Text runs up to the next '<'; moving i to just before it lets
								// the loop's next pass handle that tag.
								strNode = _CopyString(ref strXML, nCopyIdx, j - nCopyIdx);
								i = (j - 1);
								break;
							}
						}
                        // Stored under the innermost element's name, so repeated children
                        // overwrite: <x>1</x><x>2</x> leaves x=2.
                        m_hashValue[m_listDepth[m_listDepth.Count - 1]] = strNode;
					}
				}
			}
		}
	}

	private	bool	_GetTag(ref int nSel, ref string str) {
		string strTag = string.Empty;
		bool bSingleTag = false;

		if('/' == str[nSel + 1]) {
			// 마지막 Depth를 제거(지우니 아래에서 읽지 못할테니 nSel을 더해준다.)
			int nIdx = m_listDepth.Count - 1;
			// Jumps past the closing tag using the name on top of the stack: for "</aa>" that is
			// 2+2=4, landing on '>'. The closing name itself is not read; the jump assumes the tag
			// is exactly '<', '/', the innermost name and '>'.
			nSel = nSel + ((m_listDepth[nIdx].Length + 1 + 1));	// 1 : <, 1 : ">"(ex: </aa>)
			m_listDepth.RemoveAt(nIdx);
			bSingleTag = false;
		}
		else {
			for(int i = nSel + 1; i < str.Length; ++i) {
				if('?' == str[i]) {
					// <?xml ?>
					for(int j = i + 1; j < str.Length - 1; ++j) {
						if('?' == str[j] && '>' == str[j + 1]) {
							// <?...?> counts as self-closing, so it is never pushed on the stack.
							bSingleTag = true;
							nSel = (j + 1) + 1;
							break;
						}
					}
					break;
				}
				else if('!' == str[i]) {
					// <!--   -->
					for(int j = i + 1; j < str.Length - 1; ++j) {
						if('-' == str[j] && '>' == str[j + 1]) {
							nSel = (j + 1) + 1;
							// Comments end at the first "->" and are neither pushed nor counted as
							// self-closing.
							return false;
						}
					}
					break;
				}
				else if(' ' == str[i] && string.IsNullOrEmpty(strTag)) {
					// The first space ends the tag name; attributes follow from nSel.
					strTag = _CopyString(ref str, nSel + 1, (i - nSel) - 1);
					nSel = i + 1;
				}
				else if('>' == str[i]) {
					if('/' == str[i - 1])
						bSingleTag = true;

					if(string.IsNullOrEmpty(strTag)) {
						strTag = _CopyString(ref str, nSel + 1, (i - nSel) - 1);
					}
					else if(m_nDepth <= m_listDepth.Count + 1 && _IsTagDepth(strTag)) {
						// Attributes are read only for a tag at the path's last level whose
						// ancestors match. The text between the name and '>' (minus a trailing
						// '/') is split on '=' and ' ' and read as alternating names and quoted
						// values, so values cannot hold spaces or '=': id="65" x="3" gives id=65
						// and x=3.
						string strAttribList = _CopyString(ref str, nSel, i - nSel - (bSingleTag ? 1 : 0));
						string[] strAttrib = strAttribList.Split('=', ' ');
						for(int j = 0; j < strAttrib.Length / 2; ++j) {
							// +1 : 처음 시작부는 ",  "끝부분은 "<>"빼준다.
							m_hashAttribute[strAttrib[j * 2]] = _CopyString(ref strAttrib[j * 2 + 1], 1, strAttrib[j * 2 + 1].Length - 2);
						}
					}

					// Leaving nSel on '>' lets the caller's loop step past it.
					nSel = i;
					break;
				}
			}

			// Self-closing tags are not pushed, since no closing tag will pop them.
			if(false == bSingleTag)
				m_listDepth.Add(strTag);
		}
		return bSingleTag;
	}

	// 함수
	#region Func Member
	private bool	_IsTagDepth(string strTag) {
		// aaa/zzz
		// aaa/bbb/
		int i;
		// Checks that the open stack matches the path as far as both reach, and that strTag is the
		// path item at the next level if there is one. With path "font/chars/char" and stack
		// [font, chars], "char" passes and "kerning" fails.
		for(i = 0; i < m_listDepth.Count && i < m_strTagItems.Length; ++i) {
			if(m_listDepth[i] != m_strTagItems[i]) {
				return false;
			}
		}
		if(m_strTagItems.Length > i && strTag != m_strTagItems[i]) {
			return false;
		}
		return true;
	}
	
	private bool	_IsTagDepth() {
		// aaa/zzz
		// aaa/zzz
		for(int i = 0; i < m_listDepth.Count && i < m_strTagItems.Length; ++i) {
			if(m_listDepth[i] != m_strTagItems[i]) {
				return false;
			}
		}
		// A stack shorter or longer than the path passes if it agrees with the path on their
		// shared prefix.
		return true;
	}

	private static void 	_OnDefaultNode(SIXXmlStreamParser xml) { }
	private string			_CopyString(ref string str, int nSel, int nSize) {
		// Copies nSize characters starting at nSel through a builder reused across calls; nSize 0
		// gives an empty string.
		m_sbCopy.Length = 0;
		for(int i = nSel; i < nSel + nSize; ++i) {
			m_sbCopy.Append(str[i]);
		}
		return m_sbCopy.ToString();
	}
	#endregion

	// 값 형변환으로 가져오는 함수들

	// 값 Tag
	public int		GetItem_Int(string strItem) {
		string str;
		// Element-text getters are keyed by child element name and return 0 or empty when it is
		// absent; text that does not parse, or overflows the target type, makes Convert throw.
		if(m_hashValue.TryGetValue(strItem, out str)) {
			return Convert.ToInt32(str);
		}
		return 0;
	}

	public float	GetItem_Float(string strItem) {
		string str;
		if(m_hashValue.TryGetValue(strItem, out str)) {
			// Convert.ToSingle uses the current culture, so the decimal separator follows it.
			return Convert.ToSingle(str);
		}
		return 0f;
	}
	
	public Int16	GetItem_Int16(string strItem) {
		string str;
		if(m_hashValue.TryGetValue(strItem, out str)) {
			return Convert.ToInt16(str);
		}
		return 0;
	}
	
	public Int32	GetItem_Int32(string strItem) {
		string str;
		if(m_hashValue.TryGetValue(strItem, out str)) {
			return Convert.ToInt32(str);
		}
		return 0;
	}
	
	public UInt16	GetItem_UInt16(string strItem) {
		string str;
		if(m_hashValue.TryGetValue(strItem, out str)) {
			return Convert.ToUInt16(str);
		}
		return 0;
	}
	
	public UInt32	GetItem_UInt32(string strItem) {
		string str;
		if(m_hashValue.TryGetValue(strItem, out str)) {
			return Convert.ToUInt32(str);
		}
		return 0;
	}
	
	public string	GetItem_Str(string strItem) {
		string str;
		if(m_hashValue.TryGetValue(strItem, out str)) {
			return str;
		}
		return string.Empty;
	}
	
	// 속성
	public int		GetItem_AInt(string strItem) {
		string str;
		// Attribute getters mirror the element-text ones but read the attribute table of the
		// matched tag.
		if(m_hashAttribute.TryGetValue(strItem, out str)) {
			return Convert.ToInt32(str);
		}
		return 0;
	}

	public float	GetItem_AFloat(string strItem) {
		string str;
		if(m_hashAttribute.TryGetValue(strItem, out str)) {
			return Convert.ToSingle(str);
		}
		return 0f;
	}
	
	public Int16	GetItem_AInt16(string strItem) {
		string str;
		if(m_hashAttribute.TryGetValue(strItem, out str)) {
			return Convert.ToInt16(str);
		}
		return 0;
	}
	
	public Int32	GetItem_AInt32(string strItem) {
		string str;
		if(m_hashAttribute.TryGetValue(strItem, out str)) {
			return Convert.ToInt32(str);
		}
		return 0;
	}
	
	public UInt16	GetItem_AUInt16(string strItem) {
		string str;
		if(m_hashAttribute.TryGetValue(strItem, out str)) {
			return Convert.ToUInt16(str);
		}
		return 0;
	}
	
	public UInt32	GetItem_AUInt32(string strItem) {
		string str;
		if(m_hashAttribute.TryGetValue(strItem, out str)) {
			return Convert.ToUInt32(str);
		}
		return 0;
	}
	
	public string	GetItem_AStr(string strItem) {
		string str;
		if(m_hashAttribute.TryGetValue(strItem, out str)) {
			return str;
		}
		return string.Empty;
	}
}
