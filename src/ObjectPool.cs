/*
 * Reuses objects per prefab. GetGameObject moves and reactivates the first inactive copy and
 * instantiates a new one only when every copy is active. Releasing only deactivates, so a copy
 * stays in its list for good.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPool : MonoBehaviour {
	public static ObjectPool instance;

	// プレハブごとのプール
	Dictionary<GameObject, List<GameObject>> pool = new Dictionary<GameObject, List<GameObject>>();

	void Awake() {
		// Each Awake overwrites this, so the last pool to wake is the one returned.
		instance = this;
	}

	// 非アクティブなものがあれば再利用、なければ生成
	public GameObject GetGameObject(GameObject prefab, Vector3 position, Quaternion rotation) {
		if(!pool.ContainsKey(prefab)) {
			pool.Add(prefab, new List<GameObject>());
		}
		foreach(GameObject obj in pool[prefab]) {
			if(!obj.activeSelf) {
				obj.transform.position = position;
				obj.transform.rotation = rotation;
				obj.SetActive(true);
				return obj;
			}
		}
		GameObject newObj = (GameObject)Instantiate(prefab, position, rotation);
		pool[prefab].Add(newObj);
		return newObj;
	}

	public void ReleaseGameObject(GameObject obj) {
		obj.SetActive(false);
	}

	public void AllReleaseGameObject() {
		foreach(List<GameObject> list in pool.Values) {
			foreach(GameObject obj in list) {
				obj.SetActive(false);
			}
		}
	}
}
