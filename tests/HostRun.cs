using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

// Drives the program's start as the player does: the start command (the Host program) on a data folder, the typed
// commands piped into it, what it prints read back. Each run is a new launch of the app.
public static class HostRun
{
	public static string NewFolder()
	{
		return Directory.CreateTempSubdirectory("game").FullName;
	}

	public static string Run(string folder, string commands, params string[] options)
	{
		ProcessStartInfo psi = new ProcessStartInfo("dotnet") {
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
		};
		psi.ArgumentList.Add(typeof(Host).Assembly.Location);
		psi.ArgumentList.Add(folder);
		foreach (string o in options) psi.ArgumentList.Add(o);
		using (Process p = Process.Start(psi)) {
			p.StandardInput.Write(commands.Replace(';', '\n') + "\n");
			p.StandardInput.Close();
			p.ErrorDataReceived += (s, e) => { };
			p.BeginErrorReadLine();
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit(120000);
			return output;
		}
	}

	// A first launch: the download consent, the download and Initialize, up to the Title.
	public const string FirstStart = "wait 1;tap btnDownloadStart;wait 8";

	// A first launch on to the Menu: Start, the name entry (Hero), the campaign news closed.
	public const string ToMenu = FirstStart + ";tap btnStart;wait 1;tap btnNIField;type Hero;wait 0.5;tap btnNISubmit;wait 2;tap btnCampaignClose;wait 2";

	// A later launch the same day on to the Menu (the guide offered there declined), for a player whose save a test changed.
	public const string Relaunch = "wait 9;tap btnStart;wait 3;tap btnCampaignClose;wait 3;tap btnDialog1;wait 1";

	// The save file as the game reads it; a change, when given, is saved back.
	public static Player Saved(string folder, Action<Player> change = null)
	{
		Engine.PersistentDataPath = Path.Combine(folder, "device");
		App.Initialize();
		// The statistics of a played stage are kept by skill id, which MiscSettings lists.
		MiscSettings.Initialize(Path.Combine(ABPath.DownloadFilesPath, "data/MiscSettings.txt"));
		Assert.Equal(SaveData.LoadResult.SUCCESS, SaveData.Load());
		if (change != null) {
			change(App.currentPlayer);
			Assert.True(SaveData.Save());
		}
		return App.currentPlayer;
	}
}
