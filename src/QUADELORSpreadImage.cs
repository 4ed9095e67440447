/*
 * Opens and closes a row or column of child images one after another. Start records each child's
 * resting coordinate on the chosen axis, stacks every child at the parent's parent position and
 * hides it. OnSpread flips m_IsReverse and points m_nOrder at the first child (opening) or the
 * last (closing). Update then calls _OpenPop or _ClosePop each frame, moving the current child
 * until it reaches its target, waiting for the delay and advancing. Children after the moving one
 * are snapped onto its final position.
 */
using UnityEngine;

[AddComponentMenu("SIX/UI/SpreadImage")]
public class QUADELORSpreadImage : MonoBehaviour 
{
	public enum E_MOVE_STATE
	{
		Horizontal = 0,
		Vertical,
	};
	
	/// <summary>
	/// Multiplied by 100 when moving, so speed 1 moves 100 local units per second.
	/// </summary>
	public float m_fSpeed = 1.0f;
	public float m_fDelayOpen = 0.1f;
	public float m_fDelayClose = 0.1f;
	
	public QUADELORImage m_parent;
	public QUADELORImage[] m_child;
	
	public E_MOVE_STATE m_eDir = E_MOVE_STATE.Horizontal;
	
	private float[] m_fPos;
	private float m_fTime = 0.0f;
	
	/// <summary>
	/// -1 selects no child, so both pop methods do nothing until OnSpread sets an index.
	/// </summary>
	private int m_nOrder = -1;
	/// <summary>
	/// True means closing or closed; Update runs _ClosePop while it is set.
	/// </summary>
	private bool m_IsReverse = true;
	private bool m_IsDelayOpen = false;
	private bool m_IsDelayClose = false;
	
	public bool reverse
	{
		get { return m_IsReverse; }
		set { m_IsReverse = value; }
	}
	
	// Use this for initialization
	void Start () 
	{
		for( int i = 0; i < m_child.Length; ++i )
		{
			Vector3 vPos = m_child[i].cachedTransform.localPosition;
			switch(m_eDir)
			{
			case E_MOVE_STATE.Horizontal:
				m_fPos[i] = m_child[i].transform.localPosition.x;
				m_child[i].cachedTransform.localPosition = new Vector3(m_parent.transform.parent.localPosition.x, vPos.y, vPos.z);
				break;
			case E_MOVE_STATE.Vertical:
				m_fPos[i] = m_child[i].transform.localPosition.y;
				m_child[i].cachedTransform.localPosition = new Vector3(vPos.x, m_parent.transform.parent.localPosition.y, vPos.z);
				break;
			}
			m_child[i].gameObject.SetActive(false);
		}
	}
	
	void Awake()
	{
		// Awake runs before Start, so the array exists when Start fills it.
		m_fPos = new float[m_child.Length];
	}
	
	void OnEnable()
	{
		for( int i = 0; i < m_child.Length; ++i )
		{
			m_child[i].gameObject.SetActive(!m_IsReverse);
		}
	}
	// Update is called once per frame
	void Update () 
	{
		if( !m_IsReverse )
		{
			_OpenPop();
		}
		else
		{
			_ClosePop();
		}
	}

	public void OnSpread(GameObject go)
	{
		m_IsReverse = !m_IsReverse;
		if ( m_IsReverse )
		{
			m_nOrder = m_fPos.Length - 1;
		}
		else
		{
			m_nOrder = 0;
		}
	}

	private void _OpenPop()
	{
		// Returns when no child is selected.
		if( m_fPos.Length < m_nOrder || 0 > m_nOrder )
		{
			return;
		}
		
		if( true == m_IsDelayOpen )
		{
			// After each child finishes, the next waits m_fDelayOpen seconds; m_fTime is shared
			// with the close delay.
			m_fTime += Time.deltaTime;
			if( m_fTime < m_fDelayOpen )
			{
				return;
			}
		}
		m_fTime = 0.0f;
		m_IsDelayOpen = false;
		
		Vector3 vPos = m_child[m_nOrder].cachedTransform.localPosition;
		m_child[m_nOrder].gameObject.SetActive(true);
		Vector3 vChange = vPos;
		switch(m_eDir)
		{
		case E_MOVE_STATE.Horizontal:
			// Opening moves toward lower coordinates until the child passes its stored position,
			// then snaps to it.
			vChange.x = vPos.x - m_fSpeed * Time.deltaTime * 100.0f;
			m_child[m_nOrder].cachedTransform.localPosition = vChange;
			if( vChange.x < m_fPos[m_nOrder] )
			{
				vChange.x = m_fPos[m_nOrder];
				m_child[m_nOrder].cachedTransform.localPosition = vChange;
				_SetNextOpen();
			}
			break;
		case E_MOVE_STATE.Vertical:
			vChange.y = vPos.y - m_fSpeed * Time.deltaTime * 100.0f;
			m_child[m_nOrder].cachedTransform.localPosition = vChange;
			if( vChange.y < m_fPos[m_nOrder] )
			{
				vChange.y = m_fPos[m_nOrder];
				
				m_child[m_nOrder].cachedTransform.localPosition = vChange;
				_SetNextOpen();
			}
			break;
		}
	}
	
	private void _ClosePop()
	{
		if( 0 > m_nOrder )
		{
			return;
		}
		
		if( true == m_IsDelayClose )
		{
			m_fTime += Time.deltaTime;
			if( m_fTime < m_fDelayClose )
			{
				return;
			}
		}
		m_fTime = 0.0f;
		m_IsDelayClose = false;
		
		Vector3 vPos = m_child[m_nOrder].cachedTransform.localPosition;
		m_child[m_nOrder].gameObject.SetActive(true);
		float fPos = 0;
		// Closing moves toward higher coordinates; the target depends on the child's index.
		if( m_nOrder > 0 )
		{
			// Each child closes onto the previous child's open position; the first returns to the
			// parent's parent position on the axis it moves along.
			fPos = m_fPos[m_nOrder - 1];
		}
		else
		{
			fPos = ( E_MOVE_STATE.Horizontal == m_eDir ) ? m_parent.transform.parent.localPosition.x : m_parent.transform.parent.localPosition.y;
		}
		Vector3 vChange = vPos;
		switch(m_eDir)
		{
		case E_MOVE_STATE.Horizontal:
			vChange.x = vPos.x + m_fSpeed * Time.deltaTime * 100.0f;
			m_child[m_nOrder].cachedTransform.localPosition = vChange;
			if( vChange.x > fPos )
			{
				vChange.x = fPos;
				
				m_child[m_nOrder].cachedTransform.localPosition = vChange;
				_SetNextClose();
			}
			break;
		case E_MOVE_STATE.Vertical:
			vChange.y = vPos.y + m_fSpeed * Time.deltaTime * 100.0f;
			m_child[m_nOrder].cachedTransform.localPosition = vChange;
			if( vChange.y > fPos )
			{
				vChange.y = fPos;
				
				m_child[m_nOrder].cachedTransform.localPosition = vChange;
				_SetNextClose();
			}
			break;
		}
	}
	
	private void _SetNextOpen()
	{
		for( int i = m_nOrder+1; i < m_child.Length; ++i )
		{
			// Children after the current one start from where it stopped, e.g. after child 0
			// reaches x 40, children 1 and up sit at x 40.
			m_child[i].cachedTransform.localPosition = m_child[m_nOrder].cachedTransform.localPosition;
		}
		++m_nOrder;
		// The index stays on the last child instead of running past the end.
		if( m_fPos.Length <= m_nOrder )
		{
			m_nOrder = m_fPos.Length - 1;
		}
		
		m_IsDelayOpen = true;
	}
	
	private void _SetNextClose()
	{
		// The closed child is hidden, and later children are snapped onto it; the index reaching
		// -1 ends closing.
		m_child[m_nOrder].gameObject.SetActive(false);
		for( int i = m_nOrder+1; i < m_child.Length; ++i )
		{
			m_child[i].cachedTransform.localPosition = m_child[m_nOrder].cachedTransform.localPosition;
		}
		--m_nOrder;
		
		m_IsDelayClose = true;
	}
}
