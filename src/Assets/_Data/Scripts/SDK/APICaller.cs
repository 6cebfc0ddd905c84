/*
 * Holds a static instance that connects the game to ads, Google Play Games and native sharing.
 * Awake sets up the instance, an MEC coroutine tag and the event subscriptions, and Start
 * initialises ads and sign-in and schedules a first-launch achievement. Ads are shown through
 * Unity Ads with a result callback for each purpose. A finished ad raises OnAdDone and updates a
 * leaderboard from the ad-watch statistic, and coin ads also add coins and count against the daily
 * allowance. Screenshots are captured at end of frame to a PNG in the temporary cache folder, then
 * shared with text (menu) or only signalled as done (in game). Coin rewards are written straight
 * to PlayerPrefs and capped at 99999.
 */
using GooglePlayGames;
using MEC;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;

public class APICaller : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. Other scripts reach this component through it, so only one instance should be
    /// active.
    /// </summary>
    public static APICaller i;
    public GameObject SignInGPS;

    public delegate void OnCashShopAdsEvent();
    public static OnCashShopAdsEvent OnCashShopAds;

    public delegate void OnAdDoneEvent();
    public static OnAdDoneEvent OnAdDone;

    public delegate void OnAdPlayEvent();
    public static OnAdPlayEvent OnAdPlay;

    public delegate void OnAPIPurchaseEvent();
    public static OnAPIPurchaseEvent OnAPIPurchase;

    public delegate void OnAdForCoinsEvent();
    public static OnAdForCoinsEvent OnAdForCoins;

    private Vector2 adCoinAmount = new Vector2(5, 10);
    public int maxAdsForCoinsPerDay = 2;
    private string adTag;
    private AreaData areaData;
    private DogeParty dogeParty;
    private string curPurchaseType;
    public bool newDay;
    /// <summary>
    /// Coins granted once ever for a menu screenshot, and once per day for sharing, respectively.
    /// </summary>
    private int photoShareRewardAmount = 50;
    private int dailyPhotoShareRewardAmount = 20;
    public GameObject photoSharingBonusInfo;
    public GameObject dailyPhotoSharingBonusInfo;
    /// <summary>
    /// Count of game ends since the last interstitial. It is kept only in memory, so it restarts at
    /// 0 each session.
    /// </summary>
    private int gamesSincePopupAd;

    private void Awake()
    {
        i = this;
        // Tag unique to this object, used to kill a pending ad coroutine before starting a new
        // one.
        adTag = this.gameObject.GetHashCode() + "PlayAd";
        dogeParty = GameObject.Find("Game Scripts").GetComponent<DogeParty>();
        curPurchaseType = string.Empty;
        OnAdPlay += PlayAd;
        AreaManager.OnChangeArea += GetArea;
        GameStateManager.OnSaveHighScore += SaveDataToServer;
        GameStateManager.OnGameEnd += PopupAd;
        CashShopUIManager.OnPurchase += Purchase;
        // When flagged as a new day, the daily coin-ad counter and the daily sharing-reward flag
        // are reset.
        if (newDay)
        {
            PlayerPrefs.SetInt("adsForCoinsDayCounter", 0);
            PlayerPrefs.DeleteKey("GotDailyPhotoSharingReward");
        }
    }

    private void Start()
    {
        StartCoroutine(DelayFirstAchievements());
        StartCoroutine(DelaySignIn());
    }

    IEnumerator DelaySignIn()
    {
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
        PlayGamesPlatform.Activate();
        GooglePlayLogin();
        yield break;
    }

    IEnumerator DelayFirstAchievements()
    {
        // Waits five seconds before granting the first-launch achievement.
        yield return new WaitForSeconds(5f);
        AchievementsForGooglePlay.Instance.ActivateAchievement("YOUR_FIRST_TIME_ACHIEVEMENT_ID");
    }

    private void GetArea(AreaData data)
    {
        areaData = data;
    }

    public void PlayAd()
    {
        // Killing by tag first keeps repeated calls from stacking ad coroutines.
        Timing.KillCoroutines(adTag);
        Timing.RunCoroutine(_PlayAd(), adTag);
    }

    IEnumerator<float> _PlayAd()
    {
        ShowOptions options = new ShowOptions();
        // The callback receives the outcome, and only a finished ad goes on to raise events and
        // update the leaderboard.
        options.resultCallback = ReviveAds;
        Advertisement.Show("rewardedVideo", options);
        yield return Timing.WaitForSeconds(0.5f);
    }

    void ReviveAds(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Failed:
                break;
            case ShowResult.Finished:
                if(OnAdDone != null)
                {
                    OnAdDone();
                }                
                int num = StatisticsManager.i.GetStatistic("Total", "AdWatch");
                Debug.Log(num);
                AchievementsForGooglePlay.Instance.UpdateLeaderBoard("YOUR_AVID_ADS_ACHIEVEMENT_ID", num);
                break;
            case ShowResult.Skipped:
                break;
        }
    }

    public void GooglePlayIcon()
    {
        StartCoroutine(AchievementsDelay());
    }

    IEnumerator AchievementsDelay()
    {
        yield return new WaitForSeconds(.5f);
        Social.ShowAchievementsUI();
    }

    private IEnumerator LeaderboardsDelay()
    {
        yield return new WaitForSeconds(0.5f);
        Social.ShowLeaderboardUI();
    }

    private void GooglePlayLogin()
    {
        // Reports the current sign-in state immediately, then again once authentication returns
        // its result.
        OnConnectionResponse(PlayGamesPlatform.Instance.localUser.authenticated);
        Social.localUser.Authenticate(delegate (bool success){
            OnConnectionResponse(success);
        });
    }

    void OnConnectionResponse(bool authenticated)
    {
        if (authenticated)
        {
            Debug.Log("Connected");
        }
        else
        {
            Debug.Log("Not Connected");
        }
    }

    public void Feedback()
    {
    }

    public void Leaderboards()
    {
        StartCoroutine(LeaderboardsDelay());
    }

    // Use this for updating the new leaderboard score
    public void ReportScore(int score, string leaderboardID)
    {
        Social.ReportScore(score, leaderboardID, success =>
        {
            Debug.Log("Reported to Leaderboards");
        });
    }

    void Purchase(string type, float price)
    {
        curPurchaseType = type;
    }

    private void ApplyPurchase()
    {
    }

    void PopupAd()
    {
        if (PlayerPrefs.HasKey("RemovePopupAds"))
        {
            return;
        }
        // With the counter starting at 0, game ends one to five only increase it; the sixth shows
        // an interstitial and resets it, so an ad follows every sixth game end. A stored
        // RemovePopupAds key of any value turns these ads off entirely.
        if (gamesSincePopupAd < 5)
        {
            gamesSincePopupAd++;
        }
        else
        {
            gamesSincePopupAd = 0;
            ShowOptions options = new ShowOptions();
            options.resultCallback = PopupAds;
            Advertisement.Show("video", options);
        }
    }

    public void AdsForCoins()
    {
        // Needs at least one OnAdForCoins subscriber and fewer than maxAdsForCoinsPerDay counted
        // ads today, with a missing counter read as 0. The event fires before the ad is shown,
        // whatever the ad's outcome.
        if (OnAdForCoins != null && PlayerPrefs.GetInt("adsForCoinsDayCounter") < maxAdsForCoinsPerDay)
        {
            OnAdForCoins();
            ShowOptions options = new ShowOptions();
            options.resultCallback = CoinAds;
            Advertisement.Show("rewardedVideo", options);
        }
    }

    void CoinAds(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Failed:
                break;
            case ShowResult.Finished:
                if(OnAdDone != null)
                {
                    OnAdDone();
                }
                // Only a finished ad uses up one daily allowance and grants coins. Integer
                // Random.Range excludes its upper bound, so this adds 20 to 29 coins; for example,
                // 99990 plus 25 is clamped to 99999.
                PlayerPrefs.SetInt("adsForCoinsDayCounter", PlayerPrefs.GetInt("adsForCoinsDayCounter") + 1);
                PlayerPrefs.SetInt("Coins", Mathf.Clamp(PlayerPrefs.GetInt("Coins", 0) + UnityEngine.Random.Range(20, 30), 0, 99999));
                if (OnCashShopAds != null)
                {
                    OnCashShopAds();
                }
                int num = StatisticsManager.i.GetStatistic("Total", "AdWatch");
                Debug.Log(num);
                AchievementsForGooglePlay.Instance.UpdateLeaderBoard("YOUR_AVID_ADS_ACHIEVEMENT_ID", num);
                break;
            case ShowResult.Skipped:
                break;
        }
    }

    void PopupAds(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Failed:
                break;
            case ShowResult.Finished:
                if (OnAdDone != null)
                {
                    OnAdDone();
                }
                int num = StatisticsManager.i.GetStatistic("Total", "AdWatch");
                Debug.Log(num);
                AchievementsForGooglePlay.Instance.UpdateLeaderBoard("YOUR_AVID_ADS_ACHIEVEMENT_ID", num);
                break;
            case ShowResult.Skipped:
                break;
        }
    }

    private void ApplyAdsForCoins()
    {
    }

    void SaveDataToServer()
    {
        int score = PlayerPrefs.GetInt("Score", 0);
        String area = areaData.name;
    }

    public void TakeScreenshot(bool isInGame)
    {
        // Cancels any capture still waiting, so only the latest request writes the file.
        Timing.KillCoroutines("screenshot");
        if (isInGame)
        {
            if (OnStartGameSS != null)
            {
                OnStartGameSS.Invoke();
            }
        }
        else
        {
            if (OnStartMenuSS != null)
            {
                // The one-time reward needs at least three unlocks and no OneTimePhotoReward key.
                // Setting the key, with any value, blocks the reward afterward, and the start
                // event fires in both branches.
                if(DogeDataManager.i.GetTotalDogeUnlocks(false, DogeData.UnlockType.None) >= 3 && !PlayerPrefs.HasKey("OneTimePhotoReward"))
                {
                    OnStartMenuSS.Invoke();
                    PlayerPrefs.SetInt("OneTimePhotoReward", 0);
                    PlayerPrefs.SetInt("Coins", Mathf.Clamp(PlayerPrefs.GetInt("Coins") + photoShareRewardAmount, 0, 99999));
                    photoSharingBonusInfo.SetActive(false);
                }
                else
                {
                    OnStartMenuSS.Invoke();
                }
                
            }
        }
        // Running in the end-of-frame segment lets ReadPixels read the finished frame.
        Timing.RunCoroutine(_Screenshot(isInGame), Segment.EndOfFrame, "screenshot");
    }

    public static event Action OnDoneMenuSS;
    public static event Action OnDoneGameSS;
    public static event Action OnStartMenuSS;
    public static event Action OnStartGameSS;

    IEnumerator<float> _Screenshot(bool isInGame)
    {
        // These names must match the ones ShareScreenshot reads back from the same folder.
        string menuFileName = "Jump Squad Share Image.png";
        string gameFileName = "Jump Squad Game Image.png";
        string fileName = string.Empty;
        if (isInGame)
        {
            fileName = gameFileName;
        }
        else
        {
            fileName = menuFileName;
        }
        // Half-second pause after the start events, before the screen is read.
        yield return Timing.WaitForSeconds(0.5f);
        // Captures the whole screen as RGB without mipmaps; Apply uploads the pixels before
        // encoding.
        Texture2D screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screenShot.Apply();

        string filePath = Path.Combine(Application.temporaryCachePath, fileName);
        File.WriteAllBytes(filePath, screenShot.EncodeToPNG());

        // To avoid memory leaks
        Destroy(screenShot);
        if (!isInGame)
        {
            // Only menu captures are shared here. In-game captures are saved and then only
            // signalled through OnDoneGameSS.
            ShareScreenshot(isInGame);
        }
        if (isInGame)
        {
            if (OnDoneGameSS != null)
            {
                OnDoneGameSS.Invoke();
            }
        }
        else
        {
            if (OnDoneMenuSS != null)
            {
                OnDoneMenuSS.Invoke();
            }
        }
    }

    public void ShareScreenshot(bool isInGame)
    {
        string andr = "https://play.google.com/store/apps/details?id=com.ElmeTra.JumpSquad";
        string ios = "https://itunes.apple.com/bt/app/jump-squads/id1443697327";
        string store = "\nAndroid: "+andr + "\niOS: " + ios;
        string menuMessage = "Create your team of cats and dogs in #JumpSquad!";
        // In-game shares use the saved Score, defaulting to 0, while menu shares use a fixed
        // invitation, and the store links are appended to either.
        string score = "My score in #JumpSquad is " + PlayerPrefs.GetInt("Score",0).ToString() + "! Think you can beat my team?";
        string message = string.Empty;

        string menuFileName = "Jump Squad Share Image.png";
        string gameFileName = "Jump Squad Game Image.png";

        string fileName = string.Empty;
        if (isInGame)
        {
            message = score;
            fileName = gameFileName;
        }
        else
        {
            message = menuMessage;
            fileName = menuFileName;
        }
        string imgPath = Path.Combine(Application.temporaryCachePath, fileName);
        new NativeShare().AddFile(imgPath).SetSubject("Join me at playing Jump Squad!").SetText(message + store).Share();
        // The daily sharing reward is granted right after Share is called. The
        // GotDailyPhotoSharingReward key then blocks it until Awake deletes the key on a new day.
        if (!PlayerPrefs.HasKey("GotDailyPhotoSharingReward"))
        {
            Debug.Log("RECEIVEDDD THY PHOTO SHARING REWARD");
            PlayerPrefs.SetInt("GotDailyPhotoSharingReward", 0);
            PlayerPrefs.SetInt("Coins", Mathf.Clamp(PlayerPrefs.GetInt("Coins") + dailyPhotoShareRewardAmount, 0, 99999));
            dailyPhotoSharingBonusInfo.SetActive(false);
        }
    }
}
