// Stand-in for the Google Analytics native plug-in binding: nothing is recorded or sent.
public static class GoogleAnalytics {
	public static void Initialize() { }
	public static void AddTracker(string trackerID) { }
	public static void SendIntentReferrer() { }
	public static void SendScreenName(string screenName) { }
	public static void SendEvent(string category, string action, string label, long value) { }
}
