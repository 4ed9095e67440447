/*
 * Forwards one chosen input event, selected by eMsg, to a target. It calls SendMessage with
 * functionName and this object as the argument, either on the target or on every transform under
 * it. The target defaults to this object. The static m_funcEvent hook is shared by all instances
 * and can cancel any send by returning false.
 */
using UnityEngine;

/// <summary>
/// Simple script that can be used to notify another object of a button's click event.
/// </summary>

[AddComponentMenu("SIX/UI/Button/Button Message")]
public class QUADELORButtonMessage : MonoBehaviour
{
	public enum E_MSG
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
	}
    public delegate bool OnFunc(GameObject go);

	public GameObject target;
	public string functionName;
	public E_MSG eMsg;
	public bool includeChildren = false;
	public bool checkPressRect = false;
	public static OnFunc m_funcEvent = null;

	void OnHover (bool isOver)
	{
		// Hover and press events each map to two eMsg values, chosen by the boolean argument.
		if ((isOver && eMsg == E_MSG.OnMouseOver) || (!isOver && eMsg == E_MSG.OnMouseOut))
		{
			_Send();
		}
	}
	
	void OnPress (bool isPressed)
	{
		if ((isPressed && eMsg == E_MSG.OnPress) || (!isPressed && eMsg == E_MSG.OnRelease))
		{
			_Send();
		}
	}
	
	/// <summary>
	/// Send a notification to the specified target game object.
	/// </summary>
	
	void OnClick () { if (enabled && gameObject.activeSelf && eMsg == E_MSG.OnClick) { _Send(); } }

	void _Send()
	{
		// Sending requires this component to be enabled, the object to be active itself, and a
		// function name to be set; the same check guards OnClick.
		if (enabled && gameObject.activeSelf && !string.IsNullOrEmpty(functionName))
		{
			if ( null == target )
			{
				// A missing target is replaced with this object and stays that way for later
				// sends.
				target = gameObject;
			}

			// The hook receives the sending object, not the target, and runs before any message
			// goes out.
			if ( null != m_funcEvent && false == m_funcEvent(gameObject) ) { return ; }

			if ( includeChildren )
			{
				// GetComponentsInChildren includes the target's own transform, so the target also
				// receives the message.
				Transform[] arCT = target.GetComponentsInChildren<Transform>();
				foreach( Transform t in arCT)
				{
					t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
				}
			}
			else
			{
				target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
