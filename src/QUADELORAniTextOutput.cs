/*
 * Plays a typewriter effect on a QUADELORLabel. Assigning text stores the string returned by
 * uiLabel.GetTokenWordSpace. While play is true, Update appends the next piece of that string to
 * uiLabel.text each time the scaled time accumulated since the last piece exceeds speed. Setting
 * play to false appends whatever is left, so the label ends up with the full text.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("SIX/UI/Animation/TextOutput")]
public class QUADELORAniTextOutput : MonoBehaviour {

	public QUADELORLabel uiLabel;
	
	public string text {
		get{ return m_strText; }
		set{ 
			if ( m_strText != value )
			{
				if ( !string.IsNullOrEmpty(value) )
				{
					m_strText = uiLabel.GetTokenWordSpace(value);
				}
				else
				{
					m_strText = string.Empty;
					uiLabel.text = string.Empty;
				}
			}
		}
	}	

	public float speed {
		get{ return m_fSpeed; }
		set{ m_fSpeed = value; }
	}

	public bool play {
		get{ return m_IsPlay; }
		set{ 
			if ( m_IsPlay != value )
			{
				if ( !string.IsNullOrEmpty(m_strText) && !value )
				{
					// Stopping early appends everything from m_nSel onward; for example, text
					// "abcd" with m_nSel 2 appends "cd".
					uiLabel.text += m_strText.Substring( m_nSel, m_strText.Length - m_nSel );
				}
				m_IsPlay = value;
				m_nSel = 0;
				m_fTime = 0f;
			}
		}
	}

	void Start () {
	
	}

	void OnEnable()
	{
		m_nSel = 0;
		m_fTime = 0f;
	}

	void Update () {
		float fDelta = Time.smoothDeltaTime * QUADELORWidget.TIME_SCALE;
		// Play stops by itself when there is no text, so the indexing below never runs on an empty
		// string.
		if (m_IsPlay && string.IsNullOrEmpty(m_strText))
		{
			m_IsPlay = false;
		}
		if (m_IsPlay)
		{
			m_fTime += fDelta;
			if (m_fTime > m_fSpeed)
			{
				// nWEnd counts the characters emitted this tick. Normally it is 1, but a '['
				// widens it through the next ']' inclusive: "[ff0000]" at m_nSel gives 8. If there
				// is no ']', it runs to the end of the string.
				int nWEnd = 1;
				if (m_strText[m_nSel] == '[')
				{
					// 컬러표현은 하나의 단위 그룹이지만 라벨 텍스트 위치가달라지므로 어쩔수없이 루틴을 추가한다.
					for (int k=(m_nSel+1);k<m_strText.Length;k++)
					{
						nWEnd++;
						if (m_strText[k] == ']')
						{
							break;
						}
					}
				}
				m_fTime = 0f;
				uiLabel.text += m_strText.Substring(m_nSel,nWEnd);
				m_nSel += nWEnd;
				if (m_nSel >= m_strText.Length)
				{
					m_nSel = 0;
					m_IsPlay = false;
				}
			}
		}
	}

	public float m_fSpeed;
	public string m_strText;

	private int m_nSel;
	private bool m_IsPlay;
	private float m_fTime;

}
