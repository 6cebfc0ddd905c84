// Job tests of the run's end and extras: checkpoints and goal, end screen, revive, power-ups, pause, seasonal areas, visuals (J11-J13, J17, J28, J30, J31).
using System.Linq;
using UnityEngine;
using TMPro;
using Xunit;

public class RunExtrasJobTests : RunPlay {
	// Hops towards the step, each time onto the furthest sub-island in reach that holds nothing to touch (the step itself may).
	protected void RunTo(int step) { for (int hops = 0; landedStep < step && hops < 12; hops++) Hop(step); }
	protected void Hop(int step = int.MaxValue) {
		float x = scene.mainDoge.transform.position.x;
		// Candidates lie less than 6 units ahead. Max throws if none is in reach.
		JumpTo(Grounds().Where(m => m.step <= step && m.transform.position.x - x < 6 && (m.step == step || Bare(m))).Max(m => m.step));
	}
	/// <summary>
	/// Only sub-islands with a BoxCollider2D are ground to land on.
	/// </summary>
	protected SubIslandManager[] Grounds() { return Under<SubIslandManager>(scene.terrain.transform).Where(m => m.GetComponent<BoxCollider2D>() != null).ToArray(); }
	/// <summary>
	/// Bare means the island's own collider is the only one under it.
	/// </summary>
	protected static bool Bare(SubIslandManager m) { return Under<Collider2D>(m.transform).Length == 1; }

	// Jumps into the next pitfall, spinning so that its far side bonks rather than bounces the doge back: a doge lost.
	// Waits for Lakitu's return, or for the end screen's buttons after the last doge. Returns the take-off spot.
	protected Vector3 FallInPit() {
		Vector3 spot = scene.mainDoge.transform.position;
		// The nearest pit more than 1 unit ahead; First throws if there is none.
		Transform pit = Under<Transform>(scene.terrain.transform).Where(t => t.tag == "Pitfall" && t.position.x > spot.x + 1).OrderBy(t => t.position.x).First();
		Jump(Strength(pit.position.x - spot.x), 0.35f, 0);
		GameStateManager gsm = Get<GameStateManager>();
		// Polls in 0.1 s steps for at most 8 s.
		for (float t = 0; t < 8 && !canJump && !(gsm.end.enabled && gsm.closeGameEndBtn.activeSelf); t += 0.1f) Do("wait 0.1");
		return spot;
	}

	// A run in the seasonal area that the live event puts on (endless: no goal, no checkpoints), with nothing in the way but
	// coins, houses and firecrackers.
	protected void EventRun(int area) {
		eventArea = area;
		StartRun();
		// Chances are zeroed before the return to the start, so Play lays the terrain without
		// them.
		foreach (AreaData a in scene.areas) a.enemyChance = a.hazardChance = 0;
		// Reset so RunTo counts the new run's landings.
		landedStep = -1;
		Do("call GameStateManager BackToStart", "wait 1.5", "click Play", "wait 1.5");
	}

	// Lands on the nearest sub-island holding a T (hopping on till one comes up) and returns its step.
	protected int LandOn<T>() where T : Component {
		int[] steps = { };
		for (int hops = 0; hops < 12 && steps.Length == 0; hops++) {
			// The T's parent sub-island, kept only if it is ground.
			steps = Under<T>(scene.terrain.transform).Select(c => c.transform.parent.GetComponent<SubIslandManager>()).Where(m => m.GetComponent<BoxCollider2D>() != null).Select(m => m.step).ToArray();
			if (steps.Length == 0) Hop();
		}
		RunTo(steps.Min());
		return steps.Min();
	}

	protected string Text(string name) { return GameObject.Find(name).GetComponent<TMP_Text>().text; }

	[Fact]
	public void J11_CheckpointThenGoal_CompletesSpringAndUnlocksItsReward() {
		StartRun(4);
		RunTo(10);
		Assert.Contains("Checkpoint 1", Get<ScoreReporter>().GetComponent<TMP_Text>().text);
		Assert.True(PlayerPrefs.HasKey("Checkpoint_CanPurchase"));
		RunTo(20);
		Assert.Contains("Goal", Get<ScoreReporter>().GetComponent<TMP_Text>().text);
		Assert.Equal("Obtained!", Under<TMP_Text>(GameObject.Find("Goal").transform)[0].text);
		Do("wait 3");
		Assert.True(Get<GameEndConfetti>().GetComponent<ParticleSystem>().isPlaying);
		Assert.True(new[] { "Spring_Completed", "Summer_Unlocked", "Golden Doge_Unlocked" }.All(PlayerPrefs.HasKey));
		Assert.True(Get<GameStateManager>().end.enabled);
		Assert.Equal("Area Complete!", Text("Game State Text"));
		// Played again (made short): the character reward is had, so the goal pays Spring's 50 end coins besides the pickups.
		int coins = PlayerPrefs.GetInt("Coins");
		scene.areas[0].steps = 5;
		// An empty output means no press was refused.
		Assert.Equal("", Do("call AreaManager SetArea 0", "wait 1", "click Play Again"));
		landedStep = -1;
		Do("wait 1.5");
		RunTo(5);
		// 50 end coins plus the run's pickups, and no character.
		Assert.Equal((5, coins + 50 + PlayerPrefs.GetInt("Run_CoinCollect")), (landedStep, PlayerPrefs.GetInt("Coins")));
		// Summer (nothing in the way) gives no character: its goal pays its 100 end coins.
		coins = PlayerPrefs.GetInt("Coins");
		scene.areas[1].steps = 5;
		scene.areas[1].enemyChance = scene.areas[1].hazardChance = 0;
		Assert.Equal("", Do("wait 3", "call AreaManager SetArea 1", "wait 1", "click Play Again"));
		landedStep = -1;
		Do("wait 1.5");
		RunTo(5);
		Assert.Equal((5, coins + 100 + PlayerPrefs.GetInt("Run_CoinCollect")), (landedStep, PlayerPrefs.GetInt("Coins")));
	}

	[Fact]
	public void J12_RunEnds_EndScreenCountsTheScoreAndTheTop10KeepsIt() {
		StartRun(5, 2);
		RunTo(2);
		FallInPit();	// a member lost on step 2
		// Spring has 20 steps, so the fall's step over 20 is its share of the bar.
		float fell = PlayerPrefs.GetInt("PartyDeath_0") / 20f;
		RunTo(5);
		int score = PlayerPrefs.GetInt("Score");
		FallInPit();
		GameStateManager gsm = Get<GameStateManager>();
		// The marks along the bar: the lost member where it fell, the checkpoint (step 10) and the goal at the end.
		float[] iconX = new[] { gsm.memberDogeProgressIcon[0], gsm.mainDogeProgressIcon, gsm.checkpointProgressIcon[0], gsm.goalProgressIcon }.Select(icon => icon.transform.localPosition.x).ToArray();
		// Each mark sits at its share times the bar width: the checkpoint at 10/20, the goal at 1.
		Assert.Equal(new[] { fell, 5 / 20f, 10 / 20f, 1 }.Select(v => v * ((RectTransform)gsm.progressBar.transform).sizeDelta.x), iconX);
		Assert.True(fell > 0 && iconX[0] < iconX[3]);
		Assert.True(gsm.end.enabled);
		Assert.Equal("Game Over!", Text("Game State Text"));
		Assert.Equal(score.ToString(), Text("Score Text"));
		Assert.Equal(5 / 20f, gsm.progressBar.value, 3);
		Assert.True(gsm.highScoreLabel.activeSelf && gsm.reviveObjects.All(o => o.activeSelf));
		Assert.Contains("GooglePlay: ReportScore " + score + " LEADERBOARD_ID_SPRING", Engine.Reports);
		Do("call GameStateManager SaveHighscore");
		Assert.Equal(score, PlayerPrefs.GetInt("HighScore_Spring_0"));
		Assert.Equal(PlayerPrefs.GetInt("Party_0"), PlayerPrefs.GetInt("HighScore_Spring_0_Party_0", -1));
		// Every 6th end shows a pop-up ad.
		for (int i = 0; i < 5; i++) Do("call GameStateManager LoseGame", "wait 1");
		Assert.Contains("Ads: Show video", Engine.Reports);
	}

	[Fact]
	public void J13_ReviveOncePerRun_ThenBackToTheMenuWithTheRatePrompt() {
		// The prefs file is written before the scene loads, so the run starts with 52 coins.
		System.IO.File.WriteAllText(prefsFile, "Coins\t52\n");
		StartRun();
		RunTo(3);
		Vector3 spot = FallInPit();
		int coins = PlayerPrefs.GetInt("Coins");
		Do("click Revive", "wait 3");
		GameStateManager gsm = Get<GameStateManager>();
		Assert.True(gsm.ingame.enabled && !gsm.end.enabled);
		Assert.Equal(spot, scene.mainDoge.transform.position);
		Assert.Equal(1, PlayerPrefs.GetInt("Total_Revive"));
		// A revive costs 40.
		Assert.Equal(coins - 40, PlayerPrefs.GetInt("Coins"));
		FallInPit();
		Assert.Equal("Play again?", Text("Continue Text"));
		Assert.True(gsm.restartObjects.All(o => o.activeSelf) && gsm.reviveObjects.All(o => !o.activeSelf));
		// Only one revive per run: the ad revive is not shown after the coin one.
		Assert.Equal("Ad Revive: not shown\n", Do("click Ad Revive"));
		// The next run's revive: an ad.
		Do("wait 1", "click Play Again", "wait 1.5");
		FallInPit();
		Do("click Ad Revive", "wait 3");
		Assert.Equal(1, PlayerPrefs.GetInt("Total_AdRevive"));
		Assert.Contains("Ads: Show rewardedVideo", Engine.Reports);
		for (int i = 0; i < 3; i++) Do("call DogeDataManager UnlockCatDoge");
		Do("call GameStateManager BackToStart");
		Assert.True(gsm.start.enabled && gsm.rate.enabled && !gsm.ingame.enabled);
	}

	[Fact]
	public void J17_PowerUpsActInTheNextRun_CheckpointRestartsThere_AllResetAfterIt() {
		StartRun();
		RunTo(10);
		FallInPit();
		Assert.Equal("Game Over!", Text("Game State Text"));
		PlayerPrefs.SetInt("Coins", 300);
		Do("wait 1.5", "click Close", "wait 1.1", "click Shop", "wait 1.1", "click Power-ups");
		foreach (string p in new[] { "Shield", "Sunglasses", "Coin Magnet", "Checkpoint" }) Do("click " + p, "click Buy Power-up");
		// The four power-ups cost 220 of the 300.
		Assert.Equal(80, PlayerPrefs.GetInt("Coins"));
		scene.areas[0].steps = 40;	// a goal beyond the first terrain
		Do("wait 1.1", "click Back To Menu", "wait 1.5", "click Play", "wait 1.5");
		Assert.True(Grounds().Max(m => m.transform.position.x) < Get<TerrainGenerator>().spawnPointEnd.position.x + 7.5f);	// laid as far as the spawn end
		Assert.True(GameObject.Find("Shield").GetComponent<SpriteRenderer>().enabled && GameObject.Find("Sunglasses 0").GetComponent<SpriteRenderer>().enabled);
		Assert.True(GameObject.Find("Coin Magnet").GetComponent<CircleCollider2D>().enabled);
		// The run goes on from the checkpoint: its terrain, its steps, and scores counted from there.
		Assert.Equal(10, Grounds().First(m => Mathf.Abs(m.transform.position.x + 0.75f - scene.mainDoge.transform.position.x) < 0.75f).step);
		Assert.Equal("0010", Text("Step Counter"));
		int next = Grounds().Where(m => m.step > 10).Min(m => m.step);
		RunTo(next);
		// 10 per step counted from step 10, plus coins, plus 5 per bop.
		Assert.Equal((landedStep - 10) * 10 + PlayerPrefs.GetInt("Run_CoinCollect") + 5 * PlayerPrefs.GetInt("Run_EnemyBop"), PlayerPrefs.GetInt("Score"));
		// The shield takes one hit; the last doge lost ends the run and the power-ups with it.
		FallInPit();
		// The shield took the hit: no doge was lost and the next jump is allowed.
		Assert.True(canJump && !PlayerPrefs.HasKey("PowerUp_Shield"));
		FallInPit();
		Assert.DoesNotContain(PlayerPrefs.All, kv => kv.Key.StartsWith("PowerUp_"));
	}

	[Fact]
	public void J28_PauseStopsTimeOnlyBetweenJumps() {
		StartRun();
		JumpTo(1);
		Pauser pauser = Get<Pauser>();
		TMP_Text report = Get<ScoreReporter>().GetComponent<TMP_Text>();
		Do("click Pause", "wait 3");
		Assert.True(Time.timeScale == 0 && pauser.pausePopup.enabled);
		Assert.Contains("Good Landing", report.text);	// frozen: the landing's report stays up
		Do("click Resume", "wait 2");
		Assert.True(Time.timeScale == 1 && !pauser.pausePopup.enabled && report.text == "");
		// Pause is pressed 0.1 s after release, while the doge is airborne.
		Do("press", "wait 0.3", "release", "wait 0.1", "click Pause");
		Assert.True(Time.timeScale == 1 && !pauser.pausePopup.enabled);	// not during a jump
	}

	[Fact]
	public void J30_SeasonalAreas_ClocksGiftsFirecrackersAndFireworks() {
		EventRun(2);	// Christmas: clock from 19:00, its music, costume and tutorial; a house gives a gift
		Assert.Equal("07:00", Text("Christmas Timer"));
		Assert.Equal("Christmas In Game Theme", Get<SoundManager>().bgmPlayer.clip.name);
		Assert.True(GameObject.Find("Costume 0").GetComponent<SpriteRenderer>().enabled && Get<MiniTutorialChristmas>().GetComponent<TMP_Text>().enabled);
		int step = LandOn<ChristmasHouse>();
		// 10 per step, 100 for the gift, plus the coins.
		Assert.Equal(step * 10 + 100 + PlayerPrefs.GetInt("Run_CoinCollect"), PlayerPrefs.GetInt("Score"));
		Transform house = Under<ChristmasHouse>(scene.terrain.transform)[0].transform;	// enabled again, a house keeps one animal
		house.gameObject.SetActive(false);
		house.gameObject.SetActive(true);
		// One frame passes so the house's re-enable code runs before the children are counted.
		Do("wait 0.02");
		Assert.Single(house.Cast<Transform>(), t => t.name == "Reindeer(Clone)" || t.name == "Penguin(Clone)");
		GameStateManager gsm = Get<GameStateManager>();
		for (int t = 0; t < 100 && !gsm.end.enabled; t++) Do("wait 1");	// midnight ends the run
		Assert.Equal("Area Complete!", Text("Game State Text"));
		EventRun(3);	// New Year: clock, particles, firecrackers and fireworks
		int fireworks = 0;
		// Subscribed before the firecracker landing so the fireworks it sets off are counted.
		BGFireworkSpawner.OnFireworkSpawn += () => fireworks++;
		Assert.Equal("07:00", Text("New Year Timer"));
		Assert.True(GameObject.Find("New Year Particles").GetComponent<ParticleSystem>().isPlaying && Get<MiniTutorialNewYear>().GetComponent<TMP_Text>().enabled);
		step = LandOn<NewYearFirecracker>();
		Do("wait 0.5");
		// The firecracker adds 100, as the gift does.
		Assert.Equal(step * 10 + 100 + PlayerPrefs.GetInt("Run_CoinCollect"), PlayerPrefs.GetInt("Score"));
		Assert.True(fireworks > 0);
		EventRun(4);	// Chinese New Year: its own clock and particles
		Assert.Equal("07:00", Text("Special Event Timer"));
		Assert.True(GameObject.Find("Chinese New Year Particles").GetComponent<ParticleSystem>().isPlaying);
	}

	[Fact]
	public void J30_Trampoline_CarriesTheDogeItsSkipStepsOn_AndThatLandingCounts() {
		StartRun(5, 2);
		int step = LandOn<Trampoline>();
		// The trampoline carries the doge on by its skip steps, and that landing is the one
		// counted.
		Assert.Equal(step + Get<TrampolineManager>().GetSkipSteps(), landedStep);
		Assert.True(canJump);	// the followers caught up and the next jump is allowed
		Assert.Equal(landedStep * 10 + PlayerPrefs.GetInt("Run_CoinCollect"), PlayerPrefs.GetInt("Score"));
		Assert.Equal(1, PlayerPrefs.GetInt("Total_TrampolineJump"));
		// No trampoline that would carry the doge past the goal: with a goal at step 5 and only trampolines to draw, none.
		scene.areas[0].steps = 5;
		scene.areas[0].emptyChance = scene.areas[0].elementChance = 0;
		Do("call GameStateManager BackToStart", "wait 1.5", "click Play", "wait 1.5");
		Assert.Empty(Under<Trampoline>(scene.terrain.transform));
	}

	[Fact]
	public void J31_RunVisuals_CameraAndFollowersCatchUp_TrajectoryWhileCharging() {
		StartRun(1, 3);
		JumpTo(2);
		Transform doge = scene.mainDoge.transform, cam = scene.mainCamera.transform;
		// Equal to two decimal places.
		Assert.Equal(doge.position.x + Get<PlayerTracker>().camToDogXMargin, cam.position.x, 2);	// the camera followed the doge and refocused on it
		Assert.Equal(3, Get<DogeParty>().GetParty().Length);
		Assert.All(new[] { 1, 2 }.Select(i => GameObject.Find("Follower " + i).transform), f => Assert.True(Vector3.Distance(f.position, doge.position) < 1));
		Camera view = scene.mainCamera.GetComponent<Camera>();
		float size = view.orthographicSize;
		Do("press", "wait 0.3");
		Assert.Contains(Under<SpriteRenderer>(scene.playArea.transform), r => r.name.StartsWith("Trajectory Point") && r.gameObject.activeInHierarchy);
		Assert.True(view.orthographicSize < size);	// zooms in while charging
	}
}
