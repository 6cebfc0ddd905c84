/*
 * Shows tutorialContent for the area named areaName when play starts. After 0.5 s it fades in over
 * about a second, then floats 15.5 units up and back every 4 s until a jump, leaving the game, a
 * DogeParty hit or SpecialEventTimer's OnTimeDone hides it. Show and Hide share showTag, so Show
 * cancels any earlier run and Hide stops both the fade and the float moves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MEC;
using TMPro;

/// <summary>
/// Show when in game, hide when gameplay
/// </summary>
public class SpecialEventTutorial : MonoBehaviour
{
    public string areaName = string.Empty;

    private TMP_Text tutorialText;
    [TextArea]
    public string tutorialContent;

    private RectTransform rectTransform;
    private Vector2 origPos;

    private string showTag;

    void Awake()
    {
        showTag = this.GetHashCode() + "Show";

        tutorialText = GetComponent<TMP_Text>();
        rectTransform = GetComponent<RectTransform>();

        origPos = rectTransform.anchoredPosition;

        // Start
        tutorialText.text = tutorialContent;
        tutorialText.enabled = false;

        GameStateManager.OnGameInGame += Show;

        JumpInputs.OnJump += Hide;
        GameStateManager.OnGameNotInGame += Hide;
        DogeParty.OnDogePartyHit += Hide;

        SpecialEventTimer.OnTimeDone += Hide;
    }

    void Show()
    {
        Timing.KillCoroutines(showTag);

        // Initial position
        GetComponent<RectTransform>().anchoredPosition = origPos;

        Timing.RunCoroutine(_Show(), showTag);
    }

    IEnumerator<float> _Show()
    {
        // Uses the same lowercase compare as SpecialEventTimer, so areaName must be lowercase here
        // too.
        if (!AreaManager.i.GetArea().name.ToLower().Equals(areaName)) yield break;

        Vector2 endPos = origPos;
        float height = 187 - 171.5f;

        float floatTime = 1f;
        float floatWait = 1.0f;

        float fadeSpd = 1;

        endPos = new Vector2(endPos.x, endPos.y + height);

        yield return Timing.WaitForSeconds(0.5f);

        // Set alpha to 0
        tutorialText.color = new Color(1, 1, 1, 0);
        tutorialText.enabled = true;

        // Raise alpha from 0 to 1
        while (tutorialText.color.a < 1)
        {
            tutorialText.color = new Color(1, 1, 1, tutorialText.color.a + Timing.DeltaTime * fadeSpd);
            yield return 0f;
        }

        // Do Floating
        while (true)
        {
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(Auto.MoveRectTo(rectTransform, endPos, floatTime, EaseType.QuadInOut, showTag), showTag));
            yield return Timing.WaitForSeconds(floatWait);

            yield return Timing.WaitUntilDone(Timing.RunCoroutine(Auto.MoveRectTo(rectTransform, origPos, floatTime, EaseType.QuadInOut, showTag), showTag));
            yield return Timing.WaitForSeconds(floatWait);
        }
    }

    /// <summary>
    /// The argument overloads only adapt Hide to events that pass values.
    /// </summary>
    void Hide(bool a, bool b)
    {
        Hide();
    }

    void Hide(float a)
    {
        Hide();
    }

    void Hide()
    {
        Timing.KillCoroutines(showTag);
        tutorialText.enabled = false;
    }
}
