/*
 * Prologue slideshow. A coroutine started in Start takes each texture in turn: it fades from black
 * to full colour, holds, fades back to black, then switches to the next texture. After the last
 * one it waits 0.5 seconds, deactivates itself and clears PFUIDataMgr.dlgPrologue. Pressing the
 * background sets the hold timer to WAIT_TIME, which ends the current hold.
 */
using UnityEngine;
using System.Collections;

public class PFDlgPrologue : MonoBehaviour
{
	public  float               FADE_TIME	        = 1.0f;
	public  float               WAIT_TIME	        = 10.0f;
    public QUADELORTexture[]        uiTexture;

	int				            m_nSel;
	float				        m_fFade;
    float                       m_fWait;
    
    bool                        m_IsFadeIn	        = true;
    bool                        m_IsWait;

	Color32				        m_color	            = new Color32();
	
	void Start()
	{
		// All textures start tinted black and only the first is active.
		m_color.r   = 0;
		m_color.g   = 0;
		m_color.b   = 0;
		m_color.a   = 255;

		for(int i = 0; i < uiTexture.Length; i++)
		{
			uiTexture[i].color				= m_color;
			uiTexture[i].gameObject.SetActive(i == 0 ? true : false);
		}

		StartCoroutine("OnUpdate");
	}
	void OnPressBG(GameObject go)
	{
        m_fWait     = WAIT_TIME;
	}
	
	IEnumerator OnUpdate()
	{
		m_nSel		= 0;
		m_fFade		= 0;
		m_IsFadeIn	= true;

		while(m_nSel < uiTexture.Length)
		{
            if(true == m_IsWait)
            {
                // When the hold ends, continue runs without yielding, so the fade-out starts in
                // the same frame.
                m_fWait += Time.deltaTime;
                if(WAIT_TIME <= m_fWait)
                {
                    m_IsWait    = false;
                }
                else
                {
                    yield return null; 
                }
                continue;
            }
            
            if(true == m_IsFadeIn)
            {
                // m_fFade moves at one unit per second, so each fade lasts about one second.
                m_fFade	+= Time.deltaTime;
                if(1.0f <= m_fFade)
                {
                    m_fFade = 1.0f;

                    m_IsFadeIn  = !m_IsFadeIn;
                    m_fWait     = 0f;
                    m_IsWait    = true;
                }
            }
            else
            {
                m_fFade -= Time.deltaTime;
                if(0.0f >= m_fFade)
                {
                    m_fFade	            = 0.0f;
                    m_IsFadeIn	        = !m_IsFadeIn;
                    m_nSel++;

                    // After the last texture, continue re-tests the loop condition and leaves, so
                    // the last texture stays active at black.
                    if(uiTexture.Length <= m_nSel)
                    {
                        continue;
                    }
                    uiTexture[m_nSel - 1].gameObject.SetActive(false);
                    uiTexture[m_nSel].gameObject.SetActive(true);
                }
            }

			// For example, m_fFade 0.5 gives a grey level of 127.
			byte	bColor		        = (byte)(m_fFade * 255.0f);
			m_color.r			        = bColor;
			m_color.g			        = bColor;
			m_color.b			        = bColor;

			uiTexture[m_nSel].color     = m_color;

			yield return null;
		}

		yield return new WaitForSeconds(0.5f);
        gameObject.SetActive(false);
        PFUIDataMgr.dlgPrologue = null;
	}
}
