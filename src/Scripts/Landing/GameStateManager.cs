/*
 * Drives the game's screen flow and end-of-run results. Public methods called from buttons switch
 * which canvases are enabled and raise static events that other components listen to. Handlers
 * subscribed in Awake track the current area, the step count reached and the step at which each
 * party member was hit. When the goal is passed, the timer finishes or the party loses, a
 * coroutine waits, raises OnGameEnd, fills the end screen and animates score and progress before
 * offering revive or restart. Progress, party deaths, the first-character choice, unlocks and a
 * per-area high score list are all kept in PlayerPrefs.
 */
using Facebook.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using MEC;

using Random = UnityEngine.Random;

public class GameStateManager : MonoBehaviour {
    /// <summary>
    /// Set in Awake to the most recent instance.
    /// </summary>
    public static GameStateManager i;

    public delegate void OnGameInGameEvent();
    public static OnGameInGameEvent OnGameInGame;
    public delegate void OnGameNotInGameEvent();
    public static OnGameNotInGameEvent OnGameNotInGame;
    public delegate void OnSwitchMenuEvent();
    public static OnSwitchMenuEvent OnSwitchMenu;
    public static event Action<string> OnMenuChange;
    public delegate void OnGameEndEvent();
    public static OnGameEndEvent OnGameEnd;
    public delegate void OnSaveHighScoreEvent();
    public static OnSaveHighScoreEvent OnSaveHighScore;
    public delegate void OnPickFirstCharEvent();
    public static OnPickFirstCharEvent OnPickFirstChar;

    public static event Action OnStartStart;
    public delegate void OnAdReviveEvent();
    public static OnAdReviveEvent OnAdRevive;

    /// <summary>
    /// Area from the latest AreaManager.OnChangeArea. _EndGame and the high score methods read its
    /// name, steps, checkpoints and rewards, so it must be set before a run ends.
    /// </summary>
    private AreaData area;
    public DogeParty dogeParty;

    [Header("Game End UI")] public int revivePrice = 40;

    private string gameOverDialogue = "Game Over!";
    private string areaCompleteDialogue = "Area Complete!";
    private string reviveContinueText = "Continue?";
    private string restartContinueText = "Play again?";

    [Header("Canvas List")] public Canvas start;
    public Canvas end, ingame, firstChar, genericShop, areaShop, squadShop, powerUpShop, reward, rate, shareToFB, mission,
        achievement, leaderboard, settings, cashStore, shopSubmenu, statsSubmenu, menuSSMenu, menuSSMenuBG;

    [Space(10)] public Slider progressBar;
    /// <summary>
    /// Step count from the latest sub-island landing. StartGame sets it to 0 or to a preserved
    /// value, and SaveDogeDeath records it as the step at which a member was hit.
    /// </summary>
    private int totalStep;
    public Image mainDogeProgressIcon;
    public Image[] memberDogeProgressIcon;
    public Image goalProgressIcon;
    public Image[] checkpointProgressIcon;

    [Space(10)] public TMP_Text gameStateText, scoreText;
    public GameObject highScoreLabel;

    public TMP_Text continueText;
    public GameObject[] reviveObjects, restartObjects;
    public GameObject closeGameEndBtn, ssEndBtn;
    /// <summary>
    /// Set once a revive has been used this run, so the next loss offers restart instead of another
    /// revive. Cleared whenever a run starts or a menu is shown.
    /// </summary>
    private bool didRevive;

    public bool canRate = true;
    
    private void Awake() {
        i = this;

        // Runs before the subscriptions so death steps left from an earlier session don't pin
        // member icons on the next end screen. It needs dogeParty already assigned.
        RemoveDogeDeath();

        AreaManager.OnChangeArea += GetArea;
        LandingJudger.OnSubIslandLanding += GetStep;
        LandingGoalChecker.OnGoalPass += EndGame;
        DogeParty.OnDogeHit += SaveDogeDeath;
        DogeParty.OnDogePartyLose += LoseGame;
        CheckpointPowerup.OnPurchase += PreserveTotalStep;
        AreaShopUIManager.OnSelectArea += ResetPreserveTotalStep;
        ChristmasTimer.OnChristmasTimeDone += EndGame;
    }

    void Start() {
        // Only the presence of the GotFirstChar key matters (PickFirstChar stores 0), so a first
        // launch or a wiped save shows the first-character canvas instead of the start menu.
        if (!PlayerPrefs.HasKey("GotFirstChar")) {
            FirstCharChoice();
        }
        else {
            StartStart();
        }
    }

    public void ResetLife() {
        // Wipes every saved key, including Coins, scores, unlocks and GotFirstChar, then returns
        // to the first-character choice.
        PlayerPrefs.DeleteAll();
        FirstCharChoice();
    }
    
    public void _SetState(bool inGame) {
        SetState(inGame);
    }
    
    /// <summary>
    /// Raises at most one of the two state events; nothing happens if the matching event has no
    /// listeners.
    /// </summary>
    private void SetState(bool inGame) {
        if (inGame && OnGameInGame != null)
            OnGameInGame();
        else if (!inGame && OnGameNotInGame != null)
            OnGameNotInGame();
    }
    
    private void GetArea(AreaData newArea) {
        area = newArea;
    }
    
    /// <summary>
    /// Only the first argument is kept; the other two values are ignored here.
    /// </summary>
    private void GetStep(int step, int a, int b) {
        totalStep = step;
    }
    /// <summary>
    /// Saves the current step when a checkpoint powerup is bought. StartGame consumes it so the
    /// next run begins there. EndGame and selecting an area discard it, while LoseGame leaves it in
    /// place.
    /// </summary>
    private void PreserveTotalStep() {
        PlayerPrefs.SetInt("GameState_PreserveTotalStep", totalStep);
    }
    private void ResetPreserveTotalStep() {
        PlayerPrefs.DeleteKey("GameState_PreserveTotalStep");
    }
    
    private void SaveDogeDeath(int dogeNumber, bool a) {
        // Indices from GetMaxMembers() - 1 upward are not recorded. For a lower index the current
        // step is stored; for example, member 1 hit at step 37 saves PartyDeath_1 = 37, and the
        // end screen stops that member's icon there.
        if (dogeNumber >= dogeParty.GetMaxMembers() - 1)
            return;
        
        PlayerPrefs.SetInt("PartyDeath_" + dogeNumber, totalStep);
    }
    private void RemoveDogeDeath() {
        // Clears PartyDeath_0 up to PartyDeath_(GetMaxMembers() - 1); called in Awake and again
        // once the end-screen animation has used them.
        for (int i = 0; i < dogeParty.GetMaxMembers(); i++) {
            PlayerPrefs.DeleteKey("PartyDeath_" + i);
        }
    }
    
    private void FirstCharChoice() {
        firstChar.enabled = true;
        settings.enabled = false;
    }

    public void PickFirstChar() {
        PlayerPrefs.SetInt("GotFirstChar", 0);
        if (OnPickFirstChar != null)
            OnPickFirstChar();
    }

    public void StartGame() {
        if (OnSwitchMenu != null)
            OnSwitchMenu();
        
        SetState(true);

        firstChar.enabled = false;
        start.enabled = false;
        end.enabled = false;
        ingame.enabled = true;

        for (int i = 0; i < reviveObjects.Length; i++) {
            reviveObjects[i].SetActive(false);
        }
        for (int i = 0; i < restartObjects.Length; i++) {
            restartObjects[i].SetActive(false);
        }
        didRevive = false;

        // A preserved step is used once: it seeds totalStep and is deleted, so only the next run
        // starts from it.
        if (!PlayerPrefs.HasKey("GameState_PreserveTotalStep"))
            totalStep = 0;
        else {
            totalStep = PlayerPrefs.GetInt("GameState_PreserveTotalStep");
            PlayerPrefs.DeleteKey("GameState_PreserveTotalStep");
        }
    }

    /// <summary>
    /// Win path: the preserved step is dropped so the area starts from 0 next time, and the end
    /// screen is filled with no revive offer.
    /// </summary>
    public void EndGame() {
        PlayerPrefs.DeleteKey("GameState_PreserveTotalStep");
        
        gameStateText.text = areaCompleteDialogue;

        Timing.RunCoroutine(_EndGame(false, true));
    }

    /// <summary>
    /// Loss path: a revive is offered unless one was already used this run.
    /// </summary>
    public void LoseGame() {
        gameStateText.text = gameOverDialogue;
        
        Timing.RunCoroutine(_EndGame(true, false));
    }

    private IEnumerator<float> _EndGame(bool showRevive, bool isWin) {
        // The 0.75 s wait runs before OnGameEnd, so listeners and the end canvas react a moment
        // after the goal, timer or loss event.
        yield return Timing.WaitForSeconds(0.75f);
        
        if (OnGameEnd != null)
            OnGameEnd();

        start.enabled = false;

        int stepsTotal = area.steps;
        // When the area has its _Completed key and the EndlessTerrain key exists, the total
        // becomes 9999999, so 500 steps fill the bar to only about 0.00005. Otherwise a 200-step
        // area with totalStep 50 fills it to 0.25.
        if (PlayerPrefs.HasKey(area.name + "_Completed") && PlayerPrefs.HasKey("EndlessTerrain"))
            stepsTotal = 9999999;

        scoreText.text = "0";
        progressBar.value = 0f;
        DogeData[] partyData = dogeParty.GetParty();

        // The last party entry is shown on the main icon. Member icon i shows party entry i only
        // while a later entry exists, so a party of 3 fills member icons 0 and 1 and makes the
        // rest transparent. All member icons start stacked on the main icon.
        mainDogeProgressIcon.sprite = partyData[partyData.Length - 1].icon;
        mainDogeProgressIcon.color = Color.white;
        
        for (int i = 0; i < memberDogeProgressIcon.Length; i++) {
            if (partyData.Length > i + 1) {
                memberDogeProgressIcon[i].sprite = partyData[i].icon;
                memberDogeProgressIcon[i].color = Color.white;
            }
            else {
                memberDogeProgressIcon[i].sprite = null;
                memberDogeProgressIcon[i].color = new Color(1, 1, 1, 0);
            }
            memberDogeProgressIcon[i].transform.localPosition = mainDogeProgressIcon.transform.localPosition;
        }

        // Each checkpoint gets a random icon from the area's set. The bar is set to that
        // checkpoint's fraction before the main icon's position is copied, so the checkpoint icon
        // lands where the fill reaches it; this relies on the main icon moving with the bar's
        // value. Unused checkpoint icons are hidden at the start.
        for (int i = 0; i < checkpointProgressIcon.Length; i++) {
            if (area.checkpointSteps.Count > i) {
                checkpointProgressIcon[i].sprite = area.checkpointIcons[Random.Range(0, area.checkpointIcons.Length)];
                progressBar.value = Mathf.InverseLerp(0f, stepsTotal, area.checkpointSteps[i]);
                checkpointProgressIcon[i].color = Color.white;
            }
            else {
                checkpointProgressIcon[i].sprite = null;
                progressBar.value = 0f;
                checkpointProgressIcon[i].color = new Color(1, 1, 1, 0);
            }
            checkpointProgressIcon[i].transform.localPosition = mainDogeProgressIcon.transform.localPosition;
        }
        // Reset so the count-up below starts from an empty bar.
        progressBar.value = 0f;

        // If the area has no character reward, or it is already unlocked, the goal shows the
        // generic end reward. Otherwise it shows the character, and only a win writes the
        // _Unlocked key, so a loss still previews the character.
        if (area.charaUnlockReward == null || PlayerPrefs.HasKey(area.charaUnlockReward.name + "_Unlocked")) {
            goalProgressIcon.sprite = area.endRewardIcon;
        }
        else {
            goalProgressIcon.sprite = area.charaUnlockReward.icon;

            if (isWin && area.charaUnlockReward != null) {
                PlayerPrefs.SetInt(area.charaUnlockReward.name + "_Unlocked", 0);
            }
        }

        goalProgressIcon.color = Color.white;

        // Every end-screen control stays hidden while the count-up plays and is re-shown once it
        // finishes.
        highScoreLabel.SetActive(false);
        for (int i = 0; i < reviveObjects.Length; i++) {
            reviveObjects[i].SetActive(false);
        }
        for (int i = 0; i < restartObjects.Length; i++) {
            restartObjects[i].SetActive(false);
        }
        closeGameEndBtn.SetActive(false);
        ssEndBtn.SetActive(false);
        end.enabled = true;
        
        float lerpSpd = 2.2f,
            curLerp = 0f;
        
        // Score is read from PlayerPrefs, so it must already be written when this point is
        // reached.
        int actualScore = PlayerPrefs.GetInt("Score", 0);
        float actualProgress = Mathf.InverseLerp(0f, stepsTotal, totalStep);

        yield return Timing.WaitForSeconds(0.5f);

        // curLerp rises by 2.2 per second of Timing.DeltaTime, so the score and bar fill over
        // about 0.45 s of frames, clamped so the last pass reaches exactly 1.
        while (curLerp < 1f) {
            curLerp = Mathf.Clamp(curLerp + Timing.DeltaTime * lerpSpd, 0f, 1f);

            scoreText.text = Mathf.Lerp(0, actualScore, curLerp).ToString("#####0");
            progressBar.value = Mathf.Lerp(0, actualProgress, curLerp);

            for (int i = 0; i < memberDogeProgressIcon.Length; i++) {
                if (memberDogeProgressIcon[i].sprite != null) {
                    // A member with a saved death step stays pinned once the bar passes that step:
                    // the bar is set to the death fraction, the main icon's position is copied,
                    // and the shown value is restored in the same frame. Members with no death, or
                    // not yet reached, trail the main icon 5 units to the left for even indices
                    // and 5 to the right for odd ones.
                    if (PlayerPrefs.HasKey("PartyDeath_" + i) && progressBar.value >= Mathf.InverseLerp(0, stepsTotal, PlayerPrefs.GetInt("PartyDeath_" + i))) {
                        float shownProgress = progressBar.value;
                        progressBar.value = Mathf.InverseLerp(0f, stepsTotal, PlayerPrefs.GetInt("PartyDeath_" + i, 0));
                        memberDogeProgressIcon[i].transform.localPosition = mainDogeProgressIcon.transform.localPosition;
                        progressBar.value = shownProgress;
                    }
                    else {
                        float xOffset = i == 0 || i%2 == 0 ? -5 : 5;
                        Vector3 iconPos = mainDogeProgressIcon.transform.localPosition;
                        iconPos = new Vector3(iconPos.x + xOffset, iconPos.y, iconPos.z);
                        memberDogeProgressIcon[i].transform.localPosition = iconPos;
                    }
                }
            }

            yield return 0f;
        }

        // Death steps are cleared once used, then the final score and progress are written as the
        // resting state.
        RemoveDogeDeath();

        scoreText.text = actualScore.ToString("#####0");
        progressBar.value = actualProgress;
        
        yield return Timing.WaitForSeconds(0.5f);


        // IsHighestHighScore also pushes a new best to the area's leaderboard, so this check has
        // that side effect each time the end screen finishes.
        if (IsHighestHighScore()) {
            highScoreLabel.SetActive(true);
        }
        else {
            highScoreLabel.SetActive(false);
        }

        // A loss after a revive always lands on restart.
        if (didRevive) {
            showRevive = false;
        }

        // Only one group is active: the revive objects when a revive is offered, the restart
        // objects otherwise, with continueText worded to match.
        continueText.text = showRevive ? reviveContinueText : restartContinueText;
        for (int i = 0; i < reviveObjects.Length; i++) {
            reviveObjects[i].SetActive(showRevive);
        }
        for (int i = 0; i < restartObjects.Length; i++) {
            restartObjects[i].SetActive(!showRevive);
        }
        closeGameEndBtn.SetActive(true);
        ssEndBtn.SetActive(true);
    }

    bool IsHighestHighScore() {
        // The score counts as highest only if it exceeds slot 0; an empty slot 0 reads as -1, so
        // any non-negative score beats it. Area names outside the switch get no leaderboard update
        // but still return true. Nothing is saved here.
        if (PlayerPrefs.GetInt("Score", 0) > PlayerPrefs.GetInt("HighScore_" + area.name + "_" + 0, -1)) {
            switch (area.name) {
                case "Spring":
                    AchievementsForGooglePlay.Instance.UpdateLeaderBoard("LEADERBOARD_ID_SPRING", PlayerPrefs.GetInt("Score"));
                    break;
                case "Summer":
                    AchievementsForGooglePlay.Instance.UpdateLeaderBoard("LEADERBOARD_ID_SUMMER", PlayerPrefs.GetInt("Score"));
                    break;
                case "Autumn":
                    AchievementsForGooglePlay.Instance.UpdateLeaderBoard("LEADERBOARD_ID_AUTUMN", PlayerPrefs.GetInt("Score"));
                    break;
                case "Winter":
                    AchievementsForGooglePlay.Instance.UpdateLeaderBoard("LEADERBOARD_ID_WINTER", PlayerPrefs.GetInt("Score"));
                    break;
                case "Moscow":
                    AchievementsForGooglePlay.Instance.UpdateLeaderBoard("LEADERBOARD_ID_MOSCOW", PlayerPrefs.GetInt("Score"));
                    break;
                case "Bangkok":
                    AchievementsForGooglePlay.Instance.UpdateLeaderBoard("LEADERBOARD_ID_BANGKOK", PlayerPrefs.GetInt("Score"));
                    break;
                case "Manila":
                    AchievementsForGooglePlay.Instance.UpdateLeaderBoard("LEADERBOARD_ID_MANILA", PlayerPrefs.GetInt("Score"));
                    break;
                case "Tokyo":
                    AchievementsForGooglePlay.Instance.UpdateLeaderBoard("LEADERBOARD_ID_TOKYO", PlayerPrefs.GetInt("Score"));
                    break;
                case "Beijing":
                    AchievementsForGooglePlay.Instance.UpdateLeaderBoard("LEADERBOARD_ID_BEIJING", PlayerPrefs.GetInt("Score"));
                    break;
            }

            return true;
        }
        return false;
    }

    public void SaveHighscore() {
        InsertToHighScoreList(PlayerPrefs.GetInt("Score", 0));
    }
    
    /// <summary>
    /// Keeps a ranked list per area under HighScore_&lt;area&gt;_&lt;slot&gt;, with slot 0 the best
    /// and each slot holding the party ids used for that score.
    /// </summary>
    private void InsertToHighScoreList(int newScore) {
        bool inserted = false;

        int key = 0, carried = 0;
        int[] carriedParty = new int[dogeParty.GetMaxMembers()];
        // Slots 9 down to 0 are scanned, skipping each slot above 0 that is empty or that newScore
        // beats. The scan stops at slot 0 or at the first filled slot newScore doesn't beat; if
        // newScore is strictly lower, the insert goes one slot below, so ties land above the older
        // entry. Example: slots 100, 80, 50 and newScore 60 skip slots 9 to 2, stop at slot 1 (60
        // < 80) and insert at slot 2.
        for (int i = 9; i >= 0; i--) {
            if ((!PlayerPrefs.HasKey("HighScore_" + area.name + "_" + i) && i > 0) ||
                ((i > 0 && PlayerPrefs.HasKey("HighScore_" + area.name + "_" + i)) &&
                 newScore > PlayerPrefs.GetInt("HighScore_" + area.name + "_" + i, -1))
                ) {
                continue;
            }

            if (PlayerPrefs.HasKey("HighScore_" + area.name + "_" + i) &&
                newScore < PlayerPrefs.GetInt("HighScore_" + area.name + "_" + i, -1)) {
                i++;
            }

            key = i;
            // The displaced score (-1 if the slot was empty) and its party ids are kept to shift
            // down. The slot then gets the current Party_ ids for as many members as are unlocked,
            // clamped between 1 and the maximum.
            carried = PlayerPrefs.GetInt("HighScore_" + area.name + "_" + key, -1);
            
            PlayerPrefs.SetInt("HighScore_" + area.name + "_" + key, newScore);
            inserted = true;

            for (int p = 0; p < dogeParty.GetMaxMembers(); p++) {
                carriedParty[p] = PlayerPrefs.GetInt("HighScore_" + area.name + "_" + key + "_Party_" + p, -1);
            }

            for (int p = 0;
                p < Mathf.Clamp(DogeDataManager.i.GetTotalDogeUnlocks(false, DogeData.UnlockType.None), 1,
                    dogeParty.GetMaxMembers());
                p++) {
                PlayerPrefs.SetInt("HighScore_" + area.name + "_" + key + "_Party_" + p,
                    PlayerPrefs.GetInt("Party_" + p, -1));
            }

            break;
        }

        // Each following slot takes the carried entry and hands its own on. The shift stops once
        // an empty (-1) entry is carried, and whatever sat in slot 9 is dropped. Continuing the
        // example, 50 moves to slot 3 and the -1 read there ends the loop.
        for (int i = key + 1; inserted && i <= 9; i++) {
            int displacedScore = PlayerPrefs.GetInt("HighScore_" + area.name + "_" + i, -1);
            PlayerPrefs.SetInt("HighScore_" + area.name + "_" + i, carried);
            carried = displacedScore;

            int[] displacedParty = new int[carriedParty.Length];

            for (int p = 0; p < dogeParty.GetMaxMembers(); p++) {
                displacedParty[p] = PlayerPrefs.GetInt("HighScore_" + area.name + "_" + i + "_Party_" + p, -1);
            }
            // All member ids are read to carry along, but only the unlocked count of ids is
            // rewritten in each slot.
            for (int p = 0;
                p < Mathf.Clamp(DogeDataManager.i.GetTotalDogeUnlocks(false, DogeData.UnlockType.None), 1,
                    dogeParty.GetMaxMembers());
                p++) {
                PlayerPrefs.SetInt("HighScore_" + area.name + "_" + i + "_Party_" + p, carriedParty[p]);
            }

            carriedParty = displacedParty;

            if (carried <= -1) {
                break;
            }
        }

        // Raised after any insertion or shift, whether or not a slot changed.
        if (OnSaveHighScore != null) {
            OnSaveHighScore();
        }
    }

    /// <summary>
    /// Ad path: Revive is unsubscribed before being subscribed, so repeated calls register it once;
    /// the ad is started, OnAdRevive is raised, and Revive runs when OnAdDone fires. Coin path:
    /// revives at once if Coins is at least revivePrice; the balance is only compared here. With
    /// too few coins nothing happens.
    /// </summary>
    public void DelayRevive(bool isAd) {
        if (isAd) {
            APICaller.OnAdDone -= Revive;
            APICaller.OnAdDone += Revive;
            APICaller.OnAdPlay();

            if (OnAdRevive != null)
                OnAdRevive();
        }
        else if (!isAd && PlayerPrefs.GetInt("Coins", 0) >= revivePrice) {
            Revive();
        }
    }

    private void Revive() {
        // Unsubscribing first means a later ad completion can't trigger a second revive.
        APICaller.OnAdDone -= Revive;

        dogeParty.Revive();

        end.enabled = false;
        ingame.enabled = true;
        for (int i = 0; i < reviveObjects.Length; i++) {
            reviveObjects[i].SetActive(false);
        }
        for (int i = 0; i < restartObjects.Length; i++) {
            restartObjects[i].SetActive(false);
        }
        didRevive = true;
    }

    public void BackToStart() {
        if (OnSwitchMenu != null)
            OnSwitchMenu();
        
        SetState(false);

        firstChar.enabled = false;
        
        ingame.enabled = false;
        end.enabled = false;
        start.enabled = true;

        for (int i = 0; i < reviveObjects.Length; i++) {
            reviveObjects[i].SetActive(false);
        }
        for (int i = 0; i < restartObjects.Length; i++) {
            restartObjects[i].SetActive(false);
        }
        didRevive = false;

        // The rate prompt appears on returning to the menu only after more than 3 unlocks, if no
        // Rate key is saved and canRate is true.
        if (DogeDataManager.i.GetTotalDogeUnlocks(false, DogeData.UnlockType.None) > 3 && !PlayerPrefs.HasKey("Rate") && canRate) {
            rate.enabled = true;
        }
    }


    /// <summary>
    /// Resets to the start canvas: it closes the shop, stats, rate, settings, in-game and end
    /// canvases and clears the revive state, then raises OnStartStart. Start calls it when a first
    /// character already exists.
    /// </summary>
    public void StartStart() {
        if (OnSwitchMenu != null)
            OnSwitchMenu();

        start.enabled = true;
        firstChar.enabled = false;
        genericShop.enabled = false;
        areaShop.enabled = false;
        squadShop.enabled = false;
        powerUpShop.enabled = false;
        rate.enabled = false;
        mission.enabled = false;
		achievement.enabled = false;
		leaderboard.enabled = false;
        settings.enabled = false;
        cashStore.enabled = false;
        shopSubmenu.enabled = false;
        statsSubmenu.enabled = false;
        
        ingame.enabled = false;
        end.enabled = false;
        
        menuSSMenu.enabled = false;
        menuSSMenuBG.enabled = false;
        
        for (int i = 0; i < reviveObjects.Length; i++) {
            reviveObjects[i].SetActive(false);
        }
        for (int i = 0; i < restartObjects.Length; i++) {
            restartObjects[i].SetActive(false);
        }
        didRevive = false;

        if (OnStartStart != null)
            OnStartStart();
    }

    /// <summary>
    /// Each menu method below raises OnSwitchMenu before toggling canvases. Most then report
    /// through OnMenuChange; only SquadBuying sends a name ("lootbox"), the others send an empty
    /// string, and ExitRate and ExitShareToFB raise nothing.
    /// </summary>
    public void SquadShop() {
        if (OnSwitchMenu != null)
            OnSwitchMenu();

        genericShop.enabled = true;
        squadShop.enabled = true;
        start.enabled = false;

        if (OnMenuChange != null) {
            OnMenuChange(string.Empty);
        }
    }

    /// <summary>
    /// Swaps the squad shop for the reward canvas; SquadExitBuying reverses exactly these three
    /// canvases.
    /// </summary>
    public void SquadBuying() {
        if (OnSwitchMenu != null)
            OnSwitchMenu();

        reward.enabled = true;
        genericShop.enabled = false;
        squadShop.enabled = false;
        
        if (OnMenuChange != null) {
            OnMenuChange("lootbox");
        }
    }

    public void SquadExitBuying() {
        if (OnSwitchMenu != null)
            OnSwitchMenu();

        genericShop.enabled = true;
        squadShop.enabled = true;
        reward.enabled = false;
        
        if (OnMenuChange != null) {
            OnMenuChange(string.Empty);
        }
    }

    public void Rate() {
        if (OnSwitchMenu != null)
            OnSwitchMenu();
        
        rate.enabled = true;
        
        if (OnMenuChange != null) {
            OnMenuChange(string.Empty);
        }
    }

    public void ExitRate() {
        if (OnSwitchMenu != null)
            OnSwitchMenu();
        
        rate.enabled = false;
    }

    public void ShareToFB() {
        if (OnSwitchMenu != null)
            OnSwitchMenu();
        
        shareToFB.enabled = true;
        
        if (OnMenuChange != null) {
            OnMenuChange(string.Empty);
        }
    }

    public void ExitShareToFB() {
        if (OnSwitchMenu != null)
            OnSwitchMenu();
        
        shareToFB.enabled = false;
    }

    public void Settings() {
        if (OnSwitchMenu != null)
            OnSwitchMenu();
        
        settings.enabled = true;
        start.enabled = false;
        
        if (OnMenuChange != null) {
            OnMenuChange(string.Empty);
        }
    }

    public void MenuSS() {
        if (OnSwitchMenu != null)
            OnSwitchMenu();
        
        start.enabled = false;
        menuSSMenu.enabled = true;
        menuSSMenuBG.enabled = true;
        genericShop.enabled = true;
        
        if (OnMenuChange != null) {
            OnMenuChange(string.Empty);
        }
    }

    /// <summary>
    /// All three shop panels are switched off first, then the one whose label matches exactly
    /// (case-sensitive Equals) is switched on. Any other string leaves only the submenu open, and a
    /// null menu throws.
    /// </summary>
    public void ShopMenu(string menu) {
        if (OnSwitchMenu != null)
            OnSwitchMenu();

        start.enabled = false;
        genericShop.enabled = true;

        shopSubmenu.enabled = true;
        areaShop.enabled = false;
        cashStore.enabled = false;
        powerUpShop.enabled = false;

        if (menu.Equals("Areas")) {
            areaShop.enabled = true;
        }
        else if (menu.Equals("Cash Shop")) {
            cashStore.enabled = true;
        }
        else if (menu.Equals("Power-ups")) {
            powerUpShop.enabled = true;
        }

        if (OnMenuChange != null) {
            OnMenuChange(string.Empty);
        }
    }
    
    /// <summary>
    /// Same pattern as ShopMenu, applied to the achievement, mission and leaderboard panels.
    /// </summary>
    public void StatsMenu(string menu) {
        if (OnSwitchMenu != null)
            OnSwitchMenu();

        start.enabled = false;
        genericShop.enabled = true;

        statsSubmenu.enabled = true;
        achievement.enabled = false;
        mission.enabled = false;
        leaderboard.enabled = false;

        if (menu.Equals("Achievements")) {
            achievement.enabled = true;
        }
        else if (menu.Equals("Missions")) {
            mission.enabled = true;
        }
        else if (menu.Equals("Leaderboards")) {
            leaderboard.enabled = true;
        }

        if (OnMenuChange != null) {
            OnMenuChange(string.Empty);
        }
    }
}
