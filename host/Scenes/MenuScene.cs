using UnityEngine;

static partial class Scenes
{
	static void Menu()
	{
		Kit.Common("Menu");
	}
}
