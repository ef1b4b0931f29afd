/*
 * Builds the whole game scene in code, all between BeginLoad and EndLoad. Template objects
 * (background, player, UI, data, alert, eight wall kinds and the effects) are made while
 * EngineLoop.assetMode is true. The live objects (camera, sound manager, player assets, wall
 * controller, tube, effect manager) are made while it is false and are wired to the templates
 * through public fields. GameCube comes last and receives references to all the rest.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// What the game's scene file and prefabs would hold: every object and the fields the scripts read,
/// with blank placeholder art (sprites, clips, meshes and materials that carry only a name and a tint).
/// </summary>
public static class Scene
{
	// Tuning values, stated once.
	const float CountNum = 3f;            // seconds of READY / GO before the run
	const float SpawnTime = 1f;           // seconds between walls
	const float MoveTime = 3f;            // seconds a wall flies
	const float LevelSpeedUp = 0.2f;      // moveTime taken off per level
	const float LevelSpawnSpeedUp = 0.05f;
	const int AddHueNum = 30, AddBrightnessNum = 20;
	const int PoolNum = 5;                // pooled walls per kind
	/// <summary>
	/// Walls start 50 units along +z. Radius also places the player cube 3 units below its rotating
	/// parent.
	/// </summary>
	const float SpawnZ = 50f, DestroyPoint = 5f, Radius = 3f;
	const float RotSpeedScale = 1f, EaseInSpeed = 2f, EaseOutSpeed = 4f;
	/// <summary>
	/// UIBase.Fade adds deltaTime/fadeTime each frame, so at 60 fps a 0.3 s fade takes about 18
	/// frames.
	/// </summary>
	const float FadeTime = 0.3f;
	/// <summary>
	/// PlayerBreak lasts 1 s. Every other effect and each Sub child lasts 0.5 s.
	/// </summary>
	const float EffectTime = 0.5f, PlayerBreakTime = 1f;
	/// <summary>
	/// Store price of the shield in points; StoreUI shows it as "SHIELD 300pt".
	/// </summary>
	const int ShieldPoint = 300;
	/// <summary>
	/// Characters and CharacterPoints are parallel arrays: Cube costs 0, Ball 300 and Star 1000.
	/// They are copied by index into PlayerAssetManager, and StoreUI labels row i with name i and
	/// point i, so both arrays need the same length.
	/// </summary>
	static readonly string[] Characters = { "Cube", "Ball", "Star" };
	static readonly int[] CharacterPoints = { 0, 300, 1000 };

	public static void Build()
	{
		// Everything made in Build falls inside this load bracket, which EndLoad closes at the
		// end.
		EngineLoop.BeginLoad();
		// SocialAccess exists before the UI is built because the title screen's Achievement button
		// is wired to its method.
		var social = Make("SocialAccess", null).AddComponent<SocialAccess>();
		social.googleLeaderBoardID = new[] { "board_score", "board_ring" };
		// Seven IDs, achievement_0 to achievement_6.
		social.googleAchievementID = Enumerable.Range(0, 7).Select(i => "achievement_" + i).ToArray();

		// Objects made while this flag is set are the templates handed to other components. The
		// flag is cleared again before the live objects are made.
		EngineLoop.assetMode = true;
		GameObject bgPre = Background(), playerPre = Player(), uiPre = UserInterface(social);
		GameObject dataPre = Make("Data", null);
		// rankingNum 3 is set on the Data template, which GameCube receives as dataPre.
		dataPre.AddComponent<Data>().rankingNum = 3;
		GameObject alertPre = Make("Alert", null, typeof(Alert));
		alertPre.GetComponent<Alert>().levelTextMesh = Make("LevelText", alertPre, typeof(TextMesh)).GetComponent<TextMesh>();
		// Eight wall templates, Enemy0 to Enemy7, each with a layer-9 Wall child.
		var enemyPre = Enumerable.Range(0, 8).Select(Enemy).ToList();
		EngineLoop.assetMode = false;

		// The camera sits 10 units behind the origin, on the same axis along which the walls fly
		// in from z 50.
		Make("Main Camera", null, typeof(Camera)).transform.position = new Vector3(0, 0, -10);

		var sound = Make("SoundManager", null).AddComponent<SoundManager>();
		string[] clips = { "MainBGM", "playerBreak", "playerPass", "levelUp", "rotBonus", "buyShield", "shieldBreak", "click" };
		// Each clip gets its own AudioSource, and the SoundManager fields are found by reflection.
		// A clip named X fills the fields X and XSource, except MainBGM, whose source field is
		// BGMSource. If a name has no matching field, GetField returns null and SetValue throws.
		foreach (string clip in clips)
		{
			var source = sound.gameObject.AddComponent<AudioSource>();
			var c = source.clip = new AudioClip { name = clip };
			typeof(SoundManager).GetField(clip).SetValue(sound, c);
			typeof(SoundManager).GetField(clip == "MainBGM" ? "BGMSource" : clip + "Source").SetValue(sound, source);
		}

		var assets = Make("PlayerAssetManager", null).AddComponent<PlayerAssetManager>();
		assets.nameList = Characters.ToList();
		assets.pointList = CharacterPoints.ToList();
		// Material type i for character i, giving 0, 1 and 2.
		assets.matTypeList = Enumerable.Range(0, Characters.Length).ToList();
		// The icons are named IconCube, IconBall and IconStar.
		assets.iconList = Characters.Select(n => Art("Icon" + n)).ToList();

		Make("AdfurikunUtility", null, typeof(AdfurikunUtility));
		Make("UnityAds", null, typeof(UnityAdsScript));

		// The tube's renderer, its ColorChanger and EnemyController all hold this same tubeMat
		// object.
		Material tubeMat = Mat("Tube", new Color(0.2f, 0.6f, 1f)), enemyMat = Mat("Enemy", new Color(1f, 0.3f, 0.3f));
		GameObject tube = Make("Tube", null, typeof(MeshRenderer), typeof(Tube), typeof(ColorChanger));
		tube.GetComponent<MeshRenderer>().sharedMaterial = tubeMat;
		tube.GetComponent<Tube>().rotateNum = 10f;
		var changer = tube.GetComponent<ColorChanger>();
		changer.mat = tubeMat;
		changer.changeTime = 1f;
		// initColor is read back from the material, so it is the (0.2, 0.6, 1) tint that Mat
		// stored.
		changer.initColor = tubeMat.GetColor("_TintColor");

		var enemyCont = Make("EnemyController", null).AddComponent<EnemyController>();
		enemyCont.enemyObjectPre = enemyPre;
		enemyCont.poolNum = PoolNum;
		enemyCont.alertPre = alertPre;
		enemyCont.radius = Radius;
		enemyCont.spawnPoint = new Vector3(0, 0, SpawnZ);
		enemyCont.spawnTime = SpawnTime;
		enemyCont.destroyPoint = DestroyPoint;
		enemyCont.moveTime = MoveTime;
		enemyCont.enemyMat = enemyMat;
		enemyCont.tubeMat = tubeMat;

		EngineLoop.assetMode = true;
		// The order matters: the tuple assignments below map effects[0] to effects[5] onto the six
		// EffectManager fields by position.
		var effects = new[] { "TouchEffect", "PlayerBreak", "RotBonus", "RotBonus2", "ShieldBreak", "EnemyBreakRing" }.Select(Effect).ToArray();
		// Eight break effects, EnemyBreak0 to EnemyBreak7, as many as there are wall kinds.
		var enemyBreak = Enumerable.Range(0, 8).Select(i => Effect("EnemyBreak" + i)).ToList();
		EngineLoop.assetMode = false;
		var effect = Make("EffectManager", null).AddComponent<EffectManager>();
		(effect.touchEffectPre, effect.playerBreakPre, effect.rotBonusPre) = (effects[0], effects[1], effects[2]);
		(effect.rotBonus2Pre, effect.shieldBreakPre, effect.enemyBreakRingPre) = (effects[3], effects[4], effects[5]);
		effect.enemyBreakPreList = enemyBreak;

		// GameCube is made last, so every object assigned to it below already exists.
		var game = Make("GameCube", null).AddComponent<GameCube>();
		game.bgPre = bgPre;
		game.playerPre = playerPre;
		game.uIPre = uiPre;
		game.dataPre = dataPre;
		game.countNum = CountNum;
		game.enemyCont = enemyCont;
		game.socialAccess = social;
		game.addHueNum = AddHueNum;
		game.addBrightnessNum = AddBrightnessNum;
		game.levelSpeedUp = LevelSpeedUp;
		game.levelSpawnSpeedUp = LevelSpawnSpeedUp;
		// interstitialObj points at GameCube's own object.
		game.interstitialObj = game.gameObject;
		game.playerAssetManager = assets;
		EngineLoop.EndLoad();
	}

	static GameObject Make(string name, GameObject parent, params Type[] types)
	{
		var go = new GameObject(name, types);
		// worldPositionStays is false, so the child keeps its local values and a localPosition set
		// later is relative to the parent.
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go;
	}

	static Sprite Art(string name) => new Sprite { name = name };

	static Material Mat(string name, Color tint)
	{
		var m = new Material { name = name };
		// The tint is stored under _TintColor, the property that ColorChanger's initColor is read
		// from.
		m.SetColor("_TintColor", tint);
		return m;
	}

	static ParticleSystem Particles(GameObject go, float duration, bool loop = false)
	{
		var ps = go.AddComponent<ParticleSystem>();
		ps.duration = duration;
		ps.loop = loop;
		return ps;
	}

	static GameObject Enemy(int kind)
	{
		GameObject enemy = Make("Enemy" + kind, null, typeof(MeshRenderer));
		enemy.GetComponent<MeshRenderer>().sharedMaterial = Mat("EnemyCube", Color.black);
		// Layer 9 marks the collider that Host.Hit passes to the player cube. The wall's own
		// renderer starts black.
		Make("Wall", enemy, typeof(BoxCollider)).layer = 9;
		return enemy;
	}

	static GameObject Effect(string name)
	{
		GameObject go = Make(name, null);
		Particles(go, name == "PlayerBreak" ? PlayerBreakTime : EffectTime);
		// TouchEffect and EnemyBreakRing return here with a single particle system, so they get no
		// Sub child and no ParticleBase.
		if (name == "TouchEffect" || name == "EnemyBreakRing") return go;
		Particles(Make(name + "Sub", go), EffectTime);
		// EnemyBreakRing has already returned, so only EnemyBreak0 to EnemyBreak7 get a renderer
		// with their own white material.
		if (name.StartsWith("EnemyBreak")) go.AddComponent<ParticleSystemRenderer>().sharedMaterial = Mat(name, Color.white);
		// RotBonus gets RotBonusPt. Every other effect that reaches this line, RotBonus2 included,
		// gets ParticleBase.
		if (name == "RotBonus") go.AddComponent<RotBonusPt>(); else go.AddComponent<ParticleBase>();
		return go;
	}

	static GameObject Background()
	{
		GameObject bg = Make("BG", null, typeof(BGController), typeof(MeshRenderer));
		// The looping 5 s particle system is a child of BG, which BGController's
		// GetComponentsInChildren in Awake still finds.
		GameObject pt = Make("BGParticle", bg);
		var changer = pt.AddComponent<PtColorChanger>();
		changer.pts = Particles(pt, 5f, true);
		changer.pts.startColor = new Color(0.4f, 0.8f, 1f);
		changer.changeTime = 1f;
		return bg;
	}

	static GameObject Player()
	{
		GameObject player = Make("Player", null);
		GameObject rot = Make("RotCube", player);
		GameObject cube = Make("Cube", rot, typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider));
		// The hierarchy is Player > RotCube > Cube, with Cube 3 units below RotCube, so rotating
		// RotCube swings the cube in a circle of radius 3. ComboLine sits under Player, beside
		// RotCube.
		cube.transform.localPosition = new Vector3(0, -Radius, 0);
		GameObject line = Make("ComboLine", player, typeof(MeshRenderer));
		line.GetComponent<MeshRenderer>().sharedMaterial = Mat("ComboLine", Color.white);

		var rotCont = rot.AddComponent<RotController>();
		rotCont.rotObject = rot;
		rotCont.rotSpeedScale = RotSpeedScale;
		rotCont.easeInSpeed = EaseInSpeed;
		rotCont.easeOutSpeed = EaseOutSpeed;
		rotCont.comboLineTransform = line.transform;
		line.AddComponent<ComboLine>().rotCont = rotCont;

		var playerCube = cube.AddComponent<PlayerCube>();
		playerCube.rotController = rotCont;
		playerCube.meshFilter = cube.GetComponent<MeshFilter>();
		playerCube.meshRenderer = cube.GetComponent<MeshRenderer>();
		// The shield starts inactive. TitleUI.StartButton calls SetShield with the bought flag at
		// each start.
		playerCube.Shield = Make("Shield", cube, typeof(MeshRenderer));
		playerCube.Shield.SetActive(false);
		GameObject after = Make("AfterImage", cube, typeof(ParticleSystemRenderer));
		playerCube.playerAfterImage = Particles(after, 1f, true);
		return player;
	}

	// ---- the "UI" prefab: one canvas per screen ----

	static GameObject UIObject(string name, GameObject parent, params Type[] types) =>
		Make(name, parent, types.Append(typeof(RectTransform)).ToArray());

	static Text Label(string name, GameObject parent, Color? color = null, string text = "")
	{
		var t = UIObject(name, parent).AddComponent<Text>();
		t.color = color ?? Color.white;
		// Host.Show skips texts that are empty, so a label stays out of its output until text is
		// set.
		t.text = text;
		return t;
	}

	static Image Picture(string name, GameObject parent, string sprite = null)
	{
		var i = UIObject(name, parent).AddComponent<Image>();
		// Without a sprite name the Image has no sprite, and Show leaves it out.
		if (sprite != null) i.sprite = Art(sprite);
		return i;
	}

	/// <summary>A button wired to its screen's methods, also playing the click sound.</summary>
	static Button Press(string name, GameObject parent, SoundTest click, params UnityAction[] calls)
	{
		var b = UIObject(name, parent).AddComponent<Button>();
		foreach (UnityAction call in calls) b.onClick.AddPersistentListener(call);
		// The click sound is added after the screen's own calls, so it is always the last listener
		// to run.
		b.onClick.AddPersistentListener(click.PlayTest);
		return b;
	}

	static T Panel<T>(string name, GameObject root) where T : UIBase
	{
		// Each screen is a Canvas plus a CanvasGroup under the UI root. UIBase fades through the
		// group and shows or hides through the canvas.
		GameObject go = UIObject(name, root, typeof(Canvas), typeof(CanvasGroup));
		var ui = go.AddComponent<T>();
		ui.canvas = go.GetComponent<Canvas>();
		ui.canvasGroup = go.GetComponent<CanvasGroup>();
		ui.fadeTime = FadeTime;
		return ui;
	}

	static GameObject RankRow(string name)
	{
		// Made with no parent, so the row stays outside every canvas and serves as a template for
		// GameOverUI.
		GameObject row = UIObject(name, null);
		Label(name + "Text", row);
		Picture(name + "New", row, "New");
		return row;
	}

	static GameObject UserInterface(SocialAccess social)
	{
		GameObject root = UIObject("UI", null, typeof(UIController), typeof(DeletData));
		var ui = root.GetComponent<UIController>();
		// One SoundTest on the root plays the click sound for every button.
		var click = root.AddComponent<SoundTest>();

		TitleUI title = ui.titleUI = Panel<TitleUI>("TitleCanvas", root);
		title.bestScore = Label("BestScore", title.gameObject);
		title.point = Label("Point", title.gameObject);
		Press("Start", title.gameObject, click, title.StartButton);
		Press("Achievement", title.gameObject, click, social.ShowAchievent);
		Press("DeleteData", title.gameObject, click, root.GetComponent<DeletData>().DeleteData);

		GameUI game = ui.gameUI = Panel<GameUI>("GameCanvas", root);
		game.ring = Label("Ring", game.gameObject, null, "00000");
		game.score = Label("Score", game.gameObject, null, "0000000");
		// Show flattens the newline, so this label prints as "Level     01".
		game.level = Label("Level", game.gameObject, null, "Level \n   01");
		game.count = Label("Count", game.gameObject);
		game.countTransform = game.count.transform;
		GameObject ring = Make("CountRing", game.count.gameObject, typeof(MeshRenderer));
		ring.GetComponent<MeshRenderer>().sharedMaterial = Mat("CountRing", Color.white);
		game.countRing = ring.AddComponent<CountRing>();
		// Three bonus slots, Bonus0 to Bonus2, each shown in white and hidden as clear.
		game.bonusInfo = Enumerable.Range(0, 3).Select(i =>
		{
			Text t = Label("Bonus" + i, game.gameObject);
			return new GameUI.BonusInfo { bonusText = t, bonusTextTransform = (RectTransform)t.transform, orignalColor = Color.white, hideColor = Color.clear };
		}).ToArray();
		game.targetPos = new Vector3(0, 200, 0);
		// Tap runs Change, then TouchEffect, then the click sound.
		Press("Tap", game.gameObject, click, game.Change, game.TouchEffect);
		Press("Pause", game.gameObject, click, game.Pause);

		GameOverUI over = ui.gameOverUI = Panel<GameOverUI>("GameOverCanvas", root);
		GameObject o = over.gameObject;
		(over.score, over.bestScore) = (Label("Score", o), Label("BestScore", o));
		(over.ring, over.bestRing) = (Label("Ring", o), Label("BestRing", o));
		(over.level, over.bestLevel) = (Label("Level", o), Label("BestLevel", o));
		(over.getPoint, over.point) = (Label("GetPoint", o), Label("Point", o));
		over.addPoint = UIObject("AddPoint", o, typeof(CanvasGroup));
		over.addPointCanvasGroup = over.addPoint.GetComponent<CanvasGroup>();
		over.addPointNum = Label("AddPointNum", over.addPoint);
		// AddPoint and its number start inactive.
		over.addPoint.SetActive(false);
		over.addPointMoveDilation = 1f;
		over.addAddPointPos = new Vector3(0, 100, 0);
		over.bestScoreNew = Picture("BestScoreNew", o, "New");
		over.bestRingNew = Picture("BestRingNew", o, "New");
		over.bestLevelNew = Picture("BestLevelNew", o, "New");
		over.ranking = UIObject("Ranking", o);
		over.scoreRankingObject = RankRow("ScoreRank");
		over.ringRankingObject = RankRow("RingRank");
		over.rewardButton = Press("Reward", o, click, over.RewardButton).gameObject;
		over.rewardButtonCanvasGroup = over.rewardButton.AddComponent<CanvasGroup>();
		// Show checks only each Graphic's own alpha, so the reward button's texts are still listed
		// while this group is at alpha 0.
		over.rewardButtonCanvasGroup.alpha = 0;
		over.rewardButtonMoveDilation = 0.5f;
		over.addRewardButtonPos = new Vector3(0, 150, 0);
		// rewerdTextBlink holds one HSVBlinkText, on the orange VIDEO label.
		over.rewerdTextBlink = new[] { Label("RewardText", over.rewardButton, new Color(1f, 0.6f, 0f), "VIDEO").gameObject.AddComponent<HSVBlinkText>() };
		over.rewerdTextBlink[0].blinkDilation = 1f;
		over.magnification = Label("Magnification", over.rewardButton);
		over.movieIcon = Art("MovieIcon");
		over.cutoffWall = Picture("CutOffWall", o, "CutOffWall");
		// Disabled here, so Show leaves the image out until it is enabled.
		over.cutoffWall.enabled = false;
		Press("Retry", o, click, over.RetryButton);
		Press("Title", o, click, over.TitleButton);
		GameObject store = Press("Store", o, click, over.Store).gameObject;
		over.storeTextBlink = Label("StoreText", store, new Color(1f, 0.8f, 0f), "STORE").gameObject.AddComponent<HSVBlinkText>();
		over.storeTextBlink.blinkDilation = 1f;
		Press("Share", o, click, over.ShareButton);
		Press("Ranking", o, click, over.Ranking);

		PauseUI pause = ui.pauseUI = Panel<PauseUI>("PauseCanvas", root);
		pause.soundImage = Picture("SoundIcon", pause.gameObject);
		pause.soundOnIcon = Art("SoundOn");
		pause.soundOffIcon = Art("SoundOff");
		Press("Continue", pause.gameObject, click, pause.ContinueButton);
		Press("Retry", pause.gameObject, click, pause.RetryButton);
		Press("Title", pause.gameObject, click, pause.TitleButton);
		Press("Sound", pause.gameObject, click, pause.SoundToggleButton);

		StoreUI shop = ui.storeUI = Panel<StoreUI>("StoreCanvas", root);
		shop.point = Label("StorePoint", shop.gameObject);
		shop.shieldText = Label("ShieldText", shop.gameObject);
		shop.shieldPoint = ShieldPoint;
		shop.rowParent = UIObject("Rows", shop.gameObject);
		// StoreRow is a parentless template with a Button, an icon and a text. StoreUI.Start
		// copies it under Rows once per character.
		shop.playerRowObject = UIObject("StoreRow", null, typeof(Button));
		Picture("RowIcon", shop.playerRowObject);
		Label("RowText", shop.playerRowObject);
		Press("Shield", shop.gameObject, click, shop.ShieldButton);
		Press("Close", shop.gameObject, click, shop.CloseButton);

		WindowUI window = ui.windowUI = Panel<WindowUI>("WindowCanvas", root);
		window.frame = Picture("WindowFrame", window.gameObject);
		window.title = Label("WindowTitle", window.gameObject);
		window.icon = Picture("WindowIcon", window.gameObject);
		Press("OK", window.gameObject, click, window.OKButton);
		Press("Cancel", window.gameObject, click, window.CancelButton);

		HowToUI howTo = ui.howToUI = Panel<HowToUI>("HowToCanvas", root);
		howTo.tutrialImage = Picture("HowToImage", howTo.gameObject);
		Press("Close", howTo.gameObject, click, howTo.Close);
		return root;
	}
}
