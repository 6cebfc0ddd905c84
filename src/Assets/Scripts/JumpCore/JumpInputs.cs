/*
 * Turns press and release input into a charged jump. While the button is held, a per-frame Charge
 * coroutine ramps jump strength between 0 and 1 and reports it through OnCharging; on release it
 * raises OnJump with the final strength. The flags canJump, isJumping and isCharging are set by
 * game events and gate that loop. After JumpFinisher reports a finished jump, jumping stays
 * blocked for reallowJumpDelay. Initialize must run when play starts, since it resets the flags
 * and starts the charge loop.
 */
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class JumpInputs : MonoBehaviour {
	public delegate void OnStartChargingEvent(); 
	public delegate void OnChargingEvent(float jumpStrength); 
	public delegate void OnCancelChargeEvent();
	public delegate void OnJumpEvent(float jumpStrength); 
	public delegate void OnReallowedJumpEvent();

	public static OnStartChargingEvent OnStartCharge;
	public static OnChargingEvent OnCharging;
	public static OnCancelChargeEvent OnCancelCharge;
	public static OnJumpEvent OnJump;
	public static OnReallowedJumpEvent OnReallowedJump;

	private string	chargeTag;
	private string	doneJumpTag;

	private bool	canInput;
	private bool	canJump = true;
	private bool	isJumping;
	private bool	isCharging;
	/// <summary>
	/// Seconds that strength stays pinned at 0 or 1 before the ramp reverses direction.
	/// </summary>
	private float	jumpCancelDelay = .5f;
	private float	reallowJumpDelay = .1f;

	/// <summary>
	/// Set by the InputReceiver and InputCanceler callbacks and polled each frame by Charge, so a
	/// change takes effect on Charge's next iteration.
	/// </summary>
	private bool	inputPressed;
    
    
    void Awake() {
        chargeTag = gameObject.GetHashCode() + "Charge"; 
		doneJumpTag = gameObject.GetHashCode() + "DoneJump";          

        GameStateManager.OnGameInGame += Initialize;
        JumpFinisher.OnJumpFinish += DoneJump;
        DogeParty.OnDogePartyHit += CannotJump;
        Lakitu.OnLakituDone += CanJump;
        LandingGoalChecker.OnGoalPass += CannotJump;

        InputReceiver.OnInputDown += InputPress;
        InputReceiver.OnInputUp += InputUnpress;
        InputCanceler.OnInput += CancelInput;

        ChristmasTimer.OnChristmasTimeDone += CannotJump;
    }

    void OnDestroy() {
        GameStateManager.OnGameInGame -= Initialize;
        JumpFinisher.OnJumpFinish -= DoneJump;
        DogeParty.OnDogePartyHit -= CannotJump;
        Lakitu.OnLakituDone -= CanJump;
        LandingGoalChecker.OnGoalPass -= CannotJump;

        InputReceiver.OnInputDown -= InputPress;
        InputReceiver.OnInputUp -= InputUnpress;
        InputCanceler.OnInput -= CancelInput;

        ChristmasTimer.OnChristmasTimeDone -= CannotJump;
    }

    void Initialize() {
        Timing.KillCoroutines(chargeTag);
		Timing.KillCoroutines(doneJumpTag);

		inputPressed = false;

        canInput = true;
		canJump = true;
        isJumping = false;
        isCharging = false;

        Timing.RunCoroutine(Charge(), chargeTag);
    }

	void CanJump() { canJump = true; isJumping = isCharging = false; }
	void CannotJump(bool a, bool b) { CannotJump(); }
	void CannotJump() { canJump = isJumping = isCharging = false; }

	void DoneJump() {
		Timing.KillCoroutines(doneJumpTag);
		Timing.RunCoroutine(_DoneJump(), doneJumpTag);
	}

	/// <summary>
	/// isJumping blocks Charge for reallowJumpDelay (0.1 seconds) after a jump finishes;
	/// OnReallowedJump then signals that input counts again.
	/// </summary>
	IEnumerator<float> _DoneJump() {
		isJumping = true;
		isCharging = false;
		yield return Timing.WaitForSeconds(reallowJumpDelay);
		isJumping = false;
		if( OnReallowedJump != null )
			OnReallowedJump();
	}
    
    IEnumerator<float> Charge() {
        Vector2 jumpAngle = Vector2.zero;
        float jumpStrength = 0;
		float curInputHoldTime = 0;
		bool reverse = false;

		// Input is ignored for the first 1.2 seconds after Initialize.
		yield return Timing.WaitForSeconds(1.2f);

        while(true) {
            if( canJump && !isJumping ) {
                if( inputPressed ) {
                    // OnStartCharge fires once per hold. The extra frame yield separates it from
                    // the first strength step.
                    if( !isCharging && OnStartCharge != null ) { isCharging = true; OnStartCharge(); yield return 0; }

                    // Example: holding from 0, strength rises with frame time to 1 in about one
                    // second, stays there for 0.5 seconds, then falls back toward 0, waits again
                    // and rises, repeating while held.
                    if( jumpStrength >= 1 && !reverse || jumpStrength <= 0 && reverse ) {
						if( curInputHoldTime >= jumpCancelDelay ) { curInputHoldTime = 0; reverse = !reverse; }
						else curInputHoldTime += Time.deltaTime;
                    }
                    else {
						jumpStrength = Mathf.Clamp(jumpStrength + Timing.DeltaTime * (!reverse ? 1 : -1), 0, 1);
						if( OnCharging != null ) OnCharging(jumpStrength);
                    }
                }
                else if( isCharging ) {
					// canInput is read one frame after release, so a CancelInput in between
					// suppresses OnJump.
					yield return 0;

                    isCharging = false;
					if( canInput ){
						isJumping = true;
						if( OnJump != null ) OnJump(jumpStrength);
					}

					curInputHoldTime = jumpStrength = 0;
                }
            }
			else { isCharging = false; curInputHoldTime = jumpStrength = 0; }

			yield return 0;
        }
    }

	void InputPress() {
		// After CancelInput, a new press raises OnStartCharge immediately instead of waiting for
		// Charge.
		if( !canInput && OnStartCharge != null ) OnStartCharge();
		canInput = true;
		inputPressed = true;
	}

	void InputUnpress() { canInput = true; inputPressed = false; }
	void CancelInput() { canInput = false; inputPressed = false; }
}
