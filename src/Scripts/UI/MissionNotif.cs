/*
 * Shows a pulsing notification badge on each menu switch when the "MissionNotif" PlayerPrefs key
 * exists, and hides it otherwise. The pulse scales from 1.5 times the original size over 0.2
 * seconds, then waits 0.75 seconds. It runs under a tag that both On and Off kill first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MEC;

public class MissionNotif : MonoBehaviour
{
    Image img;
    Vector3 origScale;
    string notifTag;

    void Awake()
    {
        notifTag = this.GetHashCode() + "Notif";
        img = GetComponent<Image>();
        origScale = transform.localScale;

        GameStateManager.OnSwitchMenu += UpdateUI;
    }

    void UpdateUI()
    {
        if (PlayerPrefs.HasKey("MissionNotif"))
        {
            On();
        }
        else
        {
            Off();
        }
    }

    IEnumerator<float> Notify()
    {
        while (true)
        {
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(Auto.ScaleFrom(transform, origScale * 1.5f, 0.2f, notifTag), notifTag));
            yield return Timing.WaitForSeconds(0.75f);
        }
    }

    void On()
    {
        img.enabled = true;
        Timing.KillCoroutines(notifTag);
        Timing.RunCoroutine(Notify(), notifTag);
    }

    void Off()
    {
        img.enabled = false;
        Timing.KillCoroutines(notifTag);
    }
}
