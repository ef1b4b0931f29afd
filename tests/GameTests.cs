/*
 * Drives whole games through a Host obtained from Play.Start, Play.Run or Play.GameOver. Each test
 * presses buttons and keys by name and advances simulated time with Wait (seconds) or Frame. It
 * then reads back host.Show(), a text dump of canvas texts, images and sound names, along with
 * Play.Prefs (saved entries as key, type letter and value separated by tabs) and Play.Log.
 * GameTests follows one flow per test, from the title to the game over. RunRulesTests sets fields
 * of Play.Game directly, reaching private members by reflection, to check the level, alert, combo
 * and reward rules in isolation.
 */
using System.IO;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Xunit;
using State = GameCube.GameState;

public class GameTests
{
	[Fact]
	public void G1_AFreshStartWritesTheDefaultsAndTheTitleShowsThem()
	{
		Host host = Play.Start();
		// A fresh save starts with 500 points and owns only the first player model: buyPlayer0 is
		// 1 and buyPlayer1 is 0.
		Assert.Contains("point\ti\t500", Play.Prefs);
		Assert.Contains("buyPlayer0\ti\t1", Play.Prefs);
		Assert.Contains("buyPlayer1\ti\t0", Play.Prefs);
		// Score and points are zero padded to seven digits, so 500 points reads 0000500.
		Assert.Contains("TitleCanvas: BestScore=\"0000000\" Point=\"0000500\"", host.Show());
	}

	[Fact]
	public void G2_StartOpensTheHowToFirstThenCountsDownIntoTheRun()
	{
		Host host = Play.Start();
		host.Click("Start");
		// No rules have been read yet, so the first Start opens the how-to screen instead of the
		// countdown.
		host.Wait(0.5f);
		Assert.Equal(State.HowTo, Play.Game.gameState);
		host.Click("Close");
		host.Wait(0.5f);
		Assert.Equal(State.Title, Play.Game.gameState);
		// Close marked the rules as read, so this Start goes straight to the countdown: READY by
		// 1.5 seconds, GO a second later, then play with music by about 4 seconds.
		host.Click("Start");
		host.Wait(1.5f);
		Assert.Contains("Count=\"READY\"", host.Show());
		host.Wait(1f);
		Assert.Contains("Count=\"GO\"", host.Show());
		host.Wait(1.5f);
		Assert.Equal(State.Game, Play.Game.gameState);
		Assert.True(Play.Sound.BGMSource.isPlaying);
	}

	[Fact]
	public void G3_TapReversesTheRotationResetsTheComboAndPlaysTheTouchEffect()
	{
		Host host = Play.Run();
		// A nonzero combo is set first, so that the tap's reset to 0 can be seen.
		Play.Game.data.rotCombo = 3;
		host.Click("Tap");
		Assert.Equal(RotController.RotState.Left, Play.Game.rotCont.rotState);
		Assert.Equal(0, Play.Game.data.rotCombo);
		Assert.True(Play.Effect("TouchEffect").isPlaying);
	}

	[Fact]
	public void G4_EachWallPassedCountsARingWithItsSoundEffectAndTexts()
	{
		Host host = Play.Run();
		host.Wait(1.5f);
		Assert.Contains("world: LevelText=\"Level01\"", host.Show());
		Data data = Play.Game.data;
		while (data.ringCounter < 1) host.Frame();
		host.Frame();
		string show = host.Show();
		// Rings are padded to five digits and the score to seven, so one ring reads 00001.
		Assert.Contains($"Ring=\"{data.ringCounter:00000}\" Score=\"{data.CheckScore():0000000}\"", show);
		Assert.Contains("playerPass", show);
		Assert.True(Play.Effect("EnemyBreakRing").isPlaying);
	}

	[Fact]
	public void G5_FiveRingsRaiseTheLevelSpeedAndColours()
	{
		Host host = Play.Run();
		// Keeps the level 1 tube tint, to compare with the tint after the level-up transition.
		Color tube = Play.Game.enemyCont.tubeMat.GetColor("_TintColor");
		while (Play.Game.data.ringCounter < 5) host.Frame();
		Assert.Equal(GameCube.GameLevel.l2, Play.Game.gameLevel);
		// At level 2 a wall takes 2.8 seconds to travel, checked to three decimals.
		Assert.Equal(2.8f, Play.Game.enemyCont.moveTime, 3);
		host.Wait(1.2f);
		string show = host.Show();
		Assert.Contains("Level=\"Level     02\"", show);
		Assert.Contains("levelUp", show);
		Assert.NotEqual(tube, Play.Game.enemyCont.tubeMat.GetColor("_TintColor"));
	}

	[Fact]
	public void G6_FullTurnsAtTopSpeedAddTwiceTheComboWithARisingPitch()
	{
		Host host = Play.Run();
		host.Wait(2.5f);
		Data data = Play.Game.data;
		int combo = data.rotCombo;
		Assert.True(combo >= 2);
		// Each full turn adds twice the current combo, so the bonus is 2+4+…+2n = n(n+1); a combo
		// of 3 gives 12.
		Assert.Equal(combo * (combo + 1), data.rotBonus);
		string show = host.Show();
		Assert.Contains($"\"Bonus 2 x {combo} Rot\"", show);
		// The bonus sound for a combo of 2 plays at pitch 0.95; it rises with the combo, reaching
		// 1.70 at 99 in the combo test below.
		Assert.Contains("rotBonus pitch 0.95, rotBonus", show);
		Assert.True(Play.Effect("RotBonus2").isPlaying);
		// More bonuses at once than there are text slots: the extra one is not shown.
		for (int i = 1; i <= 4; i++) GameEventManager.ShowBonusNum(i);
		host.Wait(0.5f);
		Assert.Contains("\"Bonus 2 x 1 Rot\"", host.Show());
	}

	[Fact]
	public void G7_AShieldTakesOneHitAndTheRunGoesOn()
	{
		Host host = Play.Start();
		// Marking the rules as read skips the how-to, and the bought shield gives the run one
		// spare hit.
		Play.Game.data.isReadRules = true;
		Play.Game.data.isBuyShield = true;
		host.Click("Start");
		// Six seconds cover the roughly four-second countdown plus some time in play.
		host.Wait(6f);
		host.Hit();
		Assert.Equal(State.Game, Play.Game.gameState);
		Assert.False(Play.Game.playerCube.Shield.activeSelf);
		Assert.Contains("shieldBreak", host.Show());
		Assert.True(Play.Effect("ShieldBreak").isPlaying);
		// The shield is already gone, so the second hit ends the run.
		host.Hit();
		Assert.Equal(State.GameOver, Play.Game.gameState);
	}

	[Fact]
	public void G8_AHitWithoutAShieldBreaksTheCubeAndEndsTheRun()
	{
		Host host = Play.Run();
		host.Wait(2f);
		host.Hit();
		Assert.Equal(State.GameOver, Play.Game.gameState);
		Assert.False(Play.Game.playerCube.gameObject.activeSelf);
		Assert.Contains("playerBreak", host.Show());
		// The screenshot stub writes its files at the end of a frame, so the file exists only
		// after time has passed.
		host.Wait(0.2f);
		Assert.True(File.Exists(Path.Combine(Play.Folder, "screenshot.png")));
		// The game-over screen appears about a second after the screenshot.
		Assert.DoesNotContain("GameOverCanvas", host.Show());
		host.Wait(1f);
		Assert.Contains("GameOverCanvas", host.Show());
	}

	[Fact]
	public void G9_TheGameOverScreenShowsRecordsRanksAndPointsAndReportsThem()
	{
		Host host = Play.GameOver();
		Data data = Play.Game.data;
		string show = host.Show();
		Assert.Contains($"Score=\"{data.score:0000000}\" BestScore=\"{data.score:0000000}\" Ring=\"{data.ringCounter:00000}\"", show);
		Assert.Contains("BestScoreNew=[New]", show);
		Assert.Contains($"ScoreRankText=\"1.{data.score:0000000}\" ScoreRankNew=[New]", show);
		// Earned points are a tenth of the score by integer division, added to the starting 500; a
		// score of 1234 earns 123 and leaves 623.
		Assert.Contains($"GetPoint=\"{data.score / 10:0000000}\" Point=\"{500 + data.score / 10:0000000}\"", show);
		Assert.Contains($"bestScore\ti\t{data.score}", Play.Prefs);
		// The analytics stub logs an event as its name followed by key=value pairs joined by
		// commas.
		Assert.Contains($"Analytics GameOver: Level=1, Ring={data.ringCounter}, Score={data.score}", Play.Log.ToString());
		host.Click("Ranking");
		Assert.Contains($"board_score={data.score}, board_ring={data.ringCounter}", Play.Log.ToString());
	}

	[Fact]
	public void G10_RetryStartsANewRunFromGameOverAndFromPause()
	{
		Host host = Play.GameOver();
		// The shield is set after the game over, which shows that Retry reads it when the new run
		// begins.
		Play.Game.data.isBuyShield = true;
		host.Click("Retry");
		host.Wait(4f);
		Assert.Equal(State.Game, Play.Game.gameState);
		Assert.True(Play.Game.playerCube.Shield.activeSelf);
		Assert.Equal(0, Play.Game.data.ringCounter);
		// Retry works from the pause screen as well as from the game over.
		host.Click("Pause");
		host.Wait(0.5f);
		host.Click("Retry");
		host.Wait(4f);
		Assert.Equal(State.Game, Play.Game.gameState);
	}

	[Fact]
	public void G11_TitleFromGameOverFadesTheMusicOut()
	{
		Host host = Play.GameOver();
		host.Click("Title");
		host.Wait(1.2f);
		Assert.Equal(State.Title, Play.Game.gameState);
		Assert.False(Play.Sound.BGMSource.isPlaying);
		// The fade-out stops the music and puts the volume back to 1 for the next run.
		Assert.Equal(1f, Play.Sound.BGMSource.volume);
		Host again = Play.GameOver();
		// Escape on the game-over screen also returns to the title.
		again.Key("Escape");
		again.Wait(0.5f);
		Assert.Equal(State.Title, Play.Game.gameState);
	}

	[Fact]
	public void G12_PauseHoldsTheWallsAndContinueMovesThemAgain()
	{
		Host host = Play.Run();
		host.Wait(0.5f);
		host.Key("Escape");
		host.Wait(0.5f);
		Assert.Equal(State.Pause, Play.Game.gameState);
		// Any wall will do: during pause its z must stay exactly the same, and after unpausing it
		// must have moved.
		Transform wall = Object.FindObjectsOfType<EnemyCube>().First().transform;
		float z = wall.position.z;
		host.Wait(0.5f);
		Assert.Equal(z, wall.position.z);
		// Escape toggles pause both ways; the Pause and Continue buttons are then checked to do
		// the same.
		host.Key("Escape");
		host.Wait(0.5f);
		Assert.Equal(State.Game, Play.Game.gameState);
		Assert.NotEqual(z, wall.position.z);
		host.Click("Pause");
		Assert.Equal(State.Pause, Play.Game.gameState);
		host.Click("Continue");
		host.Wait(0.5f);
		Assert.Equal(State.Game, Play.Game.gameState);
	}

	[Fact]
	public void G13_TheSoundToggleMutesIsSavedAndComesBackAtTheNextStart()
	{
		Host host = Play.Run();
		host.Click("Pause");
		host.Wait(0.5f);
		host.Click("Sound");
		// Every AudioSource on the sound object is muted, not only the music.
		Assert.All(Play.Sound.gameObject.GetComponents<AudioSource>(), s => Assert.True(s.mute));
		Assert.Contains("SoundIcon=[SoundOff]", host.Show());
		Assert.Contains("soundMute\tb\tTrue", Play.Prefs);
		// Restarting on the same folder reloads the saved mute setting.
		Play.Start(Play.Folder);
		Assert.All(Play.Sound.gameObject.GetComponents<AudioSource>(), s => Assert.True(s.mute));
	}
}

public class RunRulesTests
{
	/// <summary>
	/// Binding flags for the private instance field and method of EnemyController, reached by
	/// reflection below.
	/// </summary>
	static readonly System.Reflection.BindingFlags Private = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;

	[Fact]
	public void LevelsRiseEveryFiveRingsThenEveryTenAndWallsKeepASpeedFloor()
	{
		Play.Run();
		GameCube game = Play.Game;
		int[] rings = { 5, 7, 10, 15, 20, 25, 30 };
		// Each ring count is set in turn before CheckChangeLevel is called; the enum index plus
		// one is the level number.
		var levels = rings.Select(r => { game.data.ringCounter = r; game.CheckChangeLevel(); return (int)game.gameLevel + 1; }).ToArray();
		// Levels rise every five rings up to 20, which is level 5, then every ten: 25 rings stays
		// at 5 and 30 gives 6.
		Assert.Equal(new[] { 2, 2, 3, 4, 5, 5, 6 }, levels);
		// The travel time of walls has a floor of 1 second: 1.1 before the level-up at 40 rings
		// ends at 1.
		game.enemyCont.moveTime = 1.1f;
		game.data.ringCounter = 40;
		game.CheckChangeLevel();
		Assert.Equal(1f, game.enemyCont.moveTime);
		// Level 10 is the top: even 100 rings leave it there.
		game.gameLevel = GameCube.GameLevel.l10;
		game.data.ringCounter = 100;
		game.CheckChangeLevel();
		Assert.Equal(GameCube.GameLevel.l10, game.gameLevel);
	}

	[Fact]
	public void AlertsFireOnTheFirstSpawnEveryFifthAtLowLevelsAndEveryTenthLater()
	{
		Play.Run();
		EnemyController enemy = Play.Game.enemyCont;
		bool Fires(GameCube.GameLevel level, int spawnCounter)
		{
			// Clears the flag and sets the private spawn counter, then calls the private
			// CountAlert and returns whether it raised the flag.
			enemy.isLevelAlert = false;
			Play.Game.gameLevel = level;
			typeof(EnemyController).GetField("spawnCounter", Private).SetValue(enemy, spawnCounter);
			typeof(EnemyController).GetMethod("CountAlert", Private).Invoke(enemy, null);
			return enemy.isLevelAlert;
		}
		// Spawn 5 fires at level 1 but not at level 5, which needs a count such as 20; spawn 7
		// fires at no level.
		Assert.True(Fires(GameCube.GameLevel.l1, 0));
		Assert.True(Fires(GameCube.GameLevel.l1, 5));
		Assert.False(Fires(GameCube.GameLevel.l2, 7));
		Assert.False(Fires(GameCube.GameLevel.l5, 5));
		Assert.True(Fires(GameCube.GameLevel.l5, 20));
	}

	[Fact]
	public void TheComboStopsAt99AndTenTurnsEarnTheAchievementFlag()
	{
		Host host = Play.Run();
		Data data = Play.Game.data;
		host.Wait(0.5f);
		// The combo is set one short of the cap, so the next full turn reaches 99.
		data.rotCombo = 98;
		int bonus = data.rotBonus;
		while (data.rotBonus == bonus) host.Frame();
		// That turn adds twice 99, which is 198; the next turn stays at 99, adds 198 again and
		// sets the ten-turn achievement flag.
		Assert.Equal((99, bonus + 198), (data.rotCombo, data.rotBonus));
		while (data.rotBonus == bonus + 198) host.Frame();
		Assert.Equal((99, bonus + 396, true), (data.rotCombo, data.rotBonus, data.is10Rot));
		Assert.Contains("rotBonus pitch 1.70", host.Show());
	}

	[Fact]
	public void EveryFifthPlayShowsTheInterstitialAndItsWallIsLiftedWhenItCloses()
	{
		Host host = Play.Run();
		// With playingNum set to 5, this game over brings up the interstitial.
		Play.Game.data.playingNum = 5;
		host.Wait(2f);
		host.Hit();
		host.Wait(1.5f);
		Assert.Contains("Interstitial ad 0 shown", Play.Log.ToString());
		Assert.Contains("CloseWindow", Play.Log.ToString());
		Assert.DoesNotContain("CutOffWall", host.Show());
		host.Click("Retry");
		host.Wait(6f);
		host.Hit();
		host.Wait(1.5f);
		// The second game over shows no ad, so only one Interstitial ad line is logged in all.
		Assert.Single(Play.Log.ToString().Split("Interstitial ad").Skip(1));
	}

	[Fact]
	public void TheRewardLotteryFollowsItsWeights()
	{
		Play.GameOver();
		GameOverUI over = Object.FindObjectsOfType<GameOverUI>().First();
		Play.Game.data.bestScore = int.MaxValue;
		// A fixed seed makes the 2000 draws per level repeat exactly.
		Random.InitState(7);
		int[] Draw(int level)
		{
			Play.Game.data.gamelevelNum = level;
			var counts = new int[5];
			for (int i = 0; i < 2000; i++)
			{
				// The index is reset before each draw, so the count goes to the index that
				// SetRewardButton picked.
				over.magnificationNum = 0;
				over.SetRewardButton();
				counts[over.magnificationNum]++;
			}
			return counts;
		}
		int[] high = Draw(5), low = Draw(1);
		// About 35% of draws give 0 at level 5, and about 10% at level 1.
		Assert.InRange(high[0], 600, 800);
		Assert.InRange(low[0], 100, 300);
		int shown = 4000 - high[0] - low[0];
		// Of the draws that are not 0, about 40% give 1 and about 10% give 4; the ranges allow for
		// random spread.
		Assert.InRange(high[1] + low[1], 0.37 * shown, 0.43 * shown);
		Assert.InRange(high[4] + low[4], 0.07 * shown, 0.13 * shown);
	}
}
