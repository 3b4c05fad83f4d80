/*
 * Holds the clip table indexed by GameSE and MenuSE values, the group of each clip and the source
 * count of each group used by SoundSE; CalcConfigToVolume returns the config value unchanged.
 */
using UnityEngine;

public class SoundClips : MonoBehaviour 
{
	public AudioClip[] soundClips;
	public int[] voiceGroup;
	public int[] voiceSources;
	
	public AudioClip GetGameSE(GameSE seidx)
	{
		return soundClips[(int)seidx];
	}
	
	public AudioClip GetMenuSE(MenuSE seidx)
	{
		return soundClips[(int)seidx];
	}
	
	public static float CalcConfigToVolume(float cfgvol)
	{
		return cfgvol;
	}
}
