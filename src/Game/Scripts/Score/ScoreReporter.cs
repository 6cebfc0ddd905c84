/*
 * Shows a floating popup for every score event that ScoreCounter sends. Positive amounts add to a
 * running sum, so a chain of events shows a growing "+N" line. Each report kills the previous
 * popup and restarts the rise-and-scale animation. The colour and size are picked by matching the
 * description text.
 */
using UnityEngine;
using MEC;
using System.Collections.Generic;
using TMPro;

public class ScoreReporter : MonoBehaviour {

	TMP_Text reporter;
	RectTransform rectTransform;
	Vector2 origPos;
	string reportTag;
	public Color defaultTextColor, goalTextColor, checkpointTextColor, samePlatformTextColor, bonkTextColor;

	/// <summary>
	/// Sum of the amounts shown since the last reset.
	/// </summary>
	int totalScore;

	void Awake () {
		reporter = GetComponent<TMP_Text> ();
		reportTag = gameObject.GetHashCode () + "Report";
		rectTransform = GetComponent<RectTransform> ();
		origPos = rectTransform.anchoredPosition;

		GameStateManager.OnGameInGame += Initialize;
		JumpInputs.OnStartCharge += ResetTotalScore;
		GameStateManager.OnGameNotInGame += Hide;
		ScoreCounter.OnCollectScore += Report;
		ScoreCounter.OnLoseScore += Report;
	}

	void Initialize () {
		Timing.KillCoroutines (reportTag);
		totalScore = 0;
		reporter.SetText (string.Empty);
		rectTransform.anchoredPosition = origPos;
		transform.localScale = Vector3.one;

		reporter.enabled = true;
	}

	void Report (string desc) {
		// Passing -1 marks a loss, so the running sum is cleared and no "+N" line appears.
		Report (desc, -1);
	}

	void Report (string desc, int score) {
		// Only one popup runs at a time; position and scale are restored before the new move
		// starts.
		Timing.KillCoroutines (reportTag);
		reporter.SetText (string.Empty);
		rectTransform.anchoredPosition = origPos;
		transform.localScale = Vector3.one;
		Timing.RunCoroutine (_Report (desc, score), reportTag);
	}

	IEnumerator<float> _Report (string desc, int score) {
		float upMove = Screen.height * 0.15f;
		string startText = string.Empty, endText = string.Empty;

		// A zero or negative amount, such as Same Platform or a loss, clears the sum. Example:
		// Spin 2, Perfect Spin 3, Good Landing 40 shows +2, then +5, then +45.
		if (score > 0) {
			totalScore += score;
		} else {
			totalScore = 0;
		}

		// These strings must match the descriptions ScoreCounter sends, or the default colour is
		// used.
		if (desc == "Goal") {
			reporter.color = goalTextColor;
			startText = "<size=+75>";
			endText = "</size>";
		} else if (desc.Contains ("Checkpoint") || desc == "Gift Delivered!" || desc == "Fireworks!") {
			reporter.color = checkpointTextColor;
			startText = "<size=+75>";
			endText = "</size>";
		} else if (desc == "Bonk!") {
			reporter.color = bonkTextColor;
			startText = "<size=+150>";
			endText = "</size>";
		} else if (desc == "Same Platform") {
			reporter.color = samePlatformTextColor;
			startText = "<size=-30>";
			endText = "</size>";
		} else {
			reporter.color = defaultTextColor;
		}

		reporter.SetText (startText + (totalScore > 0 ? "<size=+30>+" + totalScore + "</size>\n" : string.Empty) + desc + endText);
		reporter.rectTransform.eulerAngles = new Vector3 (0f, 0f, Random.Range (-3f, 3f));
		// Rises by 15% of the screen height over 0.15 s; this is not awaited, so it runs alongside
		// the scaling.
		Timing.RunCoroutine (Auto.MoveRectTo (rectTransform, new Vector2 (rectTransform.anchoredPosition.x, rectTransform.anchoredPosition.y + upMove), 0.15f, reportTag));

		yield return Timing.WaitUntilDone (Timing.RunCoroutine (Auto.ScaleFrom (transform, Vector3.one * 1.3f, 0.2f, reportTag), reportTag));
		Timing.RunCoroutine (Auto.ScaleFrom (transform, Vector3.one * 1.3f, 0.1f, reportTag), reportTag);

		yield return Timing.WaitForSeconds (1.75f);
		reporter.SetText (string.Empty);
		// Only landing and bonk messages end the chain; spins, coins, gifts and fireworks keep
		// adding to it.
		if (desc == "Bonk!" || desc == "Same Platform" || desc == "Goal" || desc.Contains ("Checkpoint") || desc == "Good Landing") { totalScore = 0; }
	}

	void Hide () {
		Timing.KillCoroutines (reportTag);
		reporter.SetText (string.Empty);
		reporter.enabled = false;
	}

	void ResetTotalScore () {
		totalScore = 0;
	}
}
