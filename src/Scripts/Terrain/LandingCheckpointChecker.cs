/*
 * Tracks the highest checkpoint step landed on in the current run and announces each new one
 * through OnCheckpointPass. Buying the checkpoint powerup stores that step in PlayerPrefs, and the
 * next game start restores it once and deletes it. Changing area, selecting an area or passing the
 * goal clears it.
 */
using UnityEngine;

public class LandingCheckpointChecker : MonoBehaviour
{
    public delegate void OnCheckpointPassEvent(int step, int islandPrefab, int subIsland);
    public static OnCheckpointPassEvent OnCheckpointPass;

    AreaData areaData;
    /// <summary>
    /// Highest checkpoint step passed so far. Only a larger step can fire the event again.
    /// </summary>
    int pastCheckpoint;

    void Awake()
    {
        AreaManager.OnChangeArea += GetAreaData;
        GameStateManager.OnGameInGame += Initialize;
        LandingJudger.OnSubIslandLanding += CheckpointCheck;
        CheckpointPowerup.OnPurchase += SaveCheckpoint;
        LandingGoalChecker.OnGoalPass += ClearCheckpoint;
        AreaShopUIManager.OnSelectArea += ClearCheckpoint;
    }

    void Initialize()
    {
        if (!PlayerPrefs.HasKey("LandingChecker_SaveCheckpoint"))
        {
            pastCheckpoint = 0;
        }
        else
        {
            pastCheckpoint = PlayerPrefs.GetInt("LandingChecker_SaveCheckpoint");
            // The key is removed right after reading, so a saved checkpoint applies to one game
            // start only.
            PlayerPrefs.DeleteKey("LandingChecker_SaveCheckpoint");
        }
    }

    void GetAreaData(AreaData data)
    {
        areaData = data;
        PlayerPrefs.DeleteKey("LandingChecker_SaveCheckpoint");
    }

    void SaveCheckpoint()
    {
        PlayerPrefs.SetInt("LandingChecker_SaveCheckpoint", pastCheckpoint);
    }

    void ClearCheckpoint()
    {
        PlayerPrefs.DeleteKey("LandingChecker_SaveCheckpoint");
        pastCheckpoint = 0;
    }

    void CheckpointCheck(int step, int islandPrefab, int subIsland)
    {
        // The event fires only for steps listed as checkpoints in the area, above the last one
        // passed, when a listener exists and endless terrain is off. For example, with checkpoints
        // 5 and 10 and pastCheckpoint 5, landing on step 5 again does nothing.
        if(areaData.checkpointSteps.Contains(step) && OnCheckpointPass != null && pastCheckpoint < step && !PlayerPrefs.HasKey("EndlessTerrain"))
        {
            pastCheckpoint = step;
            OnCheckpointPass.Invoke(step, islandPrefab, subIsland);
        }
    }

    void SavingCheckpointArea()
    {
        PlayerPrefs.SetInt("CheckingAllCheckpointsStats", 2);
    }
}
