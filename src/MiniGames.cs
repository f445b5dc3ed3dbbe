/*
 * Runs the mini-game hub: a singleton that opens and closes the menu panel with scale tweens,
 * shows price and free-play text for three mini-games, and charges a free play or rubies before
 * loading a game scene. Start loads the saved free-play counts, may add one daily free play, then
 * calls RefreshInfo. The static counters are what the start methods spend and what RefreshInfo
 * displays.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class MiniGames : MonoBehaviour
{
    public static MiniGames Instance { get; private set; }

    [SerializeField]
    private Transform panel;
    [SerializeField]
    private Transform icon;
    [SerializeField]
    private Transform jumperPanel;
    [SerializeField]
    private Transform runnerPanel;
    [SerializeField]
    private Transform smitherPanel;

    private const int JUMPER_PRICE = 3;
    private const int RUNNER_PRICE = 3;
    private const int SMITHER_PRICE = 3;

    /// <summary>
    /// Static so the counts outlive scene loads; Start still overwrites them from save data or
    /// resets them to zero.
    /// </summary>
    public static int freeJumperPlays = 0;
    public static int freeRunnerPlays = 0;
    public static int freeSmitherPlays = 0;

    private void Awake()
    {
        if (Instance == null)
            Instance = this;
        else if (Instance != this)
            Destroy(gameObject);
    }

    void Start()
    {
        //gift of freePlay every day <3 
        if (SaveManager.HasKey("FreeJumper"))
        {
            freeJumperPlays = SaveManager.GetInt("FreeJumper");
            freeRunnerPlays = SaveManager.GetInt("FreeRunner");
            freeSmitherPlays = SaveManager.GetInt("FreeSmither");
        }
        else
        {
            freeJumperPlays = 0;
            freeRunnerPlays = 0;
            freeSmitherPlays = 0;
        }

        // If no exit time was saved, exitTime equals now, so the date test below fails and no gift
        // is given on a first run.
        DateTime exitTime = DateTime.Now;
        if (SaveManager.HasKey("ExitTimeYear"))
        {
            exitTime = new DateTime(SaveManager.GetInt("ExitTimeYear"), SaveManager.GetInt("ExitTimeMonth"), SaveManager.GetInt("ExitTimeDay"), SaveManager.GetInt("ExitTimeHour"), SaveManager.GetInt("ExitTimeMinute"), SaveManager.GetInt("ExitTimeSecond"));
        }

        DateTime timeNow = DateTime.Now;

        // A gift needs the saved exit day to differ from today and IdleTimer.IsHacked to return
        // false; leaving at 23:59 and starting two minutes later on the next day qualifies.
        if (exitTime.Date != timeNow.Date && !IdleTimer.IsHacked())
        {
            // The int overload of Random.Range excludes its upper bound, so choice is 0, 1 or 2
            // and one game gets one free play.
            int choice = Random.Range(0, 3);
            if (choice == 0)
                ++freeJumperPlays;
            else if (choice == 1)
                ++freeRunnerPlays;
            else
                ++freeSmitherPlays;
        }

        RefreshInfo();
    }

    public void Open()
    {
        // Cancels a Close still pending from StartClosing, which would otherwise hide the panel
        // right after it reopens.
        CancelInvoke("Close");
        panel.gameObject.SetActive(true);
        panel.DOScale(1, 0.35f).SetEase(Ease.OutBack);

        // The hint is shown only once, because writing this key makes the check fail on later
        // openings.
        if (!SaveManager.HasKey("DiscoverNewGamesInfo"))
        {
            GameObject discoverInfo = panel.Find("DiscoverInfo").gameObject;
            discoverInfo.GetComponent<Text>().text = LocalizationText.GetText("DiscoverMoreMiniGames");
            discoverInfo.SetActive(true);
            SaveManager.SetString("DiscoverNewGamesInfo", "true");
        }
    }

    public void StartClosing()
    {
        // Deactivation waits the same 0.35 seconds as the shrink tween, so the animation finishes
        // before the panel is hidden.
        Invoke("Close", 0.35f);
        panel.DOScale(0f, 0.35f).SetEase(Ease.InBack);
    }

    void Close()
    {
        if (panel.Find("DiscoverInfo").gameObject.activeSelf)
            panel.Find("DiscoverInfo").gameObject.SetActive(false);

        panel.gameObject.SetActive(false);
    }

    public bool IsPanelActive()
    {
        return panel.gameObject.activeSelf;
    }

    public void RefreshInfo()
    {
        jumperPanel.Find("Price").GetComponentInChildren<Text>().text = JUMPER_PRICE.ToString();
        runnerPanel.Find("Price").GetComponentInChildren<Text>().text = RUNNER_PRICE.ToString();
        smitherPanel.Find("Price").GetComponentInChildren<Text>().text = SMITHER_PRICE.ToString();

        // With free plays left, the FreeLeft text gets the count as its argument; otherwise the
        // two localized lines are joined and given the price, 3.
        if (freeJumperPlays > 0)
            jumperPanel.Find("Info").GetComponent<Text>().text = string.Format(LocalizationText.GetText("FreeLeft"), freeJumperPlays);
        else
            jumperPanel.Find("Info").GetComponent<Text>().text = string.Format(LocalizationText.GetText("BuyAnother") + "\n" + LocalizationText.GetText("BuyAnotherPrice"), JUMPER_PRICE);
        if (freeRunnerPlays > 0)
            runnerPanel.Find("Info").GetComponent<Text>().text = string.Format(LocalizationText.GetText("FreeLeft"), freeRunnerPlays);
        else
            runnerPanel.Find("Info").GetComponent<Text>().text = string.Format(LocalizationText.GetText("BuyAnother") + "\n" + LocalizationText.GetText("BuyAnotherPrice"), RUNNER_PRICE);
        if (freeSmitherPlays > 0)
            smitherPanel.Find("Info").GetComponent<Text>().text = string.Format(LocalizationText.GetText("FreeLeft"), freeSmitherPlays);
        else
            smitherPanel.Find("Info").GetComponent<Text>().text = string.Format(LocalizationText.GetText("BuyAnother") + "\n" + LocalizationText.GetText("BuyAnotherPrice"), SMITHER_PRICE);

        // The badge shows the total free plays, e.g. 1 runner plus 2 smither plays gives 3, then
        // scales to 3x and back over one second.
        if (freeRunnerPlays > 0 || freeJumperPlays > 0 || freeSmitherPlays > 0)
        {
            icon.gameObject.SetActive(true);
            icon.GetComponentInChildren<Text>().text = (freeRunnerPlays + freeJumperPlays + freeSmitherPlays).ToString();

            Sequence iconPop = DOTween.Sequence();
            iconPop.Append(icon.DOScale(3, 0.5f));
            iconPop.Append(icon.DOScale(1, 0.5f));
            iconPop.Play();
        }
    }

    public void StartRunner()
    {
        // Free plays are spent before rubies; with neither, a toast appears and the method returns
        // without saving or loading.
        if (freeRunnerPlays > 0)
            --freeRunnerPlays;
        else if (GameManager.Instance.rubies >= RUNNER_PRICE)
        {
            GameManager.Instance.rubies -= RUNNER_PRICE;
            GameManager.Instance.RefreshRubies();
        }
        else
        {
            Toast.Instance.ShowToast(LocalizationText.GetText("NotEnoughRubies"), 2);
            return;
        }

        // Saves after charging so the spent rubies are stored, and resets timeScale because it is
        // global and survives the scene load.
        GameManager.Instance.SaveGame();
        Time.timeScale = 1;
        SceneManager.LoadScene("runner");
    }

    public void StartJumper()
    {
        // Same charge order as StartRunner, then loads the jumper scene.
        if (freeJumperPlays > 0)
            --freeJumperPlays;
        else if (GameManager.Instance.rubies >= JUMPER_PRICE)
        {
            GameManager.Instance.rubies -= JUMPER_PRICE;
            GameManager.Instance.RefreshRubies();
        }
        else
        {
            Toast.Instance.ShowToast(LocalizationText.GetText("NotEnoughRubies"), 2);
            return;
        }

        GameManager.Instance.SaveGame();
        Time.timeScale = 1;
        SceneManager.LoadScene("jumper");
    }

    public void StartSmither()
    {
        // Same charge order as StartRunner, but loads the scene named smith.
        if (freeSmitherPlays > 0)
            --freeSmitherPlays;
        else if (GameManager.Instance.rubies >= SMITHER_PRICE)
        {
            GameManager.Instance.rubies -= SMITHER_PRICE;
            GameManager.Instance.RefreshRubies();
        }
        else
        {
            Toast.Instance.ShowToast(LocalizationText.GetText("NotEnoughRubies"), 2);
            return;
        }

        GameManager.Instance.SaveGame();
        Time.timeScale = 1;
        SceneManager.LoadScene("smith");
    }
}
