/*
 * Takes in-game screenshots after gameplay events by waiting briefly on an MEC coroutine and then
 * calling APICaller.i.TakeScreenshot(true). Checkpoint and goal events always trigger a capture.
 * The party's last-hit event triggers one only if nothing has been captured since the last game
 * state change.
 */
using System.Collections;
using System.Collections.Generic;
using MEC;
using UnityEngine;

public class GameplayScreenshotter : MonoBehaviour
{
    /// <summary>
    /// Set by every capture and cleared by any game state event; only the last-hit capture checks
    /// it.
    /// </summary>
    private bool hasCapturedOnce = false;
    private string screenshotTag;

    private void Awake()
    {
        screenshotTag = GetHashCode() + "Screenshot";

        GameStateManager.OnGameInGame += ResetCapture;
        GameStateManager.OnGameNotInGame += ResetCapture;
        GameStateManager.OnGameEnd += ResetCapture;

        DogeParty.OnDogePartyLastHit += LoseScreenshot;

        LandingCheckpointChecker.OnCheckpointPass += Screenshot;

        LandingGoalChecker.OnGoalPass += Screenshot;
    }

    private void ResetCapture()
    {
        hasCapturedOnce = false;
    }

    private void LoseScreenshot()
    {
        if (hasCapturedOnce)
        {
            return;
        }

        Screenshot(false);
    }

    private void Screenshot(float launchThreshold)
    {
        // Integer Random.Range yields 0 to 99, so 10 of the 100 values pass, about a 10% chance.
        if (Random.Range(0, 100) >= 90)
        {
            Screenshot(false);
        }
    }

    private void Screenshot(int chargedDuration)
    {
        Screenshot(false);
    }

    private void Screenshot(int step, int islandPrefab, int subIsland)
    {
        Screenshot(false);
    }

    private void Screenshot()
    {
        Screenshot(false);
    }

    private void Screenshot(bool longDelay)
    {
        hasCapturedOnce = true;
        // Restarting under one tag means a new request cancels a pending one. Every caller here
        // passes false, giving a 0.125 second wait.
        Timing.KillCoroutines(screenshotTag);
        Timing.RunCoroutine(_Screenshot(longDelay), screenshotTag);
    }

    private IEnumerator<float> _Screenshot(bool longDelay)
    {
        if (longDelay)
        {
            yield return Timing.WaitForSeconds(1.0f);
        }
        else
        {
            yield return Timing.WaitForSeconds(0.125f);
        }
        APICaller.i.TakeScreenshot(true);
    }
}
