/*
 * Starts an endless bounce on Awake. Each cycle tilts the object to a random Z angle from -7 to 6
 * degrees, scales it from 1.1 times its original size over 0.45 seconds, then snaps the scale
 * back. OnDestroy kills the tagged coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class LogoBounceScale : MonoBehaviour
{
    Vector3 origScale;
    string bounceTag;

    void Awake()
    {
        bounceTag = gameObject.GetHashCode() + "Bounce";
        origScale = transform.localScale;

        Timing.KillCoroutines(bounceTag);
        Timing.RunCoroutine(Bounce(), bounceTag);
    }

    void OnDestroy()
    {
        Timing.KillCoroutines(bounceTag);
    }

    IEnumerator<float> Bounce()
    {
        while (true)
        {
            transform.eulerAngles = new Vector3(
                transform.eulerAngles.x,
                transform.eulerAngles.y,
                Random.Range(-7, 7)
            );

            yield return Timing.WaitUntilDone(Timing.RunCoroutine(Auto.ScaleFrom(transform, origScale * 1.1f, 0.45f, bounceTag), bounceTag));
            transform.localScale = origScale;
        }
    }
}
