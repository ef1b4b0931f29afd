/*
 * Plays or stops the background's child particle systems on the global bgPtPlay and bgPtStop
 * events. It subscribes in Awake and unsubscribes in OnDestroy; SetMeshRenderer turns every child
 * renderer on or off.
 */
using UnityEngine;

public class BGController : MonoBehaviour {
	ParticleSystem[] pts;

	void Awake() {
		pts = GetComponentsInChildren<ParticleSystem>();
		GameEventManager.bgPtPlay += PlayPt;
		GameEventManager.bgPtStop += StopPt;
	}

	public void SetMeshRenderer(bool value) {
		foreach(MeshRenderer r in GetComponentsInChildren<MeshRenderer>()) {
			r.enabled = value;
		}
	}

	void PlayPt() {
		foreach(ParticleSystem p in pts) p.Play();
	}

	void StopPt() {
		foreach(ParticleSystem p in pts) p.Stop();
	}

	void OnDestroy() {
		GameEventManager.bgPtPlay -= PlayPt;
		GameEventManager.bgPtStop -= StopPt;
	}
}
