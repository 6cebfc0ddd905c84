/*
 * Holds the number of sub-island steps a trampoline bounce skips.
 */
using UnityEngine;

public class TrampolineManager : MonoBehaviour
{
    public int skipSteps;

    public int GetSkipSteps()
    {
        return skipSteps;
    }
}
