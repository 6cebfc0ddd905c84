/*
 * Moves this object by a scaled, opposite copy of the main camera's motion, but only between a
 * jump charge starting and the jump finishing. A tagged MEC coroutine does the per-frame work.
 * Disabling or destroying the object kills it and unsubscribes both handlers. Awake does not run
 * again, so a re-enabled object no longer reacts.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;

public class Parallaxer : MonoBehaviour
{
    Transform target;

    [Range(-2, 2)]
    public float xMult = .5f, yMult = .1f;

    string parallaxTag = string.Empty;

    void Awake()
    {
        parallaxTag = gameObject.GetHashCode() + "Parallax";
        target = GameObject.Find("Main Camera").transform;
        JumpInputs.OnStartCharge += Parallax;
        JumpFinisher.OnJumpFinish += StopParallax;
    }

    void OnDisable()
    {
        Hide();
    }

    void OnDestroy()
    {
        Hide();
    }

    void Parallax()
    {
        Timing.KillCoroutines(parallaxTag);
        Timing.RunCoroutine(_Parallax(), parallaxTag);
    }

    void StopParallax()
    {
        Timing.KillCoroutines(parallaxTag);
    }

    IEnumerator<float> _Parallax()
    {
        Vector3 curPos = target.position;
        Vector3 changedPos = Vector3.zero;

        while (gameObject != null)
        {
            // Uses the camera's movement since the last frame, reversed. If the camera moves +2 in
            // x with xMult 0.5, the object translates -1 in its local space.
            changedPos = new Vector3((curPos.x - target.position.x) * xMult, (curPos.y - target.position.y) * yMult, 0f);
            transform.Translate(changedPos);

            curPos = target.position;

            yield return 0f;
        }
    }

    void Hide()
    {
        Timing.KillCoroutines(parallaxTag);
        JumpInputs.OnStartCharge -= Parallax;
        JumpFinisher.OnJumpFinish -= StopParallax;
    }
}
