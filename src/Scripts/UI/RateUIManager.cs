/*
 * Handles the rate prompt. After the first Rate press the "GoToPage" key hides the prompt on later
 * loads, and the button then only reopens the store page. "Rate" and GameStateManager.i.canRate
 * suppress further prompts.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Anima2D;

public class RateUIManager : MonoBehaviour
{
	public delegate void OnRateEvent();
	public static OnRateEvent OnRate;
	
	public GameObject RateObject;
	
	// Use this for initialization
	void Awake()
	{
		if (PlayerPrefs.HasKey("GoToPage"))
		{
			RateObject.SetActive(false);
		}
	}

	public void Rate()
	{
		// Once rated, the button opens the page again without firing OnRate or changing flags.
		if (PlayerPrefs.HasKey("GoToPage"))
		{
			Application.OpenURL("market://details?id=com.example.JumpSquad");
		}
		else
		{
			PlayerPrefs.SetString("GoToPage", "done");
			if (OnRate != null)
				OnRate();
			Application.OpenURL("market://details?id=com.example.JumpSquad");
			PlayerPrefs.SetInt("Rate", 0);
			GameStateManager.i.canRate = false;
			RateObject.SetActive(false);
		}
	}
	
	public void RateLater()
	{
		GameStateManager.i.canRate = false;
	}
	
	public void RateNever()
	{
		PlayerPrefs.SetInt("Rate", 0);
		GameStateManager.i.canRate = false;
		RateObject.SetActive(false);
	}
}
