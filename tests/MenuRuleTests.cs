// Rules behind the menus and shops: character draws and unlocks, area shop states, mission tracking, statistics resets, a skipped ad.
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using Lock = DogeDataManager.LockType;
using Group = DogeData.CharaGroup;

public class MenuRuleTests : Play {
	// Characters (scene data): 0-3 dogs, 4-6 cats, 7-8 others.
	[Fact]
	public void GetRandomDoge_KeepsToTheLockAndGroupFilters_AndGivesMinusOneWhenNoneFits() {
		Load();
		foreach (string n in new[] { "Corgi", "Tabby", "Siamese" }) PlayerPrefs.SetInt(n + "_Unlocked", 0);
		int[] Draw(Lock l, bool specific = false, Group g = Group.Other) {
			// 200 draws collect every index that can come up. Distinct and sorted give a set to
			// compare.
			return Enumerable.Range(0, 200).Select(_ => DogeDataManager.i.GetRandomDoge(l, specific, g)).Distinct().OrderBy(x => x).ToArray();
		}
		Assert.Equal(new[] { 0, 4, 5 }, Draw(Lock.UnlockedOnly));
		Assert.Equal(new[] { 1, 2, 3, 6, 7, 8 }, Draw(Lock.LockedOnly));
		Assert.Equal(new[] { 4, 5 }, Draw(Lock.UnlockedOnly, true, Group.Cat));
		Assert.Equal(new[] { 6 }, Draw(Lock.LockedOnly, true, Group.Cat));
		// No "other" character is unlocked, so the group filter leaves nothing.
		Assert.Equal(new[] { -1 }, Draw(Lock.UnlockedOnly, true, Group.Other));
		PlayerPrefs.SetInt("Persian_Unlocked", 0);
		// Persian was the last locked cat.
		Assert.Equal(new[] { -1 }, Draw(Lock.LockedOnly, true, Group.Cat));
		foreach (DogeData d in DogeDataManager.i.dogeList) PlayerPrefs.SetInt(d.name + "_Unlocked", 0);
		Assert.Equal(new[] { -1 }, Draw(Lock.LockedOnly));
	}

	[Fact]
	public void UnlockDoge_FillsTheNextFreePartySlot_AndNoneOnceThePartyIsFull() {
		Load();
		FirstChar();
		int first = PlayerPrefs.GetInt("Party_0");
		// Slot 0 holds the first character, so 4 and 5 take slots 1 and 2 in that order.
		Do("call DogeDataManager UnlockDoge 4", "call DogeDataManager UnlockDoge 5");
		Assert.Equal(new[] { first, 4, 5 }, Enumerable.Range(0, 3).Select(i => PlayerPrefs.GetInt("Party_" + i)).ToArray());
		Assert.Equal(0, PlayerPrefs.GetInt("PartyCostume_2", -1));
		// Index 5 (Siamese) gets a given name when unlocked.
		Assert.NotEqual("", PlayerPrefs.GetString("Siamese_GivenName", ""));
		Do("call DogeDataManager UnlockDoge 6");
		Assert.True(PlayerPrefs.HasKey("Persian_Unlocked"));
		Assert.False(PlayerPrefs.HasKey("Party_3"));
		Assert.Equal(new[] { first, 4, 5 }, Enumerable.Range(0, 3).Select(i => PlayerPrefs.GetInt("Party_" + i)).ToArray());
		// The first pick plus indices 4, 5 and 6.
		Assert.Equal(4, PlayerPrefs.GetInt("Total_UnlockChar"));
	}

	[Fact]
	public void AreaShop_ShowsLockedBuyableBoughtSelectedEndlessAndEventStates() {
		Load();
		FirstChar();
		AreaShopUIManager shop = Get<AreaShopUIManager>();
		string State() {
			// Lists the active buttons in this fixed order, by object name.
			return string.Join(", ", new Component[] { shop.lockedButton, shop.buyButton, shop.selectButton, shop.selectedButton, shop.selectEndlessButton, shop.selectedEndlessButton,
				shop.lockedEndlessButton, shop.selectEventButton, shop.selectedEventButton }.Where(c => c.gameObject.activeSelf).Select(c => c.name));
		}
		Do("call GameStateManager ShopMenu Areas", "call AreaShopUIManager Prepare");
		Assert.Equal("Area Selected, Endless Locked", State());
		// Navigate moves by an offset from the shown area; 0 redraws the current one.
		Do("call AreaShopUIManager Navigate 1");
		Assert.Equal("Locked", State());
		Assert.Contains("Spring", shop.lockedText.text);
		PlayerPrefs.SetInt("Summer_Unlocked", 0);
		// One coin short of the 100 price.
		PlayerPrefs.SetInt("Coins", 99);
		Do("call AreaShopUIManager Navigate 0");
		Assert.Equal("Buy Area", State());
		Assert.Equal("Buy Area: not interactable\n", Do("click Buy Area"));	// short of the price: the press does nothing
		Assert.Equal(99, PlayerPrefs.GetInt("Coins"));
		PlayerPrefs.SetInt("Summer_Bought", 0);
		Do("call AreaShopUIManager Navigate 0");
		Assert.Equal("Select Area, Endless Locked", State());
		PlayerPrefs.SetInt("Spring_Completed", 0);
		// Back to Spring, which is still the selected area.
		Do("call AreaShopUIManager Navigate -1");
		Assert.Equal("Area Selected, Select Endless", State());	// Spring, selected and completed
		// Select true picks endless and Select false picks the area; Navigate 0 redraws.
		Do("call AreaShopUIManager Select true", "call AreaShopUIManager Navigate 0");
		Assert.Equal("Select Area, Endless Selected", State());
		Do("call AreaShopUIManager Select false");
		Assert.Equal("Area Selected, Select Endless", State());
		// Selecting an area clears the endless choice.
		Assert.False(PlayerPrefs.HasKey("EndlessTerrain"));
		PlayerPrefs.SetInt("Christmas_Bought", 0);
		// Offset 2 from Spring reaches area 2 (Christmas).
		Do("call AreaShopUIManager Navigate 2");
		Assert.Equal("Select Event", State());
		Do("call AreaShopUIManager Select false", "call AreaShopUIManager Navigate 0");
		Assert.Equal("Event Selected", State());
		// The event area is marked completed and runs endless.
		Assert.True(PlayerPrefs.HasKey("Christmas_Completed") && PlayerPrefs.HasKey("EndlessTerrain"));
	}

	// Slots: 0 Hop Along (Total Jump, 10), 1 Pocket Money (Run CoinCollect, 5), 2 Dizzy (Total Spin, 5).
	[Fact]
	public void Missions_CountOnlyTheirOwnSlotsStatisticFromTheirStart_AndAClaimedOneIsNoLongerTracked() {
		Load();
		FirstChar();
		// Slot i holds mission i.
		for (int i = 0; i < 3; i++) PlayerPrefs.SetInt("Mission_" + i, i);
		// The total is 50, yet the slot's counter starts from 0 and reads 1 after the jump.
		PlayerPrefs.SetInt("Total_Jump", 50);
		PlayerPrefs.SetInt("Mission_1_Run_CoinCollect", 3);
		Load(2);
		Do("call GameStateManager StartGame", "wait 2");
		Assert.Equal(0, PlayerPrefs.GetInt("Mission_1_Run_CoinCollect", -1));	// a run mission starts each run anew
		Do("press", "wait 0.5", "release", "wait 3");
		Assert.Equal(1, PlayerPrefs.GetInt("Mission_0_Total_Jump"));
		Assert.Equal(PlayerPrefs.GetInt("Run_CoinCollect"), PlayerPrefs.GetInt("Mission_1_Run_CoinCollect"));
		Assert.DoesNotContain(PlayerPrefs.All, kv => kv.Key.StartsWith("Mission_") && kv.Key.EndsWith("_Jump") && kv.Key != "Mission_0_Total_Jump");
		Assert.False(PlayerPrefs.HasKey("Mission_2_Total_Spin"));
		MissionUIManager ui = Get<MissionUIManager>();
		// Sets the counter to Hop Along's target of 10.
		PlayerPrefs.SetInt("Mission_0_Total_Jump", 10);
		Do("call GameStateManager BackToStart", "call GameStateManager StatsMenu Missions", "call MissionUIManager Prepare");
		Assert.True(ui.missionList[0].claim.gameObject.activeSelf);
		Assert.False(ui.missionList[2].claim.gameObject.activeSelf);
		Do("call MissionUIManager Claim 0");
		Do("call GameStateManager StartGame", "wait 2", "press", "wait 0.5", "release", "wait 1");
		// 50 + 1 + 1: the total keeps counting after the claim.
		Assert.Equal(52, PlayerPrefs.GetInt("Total_Jump"));
		Assert.False(PlayerPrefs.HasKey("Mission_0_Total_Jump"));	// no longer tracked
		Do("call GameStateManager BackToStart", "call GameStateManager StatsMenu Missions", "call MissionUIManager Prepare");
		Assert.True(ui.missionList[0].done.activeSelf && !ui.missionList[0].claim.gameObject.activeSelf);
	}

	[Fact]
	public void Statistics_RunKeysResetAtTheRunsStart_JumpKeysAtLanding_RunAchievementsStayDone() {
		Load(2);
		FirstChar();
		// Nonzero values show which keys the start and the landing reset.
		foreach (string k in new[] { "Run_Jump", "Run_CoinCollect", "Jump_Spin", "Jump_EnemyBop", "Total_Jump" }) PlayerPrefs.SetInt(k, 7);
		PlayerPrefs.SetInt("Run_PerfectSpin", 3);	// Spin Doctor: 3 perfect spins in one run
		Do("call GameStateManager StartGame", "wait 2");
		Assert.Equal(0, PlayerPrefs.GetInt("Run_Jump") + PlayerPrefs.GetInt("Run_CoinCollect") + PlayerPrefs.GetInt("Run_PerfectSpin"));
		// Per-jump keys are kept at the start and cleared only at the landing.
		Assert.Equal(7, PlayerPrefs.GetInt("Jump_Spin"));
		Assert.True(PlayerPrefs.HasKey("Spin Doctor_Done"));
		Do("press", "wait 0.5", "release", "wait 3");
		Assert.Equal(1, PlayerPrefs.GetInt("Run_Jump"));
		// 7 + 1: totals are never reset.
		Assert.Equal(8, PlayerPrefs.GetInt("Total_Jump"));
		Assert.Equal(1, PlayerPrefs.GetInt("Area_Spring_Jump"));
		Assert.Equal(0, PlayerPrefs.GetInt("Jump_Spin") + PlayerPrefs.GetInt("Jump_EnemyBop"));
	}

	[Fact]
	public void AdsForCoins_ASkippedAdPaysNothing_NorCountsAgainstTheDay() {
		Load();
		FirstChar();
		// The next ad reports Skipped.
		Advertisement.NextResult = ShowResult.Skipped;
		Do("call APICaller AdsForCoins");
		Assert.Equal(0, PlayerPrefs.GetInt("Coins"));
		Assert.Equal(0, PlayerPrefs.GetInt("adsForCoinsDayCounter"));
	}
}
