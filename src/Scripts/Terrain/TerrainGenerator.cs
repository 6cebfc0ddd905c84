/*
 * Builds the level as alternating pitfall and island prefabs whose sub-islands are numbered as
 * steps from 0 up to the area's goal step. It places each prefab so its Start Point meets the
 * previous End Point, and asks every sub-island's SubIslandManager to fill itself. Entering the
 * game resets the terrain and builds it, either from step 0 or from a saved checkpoint, then
 * announces the player start position. Clamp events remove prefabs whose End Point is left of
 * spawnPointClean and extend the level up to spawnPointEnd. Checkpoint state comes in through
 * OnCheckpointPass, is persisted on the powerup purchase, and is cleared on goal pass or area
 * selection.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;

public class TerrainGenerator : MonoBehaviour
{
    public delegate void OnFirstGenerationDoneEvent(Vector3 startingPos);
    public static OnFirstGenerationDoneEvent OnFirstGenerationDone;

    public delegate void OnLastIslandSpawnEvent();
    public static OnLastIslandSpawnEvent OnLastIslandSpawn;

    public Transform spawnPointStart, spawnPointEnd, spawnPointClean;

    AreaData areaData;
    public TrampolineManager trampolineManager;

    Vector3 startingPos;

    int curStepsSpawned;

    Transform lastSpawnedEndPoint;
    bool lastWasPitfall;

    /// <summary>
    /// Resume point for the current build. lastSteps is the first step of the island holding the
    /// checkpoint, lastIsland is that island's prefab index, and lastSubIsland is the checkpoint's
    /// position within it.
    /// </summary>
    int lastSteps, lastIsland, lastSubIsland;
    /// <summary>
    /// Latest checkpoint passed: step, island prefab index and sub-island index. These values are
    /// copied into the last* fields on every reset.
    /// </summary>
    int nextLastSteps, nextLastIsland, nextLastSubIsland;

    string delayResetTerrainTag = string.Empty;

    void Awake()
    {
        delayResetTerrainTag = gameObject.GetHashCode() + "DelayResetTerrain";
        GameStateManager.OnGameInGame += Initialize;
        AreaManager.OnChangeArea += GetArea;
        GameStateManager.OnGameNotInGame += DelayResetTerrain;
        PlayAreaClamper.OnClampDone += UpdateTerrain;
        LandingCheckpointChecker.OnCheckpointPass += GetCheckpoint;
        LandingGoalChecker.OnGoalPass += ResetCheckpoint;
        CheckpointPowerup.OnPurchase += AllowCheckpoint;
        AreaShopUIManager.OnSelectArea += ResetCheckpoint;
    }

    void GetArea(AreaData data)
    {
        areaData = data;
    }

    void Initialize()
    {
        Timing.KillCoroutines(delayResetTerrainTag);

        // The HasCheckpoint key exists only between a powerup purchase and the next first
        // generation. Without it, the build starts from step 0.
        if (!PlayerPrefs.HasKey("TerrainGenerator_HasCheckpoint"))
        {
            nextLastSteps = 0;
            nextLastIsland = 0;
            nextLastSubIsland = 0;
        }
        else
        {
            nextLastSteps = PlayerPrefs.GetInt("TerrainGenerator_NextLastSteps");
            nextLastIsland = PlayerPrefs.GetInt("TerrainGenerator_NextLastIsland");
            nextLastSubIsland = PlayerPrefs.GetInt("TerrainGenerator_NextLastSubIsland");
        }

        ResetTerrain();
        Generate(true);

        if (OnFirstGenerationDone != null)
        {
            OnFirstGenerationDone.Invoke(startingPos);
        }
    }

    void DelayResetTerrain()
    {
        Timing.KillCoroutines(delayResetTerrainTag);
        Timing.RunCoroutine(_DelayResetTerrain(), delayResetTerrainTag);
    }

    IEnumerator<float> _DelayResetTerrain()
    {
        yield return Timing.WaitForSeconds(1);
        ResetTerrain();
    }

    void ResetTerrain()
    {
        // Rewinds to the island start. For a checkpoint at step 12 on sub-island 2, lastSteps and
        // curStepsSpawned become 10, so the whole island is rebuilt.
        lastSteps = nextLastSteps - nextLastSubIsland;
        lastIsland = nextLastIsland;
        lastSubIsland = nextLastSubIsland;

        curStepsSpawned = lastSteps;

        lastSpawnedEndPoint = null;
        // Set to true so that the first prefab spawned is a pitfall. The flag tells the loop to
        // draw from pitfalls next.
        lastWasPitfall = true;

        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
    }

    void CleanTerrain()
    {
        foreach(Transform child in transform)
        {
            Transform thisSpawnPointEnd = child.Find("End Point");
            if (thisSpawnPointEnd.position.x < spawnPointClean.position.x)
            {
                Destroy(child.gameObject);
            }
        }
    }

    void UpdateTerrain()
    {
        CleanTerrain();
        Generate();
    }

    void AllowCheckpoint()
    {
        // The key's existence is the flag, and its value is unused. The current nextLast values
        // are persisted so that Initialize can resume from them.
        PlayerPrefs.SetInt("TerrainGenerator_HasCheckpoint", 0);
        PlayerPrefs.SetInt("TerrainGenerator_NextLastSteps", nextLastSteps);
        PlayerPrefs.SetInt("TerrainGenerator_NextLastIsland", nextLastIsland);
        PlayerPrefs.SetInt("TerrainGenerator_NextLastSubIsland", nextLastSubIsland);
    }

    void GetCheckpoint(int step, int islandPrefab, int subIsland)
    {
        nextLastSteps = step;
        nextLastIsland = islandPrefab;
        nextLastSubIsland = subIsland;
    }

    void ResetCheckpoint()
    {
        PlayerPrefs.DeleteKey("TerrainGenerator_HasCheckpoint");
        PlayerPrefs.DeleteKey("TerrainGenerator_NextLastSteps");
        PlayerPrefs.DeleteKey("TerrainGenerator_NextLastIsland");
        PlayerPrefs.DeleteKey("TerrainGenerator_NextLastSubIsland");
        nextLastSteps = 0;
        nextLastIsland = 0;
        nextLastSubIsland = 0;
    }

    void Generate(bool first = false)
    {
        bool hasCompletedArea = false;
        int steps = areaData.steps;

        if (PlayerPrefs.HasKey(areaData.name + "_Completed") && PlayerPrefs.HasKey("EndlessTerrain"))
        {
            hasCompletedArea = true;
            steps = 9999999;
        }

        // Keeps spawning until the goal step is passed. Once past the goal, one more pitfall
        // closes the level. A prefab is always spawned at step 0 or at a checkpoint resume, where
        // no End Point exists yet. Otherwise the loop runs only while the last End Point is left
        // of spawnPointEnd.
        while((curStepsSpawned <= steps || (curStepsSpawned > steps && lastWasPitfall)) &&
            (curStepsSpawned <= 0 || 
            (curStepsSpawned > 0 &&
                (
                    (PlayerPrefs.HasKey("TerrainGenerator_HasCheckpoint") && curStepsSpawned == lastSteps) ||
                    (
                        !(PlayerPrefs.HasKey("TerrainGenerator_HasCheckpoint") && curStepsSpawned == lastSteps) &&
                        lastSpawnedEndPoint.position.x < spawnPointEnd.position.x
                    )
                )
            )))
        {
            int selectedIslandID;

            Transform prefab;
            int endLength;

            if (lastWasPitfall)
            {
                // The starting pitfall uses pitfall 0, and the closing pitfall after the goal uses
                // pitfall 1. Pitfalls have endLength 0 and add no steps.
                if (curStepsSpawned == lastSteps)
                {
                    selectedIslandID = 0;
                }
                else if (curStepsSpawned > steps)
                {
                    selectedIslandID = 1;
                }
                else
                {
                    selectedIslandID = areaData.GetRandomObject(areaData.pitfalls, lastWasPitfall);
                }

                prefab = areaData.pitfalls[selectedIslandID].obj.transform;

                endLength = 0;
            }
            else
            {
                int loopCount = 0;
                int maxLoop = 300;
                bool foundSuitableTerrain = false;

                do
                {
                    // On the first try at a checkpoint resume, the same island prefab is rebuilt
                    // so that the checkpoint sub-island reappears.
                    if (PlayerPrefs.HasKey("TerrainGenerator_HasCheckpoint") && curStepsSpawned == lastSteps && loopCount <= 0)
                    {
                        selectedIslandID = lastIsland;
                    }
                    else
                    {
                        selectedIslandID = areaData.GetRandomObject(areaData.islands, lastWasPitfall);
                    }

                    prefab = areaData.islands[selectedIslandID].obj.transform;

                    //Get the amount of child inside the island prefab minus start point and end point (which are the non-spawnable points)
                    endLength = prefab.childCount - 2;

                    // The island must not run past the goal. With steps 20 and curStepsSpawned 18,
                    // a 3-sub-island prefab covers 18..20 and fits (21 <= 21), while a
                    // 4-sub-island prefab is rejected.
                    if (curStepsSpawned + endLength <= steps + 1)
                    {
                        foundSuitableTerrain = true;
                    }

                    loopCount++;
                }
                while (!foundSuitableTerrain && loopCount < maxLoop);
                
                // After 300 failed random tries, takes the first prefab in array order that fits.
                if(!foundSuitableTerrain)
                {
                    for(int i = 0; i < areaData.islands.Length; i++)
                    {
                        prefab = areaData.islands[i].obj.transform;
                        endLength = prefab.childCount - 2;

                        if (curStepsSpawned + endLength <= steps + 1)
                        {
                            foundSuitableTerrain = true;
                            selectedIslandID = i;
                            break;
                        }
                        else if(i == areaData.islands.Length - 1)
                        {
                            Debug.LogError("No suitable island found!");
                        }
                    }
                }
            }

            // Spawns far away first. Then the prefab is shifted by the gap between its Start Point
            // and the target x. For example, a Start Point at 10005 and a target at 3 give a shift
            // of -10002.
            Transform islandParent = Instantiate(prefab, new Vector3(9999f, prefab.position.y, 0f),
                Quaternion.identity, transform);

            float startPointX = islandParent.Find("Start Point").position.x;
            float spawnPointX = 0f;

            if (curStepsSpawned <= 0 || (PlayerPrefs.HasKey("TerrainGenerator_HasCheckpoint") && curStepsSpawned == lastSteps))
            {
                spawnPointX = spawnPointStart.position.x;
            }
            else
            {
                spawnPointX = lastSpawnedEndPoint.position.x;
            }

            float difference = spawnPointX - startPointX;

            islandParent.position = new Vector3(islandParent.position.x + difference, islandParent.position.y, islandParent.position.z);

            lastSpawnedEndPoint = islandParent.Find("End Point");

            int counter = 0;

            foreach(Transform child in islandParent)
            {
                if(child.name != "Start Point" && child.name != "End Point")
                {
                    SubIslandManager man = child.GetComponent<SubIslandManager>();

                    AreaData.SubIslandContent content = AreaData.SubIslandContent.Empty;

                    if(!lastWasPitfall)
                    {
                        // Goal wins over checkpoint. Checkpoints are skipped in endless mode on a
                        // completed area. Steps up to the resume checkpoint stay empty, but the
                        // checkpoint step itself still gets checkpoint content first.
                        if (curStepsSpawned + counter == steps)
                        {
                            content = AreaData.SubIslandContent.Goal;
                        }
                        else if(
                            areaData.checkpointSteps.Contains(curStepsSpawned + counter)
                            && !hasCompletedArea)
                        {
                            content = AreaData.SubIslandContent.Checkpoint;
                        }
                        else if(curStepsSpawned + counter <= lastSteps + lastSubIsland)
                        {
                            content = AreaData.SubIslandContent.Empty;
                        }
                        else
                        {
                            content = areaData.GetRandomContent(lastWasPitfall);
                        }
                    }
                    else if(curStepsSpawned + counter <= lastSteps + lastSubIsland)
                    {
                        content = AreaData.SubIslandContent.Empty;
                    }
                    else
                    {
                        content = areaData.GetRandomContent(lastWasPitfall);
                    }

                    // A trampoline is removed if its skip would land too near the end. With steps
                    // 20 and a skip of 3, step 16 gives 19 > 18 and becomes Empty.
                    if (content == AreaData.SubIslandContent.Trampoline && (curStepsSpawned + counter + trampolineManager.GetSkipSteps() > (steps - 2)))
                    {
                        content = AreaData.SubIslandContent.Empty;
                    }

                    man.Generate(curStepsSpawned + counter, selectedIslandID, counter, areaData, content, lastWasPitfall,
                        content == AreaData.SubIslandContent.Trampoline ? man.gameObject.GetHashCode().ToString() : string.Empty);

                    // Matches the resume sub-island, or step 0 on sub-island 0 without a
                    // checkpoint. Its position becomes the start position sent out in
                    // OnFirstGenerationDone.
                    if (!lastWasPitfall && curStepsSpawned + counter == lastSteps + lastSubIsland && counter == lastSubIsland)
                    {
                        startingPos = child.position;

                        if (!PlayerPrefs.HasKey("TerrainGenerator_HasCheckpoint"))
                        {
                            lastIsland = selectedIslandID;
                        }
                    }

                    counter++;
                }
            }

            // Pitfalls and islands strictly alternate.
            lastWasPitfall = !lastWasPitfall;

            curStepsSpawned += endLength;

            // Once the goal step is covered, this fires after each spawn, including the closing
            // pitfall.
            if(curStepsSpawned >= steps + 1 && OnLastIslandSpawn != null)
            {
                OnLastIslandSpawn.Invoke();
            }
        }

        if(first)
        {
            // Checkpoint-specific placement applies only to the first build. Later extensions
            // chain from End Points as usual.
            PlayerPrefs.DeleteKey("TerrainGenerator_HasCheckpoint");
        }
    }
}
