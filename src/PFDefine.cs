/// <summary>
/// Values shared with the server and the device.
/// </summary>
public class PFDefine
{
	/// <summary>
	/// The store sent with login (PFWebSendAuth.Login / LoginChina).
	/// </summary>
	public enum E_STORE { APPLE, GOOGLE, WINDOWS, EDITOR }

	/// <summary>
	/// Push type and notification id; the same index as the option switch PFMgrOption.E_PUSH.
	/// </summary>
	public enum ePUSH_ID { EVENT = (int)PFMgrOption.E_PUSH.Event }
}
