using System;
using UnityEngine;

/// <summary>
/// Works out what prestige brings: the sell price multiplier of the run and the benefit of prestiging now.
/// </summary>
public class PrestigeManager : MonoBehaviour {

    /// <summary>
    /// Net worth required to prestige in a new game (see GameManager's first game setup).
    /// </summary>
    private const double FIRST_PRESTIGE_THRESHOLD = 10000000000000;

    public static PrestigeManager Instance { get; private set; }

    private double prestigeModifier;

    /// <summary>
    /// Sell price multiplier of prestige: the prestige bonus plus one per Extra Bellows level.
    /// </summary>
    public double PrestigeModifier {
        get {
            RefreshPrestigeModifier();
            return prestigeModifier;
        }
    }

    /// <summary>
    /// Prestige bonus that prestiging now would bring.
    /// </summary>
    public double CurrentBenefit {
        get { return GameManager.prestigeModifier * ((GameManager.Instance.GetWorth() * 1) / 1000000000000); }
    }

    private void Awake() {
        if (Instance == null) {
            Instance = this;
        }
        else if (Instance != this) {
            Destroy(gameObject);
        }
    }

    public void RefreshPrestigeModifier() {
        prestigeModifier = GameManager.prestigeModifier + GameManager.extraBellowsModifier;
    }

    /// <returns>
    /// True when the net worth reaches the prestige threshold, as GameManager.Prestige() requires.
    /// </returns>
    public bool CanPrestige() {
        double threshold = SaveManager.HasKey("PrestigeThreshold") ? Convert.ToDouble(SaveManager.GetString("PrestigeThreshold")) : FIRST_PRESTIGE_THRESHOLD;
        return GameManager.Instance.GetWorth() >= threshold;
    }

    /// <returns>
    /// The prestige bonus as reported to the leaderboard.
    /// </returns>
    public double GetLeaderboardsScore() {
        return Math.Min(GameManager.prestigeModifier, long.MaxValue);
    }
}
