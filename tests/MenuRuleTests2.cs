// Rule tests of HigherLowerGameController: paying for a try, right and wrong bets, the streak's card range, claims and the day's tries.
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class MenuRuleTests2 : Play {
	static int Pref(string key) { return PlayerPrefs.GetInt(key, -1); }

	[Fact]
	public void HigherLower_PaysOnlyWithCoinsAndTries_RightBetsRaiseTheStreak_WrongOnesEndIt() {
		Load(); FirstChar();
		PlayerPrefs.SetInt("Coins", 19);
		Do("call ToHigherLower Go", "call HigherLowerGameController StartHigherLowerGame true");
		HigherLowerGameController game = HigherLowerGameController.i;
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
		// Wrong: the streak ends; a shorter streak keeps the best; a skipped ad pays nothing, a watched one a quarter of 20 x 2.
		Do("call HigherLowerGameController PlayerBet true");
		Assert.Equal(1, game.WinningsMultiplier);
		Do("call HigherLowerGameController PlayerBet false", "call HigherLowerGameController PlayerBet true");
		Assert.Equal((1, 3), (game.WinningsMultiplier, Pref("MaxStreak")));
		Advertisement.NextResult = ShowResult.Skipped;
		Do("call HigherLowerGameController ClaimLosses true");
		Assert.Equal((80, true), (Pref("Coins"), game.gameObject.activeSelf));
		Advertisement.NextResult = ShowResult.Finished;
		Do("call HigherLowerGameController ClaimLosses true");
		Assert.Equal((90, false), (Pref("Coins"), game.gameObject.activeSelf));
	}

	[Fact]
	public void HigherLower_AStreakDealsMiddleCards_WinningsAreTheMultiplierTimes20_ANewDayRestoresTheTries() {
		Load(); FirstChar();
		PlayerPrefs.SetInt("Coins", 0); PlayerPrefs.SetInt("HigherLowerTries", 0);
		HigherLowerGameController game = Get<HigherLowerGameController>();
		game.newDay = true;
		Do("call ToHigherLower Go");
		Assert.Equal(10, Pref("HigherLowerTries"));
		Assert.StartsWith("Tries left for today: 10", game.descriptionText.text);
		game.WinningsMultiplier = 6;
		for (int i = 0; i < 30; i++) {
			Do("call HigherLowerGameController StartHigherLowerGame false");
			Assert.InRange(game.PlayerCardValue, 6, 7);
			Assert.InRange(game.EnemyCardValue, 1, 13);
			Assert.NotEqual(game.PlayerCardValue, game.EnemyCardValue);
		}
		Assert.Equal(0, Pref("Coins"));
		Do("call HigherLowerGameController ClaimWinnings");
		Assert.Equal((120, 1), (Pref("Coins"), game.WinningsMultiplier));
		Do("call HigherLowerGameController GoBackYouLoser");
		Assert.Equal((false, true), (game.gameObject.activeSelf, GameStateManager.i.start.gameObject.activeSelf));
	}
}
