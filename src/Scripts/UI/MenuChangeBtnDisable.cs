/*
 * Makes the button non-interactable for one second after each menu switch. A switch inside that
 * second restarts the timer, because the tagged coroutine is killed before a new one starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MEC;

public class MenuChangeBtnDisable : MonoBehaviour
{
    Button menuBtn;
    string disableTag;

    void Awake()
    {
        disableTag = this.GetHashCode() + "Disable";

        menuBtn = GetComponent<Button>();
        GameStateManager.OnSwitchMenu += TempDisable;
    }

    void OnDestroy()
    {
        GameStateManager.OnSwitchMenu -= TempDisable;
    }

    void TempDisable()
    {
        menuBtn.interactable = false;

        Timing.KillCoroutines(disableTag);
        Timing.RunCoroutine(Disable(), disableTag);
    }

    IEnumerator<float> Disable()
    {
        yield return Timing.WaitForSeconds(1f);
        menuBtn.interactable = true;
    }
}
