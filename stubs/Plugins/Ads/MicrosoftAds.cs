// Stand-in for the Microsoft Advertising banner wrapper that AdvertiseView drives: no ads here, it shows nothing.
public class MicrosoftAds {
	public static string GetAdvertisingID() { return string.Empty; }

	public void Initialize(string appID, string unitID, int width, int height) { }
	public void Start() { }
	public void Pause() { }
	public void NextAd() { }
}
