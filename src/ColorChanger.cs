/*
 * Animates a material's _TintColor toward a new hue and brightness each time GameEventManager
 * raises changeColor, and sets it back to initColor on resetColor. ChangeColorHSV sets the target
 * and starts the animation. Update advances the blend only while the GameCube state is Game, and
 * OnDestroy removes the event subscriptions.
 */
using UnityEngine;
public class ColorChanger : MonoBehaviour
{
	public Material mat;
	public float changeTime;
	public Color initColor;

	private Color currentColor;
	private float timer = 0;

	private HSV currentHSV;
	private int nextH;
	private int v;
	private bool isColorChange = false;

	private GameCube game;

	class HSV{
		public int h;
		public int v;
		public int s;
		public HSV(Color c){
			this.h = c.h();
			this.v = c.v();
			this.s = c.s();
		}
	}

	// Use this for initialization
	void Start ()
	{
		game = GameCube.GetGame ();

		GameEventManager.changeColor += ChangeColorHSV; 		// ステージクリア時触ったキューブの色変え実行
		GameEventManager.resetColor += InitColor; 		// 色を初期化
	}

	void OnDestroy() {
		GameEventManager.changeColor -= ChangeColorHSV;
		GameEventManager.resetColor -= InitColor;
	}

	public void InitColor(){
		isColorChange = false;
		mat.SetColor ("_TintColor", initColor);
		currentColor = initColor;
	}

	void Update(){
		if (isColorChange == false)
			return;

		if (timer <= 1 && isColorChange == true) {
			if (game.gameState != GameCube.GameState.Game)
				return;
			float changeH = Mathf.Lerp (currentHSV.h, nextH, timer);
			float changeV = Mathf.Lerp (currentHSV.v, v, timer);
			currentColor = ColorHSV.FromHsv((int)changeH, currentHSV.s, (int)changeV);

			mat.SetColor ("_TintColor", currentColor);

			timer += Time.deltaTime / changeTime;
		} else {
			currentColor = ColorHSV.FromHsv (nextH, currentHSV.s, v);
			mat.SetColor ("_TintColor", currentColor);
			isColorChange = false;
			timer = 0;
		}
	}

	public void ChangeColorHSV(){
		timer = 0;
		currentHSV = new HSV (currentColor);
		// nextH can pass 360. For example, 350 plus 40 gives 390: the lerp runs from 350 to 390,
		// FromHsv wraps the result to 30, and the 200..360 check below sees 390, so no brightness
		// is added.
		nextH = currentHSV.h + game.addHueNum;
		v = initColor.v ();
		if (nextH > 200 && nextH < 360) {
			v += game.addBrightnessNum;
		}
		isColorChange = true;
	}

}
