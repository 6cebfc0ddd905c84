/*
 * Compares today's local date, as yyyy-MM-dd, with the one saved in PlayerPrefs to set newDay on
 * three components, and saves the claim day when the daily reward's static event fires.
 */
using System;
using UnityEngine;

public class DailyChecker : MonoBehaviour
{
    public MissionUIManager missionUIManager;
    public HigherLowerGameController higherLowerGameController;
    public DailyReward dailyReward;

    void Awake()
    {
        // On the first run the default is today, so newDay is false.
        bool newDay = PlayerPrefs.GetString("DailyChecker_Day", Today()) != Today();
        PlayerPrefs.SetString("DailyChecker_Day", Today());

        GetComponent<APICaller>().newDay = newDay;
        missionUIManager.newDay = newDay;
        higherLowerGameController.newDay = newDay;
        // The empty default never equals a date, so the first claim is allowed.
        dailyReward.canClaim = PlayerPrefs.GetString("DailyChecker_ClaimDay", "") != Today();

        DailyReward.OnClaimDailyReward += SaveClaim;
    }

    void OnDestroy()
    {
        DailyReward.OnClaimDailyReward -= SaveClaim;
    }

    string Today()
    {
        return DateTime.Now.Date.ToString("yyyy-MM-dd");
    }

    void SaveClaim()
    {
        PlayerPrefs.SetString("DailyChecker_ClaimDay", Today());
    }
}
