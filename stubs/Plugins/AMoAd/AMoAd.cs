// Stand-in for the AMoAd ad-network SDK binding: Open shows nothing.
public static class AMoAd {
	public static void Open() { }
}
