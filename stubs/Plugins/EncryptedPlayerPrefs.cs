// Stand-in for the EncryptedPlayerPrefs plug-in: stores through PreviewLabs.PlayerPrefs under the
// same key, as the values are, because Data reads those keys back through PreviewLabs.PlayerPrefs.
public static class EncryptedPlayerPrefs
{
	public static void SetInt(string key, int value) => PreviewLabs.PlayerPrefs.SetInt(key, value);
	public static void SetBool(string key, bool value) => PreviewLabs.PlayerPrefs.SetBool(key, value);
	public static void SetString(string key, string value) => PreviewLabs.PlayerPrefs.SetString(key, value);
	public static int GetInt(string key) => PreviewLabs.PlayerPrefs.GetInt(key);
}
