/*
 * Runs the power-up shop: selecting a power-up, buying it with coins, and clearing ownership when
 * a run ends. Ownership is stored as the presence of "PowerUp_<button name>", so each button's
 * GameObject name is both the key and the shown title. Game events decide when flags are cleared:
 * reaching the goal or losing clears all of them, and a revive keeps only the checkpoint.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Anima2D;

/// <summary>
/// Serializable so entries can be filled in the inspector. btn.name acts as the power-up's
/// identifier.
/// </summary>
[System.Serializable]
public class PowerUp
{
	public Button btn;
	public int price;
	[TextArea]
	public string desc;
}

public class PowerUpUIManager : MonoBehaviour
{
	public delegate void OnPurchasePowerUpEvent();
	public static OnPurchasePowerUpEvent OnPurchasePowerUp;
	public delegate void OnPurchaseSpecificPowerUpEvent(string type);
	public static OnPurchaseSpecificPowerUpEvent OnPurchaseSpecificPowerUp;
	
	[Header("UI Things")]
	public PowerUp[] powerUp;
	public TMP_Text powerUpName;
	public TMP_Text powerUpDesc;
	[Space(10)]
	public Button buyButton;
	public GameObject purchasedButton;
	public GameObject unavailableButton;
	public Image buyCoinSprite;
	public TMP_Text buyPrice;

	/// <summary>
	/// Set when a game starts and cleared by ResetPowerups. On quit it clears purchases left from
	/// an unfinished run.
	/// </summary>
	private bool resetPowerupsOnExit = false;
	/// <summary>
	/// Index into powerUp. Prepare sets it to 2, so with fewer than three entries no icon is
	/// highlighted.
	/// </summary>
	private int curSelection = 1;

	private Vector3 powerUpIconNormalScale = new Vector3 (0.7f, 0.7f, 0.7f);
	private Vector3 powerUpIconSelectScale = Vector3.one;

	void OnApplicationQuit()
	{
		if (resetPowerupsOnExit)
			ResetPowerups();
	}
	
	// Use this for initialization
	void Awake()
	{
		Prepare ();
		// Entering a game arms the reset on quit. Passing the goal or losing clears everything,
		// and a revive clears all but the checkpoint.
		GameStateManager.OnGameInGame += ResetPowerupsOnExit;
		LandingGoalChecker.OnGoalPass += ResetPowerups;
		DogeParty.OnDogePartyRevive += ResetMinorPowerups;
		DogeParty.OnDogePartyLose += ResetPowerups;
	}

	public void Prepare()
	{
		curSelection = 2;
		UpdateUI ();
	}

	public void NavigatePowerUp(int index)
	{
		// Skips the redraw when the same icon is tapped again.
		if (curSelection == index)
			return;

		curSelection = Mathf.Clamp (index, 0, powerUp.Length);
		UpdateUI ();
	}

	public void Buy()
	{
		// Uses the price as the default, so a missing "Coins" key gives 0 rather than a negative
		// balance (no key, price 50: 50 minus 50 is 0). The balance check is left to UpdateUI,
		// which disables the button when coins are short.
		PlayerPrefs.SetInt ("Coins", PlayerPrefs.GetInt ("Coins", powerUp [curSelection].price) - powerUp [curSelection].price);
		PlayerPrefs.SetInt ("PowerUp_" + powerUp [curSelection].btn.name, 0);
		// The name is lowercased so "Checkpoint" matches. The checkpoint purchase also notifies
		// CheckpointPowerup.
		if (powerUp [curSelection].btn.name.ToLower ().Equals ("checkpoint") && CheckpointPowerup.OnPurchase != null)
		{
			CheckpointPowerup.OnPurchase ();
		}

		if (OnPurchaseSpecificPowerUp != null)
			OnPurchaseSpecificPowerUp (powerUp [curSelection].btn.name);

		// Switches straight to the purchased state instead of calling UpdateUI.
		buyButton.gameObject.SetActive (false);
		buyPrice.text = string.Empty;
		buyCoinSprite.enabled = false;
		purchasedButton.SetActive (true);

		if (OnPurchasePowerUp != null)
			OnPurchasePowerUp ();
	}

	private void UpdateUI()
	{
		for (int i = 0; i < powerUp.Length; i++)
		{
			// Every icon is dimmed and shrunk first, then the selected one is restored to full
			// color and scale.
			powerUp [i].btn.image.color = new Color (0.75f, 0.75f, 0.75f, 0.65f);
			powerUp [i].btn.transform.localScale = powerUpIconNormalScale;
			if (curSelection == i)
			{
				powerUp [i].btn.image.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
				powerUp [i].btn.transform.localScale = powerUpIconSelectScale;
				powerUpName.text = powerUp [i].btn.name;
				powerUpDesc.text = powerUp [i].desc;
				unavailableButton.SetActive (false);
				purchasedButton.SetActive (false);
				buyButton.gameObject.SetActive (false);
				buyPrice.text = string.Empty;
				buyCoinSprite.enabled = false;
				// The checkpoint shows as unavailable unless "Checkpoint_CanPurchase" exists. This
				// is tested before ownership.
				if(powerUp [i].btn.name.ToLower().Equals("checkpoint") && !PlayerPrefs.HasKey("Checkpoint_CanPurchase"))
				{
					unavailableButton.SetActive (true);
				}
				else if (PlayerPrefs.HasKey ("PowerUp_" + powerUp [i].btn.name))
				{
					purchasedButton.SetActive (true);
				}
				else
				{
					buyButton.gameObject.SetActive (true);
					buyPrice.text = powerUp [i].price.ToString ("####0");
					buyCoinSprite.enabled = true;
					// Buying is enabled only when coins are at least the price.
					if (PlayerPrefs.GetInt ("Coins", 0) >= powerUp [i].price)
					{
						buyButton.image.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
						buyButton.interactable = true;
					}
					else
					{
						buyButton.image.color = new Color (1.0f, 1.0f, 1.0f, 0.5f);
						buyButton.interactable = false;
					}
				}
			}
		}
	}
	
	public void ResetPowerups()
	{
		for (int i = 0; i < powerUp.Length; i++)
		{
			if (PlayerPrefs.HasKey("PowerUp_" + powerUp[i].btn.name))
			{
				PlayerPrefs.DeleteKey("PowerUp_" + powerUp[i].btn.name);
			}
		}
		resetPowerupsOnExit = false;
	}
	
	private void ResetMinorPowerups()
	{
		for (int i = 0; i < powerUp.Length; i++)
		{
			// Keeps the checkpoint flag and clears the rest.
			if (!powerUp[i].btn.name.ToLower().Equals("checkpoint") && PlayerPrefs.HasKey("PowerUp_" + powerUp[i].btn.name))
			{
				PlayerPrefs.DeleteKey("PowerUp_" + powerUp[i].btn.name);
			}
		}
	}
	
	public void GetAllPowerups()
	{
		for (int i = 0; i < powerUp.Length; i++)
		{
			// Marks every power-up as owned by setting its key.
			PlayerPrefs.SetInt("PowerUp_" + powerUp[i].btn.name, 0);
		}
	}
	
	private void ResetPowerupsOnExit()
	{
		resetPowerupsOnExit = true;
	}
}
