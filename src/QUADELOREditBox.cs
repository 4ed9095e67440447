/*
 * Lets the player edit a label's text while this game object is the camera's selected object. On
 * iPhone and Android, selecting opens the touch keyboard, which Update polls until it is done. On
 * other platforms, typed characters arrive through OnInput, IME composition is turned on, and the
 * label shows the text plus caratChar. A submitted line sends OnSubmit to the game object and
 * deselects the box.
 */
using UnityEngine;

[AddComponentMenu("SIX/UI/Input/EditBox")]
public class QUADELOREditBox : MonoBehaviour
{
	public QUADELORLabel	label;
	public int			maxChars;
	public TouchScreenKeyboardType eInput;

	TouchScreenKeyboard mKeyboard;
	public string caratChar="l";
	/// <summary>
	/// Working copy of the text without the caret; while selected, the label's text carries the
	/// caret.
	/// </summary>
	string mText  = string.Empty;

	/// <summary>
	/// Text that's being edited.
	/// </summary>

	public string text
	{
		get
		{
			// While selected, returns the working copy so the caret is not included.
			return (selected) ? mText: (label != null ? label.text : string.Empty);
		}
		set
		{
			mText = value;

			if (label != null)
			{
				label.encoding = false;
				label.text = selected ? value + caratChar : value;
				label.showLastPasswordChar = selected;
			}
		}
	}

	/// <summary>
	/// Whether the box is currently selected.
	/// </summary>

	public bool selected
	{
		get
		{
			return QUADELORCamera.selectedObject == gameObject;
		}
		set
		{
			// Clearing only takes effect when this box is the selected one, so it never deselects
			// another object.
			if (!value && QUADELORCamera.selectedObject == gameObject)
			{
				QUADELORCamera.selectedObject = null;
			}
			else if (value)
			{
				QUADELORCamera.selectedObject = gameObject;
			}
		}
	}
	void Awake ()
	{
		if (label == null) label = GetComponentInChildren<QUADELORLabel>();

		if (label != null)
		{
			label.encoding = false;
			label.multiLine = false;
		}
	}
	private void OnSelect (bool isSelected)
	{
		if (label != null && enabled && gameObject.activeSelf)
		{
			if (isSelected)
			{
				mText = label.text;

				if (Application.platform == RuntimePlatform.IPhonePlayer				
					|| Application.platform == RuntimePlatform.Android
					)
				{
					mKeyboard = TouchScreenKeyboard.Open(mText, eInput, false, false, label.password);
				}
				else
				{
					label.text = mText + caratChar;
					label.showLastPasswordChar = isSelected;					
					Input.imeCompositionMode = IMECompositionMode.On;
					var t = label.cachedTransform;
					// Places the IME composition window at the screen point of the label's pivot
					// offset, raised by relativeSize.y.
					var pos = (Vector3)label.pivotOffset;
					pos.y += label.relativeSize.y;
					pos = t.TransformPoint(pos);
					Input.compositionCursorPos = QUADELORCamera.lastCamera.WorldToScreenPoint(pos);
				}
			}
			else if (null != mKeyboard)
			{
				mKeyboard.active = false;
			}
			else
			{
				label.text = mText;
				label.showLastPasswordChar = isSelected;
				Input.imeCompositionMode = IMECompositionMode.Off;					
			
			}
		}
	}

	private void Update ()
	{
		if (null != mKeyboard)
		{
			mText = mKeyboard.text;
			UpdateLabel();

			// Keyboard closed: submit once and deselect; clearing mKeyboard stops further polling.
			if (mKeyboard.done)
			{
				mKeyboard = null;
				gameObject.SendMessage("OnSubmit", SendMessageOptions.DontRequireReceiver);
				selected = false;
			}
		}
	}

	private void OnPaste (string input) { text = input; }

	void OnInput (string input)
	{
		if (selected && enabled && gameObject.activeSelf)
		{

			// Mobile text comes from the touch keyboard in Update, so characters arriving here are
			// ignored.
			if (Application.platform == RuntimePlatform.Android		
				|| Application.platform == RuntimePlatform.IPhonePlayer
			)
				return;
			
			for (int i = 0; i < input.Length; ++i)
			{
				char c = input[i];

				if (c == '\b') // Backspace
				{
					// Backspace on empty text does nothing.
					if (mText.Length > 0)
					{
						mText = mText.Substring(0, mText.Length - 1);
					}
				}
				else if (c == '\r' || c == '\n')
				{
					// Enter submits and returns at once, so any characters after it in the same
					// input are dropped.
					gameObject.SendMessage("OnSubmit", SendMessageOptions.DontRequireReceiver);
					selected = false;
					return;
				}
				else
				{
					mText += c;
				}
			}

			UpdateLabel();
		}
	}

	void UpdateLabel ()
	{
		// A maxChars of zero or less means no limit; e.g. 5 cuts "abcdefg" to "abcde". The label
		// must be set, as it is used without a null check.
		if (maxChars > 0)
		{
			if (mText.Length > maxChars)
				mText = mText.Substring(0, maxChars);
		}
		// Pending IME composition text is shown between the text and the caret but is not stored
		// in mText.
		label.text = selected ? mText + Input.compositionString + caratChar : mText;
		label.showLastPasswordChar = selected;
	}
}
