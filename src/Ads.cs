/*
 * Wraps two ad libraries in one persistent singleton. Start picks the Android IDs and initializes
 * Unity Ads. Callers reach it through Ads.instance: RequestInterstitial creates and loads an AdMob
 * interstitial, and ShowInterstitial shows it only once it reports loaded. ShowInterstitial reads
 * the field that RequestInterstitial sets, so the request must come first. ShowUnityAds shows the
 * default Unity placement, or re-runs initialization when nothing is ready.
 */
using UnityEngine;
using GoogleMobileAds.Api;

using UnityEngine.Advertisements;

public class Ads : MonoBehaviour
{
    private bool testMode = false;

    private string gameId,admobAdsId;

    private InterstitialAd interstitial;

    private string androidGameId = "YOUR_UNITY_GAME_ID";
    private string iosGameId = string.Empty;
    private string androidAdmobId = "YOUR_ADMOB_INTERSTITIAL_ID";
    private string iosAdmobId = string.Empty;
    public static Ads instance;
    /// <summary>
    /// The first instance survives scene loads and any later copy is destroyed, so Ads.instance
    /// keeps the interstitial that was already requested.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            if (instance != this)
                Destroy(this.gameObject);
        }
    }

    private void Start()
    {
        gameId = androidGameId;
        admobAdsId = androidAdmobId;

        InitUnityAds();
    }
    /// <summary>
    /// Logs and returns early on an empty ID or an unsupported platform. It calls Initialize only
    /// when Advertisement is not yet initialized, so repeated calls are harmless.
    /// </summary>
    private void InitUnityAds()
    {
        if (string.IsNullOrEmpty(gameId))
        {
            Debug.LogError("Failed to initialize Unity Ads. Game ID is null or empty.");
            return;
        }

        if (!Advertisement.isSupported)
        {
            Debug.LogWarning("Unable to initialize Unity Ads. Platform not supported.");
            return;
        }

        if (Advertisement.isInitialized)
        {
            Debug.Log("Unity Ads is already initialized.");
        }
        else
        {
            Debug.Log(string.Format("Initialize Unity Ads using Game ID {0} with Test Mode {1}.", gameId, (testMode ? "enabled" : "disabled")));
            Advertisement.Initialize(gameId, testMode);
        }
    }

    /// <summary>
    /// Each call replaces any previous interstitial with a new one and starts loading it.
    /// </summary>
    public void RequestInterstitial()
    {
        this.interstitial = new InterstitialAd(admobAdsId); 
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }

    public void ShowInterstitial()
    {
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
    }

    public bool UnityAvailable()
    {
        return Advertisement.IsReady();
    }
    /// <summary>
    /// When no ad is ready, nothing is shown and initialization is retried instead.
    /// </summary>
    public void ShowUnityAds()
    {
        if (Advertisement.IsReady())
        {
            
            Advertisement.Show();
            
        }
        else
        {
            Debug.Log("Ads not ready for default placement");
            InitUnityAds();
            return;
        }
    }
}
