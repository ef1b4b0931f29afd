using UnityEngine;
public class Tube : MonoBehaviour
{
	public float rotateNum;
	private Transform _transfrom;

	void Start()
	{
		_transfrom = transform;
	}

	void Update()
	{
		// rotateNum is degrees per second about local z; 90 gives a quarter turn per second.
		_transfrom.Rotate (new Vector3 (0, 0, rotateNum * Time.deltaTime));
	}
}
