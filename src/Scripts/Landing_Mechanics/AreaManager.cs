/*
 * Holds the list of areas and the current index, applies the chosen area's background and
 * foreground images, and broadcasts OnChangeArea. Unlock and completion progress are kept as
 * PlayerPrefs keys built from area names, and only a key's presence is checked. Awake sets the
 * static instance, hooks goal passing and first-character selection, and starts or activates the
 * Facebook SDK.
 */
using UnityEngine;
using MEC;

using UnityEngine.UI;

using Facebook.Unity;

public class AreaManager : MonoBehaviour {

	public static AreaManager i;

	private int curArea = 0;
	public AreaData[] areas;

	public Image areaBackground;
	public Image areaForeground;
	public delegate void OnChangeAreaEvent (AreaData areaData);
	public static OnChangeAreaEvent OnChangeArea;

	void Awake () {
		// Each Awake overwrites this static instance, which other scripts read.
		i = this;
		LandingGoalChecker.OnGoalPass += UnlockArea;
		GameStateManager.OnPickFirstChar += SaveFirstArea;

		if (!FB.IsInitialized) {
			FB.Init (InitCallback, OnHideUnity);
			Debug.Log ("FB INITIALIZED !!!");
		} else {
			FB.ActivateApp ();
			Debug.Log ("APP ACTIVATED, not 1st time");
		}
	}

	private void InitCallback ()
	{
		if (FB.IsInitialized)
		{
			// Signal an app activation App Event
			FB.ActivateApp();
			Debug.Log("APP ACTIVATED, 1st time");
		}
		else
		{
			Debug.Log("Failed to Initialize the Facebook SDK");
		}
	}

	private void OnHideUnity(bool isGameShown)
	{
		if (!isGameShown)
		{

			// Game time is frozen while the SDK reports the game as hidden.
			Time.timeScale = 0;
			Debug.Log("TIME SCALE = 0");
			// Pause the game - we will need to hide
		}
		else
		{

			Time.timeScale = 1;
			Debug.Log("TIME SCALE = 1");
			// Resume the game - we're getting focus again
		}
	}
	
	void Start () {
		ChangeArea();
	}

	void SaveFirstArea () {
		// These keys mark the first area as unlocked and bought.
		PlayerPrefs.SetInt (areas[0].name + "_Unlocked", 0);
		PlayerPrefs.SetInt (areas[0].name + "_Bought", 0);
		//These parts are for the Christmas event
		PlayerPrefs.SetInt ("Moscow_Unlocked", 0);
		PlayerPrefs.SetInt ("Bangkok_Unlocked", 0);
		PlayerPrefs.SetInt ("Manila_Unlocked", 0);
		PlayerPrefs.SetInt ("Beijing_Unlocked", 0);
		PlayerPrefs.SetInt ("Tokyo_Unlocked", 0);
	}

	public void CycleArea () {
		// Wraps around, so with 5 areas index 4 goes back to 0.
		if (curArea + 1 >= areas.Length) {
			curArea = 0;
		}
		else {
			curArea ++;
		}
		ChangeArea ();
	}

	void ChangeArea () {
		if (OnChangeArea != null) {
			// Listeners run before the images change.
			OnChangeArea (areas [curArea]);
		}

		areaBackground.sprite = areas [curArea].background;
		if (areas [curArea].foreground == null) {
			// With no foreground, the image is made fully transparent instead of being cleared.
			areaForeground.color = new Color (1,1,1,0);
		} else {
			areaForeground.sprite = areas [curArea].foreground;
			areaForeground.color = new Color (1,1,1,1);
		}
	}

	public void SetArea (int newArea) {
		curArea = newArea;
		ChangeArea ();
	}

	public int GetAreaAmount () {
		return areas.Length;
	}

	void UnlockArea () {
		// Clamping means that on the last index the next area is that same area.
		PlayerPrefs.SetInt(areas[Mathf.Clamp(curArea,0,areas.Length-1)].name + "_Completed", 0);
		PlayerPrefs.SetInt (areas[Mathf.Clamp(curArea + 1, 0, areas.Length-1)].name + "_Unlocked",0);
	}

	public string GetRandomAreaName (bool unlockedOnly = true) {
		int randomArea = 0;

		do {
			// Redraws until an area with an unlocked key comes up; with unlockedOnly false, the
			// first draw is kept.
			randomArea = Random.Range (0,areas.Length);
		} while (!PlayerPrefs.HasKey(areas[randomArea].name + "_Unlocked") && unlockedOnly);
		
		return areas[randomArea].name;
	}

	public AreaData GetArea () {
		return areas [curArea];
	}
}
