/*
 * Returns the player object to its last recorded position after a party hit or revive, then raises
 * OnLakituDone. Positions are recorded when a jump charge starts and when a jump finishes. A new
 * return cancels one already in progress through the shared tag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MEC;

public class Lakitu : MonoBehaviour {

	public delegate void OnLakituDoneEvent ();
	public static OnLakituDoneEvent OnLakituDone;


	private Vector3 lastPos;

	private float lakituDelay = 1.35f;

	private bool lastToPrevPos = false;

	private string backToPrevPosTag;
	
	void Awake () {
		backToPrevPosTag = gameObject.GetHashCode () + "BackToPrevPos";

		GameStateManager.OnGameInGame += Initialize;
		JumpInputs.OnStartCharge += RecordPos;
		DogeParty.OnDogePartyHit += BackToPrevPos;
		JumpFinisher.OnJumpFinish += RecordPos;
		DogeParty.OnDogePartyRevive += BackToPrevPos;
	}
	
	void Initialize () {
		Timing.KillCoroutines (backToPrevPosTag);
		lastPos = transform.position;
		lastToPrevPos = false;
	}

	void RecordPos () {
		lastPos = transform.position;
	}

	void BackToPrevPos() {
		// Party events take the fast path: snap back at once, then wait.
		BackToPrevPos (false,true,true);
	}

	void BackToPrevPos (bool finalDoge, bool toPrevPos) {
		BackToPrevPos (finalDoge, toPrevPos, false);
	}
	void BackToPrevPos(bool finalDoge, bool toPrevPos, bool fastLakitu) {
		lastToPrevPos = toPrevPos;
		Timing.KillCoroutines(backToPrevPosTag);
		
		Timing.RunCoroutine(_BackToPrevPos(finalDoge,toPrevPos,fastLakitu),backToPrevPosTag);
	}
	
	IEnumerator<float> _BackToPrevPos(bool finalDoge, bool toPrevPos,bool fastLakitu) {
		float lakituTime = 0.05f;
		
		if (finalDoge) {
			// A final doge ends the coroutine without raising OnLakituDone.
			yield break;
		}
		

		if (!fastLakitu) {
			// The slow path waits lakituDelay before moving.
			yield return Timing.WaitForSeconds (lakituDelay);
		}
		
		if (toPrevPos) {
			if (!fastLakitu) {
				float deathDistance = Vector3.Distance (transform.position, lastPos);
				// The glide takes 0.05 s per unit of distance, so 10 units take 0.5 s.
				yield return Timing.WaitUntilDone (Timing.RunCoroutine (transform.MoveTo (lastPos, deathDistance * lakituTime, backToPrevPosTag), backToPrevPosTag));
			} else {
				transform.position = lastPos;
			}
		}
		
		
		if (fastLakitu) {
			// The fast path waits after the snap, so both paths pause lakituDelay before
			// OnLakituDone.
			yield return Timing.WaitForSeconds(lakituDelay);
		}
		
		if (OnLakituDone != null) {
			OnLakituDone ();
		}
	}


}
