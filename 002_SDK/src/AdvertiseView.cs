/*
 * Runs the app's banner ads from one object that survives scene loads and is found by the tag
 * "advertise". AdStart looks up the AdSetting for a window index and pauses every provider of
 * another type. It then creates the matching provider wrapper on first use and starts it,
 * recording currentSetting, BannerArea and IsAdView. AdStop and AdNext act on the providers that
 * exist, and Update re-requests Amazon ads on a timer. The static Begin and End drive the view and
 * then tell each AdvertiseUI to refresh its blocking plane.
 */
using UnityEngine;

public class AdvertiseView : MonoBehaviour {

	/// <summary>
	/// Seconds between automatic Amazon ad refreshes.
	/// </summary>
	private const float AUTOREFRESH_TIME=32f;
	private GoogleAdmob admob=null;
	private AmazonAd amazonad=null;
	private SamsungAdHub samsungad=null;
	private MicrosoftAds microsoftads=null;

	private AdSetting currentSetting=null;

	public bool IsAdView{
		get;
		private set;
	}

	public Rect BannerArea{
		get;
		private set;
	}

	/// <summary>
	/// True only while an Amazon banner is showing. It is cleared when another type starts or on
	/// AdStop, and it gates the countdown in Update.
	/// </summary>
	private bool amazonAutoRefresh;

	private float autoRefreshTime;


	// Use this for initialization
	private void Awake () {

		DontDestroyOnLoad(this.gameObject);

		IsAdView=false;

		admob=null;
		amazonad=null;
		this.samsungad=null;
		this.microsoftads=null;

		currentSetting=null;

		amazonAutoRefresh=false;

	}



	public void Initialize(){

	}


	/// <summary>
	/// Picks the banner size from the screen width, defaulting to 640x96. For example, a 1280-wide
	/// screen takes the BANNER1280 constants, and an 800-wide screen keeps 640x96.
	/// </summary>
	private void bannerarea_initialize(){
		//基準は640のバナー幅を採用　96高さ
		int width=App.ADSTIR_ANDROID_BANNER_WIDTH;
		int height=App.ADSTIR_ANDROID_BANNER_HEIGHT;
		
		width=640;
		height=96;
		
		if(Screen.width>1800){
			width=App.ADSTIR_ANDROID_BANNER1920_WIDTH;
			height=App.ADSTIR_ANDROID_BANNER1920_HEIGHT;
			
		}else if(Screen.width>1150){
			
			width=App.ADSTIR_ANDROID_BANNER1280_WIDTH;
			height=App.ADSTIR_ANDROID_BANNER1280_HEIGHT;
			
		}else if(Screen.width>900){
			width=App.ADSTIR_ANDROID_BANNER1024_WIDTH;
			height=App.ADSTIR_ANDROID_BANNER1024_HEIGHT;
			
		}
		
		this.BannerArea=new Rect (0,0,width,height);
	}

	private void admob_initialize(AdSetting initialAd){
		admob=new GoogleAdmob();

		this.bannerarea_initialize();

		admob.Initialize(initialAd.unitID,null);

	}


	private void amazonad_initialize(AdSetting initialAd){
		int width=600;
		int height=90;

		amazonAutoRefresh=false;

		amazonad=new AmazonAd();

		this.BannerArea=new Rect (0,0,width,height);

		amazonad.SetSize(width,height);

		amazonad.Initialize(initialAd.unitID,null);

	}


	private void samsungad_initialize(AdSetting initialAd){
		int width=600;
		int height=90;

		this.samsungad=new SamsungAdHub();
		
		this.BannerArea=new Rect (0,0,width,height);
		
		this.samsungad.SetSize(width,height);
		
		this.samsungad.Initialize(initialAd.unitID,null);
		
	}

	private void microsoftad_initialize(AdSetting initialAd){

		int width=728;
		int height=90;

		this.microsoftads=new MicrosoftAds();

		this.BannerArea=new Rect (0,0,width,height);
		
		this.microsoftads.Initialize(App.MICROSOFTADS_APPID,initialAd.unitID,width,height);


	}




	/// <summary>
	/// Does nothing if the window index has no AdSetting.
	/// </summary>
	public void AdStart(int windowIndex){

		AdSetting initialAd=AdSettingManager.GetAdSetting(windowIndex);
		if(initialAd==null){
			return;
		}

		if(initialAd.type!=AdType.ADMOB){
			if(admob!=null){
				admob.Pause();

			}
		}

		if(initialAd.type!=AdType.AMAZONAD){
			if(amazonad!=null){
				amazonad.Pause();

				amazonAutoRefresh=false;

			}
		}

		if(initialAd.type!=AdType.SAMSUNGADHUB){
			if(samsungad!=null){
				samsungad.Pause();
				
			}
		}

		if(initialAd.type!=AdType.MICROSOFTAD){
			if(microsoftads!=null){
				microsoftads.Pause();
				
			}
		}

		// This is stored before the provider's enable flag is checked. A disabled provider
		// therefore still becomes currentSetting, but it is not started and IsAdView is left as it
		// was.
		this.currentSetting=initialAd;

		if(initialAd.type==AdType.ADMOB){
			if(AdSettingManager.ADMOB_ENABLE==false){
				return;
			}

			if(admob==null){
				this.admob_initialize(initialAd);

			}

			this.bannerarea_initialize();

			this.admob.SetUnitID(initialAd.unitID);

			this.admob.Start();

			this.IsAdView=true;

		}else if(initialAd.type==AdType.AMAZONAD){
			if(AdSettingManager.AMAZONAD_ENABLE==false){
				return;
			}
			
			if(amazonad==null){
				this.amazonad_initialize(initialAd);
			}
			// The fixed 600x90 area is set on every start, not only when the provider is first
			// created.
			this.BannerArea=new Rect (0,0,600,90);
			
			amazonad.Start();
			
			this.autoRefreshTime=AUTOREFRESH_TIME;
			
			// Setting this to true arms the countdown in Update.
			this.amazonAutoRefresh=true;
			
			this.IsAdView=true;

		}else if(initialAd.type==AdType.SAMSUNGADHUB){
			if(AdSettingManager.SAMSUNGAD_ENABLE==false){
				return;
			}
			
			if(samsungad==null){
				this.samsungad_initialize(initialAd);
			}
			this.BannerArea=new Rect (0,0,600,90);
			
			samsungad.Start();	
			
			this.IsAdView=true;
			
		}else if(initialAd.type==AdType.MICROSOFTAD){
			if(AdSettingManager.MICROSOFTAD_ENABLE==false){
				return;
			}
			
			if(microsoftads==null){
				this.microsoftad_initialize(initialAd);
			}
			this.BannerArea=new Rect (0,0,600,90);
			
			microsoftads.Start();	

			this.IsAdView=true;
			
		}
	}


	/// <summary>
	/// Each existing provider is paused in turn and IsAdView cleared. If a provider's enable flag
	/// is off, the method ends there, and later providers and currentSetting keep their state.
	/// </summary>
	public void AdStop(){

		if(admob!=null){
			
			if(AdSettingManager.ADMOB_ENABLE==false){
				return;
			}
			
			admob.Pause();
			
			this.IsAdView=false;
		}

		if(amazonad!=null){
			if(AdSettingManager.AMAZONAD_ENABLE==false){
				return;
			}
			
			amazonad.Pause();
			
			this.amazonAutoRefresh=false;
			
			this.IsAdView=false;
		}
		
		if(samsungad!=null){
			if(AdSettingManager.SAMSUNGAD_ENABLE==false){
				return;
			}
			
			samsungad.Pause();
			
			
			this.IsAdView=false;
		}

		if(microsoftads!=null){
			if(AdSettingManager.MICROSOFTAD_ENABLE==false){
				return;
			}
			
			microsoftads.Pause();
			
			this.IsAdView=false;
		}

		this.currentSetting=null;


	}


	/// <summary>
	/// Only the provider that matches currentSetting is asked for a new ad. Nothing happens after
	/// AdStop, because AdStop clears currentSetting.
	/// </summary>
	public void AdNext(){

		if(this.currentSetting==null){
			return;
		}

		if(this.currentSetting.type==AdType.ADMOB){
			if(admob!=null){
				if(AdSettingManager.ADMOB_ENABLE==false){
					return;
				}
				
				admob.NextAd();
			}
		}else if(this.currentSetting.type==AdType.AMAZONAD){
			if(amazonad!=null){
				if(AdSettingManager.AMAZONAD_ENABLE==false){
					return;
				}
				
				amazonad.NextAd();
				
				// Re-arms the Update countdown, which AdStop clears.
				this.amazonAutoRefresh=true;

			}
		}else if(this.currentSetting.type==AdType.SAMSUNGADHUB){
			if(samsungad!=null){
				if(AdSettingManager.SAMSUNGAD_ENABLE==false){
					return;
				}
				
				samsungad.NextAd();

			}
		}else if(this.currentSetting.type==AdType.MICROSOFTAD){
			if(microsoftads!=null){
				if(AdSettingManager.MICROSOFTAD_ENABLE==false){
					return;
				}
				
				microsoftads.NextAd();
				
			}
		}
	}



	/// <summary>
	/// The countdown only runs while amazonAutoRefresh is set, and AdStart clears that flag
	/// whenever another type starts. So even when an Amazon wrapper exists, only a showing Amazon
	/// banner is refreshed. At 60 frames per second, deltaTime is about 0.0167, so the 32 s budget
	/// runs out after roughly 1920 frames. The timer is then reset and AdNext is called.
	/// </summary>
	public void Update(){

		if(IsAdView==false){
			return;
		}
		if(currentSetting==null){
			return;
		}

		if(amazonad!=null){
			if(amazonAutoRefresh==true){
				this.autoRefreshTime-=Time.deltaTime;

				if(this.autoRefreshTime<0){
					this.autoRefreshTime=AUTOREFRESH_TIME;

					this.AdNext();

				}
			}

		}

	}


	public string GetGooglePlayAdvertiseID()
	{
		return GoogleAdmob.GetAdvertisingID();
	}

	public string GetiOSAdvertiseID()
	{
		string id=string.Empty;
		
		return id;
	}

	public string GetMicrosoftAdvertiseID(){
		return MicrosoftAds.GetAdvertisingID();
	}


	/////---------------static----------------------------------


	public static void Begin(int windowIndex){
		// Without the tagged view there is neither an ad to start nor UI to notify.
		AdvertiseView view=AdvertiseView.GetObjectInScene();
		if(view==null){
			return;
		}

		view.AdStart(windowIndex);

		// The notification comes after AdStart, so each plane reads the updated IsAdView.
		AdvertiseUI[] ui=AdvertiseUI.GetObjectsInScene();
		if(ui!=null){
			for(int i=0;i<ui.Length;++i){
				if(ui[i]!=null){
					ui[i].OnAdViewNotify();
				}
			}
		}
	}


	public static void End(){
		AdvertiseView view=AdvertiseView.GetObjectInScene();
		if(view==null){
			return;
		}

		view.AdStop();

		// Same notification as Begin, so the planes hide once IsAdView has been cleared.
		AdvertiseUI[] ui=AdvertiseUI.GetObjectsInScene();
		if(ui!=null){
			for(int i=0;i<ui.Length;++i){
				if(ui[i]!=null){
					ui[i].OnAdViewNotify();
				}
			}
		}
	}

	//広告オブジェクトを取得する
	public static AdvertiseView GetObjectInScene(){

		GameObject go=GameObject.FindGameObjectWithTag("advertise");
		
		if (go==null) {
			return null;
		}
		
		return go.GetComponent<AdvertiseView>();


	}
}
