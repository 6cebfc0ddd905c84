/*
 * Accepts spin taps only during a jump. OnJump starts a per-frame Spin coroutine, and landing, a
 * party hit, a goal pass or the timer ending stops it. Each tap raises OnSpin, and further taps
 * are ignored until SpinMotor reports the spin finished.
 */
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class SpinInputs : MonoBehaviour {
	public delegate void OnSpinEvent(bool perfectInput);
	public static OnSpinEvent OnSpin;

	private string	spinTag;
	
	private bool canInput;
	private bool isSpinning;
	private float betterSpinMargin = .1f;


	void Awake() {
		spinTag = gameObject.GetHashCode() + "Spin";

		GameStateManager.OnGameInGame += Initialize;
		DogeParty.OnDogePartyRevive += Initialize;
		JumpInputs.OnJump += CanSpin;
		JumpMotor.OnLand += CannotSpin;
		SpinMotor.OnSpinEnd += DoneSpin;
		DogeParty.OnDogePartyHit += CannotSpin;
		LandingGoalChecker.OnGoalPass += CannotSpin;

		ChristmasTimer.OnChristmasTimeDone += CannotSpin;
	}

	void Initialize() {
		Timing.KillCoroutines(spinTag);

		canInput = false;
		isSpinning = false;
	}

	void CanSpin(float a) { CanSpin(); }

	void CanSpin() {
		canInput = true;
		isSpinning = false;
		Timing.KillCoroutines(spinTag);
		Timing.RunCoroutine(Spin(), spinTag);
	}

	void CannotSpin(float a) { CannotSpin(); }
	void CannotSpin(bool a, bool b) { CannotSpin(); }
	void CannotSpin() {
		canInput = false;
		isSpinning = false;
		Timing.KillCoroutines(spinTag);
	}

	void DoneSpin() { isSpinning = false; }

	IEnumerator<float> Spin() {
		float timeBeforeInput = 0;
		float spinAllowDelay = .15f;

		// Taps in the first 0.15 seconds after the jump are ignored.
		yield return Timing.WaitForSeconds(spinAllowDelay);
		
		while(canInput) {
			if( !isSpinning ) {
				if( Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) ) {
					isSpinning = true;
					// A tap counts as perfect if it comes within betterSpinMargin (0.1 seconds) of
					// the window opening or the previous spin ending; the timer is clamped at 0.1,
					// so any later tap is not perfect.
					if( OnSpin != null ) OnSpin(timeBeforeInput < betterSpinMargin);
					timeBeforeInput = 0;
				}
				else timeBeforeInput = Mathf.Clamp(timeBeforeInput + Timing.DeltaTime, 0, betterSpinMargin);
			}

			yield return 0;
		}
	}
}
