/*
 * Shifts the play area back by the last jump distance once enough party members are missing or
 * have caught up, then raises OnClampDone. A jump charge arms the check, a non-failed landing sets
 * clampNow, and missing members and each finished follower add to curClampReq. A clamp runs 0.5 s
 * after the landing, or at once when a follow completes the count. Hits, leaving the game and game
 * end cancel a pending delayed clamp.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MEC;

public class PlayAreaClamper : MonoBehaviour {

	public static OnClampDoneEvent OnClampDone;
	public delegate void OnClampDoneEvent ();

	private float jumpDist = 0;
	private bool checkClamp = false;
	private int curClampReq = 0;
	private int reqToClamp = 2;
	private bool clampNow = false;

	private DogeParty dogeParty;

	private string delayClampTag;

	void Awake () {
		
		delayClampTag = GetHashCode () + "DelayClamp";
		
		GameStateManager.OnGameInGame += Initialize;
		GameStateManager.OnGameNotInGame += NoDelayClamp;
		GameStateManager.OnGameEnd += NoDelayClamp;
		JumpInputs.OnStartCharge += ResetClampReq;
		JumpInputs.OnStartCharge += CanClamp;
		JumpMotor.OnLand += StoreJumpDistance;
		LandingJudger.OnLanding += CheckIfCanClamp;
		
		DogeFollower.OnFollowDone += SetClampCounter;
		DogeParty.OnDogePartyRevive += Reset;
		DogeParty.OnDogeHit += NoDelayClamp;

		dogeParty = GameObject.Find ("Game Scripts").GetComponent <DogeParty>();
	}

	void Initialize () {
		Reset();
		transform.position = Vector3.zero;
	}

	void Reset () {
		jumpDist = 0;
		ResetClampReq();
	}

	void ResetClampReq () {
		checkClamp = false;
		curClampReq = 0;
		clampNow = false;
	}

	void CanClamp () {
		checkClamp = true;
	}

	void StoreJumpDistance (float distance) {
		jumpDist = distance;
	}

	void CheckIfCanClamp (LandingJudger.LandingType landing) {
		if (landing == LandingJudger.LandingType.Failure) {
			clampNow = false;
		} else {
			clampNow = true;
		}

		if (dogeParty.GetParty().Length < dogeParty.GetMaxMembers()) {
			// With 5 max members and 3 in the party this gives 2, which meets reqToClamp.
			curClampReq = dogeParty.GetMaxMembers() - dogeParty.GetParty().Length;
		}

		if (curClampReq >= reqToClamp && clampNow && checkClamp) {
			Timing.KillCoroutines(delayClampTag);
			Timing.RunCoroutine(DelayClamp (), delayClampTag);
		}
	}

	void NoDelayClamp (int a, bool b) {
		NoDelayClamp ();
	}
	void NoDelayClamp () {
		Timing.KillCoroutines(delayClampTag);
	}

	IEnumerator<float> DelayClamp () {
		yield return Timing.WaitForSeconds(0.5f);
		Clamp ();
	}

	void SetClampCounter (int dogeID) {
		// Ignored unless armed; followers whose ID is not below the party size don't count.
		if (!checkClamp || dogeParty.GetParty().Length <= dogeID) {
			return;
		}

		curClampReq++;
		if (curClampReq >= reqToClamp && clampNow) {
			Clamp();
		}
	}
	
	void Clamp () {
		curClampReq = 0;
		checkClamp = false;
		clampNow = false;
		
		List<Transform> doges = new List<Transform>();
		// Children are copied to a list before any reparenting.
		foreach (Transform t in transform) {
			doges.Add (t);
		}
		
		// The parent moves back first, carrying the children; they are detached at that spot, the
		// parent returns to zero, and they are reattached in place. With jumpDist 8, a child at
		// x=10 ends at x=2.
		transform.position = new Vector3 (transform.position.x - jumpDist, transform.position.y, transform.position.z);
		for (int i = 0; i < doges.Count; i++) {
			doges[i].SetParent(null);				
		}
		
		transform.position = Vector3.zero;
		
		for (int i = 0; i < doges.Count; i++) {
			doges[i].SetParent(transform);
		}

		if (OnClampDone != null) {
			OnClampDone ();
		}
	}


}
