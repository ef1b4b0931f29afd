/*
 * Drives the game from outside the engine. The constructor resets the loop and builds the scene.
 * Each action (click, key, hit) sets up input or sends a message, then advances exactly one 1/60 s
 * frame so the game can react. Show prints the game state, the enabled canvases, the world texts
 * and the sounds heard as plain text.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's host: starts the player on the scene, steps frames of 1/60 s, passes clicks, keys
/// and the physics' one contact (a wall touching the cube), and shows what is on screen.
/// </summary>
public class Host
{
	public const float FrameTime = 1f / 60f;

	/// <summary>
	/// The loop is reset, and the save folder, 1080×1920 screen and seed are set, before
	/// Scene.Build creates anything. A null seed leaves Random's state as it is.
	/// </summary>
	public Host(string saveFolder = "save", int? seed = null)
	{
		EngineLoop.Reset();
		Application.persistentDataPath = saveFolder;
		(Screen.width, Screen.height) = (1080, 1920);
		if (seed != null) UnityEngine.Random.InitState(seed.Value);
		Scene.Build();
	}

	public void Frame() => EngineLoop.Frame(FrameTime);

	public void Wait(float seconds)
	{
		// Rounds to whole frames: Wait(1) runs 60 frames, Wait(0.25) runs 15, and a wait under
		// half a frame runs none.
		for (int i = 0; i < Math.Round(seconds / FrameTime); i++) Frame();
	}

	/// <summary>Clicks the active, interactable button of that name on an enabled canvas.</summary>
	public bool Click(string name, float? x = null, float? y = null)
	{
		Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b =>
			b.name == name && b.interactable && b.GetComponentInParent<Canvas>().enabled);
		if (button == null) return false;
		// Without coordinates the pointer sits at the screen centre, (540, 960). The press is set
		// before the listeners run, so code that reads Input during the click sees it.
		Input.mousePosition = new Vector3(x ?? Screen.width / 2f, y ?? Screen.height / 2f, 0);
		Input.PressMouseButton(0);
		button.onClick.Invoke();
		Frame();
		return true;
	}

	public void Key(string name)
	{
		// Enum.Parse is case-sensitive and throws on an unknown name, so the back key must be
		// given as "Escape".
		Input.PressKey(Enum.Parse<KeyCode>(name));
		Frame();
	}

	/// <summary>The nearest flying wall touches the cube.</summary>
	public bool Hit()
	{
		PlayerCube cube = UnityEngine.Object.FindObjectsOfType<PlayerCube>().FirstOrDefault();
		EnemyCube enemy = UnityEngine.Object.FindObjectsOfType<EnemyCube>()
			.OrderBy(e => Math.Abs(e.transform.position.z)).FirstOrDefault();
		if (cube == null || enemy == null) return false;
		// Sends the layer-9 Wall collider that Scene gives each wall. First throws if the wall has
		// no such collider.
		cube.SendMessage("OnTriggerEnter", enemy.GetComponentsInChildren<Collider>().First(c => c.gameObject.layer == 9));
		Frame();
		return true;
	}

	public string Show()
	{
		GameCube game = GameCube.GetGame();
		var sb = new StringBuilder($"state {game.gameState}, level {game.gameLevel}\n");
		foreach (Canvas canvas in UnityEngine.Object.FindObjectsOfType<Canvas>().Where(c => c.enabled))
		{
			sb.Append(canvas.name).Append(':');
			foreach (Graphic g in canvas.GetComponentsInChildren<Graphic>().Where(g => g.enabled && g.color.a > 0.1f))
			{
				// Each channel is truncated to two hex digits, so (1, 0.6, 0) gives #FF9900. Only
				// texts print the colour.
				string colour = g.color == Color.white ? "" : $" #{(int)(g.color.r * 255):X2}{(int)(g.color.g * 255):X2}{(int)(g.color.b * 255):X2}";
				if (g is Text t && t.text != "") sb.Append($" {t.name}=\"{t.text.Replace("\n", " ")}\"{colour}");
				if (g is Image i && i.sprite != null) sb.Append($" {i.name}=[{i.sprite.name}]");
			}
			sb.Append('\n');
		}
		foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType<TextMesh>()) sb.Append($"world: {t.name}=\"{t.text}\"\n");
		// The sounds are collected before the lists are cleared, so each played sound is reported
		// by one Show only.
		var sounds = UnityEngine.Object.FindObjectsOfType<AudioSource>().SelectMany(a => a.played).ToList();
		foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType<AudioSource>()) a.played.Clear();
		if (sounds.Count > 0) sb.Append("sounds: ").Append(string.Join(", ", sounds)).Append('\n');
		if (GUI.labels.Count > 0) sb.Append("labels: ").Append(string.Join(" | ", GUI.labels)).Append('\n');
		return sb.ToString();
	}
}
