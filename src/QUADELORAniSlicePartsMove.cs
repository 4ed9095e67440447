/*
 * Plays a move animation on each part of a QUADELORSliceImageParts in turn, starting one part
 * every delay seconds in forward or reverse order. Assigning image attaches a
 * QUADELORAniObjectMove to each part that lacks one and tracks it. The srcpos, dstpos and speed
 * setters copy their values to every tracked mover, so image has to be set before them and before
 * SetData. Setting play chooses which part starts first, so reverse must be set before play.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[AddComponentMenu("QUADELOR/Animation/SlicePartsMove")]
public class QUADELORAniSlicePartsMove : MonoBehaviour
{
    private QUADELORSliceImageParts m_image;

    private Vector3 m_vSrcPos;
    private Vector3 m_vDstPos;
    
    private float m_fTime;
    private float m_fSpeed;
    private float m_fDelay;

    private int m_nSel;

    private bool m_IsReverse;
    private bool m_IsPlay;

    private List<QUADELORAniObjectMove> m_listAni = new List<QUADELORAniObjectMove>();

    public QUADELORSliceImageParts image {
        get
        {
            return m_image;
        }

        set
        {
            m_image = value;
            if(null != m_image)
            {
                for(int i = 0; i < m_image.parts.Count;++i )
                {
                    QUADELORAniObjectMove move;
                    // Only movers created here join the list; a part that already has a
                    // QUADELORAniObjectMove is not tracked and gets no positions, speed or start
                    // from this class.
                    if(null == (move = m_image.parts[i].gameObject.GetComponent<QUADELORAniObjectMove>()))
                    {
                        move = m_image.parts[i].gameObject.AddComponent<QUADELORAniObjectMove>();
                        move.go = m_image.parts[i].gameObject;
                        m_listAni.Add(move);
                    }
                }
            }
        }
    }

    public float delay
    {
        get
        {
            return m_fDelay;
        }

        set
        {
            m_fDelay = value;
        }
    }

    public Vector3 srcpos
    {
        get
        {
            return m_vSrcPos;
        }

        set
        {
            m_vSrcPos = value;
            for (int i = 0; i < m_listAni.Count;++i )
            {
                m_listAni[i].srcpos = m_vSrcPos;
            }
        }
    }

    public Vector3 dstpos
    {
        get
        {
            return m_vDstPos;
        }


        set
        {
            m_vDstPos = value;
            for (int i = 0; i < m_listAni.Count; ++i)
            {
                m_listAni[i].dstpos = m_vDstPos;
            }
        }
    }

    public float speed
    {
        get
        {
            return m_fSpeed;
        }

        set
        {
            m_fSpeed = value;
            for (int i = 0; i < m_listAni.Count; ++i)
            {
                m_listAni[i].speed = m_fSpeed;
            }
        }
    }

    public bool reverse
    {
        get
        {
            return m_IsReverse;
        }

        set
        {
            m_IsReverse = value;
        }
    }
    

    public bool play
    {
        get 
        {
            return m_IsPlay;
        }
        
        set
        {
            m_fTime = 0f;
            m_IsPlay = value;
            // Any assignment, true or false, restarts the delay timer and the start index.
            m_nSel = m_IsReverse ? m_listAni.Count - 1 : 0;
        }
    }

    public bool reset
    {
        set
        {
            // The index and play flag are cleared whatever the value; each mover resets only when
            // the value passed on is true.
            m_nSel = 0;
            m_IsPlay = false;
            for (int i = 0; i < m_listAni.Count; ++i)
            {
                m_listAni[i].reset = value;
            }
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    void OnEnable()
    {
        // Re-enabling restarts the wait, so the next part starts a full delay later.
        m_fTime = 0f;
    }
    
    // Update is called once per frame
    void Update()
    {
        if (m_IsPlay)
        {
            m_fTime += Time.deltaTime;

            if (m_fDelay < m_fTime)
            {
                // Example: delay 0.1 with four parts starts them at about 0.1, 0.2, 0.3 and 0.4
                // seconds; any time beyond the delay is dropped when the timer resets.
                m_fTime = 0f;

                m_listAni[m_nSel].play = true;
                if(m_IsReverse)
                {
                    m_nSel--;
                    if(0 > m_nSel)
                    {
                        m_IsPlay = false;
                        // After the last part starts, the index goes back to where the next run in
                        // this direction begins.
                        m_nSel = m_listAni.Count - 1;
                    }
                }
                else
                {
                    m_nSel++;
                    if (m_nSel >= m_listAni.Count)
                    {
                        m_IsPlay = false;
                        m_nSel = 0;
                    }
                }
            }
        }
    }
    
    public void SetData(int nItemID)
    {
        S_AniSlicePartsMove item;
        S_AniMove itemMove;
        if (PFXmlMgr.Inst.m_xmlAniSlicePartsMove.GetData(nItemID, out item) &&
            PFXmlMgr.Inst.m_xmlAniMove.GetData(item.nMoveID, out itemMove))
        {
            srcpos = new Vector3(itemMove.ptSrcPos.x, itemMove.ptSrcPos.y, 0f);
            dstpos = new Vector3(itemMove.ptDstPos.x, itemMove.ptDstPos.y, 0f);
            speed = itemMove.fSpeed;
            m_fDelay = item.fDelay;
            // Delay and direction go straight into fields and are not passed on to the movers.
            m_IsReverse = item.IsReverse;
        }
    }
}
