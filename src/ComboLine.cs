/*
 * Drives the _X_UV float on this object's own material instance from the rotation controller, but
 * only while the game is in play. A change in rotation direction resets the value to 0; otherwise
 * it follows the accumulated rotation.
 */
using UnityEngine;
using DG.Tweening;

public class ComboLine : MonoBehaviour {

	GameCube game;

	public RotController rotCont;

	Transform _Transform;

	Material comboLineMat;

	void Awake() {
		comboLineMat = this.gameObject.GetComponent<Renderer>().material;
		comboLineMat.SetFloat("_X_UV", 0);
	}

	// Use this for initialization
	void Start () {
		game = GameCube.GetGame();
	}

	void Update () {
		if(game.gameState != GameCube.GameState.Game) {
			return;
		}

		if(rotCont.rotState != rotCont.previousRotState) {
				comboLineMat.SetFloat("_X_UV", 0);
			
		} else {
			switch( rotCont.rotState) {
			case RotController.RotState.Left :
				// Lerp clamps its fraction, so sumRotZ 180 gives 0.25 and anything from 360 up
				// stays at 0.5. Right mirrors this to negative values.
				comboLineMat.SetFloat("_X_UV", Mathf.Lerp(0, 0.5f, rotCont.sumRotZ / 360.0f));
				break;
			case RotController.RotState.Right :
                comboLineMat.SetFloat("_X_UV", Mathf.Lerp(0, -0.5f, rotCont.sumRotZ / 360.0f));
                break;
			}
		}
	}

	void OnDisable() {
		comboLineMat.SetFloat("_X_UV", 0);
	}
}
