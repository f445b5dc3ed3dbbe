/*
 * Offers a rating prompt at most once per day of the year and records the player's answer through
 * SaveManager. Start drops an ask-marker from another day. If the player has neither rated nor
 * been asked today and GetWorth exceeds 250000, it waits a random 90 to 300 seconds and then
 * raises the in-game notification. Show stamps today's day number. Never and Rate set
 * AlreadyRated, and Start checks that key before scheduling the prompt.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class RateManager : MonoBehaviour
{
    [SerializeField]
    private Transform panel;

    public static RateManager Instance { get; private set; }

    private const string googlePlayUrl = "https://play.google.com/store/apps/details?id=YOUR_ANDROID_APP_ID";
    private const string appStoreUrl = "https://itunes.apple.com/app/idYOUR_IOS_APP_ID";

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // DayOfYear runs from 1, so the default 0 never matches and a missing marker takes this
        // branch harmlessly.
        if (SaveManager.GetInt("AlreadyAskedRate", 0) != System.DateTime.Now.DayOfYear)
        {
            SaveManager.DeleteKey("AlreadyAskedRate");
        }

        if (!SaveManager.HasKey("AlreadyRated") && !SaveManager.HasKey("AlreadyAskedRate") && GameManager.Instance.GetWorth() > 250000)
        {
            StartCoroutine(DelayedNotif());
        }
    }

    IEnumerator DelayedNotif()
    {
        // The realtime wait is unaffected by Time.timeScale.
        yield return new WaitForSecondsRealtime(Random.Range(90f, 300f));
        InGameNotify.Instance.SwipeIn(InGameNotify.NotificationType.Rate);
    }

    public void Show()
    {
        SaveManager.SetInt("AlreadyAskedRate", System.DateTime.Now.DayOfYear);
        PanelToggle.OpenPanel(panel, PanelToggle.TransformMode.Scale);
        panel.Find("Text").GetComponent<Text>().text = LocalizationText.GetText("RateQuestion");
    }

    public void Close()
    {
        PanelToggle.ClosePanel(panel, PanelToggle.TransformMode.Scale);
    }

    public void Never()
    {
        PanelToggle.ClosePanel(panel, PanelToggle.TransformMode.Scale);
        SaveManager.SetString("AlreadyRated", "true");
    }

    public void Rate()
    {
        SaveManager.SetString("AlreadyRated", "true");
        Application.OpenURL(googlePlayUrl);
    }
}
