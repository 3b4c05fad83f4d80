// Stand-in for the WakuWaku publisher SDK binding: Initialize does nothing.
public static class WakuWakuBinding {
	public static void Initialize(string companyID, string appID) { }
}
