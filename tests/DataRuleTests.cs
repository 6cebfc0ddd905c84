// Tests of the data rules that need no scene: AreaData draws, StatisticCheckData progress, DogeData names.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DataRuleTests
{
	/// <summary>
	/// Draws a content 300 times and returns the set of distinct results. A test can then check
	/// which contents can come out at all without depending on the order of the seeded draws, and
	/// 300 draws make it very unlikely that an outcome with a real chance is missed.
	/// </summary>
	static HashSet<AreaData.SubIslandContent> Contents(AreaData area, bool isPitfall)
	{
		var seen = new HashSet<AreaData.SubIslandContent>();
		for (int i = 0; i < 300; i++) seen.Add(area.GetRandomContent(isPitfall));
		return seen;
	}

	/// <summary>
	/// Works like Contents, but for GetRandomObject: the set holds every index into objects that
	/// came back in 300 tries, including -1 if no pick was made.
	/// </summary>
	static HashSet<int> Picks(AreaData area, SpawnObject[] objects, bool isPitfall)
	{
		var seen = new HashSet<int>();
		for (int i = 0; i < 300; i++) seen.Add(area.GetRandomObject(objects, isPitfall));
		return seen;
	}

	[Fact]
	public void GetRandomContent_DrawsByChance_AndNeverATrampolineOnAPitfall()
	{
		// Every test resets the engine's static state and seeds Random, so the draws and saved
		// prefs from one test never reach the next.
		UnityEngine.Engine.Reset(); UnityEngine.Random.InitState(11);
		AreaData area = ScriptableObject.CreateInstance<AreaData>();
		area.emptyChance = 30; area.elementChance = 0; area.trampolineChance = 70;
		// Element has chance 0, so a non-pitfall draw gives only Empty or Trampoline.
		Assert.Equal(new HashSet<AreaData.SubIslandContent> { AreaData.SubIslandContent.Empty, AreaData.SubIslandContent.Trampoline }, Contents(area, false));
		area.elementChance = 40;
		// On a pitfall, Trampoline never shows, even though its weight is 70 out of 140; only
		// Empty and Element remain.
		Assert.Equal(new HashSet<AreaData.SubIslandContent> { AreaData.SubIslandContent.Empty, AreaData.SubIslandContent.Element }, Contents(area, true));
		// With only a trampoline chance, a pitfall has nothing to draw from and falls back to Empty.
		area.emptyChance = 0; area.elementChance = 0;
		Assert.Equal(new HashSet<AreaData.SubIslandContent> { AreaData.SubIslandContent.Empty }, Contents(area, true));
	}

	[Fact]
	public async System.Threading.Tasks.Task GetRandomObject_NeverPicksANonPitfallObjectForAPitfall()
	{
		UnityEngine.Engine.Reset(); UnityEngine.Random.InitState(12);
		AreaData area = ScriptableObject.CreateInstance<AreaData>();
		// Weights are 10, 80 and 10. The excluded middle object is by far the heaviest, so if the
		// pitfall filter failed it would almost surely appear among the picks.
		SpawnObject[] objects = {
			new SpawnObject { chanceAmt = 10, canBeInPitfall = true },
			new SpawnObject { chanceAmt = 80, canBeInPitfall = false },
			new SpawnObject { chanceAmt = 10, canBeInPitfall = true },
		};
		Assert.Equal(new HashSet<int> { 0, 2 }, Picks(area, objects, true));
		Assert.Equal(new HashSet<int> { 0, 1, 2 }, Picks(area, objects, false));
		// Nothing may go in a pitfall: no pick (-1) rather than rolling for ever.
		objects[0].canBeInPitfall = objects[2].canBeInPitfall = false;
		// The pick runs on a worker task with WaitAsync, so a loop that never ends throws a
		// TimeoutException after 5 seconds and fails the test instead of hanging the whole run.
		Assert.Equal(-1, await System.Threading.Tasks.Task.Run(() => area.GetRandomObject(objects, true)).WaitAsync(System.TimeSpan.FromSeconds(5)));
	}

	/// <summary>
	/// Builds a statistic named "Stat" in the Coins category. The tests read its progress from
	/// type_category ("Total_Coins") and its done mark from name_Done ("Stat_Done"), each behind an
	/// optional prefix.
	/// </summary>
	static StatisticCheckData Stat(StatisticCheckData.StatisticType type, int target)
	{
		StatisticCheckData stat = ScriptableObject.CreateInstance<StatisticCheckData>();
		stat.name = "Stat"; stat.statisticType = type; stat.category = "Coins"; stat.target = target;
		return stat;
	}

	[Fact]
	public void StatisticIsDone_WhenProgressReachesTarget_OrADoneMarkExists()
	{
		UnityEngine.Engine.Reset(); UnityEngine.Random.InitState(15);
		StatisticCheckData stat = Stat(StatisticCheckData.StatisticType.Total, 10);
		Assert.False(stat.IsDone());
		PlayerPrefs.SetInt("Total_Coins", 9);
		Assert.False(stat.IsDone());
		// The count 9 was one short, and 10 equals the target, so the statistic is now done.
		PlayerPrefs.SetInt("Total_Coins", 10);
		Assert.True(stat.IsDone());
		// A pre-key reads its own progress and its own mark, not the unprefixed ones.
		Assert.False(stat.IsDone("P_"));
		PlayerPrefs.SetInt("P_Total_Coins", 12);
		Assert.True(stat.IsDone("P_"));
		// The value 0 is stored, yet the statistic counts as done: only the key's presence
		// matters, even under a prefix with no progress key at all.
		PlayerPrefs.SetInt("Q_Stat_Done", 0); // any value counts as a mark
		Assert.True(stat.IsDone("Q_"));
		// Setting the count to 0 undoes the done state, which shows it came from the count. Then
		// the unprefixed Stat_Done mark makes it done again at 0.
		PlayerPrefs.SetInt("Total_Coins", 0);
		Assert.False(stat.IsDone());
		PlayerPrefs.SetInt("Stat_Done", 0);
		Assert.True(stat.IsDone());
	}

	[Fact]
	public void StatisticGetProgressToString_ClampsOnlyWhenAsked_AndDoneShowsTarget()
	{
		UnityEngine.Engine.Reset(); UnityEngine.Random.InitState(16);
		StatisticCheckData stat = Stat(StatisticCheckData.StatisticType.Total, 10);
		PlayerPrefs.SetInt("Total_Coins", 15);
		// Without clamping, an overshoot of 15 against a target of 10 is shown as it is; with
		// clamping it shows the target.
		Assert.Equal("15/10", stat.GetProgressToString());
		Assert.Equal("10/10", stat.GetProgressToString(true));
		PlayerPrefs.SetInt("P_Total_Coins", -20);
		Assert.Equal("-10/10", stat.GetProgressToString(true, "P_"));
		// A done mark under P_ shows the target whatever the stored count, even with clamping off.
		PlayerPrefs.SetInt("P_Stat_Done", 1);
		Assert.Equal("10/10", stat.GetProgressToString(false, "P_"));
	}

	[Fact]
	public void DogeGetName_KeepsAGivenName_ElseGivesAndKeepsARandomOne()
	{
		UnityEngine.Engine.Reset(); UnityEngine.Random.InitState(17);
		DogeData given = ScriptableObject.CreateInstance<DogeData>();
		given.name = "Shiba";
		// A name already stored under name_GivenName is returned as is and left unchanged.
		PlayerPrefs.SetString("Shiba_GivenName", "Rex");
		Assert.Equal("Rex", given.GetName());
		Assert.Equal("Rex", PlayerPrefs.GetString("Shiba_GivenName", ""));
		var names = new HashSet<string>();
		// Each of the 40 doges has its own name and so its own key. The first call must give a
		// non-empty name and store it, and the second call must return that same stored name.
		for (int i = 0; i < 40; i++)
		{
			DogeData doge = ScriptableObject.CreateInstance<DogeData>();
			doge.name = "Doge" + i;
			string first = doge.GetName();
			Assert.False(string.IsNullOrEmpty(first));
			Assert.Equal(first, PlayerPrefs.GetString("Doge" + i + "_GivenName", ""));
			Assert.Equal(first, doge.GetName());
			names.Add(first);
		}
		// With more than 10 distinct names among 40, a fixed name or a very small pool would fail
		// this check.
		Assert.True(names.Count > 10, "names should be drawn at random, got " + names.Count);
	}
}
