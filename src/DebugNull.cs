/*
 * Removes its own GameObject as soon as the component wakes.
 */
using UnityEngine;

public class DebugNull : MonoBehaviour {

	void Awake () {
		Destroy (this.gameObject);
	}

	void Start () {
	
	}

	void Update () {
	
	}
}
