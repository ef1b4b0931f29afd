/*
 * Runs each utility component on a small scene of its own and drives it frame by frame through
 * EngineLoop, then checks what it leaves: files, labels, mesh bounds, colours, transforms or log
 * lines. NewScene resets the loop, moves the working directory to a fresh temporary folder and
 * captures the console into log, so each test that calls it starts clean. Game supplies a stopped
 * GameCube that only holds a state and a hue step for components that read it. Frames steps time
 * in fixed amounts, so angles, hues and fades follow from the frame count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Each tool on a small scene of its own, stepped through the engine stand-in.</summary>
public class ToolTests
{
	/// <summary>
	/// Console output captured by NewScene; the social test reads it for leaderboard lines.
	/// </summary>
	static StringWriter log;

	static void NewScene()
	{
		EngineLoop.Reset();
		// Relative paths, such as the screenshot files, resolve inside this fresh folder.
		Environment.CurrentDirectory = Directory.CreateTempSubdirectory("tool").FullName;
		Application.persistentDataPath = "save";
		log = new StringWriter();
		Console.SetOut(log);
	}

	/// <summary>A GameCube that only holds the state (its own Update switched off).</summary>
	static GameCube Game(GameCube.GameState state)
	{
		EngineLoop.BeginLoad();
		var game = new GameObject("GameCube").AddComponent<GameCube>();
		game.bgPre = new GameObject("BG");
		EngineLoop.EndLoad();
		// Disabled so the GameCube's own Update cannot move the state away from the one set here.
		game.enabled = false;
		game.gameState = state;
		// The hue step the colour changers use on a level change; the colour test expects hue 100
		// to move to about 130.
		game.addHueNum = 30;
		return game;
	}

	/// <summary>
	/// At the default step of 1/60 s, 30 frames make half a second.
	/// </summary>
	static void Frames(int n, float dt = 1f / 60f) { for (int i = 0; i < n; i++) EngineLoop.Frame(dt); }

	static Mesh Box(Vector3 min, Vector3 max)
	{
		// Only min and max have to be among the vertices for the bounds to span the box; the other
		// two lie inside it.
		var mesh = new Mesh { vertices = new[] { min, max, new Vector3(min.x, max.y, min.z), new Vector3(max.x, min.y, max.z) } };
		mesh.RecalculateBounds();
		return mesh;
	}

	[Fact]
	public void T1_AClickWritesANumberedScreenshotAtTenTimesTheScreen()
	{
		NewScene();
		(Screen.width, Screen.height) = (4, 3);
		new GameObject("Shot").AddComponent<ScreenShot>();
		// Each click is pressed before its own frame, giving screenshot01 and then screenshot02.
		Input.PressMouseButton(0);
		Frames(1);
		Input.PressMouseButton(0);
		Frames(1);
		var tex = new Texture2D(0, 0);
		tex.LoadImage(File.ReadAllBytes("screenshot01.png"));
		// A 4 by 3 screen gives a 40 by 30 image.
		Assert.Equal((40, 30), (tex.width, tex.height));
		Assert.True(File.Exists("screenshot02.png"));
	}

	[Fact]
	public void T2_T3_TheLogScreenShowsTheLastFiveLinesAndFpsTheFrameRate()
	{
		NewScene();
		for (int i = 0; i < 7; i++) DebugLogScreen.log("line" + i);
		new GameObject("Log").AddComponent<DebugLogScreen>();
		var fps = new GameObject("Fps").AddComponent<Fps>();
		fps.fps = new GameObject("Text").AddComponent<Text>();
		// One frame of 0.02 s gives 1 / 0.02 = 50 frames per second and the startup time shown in
		// the label.
		Frames(1, 0.02f);
		string label = GUI.labels.Single();
		// Seven lines were logged, 0 to 6; the label starts at line3 and holds no line2.
		Assert.DoesNotContain("line2", label);
		Assert.StartsWith("line3", label);
		Assert.Contains("Time sinse fromStartup : 0.02", label);
		Assert.Equal("FPS:50.00 fps", fps.fps.text);
	}

	[Fact]
	public void T4_DebugNullIsGoneAfterLoading()
	{
		NewScene();
		GameObject go = new GameObject("Debug");
		go.AddComponent<DebugNull>();
		Frames(1);
		// Unity's bool conversion is false for a destroyed object, so this checks destruction, not
		// just deactivation.
		Assert.False(go);
		Assert.Null(GameObject.Find("Debug"));
	}

	[Fact]
	public void T5_ChangePivotMovesVerticesObjectAndColliderAndRestoresScale()
	{
		NewScene();
		var go = new GameObject("Pivot", typeof(MeshFilter), typeof(BoxCollider));
		go.GetComponent<MeshFilter>().sharedMesh = Box(new Vector3(0, -1, -1), new Vector3(2, 1, 1));
		var pivot = go.AddComponent<ChangePivot>();
		Frames(1);
		go.transform.localScale = new Vector3(3, 3, 3);
		pivot.pivot = ChangePivot.Pivot.Left;
		Frames(1);
		Mesh mesh = go.GetComponent<MeshFilter>().sharedMesh;
		// The box spans x 0 to 2; Left moves vertices and collider by -2 in mesh units, and at
		// scale 3 the object moves +6, so the shape stays where it was in the world.
		Assert.Equal(new Vector3(-2, -1, -1), mesh.bounds.min);
		Assert.Equal(new Vector3(6, 0, 0), go.transform.position);
		Assert.Equal(new Vector3(-2, 0, 0), go.GetComponent<BoxCollider>().center);
		pivot.pivot = ChangePivot.Pivot.Right;
		Frames(1);
		Assert.Equal(new Vector3(0, -1, -1), mesh.bounds.min);
		pivot.ChangeCenter();
		Frames(1);
		// ChangeCenter moves x by -1 from the Right layout, and the object lands at 3, one mesh
		// unit times scale 3.
		Assert.Equal(new Vector3(-1, -1, -1), mesh.bounds.min);
		Assert.Equal(new Vector3(3, 0, 0), go.transform.position);
		pivot.DefaultScale();
		Assert.Equal(Vector3.one, go.transform.localScale);
	}

	[Fact]
	public void T6_CombineMergesTheChildrensMeshesInWorldSpace()
	{
		NewScene();
		var root = new GameObject("Root").AddComponent<CombineScript>();
		root.targetMaterial = new Material { name = "Target" };
		for (int i = 0; i < 2; i++)
		{
			var child = new GameObject("Part" + i, typeof(MeshFilter));
			child.GetComponent<MeshFilter>().sharedMesh = Box(Vector3.zero, Vector3.one);
			child.transform.SetParent(root.transform);
			child.transform.position = new Vector3(10 * i, 0, 0);
		}
		root.Combine();
		Mesh mesh = root.GetComponent<MeshFilter>().mesh;
		// Two four-vertex boxes make eight vertices; the second sits at x 10, so a maximum of 11
		// shows the merge uses world positions.
		Assert.Equal(8, mesh.vertices.Length);
		Assert.Equal(new Vector3(11, 1, 1), mesh.bounds.max);
		Assert.True(root.gameObject.activeSelf);
		// Merged children are deactivated while the root stays active and takes the target
		// material.
		Assert.False(root.transform.GetChild(0).gameObject.activeSelf);
		Assert.Equal("Target", root.GetComponent<Renderer>().sharedMaterial.name);
	}

	[Fact]
	public void T7_BlinkersTurnersAndTheCountRingMoveWithTime()
	{
		NewScene();
		Game(GameCube.GameState.Count);
		var blink = new GameObject("Blink", typeof(Text)).AddComponent<BlinkText>();
		blink.blinkColor = Color.red;
		var hsvText = new GameObject("HsvText", typeof(Text)).AddComponent<HSVBlinkText>();
		var hsvImage = new GameObject("HsvImage", typeof(Image)).AddComponent<HSVBlinkImage>();
		hsvText.GetComponent<Text>().color = hsvImage.GetComponent<Image>().color = new Color(1f, 0f, 0f);
		hsvText.blinkDilation = hsvImage.blinkDilation = 1f;
		var tube = new GameObject("Tube").AddComponent<Tube>();
		tube.rotateNum = 90f;
		var cube = new GameObject("UICube").AddComponent<UICube>();
		var ring = new GameObject("Ring", typeof(MeshRenderer));
		ring.GetComponent<Renderer>().sharedMaterial = new Material();
		ring.GetComponent<Renderer>().sharedMaterial.SetColor("_TintColor", Color.white);
		ring.AddComponent<CountRing>();
		// This first frame comes before Blink(true), so at the checks the turners have had 31
		// frames and the HSV blinkers 30.
		Frames(1);
		hsvText.Blink(true);
		hsvImage.Blink(true);
		Frames(30);
		Assert.Equal(Color.Lerp(Color.white, Color.red, 0.5f), blink.text.color);
		// Starting from red with blinkDilation 1, half a second is expected to move the hue to
		// about 180.
		Assert.InRange(hsvText.GetComponent<Text>().color.h(), 176, 184);
		Assert.InRange(hsvImage.GetComponent<Image>().color.h(), 176, 184);
		hsvText.Blink(false);
		// Blink(false) restores the colour the component started with.
		Assert.Equal(new Color(1f, 0f, 0f), hsvText.GetComponent<Text>().color);
		// 31 frames are 31/60 s; at rotateNum 90 that is 46.5 degrees, and the cube's 15.5 degrees
		// matches 30 degrees per second.
		Assert.Equal(46.5f, tube.transform.localEulerAngles.z, 1);
		Assert.Equal(15.5f, cube.transform.localEulerAngles.y, 1);
		Assert.True(ring.transform.localScale.x > 10f);
		Assert.True(ring.GetComponent<Renderer>().material.GetColor("_TintColor").r < 0.6f);
	}

	[Fact]
	public void T7_ColourChangersShiftHueOnLevelUpAndReset()
	{
		NewScene();
		Game(GameCube.GameState.Game);
		var mat = new Material();
		var changer = new GameObject("Tube").AddComponent<ColorChanger>();
		(changer.mat, changer.changeTime, changer.initColor) = (mat, 1f, ColorHSV.FromHsv(100, 200, 200));
		var pt = new GameObject("Pt", typeof(ParticleSystem)).AddComponent<PtColorChanger>();
		(pt.pts, pt.changeTime) = (pt.GetComponent<ParticleSystem>(), 0.5f);
		pt.pts.startColor = ColorHSV.FromHsv(100, 200, 200);
		Frames(1);
		changer.InitColor();
		GameEventManager.ChangeColor();
		// 70 frames outlast both change times, 1 s and 0.5 s, so both hues have moved by about 30
		// from 100.
		Frames(70);
		Assert.InRange(mat.GetColor("_TintColor").h(), 128, 132);
		Assert.InRange(pt.pts.startColor.h(), 126, 134);
		GameEventManager.ResetColor();
		// ResetColor puts ColorChanger back exactly on initColor and the particle colour back near
		// hue 100.
		Assert.Equal(changer.initColor, mat.GetColor("_TintColor"));
		Assert.InRange(pt.pts.startColor.h(), 98, 102);
		Object.Destroy(pt.gameObject);
		Frames(1);
		pt.pts.startColor = Color.black;
		GameEventManager.ResetColor();
		// Once the particle changer's object is destroyed, ResetColor no longer changes its
		// colour.
		Assert.Equal(Color.black, pt.pts.startColor);
	}

	[Fact]
	public void T7_ParticleEndersRunTheirCallbackOrDestroyTheirObject()
	{
		NewScene();
		var withBase = new GameObject("Base", typeof(ParticleSystem));
		var particle = withBase.AddComponent<ParticleBase>();
		bool ended = false;
		particle.endParticleFunc = () => ended = true;
		var withDestroy = new GameObject("Destroy", typeof(ParticleSystem));
		withDestroy.AddComponent<ParticleDestroy>();
		foreach (var ps in Object.FindObjectsOfType<ParticleSystem>()) { ps.duration = 0.5f; ps.Play(); }
		// Ten frames are about 0.17 s, before the 0.5 s duration ends; forty frames in all pass
		// it.
		Frames(10);
		Assert.True(withDestroy && withBase.activeSelf && !ended);
		Frames(30);
		Assert.True(ended);
		// ParticleBase runs its callback and deactivates its object, while ParticleDestroy
		// destroys its own.
		Assert.False(withBase.activeSelf);
		Assert.False(withDestroy);
	}

	[Fact]
	public void T8_ListHelpersSortSwapPopAndPush()
	{
		var list = new List<(int a, int b)> { (2, 1), (1, 5), (2, 0) };
		// Sorts by a, then by b among equal a.
		list.Sort(x => x.a, x => x.b);
		Assert.Equal(new[] { (1, 5), (2, 0), (2, 1) }, list);
		list.Sort(x => -x.b);
		Assert.Equal((1, 5), list[0]);
		var numbers = new List<int> { 1, 2, 3 };
		// AllChange overwrites each element in place and returns the same list.
		Assert.Same(numbers, numbers.AllChange(7));
		Assert.Equal(new[] { 7, 7, 7 }, numbers);
		numbers.Push(9);
		Assert.Equal(9, numbers.Pop());
		Assert.Equal(3, numbers.Count);
	}

	[Fact]
	public void T8_NamedCopiesKeepTheOriginalsNameUnderTheirParent()
	{
		NewScene();
		var parent = new GameObject("Parent");
		parent.transform.position = new Vector3(5, 0, 0);
		var original = new GameObject("Original");
		GameObject copy = GameObjectCommon.InstSetParent(original, new Vector3(1, 0, 0), parent);
		Assert.Equal(("Original", parent.transform), (copy.name, copy.transform.parent));
		// The given position is local to the parent: 5 plus 1 gives 6 in the world, and the copy
		// keeps the original's name.
		Assert.Equal(new Vector3(6, 0, 0), copy.transform.position);
		GameObject kept = GameObjectCommon.InstSetParent(original, parent.transform, true);
		// With true, the original's world position of zero is kept under the moved parent.
		Assert.Equal(Vector3.zero, kept.transform.position);
		Assert.Equal("Original", GameObjectCommon.Instantiate(original, Vector3.one).name);
	}

	[Fact]
	public void T8_SortBaseAndGraphicCastDrawNothing()
	{
		NewScene();
		var sort = new BaseHierarchySort();
		Assert.Equal(0, sort.Compare(new GameObject("a"), new GameObject("b")));
		Assert.Same(GUIContent.none.GetType(), sort.content.GetType());
		var cast = new GameObject("Cast").AddComponent<GraphicCast>();
		var image = new GameObject("Image").AddComponent<Image>();
		cast.Rebuild();
		image.Rebuild();
		// GraphicCast builds no vertices, while an Image builds a quad of four.
		Assert.Equal((0, 4), (cast.vertexCount, image.vertexCount));
	}

	[Fact]
	public void T8_EffectsAllPlayRotationStopsAndTheTestSoundClicks()
	{
		NewScene();
		Game(GameCube.GameState.Game);
		SoundManager.PlayClickSound(); // no manager has started yet: nothing plays
		var names = new[] { "Touch", "PlayerBreak", "RotBonus", "RotBonus2", "ShieldBreak", "Ring" };
		EngineLoop.assetMode = true;
		var prefabs = names.Select(n =>
		{
			var go = new GameObject(n, typeof(ParticleSystem));
			new GameObject(n + "Sub", typeof(ParticleSystem)).transform.SetParent(go.transform);
			if (n == "RotBonus") go.AddComponent<RotBonusPt>(); else go.AddComponent<ParticleBase>();
			return go;
		}).ToArray();
		EngineLoop.assetMode = false;
		var effects = new GameObject("Effects").AddComponent<EffectManager>();
		(effects.touchEffectPre, effects.playerBreakPre, effects.rotBonusPre) = (prefabs[0], prefabs[1], prefabs[2]);
		(effects.rotBonus2Pre, effects.shieldBreakPre, effects.enemyBreakRingPre) = (prefabs[3], prefabs[4], prefabs[5]);
		effects.enemyBreakPreList = new List<GameObject>();
		var rot = new GameObject("Rot").AddComponent<RotController>();
		(rot.rotObject, rot.rotSpeedScale) = (rot.gameObject, 1f);
		var sound = new GameObject("Sound").AddComponent<SoundManager>();
		// One AudioSource serves both BGM and clicks, so its played list holds the click checked
		// below.
		sound.BGMSource = sound.clickSource = sound.gameObject.AddComponent<AudioSource>();
		sound.click = new AudioClip { name = "click" };
		Frames(1);
		EffectManager.AllPlay();
		// Five of the six top-level effects are expected to be playing; Sub children are left out
		// of the count.
		Assert.Equal(5, Object.FindObjectsOfType<ParticleSystem>().Count(p => p.isPlaying && !p.name.EndsWith("Sub")));
		RotController.Stop();
		Assert.Equal(RotController.RotState.Stop, rot.rotState);
		new GameObject("Test").AddComponent<SoundTest>().PlayTest();
		// Only one click is recorded, so the call before any manager started added nothing.
		Assert.Equal(new[] { "click" }, sound.clickSource.played);
	}

	[Fact]
	public void T8_SocialAccessLogsInAndOutAndShowsOneBoard()
	{
		NewScene();
		var social = new GameObject("Social").AddComponent<SocialAccess>();
		social.googleLeaderBoardID = new[] { "score", "ring" };
		Assert.True(social.isAccess && social.CheckLogIn());
		bool loggedOut = false;
		social.LogOut(() => loggedOut = true);
		Assert.True(loggedOut);
		Assert.False(social.isAccess || social.CheckLogIn());
		// Showing a board while logged out logs back in; index 1 picks the ring board, which has
		// no score yet.
		social.ShowLeaderboard(1);
		Assert.True(social.isAccess && social.CheckLogIn());
		Assert.Contains("Leaderboard ring: no score", log.ToString());
		social.UpLeaderboardData(12, 1, () => { }, () => { });
		social.ShowLeaderboard(1);
		Assert.Contains("Leaderboard ring: 12", log.ToString());
		bool called = false;
		social.LogIn(() => called = true);
		// Logging in while already logged in does not run the callback.
		Assert.False(called);
	}
}
