/*
 * On spawn, plays a short pulse: it grows to 1.3x over 0.15 s, snaps back, grows again over 0.1 s,
 * and then destroys its own object.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;

public class PhoneTapObject : MonoBehaviour
{
    private Vector3 origScale;
    private void Awake()
    {
        origScale = transform.localScale;
        Timing.RunCoroutine(Scale());
    }

    private IEnumerator<float> Scale()
    {
        yield return Timing.WaitUntilDone(Timing.RunCoroutine(Auto.ScaleTo(transform, origScale * 1.3f, 0.15f, EaseType.Linear, "scale"), "scale"));
        transform.localScale = origScale;
        yield return Timing.WaitUntilDone(Timing.RunCoroutine(Auto.ScaleTo(transform, origScale * 1.3f, 0.1f, EaseType.Linear, "scale"), "scale"));
        Destroy(gameObject);
    }
}
