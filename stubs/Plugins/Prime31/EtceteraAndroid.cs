// Stand-in for Prime31 Etcetera (Android): the native progress dialog; there is none here, so show/hide do nothing.
public static class EtceteraAndroid {
	public static void showProgressDialog(string title, string message) {
	}

	public static void hideProgressDialog() {
	}
}
