/*
 * Holds lifetime statistics in static fields that other code updates directly. The record methods
 * keep only the highest value seen; the game-over ones are coroutines that wait one frame before
 * comparing. Start launches a counter that adds one every real-time second. While the statistics
 * panel is active in the hierarchy, Update rewrites every value text each frame.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps the player's overall statistics (saved and loaded by the GameManager) and shows them on the statistics panel.
/// </summary>
public class StatsManager : MonoBehaviour {

    #region Static

    public static int taps;
    public static double mostNetWorth;
    public static double mostGoldPerSec;
    public static double mostGoldPerSecWithoutSellers;
    public static double overallGold;
    public static int overallRubies;
    public static int powerUpsBought;
    public static int assistantsUpgradesBought;
    public static int recipesUpgradesBought;
    public static int playerForgeSkillUpgrades;
    public static int regularGiftsReceived;
    public static int premiumGiftsReceived;
    public static int totalPrestiges;
    public static int totalMagicItemsForged;
    public static int missionsCompleted;
    public static int miniGamesPlayed;
    public static int jumperMaxScore;
    public static float jumperMaxSpeed;
    public static int jumperDistanceCovered;
    public static int runnerMaxScore;
    public static int runnerDistanceCovered;
    public static int smithingMaxScore;
    public static int totalForgeUpgrades;
    public static int totalSkillUses;

    /// <summary>
    /// Seconds spent playing.
    /// </summary>
    public static int totalTimeSpent;

    /// <summary>
    /// Best net worth as reported to the leaderboard.
    /// </summary>
    public static double MostNetWorthScore {
        // Capped at long.MaxValue, about 9.2e18, so the score never exceeds what a 64-bit integer
        // holds.
        get { return Math.Min(mostNetWorth, long.MaxValue); }
    }

    #endregion

    /// <summary>
    /// The statistics panel.
    /// </summary>
    [SerializeField]
    private Transform panel;

    /// <summary>
    /// Value texts of the statistics panel, in the order of its labels (StatsInfo1, StatsInfo2, ...).
    /// </summary>
    [SerializeField]
    private Text[] statsValues;

    private void Start() {
        // Started once here, so time is counted whether or not the panel is shown.
        StartCoroutine(CountTimeSpent());
    }

    private void Update() {
        // The texts refresh each frame while the panel is visible, so values change live; while it
        // is hidden, no strings are built.
        if (IsPanelActive()) {
            RefreshStatsTexts();
        }
    }

    public bool IsPanelActive() {
        return panel.gameObject.activeInHierarchy;
    }

    public static void OnGoldPerSecChange(double goldPerSec, double goldPerSecWithoutSellers) {
        // Each maximum is tracked on its own, so the best rate without sellers can come from a
        // different moment than the best overall rate.
        if (goldPerSec > mostGoldPerSec) {
            mostGoldPerSec = goldPerSec;
        }
        if (goldPerSecWithoutSellers > mostGoldPerSecWithoutSellers) {
            mostGoldPerSecWithoutSellers = goldPerSecWithoutSellers;
        }
    }

    public static void OnNetWorthChange(double netWorth) {
        if (netWorth > mostNetWorth) {
            mostNetWorth = netWorth;
        }
    }

    public static IEnumerator OnJumperGameOver(int score, float speed) {
        // Because of the one-frame wait, the new maximum is recorded on the next frame; the method
        // has an effect only when it is run as a coroutine, for example with StartCoroutine.
        yield return null;
        if (score > jumperMaxScore) {
            jumperMaxScore = score;
        }
        if (speed > jumperMaxSpeed) {
            jumperMaxSpeed = speed;
        }
    }

    public static IEnumerator OnRunnerGameOver(int score) {
        yield return null;
        if (score > runnerMaxScore) {
            runnerMaxScore = score;
        }
    }

    public static IEnumerator OnSmithingGameOver(int score) {
        yield return null;
        if (score > smithingMaxScore) {
            smithingMaxScore = score;
        }
    }

    /// <summary>
    /// Counts the seconds of play (the counting stops while the game is paused).
    /// </summary>
    private IEnumerator CountTimeSpent() {
        // One wait object is reused for every second; being realtime, it ignores Time.timeScale.
        WaitForSecondsRealtime second = new WaitForSecondsRealtime(1f);
        while (true) {
            yield return second;
            totalTimeSpent++;
        }
    }

    private void RefreshStatsTexts() {
        // The order must match the panel's labels: index 0 is taps and index 24 is time played.
        // For example, a totalTimeSpent of 3725 passes 1, 2 and 5 as hours, minutes and seconds to
        // the localized format.
        string[] values = new string[] {
            NumbersTools.Format(taps),
            NumbersTools.Format(mostNetWorth),
            NumbersTools.Format(mostGoldPerSec),
            NumbersTools.Format(mostGoldPerSecWithoutSellers),
            NumbersTools.Format(overallGold),
            overallRubies.ToString(),
            powerUpsBought.ToString(),
            assistantsUpgradesBought.ToString(),
            recipesUpgradesBought.ToString(),
            playerForgeSkillUpgrades.ToString(),
            regularGiftsReceived.ToString(),
            premiumGiftsReceived.ToString(),
            totalPrestiges.ToString(),
            totalMagicItemsForged.ToString(),
            missionsCompleted.ToString(),
            miniGamesPlayed.ToString(),
            jumperMaxScore.ToString(),
            jumperMaxSpeed.ToString("0.##"),
            NumbersTools.Format(jumperDistanceCovered),
            runnerMaxScore.ToString(),
            NumbersTools.Format(runnerDistanceCovered),
            smithingMaxScore.ToString(),
            totalForgeUpgrades.ToString(),
            totalSkillUses.ToString(),
            string.Format(LocalizationText.GetText("StatsTimeFormat"), totalTimeSpent / 3600, totalTimeSpent % 3600 / 60, totalTimeSpent % 60)
        };

        // The loop stops at the shorter array, so extra texts keep their old value and extra
        // values are not shown.
        for (int i = 0; i < statsValues.Length && i < values.Length; i++) {
            statsValues[i].text = values[i];
        }
    }
}
