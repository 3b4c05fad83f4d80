// Stand-in for the Lobi REC SDK native bridge: recording is not supported here, nothing is captured.
namespace Beltelio.Lobi.SDK {
	public static class LobiRecBridge {
		public enum LiveWipeStatus {
			None,
			InCamera,
		}

		/// <summary>
		/// Always false in this stub; the real bridge reports true on devices that can record.
		/// </summary>
		public static bool IsSupported() { return false; }
		public static bool IsCapturing() { return false; }
		public static void StartCapturing() { }
		public static void StopCapturing() { }
		public static void SetCapturePerFrame(int n) { }
		public static void SetMicEnable(bool enable) { }
		public static void SetMicVolume(float volume) { }
		public static void SetGameSoundVolume(float volume) { }
		public static void SetLiveWipeStatus(LiveWipeStatus status) { }
		public static void SetWipePositionX(float x) { }
		public static void SetWipePositionY(float y) { }
		public static void SetWipeSquareSize(int size) { }
		public static void PresentLobiPost(string title, string description, long score, string category) { }
		public static void PresentLobiPlay() { }
	}
}
