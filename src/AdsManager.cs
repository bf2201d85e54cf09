/*
 * Shows rewarded and interstitial video ads and a banner, and pays in-game rewards when a rewarded
 * video completes. ShowAd stores the reward option and video type, then tries Unity Ads and falls
 * back to GoogleMobileAd when the Unity placement isn't ready. Unity Ads results arrive in
 * AdCallbackhandler, while the Google path reports through the OnRewarded, OnRewardedVideoAdClosed
 * and OnRewardedVideoLoaded events hooked in Awake. Both reward paths apply the same
 * option-to-reward switch to GameManager's saved data, and the rewarded flag blocks a second grant
 * until it is cleared.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;
using Extensions.System;

public class AdsManager : Singleton<AdsManager>
{
    /// <summary>
    /// Set by OnRewardedVideoLoaded and cleared by ShowAd just before it shows a Google rewarded
    /// video; ShowAd shows one only while this is true.
    /// </summary>
    public bool loaded;
    /// <summary>
    /// Reward key read by both reward switches; a value matching none of their cases grants
    /// nothing.
    /// </summary>
    public string option;
    /// <summary>
    /// Each reward switch runs only while this is false and sets it true afterwards, so one video
    /// can't pay twice.
    /// </summary>
    private bool rewarded;
    [SerializeField] string gameID;

    /// <summary>
    /// Last type given to ShowAd; the skip and close handlers compare it with "rewarded_video".
    /// </summary>
    string videoType;

    /// <summary>
    /// Kept so DestroyBanner can pass its id back to GoogleMobileAd.
    /// </summary>
    GoogleMobileAdBanner banner;

    public float timeForNextMainMenuIntersticial;
    public float timeForNextFightIntersticial;

   /// <summary>
   /// Initializes both ad networks, requests an interstitial and a rewarded video ahead of the
   /// first ShowAd, and hooks the Google callbacks. DontDestroyOnLoad keeps this object, and with
   /// it those hooks, across scene loads.
   /// </summary>
   void Awake()
    {
        gameID = "YOUR_UNITY_ADS_GAME_ID";
        Advertisement.Initialize(gameID);
        GoogleMobileAd.Init();
        GoogleMobileAd.LoadInterstitialAd();
        GoogleMobileAd.OnRewardedVideoAdClosed += OnRewardedVideoAdClosed;
        GoogleMobileAd.OnRewardedVideoLoaded += OnRewardedVideoLoaded;
        GoogleMobileAd.OnRewarded += OnRewarded;
        GoogleMobileAd.LoadRewardedVideo();
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// The loaded handler isn't dropped here but in OnDestroy, so loaded can still turn true while
    /// the component is disabled.
    /// </summary>
    void OnDisable()
    {
        // unregister delegates/callbacks
        GoogleMobileAd.OnRewardedVideoAdClosed -= OnRewardedVideoAdClosed;
        GoogleMobileAd.OnRewarded -= OnRewarded;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GoogleMobileAd.OnRewardedVideoLoaded -= OnRewardedVideoLoaded;
    }

    IEnumerator WaitForAd()
    {
        float currentTimeScale = Time.timeScale;
        Time.timeScale = 0f;
        yield return null;

        while (Advertisement.isShowing)
            yield return null;

        Time.timeScale = currentTimeScale;
    }
    
    /// <summary>
    /// Writes option and videoType onto Instance, whose fields the result callbacks read. Example:
    /// ShowAd("rewarded_video", "money") looks for the Unity "rewardedVideo" placement; if that
    /// isn't ready and loaded is true, a Google rewarded video is shown and its OnRewarded later
    /// adds 100 money.
    /// </summary>
    public void ShowAd(string videoType, string option)
    {
        AdsManager.Instance.option = option;
        AdsManager.Instance.videoType = videoType;

        // Only the parameter becomes null; the field written above keeps the empty string. Null
        // matches neither type name below.
        if (string.Equals(videoType, string.Empty))
        {
            videoType = null;
        }

        ShowOptions options = new ShowOptions();
        options.resultCallback = AdCallbackhandler;

        // Maps the game's type names to Unity Ads placement ids; any other type leaves this empty.
        string adType = string.Empty;
        if(videoType == "rewarded_video")
        {
            adType = "rewardedVideo";
        }
        if(videoType == "intersticial")
        {
            adType = "video";
        }

        if (Advertisement.IsReady(adType))
        {
            Advertisement.Show(adType, options);
        }
        else
        {
            // An interstitial is shown and the next one requested straight away, so a later call
            // finds one loaded.
            if (videoType == "intersticial")
            {
                GoogleMobileAd.ShowInterstitialAd();
                GoogleMobileAd.LoadInterstitialAd();
            }
            else
            {
                // The flag is cleared before showing so a second call can't reuse this video;
                // OnRewardedVideoLoaded sets it again once the new request finishes.
                if (AdsManager.Instance.loaded == true)
                {
                    AdsManager.Instance.loaded = false;
                    GoogleMobileAd.ShowRewardedVideo();
                    GoogleMobileAd.LoadRewardedVideo();
                }
                else
                {
                    // Nothing is shown on this call; ShowAd has to be called again once loading
                    // finishes.
                    GoogleMobileAd.LoadRewardedVideo();
                    Debug.Log("VIDEO AD IS LOADING, TRY AGAIN IN A FEW SECONDS");
                }
            }
        }
    }

    /// <summary>
    /// Handles Unity Ads results. Finished grants the reward for option once; every result then
    /// clears rewarded and requests a fresh Google rewarded video.
    /// </summary>
    void AdCallbackhandler(ShowResult result)
    {
        switch(result)
        {
            case ShowResult.Finished:
                Debug.Log("Ad Finished. Rewarding player...");
                Debug.Log("The ad was successfully shown.");
                // YOUR CODE TO REWARD THE GAMER
                // Give coins etc.
                if (rewarded == false)
                {
                    switch (option)
                    {
                        case "money":
                            GameManager.Instance.SavedData.money += 100;
                            break;
                        case "energy":
                            GameManager.Instance.SavedData.currentEnergy = (GameManager.Instance.SavedData.currentEnergy + 2).ClampTo(0, 10);
                            break;
                        case "medikits":
                            GameManager.Instance.SavedData.medikits += 1;
                            break;
                        case "doubleReward":
                            // Each of the three experience stats gets twice the panel's
                            // ExpirienceAmount, and money gets twice its MoneyAmount: with 15 and
                            // 40 that is +30 per stat and +80 money. With no panel nothing is
                            // paid.
                            if(BattleStats.rewardPanel != null)
                            {
                                GameManager.Instance.SavedData.enduranceExpirience += (BattleStats.rewardPanel.GetComponent<EndFightReward>().ExpirienceAmount) * 2;
                                GameManager.Instance.SavedData.speedExpirience += (BattleStats.rewardPanel.GetComponent<EndFightReward>().ExpirienceAmount) * 2;
                                GameManager.Instance.SavedData.strenghtExpirience += (BattleStats.rewardPanel.GetComponent<EndFightReward>().ExpirienceAmount) * 2;
                                GameManager.Instance.SavedData.money += (BattleStats.rewardPanel.GetComponent<EndFightReward>().MoneyAmount) * 2;
                            }
                            break;
                        case "trainingExp":
                            // Only the stat of the current training type gets the extra points.
                            if(TrainingModeSelector.trainingType == TrainingType.Endurance)
                            {
                                GameManager.Instance.SavedData.enduranceExpirience += EndTrainPanelBehaviour.extraPoints;
                            }
                            else if(TrainingModeSelector.trainingType == TrainingType.Strenght)
                            {
                                GameManager.Instance.SavedData.strenghtExpirience += EndTrainPanelBehaviour.extraPoints;
                            }
                            else if(TrainingModeSelector.trainingType == TrainingType.Speed)
                            {
                                GameManager.Instance.SavedData.speedExpirience += EndTrainPanelBehaviour.extraPoints;
                            }
                            break;
                        case "healthRecovery":
                            // Integer division: a MaxHP of 100 adds 33 health, and a MaxHP below 3
                            // adds nothing.
                            int maxHealth = GameManager.Instance.SavedData.MaxHP();
                            GameManager.Instance.SavedData.storyModeHealth += (maxHealth/3);
                            break;
                        case "dailyReward":
                            // Grants nothing; it only hides the daily reward panel if one exists.
                            if(DailyRewardScreen.myPanel != null)
                            {
                                DailyRewardScreen.myPanel.SetActive(false);
                            }
                            break;

                    }
                }
                rewarded = true;
                break;
            // A skip grants nothing; the game speed is set back to 1.
            case ShowResult.Skipped:
                Debug.Log("Ad skipped. Son, I am dissapointed in you");
                Time.timeScale = 1;
                if(rewarded == false)
                {
                    if(videoType == "rewarded_video")
                    {
                        Debug.Log("Skipped");
                    }
                    else
                    {
                        
                    }
                }
                else
                {
                    rewarded = false;
                }
                break;
            case ShowResult.Failed:
                Debug.Log("I swear this has never happened to me before");
                break;
        }
        rewarded = false;
        GoogleMobileAd.LoadRewardedVideo();
    }

    /// <summary>
    /// Runs when a Google rewarded video closes. Clearing rewarded here is what lets the next
    /// OnRewarded pay out.
    /// </summary>
    void OnRewardedVideoAdClosed()
    {
        Time.timeScale = 1;
        if (rewarded == false)
        {
            if (videoType == "rewarded_video")
            {
                Debug.Log("Skipped");
            }
            else
            {
                
            }
        }
        else
        {
            rewarded = false;
        }
        GoogleMobileAd.LoadRewardedVideo();
    }

    /// <summary>
    /// Google reward callback. The type and amount from the network are ignored, and the payout
    /// comes from option as in AdCallbackhandler. rewarded then stays true until
    /// OnRewardedVideoAdClosed clears it, so a repeat call before that grants nothing.
    /// </summary>
    void OnRewarded(string type, int amount)
    {
        Time.timeScale = 1;
        if (rewarded == false)
        {
            switch (option)
            {
                case "money":
                    GameManager.Instance.SavedData.money += 100;
                    break;
                case "energy":
                    GameManager.Instance.SavedData.currentEnergy = (GameManager.Instance.SavedData.currentEnergy + 2).ClampTo(0, 10);
                    break;
                case "medikits":
                    GameManager.Instance.SavedData.medikits += 1;
                    break;
                    case "doubleReward":
                        if(BattleStats.rewardPanel != null)
                        {
                            GameManager.Instance.SavedData.enduranceExpirience += (BattleStats.rewardPanel.GetComponent<EndFightReward>().ExpirienceAmount) * 2;
                            GameManager.Instance.SavedData.speedExpirience += (BattleStats.rewardPanel.GetComponent<EndFightReward>().ExpirienceAmount) * 2;
                            GameManager.Instance.SavedData.strenghtExpirience += (BattleStats.rewardPanel.GetComponent<EndFightReward>().ExpirienceAmount) * 2;
                            GameManager.Instance.SavedData.money += (BattleStats.rewardPanel.GetComponent<EndFightReward>().MoneyAmount) * 2;
                        }
                        break;
                    case "trainingExp":
                        if(TrainingModeSelector.trainingType == TrainingType.Endurance)
                        {
                            GameManager.Instance.SavedData.enduranceExpirience += EndTrainPanelBehaviour.extraPoints;
                        }
                        else if(TrainingModeSelector.trainingType == TrainingType.Strenght)
                        {
                            GameManager.Instance.SavedData.strenghtExpirience += EndTrainPanelBehaviour.extraPoints;
                        }
                        else if(TrainingModeSelector.trainingType == TrainingType.Speed)
                        {
                            GameManager.Instance.SavedData.speedExpirience += EndTrainPanelBehaviour.extraPoints;
                        }
                        break;
                    case "healthRecovery":
                        int maxHealth = GameManager.Instance.SavedData.MaxHP();
                        GameManager.Instance.SavedData.storyModeHealth += (maxHealth/3);
                        break;
                    case "dailyReward":
                        if(DailyRewardScreen.myPanel != null)
                        {
                            DailyRewardScreen.myPanel.SetActive(false);
                        }
                        break;
            }
        }
        rewarded = true;
        GoogleMobileAd.LoadRewardedVideo();
    }

    void OnRewardedVideoLoaded()
    {
        loaded = true;
    }

    public void ShowBanner()
    {
        // Skipped when the save has noAds set.
        if(!GameManager.Instance.SavedData.noAds)
        {
            banner = GoogleMobileAd.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER);
        }
    }

    public void DestroyBanner()
    {
        // Does nothing if ShowBanner never made a banner, for example with noAds set.
        if(banner != null)
        {
            GoogleMobileAd.DestroyBanner(banner.id);
        }
    }
}
