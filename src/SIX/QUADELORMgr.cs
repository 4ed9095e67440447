/*
 * Keeps one scene-persistent manager that owns the UI dialogs and keys them by name. Dialogs are
 * instantiated from Resources paths or from prefabs, parented under the manager and hidden. Each
 * one that carries a QUADELORBase is registered in m_hashChild, and later requests for the same
 * name return the registered object instead of a new copy. GetDlgItem, FindChild and FindParent
 * look dialogs up by name, by slash path or from a descendant. ShowQueue defers activation, and
 * Update activates one queued object per frame once its delay has passed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SIX
{
public class QUADELORMgr : MonoBehaviour
{
    public static QUADELORMgr g_Instance = null;
    /// <summary>
    /// Returns the cached instance, else any QUADELORMgr found in the scene, else creates one on a
    /// new "[UI]" object on the UI2D layer.
    /// </summary>
    public static QUADELORMgr Inst
    {
        get
        {
            if (null == g_Instance)
            {
                g_Instance = GameObject.FindObjectOfType(typeof(QUADELORMgr)) as QUADELORMgr;
                if (null == g_Instance)
                {
                    GameObject obj = new GameObject("[UI]");
                    obj.layer = LayerMask.NameToLayer("UI2D");
                    g_Instance = obj.AddComponent(typeof(QUADELORMgr)) as QUADELORMgr;
                }
            }
            return g_Instance;
        }
    }

    /// <summary>
    /// Unlike Inst, this only reports whether an instance is cached and never creates one.
    /// </summary>
    public static bool IsValid()
    {
        return null != g_Instance;
    }

    public Camera m_camera;

    public Transform cachedTransform
    {
        get
        {
            if (null == m_tmCach)
            {
                m_tmCach = transform;

            }
            return m_tmCach;
        }
    }

    //UI전체 on off.
    public bool show
    {
        set
        {
            Transform tm = transform;

            // While the count is raised, AddDlgItem(QUADELORBase) is ignored. This keeps OnEnable
            // handlers fired by SetActive from changing m_hashChild during the foreach, which
            // would throw.
            ++m_nLoadCount; 
            foreach (var kvp in m_hashChild)
            {
                // Dialogs reparented elsewhere are skipped, and so are destroyed entries, which
                // compare equal to null in Unity.
                if (null != kvp.Value && tm == kvp.Value.cachedTransform.parent)
                {
                    kvp.Value.gameObject.SetActive(value);
                }
            }
            --m_nLoadCount;
        }
    }

    public bool load
    {
        get
        {
            // True while m_nLoadCount is above zero, that is, inside the show setter or during
            // instantiation in AddDlgItem.
            return 0 < m_nLoadCount;
        }
    }

	void Start ()
    {
    }

    void Update()
    {
        //화면에 보여주기 딜레이 시킴. 모바일 캡춰이미지 로딩 딜레이 생김.
        if (0 < m_listDlg.Count)
        {
            // Only the oldest entry is checked, so at most one object is activated per frame; the
            // wait is measured in wall-clock time since ShowQueue queued it.
            TimeSpan ts = System.DateTime.Now.Subtract(m_listDlg[0].dateTime);
            if (0.5 <= ts.TotalMilliseconds)
            {
                m_listDlg[0].go.gameObject.SetActive(true);
                m_listDlg.RemoveAt(0);
            }
        }
    }

    void Awake()
    {
        // The manager and its parented dialogs survive scene loads.
        DontDestroyOnLoad(this);
        m_tmCach = transform;
    }

    void OnDestroy()
    {
        // After this, m_hashChild is null, so AddDlgItem(QUADELORBase), RemoveDlgItem and
        // GetDlgItem do nothing or return null.
        if (null != m_hashChild)
        {
            m_hashChild.Clear();
            m_hashChild = null;
        }
    }

    /// <summary>
    /// Registers an existing dialog under its own name, replaces any entry with that name and
    /// reparents the dialog under the manager; the call is ignored while load is true.
    /// </summary>
    public void AddDlgItem(QUADELORBase uiBase)
    {
        if (null == uiBase || null == m_hashChild || load )
        {
            return;
        }
        uiBase.cachedTransform.parent = m_tmCach;
        m_hashChild[uiBase.name] = uiBase;   
    }

	//Find in Resources
	public GameObject AddDlgItem(string strPath, string strFile)
	{
		return AddDlgItem ( strPath, strFile, strFile );
	} // AddDlgItem

    //Find in Resources
    public GameObject AddDlgItem(string strPath, string strFile, string strName)
    {
        QUADELORBase child = null;
        // Lookup uses strName, not the file, so one prefab can be loaded several times under
        // different names; an entry whose object was destroyed reads as null and is replaced by a
        // fresh load.
        if (m_hashChild.TryGetValue(strName, out child) && null != child)
        {
            return child.gameObject;
        }

        UnityEngine.Object objRes = Resources.Load(strPath+"/" + strFile, typeof(GameObject));
        if(null != objRes)
        {
            // The counter is raised around Instantiate so that load reads true, and any
            // AddDlgItem(QUADELORBase) made in the meantime is ignored; registration happens below
            // under strName instead.
            ++m_nLoadCount;
            GameObject obj = Instantiate(objRes) as GameObject;
            obj.transform.parent = m_tmCach;
            obj.hideFlags = HideFlags.DontSave;
            obj.name = strName;
            // New objects start inactive and appear only once something activates them, for
            // example through ShowQueue.
            obj.SetActive(false);

            child = obj.GetComponent<QUADELORBase>();
            // Objects without QUADELORBase are returned but not tracked, so each call makes a new
            // copy and GetDlgItem cannot find them.
            if (null != child)
            {
            	m_hashChild[obj.name] = child;     
            }
			--m_nLoadCount;
            objRes = null;
            return obj;
        }
        // Reached when nothing exists at strPath/strFile.
        return null;
    }

    //GameObject
    public GameObject AddDlgItem(GameObject obj)
    {
        // The prefab's own name becomes the key.
        return AddDlgItem(obj, obj.name);
    }

    //GameObject
    public GameObject AddDlgItem(GameObject obj, string strName)
    {
        QUADELORBase child = null;
        if (m_hashChild.TryGetValue(strName, out child) && null != child)
        {
            return child.gameObject;
        }
        if (null != obj)
        {
            ++m_nLoadCount;
            GameObject go = Instantiate(obj) as GameObject;
            go.transform.parent = m_tmCach;
            go.hideFlags = HideFlags.DontSave;
            go.name = strName;
            go.SetActive(false);
            child = go.GetComponent<QUADELORBase>();
            if(null != child)
            {
                m_hashChild[go.name] = child;
            }
            --m_nLoadCount;
            return go;
        }
        return null; 
    } 

    /// <summary>
    /// Destroy takes effect at the end of the frame, but the entry is removed at once, even when
    /// its object was already destroyed.
    /// </summary>
    public void RemoveDlgItem(string strResID)
    {
        QUADELORBase child;
        if(null != m_hashChild && m_hashChild.TryGetValue(strResID, out child))
        { 
            if(null != child)
            {
                Destroy(child.gameObject); 
            }
 			m_hashChild.Remove(strResID); 
        } 
    }

    /// <summary>
    /// A registered entry whose object was destroyed is still returned and compares equal to null.
    /// </summary>
    public QUADELORBase GetDlgItem(string strResID)
    {
        if (null != m_hashChild)
        {
            QUADELORBase child = null;
            if (m_hashChild.TryGetValue(strResID, out child))
            {
                return child;
            }
        }
        return null; 
    } 

    public GameObject FindChild(string strResID)
    {
        QUADELORShow uiShow = null;
        return FindChild(strResID, out uiShow);
    }

    public GameObject FindChild(string strResID, out QUADELORShow uiShow)
    {
        uiShow = null;
        if (!string.IsNullOrEmpty(strResID))
        {
            // The first segment is ignored, the second names the dialog, and each further one is a
            // direct child name. For example, "UI/Shop/Panel/Btn" resolves Shop, then Panel, then
            // Btn. uiShow ends as the target's QUADELORShow if it has one, otherwise the dialog's.
            string[] arrName = strResID.Split('/');
            if (1 < arrName.Length)
            {
                QUADELORBase child = GetDlgItem(arrName[1]);
                if (null != child)
                {
                    uiShow = child.GetComponent<QUADELORShow>();
                    GameObject goReturn = child.gameObject;
                    for (int i = 2; i < arrName.Length; ++i)
                    {
                        if (null == (goReturn = _FindChild(goReturn.transform, arrName[i])))
                        {
                            // Any missing segment makes the whole lookup fail, while uiShow keeps
                            // the dialog's value.
                            return null;
                        }
                    }
                    QUADELORShow uiShow2 = goReturn.GetComponent<QUADELORShow>();
                    if (null != uiShow2)
                    {
                        uiShow = uiShow2;
                    }
                    return goReturn;
                }
            }
        }
        return null;   
    }

    //로딩바 표시가 끝난 후에 딜레이 시간 만들고 띄어주자.
    public void ShowQueue(GameObject go)
    {
        S_Dlg s = new S_Dlg();
        s.go = go;
        s.dateTime = DateTime.Now;
        m_listDlg.Add(s);
    }

    private void _UpdateDepth()
    {
        Vector3 vPos = transform.localPosition;
        vPos.y = ( null != m_camera ) ? m_camera.farClipPlane - 1 : 999.0f;
        transform.localPosition = vPos;
    }

    private GameObject _FindChild(Transform tmParent, string strResID)
    {
        Transform tmChild = null;
        // Only direct children are searched, and the first name match wins.
        for (int i = 0; i < tmParent.childCount; ++i)
        {
            tmChild = tmParent.GetChild(i);
            if (tmChild.name == strResID)
            {
                return tmChild.gameObject; 
            }
        }
        return null;
    }

    /// <summary>
    /// Queue entry holding the object to activate and the time it was queued.
    /// </summary>
    private class S_Dlg
    {
        public GameObject go;
        public DateTime dateTime;
    }

    //하위 Widget찾기!!
    public QUADELORBase FindParent(GameObject go)
    {
        // Climbs from go itself towards the root and returns the first object whose name is a
        // registered key, stopping below the manager or at a root. For example, a Btn under Panel
        // under Shop under the manager yields the Shop entry if neither Btn nor Panel is a key.
        QUADELORBase uiBase = null;
        while (true)
        {
            if (m_hashChild.TryGetValue(go.name, out uiBase))
            {
                return uiBase;
            }

            if (null == go.transform.parent || cachedTransform == go.transform.parent)
            {
                break;
            }
            go = go.transform.parent.gameObject;
        }
        return null;   
    }
    

    /// <summary>
    /// Nesting counter behind load.
    /// </summary>
    private int m_nLoadCount;
    private Transform m_tmCach;
	/// <summary>
	/// 전체 dlg으 검색
	/// </summary>
	private Dictionary<string, QUADELORBase> m_hashChild = new Dictionary<string, QUADELORBase>();
    /// <summary>
    /// First-in, first-out list of objects waiting for delayed activation in Update.
    /// </summary>
    private List<S_Dlg> m_listDlg = new List<S_Dlg>();
}
}//end of namespace SIX
