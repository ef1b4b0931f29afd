/*
 * Destroys its GameObject once the attached particle system stops playing, using Unity's
 * Object.Destroy overload.
 */
using UnityEngine;

public class ParticleDestroy : MonoBehaviour {
	public ParticleSystem p;

	void Awake () {
		p = gameObject.GetComponent<ParticleSystem> ();
	}

	void Update () {
		if (!p.isPlaying) {
			Destroy ();
		}
	}

	private void Destroy(){
		Destroy (gameObject);
	}
}
