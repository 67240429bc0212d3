/*
 * Sets up Google Play Games as Unity's social platform and wraps sign-in, achievement progress,
 * score reporting and the leaderboard and achievement screens. Awake builds the default
 * configuration, then initializes and activates the platform before Start signs in, so that later
 * Social calls go through Play Games. The static helpers report through Social and only log the
 * outcome. The two UI methods sign in first when the local user is not authenticated, and then
 * open the screen from the sign-in callback.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SocialPlatform : MonoBehaviour {
    void Awake() {
        GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration
            .Builder().Build();
        GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        GooglePlayGames.PlayGamesPlatform.Activate();
    }

    void Start() {
        SignIn();
    }

    /// <summary>
    /// The optional callback receives the authentication result after it is logged, so callers can
    /// chain work on success.
    /// </summary>
    public static void SignIn(System.Action<bool> signedIn = null) {
        Social.localUser.Authenticate((bool success) => {
            if(success) {
                Debug.Log("Sign in succesfull with " + Social.localUser.userName + ".");
            } else {
                Debug.Log("Sign in failed.");
            }
            if(signedIn != null) {
                signedIn(success);
            }
        });
    }

    public static void RevealingUnlockingAchievement(string achievementID, double progress) {
        Social.ReportProgress(achievementID, progress, (bool success) => {
            // A progress of exactly 100 is treated as the unlock case, and a successful report
            // with a lower value logs nothing.
            if(success && progress == 100) {
                Debug.Log("Achievement " + achievementID + " unlocked.");
            } else if(!success) {
                Debug.Log("Achievement " + achievementID + " failed to reveal/unlock.");
            }
        });
    }

    public static void ReportScore(string leaderboardID, long score) {
        Social.ReportScore(score, leaderboardID, (bool success) => {
            if(success) {
                Debug.Log("Score of " + score + " to " + leaderboardID + " reported.");
            } else if(!success) {
                Debug.Log("Score " + leaderboardID + " failed to report.");
            }
        });
    }

    public void ShowLeaderboardUI() {
        // When not signed in, the screen opens only inside the callback once authentication
        // succeeds, and the early return keeps it from opening twice.
        if(!Social.localUser.authenticated) {
            SignIn((bool success) => {
                if(!success) {
                    Debug.Log("Something went wrong, authentication failed");
                    return;
                }
                Social.ShowLeaderboardUI();
            });
            return;
        }
        Social.ShowLeaderboardUI();
    }

    public void ShowAchievementsUI() {
        // Same sign-in-then-show flow as the leaderboard screen.
        if(!Social.localUser.authenticated) {
            SignIn((bool success) => {
                if(!success) {
                    Debug.Log("Something went wrong, authentication failed.");
                    return;
                }
                Social.ShowAchievementsUI();
            });
            return;
        }
        Social.ShowAchievementsUI();
    }
}
