/*
 * Plays background music on one AudioSource and a short sub sound on a second one. Load fades the
 * current track out, unloads its clip and loads the clip named by bgmFileName[index] from
 * Resources, then plays it if autoPlay is set. LoadQueue defers a load until the current track
 * stops. PlauSubSound fades the main track down, plays the sub clip and fades it back up. Each sub
 * sound gets a SubSoundState token, so a newer sub sound or a dispose can cancel the older
 * coroutine.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class SoundBGM : MonoBehaviour 
{
	public bool autoPlay = true;
	public bool playAtStart = true;
	public string[] bgmFileName;
	public LoadState loadState { get; private set; }
	public float fadeTime = 0.5f;
	
	private float fadeProcTime;
	private AudioSource bgm;
	private AudioClip loadedClip;
	private int loadIndex;
	private int loadIndex_nextqueue;
	
	private AudioSource bgmSub;
	private AudioClip loadedClipSub;
	private SubSoundState lastSubState;
	private class SubSoundState
	{
		public int forcexit;
	}
	
	void Awake()
	{
		// Requires at least two AudioSource components: the first is the main track, the second
		// the sub sound.
		AudioSource[] arr = GetComponents<AudioSource>();
		bgm = arr[0];
		bgmSub = arr[1];
		
		UpdateAppVolumeSetting();
		lastSubState = null;
		loadedClip = null;
		loadedClipSub = null;
		loadState = LoadState.UNLOADED;
		loadIndex = -1;
		loadIndex_nextqueue = -1;
		
		DontDestroyOnLoad(gameObject);
		
		if(playAtStart) {
			Load(0, false, true);
		}
	}
	
	public void res_dispose() 
	{
		loadState = LoadState.UNLOADED;
		bgm.clip = null;
		if(loadedClip != null) {
			Resources.UnloadAsset(loadedClip);
			loadedClip = null;
		}
		res_sub_dispose();
	}
	
	public void res_sub_dispose()
	{
		bgmSub.clip = null;
		if(loadedClipSub != null) {
			Resources.UnloadAsset(loadedClipSub);
			loadedClipSub = null;
		}
		// Marks the running sub-sound coroutine as cancelled so it stops touching the main volume.
		if(lastSubState != null) {
			lastSubState.forcexit = 1;
			lastSubState = null;
		}
	}
	
	public void Release() 
	{
		StopAllCoroutines();
		bgm.Stop();
		bgmSub.Stop();
		res_dispose();
		loadIndex = -1;
		loadIndex_nextqueue = -1;
	}
	
	public void UpdateAppVolumeSetting()
	{
		AppConfig cfg = App.appConfig;
		if(cfg == null) {
			return;
		}
		if(cfg.switchBGM) {
			bgm.volume = SoundClips.CalcConfigToVolume(cfg.volumeBGM);
			bgmSub.volume = SoundClips.CalcConfigToVolume(cfg.volumeBGM);
		} else {
			bgm.volume = 0f;
			bgmSub.volume = 0f;
		}
	}
	
	//[ Load系
	
	public void Load(int index, bool restart, bool loop) 
	{
		// A negative index releases everything instead of loading.
		if(index < 0) {
			Release();
			return;
		}
		// For the already loaded index, restart false plays only if nothing is playing; restart
		// true starts the track again from the beginning.
		if(loadIndex == index && loadState == LoadState.COMPLETE) {
			if(restart == false) {
				if(bgm.isPlaying) {
					return;
				}
				Play();
			} else {
				Play();
			}
			return;
		}
		
		// This also stops a pending queue check and any running sub sound coroutine on this
		// component.
		StopAllCoroutines();
		loadIndex = index;
		loadState = LoadState.UNLOADED;
		StartCoroutine(bgmload_coroutine(loop));
	}
	IEnumerator bgmload_coroutine(bool loop)
	{
		if(loadIndex >= 0 && bgm.isPlaying) {
			// The volume lerps from the config volume to zero over fadeTime; with fadeTime 0.5,
			// after 0.25 s it is at half.
			if(fadeTime > 0f && App.appConfig.switchBGM) {
				fadeProcTime = 0f;
				float vpolmax = App.appConfig.volumeBGM;
				while(fadeProcTime < fadeTime) {
					yield return null;
					fadeProcTime += Time.deltaTime;
					bgm.volume = SoundClips.CalcConfigToVolume(Mathf.Lerp(vpolmax, 0f, (fadeProcTime/fadeTime)));
				}
			}
			bgm.Stop();
			yield return null;
		}
		bgm.clip = null;
		res_dispose();
		yield return null;
		
		// An index outside bgmFileName throws; a missing resource leaves the clip null, and Play
		// then returns without playing.
		loadedClip = (AudioClip)Resources.Load(bgmFileName[loadIndex], typeof(AudioClip));
		bgm.clip = loadedClip;
		loadState = LoadState.COMPLETE;
		if(autoPlay) {
			if(loop) {
				Play();
			} else {
				PlayOneshot();
			}
		}
	}
	
	//キューイングロード
	public void LoadQueue(int index)
	{
		loadIndex_nextqueue = index;
		StartCoroutine(bgm_stopcheck());
	}
	
	/// <summary>
	/// Polls once per second; a later LoadQueue overwrites the index, and Stop sets it to -1, which
	/// ends the loop.
	/// </summary>
	IEnumerator bgm_stopcheck()
	{
		yield return new WaitForSeconds(1f);
		while(bgm != null && loadIndex_nextqueue >= 0) {
			if(!bgm.isPlaying) {
				int _idx = loadIndex_nextqueue;
				loadIndex_nextqueue = -1;
				Load(_idx, false, true);
				yield break;
			}
			yield return new WaitForSeconds(1f);
		}
	}
	//] Load系
	
	
	//[ Play系
	
	public void Play() 
	{
		if(bgm.clip == null) {
			return;
		}
		bgm.loop = true;
		UpdateAppVolumeSetting();
		bgm.Play();
	}
	
	public void PlayOneshot()
	{
		if(bgm.clip == null) {
			return;
		}
		bgm.loop = false;
		UpdateAppVolumeSetting();
		bgm.Play();
	}
	
	public void Stop()
	{
		bgm.Stop();
		loadIndex_nextqueue = -1;
	}
	
	// サブ音声
	public void PlauSubSound(int playidx)
	{
		bgmSub.Stop();
		res_sub_dispose();
		
		if(lastSubState != null) {
			lastSubState.forcexit = 1;
			lastSubState = null;
		}
		lastSubState = new SubSoundState();
		lastSubState.forcexit = 0;
		StartCoroutine(play_subsound(playidx, lastSubState));
	}
	
	IEnumerator play_subsound(int playidx, SubSoundState state)
	{
		loadedClipSub = (AudioClip)Resources.Load(bgmFileName[playidx], typeof(AudioClip));
		bgmSub.clip = loadedClipSub;
		bgmSub.loop = false;
		bgmSub.Play();
		
		// The main track fades only if it is at full config volume, so a sub sound started during
		// another's dip drops it straight to zero.
		if(loadIndex >= 0 && bgm.isPlaying && bgm.volume >= App.appConfig.volumeBGM && fadeTime > 0f) {
			fadeProcTime = 0f;
			float vpolmax = App.appConfig.volumeBGM;
			while(fadeProcTime < fadeTime) {
				yield return null;
				fadeProcTime += Time.deltaTime;
				bgm.volume = SoundClips.CalcConfigToVolume(Mathf.Lerp(vpolmax, 0f, (fadeProcTime/fadeTime)));
			}
		}
		bgm.volume = 0f;
		yield return null;

		while(bgmSub.isPlaying) {
			// A cancelled coroutine exits here and leaves the main volume at zero for the newer
			// sub sound to restore.
			if(state.forcexit != 0) {
				yield break;
			}
			yield return null;
		}
		
		if(bgm.volume <= 0f) {
			if(fadeTime > 0f && App.appConfig.switchBGM) {
				fadeProcTime = 0f;
				float vpolmax = App.appConfig.volumeBGM;
				while(fadeProcTime < fadeTime) {
					yield return null;
					fadeProcTime += Time.deltaTime;
					bgm.volume = SoundClips.CalcConfigToVolume(Mathf.Lerp(0f, vpolmax, (fadeProcTime/fadeTime)));
				}
			}
			bgm.volume = App.appConfig.switchBGM ? SoundClips.CalcConfigToVolume(App.appConfig.volumeBGM) : 0f;
		}
		// A normal finish frees the sub clip; a cancelled one only sets the token to 2, since the
		// canceller already disposed it.
		if(state.forcexit == 0) {
			res_sub_dispose();
		} else {
			state.forcexit = 2;
		}
	}
	//] Play系
	
	public static SoundBGM GetObjectInScene()
	{
		GameObject obj = GameObject.FindGameObjectWithTag("soundbgm");
		if(obj == null) {
			return null;
		}
		return obj.GetComponent<SoundBGM>();
	}
}
