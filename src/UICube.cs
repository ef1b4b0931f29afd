using UnityEngine;

public class UICube : MonoBehaviour {
    Transform _trasnform;

	void Awake () {
        _trasnform = this.transform;
	}
	
	
	void Update () {
        // Turns 30 degrees per second around Y, whatever the frame rate.
        _trasnform.Rotate(new Vector3(0, 30 * Time.deltaTime, 0));
	}
}
