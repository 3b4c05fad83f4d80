/// <summary>
/// The platform's HTTP response cache. Requests here are never cached, so there is nothing to
/// clear or size.
/// </summary>
public static class URLCache
{
	public static void AllClear()
	{
	}

	public static void SetDiskCapacity(int bytes)
	{
	}

	public static void SetMemoryCapacity(int bytes)
	{
	}
}
