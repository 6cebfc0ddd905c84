// The scene's shop and stats menus: generic shop and submenus, area, squad and power-up shops, loot boxes, missions, achievements, leaderboards, higher or lower.
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public partial class SceneBuilder {
	void BuildShops() {
		GameStateManager gsm = gameScripts.GetComponent<GameStateManager>();
		Camera cam = mainCamera.GetComponent<Camera>();
		// A state shown as a labelled image, a panel, a menu tab (a button kept off for a moment after a menu switch).
		Image Tag(string name, Transform p, string label) { Image i = Img(name, p, name); Text(name + " Text", i.transform, label); return i; }
		// Each page's widgets go under this child of the GameStateManager canvas, not under the
		// canvas itself.
		Transform Panel(string name, Transform p) { return UI(name, p).transform; }
		// Tab adds a MenuChangeBtnDisable component to the built button's GameObject.
		Button Tab(string name, Transform p, params UnityAction[] clicks) { Button b = Btn(name, p, name, clicks); Add<MenuChangeBtnDisable>(b.gameObject); return b; }

		// Generic shop (behind every shop and stats page): coins and the way back; the submenus' tabs.
		Transform shop = gsm.genericShop.transform;
		Img("Coin Icon", shop, "Coin");
		// The generic shop's coin text gets a ShopCoinCounter component.
		Add<ShopCoinCounter>(Text("Shop Coins", shop).gameObject);
		// The generic shop's Back button runs gsm.StartStart.
		Btn("Back To Menu", shop, "Back", gsm.StartStart);

		// Area shop.
		Transform ap = Panel("Area Shop", gsm.areaShop.transform);
		AreaShopUIManager area = Add<AreaShopUIManager>(ap.gameObject);
		// The area manager gets the builder's eventArea as its current event area.
		area.curEventArea = eventArea;
		area.areaName = Text("Area Name", ap); area.areaPreview = Img("Area Preview", ap);
		// The two arrows call Navigate with -1 and +1, so the manager steps one area at a time.
		area.back = Btn("Previous Area", ap, "<", () => area.Navigate(-1)); area.next = Btn("Next Area", ap, ">", () => area.Navigate(1));
		area.areaPrice = Text("Area Price", ap); area.areaPriceIcon = Img("Area Price Coin", ap, "Coin");
		area.lockedText = Text("Unlock Hint", ap); area.lockedButton = Tag("Locked", ap, "Locked");
		// The normal Select and the event Select at the page's last line both call Select(false);
		// only the endless button passes true.
		area.buyButton = Btn("Buy Area", ap, "Buy", area.Buy); area.selectButton = Btn("Select Area", ap, "Select", () => area.Select(false)); area.selectedButton = Tag("Area Selected", ap, "Selected");
		area.selectEndlessButton = Btn("Select Endless", ap, "Endless", () => area.Select(true)); area.selectedEndlessButton = Tag("Endless Selected", ap, "Endless (selected)");
		area.lockedEndlessButton = Tag("Endless Locked", ap, "Endless: complete the area to unlock");
		area.selectEventButton = Btn("Select Event", ap, "Play the event", () => area.Select(false)); area.selectedEventButton = Tag("Event Selected", ap, "Event (selected)");

		// Squad shop: party slots, the character and costume pickers.
		Transform sp = Panel("Squad Shop", gsm.squadShop.transform);
		SquadShopUIManager squad = Add<SquadShopUIManager>(sp.gameObject);
		// A squad purchase is priced at 100.
		squad.cam = cam; squad.buyPrice = 100;
		// Three party buttons, one per slot; each lambda gets its own i from Range, so slot 2's
		// click calls PickPartyDoge(1). With x = i * 200 - 200 they sit at -200, 0 and 200 on the
		// row y = 300. Only each button's image is stored.
		squad.partyDoge = Enumerable.Range(0, 3).Select(i => { Button b = Btn("Party Doge " + (i + 1), sp, null, () => squad.PickPartyDoge(i)); b.transform.localPosition = new Vector3(i * 200 - 200, 300, 0); return b.image; }).ToArray();
		// Each costume image is parented under the party image of the same index, so partyDoge[i]
		// and dogeCurCostume[i] stay paired.
		squad.dogeCurCostume = squad.partyDoge.Select((p, i) => Img("Party Costume " + (i + 1), p.transform)).ToArray();
		squad.partyDogeIcon = Img("Party Doge Marker", sp, "Selection Arrow"); squad.partyDogeName = Text("Party Doge Name", sp);
		// The input field is made by UI with InputField as an extra component. onEndEdit hands the
		// finished text to InputPartyDogeName.
		squad.nameInput = UI("Name Input", sp, typeof(InputField)).GetComponent<InputField>(); squad.nameInput.onEndEdit.AddListener(squad.InputPartyDogeName);
		squad.selectDogeName = Text("Select Doge Name", sp);
		// Five character images for the picker; the costume picker below also gets five.
		squad.selectDoge = Enumerable.Range(0, 5).Select(i => Img("Select Doge " + (i + 1), sp)).ToArray();
		squad.back = Btn("Previous Character", sp, "<", () => squad.NavigateSelectDoge(-1)); squad.next = Btn("Next Character", sp, ">", () => squad.NavigateSelectDoge(1));
		squad.dogeCostume = Enumerable.Range(0, 5).Select(i => Img("Costume " + (i + 1), sp)).ToArray();
		squad.costumeBack = Btn("Previous Costume", sp, "<", () => squad.NavigatePartyDogeCostume(-1)); squad.costumeNext = Btn("Next Costume", sp, ">", () => squad.NavigatePartyDogeCostume(1));
		squad.randomizeButton = Btn("Randomize", sp, "Randomize", squad.Randomize);

		// Loot boxes (reward canvas).
		Transform rp = Panel("Loot Boxes", gsm.reward.transform);
		Add<RewardRaySpin>(Img("Reward Rays", rp, "Rays").gameObject);
		RewardUIManager reward = Add<RewardUIManager>(rp.gameObject);
		// The reward manager is linked to the squad manager and the main camera built above. That
		// is why loot boxes are built after the squad shop.
		reward.squadUI = squad; reward.cam = cam; reward.lootBoxSprite = Spr("Loot Box");
		Img("Reward Coin Icon", rp, "Coin"); reward.coinCounter = Text("Reward Coins", rp);
		reward.centerImage = Img("Loot Box", rp); reward.animCenterImage = Img("Loot Box Anim", rp);
		reward.buyButton = Btn("Buy Loot Box", rp, "Buy", reward.Buy); reward.lootBoxPriceCoin = Img("Loot Box Price Coin", rp, "Coin"); reward.lootBoxPrice = Text("Loot Box Price", rp);
		reward.openButton = Btn("Open Loot Box", rp, "Open", reward.Open); reward.lootBoxCounter = Text("Loot Box Count", rp);
		// The claim panel's button calls reward.Back, not a GameStateManager method.
		reward.claim = UI("Claim", rp); Text("Claim Title", reward.claim.transform, "New character!"); Btn("Claim Character", reward.claim.transform, "Claim", reward.Back);
		// Leaving the loot boxes runs gsm.SquadExitBuying, then squad.Prepare.
		Btn("Back To Squad", rp, "Back", gsm.SquadExitBuying, squad.Prepare);
		// This squad-shop button is made only now because it needs reward.Prepare. It sits on the
		// squad panel but switches to the loot box page.
		squad.buyCharacterButton = Btn("Buy Character", sp, "Loot boxes", gsm.SquadBuying, reward.Prepare);

		// Power-up shop: the buttons' names are the PowerUp_<name> keys.
		Transform pp = Panel("Power-up Shop", gsm.powerUpShop.transform);
		PowerUpUIManager power = Add<PowerUpUIManager>(pp.gameObject);
		// Each tuple is (name, price, description): prices are 50, 30, 40 and 100 coins. Select's
		// index gives each button NavigatePowerUp of its own slot, so the array order is the slot
		// order.
		power.powerUp = Arr(("Shield", 50, "Protects the squad from one hit."), ("Sunglasses", 30, "Spins score double."),
			("Coin Magnet", 40, "Pulls nearby coins to the squad."), ("Checkpoint", 100, "Start the next run from the last checkpoint reached."))
			.Select((p, i) => new PowerUp { btn = Btn(p.Item1, pp, p.Item1, () => power.NavigatePowerUp(i)), price = p.Item2, desc = p.Item3 }).ToArray();
		power.powerUpName = Text("Power-up Name", pp); power.powerUpDesc = Text("Power-up Description", pp);
		power.buyButton = Btn("Buy Power-up", pp, "Buy", power.Buy); power.buyCoinSprite = Img("Power-up Price Coin", pp, "Coin"); power.buyPrice = Text("Power-up Price", pp);
		// These two states are stored as GameObjects, unlike the area shop's tags.
		power.purchasedButton = Tag("Purchased", pp, "Purchased").gameObject; power.unavailableButton = Tag("Unavailable", pp, "Reach a checkpoint first").gameObject;

		// Missions: three daily slots and the bonus.
		Transform mp = Panel("Missions", gsm.mission.transform);
		MissionUIManager missionsUI = Add<MissionUIManager>(mp.gameObject);
		// Three mission boxes; Claim(i) tells the manager which slot was clicked.
		missionsUI.missionList = Enumerable.Range(0, 3).Select(i => {
			Transform box = Img("Mission " + (i + 1), mp, "Mission Box").transform;
			Img("Reward Coin", box, "Coin");
			return new MissionBox { name = Text("Name", box), description = Text("Description", box), reward = Text("Reward", box), progress = Text("Progress", box),
				claim = Btn("Claim", box, "Claim", () => missionsUI.Claim(i)), done = Tag("Done", box, "Done!").gameObject };
		}).ToArray();
		// Completing all missions pays a bonus of 100.
		missionsUI.missionBonusAmount = 100;
		Text("Mission Bonus Label", mp, "Complete all missions for a bonus"); Img("Bonus Coin", mp, "Coin");
		missionsUI.missionBonusText = Text("Mission Bonus", mp); missionsUI.missionBonusClaim = Btn("Claim Bonus", mp, "Claim bonus", missionsUI.ClaimBonus);

		// Achievements: pages of four.
		Transform cp = Panel("Achievements", gsm.achievement.transform);
		AchievementsUIManager achievementsUI = Add<AchievementsUIManager>(cp.gameObject);
		achievementsUI.back = Btn("Previous Page", cp, "<", () => achievementsUI.Navigate(-1)); achievementsUI.next = Btn("Next Page", cp, ">", () => achievementsUI.Navigate(1)); achievementsUI.pageNumber = Text("Page Number", cp);
		achievementsUI.achievementList = Enumerable.Range(0, 4).Select(i => {
			Transform box = Img("Achievement " + (i + 1), cp, "Achievement Box").transform;
			// The whole box object is stored along with its texts.
			return new AchievementBox { boxObject = box.gameObject, name = Text("Name", box), description = Text("Description", box), progress = Text("Progress", box), done = Tag("Done", box, "Done!").gameObject };
		}).ToArray();
		// The same APICaller opens both external pages, achievements here and leaderboards below.
		APICaller api = gameScripts.GetComponent<APICaller>();
		Btn("Google Play Achievements", cp, "Google Play achievements", api.GooglePlayIcon);

		// Leaderboards: an area's top ten with the party's icons.
		Transform lp = Panel("Leaderboards", gsm.leaderboard.transform);
		LeaderboardsUIManager boards = Add<LeaderboardsUIManager>(lp.gameObject);
		boards.back = Btn("Previous Board", lp, "<", () => boards.Navigate(-1)); boards.next = Btn("Next Board", lp, ">", () => boards.Navigate(1)); boards.leaderboardTitle = Text("Leaderboard Title", lp);
		// Leaderboard page keys are the area names in the order of areas, so board n belongs to
		// area n.
		boards.leaderboardPageKey = areas.Select(a => a.name).ToArray();
		boards.topScore = Enumerable.Range(0, 10).Select(i => {
			Transform row = Panel("Rank " + (i + 1), lp);
			// Ten rows, each holding a rank, a score and three party icons.
			return new LeaderboardInfoUI { name = Text("Rank", row), partyIcon = Enumerable.Range(0, 3).Select(j => Img("Party Icon " + (j + 1), row)).ToArray(), score = Text("Score", row) };
		}).ToArray();
		Btn("Google Play Leaderboards", lp, "Google Play leaderboards", api.Leaderboards);

		// The tabs, and the start menu's buttons into the shops and stats: each switches the canvases, then prepares its page.
		Tab("Areas", gsm.shopSubmenu.transform, () => gsm.ShopMenu("Areas"), area.Prepare);
		Tab("Power-ups", gsm.shopSubmenu.transform, () => gsm.ShopMenu("Power-ups"), power.Prepare);
		Tab("Cash Shop", gsm.shopSubmenu.transform, () => gsm.ShopMenu("Cash Shop"), gsm.cashStore.GetComponent<CashShopUIManager>().Prepare);
		Tab("Achievements", gsm.statsSubmenu.transform, () => gsm.StatsMenu("Achievements"), achievementsUI.Prepare);
		Tab("Missions", gsm.statsSubmenu.transform, () => gsm.StatsMenu("Missions"), missionsUI.Prepare);
		Tab("Leaderboards", gsm.statsSubmenu.transform, () => gsm.StatsMenu("Leaderboards"), boards.Prepare);
		// The start menu's buttons are found by child name; a missing "Squad", "Shop" or "Stats"
		// child makes Find return null and the GetComponent call throw.
		Click(gsm.start.transform.Find("Squad").GetComponent<Button>(), gsm.SquadShop, squad.Prepare);
		// The Shop button opens the Areas page and the Stats button opens the Missions page, the
		// same pages as those tabs.
		Click(gsm.start.transform.Find("Shop").GetComponent<Button>(), () => gsm.ShopMenu("Areas"), area.Prepare);
		Click(gsm.start.transform.Find("Stats").GetComponent<Button>(), () => gsm.StatsMenu("Missions"), missionsUI.Prepare);

		// Higher or lower: its own camera, cards and canvas, asleep until ToHigherLower (a start-menu button) wakes it.
		Transform backgroundCanvas = gameScripts.GetComponent<AreaManager>().areaBackground.transform;
		while (backgroundCanvas.GetComponent<Canvas>() == null) backgroundCanvas = backgroundCanvas.parent;
		// Passing a null parent makes the mini-game a root object, outside every canvas built
		// above.
		GameObject hl = Obj("Higher Lower", (Transform)null, typeof(HigherLowerGameController), typeof(HigherLowerGameTween));
		hl.SetActive(false);
		// Its camera starts disabled; the enter and exit components below hold it as onCam and
		// offCam to swap with the main camera.
		Camera hlCam = Obj("Higher Lower Camera", hl, typeof(Camera)).GetComponent<Camera>(); hlCam.enabled = false;
		// The mini-game sits 1000 units below the origin; the cards' local positions are measured
		// from there.
		hl.transform.position = new Vector3(0, -1000, 0);
		HigherLowerGameController game = hl.GetComponent<HigherLowerGameController>(); HigherLowerGameTween tween = hl.GetComponent<HigherLowerGameTween>();
		game.playerCardStart = Spr("Card Back"); game.enemyCardStart = Spr("Card Back");
		game.PlayerCard = SprR(Obj("Player Card", hl), "Card Back"); game.PlayerCard.transform.localPosition = new Vector3(-2, 0, 0);
		// The cards sit 2 units left and right of the mini-game's centre.
		game.EnemyCard = SprR(Obj("Enemy Card", hl), "Card Back"); game.EnemyCard.transform.localPosition = new Vector3(2, 0, 0);
		game.CoinsWin = Obj("Coins Win", hl, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		// The canvas keeps its local layout under hl (worldPositionStays false) and renders
		// through the mini-game camera.
		Canvas hlCanvas = Canvas("Higher Lower Canvas"); hlCanvas.transform.SetParent(hl.transform, false); hlCanvas.worldCamera = hlCam;
		Transform hc = hlCanvas.transform;
		Add<HigherLowerSonicTapperStopper>(Img("Tap Blocker", hc).gameObject);
		Text("Higher Lower Title", hc, "Higher or Lower");
		// The 20 here matches the "Bet 20" label below.
		game.origDescription = "Is your card higher or lower than the other one? Every right guess raises the multiplier: claim 20 coins times the multiplier, or keep going.";
		// The casts require Text to return a TextMeshProUGUI; any other component type makes them
		// throw InvalidCastException.
		game.descriptionText = (TextMeshProUGUI)Text("Description", hc); game.MultiplierText = (TextMeshProUGUI)Text("Multiplier", hc);
		// Each card has a top and a bottom number text, and the tween shows or hides the pair
		// together.
		Text("Your Card", hc, "Your card"); tween.playerCardNumber = Arr(Text("Your Card Number Top", hc), Text("Your Card Number Bottom", hc));
		Text("Other Card", hc, "Other card"); tween.enemyCardNumber = Arr(Text("Other Card Number Top", hc), Text("Other Card Number Bottom", hc));
		Button bet = Btn("Start Betting", hc, "Bet 20", () => game.StartHigherLowerGame(true));
		ButtonCoinRequirement req = Add<ButtonCoinRequirement>(bet.gameObject);
		// The bet button's requirement takes game.startingBet and fades the coin image under the
		// button.
		req.coinReq = game.startingBet; req.affectedByTries = true; req.alphaChange = Arr(Img("Start Betting Coin", bet.transform, "Coin"));
		Btn("Bet Again", hc, "Keep going", () => game.StartHigherLowerGame(false));	// the streak goes on, nothing paid
		Btn("Higher", hc, "Higher", () => game.PlayerBet(true)); Btn("Lower", hc, "Lower", () => game.PlayerBet(false));
		Btn("Claim Winnings", hc, "Claim", game.ClaimWinnings); Btn("Claim Losses", hc, "Watch an ad: a quarter back", () => game.ClaimLosses(true)); Btn("Give Up", hc, "Back", game.GoBackYouLoser);
		// The exit button is made without click actions; ToGame is added just after, once the
		// BackToGame component exists.
		Button exitBtn = Btn("Exit Higher Lower", hc, "Back to game");
		BackToGame exit = Add<BackToGame>(exitBtn.gameObject); Click(exitBtn, exit.ToGame);
		// BackToGame gets the start menu as go and the mini-game as begin; the cameras are the
		// reverse of the entry button's.
		exit.go = gsm.start.gameObject; exit.begin = Arr(hl); exit.offCam = hlCam; exit.onCam = cam; exit.bgCanvas = backgroundCanvas.GetComponent<Canvas>();
		// The same BackToGame component is also given to the controller as loseBetUICloser.
		game.loseBetUICloser = exit;
		// Transform.Find with a plain name searches only hc's direct children, so these names must
		// match the Btn names above, and those buttons must already be built.
		GameObject[] Buttons(params string[] names) { return names.Select(n => hc.Find(n).gameObject).ToArray(); }
		tween.startButtons = Buttons("Start Betting", "Exit Higher Lower"); tween.betButtons = Buttons("Higher", "Lower");
		// The four groups are the tween's states; HigherLowerGameTween activates one group and
		// deactivates the rest.
		tween.wonButtons = Buttons("Bet Again", "Claim Winnings"); tween.lostButtons = Buttons("Claim Losses", "Give Up");
		Button enterBtn = Btn("Higher or Lower", gsm.start.transform, "Higher or Lower");
		ToHigherLower enter = Add<ToHigherLower>(enterBtn.gameObject); Click(enterBtn, enter.Go);
		// Entry mirrors exit, with go and begin reversed and the cameras swapped; both share the
		// canvas found by the parent walk.
		enter.go = hl; enter.begin = Arr(gsm.start.gameObject); enter.offCam = cam; enter.onCam = hlCam; enter.bgCanvas = exit.bgCanvas;
		// DailyChecker's Awake writes newDay into both of these links, so they must be set before
		// it runs.
		DailyChecker day = gameScripts.GetComponent<DailyChecker>(); day.missionUIManager = missionsUI; day.higherLowerGameController = game;
	}
}
