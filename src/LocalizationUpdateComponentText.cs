/*
 * Keeps a fixed set of Unity UI Text labels in step with the language reported by
 * LocalizationText. Start records the current language and fills every label by looking up its
 * key. Update then checks the language each frame and refills all labels only when it differs from
 * the stored one. Each single label is null-checked and skipped when unassigned, but the array
 * fields are looped over without a null check, so they must be assigned, even if empty. Many
 * labels share a key, such as "Yes", "No", "Buy" and "Complete", so they always show the same
 * string.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizationUpdateComponentText : MonoBehaviour
{
    /// <summary>
    /// Confirmation buttons for the prestige prompt; SetAllText gives them the shared "Yes" and
    /// "No" keys.
    /// </summary>
    public Text prestigeAnswerY;
    public Text prestigeAnswerN;

    public Text statsTitle;
    /// <summary>
    /// Keys come from each element's position: element i gets "StatsInfo" + (i + 1). So index 0
    /// reads "StatsInfo1" and index 4 reads "StatsInfo5". Reordering the array in the Inspector
    /// changes which text each label shows.
    /// </summary>
    public Text[] statsInfos;
    public Text missionsTitle;
    /// <summary>
    /// Every element gets the same "Complete" key; position plays no part, unlike statsInfos.
    /// </summary>
    public Text[] missionBtns;
    public Text dailyGiftsTitle;
    public Text achievTitle;
    public Text[] achievBtns;
    public Text gamesTitle;
    public Text settingsTitle;
    public Text controlBlacksmith;
    public Text settMusic;
    public Text settSound;
    public Text settNotifications;
    public Text settHelp;
    public Text settCrew;
    public Text settCredits;
    public Text settCloudSave;
    public Text settTurnOn;
    public Text settLeader;
    public Text settScores;
    public Text settRestore;
    public Text settPurchases;
    public Text helpTitle;
    public Text helpGameplay;
    public Text help1;
    public Text help2;
    public Text helpNav;
    public Text help3;
    public Text help4;
    public Text helpSkill;
    public Text help5;
    public Text helpNotif;
    public Text help6;
    public Text creditsTitle;        
    public Text creditsCreator;
    public Text creditsPublisher;
    public Text creditsMusic;
    public Text creditsCliparts;
    public Text creditsTranslations;
    public Text assistantsTitle;
    
    public Text assistantsBuy;
    public Text forgeSellBtn;
    public Text[] forgeThisBtns;
    /// <summary>
    /// Uses the same "RecipeName" + (i + 1) keys as recipeNames. So forgeNames[2] and
    /// recipeNames[2] both show "RecipeName3", and the two arrays must list recipes in the same
    /// order to match.
    /// </summary>
    public Text[] forgeNames;
    public Text recipeBuy;
    public Text recipeTitle;
    public Text[] recipeNames;
    public Text improvTitle;
    public Text improvBuy;
    /// <summary>
    /// Despite its name, element i reads the "ImprovName" + (i + 1) key, for example index 0 gives
    /// "ImprovName1".
    /// </summary>
    public Text[] assistNames;
    public Text shopTitle;
    public Text prestigeText;
    public Text adAnswerYes;
    public Text adAnswerNo;

    /// <summary>
    /// Every element shows the shared "Buy" key.
    /// </summary>
    public Text[] powerUpsBuyButtons;
    public Text activatedKey;
    public Text speedUpSkillMainViewInfo;

    public Text skipAdEvent;
    public Text skipAdDouble;
    public Text adDoubleYes;
    public Text tickets1;
    public Text tickets2;
    public Text ticketsDescription1;
    public Text ticketsDescription2;
    public Text ticketCount;
    public Text ticketCount2;
    public Text rateYes;
    public Text rateNo;
    public Text iapQuestionYes;
    public Text iapQuestionNo;
    public Text cloudSavePanelNo;
    public Text cloudSavePanelLoad;
    public Text powerUpsMaxBuy;

    public Text promoAnswerYes;
    public Text promoAnswerNo;

    /// <summary>
    /// The language the labels were last filled for. Update compares it with
    /// LocalizationText.GetLanguage() each frame to decide whether to refill.
    /// </summary>
    private string _language = string.Empty;


    /// <summary>
    /// The language is stored before the first fill. On the next frame Update then sees no
    /// difference and does not repeat the work, unless the language really changed in between.
    /// </summary>
    private void Start()
    {
        SetAllObjects(); 
        _language = LocalizationText.GetLanguage();
        SetAllText();
    }

    /// <summary>
    /// Runs every frame but costs only one language query and a string comparison. The full refill
    /// happens only on the frame a change is detected, so switching language at runtime updates the
    /// whole UI one frame later at most.
    /// </summary>
    private void Update()
    {
        if (LocalizationText.GetLanguage() != _language)
        {
            // Stored before refilling, so the change is handled exactly once even though
            // SetAllText touches many labels.
            _language = LocalizationText.GetLanguage();
            SetAllText();
        }
    }
    
    private void SetAllObjects()
    {
    }
    
    /// <summary>
    /// Writes localized text into each assigned label. It overwrites whatever the label held,
    /// including text set elsewhere at runtime. A null label is skipped on its own, so a scene can
    /// wire up only the labels it uses without errors.
    /// </summary>
    private void SetAllText()
    {
        if(settTurnOn != null)
            settTurnOn.text = LocalizationText.GetText("TurnOnSettings");
        
        if(settLeader != null)
            settLeader.text = LocalizationText.GetText("LeaderSettings");
        
        if(settScores != null)
            settScores.text = LocalizationText.GetText("ScoresSettings");
        
        if(settPurchases != null)
            settPurchases.text = LocalizationText.GetText("PurchasesSettings");
        
        if(settRestore != null)
            settRestore.text = LocalizationText.GetText("RestoreSettings");
        
        if(prestigeAnswerY != null)
            prestigeAnswerY.text = LocalizationText.GetText("Yes");

        if(prestigeAnswerN != null)
            prestigeAnswerN.text = LocalizationText.GetText("No");
        
        if(statsTitle != null)
            statsTitle.text = LocalizationText.GetText("TitleStats");

        // The loop length follows the array, so adding elements in the Inspector needs matching
        // "StatsInfoN" keys in the localization data.
        for (int i = 0; i < statsInfos.Length; i++)
        {
            if(statsInfos[i] != null)
                statsInfos[i].text = LocalizationText.GetText("StatsInfo" + (i + 1));    
        }

        if (missionsTitle != null)
            missionsTitle.text = LocalizationText.GetText("TitleMissions");
        
        // Every mission button gets "Complete", however many there are; an empty array simply
        // leaves nothing to do.
        for (int i = 0; i < missionBtns.Length; i++)
        {
            if (missionBtns[i] != null)
                missionBtns[i].text = LocalizationText.GetText("Complete");
        }

        if (dailyGiftsTitle != null)
            dailyGiftsTitle.text = LocalizationText.GetText("TitleDaily");
        
        if (achievTitle != null)
            achievTitle.text = LocalizationText.GetText("TitleAchiev");
        
        for (int i = 0; i < achievBtns.Length; i++)
        {
            if (achievBtns[i] != null)
                achievBtns[i].text = LocalizationText.GetText("Complete");
        }

        if (gamesTitle != null)
            gamesTitle.text = LocalizationText.GetText("TitleGames"); 
        
        if (settingsTitle != null)
            settingsTitle.text = LocalizationText.GetText("TitleSettings");
       
        if (controlBlacksmith != null)
            controlBlacksmith.text = LocalizationText.GetText("ControlBSSettings");
        
        if (settMusic != null)
            settMusic.text = LocalizationText.GetText("MusicSettings");
      
        if (settSound != null)
            settSound.text = LocalizationText.GetText("SoundSettings");
        
        if (settNotifications != null)
            settNotifications.text = LocalizationText.GetText("NotificationsKey");
        
        if (settHelp != null)
            settHelp.text = LocalizationText.GetText("HelpSettings");
        
        if (settCrew != null)
            settCrew.text = LocalizationText.GetText("CrewSettings");
        
        if (settCredits != null)
            settCredits.text = LocalizationText.GetText("CreditsSettings");
        
        if (settCloudSave != null)
            settCloudSave.text = LocalizationText.GetText("CloudSaveSettings");
        
        // Reuses "HelpSettings", so the help panel title always reads the same as the settings
        // entry settHelp.
        if (helpTitle != null)
            helpTitle.text = LocalizationText.GetText("HelpSettings");
        
        if (helpGameplay != null)
            helpGameplay.text = LocalizationText.GetText("GameplayHelp");
        
        if (help1 != null)
            help1.text = LocalizationText.GetText("Help1");
        
        if (help2 != null)
            help2.text = LocalizationText.GetText("Help2");
        
        if (helpNav != null)
            helpNav.text = LocalizationText.GetText("HelpNav");
        
        if (help3 != null)
            help3.text = LocalizationText.GetText("Help3");
        
        if (help4 != null)
            help4.text = LocalizationText.GetText("Help4");
        
        if (helpSkill != null)
            helpSkill.text = LocalizationText.GetText("HelpSkill");
        
        if (help5 != null)
            help5.text = LocalizationText.GetText("Help5");
        
        if (helpNotif != null)
            helpNotif.text = LocalizationText.GetText("HelpNotif");
        
        if (help6 != null)
            help6.text = LocalizationText.GetText("Help6");
        
        // Reuses "CreditsSettings", matching the settCredits label; creditsMusic below likewise
        // reuses "MusicSettings".
        if (creditsTitle != null)
            creditsTitle.text = LocalizationText.GetText("CreditsSettings");
        
        if (creditsCreator != null)
            creditsCreator.text = LocalizationText.GetText("CreditsCreator");
        
        if (creditsPublisher != null)
            creditsPublisher.text = LocalizationText.GetText("CreditsPublisher");
        
        if (creditsMusic != null)
            creditsMusic.text = LocalizationText.GetText("MusicSettings");
        
        if (creditsCliparts != null)
            creditsCliparts.text = LocalizationText.GetText("CreditsCliparts");
        
        if (creditsTranslations != null)
            creditsTranslations.text = LocalizationText.GetText("CreditsTranslations");
        
        if(assistantsTitle != null)
            assistantsTitle.text = LocalizationText.GetText("AssistantsTitle");
        
        if (forgeSellBtn != null)
            forgeSellBtn.text = LocalizationText.GetText("ForgeSell");

        // Each forge button reads the same "ForgeThis" key.
        for (int i = 0; i < forgeThisBtns.Length; i++)
        {
            if (forgeThisBtns[i] != null)
                forgeThisBtns[i].text = LocalizationText.GetText("ForgeThis");
        }

        // Shares the "RecipeName" key sequence with the recipeNames loop below, so element order
        // in both arrays decides which recipe name appears where.
        for (int i = 0; i < forgeNames.Length; i++)
        {
            if (forgeNames[i] != null)
                forgeNames[i].text = LocalizationText.GetText("RecipeName" + (i + 1));    
        }
        
        if (recipeBuy != null)
            recipeBuy.text = LocalizationText.GetText("Buy");
        
        if (assistantsBuy != null)
            assistantsBuy.text = LocalizationText.GetText("Buy");
        
        if (recipeTitle != null)
            recipeTitle.text = LocalizationText.GetText("RecipeTitle");
        
        for (int i = 0; i < recipeNames.Length; i++)
        {
            if (recipeNames[i] != null)
                recipeNames[i].text = LocalizationText.GetText("RecipeName" + (i + 1));    
        }
        
        if (improvTitle != null)
            improvTitle.text = LocalizationText.GetText("ImprovTitle");
        
        if (improvBuy != null)
            improvBuy.text = LocalizationText.GetText("Buy");

        // Element i gets "ImprovName" + (i + 1); the array length should not exceed the number of
        // such keys available.
        for (int i = 0; i < assistNames.Length; i++)
        {
            if (assistNames[i] != null)
                assistNames[i].text = LocalizationText.GetText("ImprovName" + (i + 1));    
        }
        
        if (shopTitle != null)
            shopTitle.text = LocalizationText.GetText("ShopTitle");
        
        if (prestigeText != null)
            prestigeText.text = LocalizationText.GetText("PrestigeText");
        
        if (adAnswerYes != null)
            adAnswerYes.text = LocalizationText.GetText("Yes");
        
        if (adAnswerNo != null)
            adAnswerNo.text = LocalizationText.GetText("No");
        
        
        // The promo prompt uses the same "Yes"/"No" pair as the prestige, ad, rate and purchase
        // prompts.
        if (promoAnswerYes != null)
            promoAnswerYes.text = LocalizationText.GetText("Yes");
        
        if (promoAnswerNo != null)
            promoAnswerNo.text = LocalizationText.GetText("No");
        
        // All power-up buy buttons share the "Buy" key, the same one used by recipeBuy,
        // assistantsBuy and improvBuy.
        for(int i = 0; i < powerUpsBuyButtons.Length; i++)
        {
            if (powerUpsBuyButtons[i] != null)
                powerUpsBuyButtons[i].text = LocalizationText.GetText("Buy");
        }

        if (activatedKey != null)
            activatedKey.text = LocalizationText.GetText("ActivatedKey");
        
        if(speedUpSkillMainViewInfo != null)
            speedUpSkillMainViewInfo.text = LocalizationText.GetText("SpeedUpSkillMainViewInfo");

        // Both skip options read "UseKey", so they show identical text.
        if (skipAdDouble != null)
            skipAdDouble.text = LocalizationText.GetText("UseKey");
        
        if (skipAdEvent != null)
            skipAdEvent.text = LocalizationText.GetText("UseKey");

        if (adDoubleYes != null)
            adDoubleYes.text = LocalizationText.GetText("Yes");

        // The two ticket labels, and the description and count pairs below, are filled in twos
        // from one key each. Any dynamic value written into them elsewhere is replaced by the
        // plain localized string whenever the language changes.
        if (tickets1 != null)
            tickets1.text = LocalizationText.GetText("Tickets");
        
        if (tickets2 != null)
            tickets2.text = LocalizationText.GetText("Tickets");

        if (ticketsDescription1 != null)
            ticketsDescription1.text = LocalizationText.GetText("TicketDescription");
        
        if (ticketsDescription2 != null)
            ticketsDescription2.text = LocalizationText.GetText("TicketDescription");
        
        if (ticketCount != null)
            ticketCount.text = LocalizationText.GetText("TicketCount");
        
        if (ticketCount2 != null)
            ticketCount2.text = LocalizationText.GetText("TicketCount");
        
        if (rateYes!= null)
            rateYes.text = LocalizationText.GetText("Yes");
        
        if (rateNo != null)
            rateNo.text = LocalizationText.GetText("No");
        
        if (iapQuestionYes != null)
            iapQuestionYes.text = LocalizationText.GetText("Yes");
        
        if (iapQuestionNo != null)
            iapQuestionNo.text = LocalizationText.GetText("No");

        // The cloud save panel has a "No" label but pairs it with "LoadKey" rather than "Yes".
        if (cloudSavePanelNo != null)
            cloudSavePanelNo.text = LocalizationText.GetText("No");
        
        if (cloudSavePanelLoad != null)
            cloudSavePanelLoad.text = LocalizationText.GetText("LoadKey");
        
        // The last label filled; new labels can be added anywhere in this method because each
        // assignment is independent of the others.
        if(powerUpsMaxBuy != null)
            powerUpsMaxBuy.text = LocalizationText.GetText("BuyMaxAvailable");
    }
}
