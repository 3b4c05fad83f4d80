// Stand-in for Code Stage Anti-Cheat's ObscuredTypes namespace: imported by StartupDownload.cs, nothing of it is used.
namespace CodeStage.AntiCheat.ObscuredTypes {
	internal static class ObscuredTypes { }
}
