/*
 * Shows progress by trimming the UV offset rect of a QUADELORImageClip instead of building
 * geometry. Setting pos cuts a share of the image's pixel width or height into one field of
 * uvOffset, chosen by direction, and flags the image changed. now and max convert a count into
 * pos, while posAni sets a target that Update walks pos toward at speed per second. Changing type
 * clears the fields the new direction does not use and reapplies the current pos.
 */
using UnityEngine;

[AddComponentMenu("SIX/UI/Progress/ProgressBarUV")]
[ExecuteInEditMode]
public class QUADELORProgressBarUV : MonoBehaviour
{
    public enum E_SPREAD
    {
        toRight,
        toLeft,
        toTop,
        toBottom,
        Total
    };
    
    [SerializeField] QUADELORImageClip m_image;
    [SerializeField] E_SPREAD m_eType;
    [SerializeField] float m_fSpeed = 1;

    float m_fAniPos;
    float m_fPos;

    int m_nMax = 1;
    int m_nNow;

    public QUADELORImageClip image
    {
        get { return m_image; }
        set { m_image = value; }
    }

    public float pos
    {
        get { return m_fPos; }
        set
        {
            if (m_fPos != value)
            {
                m_fPos = value;
                // Setting pos directly also moves the target, which stops any animation unless the
                // caller restores the target, as Update does.
                m_fAniPos = m_fPos;
                 
                // value만큼 width, height의 비율을 더 줄인다. -> 결과값 * rect = 보여질 크기
                Rect rc = m_image.uvPixel;
                Rect rcOff = m_image.uvOffset;

                 switch (m_eType)
                {
                    case E_SPREAD.toRight:
                        // The trimmed share is 1 − pos, so a width of 200 at pos 0.3 trims 140
                        // from the right.
                        rcOff.width = rc.width * (1.0f - m_fPos);
                        break;
                        
                    case E_SPREAD.toLeft:
                        // toLeft trims from the left through the x offset, toTop through y, and
                        // toBottom through height.
                        rcOff.x = rc.width * (1.0f - m_fPos);
                        break;
                         
                    case E_SPREAD.toTop:
                        rcOff.y = rc.height * (1.0f - m_fPos);
                        break;

                    case E_SPREAD.toBottom:
                        rcOff.height = rc.height * (1.0f - m_fPos);
                        break;
                }
                m_image.uvOffset = rcOff;
                m_image.changed = true;
            }
        }
    }

    public float posAni
    {
        get { return m_fAniPos; }
        set
        {
            m_fAniPos = value;

            // Setting a target also activates the object, so the animation runs even on a bar that
            // was hidden.
            if (false == gameObject.activeSelf)
                gameObject.SetActive(true);
        }
    }
    
    public bool endAnimate
    {
        get { return 0.00001f > Mathf.Abs(m_fAniPos - m_fPos);  }
    }
    
    public float speed
    {
        get { return m_fSpeed; }
        set { m_fSpeed = value; }
    }

    public int max
    {
        get { return m_nMax; }
        // Never below 1, so the division in now cannot be by zero.
        set { m_nMax = Mathf.Max(1, value); }
    }
    
    public int now
    {
        get { return m_nNow; }
        set
        {
            m_nNow = value;
            m_nNow = Mathf.Max(0, value);
            // Clamped to 0..max; max 8 with now 10 gives 8 and pos 1.
            m_nNow = Mathf.Min(m_nMax, m_nNow);

            if (m_nMax != 0)
            {
                pos = (float)m_nNow / (float)m_nMax;
            }
        }
    }
    
    public E_SPREAD type
    {
        get { return m_eType; }
        set
        {
            if (m_eType != value)
            {
                Rect rc = m_image.uvOffset;
                m_eType = value;
                // Only the offset field the new direction uses is kept; toRight keeps width,
                // toLeft x, toTop y and toBottom height.
                switch (value)
                {
                    case E_SPREAD.toRight:
                        rc.x = 0.0f;
                        rc.y = 0.0f;
                        rc.height = 0.0f;
                        break;

                    case E_SPREAD.toLeft:
                        rc.width = 0.0f;
                        rc.y = 0.0f;
                        rc.height = 0.0f;
                        break;

                    case E_SPREAD.toTop:
                        rc.x = 0.0f;
                        rc.width = 0.0f;
                        rc.height = 0.0f;
                        break;

                    case E_SPREAD.toBottom:
                        rc.x = 0.0f;
                        rc.width = 0.0f;
                        rc.y = 0.0f;
                        break;
                }

                float fTemp = m_fPos;
                m_image.uvOffset = rc;
                // Zeroing m_fPos makes the pos setter see a change and rewrite the kept field for
                // the new direction.
                m_fPos = 0.0f;
                pos = fTemp;
            }
        }
    }
     
    void Start()
    {
        // The −1 sentinel makes pos = 0 count as a change, so the bar starts fully trimmed.
        m_fPos = -1;
        pos = 0;
    }
     
    void Update()
    {
        if (m_fAniPos != m_fPos && 0.00001f < m_fSpeed)
        {
            float now = m_fPos;
            float gap = m_fAniPos - now;
            // Speed is in pos units per second; the step snaps onto the target when it is closer
            // than one step.
            float move = m_fSpeed*Time.deltaTime;
            if (Mathf.Abs(gap) < move)
            {
                now = m_fAniPos;
            }
            else if (0.00001f < gap)
            {
                now += move;
            }
            else
            {
                now -= move;
            }

            // The pos setter overwrites the target, so it is saved first and restored afterwards
            // to keep the animation going.
            float fTarget = m_fAniPos;
            pos = now;
            m_fAniPos = fTarget;
        }
    }
    
    int _GetPixelSize(float fRate)
    {
        // The rounded length of pos times the image's lossy scale along the spread axis.
        float fValue = (E_SPREAD.toLeft == m_eType || E_SPREAD.toRight == m_eType) ? (m_fPos * m_image.cachedTransform.lossyScale.x) : (m_fPos * m_image.cachedTransform.lossyScale.y);
        return Mathf.RoundToInt(fValue);
    }
}
