/*
 * Runs the Title scene through HostRun and checks both what it prints and the players that
 * server.json holds, read back through Players. A first start registers one player, and later
 * launches in the same folder reuse that account. Moving the device folder away lets a second
 * launch act as a new device that shares the same server file.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

// Title: Start (first run and later), the name check, migration, invite, web / more / credit / social, Back.
public class TitleTests
{
	// The server stand-in's players, as it keeps them in the data folder.
	static JsonObject[] Players(string folder)
	{
		JsonNode state = JsonNode.Parse(File.ReadAllText(Path.Combine(folder, "server.json")));
		// Players come back in the JSON object's order. The migration test relies on this, reading
		// index 0 as the first account and index 1 as the new one.
		return state["players"].AsObject().Select(kv => kv.Value.AsObject()).ToArray();
	}

	[Fact]
	public void FirstStartRegistersNamesTakesTheGiftAndShowsTheNewsThenLaterStartsSkipTheName()
	{
		string folder = HostRun.NewFolder();
		// --post himebc leaves a present for the new player. Taking it with btnDialog0 unlocks the
		// princess and empties the player's posts on the server.
		string[] s = HostRun.Run(folder, HostRun.FirstStart + ";tap btnStart;wait 1;screen;tap btnNIField;type Hero;wait 0.5;tap btnNISubmit;wait 2;screen;tap btnDialog0;wait 1;screen;tap btnCampaignClose;wait 2;screen", "--post", "himebc").Split("> screen");
		Assert.Contains("panel NameInput", s[1]);
		Assert.Contains("You got a present: Princess.", s[2]);
		Assert.Contains("stTitle: Welcome!", s[3]);
		Assert.Contains("scene Menu", s[4]);
		JsonObject p = Players(folder).Single();
		Assert.Equal("Hero", (string)p["player"]["name"]);
		Assert.Empty(p["posts"].AsArray());
		HostRun.Saved(folder);
		Assert.Equal(1, App.unlock.GetRaw("UNLOCK_PLAYER_HIMEBC"));

		s = HostRun.Run(folder, "wait 8;tap btnStart;wait 2;screen").Split("> screen");
		Assert.Contains("stTitle: Welcome!", s[1]);
		// Still a single player: the later Start signs in to the saved account instead of
		// registering another.
		Assert.Single(Players(folder));
	}

	[Fact]
	public void NameCheckRefusesNgWordsAndLongNames()
	{
		// Both a listed ng word and a nine-letter name are answered with the same refusal, and the
		// NameInput panel stays open each time.
		string[] s = HostRun.Run(HostRun.NewFolder(), HostRun.FirstStart + ";tap btnStart;wait 1;tap btnNIField;type BadWord1;wait 1;screen;tap btnDialog0;wait 1;tap btnNIField;type Ninechars;wait 1;screen").Split("> screen");
		foreach (string shown in s.Skip(1)) {
			Assert.Contains("panel NameInput", shown);
			Assert.Contains("That name cannot be used.", shown);
		}
	}

	[Fact]
	public void MigrationCodeMovesThePlayerAndAWrongCodeIsRefused()
	{
		string folder = HostRun.NewFolder();
		HostRun.Run(folder, HostRun.ToMenu);
		string code = (string)Players(folder)[0]["migration_code"];
		string device = Path.Combine(folder, "device");
		// Only the device folder moves, so server.json and the account it holds stay where the
		// next launch will find them.
		Directory.Move(device, folder + "-old");	// a new device, the same server

		string[] s = HostRun.Run(folder, HostRun.FirstStart + ";tap btnStart;wait 1;tap btnMigration;wait 1;tap btnMigrationField;type WRONGCODE;wait 0.5;tap btnMigrationSubmit;wait 1;screen;tap btnDialog0;wait 1;tap btnMigrationField;type " + code + ";wait 0.5;tap btnMigrationSubmit;wait 2;tap btnCampaignClose;wait 2;screen").Split("> screen");
		Assert.Contains("The migration code is not correct.", s[1]);
		Assert.Contains("scene Menu", s[2]);
		JsonObject[] players = Players(folder);
		// The old account is marked migrated, and a second entry carrying the name Hero now holds
		// the player.
		Assert.True((bool)players[0]["migrated"]);
		Assert.Equal("Hero", (string)players[1]["player"]["name"]);

		// The original device: its account has moved away.
		Directory.Delete(device, true);
		Directory.Move(folder + "-old", device);
		// With the old device data back in place, the launch signs in to the migrated account. The
		// server reports it deleted, and the game stays on the Title.
		s = HostRun.Run(folder, "wait 8;tap btnStart;wait 3;screen").Split("> screen");
		Assert.Contains("This account has been deleted.", s[1]);
		Assert.Contains("scene Title", s[1]);
	}

	[Fact]
	public void InviteOpensTheInviteUrl()
	{
		string folder = HostRun.NewFolder();
		HostRun.Run(folder, HostRun.ToMenu);
		string shown = HostRun.Run(folder, "wait 8;tap btnInvite;wait 1;key escape;screen");
		JsonObject p = Players(folder).Single();
		Assert.Contains("OpenURL: https://www.example.com/invite?pid=" + p["pid"] + "&name=Hero", shown);
		// The invite link carries the player's pid and name and the server's secret id for that
		// player.
		Assert.Contains("&secret=" + p["secret_id"], shown);
		// The invite gives the Back key back: it quits.
		Assert.DoesNotContain("> screen", shown);
	}

	[Fact]
	public void WebMoreCreditAndSocialSignInEnd()
	{
		string[] s = HostRun.Run(HostRun.NewFolder(), HostRun.FirstStart + ";tap btnWeb;tap btnMore;tap btnCredit;screen;tap btnRetCredit;screen;tap btnSocial;wait 1;key escape;screen").Split("> screen");
		Assert.Contains("OpenURL: https://www.example.com/", s[0]);
		Assert.Contains("OpenURL: https://play.google.com/store/apps/developer", s[0]);
		Assert.Contains("panel Credit", s[1]);
		Assert.Contains("panel TitleBack", s[2]);
		Assert.Equal(3, s.Length);	// the sign-in answered not signed in and gave the Back key back: it quit
		Assert.Contains("Quit", s[2]);
	}
}
