/*
 * Drives the menus reached from the title and game-over screens: the store, the reward video,
 * sharing, rankings, achievements, the how-to picture and the save file. Each test gets a Host
 * from Play and checks Play.Game.data, the saved entries in Play.Prefs and lines in Play.Log;
 * Store() reaches the store from a game over. Tests that change shared static state, namely
 * Advertisement.showResult and the LANG variable, restore it in a finally block so that later
 * tests see the defaults.
 */
using System;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Xunit;
using State = GameCube.GameState;

public class MenuTests
{
	/// <summary>
	/// Opens the store from a finished run and waits half a second for it to appear.
	/// </summary>
	static Host Store()
	{
		Host host = Play.GameOver();
		host.Click("Store");
		host.Wait(0.5f);
		return host;
	}

	[Fact]
	public void G14_TheStoreBuysSelectsAndRefusesWhatCostsTooMuch()
	{
		Host host = Store();
		Data data = Play.Game.data;
		Assert.Equal(State.Store, Play.Game.gameState);
		int point = data.point;
		host.Click("Ball");
		// The ball costs 300 points; buying it also selects it (index 1) and saves both entries.
		Assert.Equal((point - 300, 1, 1), (data.point, data.buyPlayerList[1], data.selectPlayer));
		Assert.Contains($"point\ti\t{point - 300}", Play.Prefs);
		Assert.Contains("buyPlayer1\ti\t1", Play.Prefs);
		// Selecting swaps the player's mesh and material for assets loaded by path, which the
		// Resources stub names after that path.
		Assert.Equal("Player/Models/Player01", Play.Game.playerCube.meshFilter.sharedMesh.name);
		Assert.Equal("Player/Materials/PlayerCube01", Play.Game.playerCube.meshRenderer.sharedMaterial.name);
		// With the points left, the star is neither bought nor selected.
		host.Click("Star");
		Assert.Equal((point - 300, 0, 1), (data.point, data.buyPlayerList[2], data.selectPlayer));
		// An owned model is selected for free: the cube goes back to index 0 and no points are
		// spent.
		host.Click("Cube");
		Assert.Equal((point - 300, 0), (data.point, data.selectPlayer));
		Assert.Contains("selectPlayer\ti\t0", Play.Prefs);
		// The shield also costs 300, so exactly 300 points leaves 0.
		data.point = 300;
		host.Click("Shield");
		Assert.Equal((0, true), (data.point, data.isBuyShield));
		Assert.Contains("buyShield\tb\tTrue", Play.Prefs);
		Assert.Contains("buyShield", host.Show());
		host.Click("Close");
		host.Wait(0.5f);
		Assert.Equal(State.GameOver, Play.Game.gameState);
		Assert.Contains("Point=\"0000000\"", host.Show());
	}

	[Fact]
	public void TheStoreTextBlinksOnlyWhenSomethingUnownedIsAffordable()
	{
		Host host = Store();
		StoreUI store = Object.FindObjectsOfType<StoreUI>().First();
		// With nothing else owned, 300 points is the least that can buy something; once the ball
		// and shield are owned, 300 no longer does but 1000 does.
		Assert.False(store.CheckCanBuyItem(299));
		Assert.True(store.CheckCanBuyItem(300));
		Play.Game.data.buyPlayerList[1] = 1;
		Play.Game.data.isBuyShield = true;
		Assert.False(store.CheckCanBuyItem(300));
		Assert.True(store.CheckCanBuyItem(1000));
		Play.Game.data.point = 1000;
		host.Click("Close");
		host.Wait(0.5f);
		string first = host.Show();
		host.Wait(0.3f);
		// The token after StoreText= differs between two reads 0.3 seconds apart, which shows that
		// the text blinks with 1000 points.
		Assert.NotEqual(first.Split("StoreText=")[1].Split(' ')[1], host.Show().Split("StoreText=")[1].Split(' ')[1]);
	}

	[Fact]
	public void G15_TheRewardVideoAddsItsPointsAndCancelChangesNothing()
	{
		Host host = Play.GameOver();
		GameOverUI over = Object.FindObjectsOfType<GameOverUI>().First();
		Data data = Play.Game.data;
		int point = data.point;
		host.Click("Cancel");
		host.Click("Reward");
		host.Wait(0.5f);
		// Reward first opens a confirm window titled for the video ad.
		Assert.Contains("WindowTitle=\"WATCH VIDEO AD?\" WindowIcon=[MovieIcon]", host.Show());
		host.Click("Cancel");
		host.Wait(0.5f);
		Assert.Equal((State.GameOver, point), (Play.Game.gameState, data.point));
		host.Click("Reward");
		host.Wait(0.5f);
		host.Click("OK");
		host.Wait(0.5f);
		// OK plays the video and adds 100 times the drawn multiplier, so a magnificationNum of 3
		// adds 300.
		Assert.Equal(point + 100 * over.magnificationNum, data.point);
		Assert.Contains($"point\ti\t{data.point}", Play.Prefs);
		host.Wait(1f);
		// A second later, every button on the game-over screen is clickable again.
		Assert.All(over.GetComponentsInChildren<Button>(), b => Assert.True(b.interactable));
	}

	[Fact]
	public void AFailedOrSkippedVideoGivesNothingAndTheButtonsComeBack()
	{
		Host host = Play.GameOver();
		GameOverUI over = Object.FindObjectsOfType<GameOverUI>().First();
		int point = Play.Game.data.point;
		try
		{
			foreach (ShowResult result in new[] { ShowResult.Failed, ShowResult.Skipped })
			{
				// The stub reports this result for the shown video; the finally block puts
				// Finished back for the other tests.
				Advertisement.showResult = result;
				host.Click("Reward");
				host.Wait(0.5f);
				host.Click("OK");
				host.Wait(0.5f);
				Assert.Equal(point, Play.Game.data.point);
				Assert.All(over.GetComponentsInChildren<Button>(), b => Assert.True(b.interactable));
			}
		}
		finally { Advertisement.showResult = ShowResult.Finished; }
	}

	[Fact]
	public void G16_ShareScalesTheScreenshotAndHandsItOn()
	{
		Host host = Play.GameOver();
		host.Click("Share");
		var tex = new Texture2D(0, 0);
		tex.LoadImage(File.ReadAllBytes(Path.Combine(Play.Folder, "screenshot.png")));
		// After Share the screenshot measures 414 by 736, smaller than the stub's 1080 by 1920
		// screen.
		Assert.Equal((414, 736), (tex.width, tex.height));
		Data data = Play.Game.data;
		Assert.Contains($"Share: Score:{data.score:0000000} Ring:{data.ringCounter:00000}", Play.Log.ToString());
		// The logged share text carries the score, the ring count, a store link and the screenshot
		// path.
		Assert.Contains("details?id=com.example", Play.Log.ToString());
		Assert.Contains("/screenshot.png", Play.Log.ToString());
	}

	[Fact]
	public void G17_RankingSignsInWhenNeededAndAchievementsShowWhatWasReported()
	{
		Host host = Play.GameOver();
		// Signing out and clearing isAccess forces Ranking to sign in before it reports.
		PlayGamesPlatform.Instance.SignOut();
		Play.Game.socialAccess.isAccess = false;
		host.Click("Ranking");
		Assert.True(Play.Game.socialAccess.CheckLogIn());
		Assert.Contains($"Leaderboards: board_score={Play.Game.data.score}", Play.Log.ToString());
		host.Click("Title");
		host.Wait(1f);
		host.Click("Achievement");
		Assert.Contains("Achievements: achievement_5=1", Play.Log.ToString());
	}

	[Fact]
	public void G18_TheHowToPictureFollowsTheLanguageAndIsReadOnce()
	{
		string lang = Environment.GetEnvironmentVariable("LANG");
		// A Japanese locale makes the stub report SystemLanguage.Japanese, so the Japanese picture
		// is loaded.
		Environment.SetEnvironmentVariable("LANG", "ja_JP.UTF-8");
		try
		{
			Host host = Play.Start();
			host.Click("Start");
			host.Wait(0.5f);
			Assert.Contains("HowToImage=[Textures/HowToPlay_Jp]", host.Show());
			host.Click("Close");
			host.Wait(0.5f);
			Assert.Equal(State.Title, Play.Game.gameState);
			Assert.Contains("readRules\tb\tTrue", Play.Prefs);
		}
		finally { Environment.SetEnvironmentVariable("LANG", lang); }
		// With LANG restored and the rules saved as read, the next start on the same save skips
		// the how-to, and its picture has the English name.
		Host again = Play.Start(Play.Folder);
		again.Click("Start");
		again.Wait(0.5f);
		Assert.Equal(State.Count, Play.Game.gameState);
		Assert.Equal("Textures/HowToPlay_En", Object.FindObjectsOfType<HowToUI>().First().tutrialImage.sprite.name);
	}

	[Fact]
	public void G19_ARestartLoadsTheSave()
	{
		Host host = Store();
		host.Click("Ball");
		Data before = Play.Game.data;
		// Copies the values into a tuple before the restart reloads data from the save.
		var saved = (before.bestScore, before.bestRing, before.point, before.selectPlayer, before.scoreRankList[0], before.buyPlayerList[1]);
		Play.Start(Play.Folder);
		Data data = Play.Game.data;
		Assert.Equal(saved, (data.bestScore, data.bestRing, data.point, data.selectPlayer, data.scoreRankList[0], data.buyPlayerList[1]));
		Assert.True(data.isReadRules);
	}

	[Fact]
	public void AnOlderSaveGetsTheDefaultsOfTheKeysItLacks()
	{
		string folder = Directory.CreateTempSubdirectory("game").FullName;
		Directory.CreateDirectory(Path.Combine(folder, "save"));
		// A save holding only saveData and bestScore, with none of the other keys.
		File.WriteAllText(Path.Combine(folder, "save", "PlayerPrefs.txt"), "saveData\ts\tsaveData\nbestScore\ti\t120\n");
		Host host = Play.Start(folder);
		Data data = Play.Game.data;
		// Each missing key takes its fresh-start default: 500 points, level 1, model 0 owned and
		// selected, no shield, rules unread.
		Assert.Equal((120, false, 1, 500, 0, false), (data.bestScore, data.isReadRules, data.bestLevel, data.point, data.selectPlayer, data.isBuyShield));
		Assert.Equal(new[] { 1, 0, 0 }, data.buyPlayerList);
		// The defaults are written back into the save.
		Assert.Contains("buyPlayer2\ti\t0", Play.Prefs);
		Assert.Contains("BestScore=\"0000120\" Point=\"0000500\"", host.Show());
	}

	[Fact]
	public void G20_DeleteDataRemovesTheSaveOrSaysThereIsNone()
	{
		Host host = Play.Start();
		host.Click("DeleteData");
		// The first delete removes the PlayerPrefs file and logs delete!!; the second finds no
		// file and logs NonFile!!.
		Assert.False(File.Exists(Path.Combine(Play.Folder, "save", "PlayerPrefs.txt")));
		host.Click("DeleteData");
		Assert.Contains("delete!!", Play.Log.ToString());
		Assert.Contains("NonFile!!", Play.Log.ToString());
	}
}
