// One test per job J21-J27, J29 (leaderboards, settings, higher or lower, daily reward, rate, photos, sound, Google Play and Facebook), played through the host's scene.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test drives the scene through Play's Load, FirstChar and Do commands, then checks UI
/// components, PlayerPrefs and the engine's reports directly.
/// </summary>
public class MenuExtrasJobTests : Play {
	// The scene with a first character on the start menu; the reports so far cleared.
	protected void Menu(int seed = 1) { Load(seed); FirstChar(); Do("wait 1", "show"); }

	/// <summary>
	/// Returns -1 for a missing key, so an unset pref can be told apart from a stored 0.
	/// </summary>
	static int Pref(string key) { return PlayerPrefs.GetInt(key, -1); }

	// Button presses, each after the second that a menu switch keeps the menu buttons off; each must be pressed.
	protected void Click(params string[] buttons) { foreach (string b in buttons) Assert.Equal("", Do("wait 1.1", "click " + b)); }

	// The sounds played since the last call, "player: clip".
	protected static string[] Sounds() {
		// Keeps the text between the 7-character "Sound: " prefix and " at volume", and turns "
		// Player plays" into ":". For example, "Sound: BGM Player plays Main Theme at volume 1"
		// becomes "BGM: Main Theme".
		string[] s = Engine.Reports.Where(r => r.StartsWith("Sound: ")).Select(r => r.Substring(7, r.IndexOf(" at volume") - 7).Replace(" Player plays", ":")).ToArray();
		// Clears every report, not only the sounds, so the next call sees only what was played
		// after this one.
		Engine.Reports.Clear();
		return s;
	}

	[Fact]
	public void J21_Leaderboards_ShowTheAreasTopScoresWithTheParty() {
		Menu();
		// Saves 120 into Spring's board with the first character's party, as the end screen does.
		PlayerPrefs.SetInt("Score", 120);
		Do("call GameStateManager SaveHighscore");
		Click("Stats", "Leaderboards");
		LeaderboardsUIManager boards = Get<LeaderboardsUIManager>();
		LeaderboardInfoUI first = boards.topScore[0];
		// Only one score was saved, so the second slot shows "---". The first slot's party icon
		// must be the very sprite of the doge stored at Party_0.
		Assert.Equal(("Spring", "#1", "120", "---"), (boards.leaderboardTitle.text, first.name.text, first.score.text, boards.topScore[1].name.text));
		Assert.Same(scene.doges[Pref("Party_0")].icon, first.partyIcon[0].sprite);
		// Back is off on the first board and comes on after Next Board moves to Summer, which has
		// no scores.
		Assert.False(boards.back.interactable);
		Click("Next Board");
		Assert.Equal(("Summer", "---", true), (boards.leaderboardTitle.text, first.name.text, boards.back.interactable));
		Click("Google Play Leaderboards", "Achievements", "Google Play Achievements");
		Do("wait 1");
		Assert.Contains("GooglePlay: ShowLeaderboardUI", Engine.Reports);
		Assert.Contains("GooglePlay: ShowAchievementsUI", Engine.Reports);
	}

	[Fact]
	public void J22_Settings_ToggleTheVolumesAndDeleteAllProgress() {
		Menu();
		SoundManager sound = Get<SoundManager>();
		SettingsUIManager settings = Get<SettingsUIManager>();
		Click("Settings", "Music Toggle");
		// With music off, the background player goes to volume 0; once it is back on, the asserts
		// below expect 0.7. SFX toggles between 1 and 0.
		Assert.Equal(("Off", "On", 0f, 1f), (settings.musicToggle.text, settings.sfxToggle.text, sound.bgmPlayer.volume, sound.sfxPlayer.volume));
		Click("Music Toggle", "SFX Toggle");
		Assert.Equal(("On", "Off", 0.7f, 0f), (settings.musicToggle.text, settings.sfxToggle.text, sound.bgmPlayer.volume, sound.sfxPlayer.volume));
		Click("Delete Data");
		// Delete Data does not delete at once: it hides itself and shows the Yes and No buttons.
		Assert.Equal((false, true, true), (settings.deleteData.gameObject.activeSelf, settings.deleteDataYes.gameObject.activeSelf, settings.deleteDataNo.gameObject.activeSelf));
		Click("Delete Data Yes");
		Do("wait 1");
		// After Yes and a second, no prefs are left and the first-character screen is enabled
		// again.
		Assert.Empty(PlayerPrefs.All);
		Assert.True(GameStateManager.i.firstChar.enabled);
	}

	[Fact]
	public void J23_HigherOrLower_PaysATry_ShowsTheRoundsButtons_CountsTheStreak() {
		Menu();
		PlayerPrefs.SetInt("Coins", 20);
		HigherLowerGameController game = Get<HigherLowerGameController>();
		HigherLowerGameTween cards = Get<HigherLowerGameTween>();
		// Lists which of the game's buttons exist right now, found by name in a fixed order, so a
		// single string compare checks the whole set on screen.
		string Shown() { return string.Join(", ", new[] { "Start Betting", "Exit Higher Lower", "Higher", "Lower", "Bet Again", "Claim Winnings", "Claim Losses", "Give Up" }.Where(n => GameObject.Find(n) != null)); }
		Click("Higher or Lower");
		Assert.Equal("Start Betting, Exit Higher Lower", Shown());
		Click("Start Betting");
		// Starting with 20 coins charges all 20 and one try (9 left), and hides the start menu.
		Assert.Equal((true, false, 0, 9), (game.gameObject.activeSelf, GameStateManager.i.start.gameObject.activeSelf, Pref("Coins"), Pref("HigherLowerTries")));
		Assert.Equal((true, false, "Higher, Lower"), (cards.playerCardNumber[0].enabled, cards.enemyCardNumber[0].enabled, Shown()));
		// The right answer is read from PlayerCardHigher, so the test passes whatever cards the
		// seed dealt.
		Click(game.PlayerCardHigher ? "Higher" : "Lower");
		Assert.Equal((2, 2, true, "Bet Again, Claim Winnings"), (game.WinningsMultiplier, Pref("MaxStreak"), cards.enemyCardNumber[0].enabled, Shown()));
		Assert.True(GameObject.Find("Bet Again").GetComponent<Button>().interactable);	// the streak goes on unpaid, even with no coins left
		Click("Claim Winnings");
		// Claiming pays 20 × 2 = 40 onto the 0 coins left after paying.
		Assert.Equal((40, "Start Betting, Exit Higher Lower"), (Pref("Coins"), Shown()));
		Click("Start Betting");
		Click(game.PlayerCardHigher ? "Lower" : "Higher");	// a wrong bet
		// After paying 20 of the 40, the wrong bet resets the multiplier to 1 and leaves the best
		// streak at 2.
		Assert.Equal((1, 2, 20, "Claim Losses, Give Up"), (game.WinningsMultiplier, Pref("MaxStreak"), Pref("Coins"), Shown()));
		Assert.Equal("Claim Winnings: not shown\n", Do("click Claim Winnings"));
		Click("Claim Losses");
		// Claim Losses raises the coins from 20 to 25, closes the game and brings the start menu
		// back.
		Assert.Equal((25, false, true), (Pref("Coins"), game.gameObject.activeSelf, GameStateManager.i.start.gameObject.activeSelf));
		Click("Higher or Lower");	// a new round on entering again, the other card hidden until the bet
		Assert.Equal(("Start Betting, Exit Higher Lower", false), (Shown(), cards.enemyCardNumber[0].enabled));
	}

	[Fact]
	public void J24_DailyReward_PaysOnceThenTheButtonIsOff_ANewDayRollsNewMissions() {
		Menu(2);
		PlayerPrefs.SetInt("Coins", 5);
		Button button = Get<DailyReward>().GetComponent<Button>();
		Assert.True(button.interactable);
		Click("Daily Reward");
		// The reward adds 30 (5 to 35) and counts one collect. The button is turned off and its
		// image made fully transparent.
		Assert.Equal((35, 1, false, 0f), (Pref("Coins"), Pref("Total_DailyRewardCollect"), button.interactable, button.image.color.a));
		// Relaunched on a new day: the missions are rolled again and count from 0, each jump once.
		string JumpCount() { return string.Join(" ", Enumerable.Range(0, 3).Select(i => Pref("Mission_" + i) + ":" + Pref("Mission_" + i + "_Total_Jump"))); }
		// Starts a run and makes one jump: press, hold half a second, release.
		Do("wait 1.5", "click Play", "wait 1.5", "press", "wait 0.5", "release", "wait 3");
		Assert.Equal("1:-1 4:-1 0:1", JumpCount());	// Hop Along (mission 0) in slot 2, one jump on
		// Marking the last seen day as yesterday makes the next Load treat this launch as a new
		// day.
		PlayerPrefs.SetString("DailyChecker_Day", DateTime.Now.Date.AddDays(-1).ToString("yyyy-MM-dd"));
		Load(2);
		Assert.Equal("1:-1 4:-1 0:-1", JumpCount());	// rolled again (the same with this seed), from 0
		Do("wait 1.5", "click Play", "wait 1.5", "press", "wait 0.5", "release", "wait 3");
		Assert.Equal("1:-1 4:-1 0:1", JumpCount());
	}

	[Fact]
	public void J25_Rate_OpensTheStoreAndIsNotOfferedAgain() {
		Menu();
		Click("Rate", "Rate Now");
		Assert.Contains("URL: market://details?id=com.example.JumpSquad", Engine.Reports);
		RateUIManager rate = Get<RateUIManager>();
		// After Rate Now, Rate is 0, one rate is counted, canRate is false, and both the rate
		// panel and the menu's rate button are off.
		Assert.Equal((0, 1, false, false, false), (Pref("Rate"), Pref("Total_Rate"), GameStateManager.i.canRate, rate.RateObject.activeSelf, GameStateManager.i.rate.enabled));
		Assert.Equal("Rate: not shown\n", Do("wait 1.1", "click Rate"));
	}

	[Fact]
	public void J26_Screenshots_SharedWithThePhotoRewards_AndTakenInGame() {
		Menu();
		// One second of slack lets a file written within the same second still pass the >= checks
		// that prove the shots were written during this test.
		DateTime before = DateTime.UtcNow.AddSeconds(-1);
		// In a run the lone doge lands tilted (a late spin): the last hit is photographed, not shared.
		Do("call GameStateManager StartGame", "wait 1.5", "press", "wait 0.64", "release", "wait 0.6", "tap", "wait 2");
		Assert.Contains("Sound: SFX Player plays Hit at volume 1", Engine.Reports);
		// The in-game shot is written to the temporary cache path, but nothing is shared.
		Assert.True(File.GetLastWriteTimeUtc(Path.Combine(Application.temporaryCachePath, "Jump Squad Game Image.png")) >= before);
		Assert.Equal(1, Pref("Total_Screenshot"));
		Assert.DoesNotContain(Engine.Reports, r => r.StartsWith("NativeShare"));
		// The menu photo: the party of three posed, shared, both rewards paid once.
		Do("wait 3", "call DogeDataManager UnlockCatDoge", "call DogeDataManager UnlockCatDoge");
		Click("Close", "Photo");
		Do("wait 0.1");
		MenuScreenshotUI ss = Get<MenuScreenshotUI>();
		Assert.Equal(PlayerPrefs.GetString(scene.doges[Pref("Party_2")].name + "_GivenName", ""), ss.ssDogeName[2].text);
		// Counts root objects at z 801, which the assert expects to be the three party members
		// posed for the photo.
		Assert.Equal(3, GameObject.All.Count(g => g.transform.parent == null && g.transform.position.z == 801));
		// Coins are set to 0 so the 70 after sharing comes only from the photo rewards.
		PlayerPrefs.SetInt("Coins", 0);
		string png = Path.Combine(Application.temporaryCachePath, "Jump Squad Share Image.png");
		Do("show");
		Click("Take Photo");
		// The Take Photo button is hidden while the shot is taken and is back a second later.
		Assert.False(ss.takeShotBtn.gameObject.activeSelf);
		Do("wait 1");
		Assert.True(File.GetLastWriteTimeUtc(png) >= before);
		Assert.Contains(Engine.Reports, r => r.StartsWith("NativeShare: Share") && r.Contains("Create your team of cats and dogs") && r.Contains(png));
		// Total_Screenshot is 2: one from the run and one from this photo.
		Assert.Equal((70, 2, true), (Pref("Coins"), Pref("Total_Screenshot"), ss.takeShotBtn.gameObject.activeSelf));
		Click("Take Photo");
		Do("wait 1");
		// A second photo pays nothing more, so both rewards are paid once.
		Assert.Equal(70, Pref("Coins"));
	}

	[Fact]
	public void J27_Sound_ThemesPerStateAndArea_EffectsByName_VolumesFromSettings() {
		// Writing the prefs file before Load makes SFX start muted, so the button sound plays at
		// volume 0.
		File.WriteAllText(prefsFile, "SFX\t0\n");
		Load(4);
		Assert.Equal(new[] { "BGM: Main Theme" }, Sounds());
		FirstChar();
		Do("call SoundManager ButtonSound", "wait 1");
		Assert.Contains("Sound: SFX Player plays Button at volume 0", Engine.Reports);
		// Turns SFX back on; Sounds then drops the reports so far.
		Do("call SettingsUIManager Toggle SFX");
		Sounds();
		// Choosing area 2 switches the menu theme to that area's Christmas version.
		Do("call AreaShopUIManager Navigate 2", "call AreaShopUIManager Select false");
		Assert.Equal(new[] { "BGM: Christmas Main Theme" }, Sounds());
		Do("call GameStateManager StartGame", "wait 2", "press", "wait 0.5", "release", "wait 2");
		// A run plays the area's in-game theme, then the transition, charge, jump and landing
		// effects, in that order.
		Assert.Equal(new[] { "BGM: Christmas In Game Theme", "SFX: Transition Wind", "SFX: Charge", "SFX: Jump", "SFX: Land" }, Sounds());
		Do("call GameStateManager BackToStart", "call ToHigherLower Go");
		Assert.Equal(new[] { "BGM: Christmas Main Theme", "SFX: Transition Wind", "BGM: Higher Lower Theme" }, Sounds());
	}

	[Fact]
	public void J29_GooglePlayAndFacebook_ReachTheirStandIns() {
		Menu();
		GooglePlayInOut gp = Get<GooglePlayInOut>();
		Click("Google Play");
		Assert.Equal((true, true), (gp.icon.activeSelf, gp.panel.activeSelf));
		Click("Sign In", "Google Play", "Sign Out", "Google Play", "Close");
		Do("call APICaller ReportScore 120 LEADERBOARD_ID_SPRING");
		Assert.False(gp.panel.activeSelf);
		Click("Settings", "Facebook Log In");
		Do("call FacebookScript ShareFB");
		Click("Settings Back", "Share", "Facebook Logout");
		// ReportProgress reports are left out, so only these sign-in, score, login, share and
		// logout calls are compared, in order.
		Assert.Equal(new[] { "GooglePlay: Activate", "GooglePlay: SignOut", "GooglePlay: ReportScore 120 LEADERBOARD ID SPRING",
			"Facebook: LogInWithReadPermissions public_profile, email, user_friends",
			"Facebook: ShareLink https://play.google.com/store/apps/details?id=com.ElmeTra.JumpSquad \"\" \"\" ", "Facebook: LogOut" },
			Engine.Reports.Where(r => (r.StartsWith("GooglePlay") || r.StartsWith("Facebook")) && !r.Contains("ReportProgress")));
		ShareFBLink share = Get<ShareFBLink>();
		Do("call ShareFBLink UpdateUI");
		Assert.True(share.shareButton.interactable);
		Do("call ShareFBLink HideShareFB", "call ShareFBLink UpdateUI");
		// Hiding the share turns the button off and makes its image transparent, as the daily
		// reward button does.
		Assert.Equal((false, 0f), (share.shareButton.interactable, share.shareButton.image.color.a));
		PlayerPrefs.SetInt("Coins", 100);
		// With 100 coins and Summer locked again, Buy Area can buy Summer, which logs a level
		// event with the area's name.
		PlayerPrefs.SetInt("Summer_Unlocked", 0);
		Do("show");
		Click("Close Share", "Shop", "Next Area", "Buy Area");
		Assert.Contains(Engine.Reports, r => r.StartsWith("Facebook: LogAppEvent fb_mobile_level_achieved") && r.Contains("Area Name: Summer"));
	}
}
