/*
 * Exercises the option menu's backup and restore dialog, and the achievement layer, against Play
 * Games saved games and Social. Open taps a Backup button and waits 40 frames for the dialog's
 * opening message. Click presses one of the dialog's buttons. Ends steps up to 10 frames for the
 * final message, and Closes steps up to 60 frames for the dialog to go. The achievement facts
 * start GameCenter_iOS, report through Social, and read completed ids back with
 * Social.LoadAchievements.
 */
using System;
using System.IO;
using System.Linq;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

/// <summary>Backup and restore of the save folder through the Play Games saved games; achievements.</summary>
public class BackupTests : WorldTest
{
	const string Dialog = "BackupDialog(Clone)";

	static string Message() { return Find(Dialog + "/Canvas/Message").GetComponent<UnityEngine.UI.Text>().text; }
	static void Click(string button) { Assert.True(Find(Dialog + "/Canvas/" + button).GetComponent<UnityEngine.UI.Button>().Click()); }
	static void Open(string button, string message)
	{
		Frames(1);
		Tap("Backup/" + button);
		Frames(40);
		Assert.Equal(message, Message());
	}
	/// <summary>
	/// On failure, the message currently shown is the assertion text, so a dialog that stalls shows
	/// where it stopped.
	/// </summary>
	static void Ends(string message) { Assert.True(World.StepUntil(() => Message() == message, 10), Message()); }
	static void Closes() { Assert.True(World.StepUntil(() => Find(Dialog) == null, 60)); Frames(1); }
	/// <summary>
	/// Gives null when the slot has no data. Otherwise it joins the bytes as decimal text, so new
	/// byte[] { 1 } reads "1".
	/// </summary>
	static string Slot(int n) { var d = SavedGames.Instance().GetData(n); return d == null ? null : string.Concat(d); }
	static Scene.OptionMenu.OptionMenu Menu() { return Find("OptionMenu").GetComponent<Scene.OptionMenu.OptionMenu>(); }

	[Fact]
	public void BackupSendsTheSaveFolderAndALaterRestoreBringsItBackThenOkQuits()
	{
		LoadScene("OptionMenu.json");
		SavedGames.Instance().SavedGameSaveList(new byte[] { 1 }, 1);
		Open("BackupButton", "Back up data to GPGS?");
		Press(KeyCode.Mouse0);
		// A mouse press while the dialog is open does not reach the menu as Circle.
		Assert.False(Menu().isPressedCircle);
		Click("Yes");
		Ends("Syncing with GPGS completed.");
		// The answer stopped the 20 s timeout.
		Frames(1300);
		// 1300 frames is past the 1200 that make up 20 s at 60 frames a second, and the completed
		// message is still shown.
		Assert.Equal("Syncing with GPGS completed.", Message());
		Click("OK");
		Closes();
		Assert.False(Menu().backupWindowIsOn);

		SavedGames.Instance().SavedGameSaveList(new byte[] { 2 }, 1);
		SavedGames.Instance().SavedGameSaveList(new byte[] { 3 }, 2);
		Open("RestoreButton", "Restore data from backup on GPGS?");
		Click("Yes");
		Ends("Recovery finished. Note that it may take several minutes to be reflected on the server.");
		Assert.Equal("1", Slot(1));
		// Between backup and restore, slot 1 becomes {2} and slot 2 becomes {3}. The restore
		// brings the saved folder back as it was: slot 1 is {1} again, and slot 2, which did not
		// exist at backup time, is gone.
		Assert.Null(Slot(2));
		Click("OK");
		Closes();
		// OK after a successful restore asks the app to quit. In the failure cases it does not.
		Assert.True(World.QuitRequested);
	}

	[Theory]
	[InlineData(false, "There is no backup data on GPGS.")]
	[InlineData(true, "Restore canceled because backup data on GPGS server is corrupted.")]
	public void NoClosesTheDialogAndARestoreWithNoReadableBackupSaysSoKeepingTheSaves(bool corrupt, string message)
	{
		LoadScene("OptionMenu.json");
		SavedGames.Instance().SavedGameSaveList(new byte[] { 7 }, 1);
		if (corrupt)
		{
			// With corrupt set, the server copy is plain text rather than a zip archive. Without
			// it, no backup exists at all. Both ways, slot 1 keeps {7}.
			var server = Path.Combine(DataPath, "PlayGamesServer", "SavedGames");
			Directory.CreateDirectory(server);
			File.WriteAllText(Path.Combine(server, "SaveDataBackup"), "not a zip archive");
		}
		Open("RestoreButton", "Restore data from backup on GPGS?");
		// No is tried first, to show it just closes the dialog and that a second Open still starts
		// from the question.
		Click("No");
		Closes();
		Open("RestoreButton", "Restore data from backup on GPGS?");
		Click("Yes");
		Ends(message);
		Assert.Equal("7", Slot(1));
		Click("OK");
		Closes();
		Assert.False(World.QuitRequested);
	}

	[Fact]
	public void OfflineTheDialogOpensOnTheFailureMessage()
	{
		// With GAME_OFFLINE set, the server cannot be reached, so the dialog skips its question
		// and offers only OK.
		Environment.SetEnvironmentVariable("GAME_OFFLINE", "1");
		LoadScene("OptionMenu.json");
		Open("RestoreButton", "Failed to access GPGS server. Please check your GPGS settings.");
		Assert.True(Find(Dialog + "/Canvas/Yes") == null && Find(Dialog + "/Canvas/OK") != null);
	}

	[Fact]
	public void WithNoAnswerFromTheServerTheBackupFailsAfter20Seconds()
	{
		LoadScene("OptionMenu.json");
		Open("BackupButton", "Back up data to GPGS?");
		// The server goes silent only after the question is shown, so just the transfer gets no
		// answer. At 60*20-5 frames, five short of the 20 s timeout, the transfer message still
		// shows.
		SavedGameStore.ServerSilent = true;
		Click("Yes");
		Frames(60 * 20 - 5);
		Assert.Equal("Transfering to GPGS...", Message());
		Ends("Failed to access GPGS server. Please check your GPGS settings.");
	}

	// ---- achievements ----

	static GameCenter_iOS Start()
	{
		var gc = GameCenter_iOS.Instance();
		// Three frames allow sign-in to finish before any reports are made.
		Frames(3);
		return gc;
	}
	static string[] Server()
	{
		IAchievement[] got = null;
		Social.LoadAchievements(a => got = a);
		Frames(1);
		return got.Where(a => a.completed).Select(a => a.id).ToArray();
	}
	/// <summary>
	/// Reads the GPGSIDs field named achievement_ plus the lowercased name, so "Last_Waltz" reads
	/// achievement_last_waltz.
	/// </summary>
	static string Id(string name) { return (string)typeof(GPGSIDs).GetField("achievement_" + name.ToLower()).GetValue(null); }

	[Theory]
	[InlineData(37, true)]
	[InlineData(36, false)]
	public void StartSignsInAndReportsFinalityWhenEveryOtherAchievementIsComplete(int others, bool finality)
	{
		Start();
		Assert.True(Social.localUser.authenticated);
		Assert.IsType<GooglePlayGames.PlayGamesPlatform>(Social.Active);
		// Skipping entry 0 and taking 37 covers every remaining entry of the 38, and finality is
		// on the server within 6 s. Taking 36 leaves one out, and finality is never reported.
		foreach (var name in AchievementDB_Mobile.Index2ID_Dict.Skip(1).Take(others)) Social.ReportProgress(Id(name), 100.0, ok => Assert.True(ok));
		Frames(60 * 6);
		Assert.Equal(finality, Server().Contains(GPGSIDs.achievement_finality));
		// Once it is in, it is not reported again (after the start's upload of the local list).
		Func<int> reports = () => World.Log.Count(l => l.EndsWith("report " + GPGSIDs.achievement_finality + " 100"));
		Frames(60 * 15);
		// The count of finality reports is taken after the first 15 s, and it must not grow over
		// the next 20 s.
		int sent = reports();
		Frames(60 * 20);
		Assert.Equal(sent, reports());
	}

	[Fact]
	public void AReportKeptOnceInTheLocalListIsSentAgainOnTheNextStart()
	{
		Start();
		GameCenter_iOS.Instance().ReportAchievement("Release");
		Assert.Equal(new[] { GPGSIDs.achievement_release }, Server());
		Environment.SetEnvironmentVariable("GAME_OFFLINE", "1");
		GameCenter_iOS.Instance().ReportAchievement("Bravery");
		GameCenter_iOS.Instance().ReportAchievement("Release");
		// Each report is also kept in local_achievements. Release comes from the online call, then
		// Bravery is added offline, and the second Release adds no duplicate.
		Assert.Equal(new[] { "Release", "Bravery" }, PlayerPrefsX.GetStringArray("local_achievements"));

		// The next start, online, sends the local list again.
		World.Reset();
		Environment.SetEnvironmentVariable("GAME_OFFLINE", null);
		Start();
		Frames(60 * 21);
		// After World.Reset, with GAME_OFFLINE cleared, the new start uploads the local list
		// within 21 s, so the offline Bravery reaches the server too.
		Assert.Equal(new[] { GPGSIDs.achievement_release, GPGSIDs.achievement_bravery }, Server());
	}

	[Fact]
	public void TheAchievementsButtonOpensTheAchievementsAtMostOnceIn3Seconds()
	{
		LoadScene("OptionMenu.json");
		Start();
		Func<int> shown = () => World.Log.Count(l => l == "Play Games: achievements UI shown");
		Tap("btnAchievementList");
		Frames(60 * 2);
		Tap("btnAchievementList");
		// A tap 2 s after the first does not open the UI again. A tap 3 s after the first does.
		Assert.Equal(1, shown());
		Frames(60);
		Tap("btnAchievementList");
		Assert.Equal(2, shown());
	}

	[Fact]
	public void EveryDisplayNameInJapaneseOrEnglishMapsToAnIndexAndADistinctId()
	{
		Assert.Equal("Release", AchievementDB_Mobile.Index2ID_Dict[AchievementDB_Mobile.GetName2Index_Dict(Common.Language.JP)["解放"]]);
		Assert.Equal("Last_Waltz", AchievementDB_Mobile.Index2ID_Dict[AchievementDB_Mobile.GetName2Index_Dict(Common.Language.EN)["Last Waltz"]]);
		foreach (var l in new[] { Common.Language.JP, Common.Language.EN })
		{
			var names = AchievementDB_Mobile.GetName2Index_Dict(l);
			// In each language, the display names cover indices 0 to 37 with none missing or
			// repeated. Those 38 indices resolve through Id to 38 different GPGSIDs values.
			Assert.Equal(Enumerable.Range(0, 38), names.Values.OrderBy(i => i));
			Assert.Equal(38, names.Values.Select(i => Id(AchievementDB_Mobile.Index2ID_Dict[i])).Distinct().Count());
		}
	}
}
