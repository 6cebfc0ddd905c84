/*
 * Drives an enemy that either idles in place or patrols back and forth between two transforms.
 * Awake builds a per-object coroutine tag, subscribes Die to the Christmas timer's end and calls
 * AIInitialize. AIInitialize places the enemy at a random point on the A–B line, picks a random
 * first target and starts the AIUpdate loop. Every coroutine runs under that one tag, so StopAI,
 * Die and OnDestroy cancel the loop together with any movement in progress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MEC;

public class EnemyAI : MonoBehaviour {

	[Header("General Settings")]
	public AIType AI = AIType.Stationary;
	public Animator enemyAnimator;

	[Header("Point-to-Point AI Settings")]
	public Transform pointA;
	public float moveTime = 0.5f;
	public Transform pointB;
	public float pointStopDelay = 2.5f;
	private Transform toPoint;
	public string AToBAnimName = string.Empty;
	public string BToAAnimName = string.Empty;

	[Header("Sprite Settings")]
	public bool xFlipOnBToA = true;
	private float origXFlip = 0;

	private string aiTag = string.Empty;
	
	void OnDestroy () {
		Timing.KillCoroutines(aiTag);
		ChristmasTimer.OnChristmasTimeDone -= Die;
	}

	void Awake () {
		// The tag is built from this GameObject's hash so that killing it targets this enemy's
		// coroutines and not those of other enemies.
		aiTag = gameObject.GetHashCode() + "AI";
		// The starting x scale is stored so the sprite can be put back after a flip.
		origXFlip = transform.localScale.x;

		ChristmasTimer.OnChristmasTimeDone += Die;

		AIInitialize();
	}

	void Die () {
		Die(true);
	}
	public void Die (bool spinKicked) {
		Timing.KillCoroutines(aiTag);
		// Destroys the parent, not this object, so the whole enemy hierarchy above this component
		// is removed.
		Destroy(transform.parent.gameObject);
	}

	void StopAI (bool a, bool b) {
		StopAI();
	}
	void StopAI (bool a) {
		StopAI ();
	}
	public void StopAI () {
		Timing.KillCoroutines(aiTag);
		enemyAnimator.Play("Idle");
	}
	void StartAI () {
		// Killing first keeps a second AIUpdate loop from running beside an existing one if
		// StartAI is called again.
		Timing.KillCoroutines(aiTag);
		Timing.RunCoroutine(AIUpdate(), aiTag);
	}

	void AIInitialize () {
		Timing.KillCoroutines(aiTag);

		//Position Initialize
		if (pointA != null && pointB != null)
			transform.localPosition = Vector3.Lerp (pointA.localPosition, pointB.localPosition, Random.Range (0f, 1f));
		// There is an even chance of heading to B or to A first.
		toPoint = Random.Range (0f, 1f) >= 0.5f ? pointB : pointA;

		StartAI();

	}

	IEnumerator<float> AIUpdate () {
		while (true) {
			//Stationary
			if (AI == AIType.Stationary) {
				// The stationary mode plays Idle once and ends the loop.
				enemyAnimator.Play ("Idle");
				yield break;
			}

			//Point-to-Point
			if (AI == AIType.PointToPoint && toPoint != null) {
				//Play Anim
				if (toPoint == pointB) {
					enemyAnimator.Play (AToBAnimName);
				} else {
					enemyAnimator.Play (BToAAnimName);
				}

				//Flip or Not on B->A
				if (toPoint == pointB && xFlipOnBToA) {
					// On a leg toward B with flipping on, x scale becomes 1 if the original was -1
					// or less, otherwise -1; every other leg restores the original x.
					transform.localScale = new Vector3 (origXFlip <= -1 ? 1 : -1, transform.localScale.y, transform.localScale.z);
				} else {
					transform.localScale = new Vector3 (origXFlip, transform.localScale.y, transform.localScale.z);
				}

				//Move
				yield return Timing.WaitUntilDone (Timing.RunCoroutine (transform.MoveTo (toPoint.localPosition, moveTime * Vector3.Distance (transform.localPosition, toPoint.localPosition), aiTag), aiTag));
				toPoint = toPoint == pointA ? pointB : pointA;
			}
			// Reached after every pass, so the enemy idles for pointStopDelay before the next leg.
			enemyAnimator.Play ("Idle");
			yield return Timing.WaitForSeconds (pointStopDelay);
		}
	}

	public enum AIType {
		Stationary, PointToPoint
	}

}
