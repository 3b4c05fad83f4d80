// Stand-in for the Samsung AdHub banner wrapper that AdvertiseView drives: no ads here, it shows nothing.
public class SamsungAdHub {
	public void Initialize(string inventoryID, object option) { }
	public void SetSize(int width, int height) { }
	public void Start() { }
	public void Pause() { }
	public void NextAd() { }
}
