/// <summary>
/// The string-extension form of SIXCommon's parsers, as PFWebRecvQueue calls them.
/// </summary>
public static class SIXCommonExtension
{
	public static int TryToParserInt(this string value)
	{
		return SIXCommon.TryToParserInt(value);
	}

	public static System.DateTime TryToParserDate(this string value)
	{
		return SIXCommon.TryToParserDate(value);
	}
}
