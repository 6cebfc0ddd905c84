/*
 * Rotates the body in response to spins. A normal spin turns it one full circle, a perfect spin
 * two, and a wall bounce one circle the other way, faster. When JumpMotor reports a landing, the
 * spin stops and the remaining z angle is judged: within 40 degrees of upright the body eases back
 * to identity and OnSpinEnd is raised, otherwise OnBadSpinLand is raised. Each coroutine group has
 * its own tag, so Initialize and HaltSpin can stop them separately.
 */
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class SpinMotor : MonoBehaviour {
	public delegate void OnSpinEndEvent();
	public delegate void OnBadSpinLandEvent();

	public static OnSpinEndEvent		OnSpinEnd;
	public static OnBadSpinLandEvent	OnBadSpinLand;

	private string startSpinTag;
	private string spinTag;
	private string recoverSpinTag;
	private string resetSpinTag;

	private float spinSpd = .4f;
	private float maxSpinAngle = 40;


	void Awake() {
		startSpinTag = gameObject.GetHashCode() + "StartSpin";
		spinTag = gameObject.GetHashCode() + "Spin";
		recoverSpinTag = gameObject.GetHashCode() + "RecoverSpin";
		resetSpinTag = gameObject.GetHashCode() + "ResetSpin";

		GameStateManager.OnGameInGame += Initialize;
		DogeParty.OnDogePartyRevive += Initialize;
		SpinInputs.OnSpin += Spin;
		JumpMotor.OnLand += SpinAngleCheck;
		DogeParty.OnDogePartyHit += HaltSpin;
		DogeParty.OnDogePartyHit += ResetSpin;
		WallChecker.OnBounce += BounceSpin;
	}

	void Initialize() {
		Timing.KillCoroutines(startSpinTag);
		Timing.KillCoroutines(spinTag);
		Timing.KillCoroutines(recoverSpinTag);
		Timing.KillCoroutines(resetSpinTag);

		transform.rotation = Quaternion.identity;
	}

	void BounceSpin(Vector2 a) { Spin(false, true); }
	void Spin(bool isPerfect) { Spin(isPerfect, false); }

	void Spin(bool isPerfect, bool reverse) {
		Timing.RunCoroutine(StartSpin(isPerfect, reverse), startSpinTag);
	}
	IEnumerator<float> StartSpin(bool isPerfect, bool isBounceSpin) {
		// Example: a perfect spin targets -720 degrees over 0.4 seconds, and a bounce targets 360
		// degrees over 0.245 seconds.
		yield return Timing.WaitUntilDone(Timing.RunCoroutine
										  (Auto.RotateEulerTo(transform, new Vector3(0, 0, -360 * ((isBounceSpin ? -1 : 1) * (isPerfect ? 2 : 1))), spinSpd - (isBounceSpin ? .155f : 0), spinTag), spinTag));

		// Only player spins end here with OnSpinEnd; a bounce spin finishes without raising it.
		if( !isBounceSpin ) EndSpin();
	}

	void ResetSpin(bool finalDoge, bool toPrevPos) { ResetSpin(); }
	void ResetSpin() {
		Timing.KillCoroutines(resetSpinTag);
		Timing.RunCoroutine(_ResetSpin(), resetSpinTag);
	}

	IEnumerator<float> _ResetSpin() {
		// After a party hit, the rotation is cleared only after 1.5 seconds.
		yield return Timing.WaitForSeconds(1.5f);

		transform.rotation = Quaternion.identity;
	}

	void EndSpin() {
		transform.rotation = Quaternion.identity;
		if( OnSpinEnd != null ) OnSpinEnd();
	}

	void HaltSpin(bool a, bool b) { HaltSpin(); }
	void HaltSpin() {
		Timing.KillCoroutines(startSpinTag);
		Timing.KillCoroutines(spinTag);
	}

	void SpinAngleCheck(float a) {
		HaltSpin();

		// eulerAngles.z lies between 0 and 360, so a lean in either direction is caught: 30 or 330
		// passes, 90 fails.
		float spinAngle = Mathf.Abs(transform.eulerAngles.z);
		
		if( spinAngle <= maxSpinAngle || spinAngle >= 360 - maxSpinAngle ) Timing.RunCoroutine(RecoverSpin(), recoverSpinTag);
		else { if( OnBadSpinLand != null ) OnBadSpinLand(); }
	}

	IEnumerator<float> RecoverSpin() {
		yield return Timing.WaitUntilDone(Timing.RunCoroutine(Auto.RotateTo(transform, Quaternion.identity, .05f, recoverSpinTag), recoverSpinTag));
		EndSpin();
	}
}
