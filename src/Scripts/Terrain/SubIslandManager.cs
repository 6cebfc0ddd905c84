/*
 * Fills one sub-island when TerrainGenerator calls Generate. Awake caches the base height and the
 * children named Content Spawn Point. Generate records the step, prefab and sub-island indices,
 * lifts the island by a random height from its base, and then walks the spawn points in child
 * order. At each point it places the chosen content and may also place eyecandy. For a goal, it
 * sets the reward icon.
 */
using System.Collections.Generic;
using UnityEngine;

public class SubIslandManager : MonoBehaviour
{
    public enum IslandSize
    {
        Normal,
        Small
    }

    public IslandSize size = IslandSize.Normal;

    float origY;

    public Vector2 heightRand;

    List<Transform> contentSpawnPoint = new List<Transform>();

    public int step { get; private set; }
    public int islandPrefab { get; private set; }
    public int subIsland { get; private set; }

    void Awake()
    {
        origY = transform.position.y;

        foreach(Transform child in transform)
        {
            if (child.name == "Content Spawn Point")
            {
                contentSpawnPoint.Add(child);
            }
        }
    }

    public void Generate(int stepNumber, int islandPrefabNum, int subIslandNum, 
        AreaData areaData, AreaData.SubIslandContent content, bool isPitfall, string trampolineEndName)
    {
        step = stepNumber;
        islandPrefab = islandPrefabNum;
        subIsland = subIslandNum;

        float height = Random.Range(heightRand.x, heightRand.y);
        // Offsets from the cached origY rather than the current y, so repeated calls do not
        // accumulate height.
        transform.position = new Vector3(transform.position.x, origY + height, transform.position.z);

        GameObject[] objList = new GameObject[contentSpawnPoint.Count];

        for(int i = 0; i < objList.Length; i++)
        {
            string objName = string.Empty;

            SpawnObject so = null;

            // Element content rolls a separate element for every spawn point. Trampoline, goal and
            // checkpoint go only to the first point, and Empty leaves every point without content.
            if(content == AreaData.SubIslandContent.Element)
            {
                so = areaData.GetRandomElementObject(isPitfall);
            }
            else
            {
                if (i == 0)
                {
                    switch (content)
                    {
                        case AreaData.SubIslandContent.Trampoline:
                            so = areaData.trampolines[areaData.GetRandomObject(areaData.trampolines, isPitfall)];
                            break;
                        case AreaData.SubIslandContent.Goal:
                            so = areaData.goals[areaData.GetRandomObject(areaData.goals, isPitfall)];
                            objName = "Goal";
                            break;
                        case AreaData.SubIslandContent.Checkpoint:
                            so = areaData.checkpoints[areaData.GetRandomObject(areaData.checkpoints, isPitfall)];
                            break;
                    }
                }
            }

            // Content flagged cannotBeInSmallSubIsland is dropped only when this island is Small.
            // Unflagged content is always kept when present.
            objList[i] = (so != null && ((so.cannotBeInSmallSubIsland && size != IslandSize.Small) || !so.cannotBeInSmallSubIsland)) ? so.obj : null;

            if (objList[i] != null)
            {
                Transform islandContent = Instantiate(objList[i], contentSpawnPoint[i].position, 
                    Quaternion.identity, transform).transform;
                if (objName != string.Empty) { islandContent.name = objName + (content == AreaData.SubIslandContent.Trampoline ? trampolineEndName : string.Empty); }

                NonIslandPlatform nip = islandContent.GetComponent<NonIslandPlatform>();

                if (nip)
                {
                    // On a pitfall, the content reports the step before, because the pitfall's
                    // sub-islands share step numbers with the island that follows.
                    nip.step = isPitfall ? step - 1 : step;
                }

                if (objName == "Goal")
                {
                    SpriteRenderer reward = islandContent.GetChild(0).GetComponent<SpriteRenderer>();

                    // Shows the area's end reward icon when no character is rewarded or that
                    // character is already unlocked. Otherwise it shows the character's sprite.
                    // The icon renderer must be the goal's first child.
                    if(areaData.charaUnlockReward == null || PlayerPrefs.HasKey(areaData.charaUnlockReward.name + "_Unlocked"))
                    {
                        reward.sprite = areaData.endRewardIcon;
                    }
                    else
                    {
                        reward.sprite = areaData.charaUnlockReward.sprite;
                    }
                }
            }

            // Rolled separately per spawn point, as a percentage: a chance of 30 passes for 0..29
            // out of 0..99. Eyecandy is never placed on pitfalls and can share a point with
            // content.
            bool spawnEyecandy = Random.Range(0, 100) < areaData.eyecandyChance;

            if (spawnEyecandy && !isPitfall)
            {
                int eyecandyID = areaData.GetRandomObject(areaData.eyecandies, isPitfall);
                Transform eyecandy = Instantiate(areaData.eyecandies[eyecandyID].obj, contentSpawnPoint[i].position,
                    Quaternion.identity, transform).transform;
                // Renaming to the prefab's name drops the "(Clone)" suffix that Instantiate adds.
                eyecandy.name = areaData.eyecandies[eyecandyID].obj.name;
            }

        }
    }
}
