/*
 * Defines a video-recorder interface and implements it with the LobiRecBridge capture calls;
 * AppVideoRecorder finds the implementation in the scene by tag. AppLobiREC becomes usable only
 * after Start finds an assigned prefab. Until then isInitialize is false and the recording and
 * upload calls do nothing. A face-cam request from StartFaceCam is stored and applied at the next
 * StartRecording, which also sets the mic and game sound volumes. Upload, ShowDashboard and
 * ShowEditor report completion at once through isDone.
 */
using UnityEngine;
using Beltelio.Lobi.SDK;

public interface IAppVideoRecorder
{
	bool	isDone			{ get; set; }
	string	error			{ get; set; }	
	bool	isInitialize	{ get; set; }

	float	UploadProgress 	{ get; set; }

	bool    IsRecording { get; }
	bool	IsRecordingFaceCam { get; }
	bool    IsSupportRecording { get; }
	bool    IsSupportFaceCam { get; }
	bool    IsSupportReplay { get; }
	bool    IsSupportEditor { get; }

	AppVideoRecorder.FaceCamType faceCamType { get; set; }

	void StartRecording();
	void StopRecording();
	void PauseRecording();
	void ResumeRecording();
	void StartFaceCam();
   	void StopFaceCam();

	void Upload(string title, string description, long score);
	void ShowDashboard();
	void ShowEditor();

}

public static class AppVideoRecorder
{
	public enum FaceCamType
	{
		NONE,
		FACECAMERA,
		AVATAR,
	};

	public static IAppVideoRecorder GetObjectInScene()
	{
		// Searches objects tagged "videorecorder"; the static AppLobiREC.GetObjectInScene uses a
		// different tag.
		GameObject[] objs = GameObject.FindGameObjectsWithTag("videorecorder");
		if(objs == null)
		{
			return null;
		}
		for(int i=0; i < objs.Length; i++)
		{
			AppLobiREC rec = objs[i].GetComponent<AppLobiREC>();
			if(rec != null)
			{
				// Returns the first tagged object that has an AppLobiREC component; objects
				// without one are skipped.
				return rec;
			}
		}
		return null;
	}
}

public class AppLobiREC : MonoBehaviour, IAppVideoRecorder
{
	public GameObject    prefabLobiRECImpl;

	public bool	 isDone			{ get; set;}
	public string    error			{ get; set;}
	public bool	 isInitialize	{ get; set;}

	public float	 UploadProgress { get; set; }

	public bool IsRecording
	{
		get { return LobiRecBridge.IsCapturing(); }
	}
	public bool IsRecordingFaceCam
	{
		get { return false; }
	}
	public bool IsSupportRecording
	{
		get 
		{
			// The CPU limits apply only when both values are known (above zero). Example: 4 cores
			// at 800000 gives false, while 0 reported cores skips straight to the library check.
			if(androidCPU.CoreCount > 0 && androidCPU.Clock > 0)
			{
				if(androidCPU.CoreCount < 2 || androidCPU.Clock < 1000000)
				{
					return false;
				}
			}

			return LobiRecBridge.IsSupported(); 
		}
	}
	public bool IsSupportFaceCam
	{
		get { return true; }
	}
	public bool IsSupportReplay
	{
		get { return true; }
	}
	public bool IsSupportEditor
	{
		get { return false; }
	}

	public AppVideoRecorder.FaceCamType faceCamType { get; set; }

	/// <summary>
	/// Set by StartFaceCam and consumed by the next StartRecording.
	/// </summary>
	bool		requestMicEnabled = false;

	AndroidCPUInfo	androidCPU;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);

		isDone = false;
		isInitialize = false;
		UploadProgress = 0;

		androidCPU = new AndroidCPUInfo();
	}

	void Start()
	{
		//インスタンスがないならNG
		if(prefabLobiRECImpl == null)
		{
			// Without a prefab, isInitialize stays false and every guarded method returns at once.
			return;
		}

		isInitialize = true;

		//ダミーで作って吸収する
		Instantiate(prefabLobiRECImpl, Vector3.zero, Quaternion.identity);

		// Recording starts out with the mic off and full game sound, and the wipe at the origin
		// with size 64.
		LobiRecBridge.SetMicEnable(false);
		LobiRecBridge.SetMicVolume(0f);
		LobiRecBridge.SetGameSoundVolume(1.0f);
		
		LobiRecBridge.SetWipePositionX(0f);
		LobiRecBridge.SetWipePositionY(0f);
		LobiRecBridge.SetWipeSquareSize(64);
	}

	public void StartRecording()
	{
		if(!isInitialize)
		{
			return;
		}

		// With a pending face-cam request, the mic goes on at full volume and game sound drops to
		// 0.1; otherwise the startup defaults are restored.
		if(requestMicEnabled)
		{
			LobiRecBridge.SetMicEnable(true);
			LobiRecBridge.SetMicVolume(1.0f);
			LobiRecBridge.SetGameSoundVolume(0.1f);
		}
		else
		{
			LobiRecBridge.SetMicEnable(false);
			LobiRecBridge.SetMicVolume(0f);
			LobiRecBridge.SetGameSoundVolume(1.0f);
		}
		// Cleared after use, so a mic request applies to one recording only.
		requestMicEnabled = false;
		LobiRecBridge.SetCapturePerFrame(2);
		LobiRecBridge.StartCapturing();
	}

	public void StopRecording()
	{
		if(!isInitialize)
		{
			return;
		}

		LobiRecBridge.StopCapturing();
	}

	public void PauseRecording()
	{
		if(!isInitialize)
		{
			return;
		}
	}

	public void ResumeRecording()
	{
		if(!isInitialize)
		{
			return;
		}
	}

	public void StartFaceCam()
	{
		// FACECAMERA shows the camera wipe at the startup position and size, AVATAR turns the wipe
		// off, and NONE changes no wipe setting.
		if(faceCamType == AppVideoRecorder.FaceCamType.FACECAMERA)
		{
			LobiRecBridge.SetLiveWipeStatus(LobiRecBridge.LiveWipeStatus.InCamera);
			LobiRecBridge.SetWipePositionX(0f);
			LobiRecBridge.SetWipePositionY(0f);
			LobiRecBridge.SetWipeSquareSize(64);
		}
		else
		if(faceCamType == AppVideoRecorder.FaceCamType.AVATAR)
		{
			LobiRecBridge.SetLiveWipeStatus(LobiRecBridge.LiveWipeStatus.None);
		}

		// Set for every face-cam type, NONE included, so the next recording turns the mic on.
		requestMicEnabled = true;
	}

	public void StopFaceCam()
	{

	}
	
	public void Upload(string title, string description, long score)
	{
		if(!isInitialize)
		{
			return;
		}

		isDone= true; //即座にトンネルを完了させる
		LobiRecBridge.PresentLobiPost(title, description, score, string.Empty);
	}

	public void ShowDashboard()
	{
		if(!isInitialize)
		{
			return;
		}

		isDone= true; //即座にトンネルを完了させる
		LobiRecBridge.PresentLobiPlay();
	}

	public void ShowEditor()
	{
		if(!isInitialize)
		{
			return;
		}

		isDone= true; //即座にトンネルを完了させる
	}

	public static AppLobiREC GetObjectInScene()
	{
		// Looks up the object by the "AppLobiREC" tag and returns null when no object has that
		// tag.
		GameObject obj = GameObject.FindGameObjectWithTag("AppLobiREC");
		if(obj == null)
		{
			return null;
		}
		return obj.GetComponent<AppLobiREC>();
	}
}
