/*
 * Holds the newest five log lines in a static list shared by every instance and draws them each
 * GUI pass as white text across the full screen; Update adds an elapsed-time line every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugLogScreen : MonoBehaviour
{
	private static List<string> logMsg = new List<string>();
	// Update is called once per frame
	void Update () 
	{
		log( " Time sinse fromStartup : " + Time.realtimeSinceStartup + "[12345678901234567890]" );
	}

	public static void log( string msg )
	{
		logMsg.Add(msg);

		// Removing index 0 after each add caps the list at five, so a sixth message drops the
		// oldest.
		if (logMsg.Count > 5) {
			logMsg.RemoveAt(0);
		}
	}
	
	void OnGUI() 
	{
		Rect rect = new Rect( 0, 0, Screen.width, Screen.height );
		
		GUIStyle gs = new GUIStyle();
		gs.fontSize = 10;
		gs.fontStyle = FontStyle.Normal;
		gs.normal.textColor = Color.white;

		string msg = string.Empty;
		foreach( string str in logMsg )
		{
			msg += str + System.Environment.NewLine;
		}

		GUI.Label (rect,msg,gs );
	}
}
