/*
 * Runs the pause menu opened by GameUI.Pause. Continue fades out, resumes all tweens and restores
 * the state GameUI saved. Retry resets the countdown, text, shield and enemies and then enters
 * GameInit. Title fades the title screen in, while the sound toggle flips mute, saves it and
 * updates the icon.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PauseUI : UIBase {
  public Image soundImage;
  public Sprite soundOffIcon;
  public Sprite soundOnIcon;

	// Update is called once per frame
	void Update () {
    BackButton(GameCube.GameState.Pause, ContinueButton);
	}

  public void TitleButton() {
    StopAllCoroutines();
    uiCont.gameUI.TextInit();
    SoundManager.PlayBGM(false);
    uiCont.titleUI.StartFadeIn(() => {
      GameEventManager.BgPtStop();
      uiCont.gameUI.InitCountdown();
      uiCont.titleUI.SetTitle();
      game.ChangeGameState(GameCube.GameState.Init);
    });
    StartFadeOut();
  }

  public void RetryButton() {
    StopAllCoroutines();
    uiCont.gameUI.InitCountdown();
    uiCont.gameUI.TextInit();
    game.playerCube.SetShield(game.data.isBuyShield);
    game.enemyCont.AllEnemyPosInit();
    StartFadeOut(() => {
      GameEventManager.BgPtStop();
      game.ChangeGameState(GameCube.GameState.GameInit);
    });
  }

  public void ContinueButton() {
    StartFadeOut(() => {
      DOTween.PlayAll();
      // Writing gameState directly leaves the paused state without going through ChangeGameState.
      game.gameState= uiCont.gameUI.previousState;
    });
  }

  public void SetSoundButton() {
    if(SoundManager.isMute)soundImage.sprite = soundOffIcon;
    else soundImage.sprite = soundOnIcon;
  }

  public void SoundToggleButton() {
    SoundManager.ToggleMute();
    game.data.SaveMute();
    SetSoundButton();
  }
}
