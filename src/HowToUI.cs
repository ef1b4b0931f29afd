/*
 * Shows the how-to-play panel, loading a Japanese or English tutorial sprite from Resources by
 * device language. Both the back button and Close fade the panel out and return to Title, but only
 * while the state is HowTo.
 */
using UnityEngine;
using UnityEngine.UI;

public class HowToUI : UIBase {

  public Image tutrialImage;

  void Start(){
    SetTutorialTexture();

    SetUIBase();
  }

  public void SetTutorialTexture(){
    if(GameCube.deviceLanguage == "Japanese") tutrialImage.sprite = Resources.Load<Sprite>("Textures/HowToPlay_Jp");
    else tutrialImage.sprite = Resources.Load<Sprite>("Textures/HowToPlay_En");
  }

	// Update is called once per frame
	void Update () {
    BackButton(GameCube.GameState.HowTo, Close);
	}

  public void PlayAnime(){

  }

  public void Close() {
    if(game.gameState != GameCube.GameState.HowTo) return;
    StartFadeOut(() => {
      game.ChangeGameState(GameCube.GameState.Title);
    });
  }
}
