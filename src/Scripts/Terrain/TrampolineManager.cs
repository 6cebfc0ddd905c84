// Holds how many steps a trampoline skips, for TerrainGenerator (set in the scene).
using UnityEngine;

public class TrampolineManager : MonoBehaviour
{
    public int skipSteps;

    public int GetSkipSteps()
    {
        return skipSteps;
    }
}
