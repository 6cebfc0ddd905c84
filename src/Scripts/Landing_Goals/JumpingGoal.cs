/*
 * Makes a goal object bounce repeatedly while its area still has something to earn. Each enable
 * resets the scale, cancels earlier bounces and uses AreaManager's current area to decide whether
 * to start the Jump loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MEC;

public class JumpingGoal : MonoBehaviour {

	private string jumpTag = string.Empty;
	private Vector3 origScale = Vector3.zero;

	void OnEnable () {

		if (jumpTag == string.Empty) {
			jumpTag = GetHashCode () + "Jump";
		}

		if (origScale == Vector3.zero) {
			origScale = transform.localScale;
		}

		Timing.KillCoroutines(jumpTag);

		transform.localScale = origScale;

		AreaData area = AreaManager.i.GetArea ();
		// Since && binds tighter than ||, this bounces for an event area with a character reward,
		// or for a normal area that has no completed key.
		if (area.eventArea && area.charaUnlockReward != null || !area.eventArea && !PlayerPrefs.HasKey(AreaManager.i.GetArea().name + "_Completed")) {
			Timing.RunCoroutine (Jump (), jumpTag);
		}

	}

	void OnDisable () {
		Timing.KillCoroutines(jumpTag);
	}
	void OnDestroy () {
		Timing.KillCoroutines(jumpTag);
	}

	IEnumerator<float> Jump () {
		float scaleMult = 1.2f;
		float jumpHeight = 2.5f;
		
		while (gameObject != null) {
			// The start position is re-read every cycle, so each hop returns to wherever the
			// object sits.
			Vector3 startPos = transform.localPosition;
			Vector3 jumpPos = new Vector3 (startPos.x, startPos.y + jumpHeight, startPos.z);

			// The scale pop runs during the rise without being awaited.
			Timing.RunCoroutine(transform.ScaleFrom (origScale * scaleMult, 0.1f, jumpTag), jumpTag);
			
			yield return Timing.WaitUntilDone(Timing.RunCoroutine(transform.MoveTo (jumpPos, 0.23f, EaseType.QuadIn, jumpTag), jumpTag));
			
			yield return Timing.WaitUntilDone(Timing.RunCoroutine(transform.MoveTo (startPos, 0.23f, EaseType.QuadOut, jumpTag), jumpTag));
			
			// Waits a random 1 to 2.5 s between hops.
			yield return Timing.WaitForSeconds(Random.Range (1f,2.5f));
		}
	}
}
