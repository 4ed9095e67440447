using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// EVDAZOLayerSpriteRenderer class.
/// </summary>
[AddComponentMenu("SIX/2D/Layer/SpriteRenderer")]
[ExecuteInEditMode]
public class EVDAZOLayerSpriteRenderer : EVDAZOLayerWidget
{
	#region enum, struct

	/// <summary>
	/// E_SHADER class.
	/// </summary>
	public enum E_SHADER
	{
		Normal = 0,
		Color,
		Mask,
		ColorMask,
		Additive,
		GrayScale,
		/// <summary>
		/// Total is no real shader; it is assigned as a placeholder so that setting the real value
		/// afterwards always counts as a change.
		/// </summary>
		Total,
	}

	/// <summary>
	/// S_Replace struct.
	/// </summary>
	public struct S_Replace
	{
		public string strReplace;
		public string strReplaceType;
	}

#endregion enum

	/// <summary>
	/// The com node.
	/// </summary>
	public class CompNode : IComparer<EVDAZOLayerSRNode>
	{
	    public int Compare(EVDAZOLayerSRNode lhs, EVDAZOLayerSRNode rhs)
	    {
			// Orders nodes by ascending sorting order; equal orders compare as equal, and
			// List.Sort is not stable, so their relative order is not fixed.
			if (lhs.m_nSortingOrder > rhs.m_nSortingOrder)
				return 1;

			if (lhs.m_nSortingOrder < rhs.m_nSortingOrder)
				return -1;
            
           	return 0;
		}
	}

	// 쉐이더 종류
	[SerializeField]
	private E_SHADER m_eShader;

	// Atlas it will use
	[SerializeField]
	private EVDAZOAtlas m_atlas;

	// An animator that will animate this sprite renderer
	[SerializeField]
	private Animator m_animator;

	// replace array
	[SerializeField]
	private string[] m_strReplace;

	// replaceType array
	[SerializeField]
	private string[] m_strReplaceType;

	// Animation frame rate. Higher values require more frequent node updates.
	[SerializeField]
	private int m_nAnimationFPS = 60;

	// flip
	[SerializeField]
	private bool m_IsFlip;

	// Node list
	private List<EVDAZOLayerSRNode> m_listNode = new List<EVDAZOLayerSRNode>();

	// Dictonary
	private Dictionary<string, S_Replace> m_hashReplace = new Dictionary<string, S_Replace>();

	// 로컬 포스
	private Vector3 m_vLocalPos = Vector3.zero;

	// mask texture
	private Texture m_texMask;

	// 선택된 모션
	private int m_nMotion = -1;

	// 선택된 방향
	private int m_nDirection = -1;

	// 선택된 애니 방향
	private int m_nAniDirection = -1;

	// 업데이트 노드 시간
	private float m_fUpdateNodeTime;

	// 업데이트 노드 틱
	private float m_fUpdateNodeTick;

	// 에니메이터 스피드
	private float m_fAnimatorSpeed = 1.0f;

	// 타임 스케일
	private float m_fTimeScale = 1.0f;

	/// <summary>
	/// Gets or sets the atlas.
	/// </summary>
	/// <value>The atlas.</value>
	public EVDAZOAtlas atlas
	{
		get { return m_atlas; }
		set 
		{ 
			if(value != m_atlas)
			{
				m_atlas = value;

				// With no atlas the material is cleared as well, and every node gets the same
				// atlas.
				material = (null != m_atlas) ? m_atlas.material : null;

				for(int nIdx = 0; nIdx < m_listNode.Count; nIdx++) 
				{
					m_listNode[nIdx].atlas = value;
				}
			}
		}
	}

	/// <summary>
	/// Gets or sets the replace.
	/// </summary>
	/// <value>The replace.</value>
	public string[] replace
	{
		get { return m_strReplace; }
		set 
		{ 
			m_strReplace = value;
			for(int nIdx = 0; nIdx < m_listNode.Count; nIdx++) 
			{
				m_listNode[nIdx].replace = value;
			}
		}
	}

	/// <summary>
	/// Gets or sets the type of the replace.
	/// </summary>
	/// <value>The type of the replace.</value>
	public string[] replaceType
	{
		get { return m_strReplaceType; }
		set 
		{ 
			m_strReplaceType = value;
			for(int nIdx = 0; nIdx < m_listNode.Count; nIdx++) 
			{
				m_listNode[nIdx].replaceType = value;
			}
		}
	}

	/// <summary>
	/// Gets the hash replace.
	/// </summary>
	/// <value>The hash replace.</value>
	public Dictionary<string, S_Replace> hashReplace
	{
		get { return m_hashReplace; }
	}

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="EVDAZOLayerSpriteRenderer"/> flip.
	/// </summary>
	/// <value><c>true</c> if flip; otherwise, <c>false</c>.</value>
	public bool flip 
	{
		get { return m_IsFlip; }
		set 
		{ 
			if(m_IsFlip != value) 
			{ 
				m_IsFlip = value;
				m_IsChanged = true;

				MakePixelPerfect();
			}
		}
	}

	/// <summary>
	/// Gets or sets the animation FPS.
	/// </summary>
	/// <value>The animation FPS.</value>
	public int animationFPS
	{
		get { return m_nAnimationFPS; }
		set 
		{ 
			if (m_nAnimationFPS != value)
			{
				// An FPS of zero gives an infinite interval, so isUpdateNode never fires; the tick
				// is preset to the interval so the next check fires at once.
				m_fUpdateNodeTime = 1.0f / value;
				m_nAnimationFPS = value;
				m_fUpdateNodeTick = m_fUpdateNodeTime;
			}
		}
	}

	/// <summary>
	/// Gets the size of the real.
	/// </summary>
	/// <value>The size of the real.</value>
	public Vector2 realSize
	{
		get { return Vector2.zero; }
	}

	/// <summary>
	/// Gets or sets the tex mask.
	/// </summary>
	/// <value>The tex mask.</value>
	public virtual Texture texMask
    {
        get{ return m_texMask; }
        set
        {
			// With the Normal shader no mask is kept. Otherwise the shader is briefly set to Total
			// and then back, so the material is rebuilt with the new mask.
			if(E_SHADER.Normal == m_eShader)
			{
				m_texMask = null;
			}
			else
			{
				E_SHADER eTmp = shader;
				shader = E_SHADER.Total;
				m_texMask = value;
				shader = eTmp;
			}
		}
	}

	/// <summary>
	/// Gets or sets the shader.
	/// </summary>
	/// <value>The shader.</value>
	public E_SHADER shader
	{
		get { return m_eShader; }
		set
		{
			if (m_eShader != value)
			{
				Material matOld = m_matInst;
				string strShader = string.Empty;

				Shader shader;

				bool IsTransparentColor = false;
				if(null != material)
				{
					// The shader family is picked from the current material's shader name; the
					// Transparent Color+Alpha shader selects the EVDAZO variants.
					if("EVDAZO/Transparent Color+Alpha" == material.shader.name)	IsTransparentColor = true;
				}
				
				m_matInst = null;
				
				m_eShader = value;
				switch (m_eShader)
				{
				case E_SHADER.Normal: break;

				case E_SHADER.Color:
					if(IsTransparentColor) strShader = "EVDAZO/Transparent ColorOnly";
					else strShader = "Unlit/Transparent Colored (Color)";
					break;
				
				case E_SHADER.Mask:
					if(IsTransparentColor) strShader = "EVDAZO/Transparent Color+Mask";
					else strShader = "Unlit/Transparent Colored (Mask)";
					break;

				case E_SHADER.ColorMask:
					if(IsTransparentColor) strShader = "EVDAZO/Transparent ColorMask";
					else strShader = "Unlit/Transparent Colored (ColorMask)";
					break;
				
				case E_SHADER.Additive:
					strShader = "EVDAZO/Additive";
					break;
				
				case E_SHADER.GrayScale:
					strShader = "EVDAZO/GrayScale";
					break;
				}
				
				if (string.IsNullOrEmpty(strShader) == false)
				{
					if(null != (shader = Shader.Find(strShader)))
					{
						// The Color variant is built without a mask texture; all other variants
						// take texMask. Materials come from the atlas when there is one, otherwise
						// from the current material.
						m_matInst = (null != m_atlas) ? m_atlas.GetMaterial(shader, (E_SHADER.Color == m_eShader) ? null : texMask) : EVDAZOUnity2D.GetMaterial(material, shader, (E_SHADER.Color == m_eShader) ? null : texMask);
					}
				}
				
				if (m_matInst != matOld)
				{
					if (null != m_Panel)
					{
						// The old material is put back briefly so the panel removes this widget
						// under the material it was registered with, then the new one is restored.
						Material mat = m_matInst;
						m_matInst = matOld;
						m_Panel.RemoveWidget(this);
						m_Panel = null;
						m_matInst = mat;
					}
					
					_CreatePanel();
				}
			}
		}
	}

	/// <summary>
	/// Gets the position.
	/// </summary>
	/// <value>The position.</value>
	public override Vector3 position
	{ 
		get { return cachedTransform.position - m_vLocalPos; }
	}

	/// <summary>
	/// Gets the rect.
	/// </summary>
	/// <value>The rect.</value>
	public override Rect rect
	{
		get
		{
			if (m_IsGetRect == true)
			{
				// With no active node the extents stay at MaxValue/MinValue, giving a rect with a
				// huge negative width and height.
				Vector2 vMin = new Vector2(float.MaxValue, float.MaxValue); 
				Vector2 vMax = new Vector2(float.MinValue, float.MinValue);

				for(int nIdx = 0; nIdx < m_listNode.Count; nIdx++)
				{
					if(m_listNode[nIdx].m_IsActive == false) continue;
					Rect rc = m_listNode[nIdx].GetRect();
					vMin.x = Mathf.Min(vMin.x, rc.xMin);
					vMin.y = Mathf.Min(vMin.y, rc.yMin);
					vMax.x = Mathf.Max(vMax.x, rc.xMax);
					vMax.y = Mathf.Max(vMax.y, rc.yMax);
				}

				m_rc.x = vMin.x;
				m_rc.y = vMin.y;
				m_rc.width = vMax.x - vMin.x;
				m_rc.height = vMax.y - vMin.y;

				m_IsGetRect = false;
			}
			
			return m_rc; 
		}
	}

	/// <summary>
	/// Gets or sets the animator.
	/// </summary>
	/// <value>The animator.</value>
	public Animator animator
	{
		get { return m_animator; }
		set { m_animator = value; }
	}

	/// <summary>
	/// Sets the local position.
	/// </summary>
	/// <value>The local position.</value>
	public Vector3 localPos
	{
		set { if (m_vLocalPos != value) m_vLocalPos = value; }
	}

	/// <summary>
	/// Gets a value indicating whether this <see cref="EVDAZOLayerSpriteRenderer"/> is end animation.
	/// </summary>
	/// <value><c>true</c> if this instance is end animation; otherwise, <c>false</c>.</value>
	public bool isEndAnimation
	{ 
		// Only layer 0 is read. The current state counts as finished once its normalized time
		// reaches one.
		get { if (null != m_animator && !isInTransition) { AnimatorStateInfo objInfo = m_animator.GetCurrentAnimatorStateInfo(0); if (1.0f <= objInfo.normalizedTime) return true; } return false; }
	}

	/// <summary>
	/// Gets the loop count.
	/// </summary>
	/// <value>The loop count.</value>
	public int loopCount
	{
		// A normalized time of 2.4 gives a loop count of 2.
		get { if (null != m_animator && !isInTransition) { AnimatorStateInfo objInfo = m_animator.GetCurrentAnimatorStateInfo(0); return Mathf.FloorToInt(objInfo.normalizedTime); } return 0; }
	}

	/// <summary>
	/// Gets a value indicating whether this instance is in transition.
	/// </summary>
	/// <value><c>true</c> if this instance is in transition; otherwise, <c>false</c>.</value>
	public bool isInTransition 
	{ 
		get { if (null != m_animator) return m_animator.IsInTransition(0); return false; }
	}

	/// <summary>
	/// Gets or sets the sel motion.
	/// </summary>
	/// <value>The sel motion.</value>
	public int selMotion
	{
		get { return m_nMotion; }
		set { if(m_nMotion != value) { m_nMotion = value; if(null != m_animator) m_animator.SetInteger("Motion", m_nMotion); } }
	}
	
	/// <summary>
	/// Gets or sets the sel direction.
	/// </summary>
	/// <value>The sel direction.</value>
	public int selDirection
	{
		get { return m_nDirection; }
		set 
		{ 
			if(m_nDirection != value)
			{
				bool IsFlip = false;
				m_nDirection = value;

				// Right-facing and left-facing pairs share animator directions 0 and 1 and are
				// told apart by the horizontal flip. Other directions return early, but
				// m_nDirection has already been stored.
				switch((EVDAZOMath.E_DIR)m_nDirection)
				{
				case EVDAZOMath.E_DIR.RightDown:
					m_nAniDirection = 0;
					IsFlip = false;
					break;
				case EVDAZOMath.E_DIR.RightUp:
					m_nAniDirection = 1;
					IsFlip = true;
					break;
				case EVDAZOMath.E_DIR.LeftUp:
					m_nAniDirection = 1;
					IsFlip = false;
					break;
				case EVDAZOMath.E_DIR.LeftDown:
					m_nAniDirection = 0;
					IsFlip = true;
					break;
				default:
					return; // no flip and no animator direction set
				}
				
				if(null != m_animator) m_animator.SetInteger("Direction", m_nAniDirection);				
				flip = IsFlip;
			}
		}
	}

	/// <summary>
	/// Gets the sel ani direction.
	/// </summary>
	/// <value>The sel ani direction.</value>
	public int selAniDirection
	{
		get { return m_nAniDirection; }
	}

	/// <summary>
    /// Gets a value indicating whether this instance is update node.
    /// </summary>
    /// <value><c>true</c> if this instance is update node; otherwise, <c>false</c>.</value>
	public bool isUpdateNode
	{
		get 
		{ 
			bool IsResult = false;
			// Reading this property has a side effect: when it returns true it resets the tick, so
			// only one caller per interval sees true.
			if (m_fUpdateNodeTime <= m_fUpdateNodeTick)
			{
				m_fUpdateNodeTick = 0.0f;
				IsResult = true;						
			}
			return IsResult;
		}
	}

#region member function

	/// <summary>
	/// Raises the enable event.
	/// </summary>
    public override void OnEnable()
	{
		base.OnEnable();

		if(null != m_animator)
		{
			// Values are pushed again only after both motion and direction have been chosen, since
			// the animator may have lost them while disabled.
			if(-1 != m_nMotion && -1 != m_nAniDirection)
			{
				m_animator.SetInteger("Motion", m_nMotion);
				m_animator.SetInteger("Direction", m_nAniDirection);
			}
		}

		m_fUpdateNodeTick = m_fUpdateNodeTime;
	}
	
    /// <summary>
	/// Raises the disable event.
	/// </summary>
	public override void OnDisable()
	{
		base.OnDisable();
	}

	/// <summary>
    /// Awake this instance.
    /// </summary>
    public override void Awake()
	{
		base.Awake();

		m_fUpdateNodeTime = 1.0f / m_nAnimationFPS;

		this._SearchSpriteRenderer(cachedTransform);
		// Nodes are sorted once here, so vertex order follows the sorting order of the child
		// SpriteRenderers found at Awake.
		m_listNode.Sort(new CompNode());
	}

	/// <summary>
	/// Raises the re start event.
	/// </summary>
    protected override void OnStart() 
	{ 
		// The shader is first set to Total, so the setter always sees a change and builds the
		// material on start.
		if(m_eShader != E_SHADER.Total)
		{
			E_SHADER eTmp = m_eShader;
			m_eShader = E_SHADER.Total;
			this.shader = eTmp;
		}
	}
	
	/// <summary>
	/// Raises the update event.
	/// </summary>
    /// <returns>The update.</returns>
    public override bool OnUpdate()
	{
		return false;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
    public override void Update() 
    { 
    	// The tick uses the raw deltaTime, so node updates keep their rate even when TIME_SCALE is
    	// zero.
    	m_fUpdateNodeTick += Time.deltaTime;

		if(null != m_animator)
		{
			if(m_fTimeScale != EVDAZOLayerWidget.TIME_SCALE)
			{
				// When TIME_SCALE drops to zero the animator speed is saved and set to zero; any
				// later non-zero scale restores that saved speed rather than scaling it.
				if(EVDAZOLayerWidget.TIME_SCALE == 0.0f)
				{
					m_fAnimatorSpeed = m_animator.speed;
					m_animator.speed = 0.0f;
				}
				else
				{
					m_animator.speed = m_fAnimatorSpeed;
				}

				m_fTimeScale = EVDAZOLayerWidget.TIME_SCALE;
			}
		}

		base.Update(); 
	}

	/// <summary>
	/// Updates the node.
	/// </summary>
    public void UpdateNode()
    {
		for(int nIdx = 0; nIdx < m_listNode.Count; nIdx++) 
		{
			if(m_listNode[nIdx].Update())
			{
				m_IsUpdateDepth = true;
			}
		}
    }

    /// <summary>
    /// Makes the pixel perfect.
    /// </summary>
	public override void MakePixelPerfect() 
    {
		Vector3 vScale = Vector3.one;

		// Flipping mirrors the whole widget by setting the local X scale to -1, and it always
		// resets the scale to one.
		if(m_IsFlip) vScale.x = -1.0f;

		cachedTransform.localScale = vScale;
	}

	/// <summary>
	/// Transforms the verts.
	/// </summary>
	/// <param name="widgetToPanel">Widget to panel.</param>
    public override void TransformVerts(Matrix4x4 widgetToPanel)
    {
    	if (null == m_listRtpVerts)	m_listRtpVerts = new List<Vector3>();
    	else m_listRtpVerts.Clear();
    	
    	if (null != m_listVerts)
    	{
    		if (0 < m_listVerts.Count)
    		{
				int nIdx = -1;

				for (int nVtx = 0; nVtx < m_listVerts.Count; nVtx++)
				{
					// Every four vertices form one quad of the next active node, matching the
					// order OnFill emits, so inactive nodes are skipped here the same way.
					if(0 == nVtx % 4) { do { nIdx++; } while (m_listNode[nIdx].m_IsActive == false); }
	    			Vector3 v = m_listVerts[nVtx];
	    			Vector3 v2 = m_listNode[nIdx].cachedTransform.localToWorldMatrix.MultiplyPoint3x4(v);
	    			// The original depth is kept; only x and y come from the node transform.
	    			v2.z = v.z;

	    			m_listRtpVerts.Add(v2);
	    		}
    		}
    	}
    }

    /// <summary>
    /// Raises the fill event.
    /// </summary>
    public override void OnFill(List<Vector3> verts, List<Vector2> uvs, List<Color32> cols, List<Vector2> uvs2)
    {
    	for(int nIdx = 0; nIdx < m_listNode.Count; nIdx++)
    	{
    		if (m_listNode[nIdx].m_IsActive)
    		{
    			m_listNode[nIdx].Fill(verts, uvs, cols);
    		}
    	}
    }

    /// <summary>
    /// Resets the replace.
    /// </summary>
    public void ResetReplace()
    {
    	for(int nIdx = 0; nIdx < m_listNode.Count; nIdx++)
    	{
    		m_listNode[nIdx].hashReplace.Clear();
    	}
    }

#endregion member function
	
#region EXTRA
	
	/// <summary>
	/// Finds the sprite renderer.
	/// </summary>
	/// <returns>The sprite renderer.</returns>
	/// <param name="strName">String name.</param>
    public GameObject FindSpriteRenderer(string strName)
    {
    	foreach(EVDAZOLayerSRNode srNode in m_listNode)
    	{
    		if (srNode.cachedTransform.name == strName) return srNode.cachedTransform.gameObject;
    	}
    	
    	return null;
    }

	/// <summary>
	/// Searchs the sprite renderer.
	/// </summary>
	/// <param name="tm">Tm.</param>
	private void _SearchSpriteRenderer(Transform tm)
    {
    	// check this transform, then its children
        SpriteRenderer r = tm.GetComponent<SpriteRenderer>();
        if (null != r)
        {
        	EVDAZOLayerSRNode srNode = new EVDAZOLayerSRNode();
        	srNode.m_layerSR = this;
        	srNode.spriteRenderer = r;
        	srNode.atlas = m_atlas;
        	srNode.replace = m_strReplace;
        	srNode.replaceType = m_strReplaceType;
        	m_listNode.Add(srNode);
        }
        
        // The search is depth-first with the parent before its children, and it includes this
        // object itself.
        for (int nIdx = 0; nIdx < tm.childCount; nIdx++)
			this._SearchSpriteRenderer(tm.GetChild(nIdx));
    }	

#endregion
}
