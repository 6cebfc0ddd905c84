/*
 * Shows the coin balance stored under the PlayerPrefs key "Coins", refreshing it on menu changes,
 * purchases, rewards and other events that can change it.
 */
using UnityEngine;
using TMPro;

public class ShopCoinCounter : MonoBehaviour {

	TMP_Text counter;

	void Awake () {
		counter = GetComponent<TMP_Text> ();

		// Read once at Awake so the label is right before any event fires.
		UpdateCounter ();
		GameStateManager.OnGameNotInGame += UpdateCounter;
		AreaShopUIManager.OnPurchaseArea += UpdateCounter;
		SquadShopUIManager.OnPurchaseCharacter += UpdateCounter;
		GameStateManager.OnSwitchMenu += UpdateCounter;
		PowerUpUIManager.OnPurchasePowerUp += UpdateCounter;
		ToHigherLower.OnToHigherLower += UpdateCounter;
		BackToGame.OnBackToGame += UpdateCounter;
		DailyReward.OnClaimDailyReward += UpdateCounter;
		MissionUIManager.OnClaimBonus += UpdateCounter;
		MissionUIManager.OnCompleteMission += UpdateCounter;
		APICaller.OnAPIPurchase += UpdateCounter;
		CashShopUIManager.OnPurchase += UpdateCounter;
		InAppsManagerK.OnPurchaseProcessDone += UpdateCounter;
		APICaller.OnCashShopAds += UpdateCounter;
	}

	/// <summary>
	/// Adapter for events with a string and a float; both arguments are ignored.
	/// </summary>
	void UpdateCounter (string a, float b) {
		UpdateCounter ();
	}

	void UpdateCounter () {
		// The "#0000" format pads to four digits: 42 becomes "0042", while 12345 stays "12345".
		counter.text = PlayerPrefs.GetInt ("Coins", 0).ToString ("#0000");
	}
}
