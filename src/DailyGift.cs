/*
 * Runs a ten-step daily gift streak. The day of year of the last claim and the next gift level are
 * loaded from SaveManager. A coroutine then waits until the calendar day differs from the claimed
 * day, shows a badge over the gift icon and enables that level's button on the panel. Claim pays
 * the reward, advances or wraps the level, records today as claimed and restarts the wait.
 * CheckDayCounterContinuity resets the streak to level 1 after a skipped day, and runs both on
 * start and on resume from pause.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DailyGift : MonoBehaviour
{
    /// <summary>
    /// Singleton set in Awake; a later copy destroys its own GameObject, so Instance keeps the
    /// first one.
    /// </summary>
    public static DailyGift Instance { get; private set; }

    /// <summary>
    /// Day of year (1 to 366) of the last claim; 0 means no claim was saved, which Start treats as
    /// a gift being ready at once.
    /// </summary>
    public static int giftClaimedDay;

    /// <summary>
    /// 1-based level of the next gift, matching panel children named "1" to "10"; Claim takes a
    /// 0-based level and touches child level+1, so giftLevel 3 pairs with Claim(2).
    /// </summary>
    public static int giftLevel;

    /// <summary>
    /// Handle of the running CheckAvailability, kept so a resume can stop it before starting a
    /// fresh one.
    /// </summary>
    private Coroutine checkAvailabilityCoroutine;

    [SerializeField]
    private Transform panel;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    [SerializeField]
    private Image giftImage;

    private void Start()
    {
        // Missing keys default to claimed day 0 and level 1, which is a first run.
        giftClaimedDay = SaveManager.HasKey("GiftClaimedDay") ? SaveManager.GetInt("GiftClaimedDay") : 0 ;
        giftLevel = SaveManager.HasKey("GiftLevel") ? SaveManager.GetInt("GiftLevel") : 1 ;
        // Never claimed: the badge shows the level and pulses to scale 3 and back to 1, 0.5 s
        // each, and the current level's button is enabled without waiting.
        if (giftClaimedDay == 0)
        {
            giftImage.transform.Find("Image").gameObject.SetActive(true);
            giftImage.transform.Find("Image").GetComponentInChildren<Text>().text = giftLevel.ToString();

            Sequence nextSeq = DOTween.Sequence();
            nextSeq.Append(giftImage.transform.Find("Image").transform.DOScale(3f, 0.5f));
            nextSeq.Append(giftImage.transform.Find("Image").transform.DOScale(1f, 0.5f));
            nextSeq.Play();

            panel.Find(giftLevel.ToString()).GetComponent<Button>().interactable = true;
        }
        else
        {
            // A prior claim exists, so a skipped day must reset the streak before ticks are drawn.
            CheckDayCounterContinuity();
        }

        // RefreshGifts runs after giftLevel is final, so the ticks match the possibly reset level.
        checkAvailabilityCoroutine = StartCoroutine(CheckAvailability());
        RefreshGifts();
    }

    /// <summary>
    /// Keeps giftLevel only when today is the claim day or the day after, and otherwise sets it to
    /// 1. Because DayOfYear restarts at 1 each year, claims on day 365 or 366 need wrap rules. For
    /// example, a claim on day 365 in a non-leap year keeps the level if today is day 1, but resets
    /// it if today is day 2.
    /// </summary>
    private void CheckDayCounterContinuity()
    {
        if (giftClaimedDay != DateTime.Now.DayOfYear)
        {
            if (giftClaimedDay == 365 || giftClaimedDay == 366)
            {
                if (giftClaimedDay == 365 && !DateTime.IsLeapYear(DateTime.Now.Year))
                {
                    if (DateTime.Now.DayOfYear != 1)
                    {
                        giftLevel = 1;
                    }
                }
                // In a leap current year, day 366 also follows day 365, so both 366 and 1 keep the
                // streak.
                if (giftClaimedDay == 365 && DateTime.IsLeapYear(DateTime.Now.Year))
                {
                    if (DateTime.Now.DayOfYear != 366 && DateTime.Now.DayOfYear != 1)
                    {
                        giftLevel = 1;
                    }
                }

                if (giftClaimedDay == 366)
                {
                    if (DateTime.Now.DayOfYear != 1)
                    {
                        giftLevel = 1;
                    }
                }
            }
            else
            {
                // Plain case: claimed 120, today 121 keeps the level; today 123 resets it to 1.
                if (giftClaimedDay + 1 != DateTime.Now.DayOfYear)
                {
                    giftLevel = 1;
                }
            }
        }
    }

    /// <summary>
    /// Resuming (paused is false) reloads the saved values, re-checks the streak and restarts the
    /// wait, since the calendar day may have changed in the background.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if (!paused)
        {
            
            if (checkAvailabilityCoroutine != null)
            {
                StopCoroutine(checkAvailabilityCoroutine);
            }

            giftClaimedDay = SaveManager.GetInt("GiftClaimedDay");
            giftLevel = SaveManager.GetInt("GiftLevel");

            CheckDayCounterContinuity();

            checkAvailabilityCoroutine = StartCoroutine(CheckAvailability());

            RefreshGifts();
        }
    }

    public void Open()
    {
        // Cancels a Close still pending from StartClosing, so reopening within 0.35 s is not
        // hidden by it.
        CancelInvoke("Close");
        panel.gameObject.SetActive(true);
        panel.DOScale(1f, 0.35f).SetEase(Ease.OutBack);
    }

    public void StartClosing()
    {
        // Close is delayed by the same 0.35 s as the shrink tween, so the panel deactivates only
        // after reaching scale 0.
        Invoke("Close", .35f);
        panel.DOScale(0f, 0.35f).SetEase(Ease.InBack);
    }

    private void Close()
    {
        panel.gameObject.SetActive(false);
    }

    public bool IsPanelActive()
    {
        return panel.gameObject.activeSelf;
    }

    /// <summary>
    /// Pays the reward for a 0-based level 0 to 9 and shows its localized toast; any other value
    /// pays nothing. Ruby gifts add to both the balance and the lifetime StatsManager total. Gold
    /// gifts grant half of StatsManager.mostNetWorth, so 1,000,000 gives 500,000.
    /// </summary>
    private void Award(int level)
    {
        switch (level)
        {
            case 0:
                GameManager.Instance.rubies += 10;
                StatsManager.overallRubies += 10;
                GameManager.Instance.RefreshRubies();
                Toast.Instance.ShowToast(String.Format(LocalizationText.GetText("Gift1")), 4f);
                break;
            case 1:
                // Level 1 adds 28800 to doubleProfitTime and level 5 adds 86400, three times as
                // much; both then recount gold per second.
                GameManager.Instance.doubleProfitTime += 28800;
                ForgeNotify.Instance.SwipeIn();
                GameManager.Instance.CountGoldPerSec();
                Toast.Instance.ShowToast(String.Format(LocalizationText.GetText("Gift2")), 4f);
                break;
            case 2:
                GameManager.Instance.rubies += 30;
                StatsManager.overallRubies += 30;
                GameManager.Instance.RefreshRubies();
                Toast.Instance.ShowToast(String.Format(LocalizationText.GetText("Gift3")), 4f);
                break;
            case 3:
                GameManager.Instance.rubies += 50;
                StatsManager.overallRubies += 50;
                GameManager.Instance.RefreshRubies();
                Toast.Instance.ShowToast(String.Format(LocalizationText.GetText("Gift4")), 4f);
                break;
            case 4:
                GameManager.Instance.AddGold(StatsManager.mostNetWorth / 2, false, false, false);
                Toast.Instance.ShowToast(String.Format(LocalizationText.GetText("Gift5"), NumbersTools.Format(StatsManager.mostNetWorth/2)), 4f);
                break;
            case 5:
                GameManager.Instance.doubleProfitTime += 86400;
                ForgeNotify.Instance.SwipeIn();
                GameManager.Instance.CountGoldPerSec();
                Toast.Instance.ShowToast(String.Format(LocalizationText.GetText("Gift6")), 4f);
                break;
            case 6:
                GameManager.Instance.rubies += 30;
                StatsManager.overallRubies += 30;
                GameManager.Instance.RefreshRubies();
                Toast.Instance.ShowToast(String.Format(LocalizationText.GetText("Gift7")), 4f);
                break;
            case 7:
                GameManager.Instance.rubies += 50;
                StatsManager.overallRubies += 50;
                GameManager.Instance.RefreshRubies();
                Toast.Instance.ShowToast(String.Format(LocalizationText.GetText("Gift8")), 4f);
                break;
            case 8:
                GameManager.Instance.AddGold(StatsManager.mostNetWorth / 2, false, false, false);
                Toast.Instance.ShowToast(String.Format(LocalizationText.GetText("Gift9"), NumbersTools.Format(StatsManager.mostNetWorth/2)), 4f);
                break;
            case 9:
                GameManager.Instance.rubies += 250;
                StatsManager.overallRubies += 250;
                GameManager.Instance.RefreshRubies();
                Toast.Instance.ShowToast(String.Format(LocalizationText.GetText("Gift10")), 4f);
                break;
        }
    }

    /// <summary>
    /// Ticks children 1 to giftLevel-1 and clears giftLevel to 10: with giftLevel 4, children 1 to
    /// 3 are ticked and 4 to 10 are not. Every label is reset to the localized Day text with its
    /// number.
    /// </summary>
    public void RefreshGifts()
    {
        for (int i = 1; i < giftLevel; i++)
        {
            panel.Find(i.ToString()).Find("Tick").gameObject.SetActive(true);
        }
        for (int i = giftLevel; i <= 10; i++)
        {
            panel.Find(i.ToString()).Find("Tick").gameObject.SetActive(false);
        }
        for (int k = 1; k <= 10; k++)
        {
            panel.Find(k.ToString()).Find("Text").GetComponent<Text>().text = String.Format(LocalizationText.GetText("Dayx"), k);
        }
    }

    /// <summary>
    /// Ends without unlocking when IdleTimer.IsHacked() is true or today is the saved HackedDay,
    /// and stores today so the block holds for the rest of that day.
    /// </summary>
    private IEnumerator CheckAvailability()
    {
        if (IdleTimer.IsHacked() || SaveManager.GetInt("HackedDay")  == DateTime.Now.DayOfYear)
        {
            SaveManager.SetInt("HackedDay", DateTime.Now.DayOfYear);
            yield break;
        }

        // Polls every 120 real-time seconds, so the gift appears up to two minutes after the day
        // changes, regardless of Time.timeScale.
        while (giftClaimedDay == DateTime.Now.DayOfYear)
        {
            yield return new WaitForSecondsRealtime(120);
        }

        giftImage.transform.Find("Image").gameObject.SetActive(true);
        giftImage.transform.Find("Image").GetComponentInChildren<Text>().text = giftLevel.ToString();

        Sequence seq = DOTween.Sequence();
        seq.Append(giftImage.transform.Find("Image").transform.DOScale(3f, 0.5f));
        seq.Append(giftImage.transform.Find("Image").transform.DOScale(1f, 0.5f));
        seq.Play();

        // Same badge pulse and button unlock as the first-run branch in Start.
        panel.Find(giftLevel.ToString()).GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// Pays the 0-based level, then steps giftLevel; level 9 is the last gift, so the streak wraps
    /// to 1.
    /// </summary>
    public void Claim(int level)
    {
        Award(level);
        if (level != 9)
        {
            giftLevel++;
        }
        else
        {
            giftLevel = 1;
        }
        giftImage.transform.Find("Image").gameObject.SetActive(false);
        // Recording today makes the restarted coroutine wait until the next calendar day.
        giftClaimedDay = DateTime.Now.DayOfYear;

        // Children are 1-based, so level+1 is the button just claimed; it is disabled and ticked
        // directly, without a full RefreshGifts.
        panel.Find((level+1).ToString()).GetComponent<Button>().interactable = false;
        panel.Find((level+1).ToString()).Find("Tick").gameObject.SetActive(true);
        checkAvailabilityCoroutine = StartCoroutine(CheckAvailability());

        StartClosing();
    }
}
