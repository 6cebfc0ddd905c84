// Rules of the run: the landing score (ScoreCounter.ApplyScore), losing party members (DogeParty.DogeHit), the spin's landing angle (SpinMotor), and destroyed components letting go of the game's static events.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RunRuleTests : RunPlay {
	List<string> scored = new List<string>();

	// A landing on the given step's sub-island, as JumpMotor reports it (LandingJudger judges it, then ApplyScore runs).
	void Land(int step) { JumpMotor.OnSubIslandLand(step, 0, 0); }

	string Scored() { string s = string.Join(", ", scored); scored.Clear(); return s; }

	[Fact]
	public void LandingScore_SamePlatformLosesTheStoredSpin_SunglassesDoubleIt_EndlessHasNoCheckpointBonus() {
		StartRun(1);	// Spring: 20 steps, a checkpoint at 10
		ScoreCounter.OnCollectScore += (desc, amount) => scored.Add(desc + " " + amount);
		Land(3); Land(3);
		Assert.Equal("Good Landing 30, Same Platform 0", Scored());
		// Only this run's subscription records, so the list holds each landing's entries once.
		SpinInputs.OnSpin(true); Land(3);	// a spin stored, then lost on the same platform
		PlayerPrefs.SetInt("PowerUp_Sunglasses", 0);
		SpinInputs.OnSpin(false); Land(10);	// a spin doubled with Sunglasses, added at the checkpoint
		Assert.Equal("<color=yellow>Perfect</color> Spin 3, Same Platform 0, Spin 4, Checkpoint 1 110", Scored());
		// 30 + 4 + 110 = 144. The perfect spin's 3 was lost on the same platform and never reaches
		// Score.
		Assert.Equal(144, PlayerPrefs.GetInt("Score"));
		StartRun(1, 1, "EndlessTerrain");
		ScoreCounter.OnCollectScore += (desc, amount) => scored.Add(desc + " " + amount);
		// 10 steps x 10 with no checkpoint entry.
		Land(10);
		Assert.Equal("Good Landing 100", Scored());
	}

	[Fact]
	public void DogeHit_MembersFallInOrder_OneHitAJump_TheRunIsLostAfterTheLastOne() {
		StartRun(1, 3);
		List<int> hits = new List<int>();
		bool lastHit = false, lost = false;
		DogeParty.OnDogeHit += (id, toPrevPos) => hits.Add(id);
		DogeParty.OnDogePartyLastHit += () => lastHit = true;
		DogeParty.OnDogePartyLose += () => lost = true;
		Hazard.OnHit();
		// Ignored until the doge is vulnerable again.
		Hazard.OnHit();	// ignored until the doge is vulnerable again (the next jump)
		Do("wait 1.5");
		// OnInvulnerableEnd stands in for the next jump, making each hazard kind able to hit
		// again.
		DogeCollider.OnInvulnerableEnd(); WallChecker.OnBonk(); Do("wait 1.5");
		Assert.Equal(new[] { 0, 1 }, hits);
		Assert.False(lastHit);
		DogeCollider.OnInvulnerableEnd(); EnemyBopping.OnEnemyBopPlayer(true);
		Assert.Equal(new[] { 0, 1, 2 }, hits);
		Assert.True(lastHit);
		// 2 s into a 2.5 s delay the run is still going; 1 s more passes it.
		Do("wait 2"); Assert.False(lost);	// the run is lost 2.5 s after the last hit
		Do("wait 1");
		Assert.True(lost);
	}

	[Fact]
	public void SpinAngleCheck_ALandingTiltedOver40DegreesIsBad_ElseTheSpinRecovers() {
		StartRun(1, 3);
		List<LandingJudger.LandingType> landings = new List<LandingJudger.LandingType>();
		LandingJudger.OnLanding += landing => landings.Add(landing);
		Transform spin = GameObject.Find("Spin Anchor").transform;
		// 321 and 319 are -39 and -41 degrees, so the 40 degree limit holds on both sides.
		foreach (float z in new[] { 39f, 321f, 41f, 319f }) {
			spin.eulerAngles = new Vector3(0, 0, z);
			// OnLand comes first so SpinMotor sees the tilt before the landing is judged.
			JumpMotor.OnLand(0);
			Land(1);
			Do("wait 0.1");
		}
		Assert.Equal(new[] { LandingJudger.LandingType.Success, LandingJudger.LandingType.Success, LandingJudger.LandingType.Failure, LandingJudger.LandingType.Failure }, landings);
		spin.eulerAngles = new Vector3(0, 0, 30);
		JumpMotor.OnLand(0);
		Do("wait 0.1");
		Assert.Equal(0, spin.eulerAngles.z, 2);	// turned back upright
	}
	[Fact]
	public void DestroyedComponents_NoLongerAnswerTheGamesEvents() {
		Load(2);
		FirstChar();
		// Opening and leaving Higher or Lower first makes the tween subscribe to its events.
		Do("wait 1.1", "click Higher or Lower", "wait 1", "click Exit Higher Lower", "wait 1.1");
		int finished = 0;
		JumpFinisher.OnJumpFinish += () => finished++;
		HigherLowerGameTween tween = Get<HigherLowerGameTween>();
		// If the destroyed tween still answered, this button would show as active again.
		tween.startButtons[0].SetActive(false);
		foreach (Component c in new Component[] { Get<PhoneTapFeedback>(), Get<JumpFinisher>(), Get<StatisticsManager>(), Get<GameEndConfetti>(), tween }) Object.Destroy(c);
		// Object.Destroy takes effect at the end of the frame, so the short wait makes the
		// components gone before the run starts.
		Do("wait 0.02", "call GameStateManager StartGame", "wait 1.5", "press", "wait 0.5", "release", "wait 3");
		HigherLowerGameController.OnClaim();
		// The tap count is taken before Pause, so any tap object spawned by a destroyed
		// PhoneTapFeedback would change it.
		int taps = GameObject.All.Count(g => g.name == "Tap Object(Clone)");
		Do("click Pause");
		Assert.Equal((taps, 0, 0), (GameObject.All.Count(g => g.name == "Tap Object(Clone)"), finished, PlayerPrefs.GetInt("Total_Jump")));
		Assert.False(tween.startButtons[0].activeSelf);
		Assert.DoesNotContain(LandingGoalChecker.OnGoalPass.GetInvocationList(), d => d.Target is GameEndConfetti);
	}
}
