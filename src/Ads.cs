/*
 * Starts banner and interstitial ads once the game data allows them, keeps one Ads object across
 * scenes, and records on GameData when a banner is on screen. Start asks for permissions,
 * initialises, registers this object for banner callbacks and then shows the bottom banner.
 */
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using Game;

public class Ads : MonoBehaviour, IBannerAdListener, IPermissionGrantedListener {

    public const string appKey = "APPODEAL_APP_KEY_PLACEHOLDER";

    private static Ads instance = null;
    public static Ads Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType (typeof(Ads)) as Ads;
            }

            return instance;
        }
        private set {

        }
    }

    /// <summary>
    /// Kept across scene loads; if another Ads object exists, this one's GameObject is destroyed.
    /// </summary>
    void Awake() {
        DontDestroyOnLoad(this);
        if (FindObjectsOfType(GetType()).Length > 1) {
            Destroy(gameObject);
        }
    }

    void Start() {
        // When ads are removed, nothing is initialised, so a later ShowInterstitial finds nothing
        // loaded and shows nothing.
        if (GameData.Instance.AdsRemoved) {
            return;
        }

        Appodeal.requestAndroidMPermissions(this);
        Appodeal.initialize(appKey, Appodeal.INTERSTITIAL | Appodeal.BANNER);
        Appodeal.setBannerCallbacks(this);
        Appodeal.show(Appodeal.BANNER_BOTTOM);
    }

    public void ShowInterstitial() {
        // Shows an interstitial only if that type is loaded; otherwise the call does nothing.
        if (Appodeal.isLoaded(Appodeal.INTERSTITIAL)) {
            Appodeal.show(Appodeal.INTERSTITIAL);
        }
    }

    #region Banner callbacks

    public void onBannerLoaded() {
        Debug.Log("Banner loaded");
    }

    public void onBannerFailedToLoad() {
        Debug.Log("Banner failed to load");
    }

    public void onBannerShown() {
        // Sets the flag when the banner shows; nothing here clears it.
        GameData.Instance.AdsOnScreen = true;
    }

    public void onBannerClicked() {
        Debug.Log("Banner clicked");
    }
    #endregion

    #region Permission callbacks

    public void writeExternalStorageResponse(int result) {
        Debug.Log("Write external storage permission: " + result);
    }

    public void accessCoarseLocationResponse(int result) {
        Debug.Log("Access coarse location permission: " + result);
    }
    #endregion
}
