/*
 * Caches UI prefabs loaded from Resources, keyed by file name, each with a folder path and a flag
 * for registering the loaded object with QUADELORMgr.Inst via AddDlgItem. Add records an entry and
 * queues its key. Load() handles one queued key per call, and LoadAll repeats it until the queue
 * is empty, so loading can be spread over frames. Find and Load(string) load on demand, and Reload
 * drops every cached object and requeues all keys. Inst finds or creates the single instance,
 * which survives scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class QUADELORResManager : MonoBehaviour
{
    //-----------------------
    //变量定义
    public static QUADELORResManager g_Instance = null;

    Dictionary<string, UIData> m_hashList = new Dictionary<string, UIData>();

    List<string> m_listLoad = new List<string>();

    //-----------------------
    //属性
    public static QUADELORResManager Inst
    {
        get 
        {
            // Inst never returns null: it reuses an existing component in the scene, otherwise it
            // creates a new GameObject. IsValid checks without creating one.
            if (null == g_Instance)
            {
                if (null == (g_Instance = FindObjectOfType(typeof(QUADELORResManager)) as QUADELORResManager))
                {
                    GameObject obj = new GameObject("[UIResManager]");
                    g_Instance = obj.AddComponent<QUADELORResManager>();
                }
            }
            return g_Instance; 
        }
    }

    //-----------------------
    //基本函数
    public static bool IsValid()
    {
        return (null != g_Instance);
    }

    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    //-----------------------
    //函数
    public void Add(string strPath, string strFile, bool IsReg)
    {
        UIData data = null;
        // Adding an existing key only updates its path and flag; it is not requeued, and an
        // already loaded object is kept.
        if (false == m_hashList.TryGetValue(strFile, out data))
        {
            m_hashList.Add(strFile, new UIData(strPath, IsReg));
            m_listLoad.Add(strFile);
        }
        else
        {
            data.strPath  = strPath;
            data.IsRegMgr = IsReg;
        }
    }

    //Res中Object所对应的图集发生变化
    public void Reload()
    {
        // Every key is requeued with its object cleared, so a following LoadAll loads everything
        // again from the current paths.
        m_listLoad.Clear();
        foreach(KeyValuePair<string, UIData> pair in m_hashList)
        {
            if (null != pair.Value.obj)
            {
                pair.Value.obj = null;
            }
            m_listLoad.Add(pair.Key);
        }
        Resources.UnloadUnusedAssets();
    }

    public bool Load(string strKey)
    {
        UIData data = null;
        if (m_hashList.TryGetValue(strKey, out data))
        {
            if (null == data.obj)
            {
                // The asset path is folder plus key: path UI/Dlg with key Main loads UI/Dlg/Main.
                data.obj = Resources.Load(data.strPath + "/" + strKey, typeof(GameObject))as GameObject;
            }

            // Unlike Load(), this registers with QUADELORMgr on every call, not only when the
            // object is first loaded.
            if (data.IsRegMgr == true)
            {
                QUADELORMgr.Inst.AddDlgItem(data.obj);
            }
        }
        return false;
    }

    public bool Load()
    {
        if (0 < m_listLoad.Count)
        {
            // Takes the last queued key, so entries load in reverse order of Add. It returns false
            // while work remains and true only once the queue is empty, which ends the LoadAll
            // loop.
            int nIndex = m_listLoad.Count - 1;

            string strKey = m_listLoad[nIndex];
            UIData data = null;
            if (m_hashList.TryGetValue(strKey, out data))
            {
                if (null == data.obj)
                {
                    data.obj = Resources.Load(data.strPath + "/" + strKey)as GameObject;
                    if (data.IsRegMgr == true)
                    {
                        QUADELORMgr.Inst.AddDlgItem(data.obj);
                    }
                }
            }

            m_listLoad.RemoveAt(nIndex);
            return false;
        }
        return true;
    }

    public void LoadAll()
    {
        while(!Load());
    }

    public GameObject Find(string strFile)
    {
        return Find(strFile, true);
    }

    /// <summary>
    /// Returns null for an unknown key; with IsReg false the object is loaded but not passed to
    /// QUADELORMgr.
    /// </summary>
    public GameObject Find(string strFile, bool IsReg)
    {
        UIData data = null;
        if (m_hashList.TryGetValue(strFile, out data))
        {
            if (null == data.obj)
            {
                data.obj = Resources.Load(data.strPath + "/" + strFile, typeof(GameObject)) as GameObject;
            }

            if (true == IsReg)
            {
                if (true == data.IsRegMgr)
                {
                    QUADELORMgr.Inst.AddDlgItem(data.obj);
                }
            }
            return data.obj;
        }
        return null;
    }


    //-----------------------
    //OutClass
    class UIData
    {
        public string strPath;
        public GameObject obj;
        public bool IsRegMgr;

        //-----------------------
        public UIData(string _strPath, bool _IsRegMgr)
        {
            strPath = _strPath;
            obj = null;
            IsRegMgr = _IsRegMgr;
        }
    }
}
