/*
 * Records the lead character's positions during a jump and, after a delay, replays them so this
 * follower traces the same arc before easing back to its grouper and trailing it every frame.
 * Jump, land, hit and revive events drive the sequence, and the tracking, following and retreat
 * coroutines share the point list and curPoint. Each coroutine runs under a tag built from this
 * GameObject's hash, so a follower stops only its own coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class DogeFollower : MonoBehaviour
{
    public static OnFollowDoneEvent OnFollowDone;
    public static OnFollowBounceEvent OnFollowBounce;

    public delegate void OnFollowDoneEvent(int dogeID);
    public delegate void OnFollowBounceEvent(int dogeID);

    public int id;
    [Range(0, 2)]
    public float followStartDelay = 1f;
    List<Vector3> followPoints = new List<Vector3>();

    Transform playArea;
    Transform grouper;
    Transform mainDogeTransform;
    Transform spinner;

    [Range(4, 8)]
    public float grouperLerpSpd;
    float grouperFollowDelay;
    int curPoint = 0;
    bool hasLastTrack = false;

    string startTrackTag;
    string startFollowTag;
    string toGrouperTag;
    string followGrouperTag;
    string toCenterTag;

    void Awake()
    {
        startTrackTag = this.gameObject.GetHashCode() + "StartTrack";
        startFollowTag = this.gameObject.GetHashCode() + "StartFollow";
        toGrouperTag = this.gameObject.GetHashCode() + "ToGrouper";
        followGrouperTag = this.gameObject.GetHashCode() + "FollowGrouper";
        toCenterTag = this.gameObject.GetHashCode() + "ToCenter";

        playArea = GameObject.Find("Play Area").transform;
        spinner = transform.GetChild(0);
        // Grouper and main doge are read from the original hierarchy before reparenting to the
        // play area, so the follower then moves independently of them.
        grouper = transform.parent;
        mainDogeTransform = grouper.parent;
        transform.parent = playArea;

        GameStateManager.OnGameInGame += Initialize;
        DogeParty.OnDogePartyRevive += Initialize;

        // Handlers run in subscription order: Follow starts and waits, ToCenter begins, then
        // StartTracking clears the point list and starts recording, so Follow later reads only
        // this jump's points.
        JumpInputs.OnJump += StartFollowing;
        JumpInputs.OnJump += ToCenter;
        JumpInputs.OnJump += StartTracking;
        JumpMotor.OnLand += StopTracking;
        JumpMotor.OnLand += AddLastTrack;
        DogeParty.OnDogeHit += HaltFollow;
    }

    void Initialize()
    {
        Timing.KillCoroutines(startTrackTag);
        Timing.KillCoroutines(startFollowTag);
        Timing.KillCoroutines(toGrouperTag);
        Timing.KillCoroutines(followGrouperTag);
        Timing.KillCoroutines(toCenterTag);

        curPoint = 0;
        hasLastTrack = false;
        followPoints = new List<Vector3>();
        transform.position = mainDogeTransform.position;
        ToGrouper();
    }

    void StartTracking(float a)
    {
        StartTracking();
    }

    void StartTracking()
    {
        // Resetting the flag lets AddLastTrack append one landing point for this jump.
        hasLastTrack = false;
        followPoints = new List<Vector3>();
        Timing.KillCoroutines(startTrackTag);
        Timing.RunCoroutine(Track(), Segment.LateUpdate, startTrackTag);
    }

    //Keep track of the active char's trajectory
    IEnumerator<float> Track()
    {
        // Samples every 0.025 s in LateUpdate until StopTracking kills it on landing.
        float trackTime = .025f;

        while (true)
        {
            yield return Timing.WaitForSeconds(trackTime);

            followPoints.Add(mainDogeTransform.position);
        }
    }

    void AddLastTrack(float a)
    {
        AddLastTrack();
    }

    void AddLastTrack()
    {
        // Limits the landing sample to one per recorded jump, until StartTracking or Initialize
        // resets the flag.
        if (hasLastTrack) return;

        hasLastTrack = true;
        followPoints.Add(mainDogeTransform.position);
    }

    void StopTracking(float a)
    {
        StopTracking();
    }

    void StopTracking(Vector2 a)
    {
        StopTracking();
    }

    void StopTracking()
    {
        Timing.KillCoroutines(startTrackTag);
    }

    void StartFollowing(float a)
    {
        StartFollowing();
    }

    void StartFollowing()
    {
        Timing.KillCoroutines(startFollowTag);
        Timing.KillCoroutines(toCenterTag);

        curPoint = 0;
        Timing.RunCoroutine(Follow(), Segment.LateUpdate, startFollowTag);
    }

    IEnumerator<float> Follow()
    {
        // Once true, bounce stays true, so OnFollowBounce fires at most once per playback.
        bool bounce = false;
        float followSpd = 25f;
        yield return Timing.WaitForSeconds(followStartDelay);
        float lerp = 0;
        Vector3 start = transform.position;

        while (true)
        {
            // At 60 fps lerp grows by about 0.42 per frame, so each segment takes 0.04 s against
            // 0.025 s of recording, replaying the arc at about 0.6x speed.
            lerp += Timing.DeltaTime * followSpd;

            //Check if char passes the next follow point while lerping or before switching points. Trigger bounce if it passes in any way.
            if (curPoint > 1 && lerp < 1f)
            {
                bounce = PointBounceCheck(bounce, followPoints[curPoint]);
            }

            // Leftover progress carries over: lerp 2.3 with enough points advances two segments
            // and keeps 0.3. Points that Track is still appending are picked up here.
            while (lerp >= 1 && followPoints.Count > curPoint + 1)
            {
                lerp -= 1;
                if (lerp < 0) lerp = 0;
                start = followPoints[curPoint];
                curPoint++;

                if (curPoint > 1)
                {
                    bounce = PointBounceCheck(bounce, followPoints[curPoint]);
                }
            }

            transform.position = Vector3.Lerp(start, followPoints[curPoint], Mathf.Clamp(lerp, 0, 1));

            if (curPoint + 1 >= followPoints.Count && lerp >= 1) break;

            yield return 0f;
        }

        ToGrouper();
    }

    /// <summary>
    /// Reports a bounce when the follower is already right of the next point. After that it returns
    /// true without raising the event again.
    /// </summary>
    bool PointBounceCheck(bool didBounce, Vector3 point)
    {
        if (!didBounce)
        {
            if (transform.position.x > point.x)
            {
                if (OnFollowBounce != null) OnFollowBounce(id);
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return true;
        }
    }

    void HaltFollow(int dogeID, bool toPrevPos)
    {
        // Only hits that send the character back to a previous position affect followers.
        if (!toPrevPos) return;

        Timing.KillCoroutines(toCenterTag);
        Timing.KillCoroutines(startFollowTag);
        Timing.KillCoroutines(startTrackTag);
        Timing.KillCoroutines(followGrouperTag);
        Timing.KillCoroutines(toGrouperTag);

        // All follower coroutines stop, and only followers whose id exceeds dogeID + 1 retrace
        // their path; for example, dogeID 0 makes ids 2 and up retrace. The rest are left where
        // they stopped.
        if (dogeID + 1 < id) Timing.RunCoroutine(TrackBackToGrouper(), startFollowTag);
    }

    IEnumerator<float> TrackBackToGrouper()
    {
        float followSpd = 25;
        yield return Timing.WaitForSeconds(1f);
        float lerp = 0;
        Vector3 start = transform.position;

        while (followPoints.Count > 0)
        {
            lerp += Timing.DeltaTime * followSpd;

            // Walks curPoint back toward index 1, interpolating from the current position; with an
            // empty list it goes straight to ToGrouper.
            while (lerp >= 1 && curPoint - 1 > 0)
            {
                lerp -= 1;
                if (lerp < 0) lerp = 0;
                start = followPoints[curPoint];
                curPoint--;
            }

            transform.position = Vector3.Lerp(start, followPoints[curPoint], Mathf.Clamp(lerp, 0, 1));

            if (curPoint - 1 <= 0 && lerp >= 1) break;

            yield return 0f;
        }

        ToGrouper();
    }

    void ToGrouper()
    {
        Timing.KillCoroutines(toGrouperTag);
        Timing.RunCoroutine(_ToGrouper(), toGrouperTag);
    }

    IEnumerator<float> _ToGrouper()
    {
        float followSpd = 0.1f;

        yield return Timing.WaitForSeconds(grouperFollowDelay);
        // Waits for the eased move to the grouper's position as sampled now, then reports
        // OnFollowDone and switches to continuous trailing.
        yield return Timing.WaitUntilDone(Timing.RunCoroutine(Auto.MoveTo(transform, grouper.position, followSpd, toGrouperTag), toGrouperTag));

        if (OnFollowDone != null) OnFollowDone(id);

        FollowGrouper();
    }

    void FollowGrouper()
    {
        Timing.KillCoroutines(toCenterTag);
        Timing.KillCoroutines(followGrouperTag);
        Timing.RunCoroutine(_FollowGrouper(followGrouperTag), followGrouperTag);
    }

    IEnumerator<float> _FollowGrouper(string tag)
    {
        while (true)
        {
            // Closes a fixed fraction of the gap each frame, 10 percent with grouperLerpSpd 6 at
            // 60 fps, so it tracks a moving grouper until ToCenter, HaltFollow or Initialize kills
            // it.
            this.transform.position = Vector3.Lerp(transform.position, grouper.position, Timing.DeltaTime * grouperLerpSpd);
            yield return 0f;
        }
    }

    void ToCenter(float a)
    {
        ToCenter();
    }

    void ToCenter()
    {
        Timing.KillCoroutines(toCenterTag);
        Timing.RunCoroutine(_ToCenter(), toCenterTag);
    }

    IEnumerator<float> _ToCenter()
    {
        float moveSpd = 0.35f;
        // Stops grouper trailing so it does not pull against the move to the lead character's
        // jump-time position.
        Timing.KillCoroutines(followGrouperTag);

        yield return Timing.WaitUntilDone(Timing.RunCoroutine(Auto.MoveTo(transform, mainDogeTransform.position, moveSpd, toCenterTag), toCenterTag));
    }
}
