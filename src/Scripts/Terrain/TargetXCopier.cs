/*
 * Every frame, snaps this object's x to the target's x and keeps its own y and z, from Awake
 * onward.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;

public class TargetXCopier : MonoBehaviour
{
    public Transform target;

    void Awake()
    {
        Timing.RunCoroutine(Follow());
    }

    IEnumerator<float> Follow()
    {
        while (true)
        {
            Vector3 newPos = new Vector3(target.position.x, transform.position.y, transform.position.z);
            transform.position = newPos;
            yield return 0f;
        }
    }
}
