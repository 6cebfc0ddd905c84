// Jobs J6-J10 played through the host's scene: spin, losing doges and the run, wall bounce, enemies, coins and costumes.
using System.Linq;
using UnityEngine;
using Xunit;

public class RunJobTests : RunPlay {
	[Fact]
	public void J6_Spin_QuickTapScoresAPerfectSpinAtTheLanding_ALateOneBonks() {
		StartRun(1, 2);
		// The first charge of 0.8 s launches. The second press, 0.2 s into the flight and held 0.7
		// s, is the spin. The last wait covers the landing.
		string shown = Do("press", "wait 0.8", "release", "wait 0.2", "press", "wait 0.7", "release", "wait 1.4", "show");	// held: one spin
		Assert.Contains("Perfect Spin", shown);
		Assert.Equal(1, PlayerPrefs.GetInt("Run_Spin"));
		Assert.Contains("+33</size> Good Landing", shown);	// 3 steps x 10 + the perfect spin's 3
		Assert.Equal(33, PlayerPrefs.GetInt("Score"));
		// A tap 0.6 s after take-off leaves the doge still tilted when it lands.
		shown = JumpTo(6, tapAt: 0.6f) + Do("show");	// still spinning (tilted) at the landing
		Assert.Contains("Bonk!", shown);
		Assert.Equal(33, PlayerPrefs.GetInt("Score"));
		Assert.True(PlayerPrefs.HasKey("PartyDeath_0"));	// the first member lost
	}

	[Fact]
	public void J7_LoseDoges_TheShieldTakesTheFirstHit_LakituBringsThePartyBack_TheLastOneEndsTheRun() {
		StartRun(3, 2, "PowerUp_Shield");
		// 0.8 short of the pit's x comes down inside the pitfall.
		JumpToX(Pit(4).position.x - 0.8f);	// into the pitfall: the shield breaks
		Assert.False(PlayerPrefs.HasKey("PowerUp_Shield"));
		Assert.False(PlayerPrefs.HasKey("PartyDeath_0"));
		Assert.Equal(-2, scene.mainDoge.transform.position.x, 2);	// back at the take-off
		JumpToX(Pit(4).position.x - 0.8f);
		Assert.True(PlayerPrefs.HasKey("PartyDeath_0"));
		Assert.Equal(-2, scene.mainDoge.transform.position.x, 2);
		// With two members and member 0 already lost, this hit is on the last one.
		JumpTo(1);	// onto the spike ball: the last member
		// 4 s covers the 2.5 s delay between the last hit and the lost run.
		Assert.Contains("Game State Text: \"Game Over!\"", Do("wait 4", "show"));
	}

	[Fact]
	public void J8_WallBounce_AWallCloseToTheTakeOffBouncesTheDogeBack() {
		StartRun(5, 2);
		bool bounced = false;
		WallChecker.OnBounce += angle => bounced = true;
		JumpTo(3);
		string shown = JumpToX(Pit(4).position.x + 0.3f) + Do("show");	// short of the raised block after the pitfall
		Assert.True(bounced);
		Assert.Contains("Same Platform", shown);
		Assert.DoesNotContain("Bonk!", shown);
		Assert.False(PlayerPrefs.HasKey("PartyDeath_0"));
	}

	[Fact]
	public void J9_Enemies_PatrolBetweenTheirPoints_LandingOnOneBopsIt() {
		StartRun(1, 3);
		Transform walker = SubIsland(3).Find("Walker(Clone)"), body = walker.GetChild(0);
		// 40 samples 0.1 s apart span 4 s, enough to reach both patrol points through a 2.5 s
		// stop.
		float[] xs = Enumerable.Range(0, 40).Select(i => { Do("wait 0.1"); return body.localPosition.x; }).ToArray();
		Assert.Equal(-0.4f, xs.Min(), 2);	// from point A to point B (a stop of 2.5 s at each), the body kept on its sub-island
		Assert.Equal(0.4f, xs.Max(), 2);
		body.gameObject.SetActive(false);	// disabled and enabled again, it still answers the jumps
		body.gameObject.SetActive(true);
		string shown = JumpTo(3) + Do("show");
		Assert.Contains("Enemy Bop", shown);
		Assert.Equal(35, PlayerPrefs.GetInt("Score"));	// 3 steps x 10 + 5
		Do("wait 2");
		// Unity's == reports a destroyed object as null.
		Assert.True(walker == null);	// died and destroyed
	}

	[Fact]
	public void J10_CoinsAndCostumes_CollectedOnTouch_TheCoinMagnetPullsCoinsIn() {
		StartRun(1, 1);
		Transform coin = SubIsland(1).Find("Coin(Clone)");
		Assert.Contains("Coin Counter: \"0001\"", JumpTo(1) + Do("show"));
		Assert.Equal(1, PlayerPrefs.GetInt("Coins"));
		Assert.True(coin == null);
		Assert.Contains("Step Counter: \"0003\"", JumpTo(3) + Do("show"));	// the step landed on, not a sum of steps
		JumpTo(5);	// the Party Hat costume collectible
		Assert.True(PlayerPrefs.HasKey("Costume Unlocked Party Hat"));
		// A new run reloads the scene, so the earlier coin count is not carried into this one.
		StartRun(1, 1, "PowerUp_Coin Magnet");	// the coin 1.3 away comes to the doge without a jump
		Assert.Contains("Coin Counter: \"0002\"", Do("wait 1", "show"));
	}
}
