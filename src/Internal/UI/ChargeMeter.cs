/*
 * Shows the jump charge with two decimals while charging, and resets to 0 when jumping is allowed
 * again or PlayerTracker reports refocus done.
 */
using UnityEngine;
using TMPro;

public class ChargeMeter : MonoBehaviour
{
    TMP_Text charge;

    void Awake()
    {
        charge = GetComponent<TMP_Text>();

        charge.SetText("Charge: 0");

        JumpInputs.OnCharging += UpdateMeter;
        JumpInputs.OnReallowedJump += Reset;

        PlayerTracker.OnRefocusDone += Reset;
    }

    void Reset()
    {
        charge.SetText("Charge: 0");
    }

    void UpdateMeter(float curCharge)
    {
        charge.SetText("Charge: \n" + curCharge.ToString("F2"));
    }
}
