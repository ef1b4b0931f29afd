/*
 * Wraps Unity's Social API with Google Play Games as the active platform. It activates the
 * platform and signs in on Awake, and tracks the sign-in result in isAccess. It reports scores,
 * increments achievements and opens leaderboard or achievement screens by index into the Google ID
 * arrays. When not signed in, those screens sign in first.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class SocialAccess : MonoBehaviour {
	//リーダーボードID
	public string[] googleLeaderBoardID;

	//アチーブメントID
	public string[] googleAchievementID;

	public string[] appleLeaderBoardID;
	public string[] appleAchievementID;

	public bool isAccess;
	public bool isNonAccessService;

	void Awake() {

		PlayGamesPlatform.Activate();

		Social.localUser.Authenticate((bool success) => {
			if(success) {
				isAccess = true;
			} else {
				isAccess = false;
			}
		});
	}

	/// <summary>
	/// Returns without calling successCallback when already signed in. Otherwise the callback runs
	/// whether sign-in succeeds or fails.
	/// </summary>
	public void LogIn(System.Action successCallback) {
		//ログイン済みなら何もしない
		if(isAccess) {
			return;
		}

		Social.localUser.Authenticate((bool success) => {
			if(success) {
				// Callbacks run before isAccess is updated, so inside them it still holds its
				// earlier value.
				successCallback();
				isAccess = true;
			} else {
				successCallback();
				isAccess = false;
			}
		});

	}

	public void LogIn(System.Action successCallback, System.Action failedCallback) {
		Social.localUser.Authenticate((bool success) => {
			if(success) {
				successCallback();
				isAccess = true;
			} else {
				failedCallback();
				isAccess = false;
			}
		});

	}

	public void LogOut(System.Action callback) {
		PlayGamesPlatform.Instance.SignOut();
		isAccess = false;
		callback();
	}

	public void UpLeaderboardData(int value, int idNum, System.Action successCallback, System.Action failedCallback) {
		// idNum indexes googleLeaderBoardID, so an index outside the array throws before any
		// report is sent.
		Social.ReportScore(value, googleLeaderBoardID[idNum], (bool success) => {
			if(success) {
				successCallback();
			} else {
				failedCallback();
			}
		});
	}

	public void ClearAchievement(int num, int idNum, System.Action successCallback, System.Action failedCallback) {
		// The cast relies on Play Games being the active platform, as set in Awake. num is the
		// number of steps to increment.
		PlayGamesPlatform games = (PlayGamesPlatform)Social.Active;

        games.IncrementAchievement(googleAchievementID[idNum], num, (bool success) => {
            if(success) {
				successCallback();
			} else {
				failedCallback();
			}
		});
	}

	public void ShowLeaderboard() {
		if(isAccess) {
			Social.ShowLeaderboardUI();
		} else {
			// If sign-in fails, nothing is shown and no message appears.
			LogIn(
				() => {
					Social.ShowLeaderboardUI();
				}, () => {
					;
				}
			);
		}
	}

	public void ShowLeaderboard(int idNum) {
		if(isAccess) {
			PlayGamesPlatform.Instance.ShowLeaderboardUI(googleLeaderBoardID[idNum]);
		} else {
			LogIn(() => {
				PlayGamesPlatform.Instance.ShowLeaderboardUI(googleLeaderBoardID[idNum]);
			}, () => {
				;
			});
		}
	}

	public void ShowAchievent() {
		if(isAccess) {
			Social.ShowAchievementsUI();
		}else{
			LogIn(
				() => {
					Social.ShowAchievementsUI();
				}, () => {
					;
				}
			);
		}
	}

	public bool CheckLogIn() {
		return PlayGamesPlatform.Instance.IsAuthenticated();
	}

	void OnApplicationPause(bool pauseStatus) {
		// Going to the background re-reads the sign-in state. Resuming clears isAccess, so the
		// next show call signs in again first.
		if(pauseStatus) {
				isAccess = CheckLogIn();
		} else {
			isAccess = false;
		}
	}
}
