/*
 * Wraps Unity's Social API for the leaderboard with id "score": sign-in at Start, score reporting,
 * and the built-in leaderboard UI.
 */
using UnityEngine;

public class LeaderBoardManager : MonoBehaviour
{
    public static LeaderBoardManager instance = null;

    private const string LeaderboardId = "score";

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Sign-in success is only logged.
        Social.localUser.Authenticate(success => Debug.Log("leaderboard sign-in " + success));
    }

    public void ReportScore(int score)
    {
        Social.ReportScore(score, LeaderboardId, success => Debug.Log("score " + score + " reported " + success));
    }

    public void ShowLeaderboard()
    {
        SoundManager.instance.PlayButtonClick();
        Social.ShowLeaderboardUI();
    }
}
