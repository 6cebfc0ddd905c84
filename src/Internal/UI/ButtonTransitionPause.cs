/*
 * Makes its Button non-interactable for waitTime seconds whenever the game enters play, leaves
 * play or ends, then re-enables it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using MEC;

public class ButtonTransitionPause : MonoBehaviour
{
    Button btn;

    public float waitTime = 1.3f;

    string delayActivateTag;

    void Awake()
    {

        delayActivateTag = gameObject.GetHashCode() + "DelayActivate";

        btn = GetComponent<Button>();

        GameStateManager.OnGameInGame += DelayActivate;
        GameStateManager.OnGameNotInGame += DelayActivate;
        GameStateManager.OnGameEnd += DelayActivate;
    }

    void DelayActivate()
    {
        // Killing the previous timer makes each state change restart the full wait instead of
        // re-enabling early.
        Timing.KillCoroutines(delayActivateTag);

        btn.interactable = false;
        Timing.RunCoroutine(_DelayActivate(), delayActivateTag);
    }

    IEnumerator<float> _DelayActivate()
    {
        yield return Timing.WaitForSeconds(waitTime);

        btn.interactable = true;
    }
}
