/*
 * Static helpers shared by the scenes. They store integers in PlayerPrefs under the key constants,
 * give shortcuts for sounds, scenes and rating, and forward ad calls to the Ads and RewardAds
 * singletons. The reward callbacks route back into GameController.Inst.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class Common : MonoBehaviour
{
    public static int MAX_LEVEL = 386;
    public static string CURR_LEVEL = "CURR_LEVEL";
    public static string CURR_HINTS = "CURR_HINTS";

    public static string GAME_BEGAN = "GAME_BEGAN";

    public static string STR_FILL = "FIND THE OPPOSITE OF";


    /// <summary>
    /// A missing key yields 0, which GameController reads as first launch, level 0 or zero hints.
    /// </summary>
    public static int GetIntVal(string keyStr)
    {
        int ans = 0;
        if (PlayerPrefs.HasKey(keyStr))
        {
            ans = PlayerPrefs.GetInt(keyStr);
        }
        return ans;
    }
    public static void SetIntVal(string keyStr, int val)
    {
        PlayerPrefs.SetInt(keyStr, val);
        // Saving after every set writes the value to disk at once rather than at quit.
        PlayerPrefs.Save();
    }


    public static void Rate()
    {
        Application.OpenURL(androidUrl);
    }
    public static void ClickSound()
    {
        AudioPlay.instance.PlayClick();
    }
    public static void TouchSound()
    {
        AudioPlay.instance.PlayTouch();
    }

    public static void Home()
    {
        SceneManager.LoadScene("StartScene");
    }

    public static void PlayReward()
    {
        RewardAds.instance.CallRewarded();
    }

    public static string androidUrl = "https://play.google.com/store/apps/details?id=com.example.wordgame";

    //Callbacks
    public static void RewardSuccess()
    {
        // A finished rewarded video grants 5 hints to the current level's controller.
        GameController.Inst.RewardSuccess(5);
    }
    public static void RewardFail()
    {
    }
    public static void CreateAds()
    {
        Ads.instance.RequestInterstitial();
    }
    public static void ShowAds()
    {

        // Integer Random.Range excludes its maximum. Half of all calls show nothing. For the other
        // half, a value below 8 of 0..9 shows the interstitial, so 40% of all calls do. The
        // remaining 10% show a Unity ad when one is ready, and otherwise fall back to the
        // interstitial.
        if(Random.Range(0,2) == 0)
        {
            if(Random.Range(0, 10) < 8)
            {
                Ads.instance.ShowInterstitial();
            }
            else
            {
                if (Ads.instance.UnityAvailable())
                {
                    Ads.instance.ShowUnityAds();
                }
                else
                {
                    Ads.instance.ShowInterstitial();
                }
            }
        }
        
    }
}
