/*
 * A confirm window. The caller sets its title, icon, frame colour and two actions. Either button
 * fades the window out, restores previousState and then runs its own action.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class WindowUI : UIBase {
  public Text title;
  public Image icon;
  public Image frame;
  public GameCube.GameState previousState;
  Action okAction;
  Action cancelAction;

  public void SetWindowInfo(string t, Sprite ic, Color col) {
    title.text = t;
    icon.sprite = ic;
    frame.color = col;
  }

  public void AddButtonFunction(Action ok, Action cancel) {
    okAction = ok;
    cancelAction = cancel;
  }

  public void OKButton() {
    Close(okAction);
  }

  public void CancelButton() {
    Close(cancelAction);
  }

  void Close(Action action) {
    StartFadeOut(() => {
      game.ChangeGameState(previousState);
      action();
    });
  }
}
