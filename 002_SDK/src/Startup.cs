/*
 * Runs the first scene. Awake hides everything by swapping in App.DisableCullMask. Start
 * initializes the app and runs a coroutine that clears URL caches, loads built-in text, restores
 * the saved culling mask, plays the developer logo for some store types, and finally starts the
 * patch download on the StartupDownload component.
 */
using UnityEngine;
using System.Collections;

public class Startup : MonoBehaviour {
	public GUICameraResize cameraResize;
	public GenericDialog dialog;
	public DeveloperLogo developerLogo;

	private Camera camera2d;
	private int camlayer;

	void Awake () {
		camera2d = UnityEngine.Camera.main;
		// The original mask is saved here and restored after text and camera setup, so nothing
		// renders before then.
		camlayer = camera2d.cullingMask;
		camera2d.cullingMask = App.DisableCullMask;
		Application.targetFrameRate = 0;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		App.RefreshUserAgent();
	}
	
	void Start () {
		App.Initialize();
		StartCoroutine(process_startupscene());
	}
	
	IEnumerator process_startupscene() {
		yield return null;
	
		URLCache.AllClear();
		// Setting both capacities to zero leaves the URL cache no room.
		URLCache.SetDiskCapacity(0);
		URLCache.SetMemoryCapacity(0);
		Text.Initialize();
		AppInitialize.LoadBuiltInText(App.lang639, App.country3166);

		yield return null;

		Screen.fullScreen = false;
		Application.targetFrameRate = 0;

		cameraResize.Refresh();
		camera2d.cullingMask = camlayer;
		camera2d.backgroundColor = new Color(0,0,0);

		// Only the three listed store types show the logo; any other leaves logotype at -1 and
		// skips it.
		int logotype = -1;
		if (App.subMarketType == MarketType.WAKUWAKU_AMAZONAPPSTORE ||
		    App.subMarketType == MarketType.WAKUWAKU_APPSTORE ||
		    App.subMarketType == MarketType.WAKUWAKU_WINDOWSSTORE) {
			logotype = 0;
		}
		if (logotype >= 0) {
			developerLogo.Begin(logotype);
			while(developerLogo.isDone == false) {
				yield return null;
			}
			developerLogo.gameObject.SetActive(false);
		}
		yield return null;

		StartupDownload sdl = GetComponent<StartupDownload>();
		sdl.StartPatchDownload();
	}
}
