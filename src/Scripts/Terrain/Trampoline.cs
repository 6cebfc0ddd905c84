/*
 * Bounces the doge when its trigger collider enters a trampoline, then raises the static
 * OnTrampolineHit hook. Launch climbs three parents to the terrain and adds the trampoline
 * manager's skip count to the parent sub-island's step. It solves for a velocity that lands on the
 * chosen sub-island in a set flight time.
 */
using UnityEngine;

public class Trampoline : MonoBehaviour
{
    public delegate void OnTrampolineHitEvent();
    public static OnTrampolineHitEvent OnTrampolineHit;

    void OnTriggerEnter2D(Collider2D hit)
    {
        // A body whose constraints are FreezeAll is not in flight, so it is never bounced.
        if (hit.tag == "Player" && hit.isTrigger && hit.attachedRigidbody.constraints != RigidbodyConstraints2D.FreezeAll)
        {
            Launch(hit.attachedRigidbody);

            if (OnTrampolineHit != null)
            {
                OnTrampolineHit();
            }
        }
    }

    //Bounce the doge from the trampoline's top onto the sub-island the skip steps on (or the last one there is), in the highest jump's flight time
    void Launch(Rigidbody2D doge)
    {
        Transform terrain = transform.parent.parent.parent;
        int step = transform.parent.GetComponent<SubIslandManager>().step + terrain.GetComponent<TerrainGenerator>().trampolineManager.GetSkipSteps();
        Vector3 target = transform.position;

        foreach (Transform island in terrain)
        {
            foreach (Transform subIsland in island)
            {
                SubIslandManager manager = subIsland.GetComponent<SubIslandManager>();
                // Later matches overwrite earlier ones, so the target is the last matching
                // sub-island in child order.
                if (manager != null && manager.step <= step && subIsland.gameObject.layer == transform.parent.gameObject.layer)
                {
                    target = subIsland.position + transform.localPosition;
                }
            }
        }

        BoxCollider2D bed = GetComponent<BoxCollider2D>();
        doge.transform.position = new Vector3(doge.transform.position.x, transform.position.y + bed.offset.y + bed.size.y / 2 + .41f, doge.transform.position.z);

        float gravity = -Physics2D.gravity.y * doge.gravityScale;
        // The flight time is 2·h/g. For example, gravity 60 with a highest jump of 6 gives 0.2.
        float time = 2 * doge.GetComponent<JumpMotor>().GetMinMaxJumpHeight().y / gravity;
        // vy = dy/t + g·t/2 makes y(t) = y0 + vy·t − g·t²/2 rise exactly dy, measured from the
        // trampoline's y, by time t.
        doge.velocity = new Vector2((target.x - doge.transform.position.x) / time, (target.y - transform.position.y) / time + gravity * time / 2);
    }
}
