/*
 * Signs in the local social-platform user and, only if that succeeds, reports the first company
 * value to one fixed leaderboard, then loads that board's scores and opens the platform's
 * leaderboard view.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameCenterMgr : MonoBehaviour {
    long value;
    string leaderboardID = "at4.company_value";
    static ILeaderboard m_Leaderboard;

    /// <summary>Reports the player's company value and shows the company-value board.</summary>
    void ShowLeaderboard()
    {
        Social.localUser.Authenticate(success =>
        {
            if (!success)
                return;
            value = SceneLoader.gl.CompanyValue[0];
            Social.ReportScore(value, leaderboardID, reported => { });
            m_Leaderboard = Social.CreateLeaderboard();
            m_Leaderboard.id = leaderboardID;
            m_Leaderboard.LoadScores(loaded => Social.ShowLeaderboardUI());
        });
    }
}
