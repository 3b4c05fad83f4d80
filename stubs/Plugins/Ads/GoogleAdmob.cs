// Stand-in for the AdMob banner wrapper that AdvertiseView drives: no ads here, it shows nothing.
public class GoogleAdmob {
	public static string GetAdvertisingID() { return string.Empty; }

	public void Initialize(string unitID, object option) { }
	public void SetUnitID(string unitID) { }
	public void Start() { }
	public void Pause() { }
	public void NextAd() { }
}
