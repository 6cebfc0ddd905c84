/*
 * A pickup that pays coins and points through OnGetCollectible, either on direct player contact or
 * after a coin-magnet trigger pulls it in. The collided flag makes the payout and the pickup
 * animation start only once. Follow and Move run under separate tags, so touching the player can
 * cancel the pull. Costume pickups store their unlock in PlayerPrefs and destroy themselves on
 * later enables if that unlock already exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MEC;

public class Collectible : MonoBehaviour {

	public static OnGetCollectibleEvent OnGetCollectible;
	public delegate void OnGetCollectibleEvent (int coins, int points);

	public string costumeName = string.Empty;
	public int points = 1;
	public int coins = 1;

	public bool isCostume = false;

	private string moveTag = string.Empty;
	private string followTag = string.Empty;

	private SpriteRenderer spriteRend;

	private bool collided = false;
	private bool following = false;

	private Vector3 origScale = Vector3.zero;
	
	void OnEnable () {
		// Tags are built once and kept across re-enables.
		if (moveTag == string.Empty) {
			moveTag = GetHashCode () + "Move";
		}
		if (followTag == string.Empty) {
			followTag = GetHashCode () + "Follow";
		}

		if (origScale == Vector3.zero) {
			origScale = transform.localScale;
		}

		// State is reset so a re-enabled pickup can be collected again.
		collided = false;
		following = false;

		spriteRend = GetComponent <SpriteRenderer>();
		spriteRend.color = new Color (1, 1, 1, 1);

		Timing.KillCoroutines(moveTag);

		if (isCostume) {
			// Only the presence of the key matters here; the stored value is 0.
			if (PlayerPrefs.HasKey("Costume Unlocked " + costumeName)) {
				Destroy (gameObject);
			}
		}
	}

	void OnDisable () {
		Timing.KillCoroutines(moveTag);
		Timing.KillCoroutines(followTag);
	}
	void OnDestroy () {
		Timing.KillCoroutines(moveTag);
		Timing.KillCoroutines(followTag);
	}
	
	void OnTriggerEnter2D (Collider2D hit) {
		// A magnet starts following only once; a later player touch stops the follow and collects.
		if (hit.tag == "Coin Magnet" && hit.isTrigger && !following && !collided) {
			following = true;

			Timing.RunCoroutine (Follow (hit.gameObject), followTag);
		} else if (hit.tag == "Player" && hit.isTrigger && !collided) {
			collided = true;
			Timing.KillCoroutines(followTag);

			Timing.RunCoroutine(Move(), moveTag);
		}
	}

	IEnumerator<float> Follow (GameObject trackObject) {
		float collectDistance = 0.2f;
		float followLerp = 0.1f;
		float followTime = 0.025f;

		while (true) {
			// A lerp of 0.1 every 0.025 s closes 10% of the remaining gap per step, so a 1.0 gap
			// becomes 0.9, then 0.81.
			transform.position = Vector3.Lerp (transform.position, trackObject.transform.position, followLerp);
			// Collection triggers once within 0.2 units, unless a direct player touch already
			// collected it.
			if (Vector3.Distance (transform.position, trackObject.transform.position) <= collectDistance && !collided) {
				collided = true;

				Timing.KillCoroutines(followTag);
				Timing.RunCoroutine(Move(), moveTag);
			}
			yield return Timing.WaitForSeconds(followTime);
		}
	}

	IEnumerator<float> Move () {
		float scaleMult = 1.2f;
		if (OnGetCollectible != null) {
			// The payout fires at the very start of the pickup animation.
			OnGetCollectible (coins, points);
		}
		spriteRend.color = new Color (1, 1, 1, 1);
		
		// Zero width with height and depth at 1.2 times the original; this is the start scale for
		// each ScaleFrom pop.
		Vector3 flipScale = origScale * scaleMult;
		flipScale = new Vector3 (0, flipScale.y, flipScale.z);

		Vector3 newPos = transform.localPosition;
		// The pickup rises 2.5 units over 0.15 s while popping.
		newPos = new Vector3 (newPos.x, newPos.y + 2.5f, newPos.z);
		Timing.RunCoroutine (transform.ScaleFrom (flipScale, 0.045f, moveTag), moveTag);
		yield return Timing.WaitUntilDone (Timing.RunCoroutine (transform.MoveTo (newPos, 0.15f, EaseType.QuadOut, moveTag), moveTag));
		Timing.RunCoroutine (transform.ScaleFrom (flipScale, 0.045f, moveTag), moveTag);
		yield return Timing.WaitForSeconds (0.25f);
		spriteRend.color = new Color (1, 1, 1, 0.5f);
		
		// Two more pops are awaited one after another at half alpha.
		for (int i  = 0; i < 2; i++) {
			yield return Timing.WaitUntilDone (Timing.RunCoroutine(transform.ScaleFrom (flipScale, 0.045f, moveTag), moveTag));
		}

		spriteRend.color = new Color (1, 1, 1, 0);
		if (isCostume) {
			// The unlock key is written before the object is destroyed, so future enables remove
			// this costume.
			PlayerPrefs.SetInt("Costume Unlocked " + costumeName, 0);
		}
		Destroy (gameObject);
	}
}
