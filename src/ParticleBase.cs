/*
 * Watches the first particle system found among its children, and once that system stops playing,
 * runs an optional callback and deactivates the system's GameObject instead of destroying it.
 */
using UnityEngine;
using System;

public class ParticleBase : MonoBehaviour {
	public Action endParticleFunc;
	public ParticleSystem[] p;
	[HideInInspector]public Transform _transform;

	void Awake () {
		p = gameObject.GetComponentsInChildren<ParticleSystem> ();
		_transform = this.transform;
	}

	void Update () {
		if (!p[0].isPlaying) {
			Destroy ();
		}
	}

	private void Destroy(){
		if (endParticleFunc != null) {
			endParticleFunc ();
		}
		p [0].gameObject.SetActive (false);
	}
}
