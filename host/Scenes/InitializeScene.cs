// Builds the Initialize scene as Unity would load it from its scene file: what its scripts read.
using UnityEngine;

static partial class Scenes
{
	// Initialize: AppInitialize loads the master data and the save, then makes the plug-in objects from its prefabs.
	static void Initialize()
	{
		// Kit.Common gives the root a ButtonManager child and a main camera tagged MainCamera, and
		// AppInitialize goes under that root.
		GameObject root = Kit.Common("Initialize");
		AppInitialize init = Kit.GO("AppInitialize", root).AddComponent<AppInitialize>();
		// The font object is made at the top level rather than under root, and it carries a tag of
		// its own name.
		init.fontAsset = Kit.GO("CurrentFontAsset", null, "CurrentFontAsset").AddComponent<CurrentFontAsset>();
		// Each prefab comes from Prefab<T>, so it is an object outside the scene that carries one
		// component; a null tag leaves the tag unset.
		init.prefabGameStatisticsManager = Prefab<GameTimeStatisticsManager>("GameTimeStatisticsManager", null);
		init.prefabRewardAdvertise = Prefab<AppTapjoy>("AppTapjoy", "rewardad");
		init.prefabNativeFacebook = Prefab<AppFacebook>("AppFacebook", "nativeplugin");
		init.prefabNativeAndroidEtcetra = Prefab<AppEtceteraEventListener>("AppEtceteraEventListener", null);
		init.prefabNativeAndroidTwitter = Prefab<AppTwitterEventListener>("AppTwitter", "nativeplugin");
		// The Twitter prefab ends up with two scripts on one object: the event listener from
		// Prefab<T> and AppTwitter.
		init.prefabNativeAndroidTwitter.AddComponent<AppTwitter>();
		init.prefabNativeAndroidGooglePlayGameServicesManager = Kit.Prefab("GooglePlayGameServicesManager");
		init.prefabNativeAndroidGooglePlayGameServices = Prefab<SocialPlatformSDKBridge>("SocialPlatform", "socialplatform");
		// The social platform prefab holds the bridge and all four game service scripts on a
		// single object.
		foreach (System.Type t in new[] { typeof(AppGameServices), typeof(AppGameCenter), typeof(AppGameCircle), typeof(AppPlayPhone) })
			init.prefabNativeAndroidGooglePlayGameServices.AddComponent(t);
		init.prefabPaymentGooglePlay = Prefab<StoreSDKBridge>("StoreSDKBridge", "nativepayment");
		init.prefabPaymentGooglePlay.AddComponent<GooglePlayBillingKit>();
		init.prefabNativeAndroidGCM = Prefab<GCMManager>("GCMManager", "nativeplugin");
		init.prefabLobiREC = Prefab<AppLobiREC>("AppLobiREC", "videorecorder");

		GameObject bgm = Kit.GO("SoundBGM", null, "soundbgm");
		Kit.Bgm(bgm);
		GameObject se = Kit.GO("SoundSE", null, "soundse_menu");
		se.AddComponent<AudioSource>();
		se.AddComponent<SoundSE>().sndClips = se.AddComponent<SoundClips>();
		se.GetComponent<SoundSE>().persistent = true;
		// The clip array is sized by GameSE.MAX, and every slot stays null until something fills
		// it.
		se.GetComponent<SoundClips>().soundClips = new AudioClip[(int)GameSE.MAX];
		Kit.GO("AdvertiseView", null, "advertise").AddComponent<AdvertiseView>();
	}

	/// <summary>
	/// Kit.Prefab makes the object and sets the tag if one is given, and T is then added to it.
	/// </summary>
	static GameObject Prefab<T>(string name, string tag) where T : Component
	{
		GameObject go = Kit.Prefab(name, tag);
		go.AddComponent<T>();
		return go;
	}
}
