/*
 * Signs in to Google Play Games on Start and keeps the outcome in isLoggedIn. ShowLeaderboard
 * submits the score stored under "timeModeStats" before opening the leaderboard screen.
 */
using UnityEngine;
using GooglePlayGames;

public class Services : MonoBehaviour
{
    private bool isLoggedIn;

    string leaderboardId = "YOUR_LEADERBOARD_ID"; // Global Ranking

    bool success1 = false;


    void Start()
    {
        Login();
    }

    private void Login()
    {
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate((bool authenticated) =>
        {
            // Counts as logged in only if the callback's flag and Social.localUser.authenticated
            // are both true.
            if (!authenticated || !Social.localUser.authenticated)
                NotLogin();
            else
                LoggedIn();
        });
    }



    private void NotLogin()
    {
        isLoggedIn = false;
        Debug.Log("NotLogin");
    }

    void LoggedIn()
    {
        isLoggedIn = true;
        Debug.Log("Logined");
    }

    void ShowLeaderboard()
    {
        GameSounds.instance.Click();
        // int.Parse throws if the stored text is not a whole number.
        int score = int.Parse(DataBase.instance.Get("timeModeStats"));
        // Only positive scores are reported, and the UI then opens only if the report succeeds. A
        // score of 0 or less opens it straight away.
        if (score > 0)
        {
            Social.ReportScore(score, leaderboardId, (bool success) =>
                {
                    if (success)
                    {
                        MyAnalitics.instance.SendScreen("Leaderboards");
                        Social.ShowLeaderboardUI();
                    }
                });
        }
        else
        {
            Social.ShowLeaderboardUI();
        }
    }
}
