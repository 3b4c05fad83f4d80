using UnityEngine;

static partial class Scenes
{
	static void Game()
	{
		Kit.Common("Game");
	}
}
