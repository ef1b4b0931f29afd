using UnityEngine;

/// <summary>
/// Attached as a component it adds no behaviour; Start and Update have empty bodies.
/// </summary>
public class StringExtension : MonoBehaviour
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
