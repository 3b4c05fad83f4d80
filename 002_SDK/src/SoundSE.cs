/*
 * Plays sound effects from SoundClips through pools of AudioSources. Without group settings, all
 * AudioSources already on the object form a single pool. Otherwise voiceGroup maps each clip index
 * to a group, and voiceSources gives how many sources to add for each group. Play cycles
 * round-robin through a group's sources, so each group has at most that many sounds at once and
 * the oldest is cut off.
 */
using UnityEngine;

public class SoundSE : MonoBehaviour 
{
	public bool persistent;
	public SoundClips sndClips;
	
	private struct VoiceGroup
	{
		public AudioSource[] se;
		public int seIdx;
	}
	private VoiceGroup[] group;
	private int[] groupIndex;
	
	void Awake()
	{
		// sndClips is read here, so it must be assigned before Awake.
		if(sndClips.voiceGroup == null || sndClips.voiceSources == null || sndClips.voiceGroup.Length <= 0) {
			group = new VoiceGroup[1];
			group[0] = new VoiceGroup();
			group[0].se = GetComponents<AudioSource>();
			group[0].seIdx = 0;
			groupIndex = null;
		} else {
			groupIndex = sndClips.voiceGroup;
			int[] numsources = sndClips.voiceSources;
			
			GameObject gobj = this.gameObject;
			
			group = new VoiceGroup[numsources.Length];
			for(int g = 0; g < group.Length; g++) {
				group[g] = new VoiceGroup();
				group[g].seIdx = 0;
				
				// One new AudioSource is added per count; a count of zero would leave that group
				// with no source to play on.
				group[g].se = new AudioSource[numsources[g]];
				for(int i = 0; i < numsources[g]; i++) {
					AudioSource audio = gobj.AddComponent<AudioSource>();
					audio.playOnAwake = false;
					group[g].se[i] = audio;
				}
			}
		}
		UpdateAppVolumeSetting();
		
		if(persistent) {
			DontDestroyOnLoad(gameObject);
		}
	}
	
	public void Release() 
	{
		StopAllCoroutines();
		for(int g = 0; g < group.Length; g++) {
			for(int i = 0; i < group[g].se.Length; i++) {
				group[g].se[i].Stop();
				group[g].se[i].clip = null;
			}
		}
	}
	
	public void UpdateAppVolumeSetting()
	{
		AppConfig cfg = App.appConfig;
		if(cfg == null) {
			return;
		}
		if(cfg.switchSE) {
			for(int g = 0; g < group.Length; g++) {
				for(int i = 0; i < group[g].se.Length; i++) {
					group[g].se[i].volume = SoundClips.CalcConfigToVolume(cfg.volumeSE);
				}
			}
		} else {
			for(int g = 0; g < group.Length; g++) {
				for(int i = 0; i < group[g].se.Length; i++) {
					group[g].se[i].volume = 0f;
				}
			}
		}
	}
	
	public void Play(GameSE seidx) 
	{
		Play((int)seidx, false);
	}
	
	public void Play(MenuSE seidx)
	{
		// MenuSE value 0 plays nothing.
		if((int)seidx == 0) {
			return;
		}
		Play((int)seidx, false);
	}
	
	public void Play(int idx, bool loop) 
	{
		if(sndClips == null) {
			return;
		}
		
		int grpidx = 0;
		if(groupIndex != null) {
			// voiceGroup must have an entry for every clip index that is played.
			grpidx = groupIndex[idx];
		}
		// With three sources and seIdx 2, the third source plays and seIdx wraps to 0, so the next
		// call stops and reuses the first.
		AudioSource obj = group[grpidx].se[group[grpidx].seIdx];
		obj.Stop();
		obj.clip = sndClips.soundClips[idx];
		obj.loop = loop;
		obj.Play();
		group[grpidx].seIdx++;
		if(group[grpidx].seIdx >= group[grpidx].se.Length) {
			group[grpidx].seIdx = 0;
		}
	}
	
	public void Stop()
	{
		for(int g = 0; g < group.Length; g++) {
			for(int i = 0; i < group[g].se.Length; i++) {
				group[g].se[i].Stop();
			}
		}
	}
	
	public static SoundSE GetMenuSEObjectInScene()
	{
		GameObject obj = GameObject.FindGameObjectWithTag("soundse_menu");
		if(obj == null) {
			return null;
		}
		return obj.GetComponent<SoundSE>();
	}
}
