/*
 * Backs the settings menu. Music and SFX are stored in PlayerPrefs as 1 for on and 0 for off, with
 * on as the default, and changes are broadcast through OnUpdateSettings. Deleting data is a
 * two-step confirm that calls GameStateManager.ResetLife.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SettingsUIManager : MonoBehaviour {

	public TMP_Text musicToggle, sfxToggle;
	public delegate void OnUpdateSettingsEvent ();
	public static OnUpdateSettingsEvent OnUpdateSettings;
	[Space (10f)]
	public Button deleteData, deleteDataYes, deleteDataNo;
	GameStateManager gameStateManager;

	void Awake () {
		// An object named "Game Scripts" must exist when Awake runs.
		gameStateManager = GameObject.Find ("Game Scripts").GetComponent<GameStateManager> ();
	}

	public void Prepare () {
		// Returns the delete buttons to their first state before the labels are refreshed.
		DeleteDataCancel ();
		UpdateUI ();
	}

	void UpdateUI () {
		//Music
		if (PlayerPrefs.GetInt ("Music", 1) == 1) {
			musicToggle.text = "On";
		} else {
			musicToggle.text = "Off";
		}

		//SFX
		if (PlayerPrefs.GetInt ("SFX", 1) == 1) {
			sfxToggle.text = "On";
		} else {
			sfxToggle.text = "Off";
		}
	}

	public void Toggle (string saveTag) {
		// Flips between 1 and 0; any stored value other than 1 counts as off and becomes 1.
		// Listeners are told before the labels change.
		PlayerPrefs.SetInt (saveTag, PlayerPrefs.GetInt (saveTag, 1) == 1 ? 0 : 1);
		if (OnUpdateSettings != null) { OnUpdateSettings (); }
		UpdateUI ();
	}

	public void DeleteDataStart () {
		deleteDataYes.gameObject.SetActive (true);
		deleteDataNo.gameObject.SetActive (true);
		deleteData.gameObject.SetActive (false);
	}

	public void DeleteDataConfirm () {
		gameStateManager.ResetLife ();
	}

	public void DeleteDataCancel () {
		deleteData.gameObject.SetActive (true);
		deleteDataYes.gameObject.SetActive (false);
		deleteDataNo.gameObject.SetActive (false);
	}
}
