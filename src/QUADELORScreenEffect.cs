/*
 * Shows a full-screen dimming image under the deepest registered dialog. Add records a
 * QUADELORBase and sets its alpha. When that dialog is deeper than the current one, it becomes
 * current, uiImage is tinted with its alpha, and uiBaseDlg is placed two depths beneath it. Update
 * drops the current dialog once it is deactivated and falls back to the deepest one left, hiding
 * the effect when none remain. It then syncs the collider and show state with m_IsShow.
 */
using UnityEngine;
using System.Collections.Generic;

public class QUADELORScreenEffect : MonoBehaviour
{
	//-----------------------
	//변수정의
    public QUADELORBase uiBaseDlg;
    public QUADELORPanel uiPanel;
    public QUADELORSliceImage uiImage;
    public QUADELORShow uiShowImage;

    QUADELORBase m_uiBaseCurrent;
    BoxCollider m_Box;
    int m_nSrcAlpha;
    Color32 m_color;
    bool m_IsShow;

    /// <summary>
    /// Kept sorted by ascending depth, so the last element is the deepest.
    /// </summary>
    List<QUADELORBase> m_listUIBase = new List<QUADELORBase>();

	//-----------------------
	//Prperty
    public BoxCollider box
    {
        get
        {
            if (null == m_Box)
            {
                Collider collide = uiImage.GetComponent<Collider>();
                m_Box = collide as BoxCollider;
            }
            return m_Box;
        }
    }

    //-----------------------
    //
    public class CompUIBaseDepth : IComparer<QUADELORBase>
    {
        public CompUIBaseDepth()
        {
        }
        public int Compare(QUADELORBase lhs, QUADELORBase rhs)
        {
            if (lhs.depth > rhs.depth)
                return 1;
            if (lhs.depth < rhs.depth)
                return -1;
            return 0;
        }
    }

    //-----------------------
    //
    void Update()
    {
        // Loops because the fallback dialog may itself be inactive; with m_uiBaseCurrent cleared,
        // _UpdateUIBase always accepts the fallback.
        while (null != m_uiBaseCurrent && false == m_uiBaseCurrent.gameObject.activeSelf)
        {
            m_listUIBase.Remove(m_uiBaseCurrent);
            m_uiBaseCurrent = null;
            if (0 < m_listUIBase.Count)
            {
                _UpdateUIBase(m_listUIBase[m_listUIBase.Count - 1]);
            }
            else
            {
                m_IsShow = false;
            }
        }

        // m_Box stays null until the box property has been read, so nothing is synced before
        // OnEnable or Destroy fetches it.
        if (null != m_Box && m_Box.enabled != m_IsShow)
        {
            uiShowImage.show = m_IsShow;
            m_Box.enabled = m_IsShow;
        }
    }

    void OnEnable()
    {
        // Skipped when QUADELORMgr is missing or its load flag is set.
        if (false == QUADELORMgr.IsValid() || true == QUADELORMgr.Inst.load)
        {
            return;
        }
        box.enabled = false;
        m_IsShow = false;
        uiShowImage.showImmediately = false;
    }

    void Awake()
    {
        // Scales the image to the screen plus 4 units so it covers every edge; the image's
        // starting alpha becomes the default used by Add(go).
        Vector3 vSize = new Vector3(SIXScreen.width + 4, SIXScreen.height + 4, 1);
        uiImage.cachedTransform.localScale = vSize;

        m_color = uiImage.color;
        m_nSrcAlpha = m_color.a;
    }

	//-----------------------
	//함수
    public void Add(GameObject go, int nAlpha)
    {
        QUADELORBase uiBase = go.GetComponent<QUADELORBase>();
        if (null == uiBase)
        {
            return;
        }

        uiBase.alpha = nAlpha;
        _UpdateUIBase(uiBase);

        //정렬
        if (false == m_listUIBase.Contains(uiBase))
        {
            m_listUIBase.Add(uiBase);
            m_listUIBase.Sort(new CompUIBaseDepth());
        }
    }

    public void Add(GameObject go)
    {
        QUADELORBase uiBase = go.GetComponent<QUADELORBase>();
        if (null == uiBase)
        {
            return;
        }

        uiBase.alpha = m_nSrcAlpha;
        _UpdateUIBase(uiBase);

        //정렬
        if (false == m_listUIBase.Contains(uiBase))
        {
            m_listUIBase.Add(uiBase);
            m_listUIBase.Sort(new CompUIBaseDepth());
        }
    }


    public void Destroy()
    {
        m_listUIBase.Clear();

        m_uiBaseCurrent = null;

        box.enabled = false;
        m_IsShow = false;
        uiShowImage.showImmediately = false;
    }

    public bool IsEmptyItem()
    {
        return (0 == m_listUIBase.Count);
    }

    void _UpdateUIBase(QUADELORBase uiBase)
    {
        // A dialog of equal or lower depth leaves the current one and its tint unchanged and only
        // joins the list.
        if (null != m_uiBaseCurrent)
        {
            if (m_uiBaseCurrent.depth < uiBase.depth)
            {
                m_uiBaseCurrent = uiBase;
            }
            else
            {
                return;
            }
        }
        else
        {
            m_uiBaseCurrent = uiBase;
        }

        m_color.a = (byte)(uiBase.alpha);        
        uiImage.color = m_color;
        // Example: a current dialog at depth 10 puts uiBaseDlg at 8.
        uiBaseDlg.depth = m_uiBaseCurrent.depth - 2;
        m_IsShow = true;
    }
}
