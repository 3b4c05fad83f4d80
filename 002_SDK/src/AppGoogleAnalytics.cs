/*
 * Wraps a GoogleAnalytics plugin in one persistent Unity object that forwards screen names and
 * events, each sent a frame later by a coroutine. Awake keeps the first instance and destroys
 * later copies. Initialize must run before anything is sent, since the static entry points return
 * silently until isInitialize is set. Scene loads and button actions update the tracked screen
 * name, which later action names build on.
 */
using UnityEngine;
using System.Collections;

public class AppGoogleAnalytics : MonoBehaviour
{
	private static string lastScreenName = null;

	public static string ScreenName
	{
		get
		{
			// Before initialization the getter reports the current scene name instead of the
			// cached one.
			if (instance == null || instance.isInitialize == false)
			{
				return Application.loadedLevelName;
			}
			return lastScreenName;
		}
		set
		{
			if (instance == null)
			{
				return;
			}

			if (instance.isInitialize == false)
			{
				return;
			}

			// A name equal to the last one is dropped, so setting the same screen twice sends one
			// hit.
			if (lastScreenName == value)
			{
				return;
			}

			if (value == null)
			{
				value = Application.loadedLevelName;
			}

			lastScreenName = value;
			instance.StartCoroutine(instance.delay_sendscreeen(lastScreenName));
		}
	}

	private static AppGoogleAnalytics instance = null;
	private bool isInitialize = false;

	private void Awake()
	{	
		if (instance != null && instance != this)
		{
			Destroy(this.gameObject);
			return;
		}
		
		instance = this;
		// Starting from empty lets the first non-empty name pass the duplicate check.
		lastScreenName = string.Empty;
		DontDestroyOnLoad(this.gameObject);
	}

	public void Initialize()
	{
		if (isInitialize == true)
		{
			return;
		}
		GoogleAnalytics.Initialize();
		GoogleAnalytics.AddTracker("YOUR_TRACKER_ID_1");
		GoogleAnalytics.AddTracker("YOUR_TRACKER_ID_2");

		isInitialize = true;

		StartCoroutine( delay_initialize() );
	}

	private IEnumerator delay_initialize()
	{
		yield return null;
		ScreenName = Application.loadedLevelName;

		yield return null;
		GoogleAnalytics.SendIntentReferrer();

	}
	
	private void OnLevelWasLoaded()
	{
		if (isInitialize == false)
		{
			return;
		}
		ScreenName = Application.loadedLevelName;
	}

	public void SessionOpen()
	{
		if (isInitialize == false)
		{
			return;
		}
	}

	public void SessionClose()
	{
		if (isInitialize == false)
		{
			return;
		}
	}

	public static void SendScreenAction(string button, string parameter = null)
	{
		if (instance == null)
		{
			return;
		}
		if (instance.isInitialize == false)
		{
			return;
		}

		var sn = "";
		if (parameter == null)
		{
			// The result becomes the new screen name, so actions chain: on "Title", button "Start"
			// gives "Title-Start", then button "Next" gives "Title-Start-Next".
			sn = string.Format("{0}-{1}", ScreenName, button);
		}
		else
		{
			sn = string.Format("{0}-{1}-{2}", ScreenName, button, parameter);
		}

		ScreenName = sn;
	}

	private IEnumerator delay_sendscreeen(string sn)
	{
		yield return null;
		GoogleAnalytics.SendScreenName(sn);
	}

	public static void SendEvent(string ui_action="ui_action", string action="action", string label="", long value=0)
	{
		if (instance == null)
		{
			return;
		}
		if (instance.isInitialize == false)
		{
			return;
		}

		instance.StartCoroutine(instance.delay_sendevent(ui_action, action, label, value));
	}

	private IEnumerator delay_sendevent(string ui_action, string action, string label, long value)
	{
		yield return null;
		GoogleAnalytics.SendEvent(ui_action, action, label, value);
	}

	public static AppGoogleAnalytics GetObjectInScene()
	{
		GameObject[] appObjs = GameObject.FindGameObjectsWithTag("nativeplugin");
		if (appObjs == null)
		{
			return null;
		}
		
		// Returns the first tagged object that carries this component, or null if none does.
		for (int i = 0; i < appObjs.Length; i++)
		{
			AppGoogleAnalytics nativeObj = appObjs[i].GetComponent<AppGoogleAnalytics>();
			if (nativeObj != null)
			{
				return nativeObj;
			}
		}
		return null;
	}
}
