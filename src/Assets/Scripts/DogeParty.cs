/*
 * Keeps the party roster and tracks hits. On entering play it reads up to three chosen members
 * from PlayerPrefs and announces each slot through OnPrepareDoge, which DogeMember handles.
 * Pitfalls, bonks, hazards, enemy bops and failed landings all lead into DogeHit. DogeHit marks
 * the first living member dead, broadcasts which one fell and whether the party is finished, and
 * after the last member schedules a lose event 2.5 seconds later. lostDoge blocks repeat hits
 * until invulnerability ends or the party is rebuilt.
 */
using System;
using System.Collections.Generic;
using MEC;
using UnityEngine;

public class DogeParty : MonoBehaviour {
    /// <summary>
    /// Set in Awake to the latest instance for global access.
    /// </summary>
    public static DogeParty i;
    public static event Action OnDogePartyLastHit;
    public static OnDogePartyHitEvent OnDogePartyHit;
    public static OnDogeHitEvent OnDogeHit;
    public static OnDogePartyLoseEvent OnDogePartyLose;
    public static OnPrepareDogeEvent OnPrepareDoge;
    public static OnDogePartyReviveEvent OnDogePartyRevive;
    /// <summary>
    /// Set by every hit. LoseDoge and LoseDoge_ToPrev ignore hits while it is true, but
    /// CheckBadLanding does not check it.
    /// </summary>
    private bool lostDoge;
    private DogeData[] party;
    private DogeDataManager dogeDataManager;
    private int maxMembers = 3;
    private bool[] isMemberDead;
    private string partyLoseTag;
    private float loseEventDelay = 2.5f;

    public delegate void OnDogeHitEvent(int dogeID, bool toPrevPos);
    public delegate void OnDogePartyHitEvent(bool finalDoge, bool toPrevPos);
    public delegate void OnDogePartyLoseEvent();
    public delegate void OnDogePartyReviveEvent();
    public delegate void OnPrepareDogeEvent(int id, DogeData data, bool isRevive);

    private void Awake() {
        i = this;
        partyLoseTag = this.GetHashCode() + "DogePartyLose";
        dogeDataManager = GetComponent<DogeDataManager>();

        GameStateManager.OnGameInGame += Initialize;
        OnDogePartyRevive += StartRevive;
        LandingJudger.OnLanding += CheckBadLanding;
        JumpMotor.OnPitfallHit += LoseDoge_ToPrev;
        WallChecker.OnBonk += LoseDoge_ToPrev;
        Hazard.OnHit += LoseDoge_ToPrev;
        EnemyBopping.OnEnemyBopPlayer += LoseDoge;
        DogeCollider.OnInvulnerableEnd += ResetLosing;
    }

    private void OnDestroy() {
        GameStateManager.OnGameInGame -= Initialize;
        OnDogePartyRevive -= StartRevive;
        LandingJudger.OnLanding -= CheckBadLanding;
        JumpMotor.OnPitfallHit -= LoseDoge_ToPrev;
        WallChecker.OnBonk -= LoseDoge_ToPrev;
        Hazard.OnHit -= LoseDoge_ToPrev;
        EnemyBopping.OnEnemyBopPlayer -= LoseDoge;
        DogeCollider.OnInvulnerableEnd -= ResetLosing;
    }

    private void Initialize() {
        Initialize(false);
    }

    private void Initialize(bool isRevive) {
        Timing.KillCoroutines(partyLoseTag);
        lostDoge = false;
        // Party size is the unlock count clamped to 1..3; for example, 5 unlocks give 3 slots and
        // 0 unlocks give 1.
        party = new DogeData[Mathf.Clamp(dogeDataManager.GetTotalDogeUnlocks(), 1, maxMembers)];
        isMemberDead = new bool[party.Length];

        // Announces all maxMembers slots so unused members clear themselves. With no subscribers
        // the loop is skipped and the party slots stay null.
        for(int i = 0; i < maxMembers && OnPrepareDoge != null; i++) {
            // Set the values for each doge member (null if not enough doges)
            DogeData val = null;
            if(i < party.Length) {
                // The saved roster index defaults to 0 when no choice was stored.
                party[i] = dogeDataManager.dogeList[PlayerPrefs.GetInt("Party_" + i, 0)];
                val = party[i];
            }

            // Tell each doge member
            OnPrepareDoge(i, val, isRevive);
        }
    }

    public DogeData[] GetParty() {
        return party;
    }

    public int GetMaxMembers() {
        return maxMembers;
    }

    /// <summary>
    /// Rebuilds the party through StartRevive, which passes isRevive so members blink.
    /// </summary>
    public void Revive() {
        if(OnDogePartyRevive != null)
            OnDogePartyRevive();
    }

    private void StartRevive() {
        Initialize(true);
    }

    private void ResetLosing() {
        lostDoge = false;
    }

    private void CheckBadLanding(LandingJudger.LandingType landing) {
        if (landing != LandingJudger.LandingType.Failure)
            return;

        DogeHit(true);
    }

    private void LoseDoge(bool toPrevPos) {
        if (lostDoge)
            return;

        DogeHit(toPrevPos);
    }

    private void LoseDoge_ToPrev() {
        if (lostDoge)
            return;

        DogeHit(true);
    }

    /// <summary>
    /// Lose an active doge, with a bool to tell if the spawn should be toward the previous platform or not
    /// </summary>
    /// <param name="toPrevPos"></param>
    private void DogeHit(bool toPrevPos) {
        lostDoge = true;
        for(int i = 0; i < isMemberDead.Length; i++) {
            // With the shield power-up nobody is marked dead; OnDogeHit receives -1 and the loop
            // stops at once.
            if (PlayerPrefs.HasKey("PowerUp_Shield")) {
                i = -1;
                
                if (OnDogeHit != null)
                    OnDogeHit(i, toPrevPos);
                    
                break;
            }
            
            if(!isMemberDead[i]) {
                isMemberDead[i] = true;

                if(OnDogeHit != null)
                    OnDogeHit(i, toPrevPos);

                // Losing the last slot raises the last-hit event and restarts the delayed lose
                // coroutine, so only one is ever pending.
                if(i == isMemberDead.Length - 1) {
                    if(OnDogePartyLastHit != null)
                        OnDogePartyLastHit();

                    Timing.KillCoroutines(partyLoseTag);
                    Timing.RunCoroutine(DogePartyLose(), partyLoseTag);
                }

                break;
            }
        }

        // Fires even when every member was already dead, with finalDoge true. Example with two
        // members: the first hit marks 0 and sends false; the second marks 1 and sends true.
        if(OnDogePartyHit != null)
            OnDogePartyHit(isMemberDead[isMemberDead.Length - 1], toPrevPos);
    }

    /// <summary>
    /// Waits loseEventDelay before announcing the loss; Initialize kills it first when the party is
    /// rebuilt.
    /// </summary>
    private IEnumerator<float> DogePartyLose() {
        yield return Timing.WaitForSeconds(loseEventDelay);
        if(OnDogePartyLose != null)
            OnDogePartyLose();
    }
}
