/*
 * Applies the same HSV hue-and-brightness animation as ColorChanger, but to a ParticleSystem's
 * startColor, driven by the changeColor and resetColor events. Start reads the starting color from
 * the particle system, and Update advances the blend only while the GameCube state is Game.
 */
using UnityEngine;
using System.Collections;
public class PtColorChanger : MonoBehaviour
{
    public ParticleSystem pts;
    public float changeTime;

    private Color initColor;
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
        // initColor is captured here, so InitColor and the brightness target in ChangeColorHSV
        // both depend on Start having run first.
        initColor = currentColor = pts.startColor;

        GameEventManager.changeColor += ChangeColorHSV; 		// ステージクリア時触ったキューブの色変え実行
        GameEventManager.resetColor += InitColor; 		// 色を初期化
    }

    void OnDestroy()
    {
        GameEventManager.changeColor -= ChangeColorHSV;
        GameEventManager.resetColor -= InitColor;
    }

    public void InitColor(){
        isColorChange = false;
        pts.startColor = initColor;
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
            pts.startColor = currentColor;

            timer += Time.deltaTime / changeTime;
        } else {
            // Once timer passes 1, the last interpolated color stays in place; no exact final
            // color is applied here.
            isColorChange = false;
            timer = 0;
        }
    }

    public void ChangeColorHSV(){
        timer = 0;
        currentHSV = new HSV (currentColor);
        nextH = currentHSV.h + game.addHueNum;
        // The brightness target comes from initColor, not from the current color, so repeated
        // changes do not stack: each one ends at initColor.v(), or at initColor.v() plus
        // addBrightnessNum.
        v = initColor.v ();
        if (nextH > 200 && nextH < 360) {
            v += game.addBrightnessNum;
        }
        isColorChange = true;
    }

    /// <summary>
    /// キューブの色を変える
    /// </summary>
    IEnumerator ChangeColor ()
    {
        float t = 0f;
        // These locals shadow the fields with the same names, so this coroutine leaves Update's
        // state alone, except currentColor, which it writes.
        HSV currentHSV = new HSV (currentColor);
        int nextH = currentHSV.h + game.addHueNum;
        int v = initColor.v ();
        if (nextH > 200 && nextH < 360) {
            v += game.addBrightnessNum;
        }

        while (t <= 1) {
            if (game.gameState == GameCube.GameState.Pause) {
                yield return null;
            }
            float changeH = Mathf.Lerp (currentHSV.h, nextH, t);
            float changeV = Mathf.Lerp (currentHSV.v, v, t);
            currentColor = ColorHSV.FromHsv ((int)changeH, currentHSV.s, (int)changeV);
            pts.startColor = currentColor;

            t += Time.deltaTime / changeTime;
            yield return null;
        }
        t = 0f;
    }
}
