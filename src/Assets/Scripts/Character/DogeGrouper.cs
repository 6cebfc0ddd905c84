/*
 * Moves a grouping anchor in its parent's local space. It pulls the anchor toward the origin while
 * a jump charges and when the jump starts. After a jump finishes, Lakitu completes, terrain first
 * generates or the party revives, it eases the anchor to a random nearby spot above a platform.
 * Pending regroup and centering moves are killed before new ones start so they do not compete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class DogeGrouper : MonoBehaviour
{
    Vector3 walkablePoint;
    string regroupTag;
    string toCenterTag;

    void Awake()
    {
        regroupTag = this.gameObject.GetHashCode() + "Regroup";
        toCenterTag = this.gameObject.GetHashCode() + "ToCenter";

        GameStateManager.OnGameInGame += Initialize;
        TerrainGenerator.OnFirstGenerationDone += DelayRegroup;
        DogeParty.OnDogePartyRevive += DelayRegroup;

        JumpInputs.OnCharging += Compress;
        JumpInputs.OnJump += ToCenter;
        JumpFinisher.OnJumpFinish += Regroup;
        Lakitu.OnLakituDone += Regroup;
    }

    void Initialize()
    {
        Timing.KillCoroutines(regroupTag);
        Timing.KillCoroutines(toCenterTag);
        transform.localPosition = Vector3.zero;
    }

    void Compress(float a)
    {
        Compress();
    }

    void Compress()
    {
        float smooth = 5f;
        // Called once per charging event, each call closes a deltaTime-scaled fraction of the
        // distance, for example 5 × 0.016 = 8 percent at 60 fps.
        transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(0, 0), Time.deltaTime * smooth);
    }

    void PickWalkablePoint()
    {
        int platLayer = 1 << LayerMask.NameToLayer("Platform");
        RaycastHit2D raycastHit;
        float maxRaycastDistance = 0.8f;

        // Tries up to 201 random horizontal offsets within ±1.8, casting 0.8 units down onto the
        // Platform layer; the first hit's offset is added to the local position.
        for (int i = 0; i <= 200; i++)
        {
            float xr = Random.Range(-1.8f, 1.8f);

            raycastHit = Physics2D.Raycast(new Vector3(transform.position.x + xr, transform.position.y, transform.position.z),
                                                           Vector2.down,
                                                           maxRaycastDistance,
                                                           platLayer);

            if (raycastHit.collider != null)
            {
                walkablePoint = new Vector3(transform.localPosition.x + xr, transform.localPosition.y, transform.localPosition.z);
                return;
            }
        }

        // If no try hits a platform, the anchor stays where it is.
        walkablePoint = transform.localPosition;
    }

    void Regroup()
    {
        float regroupSmooth = 0.1f;

        PickWalkablePoint();
        Timing.KillCoroutines(regroupTag);
        Timing.RunCoroutine(Auto.MoveTo(transform, walkablePoint, regroupSmooth, EaseType.SineIn, regroupTag));
    }

    void DelayRegroup(Vector3 a)
    {
        DelayRegroup();
    }

    void DelayRegroup()
    {
        Timing.KillCoroutines(regroupTag);
        Timing.KillCoroutines(toCenterTag);
        Timing.RunCoroutine(_DelayRegroup(), regroupTag);
    }

    IEnumerator<float> _DelayRegroup()
    {
        yield return Timing.WaitForSeconds(.25f);

        Regroup();
    }

    void ToCenter(float a)
    {
        ToCenter();
    }

    void ToCenter()
    {
        float moveSpd = 0.1f;
        Timing.KillCoroutines(toCenterTag);
        Timing.RunCoroutine(Auto.MoveTo(transform, new Vector3(0, 0), moveSpd, EaseType.SineIn, toCenterTag));
    }
}
