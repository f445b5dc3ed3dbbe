/*
 * Runs the whole idle forging game as a single scene object. It holds gold, rubies, net worth, the
 * ten forge items with their assistants and automatic sellers, the player's tap skill, perks,
 * one-time power ups and prestige values, and it reads and writes all of them through SaveManager
 * keys. Start picks one of three setups: load a saved run, rebuild after prestige, or build a
 * brand-new game. It then wires the UI and collects rewards left by mini-game linker objects.
 * Update advances each hired assistant every frame, taps go through ForgeClick, and gold purchases
 * move spent gold into netWorth and then call the matching Refresh method and CountGoldPerSec.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using ForgeCraftEnumerations;
using NotificationSamples;

/// <summary>
/// Manages entire game process.
/// </summary>
public class GameManager : MonoBehaviour {

    #region Static

    /// <summary>
    /// Number of powerups to ever be in the game.
    /// </summary>
    public static int POWERUPS_QUANTITY;

    /// <summary>
    /// Must match the number of perks PerksSetup creates. That method fills eleven PerkId slots,
    /// and ChangePerksLanguage loops this many times, reading PerkName0 to PerkName10.
    /// </summary>
    private const int PERKS_QUANTITY = 11;

    /// <summary>
    /// Growth factor of the player skill price per bought level. Each level multiplies
    /// playerForgeSkillPrice by 1.2, so a price of 10 becomes 12 and then 14.4.
    /// </summary>
    private const double PLAYER_FORGE_SKILL_PRICE_MULTIPLIER = 1.2;

    /// <summary>
    /// Starting skill of a new run and the amount UpgradeForgeSkill adds per level. Level 1
    /// therefore has 20, level 2 has 40, and so on, before the power-up multiplier is applied.
    /// </summary>
    public static readonly double PlayerForgeSkillBaseSkill = 20f;

    /// <summary>
    /// Price of the first player skill level on a new run and on a run after prestige.
    /// </summary>
    public static readonly double PlayerForgeSkillBasePrice = 10f;

    /// <summary>
    /// Items forged per tier, indexed like itemsToForge. It is a float because a tier that has a
    /// seller and whose assistant outpaces durability adds fractional items every frame. Saved as
    /// ForgedCounter0 to ForgedCounter9.
    /// </summary>
    public static float[] forgedCounter = new float[10];

    /// <summary>
    /// Localized recipe names. ChangePowerUpsLanguage fills them once, when the first entry is
    /// empty or null, and uses them in power up descriptions.
    /// </summary>
    public static string[] forgeItemNames = new string[10];

    /// <summary>
    /// Total cost per assistant tier under the MAX multiplier, computed from current gold by
    /// CountAssistantsMaxPrices. UpgradeAssistant charges this value instead of summing a fixed
    /// number of levels.
    /// </summary>
    public static double[] AssistantPricesWhileMaxMultiplier = new double[10];

    /// <summary>
    /// Number of levels per assistant tier that gold can buy under MAX, filled through the out
    /// parameter of CountItemPrice. Zero means not even one level is affordable.
    /// </summary>
    public static int[] AssistantRepsWhileMaxMultiplier = new int[10];

    /// <summary>
    /// Recipe counterpart of AssistantPricesWhileMaxMultiplier. CountRecipesMaxPrices fills it, and
    /// RefreshRecipes and UpgradeForgeItem read it while MAX is selected.
    /// </summary>
    public static double[] RecipePricesWhileMaxMultiplier = new double[10];

    /// <summary>
    /// Number of recipe levels affordable under MAX. MaxUpgradeMultiplierRefresher disables a
    /// recipe's upgrade button when its entry is zero.
    /// </summary>
    public static int[] RecipeRepsWhileMaxMultiplier = new int[10];

    /// <summary>
    /// Maps each one-time power up panel to the index of the power up it shows in
    /// SaveManager._saveData.PowerUps. RefreshPowerUps writes -1 for panels with nothing to show,
    /// and PowerUpsAvailableRefresher treats -1 as not buyable.
    /// </summary>
    public static int[] currentPowerUpsAvailableIndices = new int[10];

    #endregion

    #region Fields

    #region SerializeFields

    /// <summary>
    /// A slider that displays forging progression.
    /// </summary>
    [SerializeField]
    private Slider forgeSlider;

    /// <summary>
    /// Text that displays current gold's amount.
    /// </summary>
    [SerializeField]
    private Text goldText;

    /// <summary>
    /// Text that displays current gold per second amount.
    /// </summary>
    [SerializeField]
    private Text gpsText;

    /// <summary>
    /// Text that displays current rubies amount.
    /// </summary>
    [SerializeField]
    private Text rubiesText;

    /// <summary>
    /// Panel included in the player upgrades panel. Its child buttons allow choosing the buying quantity of upgrades.
    /// </summary>
    [SerializeField]
    private GameObject multiplierPanelAssistants;

    /// <summary>
    /// Similar to <see cref="multiplierPanelAssistants"/> but with different buying target.
    /// </summary>
    [SerializeField]
    private GameObject multiplierPanelRecipes;

    /// <summary>
    /// Text on the Prestige panel that displays current prestige improvements.
    /// </summary>
    [SerializeField]
    private Text prestigeButtonText;

    /// <summary>
    /// Text on the Unlockables panel that displays how many of all upgrades have been bought so far.
    /// </summary>
    [SerializeField]
    private Text unlockablesText;

    /// <summary>
    /// Confirmation panel behind Prestige button.
    /// </summary>
    [SerializeField]
    private Transform prestigePanel;

    /// <summary>
    /// Panel with GPS, player skill level and other info.
    /// </summary>
    [SerializeField]
    private Transform statsQuickInfo;

    /// <summary>
    /// Particle system that plays when magic item is being forged.
    /// </summary>
    [SerializeField]
    private ParticleSystem explosionParticle;

    /// <summary>
    /// Triggers SpeedUpSkill. Its label shows the multiplier, such as x10, when the skill is ready,
    /// and an mm:ss countdown while ReloadSpeedUpSkill runs.
    /// </summary>
    [SerializeField]
    private Button speedUpSkillButton;

    /// <summary>
    /// Panel that displays information about double idle income granted.
    /// </summary>
    [SerializeField]
    private Transform idleIncomePanel;
    
    /// <summary>
    /// Array of GameObjects of all main forge items.
    /// </summary>
    [SerializeField]
    private GameObject[] itemsToForgePanels;

    /// <summary>
    /// Array of all panels in the Recipes panel.
    /// </summary>
    [SerializeField]
    private Transform[] recipesPanels;

    /// <summary>
    /// Array of all panels in the player, player assistants upgrades.
    /// </summary>
    [SerializeField]
    private GameObject[] constantUpgradesPanels;

    /// <summary>
    /// List of all one-time player's improvements.
    /// </summary>
    [SerializeField]
    private List<Transform> oneTimePowerUpsPanels;

    /// <summary>
    /// Array of all perks in the perks panel.
    /// </summary>
    [SerializeField]
    private Transform[] perksPanels;

    /// <summary>
    /// Icons of all possible forge items.
    /// </summary>
    [SerializeField]
    private Sprite[] itemsToForgeSprites;

    /// <summary>
    /// Alternative font used for Cyrillic languages.
    /// </summary>
    [SerializeField]
    private Font cyryllic;

    /// <summary>
    /// Shows netWorth plus gold. RefreshNetWorthInfo updates it every three seconds.
    /// </summary>
    [SerializeField]
    private Text netWorthText;

    [SerializeField]
    private Text maxPowerUpsAvailableText;

    #endregion

    /// <summary>
    /// An array of the ten primary forge items.
    /// </summary>
    public ForgeItem[] itemsToForge { get; private set; }

    /// <summary>
    /// An array of current player's assistants.
    /// </summary>
    public Assistant[] ownedAssistants { get; private set; }

    /// <summary>
    /// An array of slider Texts that display times forged of a specific item.
    /// </summary>
    private Text[] forgedCounterTexts = new Text[10];

    /// <summary>
    /// Whether the forge item at the index may raise a ready-to-sell notification.
    /// </summary>
    [HideInInspector]
    public bool[] forgeSwipeAllowed;

    /// <summary>
    /// Gold per second earned by assistants with owned sellers, without perks.
    /// </summary>
    public double goldPerSec { get; private set; }

    /// <summary>
    /// Current number of player gold.
    /// </summary>
    public double gold { get; private set; }

    /// <summary>
    /// Remaining time of doubled profit.
    /// </summary>
    public float doubleProfitTime { get; set; }

    /// <summary>
    /// Current amount of rubies.
    /// </summary>
    public int rubies { get; set; }

    /// <summary>
    /// Gold invested in purchases so far.
    /// </summary>
    public double netWorth { get; set; }

    /// <summary>
    /// Value of player's skill while calculating any scenario.
    /// </summary>
    private double playerForgeSkillValue {
        // Effective tap skill: the base value from bought levels times the product of all bought
        // PlayerForgeSkill power ups. For example, a base of 60 with power ups of 3 and 2 bought
        // gives 360.
        get { return playerForgeSkillValueField * playerForgeSkillValuePowerUpsMultiplier; }
    }

    /// <summary>
    /// Amount of powerups already bought.
    /// </summary>
    public short unlockablesBought { get; set; }

    /// <summary>
    /// Gold per second of all hired assistants, regardless of owned sellers.
    /// </summary>
    public static double GoldPerSecondWithoutSellers { get; set; }

    /// <summary>
    /// Coroutine object currently launched that refreshes the main text on the Upgrades panel.
    /// </summary>
    public static Coroutine MaxRefresherCoroutine { get; set; }

    /// <summary>
    /// Coroutine object currently launched that refreshes the texts that inform player of the upgrade availability.
    /// </summary>
    public static Coroutine BuyAvailableRefresherCoroutine { get; set; }

    /// <summary>
    /// Coroutine object currently launched that refreshes the texts that inform player of the power ups availability.
    /// </summary>
    public static Coroutine PowerUpsAvailableRefresherCoroutine { get; set; }

    /// <summary>
    /// Coroutine object currently launched that periodically highlights a double perk button.
    /// </summary>
    public static Coroutine DoublePerkHighlighterCoroutine { get; set; }

    #endregion

    #region Game

    /// <summary>
    /// Current forging level whose slider is being filled faster.
    /// </summary>
    private ForgingLevel currentlyForgedLevel;

    /// <summary>
    /// Prestige bonus modifier. Multiplied after every prestige run.
    /// </summary>
    public static double prestigeModifier;

    /// <summary>
    /// Net worth required to prestige.
    /// </summary>
    private double prestigeThreshold;

    /// <summary>
    /// True when the game has been loaded and is completely playable.
    /// </summary>
    private bool gameInitialized;

    /// <summary>
    /// Fixed length array of perks possible to ever be in the game.
    /// </summary>
    public Perk[] perks;

    /// <summary>
    /// An array of currently bought automatic forging machines indicators.
    /// </summary>
    private bool[] ownedSellers;

    /// <summary>
    /// Current forge item gameObject.
    /// </summary>
    private GameObject actualForgeItemButton;

    /// <summary>
    /// Handle of the pending fade of the big forge slider. ForgeClick needs this enumerator to stop
    /// the previous fade before starting a new one, which keeps the slider visible while the player
    /// keeps tapping.
    /// </summary>
    private IEnumerator sliderFadeOutCoroutine;

    /// <summary>
    /// Root canvas rect, which ForgeClick uses to turn the touch position into a position for the
    /// income cloud.
    /// </summary>
    private RectTransform mainCanvas;

    /// <summary>
    /// Income without double profit time handling.
    /// </summary>
    private double idleGold;

    /// <summary>
    /// Player skill before power-up multipliers: 20 at the start of a run plus 20 per bought level.
    /// Saved as PlayerForgeSkill.
    /// </summary>
    private double playerForgeSkillValueField;

    /// <summary>
    /// Multiplier of the player's skill directly powered up by bought improvements.
    /// </summary>
    private double playerForgeSkillValuePowerUpsMultiplier;

    /// <summary>
    /// Current price of the player's strength.
    /// </summary>
    private double playerForgeSkillPrice;

    /// <summary>
    /// Level of the player's strength.
    /// </summary>
    private double playerForgeSkillLevel;

    /// <summary>
    /// Selected buy quantity. Every value except MAX has a name of x followed by a number, which
    /// the upgrade code parses with Substring(1) to get the repeat count. MAX must therefore be
    /// handled before any such parse.
    /// </summary>
    public UpgradeMultiplier currentUpgradeMultiplier;

    /// <summary>
    /// True when backpress quit warning has been shown.
    /// </summary>
    private bool quitAllowed;

    #endregion

    #region Power Ups Setup

    /// <summary>
    /// Number of Bull Market perk purchases. It is saved and read back after prestige, so it lasts
    /// across runs.
    /// </summary>
    public static int bullMarketModifier;

    /// <summary>
    /// Number of Extra Bellows perk purchases. Like bullMarketModifier, it survives prestige
    /// through its own save key.
    /// </summary>
    public static int extraBellowsModifier;

    /// <summary>
    /// Localized power up names, one array per name group. The sizes set in SetupPowerUpNamesArrays
    /// limit how far ChangePowerUpsLanguage counts before a group wraps back to its first name.
    /// </summary>
    private static List<string[]> powerUpNamesArrays;

    /// <summary>
    /// Total price of the player skill levels that gold can buy under MAX. CountAssistantsMaxPrices
    /// refreshes it.
    /// </summary>
    public static double PlayerForgeSkillPriceWhileMaxMultiplier;

    /// <summary>
    /// Number of player skill levels affordable under MAX. Zero disables the upgrade button in
    /// MaxUpgradeMultiplierRefresher.
    /// </summary>
    public static int PlayerForgeSkillRepsWhileMaxMultiplier;

    #endregion

    #region Game Methods

    /// <summary>
    /// When no Leaderboards instance exists, build scene 0 is loaded instead. The rest of Awake
    /// still runs for this frame.
    /// </summary>
    private void Awake() {

        if (Leaderboards.Instance == null)
        {
            SceneManager.LoadScene(0);
        }

        // Keeps a single GameManager. The first instance becomes Instance, and any later one
        // destroys its own game object.
        if (Instance == null) {
            Instance = this;
        }

        else if (Instance != this) {
            Destroy(gameObject);
        }

        // For Russian or Ukrainian, every Text gets the Cyrillic font.
        // Resources.FindObjectsOfTypeAll also returns inactive objects, so hidden panels are
        // switched too.
        if (LocalizationText.GetLanguage() == "Russian" || LocalizationText.GetLanguage() == "Ukrainian") {
            Text[] allTexts = (Text[])Resources.FindObjectsOfTypeAll(typeof(Text));
            foreach (Text t in allTexts) {
                t.font = cyryllic;
            }
        }
    }

    /// <summary>
    /// The order of the branches matters. A saved Gold key means a run is in progress. A
    /// prestige_load key without Gold marks the reload that Prestige(true) starts after
    /// DeletePrestigeData has removed Gold. With neither key, a fresh game is built.
    /// </summary>
    private void Start() {

        if (SaveManager.HasKey("Gold")) {
            LoadGame();
        }
        else if (SaveManager.HasKey("prestige_load")) {
            AfterPrestigeGameSetup();
        }
        else {
            FirstGameSetup();
        }

        // These handles are static and survive a scene reload. Clearing them stops the new
        // instance from stopping or testing coroutines that belonged to the destroyed one.
        MaxRefresherCoroutine = null;
        BuyAvailableRefresherCoroutine = null;
        DoublePerkHighlighterCoroutine = null;

        // Restores the tier that taps target, defaulting to the first, and shows that tier's
        // ForgeThis marker.
        currentlyForgedLevel = (ForgingLevel)SaveManager.GetInt("CurrentlyForgedLevel", (int)ForgingLevel.Level01);
        actualForgeItemButton = itemsToForgePanels[(int)currentlyForgedLevel].transform.Find("ForgeThis").gameObject;
        actualForgeItemButton.SetActive(true);

        // Created here but not started. ForgeClick stops and restarts it on every tap.
        sliderFadeOutCoroutine = SliderPreFadeOut();

        // The tap slider starts fully transparent. It only appears when ForgeClick sets its images
        // to white.
        foreach (Image img in forgeSlider.GetComponentsInChildren<Image>()) {
            img.color = new Color(1, 1, 1, 0);
        }

        // Locked tiers get a disabled button and a hidden slider, and unlocked tiers with a seller
        // show the Auto badge. UpgradeForgeItem reverses the locked state when a recipe is bought.
        for (int j = 0; j < itemsToForgePanels.Length; j++) {

            if (itemsToForge[j].Unlocked) {
                if (ownedSellers[j]) {
                    itemsToForgePanels[j].transform.Find("Auto").gameObject.SetActive(true);
                }
            }
            else {
                itemsToForgePanels[j].GetComponent<Button>().interactable = false;
                itemsToForgePanels[j].transform.Find("Slider").gameObject.SetActive(false);
            }
        }

        // Reapplies the saved buy quantity so that texts and refresher coroutines match it before
        // the first refresh.
        SetUpgradeMultiplier((int)currentUpgradeMultiplier);
        BuyMultiplierButton.OnStartShuffle(multiplierPanelAssistants.transform, (int)currentUpgradeMultiplier);
        BuyMultiplierButton.OnStartShuffle(multiplierPanelRecipes.transform, (int)currentUpgradeMultiplier);

        // The gold text is refreshed once a second rather than every frame, because Update credits
        // seller income with inUpdate set, which skips the text refresh. Net worth checks run
        // every three seconds.
        InvokeRepeating("RefreshGold", 0f, 1f);
        InvokeRepeating("RefreshNetWorthInfo", 0f, 3f);
        RefreshPlayerForgeSkill();
        RefreshPrestigeButton();

        for (int i = 0; i < 10; i++) {
            RefreshAssistant(i);
            RefreshRecipeButtonsTexts(i);
        }

        // The speed-up button shows its multiplier. It stays disabled until a SpeedUpSkillUpgrade
        // power up makes the skill available, and it resumes the cooldown countdown when reload
        // time is still left.
        speedUpSkillButton.GetComponentInChildren<Text>().text = string.Format("x{0}", SpeedUpSkillData.Multiplier);
        if (!SpeedUpSkillData.Available) {
            speedUpSkillButton.interactable = false;
        }

        if (SpeedUpSkillData.TimeLeft > 0) {
            StartCoroutine(ReloadSpeedUpSkill());
            speedUpSkillButton.interactable = false;
        }

        mainCanvas = GameObject.Find("Canvas").GetComponent<RectTransform>();
        quitAllowed = false;
        gameInitialized = true;

        // Every tier may raise its ready-to-sell notice at start. Update clears a tier's flag once
        // its notice is shown, and selling sets it again.
        forgeSwipeAllowed = new bool[10];
        for (int i = 0; i < 10; i++) {
            forgeSwipeAllowed[i] = true;
        }

        // Reloads purchase prices only when a Purchaser object exists in the scene.
        if (FindObjectOfType<Purchaser>() != null) {
            FindObjectOfType<Purchaser>().ReloadPrices();
        }

        AudioManager.instance.PlayMainClip();
        // Notifications scheduled on pause are cancelled now that the game is running again.
        NotificationHandler.CancelAllNotifications();

        // A JumperLinker object left by the jumper mini game carries its results. The reward is
        // credited two seconds later, missions, stats and achievements receive the score, and the
        // object is destroyed so a later Start does not grant the reward again.
        GameObject JumperLinkerGObject = GameObject.Find("JumperLinker");
        if (JumperLinkerGObject != null) {

            StartCoroutine(DelayedAddGold(JumperLinker.wonGold, 2f));
            Toast.Instance.ShowToast(string.Format(LocalizationText.GetText("WonGold"), NumbersTools.Format(JumperLinker.wonGold)), 2f);

            StartCoroutine(MissionManager.Instance.OnJumperGameOver(JumperLinker.score, JumperLinker.distance));
            StartCoroutine(StatsManager.OnJumperGameOver(JumperLinker.score, JumperLinker.speed));
            // Achievements receive the larger of StatsManager.jumperMaxScore and this game's
            // score.
            StartCoroutine(AchievementsManager.Instance.OnJumperGameOver(StatsManager.jumperMaxScore > JumperLinker.score ? 
                StatsManager.jumperMaxScore : JumperLinker.score));

            StatsManager.miniGamesPlayed++;
            StatsManager.jumperDistanceCovered += (int)JumperLinker.distance;

            Destroy(JumperLinkerGObject);

        }

        // Same reward flow for the runner mini game. Its distance is added to the runner total.
        GameObject RunnerLinkerGObject = GameObject.Find("RunnerLinker");
        if (RunnerLinkerGObject != null) {

            StartCoroutine(DelayedAddGold(RunnerLinker.wonGold, 2f));
            Toast.Instance.ShowToast(string.Format(LocalizationText.GetText("WonGold"), NumbersTools.Format(RunnerLinker.wonGold)), 2f);

            StartCoroutine(MissionManager.Instance.OnRunnerGameOver(RunnerLinker.score, RunnerLinker.distance));
            StartCoroutine(StatsManager.OnRunnerGameOver(RunnerLinker.score));
            StartCoroutine(AchievementsManager.Instance.OnRunnerGameOver(StatsManager.runnerMaxScore > RunnerLinker.score ? 
                StatsManager.runnerMaxScore : RunnerLinker.score));

            StatsManager.miniGamesPlayed++;
            StatsManager.runnerDistanceCovered += (int)RunnerLinker.distance;

            Destroy(RunnerLinkerGObject);

        }

        // Same reward flow for the smithing mini game, which reports a score but no distance.
        GameObject SmithingLinkerGObject = GameObject.Find("SmithingLinker");
        if (SmithingLinkerGObject != null) {

            StartCoroutine(DelayedAddGold(SmithingLinker.wonGold, 2f));
            Toast.Instance.ShowToast(string.Format(LocalizationText.GetText("WonGold"), NumbersTools.Format(SmithingLinker.wonGold)), 2f);

            StartCoroutine(MissionManager.Instance.OnSmithingGameOver(SmithingLinker.score));
            StartCoroutine(StatsManager.OnSmithingGameOver(SmithingLinker.score));
            StartCoroutine(AchievementsManager.Instance.OnSmithingGameOver(StatsManager.smithingMaxScore > SmithingLinker.score ? 
                StatsManager.smithingMaxScore : SmithingLinker.score));

            StatsManager.miniGamesPlayed++;

            Destroy(SmithingLinkerGObject);

        }

        // Final refresh of the forge marker, recipe texts, gold and rubies, once all the state
        // above is in place.
        RefreshForge();
        RefreshRecipes();
        RefreshGold();
        RefreshRubies();
    }

    /// <summary>
    /// Advances each hired assistant by ForgeSkill times the perk multiplier divided by Durability
    /// per second, scaled by Time.deltaTime. Example: skill 5 on durability 10 fills half a slider
    /// per second, so one item finishes every two seconds.
    /// </summary>
    private void Update() {

        for (int i = 0; i < itemsToForge.Length; i++) {

            // Perk multiplier: 3 with PowerForgeSkill, 7777 with FastForgeSkill, and 23331 with
            // both.
            int mult = 1; //Value control.

            if (perks[(int)PerkId.PowerForgeSkill].IsActive) {
                mult *= 3;
            }

            if (perks[(int)PerkId.FastForgeSkill].IsActive) {
                mult *= 7777;
            }

            if (ownedAssistants[i].Hired) {

                // When the scaled skill is at most the durability, at most one item finishes per
                // second and the slider can animate. Otherwise more than one item per second is
                // made, so the else branch pins the slider full and credits income continuously.
                if (ownedAssistants[i].ForgeSkill * mult <=
                itemsToForge[i].Durability) {

                    itemsToForgePanels[i].transform.Find("Slider").GetComponent<Slider>().value +=
                        (float)(ownedAssistants[i].ForgeSkill * mult / itemsToForge[i].Durability) * Time.deltaTime;

                    if (itemsToForgePanels[i].transform.Find("Slider").GetComponent<Slider>().value >= 1) {
                        // With a seller, a full slider resets and the sale is credited at once.
                        // inUpdate is true, so the gold text waits for the next one-second
                        // RefreshGold.
                        if (ownedSellers[i]) {
                            itemsToForgePanels[i].transform.Find("Slider").GetComponent<Slider>().value = 0f;
                            if (doubleProfitTime > 0f) {
                                AddGold(itemsToForge[i].SellPrice, false, true, true);
                            }
                            else {
                                AddGold(itemsToForge[i].SellPrice, false, false, true);
                            }
                            forgedCounter[i]++;
                        }
                        else if (forgeSwipeAllowed[i]) {
                            itemsToForgePanels[i].transform.Find("Notif").gameObject.SetActive(true);
                            itemsToForgePanels[i].transform.Find("ReadyToSell").gameObject.SetActive(true);
                            itemsToForgePanels[i].transform.Find("Notif").DOScale(1, 0.5f).SetEase(Ease.OutBack);
                            forgedCounter[i]++;
                            forgeSwipeAllowed[i] = false;
                        }
                    }
                }
                else {
                    // Fast tier with a seller: gold per frame is items per second times sell price
                    // times deltaTime. Example: skill 30, durability 10 and price 4 give 3 items
                    // per second, which is 12 gold per second.
                    if (ownedSellers[i]) {
                        itemsToForgePanels[i].transform.Find("Slider").GetComponent<Slider>().value = 1f;
                        if (doubleProfitTime > 0f) {
                            AddGold(ownedAssistants[i].ForgeSkill * mult / itemsToForge[i].Durability * itemsToForge[i].SellPrice * Time.deltaTime, false, true, true);
                        }
                        else {
                            AddGold(ownedAssistants[i].ForgeSkill * mult / itemsToForge[i].Durability * itemsToForge[i].SellPrice * Time.deltaTime, false, false, true);
                        }
                        // The counter receives the same fractional items per frame, which is why
                        // forgedCounter holds floats.
                        forgedCounter[i] += (float)(ownedAssistants[i].ForgeSkill * mult / itemsToForge[i].Durability) * Time.deltaTime;
                    }
                    else {
                        // Fast tier without a seller: the slider fills quickly and then behaves
                        // like the slow case, raising one notice until the item is sold.
                        itemsToForgePanels[i].transform.Find("Slider").GetComponent<Slider>().value +=
                        (float)(ownedAssistants[i].ForgeSkill * mult / itemsToForge[i].Durability) * Time.deltaTime;

                        if (itemsToForgePanels[i].transform.Find("Slider").GetComponent<Slider>().value >= 1) {
                            if (forgeSwipeAllowed[i]) {
                                itemsToForgePanels[i].transform.Find("Notif").gameObject.SetActive(true);
                                itemsToForgePanels[i].transform.Find("ReadyToSell").gameObject.SetActive(true);
                                itemsToForgePanels[i].transform.Find("Notif").DOScale(1f, 0.5f).SetEase(Ease.OutBack);
                                forgedCounter[i]++;
                                forgeSwipeAllowed[i] = false;
                            }
                        }
                    }
                }
            }
        }
        // Double profit counts down only at normal time scale. SpeedUpSkill removes the skill's
        // duration from it up front instead.
        if (doubleProfitTime > 0f && Time.timeScale == 1) {
            doubleProfitTime -= Time.deltaTime;
        }

        // Quitting with Escape needs two presses. The first shows a toast and opens a two-second
        // window that DisableQuit closes; a second press inside that window saves and quits.
        if (Input.GetKeyDown(KeyCode.Escape)) {

            if (quitAllowed == false) {
                Toast.Instance.ShowToast(LocalizationText.GetText("QuitInfo"), 2f);
                quitAllowed = true;
                StartCoroutine(DisableQuit());
            }
            else if (quitAllowed == true) {
                SaveGame();
                Application.Quit();
            }
        }
    }

    /// <summary>
    /// Saves the game and schedules notifications on pause, grants idle income on resume.
    /// </summary>
    /// <param name="pauseStatus"></param>
    private void OnApplicationPause(bool pauseStatus) {
        // gameInitialized is set at the end of Start, so a pause before setup finishes neither
        // saves partial state nor grants idle income.
        if (pauseStatus && gameInitialized) {
            // On pause, the return notifications are scheduled, plus the double-time notice while
            // double profit is running, and then the game is saved.
            SaveManager.DeleteKey("AlreadyAskedIAP");
            if (doubleProfitTime > 0)
                NotificationHandler.SendDoubleTimeOverNotif();
            NotificationHandler.SendDailyGiftNotif();
            NotificationHandler.SendOneDayIdleNotif();
            NotificationHandler.SendTwoDaysIdleNotif();
            NotificationHandler.SendWeekIdleNotif();
            SaveGame();
        }
        else if (!pauseStatus && gameInitialized) {
            // We're back! Let's count how much idle gold is there for us.
            double idleTime = IdleTimer.GetIdleTime();
            // The idle income is paid after a 2.5 second delay by PrepareIdleIncome. Below, the
            // speed-up cooldown is shortened by the same idle time, stopping at zero.
            StartCoroutine(PrepareIdleIncome(idleTime));
            CountGoldPerSec();

            // Update speed up skill if it was launched before.
            if (SpeedUpSkillData.TimeLeft <= idleTime) {
                SpeedUpSkillData.TimeLeft = 0;
            }
            else {
                SpeedUpSkillData.TimeLeft -= (float)idleTime;
            }
        }
    }

    #region Game Setup

    /// <summary>
    /// Sets up a brand new game.
    /// </summary>
    private void FirstGameSetup() {

        #region Game Objects

        // Only the first tier starts unlocked. The other nine are locked, with values from the
        // ForgeItem constructor.
        itemsToForge = new ForgeItem[10];
        itemsToForge[0] = new ForgeItem(ForgingLevel.Level01, true, 1);
        itemsToForge[1] = new ForgeItem(ForgingLevel.Level02, false);
        itemsToForge[2] = new ForgeItem(ForgingLevel.Level03, false);
        itemsToForge[3] = new ForgeItem(ForgingLevel.Level04, false);
        itemsToForge[4] = new ForgeItem(ForgingLevel.Level05, false);
        itemsToForge[5] = new ForgeItem(ForgingLevel.Level06, false);
        itemsToForge[6] = new ForgeItem(ForgingLevel.Level07, false);
        itemsToForge[7] = new ForgeItem(ForgingLevel.Level08, false);
        itemsToForge[8] = new ForgeItem(ForgingLevel.Level09, false);
        itemsToForge[9] = new ForgeItem(ForgingLevel.Level10, false);

        // Every tier gets an assistant object that starts unhired. The Hired flag gates its income
        // everywhere in this class.
        ownedAssistants = new Assistant[10];
        ownedAssistants[0] = new Assistant(ForgingLevel.Level01);
        ownedAssistants[1] = new Assistant(ForgingLevel.Level02);
        ownedAssistants[2] = new Assistant(ForgingLevel.Level03);
        ownedAssistants[3] = new Assistant(ForgingLevel.Level04);
        ownedAssistants[4] = new Assistant(ForgingLevel.Level05);
        ownedAssistants[5] = new Assistant(ForgingLevel.Level06);
        ownedAssistants[6] = new Assistant(ForgingLevel.Level07);
        ownedAssistants[7] = new Assistant(ForgingLevel.Level08);
        ownedAssistants[8] = new Assistant(ForgingLevel.Level09);
        ownedAssistants[9] = new Assistant(ForgingLevel.Level10);

        // No tier starts with an automatic seller.
        ownedSellers = new bool[10];
        for (int i = 0; i < ownedSellers.Length; i++) {
            ownedSellers[i] = false;
        }

        #endregion

        #region Game Variables

        // Fresh-run values: skill 20, multiplier 1, price 10, level 1, and no gold, rubies or net
        // worth. The first prestige needs gold plus net worth of 1e13.
        playerForgeSkillValueField = PlayerForgeSkillBaseSkill;
        playerForgeSkillValuePowerUpsMultiplier = 1f;
        playerForgeSkillPrice = PlayerForgeSkillBasePrice;
        playerForgeSkillLevel = 1f;
        gold = 0;
        rubies = 0;
        doubleProfitTime = 0f;
        netWorth = 0f;
        currentUpgradeMultiplier = UpgradeMultiplier.x1;

        prestigeModifier = 1;
        prestigeThreshold = 10000000000000;

        // The speed-up skill starts unavailable, with a 30 second duration, an x10 time scale and
        // an 1800 second cooldown. The first SpeedUpSkillUpgrade power up makes it usable.
        SpeedUpSkillData.Available = false;
        SpeedUpSkillData.Duration = 30f;
        SpeedUpSkillData.Multiplier = 10f;
        SpeedUpSkillData.ReloadTime = 1800;
        SpeedUpSkillData.TimeLeft = 0;

        bullMarketModifier = 0;
        extraBellowsModifier = 0;

        for (int i = 0; i < forgedCounter.Length; i++) {
            forgedCounter[i] = 0;
        }

        // A brand-new game zeroes every lifetime statistic, unlike AfterPrestigeGameSetup, which
        // reads them back from the save.
        StatsManager.taps = 0;
        StatsManager.mostNetWorth = 0;
        StatsManager.mostGoldPerSec = 0;
        StatsManager.mostGoldPerSecWithoutSellers = 0;
        StatsManager.overallGold = 0;
        StatsManager.overallRubies = 0;
        StatsManager.powerUpsBought = 0;
        StatsManager.assistantsUpgradesBought = 0;
        StatsManager.recipesUpgradesBought = 0;
        StatsManager.playerForgeSkillUpgrades = 0;
        StatsManager.regularGiftsReceived = 0;
        StatsManager.premiumGiftsReceived = 0;
        StatsManager.totalPrestiges = 0;
        StatsManager.totalMagicItemsForged = 0;
        StatsManager.missionsCompleted = 0;
        StatsManager.miniGamesPlayed = 0;
        StatsManager.jumperMaxScore = 0;
        StatsManager.jumperMaxSpeed = 0;
        StatsManager.jumperDistanceCovered = 0;
        StatsManager.runnerMaxScore = 0;
        StatsManager.runnerDistanceCovered = 0;
        StatsManager.smithingMaxScore = 0;
        StatsManager.totalForgeUpgrades = 0;
        StatsManager.totalSkillUses = 0;
        StatsManager.totalTimeSpent = 0;
        AdTicketManager.Instance.SetQuantity(0);

        #endregion

        #region Other

        // Power ups are generated and shown first. PerksSetup must come before CountGoldPerSec,
        // because the gold-per-second count reads the perks array.
        PowerUpsSetup();
        RefreshPowerUps();

        PerksSetup();
        RefreshPerks();

        CountGoldPerSec();

        #endregion

        // Starts the tutorial. Its later steps are advanced from ForgeClick, UpgradeForgeSkill,
        // UpgradeAssistant, BuyPowerUp and UpgradeForgeItem, which check the Tutorial keys.
        TutorialManager.FirstStep();
        TutorialSliderTweener.Instance.SlideDown();
    }

    /// <summary>
    /// Rebuilds a run after prestige. Forge items, assistants, sellers, skill and gold start fresh
    /// as in FirstGameSetup. Rubies, double profit time, prestige values, perk modifiers and
    /// statistics are read back from the keys that DeletePrestigeData left in place.
    /// </summary>
    private void AfterPrestigeGameSetup() {

        Toast.Instance.ShowToast(LocalizationText.GetText("PrestigeSuccess"), 3f);

        // Resets the time scale in case the prestige happened while the speed-up skill was
        // running.
        Time.timeScale = 1f;

        #region Game Objects

        itemsToForge = new ForgeItem[10];
        itemsToForge[0] = new ForgeItem(ForgingLevel.Level01, true, 1);
        itemsToForge[1] = new ForgeItem(ForgingLevel.Level02, false);
        itemsToForge[2] = new ForgeItem(ForgingLevel.Level03, false);
        itemsToForge[3] = new ForgeItem(ForgingLevel.Level04, false);
        itemsToForge[4] = new ForgeItem(ForgingLevel.Level05, false);
        itemsToForge[5] = new ForgeItem(ForgingLevel.Level06, false);
        itemsToForge[6] = new ForgeItem(ForgingLevel.Level07, false);
        itemsToForge[7] = new ForgeItem(ForgingLevel.Level08, false);
        itemsToForge[8] = new ForgeItem(ForgingLevel.Level09, false);
        itemsToForge[9] = new ForgeItem(ForgingLevel.Level10, false);

        ownedAssistants = new Assistant[10];
        ownedAssistants[0] = new Assistant(ForgingLevel.Level01);
        ownedAssistants[1] = new Assistant(ForgingLevel.Level02);
        ownedAssistants[2] = new Assistant(ForgingLevel.Level03);
        ownedAssistants[3] = new Assistant(ForgingLevel.Level04);
        ownedAssistants[4] = new Assistant(ForgingLevel.Level05);
        ownedAssistants[5] = new Assistant(ForgingLevel.Level06);
        ownedAssistants[6] = new Assistant(ForgingLevel.Level07);
        ownedAssistants[7] = new Assistant(ForgingLevel.Level08);
        ownedAssistants[8] = new Assistant(ForgingLevel.Level09);
        ownedAssistants[9] = new Assistant(ForgingLevel.Level10);

        ownedSellers = new bool[10];
        for (int i = 0; i < ownedSellers.Length; i++) {
            ownedSellers[i] = false;
        }

        #endregion

        #region Game Variables

        playerForgeSkillValueField = PlayerForgeSkillBaseSkill;
        playerForgeSkillValuePowerUpsMultiplier = 1f;
        playerForgeSkillPrice = PlayerForgeSkillBasePrice;
        playerForgeSkillLevel = 1f;
        gold = 0;

        // rubies is still zero on this new instance, so the fallback is zero.
        rubies = SaveManager.GetInt("Rubies", rubies);
        doubleProfitTime = SaveManager.GetFloat("DoubleProfitTime", 0f);
        netWorth = 0f;
        currentUpgradeMultiplier = UpgradeMultiplier.x1;

        // Prestige(true) multiplied these values before saving, so the new run starts with the
        // raised modifier and threshold.
        prestigeModifier = Convert.ToDouble(SaveManager.GetString("PrestigeModifier"));
        prestigeThreshold = Convert.ToDouble(SaveManager.GetString("PrestigeThreshold"));

        SpeedUpSkillData.Available = false;
        SpeedUpSkillData.Duration = 30;
        SpeedUpSkillData.Multiplier = 10;
        SpeedUpSkillData.ReloadTime = 1800;
        SpeedUpSkillData.TimeLeft = 0;

        bullMarketModifier = SaveManager.GetInt("BullMarketModifier", 0);
        extraBellowsModifier = SaveManager.GetInt("ExtraBellowsModifier", 0);

        // When double profit time survived prestige, the double-time notice is brought back in
        // after a delay.
        if (doubleProfitTime > 0) {
            StartCoroutine(ForgeNotify.Instance.DelayedSwipeIn(forgeSwipeAllowed));
        }

        // Forge counters restart at zero on each run, unlike LoadGame, which reads them from the
        // ForgedCounter keys.
        for (int i = 0; i < forgedCounter.Length; i++) {
            forgedCounter[i] = 0;
        }

        StatsManager.taps = SaveManager.GetInt("StatsTaps", 0);
        StatsManager.mostNetWorth = Convert.ToDouble(SaveManager.GetString("StatsMostNetWorth"));
        StatsManager.mostGoldPerSec = Convert.ToDouble(SaveManager.GetString("StatsMostGoldPerSec"));
        StatsManager.mostGoldPerSecWithoutSellers = Convert.ToDouble(SaveManager.GetString("StatsMostGoldPerSecWithoutSellers"));
        StatsManager.overallGold = Convert.ToDouble(SaveManager.GetString("StatsOverallGold"));
        StatsManager.overallRubies = SaveManager.GetInt("StatsOverallRubies", 0);
        StatsManager.powerUpsBought = SaveManager.GetInt("StatsPowerUpsBought", 0);
        StatsManager.assistantsUpgradesBought = SaveManager.GetInt("StatsAssistantsUpgradesBought", 0);
        StatsManager.playerForgeSkillUpgrades = SaveManager.GetInt("StatsPlayerForgeSkill", 0);
        StatsManager.recipesUpgradesBought = SaveManager.GetInt("StatsRecipesUpgradesBought", 0);
        StatsManager.regularGiftsReceived = SaveManager.GetInt("StatsRegularGifts", 0);
        StatsManager.premiumGiftsReceived = SaveManager.GetInt("StatsPremiumGifts", 0);
        StatsManager.totalPrestiges = SaveManager.GetInt("StatsPrestiges", 0);
        StatsManager.totalMagicItemsForged = SaveManager.GetInt("StatsMagicItems", 0);
        StatsManager.missionsCompleted = SaveManager.GetInt("StatsMissions", 0);
        StatsManager.miniGamesPlayed = SaveManager.GetInt("StatsMiniGames", 0);
        StatsManager.jumperMaxScore = SaveManager.GetInt("StatsJumperScore", 0);
        StatsManager.jumperMaxSpeed = SaveManager.GetFloat("StatsJumperSpeed", 0);
        StatsManager.jumperDistanceCovered = SaveManager.GetInt("StatsJumperDistance", 0);
        StatsManager.runnerMaxScore = SaveManager.GetInt("StatsRunnerScore", 0);
        StatsManager.runnerDistanceCovered = SaveManager.GetInt("StatsRunnerDistance", 0);
        StatsManager.smithingMaxScore = SaveManager.GetInt("StatsSmitherScore", 0);
        StatsManager.totalForgeUpgrades = SaveManager.GetInt("StatsForgeUpgrades", 0);
        StatsManager.totalSkillUses = SaveManager.GetInt("StatsSkillUses", 0);
        StatsManager.totalTimeSpent = SaveManager.GetInt("StatsTimeSpent", 0);
        AdTicketManager.Instance.SetQuantity(SaveManager.GetInt("AdTicketsQuantity", 0));

        #endregion

        #region Other

        // All power ups are regenerated unbought, because DeletePrestigeData cleared the saved
        // list.
        PowerUpsSetup();
        RefreshPowerUps();

        PerksSetup();
        RefreshPerks();

        CountGoldPerSec();

        // Permanent perks bought before prestige are reapplied from their own keys, without saving
        // again here.
        if (SaveManager.HasKey("DoublePricesPerkActive")) {
            DoublePricesPerk();
        }

        if (SaveManager.HasKey("DoubleAssistantsPerkActive")) {
            DoubleAssistantsPerk();
        }

        #endregion

        // prestige_load is removed so the next launch takes the normal load path. The save waits
        // until the other managers exist; otherwise their default values would be written over the
        // restored data.
        SaveManager.DeleteKey("prestige_load");
        StartCoroutine(WaitForComponentsAndSaveGame());
    }

    /// <summary>
    /// Writes the whole game state to the save data.
    /// </summary>
    public void SaveGame() {

        for (int i = 0; i < itemsToForge.Length; i++) {
            if (itemsToForge[i].Unlocked) {
                SaveManager.SetInt(string.Format("ItemsToForge{0}UpgradeLevel", i + 1), itemsToForge[i].UpgradeLevel);
                SaveManager.SetString(string.Format("ItemsToForge{0}SellPrice", i + 1), itemsToForge[i].SellPriceSet.ToString());
                SaveManager.SetString(string.Format("ItemsToForge{0}BuyPrice", i + 1), itemsToForge[i].BuyPriceSet.ToString());

                SaveManager.SetString(string.Format("ItemsToForge{0}DurabilityPowerUpsMultiplier", i + 1), itemsToForge[i].DurabilityPowerUpsMultiplier.ToString());
                SaveManager.SetString(string.Format("ItemsToForge{0}SellPricePowerUpsMultiplier", i + 1), itemsToForge[i].SellPricePowerUpsMultiplier.ToString());
                SaveManager.SetString(string.Format("ItemsToForge{0}BuyPricePowerUpsMultiplier", i + 1), itemsToForge[i].BuyPricePowerUpsMultiplier.ToString());

                SaveManager.SetString(string.Format("ItemsToForge{0}Unlocked", i + 1), "true");
                SaveManager.SetFloat(string.Format("ItemsToForge{0}SliderValue", i + 1), itemsToForgePanels[i].transform.Find("Slider").GetComponent<Slider>().value);
            }
        }

        // Hired assistants are keyed by ForgingLevel plus one, which matches the loop index plus
        // one that LoadGame reads.
        foreach (Assistant _assistant in ownedAssistants) {
            if (_assistant.Hired) {
                SaveManager.SetString(string.Format("OwnedAssistants{0}ForgeSkill", (int)_assistant.ForgingLevel + 1), _assistant.ForgeSkillSet.ToString());
                SaveManager.SetString(string.Format("OwnedAssistants{0}UpgradePrice", (int)_assistant.ForgingLevel + 1), _assistant.UpgradePriceSet.ToString());
                SaveManager.SetString(string.Format("OwnedAssistants{0}ForgeSkillPowerUpsMultiplier", (int)_assistant.ForgingLevel + 1), _assistant.ForgeSkillPowerUpsMultiplier.ToString());
                SaveManager.SetString(string.Format("OwnedAssistants{0}UpgradePricePowerUpsMultiplier", (int)_assistant.ForgingLevel + 1), _assistant.UpgradePricePowerUpsMultiplier.ToString());
                SaveManager.SetInt(string.Format("OwnedAssistants{0}AssistantLevel", (int)_assistant.ForgingLevel + 1), _assistant.AssistantLevel);
                SaveManager.SetString(string.Format("OwnedAssistants{0}Hired", (int)_assistant.ForgingLevel + 1), "true");
            }
        }

        // A flag is stored as a key set to true and removed otherwise, because loading tests only
        // HasKey.
        for (int i = 0; i < ownedSellers.Length; i++) {
            if (ownedSellers[i]) {
                SaveManager.SetString("OwnedSellers" + (i + 1), "true");
            }
            else {
                SaveManager.DeleteKey("OwnedSellers" + (i + 1));
            }
        }

        // Active flags use 1-based keys, Perk1Active and so on. A perk whose turn-off date is
        // still in the future also stores its seconds left and the date parts that PerksSetup
        // passes back to the Perk constructor.
        for (int i = 0; i < perks.Length; i++) {
            if (perks[i].IsActive) {
                SaveManager.SetString(string.Format("Perk{0}Active", i + 1), "true");
            }
            else {
                SaveManager.DeleteKey(string.Format("Perk{0}Active", i + 1));
            }

            if (perks[i].CorrectDateExists() && perks[i].TurnOffDate > DateTime.Now) {
                // Seconds left are kept as text. IdleIncome reads Perk2TimeLeft and Perk4TimeLeft
                // to price idle time under the two forge perks.
                double dateTimeDiff = (perks[i].TurnOffDate - DateTime.Now).TotalSeconds;
                SaveManager.SetString(string.Format("Perk{0}TimeLeft", i + 1), dateTimeDiff.ToString());
                SaveManager.SetInt(string.Format("Perk{0}Year", i + 1), perks[i].TurnOffDate.Year);
                SaveManager.SetInt(string.Format("Perk{0}Month", i + 1), perks[i].TurnOffDate.Month);
                SaveManager.SetInt(string.Format("Perk{0}Day", i + 1), perks[i].TurnOffDate.Day);
                SaveManager.SetInt(string.Format("Perk{0}Hour", i + 1), perks[i].TurnOffDate.Hour);
                SaveManager.SetInt(string.Format("Perk{0}Minute", i + 1), perks[i].TurnOffDate.Minute);
                SaveManager.SetInt(string.Format("Perk{0}Second", i + 1), perks[i].TurnOffDate.Second);
            }
            else {
                SaveManager.DeleteKey(string.Format("Perk{0}TimeLeft", i + 1));
                SaveManager.DeleteKey(string.Format("Perk{0}Year", i + 1));
                SaveManager.DeleteKey(string.Format("Perk{0}Month", i + 1));
                SaveManager.DeleteKey(string.Format("Perk{0}Day", i + 1));
                SaveManager.DeleteKey(string.Format("Perk{0}Hour", i + 1));
                SaveManager.DeleteKey(string.Format("Perk{0}Minute", i + 1));
                SaveManager.DeleteKey(string.Format("Perk{0}Second", i + 1));
            }
        }

        // Only ReachGPS, ReachNetWorth and UpgradeTo missions store a starting value and index.
        // Empty mission slots delete all their keys, so nothing stale is loaded later.
        for (int i = 0; i < MissionManager.MISSIONS_NUMBER; i++) {
            if (MissionManager.Instance.currentMissions[i] != null) {
                if (MissionManager.Instance.currentMissions[i].Type == MissionType.ReachGPS || MissionManager.Instance.currentMissions[i].Type == MissionType.ReachNetWorth || MissionManager.Instance.currentMissions[i].Type == MissionType.UpgradeTo) {
                    SaveManager.SetString(string.Format("Mission{0}StartingValue", i + 1), MissionManager.Instance.currentMissions[i].StartingValue.ToString());
                    SaveManager.SetInt(string.Format("Mission{0}Index", i + 1), MissionManager.Instance.currentMissions[i].Index);
                }
                else {
                    SaveManager.DeleteKey(string.Format("Mission{0}StartingValue", i + 1));
                    SaveManager.DeleteKey(string.Format("Mission{0}Index", i + 1));
                }
                SaveManager.SetInt(string.Format("Mission{0}Type", i + 1), (int)MissionManager.Instance.currentMissions[i].Type);
                SaveManager.SetString(string.Format("Mission{0}Threshold", i + 1), MissionManager.Instance.currentMissions[i].Threshold.ToString());
                SaveManager.SetInt(string.Format("Mission{0}NameStringIndex", i + 1), MissionManager.Instance.currentMissions[i].NameStringIndex);
                SaveManager.SetInt(string.Format("Mission{0}Reward", i + 1), MissionManager.Instance.currentMissions[i].Reward);
                SaveManager.SetString(string.Format("Mission{0}ActualValue", i + 1), MissionManager.Instance.currentMissions[i].ActualValue.ToString());
            }
            else {
                SaveManager.DeleteKey(string.Format("Mission{0}Type", i + 1));
                SaveManager.DeleteKey(string.Format("Mission{0}Threshold", i + 1));
                SaveManager.DeleteKey(string.Format("Mission{0}NameStringIndex", i + 1));
                SaveManager.DeleteKey(string.Format("Mission{0}Reward", i + 1));
                SaveManager.DeleteKey(string.Format("Mission{0}ActualValue", i + 1));
                SaveManager.DeleteKey(string.Format("Mission{0}StartingValue", i + 1));
                SaveManager.DeleteKey(string.Format("Mission{0}Index", i + 1));
            }
        }

        // Achievement keys are 0-based, unlike most other keys written here.
        for (int i = 0; i < AchievementsManager.ACHIEVEMENTS_QUANTITY; i++) {
            SaveManager.SetInt(string.Format("Achievement{0}Level", i), AchievementsManager.Instance.achievements[i].level);
            SaveManager.SetString(string.Format("Achievement{0}Value", i), AchievementsManager.Instance.achievements[i].value.ToString());
        }

        // The player skill is saved as a base value and a multiplier separately, so bought power
        // ups stay out of the base.
        SaveManager.SetString("PlayerForgeSkill", playerForgeSkillValueField.ToString());
        SaveManager.SetString("PlayerForgeSkillPowerUpsMultiplier", playerForgeSkillValuePowerUpsMultiplier.ToString());
        SaveManager.SetString("PlayerForgeSkillPrice", playerForgeSkillPrice.ToString());
        SaveManager.SetString("PlayerForgeSkillLevel", playerForgeSkillLevel.ToString());
        SaveManager.SetString("Gold", gold.ToString());
        SaveManager.SetInt("Rubies", rubies);
        SaveManager.SetFloat("DoubleProfitTime", doubleProfitTime);
        SaveManager.SetString("NetWorth", netWorth.ToString());
        SaveManager.SetInt("CurrentUpgradeMultiplier", (int)currentUpgradeMultiplier);

        SaveManager.SetString("PrestigeModifier", prestigeModifier.ToString());
        SaveManager.SetString("PrestigeThreshold", prestigeThreshold.ToString());

        // SpeedUpCooldown is the remaining reload time. LoadGame and OnApplicationPause reduce it
        // by the time spent away.
        SaveManager.SetFloat("SpeedUpDuration", SpeedUpSkillData.Duration);
        SaveManager.SetFloat("SpeedUpMultiplier", SpeedUpSkillData.Multiplier);
        SaveManager.SetFloat("SpeedUpReloadTime", SpeedUpSkillData.ReloadTime);
        SaveManager.SetFloat("SpeedUpCooldown", SpeedUpSkillData.TimeLeft);
        if (SpeedUpSkillData.Available) {
            SaveManager.SetString("SpeedUpAvailable", "true");
        }
        else {
            SaveManager.DeleteKey("SpeedUpAvailable");
        }

        SaveManager.SetInt("BullMarketModifier", bullMarketModifier);
        SaveManager.SetInt("ExtraBellowsModifier", extraBellowsModifier);

        SaveManager.SetInt("GiftClaimedDay", DailyGift.giftClaimedDay);
        SaveManager.SetInt("GiftLevel", DailyGift.giftLevel);
        SaveManager.SetInt("RegularGiftTimer", RegularGift.timer);

        // Mission generation state is written too: the next-type indicator, one counter per name,
        // and completed counts keyed by MissionType name.
        SaveManager.SetInt("MissionsNextTypeQueueIndicator", MissionManager.nextTypeQueueIndicator);
        for (int i = 0; i < MissionManager.namesCounter.Length; i++) {
            SaveManager.SetInt("MissionNamesCounter" + i, MissionManager.namesCounter[i]);
        }
        for (int i = 0; i < MissionManager.completedMissionsCounters.Count; i++) {
            SaveManager.SetInt("CompletedMissions" + ((MissionType)i).ToString(), MissionManager.completedMissionsCounters[(MissionType)i]);
        }

        SaveManager.SetString("LastSavedUptime", IdleTimer.GetElapsedTime().ToString());

        if (SettingsMenu.music) {
            SaveManager.SetString("MusicSet", "true");
        }
        else {
            SaveManager.DeleteKey("MusicSet");
        }

        if (SettingsMenu.sound) {
            SaveManager.SetString("SoundSet", "true");
        }
        else {
            SaveManager.DeleteKey("SoundSet");
        }

        if (SettingsMenu.bsControl) {
            SaveManager.SetString("BlacksmithControlSet", "true");
        }
        else {
            SaveManager.DeleteKey("BlacksmithControlSet");
        }

        if (SettingsMenu.notificationsAllowed) {
            SaveManager.SetString("NotificationsAllowedSet", "true");
        }
        else {
            SaveManager.DeleteKey("NotificationsAllowedSet");
        }

        SaveManager.SetInt("FreeJumper", MiniGames.freeJumperPlays);
        SaveManager.SetInt("FreeRunner", MiniGames.freeRunnerPlays);
        SaveManager.SetInt("FreeSmither", MiniGames.freeSmitherPlays);

        if (AdEvent.adAvailable) {
            SaveManager.SetString("AdEventAdAvailable", "true");
        }
        else {
            SaveManager.DeleteKey("AdEventAdAvailable");
        }

        // The exit time is stored as separate date parts. DeletePrestigeData removes these keys on
        // prestige.
        DateTime exitTime = DateTime.Now;
        SaveManager.SetInt("ExitTimeSecond", exitTime.Second);
        SaveManager.SetInt("ExitTimeMinute", exitTime.Minute);
        SaveManager.SetInt("ExitTimeHour", exitTime.Hour);
        SaveManager.SetInt("ExitTimeDay", exitTime.Day);
        SaveManager.SetInt("ExitTimeMonth", exitTime.Month);
        SaveManager.SetInt("ExitTimeYear", exitTime.Year);

        // The forge upgrade level is stored under the Forge1UpgradeLevel key. The run-scoped
        // ForgeManager values are also deleted on prestige.
        SaveManager.SetInt(string.Format("Forge{0}UpgradeLevel", 1), ForgeManager.forgeLevel);
        SaveManager.SetInt("CurrentlyForgedLevel", (int)currentlyForgedLevel);
        SaveManager.SetInt("ItemsUpgradedOnThisRun", ForgeManager.itemsUpgradedOnThisRun);
        SaveManager.SetInt("ForgeUpgradeFactor", ForgeManager.upgradeFactor);
        for (int i = 0; i < forgedCounter.Length; i++) {
            SaveManager.SetFloat("ForgedCounter" + i, forgedCounter[i]);
        }

        SaveManager.SetInt("StatsTaps", StatsManager.taps);
        SaveManager.SetString("StatsMostNetWorth", StatsManager.mostNetWorth.ToString());
        SaveManager.SetString("StatsMostGoldPerSec", StatsManager.mostGoldPerSec.ToString());
        SaveManager.SetString("StatsMostGoldPerSecWithoutSellers", StatsManager.mostGoldPerSecWithoutSellers.ToString());
        SaveManager.SetString("StatsOverallGold", StatsManager.overallGold.ToString());
        SaveManager.SetInt("StatsOverallRubies", StatsManager.overallRubies);
        SaveManager.SetInt("StatsPowerUpsBought", StatsManager.powerUpsBought);
        SaveManager.SetInt("StatsAssistantsUpgradesBought", StatsManager.assistantsUpgradesBought);
        SaveManager.SetInt("StatsPlayerForgeSkill", StatsManager.playerForgeSkillUpgrades);
        SaveManager.SetInt("StatsRecipesUpgradesBought", StatsManager.recipesUpgradesBought);
        SaveManager.SetInt("StatsRegularGifts", StatsManager.regularGiftsReceived);
        SaveManager.SetInt("StatsPremiumGifts", StatsManager.premiumGiftsReceived);
        SaveManager.SetInt("StatsPrestiges", StatsManager.totalPrestiges);
        SaveManager.SetInt("StatsMagicItems", StatsManager.totalMagicItemsForged);
        SaveManager.SetInt("StatsMissions", StatsManager.missionsCompleted);
        SaveManager.SetInt("StatsMiniGames", StatsManager.miniGamesPlayed);
        SaveManager.SetInt("StatsJumperScore", StatsManager.jumperMaxScore);
        SaveManager.SetFloat("StatsJumperSpeed", StatsManager.jumperMaxSpeed);
        SaveManager.SetInt("StatsJumperDistance", StatsManager.jumperDistanceCovered);
        SaveManager.SetInt("StatsRunnerScore", StatsManager.runnerMaxScore);
        SaveManager.SetInt("StatsRunnerDistance", StatsManager.runnerDistanceCovered);
        SaveManager.SetInt("StatsSmitherScore", StatsManager.smithingMaxScore);
        SaveManager.SetInt("StatsForgeUpgrades", StatsManager.totalForgeUpgrades);
        SaveManager.SetInt("StatsSkillUses", StatsManager.totalSkillUses);
        SaveManager.SetInt("StatsTimeSpent", StatsManager.totalTimeSpent);
        SaveManager.SetInt("AdTicketsQuantity", AdTicketManager.Instance.GetQuantity());

        // These two flags are written as true or false text, rather than as a key that is present
        // or absent.
        SaveManager.SetString("SnowEnabled", SnowParticlesManager.snowEnabled ? "true" : "false");
        SaveManager.SetString("FireworksEnabled", FireworksParticleManager.fireworksEnabled ? "true" : "false");

        // All keys are set first, and SaveManager.Save is called once at the end.
        SaveManager.Save();
    }

    /// <summary>
    /// Handles all loading processes during game start.
    /// </summary>
    private void LoadGame() {

        // Tiers with an ItemsToForge{n}Unlocked key are rebuilt from the saved level, prices and
        // power-up multipliers. The other tiers get a locked default.
        itemsToForge = new ForgeItem[10];
        for (int i = 0; i < itemsToForge.Length; i++) {

            if (SaveManager.HasKey(string.Format("ItemsToForge{0}Unlocked", i + 1))) {

                itemsToForge[i] = new ForgeItem((ForgingLevel)i,
                                                SaveManager.GetInt(string.Format("ItemsToForge{0}UpgradeLevel", i + 1), 0),
                                                Convert.ToDouble(SaveManager.GetString(string.Format("ItemsToForge{0}SellPrice", i + 1))),
                                                Convert.ToDouble(SaveManager.GetString(string.Format("ItemsToForge{0}BuyPrice", i + 1))),
                                                true,
                                                Convert.ToDouble(SaveManager.GetString(string.Format("ItemsToForge{0}DurabilityPowerUpsMultiplier", i + 1))),
                                                Convert.ToDouble(SaveManager.GetString(string.Format("ItemsToForge{0}SellPricePowerUpsMultiplier", i + 1))),
                                                Convert.ToDouble(SaveManager.GetString(string.Format("ItemsToForge{0}BuyPricePowerUpsMultiplier", i + 1))));

                // Slider progress resumes where it was saved, defaulting to empty.
                itemsToForgePanels[i].transform.Find("Slider").GetComponent<Slider>().value = SaveManager.GetFloat(string.Format("ItemsToForge{0}SliderValue", i + 1), 0f);

                // Icons switch at level 50. Sprites are stored two per tier: the base look at i*2
                // and the level-50 look at i*2+1. The tier at index 2, for example, uses sprite 4
                // below level 50 and sprite 5 from level 50.
                if (itemsToForge[i].UpgradeLevel < 50) {
                    itemsToForgePanels[i].GetComponent<Image>().sprite = itemsToForgeSprites[i * 2];
                    recipesPanels[i].Find("Image").GetComponent<Image>().sprite = itemsToForgeSprites[i * 2];
                    // constantUpgradesPanels is offset by one because card 0 belongs to the player
                    // skill.
                    constantUpgradesPanels[i + 1].transform.Find("ItemIcon").GetComponent<Image>().sprite = itemsToForgeSprites[i * 2];
                }
                else {
                    itemsToForgePanels[i].GetComponent<Image>().sprite = itemsToForgeSprites[i * 2 + 1];
                    recipesPanels[i].Find("Image").GetComponent<Image>().sprite = itemsToForgeSprites[i * 2 + 1];
                    constantUpgradesPanels[i + 1].transform.Find("ItemIcon").GetComponent<Image>().sprite = itemsToForgeSprites[i * 2 + 1];
                }
            }
            else {
                itemsToForge[i] = new ForgeItem((ForgingLevel)i, false);
            }
        }

        // Assistants with a Hired key are rebuilt with their saved skill, price, level and
        // multipliers. The rest start unhired.
        ownedAssistants = new Assistant[10];
        for (int i = 0; i < ownedAssistants.Length; i++) {
            if (SaveManager.HasKey(string.Format("OwnedAssistants{0}Hired", i + 1))) {
                ownedAssistants[i] = new Assistant((ForgingLevel)i,
                                                   Convert.ToDouble(SaveManager.GetString(string.Format("OwnedAssistants{0}ForgeSkill", i + 1))),
                                                   Convert.ToDouble(SaveManager.GetString(string.Format("OwnedAssistants{0}UpgradePrice", i + 1))),
                                                   SaveManager.GetInt(string.Format("OwnedAssistants{0}AssistantLevel", i + 1), 0),
                                                   Convert.ToDouble(SaveManager.GetString(string.Format("OwnedAssistants{0}ForgeSkillPowerUpsMultiplier", i + 1))),
                                                   Convert.ToDouble(SaveManager.GetString(string.Format("OwnedAssistants{0}UpgradePricePowerUpsMultiplier", i + 1))),
                                                   true);
            }
            else {
                ownedAssistants[i] = new Assistant((ForgingLevel)i);
            }
        }

        ownedSellers = new bool[10];
        for (int i = 0; i < ownedSellers.Length; i++) {
            ownedSellers[i] = SaveManager.HasKey("OwnedSellers" + (i + 1));
        }

        // These keys are parsed back from the strings SaveGame wrote. SaveGame writes them
        // alongside Gold, which is what routed Start here.
        playerForgeSkillValueField = Convert.ToDouble(SaveManager.GetString("PlayerForgeSkill"));
        playerForgeSkillValuePowerUpsMultiplier = Convert.ToDouble(SaveManager.GetString("PlayerForgeSkillPowerUpsMultiplier"));
        playerForgeSkillPrice = Convert.ToDouble(SaveManager.GetString("PlayerForgeSkillPrice"));
        playerForgeSkillLevel = Convert.ToDouble(SaveManager.GetString("PlayerForgeSkillLevel"));
        gold = Convert.ToDouble(SaveManager.GetString("Gold"));
        doubleProfitTime = SaveManager.GetFloat("DoubleProfitTime", 0f);
        rubies = SaveManager.GetInt("Rubies", rubies);
        netWorth = Convert.ToDouble(SaveManager.GetString("NetWorth"));
        // Casts the saved integer back to the enum, defaulting to x1.
        currentUpgradeMultiplier = (UpgradeMultiplier)(SaveManager.GetInt("CurrentUpgradeMultiplier", (int)UpgradeMultiplier.x1));

        prestigeModifier = Convert.ToDouble(SaveManager.GetString("PrestigeModifier"));
        prestigeThreshold = Convert.ToDouble(SaveManager.GetString("PrestigeThreshold"));

        // Speed-up settings come from the save with 0 as the fallback. Availability is present
        // exactly when the SpeedUpAvailable key exists.
        SpeedUpSkillData.Duration = SaveManager.GetFloat("SpeedUpDuration", 0);
        SpeedUpSkillData.Multiplier = SaveManager.GetFloat("SpeedUpMultiplier", 0);
        SpeedUpSkillData.ReloadTime = SaveManager.GetFloat("SpeedUpReloadTime", 0);
        SpeedUpSkillData.TimeLeft = SaveManager.GetFloat("SpeedUpCooldown", 0);
        SpeedUpSkillData.Available = SaveManager.HasKey("SpeedUpAvailable");

        bullMarketModifier = SaveManager.GetInt("BullMarketModifier", 0);
        extraBellowsModifier = SaveManager.GetInt("ExtraBellowsModifier", 0);

        for (int i = 0; i < forgedCounter.Length; i++) {
            forgedCounter[i] = SaveManager.GetFloat("ForgedCounter" + i, 0);
        }

        StatsManager.taps = SaveManager.GetInt("StatsTaps", 0);
        StatsManager.mostNetWorth = Convert.ToDouble(SaveManager.GetString("StatsMostNetWorth"));
        StatsManager.mostGoldPerSec = Convert.ToDouble(SaveManager.GetString("StatsMostGoldPerSec"));
        StatsManager.mostGoldPerSecWithoutSellers = Convert.ToDouble(SaveManager.GetString("StatsMostGoldPerSecWithoutSellers"));
        StatsManager.overallGold = Convert.ToDouble(SaveManager.GetString("StatsOverallGold"));
        StatsManager.overallRubies = SaveManager.GetInt("StatsOverallRubies", 0);
        StatsManager.powerUpsBought = SaveManager.GetInt("StatsPowerUpsBought", 0);
        StatsManager.assistantsUpgradesBought = SaveManager.GetInt("StatsAssistantsUpgradesBought", 0);
        StatsManager.playerForgeSkillUpgrades = SaveManager.GetInt("StatsPlayerForgeSkill", 0);
        StatsManager.recipesUpgradesBought = SaveManager.GetInt("StatsRecipesUpgradesBought", 0);
        StatsManager.regularGiftsReceived = SaveManager.GetInt("StatsRegularGifts", 0);
        StatsManager.premiumGiftsReceived = SaveManager.GetInt("StatsPremiumGifts", 0);
        StatsManager.totalPrestiges = SaveManager.GetInt("StatsPrestiges", 0);
        StatsManager.totalMagicItemsForged = SaveManager.GetInt("StatsMagicItems", 0);
        StatsManager.missionsCompleted = SaveManager.GetInt("StatsMissions", 0);
        StatsManager.miniGamesPlayed = SaveManager.GetInt("StatsMiniGames", 0);
        StatsManager.jumperMaxScore = SaveManager.GetInt("StatsJumperScore", 0);
        StatsManager.jumperMaxSpeed = SaveManager.GetFloat("StatsJumperSpeed", 0);
        StatsManager.jumperDistanceCovered = SaveManager.GetInt("StatsJumperDistance", 0);
        StatsManager.runnerMaxScore = SaveManager.GetInt("StatsRunnerScore", 0);
        StatsManager.runnerDistanceCovered = SaveManager.GetInt("StatsRunnerDistance", 0);
        StatsManager.smithingMaxScore = SaveManager.GetInt("StatsSmitherScore", 0);
        StatsManager.totalForgeUpgrades = SaveManager.GetInt("StatsForgeUpgrades", 0);
        StatsManager.totalSkillUses = SaveManager.GetInt("StatsSkillUses", 0);
        StatsManager.totalTimeSpent = SaveManager.GetInt("StatsTimeSpent", 0);
        AdTicketManager.Instance.SetQuantity(SaveManager.GetInt("AdTicketsQuantity", 0));

        // Idle income is paid later by PrepareIdleIncome. The speed-up cooldown is reduced now,
        // stopping at zero.
        double idleTime = IdleTimer.GetIdleTime();
        StartCoroutine(PrepareIdleIncome(idleTime));

        if (SpeedUpSkillData.TimeLeft <= idleTime) {
            SpeedUpSkillData.TimeLeft = 0;
        }
        else {
            SpeedUpSkillData.TimeLeft -= (float)idleTime;
        }

        // The power up list comes from the save data rather than being regenerated, so the bought
        // count and the total are recounted from it.
        unlockablesBought = (short)SaveManager._saveData.PowerUps.Count(p => p.IsBought);
        POWERUPS_QUANTITY = SaveManager._saveData.PowerUps.Count;

        SetupPowerUpNamesArrays();

        RefreshUnlockablesText();

        RefreshPowerUps();

        PerksSetup();
        RefreshPerks();

        CountGoldPerSec();
    }

    /// <summary>
    /// Sets up power up names arrays, where one array stands for one powerup type and a full list of all names of such names in the specific type.
    /// </summary>
    private void SetupPowerUpNamesArrays() {

        // Eight name groups with 1, 10, 9, 10, 9, 5, 5 and 9 names. Keys take the form
        // PowerUpName{group}-{n}, both 1-based, so group 2 reads PowerUpName2-1 to
        // PowerUpName2-10.
        powerUpNamesArrays = new List<string[]> {
            new string[1],
            new string[10],
            new string[9],
            new string[10],
            new string[9],
            new string[5],
            new string[5],
            new string[9],
        };

        for (int i = 0; i < powerUpNamesArrays.Count; i++) {
            for (int j = 0; j < powerUpNamesArrays[i].Length; j++) {
                powerUpNamesArrays[i][j] = LocalizationText.GetText(string.Format("PowerUpName{0}-{1}", i + 1, j + 1));
            }
        }
    }

    #endregion

    #region Currency

    /// <summary>
    /// Current instance of the gamemanager.
    /// </summary>
    public static GameManager Instance { get; private set; }

    /// <summary>
    /// Raises current gold and/or net worth values with debtures and raises other properties if necessary.
    /// </summary>
    /// <param name="value">The gold value that is going to be added</param>
    /// <param name="magicItemForged">
    /// Multiplies value 10 times when true.
    /// </param>
    /// <param name="doubleTimeProfit">
    /// Multiplies value 2 times when true.
    /// </param>
    /// <param name="inUpdate">
    /// If true, then it doesn't refresh gold on screen. Used in Update() method.
    /// </param>
    public void AddGold(double value, bool magicItemForged = false, bool doubleTimeProfit = false, bool inUpdate = false) {

        // Multipliers combine: double time gives 2, a magic item gives 10, and both together give
        // 20. Example: a sell price of 5 for a magic item during double time adds 100 gold, and
        // the same 100 is reported to lifetime gold and missions.
        int multiplier = 1;
        if (doubleTimeProfit) {
            multiplier *= 2;
        }
        if (magicItemForged) {
            multiplier *= 10;
        }

        gold += value * multiplier;

        StatsManager.overallGold += value * multiplier;

        MissionManager.Instance.OnGoldMade(value * multiplier);

        // Callers in Update pass inUpdate so the text is not rebuilt every frame. RefreshGold runs
        // every second anyway.
        if (!inUpdate) {
            RefreshGold();
        }
    }

    /// <summary>
    /// Modified <see cref="AddGold(double, bool, bool, bool)"/> method - returns addedGold as double.
    /// </summary>
    public double ReturnAddedGold(double value, bool magicItemForged = false, bool doubleTimeProfit = false, bool inUpdate = false) {

        // Same crediting as AddGold, but it returns the credited amount so ForgeClick can show it
        // in the income cloud.
        int multiplier = 1;
        if (doubleTimeProfit) {
            multiplier *= 2;
        }
        if (magicItemForged) {
            multiplier *= 10;
        }

        gold += value * multiplier;

        StatsManager.overallGold += value * multiplier;

        MissionManager.Instance.OnGoldMade(value * multiplier);

        if (!inUpdate) {
            RefreshGold();
        }

        return value * multiplier;
    }

    /// <summary>
    /// Debetures gold by the <paramref name="value"/> parameter.
    /// </summary>
    public void SubtractGold(double value) {
        // No balance check happens here; callers compare gold with the price first.
        gold -= value;

        MissionManager.Instance.OnGoldSpend(value);

        RefreshGold();
    }

    /// <summary>
    /// Deletes run-specific data from the save so that net worth, prestige and rubies data survive the prestige.
    /// </summary>
    public void DeletePrestigeData() {

        Debug.Log("DeletePrestigeData");

        // Removes the keys of tiers that are unlocked now. Locked tiers have no keys, because
        // SaveGame writes only unlocked ones.
        for (int i = 0; i < itemsToForge.Length; i++) {
            if (itemsToForge[i].Unlocked) {
                SaveManager.DeleteKey(string.Format("ItemsToForge{0}UpgradeLevel", i + 1));
                SaveManager.DeleteKey(string.Format("ItemsToForge{0}SellPrice", i + 1));
                SaveManager.DeleteKey(string.Format("ItemsToForge{0}BuyPrice", i + 1));
                SaveManager.DeleteKey(string.Format("ItemsToForge{0}Unlocked", i + 1));
                SaveManager.DeleteKey(string.Format("ItemsToForge{0}DurabilityPowerUpsMultiplier", i + 1));
                SaveManager.DeleteKey(string.Format("ItemsToForge{0}SellPricePowerUpsMultiplier", i + 1));
                SaveManager.DeleteKey(string.Format("ItemsToForge{0}BuyPricePowerUpsMultiplier", i + 1));
                SaveManager.DeleteKey(string.Format("ItemsToForge{0}SliderValue", i + 1));
            }
        }

        foreach (Assistant _assistant in ownedAssistants) {
            if (_assistant.Hired) {
                SaveManager.DeleteKey(string.Format("OwnedAssistants{0}ForgeSkill", (int)_assistant.ForgingLevel + 1));
                SaveManager.DeleteKey(string.Format("OwnedAssistants{0}UpgradePrice", (int)_assistant.ForgingLevel + 1));
                SaveManager.DeleteKey(string.Format("OwnedAssistants{0}AssistantLevel", (int)_assistant.ForgingLevel + 1));
                SaveManager.DeleteKey(string.Format("OwnedAssistants{0}ForgeSkillPowerUpsMultiplier", (int)_assistant.ForgingLevel + 1));
                SaveManager.DeleteKey(string.Format("OwnedAssistants{0}UpgradePricePowerUpsMultiplier", (int)_assistant.ForgingLevel + 1));
                SaveManager.DeleteKey(string.Format("OwnedAssistants{0}Hired", (int)_assistant.ForgingLevel + 1));
            }
        }

        // Every seller key is removed, whether or not it exists.
        for (int i = 0; i < ownedSellers.Length; i++) {
            SaveManager.DeleteKey("OwnedSellers" + (i + 1));
        }

        // Clearing the saved power up list lets AfterPrestigeGameSetup rebuild every power up as
        // unbought. Keys not deleted here survive into the next run, such as Rubies,
        // PrestigeModifier, DoubleProfitTime, perk data and the Stats keys.
        SaveManager._saveData.PowerUps.Clear();
        SaveManager.DeleteKey("PlayerForgeSkill");
        SaveManager.DeleteKey("PlayerForgeSkillPrice");
        // Removing Gold is what makes Start choose AfterPrestigeGameSetup instead of LoadGame on
        // the reload.
        SaveManager.DeleteKey("Gold");
        SaveManager.DeleteKey("NetWorth");
        SaveManager.DeleteKey("CurrentUpgradeMultiplier");
        SaveManager.DeleteKey("SpeedUpDuration");
        SaveManager.DeleteKey("SpeedUpMultiplier");
        SaveManager.DeleteKey("SpeedUpReloadTime");
        SaveManager.DeleteKey("SpeedUpCooldown");
        SaveManager.DeleteKey("SpeedUpAvailable");
        SaveManager.DeleteKey("RegularGiftTimer");
        SaveManager.DeleteKey(string.Format("Forge{0}UpgradeLevel", 1));
        SaveManager.DeleteKey("ItemsUpgradedOnThisRun");
        SaveManager.DeleteKey("CurrentlyForgedLevel");
        SaveManager.DeleteKey("ForgeUpgradeFactor");
        SaveManager.DeleteKey("ExitTimeSecond");
        SaveManager.DeleteKey("ExitTimeMinute");
        SaveManager.DeleteKey("ExitTimeHour");
        SaveManager.DeleteKey("ExitTimeDay");
        SaveManager.DeleteKey("ExitTimeMonth");
        SaveManager.DeleteKey("ExitTimeYear");

        SaveManager.Save();
    }

    #endregion

    #region Getters

    /// <returns>
    /// <see cref="prestigeModifier"/> value.
    /// </returns>
    public double GetPrestigeModif() {
        return prestigeModifier;
    }

    /// <summary>
    /// Saves whole game when all necessary scripts are loaded and game manager loading is finished. Simply SaveGame() during Start() method results in overwriting data with default variables as GameManager.Start() method take place 
    /// before all other scripts and during it's execution not all of the game's scripts.
    /// </summary>
    public IEnumerator WaitForComponentsAndSaveGame() {
        // Polls every 0.1 real seconds until each listed singleton exists, then waits until the
        // end of that frame before saving.
        while (MissionManager.Instance == null || AchievementsManager.Instance == null || DailyGift.Instance == null || RegularGift.Instance == null ||
            MissionManager.Instance == null || ForgeManager.Instance == null || MiniGames.Instance == null || AdTicketManager.Instance == null) {
            yield return new WaitForSecondsRealtime(0.1f);
        }
        yield return new WaitForEndOfFrame();
        SaveGame();
    }

    /// <returns>
    /// net worth + gold sum.
    /// </returns>
    public double GetWorth() {
        // Gold on hand plus gold already spent on purchases. This is the same sum that Prestige
        // compares with prestigeThreshold.
        return gold + netWorth;
    }
    #endregion

    #region Coroutines

    /// <summary>
    /// Waits 2.5 seconds after self start and launches idle income procedures.
    /// </summary>
    /// <param name="idleTime">
    /// For how long in seconds were gold per second values 0.
    /// </param>
    private IEnumerator PrepareIdleIncome(double idleTime) {
        // IdleIncome may shorten doubleProfitTime to the part left after the idle period. The GPS
        // refresh is therefore scheduled for when that remainder runs out, so the x2 then leaves
        // the display.
        yield return new WaitForSeconds(2.5f);
        IdleIncome(idleTime);
        StartCoroutine(DelayedRefreshGps(doubleProfitTime));
    }

    /// <summary>
    /// Delayes gold addition.
    /// </summary>
    /// <param name="value">How much gold to be added.</param>
    /// <param name="delay">Delay in seconds</param>
    private IEnumerator DelayedAddGold(double value, float delay) {
        // Uses a scaled-time wait, so the delay runs in game time.
        yield return new WaitForSeconds(delay);
        AddGold(value);
    }

    /// <summary>
    /// Simple coroutine that after 2 seconds sets <see cref="quitAllowed"/> to false.
    /// </summary>
    private IEnumerator DisableQuit() {
        // Uses a real-time wait, so the time scale neither stretches nor shortens the two-second
        // quit window.
        yield return new WaitForSecondsRealtime(2f);
        quitAllowed = false;
    }

    /// <summary>
    /// Each caller in this class passes the double profit time it has just set or restored. The
    /// recount then happens when double profit ends, dropping the x2 from the displayed rate.
    /// </summary>
    private IEnumerator DelayedRefreshGps(float delay) {
        yield return new WaitForSecondsRealtime(delay);
        CountGoldPerSec();
    }
    #endregion

    #region Idle Income

    /// <summary>
    /// Calculates gold that players gets for being inactive while the game's paused.
    /// </summary>
    /// <param name="idleTime">
    /// Time in seconds (maximum 7 days) when affecting assistants were gaining the player gold.
    /// </param>
    private void IdleIncome(double idleTime) {

        #region Statements

        // Idle time is capped at 604800 seconds, which is seven days.
        if (idleTime > 604800) {
            idleTime = 604800;
        }

        idleGold = 0;

        // The seconds left come from the strings SaveGame wrote. Perk2 is the PowerForgeSkill slot
        // (x3) and Perk4 the FastForgeSkill slot (x7777), matching the multipliers used in the
        // loops below.
        double powerForgePerkTime = 0;
        if (SaveManager.HasKey("Perk2TimeLeft")) {
            powerForgePerkTime = Convert.ToDouble(SaveManager.GetString("Perk2TimeLeft"));
        }

        double fastForgePerkTime = 0;
        if (SaveManager.HasKey("Perk4TimeLeft")) {
            fastForgePerkTime = Convert.ToDouble(SaveManager.GetString("Perk4TimeLeft"));
        }

        Debug.Log("Idletime: " + idleTime);
        Debug.Log("DoubleProfitTime: " + doubleProfitTime);
        Debug.Log("Perk time left: " + powerForgePerkTime);

        // The offer to double the income needs at least 86400 / 96 = 900 seconds away, using
        // integer division.
        bool offerDoubleIdleIncome = false;
        if (idleTime >= 86400 / 96) {
            offerDoubleIdleIncome = true;
        }

        #endregion

        #region Main

        // Double profit seconds are consumed first and paid twice. If they fit inside the idle
        // time, idleTime keeps only the rest. If not, every idle second counts as double and dt
        // keeps the leftover. Example: 100 s idle with 300 s of double time gives dt 200,
        // doubleProfitTime 100 and idleTime 0, and double time resumes at 200 afterwards.
        float dt = 0;
        if (doubleProfitTime > 0) {
            if (doubleProfitTime <= idleTime) {
                idleTime -= doubleProfitTime;
            }
            else {
                dt = doubleProfitTime - (float)idleTime;
                doubleProfitTime = (float)idleTime;
                idleTime = 0;
            }
        }

        // The DoubleForgeSkill perk's seconds left are reduced by idleTime as it stands at this
        // point, stopping at zero.
        if (perks[(int)PerkId.DoubleForgeSkill].TimeLeft > 0) {
            if (perks[(int)PerkId.DoubleForgeSkill].TimeLeft <= idleTime) {
                perks[(int)PerkId.DoubleForgeSkill].TimeLeft = 0;
            }
            else {
                perks[(int)PerkId.DoubleForgeSkill].TimeLeft -= (int)idleTime;
            }
        }

        #region BothPerksTime

        // Runs second by second while both forge perks were running. Each tier with a hired
        // assistant and a seller earns ForgeSkill x 3 x 7777 / Durability items times the sell
        // price, doubled while double time remains. Each pass spends one second of double time or
        // of idle time.
        int i = 0;
        while (i < powerForgePerkTime && (i < fastForgePerkTime) && (idleTime > 0 || doubleProfitTime > 0)) {
            if (doubleProfitTime > 0) {
                for (int j = 0; j < ownedAssistants.Length; j++) {
                    if (ownedAssistants[j].Hired && ownedSellers[j]) {
                        idleGold += 2 * ((ownedAssistants[j].ForgeSkill * 3 * 7777 / itemsToForge[j].Durability) * itemsToForge[j].SellPrice);
                    }
                }
                doubleProfitTime -= 1;
            }
            else {
                for (int j = 0; j < ownedAssistants.Length; j++) {
                    if (ownedAssistants[j].Hired && ownedSellers[j]) {
                        idleGold += ((ownedAssistants[j].ForgeSkill * 3 * 7777 / itemsToForge[j].Durability) * itemsToForge[j].SellPrice);
                    }
                }
                idleTime--;
            }
            i++;
        }

        #endregion

        #region FastForgePerkTime

        // overlap records how many seconds both perks shared. The FastForge-only stretch continues
        // from there up to its own time left, and the PowerForge-only stretch restarts from
        // overlap up to its time left. Example: Power 10 s and Fast 4 s give 4 shared seconds, no
        // Fast-only seconds, then 6 Power-only seconds.
        int overlap = i;
        while (i < fastForgePerkTime && (idleTime > 0 || doubleProfitTime > 0)) {
            if (doubleProfitTime > 0) {
                for (int j = 0; j < ownedAssistants.Length; j++) {
                    if (ownedAssistants[j].Hired && ownedSellers[j]) {
                        idleGold += 2 * ((ownedAssistants[j].ForgeSkill * 7777 / itemsToForge[j].Durability) * itemsToForge[j].SellPrice);
                    }
                }
                doubleProfitTime -= 1;
            }
            else {
                for (int j = 0; j < ownedAssistants.Length; j++) {
                    if (ownedAssistants[j].Hired && ownedSellers[j]) {
                        idleGold += (ownedAssistants[j].ForgeSkill * 7777 / itemsToForge[j].Durability) * itemsToForge[j].SellPrice;
                    }
                }
                idleTime--;
            }
            i++;
        }

        #endregion

        #region PowerForgePerkTime

        // The counter returns to overlap because the FastForge loop may have moved it past seconds
        // the PowerForge perk still covers.
        i = overlap;
        while (i < powerForgePerkTime && (idleTime > 0 || doubleProfitTime > 0)) {
            if (doubleProfitTime > 0) {
                for (int j = 0; j < ownedAssistants.Length; j++) {
                    if (ownedAssistants[j].Hired && ownedSellers[j]) {
                        idleGold += 2 * ((ownedAssistants[j].ForgeSkill * 3 / itemsToForge[j].Durability) * itemsToForge[j].SellPrice);
                    }
                }
                doubleProfitTime -= 1;
            }
            else {
                for (int j = 0; j < ownedAssistants.Length; j++) {
                    if (ownedAssistants[j].Hired && ownedSellers[j]) {
                        idleGold += (ownedAssistants[j].ForgeSkill * 3 / itemsToForge[j].Durability) * itemsToForge[j].SellPrice;
                    }
                }
                idleTime--;
            }
            i++;
        }
        #endregion

        #region NoPerksTime

        // Whatever seconds remain are priced at the base rate in one step, with no perk
        // multiplier: double seconds at twice the rate plus normal seconds at the rate. Example:
        // rate 3 with 10 double and 20 normal seconds adds 60 + 60.
        for (int j = 0; j < ownedAssistants.Length; j++) {
            if (ownedAssistants[j].Hired && ownedSellers[j]) {
                idleGold += doubleProfitTime * 2 * ((ownedAssistants[j].ForgeSkill / itemsToForge[j].Durability) * itemsToForge[j].SellPrice);
                idleGold += idleTime * ((ownedAssistants[j].ForgeSkill / itemsToForge[j].Durability) * itemsToForge[j].SellPrice);
            }
        }

        #endregion

        #region Notification

        // Restores the double time that outlasted the idle period, or zero if it all fell inside
        // it, and shows or hides the double-time notice to match.
        doubleProfitTime = dt;
        Debug.Log("DoubleProfitTime after: " + doubleProfitTime);

        if (doubleProfitTime > 0) {
            ForgeNotify.Instance.SwipeIn();
        }
        else if (ForgeNotify.Instance.buttonsVisible > 0) {
            StartCoroutine(ForgeNotify.Instance.WaitForSwipeOut(0.1f));
        }

        #endregion

        // The idle gold is credited at once. The offer panel lets the player receive the same
        // amount a second time, which is how the income is doubled.
        if (idleGold > 0) {
            AddGold(idleGold);

            if (offerDoubleIdleIncome) {
                ShowIdleIncomePanel(string.Format(LocalizationText.GetText("IdleIncome"), NumbersTools.Format(idleGold)) + "!\n" + LocalizationText.GetText("DoubleIdleIncomeQuestion"));
                StartCoroutine(WaitForAdAvailable());
            }
            else {
                Toast.Instance.ShowToast(string.Format(LocalizationText.GetText("IdleIncome"), NumbersTools.Format(idleGold)), 4f);
            }
        }

        #endregion
    }

    /// <summary>
    /// Displays idle income information.
    /// </summary>
    /// <param name="message">Message that tells people how much of gold they gained for being inactive.</param>
    private void ShowIdleIncomePanel(string message) {
        idleIncomePanel.gameObject.SetActive(true);
        idleIncomePanel.Find("Text").GetComponent<Text>().text = message;
        idleIncomePanel.DOLocalMoveY(0f, 0.5f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Keeps the double idle income button disabled until a rewarded ad is ready.
    /// </summary>
    /// <returns></returns>
    private IEnumerator WaitForAdAvailable() {
        // Y is the yes button. It shows NotReadyKey at font size 10 and stays disabled, polling
        // every half real second, until a rewarded ad is ready; then it reads Yes at size 18.
        idleIncomePanel.transform.Find("Y").GetComponentInChildren<Text>().text = LocalizationText.GetText("NotReadyKey");
        idleIncomePanel.transform.Find("Y").GetComponentInChildren<Text>().fontSize = 10;
        idleIncomePanel.transform.Find("Y").GetComponent<Button>().interactable = false;
        while (!AdManager.IsRewardedReady()) {
            yield return new WaitForSecondsRealtime(0.5f);
        }
        idleIncomePanel.transform.Find("Y").GetComponentInChildren<Text>().text = LocalizationText.GetText("Yes");
        idleIncomePanel.transform.Find("Y").GetComponentInChildren<Text>().fontSize = 18;
        idleIncomePanel.transform.Find("Y").GetComponent<Button>().interactable = true;
        print("ADISNOWAVAILABLE");
    }

    /// <summary>
    /// Launches AdManager and during it's closure gets IdleIncomePanel closed by <see cref="CloseIdleIncomePanel"/> and grants player double idle income by <see cref="GrantDoubleIdleIncome"/>.
    /// </summary>
    public void WatchAdAndDoubleIdleIncome() {
        // The panel closes right after the ad is requested, without waiting for its result.
        AdManager.ShowRewardedAd("doubleIdle");
        CloseIdleIncomePanel();
    }

    /// <summary>
    /// Grants player all idle gold in addition to depends addition.
    /// </summary>
    public void GrantDoubleIdleIncome() {
        // Adds idleGold a second time. IdleIncome already credited it once, so 500 idle gold
        // becomes 1000 in total.
        AddGold(idleGold);
        Toast.Instance.ShowToast(string.Format(LocalizationText.GetText("DoubleIdleIncomeGranted"), NumbersTools.Format(idleGold)), 3f);
    }

    /// <summary>
    /// Checks if player has any ad tickets. If so, grants him double idle income. Else spawns a panel that tells him that he's out of tickets.
    /// </summary>
    public void GrantDoubleIdleBySkipButton() {
        // A spent ad ticket replaces the ad. Without a ticket, the tickets panel is shown and the
        // idle panel stays open.
        if (AdTicketManager.Instance.UseTicket()) {
            AddGold(idleGold);
            Toast.Instance.ShowToast(string.Format(LocalizationText.GetText("DoubleIdleIncomeGranted"), NumbersTools.Format(idleGold)), 2f);
            CloseIdleIncomePanel();
        }
        else {
            AdTicketManager.Instance.ShowTicketsPanel();
        }
    }

    /// <summary>
    /// Swipes down IdleIncomePanel.
    /// </summary>
    public void CloseIdleIncomePanel() {
        // Slides the panel down to local y -650 over 0.5 s. CloseIdleIncomePanelUtil then hides
        // it.
        idleIncomePanel.DOLocalMoveY(-650, 0.5f).SetEase(Ease.InBack);
        StartCoroutine(CloseIdleIncomePanelUtil());
    }

    private IEnumerator CloseIdleIncomePanelUtil() {
        // Waits 0.6 s, just past the 0.5 s tween, then hides the panel. It then moves the panel to
        // local y 650, the point from which the next ShowIdleIncomePanel tween moves it to 0.
        yield return new WaitForSeconds(0.6f);
        idleIncomePanel.gameObject.SetActive(false);
        idleIncomePanel.transform.localPosition = new Vector3(0f, 650f, 0f);
    }
    #endregion

    #region PowerUps

    /// <summary>
    /// Adds all possible power ups of a type PlayerForgeSkill to the power up SaveManager._saveData.powerUps instance.
    /// </summary>
    private void SetupPlayerForgeSkillPowerUps() {

        // Seventeen multipliers are paired in order with seventeen prices. The first power up
        // costs 25000 and triples the player skill; the second costs 1e6 and doubles it.
        Queue<int> playerSkillMultipliers = new Queue<int>(new int[17] { 3, 2, 3, 3, 2, 2, 2, 3, 2, 2, 2, 4, 4, 6, 6, 4, 3 });
        Queue<double> playerSkillMultipliersPrices = new Queue<double>(new double[17] { 25000, 1e+6, 10000000, 100000000,
                                                                            2500000000, 10000000000, 50000000000, 250000000000,
                                                                            1000000000000, 5000000000000, 50000000000000,
                                                                            500000000000000, 10000000000000000, 500000000000000000,
                                                                            1e+20, 5e+23,
                                                                            2.5e+26 });

        // Pairs are taken from the front of both queues, so the arrays' order defines which
        // multiplier gets which price.
        while (playerSkillMultipliers.Count > 0 && playerSkillMultipliersPrices.Count > 0) {
            SaveManager._saveData.PowerUps.Add(new PowerUp(PowerUpType.PlayerForgeSkill, playerSkillMultipliersPrices.Dequeue(), playerSkillMultipliers.Dequeue()));
        }
    }

    /// <summary>
    /// Adds all possible power ups of a type SpeedUpSkillUpgrade to the power up SaveManager._saveData.powerUps instance.
    /// </summary>
    private void SetupSpeedUpSkillUpgrades() {
        // Seventeen prices. Each SpeedUpSkillUpgrade has value 0, because BuyPowerUp handles this
        // type itself: the first one makes the skill available, and each later one adds 2.5 to its
        // multiplier.
        Queue<double> speedUpSkillUpgradePrices = new Queue<double>(new double[] { 77000, 777770, 7.7777e+6, 7.7777e+8, 
                                                                                   7.7777e+9, 7.7777e+11, 7.7777e+12, 
                                                                                   7.7777e+14, 7.7777e+15, 
                                                                                   7.7777e+17, 7.7777e+18, 
                                                                                   7.7777e+20, 7.7777e+21, 
                                                                                   7.7777e+23, 7.7777e+24,
                                                                                   7.7777e+26, 
                                                                                   7.7777e+27});
        while (speedUpSkillUpgradePrices.Count > 0) {
            SaveManager._saveData.PowerUps.Add(new PowerUp(PowerUpType.SpeedUpSkillUpgrade, speedUpSkillUpgradePrices.Dequeue(), 0));
        }
    }

    /// <summary>
    /// Adds all items' sellers to the power up SaveManager._saveData.powerUps instance.
    /// </summary>
    private void SetupAutoSellers() {
        // One seller per tier, priced at ten times that tier's base cost. Its value is -1 because
        // it carries no multiplier, and the last argument is the tier index.
        for (int i = 0; i < 10; i++) {
            SaveManager._saveData.PowerUps.Add(new PowerUp(PowerUpType.Seller, ForgeItem.baseCost[i] * 10, -1, i));
        }
    }

    ///<summary>
    ///Sets up and adds all items' powerups in appropriate types to the SaveManager._saveData.powerUps instance.
    ///</summary>
    private void SetupItemsPowerups() {
        // Fixed seeds make both generation passes produce the same power ups on every new run. The
        // generator is reseeded from the tick count afterwards, so later Random calls, such as the
        // magic item roll, are not fixed. Any change to the number or order of Random calls inside
        // the passes changes every later generated power up.
        UnityEngine.Random.InitState(1337);
        AddItemsPowerups();
        UnityEngine.Random.InitState(1338);
        AddItemsPowerups2();
        UnityEngine.Random.InitState(Environment.TickCount);
    }

    /// <summary>
    /// Adds one power up of the given type per tier, with a random value between minValue and
    /// maxValue. The price is base cost times PRICE_MULTIPLIER to the power recipeLevel, less 5
    /// percent per tier index, so tier 0 pays the full price and tier 9 pays 55 percent.
    /// </summary>
    private void AddItemsPowerups(PowerUpType type, double minValue, double maxValue, double recipeLevel) {

        double recipeMult = Math.Pow(ForgeItem.PRICE_MULTIPLIER, recipeLevel);

        for (int i = 0; i < itemsToForge.Length; i++) {
            double costMult = 1d - (i * 0.05);
            double affectMult = UnityEngine.Random.value * (maxValue - minValue) + minValue;
            SaveManager._saveData.PowerUps.Add(new PowerUp(type, ForgeItem.baseCost[i] * recipeMult * costMult, affectMult, i));
        }
    }

    /// <summary>
    /// First pass, for prices from 51 up to 1e95. For each tier, cnt starts at 5 levels and every
    /// step adds 10, 15 or 20. The price is base cost x PRICE_MULTIPLIER^cnt x itemCost, where
    /// itemCost makes the first tier twice as dear and the last at par. Skipped prices still
    /// advance cnt and use random numbers; the loop ends once a price reaches 1e95.
    /// </summary>
    private void AddItemsPowerups() {

        double cost = 0;
        double value = 0;
        int cnt = 0;
        int cntWithRecipes = 5;
        int levelDifference = 0;
        double[] itemCost = { 2, 1.8, 1.7, 1.6, 1.5, 1.4, 1.3, 1.2, 1.1, 1 }; //price multiplier of certain item
        Enum[] types = { PowerUpType.AssistantPriceMultiplier, PowerUpType.AssistantSkillMultiplier, PowerUpType.DurabilityMultiplier,
                            PowerUpType.ItemBuyPriceMultiplier, PowerUpType.SellPriceMultiplier };
        
        for (int i = 0; i < 10; i++) {
            // costMultiplier grows by 1.0349 after each power up priced under 1e33, and shrinks by
            // the same factor for each one priced between 1e61 and 1e75. After three cheap power
            // ups it is about 1.108.
            double costMultiplier = 1d;
            double affectMultiplier = 1.0349;

            cnt = cntWithRecipes;
            do {
                levelDifference = RandomLevelDifference();
                cnt += levelDifference;
                PowerUpType powerType = (PowerUpType)types[UnityEngine.Random.Range(0, types.Length)];
                cost = ForgeItem.baseCost[i] * Math.Pow(ForgeItem.PRICE_MULTIPLIER, cnt) * itemCost[i];
                // continue in a do-while jumps to the loop condition, so a price under 51 just
                // moves on to the next step, while one above 1e95 ends the tier.
                if (cost < 51) {
                    continue;
                }
                if (cost > 1e95) {
                    continue;
                }

                value = 1d;

                switch (powerType) {
                    case PowerUpType.AssistantSkillMultiplier:
                    case PowerUpType.SellPriceMultiplier:
                        // Bigger level jumps give stronger effects: boosts between 1.25 and 1.5,
                        // 1.75 and 2, or 2.5 and 3 times for jumps of 10, 15 and 20, all scaled up
                        // by costMultiplier.
                        if (levelDifference == 10) {
                            value = UnityEngine.Random.Range(1.25f, 1.5f);
                        }
                        else if (levelDifference == 15) {
                            value = UnityEngine.Random.Range(1.75f, 2);
                        }
                        else if (levelDifference == 20) {
                            value = UnityEngine.Random.Range(2.5f, 3);
                        }
                        value *= costMultiplier;
                        break;

                    case PowerUpType.AssistantPriceMultiplier:
                    case PowerUpType.DurabilityMultiplier:
                    case PowerUpType.ItemBuyPriceMultiplier:
                        // Price and durability cuts are drawn between 0.8 and 0.75, 0.6 and 0.55,
                        // or 0.5 and 0.45 for jumps of 10, 15 and 20. They are divided by
                        // costMultiplier, so they cut deeper as it grows.
                        if (levelDifference == 10) {
                            value = UnityEngine.Random.Range(0.8f, 0.75f);
                        }
                        else if (levelDifference == 15) {
                            value = UnityEngine.Random.Range(0.6f, 0.55f);
                        }
                        else if (levelDifference == 20) {
                            value = UnityEngine.Random.Range(0.5f, 0.45f);
                        }
                        value /= costMultiplier;
                        break;
                }

                // value stays exactly 1 only when no jump size matched, and that case is logged
                // with the tier, the jump and the price.
                if (value == 1) {
                    Debug.LogWarning(string.Format("New Powerup: Tier {0}, LevelDifference {1}, Price {2}", i, levelDifference, NumbersTools.Format(cost)));
                }

                SaveManager._saveData.PowerUps.Add(new PowerUp(powerType, cost, value, i));

                if (cost < 1e33) {
                    costMultiplier *= affectMultiplier;
                }
                if (cost > 1e61 && cost < 1e75) {
                    costMultiplier /= affectMultiplier;
                }

            } while (cost < 1e95);
        }
    }

    /// <summary>
    /// Second pass, with the same steps but keeping only prices from 1e95 to 1e122. It restarts at
    /// cnt 5 with a different seed. Every kept price is at least 1e95, so neither costMultiplier
    /// adjustment fires and the multiplier stays 1.
    /// </summary>
    private void AddItemsPowerups2() {

        double cost = 1e95;
        double value = 0;
        int cnt = 0;
        int cntWithRecipes = 5;
        int levelDifference = 0;
        double[] itemCost = { 2, 1.8, 1.7, 1.6, 1.5, 1.4, 1.3, 1.2, 1.1, 1 }; //price multiplier of certain item
        Enum[] types = { PowerUpType.AssistantPriceMultiplier, PowerUpType.AssistantSkillMultiplier, PowerUpType.DurabilityMultiplier,
                            PowerUpType.ItemBuyPriceMultiplier, PowerUpType.SellPriceMultiplier };

        for (int i = 0; i < 10; i++) {

            double costMultiplier = 1d;
            double affectMultiplier = 1.0349;

            cnt = cntWithRecipes;
            do {
                levelDifference = RandomLevelDifference();
                cnt += levelDifference;
                PowerUpType powerType = (PowerUpType)types[UnityEngine.Random.Range(0, types.Length)];
                cost = ForgeItem.baseCost[i] * Math.Pow(ForgeItem.PRICE_MULTIPLIER, cnt) * itemCost[i];
                if (cost < 1e95) {
                    continue;
                }
                if (cost > 1e122) {
                    continue;
                }

                value = 1d;

                switch (powerType) {
                    case PowerUpType.AssistantSkillMultiplier:
                    case PowerUpType.SellPriceMultiplier:
                        if (levelDifference == 10) {
                            value = UnityEngine.Random.Range(1.25f, 1.5f);
                        }
                        else if (levelDifference == 15) {
                            value = UnityEngine.Random.Range(1.75f, 2);
                        }
                        else if (levelDifference == 20) {
                            value = UnityEngine.Random.Range(2.5f, 3);
                        }
                        value *= costMultiplier;
                        break;

                    case PowerUpType.AssistantPriceMultiplier:
                    case PowerUpType.DurabilityMultiplier:
                    case PowerUpType.ItemBuyPriceMultiplier:
                        if (levelDifference == 10) {
                            value = UnityEngine.Random.Range(0.8f, 0.75f);
                        }
                        else if (levelDifference == 15) {
                            value = UnityEngine.Random.Range(0.6f, 0.55f);
                        }
                        else if (levelDifference == 20) {
                            value = UnityEngine.Random.Range(0.5f, 0.45f);
                        }
                        value /= costMultiplier;
                        break;
                }

                if (value == 1) {
                    Debug.LogWarning(string.Format("New Powerup: Tier {0}, LevelDifference {1}, Price {2}", i, levelDifference, NumbersTools.Format(cost)));
                }

                SaveManager._saveData.PowerUps.Add(new PowerUp(powerType, cost, value, i));

                if (cost < 1e33) {
                    costMultiplier *= affectMultiplier;
                }
                if (cost > 1e61 && cost < 1e75) {
                    costMultiplier /= affectMultiplier;
                }

            } while (cost < 1e122);
        }
    }

    /// <returns>
    /// Random level difference of 10, 15 or 20 with weights 4, 3 and 2 respectively. Used to randomise items' powerups.
    /// </returns>
    private int RandomLevelDifference() {
        // Weighted pick. Range(0, 9) gives 0 to 8: values 0 to 3 return 10, 4 to 6 return 15, and
        // 7 to 8 return 20, computed as 5 + cnt x 5.
        int[] parts = { 4, 3, 2 };

        int total = parts.Sum();
        int random = UnityEngine.Random.Range(0, total);

        int min = 0;
        int cnt = 0;

        foreach (var part in parts) {
            cnt++;
            min += part;
            if (random < min) {
                return 5 + cnt * 5;
            }
        }

        return 10;
    }

    /// <summary>
    /// Adds all possible power ups of a type AllItemsSellPriceMultiplier to the power up SaveManager._saveData.powerUps instance.
    /// </summary>
    private void SetupAllPricesPowerups() {

        // Twenty-eight prices are paired in order with twenty-eight multipliers for every item's
        // sell price. The first costs 1.23e9 and doubles all sell prices.
        Queue<double> allItemsPricesBuyPrice = new Queue<double>(new double[] { 1.23E+9d, 1.23E+24d, 3.21E+27d, 1.23E+30d, 1.23E+36d, 3.21E+39d,
                                                                1.23E+42d, 6.8212E+43d, 3.21E+45d, 1.23E+48d, 5.43E+74d, 3.21E+75d, 
                                                                5.43E+76d, 1.23E+78d, 1.23E+81d, 8.78E+82d, 8.78E+84d, 8.78E+90d, 8.878E+94d, 
                                                                8.78E+96d, 8.78E+99d, 8.78E+101d, 8.78E+102d, 8.78E+105d, 8.78E+107d, 
                                                                8.78E+108d, 8.78E+110d, 8.78E+111d });
        Queue<double> allItemsPricesAffectMultiplier = new Queue<double>(new double[] { 2d, 1.5, 1.25, 1.33, 1.62, 2.83, 2.63, 2.97, 2.58,
                                                                                        1.5, 3.02, 3.33, 1.99, 3.45, 1.52, 1.5, 4, 4, 4, 4,
                                                                                         4, 2, 4, 4, 2, 4, 2, 4 });

        while (allItemsPricesBuyPrice.Count > 0 && allItemsPricesAffectMultiplier.Count > 0) {
            SaveManager._saveData.PowerUps.Add(new PowerUp(PowerUpType.AllItemsSellPriceMultiplier, allItemsPricesBuyPrice.Dequeue(), allItemsPricesAffectMultiplier.Dequeue()));
        }
    }

    /// <summary>
    /// Sets up <see cref="SaveManager._saveData.PowerUps"/> list from the beginning, every some method, order their components depending their prices and put that in into the power ups panel.
    /// </summary>
    private void PowerUpsSetup() {

        // Starts from an empty list and appends sellers, player skill, speed-up, item and
        // all-items power ups. It names them while they are still in generation order, counts
        // them, then sorts by ascending price. RefreshPowerUps shows the cheapest unbought ones
        // first, and BuyAllAvailablePowerUps stops at the first one it cannot afford; both rely on
        // that order.
        SaveManager._saveData.PowerUps = new List<PowerUp>();

        SetupAutoSellers();
        SetupPlayerForgeSkillPowerUps();
        SetupSpeedUpSkillUpgrades();
        SetupItemsPowerups();
        SetupAllPricesPowerups();
        SetupPowerUpNamesArrays();

        // Names are assigned before sorting, so each name group is numbered in generation order.
        ChangePowerUpsLanguage();

        unlockablesBought = (short)SaveManager._saveData.PowerUps.Count(p => p.IsBought);
        POWERUPS_QUANTITY = SaveManager._saveData.PowerUps.Count;

        // Counting before sorting is safe because sorting neither adds nor removes entries.
        SaveManager._saveData.PowerUps = SaveManager._saveData.PowerUps.OrderBy(p => p.Price).ToList();

        RefreshUnlockablesText();
    }
    #endregion

    #region Perks

    /// <summary>
    /// Creates all perks, restoring their saved state.
    /// </summary>
    private void PerksSetup() {

        // Timed perks 1 to 4 get their saved turn-off date when a PerkNHour key exists. The keys
        // are 1-based, so Perk1 is ImmediateIncome and Perk4 is FastForgeSkill. The numbers passed
        // are the ruby price and the duration in seconds; the first perk costs 50 rubies and lasts
        // 21600 s, six hours.
        perks = new Perk[PERKS_QUANTITY];

        if (SaveManager.HasKey("Perk1Hour")) {
            perks[(int)PerkId.ImmediateIncome] = new Perk(LocalizationText.GetText("PerkName0"),
                                                          50,
                                                          LocalizationText.GetText("PerkDescr0"), 21600,
                                                          SaveManager.HasKey("Perk1Active"),
                                                          SaveManager.GetInt("Perk1Year", 0),
                                                          SaveManager.GetInt("Perk1Month", 0),
                                                          SaveManager.GetInt("Perk1Day", 0),
                                                          SaveManager.GetInt("Perk1Hour", 0),
                                                          SaveManager.GetInt("Perk1Minute", 0),
                                                          SaveManager.GetInt("Perk1Second", 0));
        }


        else {
            perks[(int)PerkId.ImmediateIncome] = new Perk(LocalizationText.GetText("PerkName0"),
                                                          50,
                                                          LocalizationText.GetText("PerkDescr0"), 21600,
                                                          SaveManager.HasKey("Perk1Active"));
        }

        if (SaveManager.HasKey("Perk2Hour")) {
            perks[(int)PerkId.PowerForgeSkill] = new Perk(LocalizationText.GetText("PerkName1"),
                                                          100,
                                                          LocalizationText.GetText("PerkDescr1"), 7200,
                                                          SaveManager.HasKey("Perk2Active"),
                                                          SaveManager.GetInt("Perk2Year", 0),
                                                          SaveManager.GetInt("Perk2Month", 0),
                                                          SaveManager.GetInt("Perk2Day", 0),
                                                          SaveManager.GetInt("Perk2Hour", 0),
                                                          SaveManager.GetInt("Perk2Minute", 0),
                                                          SaveManager.GetInt("Perk2Second", 0));
        }

        else {
            perks[(int)PerkId.PowerForgeSkill] = new Perk(LocalizationText.GetText("PerkName1"),
                                                          100,
                                                          LocalizationText.GetText("PerkDescr1"), 7200,
                                                          SaveManager.HasKey("Perk2Active"));
        }

        if (SaveManager.HasKey("Perk3Hour")) {
            perks[(int)PerkId.DoubleForgeSkill] = new Perk(LocalizationText.GetText("PerkName2"),
                                                           150,
                                                           LocalizationText.GetText("PerkDescr2"), 86400,
                                                           SaveManager.HasKey("Perk3Active"),
                                                           SaveManager.GetInt("Perk3Year", 0),
                                                           SaveManager.GetInt("Perk3Month", 0),
                                                           SaveManager.GetInt("Perk3Day", 0),
                                                           SaveManager.GetInt("Perk3Hour", 0),
                                                           SaveManager.GetInt("Perk3Minute", 0),
                                                           SaveManager.GetInt("Perk3Second", 0));
        }

        else {
            perks[(int)PerkId.DoubleForgeSkill] = new Perk(LocalizationText.GetText("PerkName2"),
                                                           150,
                                                           LocalizationText.GetText("PerkDescr2"), 86400,
                                                           SaveManager.HasKey("Perk3Active"));
        }

        if (SaveManager.HasKey("Perk4Hour")) {
            perks[(int)PerkId.FastForgeSkill] = new Perk(LocalizationText.GetText("PerkName3"),
                                                         177,
                                                         LocalizationText.GetText("PerkDescr3"), 14,
                                                         SaveManager.HasKey("Perk4Active"),
                                                         SaveManager.GetInt("Perk4Year", 0),
                                                         SaveManager.GetInt("Perk4Month", 0),
                                                         SaveManager.GetInt("Perk4Day", 0),
                                                         SaveManager.GetInt("Perk4Hour", 0),
                                                         SaveManager.GetInt("Perk4Minute", 0),
                                                         SaveManager.GetInt("Perk4Second", 0));
        }

        else {
            perks[(int)PerkId.FastForgeSkill] = new Perk(LocalizationText.GetText("PerkName3"),
                                                         177,
                                                         LocalizationText.GetText("PerkDescr3"), 14,
                                                         SaveManager.HasKey("Perk4Active"));
        }

        // Active timed perks show their ActiveText and start a countdown on it from TimeLeft.
        for (byte i = 0; i < 4; i++) {
            if (perks[i].IsActive) {
                perksPanels[i].Find("ActiveText").gameObject.SetActive(true);
                StartCoroutine(perks[i].PerkTimer(perksPanels[i].Find("ActiveText").GetComponent<Text>(), perks[i].TimeLeft));
            }
        }

        // Bull Market and Extra Bellows have no duration and can be bought repeatedly.
        // OpportunityCall and DoubleAssistants are active when their own Double...PerkActive keys
        // exist.
        perks[(int)PerkId.BullMarket] = new Perk(LocalizationText.GetText("PerkName4"),
                                                 250,
                                                 LocalizationText.GetText("PerkDescr4"), 0,
                                                 SaveManager.HasKey("Perk5Active"));

        perks[(int)PerkId.OpportunityCall] = new Perk(LocalizationText.GetText("PerkName5"),
                                                      0,
                                                      LocalizationText.GetText("PerkDescr5"), 0,
                                                      SaveManager.HasKey("DoublePricesPerkActive"));

        if (perks[(int)PerkId.OpportunityCall].IsActive) {
            perksPanels[(int)PerkId.OpportunityCall].Find("ActiveText").gameObject.SetActive(true);
            perksPanels[(int)PerkId.OpportunityCall].Find("ActiveText").GetComponent<Text>().text = LocalizationText.GetText("ActivatedKey");
        }

        perks[(int)PerkId.ExtraBellows] = new Perk(LocalizationText.GetText("PerkName6"),
                                                   500,
                                                   LocalizationText.GetText("PerkDescr6"), 0,
                                                   SaveManager.HasKey("Perk7Active"));

        // Seller, RestApi and OnSale are always created inactive here.
        perks[(int)PerkId.Seller] = new Perk(LocalizationText.GetText("PerkName7"),
                                             20,
                                             LocalizationText.GetText("PerkDescr7"), 7200,
                                             false);

        perks[(int)PerkId.RestApi] = new Perk(LocalizationText.GetText("PerkName8"),
                                              50,
                                              LocalizationText.GetText("PerkDescr8"), 21600,
                                              false);

        perks[(int)PerkId.OnSale] = new Perk(LocalizationText.GetText("PerkName9"),
                                             100,
                                             LocalizationText.GetText("PerkDescr9"), 64800,
                                             false);

        perks[(int)PerkId.DoubleAssistants] = new Perk(LocalizationText.GetText("PerkName10"),
                                                       0,
                                                       LocalizationText.GetText("PerkDescr10"), 0,
                                                       SaveManager.HasKey("DoubleAssistantsPerkActive"));

        // The permanent DoubleAssistants perk is labelled as activated instead of showing a
        // countdown.
        if (perks[(int)PerkId.DoubleAssistants].IsActive) {
            perksPanels[(int)PerkId.DoubleAssistants].Find("ActiveText").gameObject.SetActive(true);
            perksPanels[(int)PerkId.DoubleAssistants].Find("ActiveText").GetComponent<Text>().text = LocalizationText.GetText("ActivatedKey");
        }
    }

    /// <summary>
    /// Simply updates perks info text if language has been changed.
    /// </summary>
    public void ChangePerksLanguage() {
        // Localization keys here are 0-based, PerkName0 to PerkName10, unlike the 1-based save
        // keys.
        for (int i = 0; i < PERKS_QUANTITY; i++) {
            perks[i].SetStrings(LocalizationText.GetText("PerkName" + i), LocalizationText.GetText("PerkDescr" + i));
        }

        RefreshPerks();
    }

    /// <summary>
    /// Translates and adjusts powerups' info texts to current language and stated abilities of the power up if needed.
    /// </summary>
    public void ChangePowerUpsLanguage() {

        // Recipe names are loaded only while the first entry is empty or null, so later calls keep
        // the names already loaded.
        if (forgeItemNames[0] == string.Empty || forgeItemNames[0] == null) {
            for (int i = 0; i < 10; i++) {
                forgeItemNames[i] = LocalizationText.GetText("RecipeName" + (i + 1));
            }
        }

        string name = string.Empty;
        string descr = string.Empty;
        // One running name counter per name group, starting at 1. Each unbought power up takes the
        // next name in its group, and a case resets its counter to 1 once it passes the group
        // size, so names repeat in a cycle. Bought power ups keep their strings and do not advance
        // any counter.
        int[] powerUpCounters = new int[8] { 1, 1, 1, 1, 1, 1, 1, 1 };

        foreach (PowerUp p in SaveManager._saveData.PowerUps) {
            if (p.IsBought == false) {
                descr = LocalizationText.GetText(p.Type.ToString() + "Descr");
                // The name group is the type's enum value plus one. AllItemsSellPriceMultiplier is
                // the exception: it borrows group 4 and that group's counter.
                int index = (int)p.Type + 1;
                switch (p.Type) {
                    case PowerUpType.PlayerForgeSkill:
                        descr = string.Format(descr, NumbersTools.Format(p.Value));
                        if (powerUpCounters[5] > powerUpNamesArrays[5].Length) {
                            powerUpCounters[5] = 1;
                        }
                        break;
                    case PowerUpType.Seller:
                        descr = string.Format(descr, forgeItemNames[p.AffectedIndex]);
                        if (powerUpCounters[0] > powerUpNamesArrays[0].Length) {
                            powerUpCounters[0] = 1;
                        }
                        break;
                    case PowerUpType.AssistantSkillMultiplier:
                        descr = string.Format(descr, ToRoman(p.AffectedIndex), NumbersTools.Format(p.Value));
                        if (powerUpCounters[1] > powerUpNamesArrays[1].Length) {
                            powerUpCounters[1] = 1;
                        }
                        break;
                    case PowerUpType.AssistantPriceMultiplier:
                        descr = string.Format(descr, ToRoman(p.AffectedIndex), NumbersTools.Format(p.Value));
                        if (powerUpCounters[2] > powerUpNamesArrays[2].Length) {
                            powerUpCounters[2] = 1;
                        }
                        break;
                    case PowerUpType.SellPriceMultiplier:
                        descr = string.Format(descr, forgeItemNames[p.AffectedIndex], NumbersTools.Format(p.Value));
                        if (powerUpCounters[3] > powerUpNamesArrays[3].Length) {
                            powerUpCounters[3] = 1;
                        }
                        break;
                    case PowerUpType.DurabilityMultiplier:
                        descr = string.Format(descr, forgeItemNames[p.AffectedIndex], NumbersTools.Format(p.Value));
                        if (powerUpCounters[4] > powerUpNamesArrays[4].Length) {
                            powerUpCounters[4] = 1;
                        }
                        break;
                    case PowerUpType.SpeedUpSkillUpgrade:
                        if (powerUpCounters[6] > powerUpNamesArrays[6].Length) {
                            powerUpCounters[6] = 1;
                        }
                        break;
                    case PowerUpType.ItemBuyPriceMultiplier:
                        descr = string.Format(descr, forgeItemNames[p.AffectedIndex], NumbersTools.Format(p.Value));
                        if (powerUpCounters[7] > powerUpNamesArrays[7].Length) {
                            powerUpCounters[7] = 1;
                        }
                        break;
                    case PowerUpType.AllItemsSellPriceMultiplier:
                        descr = string.Format(descr, NumbersTools.Format(p.Value));
                        index = 4;
                        if (powerUpCounters[3] > powerUpNamesArrays[3].Length) {
                            powerUpCounters[3] = 1;
                        }
                        break;
                    default:
                        break;
                }
                // Post-increment: the current counter value picks the name, and then the counter
                // advances.
                name = LocalizationText.GetText(string.Format("PowerUpName{0}-{1}", index, powerUpCounters[index - 1]++));

                if (p.Type == PowerUpType.Seller) {
                    // Seller names take the tier's Roman numeral.
                    name = string.Format(name, ToRoman(p.AffectedIndex));
                }

                p.SetStrings(name, descr);
            }
        }

        RefreshPowerUps();
    }

    /// <returns>
    /// Roman number depending input parameter.
    /// </returns>
    private string ToRoman(int i) {
        switch (i) {
            case 0:
            return "I";

            case 1:
            return "II";

            case 2:
            return "III";

            case 3:
            return "IV";

            case 4:
            return "V";

            case 5:
            return "VI";

            case 6:
            return "VII";

            case 7:
            return "VIII";

            case 8:
            return "IX";

            case 9:
            return "X";

            default:
            return string.Empty;
        }
    }

    /// <summary>
    /// Gives player immediate idle income - with first perk. Used in perks panel.
    /// </summary>
    /// <param name="index">
    /// Index of a perk in gamemanager.perks array.
    /// </param>
    public void ImmediateIncome(int index) {

        // Needs at least one hired assistant. The payout is Duration seconds of every hired
        // assistant's base rate, ForgeSkill / Durability x SellPrice, ignoring sellers and perk
        // multipliers. Example: 21600 s with one assistant making 2 gold per second gives 43200
        // gold, and the toast shows 6 hours.
        bool HasAssi = false;
        for (int i = 0; i < ownedAssistants.Length; i++) {
            if (ownedAssistants[i].Hired) {
                HasAssi = true;
                break;
            }
        }

        if (!HasAssi) {
            Toast.Instance.ShowToast(LocalizationText.GetText("NoAssistants"), 2);
            SfxManager.Instance.PlayErrorSound();
            return;
        }

        if (rubies >= perks[index].Price) {

            rubies -= perks[index].Price;
            RefreshRubies();

            double backupGold = 0;
            for (int i = 0; i < ownedAssistants.Length; i++) {
                if (ownedAssistants[i].Hired) {
                    backupGold += perks[index].Duration * ((ownedAssistants[i].ForgeSkill / itemsToForge[i].Durability) * itemsToForge[i].SellPrice);
                }
            }

            AddGold(backupGold);
            Toast.Instance.ShowToast(string.Format(LocalizationText.GetText("ImmediateIncome"), perks[index].Duration / 3600f, NumbersTools.Format(backupGold)), 3f);

        }
        else {
            Toast.Instance.ShowToast(LocalizationText.GetText("NotEnoughRubies"), 2f);
            SfxManager.Instance.PlayErrorSound();
        }

        // Saves after every attempt that passes the assistant check, whether or not it was paid
        // for.
        SaveGame();
    }

    /// <summary>
    /// Activates all perks except BullMarket, OpportunityCall, ExtraBellows and one-time unlockable. Used in perks panel.
    /// </summary>
    /// <param name="index">
    /// Index of a perk in gamemanager.perks array.
    /// </param>
    public void SetPerkActive(int index) {

        // An already active perk is refused before any rubies are taken.
        if (perks[index].IsActive) {
            Toast.Instance.ShowToast(LocalizationText.GetText("AlreadyActive"), 2f);
            return;
        }
        else {

            // FastForgeSkill and PowerForgeSkill multiply assistant skill, so they require a hired
            // assistant.
            if (index == (int)PerkId.FastForgeSkill || index == (int)PerkId.PowerForgeSkill) {

                bool HasAssi = false;
                for (int i = 0; i < ownedAssistants.Length; i++) {
                    if (ownedAssistants[i].Hired) {
                        HasAssi = true;
                        break;
                    }
                }

                if (!HasAssi) {
                    Toast.Instance.ShowToast(LocalizationText.GetText("NoAssistants"), 2);
                    SfxManager.Instance.PlayErrorSound();
                    return;
                }

            }

            if (rubies >= perks[index].Price) {

                rubies -= perks[index].Price;
                RefreshRubies();

                // SaveGame stores the turn-off date. TimeLeft feeds the on-screen timer.
                perks[index].IsActive = true;
                perks[index].TurnOffDate = DateTime.Now.AddSeconds(perks[index].Duration);

                RefreshPerks();

                perksPanels[index].Find("ActiveText").gameObject.SetActive(true);
                perks[index].TimeLeft = (int)perks[index].Duration;
                StartCoroutine(perks[index].PerkTimer(perksPanels[index].Find("ActiveText").GetComponent<Text>(), perks[index].TimeLeft));

                // DoubleForgeSkill sets 86400 seconds of double profit and schedules a GPS refresh
                // for when it ends.
                if (index == (int)PerkId.DoubleForgeSkill) {
                    doubleProfitTime = 24 * 3600;
                    ForgeNotify.Instance.SwipeIn();
                    StartCoroutine(DelayedRefreshGps(86400));
                }

                // Refreshes every card where the perk multipliers appear, then recounts gold per
                // second.
                RefreshPlayerForgeSkill();
                for (int i = 0; i < ownedAssistants.Length; i++) {
                    RefreshAssistant(i);
                }

                CountGoldPerSec();

            }
            else {
                Toast.Instance.ShowToast(LocalizationText.GetText("NotEnoughRubies"), 2f);
                SfxManager.Instance.PlayErrorSound();
            }
        }

        SaveGame();
    }

    /// <summary>
    /// Permanently decrease all items prices by 2x if not done so already.
    /// </summary>
    public void DoublePricesPerk(bool isSaveNecessary = false) {

        // Charges nothing. It marks the perk and sets the DoublePricesPerkActive key, which
        // AfterPrestigeGameSetup and RefreshPerks check. Saving is optional because
        // AfterPrestigeGameSetup calls this while the key is already saved.
        perks[(int)PerkId.OpportunityCall].IsActive = true;
        perksPanels[(int)PerkId.OpportunityCall].Find("ActiveText").gameObject.SetActive(true);
        perksPanels[(int)PerkId.OpportunityCall].Find("ActiveText").GetComponent<Text>().text = LocalizationText.GetText("ActivatedKey");
        SaveManager.SetString("DoublePricesPerkActive", "true");

        if (isSaveNecessary) {
            SaveGame();
        }

        RefreshRecipes();
        CountGoldPerSec();
    }

    /// <summary>
    /// Permanently double all assistants' skills power if it's not done so already.
    /// </summary>
    public void DoubleAssistantsPerk(bool isSaveNecessary = false) {

        // Same pattern as DoublePricesPerk, with the DoubleAssistantsPerkActive key. Every
        // assistant card is redrawn afterwards.
        perks[(int)PerkId.DoubleAssistants].IsActive = true;
        perksPanels[(int)PerkId.DoubleAssistants].Find("ActiveText").gameObject.SetActive(true);
        perksPanels[(int)PerkId.DoubleAssistants].Find("ActiveText").GetComponent<Text>().text = LocalizationText.GetText("ActivatedKey");
        SaveManager.SetString("DoubleAssistantsPerkActive", "true");

        if (isSaveNecessary) {
            SaveGame();
        }

        for (int i = 0; i < ownedAssistants.Length; i++) {
            RefreshAssistant(i);
        }

        CountGoldPerSec();
    }

    /// <summary>
    /// Increases BullMarket limited recipes' prices, if any left. Used in perks panel.
    /// </summary>
    public void BullMarketPerk() {

        // Can be bought repeatedly. Each purchase raises bullMarketModifier by one and labels the
        // panel with the new level; the first purchase also reveals ActiveText.
        if (rubies >= perks[(int)PerkId.BullMarket].Price) {

            rubies -= perks[(int)PerkId.BullMarket].Price;
            RefreshRubies();

            perks[(int)PerkId.BullMarket].IsActive = true;
            Toast.Instance.ShowToast(LocalizationText.GetText("SuccessKey"), 2f);

            bullMarketModifier++;

            if (bullMarketModifier == 1) {
                perksPanels[(int)PerkId.BullMarket].Find("ActiveText").gameObject.SetActive(true);
            }

            perksPanels[(int)PerkId.BullMarket].Find("ActiveText").GetComponent<Text>().text = string.Format(LocalizationText.GetText("Level"), bullMarketModifier);

            // Saves before refreshing recipes and gold per second.
            SaveGame();

            RefreshRecipes();
            CountGoldPerSec();

        }
        else {
            Toast.Instance.ShowToast(LocalizationText.GetText("NotEnoughRubies"), 2f);
            SfxManager.Instance.PlayErrorSound();
        }
    }

    /// <summary>
    /// Increases prestigeModifier by 1 - direct improvement. Used in perks panel.
    /// </summary>
    public void ExtraBellowsPerk() {
        // Each purchase raises extraBellowsModifier by one. PrestigeManager recalculates its
        // modifier before the prestige bonus text is refreshed.
        if (rubies >= perks[(int)PerkId.ExtraBellows].Price) {
            rubies -= perks[(int)PerkId.ExtraBellows].Price;
            RefreshRubies();
            perks[(int)PerkId.ExtraBellows].IsActive = true;
            Toast.Instance.ShowToast(LocalizationText.GetText("SuccessKey"), 2f);

            extraBellowsModifier++;

            if (extraBellowsModifier == 1) {
                perksPanels[(int)PerkId.ExtraBellows].Find("ActiveText").gameObject.SetActive(true);
            }

            perksPanels[(int)PerkId.ExtraBellows].Find("ActiveText").GetComponent<Text>().text = string.Format(LocalizationText.GetText("Level"), extraBellowsModifier);

            SaveGame();

            PrestigeManager.Instance.RefreshPrestigeModifier();
            RefreshRecipes();
            RefreshPrestigeButton();
            CountGoldPerSec();

        }
        else {
            Toast.Instance.ShowToast(LocalizationText.GetText("NotEnoughRubies"), 2f);
            SfxManager.Instance.PlayErrorSound();
        }
    }

    /// <summary>
    /// Periodically pulses the double prices perk panel.
    /// </summary>
    /// <returns></returns>
    public IEnumerator DoublePerkHighlighter() {
        // Each cycle takes 5.5 seconds: wait 1 s, start growing to 1.1 over 0.25 s, wait 0.25 s,
        // start shrinking back over 0.25 s, then wait 4.25 s. It repeats until the coroutine is
        // stopped.
        while (true) {
            yield return new WaitForSeconds(1f);
            perksPanels[(int)PerkId.OpportunityCall].DOScale(1.1f, 0.25f);
            yield return new WaitForSeconds(0.25f);
            perksPanels[(int)PerkId.OpportunityCall].DOScale(1f, 0.25f);
            yield return new WaitForSeconds(4.25f);
        }
    }
    #endregion

    #region Recipes-Assistants

    #region Price

    /// <summary>
    /// Changes value of price text in items (assistants or recipes) to updated depending on the buying multiplier button 
    /// and <paramref name="parentPanel"/> value.
    /// </summary>
    /// <param name="index">
    /// 0 for player strength improvement item, 1-10 for assistants' tiers or recipes indices, depending on the <paramref name="parentPanel"/> parameter.
    /// </param>
    /// <param name="repeats">
    /// How many levels to raise an item's level, taken from buying multiplier.
    /// </param>
    /// <param name="parentPanel">
    /// RecipesPanel or PowerUpsPanel.
    /// </param>
    private void UpdatePrice(int index, int repeats, string parentPanel) {

        // Sums repeats levels whose prices grow geometrically: price, price x m, price x m^2 and
        // so on. With m 1.2 and a start of 10, three repeats show 10 + 12 + 14.4 = 36.4. Assistant
        // cards pass index as tier + 2, and recipe cards pass tier + 1.
        double tmpprice = 0;
        double price = 0;
        GameObject parent = null;

        // PowerUpsPanel means the assistant cards. index - 2 is the assistant tier and index - 1
        // is its card, because card 0 belongs to the player skill.
        if (parentPanel == "PowerUpsPanel") {
            tmpprice = ownedAssistants[index - 2].UpgradePrice;
            price = ownedAssistants[index - 2].UpgradePrice;
            parent = constantUpgradesPanels[index - 1];
        }
        else if (parentPanel == "RecipesPanel") {
            tmpprice = itemsToForge[index - 1].BuyPrice;
            price = itemsToForge[index - 1].BuyPrice;
            parent = recipesPanels[index - 1].gameObject;
        }
        else {
            Debug.LogError(string.Format("Unexpected parentPanel: {0}", parentPanel));
            return;
        }

        // Starts at 1 because the first level is already included in price.
        for (int i = 1; i < repeats; i++) {
            if (parentPanel == "PowerUpsPanel") {
                tmpprice *= Assistant.PRICE_MULTIPLIER;
                price += tmpprice;
            }
            else if (parentPanel == "RecipesPanel") {
                tmpprice *= ForgeItem.PRICE_MULTIPLIER;
                price += tmpprice;
            }
        }

        if (parentPanel == "PowerUpsPanel") {
            parent.transform.Find("BuyPrice").GetComponentInChildren<Text>().text = NumbersTools.Format(price);
        }
        else if (parentPanel == "RecipesPanel") {
            parent.transform.Find("BuyPrice").GetComponentInChildren<Text>().text = NumbersTools.Format(price);
        }

    }

    /// <summary>
    /// Same geometric sum for the player skill with the 1.2 factor. Ten levels from a price of 10
    /// show about 259.6.
    /// </summary>
    private void UpdatePlayerForgeSkillPrice(int repeats) {

        double tmpPrice = playerForgeSkillPrice;
        double price = playerForgeSkillPrice;

        for (int i = 1; i < repeats; i++) {
            tmpPrice *= PLAYER_FORGE_SKILL_PRICE_MULTIPLIER;
            price += tmpPrice;
        }

        constantUpgradesPanels[0].transform.Find("BuyPrice").GetComponentInChildren<Text>().text = NumbersTools.Format(price);
    }
    #endregion

    #region Refresh

    /// <summary>
    /// Recalculates gold per second values and refreshes the GPS text.
    /// </summary>
    public void CountGoldPerSec() {

        // Builds three totals. The displayed rate covers tiers with a hired assistant and a
        // seller, with perk multipliers, double time and speed-up applied. goldPerSec covers the
        // same tiers without any of those. GoldPerSecondWithoutSellers covers every hired tier.
        // Example: skill 10, durability 5 and price 3 give 6 gold per second; with PowerForgeSkill
        // and double time the text shows 36.
        double totalGold = 0;
        double total = 0;
        GoldPerSecondWithoutSellers = 0;

        int mult = 1;
        if (perks[(int)PerkId.PowerForgeSkill].IsActive) {
            mult *= 3;
        }

        if (perks[(int)PerkId.FastForgeSkill].IsActive) {
            mult *= 7777;
        }

        for (int i = 0; i < itemsToForge.Length; i++) {
            if (ownedAssistants[i].Hired) {
                if (ownedSellers[i]) {
                    totalGold += ((ownedAssistants[i].ForgeSkill * mult / itemsToForge[i].Durability) * itemsToForge[i].SellPrice);
                    total += ownedAssistants[i].ForgeSkill / itemsToForge[i].Durability * itemsToForge[i].SellPrice;
                }
                GoldPerSecondWithoutSellers += ownedAssistants[i].ForgeSkill / itemsToForge[i].Durability * itemsToForge[i].SellPrice;
            }
        }

        if (doubleProfitTime > 0) {
            totalGold *= 2;
        }

        // While the time scale is not 1, the displayed rate is multiplied by the speed-up skill's
        // multiplier.
        if (Time.timeScale != 1f) {
            totalGold *= SpeedUpSkillData.Multiplier;
        }

        RefreshGoldPerSec(totalGold);
        goldPerSec = total;

        // Statistics, missions and achievements receive the plain rate, not the displayed one.
        StatsManager.OnGoldPerSecChange(total, GoldPerSecondWithoutSellers);

        MissionManager.Instance.OnGPSChanged(total);
        AchievementsManager.Instance.OnGPSChanged(total);
    }

    /// <summary>
    /// Simple method that refreshes gold text on main canvas, on the top of the screen.
    /// </summary>
    public void RefreshGold() {
        goldText.text = string.Format("{0}", NumbersTools.Format(gold));
    }

    /// <summary>
    /// Reports gold plus net worth to stats and missions, while achievements get the best net worth
    /// stored in StatsManager. The first time PrestigeManager allows prestige in a run, the
    /// prestige button blinks and a toast appears.
    /// </summary>
    public void RefreshNetWorthInfo() {

        netWorthText.text = NumbersTools.Format(netWorth + gold);

        StatsManager.OnNetWorthChange(netWorth + gold);

        MissionManager.Instance.OnNetWorthChanged(netWorth + gold);

        AchievementsManager.Instance.OnNetWorthChanged(StatsManager.mostNetWorth);

        if (PrestigeManager.Instance.CanPrestige() && MenuButtons.Instance.prestigeBlinkOnCurrentRun == false) {
            MenuButtons.Instance.prestigeBlinkOnCurrentRun = true;
            StartCoroutine(MenuButtons.Instance.PrestigeButtonBlink(5, 1));
            Toast.Instance.ShowToast(LocalizationText.GetText("PrestigeIncrease"), 3.5f);
        }
    }

    /// <summary>
    /// Refreshes rubies text on main canvas.
    /// </summary>
    public void RefreshRubies() {
        rubiesText.text = string.Format("{0}", rubies);
    }

    /// <summary>
    /// Refreshes <paramref name="value"/> text on main canvas with self formating.
    /// </summary>
    /// <param name="value">
    /// Value of gold per second that is going to be displayed to player.
    /// </param>
    private void RefreshGoldPerSec(double value) {
        gpsText.text = string.Format("{0}/{1}", NumbersTools.Format(value), "s");
    }

    /// <summary>
    /// Refreshes player's skill info on the UpgradesPanel.
    /// </summary>
    public void RefreshPlayerForgeSkill() {

        // Under MAX, the cached affordable level count and price are shown instead.
        if (currentUpgradeMultiplier == UpgradeMultiplier.MAX) {
            RefreshMaxPlayerForgeSkill(PlayerForgeSkillRepsWhileMaxMultiplier, PlayerForgeSkillPriceWhileMaxMultiplier);
            return;
        }

        // While the ImmediateIncome perk slot is active, the shown skill is tripled, matching the
        // tripled tap progress in ForgeClick.
        if (perks[(int)PerkId.ImmediateIncome].IsActive) {
            constantUpgradesPanels[0].transform.Find("SkillValue").GetComponent<Text>().text = string.Format(LocalizationText.GetText("SkillValue"), playerForgeSkillLevel, NumbersTools.Format(playerForgeSkillValue * 3f));
        }
        else {
            constantUpgradesPanels[0].transform.Find("SkillValue").GetComponent<Text>().text = string.Format(LocalizationText.GetText("SkillValue"), playerForgeSkillLevel, NumbersTools.Format(playerForgeSkillValue));
        }

        string upgradeMultiplier = currentUpgradeMultiplier.ToString();
        // For example, x10 becomes 10 repeats for the price shown.
        int reps = Convert.ToInt16(upgradeMultiplier.Substring(1));
        constantUpgradesPanels[0].transform.Find("Upgrade").GetComponentInChildren<Text>().text = string.Format(LocalizationText.GetText("Upgr") + "\n{0}", currentUpgradeMultiplier.ToString());

        UpdatePlayerForgeSkillPrice(reps);

    }

    /// <summary>
    /// MAX display: the label is x followed by the affordable level count, next to the cached total
    /// price. When nothing is affordable, CountItemPrice returns the single-level price with 0
    /// levels, so the card shows x0 with that price.
    /// </summary>
    public void RefreshMaxPlayerForgeSkill(int reps, double totalPrice) {

        if (perks[(int)PerkId.ImmediateIncome].IsActive) {
            constantUpgradesPanels[0].transform.Find("SkillValue").GetComponent<Text>().text = string.Format(LocalizationText.GetText("SkillValue"), playerForgeSkillLevel, NumbersTools.Format(playerForgeSkillValue * 3f));
        }
        else {
            constantUpgradesPanels[0].transform.Find("SkillValue").GetComponent<Text>().text = string.Format(LocalizationText.GetText("SkillValue"), playerForgeSkillLevel, NumbersTools.Format(playerForgeSkillValue));
        }

        string upgradeMultiplier = "x" + reps;
        constantUpgradesPanels[0].transform.Find("Upgrade").GetComponentInChildren<Text>().text = string.Format(LocalizationText.GetText("Upgr") + "\n{0}", upgradeMultiplier);

        constantUpgradesPanels[0].transform.Find("BuyPrice").GetComponentInChildren<Text>().text = NumbersTools.Format(totalPrice);
    }

    /// <summary>
    /// Refreshes output button on the ForgePanel.
    /// </summary>
    public void RefreshForge() {
        actualForgeItemButton.SetActive(true);
    }

    /// <summary>
    /// Refreshes the texts on the RecipesPanel.
    /// </summary>
    public void RefreshRecipes() {

        // Under MAX, unlocked recipes show the cached affordable levels and total. Locked recipes
        // still show the one-off recipe price and dashes for their stats.
        if (currentUpgradeMultiplier == UpgradeMultiplier.MAX) {

            for (int i = 0; i < itemsToForge.Length; i++) {

                if (itemsToForge[i].Unlocked) {
                    string upgradeMultiplier = "x" + RecipeRepsWhileMaxMultiplier[i];
                    recipesPanels[i].Find("BuyPrice").GetComponentInChildren<Text>().text = NumbersTools.Format(RecipePricesWhileMaxMultiplier[i]);
                    recipesPanels[i].Find("Level").GetComponentInChildren<Text>().text = string.Format(LocalizationText.GetText("Level"), itemsToForge[i].UpgradeLevel);
                    recipesPanels[i].Find("Upgrade").GetComponentInChildren<Text>().text = LocalizationText.GetText("Upgrade") + upgradeMultiplier;
                    recipesPanels[i].Find("Info").GetComponent<Text>().text = string.Format(LocalizationText.GetText("Durability") + ": {0}\n" + LocalizationText.GetText("SellPrice") + ": {1}",
                                                                                            NumbersTools.Format(itemsToForge[i].Durability), NumbersTools.Format(itemsToForge[i].SellPrice));
                }
                else {
                    recipesPanels[i].Find("BuyPrice").GetComponentInChildren<Text>().text = NumbersTools.Format(itemsToForge[i].BuyPrice);
                    recipesPanels[i].Find("Level").GetComponentInChildren<Text>().text = string.Format(LocalizationText.GetText("Level"), itemsToForge[i].UpgradeLevel);
                    recipesPanels[i].Find("Upgrade").GetComponentInChildren<Text>().text = LocalizationText.GetText("Buy") + "\n" + LocalizationText.GetText("Recipe");
                    recipesPanels[i].Find("Info").GetComponent<Text>().text = LocalizationText.GetText("Durability") + ": ---\n" + LocalizationText.GetText("SellPrice") + ": ---";
                }
            }
            return;
        }

        // For the other multipliers, the number in the name sets the repeats for UpdatePrice,
        // which writes the BuyPrice text.
        string multiplierName = currentUpgradeMultiplier.ToString();

        for (int i = 0; i < recipesPanels.Length; i++) {

            if (itemsToForge[i].Unlocked) {
                UpdatePrice(i + 1, Convert.ToInt16(multiplierName.Substring(1)), "RecipesPanel");
                recipesPanels[i].Find("Level").GetComponentInChildren<Text>().text = string.Format(LocalizationText.GetText("Level"), itemsToForge[i].UpgradeLevel);
                recipesPanels[i].Find("Upgrade").GetComponentInChildren<Text>().text = LocalizationText.GetText("Upgrade") + multiplierName;
                recipesPanels[i].Find("Info").GetComponent<Text>().text = string.Format(LocalizationText.GetText("Durability") + ": {0}\n" + LocalizationText.GetText("SellPrice") + ": {1}",
                                                                                        NumbersTools.Format(itemsToForge[i].Durability), NumbersTools.Format(itemsToForge[i].SellPrice));
            }
            else {
                recipesPanels[i].Find("BuyPrice").GetComponentInChildren<Text>().text = NumbersTools.Format(itemsToForge[i].BuyPrice);
                recipesPanels[i].Find("Level").GetComponentInChildren<Text>().text = string.Format(LocalizationText.GetText("Level"), itemsToForge[i].UpgradeLevel);
                recipesPanels[i].Find("Upgrade").GetComponentInChildren<Text>().text = LocalizationText.GetText("Buy") + "\n" + LocalizationText.GetText("Recipe");
                recipesPanels[i].Find("Info").GetComponent<Text>().text = LocalizationText.GetText("Durability") + ": ---\n" + LocalizationText.GetText("SellPrice") + ": ---";
            }
        }
    }

    /// <summary>
    /// Refreshes price and buying amount taken from <see cref="UpgradeMultiplier"/> variable.
    /// </summary>
    /// <param name="level">
    /// Array index of the assistant in the <see cref="ownedAssistants"/> array.
    /// </param>
    public void RefreshAssistant(int level) {

        // Under MAX, the overload with the cached level count and price is used.
        if (currentUpgradeMultiplier == UpgradeMultiplier.MAX) {
            RefreshAssistant(level, AssistantRepsWhileMaxMultiplier[level], AssistantPricesWhileMaxMultiplier[level]);
            return;
        }

        int mult = 1;
        if (perks[(int)PerkId.PowerForgeSkill].IsActive) {
            mult *= 3;
        }

        if (perks[(int)PerkId.FastForgeSkill].IsActive) {
            mult *= 7777;
        }

        // Unhired assistants show a Hire button with a price of 0, since hiring costs nothing in
        // UpgradeAssistant.
        if (!ownedAssistants[level].Hired) {
            constantUpgradesPanels[level + 1].transform.Find("SkillValue").GetComponent<Text>().text = string.Format(LocalizationText.GetText("SkillValue"), 0, "---");
            constantUpgradesPanels[level + 1].transform.Find("Upgrade").GetComponentInChildren<Text>().text = LocalizationText.GetText("Hire");
            constantUpgradesPanels[level + 1].transform.Find("BuyPrice").GetComponentInChildren<Text>().text = "0";
        }
        else {
            string upgradeMultiplier = currentUpgradeMultiplier.ToString();
            // The displayed skill includes the perk multiplier, as in Update.
            constantUpgradesPanels[level + 1].transform.Find("SkillValue").GetComponent<Text>().text = string.Format(LocalizationText.GetText("SkillValue"), ownedAssistants[level].AssistantLevel, NumbersTools.Format(ownedAssistants[level].ForgeSkill * mult));
            constantUpgradesPanels[level + 1].transform.Find("Upgrade").GetComponentInChildren<Text>().text = LocalizationText.GetText("Upgr") + "\n" + upgradeMultiplier;
            UpdatePrice(level + 2, Convert.ToInt16(upgradeMultiplier.Substring(1)), "PowerUpsPanel");
        }
    }

    /// <summary>
    /// Same card layout as the other overload, but with an explicit level count and total price, as
    /// computed for MAX.
    /// </summary>
    public void RefreshAssistant(int tier, int reps, double totalPrice) {

        int mult = 1;
        if (perks[(int)PerkId.PowerForgeSkill].IsActive) {
            mult *= 3;
        }

        if (perks[(int)PerkId.FastForgeSkill].IsActive) {
            mult *= 7777;
        }

        if (!ownedAssistants[tier].Hired) {
            constantUpgradesPanels[tier + 1].transform.Find("SkillValue").GetComponent<Text>().text = string.Format(LocalizationText.GetText("SkillValue"), 0, "---");
            constantUpgradesPanels[tier + 1].transform.Find("Upgrade").GetComponentInChildren<Text>().text = LocalizationText.GetText("Hire");
            constantUpgradesPanels[tier + 1].transform.Find("BuyPrice").GetComponentInChildren<Text>().text = "0";
        }
        else {
            string upgradeMultiplier = "x" + reps;
            constantUpgradesPanels[tier + 1].transform.Find("SkillValue").GetComponent<Text>().text = string.Format(LocalizationText.GetText("SkillValue"), ownedAssistants[tier].AssistantLevel, NumbersTools.Format(ownedAssistants[tier].ForgeSkill * mult));
            constantUpgradesPanels[tier + 1].transform.Find("Upgrade").GetComponentInChildren<Text>().text = LocalizationText.GetText("Upgr") + "\n" + upgradeMultiplier;
            constantUpgradesPanels[tier + 1].transform.Find("BuyPrice").GetComponentInChildren<Text>().text = NumbersTools.Format(totalPrice);
        }
    }

    /// <summary>
    /// Refreshes powerups panel texts.
    /// </summary>
    private void RefreshPowerUps() {

        // Walks the price-sorted list and fills panels with unbought power ups only. For a bought
        // entry, index is decremented and then incremented, so the same panel is tried with the
        // next entry.
        int j = 0; //index of the actual power up in the _saveData.powerUps
        int index = 0; //index of the one-time upgrades panel being filled
        int displayed = 0; //number of filled one-time upgrades panels

        while (j < SaveManager._saveData.PowerUps.Count && index < oneTimePowerUpsPanels.Count) {

            if (SaveManager._saveData.PowerUps[j].IsBought == false) {

                oneTimePowerUpsPanels[index].Find("Name").GetComponent<Text>().text = SaveManager._saveData.PowerUps[j].Name;
                oneTimePowerUpsPanels[index].Find("Description").GetComponent<Text>().text = SaveManager._saveData.PowerUps[j].Description;
                oneTimePowerUpsPanels[index].Find("BuyPrice").GetComponentInChildren<Text>().text = NumbersTools.Format(SaveManager._saveData.PowerUps[j].Price);
                Button buyButton = oneTimePowerUpsPanels[index].Find("Buy").GetComponent<Button>();
                // The index is copied into a fresh local because the lambda would otherwise
                // capture j, which keeps changing, and every button would then use j's final
                // value.
                int captured = j;
                // Old listeners are removed first, so a refreshed panel does not fire its earlier
                // purchase as well.
                buyButton.onClick.RemoveAllListeners();
                buyButton.onClick.AddListener(
                    () => {
                        BuyPowerUp(captured);
                    });
                buyButton.onClick.AddListener(
                    () => {
                        SfxManager.Instance.PlayGUITouch();
                    });
                currentPowerUpsAvailableIndices[index] = j;

                //Updates the image.
                if (SaveManager._saveData.PowerUps[j].AffectedIndex >= 0 && SaveManager._saveData.PowerUps[j].AffectedIndex < 10) {
                    // Tier power ups show their tier's icon, switching to the level-50 sprite like
                    // the item cards. The all-items type uses the second-to-last sprite, and the
                    // others use the last.
                    if (itemsToForge[SaveManager._saveData.PowerUps[j].AffectedIndex].UpgradeLevel < 50) {
                        oneTimePowerUpsPanels[index].Find("Image").GetComponent<Image>().sprite = itemsToForgeSprites[SaveManager._saveData.PowerUps[j].AffectedIndex * 2];
                    }
                    else {
                        oneTimePowerUpsPanels[index].Find("Image").GetComponent<Image>().sprite = itemsToForgeSprites[SaveManager._saveData.PowerUps[j].AffectedIndex * 2 + 1];
                    }
                }
                else if (SaveManager._saveData.PowerUps[j].Type == PowerUpType.AllItemsSellPriceMultiplier) {
                    oneTimePowerUpsPanels[index].Find("Image").GetComponent<Image>().sprite = itemsToForgeSprites[itemsToForgeSprites.Length - 2];
                }
                else {
                    oneTimePowerUpsPanels[index].Find("Image").GetComponent<Image>().sprite = itemsToForgeSprites[itemsToForgeSprites.Length - 1];
                }
            }
            else {
                index--;
            }

            j++; //j will go by one value higher anyway
            index++;
            displayed = index;
        }

        // Leftover panels up to the tenth are blanked, disabled, cleared of listeners and marked
        // -1.
        for (; displayed < 10; displayed++) {
            oneTimePowerUpsPanels[displayed].Find("Name").GetComponent<Text>().text = "---";
            oneTimePowerUpsPanels[displayed].Find("Description").GetComponent<Text>().text = "---";
            oneTimePowerUpsPanels[displayed].Find("BuyPrice").GetComponentInChildren<Text>().text = "---";
            oneTimePowerUpsPanels[displayed].Find("Buy").GetComponent<Button>().interactable = false;
            oneTimePowerUpsPanels[displayed].Find("Buy").GetComponent<Button>().onClick.RemoveAllListeners();
            currentPowerUpsAvailableIndices[displayed] = -1;
            oneTimePowerUpsPanels[displayed].Find("Image").GetComponent<Image>().sprite = itemsToForgeSprites[itemsToForgeSprites.Length - 1];
        }
    }

    /// <summary>
    /// Simple update to PerksPanel.
    /// </summary>
    public void RefreshPerks() {

        // OpportunityCall and DoubleAssistants get no price text, since their methods here charge
        // no rubies.
        for (int i = 0; i < perksPanels.Length; i++) {
            perksPanels[i].Find("Name").GetComponent<Text>().text = perks[i].Name;
            perksPanels[i].Find("Info").GetComponentInChildren<Text>().text = perks[i].Description;
            if (i != (int)PerkId.OpportunityCall && i != (int)PerkId.DoubleAssistants)
                perksPanels[i].Find("Price").GetComponent<Text>().text = perks[i].Price.ToString();
        }

        // Repeatable perks show their purchase level; permanent ones are labelled as activated
        // when their keys exist.
        if (bullMarketModifier > 0) {
            perksPanels[(int)PerkId.BullMarket].Find("ActiveText").GetComponent<Text>().text = string.Format(LocalizationText.GetText("Level"), bullMarketModifier);
        }

        if (SaveManager.HasKey("DoublePricesPerkActive")) {
            perksPanels[(int)PerkId.OpportunityCall].Find("ActiveText").gameObject.SetActive(true);
            perksPanels[(int)PerkId.OpportunityCall].Find("ActiveText").GetComponent<Text>().text = LocalizationText.GetText("ActivatedKey");
        }

        if (extraBellowsModifier > 0) {
            perksPanels[(int)PerkId.ExtraBellows].Find("ActiveText").GetComponent<Text>().text = string.Format(LocalizationText.GetText("Level"), extraBellowsModifier);
        }

        if (SaveManager.HasKey("DoubleAssistantsPerkActive")) {
            perksPanels[(int)PerkId.DoubleAssistants].Find("ActiveText").gameObject.SetActive(true);
            perksPanels[(int)PerkId.DoubleAssistants].Find("ActiveText").GetComponent<Text>().text = LocalizationText.GetText("ActivatedKey");
        }

    }

    private void RefreshUnlockablesText() {
        unlockablesText.text = string.Format("{0}/{1}", unlockablesBought, POWERUPS_QUANTITY);
    }

    /// <summary>
    /// Refreshes recipe button text depending on item's level - if it's a new item to be forged - "Buy recipe" is displayed.
    /// </summary>
    /// <param name="level">Index of an item (ForgingLevel) on the RecipesPanel.</param>
    public void RefreshRecipeButtonsTexts(int level) {
        // A locked recipe shows the buy-recipe text, whatever the multiplier.
        if (itemsToForge[level].Unlocked) {
            recipesPanels[level].Find("Upgrade").GetComponentInChildren<Text>().text = LocalizationText.GetText("Upgrade") + currentUpgradeMultiplier.ToString();
        }
        else {
            recipesPanels[level].Find("Upgrade").GetComponentInChildren<Text>().text = LocalizationText.GetText("Buy") + "\n" + LocalizationText.GetText("Recipe");
        }
    }

    /// <summary>
    /// Refreshes the prestige earnings bonus text.
    /// </summary>
    public void RefreshPrestigeButton() {
        prestigeButtonText.text = string.Format(LocalizationText.GetText("PrestigeEarningsBonus"), NumbersTools.Format(PrestigeManager.Instance.CurrentBenefit));
    }

    /// <summary>
    /// Called when player taps prestige button - asks question if the player really want to prestige as it involves to lose 
    /// everything except rubies and net worth - unlocked powerups, bought recipes, auto sellers, assistants - all.
    /// </summary>
    public void Prestige() {

        // Requires gold plus net worth of at least prestigeThreshold, which is 1e13 on a first
        // run.
        if (netWorth + gold < prestigeThreshold) {
            Toast.Instance.ShowToast(string.Format(LocalizationText.GetText("PrestigeMin"), NumbersTools.Format(prestigeThreshold)), 2f);
            SfxManager.Instance.PlayErrorSound();
            return;
        }

        // Cancels a ClosePrestigePanel still pending from an earlier No, which would otherwise
        // hide the panel right after it reopens.
        CancelInvoke("ClosePrestigePanel");

        // Preview of the new modifier: the old one times the worth in units of 1e12. Example:
        // modifier 1 and worth 1e13 give 10.
        double newPrestigeModifier = prestigeModifier * (((netWorth + gold) * 1) / 1000000000000);
        prestigePanel.Find("Text").GetComponent<Text>().text = string.Format(LocalizationText.GetText("PrestigeWarning"), NumbersTools.Format(newPrestigeModifier));

        prestigePanel.gameObject.SetActive(true);
        prestigePanel.DOScale(1, 0.35f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Prestiges or cancels prestige, depending on the input parameter.
    /// </summary>
    /// <param name="answer">
    /// User's prestige confirmation. True if user pressed the yes button, else false.
    /// </param>
    public void Prestige(bool answer) {

        if (answer == true) {
            // Applies the same formula, then multiplies the threshold by twice the new modifier.
            // From 1e13 with a new modifier of 10, the next target is 2e14.
            prestigeModifier *= (((netWorth + gold) * 1) / 1000000000000);
            prestigeThreshold *= prestigeModifier * 2;

            StatsManager.totalPrestiges++;

            AchievementsManager.Instance.OnPrestige();

            // Order matters. SaveGame writes the new prestige values, prestige_load marks the
            // reload, and DeletePrestigeData removes the run keys, including Gold, and saves. The
            // reloaded scene's Start then takes the after-prestige path.
            SaveGame();
            SaveManager.SetInt("prestige_load", 1);
            DeletePrestigeData();

            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
        else {
            // On No, the panel shrinks over 0.35 s and is deactivated 0.5 s later.
            prestigePanel.DOScale(0, 0.35f).SetEase(Ease.InBack);
            Invoke("ClosePrestigePanel", 0.5f);
        }
    }

    /// <summary>
    /// De-activates prestige panel gameobject.
    /// </summary>
    private void ClosePrestigePanel() {
        prestigePanel.gameObject.SetActive(false);
    }
    #endregion

    #region Buttons

    /// <summary>
    /// Simple method that calls when player taps forge anvil image button. Tells each point of a game that it should count, in such case forge process.
    /// </summary>
    public void ForgeClick() {

        StatsManager.taps++;

        MissionManager.Instance.OnTap();

        AchievementsManager.Instance.OnTap();
    
        // The big slider mirrors the targeted tier's slider, and each tap adds skill / durability
        // to both, tripled while the ImmediateIncome slot is active. Example: skill 20 on
        // durability 100 adds 0.2, so five taps make an item.
        forgeSlider.value = itemsToForgePanels[(int)currentlyForgedLevel].GetComponentInChildren<Slider>().value;
        float progressBefore = forgeSlider.value;
        float progressGain;
        if (perks[(int)PerkId.ImmediateIncome].IsActive) {
            progressGain = (float)(playerForgeSkillValue * 3f / itemsToForge[(int)currentlyForgedLevel].Durability);
            forgeSlider.value += (float)(playerForgeSkillValue * 3f / itemsToForge[(int)currentlyForgedLevel].Durability);
            itemsToForgePanels[(int)currentlyForgedLevel].GetComponentInChildren<Slider>().value += (float)(playerForgeSkillValue * 3f / 
                                                                                                          itemsToForge[(int)currentlyForgedLevel].Durability);
        }
        else {
            progressGain = (float)(playerForgeSkillValue / itemsToForge[(int)currentlyForgedLevel].Durability);
            forgeSlider.value += (float)(playerForgeSkillValue / itemsToForge[(int)currentlyForgedLevel].Durability);
            itemsToForgePanels[(int)currentlyForgedLevel].GetComponentInChildren<Slider>().value += (float)(playerForgeSkillValue /
                                                                                                          itemsToForge[(int)currentlyForgedLevel].Durability);
        }

        // A tap counts an item when it carries progress across 1 from below 0.99.
        if (progressBefore + progressGain >= 1f && progressBefore < 0.99f) {
            forgedCounter[(int)currentlyForgedLevel]++;
        }

        // A full slider sells at once. Both sliders reset, the ready notice hides, and the tier
        // may raise its notice again.
        if (forgeSlider.value >= 0.999f) {

            if (!SaveManager.HasKey("Tutorial1")) {
                TutorialManager.SecondStep();
            }

            bool MagicItem = false;
            forgeSlider.value = 0;
            // Range(1, 101) with integers yields 1 to 100, so only 100 makes a magic item: a 1 in
            // 100 chance of a sale worth ten times as much.
            int rand = UnityEngine.Random.Range(1, 101);
            if (rand >= 100) {
                MagicItem = true;
            }

            itemsToForgePanels[(int)currentlyForgedLevel].transform.Find("ReadyToSell").gameObject.SetActive(false);
            StartCoroutine(NotifHideUtil((int)currentlyForgedLevel));
            forgeSwipeAllowed[(int)currentlyForgedLevel] = true;
            if (MagicItem) {
                Toast.Instance.ShowToast(LocalizationText.GetText("MagicItem"), 1.5f);
                SfxManager.Instance.PlayMagicItemSound();
                explosionParticle.Play();

                StatsManager.totalMagicItemsForged++;
            }

            double earnedGold;
            if (doubleProfitTime > 0f) {
                earnedGold = ReturnAddedGold(itemsToForge[(int)currentlyForgedLevel].SellPrice, MagicItem, true);
            }
            else {
                earnedGold = ReturnAddedGold(itemsToForge[(int)currentlyForgedLevel].SellPrice, MagicItem);
            }

            // The fifth tutorial step fires once the third step is done, the fourth is not, and
            // gold reaches 50. The sixth step follows at once if the first tier already has a
            // seller.
            if (SaveManager.HasKey("Tutorial3") && !SaveManager.HasKey("Tutorial4") && gold >= 50) {
                TutorialManager.FifthStep();
                TutorialSliderTweener.Instance.SlideUp();
                if (ownedSellers[0]) {
                    TutorialManager.SixthStep();
                }
            }

            SfxManager.Instance.PlayHammerHit();

            MissionManager.Instance.OnItemForged();

            // The income cloud appears 50 units above the first touch, or at the canvas origin
            // when there is no touch.
            if (Input.touchCount > 0) {
                Vector3 touchWorldPosition = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                Vector2 infoPosition = InfoCloud.WorldToCanvasPosition(mainCanvas, Camera.main, touchWorldPosition);
                infoPosition += Vector2.up * 50;
                InfoCloud.ShowIncomeCloud(NumbersTools.Format(earnedGold), infoPosition);
                InfoCloud.ShowSparkles();
            }
            else {
                InfoCloud.ShowIncomeCloud(NumbersTools.Format(earnedGold), Vector2.zero);
                InfoCloud.ShowSparkles();
            }

            itemsToForgePanels[(int)currentlyForgedLevel].GetComponentInChildren<Slider>().value = 0;
        }

        // The big slider becomes visible only when one tap cannot finish an item. Its fade
        // restarts after every tap, so it fades about 1.5 s after the last tap.
        if (playerForgeSkillValue < itemsToForge[(int)currentlyForgedLevel].Durability) {
            foreach (Image img in forgeSlider.GetComponentsInChildren<Image>()) {
                img.color = Color.white;
            }
        }

        StopCoroutine(sliderFadeOutCoroutine);
        sliderFadeOutCoroutine = SliderPreFadeOut();
        StartCoroutine(sliderFadeOutCoroutine);
    }

    /// <summary>
    /// Changes upgrade price multiplier depending on <paramref name="value"/> variable. Also triggers item/recipe card buttons display refresh.
    /// </summary>
    /// <param name="value">
    /// Index (ID) of an <see cref="UpgradeMultiplier"/> enumerance.
    /// </param>
    public void SetUpgradeMultiplier(int value) {

        // Values above x100 switch to MAX. Otherwise, the previous multiplier's button (one below
        // value, wrapping from the first to MAX) is passed to BuyMultiplierButton.Shuffle on both
        // panels. The MAX refresher is stopped, and the affordability refresher starts or
        // restarts: 1 when the forge panel is active, 2 otherwise.
        if (value > (int)UpgradeMultiplier.x100) {
            SetMaxUpgradeMultiplier();
            return;
        }

        currentUpgradeMultiplier = (UpgradeMultiplier)value;
        UpgradeMultiplier previousMultiplier = (UpgradeMultiplier)(value == 0 ? (int)UpgradeMultiplier.MAX : value - 1);

        BuyMultiplierButton.Shuffle(multiplierPanelAssistants.transform.Find(previousMultiplier.ToString()));
        BuyMultiplierButton.Shuffle(multiplierPanelRecipes.transform.Find(previousMultiplier.ToString()));

        if (MaxRefresherCoroutine != null) {
            StopCoroutine(MaxRefresherCoroutine);
            MaxRefresherCoroutine = null;
        }

        if (BuyAvailableRefresherCoroutine == null && MenuButtons.Instance.IsAnyPanelActive()) {
            BuyAvailableRefresherCoroutine = StartCoroutine(BuyAvailableRefresher(MenuButtons.Instance.IsForgePanelActive() ? 1 : 2));
        }
        else if (BuyAvailableRefresherCoroutine != null) {
            RestartBuyAvailableRefresherCoroutine(MenuButtons.Instance.IsForgePanelActive() ? 1 : 2);
        }

        RefreshRecipes();
        RefreshPlayerForgeSkill();
        for (int i = 0; i < 10; i++) {
            RefreshAssistant(i);
            RefreshRecipeButtonsTexts(i);
        }
    }

    /// <summary>
    /// MAX swaps the fixed-repeat affordability refresher for one that recomputes affordable levels
    /// from current gold. The MAX refresher starts only when some panel is active.
    /// </summary>
    public void SetMaxUpgradeMultiplier() {
        currentUpgradeMultiplier = UpgradeMultiplier.MAX;
        UpgradeMultiplier previousMultiplier = UpgradeMultiplier.x100;

        BuyMultiplierButton.Shuffle(multiplierPanelAssistants.transform.Find(previousMultiplier.ToString()));
        BuyMultiplierButton.Shuffle(multiplierPanelRecipes.transform.Find(previousMultiplier.ToString()));

        if (MaxRefresherCoroutine == null && MenuButtons.Instance.IsAnyPanelActive()) {
            MaxRefresherCoroutine = StartCoroutine(MaxUpgradeMultiplierRefresher(MenuButtons.Instance.IsForgePanelActive()));
        }
        if (BuyAvailableRefresherCoroutine != null) {
            StopCoroutine(BuyAvailableRefresherCoroutine);
            BuyAvailableRefresherCoroutine = null;
        }
    }

    /// <summary>
    /// Greedy count: buys levels while gold covers the next one, each costing baseExponent times
    /// the last. Example: base 10, factor 1.2 and 30 gold buy 10 and 12 for 22, with reps 2,
    /// because 14.4 no longer fits. With gold below the base price, it returns the single-level
    /// price and reps 0.
    /// </summary>
    public double CountItemPrice(double baseExponent, double basePrice, double ownedGold, out int reps) {

        double totalprice = 0;
        double price = basePrice;
        reps = 0;

        if (ownedGold < basePrice) {
            return basePrice;
        }

        while (ownedGold - price >= 0) {
            reps += 1;
            totalprice += price;
            ownedGold -= price;
            price *= baseExponent;
        }

        return totalprice;
    }

    /// <summary>
    /// Affordable when the greedy count reaches the desired number of levels; the returned price is
    /// ignored.
    /// </summary>
    public bool CheckIfCanAffordItem(double baseExponent, double basePrice, double ownedGold, int desiredReps) {

        int gainedReps = 0;
        CountItemPrice(baseExponent, basePrice, ownedGold, out gainedReps);

        return gainedReps >= desiredReps;
    }

    /// <summary>
    /// Fills the recipe MAX caches from current gold, then redraws the recipes.
    /// </summary>
    public void CountRecipesMaxPrices() {
        for (int i = 0; i < itemsToForgePanels.Length; i++) {
            RecipePricesWhileMaxMultiplier[i] = CountItemPrice(ForgeItem.PRICE_MULTIPLIER, itemsToForge[i].BuyPrice, gold, out RecipeRepsWhileMaxMultiplier[i]);
        }

        RefreshRecipes();
    }

    /// <summary>
    /// Each figure uses all current gold on its own, so the affordable counts on different cards
    /// are not shared between them.
    /// </summary>
    public void CountAssistantsMaxPrices() {

        PlayerForgeSkillPriceWhileMaxMultiplier = CountItemPrice(PLAYER_FORGE_SKILL_PRICE_MULTIPLIER, playerForgeSkillPrice, gold, out PlayerForgeSkillRepsWhileMaxMultiplier);

        for (int i = 0; i < ownedAssistants.Length; i++) {
            AssistantPricesWhileMaxMultiplier[i] = CountItemPrice(Assistant.PRICE_MULTIPLIER, ownedAssistants[i].UpgradePrice, gold, out AssistantRepsWhileMaxMultiplier[i]);
            RefreshAssistant(i, AssistantRepsWhileMaxMultiplier[i], AssistantPricesWhileMaxMultiplier[i]);
        }

        RefreshMaxPlayerForgeSkill(PlayerForgeSkillRepsWhileMaxMultiplier, PlayerForgeSkillPriceWhileMaxMultiplier);
    }

    /// <summary>
    /// With true, it loops over the skill and assistant cards forever and never reaches the recipe
    /// loop. With false, it loops over the recipes. Both recompute every half real second, and
    /// unhired assistants stay clickable so they can be hired.
    /// </summary>
    public IEnumerator MaxUpgradeMultiplierRefresher(bool refreshAssistants) {

        if (refreshAssistants) {

            Button[] buttons = constantUpgradesPanels.Select(
                obj => obj.transform.Find("Upgrade").GetComponent<Button>()).ToArray();

            while (true) {

                CountAssistantsMaxPrices();

                buttons[0].interactable = PlayerForgeSkillRepsWhileMaxMultiplier > 0;

                for (int i = 0; i < buttons.Length - 1; i++) {
                    buttons[i + 1].interactable = (!ownedAssistants[i].Hired) || AssistantRepsWhileMaxMultiplier[i] > 0;
                }

                yield return new WaitForSecondsRealtime(0.5f);
            }
        }
        
        Button[] recipeButtons = recipesPanels.Select(
                obj => obj.Find("Upgrade").GetComponent<Button>()).ToArray();

        while (true) {
            CountRecipesMaxPrices();

            for (int i = 0; i < recipeButtons.Length; i++) {
                recipeButtons[i].interactable = RecipeRepsWhileMaxMultiplier[i] > 0;
            }
            yield return new WaitForSecondsRealtime(0.5f);
        }
    }

    /// <summary>
    /// Periodically refreshes whether the upgrade buttons can be afforded.
    /// </summary>
    /// <param name="panelToRefresh">
    /// 1 for <see cref="constantUpgradesPanels"/> (skills upgrade), 2 for <see cref="recipesPanels"/> (recipes upgrade).
    /// </param>
    public IEnumerator BuyAvailableRefresher(int panelToRefresh) {

        // Both cases loop once per real second until stopped, so the final null assignment runs
        // only for other values. A locked recipe is checked for one level, which is the recipe
        // price.
        switch (panelToRefresh) {
            case 1:
            Button[] buttons = constantUpgradesPanels.Select(
                obj => obj.transform.Find("Upgrade").GetComponent<Button>()).ToArray();
            while (true) {

                // Int32.Parse after trimming the x turns x10 into 10.
                buttons[0].interactable = CheckIfCanAffordItem(PLAYER_FORGE_SKILL_PRICE_MULTIPLIER, playerForgeSkillPrice, gold, Int32.Parse(currentUpgradeMultiplier.ToString().TrimStart(new char[] { 'x' })));

                for (int i = 0; i < buttons.Length - 1; i++) {
                    buttons[i + 1].interactable = (!ownedAssistants[i].Hired) || CheckIfCanAffordItem(Assistant.PRICE_MULTIPLIER, ownedAssistants[i].UpgradePrice, gold, Int32.Parse(currentUpgradeMultiplier.ToString().TrimStart(new char[] { 'x' })));
                }

                yield return new WaitForSecondsRealtime(1f);
            }

            case 2:
            Button[] recipeButtons = recipesPanels.Select(
                obj => obj.Find("Upgrade").GetComponent<Button>()).ToArray();
            while (true) {
                for (int i = 0; i < recipeButtons.Length; i++) {
                    recipeButtons[i].interactable = CheckIfCanAffordItem(ForgeItem.PRICE_MULTIPLIER, itemsToForge[i].BuyPrice, gold, itemsToForge[i].Unlocked ? Int32.Parse(currentUpgradeMultiplier.ToString().TrimStart(new char[] { 'x' })) : 1);
                }

                yield return new WaitForSecondsRealtime(1f);
            }
        }

        BuyAvailableRefresherCoroutine = null;
    }

    /// <summary>
    /// Periodically refreshes whether the displayed power ups can be afforded.
    /// </summary>
    public IEnumerator PowerUpsAvailableRefresher() {

        // Ends at once when every power up is bought.
        if (unlockablesBought >= SaveManager._saveData.PowerUps.Count) {
            yield break;
        }

        Button[] buttons = oneTimePowerUpsPanels.Select(
                obj => obj.transform.Find("Buy").GetComponent<Button>()).ToArray();

        while (true) {
            for (int i = 0; i < buttons.Length; i++) {
                // A panel's button is enabled when the panel shows a power up and gold covers its
                // price.
                buttons[i].interactable = currentPowerUpsAvailableIndices[i] >= 0 && gold >= SaveManager._saveData.PowerUps[currentPowerUpsAvailableIndices[i]].Price;
            }
            yield return new WaitForSecondsRealtime(1f);
        }
     }

    /// <summary>
    /// Method placed on the power up panel. Simply buys all possible power ups.
    /// </summary>
    public void BuyAllAvailablePowerUps() {

        // Walks the price-sorted list and stops at the first unbought entry it cannot afford,
        // tracking spending in a local copy of gold. Tier power ups that fail the IsAvailable
        // check are skipped without stopping the walk. BuyPowerUp still performs its own checks
        // and charge.
        double availableGold = gold;
        int boughtPowerUps = 0;

        for (int i = 0; i < SaveManager._saveData.PowerUps.Count; i++) {

            PowerUp p = SaveManager._saveData.PowerUps[i];

            if (!p.IsBought) {

                if (availableGold < p.Price) {
                    break;
                }

                if (p.AffectedIndex >= 0 && p.AffectedIndex < 10) {
                    if (p.IsAvailable(ownedAssistants[p.AffectedIndex].Hired, itemsToForge[p.AffectedIndex].Unlocked)) {
                        BuyPowerUp(i);
                        boughtPowerUps++;
                        availableGold -= SaveManager._saveData.PowerUps[i].Price;
                    }
                }
                else {
                    BuyPowerUp(i);
                    boughtPowerUps++;
                    availableGold -= SaveManager._saveData.PowerUps[i].Price;
                }
            }
        }

        Toast.Instance.ShowToast(boughtPowerUps > 0 ? string.Format(LocalizationText.GetText("BoughtImprovements"), boughtPowerUps) : LocalizationText.GetText("NoImprovementsAvailable"), 2.5f);
    }

    /// <summary>
    /// Handles output button change.
    /// </summary>
    /// <param name="level">
    /// Index of the new output skill level.
    /// </param>
    public void ChooseForgingLevel(int level) {
        // Levels are 1-based here. An unknown value is logged and the current tier is kept, and
        // its marker is shown again.
        actualForgeItemButton.SetActive(false);
        switch (level) {
            case 1:
            currentlyForgedLevel = ForgingLevel.Level01;
            break;

            case 2:
            currentlyForgedLevel = ForgingLevel.Level02;
            break;

            case 3:
            currentlyForgedLevel = ForgingLevel.Level03;
            break;

            case 4:
            currentlyForgedLevel = ForgingLevel.Level04;
            break;

            case 5:
            currentlyForgedLevel = ForgingLevel.Level05;
            break;

            case 6:
            currentlyForgedLevel = ForgingLevel.Level06;
            break;

            case 7:
            currentlyForgedLevel = ForgingLevel.Level07;
            break;

            case 8:
            currentlyForgedLevel = ForgingLevel.Level08;
            break;

            case 9:
            currentlyForgedLevel = ForgingLevel.Level09;
            break;

            case 10:
            currentlyForgedLevel = ForgingLevel.Level10;
            break;

            default:
            Debug.LogError("Warning: actualForgeItem equals null!");
            break;
        }
        actualForgeItemButton = itemsToForgePanels[(int)currentlyForgedLevel].transform.Find("ForgeThis").gameObject;
        actualForgeItemButton.SetActive(true);
    }

    /// <summary>
    /// Pressed via the big blue button under the main anvil button, on the forge panel. Simply sells all forge items whose value is greater than 1.
    /// </summary>
    public void SellForgeItems() {

        // Sells every full tier once at its sell price, doubled during double profit, and clears
        // its notice.
        for (int i = 0; i < itemsToForgePanels.Length; i++) {
            if (itemsToForgePanels[i].transform.Find("Slider").GetComponent<Slider>().value >= 1) {
                itemsToForgePanels[i].transform.Find("Slider").GetComponent<Slider>().value = 0;
                itemsToForgePanels[i].transform.Find("ReadyToSell").gameObject.SetActive(false);
                StartCoroutine(NotifHideUtil(i));
                forgeSwipeAllowed[i] = true;
                if (doubleProfitTime > 0f) {
                    AddGold(itemsToForge[i].SellPrice, false, true);
                }
                else {
                    AddGold(itemsToForge[i].SellPrice);
                }
                RefreshGold();
                SfxManager.Instance.PlayOpenCashSound();
            }
        }
    }

    /// <summary>
    /// Sells item on the specified position and allows to be forged again.
    /// </summary>
    /// <param name="index">
    /// Index of the sold item, same as an int value of ForgingLevel variable.
    /// </param>
    public void SellForgeItem(int index) {
        // index is 0-based here, unlike the level parameters of the upgrade methods.
        itemsToForgePanels[index].GetComponentInChildren<Slider>().value = 0;
        itemsToForgePanels[index].transform.Find("ReadyToSell").gameObject.SetActive(false);
        StartCoroutine(NotifHideUtil(index));
        forgeSwipeAllowed[index] = true;

        if (doubleProfitTime > 0f) {
            AddGold(itemsToForge[index].SellPrice, false, true);
        }
        else {
            AddGold(itemsToForge[index].SellPrice);
        }

        RefreshGold();
        SfxManager.Instance.PlayOpenCashSound();
    }

    private IEnumerator NotifHideUtil(int index) {
        // Kills tweens still running on the notice, such as the pop-in from Update, before
        // shrinking it. The notice is deactivated after 0.5 s, just past the 0.35 s tween.
        Transform t = itemsToForgePanels[index].transform.Find("Notif").transform;
        t.DOKill();
        t.DOScale(0, 0.35f).SetEase(Ease.InBack);
        yield return new WaitForSeconds(0.5f);
        itemsToForgePanels[index].transform.Find("Notif").gameObject.SetActive(false);
    }

    public void ChangeForgeSkillBuyingMultiplier(Text multiplierText) {
        // Cycles the label from x1 to x10 to x100 and back to x1, showing the matching price. Any
        // other text is left unchanged.
        if (multiplierText.text == "x1") {
            multiplierText.text = "x10";
            UpdatePlayerForgeSkillPrice(10);
        }
        else if (multiplierText.text == "x10") {
            multiplierText.text = "x100";
            UpdatePlayerForgeSkillPrice(100);
        }
        else if (multiplierText.text == "x100") {
            multiplierText.text = "x1";
            UpdatePlayerForgeSkillPrice(1);
        }
    }

    /// <summary>
    /// Called while buying player's skill improvement item - according to multiplier buy button's text value, adjusts price and strength added.
    /// </summary>
    public void UpgradeForgeSkill() {
        // The price is the cached MAX total or the geometric sum for the chosen count. Example at
        // price 10 with x10: pays about 259.6, gains 200 base skill and ten levels, and the next
        // price becomes about 61.9.
        double tmpPrice = playerForgeSkillPrice;
        double price = playerForgeSkillPrice;
        int reps = 0;

        if (currentUpgradeMultiplier == UpgradeMultiplier.MAX) {
            reps = PlayerForgeSkillRepsWhileMaxMultiplier;
            price = PlayerForgeSkillPriceWhileMaxMultiplier;
        }
        else {
            string multiplierName = currentUpgradeMultiplier.ToString();
            reps = Convert.ToInt16(multiplierName.Substring(1));
            for (int i = 1; i < reps; i++) {
                tmpPrice *= PLAYER_FORGE_SKILL_PRICE_MULTIPLIER;
                price += tmpPrice;
            }
        }

        if (gold >= price) {

            if (!SaveManager.HasKey("Tutorial2") && SaveManager.HasKey("Tutorial1")) {
                TutorialManager.ThirdStep();
            }
            SubtractGold(price);
            // The spent gold moves into netWorth, so GetWorth is unchanged by the purchase.
            netWorth += price;

            for (int i = 0; i < reps; i++) {
                playerForgeSkillValueField += PlayerForgeSkillBaseSkill;
                playerForgeSkillPrice *= PLAYER_FORGE_SKILL_PRICE_MULTIPLIER;
            }
            playerForgeSkillLevel += reps;

            StatsManager.playerForgeSkillUpgrades += reps;

            // Under MAX, the caches are recomputed from the reduced gold. Otherwise the card is
            // redrawn and the affordability refresher restarts.
            if (currentUpgradeMultiplier == UpgradeMultiplier.MAX) {
                CountAssistantsMaxPrices();
            }
            else {
                RefreshPlayerForgeSkill();
                RestartBuyAvailableRefresherCoroutine(1);
            }

        }
        else {
            Toast.Instance.ShowToast(LocalizationText.GetText("NotEnoughGold"), 2f);
            SfxManager.Instance.PlayErrorSound();
        }
    }

    /// <summary>
    /// Called while buying one of 10 forge assistants - according to multiplier buy button's text value, adjusts price and strength added.
    /// </summary>
    /// <param name="level">
    /// Index of the forge assistant that will be handled.
    /// </param>
    public void UpgradeAssistant(int level) {
        // level is 1-based, and the tier's recipe must be unlocked. Hiring costs nothing; upgrades
        // are priced like the player skill but with Assistant.PRICE_MULTIPLIER.
        if (itemsToForge[level - 1].Unlocked) {
            if (!ownedAssistants[level - 1].Hired) {
                ownedAssistants[level - 1].Hire();

                StatsManager.assistantsUpgradesBought++;

                if (currentUpgradeMultiplier == UpgradeMultiplier.MAX) {
                    CountAssistantsMaxPrices();
                }

                if (SaveManager.HasKey("Tutorial2") && !SaveManager.HasKey("Tutorial3") && level - 1 == 0) {
                    TutorialManager.FourthStep();
                }
            }
            else {

                int reps = 0;
                double tmpPrice = ownedAssistants[level - 1].UpgradePrice;
                double price = ownedAssistants[level - 1].UpgradePrice;

                if (currentUpgradeMultiplier == UpgradeMultiplier.MAX) {
                    price = AssistantPricesWhileMaxMultiplier[level - 1];
                    reps = AssistantRepsWhileMaxMultiplier[level - 1];
                }
                else {
                    string multiplierName = currentUpgradeMultiplier.ToString();
                    // Taking Length - 1 characters from index 1 reads the whole number after the
                    // x.
                    reps = Convert.ToInt16(multiplierName.Substring(1, (multiplierName.Length - 1)));
                    for (int i = 1; i < reps; i++) {
                        tmpPrice *= Assistant.PRICE_MULTIPLIER;
                        price += tmpPrice;
                    }
                }

                if (gold >= price) {

                    if (SaveManager.HasKey("Tutorial2") && !SaveManager.HasKey("Tutorial3") && level - 1 == 0) {
                        TutorialManager.FourthStep();
                    }

                    SubtractGold(price);
                    netWorth += price;

                    for (int i = 0; i < reps; i++) {
                        ownedAssistants[level - 1].Upgrade();
                    }

                    StatsManager.assistantsUpgradesBought += reps;

                    if (currentUpgradeMultiplier == UpgradeMultiplier.MAX) {
                        CountAssistantsMaxPrices();
                    }
                    else {
                        RestartBuyAvailableRefresherCoroutine(1);
                    }
                }
                else {
                    Toast.Instance.ShowToast(LocalizationText.GetText("NotEnoughGold"), 2f);
                    SfxManager.Instance.PlayErrorSound();
                }
            }

            // Runs after a hire, an upgrade or a refusal for lack of gold alike.
            RefreshAssistant(level - 1);
            CountGoldPerSec();
        }
        else {
            Toast.Instance.ShowToast(LocalizationText.GetText("LockedNoRecipe"), 2.5f);
            SfxManager.Instance.PlayErrorSound();
        }
    }

    /// <summary>
    /// Buys the power up at <paramref name="powerUpIndex"/> in the saved power ups list.
    /// </summary>
    /// <param name="powerUpIndex">
    /// Index of the power up in the saved power ups list that will be bought.
    /// </param>
    public void BuyPowerUp(int powerUpIndex) {
        // Assistant power ups need the tier's assistant hired, and item power ups and sellers need
        // the recipe unlocked. A failed check returns before any charge or refresh.
        int i = powerUpIndex;
        bool bought = false;
        PowerUpType type = SaveManager._saveData.PowerUps[i].Type;

        if (type == PowerUpType.AssistantSkillMultiplier || type == PowerUpType.AssistantPriceMultiplier) {
            if (!ownedAssistants[SaveManager._saveData.PowerUps[i].AffectedIndex].Hired) {
                Toast.Instance.ShowToast(LocalizationText.GetText("HireFirst"), 2);
                SfxManager.Instance.PlayErrorSound();
                return;
            }
        }

        if (type == PowerUpType.ItemBuyPriceMultiplier || type == PowerUpType.DurabilityMultiplier || type == PowerUpType.SellPriceMultiplier ||
            type == PowerUpType.Seller) {
            if (!itemsToForge[SaveManager._saveData.PowerUps[i].AffectedIndex].Unlocked) {
                Toast.Instance.ShowToast(LocalizationText.GetText("RecipeFirst"), 2);
                SfxManager.Instance.PlayErrorSound();
                return;
            }
        }


        if (gold >= SaveManager._saveData.PowerUps[i].Price) {
            SubtractGold(SaveManager._saveData.PowerUps[i].Price);
            netWorth += SaveManager._saveData.PowerUps[i].Price;
            // Marked as bought before the effect is applied. RefreshPowerUps then skips it,
            // bringing the next cheapest one into view.
            SaveManager._saveData.PowerUps[i].IsBought = true;

            switch (type) {
                case PowerUpType.Seller:

                    if (SaveManager.HasKey("Tutorial4") && !SaveManager.HasKey("Tutorial5") && SaveManager._saveData.PowerUps[i].AffectedIndex == 0) {
                        TutorialManager.SixthStep();
                    }

                    // A seller makes Update credit finished items automatically and includes the
                    // tier in the seller-based gold-per-second totals.
                    ownedSellers[SaveManager._saveData.PowerUps[i].AffectedIndex] = true;
                    RefreshForge();
                    CountGoldPerSec();
                    itemsToForgePanels[SaveManager._saveData.PowerUps[i].AffectedIndex].transform.Find("Auto").gameObject.SetActive(true);
                    break;

                case PowerUpType.AssistantSkillMultiplier:
                    // Power-up multipliers stack by multiplication, so two x1.5 skill power ups
                    // give x2.25.
                    ownedAssistants[SaveManager._saveData.PowerUps[i].AffectedIndex].ForgeSkillPowerUpsMultiplier *= SaveManager._saveData.PowerUps[i].Value;
                    RefreshAssistant(SaveManager._saveData.PowerUps[i].AffectedIndex);
                    CountGoldPerSec();
                    break;

                case PowerUpType.AssistantPriceMultiplier:
                    ownedAssistants[SaveManager._saveData.PowerUps[i].AffectedIndex].UpgradePricePowerUpsMultiplier *= SaveManager._saveData.PowerUps[i].Value;
                    RefreshAssistant(SaveManager._saveData.PowerUps[i].AffectedIndex);
                    break;

                case PowerUpType.SellPriceMultiplier:
                    itemsToForge[SaveManager._saveData.PowerUps[i].AffectedIndex].SellPricePowerUpsMultiplier *= SaveManager._saveData.PowerUps[i].Value;
                    RefreshRecipes();
                    CountGoldPerSec();
                    break;

                case PowerUpType.DurabilityMultiplier:
                    itemsToForge[SaveManager._saveData.PowerUps[i].AffectedIndex].DurabilityPowerUpsMultiplier *= SaveManager._saveData.PowerUps[i].Value;
                    RefreshRecipes();
                    CountGoldPerSec();
                    break;

                case PowerUpType.PlayerForgeSkill:
                    playerForgeSkillValuePowerUpsMultiplier *= SaveManager._saveData.PowerUps[i].Value;
                    RefreshPlayerForgeSkill();
                    break;

                case PowerUpType.SpeedUpSkillUpgrade:
                    // The first speed-up power up only unlocks the skill at its starting x10. Each
                    // later one adds 2.5, so after three purchases the multiplier is 15.
                    if (SpeedUpSkillData.Available == false) {
                        SpeedUpSkillData.Available = true;
                        speedUpSkillButton.interactable = true;
                    }
                    else {
                        SpeedUpSkillData.Multiplier += 2.5f;
                    }
                    speedUpSkillButton.GetComponentInChildren<Text>().text = string.Format("x{0}", SpeedUpSkillData.Multiplier);
                    break;

                case PowerUpType.ItemBuyPriceMultiplier:
                    itemsToForge[SaveManager._saveData.PowerUps[i].AffectedIndex].BuyPricePowerUpsMultiplier *= SaveManager._saveData.PowerUps[i].Value;
                    RefreshRecipes();
                    break;

                case PowerUpType.AllItemsSellPriceMultiplier:
                    // Applies to every tier, locked ones included, so recipes bought later also
                    // benefit.
                    foreach (var item in itemsToForge) {
                        item.SellPricePowerUpsMultiplier *= SaveManager._saveData.PowerUps[i].Value;
                    }
                    RefreshRecipes();
                    CountGoldPerSec();
                    break;

                default:
                Debug.LogError("Not recognized PowerUpId: " + type.ToString());
                break;
            }
            bought = true;
            // unlockablesBought, the stats counter and missions advance only on a successful
            // purchase.
            unlockablesBought++;

            RefreshPowerUps();
        }
        else {
            Toast.Instance.ShowToast(LocalizationText.GetText("NotEnoughGold"), 2f);
            SfxManager.Instance.PlayErrorSound();
        }
        if (bought) {
            StatsManager.powerUpsBought++;

            MissionManager.Instance.OnUnlockableBought();

            RefreshUnlockablesText();

            RestartPowerUpsAvailableRefresherCoroutine();
        }
    }

    /// <summary>
    /// Called while buying solely items (forge recipes) - according to multiplier buy button's text value, adjusts price and sell value added.
    /// </summary>
    /// <param name="level">
    /// Index of the recipes panel's element that will be handled.
    /// </param>
    public void UpgradeForgeItem(int level) {

        // level is 1-based. For an unlocked recipe, it buys the chosen number of levels and
        // reports each one to ForgeManager. For a locked recipe, it buys the recipe at BuyPrice,
        // unlocks it and enables its card.
        if (itemsToForge[level - 1].Unlocked) {

            int reps = 0;
            double tmpPrice = itemsToForge[level - 1].BuyPrice;
            double price = itemsToForge[level - 1].BuyPrice;

            if (currentUpgradeMultiplier == UpgradeMultiplier.MAX) {
                price = RecipePricesWhileMaxMultiplier[level - 1];
                reps = RecipeRepsWhileMaxMultiplier[level - 1];
            }
            else {
                string multiplierName = currentUpgradeMultiplier.ToString();
                reps = Convert.ToInt16(multiplierName.Substring(1, (multiplierName.Length - 1)));
                for (int i = 1; i < reps; i++) {
                    tmpPrice *= ForgeItem.PRICE_MULTIPLIER;
                    price += tmpPrice;
                }
            }

            if (gold >= price) {

                SubtractGold(price);
                netWorth += price;

                for (int i = 0; i < reps; i++) {
                    itemsToForge[level - 1].Upgrade();
                    ForgeManager.Instance.OnItemUpgraded();
                }

                StatsManager.recipesUpgradesBought += reps;

                // When this purchase crosses level 50, the power up panels are redrawn so their
                // icons switch as well.
                if (itemsToForge[level - 1].UpgradeLevel >= 50 && itemsToForge[level - 1].UpgradeLevel - reps < 50) {
                    RefreshPowerUps();
                }

                // constantUpgradesPanels[level] is the assistant card for this tier, because card
                // 0 belongs to the player skill.
                if (itemsToForge[level - 1].UpgradeLevel < 50) {
                    itemsToForgePanels[level - 1].GetComponent<Image>().sprite = itemsToForgeSprites[(level - 1) * 2];
                    recipesPanels[level - 1].transform.Find("Image").GetComponent<Image>().sprite = itemsToForgeSprites[(level - 1) * 2];
                    constantUpgradesPanels[level].transform.Find("ItemIcon").GetComponent<Image>().sprite = itemsToForgeSprites[(level - 1) * 2];
                }
                else {
                    itemsToForgePanels[level - 1].GetComponent<Image>().sprite = itemsToForgeSprites[(level - 1) * 2 + 1];
                    recipesPanels[level - 1].transform.Find("Image").GetComponent<Image>().sprite = itemsToForgeSprites[(level - 1) * 2 + 1];
                    constantUpgradesPanels[level].transform.Find("ItemIcon").GetComponent<Image>().sprite = itemsToForgeSprites[(level - 1) * 2 + 1];
                }

                MissionManager.Instance.OnItemUpgraded(itemsToForge[level - 1].UpgradeLevel, level - 1);

                if (currentUpgradeMultiplier == UpgradeMultiplier.MAX) {
                    CountRecipesMaxPrices();
                }
                else {
                    RefreshRecipes();
                    RestartBuyAvailableRefresherCoroutine(2);
                }

                CountGoldPerSec();

                if (SaveManager.HasKey("Tutorial5") && !SaveManager.HasKey("Tutorial6") && level - 1 == 0) {
                    TutorialManager.SeventhStep();
                }
            }
            else {
                Toast.Instance.ShowToast(LocalizationText.GetText("NotEnoughGold"), 2f);
                SfxManager.Instance.PlayErrorSound();
            }
        }
        else {

            if (gold >= itemsToForge[level - 1].BuyPrice) {
                SubtractGold(itemsToForge[level - 1].BuyPrice);
                netWorth += itemsToForge[level - 1].BuyPrice;
                RefreshGold();
                itemsToForge[level - 1].Unlock();
                RefreshForge();
                itemsToForgePanels[level - 1].transform.Find("Slider").gameObject.SetActive(true);
                itemsToForgePanels[level - 1].GetComponent<Button>().interactable = true;

                StatsManager.recipesUpgradesBought++;

                ForgeManager.Instance.OnItemUpgraded();

                // Missions see level 1 for a newly unlocked recipe.
                MissionManager.Instance.OnItemUpgraded(1, level - 1);

                if (currentUpgradeMultiplier == UpgradeMultiplier.MAX) {
                    CountRecipesMaxPrices();
                }
                else {
                    RefreshRecipes();
                }

                CountGoldPerSec();
            }
            else {
                Toast.Instance.ShowToast(LocalizationText.GetText("NotEnoughGold"), 2f);
                SfxManager.Instance.PlayErrorSound();
            }
        }
    }

    public void SpeedUpSkill() {

        StatsManager.totalSkillUses++;

        // Time.timeScale speeds up Update's deltaTime-based forging by the multiplier. The end of
        // the skill and the cooldown use real-time waits, so a 30 s duration lasts 30 real
        // seconds.
        Time.timeScale = SpeedUpSkillData.Multiplier;
        speedUpSkillButton.interactable = false;
        StartCoroutine(EndSpeedUpSkill(SpeedUpSkillData.Duration));

        SpeedUpSkillData.TimeLeft = SpeedUpSkillData.ReloadTime;
        StartCoroutine(ReloadSpeedUpSkill());

        // Update stops counting down double profit while the time scale is not 1, so the skill's
        // duration is taken off here up front.
        doubleProfitTime -= SpeedUpSkillData.Duration;

        AchievementsManager.Instance.OnSkillUse();

        MissionManager.Instance.OnSkillUse();

        CountGoldPerSec();
    }

    private IEnumerator EndSpeedUpSkill(float delay) {
        yield return new WaitForSecondsRealtime(delay);
        Time.timeScale = 1f;
        CountGoldPerSec();
    }

    private IEnumerator ReloadSpeedUpSkill() {

        // Does nothing while the skill is still locked. Otherwise it counts down one real second
        // per pass, showing minutes and seconds: 125 shows 02:05, and 1800 shows 30:00.
        if (!SpeedUpSkillData.Available) {
            yield break;
        }

        while (SpeedUpSkillData.TimeLeft > 0) {
            int timeLeft = (int)SpeedUpSkillData.TimeLeft;
            int m = timeLeft / 60;
            timeLeft -= m * 60;
            int s = timeLeft;
            speedUpSkillButton.GetComponentInChildren<Text>().text = string.Format("{0}:{1}", m.ToString("D2"), s.ToString("D2"));
            yield return new WaitForSecondsRealtime(1f);
            SpeedUpSkillData.TimeLeft--;
        }

        speedUpSkillButton.interactable = true;
        speedUpSkillButton.GetComponentInChildren<Text>().text = string.Format("x{0}", SpeedUpSkillData.Multiplier);
    }

    private IEnumerator SliderPreFadeOut() {
        // Waits 3.5 - 0.5 - 1.5 = 1.5 real seconds before the fade starts.
        yield return new WaitForSecondsRealtime(3.5f - 0.5f - 1.5f);
        StartCoroutine(SliderFadeOut());
    }

    private IEnumerator SliderFadeOut() {
        // Lowers every image's alpha by 0.15 every 1/32 of a real second, chaining itself while
        // the first image's alpha is at least 0.001. From full opacity this takes seven steps and
        // ends at about -0.05.
        yield return new WaitForSecondsRealtime(0.5f / 16f);
        foreach (Image img in forgeSlider.GetComponentsInChildren<Image>()) {
            img.color = new Color(img.color.r, img.color.g, img.color.b, img.color.a - 0.15f);
        }
        if (forgeSlider.GetComponentInChildren<Image>().color.a >= 0.001f) {
            StartCoroutine(SliderFadeOut());
        }
    }

    public void ShowLeaderboards() {
        // The leaderboard UI opens only when a Leaderboards object is present.
        if (FindObjectOfType<Leaderboards>() != null) {
            FindObjectOfType<Leaderboards>().ShowLeaderboardUI();
        }
        else {
            Debug.Log("Leaderboards object null");
        }
    }

    public void CloudSave() {
        if (FindObjectOfType<Leaderboards>() != null) {
            SaveGame();
            // Saves locally first so the cloud copy holds the current state. A toast appears only
            // when both the open and the write report no error.
            EasyMobile.GameServices.SavedGames.OpenWithAutomaticConflictResolution(CloudSaveManager.SavedGameName, (savedGame, error) => {
                if (error == null)
                    EasyMobile.GameServices.SavedGames.WriteSavedGameData(savedGame, CloudSaveManager.Instance.ToBytes(SaveManager._saveData), (written, writeError) => {
                        if (writeError == null)
                            Toast.Instance.ShowToast(LocalizationText.GetText("SuccessKey"), 2f);
                    });
            });
        }
        else {
            Debug.Log("Leaderboards object null");
        }
    }

    public void PlayGUITouch() {
        SfxManager.Instance.PlayGUITouch();
    }

    public void PlaySliderTouch() {
        // Plays only once SettingsMenu.setupDone is set, so slider changes made before then are
        // silent.
        if (SettingsMenu.setupDone) {
            SfxManager.Instance.PlaySliderTouch();
        }
    }
    #endregion

    #endregion

    #region Coroutines

    private void RestartBuyAvailableRefresherCoroutine(int value) {

        // Stops the previous refresher, so only one updates the buttons at a time.
        if (BuyAvailableRefresherCoroutine != null) {
            StopCoroutine(BuyAvailableRefresherCoroutine);
        }

        BuyAvailableRefresherCoroutine = StartCoroutine(BuyAvailableRefresher(value));
    }

    private void RestartPowerUpsAvailableRefresherCoroutine() {

        // Same restart pattern for the power up refresher, which ends on its own once every power
        // up is bought.
        if (PowerUpsAvailableRefresherCoroutine != null) {
            StopCoroutine(PowerUpsAvailableRefresherCoroutine);
        }
        PowerUpsAvailableRefresherCoroutine = StartCoroutine(PowerUpsAvailableRefresher());
    }
    #endregion

    #region Cheats

    //Add gold by initialized value
    public void TMP_ADDGOLD(int amount) {
        // Adds the given gold; AddGold already refreshes the text.
        AddGold(amount);
        RefreshGold();
    }

    public void TMP_ADDMUCHGOLD(int loops) {
        // Adds 1e15 gold.
        AddGold(1000000000000000);
    }

    //Add a huge amount of gold
    public void TMP_ADDVERYMUCHGOLD() {
        AddGold(1e+63);

        RefreshGold();
    }

    public void TMP_TOASTTEST() {
        Toast.Instance.ShowToast("" + UnityEngine.Random.Range(0f, 100f), 3f);
    }

    //Starts double time [15sec]
    public void TMP_DOUBLETIME() {
        // Fifteen seconds of double profit, with the notice shown and a GPS recount scheduled for
        // when it ends.
        doubleProfitTime = 15f;
        ForgeNotify.Instance.SwipeIn();
        Toast.Instance.ShowToast("Done - dt", 1);
        CountGoldPerSec();
        StartCoroutine(DelayedRefreshGps(15));
    }

    //Ends double time [0sec]
    public void TMP_NODOUBLETIME() {
        // Ends double profit and recounts the displayed gold per second.
        doubleProfitTime = 0f;
        Toast.Instance.ShowToast("Done - no dt", 1);
        CountGoldPerSec();
    }

    //Add rubies
    public void TMP_ADDRUBIES() {
        // Adds 5000 rubies and redraws the counter.
        rubies += 5000;
        RefreshRubies();
    }

    //Schedules a test notification with the given texts
    public void TMP_ScheduleNotification(string title, string message) {
        // Schedules the notification, with 5 as the delay argument.
        NotificationHandler.ScheduleNotification(title, message, 5);
    }

    //Schedules a test notification
    public void TMP_ScheduleNotification() {
        NotificationHandler.ScheduleNotification("MyClicker - Notification", "Test", 5);
    }

    //Start a new fresh game
    public void TMP_NEWGAME() {
        // Deletes every save key and reloads the scene, so Start finds neither Gold nor
        // prestige_load and builds a brand-new game.
        SaveManager.DeleteAll();
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    //Show test interface
    public void TMP_ADSTEST() {
        // Opens the ad library's test screen.
        AppodealAds.Unity.Api.Appodeal.showTestScreen();
    }
    #endregion

    #endregion
}
