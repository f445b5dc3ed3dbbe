/*
 * Tests progress rules on managers built directly, without the player. The constructor gives each
 * test an empty SaveData and creates Leaderboards, GameManager, PrestigeManager,
 * AchievementsManager and Toast only where no instance exists yet, so instances can carry over
 * between tests. Tests that change static StatsManager or GameManager fields reset or restore
 * them.
 */
using System;
using System.Collections;
using UnityEngine;
using Xunit;

/// <summary>
/// Rules of the player's progress: prestige acceptance, the statistics' bests, achievement levels.
/// </summary>
public class ProgressTests {

    private readonly GameManager game;

    public ProgressTests() {
        SaveManager._saveData = new SaveManager.SaveData();
        if (Leaderboards.Instance == null) {
            new GameObject().AddComponent<Leaderboards>();
        }
        if (GameManager.Instance == null) {
            new GameObject().AddComponent<GameManager>();
        }
        if (PrestigeManager.Instance == null) {
            new GameObject().AddComponent<PrestigeManager>();
        }
        if (AchievementsManager.Instance == null) {
            new GameObject().AddComponent<AchievementsManager>();
        }
        if (Toast.Instance == null) {
            new GameObject().AddComponent<Toast>();
        }
        game = GameManager.Instance;
    }

    /// <summary>
    /// Runs a coroutine to its end at once by stepping MoveNext, with no frames or waits between
    /// the steps.
    /// </summary>
    private static void Run(IEnumerator coroutine) {
        while (coroutine.MoveNext()) {
        }
    }

    [Fact]
    public void PrestigeIsAcceptedFromTheThresholdOn() {
        // New game: GameManager's first threshold, 1e13.
        game.netWorth = 1e13 - game.gold - 1;
        Assert.False(PrestigeManager.Instance.CanPrestige());
        game.netWorth = 1e13 - game.gold;
        Assert.True(PrestigeManager.Instance.CanPrestige());

        // After a prestige: the threshold GameManager saved.
        SaveManager.SetString("PrestigeThreshold", (5e14).ToString());
        Assert.False(PrestigeManager.Instance.CanPrestige());
        game.netWorth = 5e14 - game.gold;
        Assert.True(PrestigeManager.Instance.CanPrestige());
    }

    [Fact]
    public void PrestigeModifierAddsOnePerExtraBellowsLevel() {
        double modifier = GameManager.prestigeModifier;
        int bellows = GameManager.extraBellowsModifier;
        // Both modifiers are static, so finally restores them for the other tests; 3 + 2 = 5.
        try {
            GameManager.prestigeModifier = 3;
            GameManager.extraBellowsModifier = 2;
            Assert.Equal(5, PrestigeManager.Instance.PrestigeModifier);
        }
        finally {
            GameManager.prestigeModifier = modifier;
            GameManager.extraBellowsModifier = bellows;
        }
    }

    [Fact]
    public void StatsKeepTheBests() {
        // The static bests are zeroed so that values left by earlier tests can't decide the
        // maxima.
        StatsManager.mostNetWorth = 0;
        StatsManager.mostGoldPerSec = 0;
        StatsManager.mostGoldPerSecWithoutSellers = 0;
        StatsManager.jumperMaxScore = 0;
        StatsManager.jumperMaxSpeed = 0;
        StatsManager.runnerMaxScore = 0;
        StatsManager.smithingMaxScore = 0;

        StatsManager.OnNetWorthChange(100);
        StatsManager.OnNetWorthChange(50);
        Assert.Equal(100, StatsManager.mostNetWorth);

        // Each argument keeps its own best independently: 10 for the first and 30 for the second.
        StatsManager.OnGoldPerSecChange(10, 20);
        StatsManager.OnGoldPerSecChange(5, 30);
        Assert.Equal(10, StatsManager.mostGoldPerSec);
        Assert.Equal(30, StatsManager.mostGoldPerSecWithoutSellers);

        // Score and speed bests are kept separately, 40 from the first game and 5 from the second.
        Run(StatsManager.OnJumperGameOver(40, 3f));
        Run(StatsManager.OnJumperGameOver(20, 5f));
        Assert.Equal(40, StatsManager.jumperMaxScore);
        Assert.Equal(5f, StatsManager.jumperMaxSpeed);

        Run(StatsManager.OnRunnerGameOver(7));
        Run(StatsManager.OnRunnerGameOver(3));
        Assert.Equal(7, StatsManager.runnerMaxScore);

        Run(StatsManager.OnSmithingGameOver(9));
        Run(StatsManager.OnSmithingGameOver(1));
        Assert.Equal(9, StatsManager.smithingMaxScore);
    }

    [Fact]
    public void AchievementLevelIsCompletedAtItsThresholdForRubies() {
        AchievementsManager achievements = AchievementsManager.Instance;
        achievements.achievements[0] = new AchievementsManager.Achievement(); // taps, first threshold 100
        int rubies = game.rubies;

        // 99 taps are one short of 100, so Complete changes neither the level nor the rubies. The
        // 100th tap allows one level, and a second Complete at the same count does nothing.
        for (int i = 0; i < 99; i++) {
            achievements.OnTap();
        }
        achievements.Complete(0);
        Assert.Equal(0, achievements.achievements[0].level);
        Assert.Equal(rubies, game.rubies);

        achievements.OnTap();
        achievements.Complete(0);
        Assert.Equal(1, achievements.achievements[0].level);
        Assert.True(game.rubies > rubies);

        rubies = game.rubies;
        achievements.Complete(0);
        Assert.Equal(1, achievements.achievements[0].level);
        Assert.Equal(rubies, game.rubies);
    }

    [Fact]
    public void AchievementBestScoreIsNotLowered() {
        AchievementsManager achievements = AchievementsManager.Instance;
        achievements.achievements[6] = new AchievementsManager.Achievement(); // jumper best score
        // A lower later score leaves the stored best at 60.
        Run(achievements.OnJumperGameOver(60));
        Run(achievements.OnJumperGameOver(10));
        Assert.Equal(60, achievements.achievements[6].value);
    }
}
