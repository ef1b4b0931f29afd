/*
 * Shows the best score and points, seven digits each. On the first Start press it marks the rules
 * read and opens HowTo instead. Otherwise it starts the BGM, applies the bought shield and
 * switches to GameInit once the fade ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleUI : UIBase {
  public Text bestScore;
  public Text point;

  // Startより先に呼ばれるのでGameCubeから直接取る
  public void SetTitle() {
    Data data = GameCube.GetGame().data;
    bestScore.text = data.bestScore.ToString("0000000");
    point.text = data.point.ToString("0000000");
  }

  public void StartButton() {
    // ルール未読なら遊び方を先に開く
    if(!game.data.isReadRules) {
      game.data.SaveReadRules();
      game.ChangeGameState(GameCube.GameState.HowTo);
      uiCont.howToUI.StartFadeIn();
      return;
    }
    SoundManager.PlayBGM(true);
    game.playerCube.SetShield(game.data.isBuyShield);
    StartFadeOut(() => {
      game.ChangeGameState(GameCube.GameState.GameInit);
    });
  }
}
