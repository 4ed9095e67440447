/// <summary>
/// Log level values compared with UCConfig.logLevel by UMSocialSdk's logging.
/// </summary>
public class UMSocialConstants {
	public const int LOGLEVEL_ERROR = 0;
	public const int LOGLEVEL_DEBUG = 1;
}
