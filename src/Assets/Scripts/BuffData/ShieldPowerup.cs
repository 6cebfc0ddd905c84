/*
 * Shows the shield sprite when play starts if the shield key is stored in PlayerPrefs, and hides
 * it when the doge party is hit. The Activate and Deactivate coroutines use per-instance tags, so
 * each one kills the other before it runs. A hide also uses up the shield one second later: it
 * raises OnShieldBreak and deletes the key.
 */
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class ShieldPowerup : MonoBehaviour {
	public delegate void OnShieldBreakEvent();
	public static OnShieldBreakEvent OnShieldBreak;
	
	private SpriteRenderer spriteRend;
	private string activateTag;
	private string deactivateTag;


	void Awake() {
		activateTag = GetHashCode() + "Activate";
		deactivateTag = GetHashCode() + "Deactivate";

		spriteRend = GetComponent<SpriteRenderer>();

		GameStateManager.OnGameInGame += Show;
		DogeParty.OnDogePartyHit += Hide;
	}
	
	void Show() {
		if( PlayerPrefs.HasKey("PowerUp_Shield") ) {
			Timing.KillCoroutines(deactivateTag);
			Timing.KillCoroutines(activateTag);
			Timing.RunCoroutine(Activate(), activateTag);
		}
	}

	void Hide(bool a, bool b) { Hide(); }
	void Hide() {
		Timing.KillCoroutines(activateTag);
		Timing.KillCoroutines(deactivateTag);
		Timing.RunCoroutine(Deactivate(), deactivateTag);
	}

	IEnumerator<float> Activate() {
		spriteRend.enabled = true;
		yield return 0;
	}
	
	IEnumerator<float> Deactivate() {
		spriteRend.enabled = false;
		yield return Timing.WaitForSeconds(1);
		// The key is checked again after the wait, so a key already removed in that second raises
		// no break event.
		if( PlayerPrefs.HasKey("PowerUp_Shield") ) {
			if( OnShieldBreak != null ) OnShieldBreak();
			PlayerPrefs.DeleteKey("PowerUp_Shield");
		}
	}
}
