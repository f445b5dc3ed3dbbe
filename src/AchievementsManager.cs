/*
 * Keeps a level and a value for each achievement, loading both in Awake from SaveManager keys
 * "Achievement{i}Level" and "Achievement{i}Value", with the value read as a string and converted
 * to double. The event methods feed either Add, which raises a counter, or Reach, which keeps only
 * a higher value. Both go through SetValue, which shows a toast when a level first becomes
 * completable and redraws that achievement's row. Complete is wired to each row's button in Start;
 * it pays the rubies for the current level and moves to the next one. Update redraws every row
 * when the language changes.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tracks the achievements' progress; reaching an achievement's next threshold lets the player complete that level for rubies.
/// </summary>
public class AchievementsManager : MonoBehaviour {

    /// <summary>
    /// Must equal the number of rows in thresholds; the constants below (0 to 10) index both that
    /// table and the achievements array.
    /// </summary>
    public const int ACHIEVEMENTS_QUANTITY = 11;

    private const int TAPS = 0;
    private const int GOLD_PER_SEC = 1;
    private const int NET_WORTH = 2;
    private const int PRESTIGES = 3;
    private const int SKILL_USES = 4;
    private const int GIFTS = 5;
    private const int JUMPER_SCORE = 6;
    private const int RUNNER_SCORE = 7;
    private const int SMITHING_SCORE = 8;
    private const int MINI_GAMES_PLAYED = 9;
    private const int MINI_GAMES_SCORES = 10;

    /// <summary>
    /// Progress of one achievement: <see cref="level"/> levels completed so far, <see cref="value"/> reached so far.
    /// </summary>
    public class Achievement {
        /// <summary>
        /// Number of levels already completed (0 to 5). It also indexes thresholds and rewards for
        /// the next level.
        /// </summary>
        public int level;
        public double value;
    }

    public static AchievementsManager Instance { get; private set; }

    /// <summary>
    /// Increasing thresholds of each achievement's levels.
    /// </summary>
    private static readonly double[][] thresholds = new double[][] {
        new double[] { 100, 1000, 10000, 100000, 1000000 },
        new double[] { 100, 10000, 1000000, 100000000, 10000000000 },
        new double[] { 10000, 1000000, 100000000, 10000000000, 1000000000000 },
        new double[] { 1, 3, 5, 10, 25 },
        new double[] { 1, 10, 50, 100, 500 },
        new double[] { 1, 10, 50, 100, 500 },
        new double[] { 50, 100, 250, 500, 1000 },
        new double[] { 100, 250, 500, 1000, 2500 },
        new double[] { 50, 100, 250, 500, 1000 },
        new double[] { 1, 10, 25, 50, 100 },
        new double[] { 200, 500, 1000, 2000, 5000 },
    };

    /// <summary>
    /// Rubies granted for completing a level (by level index).
    /// </summary>
    private static readonly int[] rewards = new int[] { 5, 10, 20, 35, 50 };

    [SerializeField]
    private Transform panel;

    /// <summary>
    /// "Complete" buttons of the achievements, each inside the achievement's own panel (with "Name", "Descr", "Level" and "Slider").
    /// </summary>
    [SerializeField]
    private Button[] achievBtns;

    public Achievement[] achievements;

    private string language = string.Empty;

    private void Awake() {
        if (Instance == null) {
            Instance = this;
        }
        else if (Instance != this) {
            Destroy(gameObject);
        }

        // The array is rebuilt from saved values on every Awake, with missing keys giving level 0
        // and value 0.
        achievements = new Achievement[ACHIEVEMENTS_QUANTITY];
        for (int i = 0; i < achievements.Length; i++) {
            achievements[i] = new Achievement();
            achievements[i].level = SaveManager.GetInt(string.Format("Achievement{0}Level", i), 0);
            achievements[i].value = Convert.ToDouble(SaveManager.GetString(string.Format("Achievement{0}Value", i), "0"));
        }
    }

    private void Start() {
        for (int i = 0; i < achievBtns.Length; i++) {
            // Each lambda captures its own copy of the index; capturing i would give every button
            // the loop's final value.
            int index = i;
            achievBtns[i].onClick.AddListener(() => Complete(index));
        }

        // The language is cached so that Update redraws the rows only when it actually changes.
        language = LocalizationText.GetLanguage();
        RefreshAll();
    }

    private void Update() {
        if (LocalizationText.GetLanguage() != language) {
            language = LocalizationText.GetLanguage();
            RefreshAll();
        }
    }

    public void Open() {
        PanelToggle.OpenPanel(panel, PanelToggle.TransformMode.Scale);
    }

    public void StartClosing() {
        PanelToggle.ClosePanel(panel, PanelToggle.TransformMode.Scale);
    }

    public bool IsPanelActive() {
        return panel.gameObject.activeSelf;
    }

    #region Events

    public void OnTap() {
        Add(TAPS, 1);
    }

    public void OnGPSChanged(double value) {
        Reach(GOLD_PER_SEC, value);
    }

    public void OnNetWorthChanged(double value) {
        Reach(NET_WORTH, value);
    }

    public void OnPrestige() {
        Add(PRESTIGES, 1);
    }

    public void OnSkillUse() {
        Add(SKILL_USES, 1);
    }

    public void OnGiftReceived() {
        Add(GIFTS, 1);
    }

    /// <summary>
    /// These are iterators, so they run only when passed to StartCoroutine. Calling one directly
    /// records nothing. Each waits one second before recording the best score.
    /// </summary>
    public IEnumerator OnJumperGameOver(int bestScore) {
        yield return new WaitForSeconds(1);
        OnMiniGameOver(JUMPER_SCORE, bestScore);
    }

    public IEnumerator OnRunnerGameOver(int bestScore) {
        yield return new WaitForSeconds(1);
        OnMiniGameOver(RUNNER_SCORE, bestScore);
    }

    public IEnumerator OnSmithingGameOver(int bestScore) {
        yield return new WaitForSeconds(1);
        OnMiniGameOver(SMITHING_SCORE, bestScore);
    }

    #endregion

    private void OnMiniGameOver(int index, int bestScore) {
        Reach(index, bestScore);
        Add(MINI_GAMES_PLAYED, 1);
        // Runs after the game's own entry has been updated, so the new best is in the sum. For
        // example, 120 + 300 + 80 = 500 reaches both 200 and 500, so levels 0 and 1 can then be
        // completed one after another.
        Reach(MINI_GAMES_SCORES, achievements[JUMPER_SCORE].value + achievements[RUNNER_SCORE].value + achievements[SMITHING_SCORE].value);
    }

    private void Add(int index, double amount) {
        SetValue(index, achievements[index].value + amount);
    }

    private void Reach(int index, double value) {
        // Only a higher value is stored, so gold per second and net worth keep their best, and a
        // drop never lowers progress.
        if (value > achievements[index].value) {
            SetValue(index, value);
        }
    }

    private void SetValue(int index, double value) {
        // The toast fires only on the change from not completable to completable. For example,
        // with threshold 100, going from 90 taps to 101 toasts once, and later taps stay silent
        // until the level is completed and the next threshold is passed.
        bool wasCompletable = IsCompletable(index);
        achievements[index].value = value;
        if (!wasCompletable && IsCompletable(index)) {
            Toast.Instance.ShowToast(string.Format(LocalizationText.GetText("AchievReached"), LocalizationText.GetText("AchievName" + (index + 1))), 2f);
        }
        RefreshAchievement(index);
    }

    /// <returns>
    /// True when the achievement's next level threshold has been reached and the level waits to be completed.
    /// </returns>
    private bool IsCompletable(int index) {
        int level = achievements[index].level;
        // A level equal to the table length means all levels are done; this check also stops the
        // threshold lookup from indexing past the end.
        return level < thresholds[index].Length && achievements[index].value >= thresholds[index][level];
    }

    /// <summary>
    /// Completes the achievement's reached level: raises its level and grants its rubies. Called by the achievement's "Complete" button.
    /// </summary>
    public void Complete(int index) {
        if (!IsCompletable(index)) {
            return;
        }

        // The reward is read before the level is raised, so it pays for the level being completed.
        int reward = rewards[achievements[index].level];
        achievements[index].level++;

        GameManager.Instance.rubies += reward;
        GameManager.Instance.RefreshRubies();
        StatsManager.overallRubies += reward;

        Toast.Instance.ShowToast(string.Format(LocalizationText.GetText("AchievCompleted"), reward), 2f);
        RefreshAchievement(index);
    }

    private void RefreshAll() {
        for (int i = 0; i < achievements.Length; i++) {
            RefreshAchievement(i);
        }
    }

    private void RefreshAchievement(int index) {
        if (index >= achievBtns.Length) {
            return;
        }

        Transform achievPanel = achievBtns[index].transform.parent;
        int level = achievements[index].level;
        bool maxed = level >= thresholds[index].Length;
        // A maxed achievement uses its last threshold, which keeps the index in range and shows a
        // full slider.
        double threshold = thresholds[index][maxed ? thresholds[index].Length - 1 : level];

        achievPanel.Find("Name").GetComponent<Text>().text = LocalizationText.GetText("AchievName" + (index + 1));
        achievPanel.Find("Level").GetComponent<Text>().text = string.Format(LocalizationText.GetText("Level"), level);
        // This is progress toward the next threshold, capped at 1. For example, 250 taps against
        // 1000 gives 0.25.
        achievPanel.Find("Slider").GetComponent<Slider>().value = (float)Math.Min(achievements[index].value / threshold, 1);
        if (maxed) {
            achievPanel.Find("Descr").GetComponent<Text>().text = LocalizationText.GetText("AchievMaxed");
        }
        else {
            achievPanel.Find("Descr").GetComponent<Text>().text = string.Format(LocalizationText.GetText("AchievDescr" + (index + 1)), NumbersTools.Format(threshold)) +
                "\n" + NumbersTools.Format(Math.Min(achievements[index].value, threshold)) + "/" + NumbersTools.Format(threshold);
        }
        // The button can be pressed only while IsCompletable holds, which matches the guard in
        // Complete.
        achievBtns[index].interactable = IsCompletable(index);
    }
}
