// The five scenes, in build order; each builder makes what that scene's scripts read.
using UnityEngine;

static partial class Scenes
{
	public static void Register()
	{
		Engine.RegisterScene("Startup", Startup);
		Engine.RegisterScene("Initialize", Initialize);
		Engine.RegisterScene("Title", Title);
		Engine.RegisterScene("Menu", Menu);
		Engine.RegisterScene("Game", Game);
	}
}
