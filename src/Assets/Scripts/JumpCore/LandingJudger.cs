/*
 * Turns each platform landing into Success or Failure. A bad-spin report from SpinMotor marks the
 * current jump as failed, and Judge reads that flag when JumpMotor reports a landing. Only
 * successes pass the platform indices on through OnSubIslandLanding.
 */
using UnityEngine;
using MEC;

public class LandingJudger : MonoBehaviour {
	public enum LandingType { Success, Failure }

	public delegate void OnLandingEvent(LandingType landing);
	public delegate void OnSubIslandLandingEvent(int step, int islandPrefab, int subIsland);

	public static OnLandingEvent			OnLanding;
	public static OnSubIslandLandingEvent	OnSubIslandLanding;

	private bool isGoodSpin = true;

	void Awake() {
		GameStateManager.OnGameInGame += Initialize;
		DogeParty.OnDogePartyRevive += Initialize;
		SpinMotor.OnBadSpinLand += BadSpin;
		SpinMotor.OnSpinEnd += GoodSpin;
		JumpMotor.OnSubIslandLand += Judge;
	}

	void Initialize() { isGoodSpin = true; }

	void BadSpin() { isGoodSpin = false; }
	void GoodSpin() { isGoodSpin = true; }

	void Judge(int step, int islandPrefab, int subIsland) {
		if( OnLanding != null ) {
			if( isGoodSpin ) {
				OnLanding(LandingType.Success);
				if( OnSubIslandLanding != null ) OnSubIslandLanding(step, islandPrefab, subIsland);
			}
			else
				OnLanding(LandingType.Failure);
		}

		// Reset after every judgment, so each jump starts out as good.
		isGoodSpin = true;
	}
}
