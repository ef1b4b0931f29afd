/*
 * Base for every screen. SetUIBase finds GameCube and the parent UIController. The fade helpers
 * ramp the CanvasGroup alpha in a coroutine over fadeTime seconds; fade-in enables the canvas
 * first, while fade-out disables it only after the ramp and then runs the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class UIBase : MonoBehaviour {
  [HideInInspector] public GameCube game;
  [HideInInspector] public UIController uiCont;
  public Canvas canvas;
  public CanvasGroup canvasGroup;
  public float fadeTime;

  // 戻るキーは1フレームに1回だけ効かせる
  static int backFrame = -1;

  void Start() {
    SetUIBase();
  }

  public void SetUIBase() {
    game = GameCube.GetGame();
    uiCont = GetComponentInParent<UIController>();
  }

  public void StartFadeIn(Action end = null) {
    StartFadeIn(null, end);
  }

  public void StartFadeIn(Action start, Action end) {
    canvas.enabled = true;
    if(start != null) start();
    StartCoroutine(Fade(0f, 1f, end));
  }

  public void StartFadeOut(Action end = null) {
    StartCoroutine(Fade(1f, 0f, () => {
      canvas.enabled = false;
      if(end != null) end();
    }));
  }

  IEnumerator Fade(float from, float to, Action end) {
    float timer = 0f;
    while(timer < 1f) {
      canvasGroup.alpha = Mathf.Lerp(from, to, timer);
      // If fadeTime is 0 the step is infinite, so the fade ends after one frame.
      timer += Time.deltaTime / fadeTime;
      yield return null;
    }
    canvasGroup.alpha = to;
    if(end != null) end();
  }

  public void BackButton(GameCube.GameState state, Action action) {
    if(Input.GetKeyDown(KeyCode.Escape) && game.gameState == state && backFrame != Time.frameCount) {
      backFrame = Time.frameCount;
      action();
    }
  }

  public void ButtonInteractable(bool value) {
    foreach(Button b in GetComponentsInChildren<Button>()) b.interactable = value;
  }

  public void SetAd(bool header, bool footer = true) {
    game.isHeaderActive = header;
    game.isFooterActive = footer;
  }
}
