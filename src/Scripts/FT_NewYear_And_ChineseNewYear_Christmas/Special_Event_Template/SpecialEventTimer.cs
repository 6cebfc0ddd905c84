/*
 * Runs a configurable event clock. In the area named areaName it starts at startHour and adds ten
 * minutes every 2.5 s until the hour passes endHour or wraps to 0, then raises OnTimeDone, which
 * hides SpecialEventTutorial. Game state events start, pause, resume and hide it, and no delay
 * bonus applies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using MEC;

/// <summary>
/// Set area name, start hour, and end hour by duplicating msgBox or other objects
/// </summary>
public class SpecialEventTimer : MonoBehaviour
{
    public static event Action OnTimeDone;

    public string areaName = string.Empty;
    [Range(0, 23)]
    public int startHour = 19;
    [Range(0, 23)]
    public int endHour = 23;

    private TMP_Text timerText;
    private DateTime curTime;
    private string timerTag;

    // When skin reload from GameOver
    private bool pause;

    void Awake()
    {
        timerTag = this.GetHashCode() + "Timer";

        timerText = GetComponent<TMP_Text>();
        timerText.text = string.Empty;

        GameStateManager.OnGameInGame += StartTimer;
        GameStateManager.OnGameEnd += PauseTimer;
        DogeParty.OnPrepareDoge += ContinueTimer;
        GameStateManager.OnGameNotInGame += HideTimer;
    }

    void PauseTimer()
    {
        pause = true;
        timerText.text = string.Empty;
    }

    void ContinueTimer(int a, DogeData b, bool c)
    {
        pause = false;
    }

    void StartTimer()
    {
        Timing.KillCoroutines(timerTag);

        // The area name is lowercased before the compare, so areaName must be lowercase to match.
        if (!AreaManager.i.GetArea().name.ToLower().Equals(areaName)) return;

        curTime = new DateTime(2018, 12, 24, startHour, 0, 0);

        Timing.RunCoroutine(Timer(), timerTag);
    }

    void ExitTimer()
    {
        Timing.KillCoroutines(timerTag);
        transform.localScale = Vector3.one;
    }

    void HideTimer()
    {
        Timing.KillCoroutines(timerTag);
        timerText.text = string.Empty;
    }

    IEnumerator<float> Timer()
    {
        double timeAdd = 10;
        float timeDelay = 2.5f;

        transform.localScale = Vector3.one;
        // The hh format is a 12-hour clock, so a startHour of 19 displays as 07:00.
        timerText.text = curTime.ToString("hh:mm");

        // With startHour 19 and endHour 21, the loop stops on reaching 22:00 after 18 ticks, 45 s.
        // With endHour 23 it stops at 00:00, and a startHour of 0 ends it at once.
        while (curTime.Hour != 0 && curTime.Hour < (endHour + 1))
        {
            yield return Timing.WaitForSeconds(timeDelay);

            // While paused, ticks still elapse but the time and text stay put.
            if (!pause)
            {
                Timing.RunCoroutine(Auto.ScaleFrom(transform, Vector3.one * 1.2f, 0.1f, EaseType.Linear, timerTag));
                curTime = curTime.AddMinutes(timeAdd);
                timerText.text = curTime.ToString("hh:mm");
            }
        }

        OnTimeDone?.Invoke();
    }
}
