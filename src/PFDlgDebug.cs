/*
 * Debug overlay that writes an FPS reading to one label every frame and, on each click, toggles a
 * second label between empty and a report of screen size and atlas count.
 */
using UnityEngine;
using System.Text;

[AddComponentMenu("PizzaHolic/UI/DlgDebug")]
public class PFDlgDebug : MonoBehaviour
{
	public QUADELORLabel uiLabelFPS;
	public QUADELORLabel uiLabelMsg;

	/// <summary>
	/// FPS
	/// </summary>
	private SIXFps m_fps = new SIXFps();
	private StringBuilder m_sb = new StringBuilder();
	private bool m_IsRender = false;

	// Use this for initialization
	void Start ()
	{
	
	}

	// Update is called once per frame
	void Update ()
	{
		m_fps.Update(Time.deltaTime);
		if(null != uiLabelFPS)
		{
			// Setting Length to zero clears the shared builder, so the per-frame text reuses it
			// instead of making a new one.
			m_sb.Length = 0;
			m_sb.Append("FPS: ");
			m_sb.Append(m_fps.GetFPS());
			uiLabelFPS.text = m_sb.ToString();
		}
	}

	void Awake ()
	{
		// Placed from an 800x480 reference layout scaled to the configured camera width.
		transform.position = EVDAZOMath.GetPosition2Camera(800.0f, 480.0f, transform.position, PFConfig.m_fSrcCameraWidth );
	}

	void OnClickDebug( GameObject go )
	{
		string str = string.Empty;
		m_IsRender = !m_IsRender;
		if(m_IsRender)
		{
			str += "Screen: "+Screen.width.ToString()+" x "+Screen.height.ToString()+"\\";
			str += "Atlas: "+EVDAZOTexturePool.Inst.GetAtlasCount().ToString()+"\\";
		}
		uiLabelMsg.text = str;
	}

}
