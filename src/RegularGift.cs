/*
 * Counts a static timer down once per real second and raises a gift notification at zero. GetGift
 * runs when the gift is taken: it resets the timer to 120, grants a random reward and restarts the
 * countdown. The timer starts from the saved RegularGiftTimer value if one is present. Rewards are
 * gold scaled by gold per second, one or two rubies, or 900 seconds of double profit, which is
 * left out of the draw while double profit is running.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class RegularGift : MonoBehaviour
{
    public static RegularGift Instance { get; private set; }

    public static int timer = 0;

    private const int MIN_GOLD_REWARD_SECONDS = 180;
    /// <summary>
    /// The int overload excludes the maximum, so gold covers 180 to 270 seconds of income.
    /// </summary>
    private const int MAX_GOLD_REWARD_SECONDS = 271;

    private void Awake()
    {
        if (Instance == null)
            Instance = this;
        else if (Instance != this)
            Destroy(gameObject);
    }

    private void Start()
    {
        if (SaveManager.HasKey("RegularGiftTimer"))
        {
            timer = SaveManager.GetInt("RegularGiftTimer");
        }
        else
            timer = 120; //seconds

        StartCoroutine(CheckForGift());
    }

    IEnumerator CheckForGift()
    {
        // Each pass waits, decrements and starts a new copy of itself, so a timer of 120 raises
        // the notification after about 121 seconds.
        yield return new WaitForSecondsRealtime(1f);

        if (timer > 0) //sec
        {
            timer--;
            StartCoroutine(CheckForGift());
            yield break;
        }

        InGameNotify.Instance.SwipeIn(InGameNotify.NotificationType.Gift);
    }

    private double GetRandomDouble(double min, double max)
    {
        System.Random random = new System.Random();
        return random.NextDouble() * (max - min) + min;
    }
    IEnumerator DelayedRefreshGPS()
    {
        yield return new WaitForSecondsRealtime(900f); //15min
        GameManager.Instance.CountGoldPerSec();
    }

    public void GetGift()
    {
        timer = 120;

        StatsManager.regularGiftsReceived++;
        AchievementsManager.Instance.OnGiftReceived();

        int rewardType;

        // Int Range excludes the top: 1 to 5 gives five equal cases with gold three times in five,
        // while 1 to 4 drops case 5.
        if (GameManager.Instance.doubleProfitTime > 0)
        {
            rewardType = Random.Range(1, 5); //no time ad
        }
        else
            rewardType = Random.Range(1, 6);

        double reward = 0;

        switch (rewardType)
        {
            case 1: //gold
            case 2:
            case 3:
                // Income of 5 or less is treated as 5, e.g. a roll of 200 gives 1000 gold.
                if (GameManager.GoldPerSecondWithoutSellers > 5)
                {
                    reward = Random.Range(MIN_GOLD_REWARD_SECONDS, MAX_GOLD_REWARD_SECONDS) * GameManager.GoldPerSecondWithoutSellers;
                }
                else
                {
                    reward = Random.Range(MIN_GOLD_REWARD_SECONDS, MAX_GOLD_REWARD_SECONDS) * 5;
                }

                GameManager.Instance.AddGold(reward, false, false, false);
                Toast.Instance.ShowToast(string.Format(LocalizationText.GetText("RegularGiftGold"), NumbersTools.Format(reward)), 2.5f);
                break;
            case 4: //1 or 2 rubies
                reward = Random.Range(1, 3);

                GameManager.Instance.rubies = GameManager.Instance.rubies + (int)reward;
                GameManager.Instance.RefreshRubies();

                StatsManager.overallRubies += (int)reward;

                Toast.Instance.ShowToast(string.Format(LocalizationText.GetText("RegularGiftRubies"), (int)reward), 2.5f);
                break;
            case 5: //double money
                GameManager.Instance.doubleProfitTime = 900; //15min
                ForgeNotify.Instance.SwipeIn();

                Toast.Instance.ShowToast(string.Format(LocalizationText.GetText("RegularGiftTime")), 2.5f);

                // Gold per second is recounted now and again by DelayedRefreshGPS after 900 real
                // seconds.
                GameManager.Instance.CountGoldPerSec();
                StartCoroutine(DelayedRefreshGPS());
                break;
            default:
                Debug.LogError("Not recognized rewardType: " + rewardType);
                break;
        }

        SfxManager.Instance.PlayOpenCashSound();

        StartCoroutine(CheckForGift());
    }
}
