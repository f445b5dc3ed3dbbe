/*
 * Reports local best scores to five game-service leaderboards and opens their UI. After each
 * successful login, a coroutine reports every 30 seconds. ShowLeaderboardUI also reports before
 * showing the UI, or starts GameServices initialisation when it is not yet connected.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EasyMobile;

public class Leaderboards : MonoBehaviour
{
    private const string NetWorthLeaderboard = "netWorthLeaderboard";
    private const string PrestigeLeaderboard = "prestigeLeaderboard";
    private const string JumperScoreLeaderboard = "jumperScoreLeaderboard";
    private const string RunnerScoreLeaderboard = "runnerScoreLeaderboard";
    private const string SmitherScoreLeaderboard = "smitherScoreLeaderboard";
    public static Leaderboards Instance { get; private set; }
    public static bool IsConnected { get { return GameServices.IsInitialized(); } }

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
        // Each successful login starts another reporting coroutine on this persistent object.
        GameServices.UserLoginSucceeded += () => {
            StartCoroutine(LeaderboardsCoroutine());
        };
    }

    public void ShowLeaderboardUI()
    {
        // Reporting runs before the connection check, and ReportScore itself returns early when
        // not connected.
        ReportScore(StatsManager.MostNetWorthScore, PrestigeManager.Instance.GetLeaderboardsScore(), StatsManager.jumperMaxScore, StatsManager.runnerMaxScore, StatsManager.smithingMaxScore);
        if (IsConnected)
        { 
            GameServices.ShowLeaderboardUI();
        }
        else
        {
            GameServices.Init();
        }
    }

    /// <summary>
    /// Does nothing unless initialised. Net worth is sent from 1 upwards and the other scores only
    /// above 1, so 0 and 1 are skipped. Doubles are truncated to long, so 12.9 reports 12.
    /// </summary>
    static void ReportScore(double netWorth, double prestige, int jumperScore, int runnerScore, int smitherScore)
    {
        if (!IsConnected)
            return;

        if (netWorth >= 1)
            GameServices.ReportScore((long)netWorth, NetWorthLeaderboard);

        if (prestige > 1)
            GameServices.ReportScore((long)prestige, PrestigeLeaderboard);

        if (jumperScore > 1)
            GameServices.ReportScore(jumperScore, JumperScoreLeaderboard);

        if (runnerScore > 1)
            GameServices.ReportScore(runnerScore, RunnerScoreLeaderboard);

        if (smitherScore > 1)
            GameServices.ReportScore(smitherScore, SmitherScoreLeaderboard);
    }

    IEnumerator LeaderboardsCoroutine()
    {
        yield return new WaitForSeconds(30);
        while (true)
        {
            ReportScore(StatsManager.MostNetWorthScore, PrestigeManager.Instance.GetLeaderboardsScore(), StatsManager.jumperMaxScore, StatsManager.runnerMaxScore, StatsManager.smithingMaxScore);
            yield return new WaitForSeconds(30);
        }
    }
}
