/*
 * Keeps a run's score and drives the on-screen score label. Landings, coins, enemy bops and
 * holiday events add straight to totalScore, while spins build up a pending storedScore. A later
 * sub-island landing banks that pending amount, and a failed landing or a party hit throws it
 * away. Each change is announced through the static OnCollectScore and OnLoseScore delegates and
 * saved under the PlayerPrefs key "Score". Initialize resets the run, restores any checkpoint step
 * saved by PreserveCheckpointStep, and starts a coroutine that counts the label toward the total;
 * Hide stops that coroutine and clears the run.
 */
using UnityEngine;
using MEC;
using System.Collections.Generic;
using TMPro;

public class ScoreCounter : MonoBehaviour {
	TMP_Text score;

	public delegate void OnCollectScoreEvent (string description, int amount);
	public static OnCollectScoreEvent OnCollectScore;

	public delegate void OnLoseScoreEvent (string description);
	public static OnLoseScoreEvent OnLoseScore;

	int totalScore;
	/// <summary>
	/// Points per platform step, and the bonuses that take the place of the final step's points
	/// when that step is a checkpoint or the goal.
	/// </summary>
	int stepScore = 10;
	int checkpointScore = 50;
	int goalScore = 100;
	/// <summary>
	/// Spin points not yet banked; they only reach totalScore through ApplyScore.
	/// </summary>
	int storedScore;

	int spinScore = 2;
	int perfectSpinScore = 3;

	/// <summary>
	/// curStep is the last step that was scored; checkpointStep is the last checkpoint reached or
	/// restored, and landing on it again scores nothing.
	/// </summary>
	int curStep;
	int checkpointStep;

	string scoreCountTag;
	string scoreBounceTag;

	AreaData areaData;

	void Awake () {
		// The tags come from this object's hash, so only this instance's coroutines are killed
		// later.
		scoreCountTag = gameObject.GetHashCode () + "ScoreCount";
		scoreBounceTag = gameObject.GetHashCode () + "ScoreBounce";

		score = GetComponent<TMP_Text> ();
		score.enabled = false;
		AreaManager.OnChangeArea += GetArea;

		GameStateManager.OnGameInGame += Initialize;
		GameStateManager.OnGameNotInGame += Hide;

		Collectible.OnGetCollectible += UpdateText;
		EnemyBopping.OnPlayerBopEnemy += UpdateText;
		SpinInputs.OnSpin += SpinScore;

		LandingJudger.OnLanding += FailScore;
		LandingJudger.OnSubIslandLanding += ApplyScore;

		DogeParty.OnDogePartyHit += FailScore;

		CheckpointPowerup.OnPurchase += PreserveCheckpointStep;
		AreaShopUIManager.OnSelectArea += ResetCheckpointStep;

		ChristmasHouse.OnGiftGiven += ChristmasGiftScore;
		NewYearFirecracker.OnFirecrackerHit += FirecrackerHitScore;
	}

	void PreserveCheckpointStep () {
		// This is a one-shot save, because Initialize reads the key and then deletes it.
		PlayerPrefs.SetInt ("ScoreCounter_PreserveCheckpointStep", checkpointStep);
	}

	void ResetCheckpointStep () {
		PlayerPrefs.DeleteKey ("ScoreCounter_PreserveCheckpointStep");
		checkpointStep = 0;
		curStep = 0;
	}

	void Initialize () {
		Timing.KillCoroutines (scoreCountTag);
		Timing.KillCoroutines (scoreBounceTag);

		transform.localScale = Vector3.one;

		storedScore = 0;
		totalScore = 0;
		PlayerPrefs.SetInt ("Score", 0);

		if (PlayerPrefs.HasKey ("ScoreCounter_PreserveCheckpointStep")) {
			checkpointStep = PlayerPrefs.GetInt ("ScoreCounter_PreserveCheckpointStep");
			PlayerPrefs.DeleteKey ("ScoreCounter_PreserveCheckpointStep");
			curStep = checkpointStep;
		} else {
			checkpointStep = 0;
			curStep = 0;
		}

		Timing.RunCoroutine (ScoreCount (), scoreCountTag);
	}

	void GetArea (AreaData data) {
		areaData = data;
	}

	/// <summary>
	/// Coin handler; the second argument is ignored.
	/// </summary>
	void UpdateText (int newScore, int b) {
		UpdateText (newScore, "Collect Coin");
	}

	void UpdateText (int newScore) {
		UpdateText (newScore, "Enemy Bonk");
	}

	void UpdateText (int newScore, string desc) {
		// The result is clamped to 0..999999, so a negative amount can lower the total but never
		// below zero.
		totalScore = Mathf.Clamp (totalScore + newScore, 0, 999999);
		if (OnCollectScore != null) { OnCollectScore (desc, newScore); }

		PlayerPrefs.SetInt ("Score", totalScore);
	}

	/// <summary>
	/// Spins add to storedScore rather than totalScore. The Sunglasses power-up key doubles them,
	/// so a perfect spin gives 3 × 2 = 6.
	/// </summary>
	void SpinScore (bool perfectInput) {
		int scoreToAdd = spinScore;
		string desc = "Spin";

		if (perfectInput) {
			desc = "<color=yellow>Perfect</color> Spin";
			scoreToAdd = perfectSpinScore;
		}

		if (PlayerPrefs.HasKey ("PowerUp_Sunglasses")) {
			scoreToAdd *= 2;
		}

		storedScore = Mathf.Clamp (storedScore + scoreToAdd, 0, 999999);
		if (OnCollectScore != null) { OnCollectScore (desc, scoreToAdd); }
	}

	void FailScore (LandingJudger.LandingType landing) {
		// Landing types other than Failure are ignored here.
		if (OnLoseScore != null && (landing == LandingJudger.LandingType.Failure)) { OnLoseScore ("Bonk!"); storedScore = 0; }
	}

	/// <summary>
	/// Party hit: the pending spin points are cleared even when nobody listens to OnLoseScore.
	/// </summary>
	void FailScore (bool a, bool b) {
		if (OnLoseScore != null) { OnLoseScore ("Bonk!"); }
		storedScore = 0;
	}

	/// <summary>
	/// Scores every step climbed since curStep; for example, going from step 3 to step 7 gives (7 −
	/// 3) × 10 = 40.
	/// </summary>
	void ApplyScore (int step, int b, int c) {
		int scoreToApply = (step - curStep) * stepScore;
		string desc = "Good Landing";

		if (curStep != step && checkpointStep != step) {
			// In endless terrain the goal and checkpoint bonuses are skipped. Example: from step 8
			// to goal step 10 gives 20 + (100 − 10) = 110.
			if (areaData.steps == step && !PlayerPrefs.HasKey ("EndlessTerrain")) {
				scoreToApply += goalScore - stepScore;
				desc = "Goal";
			} else if (areaData.checkpointSteps.Contains (step) && !PlayerPrefs.HasKey ("EndlessTerrain")) {
				scoreToApply += checkpointScore - stepScore;
				desc = "Checkpoint " + areaData.GetCheckpointNumber (step).ToString ();
				// Remembered so that landing here again scores nothing, and so that
				// PreserveCheckpointStep can save it.
				checkpointStep = step;
			}

			// Pending spin points are banked here, although the reported amount leaves them out.
			totalScore = Mathf.Clamp (totalScore + storedScore + scoreToApply, 0, 999999);
			curStep = step;
		} else {
			desc = "Same Platform";
			scoreToApply = 0;
		}
		if (OnCollectScore != null) { OnCollectScore (desc, scoreToApply); }
		// Cleared in both branches, so a same-platform landing throws the spins away without
		// banking them.
		storedScore = 0;

		PlayerPrefs.SetInt ("Score", totalScore);
	}

	/// <summary>
	/// Moves the shown number one point toward totalScore every 0.005 s, so a gain of 100 takes at
	/// least 100 waits. The bounce starts once per catch-up and is stopped, with the scale reset,
	/// when the count arrives. The loop checks for changes every 0.25 s.
	/// </summary>
	IEnumerator<float> ScoreCount () {
		int curScore = totalScore;
		float countTime = 0.005f;
		bool bouncing = false;

		score.SetText (curScore.ToString());
		score.enabled = true;

		while (true) {
			int sign = 0;
			while (curScore != totalScore) {
				sign = curScore > totalScore ? -1 : 1;
				if (!bouncing) {
					bouncing = true;
					Timing.KillCoroutines (scoreBounceTag);
					Timing.RunCoroutine (ScoreBounce (), scoreBounceTag);
				}
				curScore = Mathf.Clamp (curScore + sign, 0, 999999);
				score.SetText (curScore.ToString());
				yield return Timing.WaitForSeconds (countTime);
			}

			if (bouncing) {
				bouncing = false;
				Timing.KillCoroutines (scoreBounceTag);
				transform.localScale = Vector3.one;
			}

			yield return Timing.WaitForSeconds (0.25f);
		}
	}

	IEnumerator<float> ScoreBounce () {
		float bounceTime = 0.1f;
		while (true) {
			// This runs under scoreCountTag, so killing the count tag also stops the scale tweens.
			yield return Timing.WaitUntilDone (Timing.RunCoroutine (Auto.ScaleFrom (transform, Vector3.one * 1.15f, bounceTime, scoreCountTag), scoreCountTag));
		}
	}

	void Hide () {
		Timing.KillCoroutines (scoreCountTag);
		Timing.KillCoroutines (scoreBounceTag);

		transform.localScale = Vector3.one;
		score.SetText (string.Empty);
		score.enabled = false;

		// checkpointStep is kept, so ResetCheckpointStep is the only place here that clears it
		// outside Initialize.
		storedScore = 0;
		totalScore = 0;
		curStep = 0;
	}

	void ChristmasGiftScore () {
		// Counts only in an area named "christmas", with case ignored.
		if (!areaData.name.ToLower ().Equals ("christmas")) { return; }

		totalScore = Mathf.Clamp (totalScore + 100, 0, 999999);
		if (OnCollectScore != null) { OnCollectScore ("Gift Delivered!", 100); }

		PlayerPrefs.SetInt ("Score", totalScore);
	}

	void FirecrackerHitScore () {
		// Counts only in areas named "new year" or "chinese new year", with case ignored.
		if (!areaData.name.ToLower ().Equals ("new year") && !areaData.name.ToLower ().Equals ("chinese new year")) { return; }

		totalScore = Mathf.Clamp (totalScore + 100, 0, 999999);
		if (OnCollectScore != null) { OnCollectScore ("Fireworks!", 100); }

		PlayerPrefs.SetInt ("Score", totalScore);
	}
}
