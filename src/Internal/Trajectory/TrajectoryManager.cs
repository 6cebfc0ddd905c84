/*
 * Precomputes two sampled flight paths and draws a dotted jump preview that blends between them as
 * the player charges. GetMinMax launches two Rigidbody2D probes with jumpMotor's minimum and
 * maximum impulses and records a smoothed position every 0.05 s. While a charge is active,
 * TrajectoryUpdate places one pooled point per sample, offset from the "Main Doge" transform, and
 * scrolls the points along the path. GetTrajectory feeds it the blend weight. Jump, input-cancel
 * and party-hit events stop it through Hide. The last landed island step (curIsland) shortens the
 * visible trail by fading its far end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

using MEC;

public class TrajectoryManager:MonoBehaviour
{
    public JumpMotor jumpMotor;

    [Space(10)]
    public Rigidbody2D minRb;
    public Rigidbody2D maxRb;

    private List<Vector3> minPoints = new List<Vector3>();
    private List<Vector3> maxPoints = new List<Vector3>();
    private bool canTraject;
    private float curLerp;

    public GameObject pointPrefab;
    private List<GameObject> pointObject = new List<GameObject>();

    private Transform playArea;
    private Transform startPos;

    private int curIsland;

    string minMaxTag;
    string trajectoryUpdateTag;

    void Awake()
    {
        // Tags combine this instance's hash code with a suffix, so KillCoroutines stops only this
        // component's coroutines.
        minMaxTag = GetHashCode() + "MinMax";
        trajectoryUpdateTag = GetHashCode() + "TrajectoryUpdate";

        playArea = GameObject.Find("Play Area").transform;
        startPos = GameObject.Find("Main Doge").transform;

        Initialize();

        GameStateManager.OnGameInGame += ResetCurIsland;

        JumpInputs.OnStartCharge += StartTrajectory;
        JumpInputs.OnCharging += GetTrajectory;
        JumpInputs.OnJump += Hide;
        InputCanceler.OnInput += Hide;
        DogeParty.OnDogePartyHit += Hide;

        LandingJudger.OnSubIslandLanding += GetCurIsland;
    }

    void Initialize()
    {
        // Killing both tags first stops any earlier sampling run or running preview before new
        // samples are recorded.
        Timing.KillCoroutines(minMaxTag);
        Timing.KillCoroutines(trajectoryUpdateTag);

        Timing.RunCoroutine(GetMinMax(), minMaxTag);
    }

    //start the trajectory calc at once
    IEnumerator<float> GetMinMax()
    {
        // The x component is the minimum and y the maximum, paired per axis in the two AddForce
        // calls below.
        Vector2 lengthForce = jumpMotor.GetMinMaxJumpLength();
        Vector2 heightForce = jumpMotor.GetMinMaxJumpHeight();

        curLerp = 0f;
        canTraject = false;

        minPoints = new List<Vector3>();
        maxPoints = new List<Vector3>();

        // Both probes are frozen while they are moved to the origin, then released so that only
        // the impulse below moves them.
        minRb.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;
        maxRb.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;

        //reset
        minRb.transform.position = Vector3.zero;
        maxRb.transform.position = Vector3.zero;

        // Sample 0 of each list is the origin start point, and every later sample lerps from the
        // previous one.
        minPoints.Add(minRb.transform.localPosition);
        maxPoints.Add(maxRb.transform.localPosition);

        minRb.constraints = RigidbodyConstraints2D.FreezeRotation;
        maxRb.constraints = RigidbodyConstraints2D.FreezeRotation;

        minRb.AddForce(new Vector2(lengthForce.x, heightForce.x), ForceMode2D.Impulse);
        maxRb.AddForce(new Vector2(lengthForce.y, heightForce.y), ForceMode2D.Impulse);

        float curTimer = 0f;
        // With 0.05 s steps up to 1.2 s the loop runs 24 times, so each list ends with 25 samples.
        float maxTimer = 1.2f;      //the number needs to long enough to land
        float timeWait = 0.05f;
        float delayRecord = 0.4f;

        while (curTimer < maxTimer)
        {
            yield return Timing.WaitForSeconds(timeWait);

            curTimer = Mathf.Clamp(curTimer + timeWait, 0f, maxTimer);

            // Each sample covers only 40% of the gap from the previous sample to the probe's
            // current position, so the recorded path trails and smooths the real one. For example,
            // a previous x of 0 and a probe x of 1 records 0.4.
            minPoints.Add(Vector3.Lerp(minPoints[minPoints.Count - 1], minRb.transform.localPosition, delayRecord));
            maxPoints.Add(Vector3.Lerp(maxPoints[maxPoints.Count - 1], maxRb.transform.localPosition, delayRecord));
        }

        // TrajectoryUpdate polls this flag, so the preview never reads half-filled lists.
        canTraject = true;

        minRb.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;
        maxRb.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;

        //reset
        minRb.transform.position = Vector3.zero;
        maxRb.transform.position = Vector3.zero;
    }

    /// <summary>
    /// Stored as the blend weight between the min path (0) and the max path (1); Vector3.Lerp
    /// clamps it to that range.
    /// </summary>
    void GetTrajectory(float lerp)
    {
        curLerp = lerp;
    }

    void StartTrajectory()
    {
        // Hide kills any running preview and resets curLerp before a new one starts.
        Hide();

        Timing.RunCoroutine(TrajectoryUpdate(), trajectoryUpdateTag);
    }

    IEnumerator<float> TrajectoryUpdate()
    {
        while(!canTraject)
        {
            yield return 0f;
        }

        // The point pool is built once, with one object per sample, and reused by later charges.
        if(pointObject == null || pointObject.Count <= 0)
        {
            pointObject = new List<GameObject>(minPoints.Count);

            for (int i = 0; i < minPoints.Count; i++)
            {
                // Points spawn far off-screen and inactive under playArea until the update loop
                // positions them.
                GameObject obj = Instantiate(pointPrefab, new Vector3(999, 999, 999), Quaternion.identity, playArea);
                
                pointObject.Add(obj);
                
                pointObject[i].SetActive(false);
            }
        }

        // Points are faded from the far end depending on island progress.
        // InverseLerp(0,50,curIsland) gives p, and point i qualifies when p ≥ (count−i)/count.
        // Every qualifying point loses 0.165 more alpha than the one before it. With 25 points and
        // curIsland 25, p is 0.5, so fading starts at i=13 (alpha 0.835), and i=19 onward is
        // invisible. At curIsland 0 no point qualifies.
        int lastTrajectoryShowStep = 50;
        float fadeStrengthPerPoint = 0.165f;
        float curFadeStrengthPerPoint = 0f;

        SpriteRenderer[] pointRenderer = new SpriteRenderer[pointObject.Count];
        Color[] pointTrueColor = new Color[pointRenderer.Length];
        for (int i = 0; i < pointObject.Count; i++)
        {
            pointRenderer[i] = pointObject[i].GetComponent<SpriteRenderer>();

            if (Mathf.InverseLerp(0, lastTrajectoryShowStep, curIsland) >= Mathf.InverseLerp(pointObject.Count, 0, i))
                curFadeStrengthPerPoint += fadeStrengthPerPoint;

            pointRenderer[i].color = new Color(1,1,1,Mathf.Clamp(1 - curFadeStrengthPerPoint, 0, 1));

            // Kept so that alpha can be restored after the near-zero-charge hiding below.
            pointTrueColor[i] = pointRenderer[i].color;
        }

        // pointLerp slides every point from its sample toward the next one, so the dots appear to
        // travel along the path.
        float pointLerp = 0f;
        float pointLerpSpd = 7f;
        float trajectoryUpdateTime = 0.02f;

        while (true)
        {
            for (int i = 0; i < pointObject.Count; i++)
            {
                Vector3 pos = startPos.localPosition;

                // The last point has no following sample, so it stays on its own sample.
                Vector3 minVec3 = (i == (pointObject.Count - 1) ? minPoints[i] : Vector3.Lerp(minPoints[i], minPoints[i + 1], pointLerp));
                Vector3 maxVec3 = (i == (pointObject.Count - 1) ? maxPoints[i] : Vector3.Lerp(maxPoints[i], maxPoints[i + 1], pointLerp));

                Vector3 offset = Vector3.Lerp(minVec3, maxVec3, curLerp);

                pos = new Vector3(offset.x + pos.x, offset.y + pos.y, offset.z + pos.z);

                pointObject[i].transform.localPosition = pos;
                
                pointObject[i].SetActive(true);
            }

            // Each tick advances by 0.02 × 7 = 0.14 and wraps back below 1. After eight ticks it
            // reaches 1.12, which becomes 0.12.
            pointLerp += trajectoryUpdateTime * pointLerpSpd;
            while(pointLerp > 1f)   pointLerp--;

            for (int i = 0; i < pointRenderer.Length; i++)
            {
                // At a charge of 0.05 or less the dots stay active but fully transparent.
                if (curLerp <= 0.05f)   pointRenderer[i].color = new Color(1, 1, 1, 0);
                else    pointRenderer[i].color = pointTrueColor[i];
            }

            yield return Timing.WaitForSeconds(trajectoryUpdateTime);
        }
    }

    /// <summary>
    /// Overloads that only adapt event signatures; their arguments are ignored.
    /// </summary>
    void Hide(float a)
    {
        Hide();
    }

    void Hide(bool a, bool b)
    {
        Hide();
    }

    void Hide()
    {
        // Stopping the coroutine freezes the dots, and they are then deactivated below. A new
        // preview needs StartTrajectory.
        Timing.KillCoroutines(trajectoryUpdateTag);

        curLerp = 0f;

        for(int i = 0; i < pointObject.Count; i++)
        {
            pointObject[i].SetActive(false);
        }
    }

    /// <summary>
    /// Only the step argument is kept; it drives the fade at the next StartTrajectory.
    /// </summary>
    void GetCurIsland(int step, int a, int b)
    {
        curIsland = step;
    }

    /// <summary>
    /// Entering a game clears the step, so the full trail shows again.
    /// </summary>
    void ResetCurIsland()
    {
        curIsland = 0;
    }
}
