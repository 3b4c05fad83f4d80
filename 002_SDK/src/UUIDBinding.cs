/// <summary>
/// A new random UUID string ("xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx").
/// </summary>
public static class UUIDBinding
{
	public static string CreateRandomUUID()
	{
		return System.Guid.NewGuid().ToString();
	}
}
