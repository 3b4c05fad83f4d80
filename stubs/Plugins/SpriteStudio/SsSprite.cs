// Stand-in for SpriteStudio's SsSprite: plays its animation by advancing the frame counter
// (nothing is drawn), counting the runs so callers can wait for the end.
using UnityEngine;

public class SsSprite : MonoBehaviour
{
	public bool PlayAtStart = true;

	SsAnimation anim;
	bool playing;
	int runs;		// runs played to the end

	public float AnimFrame { get; set; }
	public int PlayCount { get; set; }		// 0 = loop forever
	public SsAnimePlayDirection PlayDirection { get; set; }
	public float Speed { get; set; } = 1f;
	public Vector3 Rotation { get; set; }

	// Another animation starts from its first frame, playing at once when PlayAtStart is set.
	public SsAnimation Animation {
		get { return anim; }
		set {
			if (anim == value) return;
			anim = value;
			AnimFrame = 0;
			runs = 0;
			playing = anim != null && PlayAtStart;
		}
	}

	public void Play()
	{
		if (IsAnimationFinished()) runs = 0;
		playing = true;
	}

	public void Pause()
	{
		playing = false;
	}

	public bool IsAnimationFinished()
	{
		return anim == null || (PlayCount > 0 && runs >= PlayCount);
	}

	void Update()
	{
		if (!playing || anim == null) return;
		AnimFrame += Speed * anim.FPS * Time.deltaTime;
		while (AnimFrame >= anim.FrameCount) {
			runs++;
			if (PlayCount > 0 && runs >= PlayCount) {
				AnimFrame = anim.FrameCount - 1;
				playing = false;
				return;
			}
			AnimFrame -= anim.FrameCount;
		}
	}
}
