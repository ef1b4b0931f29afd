/*
 * Holds the game's central state machine, run from Update, taking play from startup through title,
 * countdown, play and game over. InitGame resets the pool, level, enemies, data, player, rotation
 * and UI in a fixed order. The countdown then turns on the combo line and starts play, where a
 * timer and the ring counter advance. Passing enemies call CheckChangeLevel, which raises the
 * level and speeds up enemies every fifth or tenth ring. SetGameOver scores the run, fills the
 * game over UI, reports and saves data, and shows an interstitial ad every fifth play. Other
 * scripts reach the instance through the static GetGame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using cs = GameObjectCommon;
using gem = GameEventManager;

public class GameCube : MonoBehaviour {

	public enum GameLevel{ None = -1, l1, l2, l3, l4, l5, l6, l7, l8, l9, l10, Num}
	public GameLevel gameLevel;

	public enum GameState{ Init, Login, Rules, Title, Wait,
		System, HowTo, Menu,
		GameInit, Count, Game, GameOver, Result, Pause, Store, Window
	}
	public GameState gameState = GameState.Init;
	public static string deviceLanguage;

	 //Instannceで使うもの
	public GameObject bgPre;
	public GameObject playerPre;
	GameObject player;
	GameObject bg;
	BGController bgCont;
	[HideInInspector] public PlayerCube playerCube;
	[HideInInspector] public RotController rotCont;

	public GameObject uIPre;
	UIController uiCont;
	GameUI gameUI;
	GameOverUI gameOverUI;
	public float countNum;
	[HideInInspector] public float countTimer;
	public GameObject dataPre;
	[HideInInspector] public Data data;
	public EnemyController enemyCont;
	public SocialAccess socialAccess;
	[HideInInspector] public float gameTimer;
	bool isGameTimerStop;
	[HideInInspector] public bool isRingCounterStop;
	[HideInInspector] public bool isPause;

	/// <summary>
	/// Assigned in Awake; GetGame returns whichever instance woke last, or null before any has.
	/// </summary>
	static GameCube game;

	public int addHueNum;
	public int addBrightnessNum;
	public float levelSpeedUp;
	public float levelSpawnSpeedUp;

	[HideInInspector] public AdfurikunUtility adfurikun;
	public GameObject interstitialObj;

	public bool isHeaderActive;
	public bool isFooterActive;
	[HideInInspector] public UnityAdsScript unityAds;

	void Awake() {
		Application.targetFrameRate = 60;
		LanguageCheck();
		Input.multiTouchEnabled = false;
		game = this;
		gameLevel = GameLevel.l1;
		gameState = GameState.Init;
		countTimer = countNum;
		// The background is created once, here rather than in InitGame, because InitGame already
		// uses bgCont.
		SetBg();
	}

	void Update () {
		//ゲームのステートによって挙動を管理
		switch (gameState) {
		case GameState.Login:
			break;
		case GameState.Init:
			// InitGame runs while the state is still Init, so SetUICanvas takes its title branch
			// before the switch to Title. GameInit likewise sets the game UI before Count.
			InitGame();
			gameState = GameState.Title;
			break;
		case GameState.Rules:
			break;
		case GameState.Title:
			break;
		case GameState.System:
			break;
		case GameState.Menu:
			break;
		case GameState.GameInit:
			InitGame();
			gameState = GameState.Count;
			break;
		case GameState.Count:
			// countTimer counts down from countNum each frame, and play begins on the first frame
			// it is negative.
			if (countTimer >= 0) {
				countTimer = Timer(countTimer, false);
			} else {
				rotCont.SetComboLine();
				rotCont.SetActiveLine(true);
				gameState = GameState.Game;
			}
			break;
		case GameState.Game:
			if(!isGameTimerStop) {
				gameTimer = Timer(gameTimer, true);
				// The play timer freezes once it passes 10000 seconds.
				if(gameTimer > 10000) {
					isGameTimerStop = true;
				}
			}

			if(data.ringCounter > 999999) {
				isRingCounterStop = true;
			}
			break;
		case GameState.GameOver:
			break;
		case GameState.Result:
			break;
		case GameState.Pause:
			break;
		case GameState.Wait:
			break;
		default :
			break;
		}
	}

	public void InitGame() {
		// Pooled objects are released first so nothing from the last run remains. Data is set
		// before the player, because PlayerCube reads game.data when it starts.
		GameEventManager.ResetColor();
		ObjectPool.instance.AllReleaseGameObject();
		bgCont.SetMeshRenderer(true);
		countTimer = countNum;
		gameTimer = 0;
		isGameTimerStop = false;
		gameLevel = GameLevel.l1;
		enemyCont.Init ();
		SetData();
		SetPlayer();
		rotCont.Init();
		SetUICanvas();
		GameEventManager.BgPtPlay();
	}

	//---背景セット---
	void SetBg() {
		bgCont = GameObjectCommon.Instantiate(bgPre).GetComponent<BGController>();
	}

	//---プレイヤーセット---
	void SetPlayer() {
		// The player is created only once. Later calls reset the rotation to identity and
		// reactivate the cube hidden by a crash.
		if (player == null) {
			player = GameObjectCommon.Instantiate(playerPre);

			playerCube = player.GetComponentInChildren<PlayerCube>();

			rotCont = player.GetComponentInChildren<RotController>();
		} else {
			rotCont.transform.rotation = Quaternion.Euler(Vector3.zero);
			playerCube.gameObject.SetActive(true);
		}
	}

	//---UIセット---
    void SetUICanvas()
    {
		// An existing object named UI is reused, but uiCont is assigned only when the UI is
		// created here.
		GameObject uiObj = GameObject.Find("UI");
		if (uiObj == null )
		{
			uiObj = GameObjectCommon.Instantiate(uIPre);

            uiCont = uiObj.GetComponentInChildren<UIController>();
		}

		switch( gameState ) {
		case GameState.Init:
                SetAdfurikun();
                SetUnityAds();
                uiCont.HideAllUI();
                uiCont.titleUI.canvas.enabled = true;
                uiCont.titleUI.SetTitle();
			break;
		case GameState.GameInit:
                uiCont.gameOverUI.canvas.enabled = false;
                uiCont.gameUI.canvas.enabled = true;
			break;
		default:
			break;
		}
	}

    void SetAdfurikun()
    {
        switch (gameState)
        {
            case GameState.Init:

                if(adfurikun == null)
                {
                    adfurikun = GameObject.Find("AdfurikunUtility").GetComponent<AdfurikunUtility>();
                }
                break;
        }
    }

    void SetUnityAds()
    {
        switch (gameState)
        {
            case GameState.Init:
                if (unityAds == null)
                {
                    unityAds = GameObject.Find("UnityAds").GetComponent<UnityAdsScript>();
                }
                break;
        }
    }

    //---データセット---
	void SetData () {
		GameObject dataObj = GameObject.Find("Data");
		// The data object is created and loaded once. GameInit runs on every call.
		if(dataObj == null) {
			dataObj = GameObjectCommon.Instantiate(dataPre);
			data = dataObj.GetComponentInChildren<Data>();
			data.Init();
			data.CheckPrefs();
		}
		data.GameInit();
	}

	// GameOver
	public void SetGameOver() {
		GameEventManager.ResetColor();
        uiCont.gameOverUI.canvas.enabled = true;
		// The current score is computed once and reused for points, best checks and rankings.
		// SaveData is reached only after every check and report.
		int curScore = data.CheckScore();
		data.CountPoint(curScore);
        uiCont.gameOverUI.SetScore(curScore, data.ringCounter, data.gamelevelNum);
        uiCont.gameOverUI.SetBestScore(data.CheckBestScore(curScore), curScore);
        uiCont.gameOverUI.SetBestRing(data.CheckBestRing(data.ringCounter), data.ringCounter);
        uiCont.gameOverUI.SetBestLevel(data.CheckBestLevel(data.gamelevelNum), data.gamelevelNum);
        uiCont.gameOverUI.SetScoreRanking(data.CheckScoreRankIn(curScore), data.scoreRankList);
        uiCont.gameOverUI.SetRingRanking(data.CheckRingRankIn(data.ringCounter), data.ringRankList);
        uiCont.gameOverUI.SetPoint(data.previousPoint);
        uiCont.gameOverUI.SetBlink(data.previousPoint);
        uiCont.gameOverUI.SetGetPoint(data.getPoint);
		
		//リーダーボードを更新
		data.UpLeaderboard();
		//アチーブメントを更新
		data.ClearAchievement();
		data.UpAnalytics();

		data.SaveData();

		uiCont.gameOverUI.StartFadeIn(() => {
            uiCont.gameOverUI.SetAd(true, false);

            // On plays 5, 10, 15 and so on, this raises the cut-off wall and shows the
            // interstitial. The two Adfurikun handlers below lower the wall again.
            if (data.playingNum % 5 == 0)
            {
                uiCont.gameOverUI.SetCutOffWall(true);
                adfurikun.showIntersAd(interstitialObj, 0);
            }

            uiCont.gameOverUI.SetAddPoint(data.getPoint);

            uiCont.gameOverUI.SetRewardButton();
        });
    }

	//---ステート変更---
	public void ChangeGameState(GameState s) {
		gameState = s;
	}

	public void CheckChangeLevel() {
		// Below level 5 the level rises every 5 rings; from level 5 on, every 10 rings.
		if(gameLevel < GameLevel.l5) {
			LevelChanger(5);
		} else {
			LevelChanger(10);
		}

	}

	void LevelChanger(int changeNum) {
		
		// For example, at ring 20 on level 4 the check passes: the level becomes l5, and moveTime
		// drops by levelSpeedUp but not below 1 second. At l10 the color and sound still trigger,
		// but nothing else changes.
		if(data.ringCounter % changeNum == 0) {
			GameEventManager.ChangeColor();
			SoundManager.PlayLevelUpSound();



			int tempLevel = (int)game.gameLevel;
			if(tempLevel < (int)GameLevel.l10) {
				game.gameLevel = (GameLevel)(tempLevel + 1);
				data.gamelevelNum++;
				enemyCont.moveTime -= levelSpeedUp;
				enemyCont.spawnTime -= levelSpawnSpeedUp;
				if(enemyCont.moveTime < 1.0) {
					enemyCont.moveTime = 1.0f;
				}
			}
		}
	}

	//---タイマー---
	float Timer(float time, bool sign) {
		// When sign is true the timer counts up, otherwise it counts down, by one frame's
		// deltaTime.
		if(sign) {
			time += Time.deltaTime;
			return time;
		} else {
			time -= Time.deltaTime;
			return time;
		}
	}

	public static GameCube GetGame() {
		return game;
	}

	void OnApplicationQuit() {
        GameEventManager.ResetColor();
	}

	void LanguageCheck() {
		// Stores the name of the SystemLanguage value, for example English.
		deviceLanguage = Application.systemLanguage.ToString ();
	}

    /// <summary>
    /// Both handlers lower the cut-off wall raised in SetGameOver, whether the ad was closed or
    /// never shown.
    /// </summary>
    void AdfurikunIntersAdClose(int index)
    {
        uiCont.gameOverUI.SetCutOffWall(false);

        Debug.Log("CloseWindow");
    }

    void AdfurikunIntersAdNotDisplayed(int index)
    {
        uiCont.gameOverUI.SetCutOffWall(false);

        Debug.Log("NotWindow");
    }

    public PlayerAssetManager playerAssetManager;
    private int adCount;
}
