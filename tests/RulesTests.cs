/*
 * Checks the game's record keeping in Data and a few shared helpers, one rule per test. Each Data
 * test builds a fresh component through NewData, which resets the engine loop first, so no test
 * sees another test's objects. Parallel runs are switched off for the assembly because the engine
 * loop and the console writer are shared static state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DataRulesTests
{
	static Data NewData()
	{
		EngineLoop.Reset();
		var data = new GameObject("Data").AddComponent<Data>();
		// rankingNum is set before Init because Init builds both rank lists at that length, three
		// zeros here.
		data.rankingNum = 3;
		data.Init();
		return data;
	}

	[Fact]
	public void RankInsertionKeepsThreeEntriesAndReturnsThePlace()
	{
		Data data = NewData();
		data.scoreRankList = new List<int> { 50, 30, 10 };
		// Inserting 30 into 50, 30, 10 returns place 1, counted from 0, pushes the old 30 down and
		// drops the 10, so the list stays three long.
		Assert.Equal(1, data.CheckScoreRankIn(30));
		Assert.Equal(new List<int> { 50, 30, 30 }, data.scoreRankList);
		Assert.Equal(-1, data.CheckScoreRankIn(5));
		data.ringRankList = new List<int> { 9, 4, 2 };
		Assert.Equal(0, data.CheckRingRankIn(12));
		Assert.Equal(new List<int> { 12, 9, 4 }, data.ringRankList);
	}

	[Fact]
	public void ScoreIsCappedButTheFieldKeepsTheSum()
	{
		Data data = NewData();
		(data.ringCounter, data.rotBonus) = (30, 150);
		// 30 rings with a rotation bonus of 150 give 750, while 600000 rings give 12000150 in the
		// field but only 9999999 as the returned score.
		Assert.Equal(750, data.CheckScore());
		data.ringCounter = 600000;
		Assert.Equal(9999999, data.CheckScore());
		Assert.Equal(12000150, data.score);
	}

	[Fact]
	public void CountPointDropsTheFractionAndKeepsThePreviousTotal()
	{
		Data data = NewData();
		data.point = 500;
		// With point at 500, CountPoint(125) gains 12, keeps 500 as the previous total and leaves
		// 512.
		Assert.Equal(12, data.CountPoint(125));
		Assert.Equal((500, 512, 12), (data.previousPoint, data.point, data.getPoint));
	}

	[Fact]
	public void ATieIsABestScoreButNotABestRingOrLevel()
	{
		Data data = NewData();
		(data.bestScore, data.bestRing, data.bestLevel) = (100, 7, 3);
		// Equal scores count as a new best, but rings and levels must be strictly higher, and a
		// winning ring count replaces bestRing.
		Assert.True(data.CheckBestScore(100));
		Assert.False(data.CheckBestRing(7));
		Assert.False(data.CheckBestLevel(3));
		Assert.True(data.CheckBestRing(8));
		Assert.Equal(8, data.bestRing);
		Assert.False(data.CheckBestScore(99));
	}

	[Fact]
	public void InitClearsRecordsAndGameInitOnlyTheRun()
	{
		Data data = NewData();
		(data.bestScore, data.ringCounter, data.point, data.rotBonus) = (70, 5, 300, 8);
		data.GameInit();
		// GameInit restarts level, rings and bonus but keeps point and bestScore.
		Assert.Equal((1, 0, 0, 300, 70, 1), (data.gamelevelNum, data.ringCounter, data.rotBonus, data.point, data.bestScore, data.playingNum));
		data.Init();
		Assert.Equal((0, 0), (data.bestScore, data.gamelevelNum));
		Assert.Equal(new List<int> { 0, 0, 0 }, data.scoreRankList);
		Assert.Equal(new List<int> { 0, 0, 0 }, data.ringRankList);
	}
}

public class HelperRulesTests
{
	[Fact]
	public void HueWrapsAndColoursRoundTrip()
	{
		// Hue wraps round 360 both ways: 400 reads as 40 and -30 as 330.
		Assert.Equal(ColorHSV.FromHsv(40, 255, 255), ColorHSV.FromHsv(400, 255, 255));
		Assert.Equal(ColorHSV.FromHsv(330, 255, 255), ColorHSV.FromHsv(-30, 255, 255));
		Color c = ColorHSV.FromHsv(90, 255, 255);
		Assert.Equal(new Color(0.5f, 1f, 0f), c);
		Assert.Equal((90, 255, 255), (c.h(), c.s(), c.v()));
		Color grey = ColorHSV.FromHsv(200, 0, 128);
		// With zero saturation the hue reads back as 0, whatever hue made the colour.
		Assert.Equal((0, 0, 128), (grey.h(), grey.s(), grey.v()));
		Assert.Equal(ColorHSV.FromHsv(120, 255, 255), c.Offset(30, 0, 0));
		Assert.StartsWith("R=0.5, G=1, B=0, H=90", c.ToString2());
	}

	[Fact]
	public void SearchIdleNumberFindsTheFirstGap()
	{
		// Four cases pin the result: free numbers 5 and 6 from a start of 3, the start itself when
		// free, and -1 for the last list.
		Assert.Equal(5, new List<int> { 6, 3, 4 }.SearchIdleNumber(3));
		Assert.Equal(6, new List<int> { 3, 4, 5 }.SearchIdleNumber(3));
		Assert.Equal(2, new List<int> { 4, 5 }.SearchIdleNumber(2));
		Assert.Equal(-1, new List<int> { 1, 5 }.SearchIdleNumber(3));
	}

	[Fact]
	public void AssertThrowsOnlyOnAFalseCondition()
	{
		DebugCommon.Assert(true, "never");
		Assert.Equal("broken", Assert.Throws<Exception>(() => DebugCommon.Assert(false, "broken")).Message);
		Assert.Equal("late", Assert.Throws<Exception>(() => DebugCommon.Assert(false, () => "late")).Message);
		Assert.Throws<Exception>(() => DebugCommon.Assert(false));
	}
}
