// The program's start. It does what Unity does for the game: starts the game server stand-in, points the game's
// settings at it, registers the five scene builders, loads "Startup" and runs frames. Typed commands, one a line,
// stand in for the player's fingers and eyes:
//   wait S | tap NAME | type TEXT | touch X Y | drag NAME X Y | key escape | screen | quit
// Usage: dotnet run --project host [-- DATAFOLDER [--maintenance] [--damage FILE] [--post ITEM]]
//   DATAFOLDER (default ./gamedata) holds the device's files and the server's state; a second launch reuses it.
//   --maintenance starts the server stand-in in maintenance; --damage serves that patch file damaged once;
//   --post puts that item (a MasterItem id) in the post box of each player registered during that launch.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public class Host : IDisposable
{
	public readonly GameServer Server;

	public Host(string dataFolder, bool maintenance, string damage, string post)
	{
		Directory.CreateDirectory(dataFolder);
		Server = new GameServer(Path.Combine(AppContext.BaseDirectory, "patch"), Path.Combine(dataFolder, "server.json"));
		Server.Maintenance = maintenance;
		Server.DamageOnce = damage;
		Server.PostOnRegister = post;
		Server.Start();
		App.URL_SERVER_BASE = Server.ApiUrl;
		App.URL_DOWNLOAD_BASE = Server.PatchUrl;
		App.URL_DOWNLOAD_LIST = Server.PatchUrl + "original.txt";
		App.URL_DOWNLOAD_HASH = Server.PatchUrl + "original.sha";
		App.URL_NEWSFEED = Server.NewsUrl;
		Engine.PersistentDataPath = Path.Combine(dataFolder, "device");
		Scenes.Register();
		Engine.Start("Startup");
	}

	public void Dispose()
	{
		Server.Dispose();
	}

	// Runs the commands until quit or the end of input; the game then quits.
	public void Run(TextReader input)
	{
		string line;
		while (!Engine.QuitRequested && (line = input.ReadLine()) != null) {
			Execute(line);
		}
		if (!Engine.QuitRequested) Application.Quit();
	}

	public void Execute(string line)
	{
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		Console.WriteLine("> " + line.Trim());
		switch (w[0]) {
		case "wait":
			Engine.RunSeconds(Number(w, 1));
			break;
		case "tap":
			if (!EZInput.Tap(Find(w[1]))) Console.WriteLine("(nothing to tap: " + w[1] + ")");
			Engine.RunFrame();
			break;
		case "type":
			if (!Engine.FinishKeyboard(line.Trim().Substring(4).Trim())) Console.WriteLine("(no keyboard open)");
			Engine.RunFrame();
			break;
		case "touch":
			Engine.Touch(new Vector2(Number(w, 1), Number(w, 2)));
			Engine.RunFrame();
			break;
		case "drag":
			if (!EZInput.Drag(Find(w[1]), new Vector3(Number(w, 2), Number(w, 3), 0))) Console.WriteLine("(nothing to drag: " + w[1] + ")");
			Engine.RunFrame();
			break;
		case "key":
			Engine.KeyDown(KeyCode.Escape);
			Engine.RunFrame();
			break;
		case "screen":
			Console.WriteLine("scene " + Application.loadedLevelName);
			foreach (string s in EZInput.Describe()) Console.WriteLine("  " + s);
			break;
		case "quit":
			Application.Quit();
			break;
		default:
			Console.WriteLine("(unknown command: " + w[0] + ")");
			break;
		}
	}

	static float Number(string[] w, int i)
	{
		return w.Length > i ? float.Parse(w[i], CultureInfo.InvariantCulture) : 0f;
	}

	// The active GameObject of that name (the last one made, as the newest panel is on top).
	static GameObject Find(string name)
	{
		GameObject found = null;
		foreach (GameObject go in Engine.Objects) {
			if (go.name == name && go.activeInHierarchy) found = go;
		}
		return found;
	}

	static int Main(string[] args)
	{
		List<string> a = new List<string>(args);
		int m = a.IndexOf("--maintenance");
		if (m >= 0) a.RemoveAt(m);
		int d = a.IndexOf("--damage");
		string damage = null;
		if (d >= 0 && d + 1 < a.Count) {
			damage = a[d + 1];
			a.RemoveRange(d, 2);
		}
		int g = a.IndexOf("--post");
		string post = null;
		if (g >= 0 && g + 1 < a.Count) {
			post = a[g + 1];
			a.RemoveRange(g, 2);
		}
		using (Host host = new Host(a.Count > 0 ? a[0] : "gamedata", m >= 0, damage, post)) {
			host.Run(Console.In);
		}
		return 0;
	}
}
