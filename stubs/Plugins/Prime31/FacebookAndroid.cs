// Stand-in for Prime31 Facebook (Android): init does nothing.
public static class FacebookAndroid {
	public static void init(bool printDeviceHash) {
	}
}
