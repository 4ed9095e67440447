/*
 * Routes touch input on the camera2DFunctionality view to map objects and the camera. OnPress
 * hit-tests the Object2st panel, then background panel 1, and stores what it hit: a PFObjectBase,
 * or else a PFObjectPlantUnit found on the widget or its parent. It forwards the press to that
 * object. OnClick and _ResetSel later act on whichever of the two fields is set, and at most one
 * of them is non-null. Double-click toggles the zoom, and drag pans the camera and releases the
 * pressed object.
 */
using UnityEngine;

public class PFInputFunctionality : QUADELORSceneInputBase
{
	private EVDAZOCamera m_camera;

	private PFObjectBase m_objSel;

	private PFObjectPlantUnit m_objSelPlant;

	/// <summary>
	/// Hides the base member and reads or writes the static EVDAZOCamera.current, so each input
	/// class that does this shares one camera value.
	/// </summary>
	public new Camera camera
	{
		set
		{
			EVDAZOCamera.current = value;
		}
		get
		{
			return EVDAZOCamera.current;
		}
	}

	public override void Start()
	{
		base.Start();
		// Every handler below dereferences m_camera, so input that arrives before Start would find
		// it null.
		m_camera = PFData.Inst.camera2DFunctionality;
	}

	public override void OnEnable()
	{
		base.OnEnable();
	}

	public override void OnDisable()
	{
		base.OnDisable();
	}

	public override void OnPress(Vector3 pos)
	{
		base.OnPress(pos);
		if (null != PFUIDataMgr.m_dlgInvenInfo)
		{
			PFUIDataMgr.dlgPopupInvenItem.ShowWindow(false);
		}
		Vector3 screen2WorldPos = QUADELORSceneInput.GetScreen2WorldPos(((Component)m_camera).camera, pos);
		EVDAZOLayerWidget widget = null;
		// Both fields are cleared before hit-testing, so a press on empty space leaves nothing for
		// OnClick to act on.
		m_objSel = null;
		m_objSelPlant = null;
		// The second test runs only if Object2st misses. It converts the point with the current
		// camera, while the first test uses m_camera's own camera.
		if (null != (widget = EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.Object2st).IsCollision(screen2WorldPos, true)) || null != (widget = EVDAZOMap.Inst.listBGPanel[1].IsCollision(QUADELORSceneInput.GetScreen2WorldPos(camera, pos), true)))
		{
			m_objSel = ((Component)widget).gameObject.GetComponent<PFObjectBase>();
			if (null != m_objSel)
			{
				m_objSel.OnPress();
			}
			else
			{
				m_objSelPlant = ((Component)widget).gameObject.GetComponent<PFObjectPlantUnit>();
				if (null == m_objSelPlant)
				{
					// Falls back to the parent transform when the plant component is not on the
					// hit widget itself.
					m_objSelPlant = ((Component)widget.cachedTransform.parent).GetComponent<PFObjectPlantUnit>();
				}
				if (null != m_objSelPlant)
				{
					m_objSelPlant.OnPress();
				}
			}
		}
		// These two calls run whether or not anything was hit.
		PFUIDataMgr.CloseUI();
		m_camera.ResetMoving();
	}

	public override void OnUnPress(Vector3 pos)
	{
		base.OnUnPress(pos);
		// _ResetSel only sends OnUnPress and leaves both fields set, so a click that follows the
		// release still reaches the pressed object.
		_ResetSel();
	}

	public override void OnClick(Vector3 pos)
	{
		if (null != m_objSel)
		{
			m_objSel.OnClick();
		}
		else if (null != m_objSelPlant)
		{
			m_objSelPlant.OnClickPlant();
		}
	}

	public override void OnDbClick(Vector3 pos)
	{
		if (!(null != m_objSel) && !(null != m_objSelPlant) && !m_camera.IsAnimate() && !PFMgr.Inst.m_Tutorial.play)
		{
			// Only an exact match with m_fDefault counts as the default zoom. With a current size
			// of 5 and a max of 8, the delta passed is 3. Any other size zooms back toward the
			// default.
			if (m_camera.m_fDefault == camera.orthographicSize)
			{
				m_camera.Zoom(pos, m_camera.m_fMaxZoom - camera.orthographicSize, true);
			}
			else
			{
				m_camera.Zoom(pos, m_camera.m_fDefault - camera.orthographicSize, true);
			}
		}
	}

	public override void OnZoom(Vector3 center, float delta)
	{
		m_camera.Zoom(center, delta, true);
	}

	public override void OnDrag(Vector3 pos, Vector2 delta)
	{
		base.OnDrag(pos, delta);
		if (!PFMgr.Inst.m_Tutorial.play)
		{
			Vector3 deltaPos = delta;
			Vector3 screen2WorldPos = QUADELORSceneInput.GetScreen2WorldPos(((Component)m_camera).camera, pos);
			Vector3 screen2WorldPos2 = QUADELORSceneInput.GetScreen2WorldPos(((Component)m_camera).camera, pos + deltaPos);
			// The vector runs from the dragged world point back to the start point, so the camera
			// moves against the finger. GetCheckMove then adjusts it.
			Vector3 checkMove = m_camera.GetCheckMove(screen2WorldPos - screen2WorldPos2);
			_ResetSel();
			// While the finger is down the camera is placed at an absolute position. Otherwise the
			// move is passed as a delta.
			if (m_IsPressed)
			{
				m_camera.SetMove(m_camera.cachedTransform.position + checkMove);
			}
			else
			{
				m_camera.Move(checkMove);
			}
		}
	}

	private void _ResetSel()
	{
		if (null != m_objSel)
		{
			m_objSel.OnUnPress();
		}
		else if (null != m_objSelPlant)
		{
			m_objSelPlant.OnUnPress();
		}
	}
}
