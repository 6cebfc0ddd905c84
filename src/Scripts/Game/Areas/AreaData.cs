using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// chanceAmt is a relative weight. Entries are compared only against the sum of their list.
/// </summary>
[Serializable]
public class SpawnObject
{
    public GameObject obj;
    [Range(0, 100)]
    public int chanceAmt;
    public bool canBeInPitfall;
    public bool cannotBeInSmallSubIsland;
}


public class AreaData : ScriptableObject
{
    public enum SubIslandContent { Empty, Element, Trampoline, Checkpoint, Goal }


    [Header("General")]
    public int price;
    public Sprite preview;
    public bool eventArea;
    public bool endlessEvent;
    

    [Header("Rewards")]
    public DogeData charaUnlockReward;
    public int endCoinReward;
    public Sprite endRewardIcon;


    [Header("Settings")]
    public int steps;
    public Sprite background;
    public Sprite foreground;
    public SpawnObject[] backgroundElements;
    public Vector2 backgroundMargin;


    [Header("Screenshot")]
    public Sprite ss_bgLeft;
    public Sprite ss_bgRight;
    public Sprite ss_bgLand;


    //Island contents
    public SpawnObject[] islands;
    public SpawnObject[] pitfalls;


    [Header("Sub Island Contents")]
    [Range(0, 100)]
    public int emptyChance;
    [Range(0, 100)]
    public int elementChance;
    [Range(0, 100)]
    public int trampolineChance;
    public SpawnObject[] trampolines;
    [Range(0, 100)]
    public int eyecandyChance;
    public SpawnObject[] eyecandies;

    [Header("Sub Island Elements")]
    [Range(0, 100)]
    public int enemyChance;
    public SpawnObject[] enemies;
    [Range(0, 100)]
    public int hazardChance;
    public SpawnObject[] hazards;
    [Range(0, 100)]
    public int collectibleChance;
    public SpawnObject[] collectibles;
    public SpawnObject[] goals;
    public SpawnObject[] checkpoints;
    public Sprite[] checkpointIcons;

    [Header("Islands")]
    public List<int> checkpointSteps = new List<int>();


    /// <summary>
    /// Builds cumulative bounds whose indices map to the enum order Empty, Element, Trampoline, so
    /// Checkpoint and Goal are never returned. Example: 20/50/30 gives [20, 70, 100], and rand 65
    /// picks Element. Pitfalls drop the trampoline bound.
    /// </summary>
    public SubIslandContent GetRandomContent(bool isPitfall)
    {
        int chanceHolder = 0;

        //List to hold chance floats
        List<int> chanceList = new List<int>();


        //Get empty island chance
        chanceHolder += emptyChance;
        chanceList.Add(chanceHolder);

        //Get element chance
        chanceHolder += elementChance;
        chanceList.Add(chanceHolder);

        //Get trampoline chance
        if (!isPitfall) //Only allow trampoline on non-pitfalls
        {
            chanceHolder += trampolineChance;
            chanceList.Add(chanceHolder);
        }

        //Get random by doing cumulative chance
        SubIslandContent retValue = SubIslandContent.Empty;

        // The int overload excludes the max. When every chance is 0 this returns 0, nothing
        // exceeds it, and Empty is returned.
        int rand = UnityEngine.Random.Range(0, chanceHolder);

        for(int i = 0; i < chanceList.Count; i++) //Loop through the cumulative chances
        {
            if(chanceList[i] > rand)
            {
                retValue = (SubIslandContent)i;
                break;
            }
        }





        return retValue;
    }

    /// <summary>
    /// Returns an index into objects, or -1 when no entry with a positive weight is allowed. An
    /// empty array also gives -1.
    /// </summary>
    public int GetRandomObject(SpawnObject[] objects, bool isPitfall)
    {
        int chanceHolder = 0;

        //List to hold chance floats
        int[] chanceList = new int[objects.Length];

        /*For each object, add chance to chanceHolder to create cumulative chance
        * ex. 
        * Closed Chest chance = 10.0, Open Chest chance = 5.0, Key chance = 2.0
        * Closed Chest = 10.0
        * Open Chest = 15.0
        * Key = 17.0
        */
        for (int i = 0; i < chanceList.Length; i++)
        {
            chanceHolder += objects[i].chanceAmt;

            chanceList[i] = chanceHolder;
        }


        int retValue = -1;
        bool retValueSet = false;

        int rand;

        do
        {
            rand = UnityEngine.Random.Range(0, chanceHolder);
            for (int i = 0; i < chanceList.Length; i++) //Loop through the cumulative chances
            {
                // Every later cumulative bound is also above rand. A hit on an entry not allowed
                // in a pitfall therefore falls through to the next allowed entry, and a redraw
                // only happens when none follows.
                if (chanceList[i] > rand)
                {
                    if (!isPitfall || (isPitfall && objects[i].canBeInPitfall)) //If there is a room to be put inside the pitfall
                    {
                        retValue = i;
                        retValueSet = true;
                        break;
                    }
                }
            }

        } while (!retValueSet && System.Array.Exists(objects, o => o.chanceAmt > 0 && (!isPitfall || o.canBeInPitfall)));


        if (retValue == -1)
            Debug.LogError("No random object picked?!");

        return retValue;
    }

    /// <summary>
    /// Example: 80/10/10 gives bounds [80, 90, 100]. When all three chances are 0, rand is 0, no
    /// branch matches, and null is returned.
    /// </summary>
    public SpawnObject GetRandomElementObject(bool isPitfall)
    {
        int chunkyChance = 0;

        //List to hold chance floats
        int[] chunkyChanceList = new int[3];



        /*  Calculate chance of element type
        * ex. Enemy Chance = 80, Hazard Chance = 10, Collectible Chance = 10
        * ChunkyChance = 80 -> 70
        * ChunkyChance = 90 -> 80
        * ChunkyChance = 100 -> 90
        */

        //Calculate chance of element spawn
        chunkyChance += enemyChance;
        chunkyChanceList[0] = chunkyChance;

        chunkyChance += hazardChance;
        chunkyChanceList[1] = chunkyChance;

        chunkyChance += collectibleChance;
        chunkyChanceList[2] = chunkyChance;

        //Get random by doing cumulative chance
        int rand = UnityEngine.Random.Range(0, chunkyChance);

        SpawnObject retObject = null;

        if (rand < chunkyChanceList[0])
        {
            retObject = enemies[GetRandomObject(enemies, isPitfall)];
        }
        else if (rand < chunkyChanceList[1])
        {
            retObject = hazards[GetRandomObject(hazards, isPitfall)];
        }
        else if (rand < chunkyChanceList[2])
        {
            retObject = collectibles[GetRandomObject(collectibles, isPitfall)];
        }


        return retObject;
    }

    /// <summary>
    /// Returns the 1-based position of step in checkpointSteps, or 0 when step is not a checkpoint.
    /// With duplicates the first match wins.
    /// </summary>
    public int GetCheckpointNumber(int step)
    {
        for(int i = 0; i < checkpointSteps.Count; i++)
        {
            if (checkpointSteps[i] == step)
                return i + 1;
        }

        return 0;
    }
}
