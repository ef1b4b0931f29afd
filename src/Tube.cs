/*
 * Spins the object about its local z axis, rotateNum degrees per second.
 */
using UnityEngine;
public class Tube : MonoBehaviour
{
	public float rotateNum;
	private Transform _transform;

	void Start()
	{
		_transform = transform;
	}

	void Update()
	{
		// deltaTime scaling makes the speed independent of frame rate.
		_transform.Rotate (new Vector3 (0, 0, rotateNum * Time.deltaTime));
	}
}
