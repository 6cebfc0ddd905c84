/*
 * Keeps a strip of randomly chosen background elements ahead of play while in game. Entering the
 * game cancels any pending reset, clears the children and fills the strip. Each clamp event
 * removes elements left of spawnClean and refills. Leaving the game clears everything after one
 * second. The area data is the last one sent through OnChangeArea.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;

public class BackgroundElementSpawner : MonoBehaviour
{
    public Transform spawnStart;
    public Transform spawnEnd;
    public Transform spawnClean;

    bool canGenerate;
    Transform lastSpawnedElement;
    AreaData areaData;
    string delayResetBGTag = string.Empty;

    void Awake()
    {
        // The object's hash makes the coroutine tag unique per spawner, so killing it never stops
        // another spawner's delayed reset.
        delayResetBGTag = gameObject.GetHashCode() + "DelayResetBG";
        GameStateManager.OnGameInGame += Initialize;
        AreaManager.OnChangeArea += GetArea;
        GameStateManager.OnGameNotInGame += DelayResetBG;
        PlayAreaClamper.OnClampDone += UpdateBG;
    }

    void GetArea(AreaData data)
    {
        areaData = data;
    }

    void Initialize()
    {
        // Cancels a reset still pending from leaving the game, which would otherwise wipe this
        // freshly built background one second later.
        Timing.KillCoroutines(delayResetBGTag);

        canGenerate = true;

        ResetBG();
        Generate();
    }

    void DelayResetBG()
    {
        Timing.KillCoroutines(delayResetBGTag);
        Timing.RunCoroutine(_DelayResetBG(), delayResetBGTag);
    }

    IEnumerator<float> _DelayResetBG()
    {
        yield return Timing.WaitForSeconds(1f);
        ResetBG();
    }

    void ResetBG()
    {
        // Clearing the chain anchor makes Generate restart at spawnStart. Destroy only takes
        // effect at the end of the frame, so the old children still exist when Generate runs.
        lastSpawnedElement = null;

        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
    }

    void CleanBG()
    {
        foreach (Transform child in transform)
        {
            if (child.position.x < spawnClean.position.x)
            {
                Destroy(child.gameObject);
            }
        }
    }

    void UpdateBG()
    {
        CleanBG();
        Generate();
    }

    void Generate()
    {
        if (!canGenerate) { return; }

        if (areaData.backgroundElements == null || areaData.backgroundElements.Length <= 0) { return; }

        // Chains elements left to right until the last one reaches spawnEnd. With a margin of (2,
        // 4) and the last element at x 10, the next lands between x 12 and x 14, at the prefab's
        // own y height.
        while (lastSpawnedElement == null || (lastSpawnedElement != null && lastSpawnedElement.position.x < spawnEnd.position.x))
        {
            Transform prefab = areaData.backgroundElements[areaData.GetRandomObject(areaData.backgroundElements, false)].obj.transform;

            float xAdjust = Random.Range(areaData.backgroundMargin.x, areaData.backgroundMargin.y);
            Vector3 startingPos = lastSpawnedElement == null ? spawnStart.position : lastSpawnedElement.position;
            startingPos = new Vector3(startingPos.x + xAdjust, prefab.position.y, startingPos.z);

            Transform pf = Instantiate(prefab, startingPos, prefab.rotation, transform);

            lastSpawnedElement = pf;
        }
    }
}
