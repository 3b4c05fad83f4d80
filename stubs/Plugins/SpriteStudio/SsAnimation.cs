// Stand-in for SpriteStudio's SsAnimation: an animation asset. There are no key frames here, only
// a fixed length, so every animation runs one second.
using UnityEngine;

public class SsAnimation : ScriptableObject
{
	public int FPS = 30;
	public int FrameCount = 30;
}
