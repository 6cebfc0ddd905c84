/*
 * Makes its Image block clicks for two seconds after each bet update by toggling raycastTarget in
 * a tagged MEC coroutine. Enabling or disabling the object cancels the block.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MEC;

public class HigherLowerSonicTapperStopper : MonoBehaviour
{
    Image img;
    string blockTag;

    void Awake()
    {
        img = GetComponent<Image>();
        blockTag = this.GetHashCode() + "Block";

        HigherLowerGameController.OnBetUpdate += Block;
    }

    void OnDestroy()
    {
        HigherLowerGameController.OnBetUpdate -= Block;
    }

    private void OnEnable()
    {
        Timing.KillCoroutines(blockTag);
        if (img == null)
        {
            img = GetComponent<Image>();
        }
        img.raycastTarget = false;
    }

    private void OnDisable()
    {
        Timing.KillCoroutines(blockTag);
        if (img == null)
        {
            img = GetComponent<Image>();
        }
        img.raycastTarget = false;
    }

    void Block()
    {
        // Killing first means a bet during an active block restarts the full two seconds, instead
        // of an older timer unblocking early.
        Timing.KillCoroutines(blockTag);
        Timing.RunCoroutine(_Block(), blockTag);
    }

    IEnumerator<float> _Block()
    {
        img.raycastTarget = true;
        yield return Timing.WaitForSeconds(2f);
        img.raycastTarget = false;
    }
}
