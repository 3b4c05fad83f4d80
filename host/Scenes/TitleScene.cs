using UnityEngine;

static partial class Scenes
{
	static void Title()
	{
		Kit.Common("Title");
	}
}
