/*
 * Scrolls a label from right to left across a clipped panel, showing a random entry from the
 * queued texts on each pass. Reset places the label past the panel's right edge and sets its goal
 * past the left edge. Update moves it there at m_fSpeed passes per second and starts a new pass
 * once it arrives.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("SIX/UI/Text/TextNotice"), ExecuteInEditMode]
public class QUADELORTextNotice : MonoBehaviour
{
    [SerializeField] private QUADELORPanel uiPanel = null;
    [SerializeField] private QUADELORLabel uiLabel = null;
    [SerializeField] private float m_fSpeed = 0f;

    private Vector3 m_vSrcPos = Vector3.zero;
    private Vector3 m_vDstPos = Vector3.zero;
    private float m_fIng = 0f;
    private List<string> m_listText = new List<string>();

    void Start () 
	{
	
	}

    void OnEnable()
    {
        if(0 < m_listText.Count)
            this.Reset();
    }

    void OnDestroy()
    {
        m_listText.Clear();
        m_listText = null;
    }
	
	void Update () 
	{
        if (0 < m_listText.Count)
        {
            // Example: m_fSpeed 0.5 takes two seconds per pass; x is rounded to whole units.
            m_fIng += m_fSpeed * Time.deltaTime;

            Vector3 vPos = Vector3.Lerp(m_vSrcPos, m_vDstPos, m_fIng);
            vPos.x = Mathf.Round(vPos.x);
            uiLabel.cachedTransform.localPosition = vPos;

            if (1f < m_fIng)
                this.Reset();
        }
	}

    public void AddText(string szText)
    {
        m_listText.Add(szText);
    }

    public void Reset()
    {
        int nRand = Random.Range(0, m_listText.Count);

        m_fIng = 0f;
        uiLabel.text = m_listText[nRand];

        // Example: panel at x 0, clip width 400, label 200 wide gives a start of 300 and a
        // destination of -300.
        Vector3 vSrcPos = uiPanel.cachedTransform.localPosition;
        vSrcPos.x += uiPanel.clipRange.z / 2f;
        vSrcPos.y = 0f;
        vSrcPos.z = -0.1f;

        Vector3 vEndPos = vSrcPos;
        vEndPos.x += uiLabel.relativeSize.x / 2f;
        vEndPos.y = 0f;
        vEndPos.z = -0.1f;
        m_vSrcPos = vEndPos;

        // Destination lies left of the panel by its width plus half the label width.
        vSrcPos.x -= (uiPanel.clipRange.z + uiLabel.relativeSize.x / 2f);
        m_vDstPos = vSrcPos;
    }
}
