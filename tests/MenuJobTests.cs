// One test per menu and shop job (J3 Menus, J14-J20), through the host's scene and its buttons.
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuJobTests : Play {
	// The enabled canvases that a menu switch turns on or off (the always-on ones left out).
	protected string Canvases() {
		// Keeps only the lines of the show output that start with "[", strips the brackets and the
		// " Canvas" suffix, and drops the always-on names. For example, "[Shop Submenu Canvas]"
		// becomes "Shop Submenu". The names stay in the order show prints them, so each expected
		// string below has to match that order.
		return string.Join(", ", Do("show").Split('\n').Where(l => l.StartsWith("[")).Select(l => l.Trim('[', ']').Replace(" Canvas", ""))
			.Where(n => n != "Background" && n != "Google Play" && n != "Tap Feedback"));
	}

	// One jump from the first step (seed 2 lands it, as in J5) and the wait until the next jump is allowed.
	protected void JumpOnce() { Do("press", "wait 0.5", "release", "wait 3"); }

	// Button presses, each after the second that a menu switch keeps the menu buttons off; each must be pressed.
	protected void Click(params string[] buttons) { foreach (string b in buttons) Assert.Equal("", Do("wait 1.1", "click " + b)); }

	[Fact]
	public void J3_MenuButtonsSwitchTheCanvases_TheGooglePlayIconAndTheNotifications() {
		Load();
		FirstChar();
		// The icon is read once, before any switch, so the same object can be checked across every
		// menu.
		GameObject icon = GooglePlayInOut.i.icon;
		Assert.True(icon.activeSelf);
		Assert.Contains("Mission Notif: image Notif", Do("show"));	// new missions
		Click("Shop");
		Assert.False(icon.activeSelf);
		Assert.Contains("Areas: button (not interactable)", Do("show"));
		// Without Click's 1.1 second wait, the switch's lockout is still on: the host reports the
		// button as not interactable and does not press it. After the wait, the same button shows
		// as plain.
		Assert.Equal("Areas: not interactable\n", Do("click Areas"));
		Assert.Contains("Areas: button\n", Do("wait 1.1", "show"));
		// Each row holds the presses, split on '/', and the canvases expected afterwards. For
		// example, "Back To Menu/Stats" presses Back To Menu and then Stats, leaving Generic Shop,
		// Stats Submenu and Mission on. Each row starts from the canvases the previous row left,
		// so the order matters.
		foreach (var (clicks, canvases) in new[] { ("Areas", "Generic Shop, Shop Submenu, Area Shop"),
			("Cash Shop", "Generic Shop, Shop Submenu, Cash Store"), ("Power-ups", "Generic Shop, Shop Submenu, Power-up Shop"),
			("Back To Menu/Stats", "Generic Shop, Stats Submenu, Mission"), ("Achievements", "Generic Shop, Stats Submenu, Achievement"),
			("Leaderboards", "Generic Shop, Stats Submenu, Leaderboard"), ("Back To Menu/Squad", "Generic Shop, Squad Shop"), ("Buy Character", "Reward"),
			("Back To Squad", "Generic Shop, Squad Shop"), ("Back To Menu/Settings", "Settings"), ("Settings Back/Rate", "Start, Rate"),
			("Rate Later/Share", "Start, Share To FB"), ("Close Share/Photo", "Menu Screenshot BG, Generic Shop, Menu Screenshot"), ("Back To Menu", "Start") }) {
			Click(clicks.Split('/'));
			Assert.Equal(canvases, Canvases());
		}
		// The final Back To Menu in the table returns to Start, where the icon shows again.
		Assert.True(icon.activeSelf);
		Assert.DoesNotContain("Mission Notif", Do("show"));	// the missions were seen
		Click("Share");
		Assert.Equal("Shop: covered\n", Do("wait 1.1", "click Shop"));	// the open popup covers the menu
		Assert.Equal("Start, Share To FB", Canvases());
	}

	[Fact]
	public void J14_AreaShopBuysAndSelectsAnArea_AndEndlessRunsHaveNoGoal() {
		Load();
		FirstChar();
		// The 150 coins cover Summer's price of 100 shown below, which leaves the 50 checked after
		// the buy.
		PlayerPrefs.SetInt("Coins", 150);
		PlayerPrefs.SetInt("Spring_Completed", 0);
		PlayerPrefs.SetInt("Summer_Unlocked", 0);
		AreaShopUIManager shop = Get<AreaShopUIManager>();
		Click("Shop", "Next Area");
		Assert.True(shop.buyButton.gameObject.activeSelf && shop.buyButton.interactable);
		Assert.Contains("Area Price: \"100\"", Do("show"));
		Click("Buy Area", "Select Area");
		Assert.Equal(50, PlayerPrefs.GetInt("Coins"));
		Assert.True(PlayerPrefs.HasKey("Summer_Bought") && shop.selectedButton.gameObject.activeSelf);
		// Summer is saved as area 1, which is Spring's index 0 plus one.
		Assert.Equal(1, PlayerPrefs.GetInt("Area"));
		Assert.Equal("Summer Background", AreaManager.i.areaBackground.sprite.name);
		Load();	// launched again: the selected area stays
		// Load builds a new scene, so the shop reference is fetched again rather than kept from
		// the old one.
		shop = Get<AreaShopUIManager>();
		Assert.Equal(1, PlayerPrefs.GetInt("Area"));
		Click("Play");
		Do("wait 1");
		Assert.Contains(Under<SpriteRenderer>(scene.terrain.transform), r => r.sprite.name == "Summer Ground");
		Do("press", "wait 0.1", "release", "wait 0.35", "tap", "wait 6");	// a tilted landing ends the run
		Assert.Equal("Coin Reward", Get<GameStateManager>().goalProgressIcon.sprite.name);	// Summer's goal gives no character
		// Spring, short enough that the first terrain holds its goal: none once endless is selected.
		scene.areas[0].steps = 5;
		// Called straight from the end screen to reach the start menu without its buttons.
		Do("call GameStateManager BackToStart");
		Click("Shop", "Previous Area", "Select Area", "Back To Menu", "Play");
		Do("wait 1");
		Assert.NotNull(GameObject.Find("Goal"));
		Do("call GameStateManager BackToStart");
		Click("Shop", "Select Endless");
		Assert.True(PlayerPrefs.HasKey("EndlessTerrain") && shop.selectedEndlessButton.gameObject.activeSelf);
		Click("Back To Menu", "Play");
		Do("wait 1");
		Assert.Null(GameObject.Find("Goal"));
		// The live event launched with another area saved: the event's area is bought, completed and selected.
		PlayerPrefs.SetInt("Area", 1);
		// Seed 1 with event area 2. The area saved above is 1, but the event's area 2 is what ends
		// up selected.
		Load(1, 2);
		Assert.True(PlayerPrefs.HasKey("Christmas_Bought") && PlayerPrefs.HasKey("Christmas_Completed") && !PlayerPrefs.HasKey("Summer_Completed"));
		Assert.Equal(2, PlayerPrefs.GetInt("Area"));
	}

	[Fact]
	public async System.Threading.Tasks.Task J15_SquadShopBuysNamesDressesAndShufflesTheParty() {
		Load();
		FirstChar();
		// Two buys at 100 coins each bring 300 down to the 100 checked next.
		PlayerPrefs.SetInt("Coins", 300);
		PlayerPrefs.SetInt("Costume Unlocked Party Hat", 0);
		SquadShopUIManager shop = Get<SquadShopUIManager>();
		Click("Squad");
		// Called directly, after only 0.1 s, so the calls skip the menu buttons and their lockout.
		Do("wait 0.1", "call SquadShopUIManager Buy", "call SquadShopUIManager Buy");
		Assert.Equal(100, PlayerPrefs.GetInt("Coins"));
		// The default of -1 makes an empty slot fail the non-negative check in the next count.
		int[] party = Enumerable.Range(0, 3).Select(i => PlayerPrefs.GetInt("Party_" + i, -1)).ToArray();
		Assert.Equal(3, party.Distinct().Count(p => p >= 0 && DogeDataManager.i.dogeList[p].unlockType == DogeData.UnlockType.None));
		Assert.True(shop.partyDoge[2].GetComponent<UnityEngine.UI.Button>().interactable);
		// The name typed next ends up under the character held in Party_1, as the checks below
		// read it.
		Click("Party Doge 2");
		Do("type Rex");
		Click("Next Costume");
		Assert.Equal("Rex", PlayerPrefs.GetString(DogeDataManager.i.dogeList[party[1]].name + "_GivenName", ""));
		Assert.Contains("Rex", shop.partyDogeName.text);
		Assert.Equal(1, PlayerPrefs.GetInt("PartyCostume_1"));
		// A fourth character: picked for slot 1; the one in slot 0 is not taken twice.
		PlayerPrefs.SetInt("Star Pup_Unlocked", 0);
		// The argument is an offset from slot 1's character. For example, with party[1] = 3, an
		// offset of 5 moves the selection to index 8.
		Do("call SquadShopUIManager NavigateSelectDoge " + (8 - party[1]));
		Assert.Equal(8, PlayerPrefs.GetInt("Party_1"));
		// This steps to slot 0's character, which is already in the party, so slot 1 keeps index
		// 8.
		Do("call SquadShopUIManager NavigateSelectDoge " + (party[0] - 8));
		Assert.Equal(8, PlayerPrefs.GetInt("Party_1"));
		Click("Randomize");
		int[] shuffled = Enumerable.Range(0, 3).Select(i => PlayerPrefs.GetInt("Party_" + i)).ToArray();
		// After the shuffle, the three slots still hold three distinct characters, each unlocked.
		Assert.Equal(3, shuffled.Distinct().Count(p => PlayerPrefs.HasKey(DogeDataManager.i.dogeList[p].name + "_Unlocked")));
		// Every character that coins buy is had: a further buy ends, unlocking no reward character.
		for (int i = 0; i < 4; i++) Do("call SquadShopUIManager Buy");
		// The extra buy runs on a worker task with a 5 second limit. A buy that never returns then
		// fails the test with a timeout instead of hanging it.
		await System.Threading.Tasks.Task.Run(() => Do("call SquadShopUIManager Buy")).WaitAsync(System.TimeSpan.FromSeconds(5));
		Assert.False(PlayerPrefs.HasKey("Golden Doge_Unlocked"));
	}

	[Fact]
	public void J16_LootBoxesAreBoughtWithCoinsAndOpenALockedCharacter() {
		Load();
		FirstChar();
		PlayerPrefs.SetInt("Coins", 250);
		RewardUIManager box = Get<RewardUIManager>();
		// Two boxes at 100 coins each take 250 down to 50. The third press is refused because 50
		// is short of the price.
		Click("Squad", "Buy Character", "Buy Loot Box", "Buy Loot Box");
		Assert.Equal(50, PlayerPrefs.GetInt("Coins"));
		Assert.Equal(2, PlayerPrefs.GetInt("LootBox"));
		Assert.Equal("Buy Loot Box: not interactable\n", Do("click Buy Loot Box"));
		Assert.True(box.openButton.interactable);
		// Read before opening, so the character won is found as the only other unlocked one.
		// Single fails if there is none or more than one.
		DogeData first = DogeDataManager.i.dogeList[PlayerPrefs.GetInt("Party_0")];
		Click("Open Loot Box");
		Do("wait 1.1");
		Assert.Equal(1, PlayerPrefs.GetInt("LootBox"));
		DogeData won = DogeDataManager.i.dogeList.Single(d => PlayerPrefs.HasKey(d.name + "_Unlocked") && d != first);
		Assert.Equal(DogeData.UnlockType.None, won.unlockType);
		Assert.Equal(won.sprite, box.centerImage.sprite);
		Assert.True(box.claim.activeSelf);
		Click("Claim Character");
		Assert.False(box.claim.activeSelf);
		// After the claim, the open button is usable again for the second box still held.
		Assert.True(box.openButton.gameObject.activeSelf && box.openButton.interactable);
	}

	[Fact]
	public void J17_PowerUpIsBoughtWithCoins_CheckpointOnlyAfterOneWasReached() {
		Load();
		FirstChar();
		PlayerPrefs.SetInt("Coins", 120);
		PowerUpUIManager shop = Get<PowerUpUIManager>();
		// The shield costs 50, which leaves 70 of the 120 coins.
		Click("Shop", "Power-ups", "Shield", "Buy Power-up");
		Assert.Equal(70, PlayerPrefs.GetInt("Coins"));
		Assert.True(PlayerPrefs.HasKey("PowerUp_Shield") && shop.purchasedButton.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("Total_PowerupUse_Shield"));
		// The shop shows coins padded to four digits, so 70 appears as "0070".
		Assert.Contains("Shop Coins: \"0070\"", Do("show"));
		Click("Checkpoint");
		// Before any checkpoint has been reached, the Checkpoint_CanPurchase key is missing and
		// the item shows as unavailable.
		Assert.True(shop.unavailableButton.activeSelf && !shop.buyButton.gameObject.activeSelf);
		PlayerPrefs.SetInt("Checkpoint_CanPurchase", 0);
		// Selecting another item and then Checkpoint again refreshes the view with the key now
		// set.
		Click("Sunglasses", "Checkpoint");
		Assert.True(shop.buyButton.gameObject.activeSelf && !shop.buyButton.interactable);	// 100 coins, 70 held
	}

	[Fact]
	public void J18_CashShopPurchasePaysNothing_AndAdsGiveCoinsTwiceADay() {
		Load();
		FirstChar();
		Click("Shop", "Cash Shop");
		Do("show");
		Click("Remove Ads");
		Assert.Equal(1, PlayerPrefs.GetInt("Total_CashShop"));
		// The purchase adds no coins and sets no ad-removal key; only the counter and the popup
		// change.
		Assert.Equal(0, PlayerPrefs.GetInt("Coins"));
		Assert.False(PlayerPrefs.HasKey("RemovePopupAds"));
		Assert.True(Get<CashShopUIManager>().removePopupAds.activeSelf);
		Assert.Contains("plays Purchase", Do("show"));
		Click("Coins For Ad");
		// One ad pays between 20 and 29 coins.
		Assert.InRange(PlayerPrefs.GetInt("Coins"), 20, 29);
		// The "00" prefix fits only a two-digit total, which the range above ensures.
		Assert.Contains("Shop Coins: \"00" + PlayerPrefs.GetInt("Coins") + "\"", Do("show"));
		Click("Coins For Ad", "Coins For Ad");
		string shown = Do("show");
		// Only one more rewarded video is shown for the two presses, so the total is two payouts,
		// between 40 and 58 coins.
		Assert.Single(shown.Split('\n'), l => l == "> Ads: Show rewardedVideo");
		Assert.InRange(PlayerPrefs.GetInt("Coins"), 40, 58);
	}

	[Fact]
	public void J19_MissionsCountPerSlot_ClaimPaysTheReward_AndTheBonusWhenAllAreDone() {
		Load();
		FirstChar();
		// FirstChar assigns three distinct missions to the three slots.
		Assert.Equal(3, Enumerable.Range(0, 3).Select(i => PlayerPrefs.GetInt("Mission_" + i, -1)).Where(m => m >= 0).Distinct().Count());
		PlayerPrefs.SetInt("Mission_0", 0);	// Hop Along: jump 10 times
		// Nine jumps are already counted, so the single jump below reaches 10 of 10.
		PlayerPrefs.SetInt("Mission_0_Total_Jump", 9);
		// Seed 2 makes the single jump land, as JumpOnce needs.
		Load(2);
		Do("call GameStateManager StartGame", "wait 2");
		JumpOnce();
		MissionUIManager missions = Get<MissionUIManager>();
		Do("call GameStateManager BackToStart");
		Click("Stats");
		Assert.True(missions.missionList[0].claim.gameObject.activeSelf);
		Assert.Contains("Progress: \"10/10\"", Do("show"));
		int coins = PlayerPrefs.GetInt("Coins");
		Click("Claim");
		// Claiming mission slot 0 pays 20 coins.
		Assert.Equal(coins + 20, PlayerPrefs.GetInt("Coins"));
		Assert.True(missions.missionList[0].done.activeSelf && !missions.missionList[0].claim.gameObject.activeSelf);
		Assert.False(missions.missionBonusClaim.interactable);
		// The other two slots are marked done directly, so that all three count as done.
		PlayerPrefs.SetInt("MissionDone_1", 0);
		PlayerPrefs.SetInt("MissionDone_2", 0);
		// Opening Missions again rebuilds the list, which enables the bonus claim.
		Click("Missions");
		Assert.True(missions.missionBonusClaim.interactable);
		Click("Claim Bonus");
		// The bonus pays 100 on top of the earlier 20, for 120 in all.
		Assert.Equal(coins + 120, PlayerPrefs.GetInt("Coins"));
		Assert.False(missions.missionBonusClaim.interactable);
	}

	[Fact]
	public void J20_StatisticsAreCounted_AndAnAchievementReachedIsReportedAndShownDone() {
		Load(2);
		FirstChar();
		// The output is captured right after the run starts, when the first-run progress report is
		// printed.
		string shown = Do("call GameStateManager StartGame", "wait 2", "show");
		JumpOnce();
		Assert.Equal(1, PlayerPrefs.GetInt("Total_Jump"));
		Assert.Equal(1, PlayerPrefs.GetInt("Area_Spring_Jump"));
		Assert.Equal(1, PlayerPrefs.GetInt("Run_Jump"));
		Assert.Equal(1, PlayerPrefs.GetInt("Total_TimesPlayed"));
		Assert.Contains("GooglePlay: ReportProgress CgkIjumpsquad_first_run 100", shown);
		AchievementsUIManager ui = Get<AchievementsUIManager>();
		Do("call GameStateManager BackToStart");
		Click("Stats", "Achievements");
		shown = Do("show");
		Assert.Contains("Page Number: \"1/2\"", shown);
		Assert.True(ui.achievementList[0].done.activeSelf);
		// With a single jump counted, the Jumper entry on page 1 reads 1 of 10.
		Assert.Contains("Progress: \"1/10\"", shown);	// Jumper
		Click("Next Page");
		shown = Do("show");
		Assert.Contains("Page Number: \"2/2\"", shown);
		Assert.Contains("Name: \"Spin Doctor\"", shown);
		// The last page holds fewer entries, so the fourth box stays hidden.
		Assert.False(ui.achievementList[3].boxObject.activeSelf);
	}
}
