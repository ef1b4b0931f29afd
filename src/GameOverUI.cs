/*
 * Runs the game-over screen. It shows the current, best and ranked scores, and Start builds the
 * ranking rows from prefab copies. A weighted lottery decides whether a rewarded-ad button
 * appears; when it does, a finished ad adds rewardPoint times a drawn multiplier to the saved
 * points. The screen can also share a downscaled screenshot. The point and reward-button
 * animations are coroutines that turn buttons off while they run, and the Retry and Title buttons
 * stop those coroutines first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using GlobalFontSupport;
using System.IO;
using UnityEngine.Advertisements;

public class GameOverUI : UIBase {
  #region parameter
  public Text score, bestScore;
  public Text ring, bestRing;
  public Text level, bestLevel;
  public Text getPoint, point;

  public GameObject addPoint;
  public Text addPointNum;
  public float addPointMoveDilation;
  public Vector3 addAddPointPos;
  public CanvasGroup addPointCanvasGroup;

  public Image bestScoreNew, bestRingNew, bestLevelNew;

  public GameObject ranking;
  public GameObject scoreRankingObject;
  public GameObject ringRankingObject;

  public GameObject rewardButton;
  public float rewardButtonMoveDilation;
  public Vector3 addRewardButtonPos;
  Vector3 startRewardButtonPos;
  public CanvasGroup rewardButtonCanvasGroup;

  public Sprite movieIcon;

  public int magnificationNum;
  public Text magnification;

  /// <summary>
  /// This is the base reward that is multiplied by magnificationNum, so a drawn multiplier of 3
  /// pays 300 points.
  /// </summary>
  readonly int rewardPoint = 100;

  /// <summary>
  /// Maps a lottery result to its weight; a result of 0 shows the reward button. This table is used
  /// from level 4 up, giving 65 in 100.
  /// </summary>
  public Dictionary<int,int> rewardEmersionLotteryDic = new Dictionary<int,int>(){
    {0, 65}, {1,35}
  };
  /// <summary>
  /// This is the table for game levels below 4, where the button shows only 10 in 100 times.
  /// </summary>
  public Dictionary<int,int> rewardEmersionLotteryLowLevelDic = new Dictionary<int,int>(){
    {0, 90}, {1,10}
  };
  /// <summary>
  /// Maps a multiplier to its weight. The weights sum to 100, so a multiplier of 1 is drawn 40% of
  /// the time and 4 is drawn 10%.
  /// </summary>
  public Dictionary<int,int> magnificationLotteryDic = new Dictionary<int,int>(){
    {1, 40}, {2,30}, {3, 20}, {4,10}
  };

  List<Text> rankingScore;
  List<Text> rankingRing;
  List<Image> rankingScoreNew;
  List<Image> rankingRingNew;

  string rankString = null;

  public Image cutoffWall;

  public HSVBlinkText storeTextBlink;
  public HSVBlinkText[] rewerdTextBlink;
  #endregion

  #region Function

  void Start () {
    SetUIBase();

    rankingScore = new List<Text>();
    rankingRing = new List<Text>();
    rankingScoreNew = new List<Image>();
    rankingRingNew = new List<Image>();

    // Holds the button's resting position so that MoveRewardButton and ResetRewardButton can
    // return it there.
    startRewardButtonPos = rewardButton.transform.position;

    for(int i = 0; i < game.data.rankingNum; i ++){
      // Rows sit 58 units apart, starting 98 down: the row at i=0 is at y=-98 and the row at i=1
      // at -156.
      Vector3 tPos = new Vector3(0f, ((i+1)*-58 - 40), 0f);
      GameObject inst = GameObjectCommon.InstSetParent(scoreRankingObject, tPos, ranking, false);
      Text t = inst.GetComponentInChildren<Text>();
      Image img = inst.GetComponentInChildren<Image>();
      rankingScore.Add(t);
      rankingScoreNew.Add(img);
    }

    // Ring rows use the same positions and parent as the score rows. Both lists have rankingNum
    // entries, which MakeScoreRank and MakeRingRank index.
    for(int i = 0; i < game.data.rankingNum; i ++){
      Vector3 tPos = new Vector3(0f, ((i+1)*-58 - 40), 0f);
      GameObject inst = GameObjectCommon.InstSetParent(ringRankingObject, tPos, ranking, false);
      Text t = inst.GetComponentInChildren<Text>();
      Image img = inst.GetComponentInChildren<Image>();
      rankingRing.Add(t);
      rankingRingNew.Add(img);
    }
    if(Application.platform == RuntimePlatform.Android && canvas.enabled){
      if(Input.GetKey(KeyCode.Home) || Input.GetKey(KeyCode.Escape)) TitleButton();
    }
	}

  void Update() {
    BackButton(GameCube.GameState.GameOver, TitleButton);
  }

  /// <summary>
  /// The store text blinks only if the store reports that an item can be bought with p points,
  /// while each reward text always blinks.
  /// </summary>
  public void SetBlink(int p) {
    storeTextBlink.Blink(uiCont.storeUI.CheckCanBuyItem(p));
    foreach(HSVBlinkText t in rewerdTextBlink) t.Blink(true);
  }

  /// <summary>
  /// Countdown, HUD text, shield and enemies are reset before the fade. GameInit is entered only
  /// once the fade-out finishes.
  /// </summary>
  public void RetryButton() {
    StopAllCoroutines();
    uiCont.gameUI.InitCountdown();
    uiCont.gameUI.TextInit();
    SetAd(true);
    game.playerCube.SetShield(game.data.isBuyShield);
    game.enemyCont.AllEnemyPosInit();
    StartFadeOut(() => {
      GameEventManager.BgPtStop();
      ResetRewardButton();
      game.ChangeGameState(GameCube.GameState.GameInit);
    });
  }

  /// <summary>
  /// The title panel fades in while this panel fades out. The Init state and title setup happen in
  /// the title's fade-in callback.
  /// </summary>
  public void TitleButton() {
    StopAllCoroutines();
    SoundManager.PlayBGM(false);
    SetAd(true);
    uiCont.titleUI.StartFadeIn(() => {
      GameEventManager.BgPtStop();
      ResetRewardButton();
      uiCont.gameUI.InitCountdown();
      uiCont.titleUI.SetTitle();
      game.ChangeGameState(GameCube.GameState.Init);
    });
    StartFadeOut();
  }

  /// <summary>
  /// The first callback resets the store buttons. The second records the current state so the store
  /// can return to it, then enters Store.
  /// </summary>
  public void Store() {
    uiCont.storeUI.StartFadeIn(() => {
      uiCont.storeUI.ResetStoreButton();
    }, () => {
      uiCont.storeUI.previousState = game.gameState;
      game.ChangeGameState(GameCube.GameState.Store);
    });
  }

  public void ShareButton() {
    StartCoroutine(Share());
  }

  public void Ranking() {
    game.socialAccess.ShowLeaderboard();
  }

  /// <summary>
  /// Values are zero-padded, so a score of 42 shows as "0000042". Levels of 10 or more show as MAX.
  /// </summary>
  public void SetScore(int sc, int ringNum, int lv) {
    ring.text = ringNum.ToString("00000");
    score.text = sc.ToString("0000000");
    if(lv >= 10) level.text = "MAX";
    else level.text = lv.ToString("00");
  }

  /// <summary>
  /// A new best shows the passed value with the NEW marker; otherwise the saved best is shown
  /// without it.
  /// </summary>
  public void SetBestScore(bool isBest, int score) {
    if(isBest){
      bestScore.text = score.ToString("0000000");
      bestScoreNew.enabled = true;
    }else{
      bestScoreNew.enabled = false;
      bestScore.text = game.data.bestScore.ToString("0000000");
    }
  }

  public void SetBestRing(bool isBest, int ringNum) {
    if(isBest){
      bestRing.text = ringNum.ToString("00000");
      bestRingNew.enabled = true;
    }else{
      bestRingNew.enabled = false;
      bestRing.text = game.data.bestRing.ToString("00000");
    }
  }

  public void SetBestLevel(bool isBest, int lv) {
    if(isBest){
      if(lv >= 10)bestLevel.text = "MAX";
      else bestLevel.text = lv.ToString("00");
      bestLevelNew.enabled = true;
    }else{
      bestLevelNew.enabled = false;
      if(game.data.bestLevel >= 10)bestLevel.text = "MAX";
      else bestLevel.text = game.data.bestLevel.ToString("00");
    }
  }


  /// <summary>
  /// Nothing happens unless an ad is ready. The button appears when the appearance lottery returns
  /// 0 or the score is a best, whatever the lottery gave. The multiplier is then drawn, and its
  /// label gets a larger scale for larger multipliers. The button is made transparent at its start
  /// position and slid in.
  /// </summary>
  public void SetRewardButton() {
    if(!game.unityAds.CheckReady()) return;
    int set = 0;
    if(game.data.gamelevelNum < 4)set = SetMagnification(rewardEmersionLotteryLowLevelDic);
    else set = SetMagnification(rewardEmersionLotteryDic);
    if(set == 0 || game.data.CheckBestScore(game.data.score)){
      magnificationNum = SetMagnification(magnificationLotteryDic);
      magnification.text = magnificationNum.ToString();
      switch(magnificationNum){
        case 1:
          magnification.transform.SetLocalScale(0.30f, 0.30f, 0.30f);
          break;
        case 2:
          magnification.transform.SetLocalScale(0.35f, 0.35f, 0.35f);
          break;
        case 3:
          magnification.transform.SetLocalScale(0.50f, 0.50f, 0.50f);
          break;
        case 4:
          magnification.transform.SetLocalScale(0.75f, 0.75f, 0.75f);
          break;
      }
      rewardButtonCanvasGroup.alpha = 0;
      rewardButton.transform.position = startRewardButtonPos;
      StartCoroutine(MoveRewardButton());
    }
  }

  /// <summary>
  /// A reward of zero or less shows no animation.
  /// </summary>
  public void SetAddPoint(int p){
    if(p <= 0)  return;
    addPointNum.text = "+" + p.ToString("0000000");
    addPoint.SetActive(true);
    StartCoroutine(AddPointMove());
  }

  public void SetPoint(int pt) {
    point.text = pt.ToString("0000000");
  }

  public void SetGetPoint(int gPt) {
    getPoint.text = gPt.ToString("0000000");
  }

  

  public void SetScoreRanking(int rankNum, List<int> rsl) {
    MakeScoreRank(rankNum, rsl);
  }

  public void SetRingRanking(int rankNum, List<int> rrl) {
    MakeRingRank(rankNum, rrl);
  }

  /// <summary>
  /// rankNum is the row of the current score, or -1 if it did not rank. When it ranked, that row
  /// shows game.data.score with NEW and every other row reads rsl[i], so rsl needs at least
  /// rankingNum entries. With rankNum 1, row "2." shows the current score. When it did not rank,
  /// only rsl.Count rows are written and any later rows keep their old text.
  /// </summary>
  void MakeScoreRank(int rankNum, List<int> rsl) {
    if(rankNum != -1) {
      for(int i = 0; i < game.data.rankingNum; i ++){
        if(i == rankNum){
          rankingScore[i].text = (i+1) + "." + game.data.score.ToString("0000000");
          rankingScoreNew[i].enabled = true;
        }else{
          rankingScore[i].text = (i+1) + "." + rsl[i].ToString("0000000");
          rankingScoreNew[i].enabled = false;
        }
      }
    }else{
      for(int i = 0; i < rsl.Count; i ++){
          rankingScore[i].text = (i+1) + "." + rsl[i].ToString("0000000");
          rankingScoreNew[i].enabled = false;
      }
    }
  }

  /// <summary>
  /// Works like MakeScoreRank, using ringCounter and five-digit padding.
  /// </summary>
  void MakeRingRank(int rankNum, List<int> rrl) {
    if(rankNum != -1) {
      for(int i = 0; i < game.data.rankingNum; i ++){
        if(i == rankNum){
          rankingRing[i].text = (i+1) + "." + game.data.ringCounter.ToString("00000");
          rankingRingNew[i].enabled = true;
        }else{
          rankingRing[i].text = (i+1) + "." + rrl[i].ToString("00000");
          rankingRingNew[i].enabled = false;
        }
      }
    }else{
      for(int i = 0; i < rrl.Count; i ++){
          rankingRing[i].text = (i+1) + "." + rrl[i].ToString("00000");
          rankingRingNew[i].enabled = false;
      }
    }
  }

  /// <summary>
  /// Mobile platforms use persistentDataPath. The editor and other platforms use a file name
  /// relative to the working directory.
  /// </summary>
  public string GetScreenShotPath(){
    string path = string.Empty;
    switch(Application.platform){
      case RuntimePlatform.WindowsEditor:
        path = "screenshot.png";
        break;
      case RuntimePlatform.IPhonePlayer:
        path = Application.persistentDataPath + "/screenshot.png";
        break;
      case RuntimePlatform.Android:
        path = Application.persistentDataPath + "/screenshot.png";
        break;
      default:
        path = "screenshot.png";
        break;
    }
    Debug.Log("path:" + path);
    return path;
  }

  /// <summary>
  /// Reads the PNG at the screenshot path. If it exceeds 414x736, it is resized to width 414 with
  /// the screen's aspect ratio, so a 1080x1920 screen gives 414×1920/1080 = 736. The file is then
  /// overwritten.
  /// </summary>
  void SetScreenShot(){
    //iPhone8plus 414x736
    int width = 414;
    int height = 736;
    string path = GetScreenShotPath();
    byte[] input = File.ReadAllBytes(path);
    Texture2D tex = new Texture2D(0, 0);
    tex.LoadImage(input);
    if(tex.width > width || tex.height > height)TextureScale.Bilinear(tex, width, width * Screen.height/Screen.width);
    byte[] output = tex.EncodeToPNG();
    File.WriteAllBytes(path, output);
  }

  /// <summary>
  /// The screenshot is rewritten before sharing. The image path passed on matches GetScreenShotPath
  /// on mobile.
  /// </summary>
  IEnumerator Share() {
    //一旦ファイルに書き出して見る
    SetScreenShot();
    yield return new WaitForEndOfFrame();
    string text = "Score:" + score.text + "\nRing:" + ring.text + "\n #RotCube \n";
    string url = "https://play.google.com/store/apps/details?id=com.example.RotCube00";
    string texture_url = Application.persistentDataPath + "/screenshot.png";
    SocialConnector.Share(text, url, texture_url);
  }

  /// <summary>
  /// timer runs from 0 to 1 over addPointMoveDilation seconds. The label fades once past 0.7, so at
  /// 0.8 alpha is 0.2. At the end the label returns to its start, the point text is refreshed from
  /// saved data and the blink state is rechecked.
  /// </summary>
  IEnumerator AddPointMove() {
    float timer = 0f;
    bool isMove = true;
    Vector3 sPos = addPoint.transform.position;
    Vector3 ePos = sPos + addAddPointPos;
    addPointCanvasGroup.alpha = 1f;
    while(isMove){
      timer += Time.deltaTime/addPointMoveDilation;
      addPoint.transform.position = Vector3.Lerp(sPos, ePos, timer);
      if(timer > 0.7f){
        addPointCanvasGroup.alpha = 1f-timer;
      }
      if(timer >= 1f) isMove = false;
      ButtonInteractable(false);
      yield return null;
    }
    addPoint.transform.position = sPos;
    SetPoint(game.data.point);
    addPoint.SetActive(false);

    uiCont.gameOverUI.SetBlink(game.data.point);

    ButtonInteractable(true);
  }

  /// <summary>
  /// Alpha follows progress, so the button is half visible halfway along its path.
  /// </summary>
  IEnumerator MoveRewardButton() {
    float timer = 0f;
    bool isMove = true;
    Vector3 sPos = startRewardButtonPos;
    Vector3 ePos = sPos + addRewardButtonPos;
    rewardButtonCanvasGroup.alpha = 0f;
    while(isMove){
      timer += Time.deltaTime/rewardButtonMoveDilation;
      rewardButton.transform.position = Vector3.Lerp(sPos, ePos, timer);
      rewardButtonCanvasGroup.alpha = timer;
      if(timer >= 1f) isMove = false;
      ButtonInteractable(false);
      yield return null;
    }
    ButtonInteractable(true);
  }

  public void RewardButton() {
    OpenWindow();
  }

  /// <summary>
  /// Opens a confirmation window with OkAction and CancelAction. Once it has faded in, it records
  /// the current state, returns the reward button to its start and enters the Window state.
  /// </summary>
  void OpenWindow() {
    Sprite icon = movieIcon;
    string title = "WATCH VIDEO AD?";
    Color col = new Color(1f, 0.595f, 0f, 1f);
    uiCont.windowUI.SetWindowInfo(title, icon, col);
    uiCont.windowUI.AddButtonFunction(OkAction, CancelAction);
    uiCont.windowUI.StartFadeIn(() => {
      uiCont.windowUI.previousState = game.gameState;
      ResetRewardButton();
      game.ChangeGameState(GameCube.GameState.Window);
    });
  }

  /// <summary>
  /// Buttons stay off until the ad reports back; WatchMovieReward or MovieNG turn them on again.
  /// </summary>
  void OkAction() {
    ButtonInteractable(false);
    game.unityAds.ShowAds(WatchMovieReward, MovieNG);
  }


  void CancelAction() {
    Debug.Log("cancel");
  }

  /// <summary>
  /// Only a finished ad grants the reward, and in that case the buttons come back when AddPointMove
  /// ends. Failed or skipped ads re-enable the buttons at once.
  /// </summary>
  public void WatchMovieReward(ShowResult res) {
    if(res == ShowResult.Failed) {
      ButtonInteractable(true);
      Debug.Log("再生失敗");
    }
    else if(res == ShowResult.Skipped) {
      ButtonInteractable(true);
      Debug.Log("途中でスキップした");
    }
    else if(res == ShowResult.Finished) {
      RewardEvent();
      Debug.Log("再生成功");
    }
  }

  public void MovieNG() {
    ButtonInteractable(true);
  }

  void ResetRewardButton() {
    rewardButton.transform.position = startRewardButtonPos;
  }

  /// <summary>
  /// A multiplier of 4 adds 400 points, which are saved before the animation starts.
  /// </summary>
  void RewardEvent() {
    int addPt = rewardPoint * magnificationNum;
    game.data.point += addPt;
    game.data.SavePoint();
    SetAddPoint(addPt);
  }

  /// <summary>
  /// Makes a weighted pick: it sums the weights, draws a number in [0, total), and walks the keys
  /// adding their weights until the running sum exceeds the draw. With the multiplier table and a
  /// draw of 55, the sum is 40 and then 70, so it returns 2. The loop relies on Keys and Values
  /// enumerating in the same order.
  /// </summary>
  int SetMagnification(Dictionary<int,int> d){
    int totalValue = 0;
    int tmp = 0;
    int key = 0;
    foreach(int i in d.Values) totalValue += i;
    int num = UnityEngine.Random.Range(0, totalValue);
    foreach(int i in d.Keys){
      tmp += d[i];
      key = i;
      if(tmp > num) break;
    }
    return key;
  }

  public void SetCutOffWall(bool set){
    cutoffWall.enabled = set;
  }
  #endregion
}
