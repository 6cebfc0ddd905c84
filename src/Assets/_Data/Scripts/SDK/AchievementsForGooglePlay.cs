/*
 * Sends achievement unlocks (progress 100) and leaderboard scores to Unity's Social API, reached
 * through a static Instance that Awake sets; each report is logged whatever success it returns.
 */
using UnityEngine;

public class AchievementsForGooglePlay : MonoBehaviour
{
    public static AchievementsForGooglePlay Instance;

    void Awake()
    {
        Instance = this;
    }

    public void ActivateAchievement(string id)
    {
        Social.ReportProgress(id, 100, success =>
        {
            Debug.Log("Reported achievement " + id);
        });
    }

    public void UpdateLeaderBoard(string id, int score)
    {
        Social.ReportScore(score, id, success =>
        {
            Debug.Log("Reported to Leaderboards " + id);
        });
    }
}
