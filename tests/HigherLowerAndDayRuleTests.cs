// Rule tests of HigherLowerGameController: paying for a try, right and wrong bets, the streak's card range, a skipped ad's claim;
// the day (DailyChecker): the daily reward once a day, the ads for coins and tries reset on a new day.
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class HigherLowerAndDayRuleTests : Play {
	static int Pref(string key) { return PlayerPrefs.GetInt(key, -1); }

	[Fact]
	public void HigherLower_PaysOnlyWithCoinsAndTries_RightBetsEitherWayRaiseTheStreak_WrongOnesEndIt() {
		Load(); FirstChar();
		PlayerPrefs.SetInt("Coins", 19);
		Do("call ToHigherLower Go", "call HigherLowerGameController StartHigherLowerGame true");
		HigherLowerGameController game = HigherLowerGameController.i;
		// A try costs 20 coins (100 to 80 below), so 19 pays nothing, takes no try and deals no
		// card.
		Assert.Equal((19, 10, ""), (Pref("Coins"), Pref("HigherLowerTries"), HigherLowerGameTween.Instance.playerCardNumber[0].text));
		PlayerPrefs.SetInt("Coins", 100); PlayerPrefs.SetInt("HigherLowerTries", 0);
		Do("call HigherLowerGameController StartHigherLowerGame true");
		Assert.Equal((100, 0), (Pref("Coins"), Pref("HigherLowerTries")));
		PlayerPrefs.SetInt("HigherLowerTries", 2);
		Do("call HigherLowerGameController StartHigherLowerGame true");
		Assert.Equal((80, 1), (Pref("Coins"), Pref("HigherLowerTries")));
		// Right: "higher" on a higher card, then "lower" on a lower one; the best streak is kept.
		game.PlayerCardValue = 9; game.EnemyCardValue = 4;
		Do("call HigherLowerGameController PlayerBet true");
		game.PlayerCardValue = 2; game.EnemyCardValue = 13;
		Do("call HigherLowerGameController PlayerBet false");
		Assert.Equal((3, 3, "Next Multiplier: 3"), (game.WinningsMultiplier, Pref("MaxStreak"), game.MultiplierText.text));
		// Wrong: the streak ends; a shorter streak keeps the best; a skipped ad pays nothing back.
		Do("call HigherLowerGameController PlayerBet true");
		Assert.Equal(1, game.WinningsMultiplier);
		// Lower on 2 against 13 is right, then higher is wrong: a streak of 2 leaves the best of
		// 3.
		Do("call HigherLowerGameController PlayerBet false", "call HigherLowerGameController PlayerBet true");
		Assert.Equal((1, 3), (game.WinningsMultiplier, Pref("MaxStreak")));
		Advertisement.NextResult = ShowResult.Skipped;
		Do("call HigherLowerGameController ClaimLosses true");
		Assert.Equal((80, true), (Pref("Coins"), game.gameObject.activeSelf));
	}

	[Fact]
	public void HigherLower_AStreakDealsMiddleCards() {
		Load(); FirstChar();
		HigherLowerGameController game = Get<HigherLowerGameController>();
		Do("click Higher or Lower");
		game.WinningsMultiplier = 6;
		for (int i = 0; i < 30; i++) {
			Do("call HigherLowerGameController StartHigherLowerGame false");	// Bet Again after a fifth right bet
			// At multiplier 6 the player's card is only 6 or 7, the enemy's anywhere in 1..13 but
			// never equal.
			Assert.InRange(game.PlayerCardValue, 6, 7);
			Assert.InRange(game.EnemyCardValue, 1, 13);
			Assert.NotEqual(game.PlayerCardValue, game.EnemyCardValue);
		}
	}

	[Fact]
	public void DailyChecker_DailyRewardOnceADay_ANewDayResetsTheAdsAndTries() {
		Load(); FirstChar();
		Do("click Daily Reward");
		PlayerPrefs.SetInt("adsForCoinsDayCounter", 2); PlayerPrefs.SetInt("HigherLowerTries", 0);
		Load();	// later the same day: nothing to claim, nothing reset
		Assert.Equal("Daily Reward: not shown\n", Do("click Daily Reward", "click Higher or Lower"));
		Assert.Equal((30, 2, 0), (Pref("Coins"), Pref("adsForCoinsDayCounter"), Pref("HigherLowerTries")));
		// Backdating both stored days imitates a new day without changing the clock.
		string yesterday = DateTime.Now.Date.AddDays(-1).ToString("yyyy-MM-dd");
		PlayerPrefs.SetString("DailyChecker_Day", yesterday); PlayerPrefs.SetString("DailyChecker_ClaimDay", yesterday);
		Load();	// the next day: yesterday's claim doesn't block today's; the ads and tries start again, once for the day
		Do("click Daily Reward", "click Higher or Lower");
		// 30 more coins, the ad counter back to 0 and the tries back to 10.
		Assert.Equal((60, 0, 10), (Pref("Coins"), Pref("adsForCoinsDayCounter"), Pref("HigherLowerTries")));
		PlayerPrefs.SetInt("HigherLowerTries", 3);
		Do("click Exit Higher Lower", "click Higher or Lower");
		// Entering again the same day keeps the 3 tries: the reset happens once a day.
		Assert.Equal(3, Pref("HigherLowerTries"));
	}
}
