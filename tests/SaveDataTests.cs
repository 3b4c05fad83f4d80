using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The save file: SaveData.Save writes the DES file (with a backup), SaveData.Load reads it back.
public class SaveDataTests
{
	static void NewDataFolder()
	{
		Engine.PersistentDataPath = Directory.CreateTempSubdirectory("save").FullName;
		App.Initialize();
	}

	[Fact]
	public void DamagedFileFallsBackToTheBackup()
	{
		NewDataFolder();
		App.currentPlayer.name = "First";
		Assert.True(SaveData.Save());
		App.currentPlayer.name = "Second";
		Assert.True(SaveData.Save());
		File.WriteAllBytes(ABPath.SaveData("appv2.dat", 1), new byte[10]);

		App.Initialize();
		Assert.Equal(SaveData.LoadResult.SUCCESS, SaveData.Load());
		Assert.Equal("First", App.currentPlayer.name);
	}
}
