// Stand-in for the Unity engine's runtime services: Time, Random, Input, KeyCode, Screen,
// Application (with the renderer's screenshot as a blank PNG), Resources (blank placeholder
// assets named after their path) and Debug (to standard output).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup => time;
		public static int frameCount { get; internal set; }
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		public static void InitState(int seed) => rng = new System.Random(seed);
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
		/// <summary>max is excluded.</summary>
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
	}

	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, Home, End, Menu,
		UpArrow, DownArrow, LeftArrow, RightArrow, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}

	/// <summary>Keys and mouse buttons are set by the host for one frame.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly HashSet<int> buttons = new HashSet<int>();
		public static Vector3 mousePosition;
		public static bool multiTouchEnabled;
		public static bool GetKey(KeyCode key) => keys.Contains(key);
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
		public static bool GetMouseButtonDown(int button) => buttons.Contains(button);
		public static void PressKey(KeyCode key) => keys.Add(key);
		public static void PressMouseButton(int button) => buttons.Add(button);
		internal static void EndFrame() { keys.Clear(); buttons.Clear(); }
	}

	public static class Screen
	{
		public static int width = 1080;
		public static int height = 1920;
	}

	public enum RuntimePlatform { WindowsEditor, IPhonePlayer, Android, LinuxPlayer }
	public enum SystemLanguage { English, Japanese }

	public static class Application
	{
		static readonly List<(string file, int superSize)> shots = new List<(string, int)>();
		public static string persistentDataPath = "save";
		public static int targetFrameRate;
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static SystemLanguage systemLanguage =>
			(Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ja") ? SystemLanguage.Japanese : SystemLanguage.English;

		/// <summary>Written at the end of the frame: a blank PNG of the screen size times superSize.</summary>
		public static void CaptureScreenshot(string filename, int superSize = 0) => shots.Add((filename, superSize));

		internal static void WriteScreenshots()
		{
			foreach (var (file, superSize) in shots)
			{
				int k = Math.Max(1, superSize);
				var tex = new Texture2D(Screen.width * k, Screen.height * k);
				File.WriteAllBytes(file, tex.EncodeToPNG());
			}
			shots.Clear();
		}
	}

	public static class Resources
	{
		/// <summary>The art is not here: a blank placeholder named after the path.</summary>
		public static T Load<T>(string path) where T : Object
		{
			var asset = (T)Activator.CreateInstance(typeof(T), true);
			asset.name = path;
			return asset;
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
	}
}
