/*
 * Coordinates interstitial and cross-promotion timing and the scene load that follows an ad. One
 * instance registers itself in Awake and is used by the static methods, so it must exist before
 * any of them run. Two coroutine timers each clear a static ready flag, wait their configured
 * seconds and set the flag again; OpenMenu reads the cross-promotion flag to decide whether to
 * show the MoreApps banner. LoadGame stores the scene load as adCallback and runs it either at
 * once or when onInterstitialClosed fires.
 */
using System;
using System.Collections;

using UnityEngine;

using Random = UnityEngine.Random;
using UnityEngine.Analytics;



public class ManagerAds : MonoBehaviour
{
    public static float lastAdTime = 0;
    public static ManagerAds instance;

    //===========================================
    [Header("General Configuration")]
    private bool adsEnabled = false;

    public float interstitialTime = 3;
    public float crossPromotionTime = 10;

    //===========================================
    [Header("Appodeal")]
    public string AndroidAppodealAppKey;
    public string iOSAppodealAppKey;

    public static string PLACEMENT_MENU = "main_menu";
    public static string PLACEMENT_BEFORE_GAME = "before_game";

    /// <summary>
    /// Interstitials start ready, while cross promotion stays blocked until the first timer started
    /// in Start ends.
    /// </summary>
    static bool interstitialTimeOut = true;
    static bool crossPromotionTimeOut = false;

    //===========================================
    public MoreAppsButton moreApps;


    //===========================================
    void Awake()
    {
        Debug.Log("ManagerAds: pre awake");
        // Any later copy destroys its whole GameObject, so the first instance stays the one the
        // static methods use.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        Debug.Log("ManagerAds: post awake");

    }
    void Start()
    {
        Debug.Log("ManagerAds: pre start");

        // The first cross-promotion banner can appear only crossPromotionTime seconds after start,
        // which is 10 by default.
        StartCoroutine(CrossPromotionTimer());
        Debug.Log("Init Appodeal end");
        Debug.Log("ManagerAds: post start");
    }


    public void AppodealInterstitial()
    {

    }

    public IEnumerator InterstitialTimer()
    {
        // Runs synchronously up to the yield, so the flag is already false when StartCoroutine
        // returns.
        interstitialTimeOut = false;
        yield return new WaitForSeconds(interstitialTime);
        interstitialTimeOut = true;
        Debug.LogWarning("Interstitial READY!");
    }
    /// <summary>
    /// Same timer pattern for cross promotion; Start and OpenMenu are its callers here.
    /// </summary>
    public IEnumerator CrossPromotionTimer()
    {
        crossPromotionTimeOut = false;
        yield return new WaitForSeconds(crossPromotionTime);
        crossPromotionTimeOut = true;
        Debug.LogWarning("Cross Promotion READY!");
    }

    //=====================================================
    /// <summary>
    /// Open Menu()
    /// </summary>
    public static void OpenMenu()
    {
        Debug.LogWarning("ManagerAds: Open menu");
        moreAppsButtonActive(true);
        // When the banner is shown, the timer restarts and clears the flag at once, so at most one
        // banner appears per crossPromotionTime seconds, however often the menu opens.
        if (crossPromotionTimeOut)
        {
            Debug.Log("SHOW CROSS PROMOTION");
            instance.moreApps.ShowBanner();
            instance.StartCoroutine(instance.CrossPromotionTimer());
        }

    }

    public static bool IsInterstitialReady()
    {
        return false;
    }

    public static bool ShowInterstitial(string placement = "default")
    {
        // Users with ads turned off get false back before any analytics event or timer starts.
        if (!ManagerUser.UserInfo.Advertisment)
            return false;

        bool isShown = false;
        
        AnalyticsEvent.AdStart(false);

        // Starts the interstitial cool-down; the method returns isShown, which stays false here.
        instance.StartCoroutine(instance.InterstitialTimer());

        return isShown;
    }
    //=====================================================
    public static bool IsRewardedVideoReady()
    {
        return false;
    }
    
    public static bool ShowRewardedVideo()
    {
        return false;
    }

    //========================================================
	/// <summary>
	/// More Apps Buttons Activate
	/// </summary>
	public static void moreAppsButtonActive(bool b)
    {
        Debug.LogWarning("!!! DESCOMENTAR ESTO !!!");
    }

    //========================================================
    /// <summary>
    /// Single Moretz Incentivada + Insterstitial
    /// </summary>
    /// 
    public static void LoadGame(string sceneName)
    {
        Debug.Log("LoadGame: " + sceneName);
        // The scene load is stored first, so that either branch below, or onInterstitialClosed
        // later, can run it.
        adCallback = () => { loadGame(sceneName); };

        moreAppsButtonActive(false);

        // Because IsInterstitialReady returns false, the else branch runs and loads the scene at
        // once.
        if (ManagerUser.UserInfo.Advertisment && IsInterstitialReady())
        {
            ShowInterstitial(PLACEMENT_BEFORE_GAME);
        }
        else
        {
            Debug.Log("Interstitial is not ready yet");
            Debug.Log("IsInterstitialReady: " + IsInterstitialReady());
            Debug.Log("ManagerUser_adv: " + ManagerUser.UserInfo.Advertisment);
            // Clearing the callback after running it stops a later close event from loading the
            // scene twice.
            if (adCallback != null)
            {
                adCallback();
                adCallback = null;
            }
        }
    }

    private static void loadGame(string sceneName)
    {
        Debug.Log("Loading: " + sceneName);
        Transition.Instance.GoToScene(sceneName);
        ManagerUser.DataSave();
    }

    /// <summary>
    /// Holds at most one pending scene load; each LoadGame call replaces the previous one.
    /// </summary>
    private static Action adCallback = null;

    //=====================================================
    // INTERSTITIAL
    public void onInterstitialLoaded(bool isPrecache)
    {
        Debug.Log("Interstitial loaded");
    }

    public void onInterstitialFailedToLoad()
    {
        Debug.Log("Interstitial failed");
    }

    public void onInterstitialShown()
    {
        Debug.Log("Interstitial opened");
    }

    public void onInterstitialClosed()
    {
        Debug.Log("Interstitial closed");
        AnalyticsEvent.AdComplete(false);
        
        // Runs and clears the pending load, if LoadGame left one, once an interstitial closes.
        if (adCallback != null)
        {
            adCallback();
            adCallback = null;
        }
    }

    public void onInterstitialClicked()
    {
        Debug.Log("Interstitial clicked");
    }

    public void onInterstitialExpired()
    {
        Debug.Log("Interstitial expired");
    }

    //========================================================
    // Rewarded Video
    // Rewarded video callback functions
    public void onRewardedVideoLoaded(bool precache)
    {
        Debug.Log("Video loaded");
    }

    // Will trigger if video has failed to load
    public void onRewardedVideoFailedToLoad()
    {
        Debug.Log("Video failed");
    }

    // Will trigger if video is successfully shown
    public void onRewardedVideoShown()
    {
        Debug.Log("Video shown");
    }

    // Will trigger if video has been closed
    public void onRewardedVideoClosed(bool finished)
    {
        Debug.Log("Video closed, finished: " + finished);
    }

    // Will trigger if video has finished
    public void onRewardedVideoFinished(double amount, string name)
    {
        Debug.Log("Rewarded video finished");
    }

    // Will trigger if video is expired
    public void onRewardedVideoExpired()
    {
        Debug.Log("Rewarded video expired");
    }

    private void GetReward()
    {
        AnalyticsEvent.ItemAcquired(AcquisitionType.Soft, "Store", 100, "rewardedVideo", "idk_dude");
    }
}
