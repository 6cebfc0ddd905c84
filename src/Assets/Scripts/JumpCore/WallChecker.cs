/*
 * Casts a short ray to the right every FixedUpdate step while a jump is in flight, to catch the
 * body meeting a platform's side. A hit within 3 units of where the charge began, with no spin
 * active, raises OnBounce with an impulse that JumpMotor and SpinMotor use to knock the body back.
 * Any other hit raises OnBonk. Checking stops after the first reported hit, on landing, and on a
 * party hit.
 */
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class WallChecker : MonoBehaviour {
	public delegate void OnBonkEvent();
	public delegate void OnBounceEvent(Vector2 bounceAngle);

	public static OnBonkEvent	OnBonk;
	public static OnBounceEvent	OnBounce;

	private string	wallCheckTag;
	
	private bool	isChecking;

	private Vector3 posBeforeJump;
	private bool	isPlayerSpinning;

	private float	bounceDistThreshold = 3;
	private Vector2	bounceAngle = new Vector2(-3.5f, 8);


	void Awake() {
		wallCheckTag = gameObject.GetHashCode() + "WallCheck";

		GameStateManager.OnGameInGame += Initialize;
		DogeParty.OnDogePartyRevive += Initialize;
		JumpInputs.OnJump += CanCheck;
		JumpInputs.OnStartCharge += GetStartPos;
		SpinInputs.OnSpin += GetPlayerSpin;
		SpinMotor.OnSpinEnd += ClearPlayerSpin;
		SpinMotor.OnBadSpinLand += ClearPlayerSpin;
		JumpMotor.OnLand += CannotCheck;
		JumpMotor.OnLand += ClearStartPos;
		DogeParty.OnDogePartyHit += CannotCheck;
	}

	void Initialize() {
		Timing.KillCoroutines(wallCheckTag);

		isChecking = false;
		isPlayerSpinning = false;
		// Zero means no charge position is recorded yet, so distances are then measured from the
		// world origin.
		posBeforeJump = Vector3.zero;

		Timing.RunCoroutine(Check(), Segment.FixedUpdate, wallCheckTag);
	}

	void GetPlayerSpin(bool a) { isPlayerSpinning = true; }
	void ClearPlayerSpin() { isPlayerSpinning = false; }

	void GetStartPos() { posBeforeJump = transform.position; }
	void ClearStartPos(float a) { posBeforeJump = Vector3.zero; }
	void CanCheck(float a) { isChecking = true; }
	void CannotCheck(bool a, bool b) { CannotCheck(); }
	void CannotCheck(float a) { CannotCheck(); }
	void CannotCheck() { isChecking = false; }

	IEnumerator<float> Check() {
		int platformLayer = 1 << LayerMask.NameToLayer("Platform");
		float rayLength = 1.15f;

		while(true) {
			if( isChecking ) {
				RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.right, rayLength, platformLayer);

				Debug.DrawLine(transform.position, new Vector3((transform.position.x + rayLength), transform.position.y, transform.position.z), Color.yellow);

				if( hit.collider != null ) {
					float dist = Vector3.Distance(transform.position, posBeforeJump);
					if( dist <= bounceDistThreshold && !isPlayerSpinning) {
						isChecking = false;
						// The scale runs from 1 at distance 0 down to 0.5 at the threshold.
						// Example: distance 1.5 gives a scale of 0.75, an impulse of (-2.625, 6).
						if( OnBounce != null ) OnBounce(bounceAngle * (Mathf.InverseLerp(bounceDistThreshold, 0, dist) * .5f + .5f));
					}
					else { if( OnBonk != null ) { isChecking = false; OnBonk(); } }
				}
			}

			yield return 0;
		}
	}
}
