/*
 * Change one axis of position, local angles or scale by copying the Vector3, editing it and
 * assigning it back. LerpScale moves the scale a fraction rate toward target.
 */
using UnityEngine;

public static class TransformExtension {
	public static void LerpScale(this Transform t, Vector3 target, float rate) {
		t.localScale = Vector3.Lerp(t.localScale, target, rate);
	}

	public static void SetPositionY(this Transform t, float y) {
		Vector3 pos = t.position;
		pos.y = y;
		t.position = pos;
	}

	public static void SetLocalEulerAnglesZ(this Transform t, float z) {
		Vector3 angles = t.localEulerAngles;
		angles.z = z;
		t.localEulerAngles = angles;
	}

	public static void SetLocalScale(this Transform t, float x, float y, float z) {
		t.localScale = new Vector3(x, y, z);
	}
}
