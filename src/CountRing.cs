/*
 * Animates the countdown ring while the game is in the Count state: for its first 0.8 seconds the
 * ring scales toward 60 and, if its material has a _TintColor, the tint darkens. The ring then
 * holds until the timer passes 1 second, and then ResetParameter restores the original scale and
 * colour. OnEnable does the same reset, so each showing starts fresh.
 */
using UnityEngine;

public class CountRing : MonoBehaviour {
  #region parameter
  Color color;
  Color changeColor;
  Vector3 initScale;
  float timer = 0f;

  Transform _transform;

  bool isHasTintColor;

  GameCube game;
  #endregion

  #region Function
  void Awake() {
    _transform = transform;
    initScale = _transform.localScale;

    isHasTintColor = gameObject.GetComponent<Renderer>().material.HasProperty("_TintColor");
    if(isHasTintColor) color = gameObject.GetComponent<Renderer>().material.GetColor("_TintColor");
    changeColor = color;
    timer = 0f;
  }

  // Use this for initialization
  void Start () {
    game = GameCube.GetGame();
	}
	
	// Update is called once per frame
	void Update () {
    if(game.gameState != GameCube.GameState.Count) return;
    // Each frame subtracts 1.2 × deltaTime of the original colour, so over 0.8 s about 0.96 of
    // each channel is removed and the tint ends near black.
    if(timer < 0.8f){
      _transform.LerpScale(new Vector3(60f, 60f, 60f), 1.6f*Time.deltaTime);
      if(isHasTintColor){
        changeColor.r -= color.r * Time.deltaTime * 1.2f;
        changeColor.g -= color.g * Time.deltaTime * 1.2f;
        changeColor.b -= color.b * Time.deltaTime * 1.2f;
        gameObject.GetComponent<Renderer>().material.SetColor("_TintColor", changeColor);
      }

      timer += Time.deltaTime;
    }else if(timer > 0.8f && timer < 1f){
      timer += Time.deltaTime;
    }else{
      ResetParameter();
    }
	}

  public void ResetParameter() {
    timer = 0f;
    if(isHasTintColor) changeColor = color;
    _transform.localScale = initScale;
  }

  void OnEnable() {
    timer = 0f;
    if(isHasTintColor) changeColor = color;
    _transform.localScale = initScale;
  }
  #endregion
}
