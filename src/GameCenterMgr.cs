using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameCenterMgr : MonoBehaviour {
    long value;
    /// <summary>
    /// The leaderboard identifier that score reports and loads refer to.
    /// </summary>
    string leaderboardID = "at4.company_value";
    static ILeaderboard m_Leaderboard;
}
