// Stand-ins for the phone's share sheet (SocialConnector), the interstitial ad plug-in
// (AdfurikunUtility: the ad closes at once) and the font plug-in (GlobalFontSupport, a namespace).
using UnityEngine;

public static class SocialConnector
{
	public static void Share(string text, string url, string textureUrl) =>
		Debug.Log("Share: " + text.Replace("\n", " ") + " | " + url + " | " + textureUrl);
}

public class AdfurikunUtility : MonoBehaviour
{
	public void showIntersAd(GameObject target, int index)
	{
		Debug.Log("Interstitial ad " + index + " shown and closed");
		target.SendMessage("AdfurikunIntersAdClose", index);
	}
}

namespace GlobalFontSupport
{
	internal static class FontSupport { }
}
