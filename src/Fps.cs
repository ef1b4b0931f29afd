/*
 * Shows the last frame's rate; a deltaTime of 0.02 gives 50.00.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fps : MonoBehaviour {
	public Text fps;

	public void Start () {
	}

	public void Update () {
		fps.text = "FPS:" + (1.0f/Time.deltaTime).ToString("00.00") + " fps";
	}
}
