public static class UCConfig
{
	public static int gameid = 552610;   				// testing game id
	public static int cpid = 0; 					// cp key
	public static int serverid = 0; 					// server id
	public static string servername = "Topping"; 	// server name
	public static int orientation = 1;
	public static bool debugMode = false; 			// default to non-debug mode
	/// <summary>
	/// PPSGameSdk.log prints only when this is 1, so it also controls PPS call logging.
	/// </summary>
	public static int logLevel;
	public static int loginUISwitch = 1;
	public static bool enablePayHistory = false;		// don't enable pay history
	public static bool enableLogout = false; 		// don't allow logout operation in UC single sdk
	public static bool inited = false; 				// init status variable
	public static int initRetryTimes = 0; 			// init retry times variable
	
	/// <summary>
	/// PPSCallbackMessage sets PPSConfig.logined on login, not this flag.
	/// </summary>
	public static bool logined = false; 				// user login status
}
