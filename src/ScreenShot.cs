/*
 * Saves a screenshot on each left mouse click, naming the files screenshot01.png, screenshot02.png
 * and so on from a per-component counter.
 */
using UnityEngine;
using System.Collections;

public class ScreenShot : MonoBehaviour
{
	private int Count = 0;

	void Update ()
	{
		if (Input.GetMouseButtonDown(0))
		{
			StartCoroutine(IScreenShotStart());
		}
	}

	public void ScreenShotStart ()
	{
		this.Count += 1;
		Application.CaptureScreenshot ("screenshot"+this.Count.ToString("00")+".png",10);
	}
	
	public IEnumerator IScreenShotStart ()
	{
		this.Count += 1;
		// The capture waits until the end of the frame, after rendering. The argument 10 asks for
		// ten times the screen resolution.
		yield return new WaitForEndOfFrame ();
		Application.CaptureScreenshot ("screenshot"+this.Count.ToString("00")+".png",10);
		yield return new WaitForEndOfFrame ();
	}
}
