/*
 * Decides, when the player's trigger touches this enemy, whether the player stomped it or got
 * hurt, and plays the death effect. Player jump, spin and jump-finish events set flags.
 * OnTriggerEnter2D reads those flags together with the contact angle and either raises
 * OnEnemyBopPlayer or kills the enemy. Death stops the sibling EnemyAI, awards points only while a
 * jump is in progress, then shrinks and moves the sprite before destroying the parent. Initialize
 * restores position, scale, color and flags on enable and on party revive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MEC;

public class EnemyBopping : MonoBehaviour {

	private EnemyAI ai;

	[Header("Average Bop Settings")]
	public int killPoints = 5;
	/// <summary>
	/// The threshold is in degrees between world up and the vector from player to enemy; contact at
	/// or above it counts as landing from above.
	/// </summary>
	private float deathAngleThreshold = 130;

	public static OnPlayerBopEnemyEvent OnPlayerBopEnemy;
	public delegate void OnPlayerBopEnemyEvent (int points);
	public static OnEnemyBopPlayerEvent OnEnemyBopPlayer;
	public delegate void OnEnemyBopPlayerEvent (bool isPlayerJumping);

	private Vector3 origPos = Vector3.zero;
	private Vector3 origScale = Vector3.zero;

	private string deathTag = string.Empty;

	private bool canBeBopped;
	private bool collided;

	private SpriteRenderer spriteRend;

	private bool isPlayerSpinning;
	private bool isPlayerJumping;

	void Awake () {
		ai = GetComponent<EnemyAI>();

		deathTag = GetHashCode () + "Death";
	}
	void OnEnable () {
		DogeParty.OnDogePartyRevive += Initialize;

		JumpInputs.OnJump += CanBeBopped;
		JumpInputs.OnJump += GetPlayerJump;
		SpinInputs.OnSpin += GetPlayerSpin;
		SpinMotor.OnBadSpinLand += ClearPlayerSpin;
		SpinMotor.OnSpinEnd += ClearPlayerSpin;
		JumpFinisher.OnJumpFinish += ClearPlayerSpin;
		JumpFinisher.OnJumpFinish += ClearPlayerJump;
		JumpFinisher.OnJumpFinish += CannotBeBopped;

		// Runs on every enable; Hide undoes these subscriptions from both OnDisable and OnDestroy.
		Initialize();
	}

	void OnDisable () {
		Timing.KillCoroutines(deathTag);
		Hide();
	}

	void OnDestroy () {
		Timing.KillCoroutines(deathTag);
		Hide();
	}

	void Hide () {
		DogeParty.OnDogePartyRevive -= Initialize;
		
		JumpInputs.OnJump -= CanBeBopped;
		JumpInputs.OnJump -= GetPlayerJump;
		SpinInputs.OnSpin -= GetPlayerSpin;
		SpinMotor.OnBadSpinLand -= ClearPlayerSpin;			
		SpinMotor.OnSpinEnd -= ClearPlayerSpin;
		JumpFinisher.OnJumpFinish -= ClearPlayerSpin;
		JumpFinisher.OnJumpFinish -= ClearPlayerJump;
		JumpFinisher.OnJumpFinish -= CannotBeBopped;
	}

	void Initialize () {
		if (deathTag != string.Empty) {
			Timing.KillCoroutines(deathTag);
		}
		
		if (spriteRend == null) {
			spriteRend = GetComponent<SpriteRenderer>();
		}

		spriteRend.color = Color.white;
		
		// Zero means not yet recorded, so the first enable captures the start values and later
		// calls reset to them.
		if (origPos == Vector3.zero) {
			origPos = transform.localPosition;
		}

		if (origScale == Vector3.zero) {
			origScale = transform.localScale;
		}

		transform.localPosition = origPos;
		transform.localScale = origScale;
		
		collided = false;
		canBeBopped = false;
		isPlayerSpinning = false;
		isPlayerJumping = false;
	}

	void GetPlayerJump (float a) {
		GetPlayerJump ();
	}
	void GetPlayerJump () {
		isPlayerJumping = true;
	}

	void ClearPlayerJump () {
		isPlayerJumping = false;
	}

	void GetPlayerSpin (bool a) {
		GetPlayerSpin ();
	}
	void GetPlayerSpin () {
		isPlayerSpinning = true;
	}
	void ClearPlayerSpin () {
		isPlayerSpinning = false;
	}

	void CanBeBopped (float a) {
		CanBeBopped ();
	}
	void CanBeBopped () {
		canBeBopped = true;
		// Each new jump clears collided so the enemy can react to another contact.
		collided = false;
	}
	void CannotBeBopped () {
		canBeBopped = false;
	}

	void OnTriggerEnter2D (Collider2D hit) {
		if (hit.tag == "Player" && hit.isTrigger && !collided) {
			// Limits the reaction to one per contact until the next jump or Initialize.
			collided = true;
			
			//Angle check to see if player is on top of enemy or not
			Vector2 hitPos = new Vector2 (transform.position.x - hit.transform.position.x, transform.position.y - hit.transform.position.y);
			float angle = Vector2.Angle (Vector2.up, hitPos);

			// A spinning player kills the enemy from any angle instead of being hurt.
			if (angle < deathAngleThreshold && !isPlayerSpinning) {
				if (OnEnemyBopPlayer != null) {
					OnEnemyBopPlayer (isPlayerJumping);
				} 
			} else {
				Die ();
			}
			
		}
	}

	void Die () {
		ai.StopAI();

		// Points are paid only when canBeBopped is set, which is between a jump start and its
		// finish; a spin kill with no jump pays nothing.
		if (canBeBopped && OnPlayerBopEnemy != null) {
			OnPlayerBopEnemy (killPoints);
		}

		Timing.RunCoroutine (_Die (), deathTag);
	}

	IEnumerator<float> _Die () {
		spriteRend.color = new Color (1, 1, 1, 0.5f);

		//Scale To Zero
		Timing.RunCoroutine (transform.ScaleTo (new Vector3(0,0,0), 1, EaseType.CubeOut, deathTag), deathTag);

		//Move Up False Animation Before Destroy
		//Be careful with this, it's pretty precise. Use wisely.
		yield return Timing.WaitUntilDone (Timing.RunCoroutine(transform.MoveTo (new Vector3 (45, 99, origPos.z), 2f, deathTag), deathTag));

		Destroy (transform.parent.gameObject);
	}
}
