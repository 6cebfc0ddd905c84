/*
 * Animates start-menu images as characters hopping across the screen in arcs, each jump showing a
 * random unlocked character sprite, while each image also spins on its own. Anchor positions are
 * read once from three marker transforms. Play starts one spin and one jump coroutine per image
 * under a shared tag. Stop kills them and hides the images, following the game-state events wired
 * in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MEC;

public class StartMenuJumpingDoges : MonoBehaviour
{
    public Transform maxTop;
    Vector2 _maxTop;
    public Transform maxBottom;
    Vector2 _maxBottom;
    public Transform centerPoint;
    Vector2 _centerPoint;

    /// <summary>
    /// Each jump starts within this side margin of the center x, and each half of the arc moves
    /// this far to the right. The bottom margin places the start and end below the bottom marker.
    /// </summary>
    public float arcMarginToBottom;
    public float arcMarginToSide;

    [Space(10)]
    public Image[] doge;
    /// <summary>
    /// Inspector colours captured in Awake, so each jump can restore the original alpha after a
    /// sprite-less jump set it to zero.
    /// </summary>
    Color[] dogeAlpha;
    DogeDataManager dogeDataManager;

    string playTag;

    void Awake()
    {
        // Tag built from the instance hash, so KillCoroutines affects only this component's
        // coroutines.
        playTag = this.GetHashCode() + "Play";
        dogeDataManager = GameObject.Find("Game Scripts").GetComponent<DogeDataManager>();
        dogeAlpha = new Color[doge.Length];
        for(int i = 0; i < dogeAlpha.Length; i++)
        {
            dogeAlpha[i] = doge[i].color;
        }
        Initialize();
        GameStateManager.OnGameInGame += Stop;
        GameStateManager.OnGameNotInGame += Play;
    }

    private void Initialize()
    {
        _maxTop = maxTop.GetComponent<RectTransform>().anchoredPosition;
        _maxBottom = maxBottom.GetComponent<RectTransform>().anchoredPosition;
        _centerPoint = centerPoint.GetComponent<RectTransform>().anchoredPosition;

        for(int i = 0; i < doge.Length; i++)
        {
            doge[i].enabled = false;
        }
        Play();
    }

    private void Stop()
    {
        Timing.KillCoroutines(playTag);

        for (int i = 0; i < doge.Length; i++)
        {
            doge[i].enabled = false;
        }
    }

    private void Play()
    {
        // Killing first keeps repeated Play calls from stacking duplicate coroutines.
        Timing.KillCoroutines(playTag);

        for (int i = 0; i < doge.Length; i++)
        {
            Timing.RunCoroutine(_Spin(doge[i]), playTag);
            Timing.RunCoroutine(_Jump(doge[i], dogeAlpha[i]), playTag);
        }
    }

    private IEnumerator<float> _Jump(Image image, Color origAlpha)
    {
        float xSpd = 0.45f;
        float ySpd = 0.7f;
        float xLerp = 0;
        float yLerp = 0;
        RectTransform rect = image.gameObject.GetComponent<RectTransform>();

        while (true)
        {
            // With center x 0, side margin 100, bottom y -200 and bottom margin 50, the start is
            // (-100..100, -250). The peak lies 100 further right at a random height between the
            // markers, and the end lies 200 right of the start at y -250.
            Vector2 startPos = new Vector2(_centerPoint.x + Random.Range(-arcMarginToSide, arcMarginToSide), _maxBottom.y - arcMarginToBottom);
            Vector2 midPos = new Vector2(startPos.x + arcMarginToSide, Random.Range(_maxBottom.y, _maxTop.y));
            Vector2 endPos = new Vector2(midPos.x + arcMarginToSide, startPos.y);

            yield return Timing.WaitForSeconds(Random.Range(0f, 3f));
            rect.anchoredPosition = new Vector2(Mathf.Lerp(startPos.x, midPos.x, 0), Mathf.Lerp(startPos.y, midPos.y, 0));
            // Waits until at least one character is unlocked before picking a sprite.
            while(dogeDataManager.GetTotalDogeUnlocks() <= 0)
            {
                yield return Timing.WaitForSeconds(1f);
            }
            image.sprite = dogeDataManager.dogeList[dogeDataManager.GetRandomDoge(DogeDataManager.LockType.UnlockedOnly, false, DogeData.CharaGroup.Other)].sprite;

            if(image.sprite == null)
            {
                image.color = new Color(1, 1, 1, 0);
            }
            else
            {
                image.color = origAlpha;
            }

            image.enabled = true;
            xLerp = 0;
            yLerp = 0;
            // At 0.45 and 0.7 per second, y reaches the peak after about 1.4 s and x after about
            // 2.2 s. Lerp clamps t, so y holds at the peak until x finishes, giving a flat-topped
            // arc.
            while(xLerp < 1 || yLerp < 1)
            {
                xLerp += Timing.DeltaTime * xSpd;
                yLerp += Timing.DeltaTime * ySpd;
                rect.anchoredPosition = new Vector2(Mathf.Lerp(startPos.x, midPos.x, xLerp), Mathf.Lerp(startPos.y, midPos.y, yLerp));
                yield return 0f;
            }
            xLerp = 0;
            yLerp = 0;
            while (xLerp < 1 || yLerp < 1)
            {
                xLerp += Timing.DeltaTime * xSpd;
                yLerp += Timing.DeltaTime * ySpd;
                rect.anchoredPosition = new Vector2(Mathf.Lerp(midPos.x, endPos.x, xLerp), Mathf.Lerp(midPos.y, endPos.y, yLerp));
                yield return 0f;
            }

            image.enabled = false;
            yield return Timing.WaitForSeconds(Random.Range(0f, 3f));
        }
    }

    private IEnumerator<float> _Spin(Image image)
    {
        float spinTime = 0.75f;
        while (true)
        {
            image.transform.localEulerAngles = Vector3.zero;
            // Each pass resets the angle to zero, then waits for a 0.75 s turn to -360. The turn
            // runs under the same tag, so Stop also kills it.
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(Auto.RotateEulerTo(image.transform, new Vector3(0, 0, -360), spinTime, playTag), playTag));
        }
    }
}
