/*
 * Runs the bottom action menu. Four tab buttons each select a content panel, and a slide button
 * moves the shared actions panel between a lowered and a raised screen position with DOTween.
 * ChoosePanel and Slide keep the current button, the current panel and menusPanelDown in step.
 * They also start and stop the GameManager refresher coroutines, whose handles live in GameManager
 * static fields, so each refresher runs only while its panel is open. Positions come from the
 * screen height in Start and can be recomputed by ResetActionPanelBoundaries; other methods handle
 * the settings, help and credits panels, red blinking of tab buttons and button interactivity.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MenuButtons : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake; other scripts reach the menu through it.
    /// </summary>
    public static MenuButtons     Instance { get; private set; }
    /// <summary>
    /// Public so other code can read or set it, hidden from the Inspector; Start resets it to false
    /// on every run.
    /// </summary>
    [HideInInspector]
    public bool                   prestigeBlinkOnCurrentRun;

    /// <summary>
    /// The panel that slides up and down; Start, Slide and ResetActionPanelBoundaries move it
    /// vertically.
    /// </summary>
    [SerializeField]
    Transform                     actionsPanel;
    
    /// <summary>
    /// The four tab buttons; btn1 to btn4 pair with the forge, recipes, power-ups and shop panels
    /// in ChoosePanel.
    /// </summary>
    [SerializeField]
    RectTransform                 btn1;
    [SerializeField]
    RectTransform                 btn2;
    [SerializeField]
    RectTransform                 btn3;
    [SerializeField]
    RectTransform                 btn4;
    [SerializeField]
    GameObject                    forgePanel;
    [SerializeField]
    GameObject                    recipesPanel;
    [SerializeField]
    GameObject                    powerUpsPanel;
    [SerializeField]
    GameObject                    shopPanel;
    [SerializeField]
    GameObject                    menuPanel;
    /// <summary>
    /// Slide swaps between these two sprites on the slide button: the down sprite while the menu is
    /// raised, the up sprite while it is lowered.
    /// </summary>
    [SerializeField]
    Sprite                        btnUpSprite;
    [SerializeField]
    Sprite                        btnDownSprite;
    [SerializeField]
    Button                        slideMenuBtn;
    [SerializeField]
    GameObject                    mainPanel;
    [SerializeField]
    GameObject                    helpPanel;
    [SerializeField]
    GameObject                    creditsPanel;

    /// <summary>
    /// Target Y values for the actions panel, scaled by ratio so the layout follows screen height.
    /// </summary>
    float                         actionsPanelDownPosY;
    float                         actionsPanelUpPosY;

    float                         menuButtonUpPosY;
    float                         menuButtonDownPosY;

    /// <summary>
    /// Screen height divided by 800, so a 1600-pixel-high screen gives 2.
    /// </summary>
    float                         ratio;

    /// <summary>
    /// Loop flags for the three tab-button blink coroutines; each blink cycle starts the next only
    /// while its flag is still true.
    /// </summary>
    bool                          rBlink;
    bool                          iBlink;
    bool                          pBlink;

    /// <summary>
    /// True for 0.35 seconds after each Slide call, matching the tween length, so repeated taps
    /// can't start a second tween mid-move.
    /// </summary>
    bool                          sliding;

    /// <summary>
    /// Handles of the first blink cycle started by IBB, RBB and PBB, used by the matching Stop
    /// methods.
    /// </summary>
    Coroutine                     tut1;
    Coroutine                     tut2;
    Coroutine                     tut3;

    /// <summary>
    /// The selected tab button and its panel; ChoosePanel changes them and Slide shows, hides and
    /// offsets them.
    /// </summary>
    RectTransform                 actualBtn;

    GameObject                    actualPanel;

    /// <summary>
    /// True while the actions panel is lowered; Slide flips it, and DeactivatePanel checks it
    /// before hiding the panel.
    /// </summary>
    bool                          menusPanelDown;

    bool                          slideUp;

    private void Awake()
    {
        // Keeps only the first instance; a later copy destroys its whole GameObject so only one
        // menu reacts to input.
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        iBlink                      = false;
        rBlink                      = true;
        pBlink                      = false;

        slideUp                     = false;
        menusPanelDown              = true;

        // The forge tab is selected at start, but the panel stays lowered until Slide or
        // ChoosePanel raises it.
        actualBtn                   = btn1;
        actualPanel                 = forgePanel;

        // Example: a screen 800 pixels high gives ratio 1, down Y -175 and up Y 225; at 1200
        // pixels these become -262.5 and 337.5.
        ratio = Screen.height / 800f;
        
        // Fills the ruby pack texts after a 3-second real-time delay instead of the default 0.25
        // seconds.
        StartCoroutine(RefreshRubiesPackInfo(3f));
        prestigeBlinkOnCurrentRun   = false;

        actionsPanelDownPosY        = -175 * ratio;
        actionsPanelUpPosY          = 225 * ratio;

        // A 0.01-second tween puts the panel at the lowered position almost at once.
        actionsPanel.DOMoveY(actionsPanelDownPosY, 0.01f);
    }

    /// <summary>
    /// Toggles the actions panel between raised and lowered. Calls made while a slide is still in
    /// progress are ignored.
    /// </summary>
    public void Slide()
    {
        if (sliding)
            return;
        // Starts the 0.35-second guard before either branch runs, so it covers both opening and
        // closing.
        StartCoroutine(SlidingController());
        if (menusPanelDown)
        {
            slideUp = true;
            actualPanel.SetActive(true);
            menusPanelDown = false;
            // Drops the selected tab button by 20 units to mark it as pressed; closing puts it
            // back at 0.
            actualBtn.localPosition = new Vector2(actualBtn.localPosition.x, -20f);
            slideMenuBtn.GetComponent<Image>().sprite = btnDownSprite;
            actionsPanel.DOMoveY(actionsPanelUpPosY, 0.35f).SetEase(Ease.InExpo);
            // Gesture sliding is allowed only while the menu is raised; the closing branch turns
            // it off again.
            GestureSlideController.slideAvailable = true;
            // Forge and recipes get exactly one refresher: the MAX refresher when the multiplier
            // is MAX, otherwise the buy-available refresher. The null checks stop a second copy
            // from starting if one is already running.
            if (GameManager.Instance.currentUpgradeMultiplier == ForgeCraftEnumerations.UpgradeMultiplier.MAX && GameManager.MaxRefresherCoroutine == null)
            {
                if (IsForgePanelActive() || IsRecipesPanelActive())
                    GameManager.MaxRefresherCoroutine = StartCoroutine(GameManager.Instance.MaxUpgradeMultiplierRefresher(IsForgePanelActive()));
            }
            if (GameManager.Instance.currentUpgradeMultiplier != ForgeCraftEnumerations.UpgradeMultiplier.MAX && GameManager.BuyAvailableRefresherCoroutine == null)
            {
                if (IsForgePanelActive() || IsRecipesPanelActive())
                    GameManager.BuyAvailableRefresherCoroutine = StartCoroutine(GameManager.Instance.BuyAvailableRefresher(IsForgePanelActive() ? 1 : 2));
            }
            if (IsShopPanelActive() && GameManager.DoublePerkHighlighterCoroutine == null)
            {
                GameManager.DoublePerkHighlighterCoroutine = StartCoroutine(GameManager.Instance.DoublePerkHighlighter());
            }
            if (IsPowerUpsPanelActive() && GameManager.PowerUpsAvailableRefresherCoroutine == null)
            {
                GameManager.PowerUpsAvailableRefresherCoroutine = StartCoroutine(GameManager.Instance.PowerUpsAvailableRefresher());
            }
            if (actualPanel == forgePanel || actualPanel == recipesPanel)
            {
                // Moves the multiplier buttons onto the "MultiPanel" child of the open panel; only
                // forge and recipes use it.
                BuyMultiplierButton.SetPositions(actualPanel.transform.Find("MultiPanel"));
            }
        }
        else
        {
            // Stops every refresher on close and clears its handle, so the null checks above start
            // fresh ones the next time the menu opens.
            if (GameManager.MaxRefresherCoroutine != null)
            {
                StopCoroutine(GameManager.MaxRefresherCoroutine);
                GameManager.MaxRefresherCoroutine = null;
            }
            if (GameManager.BuyAvailableRefresherCoroutine != null)
            {
                StopCoroutine(GameManager.BuyAvailableRefresherCoroutine);
                GameManager.BuyAvailableRefresherCoroutine = null;
            }
            if (GameManager.PowerUpsAvailableRefresherCoroutine != null)
            {
                StopCoroutine(GameManager.PowerUpsAvailableRefresherCoroutine);
                GameManager.PowerUpsAvailableRefresherCoroutine = null;
            }
            if (GameManager.DoublePerkHighlighterCoroutine != null)
            {
                StopCoroutine(GameManager.DoublePerkHighlighterCoroutine);
                GameManager.DoublePerkHighlighterCoroutine = null;
            }
            
            slideUp         = false;
            menusPanelDown  = true;

            // The panel is hidden 0.5 seconds later, after the 0.35-second slide-down has
            // finished, so it stays visible while it moves.
            StartCoroutine(DeactivatePanel());
            actualBtn.localPosition = new Vector2(actualBtn.localPosition.x, 0f);
            slideMenuBtn.GetComponent<Image>().sprite = btnUpSprite;
            actionsPanel.DOMoveY(actionsPanelDownPosY, 0.35f).SetEase(Ease.InExpo);
            GestureSlideController.slideAvailable = false;
        }
    }

    /// <summary>
    /// Hides the current panel only if the menu is still lowered when the wait ends. If the menu is
    /// reopened within 0.5 seconds, the panel stays visible.
    /// </summary>
    IEnumerator DeactivatePanel()
    {
        yield return new WaitForSeconds(0.5f);
        if (menusPanelDown)
            actualPanel.SetActive(false);
    }

    IEnumerator SlidingController()
    {
        sliding = true;
        yield return new WaitForSeconds(0.35f);
        sliding = false;
    }

    /// <summary>
    /// Switches to tab 1 to 4. Choosing the tab that is already selected only toggles the slide.
    /// Choosing another tab stops the refreshers the new panel doesn't use, swaps the panel and
    /// starts its own refresher, then raises the menu if it was lowered.
    /// </summary>
    public void ChoosePanel(int btnNumber)
    {
        // Resets the old button's offset first, so only the newly chosen button ends up lowered by
        // 20.
        if (actualBtn.localPosition != Vector3.zero)
            actualBtn.localPosition = new Vector2(actualBtn.localPosition.x, 0f);
        switch (btnNumber)
        {
            case 1:
                if (actualBtn == btn1)
                {
                    // Reactivates the panel in case DeactivatePanel hid it, then Slide raises or
                    // lowers the menu.
                    actualPanel.SetActive(true);
                    Slide();
                    return;
                }
                else
                {
                    if (GameManager.PowerUpsAvailableRefresherCoroutine != null)
                    {
                        StopCoroutine(GameManager.PowerUpsAvailableRefresherCoroutine);
                        GameManager.PowerUpsAvailableRefresherCoroutine = null;
                    }
                    if (GameManager.DoublePerkHighlighterCoroutine != null)
                    {
                        StopCoroutine(GameManager.DoublePerkHighlighterCoroutine);
                        GameManager.DoublePerkHighlighterCoroutine = null;
                    }
                    actualPanel.SetActive(false);
                    actualBtn                   = btn1;
                    actualPanel                 = forgePanel;
                    BuyMultiplierButton.SetPositions(actualPanel.transform.Find("MultiPanel"));
                    if(GameManager.Instance.currentUpgradeMultiplier == ForgeCraftEnumerations.UpgradeMultiplier.MAX)
                    {
                        // Stops any running handle before storing a new one, so two refreshers of
                        // the same kind never run together.
                        if(GameManager.MaxRefresherCoroutine != null)
                            StopCoroutine(GameManager.MaxRefresherCoroutine);

                        // True tells the MAX refresher it is serving the forge panel; case 2
                        // passes false for recipes.
                        GameManager.MaxRefresherCoroutine = StartCoroutine(GameManager.Instance.MaxUpgradeMultiplierRefresher(true));
                    }
                    else
                    {
                        if (GameManager.BuyAvailableRefresherCoroutine != null)
                            StopCoroutine(GameManager.BuyAvailableRefresherCoroutine);

                        GameManager.BuyAvailableRefresherCoroutine = StartCoroutine(GameManager.Instance.BuyAvailableRefresher(1));
                    }
                }
                break;
            case 2:
                if (actualBtn == btn2)
                {
                    actualPanel.SetActive(true);
                    Slide();
                    return;
                }
                else
                {
                    if (GameManager.PowerUpsAvailableRefresherCoroutine != null)
                    {
                        StopCoroutine(GameManager.PowerUpsAvailableRefresherCoroutine);
                        GameManager.PowerUpsAvailableRefresherCoroutine = null;
                    }
                    if (GameManager.DoublePerkHighlighterCoroutine != null)
                    {
                        StopCoroutine(GameManager.DoublePerkHighlighterCoroutine);
                        GameManager.DoublePerkHighlighterCoroutine = null;
                    }
                    actualPanel.SetActive(false);
                    actualBtn                   = btn2;
                    actualPanel                 = recipesPanel;
                    BuyMultiplierButton.SetPositions(actualPanel.transform.Find("MultiPanel"));
                    if (GameManager.Instance.currentUpgradeMultiplier == ForgeCraftEnumerations.UpgradeMultiplier.MAX)
                    {
                        if (GameManager.MaxRefresherCoroutine != null)
                            StopCoroutine(GameManager.MaxRefresherCoroutine);

                        GameManager.MaxRefresherCoroutine = StartCoroutine(GameManager.Instance.MaxUpgradeMultiplierRefresher(false));
                    }
                    else
                    {
                        if (GameManager.BuyAvailableRefresherCoroutine != null)
                            StopCoroutine(GameManager.BuyAvailableRefresherCoroutine);

                        GameManager.BuyAvailableRefresherCoroutine = StartCoroutine(GameManager.Instance.BuyAvailableRefresher(2));
                    }
                }
                break;
            case 3:
                if (actualBtn == btn3)
                {
                    actualPanel.SetActive(true);
                    Slide();
                    return;
                }
                else
                {
                    if (GameManager.MaxRefresherCoroutine != null)
                    {
                        StopCoroutine(GameManager.MaxRefresherCoroutine);
                        GameManager.MaxRefresherCoroutine = null;
                    }
                    if (GameManager.BuyAvailableRefresherCoroutine != null)
                    {
                        StopCoroutine(GameManager.BuyAvailableRefresherCoroutine);
                        GameManager.BuyAvailableRefresherCoroutine = null;
                    }
                    if (GameManager.DoublePerkHighlighterCoroutine != null)
                    {
                        StopCoroutine(GameManager.DoublePerkHighlighterCoroutine);
                        GameManager.DoublePerkHighlighterCoroutine = null;
                    }
                    actualPanel.SetActive(false);
                    actualBtn       = btn3;
                    actualPanel     = powerUpsPanel;
                    // The power-ups panel uses only its own refresher, so all others were stopped
                    // above.
                    if (GameManager.PowerUpsAvailableRefresherCoroutine != null)
                        StopCoroutine(GameManager.PowerUpsAvailableRefresherCoroutine);

                    GameManager.PowerUpsAvailableRefresherCoroutine = StartCoroutine(GameManager.Instance.PowerUpsAvailableRefresher());
                }
                break;
            case 4:
                if (actualBtn == btn4)
                {
                    actualPanel.SetActive(true);
                    Slide();
                    return;
                }
                else
                {
                    if (GameManager.MaxRefresherCoroutine != null)
                    {
                        StopCoroutine(GameManager.MaxRefresherCoroutine);
                        GameManager.MaxRefresherCoroutine = null;
                    }
                    if (GameManager.BuyAvailableRefresherCoroutine != null)
                    {
                        StopCoroutine(GameManager.BuyAvailableRefresherCoroutine);
                        GameManager.BuyAvailableRefresherCoroutine = null;
                    }
                    if (GameManager.PowerUpsAvailableRefresherCoroutine != null)
                    {
                        StopCoroutine(GameManager.PowerUpsAvailableRefresherCoroutine);
                        GameManager.PowerUpsAvailableRefresherCoroutine = null;
                    }
                    actualPanel.SetActive(false);
                    actualBtn       = btn4;
                    actualPanel     = shopPanel;
                    // The shop panel runs only the double perk highlighter.
                    if (GameManager.DoublePerkHighlighterCoroutine != null)
                        StopCoroutine(GameManager.DoublePerkHighlighterCoroutine);

                    GameManager.DoublePerkHighlighterCoroutine      = StartCoroutine(GameManager.Instance.DoublePerkHighlighter());
                }
                break;
        }
        // Reached after a panel switch, or for a number outside 1 to 4, which leaves the selection
        // unchanged and only lowers the button, shows the panel and raises the menu.
        actualBtn.localPosition     = new Vector2(actualBtn.localPosition.x, -20f);
        actualPanel.SetActive(true);
        if (menusPanelDown)
            Slide();
    }

    /// <summary>
    /// Expects the menu panel to start at scale 0, as InvokeCloseMenuPanel leaves it, and grows it
    /// to full size with an overshoot.
    /// </summary>
    public void OpenStatsPanel()
    {
        menuPanel.SetActive(true);
        menuPanel.transform.DOScale(1f, 0.35f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Looks up BuyRubies01 to BuyRubies03 under the shop scroll view and sets each pack's name and
    /// description from localization keys with the same suffix. Transform.Find returns null for a
    /// missing child, which makes the GetComponent call throw. The wait uses real time, so a zero
    /// timeScale doesn't delay it.
    /// </summary>
    public IEnumerator RefreshRubiesPackInfo(float time = 0.25f)
    {
        yield return new WaitForSecondsRealtime(time);
        Transform sv = shopPanel.transform.Find("ScrollPanel").Find("ScrollView");
        for (int a = 1; a <= 3; a++)
        {
            sv.Find("BuyRubies0" + a).Find("Name").GetComponent<Text>().text = LocalizationText.GetText("RubyPackTitle" + a);
            sv.Find("BuyRubies0" + a).Find("Description").GetComponent<Text>().text = LocalizationText.GetText("RubyPackDescr" + a);
        }
    }

    /// <summary>
    /// The panel is deactivated only after the 0.35-second shrink finishes. Invoke looks up
    /// CloseMenuPanel by its name string, so renaming that method breaks closing with no compile
    /// error.
    /// </summary>
    public void InvokeCloseMenuPanel()
    {
        menuPanel.transform.DOScale(0f, 0.35f).SetEase(Ease.InBack);
        Invoke("CloseMenuPanel", 0.35f);
    }

    void CloseMenuPanel()
    {
        menuPanel.SetActive(false);
    }

    /// <summary>
    /// Help and credits each replace the main panel while shown, and closing either one brings the
    /// main panel back.
    /// </summary>
    public void ShowHelp()
    {
        mainPanel.SetActive(false);
        helpPanel.SetActive(true);
    }

    public void CloseHelp()
    {
        helpPanel.SetActive(false);
        mainPanel.SetActive(true);
    }

    public void ShowCredits()
    {
        mainPanel.SetActive(false);
        creditsPanel.SetActive(true);
    }

    public void CloseCredits()
    {
        creditsPanel.SetActive(false);
        mainPanel.SetActive(true);
    }


    /// <summary>
    /// Blinks the prestige button red and white once per second of real time, then starts the next
    /// cycle until current reaches threshold. Example: threshold 3 gives cycles with current 1, 2
    /// and 3, three blinks in all; a threshold of 1 or less still blinks once.
    /// </summary>
    public IEnumerator PrestigeButtonBlink(int threshold, int current = 1)
    {
        Image im = btn4.GetComponent<Image>();
        im.color = Color.red;
        yield return new WaitForSecondsRealtime(0.5f);
        im.color = Color.white;
        yield return new WaitForSecondsRealtime(0.5f);
        if (current < threshold)
            StartCoroutine(PrestigeButtonBlink(threshold, current + 1));
    }

    /// <summary>
    /// Opens the shop if it isn't showing, then scrolls its list to local Y 680 over one second.
    /// </summary>
    public void ShopRubies()
    {
        if (!shopPanel.activeSelf)
        {
            ChoosePanel(4);
        }
        shopPanel.transform.Find("ScrollPanel").Find("ScrollView").DOLocalMoveY(680f, 1f);
    }

    /// <summary>
    /// Recomputes both slide positions after the layout changes. With a banner, the ratio is scaled
    /// by BannerManager.MaxAnchorYPositionWithBanner; the iPhone X offsets are then added unscaled.
    /// Example: 800-pixel height, no banner, iPhone X gives down -175 + 150 = -25 and up 225 + 45 =
    /// 270. The panel then snaps to whichever position matches its current state.
    /// </summary>
    public void ResetActionPanelBoundaries(bool bannerEnabled, bool isIPhoneX = false)
    {
        ratio = Screen.height / 800f;
        if (bannerEnabled)
            ratio *= BannerManager.MaxAnchorYPositionWithBanner;
        actionsPanelDownPosY = -175 * ratio;
        actionsPanelUpPosY = 225 * ratio;
        if(isIPhoneX)
        {
            actionsPanelDownPosY += 150;
            actionsPanelUpPosY += 45;
        }
        if (IsAnyPanelActive())
        {
            actionsPanel.DOMoveY(actionsPanelUpPosY, 0.01f);
        }
        else
            actionsPanel.DOMoveY(actionsPanelDownPosY, 0.01f);

    }

    /// <summary>
    /// Counts only the four tab panels; the settings, help and credits panels don't make the menu
    /// count as raised.
    /// </summary>
    public bool IsAnyPanelActive()
    {
        return forgePanel.activeSelf || recipesPanel.activeSelf || powerUpsPanel.activeSelf || shopPanel.activeSelf;
    }

    public bool IsSettingsPanelActive()
    {
        return menuPanel.gameObject.activeSelf;
    }

    public bool IsForgePanelActive()
    {
        return forgePanel.activeSelf;
    }

    public bool IsRecipesPanelActive()
    {
        return recipesPanel.activeSelf;
    }

    public bool IsPowerUpsPanelActive()
    {
        return powerUpsPanel.activeSelf;
    }

    public bool IsShopPanelActive()
    {
        return shopPanel.activeSelf;
    }

    /// <summary>
    /// Starts the btn1 blink loop; StopIBB ends it. RBB and PBB do the same for btn2 and btn3.
    /// </summary>
    public void IBB()
    {
        tut1 = StartCoroutine(ImprovementsButtonBlink());
        iBlink = true;
    }

    /// <summary>
    /// Clearing the flag is what ends the loop. The stored handle refers only to the first cycle,
    /// so a later cycle already running finishes its current second before the loop stops. The
    /// color is reset at once so the button never stays red.
    /// </summary>
    public void StopIBB()
    {
        iBlink = false;
        if (tut1 != null)
            StopCoroutine(tut1);
        btn1.GetComponent<Image>().color = Color.white;
    }

    /// <summary>
    /// Each cycle shows red for half a second and white for half a second, then starts a new cycle
    /// if the flag is still set.
    /// </summary>
    IEnumerator ImprovementsButtonBlink()
    {
        Image im = btn1.GetComponent<Image>();
        im.color = Color.red;
        yield return new WaitForSecondsRealtime(0.5f);
        im.color = Color.white;
        yield return new WaitForSecondsRealtime(0.5f);
        if (iBlink)
            StartCoroutine(ImprovementsButtonBlink());
    }

    public void RBB()
    {
        tut2 = StartCoroutine(RecipesButtonBlink());
        rBlink = true;
    }

    public void StopRBB()
    {
        rBlink = false;
        if (tut2 != null)
            StopCoroutine(tut2);
        btn2.GetComponent<Image>().color = Color.white;
    }

    IEnumerator RecipesButtonBlink()
    {
        Image im = btn2.GetComponent<Image>();
        im.color = Color.red;
        yield return new WaitForSecondsRealtime(0.5f);
        im.color = Color.white;
        yield return new WaitForSecondsRealtime(0.5f);
        if (rBlink)
            StartCoroutine(RecipesButtonBlink());
    }

    public void PBB()
    {
        tut3 = StartCoroutine(PowerUpsButtonBlink());
        pBlink = true;
    }

    public void StopPBB()
    {
        pBlink = false;
        if (tut3 != null)
            StopCoroutine(tut3);
        btn3.GetComponent<Image>().color = Color.white;
    }

    IEnumerator PowerUpsButtonBlink()
    {
        Image im = btn3.GetComponent<Image>();
        im.color = Color.red;
        yield return new WaitForSecondsRealtime(0.5f);
        im.color = Color.white;
        yield return new WaitForSecondsRealtime(0.5f);
        if (pBlink)
            StartCoroutine(PowerUpsButtonBlink());
    }

    /// <summary>
    /// Locks all four tab buttons and the slide button. The Enable methods below unlock them one at
    /// a time or all together.
    /// </summary>
    public void DisableControlButtons()
    {
        btn1.GetComponent<Button>().interactable = false;
        btn2.GetComponent<Button>().interactable = false;
        btn3.GetComponent<Button>().interactable = false;
        btn4.GetComponent<Button>().interactable = false;
        slideMenuBtn.interactable = false;
    }

    /// <summary>
    /// Unlocks btn1 together with the slide button, so the menu can open while the other tabs stay
    /// locked.
    /// </summary>
    public void EnableAssistantsButton()
    {
        btn1.GetComponent<Button>().interactable = true;
        slideMenuBtn.interactable = true;
    }

    public void EnableRecipesButton()
    {
        btn2.GetComponent<Button>().interactable = true;
    }

    public void EnableImprovementsButton()
    {
        btn3.GetComponent<Button>().interactable = true;
    }

    public void EnableControlButtons()
    {
        btn1.GetComponent<Button>().interactable = true;
        btn2.GetComponent<Button>().interactable = true;
        btn3.GetComponent<Button>().interactable = true;
        btn4.GetComponent<Button>().interactable = true;
        slideMenuBtn.interactable = true;
    }
}
