/*
 * Shows a floating tutorial hint at the start of play. It hides on a jump, on leaving the game, on
 * party loss, and on the Lakitu and Christmas timer events. Show waits half a second, fades the
 * text in, then bobs it up 15.5 units and back in one-second moves with one-second pauses. All of
 * this runs under one tag, so Hide stops every part. When tellDogeName is set, a hit instead shows
 * a goodbye line naming the hit party member.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using MEC;

public class MiniTutorialJump : MonoBehaviour
{
    TMP_Text tutorialText;
    RectTransform rectTransform;
    Vector2 origPos;

    string origText;

    string showTag;

    public bool tellDogeName = false;

    void Awake()
    {
        showTag = this.GetHashCode() + "Show";

        tutorialText = GetComponent<TMP_Text>();
        rectTransform = GetComponent<RectTransform>();
        origPos = rectTransform.anchoredPosition;

        origText = tutorialText.text;
        tutorialText.enabled = false;

        GameStateManager.OnGameInGame += Show;
        JumpInputs.OnJump += Hide;
        GameStateManager.OnGameNotInGame += Hide;
        // tellDogeName is read here in Awake, so it must be set in the Inspector beforehand.
        // Unsubscribing in OnDestroy does no harm when the handler was never added.
        if (tellDogeName)
        {
            DogeParty.OnDogeHit += ByeDoge;
        }
        DogeParty.OnDogePartyLose += Hide;
        Lakitu.OnLakituDone += Hide;
        ChristmasTimer.OnChristmasTimeDone += Hide;
    }

    void OnDestroy()
    {
        Timing.KillCoroutines(showTag);
        GameStateManager.OnGameInGame -= Show;
        JumpInputs.OnJump -= Hide;
        GameStateManager.OnGameNotInGame -= Hide;
        DogeParty.OnDogeHit -= ByeDoge;
        DogeParty.OnDogePartyLose -= Hide;
        Lakitu.OnLakituDone -= Hide;
        ChristmasTimer.OnChristmasTimeDone -= Hide;
    }

    void Show()
    {
        Timing.KillCoroutines(showTag);

        GetComponent<RectTransform>().anchoredPosition = origPos;
        Timing.RunCoroutine(_Show(), showTag);
    }

    IEnumerator<float> _Show()
    {
        Vector2 endPos = origPos;
        float height = 15.5f;
        float floatTime = 1f;
        float floatWait = 1f;
        float fadeSpd = 1f;

        endPos = new Vector2(endPos.x, endPos.y + height);

        yield return Timing.WaitForSeconds(0.5f);
        tutorialText.text = origText;
        tutorialText.color = new Color(1, 1, 1, 0);

        tutorialText.enabled = true;
        while (tutorialText.color.a < 1)
        {
            // Alpha rises by DeltaTime each frame, reaching 1 after about a second at fadeSpd 1,
            // and it can slightly overshoot 1 on the last step.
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
        // Restores the hint text in case ByeDoge replaced it.
        tutorialText.text = origText;
    }

    void ByeDoge(int dogeID, bool a)
    {
        // Negative IDs are ignored; any other ID indexes the party list.
        if(dogeID < 0)
        {
            return;
        }
        tutorialText.text = "Bye " + DogeParty.i.GetParty()[dogeID].GetName() + "..";
        tutorialText.color = new Color(1, 1, 1, 1);
        tutorialText.enabled = true;
    }
}
