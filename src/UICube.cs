/*
 * Spins its object about its local Y axis at 30 degrees per second.
 */
using UnityEngine;

public class UICube : MonoBehaviour {
    Transform _transform;

	void Awake () {
        _transform = this.transform;
	}
	
	
	void Update () {
        _transform.Rotate(new Vector3(0, 30 * Time.deltaTime, 0));
	}
}
