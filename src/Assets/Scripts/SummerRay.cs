/*
 * Fades a sprite's white tint in and out in an endless loop that starts in Awake. When play ends,
 * the loop stops and the sprite turns fully transparent. The coroutine uses a per-instance tag.
 * The play-ended handler is removed on disable, on destroy, or after its first call.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;

public class SummerRay : MonoBehaviour
{
    private SpriteRenderer spriteRend;

    private string rayTag;

    private void OnDisable()
    {
        Timing.KillCoroutines(rayTag);
        GameStateManager.OnGameNotInGame -= RemoveRay;
    }

    private void OnDestroy()
    {
        Timing.KillCoroutines(rayTag);
        GameStateManager.OnGameNotInGame -= RemoveRay;
    }

    private void Awake()
    {
        rayTag = GetHashCode() + "Ray";
        spriteRend = GetComponent<SpriteRenderer>();
        GameStateManager.OnGameNotInGame += RemoveRay;
        spriteRend.color = new Color(0, 0, 0, 0);
        Timing.RunCoroutine(Ray(), rayTag);
    }

    private void RemoveRay()
    {
        Timing.KillCoroutines(rayTag);
        spriteRend.color = new Color(0, 0, 0, 0);
        GameStateManager.OnGameNotInGame -= RemoveRay;
    }

    private IEnumerator<float> Ray()
    {
        float fadeSpd = 0.3f;
        spriteRend.color = new Color(1, 1, 1, 0);

        while (true)
        {
            // At 0.3 alpha per second, rising from 0 to 0.75 takes about 2.5 s, followed by a
            // random 2–5 s hold. Fading back out covers the same 0.75 and also takes about 2.5 s.
            while (spriteRend.color.a < 0.75f)
            {
                spriteRend.color = new Color(1, 1, 1, spriteRend.color.a + (Timing.DeltaTime * fadeSpd));
                yield return 0;
            }
            yield return Timing.WaitForSeconds(Random.Range(2f, 5f));

            while (spriteRend.color.a > 0f)
            {
                spriteRend.color = new Color(1, 1, 1, spriteRend.color.a - (Timing.DeltaTime * fadeSpd));
                yield return 0;
            }
            yield return Timing.WaitForSeconds(Random.Range(2f, 5f));
        }
    }
}
