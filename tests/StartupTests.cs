/*
 * Runs the launch path from consent to the Title through HostRun. Options after the folder are
 * passed on to the Host: --maintenance makes the version check report maintenance, and --damage
 * spoils the named download file.
 */
using System;
using System.IO;
using Xunit;

// Start-up: consent, version / maintenance check, patch list and files checked by size and SHA-1, Initialize, Title.
public class StartupTests
{
	[Fact]
	public void FirstLaunchDownloadsThenSecondLaunchReusesTheFiles()
	{
		string folder = HostRun.NewFolder();
		string shown = HostRun.Run(folder, "wait 1;screen;tap btnDownloadStart;wait 0.3;screen;wait 8;screen");
		Assert.Contains("panel FirstDownload", shown);
		Assert.Contains("panel Patch", shown);
		// The third segment, taken after the download settles, starts with the Title scene and its
		// back panel.
		Assert.Contains("scene Title\n  panel TitleBack", shown.Split("> screen")[3]);
		string data = Path.Combine(folder, "device", "data", "MasterItem.txt");
		Assert.True(File.Exists(Path.Combine(folder, "device", "files", "save", "appv2.dat")));
		// The downloaded file's write time is set far back. If the second launch fetched it again,
		// the time would change, and the assertion at the end would fail.
		File.SetLastWriteTimeUtc(data, new DateTime(2001, 1, 1));

		shown = HostRun.Run(folder, "wait 0.5;screen;wait 8;screen");
		Assert.DoesNotContain("FirstDownload", shown);
		Assert.DoesNotContain("panel Patch", shown);
		Assert.Contains("scene Title", shown);
		Assert.Equal(2001, File.GetLastWriteTimeUtc(data).Year);
	}

	[Fact]
	public void MaintenanceShowsTheDialogAndRetriesAfterOk()
	{
		string shown = HostRun.Run(HostRun.NewFolder(), "wait 1;tap btnDownloadStart;wait 2;screen;tap btnDialog0;wait 3;screen", "--maintenance");
		string[] screens = shown.Split("> screen");
		Assert.Contains("panel Ok", screens[1]);
		Assert.Contains("maintenance", screens[1].ToLowerInvariant());
		// After OK the check runs again. Still in maintenance, it shows the Ok panel once more,
		// and start-up stays on the Startup scene.
		Assert.Contains("panel Ok", screens[2]);
		Assert.Contains("scene Startup", screens[2]);
	}

	[Fact]
	public void DamagedDownloadIsRefusedAndFetchedAgain()
	{
		string shown = HostRun.Run(HostRun.NewFolder(), "wait 1;tap btnDownloadStart;wait 3;screen;tap btnRetry;wait 8;screen", "--damage", "data/MiscSettings.txt");
		string[] screens = shown.Split("> screen");
		// The spoiled file stops the download with a retry panel. On retry it is fetched again and
		// start-up reaches the Title.
		Assert.Contains("panel ErrorRetry", screens[1]);
		Assert.Contains("scene Title", screens[2]);
	}
}
