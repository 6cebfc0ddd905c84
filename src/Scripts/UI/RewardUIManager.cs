/*
 * Runs the loot box screen. Boxes are bought with coins at squadUI.buyPrice, and opening one
 * unlocks a random character whose animated preview is spawned. Coin and box counts live in
 * PlayerPrefs "Coins" and "LootBox", with boxes capped at 99. Opening runs as a tagged coroutine,
 * and Back destroys the preview and restores the closed box.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Anima2D;
using MEC;

public class RewardUIManager : MonoBehaviour
{
	public delegate void OnBuyEvent();
	public static OnBuyEvent OnBuy;
	public delegate void OnOpenEvent();
	public static OnOpenEvent OnOpen;

	public TMP_Text coinCounter;
	[Space(10)]
	public Sprite lootBoxSprite;
	public Image centerImage;
	public Image animCenterImage;
	public Button buyButton;
	public Button openButton;
	public GameObject claim;
	public TMP_Text lootBoxCounter;
	public Image lootBoxPriceCoin;
	public TMP_Text lootBoxPrice;
	[Space(10)]
	public SquadShopUIManager squadUI;

	private DogeDataManager dogeDataManager;
	
	private string openTag;

	public Camera cam;
	private GameObject newSpawn;

	void Awake()
	{
		// Looks up the character data by the "Game Scripts" object at Awake.
		dogeDataManager = GameObject.Find("Game Scripts").GetComponent<DogeDataManager>();
		openTag = this.GetHashCode() + "Open";
		Prepare();
	}

	public void Prepare()
	{
		centerImage.sprite = lootBoxSprite;
		claim.SetActive(false);
		UpdateUI();
	}

	private void UpdateUI()
	{
		coinCounter.text = PlayerPrefs.GetInt("Coins", 0).ToString("#0000");
		lootBoxCounter.text = "x" + PlayerPrefs.GetInt("LootBox", 0).ToString("#0");
		// Once unlocks reach the total, both buying and opening are disabled.
		bool maxCharUnlocked = dogeDataManager.GetTotalDogeUnlocks(true, DogeData.UnlockType.None) >= dogeDataManager.GetTotalDoge(true, DogeData.UnlockType.None);
		if (PlayerPrefs.GetInt("LootBox", 0) > 0 && !maxCharUnlocked)
		{
			centerImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			openButton.interactable = true;
			openButton.image.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		}
		else
		{
			centerImage.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
			openButton.interactable = false;
			openButton.image.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
		}
		
		// Buying needs enough coins, fewer than 99 boxes, and at least one character still locked.
		if (PlayerPrefs.GetInt("Coins", 0) >= squadUI.buyPrice && PlayerPrefs.GetInt("LootBox", 0) < 99 && !maxCharUnlocked)
		{
			buyButton.interactable = true;
			buyButton.image.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		}
		else
		{
			buyButton.interactable = false;
			buyButton.image.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
		}
		
		lootBoxPriceCoin.enabled = true;
		lootBoxPrice.text = squadUI.buyPrice.ToString("###0");
	}

	public void Buy()
	{
		if (OnBuy != null)
			OnBuy ();
		
		if (newSpawn != null)
			Destroy(newSpawn);
		
		// The price is used as the default, so a missing "Coins" key gives 0 rather than a
		// negative balance.
		PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins", squadUI.buyPrice) - squadUI.buyPrice);
		PlayerPrefs.SetInt("LootBox", Mathf.Clamp(PlayerPrefs.GetInt("LootBox", 0) + 1, 0, 99));
		if (SquadShopUIManager.OnPurchaseCharacter != null)
			SquadShopUIManager.OnPurchaseCharacter();
		UpdateUI();
	}
	
	public void Open()
	{
		// Killing by tag first means a repeated tap restarts the sequence instead of running two
		// at once.
		Timing.KillCoroutines (openTag);
		Timing.RunCoroutine (_Open (), openTag);
	}
	
	IEnumerator<float> _Open()
	{
		if (OnOpen != null)
			OnOpen ();
		
		if (newSpawn != null)
			Destroy(newSpawn);
		
		openButton.gameObject.SetActive(false);
		buyButton.gameObject.SetActive(false);
		lootBoxCounter.text = string.Empty;
		lootBoxPriceCoin.enabled = false;
		lootBoxPrice.text = string.Empty;
		
		// The result is shown after a one-second pause.
		yield return Timing.WaitForSeconds(1.0f);
		
		claim.SetActive(true);
		PlayerPrefs.SetInt("LootBox", Mathf.Clamp(PlayerPrefs.GetInt("LootBox", 0) - 1, 0, 99));
		centerImage.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		// Takes a snapshot of unlock flags before UnlockRandomDoge. Comparing it afterwards finds
		// the first character whose flag changed, and that one is shown.
		List<bool> isUnlocked = new List<bool>();
		for (int i = 0; i < dogeDataManager.GetTotalDoge(false, DogeData.UnlockType.None); i++)
		{
			isUnlocked.Add(PlayerPrefs.HasKey(dogeDataManager.dogeList[i].name + "_Unlocked"));
		}
		
		dogeDataManager.UnlockRandomDoge(false, DogeData.CharaGroup.Other, true, DogeData.UnlockType.None);
		
		for (int i = 0; i < dogeDataManager.GetTotalDoge(false, DogeData.UnlockType.None); i++)
		{
			if (isUnlocked[i] != PlayerPrefs.HasKey(dogeDataManager.dogeList[i].name + "_Unlocked"))
			{
				centerImage.sprite = dogeDataManager.dogeList[i].sprite;
				newSpawn = Instantiate (dogeDataManager.dogeList [i].animatedSprite, cam.ScreenToWorldPoint (centerImage.transform.localPosition) , Quaternion.identity);
				// The spawn point from Instantiate is overwritten at once with a fixed world
				// position and a scale of 3.
				newSpawn.transform.position = new Vector3(-4.2f, 87.2f, 50.0f);
				newSpawn.transform.localScale = Vector3.one * 3.0f;
				break;
			}
		}
		
		// If the sprite is still the loot box, no flag changed, so the first character is shown as
		// a fallback.
		if (centerImage.sprite == lootBoxSprite)
		{
			centerImage.sprite = dogeDataManager.dogeList[0].sprite;
			newSpawn = Instantiate (dogeDataManager.dogeList [0].animatedSprite, cam.ScreenToWorldPoint (centerImage.transform.localPosition) , Quaternion.identity);
			newSpawn.transform.position = new Vector3(-4.2f, 87.2f, 50.0f);
			newSpawn.transform.localScale = Vector3.one * 3.0f;
		}

		if (newSpawn != null)
		{
			foreach (Transform mesh in newSpawn.transform)
			{
				SpriteMeshInstance meshInst = mesh.GetComponent<SpriteMeshInstance> ();
				if (meshInst != null)
				{
					// Raises each child mesh's sorting order by 510 (5 becomes 515) so the preview
					// draws over lower-ordered sprites.
					meshInst.sortingOrder += 510;
				}
			}
		}

		// Only the coin text is refreshed here; the buttons stay hidden until Back.
		coinCounter.text = PlayerPrefs.GetInt("Coins", 0).ToString("#0000");
	}
	
	public void Back()
	{
		if (newSpawn != null)
			Destroy(newSpawn);
		
		openButton.gameObject.SetActive(true);
		buyButton.gameObject.SetActive(true);
		claim.SetActive(false);
		centerImage.sprite = lootBoxSprite;
		UpdateUI();
	}
}
