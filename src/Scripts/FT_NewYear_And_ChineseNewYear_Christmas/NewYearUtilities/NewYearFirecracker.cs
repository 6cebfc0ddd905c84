/*
 * Runs a firecracker that the player sets off once. On the first Player trigger it flies up 7 to
 * 10 units in 0.25 s, then raises OnFirecrackerHit, which NewYearTimer turns into extra time. It
 * then spawns the poof prefab where it ended and destroys itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MEC;

/// <summary>
/// DO SET PLAYER AS ANIMAL LAYER
/// </summary>
public class NewYearFirecracker : MonoBehaviour
{
    public static event Action OnFirecrackerHit;

    public GameObject firecrackerPoof;

    private bool isHit = false;
    private string shootTag;

    void OnDisable()
    {
        Hide();
    }
    void OnDestroy()
    {
        Hide();
    }

    void Awake()
    {
        shootTag = this.GetHashCode() + "Shoot";
    }

    /// <summary>
    /// Disabling or destroying the firecracker mid-flight stops the launch under shootTag and
    /// re-arms the trigger.
    /// </summary>
    void Hide()
    {
        Timing.KillCoroutines(shootTag);
        isHit = false;
    }

    void OnTriggerEnter2D(Collider2D hit)
    {
        if (hit.tag.Equals("Player") && !isHit)
        {
            Timing.RunCoroutine(LaunchUp(), shootTag);
            isHit = true;
        }
    }

    IEnumerator<float> LaunchUp()
    {
        // The target is built from localPosition plus a random 7 to 10 units in y.
        yield return Timing.WaitUntilDone(Timing.RunCoroutine(Auto.MoveTo(transform, new Vector3(transform.localPosition.x, transform.localPosition.y + UnityEngine.Random.Range(7.0f, 10.0f), transform.localPosition.z), 0.25f, EaseType.Linear, shootTag), shootTag));
        
        OnFirecrackerHit?.Invoke();

        Instantiate(firecrackerPoof, transform.position, firecrackerPoof.transform.rotation);
        Destroy(this.gameObject);
    }
}
