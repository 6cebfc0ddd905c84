/*
 * Shows an in-game four-digit step count that ticks up toward the latest total reported by
 * sub-island landings. Entering the game restarts the count from zero, or from the step of the
 * last checkpoint passed, which is used once. Leaving the game stops the coroutine and hides the
 * text.
 */
using MEC;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class StepCounter : MonoBehaviour
{
    TMP_Text steps;
    int totalSteps;
    string stepCountTag;
    /// <summary>
    /// -1 means no checkpoint step is waiting.
    /// </summary>
    int checkpointStep = -1;

    void Awake()
    {
        stepCountTag = this.gameObject.GetHashCode() + "StepCount";
        steps = GetComponent<TMP_Text>();
        steps.enabled = false;
        GameStateManager.OnGameInGame += Initialize;
        GameStateManager.OnGameNotInGame += Hide;
        LandingJudger.OnSubIslandLanding += UpdateText;
        LandingCheckpointChecker.OnCheckpointPass += GetCheckpointStep;
    }

    private void Initialize()
    {
        Timing.KillCoroutines(stepCountTag);
        if (checkpointStep <= -1)
        {
            totalSteps = 0;
        }
        else
        {
            totalSteps = checkpointStep;
            checkpointStep = -1;
        }
        Timing.RunCoroutine(StepCount(), stepCountTag);
    }

    private void UpdateText(int newSteps, int a, int b)
    {
        // Clamped to 9999 so the total fits the four-digit display.
        totalSteps = Mathf.Clamp(newSteps, 0, 9999);
    }

    private IEnumerator<float> StepCount()
    {
        int curSteps = totalSteps;
        float stepIncTime = 0.025f;

        steps.SetText(curSteps.ToString("0000"));
        steps.enabled = true;

        while (true)
        {
            // Climbs one step every 0.025 s, so going from 0 to 40 takes about a second. The shown
            // value never counts down when the total drops.
            while (curSteps < totalSteps) {
                curSteps = Mathf.Clamp(curSteps + 1, 0, totalSteps);
                steps.SetText(curSteps.ToString("0000"));
                yield return Timing.WaitForSeconds(stepIncTime);
            }

            yield return Timing.WaitForSeconds(0.25f);
        }
    }

    private void GetCheckpointStep(int step, int a, int b)
    {
        this.checkpointStep = step;
    }

    private void Hide()
    {
        Timing.KillCoroutines(stepCountTag);
        steps.SetText(string.Empty);
        steps.enabled = false;
    }
}
