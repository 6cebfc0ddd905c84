/*
 * Blinks a TextMeshPro text on and off while enabled, and swaps its text to the fixed goal message
 * when LandingGoalChecker reports a passed goal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using MEC;

public class GoalTextBlink : MonoBehaviour {

	private string goalText = "Obtained!";

	private TMP_Text txt;

	private string blinkTag;

	void Awake () {
		blinkTag = GetHashCode () + "Blink";
		txt = GetComponent <TMP_Text>();
	}

	void OnEnable () {
		Timing.RunCoroutine(Blink(), blinkTag);

		LandingGoalChecker.OnGoalPass += ChangeText;
	}

	void OnDisable () {
		Timing.KillCoroutines(blinkTag);
		LandingGoalChecker.OnGoalPass -= ChangeText;
	}
	void OnDestroy () {
		Timing.KillCoroutines(blinkTag);
		LandingGoalChecker.OnGoalPass -= ChangeText;
	}

	IEnumerator<float> Blink () {
		// The text is visible for 0.75 s and hidden for 0.15 s, a 0.9 s cycle.
		while (true) {
			txt.enabled = true;
			yield return Timing.WaitForSeconds(0.75f);
			txt.enabled = false;
			yield return Timing.WaitForSeconds(0.15f);
		}
	}

	void ChangeText () {
		txt.text = goalText;
	}

}
