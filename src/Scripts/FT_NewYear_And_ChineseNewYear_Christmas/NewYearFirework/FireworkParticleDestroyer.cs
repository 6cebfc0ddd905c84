/*
 * Removes its own GameObject 1.2 s after Awake, using a tagged MEC coroutine that waits and then
 * calls Destroy.
 */
using System.Collections.Generic;
using UnityEngine;
using MEC;

/// <summary>
/// Destroy itself after a short delay.
/// </summary>
public class FireworkParticleDestroyer : MonoBehaviour
{
    private string killTag;

    void Awake()
    {
        killTag = this.GetHashCode() + "Kill";
        Timing.RunCoroutine(Kill(), killTag);
    }

    IEnumerator<float> Kill()
    {
        yield return Timing.WaitForSeconds(1.2f);

        Destroy(this.gameObject);
    }
}
