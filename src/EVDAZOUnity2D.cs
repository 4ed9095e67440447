using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs in edit mode too, so Awake, Start and Update also fire in the editor. Layers are gathered
/// once in Awake; sprite renderers added to the hierarchy later are not picked up.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("SIX/2D/Layer/Unity2D")]
public class EVDAZOUnity2D : MonoBehaviour
{
	[SerializeField] private EVDAZOAtlas			m_atlas			= null;		// Atlas 에셋
	[SerializeField] private Animator				m_animator		= null;		// Animator
	[SerializeField] private string[]			m_strReplace	= null;		// 리플레이스
	[SerializeField] private string[]			m_strReplaceType= null;		// 리플레이스 타입

	private List<EVDAZOLayerUnity2D>				m_listLayer		= new List<EVDAZOLayerUnity2D>();		// 레이어 리스트
	private int									m_nDepth		= 0;			// Depth
	private Transform							m_tmCach		= null;			// 캐시 Transform
	/// <summary>
	/// -1 means no motion has been set yet; OnEnable only re-applies animator values once both this
	/// and the animator direction are set.
	/// </summary>
	private int									m_nMotion		= -1;			// 모션 번호
	private int									m_nDirection	= -1;			// 방향값
	/// <summary>
	/// Four directions collapse to two animator directions (0 or 1); the other two are the same
	/// clips mirrored by flip.
	/// </summary>
	private int									m_nAniDirection	= -1;			// 애니메이터 방향값
	private bool								m_IsFlip		= false;		// Flip 여부
	/// <summary>
	/// Cached bounding rect of the active layers, rebuilt at most once per frame after Update marks
	/// it dirty.
	/// </summary>
	private Rect								m_rc			= new Rect();	// 일단은 겟용만 캐슁
	/// <summary>
	/// Animator speed saved when the global time scale drops to zero, so it can be restored on
	/// resume.
	/// </summary>
	private float								m_fAnimatorSpeed= 1.0f;			// 애니메이터 스피드 백업
	private int									m_nIndex		= 0;			// 인덱스
	private float								m_fTimeScale	= 1.0f;			// 타임스케일
	private Vector3								m_vLocalPos		= Vector3.zero;	// 로컬좌표
	private bool								m_IsUpdateRect	= true;			// Rect 값 업데이트 여부

	#region	// ----------------------------------------------------------------------------- Property

	/// <summary>
	/// Shared across all instances and never cleared here; destroyed entries are pruned lazily
	/// during lookup.
	/// </summary>
	private static List<Material> g_listMat = new List<Material>();			// Transparent Color shader material list
	private static List<Material> g_listMatShader = new List<Material>();	// shader material list


	/// <summary>	콜리젼 On/Off (Collider에 바로 붙어있어야 한다. Layer.cs 파일을 Collider가 있는 오브젝트에 붙혀준다)	</summary>
	public bool collision
	{
		set
		{
			foreach (EVDAZOLayerUnity2D layer in m_listLayer)
			{
				layer.collision = value;
			}
		}
	}


	/// <summary>	Depth	</summary>
	public int depth
	{
		get
		{
			return m_nDepth;
		}
		set
		{
			if (m_nDepth != value)
			{
				m_nDepth = value;

				foreach (EVDAZOLayerUnity2D layer in m_listLayer)
				{
					layer.depth = value;
				}
			}
		}
	}


	/// <summary>	모션 설정	</summary>
	public int selMotion
	{
		get
		{
			return m_nMotion;
		}
		set
		{
			// 값이 다를 경우
			if (m_nMotion != value)
			{
				m_nMotion = value;
				
				// 애니메이션이 정상이라면
				if (null != m_animator)
				{
					m_animator.SetInteger("Motion", m_nMotion);
				}
			}
		}
	}
	

	/// <summary>	방향값 설정	</summary>
	public int selDirection
	{
		get
		{
			return m_nDirection;
		}
		set
		{
			if (m_nDirection != value)
			{
				bool IsFlip = false;
				m_nDirection = value;

				// Unknown direction values return early, so m_nDirection keeps the new value but
				// animator direction and flip stay unchanged.
				switch ((EVDAZOMath.E_DIR)m_nDirection)
				{
					// E_DIR 타입에 따라 애니메이터 방향과 Flip 여부를 정한다
					case EVDAZOMath.E_DIR.RightDown:			m_nAniDirection		= 0;		IsFlip	= false;	break;
					case EVDAZOMath.E_DIR.RightUp:			m_nAniDirection		= 1;		IsFlip	= true;		break;
					case EVDAZOMath.E_DIR.LeftUp:			m_nAniDirection		= 1;		IsFlip	= false;	break;
					case EVDAZOMath.E_DIR.LeftDown:			m_nAniDirection		= 0;		IsFlip	= true;		break;
					default:	return;
				}

				// 애니메이션이 정상이라면
				if (null != m_animator)
				{
					m_animator.SetInteger("Direction", m_nAniDirection);
				}

				// Set after the animator update; flip only mirrors localScale.x, it does not touch
				// the animator.
				flip		= IsFlip;
			}
		}
	}

	/// <summary>	애니메이션용 방향값	</summary>
	public int selAniDirection
	{
		get
		{
			return m_nAniDirection;
		}
	}

	/// <summary>	EVDAZO Atlas 애셋	</summary>
	public EVDAZOAtlas atlas
	{
		get { return m_atlas; }
		set
		{
			if (m_atlas != value)
			{
				m_atlas = value;

				foreach (EVDAZOLayerUnity2D layer in m_listLayer)
				{
					layer.atlas = m_atlas;
				}
			}
		}
	}


	/// <summary>	Animator	</summary>
	public Animator animator
	{
		get { return m_animator; }
		set { m_animator = value; }
	}


	/// <summary>	Atlas의 Sprite 명	</summary>
	public string[] replace
	{
		get { return m_strReplace; }
		set
		{
			m_strReplace = value;

			foreach (EVDAZOLayerUnity2D layer in m_listLayer)
			{
				layer.replace = m_strReplace;
			}
		}
	}


	/// Atlas의 Sprite 명
	public string[] replaceType
	{
		get { return m_strReplaceType; }
		set
		{
			m_strReplaceType = value;

			foreach (EVDAZOLayerUnity2D layer in m_listLayer)
			{
				layer.replaceType = m_strReplaceType;
			}
		}
	}


	/// <summary>	캐쉬된 Transform	</summary>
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


	/// <summary>	부모가 될 레이어	</summary>
	public EVDAZOLayerPanel panelParent
	{
		set
		{
			// value must not be null. Changing the parent clears each layer's panel so it gets
			// resolved again under the new parent.
			if (cachedTransform.parent != value.cachedTransform)
			{
				cachedTransform.parent = value.cachedTransform;
				foreach (EVDAZOLayerUnity2D layer in m_listLayer)
				{
					layer.panel = null;
				}
			}
		}
	}


	/// <summary>	위치	</summary>
	public Vector3 position
	{
		get
		{
			// m_vLocalPos is an offset applied to the transform; subtracting it gives the logical
			// position.
			return cachedTransform.position - m_vLocalPos;
		}
	}


	/// <summary>	인덱스	</summary>
	public int index
	{
		set
		{
			if (m_nIndex != value)
			{
				m_nIndex = value;
				foreach (EVDAZOLayerUnity2D layer in m_listLayer)
				{
					layer.index = value;
				}
			}
		}
	}


	/// <summary>	좌우반전	</summary>
	public bool flip
	{
		get
		{
			return m_IsFlip;
		}
		set
		{
			if (m_IsFlip != value)
			{
				Vector3 vScale	= cachedTransform.localScale;
				m_IsFlip = value;
				
				// Flipping negates x and unflipping takes Abs, so the result is correct even if
				// the scale was already negative. Example: scale.x 2 becomes -2, then 2 again.
				if (m_IsFlip)
					vScale.x = -vScale.x;
				else
					vScale.x = Mathf.Abs(vScale.x);

				cachedTransform.localScale = vScale;
			}
		}
	}


	/// <summary>	범위	</summary>
	public Rect rect
	{
		get
		{
			if (m_IsUpdateRect)
			{
				// If no layer is active, min stays at MaxValue and max at MinValue, so width and
				// height come out hugely negative.
				Vector2 vMin	= new Vector2(float.MaxValue, float.MaxValue);
				Vector2 vMax	= new Vector2(float.MinValue, float.MinValue);

				foreach (EVDAZOLayerUnity2D layer in m_listLayer)
				{
					if (!layer.gameObject.activeInHierarchy) continue;

					Rect rc		= layer.GetRect();

					vMin.x		= Mathf.Min(vMin.x, rc.xMin);
					vMin.y		= Mathf.Min(vMin.y, rc.yMin);
					vMax.x		= Mathf.Max(vMax.x, rc.xMax);
					vMax.y		= Mathf.Max(vMax.y, rc.yMax);
				}

				m_rc.x			= vMin.x;
				m_rc.y			= vMin.y;
				m_rc.width		= vMax.x - vMin.x;
				m_rc.height		= vMax.y - vMin.y;

				m_IsUpdateRect	= false;
			}
			return	m_rc;
		}
	}


	/// <summary>	로컬좌표	</summary>
	public Vector3 localPos
	{
		set
		{
			if (m_vLocalPos != value)
			{
				m_vLocalPos = value;
			}
		}
	}


	/// <summary>	애니메이션 종료여부	</summary>
	public bool isEndAnimation
	{
		get
		{
			if ((null != m_animator) && !isInTransition)
			{
				AnimatorStateInfo aniInfo = m_animator.GetCurrentAnimatorStateInfo(0);
				// normalizedTime counts loops, so a value of 1 or more means one loop is done.
				if (1.0f <= aniInfo.normalizedTime)
				{
					return true;
				}
			}
			return false;
		}
	}

	
	/// <summary>	루프 횟수	</summary>
	public int loopCount
	{
		get
		{
			if ((null != m_animator) && !isInTransition)
			{
				AnimatorStateInfo aniInfo = m_animator.GetCurrentAnimatorStateInfo(0);
				// Example: normalizedTime 2.5 gives 2.
				return Mathf.FloorToInt(aniInfo.normalizedTime);
			}
			return 0;
		}
	}


	/// <summary>	Animator의 트렌젯션 여부	</summary>
	public bool isInTransition
	{
		get
		{
			return (null != m_animator) ? m_animator.IsInTransition(0) : false;
		}
	}
	#endregion
	
	#region	// ----------------------------------------------------------------------------- Unity Function

	public virtual void Start()
	{
		// 리플레이스를 레이어 유니티에 넘긴다.
		foreach (EVDAZOLayerUnity2D layer in m_listLayer)
		{
			layer.replace		= m_strReplace;
			layer.replaceType	= m_strReplaceType;
			layer.atlas			= m_atlas;
		}
	}


	public virtual void Update()
	{
		// 시간배속이 바꼇을경우
		if ((null != m_animator) && (m_fTimeScale != EVDAZOLayerWidget.TIME_SCALE))
		{
			// 배속이 제로일경우
			if (EVDAZOLayerWidget.TIME_SCALE == 0.0f)
			{
				// m_animator must be set here. The speed is saved before it is zeroed so the
				// original value can be restored later.
				m_fAnimatorSpeed	= m_animator.speed;
				m_animator.speed	= 0.0f;
			}
			// 배속이 제로가 아닐경우
			else
			{
				// Restores the saved speed, not 1, so a custom animator speed survives a pause.
				m_animator.speed	= m_fAnimatorSpeed;
			}
			m_fTimeScale			= EVDAZOLayerWidget.TIME_SCALE;
		}

		// Marks the rect dirty every frame, so the next rect read recomputes it.
		m_IsUpdateRect = true;

		// TEST
		if (Input.GetKeyDown(KeyCode.F1))
		{
			selMotion		= 2;
		}
		if (Input.GetKeyDown(KeyCode.F2))
		{
			selMotion		= 0;
		}
	}
	#endregion each Script


	/// <summary>	Unity2D가 활성화 됐을때	</summary>
	private void OnEnable()
	{
		// 애니메이션이 정상이라면
		if ((null != m_animator) && (-1 != m_nMotion) && (-1 != m_nAniDirection))
		{
			// Animator parameters reset when the object is disabled, so the last motion and
			// direction are pushed again.
			m_animator.SetInteger("Motion", m_nMotion);															// 예전 값 으로 셋팅
			m_animator.SetInteger("Direction", m_nAniDirection);												// 예전 값 으로 셋팅
		}
	}


	/// <summary>	어웨이크에서 레이어를 검색한다 속도문제가 있으면 따로 검색해주도록 한다.	</summary>
	private void Awake()
	{
		_SearchSpriteRenderer(cachedTransform);
	}


	/// <summary>	리플레이스 초기화	</summary>
	public void ResetReplace()
	{
		foreach (EVDAZOLayerUnity2D layer in m_listLayer)
		{
			layer.hashReplace.Clear();
		}
	}


	/// <summary>	SpriteRenderer를 검색	</summary>
	/// <param name="tm">Transform</param>
	private void _SearchSpriteRenderer(Transform tm)
	{
		// Depth-first walk that includes the root; each SpriteRenderer gets a layer component,
		// added if missing.
		SpriteRenderer spr	= tm.GetComponent<SpriteRenderer>();

		if (null != spr)
		{
			EVDAZOLayerUnity2D layer = spr.GetComponent<EVDAZOLayerUnity2D>();

			if (null == layer)
			{
				layer = spr.gameObject.AddComponent<EVDAZOLayerUnity2D>();
			}

			layer.unity2D = this;
			m_listLayer.Add(layer);
		}

		for (int i = 0; i < tm.childCount; ++i)
		{
			_SearchSpriteRenderer(tm.GetChild(i));
		}
	}


	/// <summary>	중복되는 Transparent Color의 머티어리얼을 반환한다.	</summary>
	/// <param name="texture">Texture</param>
	/// <returns>Transparent Color Material</returns>
	public static Material GetMaterial(Texture texture)
	{
		int nCount = g_listMat.Count;
		while (0 < nCount)
		{
			// Walks from the back so RemoveAt does not shift entries not yet visited.
			Material mat	= g_listMat[--nCount];

			if (null == mat) g_listMat.RemoveAt(nCount);
			else if (mat.mainTexture == texture) return mat;
		}

		// One material per texture, shared by every caller; callers must not destroy or edit it
		// for a single sprite.
		Material ret		= new Material(Shader.Find("Unlit/Transparent Colored"));
		ret.mainTexture		= texture;

		g_listMat.Add(ret);

		return ret;
	}


	/// <summary>	중복되는 Shader, MaskTexture의 머티어리얼을 반환한다.	</summary>
	/// <param name="material">Material</param>
	/// <param name="shader">Shader</param>
	/// <param name="texMask">Mask Texture</param>
	/// <returns>New Material</returns>
	public static Material GetMaterial(Material material, Shader shader, Texture texMask)
	{
		int nCount = g_listMatShader.Count;
		while (0 < nCount)
		{
			Material mat	= g_listMatShader[--nCount];

			if (null == mat)			g_listMatShader.RemoveAt(nCount);
			else if (mat.shader == shader)
			{
				// A null mask matches any material with this shader, even one that already carries
				// a mask texture.
				if (null == texMask)	return mat;
				else if ((null != texMask) && (mat.GetTexture("_MaskTex") == texMask))	return mat;
			}
		}

		// Cache keys are only shader and mask; the source material's other properties are not
		// compared, so a different material with the same shader gets the cached copy.
		Material ret	= new Material(material);
		ret.shader		= shader;

		if (null != texMask)
		{
			ret.SetTexture("_MaskTex", texMask);
		}

		g_listMatShader.Add(ret);
		
		return ret;
	}
}
