/*
 * Turns a string into textured quads for either a bitmap font (EVDAZOFont) or a Unity dynamic
 * Font, with optional word wrapping, password masking, two-tone and gradient fills, shadow or
 * outline passes, per-glyph arc rotation and an animated counter. Property setters record changes
 * in two flags: the inherited `changed` asks for a mesh rebuild, and m_IsIsProcess asks for the
 * text to be measured again. Update reads relativeSize while that flag is set, which calls
 * SIXFontParse.GetPixelSize and caches the pixel size and per-line widths. OnFill then hands those
 * cached values back to the static parser, walks the glyphs with BeginText, GetText and EndText,
 * and emits vertices, UVs and colours through _CreateTextMesh. Bitmap-font geometry is in units of
 * font size, so MakePixelPerfect scales the transform by that size.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 라벨 클래스
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("SIX/UI/Text/Label")]
public class QUADELORLabel : QUADELORWidget
{
	// UI 폰트를 지원하는 Text Type
	public enum E_TYPE
	{
		/// <summary>
		/// Normal draws with m_uiFont and divides pixel sizes by its size; Dynamic draws with
		/// m_dynamicFont at m_nDynamicFontSize and keeps pixel units.
		/// </summary>
		Normal = 0,
		Dynamic,
		Total
	}

	// 이펙트 타입
	public enum E_EFFECT
	{
		/// <summary>
		/// None draws the glyphs once; Shadow and Outline add a pass of offset copies in
		/// m_colorOutline before the glyphs themselves.
		/// </summary>
		None = 0,
		Shadow,
		Outline
	}

	// private 선언부 ========================================================//
	[SerializeField]	private E_TYPE				m_eType = E_TYPE.Normal;			// 폰트타입
	[SerializeField]	private Font				m_dynamicFont = null;				// 동적폰트
	[SerializeField]	private Material			m_dynamicMat = null;				// 동적폰트 Material
	[SerializeField]	private FontStyle			m_dynamicFontStyle = FontStyle.Normal;	// 동적폰트 Style
	[SerializeField]	private int					m_nDynamicFontSize = 0;				// 동적폰트 Size
	[SerializeField]	private EVDAZOFont			m_uiFont = null;
	[SerializeField]	private int					m_nLineWidth = 0;
	[SerializeField]	private int					m_nLineHeight = 0;
	[SerializeField]	private int					m_nCenterHeight = 0;
	[SerializeField]	private int					m_nTwoToneOffset = 0;
	[SerializeField]	private bool				m_IsFixedWidth = false;
	[SerializeField]	private bool				m_IsPassword = false;
	[SerializeField]	private bool				m_IsShowLastChar = false;
	[SerializeField]	private bool				m_IsTwoTone = false;
	[SerializeField]	private bool				m_IsGradation = false;
	[SerializeField]	private bool				m_IsGradationCenter = false;
	[SerializeField]	private string				m_strText = string.Empty;
	[SerializeField]	private bool				m_IsEncoding = true;
	[SerializeField]	private int					m_nFXWidth = 1;
	[SerializeField]	private bool				m_IsMultiline = true;
	[SerializeField]	private Color32				m_colorOutline = new Color32(0, 0, 0, 0xff);
	[SerializeField]	private Color32				m_colorTwoTone = new Color32(0, 0, 0, 0xff);
	[SerializeField]	private Color32				m_colorGCenter = new Color32(0, 0, 0, 0xff);
	[SerializeField]	private E_EFFECT			m_eEffect = E_EFFECT.None;
	[SerializeField]	private float				m_fTextRotate = 0.0f;
	[SerializeField]	private float				m_fTextRotateY = 0.0f;
	[SerializeField]	private float				m_fAniDelay = 0.05f;
	/// <summary>
	/// Glyph records collected by OnFill for one rebuild and cleared at the end of that same call.
	/// </summary>
	private List<SIXFontParse.S_TextInfo>	m_listInfo = new List<SIXFontParse.S_TextInfo>();
	/// <summary>
	/// Passes to draw in OnFill, the chosen effect first and None last; cleared after use.
	/// </summary>
	private List<E_EFFECT>		m_listEffect = new List<E_EFFECT>();
	/// <summary>
	/// Per-line widths copied out of SIXFontParse.listLineWidth when measuring and handed back to
	/// the parser in OnFill.
	/// </summary>
	private List<float>			m_listLineWidth = new List<float>();
	/// <summary>
	/// Pixel size of the whole text from the last measurement.
	/// </summary>
	private Vector2				m_ptSize = Vector2.zero;
	/// <summary>
	/// int.MinValue means no number has been set yet; numberAni checks for it.
	/// </summary>
	private int					m_nNumber = int.MinValue;
	/// <summary>
	/// Value currently displayed while counting toward m_nNumber; equal to it when no count is
	/// running.
	/// </summary>
	private int					m_nOldNumber = int.MinValue;

	/// <summary>
	/// Seconds accumulated toward the next counting step.
	/// </summary>
	private float				m_fTime = 0.0f;			// 숫자 움직이는데 사용하는 변수
	/// <summary>
	/// Measurement dirty flag: true means m_ptSize and m_listLineWidth are stale and relativeSize
	/// must call GetPixelSize again.
	/// </summary>
	private bool				m_IsIsProcess = true;	// 계산 했는지 여부
	//========================================================================//

	// 속성 선언부 ============================================================//

	/// <summary>
	/// 폰트타입
	/// </summary>
	public E_TYPE type
	{
		get { return m_eType; }
		set
		{
			if(m_eType != value)
			{
				m_eType = value;
				changed = true;
				m_IsIsProcess = true;
				// The widget material follows the active font kind: the bitmap font's own material
				// for Normal (null when there is no font), m_dynamicMat for Dynamic.
				if(E_TYPE.Normal == m_eType)	material = null != m_uiFont ? m_uiFont.material : null;
				else							material = m_dynamicMat;
			}
		}
	}

	/// <summary>
	/// 폰트
	/// </summary>
	public Font dynamicFont
	{
		get { return m_dynamicFont; }
		set
		{
			if(m_dynamicFont != value)
			{
				m_dynamicFont = value;
				changed = true;
				m_IsIsProcess = true;
				// Going through the dynamicMat property also assigns the widget material; a null
				// font leaves the previous material in place.
				if(null != m_dynamicFont)	dynamicMat = m_dynamicFont.material;
			}
		}
	}

	/// <summary>
	/// 폰트 머티리얼
	/// </summary>
	public Material dynamicMat
	{
		get { return m_dynamicMat; }
		set
		{
			if(m_dynamicMat != value)
			{
				m_dynamicMat = value;
				// Only the material changes here, so no remeasure is requested.
				material = m_dynamicMat;
				changed = true;
			}
		}
	}

	/// <summary>
	/// FontStyle 속성
	/// </summary>
	public FontStyle dynamicFontStyle
	{
		get { return m_dynamicFontStyle; }
		set
		{
			if(m_dynamicFontStyle != value)
			{
				m_dynamicFontStyle = value;
				changed = true;
				m_IsIsProcess = true;
			}
		}
	}

	/// <summary>
	/// FontSize 속성
	/// </summary>
	public int dynamicFontSize
	{
		get { return m_nDynamicFontSize; }
		set
		{
			if(m_nDynamicFontSize != value)
			{
				m_nDynamicFontSize = value;
				changed = true;
				m_IsIsProcess = true;
			}
		}
	}

	/// <summary>
	/// UI 뿐아니라 게임에서도 사용할 수 있는 UIFont
	/// Custom Font로 빌드해야 사용이 가능 하므로 주의 할 것
	/// </summary>
	public EVDAZOFont font
	{
		get { return m_uiFont; }
		set
		{
			if(m_uiFont != value)
			{
				m_uiFont = value;
				// The material is taken from the bitmap font whatever m_eType currently is.
				material = null != m_uiFont ? m_uiFont.material : null;
				changed = true;
				m_IsIsProcess = true;
			}
		}
	}

	/// <summary>
	/// 출력 설정을 하면 "\n"으로 처리하게 된다.
	/// \를 \\로 표시하면 \로 출력해준다.
	/// </summary>
	public string text
	{
		get { return m_strText; }
		set
		{
            // Null is ignored, and assigning equal text leaves both flags untouched, so no rebuild
            // happens.
            if (value != null && m_strText.CompareTo(value) != 0)
			{
				m_strText = value;
				m_IsIsProcess = true;
				changed = true;
			}
		}
	}

	/// <summary>
	/// Shares the backing text with text; only the setter differs, inserting line breaks between
	/// words first.
	/// </summary>
	public string textWord
	{
		get { return m_strText; }
		set
		{
			// With a line width of 0 nothing is wrapped; otherwise GetTokenWordSpace inserts
			// newlines before the text is stored.
			if(0 == m_nLineWidth)	text = value;
			else					text = GetTokenWordSpace(value);
		}
	}

	/// <summary>
	/// Wraps at word boundaries: splits into sentences on SIXFontParse.szEnter and '\n', then into
	/// words on spaces, measures each word with the label's current settings and starts a new line
	/// when the running width would exceed m_nLineWidth. Example with width 100 and measured widths
	/// 40, 45 for " b" and 30 for " c": the running totals are 40 and 85, then 115 &gt; 100, so "c"
	/// moves to a new line and the running width restarts at 30.
	/// </summary>
	public string GetTokenWordSpace(string value)
	{
		string[] strTokenSentenses = value.Split(new char[] { SIXFontParse.szEnter, '\n' });
		string strRes = string.Empty;
		for (int i = 0; i < strTokenSentenses.Length; i++)
		{
			string[] strTokenWords = strTokenSentenses[i].Split(new char[] { ' ' });
			Vector2 ptSize = Vector2.zero;

			for (int j = 0; j < strTokenWords.Length; j++)
			{
				// Words after the first are measured with their leading space so the gap counts
				// toward the line width.
				string strTemp = 1 <= j ? " " + strTokenWords[j] : strTokenWords[j];
				Vector2 ptFontSize = SIXFontParse.GetPixelSize(E_TYPE.Normal == m_eType ? m_uiFont : null, E_TYPE.Dynamic == m_eType ? m_dynamicFont : null,
					strTemp, m_nLineWidth, m_nLineHeight, m_IsPassword, m_IsEncoding, m_IsMultiline, m_IsShowLastChar, m_nDynamicFontSize, m_dynamicFontStyle);
				// A word wider than the whole line still goes alone on its line; when it is the
				// first word of a sentence this adds a newline before it.
				if (m_nLineWidth < ptSize.x + ptFontSize.x) // 해당 문장을 더 이상 추가하지 못하는 경우
				{
					strRes += "\n" + strTokenWords[j];
					// The restart width is the measurement that included the leading space,
					// although the space itself is dropped from the output.
					ptSize.x = ptFontSize.x;
				}
				else
				{
					strRes += strTemp;
					ptSize.x += ptFontSize.x;
				}
			}

			// Sentence breaks are rejoined with '\n', including those that came from szEnter, and
			// none is added after the last sentence.
			if(strTokenSentenses.Length - 1 > i)	strRes += "\n";
		}
		return strRes;
	}

	/// <summary>
	/// 숫자
	/// </summary>
	public int number
	{
		get { return m_nNumber; }
		set
		{
			if(m_nNumber != value)
			{
				// Setting both fields equal stops any count in OnUpdate and shows the value at
				// once.
				m_nNumber = value;
				m_nOldNumber = value;
				// "{0:n0}" adds group separators and no decimals, e.g. 1234567 becomes "1,234,567"
				// under a culture that groups with commas.
				text = string.Format("{0:n0}", value);
			}
		}
	}

	/// <summary>
	/// 숫자 서서히 변경
	/// </summary>
	public int numberAni
	{
		set
		{
			if(m_nNumber != value)
			{
				// The first value ever set appears directly, since there is no displayed number to
				// count from.
				if(m_nNumber == int.MinValue)	number = value;
				else
				{
					// The previous target becomes the start of the count, so a new value set
					// mid-count restarts from the old target rather than from the value on screen;
					// the text itself is rewritten step by step in OnUpdate.
					m_nOldNumber = m_nNumber;
					m_nNumber = value;
				}
			}
		}
	}

	/// <summary>
	/// Encoding 옵션 : 출력 라벨 설정에서 "\\n을 \n으로 출력"여부를 설정
	/// true : 라벨에서 "\\n"을 "\n"으로 바꾸어 출력해 준다.
	/// </summary>
	public bool encoding
	{
		get { return m_IsEncoding; }
		set
		{
			if(m_IsEncoding != value)
			{
				m_IsEncoding = value;
				m_IsIsProcess = true;
				changed = true;
			}
		}
	}

	/// <summary>
	/// 라인 하나의 넓이값 라벨을 만들어 크기를 설정하려면 0으로 한다. 0이면 계속 텍스트 넓이가 늘어난다. @Bundle-width@
	/// </summary>
	public int lineWidth
	{
		get { return m_nLineWidth; }
		set
		{
			if(m_nLineWidth != value)
			{
				// Layout settings like this one set both flags; colour, effect and rotation
				// settings further down set only `changed`.
				m_nLineWidth = value;
				m_IsIsProcess = true;
				changed = true;
			}
		}
	}

	/// <summary>
	/// 라인 하나의 높이값 라벨을 만들어 크기를 설정하려면 0으로 한다. 0이면 계속 텍스트 높이값이 늘어난다. @Bundle-width@
	/// </summary>
	public int lineHeight
	{
		get { return m_nLineHeight; }
		set
		{
			if(m_nLineHeight != value)
			{
				m_nLineHeight = value;
				m_IsIsProcess = true;
				changed = true;
			}
		}
	}

	/// <summary>
	/// 센타 높이값 라벨을 만들어 크기를 설정하려면 0으로 한다. 0이면 계속 텍스트 높이값이 늘어난다. @twoTone@
	/// </summary>
	public int centerHeight
	{
		get { return m_nCenterHeight; }
		set
		{
			if(m_nCenterHeight != value)
			{
				m_nCenterHeight = value;
				m_IsIsProcess = true;
				changed = true;
			}
		}
	}

	/// <summary>
	/// fxWidth : 텍스트의 아웃라인이나 라인의 길이
	/// </summary>
	public int fxWidth
	{
		get { return m_nFXWidth; }
		set
		{
			if(m_nFXWidth != value)
			{
				m_nFXWidth = value;
				m_IsIsProcess = true;
				changed = true;
			}
		}
	}

	/// <summary>
	/// twotoneOffset : 각 라인의 텍스트들이 출력의 기준이 되는 Position을 기준으로 특정위치에 텍스트를 출력한다. 텍스트의 LineHeight 이하여야 한다.
	/// twotoneGab
	/// </summary>
	public int twotoneOffset
	{
		get { return m_nTwoToneOffset; }
		set
		{
			if(m_nTwoToneOffset != value)
			{
				m_nTwoToneOffset = value;
				m_IsIsProcess = true;
				changed = true;
			}
		}
	}

	/// <summary>
	/// fixedWidth : 숫자를 출력할 경우만 해당 되는 옵션으로 숫자의 넓이가 일정하지 않을 경우에 사용, 일정하면 필요없는 옵션이다.
	/// </summary>
	public bool fixedWidth
	{
		get { return m_IsFixedWidth; }
		set
		{
			if(m_IsFixedWidth != value)
			{
				m_IsFixedWidth = value;
				m_IsIsProcess = true;
				changed = true;
			}
		}
	}

	/// <summary>
	/// multiline : 여러줄을 할지 않할지 설정, 한줄로만 출력되게 하려면 false로 한다.
	/// </summary>
	public bool multiLine
	{
		get { return m_IsMultiline; }
		set
		{
			if(m_IsMultiline != value)
			{
				m_IsMultiline = value;
				m_IsIsProcess = true;
				changed = true;
			}
		}
	}

	/// <summary>
	///  label을 통해 문자열을 입력하면 "*"로 문자열로 보인다. 비밀번호 형태로 보일때 사용한다.
	///  출력하면서 한글자씩 보일경우에는 nashowLastPasswordChar을 true로 해야한다.
	/// </summary>
	public bool password
	{
		get { return m_IsPassword; }
		set
		{
			if(m_IsPassword != value)
			{
				m_IsPassword = value;
				m_IsIsProcess = true;
				changed = true;
			}
		}
	}

	/// <summary>
	/// showLastPasswordChar : Label에서 password가 ture일 때 문자를 마지막에만 출력한다.
	/// </summary>
	public bool showLastPasswordChar
	{
		get { return m_IsShowLastChar; }
		set
		{
			if(m_IsShowLastChar != value)
			{
				m_IsShowLastChar = value;
				changed = true;
				m_IsIsProcess = true;
			}
		}
	}

	/// <summary>
	/// Enables the split fill in _CreateTextMesh, drawn only in the glyph pass, not in shadow or
	/// outline copies.
	/// </summary>
	public bool twotone
	{
		get { return m_IsTwoTone; }
		set
		{
			if(m_IsTwoTone != value)
			{
				m_IsTwoTone = value;
				changed = true;
				m_IsIsProcess = true;
			}
		}
	}

	/// <summary>
	/// Has effect only while twotone is on; it turns the solid split into a blend toward the
	/// two-tone colour.
	/// </summary>
	public bool gradation
	{
		get { return m_IsGradation; }
		set
		{
			if(m_IsGradation != value)
			{
				m_IsGradation = value;
				changed = true;
				m_IsIsProcess = true;
			}
		}
	}

	/// <summary>
	/// Has effect only while twotone is on; it adds a band of gradationCenterColor around the
	/// split.
	/// </summary>
	public bool gradationCenter
	{
		get { return m_IsGradationCenter; }
		set
		{
			if(m_IsGradationCenter != value)
			{
				m_IsGradationCenter = value;
				changed = true;
				m_IsIsProcess = true;
			}
		}
	}

	public E_EFFECT effect
	{
		get { return m_eEffect; }
		set
		{
			if(m_eEffect != value)
			{
				m_eEffect = value;
				// Effects only add passes in OnFill and leave the measured size alone, so no
				// remeasure is needed.
				changed = true;
			}
		}
	}

	/// <summary>
	/// Message일 경우 Message출력 속도
	/// </summary>
	public float aniDelay
	{
		get { return m_fAniDelay; }
		// Read only by the counting loop in OnUpdate, so no rebuild flag is set.
		set { m_fAniDelay = value; }
	}

	/// <summary>
	/// 첵스트에 Outline이 적용될 경우 사용될 Color
	/// </summary>
	public Color32 colorOutline
	{
		get { return m_colorOutline; }
		set
		{
			// Compared component by component; only a real colour change triggers a rebuild.
			if(value.r != m_colorOutline.r || value.g != m_colorOutline.g || value.b != m_colorOutline.b || value.a != m_colorOutline.a)
			{
				m_colorOutline = value;
				changed = true;
			}
		}
	}

	/// <summary>
	/// Colour of the lower part of a two-tone glyph.
	/// </summary>
	public Color32 twotoneColor
	{
		get { return m_colorTwoTone; }
		set
		{
			if(value.r != m_colorTwoTone.r || value.g != m_colorTwoTone.g || value.b != m_colorTwoTone.b || value.a != m_colorTwoTone.a)
			{
				m_colorTwoTone = value;
				changed = true;
			}
		}
	}

	/// <summary>
	/// Colour of the centre band when gradationCenter is on.
	/// </summary>
	public Color32 gradationCenterColor
	{
		get { return m_colorGCenter; }
		set
		{
			if(value.r != m_colorGCenter.r || value.g != m_colorGCenter.g || value.b != m_colorGCenter.b || value.a != m_colorGCenter.a)
			{
				m_colorGCenter = value;
				changed = true;
			}
		}
	}

	/// <summary>
	/// 텍스트의 크기를 얻는다.
	/// UVSprite와 다르게 픽셀값은 그대로 스케일값으로 사용한다.
	/// 즉 Width x Height하면 그대로 텍스트의 크기 * Scale 값이 반환된다.
	/// </summary>
	public override Vector2 relativeSize
	{
		get
		{
			if(null != m_uiFont || null != m_dynamicFont)
			{
				// Measures at most once per dirty flag; later reads return the cached size.
				if(m_IsIsProcess)
				{
					m_IsIsProcess = false;

					m_ptSize = SIXFontParse.GetPixelSize(E_TYPE.Normal == m_eType ? m_uiFont : null, E_TYPE.Dynamic == m_eType ? m_dynamicFont : null,
														 m_strText, m_nLineWidth, m_nLineHeight, m_IsPassword, m_IsEncoding, m_IsMultiline, m_IsShowLastChar, m_nDynamicFontSize, m_dynamicFontStyle);
					m_listLineWidth.Clear();
					// Copied into this label's own list because SIXFontParse.listLineWidth is
					// shared; OnFill gives this copy back to the parser before drawing.
					foreach(float fLineWidth in SIXFontParse.listLineWidth)	m_listLineWidth.Add(fLineWidth);
				}

				if(E_TYPE.Normal == m_eType)
				{
					// Bitmap sizes come back in font-size units: 64x32 pixels with a size-16 font
					// gives (4, 2), which the scale set by MakePixelPerfect multiplies back to
					// pixels.
					return m_ptSize / m_uiFont.size;
				}
				else return m_ptSize;
			}
			// With no font at all there is nothing to measure, so a unit size is returned.
			return Vector2.one;
		}
	}

	/// <summary>
	///  텍스트 라벨의 회전값 @Text_Rotate
	/// </summary>
	public float textRotate
	{
		get { return m_fTextRotate; }
		set
		{
			if(m_fTextRotate != value)
			{
				m_fTextRotate = value;
				changed = true;
			}
		}
	}

	/// <summary>
	/// 텍스트 라벨의 회전값 시작 Y @Text_Rotate_Y
	/// </summary>
	public float textRotateY
	{
		get { return m_fTextRotateY; }
		set
		{
			if(m_fTextRotateY != value)
			{
				m_fTextRotateY = value;
				changed = true;
			}
		}
	}

	// 함수 선언부 ============================================================//
	public override void Update()
	{
		base.Update();

		// 폰트가 없으면 처리 안함
		if(null == m_uiFont && null == m_dynamicFont)
		{
			return;
		}

		// 폭 길이
		if(0 == m_listLineWidth.Count || m_IsIsProcess)
		{
			Vector2 ptSize = Vector2.zero;
			// Forcing the flag makes the relativeSize read below measure again, so OnFill finds a
			// filled width list; the returned size itself is not used.
			m_IsIsProcess = true;
			ptSize = relativeSize;
		}
	}

	public override bool OnUpdate()
	{
		// Counting runs only while the displayed value and the target differ.
		if(m_nNumber != m_nOldNumber)
		{
			m_fTime += Time.deltaTime;
			if(m_fAniDelay <= m_fTime)
			{
				// Each full aniDelay of elapsed time applies one step and leftover time carries
				// over: with aniDelay 0.05 and a 0.12 s frame, two steps run and 0.02 s remains.
				while(m_fAniDelay <= m_fTime)
				{
					int nDisplay = _GetVariableNum(m_nNumber - m_nOldNumber);
					m_nOldNumber += nDisplay;
					m_fTime -= m_fAniDelay;
				}
				// The text is rewritten once per frame after all steps, through the text property,
				// so the mesh rebuilds.
				text = string.Format("{0:n0}", m_nOldNumber);
			}
		}

		return base.OnUpdate();
	}

	public override void MakePixelPerfect()
	{
		if(E_TYPE.Normal == m_eType)
		{
			// localScale값 수정
			if(null != m_uiFont)
			{
				Vector3 vecSize = cachedTransform.localScale;
				// Dividing by the lossy scale cancels parent scaling, so world scale equals the
				// font size: size 16 under a parent scaled 2 with local scale 1 gives lossy 2,
				// local 16 / 2 = 8 and world 16.
				vecSize.x = vecSize.x * m_uiFont.size / cachedTransform.lossyScale.x;
				vecSize.y = vecSize.y * m_uiFont.size / cachedTransform.lossyScale.y;
				vecSize.z = 1.0f;
				cachedTransform.localScale = vecSize;
			}
		}
		else
		{
			// Dynamic-font geometry is already in pixels, so the scale is reset to 1.
			Vector3 vecSize = cachedTransform.localScale;
			vecSize.x = 1.0f;
			vecSize.y = 1.0f;
			vecSize.z = 1.0f;
			cachedTransform.localScale = vecSize;
		}
	}

	public override void OnFill(List<Vector3> verts, List<Vector2> uvs, List<Color32> cols)
	{
		if(null == m_uiFont && null == m_dynamicFont)
		{
			return;
		}

		if(0 == m_listLineWidth.Count || m_IsIsProcess)
		{
            UnityEngine.Debug.LogError("??");
		}

		// 정렬 기준
		SIXFontParse.E_ALIGNMENT eAlignment = SIXFontParse.E_ALIGNMENT.None;

		// 위치 보정 값
		Vector2 ptPos = Vector2.zero;

		SIXFontParse.S_TextInfo stData;
		stData = new SIXFontParse.S_TextInfo();

		// Only the horizontal part of the pivot matters here: each column of pivots maps to left,
		// centre or right line alignment.
		switch(pivot)
		{
			case E_PIVOT.TopLeft:
			case E_PIVOT.Left:
			case E_PIVOT.BottomLeft:
				eAlignment = SIXFontParse.E_ALIGNMENT.Left;
				break;
			case E_PIVOT.Top:
			case E_PIVOT.Center:
			case E_PIVOT.Bottom:
				eAlignment = SIXFontParse.E_ALIGNMENT.Center;
				break;
			case E_PIVOT.TopRight:
			case E_PIVOT.Right:
			case E_PIVOT.BottomRight:
				eAlignment = SIXFontParse.E_ALIGNMENT.Right;
				break;
		}

		// 데이터 파싱
		SIXFontParse.maxSize = m_ptSize;
		// The parser is static, so the measurement cached by relativeSize is loaded into it before
		// parsing; OnFill therefore relies on Update having measured first.
		SIXFontParse.listLineWidth = m_listLineWidth;
		// When BeginText returns false no glyphs are collected and EndText is not called;
		// otherwise GetText is called until it reports no more glyphs.
		if(SIXFontParse.BeginText(E_TYPE.Normal == m_eType ? m_uiFont : null, E_TYPE.Dynamic == m_eType ? m_dynamicFont : null,
			m_strText, eAlignment, m_nDynamicFontSize, m_dynamicFontStyle))
		{
			while(SIXFontParse.GetText(ref stData, m_nLineWidth, m_nLineHeight,
				m_IsPassword, m_IsEncoding, m_IsMultiline, false, m_IsShowLastChar))
			{
				// 메시 정보가 필요 없는 라벨의 경우
				if(false == stData.IsMakeMesh)	continue;

				stData.ptPos.x += ptPos.x;
				stData.ptPos.y += ptPos.y;

				m_listInfo.Add(stData);
			}
			SIXFontParse.EndText();
		}

		// Empty text produces no passes and no vertices.
		if(0 < m_listInfo.Count)
		{
			// 텍스트 효과
			if(E_EFFECT.None != m_eEffect)
			{
				// The effect pass runs before the None pass, so shadow or outline copies are
				// appended first and the real glyphs come after them in the lists.
				m_listEffect.Add(m_eEffect);
			}
			m_listEffect.Add(E_EFFECT.None);

			// 텍스트의 Outline 색상
			Color32 colorOutLine = m_colorOutline;
			// Outline alpha is scaled by the widget colour's alpha: outline alpha 255 with widget
			// alpha 128 gives 128.
			colorOutLine.a = (byte)(colorOutLine.a * (float)color.a / 255.0f); // 컬러로 임시처리

			// 스트링 크기만큼 루프 돌림
			foreach(E_EFFECT eEffect in m_listEffect)
			{
				// Rotation and colour restart for each pass, so effect copies and glyphs get the
				// same angles.
				float fRotate = m_fTextRotate;
				Color32 tempColor = color;

				int nMiddleHalf = Mathf.FloorToInt(m_listInfo.Count / 2.0f);

				// 각도 보정
				float fAccRotate = 0.0f <= m_fTextRotate ? (m_fTextRotate / m_listInfo.Count) * 2.0f : 0.0f;

				// 텍스트 라벨의 각도를 적용할 경우 왔다 리턴됨을 조절
				float fTextRotateOfX = 0.0f;
				float fTextRotateOfY = 0.0f;
				// Rotation is spread across the glyphs: the step is twice the total divided by the
				// glyph count and is subtracted after each glyph, so 30 over six glyphs gives 30,
				// 20, 10, 0, -10, -20. A zero or negative m_fTextRotate gives a step of 0.
				for(int i = 0; i < m_listInfo.Count; i++)
				{
					SIXFontParse.S_TextInfo stInfo = m_listInfo[i];

					// 텍스트 라벨 회전시 중심점의 Y값을 계산
					if(0.0f < m_fTextRotate)
					{
						// The vertical offset is the sine of the angle between this glyph's
						// rotation and the step, converted by EVDAZOMath.ATOR, times
						// m_fTextRotateY plus half the glyph height; it stays 0 unless rotation is
						// positive.
						fTextRotateOfY = Mathf.Sin(-EVDAZOMath.ATOR(Mathf.Abs(fRotate - fAccRotate))) * (m_fTextRotateY + stInfo.ptSize.y / 2);
					}

					// 글자별로 색상이 지정된 경우
					if(stInfo.IsUpdateColor)
					{
						// tempColor carries over to later glyphs, so a colour set on one glyph
						// holds until another glyph updates it; IsSetColor false restores the
						// widget colour.
						tempColor = stInfo.IsSetColor ? stInfo.color : color;
					}

					float fX = 0.0f;
					float fZ = 0.0f;
					switch(eEffect)
					{
						case E_EFFECT.Shadow:
						{
							// Shadow stacks m_nFXWidth + 1 copies from offset (w, -w) down to (0,
							// 0); with width 1 the offsets are (1, -1) and (0, 0). Copies use the
							// outline colour with no two-tone or gradation.
							for(int x = m_nFXWidth; 0 <= x; x--)
							{
								_CreateTextMesh(verts, uvs, cols, stInfo, colorOutLine, x + fX, -x + fTextRotateOfY, 0.0001f,
									stInfo.nChannel, false, false, false, m_IsFixedWidth, fRotate, stInfo.IsFlipped);
							}
						}
						break;
						case E_EFFECT.Outline:
						{
							//outline, render first
							int nY = -m_nFXWidth;
							// Outline draws a full square of copies around each glyph, (2w + 1)^2
							// - 1 of them, e.g. 8 for width 1.
							for(int y = 0; y <= (m_nFXWidth * 2); y++)
							{
								int nX = -m_nFXWidth;
								for(int x = 0; x <= (m_nFXWidth * 2); x++)
								{
									//dont create outline in the center
									if(0 == nX && 0 == nY) continue;

									_CreateTextMesh(verts, uvs, cols, stInfo, colorOutLine, nX + fX, nY + fTextRotateOfY,  0.0001f,
										stInfo.nChannel, false, false, false, m_IsFixedWidth, fRotate, stInfo.IsFlipped);
									// Flipping the sign and then stepping toward zero visits -w,
									// w, -(w-1), w-1 ... 0; for width 1 that is -1, 1, 0, and the
									// pair (0, 0) is skipped by the check above.
									nX = -nX;

									if(0 > nX)	nX++;
								}
								nY = -nY;

								if(0 > nY)	nY++;
							}
						}
						break;
						// The None pass draws the glyph itself with its own colour and every fill
						// option at z 0.
						default:
						{
							//create actual letter
							_CreateTextMesh(verts, uvs, cols, stInfo, tempColor, fX, fTextRotateOfY, fZ, stInfo.nChannel, m_IsTwoTone,
											m_IsGradation, m_IsGradationCenter, m_IsFixedWidth, fRotate, stInfo.IsFlipped);
						}
						break;
					}
					// Advances to the next glyph's angle.
					fRotate -= fAccRotate;
				}

			}

			// The scratch lists are emptied so the next OnFill starts fresh.
			m_listEffect.Clear();
			m_listInfo.Clear();
		}
	}

	/// <summary>
	/// Appends one glyph's quads to the three parallel lists. Each path adds matching counts of
	/// vertices, UVs and colours (4 plain, 8 two-tone, 16 two-tone with a centre band), and the
	/// lists must stay in step. Corners go top-left, top-right, bottom-right, bottom-left, with y
	/// decreasing downward.
	/// </summary>
	private void _CreateTextMesh(List<Vector3> verts, List<Vector2> uvs, List<Color32> cols, SIXFontParse.S_TextInfo stData, Color32 colorText,
								 float fX, float fY, float fZ, int nChannel, bool IsTwoTone, bool IsGradation, bool IsGCenter, bool IsFixedWidth, float fRotate, bool IsFlipped)
	{
		Vector3 vecScale = cachedTransform.localScale;
		// Inverse of the local scale, used only in fixed-width mode to apply the effect offset.
		Vector2 vecScaleD = new Vector2(1.0f / vecScale.x, 1.0f / vecScale.y);
		// Pixel-to-unit factor: 1 / size for bitmap fonts (1 if the size is not positive), 1 for
		// dynamic fonts.
		Vector2 vScale = E_TYPE.Normal == m_eType ? (m_uiFont.size > 0.0f ? new Vector2(1.0f / m_uiFont.size, 1.0f / m_uiFont.size) : Vector2.one) : new Vector2(1.0f, 1.0f);
		// fHalf is the two-tone split as a fraction of glyph height for bitmap fonts, clamped to
		// 0..font size. Example: offset 8 with size 16 gives 0.5. For dynamic fonts it is the
		// clamped offset divided by the dynamic font size.
		float fHalf = E_TYPE.Normal == m_eType ? Mathf.Max(0.0f, Mathf.Min((float)m_nTwoToneOffset, m_uiFont.size)) / m_uiFont.size :
												 Mathf.Max(0.0f, Mathf.Min((float)m_nTwoToneOffset, (float)m_nDynamicFontSize)) / Mathf.Max(1.0f, (float)m_nDynamicFontSize);

		Vector2 ptPos = Vector2.zero;
		Vector2 ptMove = Vector2.zero;

		// In fixed-width mode the effect offset is divided by local scale and added outside the
		// font scaling; otherwise it is added to the glyph position and scaled with it.
		if(IsFixedWidth)
		{
			ptPos = new Vector2(vecScaleD.x * fX, vecScaleD.y * fY);
			ptMove = new Vector2(stData.ptPos.x, stData.ptPos.y);
		}
		else
		{
			ptPos = new Vector2(0.0f, 0.0f);
			ptMove = new Vector2(fX + stData.ptPos.x, fY + stData.ptPos.y);
		}

		if(IsTwoTone)
		{
			if(IsGCenter)
			{
				// Half the centre band, capped at the glyph height and truncated: centerHeight 6
				// on a 20-pixel glyph gives 3, so the band spans 3 pixels above and below the
				// split, giving four quads: top, upper band, lower band, bottom.
				int nCenterHeight = (int)Mathf.Max(0.0f, Mathf.Min(m_nCenterHeight, stData.ptSize.y) / 2.0f);

				// 앞쪽
				verts.Add(new Vector3(ptPos.x + vScale.x * (ptMove.x),								ptPos.y + vScale.y * (ptMove.y),											fZ));
				verts.Add(new Vector3(ptPos.x + vScale.x * (ptMove.x + stData.ptSize.x),			ptPos.y + vScale.y * (ptMove.y),											fZ));
				verts.Add(new Vector3(ptPos.x + vScale.x * (ptMove.x + stData.ptSize.x),			ptPos.y + vScale.y * (ptMove.y - stData.ptSize.y * fHalf + nCenterHeight),	fZ));
				verts.Add(new Vector3(ptPos.x + vScale.x * (ptMove.x),								ptPos.y + vScale.y * (ptMove.y - stData.ptSize.y * fHalf + nCenterHeight),	fZ));

				// 중간 Progress색상을 주기 위해 중간 Part를 또만든다. 중간 Gradation을 아래로 보내기 위해 +를 더하여준다.
				verts.Add(new Vector3(ptPos.x + vScale.x * (ptMove.x),								ptPos.y + vScale.y * (ptMove.y - stData.ptSize.y * fHalf + nCenterHeight),	fZ));
				verts.Add(new Vector3(ptPos.x + vScale.x * (ptMove.x + stData.ptSize.x),			ptPos.y + vScale.y * (ptMove.y - stData.ptSize.y * fHalf + nCenterHeight),	fZ));
				verts.Add(new Vector3(ptPos.x + vScale.x * (ptMove.x + stData.ptSize.x),			ptPos.y + vScale.y * (ptMove.y - stData.ptSize.y * fHalf),					fZ));
				verts.Add(new Vector3(ptPos.x + vScale.x * (ptMove.x),								ptPos.y + vScale.y * (ptMove.y - stData.ptSize.y * fHalf),					fZ));

				verts.Add(new Vector3(ptPos.x + vScale.x * (ptMove.x),								ptPos.y + vScale.y * (ptMove.y - stData.ptSize.y * fHalf),					fZ));
				verts.Add(new Vector3(ptPos.x + vScale.x * (ptMove.x + stData.ptSize.x),			ptPos.y + vScale.y * (ptMove.y - stData.ptSize.y * fHalf),					fZ));
				verts.Add(new Vector3(ptPos.x + vScale.x * (ptMove.x + stData.ptSize.x),			ptPos.y + vScale.y * (ptMove.y - stData.ptSize.y * fHalf - nCenterHeight),	fZ));
				verts.Add(new Vector3(ptPos.x + vScale.x * (ptMove.x),								ptPos.y + vScale.y * (ptMove.y - stData.ptSize.y * fHalf - nCenterHeight),	fZ));

				// 후면
				verts.Add(new Vector3(ptPos.x + vScale.x * (fX + stData.ptPos.x),					ptPos.y + vScale.y * (fY + stData.ptPos.y - stData.ptSize.y * fHalf - nCenterHeight),	fZ));
				verts.Add(new Vector3(ptPos.x + vScale.x * (fX + stData.ptPos.x + stData.ptSize.x),	ptPos.y + vScale.y * (fY + stData.ptPos.y - stData.ptSize.y * fHalf - nCenterHeight),	fZ));
				verts.Add(new Vector3(ptPos.x + vScale.x * (fX + stData.ptPos.x + stData.ptSize.x),	ptPos.y + vScale.y * (fY + stData.ptPos.y - stData.ptSize.y),							fZ));
				verts.Add(new Vector3(ptPos.x + vScale.x * (fX + stData.ptPos.x),					ptPos.y + vScale.y * (fY + stData.ptPos.y - stData.ptSize.y),							fZ));

				// Converts the band half-height from pixels to UV using the texture height, e.g. 3
				// pixels on a 512-high texture is about 0.0059.
				float fWrap = (float)nCenterHeight / mainTexture.height;
				// Flipped glyphs map each quad with its UV rectangle turned a quarter turn, as in
				// the plain-quad case below.
				if(IsFlipped)
				{
					// 앞면
					uvs.Add(new Vector2(stData.ptUVPos.x + stData.ptUVSize.x,	stData.ptUVPos.y + stData.ptUVSize.y));
					uvs.Add(new Vector2(stData.ptUVPos.x + stData.ptUVSize.x,	stData.ptUVPos.y + stData.ptUVSize.y * (1.0f - fHalf) + fWrap));
					uvs.Add(new Vector2(stData.ptUVPos.x,						stData.ptUVPos.y + stData.ptUVSize.y * (1.0f - fHalf) + fWrap));
					uvs.Add(new Vector2(stData.ptUVPos.x,						stData.ptUVPos.y + stData.ptUVSize.y));

					// 중앙
					uvs.Add(new Vector2(stData.ptUVPos.x + stData.ptUVSize.x,	stData.ptUVPos.y + stData.ptUVSize.y * (1.0f - fHalf) + fWrap));
					uvs.Add(new Vector2(stData.ptUVPos.x + stData.ptUVSize.x,	stData.ptUVPos.y + stData.ptUVSize.y * (1.0f - fHalf)));
					uvs.Add(new Vector2(stData.ptUVPos.x,						stData.ptUVPos.y + stData.ptUVSize.y * (1.0f - fHalf)));
					uvs.Add(new Vector2(stData.ptUVPos.x,						stData.ptUVPos.y + stData.ptUVSize.y * (1.0f - fHalf) + fWrap));

					uvs.Add(new Vector2(stData.ptUVPos.x + stData.ptUVSize.x,	stData.ptUVPos.y + stData.ptUVSize.y * (1.0f - fHalf)));
					uvs.Add(new Vector2(stData.ptUVPos.x + stData.ptUVSize.x,	stData.ptUVPos.y + stData.ptUVSize.y * (1.0f - fHalf) - fWrap));
					uvs.Add(new Vector2(stData.ptUVPos.x,						stData.ptUVPos.y + stData.ptUVSize.y * (1.0f - fHalf) - fWrap));
					uvs.Add(new Vector2(stData.ptUVPos.x,						stData.ptUVPos.y + stData.ptUVSize.y * (1.0f - fHalf)));

					uvs.Add(new Vector2(stData.ptUVPos.x + stData.ptUVSize.x,	stData.ptUVPos.y + stData.ptUVSize.y * (1.0f - fHalf) - fWrap));
					uvs.Add(new Vector2(stData.ptUVPos.x + stData.ptUVSize.x,	stData.ptUVPos.y + 0.0f));
					uvs.Add(new Vector2(stData.ptUVPos.x,						stData.ptUVPos.y + 0.0f));
					uvs.Add(new Vector2(stData.ptUVPos.x,						stData.ptUVPos.y + stData.ptUVSize.y * (1.0f - fHalf) - fWrap));
				}
				else
				{
					// 앞면
					uvs.Add(new Vector2(stData.ptUVPos.x,						stData.ptUVPos.y + stData.ptUVSize.y));
					uvs.Add(new Vector2(stData.ptUVPos.x + stData.ptUVSize.x,	stData.ptUVPos.y + stData.ptUVSize.y));
					uvs.Add(new Vector2(stData.ptUVPos.x + stData.ptUVSize.x,	stData.ptUVPos.y + stData.ptUVSize.y * (1.0f - fHalf) + fWrap));
					uvs.Add(new Vector2(stData.ptUVPos.x,						stData.ptUVPos.y + stData.ptUVSize.y * (1.0f - fHalf) + fWrap));

					// 중앙
					uvs.Add(new Vector2(stData.ptUVPos.x,						stData.ptUVPos.y + stData.ptUVSize.y * (1.0f - fHalf) + fWrap));
					uvs.Add(new Vector2(stData.ptUVPos.x + stData.ptUVSize.x,	stData.ptUVPos.y + stData.ptUVSize.y * (1.0f - fHalf) + fWrap));
					uvs.Add(new Vector2(stData.ptUVPos.x + stData.ptUVSize.x,	stData.ptUVPos.y + stData.ptUVSize.y * (1.0f - fHalf)));
					uvs.Add(new Vector2(stData.ptUVPos.x,						stData.ptUVPos.y + stData.ptUVSize.y * (1.0f - fHalf)));

					uvs.Add(new Vector2(stData.ptUVPos.x,						stData.ptUVPos.y + stData.ptUVSize.y * (1.0f - fHalf)));
					uvs.Add(new Vector2(stData.ptUVPos.x + stData.ptUVSize.x,	stData.ptUVPos.y + stData.ptUVSize.y * (1.0f - fHalf)));
					uvs.Add(new Vector2(stData.ptUVPos.x + stData.ptUVSize.x,	stData.ptUVPos.y + stData.ptUVSize.y * (1.0f - fHalf) - fWrap));
					uvs.Add(new Vector2(stData.ptUVPos.x,						stData.ptUVPos.y + stData.ptUVSize.y * (1.0f - fHalf) - fWrap));

					uvs.Add(new Vector2(stData.ptUVPos.x,						stData.ptUVPos.y + stData.ptUVSize.y * (1.0f - fHalf) - fWrap));
					uvs.Add(new Vector2(stData.ptUVPos.x + stData.ptUVSize.x,	stData.ptUVPos.y + stData.ptUVSize.y * (1.0f - fHalf) - fWrap));
					uvs.Add(new Vector2(stData.ptUVPos.x + stData.ptUVSize.x,	stData.ptUVPos.y + 0.0f));
					uvs.Add(new Vector2(stData.ptUVPos.x,						stData.ptUVPos.y + 0.0f));
				}

				// With gradation, the first six colours are the text colour, so the top quad is
				// solid and the upper band fades from text to centre colour; then four centre
				// entries and six two-tone entries make the lower band fade into a solid two-tone
				// bottom.
				if(IsGradation)
				{
					colorText = _GetColor(colorText, E_TYPE.Normal == m_eType ? m_uiFont.font.packed : 0, nChannel);
					cols.Add(colorText);
					cols.Add(colorText);
					cols.Add(colorText);
					cols.Add(colorText);
					cols.Add(colorText);
					cols.Add(colorText);

					colorText = _GetColor(m_colorGCenter, E_TYPE.Normal == m_eType ? m_uiFont.font.packed : 0, nChannel);
					cols.Add(colorText);
					cols.Add(colorText);
					cols.Add(colorText);
					cols.Add(colorText);

					colorText = _GetColor(m_colorTwoTone, E_TYPE.Normal == m_eType ? m_uiFont.font.packed : 0, nChannel);
					cols.Add(colorText);
					cols.Add(colorText);
					cols.Add(colorText);
					cols.Add(colorText);
					cols.Add(colorText);
					cols.Add(colorText);
				}
				else
				{
					// Without gradation each part is solid: text colour on top, centre colour on
					// both bands, two-tone colour at the bottom.
					colorText = _GetColor(colorText, E_TYPE.Normal == m_eType ? m_uiFont.font.packed : 0, nChannel);
					// Here the top quad uses the processed text colour computed just before.
					cols.Add(colorText);
					cols.Add(colorText);
					cols.Add(colorText);
					cols.Add(colorText);

					colorText = _GetColor(m_colorGCenter, E_TYPE.Normal == m_eType ? m_uiFont.font.packed : 0, nChannel);
					cols.Add(colorText);
					cols.Add(colorText);
					cols.Add(colorText);
					cols.Add(colorText);
					cols.Add(colorText);
					cols.Add(colorText);
					cols.Add(colorText);
					cols.Add(colorText);

					colorText = _GetColor(m_colorTwoTone, E_TYPE.Normal == m_eType ? m_uiFont.font.packed : 0, nChannel);
					cols.Add(colorText);
					cols.Add(colorText);
					cols.Add(colorText);
					cols.Add(colorText);
				}
			}
			else
			{
				// 앞쪽
				verts.Add(new Vector3(ptPos.x + vScale.x * (ptMove.x),								ptPos.y + vScale.y * (ptMove.y),											fZ));
				// Without a centre band the glyph splits into two quads at fHalf of its height;
				// with fHalf 0.5 and a 20-pixel glyph the top quad spans 0 to -10 and the bottom
				// -10 to -20 below ptMove.
				verts.Add(new Vector3(ptPos.x + vScale.x * (ptMove.x + stData.ptSize.x),			ptPos.y + vScale.y * (ptMove.y),											fZ));
				verts.Add(new Vector3(ptPos.x + vScale.x * (ptMove.x + stData.ptSize.x),			ptPos.y + vScale.y * (ptMove.y - stData.ptSize.y * fHalf),					fZ));
				verts.Add(new Vector3(ptPos.x + vScale.x * (ptMove.x),								ptPos.y + vScale.y * (ptMove.y - stData.ptSize.y * fHalf),					fZ));

				// 후면
				verts.Add(new Vector3(ptPos.x + vScale.x * (ptMove.x),								ptPos.y + vScale.y * (ptMove.y - stData.ptSize.y * fHalf),					fZ));
				verts.Add(new Vector3(ptPos.x + vScale.x * (ptMove.x + stData.ptSize.x),			ptPos.y + vScale.y * (ptMove.y - stData.ptSize.y * fHalf),					fZ));
				verts.Add(new Vector3(ptPos.x + vScale.x * (ptMove.x + stData.ptSize.x),			ptPos.y + vScale.y * (ptMove.y - stData.ptSize.y),							fZ));
				verts.Add(new Vector3(ptPos.x + vScale.x * (ptMove.x),								ptPos.y + vScale.y * (ptMove.y - stData.ptSize.y),							fZ));

				if(IsFlipped)
				{
					// 앞면
					uvs.Add(new Vector2(stData.ptUVPos.x + stData.ptUVSize.x, stData.ptUVPos.y + stData.ptUVSize.y));
					uvs.Add(new Vector2(stData.ptUVPos.x + stData.ptUVSize.x, stData.ptUVPos.y + stData.ptUVSize.y * (1.0f - fHalf)));
					uvs.Add(new Vector2(stData.ptUVPos.x, stData.ptUVPos.y + stData.ptUVSize.y * (1.0f - fHalf)));
					uvs.Add(new Vector2(stData.ptUVPos.x, stData.ptUVPos.y + stData.ptUVSize.y));

					// 중앙
					uvs.Add(new Vector2(stData.ptUVPos.x + stData.ptUVSize.x, stData.ptUVPos.y + stData.ptUVSize.y * (1.0f - fHalf)));
					uvs.Add(new Vector2(stData.ptUVPos.x + stData.ptUVSize.x, stData.ptUVPos.y));
					uvs.Add(new Vector2(stData.ptUVPos.x, stData.ptUVPos.y));
					uvs.Add(new Vector2(stData.ptUVPos.x, stData.ptUVPos.y + stData.ptUVSize.y * (1.0f - fHalf)));
				}
				else
				{
					// 앞면
					uvs.Add(new Vector2(stData.ptUVPos.x, stData.ptUVPos.y + stData.ptUVSize.y));
					uvs.Add(new Vector2(stData.ptUVPos.x + stData.ptUVSize.x, stData.ptUVPos.y + stData.ptUVSize.y));
					uvs.Add(new Vector2(stData.ptUVPos.x + stData.ptUVSize.x, stData.ptUVPos.y + stData.ptUVSize.y * (1.0f - fHalf)));
					uvs.Add(new Vector2(stData.ptUVPos.x, stData.ptUVPos.y + stData.ptUVSize.y * (1.0f - fHalf)));

					//중앙
					uvs.Add(new Vector2(stData.ptUVPos.x, stData.ptUVPos.y + stData.ptUVSize.y * (1.0f - fHalf)));
					uvs.Add(new Vector2(stData.ptUVPos.x + stData.ptUVSize.x, stData.ptUVPos.y + stData.ptUVSize.y * (1.0f - fHalf)));
					uvs.Add(new Vector2(stData.ptUVPos.x + stData.ptUVSize.x, stData.ptUVPos.y));
					uvs.Add(new Vector2(stData.ptUVPos.x, stData.ptUVPos.y));
				}

				colorText = _GetColor(colorText, E_TYPE.Normal == m_eType ? m_uiFont.font.packed : 0, nChannel);
				// The top edge always gets the text colour; with gradation the split edge takes
				// the two-tone colour so the top quad fades into it, otherwise the top quad is
				// solid; the bottom quad is solid two-tone.
				cols.Add(colorText);
				cols.Add(colorText);

				if(IsGradation)		colorText = _GetColor(m_colorTwoTone, E_TYPE.Normal == m_eType ? m_uiFont.font.packed : 0, nChannel);
				cols.Add(colorText);
				cols.Add(colorText);

				if(!IsGradation)	colorText = _GetColor(m_colorTwoTone, E_TYPE.Normal == m_eType ? m_uiFont.font.packed : 0, nChannel);
				cols.Add(colorText);
				cols.Add(colorText);
				cols.Add(colorText);
				cols.Add(colorText);
			}
		}
		else
		{
			Vector2[] arrPos = null;

			// Only a positive angle rotates the glyph rectangle about its centre with
			// EVDAZOMath.GetRect2Vertex, whose corners 0 to 3 replace the unrotated ones;
			// otherwise the quad stays axis-aligned.
			if(0.0f < fRotate)	arrPos = EVDAZOMath.GetRect2Vertex(new Vector2(ptMove.x + stData.ptSize.x / 2, ptMove.y - stData.ptSize.y / 2), stData.ptSize, EVDAZOMath.ATOR(fRotate));
			verts.Add(new Vector3(ptPos.x + vScale.x * (null == arrPos ? ptMove.x : arrPos[0].x),						ptPos.y + vScale.y * (null == arrPos ? ptMove.y : arrPos[0].y),				fZ));
			verts.Add(new Vector3(ptPos.x + vScale.x * (null == arrPos ? ptMove.x + stData.ptSize.x : arrPos[1].x),		ptPos.y + vScale.y * (null == arrPos ? ptMove.y : arrPos[1].y),				fZ));
			verts.Add(new Vector3(ptPos.x + vScale.x * (null == arrPos ? ptMove.x + stData.ptSize.x : arrPos[2].x),		ptPos.y + vScale.y * (null == arrPos ? ptMove.y - stData.ptSize.y : arrPos[2].y), fZ));
			verts.Add(new Vector3(ptPos.x + vScale.x * (null == arrPos ? ptMove.x : arrPos[3].x),						ptPos.y + vScale.y * (null == arrPos ? ptMove.y - stData.ptSize.y : arrPos[3].y), fZ));

			// Flipped glyphs sample their UV rectangle turned a quarter turn.
			if(IsFlipped)
			{
				uvs.Add(new Vector2(stData.ptUVPos.x + stData.ptUVSize.x, stData.ptUVPos.y));
				uvs.Add(new Vector2(stData.ptUVPos.x + stData.ptUVSize.x, stData.ptUVPos.y + stData.ptUVSize.y));
				uvs.Add(new Vector2(stData.ptUVPos.x, stData.ptUVPos.y + stData.ptUVSize.y));
				uvs.Add(new Vector2(stData.ptUVPos.x, stData.ptUVPos.y));
			}
			else
			{
				uvs.Add(new Vector2(stData.ptUVPos.x,						stData.ptUVPos.y + stData.ptUVSize.y));
				uvs.Add(new Vector2(stData.ptUVPos.x + stData.ptUVSize.x,	stData.ptUVPos.y + stData.ptUVSize.y));
				uvs.Add(new Vector2(stData.ptUVPos.x + stData.ptUVSize.x,	stData.ptUVPos.y));
				uvs.Add(new Vector2(stData.ptUVPos.x,						stData.ptUVPos.y));
			}

			// A plain glyph gets one colour on all four corners.
			colorText = _GetColor(colorText, E_TYPE.Normal == m_eType ? m_uiFont.font.packed : 0, nChannel);
			cols.Add(colorText);
			cols.Add(colorText);
			cols.Add(colorText);
			cols.Add(colorText);
		}
	}

	/// <summary>
	/// 가변속도 처리
	/// </summary>
	/// <param name="nNum">현재 값</param>
	/// <returns>가변 숫자</returns>
	private int _GetVariableNum(int nNum)
	{
		// The step is a fifth of the remaining gap, at least 1, plus one more once it exceeds 10;
		// it never exceeds the gap, so the count lands exactly on the target. Gap 100 gives 20 + 1
		// = 21, gap 3 gives 1, gap -7 gives -1.
		int nAbs = Mathf.Abs(nNum);
		int nDisplay = nAbs / 5;

		nDisplay = Mathf.Max(1, nDisplay);
		if(10 < nDisplay && nAbs > (nDisplay + 1)) nDisplay += 1;

		return 0 < nNum ? nDisplay : -nDisplay;
	}

	/// <summary>
	/// 색상 처리
	/// </summary>
	/// <param name="colorText">원본 색상</param>
	/// <param name="nPacked">패킹 여부</param>
	/// <param name="nChannel">채널 여부</param>
	/// <returns>가공된 색상 값</returns>
	private Color32 _GetColor(Color32 colorText, int nPacked, int nChannel)
	{
		// For packed bitmap fonts each component is scaled into 0..127, and the component matching
		// the glyph's channel (1 blue, 2 green, 4 red, 8 alpha) gets 128 added; red 255 becomes
		// 127, or 255 on channel 4. Alpha also takes m_fAlphaRate: 255 at rate 0.5 gives 63.
		if(1 == nPacked)
		{
			byte byRed		= (byte)(colorText.r / 255.0f * 127.0f);
			byte byGreen	= (byte)(colorText.g / 255.0f * 127.0f);
			byte byBlue		= (byte)(colorText.b / 255.0f * 127.0f);
			byte byAlpha	= (byte)(colorText.a * m_fAlphaRate / 255.0f * 127.0f);

			// A channel value other than 1, 2, 4 or 8 returns the colour unchanged, without the
			// alpha rate.
			switch(nChannel)
			{
				case 1:
					colorText.r = byRed;
					colorText.g = byGreen;
					colorText.b = (byte)(byBlue  + (byte)128);
					colorText.a = byAlpha;
					break;
				case 2:
					colorText.r = byRed;
					colorText.g = (byte)(byGreen + (byte)128);
					colorText.b = byBlue;
					colorText.a = byAlpha;
					break;
				case 4:
					colorText.r = (byte)(byRed + (byte)128);
					colorText.g = byGreen;
					colorText.b = byBlue;
					colorText.a = byAlpha;
					break;
				case 8:
					colorText.r = byRed;
					colorText.g = byGreen;
					colorText.b = byBlue;
					colorText.a = (byte)(byAlpha + (byte)128);
					break;
			}
		}
		else
		{
			// Unpacked fonts keep RGB and only scale alpha by m_fAlphaRate, e.g. 200 at rate 0.5
			// gives 100.
			colorText.a = (byte)(colorText.a * m_fAlphaRate);
		}
		return colorText;
	}
	//========================================================================//
}
