/*
 * Raises OnGoalPass when a sub-island landing reports the area's goal step.
 */
using UnityEngine;

public class LandingGoalChecker : MonoBehaviour 
{
    public delegate void OnGoalPassEvent();
    public static OnGoalPassEvent OnGoalPass;

    int goalStep = -1;

    void Awake()
    {
        AreaManager.OnChangeArea += GetGoalStep;
        LandingJudger.OnSubIslandLanding += GoalCheck;
    }

    void GetGoalStep(AreaData areaData)
    {
        // In endless mode on an already completed area, the goal step becomes 9999999 so that
        // ordinary landings effectively never match it.
        if (PlayerPrefs.HasKey(areaData.name + "_Completed") && PlayerPrefs.HasKey("EndlessTerrain"))
        {
            goalStep = 9999999;
        }
        else
        {
            goalStep = areaData.steps;
        }
    }

    void GoalCheck(int step, int a, int b)
    {
        if(goalStep == step && OnGoalPass != null)
        {
            OnGoalPass.Invoke();
        }
    }
}
