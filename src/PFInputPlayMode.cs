/*
 * Routes touch input on the camera2DInterior view. OnPress gives up when the map or its Furniture
 * panel is missing. Otherwise it hit-tests Furniture and then background panel 1, and resolves a
 * PFObjectBase through the hit widget's EVDAZOLayerUnity2D or the widget itself. A hit on the
 * "Interior" layer schedules OnEditMode one second later. _ResetSel runs on release, drag and zoom
 * and cancels that call, so edit mode starts only when a press is held for a full second.
 * OnEditMode opens the edit UI and passes it the widget stored at press time.
 */
using UnityEngine;

public class PFInputPlayMode : QUADELORSceneInputBase
{
	private EVDAZOLayerWidget m_widgetSelect;

	private PFObjectBase m_objSel;

	private EVDAZOCamera m_camera;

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
		m_camera = PFData.Inst.camera2DInterior;
	}

	public override void OnPress(Vector3 pos)
	{
		base.OnPress(pos);
		m_objSel = null;
		// The early return comes before CancelInvoke, so any pending edit-mode call from an
		// earlier press is left in place.
		if (!EVDAZOMap.IsValid() || null == EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.Furniture))
		{
			return;
		}
		if (null != PFUIDataMgr.m_dlgInvenInfo)
		{
			PFUIDataMgr.dlgPopupInvenItem.ShowWindow(false);
		}
		// Drops any edit-mode call scheduled by a previous press before this press may schedule a
		// new one.
		CancelInvoke();
		EVDAZOLayerUnity2D layerUnity2D = null;
		// The assignment also leaves m_widgetSelect null when both panels miss.
		if (null != (m_widgetSelect = EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.Furniture).IsCollision(QUADELORSceneInput.GetScreen2WorldPos(camera, pos), true)) || null != (m_widgetSelect = EVDAZOMap.Inst.listBGPanel[1].IsCollision(QUADELORSceneInput.GetScreen2WorldPos(camera, pos), true)))
		{
			// A widget that wraps a Unity 2D object keeps its PFObjectBase on that object, not on
			// the widget.
			layerUnity2D = ((Component)m_widgetSelect).GetComponent<EVDAZOLayerUnity2D>();
			if (null != layerUnity2D)
			{
				if (null != (m_objSel = ((Component)layerUnity2D.unity2D).GetComponent<PFObjectBase>()))
				{
					m_objSel.OnPress();
				}
			}
			else if (null != (m_objSel = ((Component)m_widgetSelect).GetComponent<PFObjectBase>()))
			{
				m_objSel.OnPress();
			}
			if (((Component)m_widgetSelect).gameObject.layer == LayerMask.NameToLayer("Interior"))
			{
				// Invoke finds the method by its string name, so renaming OnEditMode would stop
				// this call without a compile error.
				Invoke("OnEditMode", 1f);
			}
		}
		// The Delivery panel is checked last. A hit there replaces m_objSel from the earlier checks;
		// the widget held for edit mode stays.
		EVDAZOLayerWidget widgetDelivery;
		if (null != (widgetDelivery = EVDAZOMap.Inst.FindPanel(EVDAZOMap.E_PANEL.Delivery).IsCollision(QUADELORSceneInput.GetScreen2WorldPos(camera, pos), true)) && null != (m_objSel = ((Component)widgetDelivery).GetComponent<PFObjectBase>()))
		{
			m_objSel.OnPress();
		}
		PFUIDataMgr.CloseUI();
		m_camera.ResetMoving();
	}

	public override void OnUnPress(Vector3 pos)
	{
		base.OnUnPress(pos);
		_ResetSel();
	}

	public override void OnClick(Vector3 pos)
	{
		if (null != m_objSel)
		{
			m_objSel.OnClick();
		}
	}

	public override void OnDbClick(Vector3 pos)
	{
		// During a tutorial, the double-click zoom is allowed only for the EditMode tutorial type.
		if (!(null != m_objSel) && !m_camera.IsAnimate() && (!PFMgr.Inst.m_Tutorial.play || PFMgr.Inst.m_Tutorial.type == E_TUTORIAL_TYPE.EditMode))
		{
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
		// Unlike the functionality view, zooming here releases the pressed object and cancels a
		// pending edit mode.
		_ResetSel();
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
			Vector3 checkMove = m_camera.GetCheckMove(screen2WorldPos - screen2WorldPos2);
			_ResetSel();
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

	private void OnEditMode()
	{
		// Proceeds only when m_Friend.index is the string "0" and either no tutorial is playing or
		// the playing tutorial is of type EditMode.
		if ("0" != PFMgr.Inst.m_Friend.index || (PFMgr.Inst.m_Tutorial.type != E_TUTORIAL_TYPE.EditMode && PFMgr.Inst.m_Tutorial.play))
		{
			return;
		}
		PFUIDataMgr.dlgMainUI.OnClickEdit(null);
		PFData.Inst.inputEditMode.Select(m_widgetSelect);
		// Adds 1 to the EditMode quest log after edit mode opens.
		PFMgr.Inst.m_Quest.Update(E_Log.EditMode, 0, 1);
	}

	private void _ResetSel()
	{
		if (null != m_objSel)
		{
			m_objSel.OnUnPress();
		}
		// CancelInvoke with no arguments cancels every Invoke pending on this behaviour, including
		// OnEditMode.
		CancelInvoke();
	}
}
