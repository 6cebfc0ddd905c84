/*
 * Gates a single checkpoint purchase with two PlayerPrefs keys. Passing a checkpoint sets the
 * can-purchase key, Purchase sets the owned key and raises OnPurchase, and a goal pass or the
 * first terrain generation runs the reset.
 */
using UnityEngine;
using MEC;
public class CheckpointPowerup : MonoBehaviour
{
    public delegate void OnPurchaseEvent();
    public static OnPurchaseEvent OnPurchase;

    void Awake()
    {
        LandingCheckpointChecker.OnCheckpointPass += CanPurchase;
        LandingGoalChecker.OnGoalPass += ResetPurchase;
        TerrainGenerator.OnFirstGenerationDone += ResetPurchase;
    }

    public void Purchase()
    {
        // Refuses if the checkpoint is already owned or if no checkpoint has been passed since the
        // last reset.
        if(PlayerPrefs.HasKey("PowerUp_Checkpoint") || !PlayerPrefs.HasKey("Checkpoint_CanPurchase"))
        {
            return;
        }

        PlayerPrefs.SetInt("PowerUp_Checkpoint", 0);

        if (OnPurchase != null)
        {
            OnPurchase();
        }
    }

    void CanPurchase(int a, int b, int c)
    {
        PlayerPrefs.SetInt("Checkpoint_CanPurchase", 0);
    }

    void ResetPurchase(Vector3 a)
    {
        ResetPurchase();
    }

    void ResetPurchase()
    {
        // Clears only one key per call: an owned purchase is dropped while the can-purchase key
        // stays set.
        if (PlayerPrefs.HasKey("PowerUp_Checkpoint"))
        {
            PlayerPrefs.DeleteKey("PowerUp_Checkpoint");
        }
        else
        {
            PlayerPrefs.DeleteKey("Checkpoint_CanPurchase");
        }
    }
}
