// Trampoline content on a sub-island: tells the game when the player's trigger hits it.
using UnityEngine;

public class Trampoline : MonoBehaviour
{
    public delegate void OnTrampolineHitEvent();
    public static OnTrampolineHitEvent OnTrampolineHit;

    void OnTriggerEnter2D(Collider2D hit)
    {
        if (hit.tag == "Player" && hit.isTrigger && OnTrampolineHit != null)
        {
            OnTrampolineHit();
        }
    }
}
