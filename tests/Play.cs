using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>Starts the example's host on a fresh save folder, as a player would start the game.</summary>
static class Play
{
	public static StringWriter Log;
	public static string Folder;
	public static GameCube Game => GameCube.GetGame();
	public static string Prefs => File.ReadAllText(Path.Combine(Folder, "save", "PlayerPrefs.txt"));

	public static Host Start(string folder = null, int seed = 1)
	{
		Folder = folder ?? Directory.CreateTempSubdirectory("game").FullName;
		Environment.CurrentDirectory = Folder;
		SoundManager.isMute = false;
		Log = new StringWriter();
		Console.SetOut(Log);
		var host = new Host(Path.Combine(Folder, "save"), seed);
		host.Wait(0.5f);
		return host;
	}

	/// <summary>From a fresh start through the how-to into a run.</summary>
	public static Host Run(int seed = 1)
	{
		Host host = Start(seed: seed);
		host.Click("Start");
		host.Wait(0.5f);
		host.Click("Close");
		host.Wait(0.5f);
		host.Click("Start");
		host.Wait(4f);
		return host;
	}

	/// <summary>A run ended by a wall, waited through the break effect and the game-over screen.</summary>
	public static Host GameOver(float play = 6f)
	{
		Host host = Run();
		host.Wait(play);
		host.Hit();
		host.Wait(2.5f);
		return host;
	}

	public static ParticleSystem Effect(string name) =>
		UnityEngine.Object.FindObjectsOfType<ParticleSystem>().FirstOrDefault(p => p.name == name);

	public static SoundManager Sound => UnityEngine.Object.FindObjectsOfType<SoundManager>().First();
}
