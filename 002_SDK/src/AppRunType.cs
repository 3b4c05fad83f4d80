/// <summary>
/// App.runType values named by the code (LocaleSettings type index).
/// </summary>
public static class AppRunType
{
	public const int ROGUE = 0;
}
