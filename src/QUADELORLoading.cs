using UnityEngine;
using System.Collections;
using SIX;

public class QUADELORLoading : MonoBehaviour
{
    //최대 로딩 갯수.
    public int m_nCount;
    //완료된 로딩 갯수. Query에서만 사용
    public int m_nSel;

    //초기 로딩 갯수. 몇개를 먼저 로딩할것인가.
    //Loading MonoBehaviour 생성하는 시점에 바로 로딩
    public int m_nInitCount;
    //로딩시 몇초마다 해줄것인가.
    public float m_fWaitTime = 0.2f;

    private bool m_IsLoad = true;

    private bool m_IsCoroutine;
    
    //로딩 진행 갯수(로딩 취소시 사용)
    public System.Collections.Generic.List<GameObject> m_listLoad
        = new System.Collections.Generic.List<GameObject>();
    
    public Transform m_tmParent;
    
    //UILoading은 QUADELORMgr에 로딩 UI하나만 있으면된다.
    public GameObject m_objUI;
    public bool complete
    {
        get
        {
            return m_nCount == m_listLoad.Count;
        }
    }

    /// <summary>
    /// Unity runs Start as a coroutine here. The first m_nInitCount items are created at once in
    /// the first frame, and the rest follow one every m_fWaitTime seconds through DoLoading.
    /// </summary>
    private System.Collections.IEnumerator Start()
    {
        // Clamp so the initial burst never exceeds the total, e.g. init 10 with count 4 gives 4.
        m_nInitCount = Mathf.Min(m_nInitCount, m_nCount);
        //초기 로딩 만큼 로딩
        for (int i = 0; i < m_nInitCount; ++i)
        {
            _Load();
        }
        return DoLoading( );
    }

    private void Update()
    {
        // Self-destructs once every item exists and m_nSel, which only outside code advances, has
        // caught up with the list.
        if (m_nCount <= m_listLoad.Count && m_nSel == m_listLoad.Count)
        {
			Destroy(gameObject);
        }
    }

    void OnEnable()
    {
        if (!complete && !m_IsLoad)
        {
            m_IsLoad = true;
            if(!m_IsCoroutine)
            {
                m_IsCoroutine = true;
                StartCoroutine("DoLoading");
            }
        }
    }

    void OnDisable()
    {
        m_IsLoad = false;
        m_IsCoroutine = false;
        StopAllCoroutines();
    }

    void OnDestroy()
    {
        m_IsLoad = false;
        m_IsCoroutine = false;
        StopAllCoroutines();

        // Items before m_nSel count as handed off and stay alive. With 5 loaded and m_nSel 2, only
        // indices 2 to 4 are destroyed.
        for (int i = m_nSel; i < m_listLoad.Count; ++i)
        {
            if (null != m_listLoad[i])
            {
                Destroy(m_listLoad[i]);
            }
        }
        m_listLoad.Clear();
    }

    //중간 멈춤
    public void Loading(bool IsLoad)
    {
        // Resuming only restarts the coroutine if loading was paused and not yet complete.
        if (IsLoad)
        {
            if (!complete && !m_IsLoad)
            {
                m_IsLoad = true;
                if (!m_IsCoroutine)
                {
                    m_IsCoroutine = true;
                    StartCoroutine("DoLoading");
                }
            }
        }
        else
        {
            m_IsLoad = false;
            m_IsCoroutine = false;
            StopAllCoroutines();
        }
    }

    //로딩 표시 해줘야할지 체크. 첫 초기 로딩이 끝났는가. nSel은 Query에서만 사용
    public bool IsLoaded()
    {
        // True while at least one created item has not yet been taken by m_nSel.
        if (0 < ( m_listLoad.Count - m_nSel))
        {
            return true;
        }
        return false;
    }

    //로딩해줌.
    private System.Collections.IEnumerator DoLoading()
    {
        while (m_IsLoad && m_listLoad.Count < m_nCount)
        {
            _Load();
            yield return new WaitForSeconds(m_fWaitTime);
        }
        // Run the self-destroy check right after the last item instead of waiting a frame.
        Update();
        m_IsCoroutine = false;
    }

    //실제 로딩해줌.
    private void _Load()
    {
        if (m_listLoad.Count < m_nCount)
        {
            // If m_objUI carries a QUADELORBase, the manager registers the first copy under its name,
            // and later calls return that same object.
            GameObject go = QUADELORMgr.Inst.AddDlgItem(m_objUI);
            go.SetActive(false);
            go.hideFlags = HideFlags.DontSave;
            go.transform.parent = m_tmParent;
            m_listLoad.Add(go);
        }
    }

    public static QUADELORLoading Create(Transform tm)
    {
        GameObject obj = new GameObject("UILoading");
        obj.hideFlags = HideFlags.DontSave;
        obj.transform.parent = tm;
        return obj.AddComponent<QUADELORLoading>();
    }
}//end of class QUADELORLoading
