// Stand-in for the Appodeal ads SDK (AppodealAds.Unity.Api / AppodealAds.Unity.Common).
// Plain: banners and rewarded videos are loaded at once and stay loaded; show() calls the set
// listener's callbacks as a finished ad would; the test screen is a line on standard output.
using System;

namespace AppodealAds.Unity.Common
{
    /// <summary>Banner callbacks, as BannerManager implements them.</summary>
    public interface IBannerAdListener
    {
        void onBannerLoaded(bool isPrecache);
        void onBannerFailedToLoad();
        void onBannerShown();
        void onBannerClicked();
    }

    /// <summary>Rewarded video callbacks, as AdManager implements them.</summary>
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoFinished(double amount, string name);
        void onRewardedVideoClosed(bool finished);
    }
}

namespace AppodealAds.Unity.Api
{
    using AppodealAds.Unity.Common;

    public static class Appodeal
    {
        public const int BANNER = 1;
        public const int BANNER_TOP = 2;
        public const int REWARDED_VIDEO = 4;

        private const int Loaded = BANNER | BANNER_TOP | REWARDED_VIDEO;

        private static IBannerAdListener bannerListener;
        private static IRewardedVideoAdListener rewardedVideoListener;
        private static bool bannerShown;

        public static void setBannerCallbacks(IBannerAdListener listener)
        {
            bannerListener = listener;
            if (bannerListener != null)
                bannerListener.onBannerLoaded(false);
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            rewardedVideoListener = listener;
        }

        public static bool isLoaded(int adTypes)
        {
            return adTypes != 0 && (adTypes & ~Loaded) == 0;
        }

        public static bool canShow(int adTypes)
        {
            return isLoaded(adTypes);
        }

        public static bool show(int adTypes)
        {
            return show(adTypes, "default");
        }

        /// <summary>A banner shows (onBannerShown); a rewarded video is watched to its end
        /// (onRewardedVideoFinished(1, placement), then onRewardedVideoClosed(true)).</summary>
        public static bool show(int adTypes, string placement)
        {
            if (!canShow(adTypes))
                return false;
            if ((adTypes & (BANNER | BANNER_TOP)) != 0)
            {
                bannerShown = true;
                if (bannerListener != null)
                    bannerListener.onBannerShown();
            }
            if ((adTypes & REWARDED_VIDEO) != 0)
            {
                IRewardedVideoAdListener listener = rewardedVideoListener;
                if (listener != null)
                {
                    listener.onRewardedVideoFinished(1, placement);
                    listener.onRewardedVideoClosed(true);
                }
            }
            return true;
        }

        public static void hide(int adTypes)
        {
            if ((adTypes & (BANNER | BANNER_TOP)) != 0)
                bannerShown = false;
        }

        public static void showTestScreen()
        {
            Console.WriteLine("Appodeal test screen: banner " + (isLoaded(BANNER) ? "loaded" : "not loaded")
                + (bannerShown ? ", shown" : ", hidden")
                + "; rewarded video " + (isLoaded(REWARDED_VIDEO) ? "loaded" : "not loaded"));
        }
    }
}
