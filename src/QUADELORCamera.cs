/*
 * Dispatches touch and mouse input for UI. Every instance joins the static mList, sorted by camera
 * depth from highest to lowest, and only the first enabled, active instance handles events. Each
 * frame it raycasts the pointers through the cameras in that order, falling back to SceneInput
 * when nothing is hit. ProcessTouch then turns press, release and movement into SendMessage calls:
 * OnHover, OnPress, OnDrag, OnClick, OnDrop and OnSelect, with SceneInput receiving screen
 * positions instead of flags. Outside iOS and Android, the left Alt key simulates a second
 * pointer, and the selected object receives typed text as OnInput.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[AddComponentMenu("SIX/UI/Camera")]
[RequireComponent(typeof(Camera))]
public class QUADELORCamera: MonoBehaviour
{
	/// <summary>
	/// These statics are shared by all instances; Raycast, the selection setter and Update
	/// overwrite them as input is processed.
	/// </summary>
	static public Camera lastCamera;
	static public RaycastHit lastHit;
	static public Vector3 lastTouchPosition;
	static public int lastTouchID = -1;

	static List<QUADELORCamera> mList = new List<QUADELORCamera>();
	static GameObject mSel = null;
	static GameObject mDrag = null;
	
	Camera mCam;
	LayerMask mLayerMask;
	
	private bool handlesEvents { get { return eventHandler == this; } }
	
	public Camera cachedCamera { get { if (mCam == null) mCam = camera; return mCam; } }
	
	/// <summary>
	/// Currently selected game object.
	/// </summary>
	
	static public GameObject selectedObject
	{
		get
		{
			return mSel;
		}
		set
		{
			if (mSel != value)
			{
				if (mSel != null)
				{
					// The old and new objects are each notified through the camera whose culling
					// mask contains their layer. lastCamera is set first, and if no camera covers
					// the layer, no OnSelect is sent.
					QUADELORCamera beforeCam = FindCameraForLayer(mSel.layer);
					if (beforeCam != null)
					{
						lastCamera = beforeCam.mCam;
						mSel.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
					}
				}
				mSel = value;
				if (mSel != null)
				{
					QUADELORCamera nextCam = FindCameraForLayer(mSel.layer);
					if (nextCam != null)
					{
						lastCamera = nextCam.mCam;
						mSel.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		}
	}
	/// <summary>
	/// Main camera is used to perform raycasts.
	/// </summary>
	
	static public Camera mainCamera
	{
		get
		{
			QUADELORCamera cam = eventHandler;
			return (cam != null) ? cam.cachedCamera : null;
		}
	}

	/// <summary>
	/// Current input event handler.
	/// </summary>
	
	static private QUADELORCamera eventHandler
	{
		get
		{
			// Because mList is sorted by depth from highest to lowest, the first enabled, active
			// entry is the event handler.
			foreach (QUADELORCamera cam in mList)
			{
				if ( null == cam || !cam.enabled || !cam.gameObject.activeSelf )
				{
					continue;
				}
				return cam;
			}
			return null;
		}
	}

	public GameObject SceneInput;

	/// <summary>
	/// Convenience class to sort cameras by depth.
	/// </summary>
	
	static int CompareFunc (QUADELORCamera a, QUADELORCamera b) { 
		// This comparison is reversed, so a higher camera depth sorts earlier.
		if      (a.cachedCamera.depth < b.cachedCamera.depth) return  1; 
		else if (a.cachedCamera.depth > b.cachedCamera.depth) return -1; 
		return 0; 
	}

	/// <summary>
	/// Perform a raycast knowing that the collider doesn't have a raycast collider component.
	/// </summary>
	/// 
	static bool Raycast (Vector3 inPos, ref RaycastHit hit)
	{
		
		// Cameras are tried in depth order, skipping those whose viewport does not contain the
		// point; the first physics hit within the clip range and culling mask wins. On a miss,
		// lastCamera is left as the last camera tried.
		foreach (QUADELORCamera cam in mList)
		{
			if ( !cam.enabled || !cam.gameObject.activeSelf )
				continue;
			
			lastCamera = cam.cachedCamera;
			Vector3 pos = lastCamera.ScreenToViewportPoint(inPos);
			if (pos.x < 0f || pos.x > 1f || pos.y < 0f || pos.y > 1f)
				continue;
			
			Ray ray = lastCamera.ScreenPointToRay(inPos);

			if (Physics.Raycast(ray, out hit, lastCamera.farClipPlane - lastCamera.nearClipPlane, lastCamera.cullingMask))
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Find the camera responsible for handling events on objects of the specified layer.
	/// </summary>
	
	static public QUADELORCamera FindCameraForLayer (int layer)
	{
		// Example: layer 5 gives mask 32.
		int layerMask = 1 << layer;

		foreach (QUADELORCamera cam in mList)
		{
			if (cam.cachedCamera != null && (cam.mCam.cullingMask & layerMask) != 0)
				return cam;
		}
		return null;
	}
	
	public class MouseOrTouch
	{
		public Vector3           pos;			// Current position of the mouse or touch event
		public Vector2           delta;			// Delta since last update
		public Vector2			totalDelta;		// Total delta since touch or mouse event start
		public Camera            pressedCam;	// Camera that the pressed object resides under
		public GameObject        current;		// Where the mouse is hovering or the touch was started
		public GameObject        hover;			// Game object currently under the touch
		public GameObject        pressed;		// Game object that was pressed
        public bool              considerForClick;		// Temporary value used during Update() to determine clicks
        public bool             dragPanel;
    }

	Dictionary<int, MouseOrTouch> mTouches = new Dictionary<int, MouseOrTouch>();
	MouseOrTouch mMouse = new MouseOrTouch();
	MouseOrTouch mMouse2 = new MouseOrTouch();
	bool mUseMouseInput = true;

	MouseOrTouch GetTouch (int id)
	{
		MouseOrTouch touch;
		
		if (!mTouches.TryGetValue(id, out touch))
		{
			touch = new MouseOrTouch();
			mTouches.Add(id, touch);
		}
		return touch;
	}
	
	void RemoveTouch( int id )
	{
		mTouches.Remove(id);
	}

	void Awake()
	{
		// The mouse path is used on every platform except the iOS and Android players.
		mUseMouseInput = (Application.platform != RuntimePlatform.IPhonePlayer) && (Application.platform != RuntimePlatform.Android);
		if ( mUseMouseInput )
		{
			mMouse.pos = Input.mousePosition;
		}
		
		mList.Add(this);
		// The list is re-sorted on each add; a later change to a camera's depth does not reorder
		// it.
		mList.Sort(CompareFunc);
	}

	void OnDestroy()
	{
		mList.Remove(this);
	}

	void FixedUpdate()
	{
		if (Application.isPlaying && mUseMouseInput)
		{
			if (handlesEvents)
			{
				// Hover tracking for the mouse refreshes here between clicks, while Update
				// raycasts only on press, on release, or when timeScale is 0, because FixedUpdate
				// does not run when time is stopped.
				mMouse.current = Raycast(Input.mousePosition, ref lastHit) ? lastHit.collider.gameObject : null;
			}
		}
	}

	void Update()
	{
		if (!Application.isPlaying || !handlesEvents) 
			return;
		
		// mDrag is reset every frame, so at most one OnDrag goes out per frame across all
		// pointers.
		mDrag = null;

		if ( mUseMouseInput ) // editor
		{
			bool pressed = Input.GetMouseButtonDown(0);
			bool unpressed = Input.GetMouseButtonUp(0);

			lastTouchID = 0;
			lastTouchPosition = Input.mousePosition;
			mMouse.delta.x = lastTouchPosition.x - mMouse.pos.x;
			mMouse.delta.y = lastTouchPosition.y - mMouse.pos.y;

			if ( pressed || unpressed || Time.timeScale == 0f )
			{
				mMouse.current = Raycast(lastTouchPosition, ref lastHit) ? lastHit.collider.gameObject : SceneInput;
			}
			if (pressed)
			{
				// The camera under which a press began is kept, so the drag and release use it as
				// lastCamera.
				mMouse.pressedCam = lastCamera;
			}
			else if ( null != mMouse.pressed )
			{
				lastCamera = mMouse.pressedCam;
			}
			if ( mMouse.pos != lastTouchPosition )
			{
				mMouse.pos = lastTouchPosition;
			}

			ProcessTouch(mMouse, pressed, unpressed);

			// The simulated second pointer has id 1, a mirrored delta and a position 100 px left
			// of the mouse. It always targets SceneInput and is pressed with left Alt.
			lastTouchID = 1;
			mMouse2.delta = -mMouse.delta;
			mMouse2.pos.x = mMouse.pos.x - 100f;
			mMouse2.pos.y = mMouse.pos.y;

			pressed = Input.GetKeyDown(KeyCode.LeftAlt);
			unpressed = Input.GetKeyUp(KeyCode.LeftAlt);
			if (pressed)
			{
				mMouse2.pressedCam = mMouse.pressedCam;
			}
			if (pressed || unpressed || Time.timeScale == 0f)
			{
				mMouse2.current = SceneInput;
			}

			ProcessTouch(mMouse2, pressed, unpressed);
			// lastTouchID returns to -1 after the mouse pointers are processed.
			lastTouchID = -1;
		}

		if (Input.touchCount > 0)
		{
			foreach ( Touch t in Input.touches )
			{
				lastTouchID = t.fingerId;
				MouseOrTouch touch = GetTouch(lastTouchID);

				bool pressed = t.phase == TouchPhase.Began;
				bool unpressed = t.phase == TouchPhase.Canceled || t.phase == TouchPhase.Ended;

				lastTouchPosition = t.position;
				touch.delta.x = lastTouchPosition.x - touch.pos.x;
				touch.delta.y = lastTouchPosition.y - touch.pos.y;
				touch.pos = t.position;

				// Touches are raycast only on begin, on end, or while something is pressed, since
				// touches have no hover between presses.
				if (pressed || unpressed || touch.pressed != null)
					touch.current = Raycast(t.position, ref lastHit) ? lastHit.collider.gameObject : SceneInput;

				if ( pressed )
				{
					touch.pressedCam = lastCamera;
				}
				else if ( null != touch.pressed )
				{
					lastCamera = touch.pressedCam;
				}
				ProcessTouch(touch, pressed, unpressed);

				if ( unpressed )
				{
					// An ended touch drops its state, so a new finger with the same id starts
					// fresh.
					RemoveTouch(lastTouchID);
				}
			}
		}

		if (mSel != null)
		{
			string input = Input.inputString;

			// Treat the delete key as a backspace
			if (Input.GetKeyDown(KeyCode.Delete))
				input += "\b";

			// Text typed this frame, including a backspace for Delete, goes to the selected
			// object.
			if (input.Length > 0)
				mSel.SendMessage("OnInput", input, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Moves every active press onto SceneInput and sends it OnPress with the pointer position, so
	/// later drags and the release go there. The object pressed before receives no release.
	/// </summary>
	public void ChangeSceneInput()
	{
		if ( mUseMouseInput )
		{
			if ( null != mMouse.pressed )
			{
				mMouse.pressed = SceneInput;
				mMouse.pressed.SendMessage("OnPress",mMouse.pos,SendMessageOptions.DontRequireReceiver);
			}
			if ( null != mMouse2.pressed )
			{
				mMouse2.pressed = SceneInput;
				mMouse2.pressed.SendMessage("OnPress",mMouse2.pos,SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			foreach ( Touch t in Input.touches )
			{
				MouseOrTouch touch = GetTouch(t.fingerId);
				if ( null != touch.pressed )
				{
					touch.pressed = SceneInput;
					touch.pressed.SendMessage("OnPress",touch.pos,SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
	
	void ProcessTouch (MouseOrTouch touch, bool pressed, bool unpressed)
	{
		// With the mouse, when nothing is pressed and the pointer has left its hover object, that
		// object is unhovered.
		if (mUseMouseInput && touch.pressed == null && touch.hover != touch.current && touch.hover != null && touch.hover != SceneInput ) 
			touch.hover.SendMessage("OnHover", false, SendMessageOptions.DontRequireReceiver);

		if ( touch.pressed != null && touch.delta.magnitude != 0f )
		{
			bool wasConsider = touch.considerForClick; 
			touch.totalDelta += touch.delta;
			// The click threshold is 5 px for the mouse and 25 px for touches. Once totalDelta
			// exceeds it, the press can no longer count as a click.
			float threshold = (touch == mMouse) ? 5f : 25f;

			if (touch.totalDelta.magnitude > threshold)
			{
				touch.considerForClick = false;
			}
			
			if (!touch.considerForClick && mDrag == null)
			{
				if ( touch.pressed == SceneInput )
				{
					// On the frame the threshold is crossed, the accumulated totalDelta is sent,
					// so movement below the threshold is not lost; later frames send only the
					// frame delta. Example: steps of 10 px give totals 10, 20, 30, so 30 is sent,
					// then 10 per frame.
					touch.pressed.SendMessage("OnDrag", (wasConsider != touch.considerForClick) ? touch.totalDelta : touch.delta, SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					Vector3 vDelta = (wasConsider != touch.considerForClick) ? touch.totalDelta : touch.delta;
					// For objects other than SceneInput, the screen delta is converted to world
					// units through two screen-to-world points under pressedCam, and only x and y
					// are sent.
					Vector3 vSrc   = QUADELORSceneInput.GetScreen2WorldPos(touch.pressedCam, touch.pos );
					Vector3 vDst   = QUADELORSceneInput.GetScreen2WorldPos(touch.pressedCam, touch.pos+vDelta );
					Vector3 v = vDst-vSrc;
					touch.pressed.SendMessage("OnDrag", new Vector2(v.x,v.y), SendMessageOptions.DontRequireReceiver);
				}
				mDrag = touch.pressed;
			}
		}

		// When the mouse button goes down, mark the object as pressed and send out the press message
		if (pressed)
		{
			touch.pressed = touch.current;
			touch.considerForClick = true;
			// dragPanel is true unless the pressed object has a button, toggle or click-scale
			// component, or a message component with checkPressRect set.
			touch.dragPanel = _IsCheckDragPanel(touch.pressed);
			touch.totalDelta = Vector3.zero;
			if (touch.pressed != null)
			{
				if ( !mUseMouseInput )
				{
					touch.hover = touch.pressed;
				}
				if ( touch.pressed == SceneInput )
				{
					touch.pressed.SendMessage("OnPress", touch.pos, SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					touch.pressed.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		// Any press, or Escape, clears the selection; a release over the pressed object selects it
		// again.
		if (pressed || Input.GetKeyDown(KeyCode.Escape))
			selectedObject = null;
		
		// ------
		// When the mouse button goes up, unpress the selection.
		// Drag release.
		if (unpressed)
		{
			if (touch.pressed != null)
			{
				if ( touch.pressed == SceneInput )
				{
					touch.pressed.SendMessage("OnUnPress", touch.pos, SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					touch.pressed.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
				}

				if (touch.pressed == touch.current)
				{
					// mSel is assigned directly, bypassing the selectedObject setter and its
					// lastCamera update.
					mSel = touch.pressed;
					if ( touch.pressed != SceneInput )
					{
						touch.pressed.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
					}

                    //OnDrag 이벤트(drag panel)와 OnClick 이벤트가 겹치는 경우가 있어서 OnDrag를 같이 체크하도록한다.
					if ( !touch.dragPanel || (touch.dragPanel && touch.considerForClick ))
					{
						if ( touch.pressed == SceneInput )
						{
							touch.pressed.SendMessage("OnClick", touch.pos, SendMessageOptions.DontRequireReceiver);
						}
						else
						{
							touch.pressed.SendMessage("OnClick",SendMessageOptions.DontRequireReceiver);
						}
					}
				}
				else
				{
					// A release over a different object sends that object OnDrop, with the pressed
					// object as the argument.
					if ( null != touch.current && touch.pressed != SceneInput )
					{
						// drop
						touch.current.SendMessage("OnDrop", touch.pressed, SendMessageOptions.DontRequireReceiver);
					}
					if ( mUseMouseInput && touch.pressed != SceneInput )
					{
						// unhover
						touch.pressed.SendMessage("OnHover", false, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
			touch.pressed = null;
			touch.hover = null;
		}

		// ------
		// OnHover
		if ( mUseMouseInput )
		{
			// Send the hover event
			if (touch.pressed == null && touch.hover != touch.current)
			{
				touch.hover = touch.current;
				if (touch.hover != null && touch.hover != SceneInput) 
					touch.hover.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
			}
		}

		// ------
		// Simple Drag
		if ( null != touch.pressed && !touch.dragPanel && touch.pressed != SceneInput )
		{
			if ( touch.pressed != touch.current )
			{
                if ( null != touch.hover )
                {
					touch.hover = null;
					touch.pressed.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
                }
			}
			else if ( null == touch.hover )
			{
				touch.hover = touch.pressed;
				if ( touch.pressed != SceneInput )
				{
					touch.pressed.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	/// <summary>
	/// A null object, and any object without the listed components, counts as a drag panel.
	/// </summary>
	bool _IsCheckDragPanel( GameObject go )
	{
		if ( null != go )
		{
			if ( null != go.GetComponent<QUADELORButton>() || null != go.GetComponent<QUADELORToggle>() || null != go.GetComponent<QUADELORClickScale>() )
			{
				return false;
			}
			QUADELORButtonMessage buttonMsg = go.GetComponent<QUADELORButtonMessage>();
			if ( null != buttonMsg && buttonMsg.checkPressRect )
			{
				return false;
			}
		}
		return true;
	}

}
