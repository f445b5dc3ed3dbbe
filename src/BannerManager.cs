/*
 * Shows a top banner through Appodeal unless the save key InAppPurchaseMade exists, and shrinks
 * the UI to make room for it. Start registers this component for banner callbacks and looks up the
 * canvas objects. For players without a purchase it starts two coroutines: one waits until a
 * banner can be shown, and one polls until a banner has loaded. A third coroutine turns the banner
 * off if a purchase shows up while the banner is on. Both layout methods also tell MenuButtons to
 * reset the action panel bounds.
 */
using System.Collections;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;
using UnityEngine.UI;

public class BannerManager : MonoBehaviour, IBannerAdListener
{
    /// <summary>
    /// The UI parent's top anchor stops at this fraction of the canvas height while the banner is
    /// shown.
    /// </summary>
    public const float MaxAnchorYPositionWithBanner = 0.9216563f;

    public static bool BannerEnabledFlagSet { get; private set; }

    public static bool BannerEnabled { get; set; }

    private static RectTransform UiParent { get; set; }
    private static Image BannerBackground { get; set; }

    private void Start()
    {
        Appodeal.setBannerCallbacks(this);

        BannerEnabled = false;

        // The scene needs "Canvas" with children "ParentObject" and "BannerBackground". These are
        // stored in statics, so the static switch methods fail if they run before this Start.
        Transform c = GameObject.Find("Canvas").transform;
        UiParent = c.Find("ParentObject").GetComponent<RectTransform>();
        BannerBackground = c.Find("BannerBackground").GetComponent<Image>();


        if (!SaveManager.HasKey("InAppPurchaseMade"))
        {
            StartCoroutine(LoadBanner());
            StartCoroutine(AdjustUiCoroutine());
        }
        BannerEnabledFlagSet = true;
        StartCoroutine(TryToSwitchBannerOff());
    }

    private static IEnumerator AdjustUiCoroutine()
    {
        WaitForSeconds wait = new WaitForSeconds(3f);
        while (true)
        {
            // The first check comes after 3 seconds and then repeats every 3 seconds. The loop
            // ends only once a banner is loaded.
            yield return wait;
            if (Appodeal.isLoaded(Appodeal.BANNER) || Appodeal.isLoaded(Appodeal.BANNER_TOP))
            {
                SetUiPositionWithBanner();
                yield break;
            }
        }
    }

    private static IEnumerator TryToSwitchBannerOff()
    {
        WaitForSecondsRealtime waitPeriod = new WaitForSecondsRealtime(5f);
        
        int iterations = 0;
        // The checks run at about 0, 5, 10, 15, 20 and 25 realtime seconds. A purchase recorded
        // after the last check is not handled here.
        while (iterations < 6)
        {
            if (BannerEnabled && SaveManager.HasKey("InAppPurchaseMade"))
            {
                SwitchBannerOff();
                yield break;
            }
                    
            yield return waitPeriod;
            iterations++;
        }
    }

    public static void SwitchBannerOff()
    {
        BannerEnabled = false;
        BannerBackground.enabled = false;
        Appodeal.hide(Appodeal.BANNER);
        SetUiPositionWithoutBanner();
    }

    public static void SwitchBannerOn()
    {
        BannerEnabled = true;
        BannerBackground.enabled = true;
        Appodeal.show(Appodeal.BANNER_TOP);
        SetUiPositionWithBanner();
    }

    private static void SetUiPositionWithBanner()
    {
        // IphoneXHandler sets its own anchors. Other devices cap anchorMax y and zero the offset
        // so the parent fills the remaining area.
        if (IphoneXHandler.IsIPhoneX)
        {
            IphoneXHandler.SetUiAnchors(true);
            MenuButtons.Instance.ResetActionPanelBoundaries(true, true);
        }
        else
        {
            UiParent.anchorMax = new Vector2(1, MaxAnchorYPositionWithBanner);
            UiParent.anchoredPosition = Vector2.zero;
            MenuButtons.Instance.ResetActionPanelBoundaries(true, false);
        }
    }

    private static void SetUiPositionWithoutBanner()
    {
        if (IphoneXHandler.IsIPhoneX)
        {
            IphoneXHandler.SetUiAnchors(false);
            MenuButtons.Instance.ResetActionPanelBoundaries(false, true);
        }
        else
        {
            UiParent.anchorMax = new Vector2(1, 1);
            UiParent.anchoredPosition = Vector2.zero;
            MenuButtons.Instance.ResetActionPanelBoundaries(false, false);
        }
    }

    private IEnumerator LoadBanner()
    {
        // WaitUntil tests the condition once per frame.
        yield return new WaitUntil(() => Appodeal.canShow(Appodeal.BANNER_TOP));
        SwitchBannerOn();
    }

    public void onBannerLoaded(bool isPrecache)
    {
    }

    public void onBannerFailedToLoad()
    {
    }

    public void onBannerShown()
    {
        // The layout is applied again whenever Appodeal reports that a banner is shown.
        SetUiPositionWithBanner();
    }

    public void onBannerClicked()
    {
    }
}
