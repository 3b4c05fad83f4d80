/// <summary>
/// The URL scheme that other apps use to open this one.
/// </summary>
public static class URLSchemeArgs
{
	public static string BaseURLScheme { get; set; }
}
