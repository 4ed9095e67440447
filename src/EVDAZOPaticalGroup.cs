/*
 * Spawns a configured set of particle prefabs over time under this object and removes them as they
 * stop. OnEnable splits the entries: root entries, with nParent -1, wait on the group clock sorted
 * by delay, while entries with a parent index wait until an instance of that parent entry has been
 * spawned and reports isEnd. Update spawns due roots, spawns children of finished parents,
 * optionally after their own delay, destroys instances that have disabled themselves, and disables
 * the group once nothing is timed, delayed or playing. Each spawned instance receives the group's
 * play-check callback and depth, and the target object when it has a target speed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu( "SIX/Patical/Group" )]
public class EVDAZOPaticalGroup : MonoBehaviour {

    [SerializeField] float m_fDelay;
    [SerializeField] float m_fDelayStep;
    public GameObject m_goTarget;
    public OnFunc m_funcPlayCheck;
    [SerializeField] List<S_Patical> m_listPatical = new List<S_Patical>();
    [SerializeField] bool m_IsDirDown = true;

    float m_fTime;
    List<S_Item> m_listTime = new List<S_Item>();
    List<S_Item> m_listParent = new List<S_Item>();
    List<EVDAZOPatical> m_listPlay = new List<EVDAZOPatical>();
    List<S_ChildItem> m_listChild = new List<S_ChildItem>();

    /// <summary>
    /// Runtime state for one entry: nSel is its index in m_listPatical, and for child entries
    /// paticalParent and IsCreate record the bound parent instance.
    /// </summary>
    class S_Item {
        public EVDAZOPatical paticalParent;
        public S_Patical stPatical;
        public bool IsCreate;
        public int nSel = -2;
    }
    /// <summary>
    /// A spawned child instance held inactive until its fDelay counts down past zero.
    /// </summary>
    class S_ChildItem {
        public EVDAZOPatical patical;
        public float fDelay;
    }

    [System.Serializable]
    public class S_Patical {
        public Object patical;
        /// <summary>
        /// Index of the parent entry, or -1 for an entry timed from the group start; an index past
        /// the list end drops the entry.
        /// </summary>
        public int nParent = -1;
        public int nDepth;
        public float fDelay;
        /// <summary>
        /// When set, the child spawns at the parent instance's world position instead of its own
        /// m_vInitPos.
        /// </summary>
        public bool IsParentPos;
    }
    /// <summary>
    /// Orders by descending delay, so the entry due soonest sits at the end of the list. Example:
    /// delays 1.2, 0 and 0.5 sort to 1.2, 0.5, 0.
    /// </summary>
    class CompSort : IComparer<S_Item> {
        public int Compare( S_Item lhs, S_Item rhs ) {
            if ( lhs.stPatical.fDelay < rhs.stPatical.fDelay ) {
                return 1;
            } else if ( lhs.stPatical.fDelay > rhs.stPatical.fDelay ) {
                return -1;
            }
            return 0;
        }
    }

    public List<S_Patical> listPatical {
        get { return m_listPatical; }
    }

	public float delay {
		get { return m_fDelay; }
        set { m_fDelay = value; }
	}
	
	public float delayStep {
		get { return m_fDelayStep; }
        set { m_fDelayStep = value; }
	}
	
	public bool isDirDown {
		get { return m_IsDirDown; }
        set { m_IsDirDown = value; }
	}

    public delegate bool OnFunc();
	

	void Start() {
	}

	void Update() {
		float fTime = Time.deltaTime * QUADELORWidget.TIME_SCALE;
        m_fTime += fTime;

        if ( 0 < m_listTime.Count ) { 
            // Walking from the end takes the smallest delays first and stops at the first entry
            // not yet due, relying on the descending sort from OnEnable.
            int i = m_listTime.Count;
            while ( i > 0 ) {
                S_Item Item = m_listTime[ --i ];
                if ( Item.stPatical.fDelay <= m_fTime ) {
                    if ( null != Item.stPatical.patical ) {
                        GameObject goPatical = Instantiate( Item.stPatical.patical ) as GameObject;
                        if ( null != goPatical ) {
                            EVDAZOPatical pat = goPatical.GetComponent<EVDAZOPatical>();
                            goPatical.transform.parent = transform;
                            pat.m_funcPlayCheck = m_funcPlayCheck;
                            pat.m_goTarget = ( 0.0001f < pat.m_fTargetSpeed ) ? m_goTarget : null;
                            pat.depth = Item.stPatical.nDepth;
                            pat.cachedTransform.localPosition = pat.m_vInitPos;
                            pat.enabled = true;
                            goPatical.SetActive( true );
                            // Binds waiting child entries to this new instance.
                            _UpdateItemParent( Item.nSel, pat );
                            m_listPlay.Add( pat );
                        }
                    }
                    // An entry with no prefab is dropped without spawning.
                    m_listTime.RemoveAt( i );
                } else {
                    break;
                }
            }
        }

        {
            int i = m_listParent.Count;
            while ( i > 0 ) {
                S_Item Item = m_listParent[ --i ];
                // A child entry spawns only after its parent instance has been bound and reports
                // isEnd; that instance can itself be a child, so chains of entries are followed.
                if ( Item.IsCreate && Item.paticalParent.isEnd ) {
                    GameObject goPatical = ( null != Item.stPatical.patical ) ? Instantiate( Item.stPatical.patical ) as GameObject : null;
                    if ( null == goPatical ) {
                        m_listParent.RemoveAt( i );
                        continue;
                    }
                    EVDAZOPatical pat = goPatical.GetComponent<EVDAZOPatical>();
                    goPatical.transform.parent = transform;
                    pat.m_funcPlayCheck = m_funcPlayCheck;
                    pat.m_goTarget = ( 0.0001f < pat.m_fTargetSpeed ) ? m_goTarget : null;
                    pat.depth = Item.stPatical.nDepth;
                    if ( Item.stPatical.IsParentPos ) {
                        pat.cachedTransform.position = Item.paticalParent.cachedTransform.position;
                    } else {
                        pat.cachedTransform.localPosition = pat.m_vInitPos;
                    }
                    _UpdateItemParent( Item.nSel, pat );
                    // A child delay counts from the moment its parent ends, not from the group
                    // start.
                    if ( 0.0001f < Item.stPatical.fDelay ) {
                        S_ChildItem child = new S_ChildItem();
                        child.patical = pat;
                        child.fDelay = Item.stPatical.fDelay;
                        m_listChild.Add( child );
                    } else {
                        pat.enabled = true;
                        goPatical.SetActive( true );
                        m_listPlay.Add( pat );
                    }
                    m_listParent.RemoveAt( i );
                }
            }
        }

        {
            int i = m_listChild.Count;
            while ( i > 0 ) {
                S_ChildItem child = m_listChild[ --i ];
                child.fDelay -= fTime;
                if ( 0.00001f > child.fDelay ) {
                    child.patical.enabled = true;
                    child.patical.gameObject.SetActive( true );
                    m_listPlay.Add( child.patical );
                    m_listChild.RemoveAt( i );
                }
            }
        }

        {
            int i = m_listPlay.Count;
            while ( i > 0 ) {
                EVDAZOPatical pat = m_listPlay[ --i ];
                // An instance that disables itself marks its end, and its object is destroyed
                // here.
                if ( null == pat || !pat.enabled ) {
                    if ( null != pat ) Destroy( pat.gameObject );
                    m_listPlay.RemoveAt( i );
                }
            }
            // Pending parent entries do not keep the group enabled, so they are dropped
            // if the timed list, the child list and the play list empty first.
            if ( 0 == m_listTime.Count && 0 == m_listChild.Count && 0 == m_listPlay.Count ) {
                enabled = false;
            }
        }
	}

	void OnEnable() {
        // Enabling restarts the sequence from scratch, rebuilding both waiting lists from the
        // configured entries.
        m_fTime = 0;
        m_listTime.Clear();
        m_listParent.Clear();
        for ( int i = 0; i < m_listPatical.Count; ++i ) {
            S_Patical Patical = m_listPatical[ i ];
            S_Item Item = new S_Item();
            Item.nSel = i;
            Item.stPatical = Patical;
            if ( -1 != Patical.nParent ) {
                if ( m_listPatical.Count > Patical.nParent ) { 
                    m_listParent.Add( Item );
                }
            } else {
                m_listTime.Add( Item );
            }
        }
        m_listTime.Sort( new CompSort() );
	}

	void OnDisable() {
        m_listTime.Clear();
        // Stopping destroys every playing instance.
        foreach ( EVDAZOPatical pat in m_listPlay ) {
            pat.enabled = false;
            Destroy( pat.gameObject );
        }
        m_listPlay.Clear();
	}

    /// <summary>
    /// Binds every unbound entry whose parent index is nSel to the new instance; entries already
    /// bound keep their first parent.
    /// </summary>
    void _UpdateItemParent( int nSel, EVDAZOPatical patical ) {
        for ( int i = 0; i < m_listParent.Count; ++i ) {
            if ( !m_listParent[ i ].IsCreate && nSel == m_listParent[ i ].stPatical.nParent ) {
                m_listParent[ i ].paticalParent = patical;
                m_listParent[ i ].IsCreate = true;
            }
        }
    }

    /// <summary>
    /// Loads a prefab by resource path and returns null when it is absent. The prefab's own local
    /// position acts as an offset added to vPos. The object is deactivated while it is parented and
    /// configured, so OnEnable builds the lists when it is activated at the end.
    /// </summary>
    public static EVDAZOPaticalGroup Create( string strRes, Transform tmParent, Vector3 vPos, OnFunc funcPlayCheck ) {
        Object objParticleSrc = (Object)Resources.Load( strRes );
        if ( null == objParticleSrc ) return null;
        GameObject obj = Instantiate( objParticleSrc ) as GameObject;
        EVDAZOPaticalGroup particleGroup = obj.GetComponent<EVDAZOPaticalGroup>();
        Vector3 vGroupPos = obj.transform.localPosition;
        obj.SetActive( false );
        obj.transform.parent = tmParent;
        obj.transform.position = vGroupPos + vPos;
        particleGroup.m_funcPlayCheck = funcPlayCheck;
        particleGroup.enabled = true;
        obj.SetActive( true );
        return particleGroup;
    }
}
