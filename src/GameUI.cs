/*
 * Runs the in-game HUD. Update dispatches on the game state: during Count it shows READY or GO
 * from the countdown timer, and during Game it redraws score, ring and level only when they
 * change. Bonus messages arrive through a GameEventManager.showBonusNum subscription; each one
 * claims a free BonusInfo slot, animates in, holds and out, then frees the slot. Pause records the
 * state it left for the pause menu.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using GlobalFontSupport;

public class GameUI : UIBase {
	#region parameter
  public Text ring, score;
  public Text count;
  public Text level;

  [Serializable]
  public class BonusInfo
  {
    public Text bonusText;
    public RectTransform bonusTextTransform;
    public bool isUse;
    public Color orignalColor;
    public Color hideColor;
  }
  public BonusInfo[] bonusInfo;
  public Vector3 startPos, targetPos;

  public CountRing countRing;

  public Transform countTransform;

  float inTime = 0.2f;
  float stopTime = 0.6f;
  float outTime = 0.2f;

  /// <summary>
  /// These are refreshed on every Count frame, so the first Game frame compares against the values
  /// from the countdown.
  /// </summary>
  float previousRingCount = 0f;
  int previousRotBonusCount = 0;
  int previousLevel = 0;

  public GameCube.GameState previousState;
  #endregion

  #region Function
  void Awake() {
    GameEventManager.showBonusNum += StartBonusTextMove;
  }

  void OnDestroy() {
    GameEventManager.showBonusNum -= StartBonusTextMove;
  }

  void Update () {
    switch(game.gameState) {
      case GameCube.GameState.Count:
        Count();
        break;
      case GameCube.GameState.Game:
        Game();
        break;
      default:
        break;
    }
    BackButton(GameCube.GameState.Game, Pause);
	}

  public void TextInit() {
    int set = 0;
    ring.text = set.ToString("00000");
    score.text = set.ToString("0000000");
    level.text = "Level \n   " + (set+1).ToString("00");
  }


  void Count() {
    previousRingCount = game.data.ringCounter;
    previousRotBonusCount = game.data.rotBonus;
    previousLevel = (int)game.gameLevel;
    countTransform.gameObject.SetActive(true);
    // Ceil maps 1.3 to "2", giving READY, and 0.4 to "1", giving GO. Other values leave the text
    // unchanged.
    string text = Mathf.Ceil(game.countTimer).ToString("0");
    switch(text) {
      case "2":
        count.text = "READY";
        break;
      case "1":
        count.text = "GO";
        break;
    }
    if(game.countTimer <= 0) countTransform.gameObject.SetActive(false);
  }

  void Game() {
    if(previousRingCount != game.data.ringCounter || previousRotBonusCount != game.data.rotBonus){
      score.text = game.data.CheckScore().ToString("0000000");
      ring.text = game.data.ringCounter.ToString("00000");
      previousRingCount = game.data.ringCounter;
      previousRotBonusCount = game.data.rotBonus;
    }

    // gameLevel is zero-based and shown one higher, so index 9 and above display Max.
    if(previousLevel != (int)game.gameLevel){
      if((int)game.gameLevel + 1 < 10){
        level.text = "Level \n   " + ((int)game.gameLevel + 1).ToString("00");
        previousLevel = (int)game.gameLevel;
      }else{
        level.text = "Level\n  Max";
        previousLevel = (int)game.gameLevel;
      }
    }
  }

  /// <summary>
  /// Only Game or Count can be paused. The state is stored so PauseUI.ContinueButton can restore
  /// it, and all tweens are frozen.
  /// </summary>
  public void Pause() {
    if(game.gameState == GameCube.GameState.Game || game.gameState == GameCube.GameState.Count){
      previousState = game.gameState;
      game.ChangeGameState(GameCube.GameState.Pause);
      DOTween.PauseAll();
      uiCont.pauseUI.SetSoundButton();
      uiCont.pauseUI.StartFadeIn();
    }
  }

  public void Change() {
    RotController.Change();
  }

  public void TouchEffect(){
    Vector3 pos = Input.mousePosition;
    // The depth of 10 sets how far in front of the camera the touch point is placed.
    pos.z = 10f;
    Vector3 touchPos = Camera.main.ScreenToWorldPoint(pos);

    EffectManager.TouchEffectEvent(touchPos);
  }

  public void InitCountdown() {
    countRing.ResetParameter();
    countTransform.gameObject.SetActive(false);
  }

  public void StartBonusTextMove(int num) {
		StartCoroutine(MoveBonusText(inTime, stopTime, outTime, num));
  }

  void SetBonusText(BonusInfo bi, int rotNum) {
    bi.bonusText.text = "Bonus\n2 x " + rotNum.ToString() + " Rot";
  }

  /// <summary>
  /// Returns the first free slot and marks it in use. It returns null when every slot is busy, and
  /// that bonus is then not shown.
  /// </summary>
  BonusInfo CheckBonusInfoUse() {
    foreach(BonusInfo bi in bonusInfo){
      if(!bi.isUse){
        bi.isUse = true;
        return bi;
      }
    }
    return null;
  }

  /// <summary>
  /// The slot is snapped to its target after the fade-in because the last lerp step may stop short,
  /// and it is released only after the fade-out.
  /// </summary>
  IEnumerator MoveBonusText(float inTime, float stopTime, float outTime, int rotNum) {
    BonusInfo bi = CheckBonusInfoUse();
    if(bi == null) yield break;
    SetBonusText(bi, rotNum);

    float timer = 0f;

    while(timer < inTime) {
      bi.bonusTextTransform.localPosition = Vector3.Lerp(startPos, targetPos, timer/inTime);
      bi.bonusText.color = Color.Lerp(bi.hideColor, bi.orignalColor, timer/inTime);
      timer += Time.deltaTime;
      yield return null;
    }
    if(bi.bonusTextTransform.localPosition != targetPos) bi.bonusTextTransform.localPosition = targetPos;
    yield return new WaitForSeconds(stopTime);
    timer = 0f;
    while(timer < outTime) {
      bi.bonusTextTransform.localPosition = Vector3.Lerp(targetPos, startPos, timer/outTime);
      bi.bonusText.color = Color.Lerp(bi.orignalColor, bi.hideColor, timer/outTime);
      timer += Time.deltaTime;
      yield return null;
    }
    bi.bonusTextTransform.localPosition = startPos;
    bi.isUse = false;
  }
  #endregion
}
