using MEC;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves and zooms the camera in response to static game events. Each group of coroutines runs
/// under its own tag, so one group can be stopped without touching the others.
/// </summary>
public class PlayerTracker : MonoBehaviour {
	//Delegate
	public delegate void OnRefocusDoneEvent ();
	public static OnRefocusDoneEvent OnRefocusDone;

	public delegate void OnMenuPositionDoneEvent ();
	public static OnMenuPositionDoneEvent OnMenuPositionDone;

	public delegate void OnGameplayPositionDoneEvent ();
	public static OnGameplayPositionDoneEvent OnGameplayPositionDone;

	//References
	private Camera cam;
	public Transform target;

	//Setup
	private float followSpd = 1;
	private float zoomSpd = 7;
	private float slowZoomSpd = 3.5f;
	private float zoomMultPerLvl = 0.08f;
	private int maxZoomLvl = 3;
	private int chargeZoomLvl = 1;

	//Status
	private bool isLooking;
	private bool isZooming;
	private float origOrtho;

	//Position
	private Vector3 prevFocusPos;
	public float camToDogXMargin;
	public float camStartY;
	public float cameraMinY;
	public float camMenuY;

	//Input tags
	private string camLookTag;
	private string camFollowTag;
	private string zoomTag;
	private string refocusTag;
	private string shakeTag;
	private string startPositionTag;
	private string menuTag;

    //Zoom
    private int curZoomLvl;
	

	private void Awake () {
		//Setup input tags
		camLookTag = gameObject.GetHashCode () + "CamLook";
		camFollowTag = gameObject.GetHashCode () + "CamFollow";
		zoomTag = gameObject.GetHashCode () + "Zoom";
		refocusTag = gameObject.GetHashCode () + "Refocus";
		shakeTag = gameObject.GetHashCode () + "Shake";
		startPositionTag = gameObject.GetHashCode () + "StartPosition";
		menuTag = gameObject.GetHashCode () + "Menu";


        //Get reference
        cam = GetComponent<Camera> ();

		//Get ortho
		origOrtho = cam.orthographicSize;

		// Start at menu height before any game state event arrives.
		transform.position = new Vector3 (transform.position.x, camMenuY, transform.position.z);

		GameStateManager.OnGameInGame += Initialize;
		GameStateManager.OnGameNotInGame += ToMenu;
		DogeParty.OnDogePartyRevive += Refocus;

		JumpInputs.OnCharging += SlowZoom;
		JumpInputs.OnCancelCharge += ResetZoom;
		JumpInputs.OnStartCharge += GetFocusPos;
		JumpInputs.OnJump += StartFollow;

		JumpMotor.OnLand += EndFollow;
		JumpMotor.OnLand += ResetZoom;

		SpinInputs.OnSpin += Zoom;

		DogeParty.OnDogePartyHit += Look;

		Lakitu.OnLakituDone += DoneRefocus;

		LandingGoalChecker.OnGoalPass += GoalLook;

		PlayAreaClamper.OnClampDone += FixPos;
	}

	/// <summary>
	/// Stops every group, including menuTag, so a running menu transition cannot fight the move
	/// that ToGame starts under the same tag.
	/// </summary>
	void Initialize () {
		//Kill all coroutines first
		Timing.KillCoroutines (camFollowTag);
		Timing.KillCoroutines (camLookTag);
		Timing.KillCoroutines (zoomTag);
		Timing.KillCoroutines (refocusTag);
		Timing.KillCoroutines (shakeTag);
		Timing.KillCoroutines (menuTag);

		//Reset params
		cam.orthographicSize = origOrtho;

		isZooming = false;
		isLooking = false;

		curZoomLvl = 0;

		prevFocusPos = Vector3.zero;

		ToGame ();
	}

	/// <summary>
	/// Snaps at once with no easing or clamping, keeping the height and depth recorded at charge
	/// start.
	/// </summary>
	void FixPos () {
		//Kill all coroutines first
		Timing.KillCoroutines (refocusTag);
		Timing.KillCoroutines (camLookTag);
		Timing.KillCoroutines (camFollowTag);

		Vector3 refocusPos = new Vector3 (target.position.x + camToDogXMargin, prevFocusPos.y, prevFocusPos.z);
		transform.localPosition = refocusPos;
	}

	#region StartPosition
	void ToGame () {
		Timing.RunCoroutine (_ToGame (), menuTag);
	}

	IEnumerator<float> _ToGame () {
		yield return Timing.WaitForSeconds (0.2f);

		// The target is read after the 0.2 s wait, so the move uses where the target is at that
		// point.
		Vector3 gamePos = new Vector3 (target.position.x + camToDogXMargin, camStartY, transform.position.z);

		yield return Timing.WaitUntilDone (Timing.RunCoroutine (Auto.MoveTo (transform, gamePos, 1, EaseType.QuadInOut, menuTag), menuTag));

		if (OnGameplayPositionDone != null) {
			OnGameplayPositionDone ();
		}
	}
	#endregion

	#region Player Follower
	void GetFocusPos () {
		prevFocusPos = transform.position;
	}

	/// <summary>
	/// The kill comes before the isLooking check, so a jump made during a look still stops any
	/// earlier follow.
	/// </summary>
	void StartFollow (float jumpStrength) {
		//First kill any existing coroutine
		Timing.KillCoroutines (camFollowTag);

		//Only follow when not zooming in to focus to dog
		if (isLooking) return;

		//Run follow
		Timing.RunCoroutine (_Follow (jumpStrength), Segment.LateUpdate, camFollowTag);
	}

	/// <summary>
	/// The delay argument is the jump strength: a strength of 2 waits 2 * 0.2 + 0.3 = 0.7 s.
	/// Vector3.Lerp clamps t to 1, so after 1 / followSpd seconds the camera sits on the target
	/// every frame. The loop never ends by itself; only killing camFollowTag stops it.
	/// </summary>
	IEnumerator<float> _Follow (float delay) {
		//First delay the follow by a small amount, to simulate catching up
		yield return Timing.WaitForSeconds ((delay * 0.2f) + 0.3f);

		//Run following
		Vector3 firstPos = transform.position;
		float lerp = 0;

		while (true) {
			lerp += Timing.DeltaTime * followSpd;



			Vector3 newPos = new Vector3 (target.position.x, target.position.y, transform.position.z);
			newPos = ClampedPos (newPos);


			transform.position = Vector3.Lerp (firstPos, newPos, lerp);

			yield return 0f;
		}
	}

	/// <summary>
	/// A landing during a look must not cancel the look or its refocus.
	/// </summary>
	void EndFollow (float distance) {
        //Do nothing if currently looking at a dog
        if (isLooking)
            return;

		//First kill any existing coroutine
		Timing.KillCoroutines (refocusTag);
		Timing.KillCoroutines (camLookTag);
		Timing.KillCoroutines (camFollowTag);

		Debug.Log ("EndFollow");

		//Refocus back to input position
		Vector3 refocusPos = new Vector3 (target.position.x + camToDogXMargin, prevFocusPos.y, prevFocusPos.z);
		refocusPos = ClampedPos (refocusPos); //Half clamping to allow player to see enough of the screen

		Timing.RunCoroutine (Auto.MoveTo (transform, refocusPos, 0.3f, EaseType.SineIn, camFollowTag), camFollowTag);
	}
	#endregion

	#region Focus on Doge unpaired
	/// <summary>
	/// spd is a move duration in seconds, not a speed. The zoom goes to the max level: with
	/// origOrtho 5 that is 5 - 5 * (3 * 0.08) = 3.8.
	/// </summary>
	void Look (bool finalDoge, bool toPrevPos) {
		isLooking = true;

		//Move duration, shorter for the final doge
		float spd = 0.3f;

        if (finalDoge)
        {
            spd = 0.1f;
        }

		//Block further following 
		Timing.KillCoroutines (camFollowTag);
		Timing.KillCoroutines (zoomTag);

		//Register the dog position if not going back to a previous position
		if (!toPrevPos) {
            GetFocusPos();
		}

		//Look at doge
		Vector3 lookPos = new Vector3 (target.position.x, target.position.y, transform.position.z);
		lookPos = ClampedPos (lookPos);

		Timing.RunCoroutine (ShakeAndLook (lookPos, spd), camLookTag);

		//Concurrently, zoom in
		float newOrtho = origOrtho - (origOrtho * (maxZoomLvl * zoomMultPerLvl));

		Timing.RunCoroutine (_Zoom (newOrtho, false), zoomTag);

		//After a delay, refocus back to original position -> Skip if final
		if (!finalDoge)
			Refocus ();		
	}

	IEnumerator<float> ShakeAndLook (Vector3 pos, float spd) {
		//First shake
		float shakeAmt = 0.8f;
		// The vertical shake is dropped when the camera is within shakeAmt of cameraMinY. The
		// horizontal shake always stays.
		float clampedShakeAmt = transform.position.y - shakeAmt <= cameraMinY ? 0 : shakeAmt;
		yield return Timing.WaitUntilDone (Timing.RunCoroutine (Auto.Shake (transform, new Vector3 (shakeAmt, clampedShakeAmt, 0),0.2f), shakeTag));

		//Move to position
		Vector3 newPos = ClampedPos (pos);
		Debug.Log ("ShakeAndLook");
		yield return Timing.WaitUntilDone (Timing.RunCoroutine (Auto.MoveTo (transform, newPos, spd, EaseType.SineIn, camLookTag), camLookTag));
	}

	/// <summary>
	/// Looks up the object named "Goal" on every call. No refocus is started here, so isLooking
	/// stays set.
	/// </summary>
	void GoalLook () {
		float spd = 0.3f;

		isLooking = true;
		//Get the goal pos
		Vector3 goal = GameObject.Find ("Goal").transform.position;

		//Block further following 
		Timing.KillCoroutines (camFollowTag);
		Timing.KillCoroutines (zoomTag);

		//Look at goal
		Vector3 lookPos = new Vector3 (goal.x, goal.y, transform.position.z);
		lookPos = ClampedPos (lookPos);
		Debug.Log ("GoalLook");
		Timing.RunCoroutine (Auto.MoveTo (transform, lookPos, spd, EaseType.SineIn, camLookTag), camLookTag);

		//Concurrently, zoom in
		float newOrtho = origOrtho - (origOrtho * (maxZoomLvl * zoomMultPerLvl));
		Timing.RunCoroutine (_Zoom (newOrtho, false), zoomTag);	
	}

	void Refocus () {
		//First kill any existing coroutines
		Timing.KillCoroutines (refocusTag);

		//Run refocus
		Timing.RunCoroutine (_Refocus (), refocusTag);
	}

	IEnumerator<float> _Refocus () {
		//Wait first
		yield return Timing.WaitForSeconds (0.2f);
		//Stop all coroutines first
		Timing.KillCoroutines (refocusTag);
		Timing.KillCoroutines (camFollowTag);
		Timing.KillCoroutines (camLookTag);
		Timing.KillCoroutines (zoomTag);

		//Zoom out
		Timing.RunCoroutine (_Zoom (origOrtho, true), zoomTag);

		//Refocus back to input position
		Debug.Log ("Refocus");
		yield return Timing.WaitUntilDone (Timing.RunCoroutine (Auto.MoveTo (transform, new Vector3 (target.position.x + camToDogXMargin, prevFocusPos.y, prevFocusPos.z), 0.3f, EaseType.SineIn, refocusTag), refocusTag));
	}

	/// <summary>
	/// The size snaps back at once. OnRefocusDone fires as soon as the move starts, not when it
	/// finishes.
	/// </summary>
	void DoneRefocus () {
		Debug.Log ("DoneRefocus");

		//Stop all coroutines and reset value
		Timing.KillCoroutines (camFollowTag);
		Timing.KillCoroutines (camLookTag);
		Timing.KillCoroutines (refocusTag);

		cam.orthographicSize = origOrtho;

		//Refocus back to dog
		Timing.RunCoroutine (Auto.MoveTo (transform, new Vector3 (target.position.x + camToDogXMargin, prevFocusPos.y, prevFocusPos.z), 0.3f, EaseType.SineIn, refocusTag));

		// Clearing this lets follow, zoom and landing refocus work again.
		isLooking = false;

		if (OnRefocusDone != null) {
			OnRefocusDone ();
		}
	}
	#endregion

	#region Main Menu
	/// <summary>
	/// isLooking must be cleared before ResetZoom, which returns early while looking.
	/// </summary>
	void ToMenu () {
		//Kill all
		Timing.KillCoroutines (camFollowTag);
		Timing.KillCoroutines (camLookTag);
		Timing.KillCoroutines (zoomTag);
		Timing.KillCoroutines (refocusTag);
		Timing.KillCoroutines (shakeTag);
		Timing.KillCoroutines (menuTag);

		isLooking = false;
		isZooming = false;

		ResetZoom ();

		Timing.RunCoroutine (_ToMenu (), menuTag);
	}

	IEnumerator<float> _ToMenu () {
		//Go up first
		Vector3 menuPos = new Vector3 (transform.position.x, camMenuY, transform.position.z);
		yield return Timing.WaitUntilDone (Timing.RunCoroutine (Auto.MoveTo (transform, Vector3.Lerp (transform.localPosition, menuPos, 0.5f), 0.5f, EaseType.QuadIn, menuTag), menuTag));

		//Then go to menu pos instantly
		transform.position = new Vector3 (0, transform.position.y, transform.position.z);

		//Then go down
		yield return Timing.WaitUntilDone (Timing.RunCoroutine (Auto.MoveTo (transform, menuPos, 0.5f, EaseType.QuadOut, menuTag), menuTag));

		if (OnMenuPositionDone != null) {
			OnMenuPositionDone ();
		}
	}
	#endregion

	#region Zoom
	void SlowZoom (float val) {
		SlowZoom ();
	}

	/// <summary>
	/// Runs once per charging frame and takes one Lerp step each time, so the size eases toward 92%
	/// of origOrtho (level 1). At 60 fps each step covers about 3.5 / 60 ≈ 6% of the remaining gap.
	/// A running zoom coroutine is stopped and the size restored first.
	/// </summary>
	void SlowZoom () {
		//Update zoom lvl
		curZoomLvl = chargeZoomLvl;

		if (isZooming) {
			Timing.KillCoroutines (zoomTag);
			isZooming = false;

			cam.orthographicSize = origOrtho;
		}

		cam.orthographicSize = Mathf.Lerp (cam.orthographicSize, origOrtho - (origOrtho * (chargeZoomLvl * zoomMultPerLvl)), slowZoomSpd * Timing.DeltaTime);
	}

	void Zoom (bool perfectInput) {
		Zoom ();
	}

	/// <summary>
	/// Each spin raises the level by one, capped at maxZoomLvl. Sizes are 92%, 84% and 76% of
	/// origOrtho. Charging already sets level 1, so the first spin after a charge goes to level 2.
	/// </summary>
	void Zoom () {
        //No zoom check for look
        if (isLooking)
            return;

        //Start zooming
        isZooming = true;

		//Get final ortho size
		curZoomLvl = Mathf.Clamp (curZoomLvl + 1, 0, maxZoomLvl);
		float newOrtho = origOrtho - (origOrtho * (curZoomLvl * zoomMultPerLvl));

		//Initiate zoom
		Timing.KillCoroutines (zoomTag);
		Timing.RunCoroutine (_Zoom (newOrtho, false), zoomTag);
	}

	void ResetZoom (float val) {
		ResetZoom ();
	}

	void ResetZoom () {
        //No zoom check for look
        if (isLooking)
            return;
        
        //Start zooming
        isZooming = true;

		//Zoom back to original size
		curZoomLvl = 0;
		//Initiate zoom
		Timing.KillCoroutines (zoomTag);
		Timing.RunCoroutine (_Zoom (origOrtho, true), zoomTag);		
	}

	/// <summary>
	/// Zooms in at zoomSpd units per second and out at 1.5 times that (10.5). The clamp lands
	/// exactly on the target so the loop ends. If the size is already past the target, the loop
	/// exits at once and only isZooming is cleared.
	/// </summary>
	IEnumerator<float> _Zoom (float finalOrthoSize, bool reverse) {
		if (!reverse) {
			//Zoom in
			while (cam.orthographicSize > finalOrthoSize) {
				cam.orthographicSize -= zoomSpd * Timing.DeltaTime;
				cam.orthographicSize = Mathf.Clamp (cam.orthographicSize, finalOrthoSize, Mathf.Infinity);
				yield return 0f;
			}
		} else {
			//Zoom out
			while (cam.orthographicSize < finalOrthoSize) {
				cam.orthographicSize += zoomSpd * 1.5f * Timing.DeltaTime;
				cam.orthographicSize = Mathf.Clamp (cam.orthographicSize, Mathf.NegativeInfinity, finalOrthoSize);
				yield return 0f;
			}
		}

		//End zooming
		isZooming = false;
	}
	#endregion

	#region Misc
	/// <summary>
	/// Only y is limited, and only from below.
	/// </summary>
	Vector3 ClampedPos (Vector3 vector) {
		return new Vector3 (
			vector.x,
			Mathf.Clamp (vector.y, cameraMinY, Mathf.Infinity),
			vector.z
		);
	}
	#endregion
}
