/*
 * Animates a list of images that drop one at a time into their resting positions. Awake and Init
 * record each image's current local position as its target and tint it with the alpha from
 * m_nAlpha. Setting play to true re-reads those targets and moves every image to y = m_nPosZ.
 * Update then moves the image at m_nSel down by m_fSpeed units per second until it reaches its
 * target y, then goes on to the next image. After the last image lands, play turns itself off.
 */
using UnityEngine;
using System.Collections.Generic;
using SIX;

[AddComponentMenu("SIX/UI/Image/OverlapFallImage")]
[ExecuteInEditMode]
public class QUADELOROverLapFallImage : MonoBehaviour
{
    /// <summary>
    /// Index of the image that is falling now; Update advances it and both play and Init reset it
    /// to 0.
    /// </summary>
    private int m_nSel;
    private bool m_IsStart;

    [SerializeField] private List<QUADELORImage> m_listImage = new List<QUADELORImage>();
    [SerializeField] private float m_fSpeed = 300.0f;
    [SerializeField] private int m_nAlpha = 100;
    [SerializeField] private int m_nPosZ = 300;
    /// <summary>
    /// Resting local positions, one per image in m_listImage by index.
    /// </summary>
    private List<Vector3> m_listPos = new List<Vector3>();

    public bool play
    {
        get {
            return m_IsStart;
        }
        set {
            m_IsStart = value;
            if( m_IsStart )
            {
                m_nSel = 0;
                // Starting a play makes every image fully opaque, whatever m_nAlpha holds.
                Color32 color = new Color32(255, 255, 255, (byte)255);
                while (m_listPos.Count < m_listImage.Count) m_listPos.Add(Vector3.zero);
                // Targets are re-read from the images' current positions, so play has to be set
                // while the images are at rest; setting it again mid-fall records the raised
                // heights as targets.
                for (int i = 0; i < m_listImage.Count; ++i)
                {
                    // m_listPos is padded to an entry per image above, since indexer assignment
                    // never grows the list.
                    m_listPos[i] = m_listImage[i].transform.localPosition;
                    m_listImage[i].color = color;
                    // Keeps x and z and uses m_nPosZ as the y coordinate; if an image's target y
                    // is already at or above m_nPosZ, its first Update step snaps it straight to
                    // the target.
                    m_listImage[i].transform.localPosition = new Vector3(m_listPos[i].x, m_nPosZ, m_listPos[i].z);
                }
            }
        }
    }

    public List<QUADELORImage> imageList
    {
        get {
            return m_listImage;
        }
        set {
            m_listImage = value;
        }
    }
    public List<Vector3> posList
    {
        get {
            return m_listPos;
        }
        set {
            m_listPos = value;
        }
    }

    public int startPos
    {
        get {
            return m_nPosZ;
        }
        set {
            m_nPosZ = value;
        }
    }

    public int alpha
    {
        get {
            return m_nAlpha;
        }
        set {
            m_nAlpha = value;
        }
    }

    public float speed
    {
        get {
            return m_fSpeed;
        }
        set {
            m_fSpeed = value;
        }
    }

    void Start()
    {

    }

    void Awake()
    {
        m_nSel = 0;
        Color32 color = new Color32(255, 255, 255, (byte)m_nAlpha);
        while (m_listPos.Count < m_listImage.Count) m_listPos.Add(Vector3.zero);
        for( int i = 0; i < m_listImage.Count; ++i )
        {
            m_listPos[i] = m_listImage[i].transform.localPosition;
            m_listImage[i].color = color;
            // Depth is set to index plus one, so the first image gets 1 and later ones count up.
            m_listImage[i].depth = i + 1;
            m_listImage[i].transform.localPosition = m_listPos[i];
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!m_IsStart || m_listImage.Count <= m_nSel || m_listPos.Count <= m_nSel)
        {
            return;
        }
        float fSpeed = m_fSpeed * Time.deltaTime;
        Vector3 vPos = m_listImage[m_nSel].transform.localPosition;
        m_listImage[m_nSel].transform.localPosition = new Vector3(vPos.x, vPos.y - fSpeed, vPos.z);
        // With speed 300 at 60 frames per second, each step is 5 units, so an image lifted from 0
        // to 300 lands after 60 frames; the last step clamps to the exact target instead of
        // overshooting.
        if ((vPos.y - fSpeed) <= m_listPos[m_nSel].y)
        {
            m_listImage[m_nSel].transform.localPosition = new Vector3(vPos.x, m_listPos[m_nSel].y, vPos.z);
            m_nSel++;
            if (m_listImage.Count <= m_nSel)
            {
                m_nSel = 0;
                // Clearing play only stops Update; the images stay where they landed.
                play = false;
            }
        }
    }

    /// <summary>
    /// Returns to the pre-play state: index 0, color with the m_nAlpha alpha, and positions
    /// re-read; unlike Awake it leaves depth unchanged.
    /// </summary>
    public void Init()
    {
        m_nSel = 0;
        Color32 color = new Color32(255, 255, 255, (byte)m_nAlpha);
        while (m_listPos.Count < m_listImage.Count) m_listPos.Add(Vector3.zero);
        for (int i = 0; i < m_listImage.Count; ++i)
        {
            m_listPos[i] = m_listImage[i].transform.localPosition;
            m_listImage[i].color = color;
        }
    }
}
