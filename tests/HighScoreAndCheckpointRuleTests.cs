// Rule tests of the run's end: the area's top 10 high scores with their parties, and which landings pass a checkpoint.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class HighScoreAndCheckpointRuleTests : Play {
	// Saves a score made by a party of two (characters a and b) into Spring's top 10, as the end screen does.
	void Save(int score, int a, int b) {
		PlayerPrefs.SetInt("Score", score); PlayerPrefs.SetInt("Party_0", a); PlayerPrefs.SetInt("Party_1", b);
		Do("call GameStateManager SaveHighscore");
	}
	static int[] Top(string suffix = "") { return Enumerable.Range(0, 10).Select(i => PlayerPrefs.GetInt("HighScore_Spring_" + i + suffix, -1)).ToArray(); }

	[Fact]
	public void InsertToHighScoreList_KeepsTheTop10InOrder_AndEachScoreWithItsParty() {
		Load(); FirstChar(); Do("call DogeDataManager UnlockCatDoge");
		Save(50, 0, 1); Save(80, 2, 3); Save(60, 4, 5); Save(60, 6, 7); Save(10, 8, 0);	// first, new best, between, a tie (above the older), last
		Assert.Equal(new[] { 80, 60, 60, 50, 10, -1, -1, -1, -1, -1 }, Top());
		Assert.Equal(new[] { 2, 6, 4, 0, 8 }, Top("_Party_0").Take(5));
		Assert.Equal(new[] { 3, 7, 5, 1, 0 }, Top("_Party_1").Take(5));
		// Full: a lower score stays out, a higher one pushes the lowest out.
		for (int s = 100; s < 105; s++) Save(s, 1, 1);
		Save(5, 2, 2); Save(70, 3, 3);
		Assert.Equal(new[] { 104, 103, 102, 101, 100, 80, 70, 60, 60, 50 }, Top());
		// From slot 4: 100 (1,1), 80 (2,3), 70 (3,3), 60 (6,7), 60 (4,5), 50 (0,1); the 10 fell
		// off and the 5 never got in.
		Assert.Equal(new[] { 1, 2, 3, 6, 4, 0 }, Top("_Party_0").Skip(4));
		Assert.Equal(new[] { 1, 3, 3, 7, 5, 1 }, Top("_Party_1").Skip(4));
	}

	[Fact]
	public void LandingCheckpointChecker_PassesOnlyAFurtherCheckpoint_NoneInEndless_CarriedByThePowerUp() {
		Load(); FirstChar();
		List<int> passed = new List<int>();
		LandingCheckpointChecker.OnCheckpointPass += (step, island, sub) => passed.Add(step);
		void Run(params int[] steps) { Do("call GameStateManager StartGame"); foreach (int s in steps) LandingJudger.OnSubIslandLanding(s, 0, 0); Do("call GameStateManager BackToStart"); }
		Do("call AreaManager SetArea 1");	// Summer: checkpoints at steps 10 and 20
		// 5 is no checkpoint, and the later 10s are not further than one already passed, so only
		// 10 and 20 count.
		Run(5, 10, 10, 20, 10);
		Run(20, 10);	// a new run starts from none
		Assert.Equal(new[] { 10, 20, 20 }, passed);
		// While EndlessTerrain is set, no landing passes a checkpoint.
		PlayerPrefs.SetInt("EndlessTerrain", 0);
		Run(10, 20);
		PlayerPrefs.DeleteKey("EndlessTerrain");
		Do("call GameStateManager StartGame"); LandingJudger.OnSubIslandLanding(10, 0, 0); Do("call PowerUpUIManager NavigatePowerUp 3", "call PowerUpUIManager Buy", "call GameStateManager BackToStart");
		Run(10, 20);	// the bought checkpoint's run goes on from 10
		// The last two are the 10 passed before buying and the 20 of the next run, whose 10 is not
		// further than the carried checkpoint.
		Assert.Equal(new[] { 10, 20, 20, 10, 20 }, passed);
	}
}
