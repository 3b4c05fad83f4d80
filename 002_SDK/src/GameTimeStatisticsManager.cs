/*
 * Adds elapsed real time, in whole seconds, to the play statistics. Time is committed on pause and
 * the timer restarts on resume, so time spent in the background is not counted.
 */
using UnityEngine;

public class GameTimeStatisticsManager : MonoBehaviour 
{
	public static bool WithGameTime { get; set; }
	
	public static void Initialize ()
	{
		timestamp_sincestartup = Time.realtimeSinceStartup;
	}
	
	public static void CommitTimeStamp ()
	{
		float now = Time.realtimeSinceStartup;
		// Fractions are floored and then dropped because the timestamp moves to now. For example,
		// 2.7 s adds 2 and the 0.7 s is lost.
		long delta = (long)Mathf.FloorToInt( now - timestamp_sincestartup );
		App.statistics.totalPlayTime += delta;
		if (WithGameTime) {
			App.statistics.totalGamePlayTime += delta;
		}
		timestamp_sincestartup = now;
	}

	void Awake ()
	{
		WithGameTime = false;
		timestamp_sincestartup = Time.realtimeSinceStartup;
	}

	void OnApplicationPause (bool pause)
	{
		if (pause) {
			CommitTimeStamp ();
		}
		else {
			timestamp_sincestartup = Time.realtimeSinceStartup;
		}
	}
	
	static float timestamp_sincestartup;
}
