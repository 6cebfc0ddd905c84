// The scene's menus: every canvas of GameStateManager, the start menu, in-game HUD, end screen, first character, rate, share, photo, settings, cash store and Google Play UIs.
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public partial class SceneBuilder {
	/// <summary>
	/// This reads components from gameScripts and mainCamera, so it must run after BuildWorld, as
	/// Load does.
	/// </summary>
	void BuildMenus() {
		GameStateManager gsm = gameScripts.GetComponent<GameStateManager>();
		AreaManager areaManager = gameScripts.GetComponent<AreaManager>();
		APICaller api = gameScripts.GetComponent<APICaller>();
		Camera cam = mainCamera.GetComponent<Camera>();
		// Canvases start disabled unless asked otherwise; GameStateManager enables the one it
		// switches to.
		Canvas C(string name, bool on = false) { Canvas c = Canvas(name); c.enabled = on; return c; }
		// Menu buttons get MenuChangeBtnDisable on top of what Btn builds.
		Button MenuBtn(string name, Transform p, string label, params UnityAction[] clicks) { Button b = Btn(name, p, label, clicks); Add<MenuChangeBtnDisable>(b.gameObject); return b; }
		T On<T>(Component c) where T : Component { return Add<T>(c.gameObject); }
		// The cast holds because UI always creates a RectTransform.
		TMP_Text At(TMP_Text t, float x, float y) { ((RectTransform)t.transform).anchoredPosition = new Vector2(x, y); return t; }
		Image Cover(Transform popup) { Image c = Img(popup.name + " Cover", popup); c.color = new Color(0, 0, 0, 0.5f); return c; }	// a popup's dimmed backdrop, behind its content

		// The canvases, back to front; GameStateManager switches them (the shops' contents come from BuildShops).
		Canvas background = C("Background Canvas", true); background.worldCamera = cam;
		gsm.menuSSMenuBG = C("Menu Screenshot BG Canvas");
		gsm.start = C("Start Canvas");
		gsm.ingame = C("In Game Canvas");
		gsm.end = C("End Canvas");
		gsm.firstChar = C("First Char Canvas");
		gsm.genericShop = C("Generic Shop Canvas");
		gsm.shopSubmenu = C("Shop Submenu Canvas");
		gsm.statsSubmenu = C("Stats Submenu Canvas");
		gsm.areaShop = C("Area Shop Canvas");
		gsm.squadShop = C("Squad Shop Canvas");
		gsm.powerUpShop = C("Power-up Shop Canvas");
		gsm.cashStore = C("Cash Store Canvas");
		gsm.reward = C("Reward Canvas");
		gsm.mission = C("Mission Canvas");
		gsm.achievement = C("Achievement Canvas");
		gsm.leaderboard = C("Leaderboard Canvas");
		gsm.settings = C("Settings Canvas");
		gsm.menuSSMenu = C("Menu Screenshot Canvas");
		gsm.rate = C("Rate Canvas");
		gsm.shareToFB = C("Share To FB Canvas");
		Canvas pause = C("Pause Canvas");
		// Only the background, Google Play and tap-feedback canvases start enabled.
		Canvas googlePlay = C("Google Play Canvas", true);
		Canvas tapCanvas = C("Tap Feedback Canvas", true);

		// Area background and foreground (AreaManager sets the area's art).
		areaManager.areaBackground = Img("Area Background", background.transform);
		areaManager.areaForeground = Img("Area Foreground", background.transform);

		// Start menu: logo, jumping doges, the menu buttons with their notifications, daily reward.
		Transform st = gsm.start.transform;
		On<LogoBounceScale>(Img("Logo", st, "Jump Squad Logo"));
		StartMenuJumpingDoges jd = Add<StartMenuJumpingDoges>(st.gameObject);
		// The jump bounds sit 350 above and 250 below the canvas centre.
		jd.maxTop = UI("Jump Max Top", st).transform; ((RectTransform)jd.maxTop).anchoredPosition = new Vector2(0, 350);
		jd.maxBottom = UI("Jump Max Bottom", st).transform; ((RectTransform)jd.maxBottom).anchoredPosition = new Vector2(0, -250);
		jd.centerPoint = UI("Jump Center Point", st).transform;
		jd.arcMarginToBottom = 150; jd.arcMarginToSide = 200;
		jd.doge = Enumerable.Range(1, 3).Select(i => Img("Jumping Doge " + i, st)).ToArray();
		// Play is not a menu button: it gets ButtonTransitionPause instead of
		// MenuChangeBtnDisable.
		Add<ButtonTransitionPause>(Btn("Play", st, "Play", gsm.StartGame).gameObject);
		// No clicks are given here, so Click adds no sound listener either.
		MenuBtn("Squad", st, "Squad");
		MenuBtn("Shop", st, "Shop");
		Button stats = MenuBtn("Stats", st, "Stats");
		On<MissionNotif>(Img("Mission Notif", stats.transform, "Notif"));
		Button settingsBtn = MenuBtn("Settings", st, "Settings");
		Button photo = MenuBtn("Photo", st, "Photo");
		// The Photo button carries two badges, one for the one-time photo reward and one for the
		// daily reward, plus a coin icon.
		BonusNotif notif = On<BonusNotif>(Img("Photo Bonus Notif", photo.transform, "Notif"));
		notif.forOneTimeReward = true; notif.rewardIcon = Img("Photo Bonus Coin", photo.transform, "Coin");
		On<BonusNotif>(Img("Daily Photo Bonus Notif", photo.transform, "Notif")).forDailyReward = true;
		MenuBtn("Share", st, "Share", gsm.ShareToFB);
		Button rateBtn = MenuBtn("Rate", st, "Rate us", gsm.Rate);
		// The button is made without actions because ClaimDailyReward needs the DailyReward
		// component, which is added to this same button next.
		Button dailyBtn = Btn("Daily Reward", st);
		DailyReward daily = Add<DailyReward>(dailyBtn.gameObject);
		Click(dailyBtn, daily.ClaimDailyReward);
		// The same DailyReward is handed to DailyChecker.
		daily.btnIcon = Img("Daily Reward Gift", daily.transform, "Gift"); gameScripts.GetComponent<DailyChecker>().dailyReward = daily;
		On<ImageBounce>(daily.btnIcon);

		// Google Play: an icon shown on the start menu and its panel.
		GooglePlayInOut gp = Add<GooglePlayInOut>(googlePlay.gameObject);
		// The icon starts hidden and also carries HideOnIOS.
		gp.icon = Btn("Google Play", googlePlay.transform, null, gp.GooglePlayMenu).gameObject; Add<HideOnIOS>(gp.icon); gp.icon.SetActive(false);
		gp.panel = Img("Google Play Panel", googlePlay.transform, "Panel").gameObject; gp.panel.SetActive(false);
		// The cover is made before the panel's other children, so it is the first sibling and sits
		// behind them.
		Image gpCover = Cover(gp.panel.transform);
		Text("Google Play Title", gp.panel.transform, "Google Play Games");
		api.SignInGPS = Btn("Sign In", gp.panel.transform, "Sign in", gp.SignIn).gameObject;
		Btn("Sign Out", gp.panel.transform, "Sign out", gp.SignOut); Btn("Achievements", gp.panel.transform, "Achievements", api.GooglePlayIcon);
		Btn("Leaderboards", gp.panel.transform, "Leaderboards", api.Leaderboards); Btn("Close", gp.panel.transform, "Close", gp.Close);

		// First character choice.
		Transform fc = gsm.firstChar.transform;
		Text("Title", fc, "Choose your first buddy!");
		DogeDataManager doges = gameScripts.GetComponent<DogeDataManager>();
		// Each choice runs the unlock, then PickFirstChar, then StartStart, in that order, after
		// the button sound.
		Btn("Dog", fc, "Dog", doges.UnlockDogDoge, gsm.PickFirstChar, gsm.StartStart); Btn("Cat", fc, "Cat", doges.UnlockCatDoge, gsm.PickFirstChar, gsm.StartStart);

		// In-game HUD: the play field, counters, reporters, tutorials, event clocks, pause.
		Transform ig = gsm.ingame.transform;
		// The play field is a fully transparent image carrying InputReceiver, so nothing is drawn
		// over the game.
		Image field = Img("Input Receiver", ig); field.color = Color.clear; On<InputReceiver>(field);
		On<InputCanceler>(Img("Input Canceler", ig, "Cancel Zone"));
		On<ScoreCounter>(At(Text("Score Counter", ig), 0, 800));
		ScoreReporter reporter = On<ScoreReporter>(At(Text("Score Reporter", ig), 0, 300));
		reporter.defaultTextColor = Color.white; reporter.goalTextColor = Color.yellow; reporter.checkpointTextColor = new Color(0.4f, 0.85f, 1f);
		reporter.samePlatformTextColor = new Color(0.7f, 0.7f, 0.7f); reporter.bonkTextColor = new Color(1f, 0.3f, 0.3f);
		On<StepCounter>(At(Text("Step Counter", ig), -400, 850));
		Img("Coin Icon", ig, "Coin").transform.localPosition = new Vector3(300, 850, 0);
		CoinCounter coins = On<CoinCounter>(At(Text("Coin Counter", ig), 400, 850));
		On<ChargeMeter>(At(Text("Charge Meter", ig), 0, -700));
		On<MiniTutorialJump>(At(Text("Mini Tutorial Jump", ig, "Hold to charge, release to jump!"), 0, 150)).tellDogeName = true;
		On<MiniTutorialSpin>(At(Text("Mini Tutorial Spin", ig, "Tap while in the air to spin!"), 0, 150));
		// All three event clocks share position (0, 700). The generic one is set to the Chinese
		// New Year area from 19 to 23 hours.
		On<ChristmasTimer>(At(Text("Christmas Timer", ig), 0, 700));
		On<NewYearTimer>(At(Text("New Year Timer", ig), 0, 700));
		SpecialEventTimer eventTimer = On<SpecialEventTimer>(At(Text("Special Event Timer", ig), 0, 700));
		eventTimer.areaName = "chinese new year"; eventTimer.startHour = 19; eventTimer.endHour = 23;
		On<MiniTutorialChristmas>(At(Text("Mini Tutorial Christmas", ig, "Land on the houses to deliver gifts before midnight!"), 0, 50));
		On<MiniTutorialNewYear>(At(Text("Mini Tutorial New Year", ig, "Hit the firecrackers before midnight!"), 0, 50));
		SpecialEventTutorial eventTutorial = On<SpecialEventTutorial>(At(Text("Special Event Tutorial", ig), 0, -50));
		eventTutorial.areaName = "chinese new year"; eventTutorial.tutorialContent = "Celebrate the new year until the clock strikes midnight!";
		// The pause button and the Resume button below both call the same TogglePause, which shows
		// or hides the pause canvas.
		Button pauseBtn = Btn("Pause", ig); Pauser pauser = On<Pauser>(pauseBtn); pauser.pausePopup = pause; On<ButtonTransitionPause>(pauseBtn);
		Click(pauseBtn, pauser.TogglePause);
		Text("Paused", pause.transform, "Paused"); Btn("Resume", pause.transform, "Resume", pauser.TogglePause);

		// End screen: result, progress bar with the party and goal, revive or restart.
		Transform en = gsm.end.transform;
		gsm.gameStateText = Text("Game State Text", en);
		Text("Score Label", en, "Score"); gsm.scoreText = Text("Score Text", en);
		gsm.highScoreLabel = Text("High Score Label", en, "New High Score!").gameObject; gsm.highScoreLabel.SetActive(false);
		gsm.progressBar = UI("Progress Bar", en, typeof(Slider)).GetComponent<Slider>();
		Transform bar = gsm.progressBar.transform;
		((RectTransform)bar).sizeDelta = new Vector2(600, 40);
		gsm.checkpointProgressIcon = Enumerable.Range(1, 3).Select(i => Img("Checkpoint Progress Icon " + i, bar)).ToArray();
		gsm.goalProgressIcon = Img("Goal Progress Icon", bar);
		// The bar is 600 wide, so the goal icon lands at x 600.
		gsm.goalProgressIcon.transform.localPosition = new Vector3(((RectTransform)bar).sizeDelta.x, 0, 0);	// at the bar's end
		gsm.memberDogeProgressIcon = Enumerable.Range(1, 2).Select(i => Img("Member Doge Progress Icon " + i, bar)).ToArray();
		gsm.mainDogeProgressIcon = Img("Main Doge Progress Icon", bar);
		// As the slider's handle, the main character's icon moves with the bar's value.
		gsm.progressBar.handleRect = (RectTransform)gsm.mainDogeProgressIcon.transform;
		gsm.continueText = Text("Continue Text", en);
		// A paid revive first calls DelayRevive(false), then shows the coin counter lowered by
		// revivePrice, read at click time.
		Button revive = Btn("Revive", en, "Revive", () => gsm.DelayRevive(false), () => coins.UpdateText(-gsm.revivePrice));
		Text("Revive Price", revive.transform, gsm.revivePrice.ToString());
		ButtonCoinRequirement reviveReq = On<ButtonCoinRequirement>(revive);
		// The coin requirement copies revivePrice once, at build time.
		reviveReq.coinReq = gsm.revivePrice; reviveReq.notHigherLower = true; reviveReq.alphaChange = Arr(Img("Revive Coin", revive.transform, "Coin"));
		gsm.reviveObjects = Arr(revive.gameObject, Btn("Ad Revive", en, "Free revive (ad)", () => gsm.DelayRevive(true)).gameObject);
		Button again = Btn("Play Again", en, "Play again", gsm.SaveHighscore, gsm.StartGame); On<ButtonTransitionPause>(again);
		gsm.restartObjects = Arr(again.gameObject);
		// Both revive buttons and Play Again start hidden.
		foreach (GameObject o in gsm.reviveObjects.Concat(gsm.restartObjects)) o.SetActive(false);
		// Leaving the end screen saves the high score before returning to the start menu.
		Button close = Btn("Close", en, "Menu", gsm.SaveHighscore, gsm.BackToStart); On<ButtonTransitionPause>(close);
		gsm.closeGameEndBtn = close.gameObject; gsm.ssEndBtn = Btn("Share Score", en, "Share", () => api.ShareScreenshot(true)).gameObject;

		// Rate prompt; the start menu's Rate button goes away once rated.
		Transform ra = gsm.rate.transform;
		Image rateCover = Cover(ra);
		// RateUIManager is given the start menu's Rate button. Each choice below then calls
		// ExitRate after its own action.
		RateUIManager rate = Add<RateUIManager>(ra.gameObject); rate.RateObject = rateBtn.gameObject;
		Text("Rate Message", ra, "Enjoying Jump Squad? Rate us!");
		Btn("Rate Now", ra, "Rate", rate.Rate, gsm.ExitRate); Btn("Rate Later", ra, "Later", rate.RateLater, gsm.ExitRate); Btn("Rate Never", ra, "No thanks", rate.RateNever, gsm.ExitRate);

		// Share to Facebook.
		Transform fb = gsm.shareToFB.transform;
		// This replaces the static array with this scene's three popup covers, so no covers from
		// an earlier scene remain.
		covers = Arr(gpCover, rateCover, Cover(fb));
		ShareFBLink share = Add<ShareFBLink>(fb.gameObject);
		Text("Share Message", fb, "Share Jump Squad with your friends!");
		Btn("Facebook Login", fb, "Log in", share.FacebookLogin); share.shareButton = Btn("Share On Facebook", fb, "Share", share.ShareFB); share.canShare = true;
		Btn("Facebook Logout", fb, "Log out", share.FacebookLogout); Btn("Close Share", fb, "Close", gsm.ExitShareToFB);

		// Menu screenshot: the party posed on the area's backdrop, the photo button and the photo rewards.
		Transform sb = gsm.menuSSMenuBG.transform;
		MenuScreenshotUI ss = Add<MenuScreenshotUI>(gsm.menuSSMenu.gameObject);
		// The Photo button was made without actions, so its sound, MenuSS and Prepare are added
		// here, in that order.
		Click(photo, gsm.MenuSS, ss.Prepare);
		ss.bgLeft = Img("Photo Background Left", sb); ss.bgRight = Img("Photo Background Right", sb); ss.bgLand = Img("Photo Land", sb);
		Transform sm = gsm.menuSSMenu.transform;
		Text("Photo Title", sm, "Strike a pose!");
		// i = 0 gives (540, 760), i = 1 gives (270, 700) and i = 2 gives (810, 640): the middle
		// spot is highest and the sides step down.
		ss.ssDoge = Enumerable.Range(0, 3).Select(i => { Image spot = Img("Photo Spot " + (i + 1), sm); spot.transform.localPosition = new Vector3(540 + (i == 0 ? 0 : i == 1 ? -270 : 270), 760 - i * 60, 0); return spot; }).ToArray();
		ss.ssDogeName = Enumerable.Range(0, 3).Select(i => Text("Photo Name " + (i + 1), sm)).ToArray();
		ss.takeShotBtn = Btn("Take Photo", sm, "Take photo", () => api.TakeScreenshot(false));
		// The photo screen records the generic shop canvas as its back canvas.
		ss.backCanvas = gsm.genericShop; ss.cam = cam;
		BonusNotif info = On<BonusNotif>(Text("Photo Bonus Info", sm, "First photo: +50 coins!")); info.forOneTimeReward = true;
		api.photoSharingBonusInfo = info.gameObject;
		info = On<BonusNotif>(Text("Daily Photo Bonus Info", sm, "Share a photo today: +20 coins!")); info.forDailyReward = true;
		api.dailyPhotoSharingBonusInfo = info.gameObject;

		// Settings: music, sounds, Facebook, delete data.
		Transform se = gsm.settings.transform;
		SettingsUIManager settings = Add<SettingsUIManager>(se.gameObject);
		Click(settingsBtn, gsm.Settings, settings.Prepare);
		Text("Settings Title", se, "Settings");
		// Btn gets no label, so the toggle's own text child is made here and kept by
		// SettingsUIManager.
		Text("Music Label", se, "Music"); settings.musicToggle = Text("Music Toggle Text", Btn("Music Toggle", se, null, () => settings.Toggle("Music")).transform, "On");
		Text("SFX Label", se, "SFX"); settings.sfxToggle = Text("SFX Toggle Text", Btn("SFX Toggle", se, null, () => settings.Toggle("SFX")).transform, "On");
		FacebookScript facebook = gameScripts.GetComponent<FacebookScript>();
		Text("Facebook Label", se, "Facebook"); Btn("Facebook Log In", se, "Log in", facebook.FacebookLogin); Btn("Facebook Log Out", se, "Log out", facebook.FacebookLogout);
		settings.deleteData = Btn("Delete Data", se, "Delete data", settings.DeleteDataStart);
		// The Yes and No buttons start hidden; DeleteDataStart is the entry point to them.
		settings.deleteDataYes = Btn("Delete Data Yes", se, "Yes, delete everything", settings.DeleteDataConfirm); settings.deleteDataYes.gameObject.SetActive(false);
		settings.deleteDataNo = Btn("Delete Data No", se, "No", settings.DeleteDataCancel); settings.deleteDataNo.gameObject.SetActive(false);
		MenuBtn("Settings Back", se, "Back", gsm.StartStart);

		// Cash store: coin packs, removing pop-up ads, coins for an ad.
		Transform cs = gsm.cashStore.transform;
		CashShopUIManager cash = Add<CashShopUIManager>(cs.gameObject);
		Text("Cash Shop Title", cs, "Cash Shop");
		// Each pack button sets the type, then the price, then calls Purchase. Each lambda
		// captures that iteration's own values.
		foreach ((string type, float price, string label) in Arr(("coins_500", 0.99f, "500 coins - $0.99"), ("coins_1500", 1.99f, "1500 coins - $1.99"),
			("coins_5000", 4.99f, "5000 coins - $4.99"), ("remove_popup_ads", 1.99f, "Remove pop-up ads - $1.99")))
			Btn(type == "remove_popup_ads" ? "Remove Ads" : "Coins " + type.Substring(6), cs, label, () => cash.SetPurchaseType(type), () => cash.SetPurchasePrice(price), cash.Purchase);
		// The lookup by name depends on "Remove Ads" being the name built just above.
		cash.removePopupAds = cs.Find("Remove Ads").gameObject;
		Btn("Coins For Ad", cs, "Watch an ad: free coins", api.AdsForCoins);

		// Tap feedback: a tap mark under each button press.
		PhoneTapFeedback tap = Add<PhoneTapFeedback>(tapCanvas.gameObject);
		// The tap marks are clones of the template built in BuildData.
		tap.tapObject = tapObjectPrefab; tap.feedbackCanvas = tapCanvas; tap.cam = cam;
	}
}
