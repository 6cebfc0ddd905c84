/*
 * Collects a purchase type and price set by shop buttons and passes them to OnPurchase listeners,
 * then resets them. The remove-ads offer hides once "RemovePopupAds" is stored, and Prepare reruns
 * on each APICaller.OnAPIPurchase.
 */
using UnityEngine;

public class CashShopUIManager : MonoBehaviour
{
	public static OnPurchaseEvent OnPurchase;
	public delegate void OnPurchaseEvent(string type, float price);

	string curType = string.Empty;
	float curPrice;

	public GameObject removePopupAds;

	void Awake()
	{
		APICaller.OnAPIPurchase += Prepare;
	}

	public void Prepare()
	{
		curType = string.Empty;
		curPrice = 0;

		if (PlayerPrefs.HasKey("RemovePopupAds"))
		{
			removePopupAds.SetActive(false);
		}
		else
		{
			removePopupAds.SetActive(true);
		}
	}

	public void SetPurchaseType(string type)
	{
		curType = type;
	}

	public void SetPurchasePrice(float price)
	{
		curPrice = price;
	}

	public void Purchase()
	{
		if (OnPurchase != null)
			OnPurchase(curType, curPrice);

		Prepare();
	}
}
