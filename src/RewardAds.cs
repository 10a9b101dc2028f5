/*
 * Persistent singleton for rewarded video through Unity Ads, initialized in Start with its own
 * Android game ID. CallRewarded shows the "rewardedVideo" placement when it is ready, and
 * HandleShowResult reports the outcome to Common. Only a finished video leads to hints, which
 * GameController adds through Common.RewardSuccess. Like Ads, it skips Initialize when
 * Advertisement already reports initialized.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class RewardAds : MonoBehaviour
{
    private bool testMode = false;
    private string rewardGameId;
    private string androidRewardGameId = "YOUR_UNITY_REWARD_GAME_ID";
    private string iOSRewardGameId = string.Empty;


    public static RewardAds instance;
    
    /// <summary>
    /// The first instance persists across scene loads and duplicates are destroyed, so Common
    /// always reaches the same object.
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

    void Start()
    {
        rewardGameId = androidRewardGameId;
        InitUnityRewardAds();
    }
    /// <summary>
    /// Logs and returns on an empty ID or an unsupported platform.
    /// </summary>
    private void InitUnityRewardAds()
    {

        if (string.IsNullOrEmpty(rewardGameId))
        {
            Debug.LogError("Failed to initialize Unity Reward Ads. Game ID is null or empty.");
            return;
        }

        if (!Advertisement.isSupported)
        {
            Debug.LogWarning("Unable to initialize Unity Reward Ads. Platform not supported.");
            return;
        }

        if (Advertisement.isInitialized)
        {
            Debug.Log("Unity Reward Ads is already initialized.");
        }
        else
        {
            Debug.Log(string.Format("Initialize Unity Reward Ads using Game ID {0} with Test Mode {1}.", rewardGameId, (testMode ? "enabled" : "disabled")));
            Advertisement.Initialize(rewardGameId, testMode);
        }
    }


    public void CallRewarded()
    {
        string myPlacementId = "rewardedVideo";

        // The callback receives the show's outcome once the video closes or fails.
        var options = new ShowOptions { resultCallback = HandleShowResult };

        // When the placement is not ready, nothing is shown and no callback runs, so no hints are
        // added and RewardFail is not called either.
        if (Advertisement.IsReady(myPlacementId))
        {
            Advertisement.Show(myPlacementId, options);
        }
        else
        {
            Debug.Log("Unity Ads not ready !");
        }
    }
    void HandleShowResult(ShowResult result)
    {
        // Skipped and failed views both go to RewardFail, which does nothing, so only a fully
        // watched video grants hints.
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Video completed. User rewarded.");
                Common.RewardSuccess();
                break;
            case ShowResult.Skipped:
                Debug.LogWarning("Video was skipped.");
                Common.RewardFail();
                break;
            case ShowResult.Failed:
                Debug.LogError("Video failed to show.");
                Common.RewardFail();
                break;
        }
    }
}
