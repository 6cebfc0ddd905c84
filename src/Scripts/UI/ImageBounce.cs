/*
 * Loops a bounce on a UI image while the object is enabled. Each cycle tilts it a random amount
 * around its original Z angle, scales it from 1.2 times its original size back down over 0.4
 * seconds, then rests 0.6 seconds. Disabling kills the tagged coroutines and restores the scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MEC;

public class ImageBounce : MonoBehaviour
{
    Image img;
    Vector3 origScale;
    Vector3 origRot;
    string bounceTag;

    void Awake()
    {
        bounceTag = this.GetHashCode() + "Bounce";
        img = GetComponent<Image>();
        origScale = transform.localScale;
        origRot = transform.localEulerAngles;
    }

    private void OnEnable()
    {
        Timing.KillCoroutines(bounceTag);
        Timing.RunCoroutine(Bounce(), bounceTag);
    }

    private void OnDisable()
    {
        Timing.KillCoroutines(bounceTag);
        if(img != null)
        {
            transform.localScale = origScale;
        }
    }

    IEnumerator<float> Bounce()
    {
        if (img == null)
        {
            yield break;
        }

        float scaleMult = 1.2f;

        transform.localScale = origScale;
        transform.localEulerAngles = origRot;

        while (true)
        {
            // Random.Range with int arguments excludes the maximum, so the tilt is -10 to 9
            // degrees.
            transform.localEulerAngles = new Vector3(origRot.x, origRot.y, origRot.z + Random.Range(-10, 10));
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(Auto.ScaleFrom(transform, origScale * scaleMult, 0.4f, bounceTag), bounceTag));
            yield return Timing.WaitForSeconds(0.6f);
        }
    }
}
