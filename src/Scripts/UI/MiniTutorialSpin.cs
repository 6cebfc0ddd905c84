/*
 * Shows a spin hint while the player is in the air, until they spin. Entering the game arms
 * canShow. Each jump then shows the text, fades it in over about a third of a second and bobs it
 * 10.5 units in 0.4-second moves. Landing, a party hit or the Christmas timer event hide it. A
 * spin or leaving the game also disarms it, so it stays hidden for the rest of that run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using MEC;

public class MiniTutorialSpin : MonoBehaviour
{
    TMP_Text tutorialText;
    RectTransform rectTransform;
    Vector2 origPos;

    bool canShow;

    string showTag;

    void Awake()
    {
        showTag = this.GetHashCode() + "Show";

        tutorialText = GetComponent<TMP_Text>();
        rectTransform = GetComponent<RectTransform>();
        origPos = rectTransform.anchoredPosition;

        tutorialText.enabled = false;

        GameStateManager.OnGameInGame += Prepare;
        JumpInputs.OnJump += Show;
        JumpMotor.OnLand += Hide;
        SpinInputs.OnSpin += Close;
        GameStateManager.OnGameNotInGame += Close;
        DogeParty.OnDogePartyHit += Hide;
        ChristmasTimer.OnChristmasTimeDone += Hide;
    }

    void OnDestroy()
    {
        Timing.KillCoroutines(showTag);
        GameStateManager.OnGameInGame -= Prepare;
        JumpInputs.OnJump -= Show;
        JumpMotor.OnLand -= Hide;
        SpinInputs.OnSpin -= Close;
        GameStateManager.OnGameNotInGame -= Close;
        DogeParty.OnDogePartyHit -= Hide;
        ChristmasTimer.OnChristmasTimeDone -= Hide;
    }

    void Prepare()
    {
        canShow = true;
        tutorialText.enabled = false;
    }

    void Show(float a)
    {
        Show();
    }
    void Show()
    {
        if (!canShow)
        {
            return;
        }

        // Kills a running show before restarting, so repeated jumps restart the fade from alpha 0
        // instead of stacking coroutines.
        Timing.KillCoroutines(showTag);

        transform.localPosition = origPos;
        tutorialText.enabled = true;
        Timing.RunCoroutine(_Show(), showTag);
    }

    IEnumerator<float> _Show()
    {
        Vector2 endPos = origPos;
        float height = 10.5f;
        float floatTime = 0.4f;
        float floatWait = 0.2f;
        float fadeSpd = 3f;

        endPos = new Vector2(endPos.x, endPos.y + height);

        tutorialText.color = new Color(1, 1, 1, 0);

        tutorialText.enabled = true;
        while (tutorialText.color.a < 1)
        {
            tutorialText.color = new Color(1, 1, 1, tutorialText.color.a + (Timing.DeltaTime * fadeSpd));
            yield return 0f;
        }

        while (true)
        {
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(Auto.MoveRectTo(rectTransform, endPos, floatTime, EaseType.QuadInOut, showTag), showTag));
            yield return Timing.WaitForSeconds(floatWait);
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(Auto.MoveRectTo(rectTransform, origPos, floatTime, EaseType.QuadInOut, showTag), showTag));
            yield return Timing.WaitForSeconds(floatWait);
        }
    }

    void Close(bool a)
    {
        Close();
    }
    void Close()
    {
        // Clearing canShow makes later jumps do nothing until the next OnGameInGame calls Prepare.
        canShow = false;
        Hide();
    }

    /// <summary>
    /// Adapters that match the parameter lists the hit and timer events pass; the arguments are
    /// ignored.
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
        // Hide leaves canShow set, so the next jump in the same run shows the hint again.
        Timing.KillCoroutines(showTag);
        tutorialText.enabled = false;
    }
}
