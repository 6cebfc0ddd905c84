/*
 * Launches the body with a physics impulse scaled by the charge strength from JumpInputs. It then
 * polls every 0.1 seconds, in the FixedUpdate segment, for a Platform-layer surface under either
 * edge of its box collider. On landing it snaps the body to the platform's height, freezes the
 * rigidbody, raises OnLand with the horizontal distance from where the charge began, and raises
 * OnSubIslandLand with the platform's indices. A Pitfall-tagged platform raises OnPitfallHit
 * instead. Halts and resets freeze the body and stop the landing poll.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using MEC;

public class JumpMotor : MonoBehaviour {
	public delegate void OnJumpLaunchEvent(Vector2 angle);
	public delegate void OnLandEvent(float distance);
	public delegate void OnSubIslandLandEvent(int stepNum, int islandPrefabNum, int subIslandNum);
	public delegate void OnPitfallHitEvent();

	public static OnJumpLaunchEvent		OnJumpLaunch;
	public static OnLandEvent			OnLand;
	public static OnSubIslandLandEvent	OnSubIslandLand;
	public static OnPitfallHitEvent		OnPitfallHit;

	
	private string	landCheckTag;
	private Rigidbody2D rb;
	private BoxCollider2D col;

	private bool isJumping;
	/// <summary>
	/// Minimum and maximum horizontal impulse; the range below gives the minimum and maximum
	/// vertical impulse.
	/// </summary>
	private Vector2 jumpLengthRange = new Vector2(1.4f, 7);
	private Vector2 jumpHeightRange = new Vector2(16f, 32);

	private Vector3 origPos;
	private float beforeJumpX;

	void Awake() {
		landCheckTag = gameObject.GetHashCode() + "LandCheck";

		rb = GetComponent<Rigidbody2D>();
		col = GetComponent<BoxCollider2D>();

		origPos = transform.position;

		GameStateManager.OnGameInGame += Initialize;
		DogeParty.OnDogePartyRevive += Initialize;
		JumpInputs.OnStartCharge += GetBeforeJumpPos;
		TerrainGenerator.OnFirstGenerationDone += Reposition;
		JumpInputs.OnJump += Jump;
		DogeParty.OnDogePartyHit += HaltJump;
		WallChecker.OnBounce += BounceJump;
		LandingGoalChecker.OnGoalPass += HaltJump;

		ChristmasTimer.OnChristmasTimeDone += HaltJump;
		
	}

	void Initialize() {
		Timing.KillCoroutines(landCheckTag);

		transform.position = origPos;
		rb.velocity = new Vector2(0, 0);
		rb.constraints = RigidbodyConstraints2D.FreezeAll;
		isJumping = false;

		beforeJumpX = transform.position.x;
	}

	void GetBeforeJumpPos() { beforeJumpX = transform.position.x; }

	void Reposition(Vector3 pos) { Reposition(pos, true, true); }
	void Reposition(Vector3 pos, bool xOffset = true, bool yOffset = true) {
		// The default offsets place the body 1 unit right of and 0.41 above the given point.
		// origPos moves too, so later Initialize calls return here.
		Vector3 offset = new Vector3(xOffset ? 1 : 0, yOffset ? 0.41f : 0, 0);
		Vector3 reposPos = new Vector3(offset.x + pos.x, offset.y + pos.y, offset.z + pos.z);
		transform.position = reposPos;
		origPos = reposPos;
	}

	void HaltJump(bool a, bool b) { HaltJump(); }
	void HaltJump() {
		Timing.KillCoroutines(landCheckTag);

		rb.velocity = new Vector2(0, 0);
		rb.constraints = RigidbodyConstraints2D.FreezeAll;
		isJumping = false;
	}

	void Jump(float strength) {
        rb.constraints = RigidbodyConstraints2D.FreezeRotation;
		
		// Example: strength 0.5 gives an impulse of (4.2, 24), and strength 0 gives (1.4, 16).
		Vector2 angle = new Vector2(Mathf.Lerp(jumpLengthRange.x, jumpLengthRange.y, strength), Mathf.Lerp(jumpHeightRange.x, jumpHeightRange.y, strength));

		rb.AddForce(angle, ForceMode2D.Impulse); 
		isJumping = true; 

		if( OnJumpLaunch != null ) OnJumpLaunch(angle);

        Timing.RunCoroutine(LandCheck(), Segment.FixedUpdate, landCheckTag);
    }

	void BounceJump(Vector2 angle) {
		rb.velocity = Vector2.zero;
		rb.AddForce(angle, ForceMode2D.Impulse);
	}
	
    IEnumerator<float> LandCheck() {
        int platformLayer = 1 << LayerMask.NameToLayer("Platform");

		float rayLength = .45f;
		float collideMargin = .1f;

		// Without this delay, the rays would start just above the platform being left and report
		// an immediate landing.
		yield return Timing.WaitForSeconds(.5f);

		while(isJumping) {
			// Ray origins sit at the collider's left and right edges in world x, widened by
			// collideMargin, at the body's centre height; each ray reaches 0.45 units down.
			Vector2 colliderL = new Vector2(transform.position.x + (col.offset.x - (col.size.x * .5f)) * transform.localScale.x - collideMargin, transform.position.y);
            Vector2 colliderR = new Vector2(transform.position.x + (col.offset.x + (col.size.x * .5f)) * transform.localScale.x + collideMargin, transform.position.y);
            RaycastHit2D hitL = Physics2D.Raycast(colliderL, Vector2.down, rayLength, platformLayer);
            RaycastHit2D hitR = Physics2D.Raycast(colliderR, Vector2.down, rayLength, platformLayer);

            if(hitL.collider != null || hitR.collider != null) {
                // When both rays hit, the left one wins.
                Transform platform = hitL.collider != null ? hitL.transform : hitR.transform;

				if( platform.tag == "Pitfall" && OnPitfallHit != null ) OnPitfallHit();
				else {
					int step = -1, islandPrefab = -1, subIsland = -1;
					
					SubIslandManager subIslandManager = platform.GetComponent<SubIslandManager>();
					// A platform without SubIslandManager must carry NonIslandPlatform; it reports
					// only a step, leaving the island indices at -1.
					if( subIslandManager == null ) {
						NonIslandPlatform nonIslandPlatform = platform.GetComponent<NonIslandPlatform>();
						step = nonIslandPlatform.step;
					}
					else {
						step = subIslandManager.step;
						islandPrefab = subIslandManager.islandPrefab;
						subIsland = subIslandManager.subIsland;
					}

					Vector3 landPos = new Vector3(transform.position.x, platform.position.y, transform.position.z);
					// x is kept and y snaps to the platform plus the 0.41 offset. origPos updates
					// as well, so a revive restarts from this platform.
					Reposition(landPos, false, true);

					// Land runs before OnSubIslandLand, so OnLand handlers such as SpinMotor's
					// angle check act before LandingJudger judges the landing.
					Land();
					if( OnSubIslandLand != null ) OnSubIslandLand(step, islandPrefab, subIsland);
				}
				// A pitfall hit also ends the loop, leaving the body unfrozen and isJumping true.
				break;
            }
			
			yield return Timing.WaitForSeconds(.1f);
		}
        
    }

	void Land() {
		rb.velocity = Vector2.zero;
		rb.constraints = RigidbodyConstraints2D.FreezeAll;
		isJumping = false;

		// The distance is positive when the body lands to the right of where the last charge
		// started.
		if( OnLand != null )
			OnLand(transform.position.x - beforeJumpX);
	}

	public Vector2 GetMinMaxJumpLength() { return jumpLengthRange; }
	public Vector2 GetMinMaxJumpHeight() { return jumpHeightRange; }
}
