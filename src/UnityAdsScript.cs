/*
 * Shows a Unity Ads ad only when one is ready and otherwise calls failed at once. The outcome
 * reaches the caller through resultCallback.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;

public class UnityAdsScript : MonoBehaviour {

	public bool CheckReady() {
		return Advertisement.IsReady();
	}

	public void ShowAds(Action<ShowResult> result, Action failed) {
		if(!Advertisement.IsReady()) {
			failed();
			return;
		}
		ShowOptions options = new ShowOptions();
		options.resultCallback = result;
		Advertisement.Show(options);
	}
}
