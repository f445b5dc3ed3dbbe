/*
 * Tracks three active missions: it picks each new mission type from a fixed rotation, sizes its
 * target from saved stats and past completions, and updates progress from game events. It shows
 * each slot on its own UI panel and pays ruby rewards when the player claims a finished mission.
 * Start reloads name counters, the rotation position and per-type completion counts from
 * SaveManager before LoadMissions fills the slots, because generating a mission reads all three.
 * Game code reports events through the On... methods, which change only slots of the matching type
 * and then call RefreshMissionInfo to redraw the slot and detect completion. Complete pays out,
 * counts the completion and replaces that slot in place.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class MissionManager : MonoBehaviour {
    /// <summary>
    /// Above this many completed missions in StatsManager, GetDifficultyEnhancer starts scaling
    /// every new threshold up.
    /// </summary>
    private const int FINISHED_MISSIONS_DIFFICULTY_THRESHOLD = 200;
    /// <summary>
    /// Length of the type rotation, of namesCounter and of namesLimits; GetNextMissionTypeUtil
    /// wraps its index at this value.
    /// </summary>
    private const int MISSION_TYPES_COUNT = 14;
    public const int MISSIONS_NUMBER = 3;

    public static MissionManager Instance { get; private set; }

    [SerializeField] private Transform panel;
    [SerializeField] private Transform icon;
    [SerializeField] private Transform[] mPanel;
    [SerializeField] private Transform rubyPrefab;

    /// <summary>
    /// One entry per mission panel in mPanel; a null entry is drawn as the no-more-missions
    /// placeholder by RefreshMissionInfo.
    /// </summary>
    public Mission[] currentMissions;
    /// <summary>
    /// Missions that have reached their threshold but have not yet been claimed through Complete;
    /// its value is shown on the icon badge.
    /// </summary>
    private int finishedMissions;
    /// <summary>
    /// Next name number to hand out per mission type, cycling from 1 up to the matching namesLimits
    /// entry.
    /// </summary>
    public static int[] namesCounter = new int[MISSION_TYPES_COUNT];

    /// <summary>
    /// Fixed order in which mission types are handed out; nextTypeQueueIndicator is the position of
    /// the next one.
    /// </summary>
    private ForgeCraftEnumerations.MissionType[] nextTypeQueue;
    public static int nextTypeQueueIndicator;

    /// <summary>
    /// Completed missions per type; several threshold formulas in AssignNewMissionDynamically grow
    /// with this count.
    /// </summary>
    public static Dictionary<ForgeCraftEnumerations.MissionType, int> completedMissionsCounters;

    /// <summary>
    /// Per-type count of localized names, indexed like namesCounter; both ways of choosing a name
    /// number stay within 1 and this value.
    /// </summary>
    private readonly int[] namesLimits = new int[] { 7, 6, 6, 7, 4, 6, 10, 7, 4, 3, 3, 6, 5, 4 };

    /// <summary>
    /// Keeps the first instance as Instance and destroys the object of any later duplicate.
    /// </summary>
    void Awake() {
        if (Instance == null) {
            Instance = this;
        } else if (Instance != this) {
            Destroy(gameObject);
        }
    }

    void Start() {
        // Removes mission data stored under these other keys, so the per-slot Type, Threshold and
        // related keys read by LoadMissions are what describe the missions.
        if (SaveManager.HasKey("MissionsDispensed")) {
            SaveManager.DeleteKey("MissionsDispensed");
        }
        if (SaveManager.HasKey("Mission1ID")) {
            for (int i = 0; i < MISSIONS_NUMBER; i++) {
                SaveManager.DeleteKey("Mission" + (i + 1) + "ID");
            }
        }
        if (SaveManager._saveData.Missions != null && SaveManager._saveData.Missions.Any()) {
            SaveManager._saveData.Missions.Clear();
        }
        for (int i = 0; i < namesCounter.Length; i++) {
            // A counter with no saved value starts at 1, the first name number.
            namesCounter[i] = SaveManager.HasKey("MissionNamesCounter" + i) ? SaveManager.GetInt("MissionNamesCounter" + i) : 1;
        }

        finishedMissions = 0;
        nextTypeQueue = new ForgeCraftEnumerations.MissionType[] { ForgeCraftEnumerations.MissionType.MakeGold, ForgeCraftEnumerations.MissionType.Tap, ForgeCraftEnumerations.MissionType.BuyUnlockables, ForgeCraftEnumerations.MissionType.SpendGold, ForgeCraftEnumerations.MissionType.CoverDistance, ForgeCraftEnumerations.MissionType.JumperScore, ForgeCraftEnumerations.MissionType.UpgradeTo, ForgeCraftEnumerations.MissionType.ReachGPS, ForgeCraftEnumerations.MissionType.UseSkill, ForgeCraftEnumerations.MissionType.SmithingScore, ForgeCraftEnumerations.MissionType.PlayFor, ForgeCraftEnumerations.MissionType.ReachNetWorth, ForgeCraftEnumerations.MissionType.RunnerScore, ForgeCraftEnumerations.MissionType.Forge };
        nextTypeQueueIndicator = SaveManager.HasKey("MissionsNextTypeQueueIndicator") ? SaveManager.GetInt("MissionsNextTypeQueueIndicator") : 0;

        completedMissionsCounters = new Dictionary<ForgeCraftEnumerations.MissionType, int>();
        for (int i = 0; i < MISSION_TYPES_COUNT; i++) {
            // Counters are keyed by the type's name and default to 0, so the formulas in
            // AssignNewMissionDynamically start from their base values.
            completedMissionsCounters[(ForgeCraftEnumerations.MissionType)i] = SaveManager.HasKey("CompletedMissions" + ((ForgeCraftEnumerations.MissionType)i).ToString()) ? SaveManager.GetInt("CompletedMissions" + ((ForgeCraftEnumerations.MissionType)i).ToString()) : 0;
        }

        // LoadMissions has to run after the counters, rotation and index above are set, because
        // generating a missing mission reads all of them.
        LoadMissions();
        // Starts the self-restarting ten-second timer that drives PlayFor progress.
        StartCoroutine(OnTimeSpend());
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

    /// <summary>
    /// Returns the type's current name number and then advances it, wrapping after the limit. With
    /// a limit of 3 the returned values run 1, 2, 3, 1, and so on.
    /// </summary>
    private int GetNextStringNameIndex(int index) {
        int res = namesCounter[index];
        namesCounter[index]++;
        if (namesCounter[index] > namesLimits[index]) {
            namesCounter[index] = 1;
        }
        return res;
    }

    /// <summary>
    /// Takes the next type from the rotation and recurses to skip some types. UpgradeTo is always
    /// skipped. PlayFor is skipped every other time it comes up, tracked with a saved flag.
    /// BuyUnlockables is skipped once unlockablesBought reaches POWERUPS_QUANTITY. Each skip uses
    /// up that rotation slot.
    /// </summary>
    private ForgeCraftEnumerations.MissionType GetNextMissionType() {
        ForgeCraftEnumerations.MissionType res = GetNextMissionTypeUtil();
        if (res == ForgeCraftEnumerations.MissionType.UpgradeTo) {
            res = GetNextMissionType();
        } else if (res == ForgeCraftEnumerations.MissionType.PlayFor) {
            if (SaveManager.HasKey("PlayForMissionUsedInLastIteration")) {
                SaveManager.DeleteKey("PlayForMissionUsedInLastIteration");
                res = GetNextMissionType();
            } else {
                SaveManager.SetString("PlayForMissionUsedInLastIteration", "true");
            }
        } else if (res == ForgeCraftEnumerations.MissionType.BuyUnlockables && GameManager.POWERUPS_QUANTITY <= GameManager.Instance.unlockablesBought) {
            res = GetNextMissionType();
        }
        return res;
    }

    private ForgeCraftEnumerations.MissionType GetNextMissionTypeUtil() {
        // The post-increment returns the current entry and then advances; reaching 14 wraps the
        // index to 0, so the rotation repeats.
        ForgeCraftEnumerations.MissionType res = nextTypeQueue[nextTypeQueueIndicator++];
        if (nextTypeQueueIndicator >= MISSION_TYPES_COUNT) {
            nextTypeQueueIndicator = 0;
        }
        return res;
    }

    /// <summary>
    /// Redraws one slot from its mission's progress and then checks for completion; the name text
    /// is rewritten only when newMission is true.
    /// </summary>
    public void RefreshMissionInfo(int index, bool newMission = false) {
        if (currentMissions[index] == null) {
            // An empty slot shows dashes, an empty slider and the localized no-more-missions text,
            // and skips the completion check.
            mPanel[index].Find("Name").GetComponent<Text>().text = "---";
            mPanel[index].Find("Percent").GetComponent<Text>().text = "---";
            mPanel[index].Find("Slider").GetComponent<Slider>().value = 0;
            mPanel[index].Find("Reward").GetComponent<Text>().text = "-";
            mPanel[index].Find("Descr").GetComponent<Text>().text = LocalizationText.GetText("NoMoreMissions");
            return;
        }

        // Progress ratio: for example 750 of 1000 gives 0.75, shown as 75% with the slider at
        // 0.75.
        double percent = currentMissions[index].ActualValue / currentMissions[index].Threshold;
        if (newMission) {
            mPanel[index].Find("Name").GetComponent<Text>().text = currentMissions[index].Name;
        }
        if (percent < 1) {
            mPanel[index].Find("Percent").GetComponent<Text>().text = (percent * 100d).ToString("0.##") + "%";
            mPanel[index].Find("Slider").GetComponent<Slider>().value = (float)percent;
            mPanel[index].Find("Descr").GetComponent<Text>().text = currentMissions[index].Objective + "\n" + NumbersTools.Format(currentMissions[index].ActualValue) + "/" + NumbersTools.Format(currentMissions[index].Threshold);
        } else {
            mPanel[index].Find("Percent").GetComponent<Text>().text = "100%";
            mPanel[index].Find("Slider").GetComponent<Slider>().value = 1;
            mPanel[index].Find("Descr").GetComponent<Text>().text = currentMissions[index].Objective + "\n" + NumbersTools.Format(currentMissions[index].Threshold) + "/" + NumbersTools.Format(currentMissions[index].Threshold);
        }
        mPanel[index].Find("Reward").GetComponent<Text>().text = currentMissions[index].Reward.ToString();
        // Completion is detected only here, so a progress change is noticed only once a refresh
        // follows it.
        CheckForCompletion(index);
    }

    /// <summary>
    /// Counts each mission once: a mission already marked Completed returns at once, so later
    /// refreshes don't raise finishedMissions again.
    /// </summary>
    private void CheckForCompletion(int index) {
        if (currentMissions[index].Completed) {
            return;
        }

        if (currentMissions[index].CheckForCompletion()) {
            finishedMissions++;
            mPanel[index].Find("Finish").gameObject.SetActive(true);
            icon.Find("Image").GetComponentInChildren<Text>().text = finishedMissions.ToString();
            icon.Find("Image").gameObject.SetActive(true);
            // Pulses the badge to three times its size and back, half a second each way.
            var missionIconAnim = DOTween.Sequence();
            missionIconAnim.Append(icon.Find("Image").DOScale(3, 0.5f));
            missionIconAnim.Append(icon.Find("Image").DOScale(1, 0.5f));
            missionIconAnim.Play();
        }
    }

    /// <summary>
    /// Spawns one ruby per reward point at the slot's Ruby marker, each moving and spinning to the
    /// target over one second and then destroyed. A random real-time gap of 0.05 to 0.25 seconds
    /// staggers them.
    /// </summary>
    private IEnumerator RubyAnim(int index, int rubies) {
        Transform parent = GameObject.Find("Canvas").transform;
        Vector3 targetPos = GameObject.Find("RubyTarget").transform.localPosition;
        if (BannerManager.BannerEnabled) {
            targetPos = new Vector3(targetPos.x, targetPos.y * BannerManager.MaxAnchorYPositionWithBanner, targetPos.z);
        }
        for (int i = 0; i < rubies; i++) {
            Transform t = Instantiate(rubyPrefab, mPanel[index].Find("Ruby").position, Quaternion.Euler(0f, 0f, 0f), parent);
            t.DOLocalMove(targetPos, 1, false);
            t.DOLocalRotate(new Vector3(0f, 0f, 360), 1, RotateMode.LocalAxisAdd);
            // Each ruby adds to the balance only when its one-second flight ends, so the counter
            // rises as the rubies arrive.
            StartCoroutine(RubyIncrement());
            Destroy(t.gameObject, 1f);
            yield return new WaitForSecondsRealtime(Random.Range(0.05f, 0.25f));
        }
    }

    private IEnumerator RubyIncrement() {
        yield return new WaitForSecondsRealtime(1);
        GameManager.Instance.rubies++;
        GameManager.Instance.RefreshRubies();
    }

    /// <summary>
    /// Returns 1 up to 200 completed missions and missionsCompleted / 200 above that, for example
    /// 1.5 at 300. The step is small at the threshold: 201 gives 1.005.
    /// </summary>
    private double GetDifficultyEnhancer() {
        return (StatsManager.missionsCompleted > FINISHED_MISSIONS_DIFFICULTY_THRESHOLD ? StatsManager.missionsCompleted / 200d : 1);
    }

    /// <summary>
    /// Replaces one slot with a mission of the next rotation type, sizing its threshold from stats
    /// and past completions, and then localizes it. The int overload of Random.Range excludes its
    /// upper bound, so Random.Range(1, 3) yields 1 or 2.
    /// </summary>
    private void AssignNewMissionDynamically(int index) {
        ForgeCraftEnumerations.MissionType type = GetNextMissionType();
        double threshold = 0;
        switch (type) {
            case ForgeCraftEnumerations.MissionType.MakeGold:
                // Best gold per second, with a floor of 2, times 3600 × 3.5 = 12600. At the floor
                // this gives 25200 before difficulty scaling.
                double bestGPS = StatsManager.mostGoldPerSecWithoutSellers > 2 ? StatsManager.mostGoldPerSecWithoutSellers : 2;
                double timeFactor = (3600 * 3.5d) * GetDifficultyEnhancer();

                threshold = bestGPS * timeFactor;
                currentMissions[index] = new Mission(type, threshold, GetNextStringNameIndex((int)type), 0, -1);
                break;
            case ForgeCraftEnumerations.MissionType.SpendGold:
                double bestGPS2 = StatsManager.mostGoldPerSecWithoutSellers > 2 ? StatsManager.mostGoldPerSecWithoutSellers : 2;
                // Same as MakeGold with a factor of 10800.
                double timeFactor2 = (3600 * 3) * GetDifficultyEnhancer();

                threshold = bestGPS2 * timeFactor2;
                currentMissions[index] = new Mission(type, threshold, GetNextStringNameIndex((int)type), 0, -1);
                break;
            case ForgeCraftEnumerations.MissionType.ReachGPS:
                // Ten times the best rate ever reached, so at least 20. The current rate is passed
                // as the starting value, which LoadMissions restores for this type.
                double bestGPS3 = StatsManager.mostGoldPerSec > 2 ? StatsManager.mostGoldPerSec : 2;
                threshold = bestGPS3 * 10 * GetDifficultyEnhancer();
                currentMissions[index] = new Mission(type, threshold, GetNextStringNameIndex((int)type), GameManager.Instance.goldPerSec, -1);
                break;
            case ForgeCraftEnumerations.MissionType.ReachNetWorth:
                // Five times the best net worth, floored at 1000, so at least 5000.
                double maxNetWorthCurrent = StatsManager.mostNetWorth > 1000 ? StatsManager.mostNetWorth : 1000;
                threshold = maxNetWorthCurrent * 5 * GetDifficultyEnhancer();
                currentMissions[index] = new Mission(type, threshold, GetNextStringNameIndex((int)type), GameManager.Instance.GetWorth(), -1);
                break;
            case ForgeCraftEnumerations.MissionType.BuyUnlockables:
                // With fewer than 10 unlockables left, the target equals the number still
                // available. Otherwise it is 5 plus completions × 1 or 2: for example 3
                // completions and a roll of 2 give 11.
                if (GameManager.POWERUPS_QUANTITY - GameManager.Instance.unlockablesBought < 10) {
                    threshold = (GameManager.POWERUPS_QUANTITY - GameManager.Instance.unlockablesBought);
                } else {
                    threshold = System.Math.Ceiling((5 + completedMissionsCounters[type] * Random.Range(1, 3)) * GetDifficultyEnhancer());
                }
                currentMissions[index] = new Mission(type, threshold, GetNextStringNameIndex((int)type), 0, -1);
                break;
            case ForgeCraftEnumerations.MissionType.CoverDistance:
                // 2500 plus 100 to 300 per past CoverDistance completion; its progress comes from
                // both jumper and runner game overs.
                threshold = System.Math.Ceiling((2500 + completedMissionsCounters[type] * Random.Range(100, 301)) * GetDifficultyEnhancer());
                currentMissions[index] = new Mission(type, threshold, GetNextStringNameIndex((int)type), 0, -1);
                break;
            case ForgeCraftEnumerations.MissionType.Forge:
                // For example, 2 completions and a roll of 7 give 250 + 2 × 7 × 10 = 390.
                threshold = System.Math.Ceiling((250 + completedMissionsCounters[type] * Random.Range(5, 11) * 10) * GetDifficultyEnhancer());
                currentMissions[index] = new Mission(type, threshold, GetNextStringNameIndex((int)type), 0, -1);
                break;
            case ForgeCraftEnumerations.MissionType.JumperScore:
                // 30 plus 30 or 45 per past completion: for example 1 completion and a roll of 3
                // give 75.
                threshold = System.Math.Ceiling((30 + completedMissionsCounters[type] * Random.Range(2, 4) * 15) * GetDifficultyEnhancer());
                currentMissions[index] = new Mission(type, threshold, GetNextStringNameIndex((int)type), 0, -1);
                break;
            case ForgeCraftEnumerations.MissionType.PlayFor:
                // The float overload of Random.Range, so any value from 0.5 to 1.5; OnTimeSpend is
                // what raises progress toward it.
                threshold = Random.Range(0.5f, 1.5f);
                currentMissions[index] = new Mission(type, threshold, GetNextStringNameIndex((int)type), 0, -1);
                break;
            case ForgeCraftEnumerations.MissionType.RunnerScore:
                // 100 plus 66 or 99 per past completion, then scaled and rounded up.
                threshold = System.Math.Ceiling((100 + completedMissionsCounters[type] * Random.Range(2, 4) * 33) * GetDifficultyEnhancer());
                currentMissions[index] = new Mission(type, threshold, GetNextStringNameIndex((int)type), 0, -1);
                break;
            case ForgeCraftEnumerations.MissionType.Tap:
                // 1000 plus 100 to 500 taps per past completion: for example 4 completions and a
                // roll of 2 give 1800.
                threshold = System.Math.Ceiling((1000 + completedMissionsCounters[type] * Random.Range(1, 6) * 100) * GetDifficultyEnhancer());
                currentMissions[index] = new Mission(type, threshold, GetNextStringNameIndex((int)type), 0, -1);
                break;
            case ForgeCraftEnumerations.MissionType.UseSkill:
                // 3 plus 2 to 4 uses per past completion.
                threshold = System.Math.Ceiling((3 + completedMissionsCounters[type] * Random.Range(2, 5)) * GetDifficultyEnhancer());
                currentMissions[index] = new Mission(type, threshold, GetNextStringNameIndex((int)type), 0, -1);
                break;
            case ForgeCraftEnumerations.MissionType.SmithingScore:
                // 70 plus 50 or 75 per past completion.
                threshold = System.Math.Ceiling((70 + completedMissionsCounters[type] * Random.Range(2, 4) * 25) * GetDifficultyEnhancer());
                currentMissions[index] = new Mission(type, threshold, GetNextStringNameIndex((int)type), 0, -1);
                break;
        }
        // Fills the name and description for the newly created mission.
        SingleMissionChangeLanguage(currentMissions[index]);
    }

    /// <summary>
    /// Claims a finished slot: pays its reward, records the completion and replaces the mission.
    /// The reward and type are read from the old mission before AssignNewMissionDynamically
    /// overwrites the slot. The per-type counter is raised first, so a replacement of the same type
    /// already uses the new count.
    /// </summary>
    public void Complete(int index) {
        Toast.Instance.ShowToast(LocalizationText.GetText("MissionCompleted"), 2f);
        // This mission is no longer waiting to be claimed; once the count reaches zero the badge
        // is hidden.
        finishedMissions--;
        if (finishedMissions > 0) {
            icon.Find("Image").GetComponentInChildren<Text>().text = finishedMissions.ToString();
        } else {
            icon.Find("Image").gameObject.SetActive(false);
        }
        mPanel[index].Find("Finish").gameObject.SetActive(false);
        StartCoroutine(RubyAnim(index, currentMissions[index].Reward));
        StatsManager.overallRubies += currentMissions[index].Reward;
        StatsManager.missionsCompleted++;
        completedMissionsCounters[currentMissions[index].Type]++;
        AssignNewMissionDynamically(index);
        // Relocalizes every slot and redraws this one with its new name; the refresh also runs the
        // completion check on the new mission.
        CurrentMissionsLanguageChange();
        RefreshMissionInfo(index, true);
        SfxManager.Instance.PlayOpenCashSound();
    }

    public void OnChangeLanguage() {
        CurrentMissionsLanguageChange();
    }

    /// <summary>
    /// Formats the type's localized text with the threshold, adding the lowercase recipe name from
    /// Index + 1 for UpgradeTo. The name comes from the type's key with the name number appended.
    /// </summary>
    private void SingleMissionChangeLanguage(Mission mission) {
        string descr = LocalizationText.GetText(mission.Type.ToString());
        descr = mission.Type == ForgeCraftEnumerations.MissionType.UpgradeTo ? string.Format(descr, LocalizationText.GetText("RecipeName" + (mission.Index + 1)).ToLower(), NumbersTools.Format(mission.Threshold)) : string.Format(descr, NumbersTools.Format(mission.Threshold));
        // A name number of 0 is replaced by a random one from 1 to the type's limit; the int
        // Random.Range excludes its upper bound, hence the + 1.
        if (mission.NameStringIndex == 0) {
            mission.NameStringIndex = Random.Range(1, namesLimits[(int)mission.Type] + 1);
        }
        string name = LocalizationText.GetText(mission.Type.ToString() + mission.NameStringIndex);
        mission.ChangeLanguage(name, descr);
    }

    private void CurrentMissionsLanguageChange() {
        if (currentMissions == null) {
            return;
        }
        for (int i = 0; i < currentMissions.Length; i++) {
            if (currentMissions[i] != null) {
                SingleMissionChangeLanguage(currentMissions[i]);
            }
        }
    }

    /// <summary>
    /// Rebuilds each slot from its saved Mission1 to Mission3 keys, or generates a new mission
    /// where no type was saved, and then localizes and draws it.
    /// </summary>
    private void LoadMissions() {
        currentMissions = new Mission[MISSIONS_NUMBER];
        for (int i = 0; i < MISSIONS_NUMBER; i++) {
            if (SaveManager.HasKey("Mission" + (i + 1) + "Type")) {
                ForgeCraftEnumerations.MissionType type = (ForgeCraftEnumerations.MissionType)SaveManager.GetInt("Mission" + (i + 1) + "Type");
                // Only these types restore a saved starting value and index; the others use 0 and
                // -1.
                if (type == ForgeCraftEnumerations.MissionType.ReachGPS || type == ForgeCraftEnumerations.MissionType.ReachNetWorth || type == ForgeCraftEnumerations.MissionType.UpgradeTo) {
                    currentMissions[i] = new Mission(type, System.Convert.ToDouble(SaveManager.GetString("Mission" + (i + 1) + "Threshold")), SaveManager.GetInt("Mission" + (i + 1) + "NameStringIndex"), System.Convert.ToDouble(SaveManager.GetString("Mission" + (i + 1) + "StartingValue")), SaveManager.GetInt("Mission" + (i + 1) + "Index"));
                } else {
                    currentMissions[i] = new Mission(type, System.Convert.ToDouble(SaveManager.GetString("Mission" + (i + 1) + "Threshold")), SaveManager.GetInt("Mission" + (i + 1) + "NameStringIndex"), 0, -1);
                }
                currentMissions[i].ActualValue = System.Convert.ToDouble(SaveManager.GetString("Mission" + (i + 1) + "ActualValue"));
            } else {
                AssignNewMissionDynamically(i);
            }
            SingleMissionChangeLanguage(currentMissions[i]);
            RefreshMissionInfo(i, true);
        }
    }

    /// <summary>
    /// Throttle for OnGoldMade redraws, set back to true two seconds after it is cleared.
    /// </summary>
    private bool refreshAllowed = true;
    private IEnumerator AllowRefresh() {
        // Uses scaled time, unlike the real-time waits used for rubies and PlayFor.
        yield return new WaitForSeconds(2);
        refreshAllowed = true;
    }

    /// <summary>
    /// Adds gold to every MakeGold slot on each call but redraws at most once per two-second
    /// window. Because completion is checked only in the refresh, a finished mission is noticed
    /// only on a later allowed refresh.
    /// </summary>
    public void OnGoldMade(double value) {
        for (int i = 0; i < currentMissions.Length; i++) {
            if (currentMissions[i] != null && currentMissions[i].Type == ForgeCraftEnumerations.MissionType.MakeGold) {
                currentMissions[i].ActualValue += value;
                if (refreshAllowed)
                    RefreshMissionInfo(i);
            }
        }

        if (refreshAllowed) {
            StartCoroutine(AllowRefresh());
            refreshAllowed = false;
        }
    }

    public void OnItemForged() {
        for (int i = 0; i < currentMissions.Length; i++) {
            if (currentMissions[i] != null && currentMissions[i].Type == ForgeCraftEnumerations.MissionType.Forge) {
                currentMissions[i].ActualValue++;
                RefreshMissionInfo(i);
            }
        }
    }

    public void OnGoldSpend(double value) {
        for (int i = 0; i < currentMissions.Length; i++) {
            if (currentMissions[i] != null && currentMissions[i].Type == ForgeCraftEnumerations.MissionType.SpendGold) {
                currentMissions[i].ActualValue += value;
                RefreshMissionInfo(i);
            }
        }
    }

    /// <summary>
    /// Sets, rather than adds, the reported level on the UpgradeTo mission whose Index matches the
    /// upgraded item.
    /// </summary>
    public void OnItemUpgraded(int value, int indx) {
        for (int i = 0; i < currentMissions.Length; i++) {
            if (currentMissions[i] != null && currentMissions[i].Type == ForgeCraftEnumerations.MissionType.UpgradeTo && currentMissions[i].Index == indx) {
                currentMissions[i].ActualValue = value;
                RefreshMissionInfo(i);
            }
        }
    }

    public void OnUnlockableBought() {
        for (int i = 0; i < currentMissions.Length; i++) {
            if (currentMissions[i] != null && currentMissions[i].Type == ForgeCraftEnumerations.MissionType.BuyUnlockables) {
                currentMissions[i].ActualValue++;
                RefreshMissionInfo(i);
            }
        }
    }

    /// <summary>
    /// Returns early if called before the slots exist. GPS and net worth missions hold the latest
    /// absolute value instead of accumulating.
    /// </summary>
    public void OnGPSChanged(double value) {
        if (currentMissions == null)
            return;

        for (int i = 0; i < currentMissions.Length; i++) {
            if (currentMissions[i] != null && currentMissions[i].Type == ForgeCraftEnumerations.MissionType.ReachGPS) {
                currentMissions[i].ActualValue = value;
                RefreshMissionInfo(i);
            }
        }
    }

    public void OnNetWorthChanged(double value) {
        for (int i = 0; i < currentMissions.Length; i++) {
            if (currentMissions[i] != null && currentMissions[i].Type == ForgeCraftEnumerations.MissionType.ReachNetWorth) {
                currentMissions[i].ActualValue = value;
                RefreshMissionInfo(i);
            }
        }
    }
    
    /// <summary>
    /// Waits one scaled second, then credits score to JumperScore and distance to CoverDistance; it
    /// takes effect only when run with StartCoroutine.
    /// </summary>
    public IEnumerator OnJumperGameOver(int score, float distance) {
        yield return new WaitForSeconds(1);
        for (int i = 0; i < currentMissions.Length; i++) {
            if (currentMissions[i] != null && currentMissions[i].Type == ForgeCraftEnumerations.MissionType.JumperScore) {
                currentMissions[i].ActualValue += score;
                RefreshMissionInfo(i);
            } else if (currentMissions[i] != null && currentMissions[i].Type == ForgeCraftEnumerations.MissionType.CoverDistance) {
                currentMissions[i].ActualValue += distance;
                RefreshMissionInfo(i);
            }
        }
    }

    /// <summary>
    /// Same as the jumper handler, but credits score to RunnerScore.
    /// </summary>
    public IEnumerator OnRunnerGameOver(int score, float distance) {
        yield return new WaitForSeconds(1);
        for (int i = 0; i < currentMissions.Length; i++) {
            if (currentMissions[i] != null && currentMissions[i].Type == ForgeCraftEnumerations.MissionType.RunnerScore) {
                currentMissions[i].ActualValue += score;
                RefreshMissionInfo(i);
            } else if (currentMissions[i] != null && currentMissions[i].Type == ForgeCraftEnumerations.MissionType.CoverDistance) {
                currentMissions[i].ActualValue += distance;
                RefreshMissionInfo(i);
            }
        }
    }
    
    /// <summary>
    /// Waits one scaled second, then adds the score to SmithingScore slots.
    /// </summary>
    public IEnumerator OnSmithingGameOver(int score) {
        yield return new WaitForSeconds(1);
        for (int i = 0; i < currentMissions.Length; i++) {
            if (currentMissions[i] != null && currentMissions[i].Type == ForgeCraftEnumerations.MissionType.SmithingScore) {
                currentMissions[i].ActualValue += score;
                RefreshMissionInfo(i);
            }
        }
    }

    public void OnTap() {
        for (int i = 0; i < currentMissions.Length; i++) {
            if (currentMissions[i] != null && currentMissions[i].Type == ForgeCraftEnumerations.MissionType.Tap) {
                currentMissions[i].ActualValue++;
                RefreshMissionInfo(i);
            }
        }
    }

    public void OnSkillUse() {
        for (int i = 0; i < currentMissions.Length; i++) {
            if (currentMissions[i] != null && currentMissions[i].Type == ForgeCraftEnumerations.MissionType.UseSkill) {
                currentMissions[i].ActualValue++;
                RefreshMissionInfo(i);
            }
        }
    }
    
    /// <summary>
    /// Every ten real seconds, adds 0.002777... (10 / 3600) to each PlayFor slot and then restarts
    /// itself. A threshold of 0.5 therefore takes 180 ticks, or 30 minutes of play.
    /// </summary>
    public IEnumerator OnTimeSpend() {
        yield return new WaitForSecondsRealtime(10);
        for (int i = 0; i < currentMissions.Length; i++) {
            if (currentMissions[i] != null && currentMissions[i].Type == ForgeCraftEnumerations.MissionType.PlayFor) {
                currentMissions[i].ActualValue += 0.002777777777777778;
                RefreshMissionInfo(i);
            }
        }
        StartCoroutine(OnTimeSpend());
    }
}
