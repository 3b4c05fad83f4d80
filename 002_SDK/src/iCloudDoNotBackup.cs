/// <summary>
/// Marks a file or folder to be left out of the device's cloud backup. No such backup here, so
/// there is nothing to mark.
/// </summary>
public static class iCloudDoNotBackup
{
	public static void Unbackup(string path)
	{
	}
}
