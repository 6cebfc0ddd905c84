/*
 * Places and shows a sunglasses sprite on the doge whose index matches dogeIndex, at that doge's
 * sunglassesPoint, but only while the sunglasses key is stored in PlayerPrefs. It hides when that
 * doge is hit or when play ends. Separately, during play it bobs up 0.3 units and back every few
 * seconds. All float coroutines share one tag, so EndFloat stops the loop and its moves together.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;

public class SunglassesPowerup : MonoBehaviour {
	public int dogeIndex;
	private SpriteRenderer spriteRend;

	private string floatTag;
	
	
	void Awake() {
		floatTag = GetHashCode() + "Float";
	
		spriteRend = GetComponent<SpriteRenderer>();
		DogeParty.OnPrepareDoge += Show;
		DogeParty.OnDogeHit += Hide;
		GameStateManager.OnGameNotInGame += Hide;

		GameStateManager.OnGameInGame += StartFloat;
		GameStateManager.OnGameNotInGame += EndFloat;
	}

	void StartFloat() {
		Timing.KillCoroutines(floatTag);
		Timing.RunCoroutine(Float(), floatTag);
	}

	void EndFloat() {
		Timing.KillCoroutines(floatTag);
	}

	IEnumerator<float> Float() {
		yield return Timing.WaitForSeconds(2);
		// Read once, after the initial two-second wait; every bob cycle returns to this position.
		Vector3 origPos = transform.localPosition;
		while(true) {
			yield return Timing.WaitUntilDone(Timing.RunCoroutine(Auto.MoveTo(transform, new Vector3(origPos.x, origPos.y + .3f, origPos.z), .25f, EaseType.Linear, floatTag), floatTag));
			yield return Timing.WaitUntilDone(Timing.RunCoroutine(Auto.MoveTo(transform, origPos, .25f, EaseType.Linear, floatTag), floatTag));
			yield return Timing.WaitForSeconds(2.5f);
		}
	}

	void Show(int id, DogeData data, bool isRevive) {
		if( id == dogeIndex ) {
			// A null DogeData for this index hides the sprite instead of placing it.
			if( data != null ) Show(data.sunglassesPoint);
			else Hide();
		}
	}
	
	void Show(Vector3 sunglassesPoint) {
		if( !PlayerPrefs.HasKey("PowerUp_Sunglasses") ) return;
		transform.localPosition = sunglassesPoint;
		spriteRend.enabled = true;
	}

	void Hide(int id, bool toPrevPos) { if( id == dogeIndex ) Hide(); }
	void Hide() { spriteRend.enabled = false; }
}
