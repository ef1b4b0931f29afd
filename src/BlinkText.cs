/*
 * Fades a UI Text back and forth between its starting color and blinkColor while the component is
 * enabled. Awake records the starting color, OnEnable restores it and starts the blink loop, and
 * OnDisable stops the loop.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class BlinkText : MonoBehaviour {
	public Text text;
	public Color blinkColor;
	public Color initColor;
	public float blinkTime = 1f;
	private Coroutine blinkCoroutine;
	// Use this for initialization
	void Awake () {
		if (text == null) {
			text = this.gameObject.GetComponent<Text>();
		}
		initColor = text.color;
	}
	void Start () {
		if (text == null) {
			text = this.gameObject.GetComponent<Text>();
		}
	}

	void OnDisable() {
		if (blinkCoroutine != null) {
			StopCoroutine(blinkCoroutine);
		}
	}

	void OnEnable() {
		text.color = initColor;
		blinkCoroutine = StartCoroutine(Blink());
	}

	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator Blink() {
		bool isPingPong = false;
		float timer = 0;
		while (true) {
			if (isPingPong) {
				text.color = Color.Lerp(blinkColor, initColor, timer); 
				// Each half of the cycle lasts blinkTime seconds. With blinkTime 1 at 60 fps,
				// timer gains about 0.017 per frame and reaches 1 after about 60 frames.
				timer += Time.deltaTime / blinkTime;
				if (timer >= 1) {
					timer = 0;
					isPingPong = false;
				}
			}
			// This check runs after the first branch, so fading forward starts again in the same
			// frame that the fade back ends.
			if (!isPingPong) {
				text.color = Color.Lerp(initColor, blinkColor, timer); 
				timer += Time.deltaTime / blinkTime;
				if (timer >= 1) {
					timer = 0;
					isPingPong = true;
				}
			}
			yield return null;
		}
	}
}
