// Stand-in for the Appodeal ads plug-in: no ads are fetched. Showing the banner tells the banner
// listener it was loaded and shown, showing an interstitial logs it, and the permission request
// answers both callbacks.
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 3;
        public const int BANNER = 4;
        public const int BANNER_BOTTOM = 8;

        static int loaded;
        static IBannerAdListener bannerListener;

        public static void initialize(string appKey, int adTypes)
        {
            loaded = adTypes;
        }

        public static void setBannerCallbacks(IBannerAdListener listener)
        {
            bannerListener = listener;
        }

        public static void requestAndroidMPermissions(IPermissionGrantedListener listener)
        {
            listener.writeExternalStorageResponse(0);
            listener.accessCoarseLocationResponse(0);
        }

        public static bool isLoaded(int adTypes)
        {
            return (loaded & adTypes) == adTypes;
        }

        public static bool show(int adTypes)
        {
            if (adTypes == BANNER_BOTTOM && isLoaded(BANNER))
            {
                Debug.Log("ads: banner shown at the bottom");
                if (bannerListener != null)
                {
                    bannerListener.onBannerLoaded();
                    bannerListener.onBannerShown();
                }
                return true;
            }
            if (adTypes == INTERSTITIAL && isLoaded(INTERSTITIAL))
            {
                Debug.Log("ads: interstitial shown");
                return true;
            }
            return false;
        }
    }
}
