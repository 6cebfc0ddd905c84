// One test per menu and shop job (J3 Menus, J14-J20), through the host's scene.
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuJobTests : Play {
	// The enabled canvases that a menu switch turns on or off (the always-on ones left out).
	protected string Canvases() {
		return string.Join(", ", Do("show").Split('\n').Where(l => l.StartsWith("[")).Select(l => l.Trim('[', ']').Replace(" Canvas", ""))
			.Where(n => n != "Background" && n != "Google Play" && n != "Tap Feedback"));
	}

	// One jump from the first step (seed 2 lands it, as in J5) and the wait until the next jump is allowed.
	protected void JumpOnce() { Do("press", "wait 0.5", "release", "wait 3"); }

	[Fact]
	public void J3_MenuButtonsSwitchTheCanvases_TheGooglePlayIconAndTheNotifications() {
		Load();
		FirstChar();
		GameObject icon = GooglePlayInOut.i.icon;
		Assert.True(icon.activeSelf);
		Assert.Contains("Mission Notif: image Notif", Do("show"));	// new missions
		Do("call GameStateManager ShopMenu Areas");
		Assert.False(icon.activeSelf);
		Assert.Contains("Areas: button (not interactable)", Do("show"));
		Assert.Contains("Areas: button\n", Do("wait 1.1", "show"));
		foreach (var (calls, canvases) in new[] { ("ShopMenu Areas", "Generic Shop, Shop Submenu, Area Shop"),
			("ShopMenu Cash_Shop", "Generic Shop, Shop Submenu, Cash Store"), ("ShopMenu Power-ups", "Generic Shop, Shop Submenu, Power-up Shop"),
			("StartStart/StatsMenu Missions", "Generic Shop, Stats Submenu, Mission"), ("StatsMenu Achievements", "Generic Shop, Stats Submenu, Achievement"),
			("StatsMenu Leaderboards", "Generic Shop, Stats Submenu, Leaderboard"), ("StartStart/SquadShop", "Generic Shop, Squad Shop"), ("SquadBuying", "Reward"),
			("SquadExitBuying", "Generic Shop, Squad Shop"), ("StartStart/Settings", "Settings"), ("StartStart/Rate", "Start, Rate"),
			("ExitRate/ShareToFB", "Start, Share To FB"), ("ExitShareToFB/MenuSS", "Menu Screenshot BG, Generic Shop, Menu Screenshot"), ("StartStart", "Start") }) {
			foreach (string call in calls.Split('/')) Do("call GameStateManager " + call);
			if (calls.EndsWith("Missions")) Do("call MissionUIManager Prepare");
			Assert.Equal(canvases, Canvases());
		}
		Assert.True(icon.activeSelf);
		Assert.DoesNotContain("Mission Notif", Do("show"));	// the missions were seen
	}

	[Fact]
	public void J14_AreaShopBuysAndSelectsAnArea_AndEndlessRunsHaveNoGoal() {
		Load();
		FirstChar();
		PlayerPrefs.SetInt("Coins", 150);
		PlayerPrefs.SetInt("Spring_Completed", 0);
		PlayerPrefs.SetInt("Summer_Unlocked", 0);
		AreaShopUIManager shop = Get<AreaShopUIManager>();
		Do("call GameStateManager ShopMenu Areas", "call AreaShopUIManager Prepare", "call AreaShopUIManager Navigate 1");
		Assert.True(shop.buyButton.gameObject.activeSelf && shop.buyButton.interactable);
		Assert.Contains("Area Price: \"100\"", Do("show"));
		Do("call AreaShopUIManager Buy", "call AreaShopUIManager Select false");
		Assert.Equal(50, PlayerPrefs.GetInt("Coins"));
		Assert.True(PlayerPrefs.HasKey("Summer_Bought") && shop.selectedButton.gameObject.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("Area"));
		Assert.Equal("Summer Background", AreaManager.i.areaBackground.sprite.name);
		Do("call GameStateManager StartGame", "wait 1");
		Assert.Contains(Under<SpriteRenderer>(scene.terrain.transform), r => r.sprite.name == "Summer Ground");
		// Spring, short enough that the first terrain holds its goal: none once endless is selected.
		scene.areas[0].steps = 5;
		Do("call GameStateManager ShopMenu Areas", "call AreaShopUIManager Navigate -1", "call AreaShopUIManager Select false", "call GameStateManager StartGame", "wait 1");
		Assert.NotNull(GameObject.Find("Goal"));
		Do("call GameStateManager ShopMenu Areas", "call AreaShopUIManager Select true");
		Assert.True(PlayerPrefs.HasKey("EndlessTerrain") && shop.selectedEndlessButton.gameObject.activeSelf);
		Do("call GameStateManager StartGame", "wait 1");
		Assert.Null(GameObject.Find("Goal"));
	}

	[Fact]
	public void J15_SquadShopBuysNamesDressesAndShufflesTheParty() {
		Load();
		FirstChar();
		PlayerPrefs.SetInt("Coins", 300);
		PlayerPrefs.SetInt("Costume Unlocked Party Hat", 0);
		SquadShopUIManager shop = Get<SquadShopUIManager>();
		Do("call GameStateManager SquadShop", "call SquadShopUIManager Prepare", "wait 0.1", "call SquadShopUIManager Buy", "call SquadShopUIManager Buy");
		Assert.Equal(100, PlayerPrefs.GetInt("Coins"));
		int[] party = Enumerable.Range(0, 3).Select(i => PlayerPrefs.GetInt("Party_" + i, -1)).ToArray();
		Assert.Equal(3, party.Distinct().Count(p => p >= 0 && DogeDataManager.i.dogeList[p].unlockType == DogeData.UnlockType.None));
		Assert.True(shop.partyDoge[2].GetComponent<UnityEngine.UI.Button>().interactable);
		Do("call SquadShopUIManager PickPartyDoge 1", "type Rex", "call SquadShopUIManager InputPartyDogeName Rex", "call SquadShopUIManager NavigatePartyDogeCostume 1");
		Assert.Equal("Rex", PlayerPrefs.GetString(DogeDataManager.i.dogeList[party[1]].name + "_GivenName", ""));
		Assert.Contains("Rex", shop.partyDogeName.text);
		Assert.Equal(1, PlayerPrefs.GetInt("PartyCostume_1"));
		// A fourth character: picked for slot 1; the one in slot 0 is not taken twice.
		PlayerPrefs.SetInt("Star Pup_Unlocked", 0);
		Do("call SquadShopUIManager NavigateSelectDoge " + (8 - party[1]));
		Assert.Equal(8, PlayerPrefs.GetInt("Party_1"));
		Do("call SquadShopUIManager NavigateSelectDoge " + (party[0] - 8));
		Assert.Equal(8, PlayerPrefs.GetInt("Party_1"));
		Do("call SquadShopUIManager Randomize");
		int[] shuffled = Enumerable.Range(0, 3).Select(i => PlayerPrefs.GetInt("Party_" + i)).ToArray();
		Assert.Equal(3, shuffled.Distinct().Count(p => PlayerPrefs.HasKey(DogeDataManager.i.dogeList[p].name + "_Unlocked")));
	}

	[Fact]
	public void J16_LootBoxesAreBoughtWithCoinsAndOpenALockedCharacter() {
		Load();
		FirstChar();
		PlayerPrefs.SetInt("Coins", 250);
		RewardUIManager box = Get<RewardUIManager>();
		Do("call GameStateManager SquadShop", "call SquadShopUIManager Prepare", "wait 0.1");
		Do("call GameStateManager SquadBuying", "call RewardUIManager Prepare", "call RewardUIManager Buy", "call RewardUIManager Buy");
		Assert.Equal(50, PlayerPrefs.GetInt("Coins"));
		Assert.Equal(2, PlayerPrefs.GetInt("LootBox"));
		Assert.False(box.buyButton.interactable);
		Assert.True(box.openButton.interactable);
		DogeData first = DogeDataManager.i.dogeList[PlayerPrefs.GetInt("Party_0")];
		Do("call RewardUIManager Open", "wait 1.1");
		Assert.Equal(1, PlayerPrefs.GetInt("LootBox"));
		DogeData won = DogeDataManager.i.dogeList.Single(d => PlayerPrefs.HasKey(d.name + "_Unlocked") && d != first);
		Assert.Equal(DogeData.UnlockType.None, won.unlockType);
		Assert.Equal(won.sprite, box.centerImage.sprite);
		Assert.True(box.claim.activeSelf);
		Do("call RewardUIManager Back");
		Assert.False(box.claim.activeSelf);
		Assert.True(box.openButton.gameObject.activeSelf && box.openButton.interactable);
	}

	[Fact]
	public void J17_PowerUpIsBoughtWithCoins_CheckpointOnlyAfterOneWasReached() {
		Load();
		FirstChar();
		PlayerPrefs.SetInt("Coins", 120);
		PowerUpUIManager shop = Get<PowerUpUIManager>();
		Do("call GameStateManager ShopMenu Power-ups", "call PowerUpUIManager Prepare", "call PowerUpUIManager NavigatePowerUp 0", "call PowerUpUIManager Buy");
		Assert.Equal(70, PlayerPrefs.GetInt("Coins"));
		Assert.True(PlayerPrefs.HasKey("PowerUp_Shield") && shop.purchasedButton.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("Total_PowerupUse_Shield"));
		Assert.Contains("Shop Coins: \"0070\"", Do("show"));
		Do("call PowerUpUIManager NavigatePowerUp 3");
		Assert.True(shop.unavailableButton.activeSelf && !shop.buyButton.gameObject.activeSelf);
		PlayerPrefs.SetInt("Checkpoint_CanPurchase", 0);
		Do("call PowerUpUIManager NavigatePowerUp 1", "call PowerUpUIManager NavigatePowerUp 3");
		Assert.True(shop.buyButton.gameObject.activeSelf && !shop.buyButton.interactable);	// 100 coins, 70 held
	}

	[Fact]
	public void J18_CashShopPurchasePaysNothing_AndAdsGiveCoinsTwiceADay() {
		Load();
		FirstChar();
		Do("call GameStateManager ShopMenu Cash_Shop", "call CashShopUIManager Prepare", "show");
		Do("call CashShopUIManager SetPurchaseType remove_popup_ads", "call CashShopUIManager SetPurchasePrice 1.99", "call CashShopUIManager Purchase");
		Assert.Equal(1, PlayerPrefs.GetInt("Total_CashShop"));
		Assert.Equal(0, PlayerPrefs.GetInt("Coins"));
		Assert.False(PlayerPrefs.HasKey("RemovePopupAds"));
		Assert.True(Get<CashShopUIManager>().removePopupAds.activeSelf);
		Assert.Contains("plays Purchase", Do("show"));
		Do("call APICaller AdsForCoins");
		Assert.InRange(PlayerPrefs.GetInt("Coins"), 20, 29);
		Assert.Contains("Shop Coins: \"00" + PlayerPrefs.GetInt("Coins") + "\"", Do("show"));
		string shown = Do("call APICaller AdsForCoins", "call APICaller AdsForCoins", "show");
		Assert.Single(shown.Split('\n'), l => l == "> Ads: Show rewardedVideo");
		Assert.InRange(PlayerPrefs.GetInt("Coins"), 40, 58);
	}

	[Fact]
	public void J19_MissionsCountPerSlot_ClaimPaysTheReward_AndTheBonusWhenAllAreDone() {
		Load();
		FirstChar();
		Assert.Equal(3, Enumerable.Range(0, 3).Select(i => PlayerPrefs.GetInt("Mission_" + i, -1)).Where(m => m >= 0).Distinct().Count());
		PlayerPrefs.SetInt("Mission_0", 0);	// Hop Along: jump 10 times
		PlayerPrefs.SetInt("Mission_0_Total_Jump", 9);
		Load(2);
		Do("call GameStateManager StartGame", "wait 2");
		JumpOnce();
		MissionUIManager missions = Get<MissionUIManager>();
		Do("call GameStateManager BackToStart", "call GameStateManager StatsMenu Missions", "call MissionUIManager Prepare");
		Assert.True(missions.missionList[0].claim.gameObject.activeSelf);
		Assert.Contains("Progress: \"10/10\"", Do("show"));
		int coins = PlayerPrefs.GetInt("Coins");
		Do("call MissionUIManager Claim 0");
		Assert.Equal(coins + 20, PlayerPrefs.GetInt("Coins"));
		Assert.True(missions.missionList[0].done.activeSelf && !missions.missionList[0].claim.gameObject.activeSelf);
		Assert.False(missions.missionBonusClaim.interactable);
		PlayerPrefs.SetInt("MissionDone_1", 0);
		PlayerPrefs.SetInt("MissionDone_2", 0);
		Do("call MissionUIManager Prepare");
		Assert.True(missions.missionBonusClaim.interactable);
		Do("call MissionUIManager ClaimBonus");
		Assert.Equal(coins + 120, PlayerPrefs.GetInt("Coins"));
		Assert.False(missions.missionBonusClaim.interactable);
	}

	[Fact]
	public void J20_StatisticsAreCounted_AndAnAchievementReachedIsReportedAndShownDone() {
		Load(2);
		FirstChar();
		string shown = Do("call GameStateManager StartGame", "wait 2", "show");
		JumpOnce();
		Assert.Equal(1, PlayerPrefs.GetInt("Total_Jump"));
		Assert.Equal(1, PlayerPrefs.GetInt("Area_Spring_Jump"));
		Assert.Equal(1, PlayerPrefs.GetInt("Run_Jump"));
		Assert.Equal(1, PlayerPrefs.GetInt("Total_TimesPlayed"));
		Assert.Contains("GooglePlay: ReportProgress CgkIjumpsquad_first_run 100", shown);
		AchievementsUIManager ui = Get<AchievementsUIManager>();
		shown = Do("call GameStateManager BackToStart", "call GameStateManager StatsMenu Achievements", "call AchievementsUIManager Prepare", "show");
		Assert.Contains("Page Number: \"1/2\"", shown);
		Assert.True(ui.achievementList[0].done.activeSelf);
		Assert.Contains("Progress: \"1/10\"", shown);	// Jumper
		shown = Do("call AchievementsUIManager Navigate 1", "show");
		Assert.Contains("Page Number: \"2/2\"", shown);
		Assert.Contains("Name: \"Spin Doctor\"", shown);
		Assert.False(ui.achievementList[3].boxObject.activeSelf);
	}
}
