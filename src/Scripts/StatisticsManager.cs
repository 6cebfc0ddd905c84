/*
 * Counts gameplay events into PlayerPrefs integers keyed as type_category, where type is Total,
 * Run, Jump or Area_ plus the current area name. Awake registers handlers on static events of
 * other components and OnDestroy removes the same set, and each handler funnels one or more
 * increments through SetStatistic. SetStatistic clamps and stores the count, mirrors it into any
 * registered temporary copies, checks matching achievement assets and then raises
 * OnStatisticUpdate. Run and Jump counters are latched into done flags and zeroed when a run
 * starts or the player lands, and the area handlers read the area cached by GetArea.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StatisticsManager : MonoBehaviour
{
    /// <summary>
    /// Raised after every SetStatistic with the full key, the unclamped value passed in, and
    /// whether that value replaced the stored count rather than being added to it.
    /// </summary>
    public delegate void OnStatisticUpdateEvent(string statisticName, int value, bool reset);
    public OnStatisticUpdateEvent OnStatisticUpdate;

    /// <summary>
    /// Set in Awake to the latest instance; other code reaches the manager through it.
    /// </summary>
    public static StatisticsManager i;

    /// <summary>
    /// Looked up by object name in Awake, so Awake throws if no object named Game Scripts carrying
    /// a DogeDataManager exists.
    /// </summary>
    DogeDataManager dogeDataManager;

    /// <summary>
    /// Latest area from AreaManager.OnChangeArea; every per-area handler reads its name, so it must
    /// be set before those events fire or they throw.
    /// </summary>
    AreaData areaData;

    /// <summary>
    /// Mission assets, checked against temporary copies when Run or Jump counters are reset.
    /// </summary>
    public StatisticCheckData[] missionData;

    /// <summary>
    /// Achievement assets scanned by UpdateGoogleAchievements on every statistic write.
    /// </summary>
    public StatisticCheckData[] achievementData;

    /// <summary>
    /// Active copies: each entry mirrors writes to its copyKey into a key prefixed with its
    /// saveKey.
    /// </summary>
    List<TemporaryStatistic> temporaryStatistic = new List<TemporaryStatistic>();

    /// <summary>
    /// Step reported by the latest sub-island landing; consumed and zeroed at game end.
    /// </summary>
    int curStep;

    private void Awake()
    {
        i = this;

        dogeDataManager = GameObject.Find("Game Scripts").GetComponent<DogeDataManager>();

        // Every subscription here has a matching removal in OnDestroy; without it the static
        // events would keep a reference to this instance after it is destroyed.
        AreaManager.OnChangeArea += GetArea;

        // Both handlers run on run start in subscription order, so the times-played count is
        // written before the per-run counters are latched and cleared.
        GameStateManager.OnGameInGame += TimesPlayedStatistic;
        GameStateManager.OnGameInGame += ResetPerRunStatistics;

        JumpInputs.OnJump += JumpStatistic;
        // A landing ends a jump, so the per-jump counters are latched and zeroed on this event.
        JumpMotor.OnLand += ResetPerJumpStatistics;

        SpinInputs.OnSpin += SpinStatistic;

        LandingJudger.OnLanding += LandingStatistic;

        LandingCheckpointChecker.OnCheckpointPass += CheckpointReachStatistic;

        LandingGoalChecker.OnGoalPass += GoalReachStatistic;

        JumpMotor.OnPitfallHit += PitfallFallStatistic;

        DogeParty.OnDogePartyRevive += ReviveStatistic;

        APICaller.OnAdDone += AdWatchStatistic;

        Collectible.OnGetCollectible += CoinCollectStatistic;

        EnemyBopping.OnPlayerBopEnemy += EnemyBopStatistic;
        EnemyBopping.OnEnemyBopPlayer += BopByEnemyStatistic;

        DogeParty.OnDogeHit += SquadMemberDeathStatistic;
        DogeParty.OnDogePartyLose += SquadDeathStatistic;

        Hazard.OnHit += HazardHitStatistic;

        Trampoline.OnTrampolineHit += TrampolineJumpStatistic;

        DailyReward.OnClaimDailyReward += DailyRewardCollectStatistic;

        GameStateManager.OnGameEnd += ScoreCollectStatistic;

        // Step count is captured from each sub-island landing and written once at game end.
        GameStateManager.OnGameEnd += StepCountStatistic;
        LandingJudger.OnSubIslandLanding += GetStep;

        PowerUpUIManager.OnPurchasePowerUp += TimesBuyPowerupStatistic;

        HigherLowerGameController.OnBetWin += HigherLowerWinStatistic;
        HigherLowerGameController.OnBetLose += HigherLowerLoseStatistic;

        RateUIManager.OnRate += RateStatistic;

        CashShopUIManager.OnPurchase += CashShopStatistic;

        GameStateManager.OnPickFirstChar += FirstCharStatistic;
        DogeDataManager.OnUnlockChar += UnlockCharStatistic;
        DogeDataManager.OnUnlockCharCat += UnlockCharCatStatistic;
        DogeDataManager.OnUnlockCharDoge += UnlockCharDogeStatistic;

        AreaShopUIManager.OnPurchaseArea += PurchaseAreaStatistic;

        PowerUpUIManager.OnPurchaseSpecificPowerUp += PowerupUseStatistic;

        GameStateManager.OnAdRevive += AdReviveStatistic;

        // Both screenshot events feed the same counter.
        APICaller.OnDoneGameSS += ScreenshotStatistic;
        APICaller.OnDoneMenuSS += ScreenshotStatistic;
    }

    private void OnDestroy()
    {
        // Removes exactly the handlers added in Awake.
        AreaManager.OnChangeArea -= GetArea;
        GameStateManager.OnGameInGame -= TimesPlayedStatistic;
        GameStateManager.OnGameInGame -= ResetPerRunStatistics;
        JumpInputs.OnJump -= JumpStatistic;
        JumpMotor.OnLand -= ResetPerJumpStatistics;
        SpinInputs.OnSpin -= SpinStatistic;
        LandingJudger.OnLanding -= LandingStatistic;
        LandingCheckpointChecker.OnCheckpointPass -= CheckpointReachStatistic;
        LandingGoalChecker.OnGoalPass -= GoalReachStatistic;
        JumpMotor.OnPitfallHit -= PitfallFallStatistic;
        DogeParty.OnDogePartyRevive -= ReviveStatistic;
        APICaller.OnAdDone -= AdWatchStatistic;
        Collectible.OnGetCollectible -= CoinCollectStatistic;
        EnemyBopping.OnPlayerBopEnemy -= EnemyBopStatistic;
        EnemyBopping.OnEnemyBopPlayer -= BopByEnemyStatistic;
        DogeParty.OnDogeHit -= SquadMemberDeathStatistic;
        DogeParty.OnDogePartyLose -= SquadDeathStatistic;
        Hazard.OnHit -= HazardHitStatistic;
        Trampoline.OnTrampolineHit -= TrampolineJumpStatistic;
        DailyReward.OnClaimDailyReward -= DailyRewardCollectStatistic;
        GameStateManager.OnGameEnd -= ScoreCollectStatistic;
        GameStateManager.OnGameEnd -= StepCountStatistic;
        LandingJudger.OnSubIslandLanding -= GetStep;
        PowerUpUIManager.OnPurchasePowerUp -= TimesBuyPowerupStatistic;
        HigherLowerGameController.OnBetWin -= HigherLowerWinStatistic;
        HigherLowerGameController.OnBetLose -= HigherLowerLoseStatistic;
        RateUIManager.OnRate -= RateStatistic;
        CashShopUIManager.OnPurchase -= CashShopStatistic;
        GameStateManager.OnPickFirstChar -= FirstCharStatistic;
        DogeDataManager.OnUnlockChar -= UnlockCharStatistic;
        DogeDataManager.OnUnlockCharCat -= UnlockCharCatStatistic;
        DogeDataManager.OnUnlockCharDoge -= UnlockCharDogeStatistic;
        AreaShopUIManager.OnPurchaseArea -= PurchaseAreaStatistic;
        PowerUpUIManager.OnPurchaseSpecificPowerUp -= PowerupUseStatistic;
        GameStateManager.OnAdRevive -= AdReviveStatistic;
        APICaller.OnDoneGameSS -= ScreenshotStatistic;
        APICaller.OnDoneMenuSS -= ScreenshotStatistic;
    }

    #region FileMaster
    /// <summary>
    /// Registers a copy; later writes to the entry's copyKey are mirrored under saveKey + copyKey.
    /// Adding the same pair twice makes each write count twice in that copy.
    /// </summary>
    public void AddTemporaryStatistic(TemporaryStatistic data)
    {
        temporaryStatistic.Add(data);
    }

    public void DeleteTemporaryStatistic(string statisticKey)
    {
        // Walks backwards so RemoveAt does not shift entries not yet visited; every entry whose
        // saveKey + copyKey equals the key is removed, along with the stored copy and its _Done
        // key.
        for (int i = temporaryStatistic.Count - 1; i >= 0; i--)
        {
            if ((temporaryStatistic[i].saveKey + temporaryStatistic[i].copyKey).Equals(statisticKey))
            {
                PlayerPrefs.DeleteKey(statisticKey);
                PlayerPrefs.DeleteKey(statisticKey + "_Done");
                temporaryStatistic.RemoveAt(i);
            }
        }
    }

    public void ClearTemporaryStatistics()
    {
        // Deletes each copy's stored value and its saveKey + copyKey + _Done key before dropping
        // the entry.
        for (int i = temporaryStatistic.Count - 1; i >= 0; i--)
        {
            string tempKey = temporaryStatistic[i].saveKey + temporaryStatistic[i].copyKey;
            PlayerPrefs.DeleteKey(tempKey);
            PlayerPrefs.DeleteKey(tempKey + "_Done");
            temporaryStatistic.RemoveAt(i);
        }

        temporaryStatistic = new List<TemporaryStatistic>();
    }
    #endregion

    public int GetRandomMissionDataIndex()
    {
        // The integer overload excludes the upper bound, so the result indexes missionData
        // whenever it is non-empty.
        return Random.Range(0, missionData.Length);
    }

    void GetArea(AreaData data)
    {
        areaData = data;
    }

    /// <summary>
    /// Core write path. Example: a stored 9,999,998 plus a value of 5 gives 10,000,003, clamped to
    /// 9,999,999; with reset true the stored count becomes the clamped value itself, which is how
    /// the Clear methods write 0.
    /// </summary>
    void SetStatistic(string type, string category, int value = 1, bool reset = false)
    {
        string key = type + "_" + category;
        int clampedValue = Mathf.Clamp(value, -9999999, 9999999);
        int newValue = Mathf.Clamp(PlayerPrefs.GetInt(key, 0) + value, -9999999, 9999999);
        PlayerPrefs.SetInt(key, reset ? clampedValue : newValue);

        //Check if there are any temporary statistic to save
        for (int i = 0; i < temporaryStatistic.Count; i++)
        {
            // Copies keep their own running sums, so a copy registered mid-run starts from its own
            // stored value rather than the main count, while a reset writes the same clamped value
            // to both.
            if (key.Equals(temporaryStatistic[i].copyKey))
            {
                string tempKey = temporaryStatistic[i].saveKey + key;
                int tempValue = Mathf.Clamp(PlayerPrefs.GetInt(tempKey, 0) + value, -9999999, 9999999);
                PlayerPrefs.SetInt(tempKey, reset ? clampedValue : tempValue);
            }
        }

        // Runs after the stores so IsDone reads the new count.
        UpdateGoogleAchievements(type, category);

        if (OnStatisticUpdate != null)
        {
            // Listeners receive the raw value, not the clamped one.
            OnStatisticUpdate.Invoke(key, value, reset);
        }
    }

    /// <summary>
    /// Reads the same key SetStatistic writes; 0 if it was never written.
    /// </summary>
    public int GetStatistic(string type, string category)
    {
        return PlayerPrefs.GetInt(type + "_" + category, 0);
    }

    /// <summary>
    /// Only assets whose TypeToString and category match the written key are checked; for AnyArea
    /// assets TypeToString asks AreaManager for a name, so the match depends on what it returns.
    /// Once set, the _Done key blocks further activation, so each achievement is reported at most
    /// once while its flag exists.
    /// </summary>
    void UpdateGoogleAchievements(string type, string category)
    {
        for (int i = 0; i < achievementData.Length; i++)
        {
            if (achievementData[i].TypeToString() == type && achievementData[i].category == category)
            {
                if (!PlayerPrefs.HasKey(achievementData[i].name + "_Done"))
                {
                    if (achievementData[i].IsDone())
                    {
                        // The stored value does not matter; HasKey and IsDone test only that the
                        // key exists.
                        PlayerPrefs.SetInt(achievementData[i].name + "_Done", 0);

                        // Assets with a null, single-space or empty id are marked done locally but
                        // not sent to Google Play.
                        if (achievementData[i].id != null && achievementData[i].id != " " && achievementData[i].id != string.Empty)
                        {
                            AchievementsForGooglePlay.Instance.ActivateAchievement(achievementData[i].id);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Latching must come before the Clear calls, because once the Run counters are zeroed IsDone
    /// no longer sees the progress. Example: an asset with target 5 and Run_Jump at 6 gets its
    /// _Done key and stays done after Run_Jump returns to 0.
    /// </summary>
    void ResetPerRunStatistics()
    {
        for (int i = 0; i < achievementData.Length; i++)
        {
            if (achievementData[i].statisticType == StatisticCheckData.StatisticType.Run && achievementData[i].IsDone())
            {
                PlayerPrefs.SetInt(achievementData[i].name + "_Done", 0);
            }
        }

        // Missions are latched only through temporary copies: progress and done flag are read
        // under the copy's saveKey prefix, and only for missions whose key equals the copy's
        // copyKey.
        for (int p = 0; p < temporaryStatistic.Count; p++)
        {
            for (int i = 0; i < missionData.Length; i++)
            {
                if (missionData[i].statisticType == StatisticCheckData.StatisticType.Run && missionData[i].GetKey().Equals(temporaryStatistic[p].copyKey) && missionData[i].IsDone(temporaryStatistic[p].saveKey))
                {
                    PlayerPrefs.SetInt(temporaryStatistic[p].saveKey + missionData[i].name + "_Done", 0);
                }
            }
        }

        // Each Clear goes through SetStatistic with reset, so matching temporary copies are zeroed
        // too and listeners see reset as true.
        ClearJumpsPerRun();

        ClearSpinsPerRun();

        ClearPerfectSpinsPerRun();

        ClearGoodLandingPerRun();
        ClearBadLandingPerRun();

        ClearCheckpointReachPerRun();

        ClearGoalReachPerRun();

        ClearPitfallFallPerRun();

        ClearCoinCollectPerRun();

        ClearEnemyBopPerRun();

        ClearBopByEnemyPerRun();

        ClearTrampolineJumpPerRun();

        ClearScoreCollectPerRun();
        ClearEndlessScoreCollectPerRun();

        ClearStepCountPerRun();
    }

    /// <summary>
    /// Same latch-then-clear sequence as ResetPerRunStatistics, applied to Jump-type assets; the
    /// float argument from OnLand is ignored.
    /// </summary>
    void ResetPerJumpStatistics(float a)
    {
        for (int i = 0; i < achievementData.Length; i++)
        {
            if (achievementData[i].statisticType == StatisticCheckData.StatisticType.Jump && achievementData[i].IsDone())
            {
                PlayerPrefs.SetInt(achievementData[i].name + "_Done", 0);
            }
        }

        for (int p = 0; p < temporaryStatistic.Count; p++)
        {
            for (int i = 0; i < missionData.Length; i++)
            {
                if (missionData[i].statisticType == StatisticCheckData.StatisticType.Jump && missionData[i].GetKey().Equals(temporaryStatistic[p].copyKey) && missionData[i].IsDone(temporaryStatistic[p].saveKey))
                {
                    PlayerPrefs.SetInt(temporaryStatistic[p].saveKey + missionData[i].name + "_Done", 0);
                }
            }
        }

        ClearSpinsPerJump();

        ClearPerfectSpinsPerJump();

        ClearCoinCollectPerJump();

        ClearEnemyBopPerJump();

        ClearTrampolineJumpPerJump();
    }

    void TimesPlayedStatistic()
    {
        TimesPlayedTotal();
        // Throws if no area has been reported yet, as does every handler that reads areaData.name.
        TimesPlayedPerArea(areaData.name);
    }

    void TimesPlayedTotal()
    {
        SetStatistic("Total", "TimesPlayed");
    }

    void TimesPlayedPerArea(string areaName)
    {
        SetStatistic("Area_" + areaName, "TimesPlayed");
    }

    /// <summary>
    /// Each jump adds 1 to the total, current-area and current-run counters; there is no per-jump
    /// counter for jumps.
    /// </summary>
    void JumpStatistic(float a)
    {
        JumpsTotal();
        JumpsPerArea(areaData.name);

        JumpsPerRun();
    }

    void JumpsTotal()
    {
        SetStatistic("Total", "Jump");
    }

    void JumpsPerArea(string areaName)
    {
        SetStatistic("Area_" + areaName, "Jump");
    }

    void JumpsPerRun()
    {
        SetStatistic("Run", "Jump");
    }

    void ClearJumpsPerRun()
    {
        // Writes 0 through the reset path rather than deleting the key, so the key keeps existing.
        SetStatistic("Run", "Jump", 0, true);
    }

    /// <summary>
    /// A perfect spin counts both as a PerfectSpin and as an ordinary Spin, at all four levels.
    /// </summary>
    void SpinStatistic(bool perfectSpin)
    {
        if (perfectSpin)
        {
            PerfectSpinsTotal();
            PerfectSpinsPerArea(areaData.name);

            PerfectSpinsPerRun();

            PerfectSpinsPerJump();
        }

        SpinsTotal();
        SpinsPerArea(areaData.name);

        SpinsPerRun();

        SpinsPerJump();
    }

    void SpinsTotal()
    {
        SetStatistic("Total", "Spin");
    }

    void SpinsPerArea(string areaName)
    {
        SetStatistic("Area_" + areaName, "Spin");
    }

    void SpinsPerRun()
    {
        SetStatistic("Run", "Spin");
    }

    void SpinsPerJump()
    {
        SetStatistic("Jump", "Spin");
    }

    void ClearSpinsPerRun()
    {
        SetStatistic("Run", "Spin", 0, true);
    }

    void ClearSpinsPerJump()
    {
        SetStatistic("Jump", "Spin", 0, true);
    }

    void PerfectSpinsTotal()
    {
        SetStatistic("Total", "PerfectSpin");
    }

    void PerfectSpinsPerArea(string areaName)
    {
        SetStatistic("Area_" + areaName, "PerfectSpin");
    }

    void PerfectSpinsPerRun()
    {
        SetStatistic("Run", "PerfectSpin");
    }

    void PerfectSpinsPerJump()
    {
        SetStatistic("Jump", "PerfectSpin");
    }

    void ClearPerfectSpinsPerRun()
    {
        SetStatistic("Run", "PerfectSpin", 0, true);
    }

    void ClearPerfectSpinsPerJump()
    {
        SetStatistic("Jump", "PerfectSpin", 0, true);
    }

    /// <summary>
    /// Every landing type other than Success counts as a bad landing.
    /// </summary>
    void LandingStatistic(LandingJudger.LandingType landing)
    {
        if (landing == LandingJudger.LandingType.Success)
        {
            GoodLandingTotal();
            GoodLandingPerArea(areaData.name);

            GoodLandingPerRun();
        }
        else
        {
            BadLandingTotal();
            BadLandingPerArea(areaData.name);

            BadLandingPerRun();
        }
    }

    void GoodLandingTotal()
    {
        SetStatistic("Total", "GoodLanding");
    }

    void GoodLandingPerArea(string areaName)
    {
        SetStatistic("Area_" + areaName, "GoodLanding");
    }

    void GoodLandingPerRun()
    {
        SetStatistic("Run", "GoodLanding");
    }

    void ClearGoodLandingPerRun()
    {
        SetStatistic("Run", "GoodLanding", 0, true);
    }

    void BadLandingTotal()
    {
        SetStatistic("Total", "BadLanding");
    }

    void BadLandingPerArea(string areaName)
    {
        SetStatistic("Area_" + areaName, "BadLanding");
    }

    void BadLandingPerRun()
    {
        SetStatistic("Run", "BadLanding");
    }

    void ClearBadLandingPerRun()
    {
        SetStatistic("Run", "BadLanding", 0, true);
    }

    /// <summary>
    /// The checkpoint arguments are ignored; each pass adds 1.
    /// </summary>
    void CheckpointReachStatistic(int a, int b, int c)
    {
        CheckpointReachTotal();
        CheckpointReachPerArea(areaData.name);

        CheckpointReachPerRun();
    }

    void CheckpointReachTotal()
    {
        SetStatistic("Total", "CheckpointReach");
    }

    void CheckpointReachPerArea(string areaName)
    {
        SetStatistic("Area_" + areaName, "CheckpointReach");
    }

    void CheckpointReachPerRun()
    {
        SetStatistic("Run", "CheckpointReach");
    }

    void ClearCheckpointReachPerRun()
    {
        SetStatistic("Run", "CheckpointReach", 0, true);
    }

    void GoalReachStatistic()
    {
        GoalReachTotal();
        GoalReachPerArea(areaData.name);

        GoalReachPerRun();
    }

    void GoalReachTotal()
    {
        SetStatistic("Total", "GoalReach");
    }

    void GoalReachPerArea(string areaName)
    {
        SetStatistic("Area_" + areaName, "GoalReach");
    }

    void GoalReachPerRun()
    {
        SetStatistic("Run", "GoalReach");
    }

    void ClearGoalReachPerRun()
    {
        SetStatistic("Run", "GoalReach", 0, true);
    }

    void PitfallFallStatistic()
    {
        PitfallFallTotal();
        PitfallFallPerArea(areaData.name);

        PitfallFallPerRun();
    }

    void PitfallFallTotal()
    {
        SetStatistic("Total", "PitfallFall");
    }

    void PitfallFallPerArea(string areaName)
    {
        SetStatistic("Area_" + areaName, "PitfallFall");
    }

    void PitfallFallPerRun()
    {
        SetStatistic("Run", "PitfallFall");
    }

    void ClearPitfallFallPerRun()
    {
        SetStatistic("Run", "PitfallFall", 0, true);
    }

    void ReviveStatistic()
    {
        ReviveTotal();
    }

    void ReviveTotal()
    {
        SetStatistic("Total", "Revive");
    }

    void AdWatchStatistic()
    {
        AdWatchTotal();
    }

    void AdWatchTotal()
    {
        SetStatistic("Total", "AdWatch");
    }

    /// <summary>
    /// Adds the coin amount rather than 1, and ignores the points argument. Example: a pickup worth
    /// 3 coins adds 3 to the total, area, run and jump counters.
    /// </summary>
    void CoinCollectStatistic(int coins, int points)
    {
        CoinCollectTotal(coins);
        CoinCollectPerArea(coins, areaData.name);

        CoinCollectPerRun(coins);

        CoinCollectPerJump(coins);
    }

    void CoinCollectTotal(int value)
    {
        SetStatistic("Total", "CoinCollect", value);
    }

    void CoinCollectPerArea(int value, string areaName)
    {
        SetStatistic("Area_" + areaName, "CoinCollect", value);
    }

    void CoinCollectPerRun(int value)
    {
        SetStatistic("Run", "CoinCollect", value);
    }

    void CoinCollectPerJump(int value)
    {
        SetStatistic("Jump", "CoinCollect", value);
    }

    void ClearCoinCollectPerRun()
    {
        SetStatistic("Run", "CoinCollect", 0, true);
    }

    void ClearCoinCollectPerJump()
    {
        SetStatistic("Jump", "CoinCollect", 0, true);
    }

    void EnemyBopStatistic(int a)
    {
        EnemyBopTotal();
        EnemyBopPerArea(areaData.name);

        EnemyBopPerRun();

        EnemyBopPerJump();
    }

    void EnemyBopTotal()
    {
        SetStatistic("Total", "EnemyBop");
    }

    void EnemyBopPerArea(string areaName)
    {
        SetStatistic("Area_" + areaName, "EnemyBop");
    }

    void EnemyBopPerRun()
    {
        SetStatistic("Run", "EnemyBop");
    }

    void EnemyBopPerJump()
    {
        SetStatistic("Jump", "EnemyBop");
    }

    void ClearEnemyBopPerRun()
    {
        SetStatistic("Run", "EnemyBop", 0, true);
    }

    void ClearEnemyBopPerJump()
    {
        SetStatistic("Jump", "EnemyBop", 0, true);
    }

    /// <summary>
    /// Counts being bopped whatever the flag says; this one has no per-jump counter.
    /// </summary>
    void BopByEnemyStatistic(bool a)
    {
        BopByEnemyTotal();
        BopByEnemyPerArea(areaData.name);
        BopByEnemyPerRun();
    }

    void BopByEnemyTotal()
    {
        SetStatistic("Total", "BopByEnemy");
    }

    void BopByEnemyPerArea(string areaName)
    {
        SetStatistic("Area_" + areaName, "BopByEnemy");
    }

    void BopByEnemyPerRun()
    {
        SetStatistic("Run", "BopByEnemy");
    }

    void ClearBopByEnemyPerRun()
    {
        SetStatistic("Run", "BopByEnemy", 0, true);
    }

    /// <summary>
    /// Squad member deaths, squad deaths and hazard hits have only total and per-area counters, so
    /// the run and jump resets never touch them.
    /// </summary>
    void SquadMemberDeathStatistic(int a, bool b)
    {
        SquadMemberDeathTotal();
        SquadMemberDeathPerArea(areaData.name);
    }

    void SquadMemberDeathTotal()
    {
        SetStatistic("Total", "SquadMemberDeath");
    }

    void SquadMemberDeathPerArea(string areaName)
    {
        SetStatistic("Area_" + areaName, "SquadMemberDeath");
    }

    void SquadDeathStatistic()
    {
        SquadDeathTotal();
        SquadDeathPerArea(areaData.name);
    }

    void SquadDeathTotal()
    {
        SetStatistic("Total", "SquadDeath");
    }

    void SquadDeathPerArea(string areaName)
    {
        SetStatistic("Area_" + areaName, "SquadDeath");
    }

    void HazardHitStatistic()
    {
        HazardHitTotal();
        HazardHitPerArea(areaData.name);
    }

    void HazardHitTotal()
    {
        SetStatistic("Total", "HazardHit");
    }

    void HazardHitPerArea(string areaName)
    {
        SetStatistic("Area_" + areaName, "HazardHit");
    }

    void TrampolineJumpStatistic()
    {
        TrampolineJumpTotal();
        TrampolineJumpPerArea(areaData.name);

        TrampolineJumpPerRun();

        TrampolineJumpPerJump();
    }

    void TrampolineJumpTotal()
    {
        SetStatistic("Total", "TrampolineJump");
    }

    void TrampolineJumpPerArea(string areaName)
    {
        SetStatistic("Area_" + areaName, "TrampolineJump");
    }

    void TrampolineJumpPerRun()
    {
        SetStatistic("Run", "TrampolineJump");
    }

    void TrampolineJumpPerJump()
    {
        SetStatistic("Jump", "TrampolineJump");
    }

    void ClearTrampolineJumpPerRun()
    {
        SetStatistic("Run", "TrampolineJump", 0, true);
    }

    void ClearTrampolineJumpPerJump()
    {
        SetStatistic("Jump", "TrampolineJump", 0, true);
    }

    void DailyRewardCollectStatistic()
    {
        DailyRewardCollectTotal();
    }

    void DailyRewardCollectTotal()
    {
        SetStatistic("Total", "DailyRewardCollect");
    }

    void HigherLowerWinStatistic(int streak)
    {
        HigherLowerWinTotal();

        HigherLowerStreakTotal(streak);
    }

    void HigherLowerLoseStatistic()
    {
        HigherLowerLoseTotal();
    }

    void HigherLowerWinTotal()
    {
        SetStatistic("Total", "HigherLowerWin");
    }

    /// <summary>
    /// Uses the reset path, so the stored value is the latest streak reported rather than a sum.
    /// Example: a stored 5 and a win with streak 2 leaves 2.
    /// </summary>
    void HigherLowerStreakTotal(int value)
    {
        SetStatistic("Total", "HigherLowerStreak", value, true);
    }

    void HigherLowerLoseTotal()
    {
        SetStatistic("Total", "HigherLowerLose");
    }

    /// <summary>
    /// Adds the value stored under Score at game end. When the current area has an _Completed key,
    /// the same score is also added to the EndlessScoreCollect counters, so a completed area's
    /// score counts in both families.
    /// </summary>
    void ScoreCollectStatistic()
    {
        if (PlayerPrefs.HasKey(areaData.name + "_Completed"))
        {
            EndlessScoreCollectTotal();
            EndlessScoreCollectPerArea(areaData.name);

            EndlessScoreCollectPerRun();
        }

        ScoreCollectTotal();
        ScoreCollectPerArea(areaData.name);

        ScoreCollectPerRun();
    }

    void ScoreCollectTotal()
    {
        SetStatistic("Total", "ScoreCollect", PlayerPrefs.GetInt("Score", 0));
    }

    void ScoreCollectPerArea(string areaName)
    {
        SetStatistic("Area_" + areaName, "ScoreCollect", PlayerPrefs.GetInt("Score", 0));
    }

    void ScoreCollectPerRun()
    {
        SetStatistic("Run", "ScoreCollect", PlayerPrefs.GetInt("Score", 0));
    }

    void ClearScoreCollectPerRun()
    {
        SetStatistic("Run", "ScoreCollect", 0, true);
    }

    void EndlessScoreCollectTotal()
    {
        SetStatistic("Total", "EndlessScoreCollect", PlayerPrefs.GetInt("Score", 0));
    }

    void EndlessScoreCollectPerArea(string areaName)
    {
        SetStatistic("Area_" + areaName, "EndlessScoreCollect", PlayerPrefs.GetInt("Score", 0));
    }

    void EndlessScoreCollectPerRun()
    {
        SetStatistic("Run", "EndlessScoreCollect", PlayerPrefs.GetInt("Score", 0));
    }

    void ClearEndlessScoreCollectPerRun()
    {
        SetStatistic("Run", "EndlessScoreCollect", 0, true);
    }

    void GetStep(int step, int a, int b)
    {
        // Overwritten on each landing, so only the last step of the run is kept.
        curStep = step;
    }

    /// <summary>
    /// Adds the last recorded step once per game end, then zeroes it so a run with no sub-island
    /// landings adds 0. Example: a last landing at step 7 adds 7 to the total, area and run
    /// StepCount.
    /// </summary>
    void StepCountStatistic()
    {
        StepCountTotal(curStep);
        StepCountPerArea(curStep, areaData.name);

        StepCountPerRun(curStep);
        curStep = 0;
    }

    void StepCountTotal(int value)
    {
        SetStatistic("Total", "StepCount", value);
    }

    void StepCountPerArea(int value, string areaName)
    {
        SetStatistic("Area_" + areaName, "StepCount", value);
    }

    void StepCountPerRun(int value)
    {
        SetStatistic("Run", "StepCount", value);
    }

    void ClearStepCountPerRun()
    {
        SetStatistic("Run", "StepCount", 0, true);
    }

    void TimesBuyPowerupStatistic()
    {
        TimesBuyPowerupTotal();
    }

    void TimesBuyPowerupTotal()
    {
        SetStatistic("Total", "TimesBuyPowerup");
    }

    void RateStatistic()
    {
        RateTotal();
    }

    void RateTotal()
    {
        // The reset path stores 1, so repeated rating keeps the count at 1.
        SetStatistic("Total", "Rate", 1, true);
    }

    /// <summary>
    /// The purchase arguments are ignored; each purchase adds 1.
    /// </summary>
    void CashShopStatistic(string iapType, float currency)
    {
        CashShopTotal();
    }

    void CashShopTotal()
    {
        SetStatistic("Total", "CashShop");
    }

    void FirstCharStatistic()
    {
        SetStatistic("Total", "FirstChar");
    }

    void UnlockCharStatistic()
    {
        SetStatistic("Total", "UnlockChar");
    }

    void UnlockCharCatStatistic()
    {
        SetStatistic("Total", "UnlockCharCat");
    }

    void UnlockCharDogeStatistic()
    {
        SetStatistic("Total", "UnlockCharDoge");
    }

    void PurchaseAreaStatistic()
    {
        SetStatistic("Total", "PurchaseArea");
    }

    /// <summary>
    /// The power-up type becomes part of the category, giving one key per type, such as
    /// Total_PowerupUse_ followed by the type.
    /// </summary>
    void PowerupUseStatistic(string type)
    {
        SetStatistic("Total", "PowerupUse_" + type);
    }

    void AdReviveStatistic()
    {
        SetStatistic("Total", "AdRevive");
    }

    void ScreenshotStatistic()
    {
        SetStatistic("Total", "Screenshot");
    }
}
