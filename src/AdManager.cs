/*
 * Shows rewarded video ads through the Appodeal API and pays out their rewards. ShowRewardedAd
 * records the placement it shows. The finished callback grants double idle income only when that
 * recorded placement is the double idle one. Both callbacks then clear it, so a later, unrelated
 * finish grants nothing.
 */
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;

public class AdManager : MonoBehaviour, IRewardedVideoAdListener
{
    private const string DoubleIdlePlacement = "doubleIdle";

    public static AdManager Instance { get; private set; }

    private static string shownPlacement;

    private void Awake()
    {
        Instance = this;
        // Registering here sends the finished and closed callbacks below to this instance.
        Appodeal.setRewardedVideoCallbacks(this);
    }

    public static bool IsRewardedReady()
    {
        return Instance != null && Appodeal.isLoaded(Appodeal.REWARDED_VIDEO);
    }

    public static void ShowRewardedAd(string placement)
    {
        if (!IsRewardedReady())
        {
            Toast.Instance.ShowToast(LocalizationText.GetText("NotReadyKey"), 2f);
            return;
        }

        shownPlacement = placement;
        Appodeal.show(Appodeal.REWARDED_VIDEO, placement);
    }

    public void onRewardedVideoFinished(double amount, string name)
    {
        if (shownPlacement == DoubleIdlePlacement)
        {
            GameManager.Instance.GrantDoubleIdleIncome();
        }
        shownPlacement = null;
    }

    public void onRewardedVideoClosed(bool finished)
    {
        shownPlacement = null;
    }
}
