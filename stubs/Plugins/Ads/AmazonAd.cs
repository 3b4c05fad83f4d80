// Stand-in for the Amazon Mobile Ads banner wrapper that AdvertiseView drives: no ads here, it shows nothing.
public class AmazonAd {
	public void Initialize(string appKey, object option) { }
	public void SetSize(int width, int height) { }
	public void Start() { }
	public void Pause() { }
	public void NextAd() { }
}
