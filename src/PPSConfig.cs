/// <summary>
/// Static PPS settings and shared state: game id, server id, saved pay userData, login flag and log
/// level.
/// </summary>
public class PPSConfig
{
    public static string gameid = "2936";
    public static string serverid = "ppsmobile_s1"; // default server id
    public static string userData = string.Empty;

    public static bool logined = false;

    public static int logLevel;
}
