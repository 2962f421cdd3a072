using UnityEngine;
using GooglePlayGames;

public class Services : MonoBehaviour
{
    private bool logined;

    string table1 = "YOUR_LEADERBOARD_ID"; // Global Ranking

    bool success1 = false;


    void Start()
    {
        Login();
    }

    private void Login()
    {
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        // Makes Play Games the Social platform, so it must come before Authenticate.
        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate((bool authenticated) =>
        {
            // Counts as signed in only if both the callback flag and localUser agree.
            if (!authenticated || !Social.localUser.authenticated)
                NotLogin();
            else
                Ligined();
        });
    }



    private void NotLogin()
    {
        logined = false;
        Debug.Log("NotLogin");
    }

    void Ligined()
    {
        logined = true;
        Debug.Log("Logined");
    }

    void ShowLeaderboard()
    {
        GameSounds.instance.Click();
        // The saved "timeModeStats" must parse as an int. A score of 0 or less opens the board
        // without posting; otherwise the board opens only if the report succeeds.
        int score = int.Parse(DataBase.instance.Get("timeModeStats"));
        if (score > 0)
        {
            Social.ReportScore(score, table1, (bool success1) =>
                {
                    if (success1)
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
