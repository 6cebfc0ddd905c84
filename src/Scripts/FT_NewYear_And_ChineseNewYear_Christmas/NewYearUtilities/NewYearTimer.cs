/*
 * Counts an in-game clock in the new year area from 19:00 to midnight in ten-minute ticks, then
 * raises OnNewYearTimeDone, which hides MiniTutorialNewYear. Game state events start, pause,
 * resume and hide it, and each firecracker hit stretches the waits between ticks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using MEC;

public class NewYearTimer : MonoBehaviour
{
    public static event Action OnNewYearTimeDone;

    private TMP_Text timerText;
    private DateTime curTime;
    private string timerTag;

    /// <summary>
    /// Seconds added to each wait. Each firecracker hit adds 3 and every tick takes 1 back, never
    /// below 0, so two quick hits give waits of 8.5, 7.5, 6.5 and so on down to 2.5 s.
    /// </summary>
    private float fireworkDelayBonus;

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

        NewYearFirecracker.OnFirecrackerHit += GetMoreTime;
    }

    void PauseTimer()
    {
        pause = true;
        timerText.text = string.Empty;
    }

    void ContinueTimer(int a, DogeData b, bool c)
    {
        fireworkDelayBonus = 0;
        pause = false;
    }

    void GetMoreTime()
    {
        fireworkDelayBonus += 3;
    }

    void StartTimer()
    {
        Timing.KillCoroutines(timerTag);

        // Only the new year area runs this clock; chinese new year is not checked here.
        if (!AreaManager.i.GetArea().name.ToLower().Equals("new year")) return;

        fireworkDelayBonus = 0;
        curTime = new DateTime(2018, 12, 24, 19, 0, 0);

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
        timerText.text = curTime.ToString("hh:mm");

        // Stops when 23:50 plus ten minutes rolls to hour 0, after 30 ticks; the hh format shows
        // 19:00 as 07:00.
        while (curTime.Hour != 0 && curTime.Hour < 24)
        {
            yield return Timing.WaitForSeconds(timeDelay + fireworkDelayBonus);
            fireworkDelayBonus = Mathf.Clamp(fireworkDelayBonus - 1.0f, 0, Mathf.Infinity);

            // A paused clock still waits and shrinks the bonus, but keeps its time and text.
            if (!pause)
            {
                Timing.RunCoroutine(Auto.ScaleFrom(transform, Vector3.one * 1.2f, 0.1f, EaseType.Linear, timerTag));
                curTime = curTime.AddMinutes(timeAdd);
                timerText.text = curTime.ToString("hh:mm");
            }
        }

        OnNewYearTimeDone?.Invoke();
    }
}
