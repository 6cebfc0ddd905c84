/*
 * Describes one mission or achievement target as an asset and evaluates it against counters stored
 * in PlayerPrefs under the same type_category key that StatisticsManager writes. Completion comes
 * from the stored count reaching target or from a latched name_Done flag, with an optional key
 * prefix for per-copy progress.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Misc/Statistic Check Data")]
public class StatisticCheckData : ScriptableObject
{
    public enum StatisticType
    {
        Total,
        Run,
        Jump,
        AnyArea,
        SpecificArea
    }

    public string id;

    [Space(10)]
    public StatisticType statisticType;

    public int target;

    public int reward;

    [TextArea]
    public string description;

    string typeParam = string.Empty;

    [Tooltip("Use the region names in StatisticsManager.cs for this.")]
    public string category = string.Empty;

    /// <summary>
    /// Gives the type half of the key; AnyArea asks AreaManager.i for an area name on every call.
    /// </summary>
    public string TypeToString()
    {
        string type = string.Empty;

        switch (statisticType)
        {
            case StatisticType.Total:
                type = "Total";
                break;
            case StatisticType.Run:
                type = "Run";
                break;
            case StatisticType.Jump:
                type = "Jump";
                break;
            case StatisticType.AnyArea:
                type = "Area_" + AreaManager.i.GetRandomAreaName(true);
                break;
            case StatisticType.SpecificArea:
                type = "Area_" + typeParam;
                break;
        }

        return type;
    }

    public bool IsDone(string preKey = "")
    {
        // Either condition is enough, so a latched flag keeps the asset done after its counter has
        // been cleared.
        if (PlayerPrefs.GetInt(preKey + GetKey(), 0) >= target || PlayerPrefs.HasKey(preKey == string.Empty ? this.name + "_Done" : preKey + this.name + "_Done"))
        {
            return true;
        }

        return false;
    }

    public string GetProgressToString(bool clampCurrent = false, string preKey = "")
    {
        int curProgress = PlayerPrefs.GetInt(preKey + GetKey(), 0);

        if (PlayerPrefs.HasKey(preKey == string.Empty ? this.name + "_Done" : preKey + this.name + "_Done"))
        {
            curProgress = target;
        }

        if (clampCurrent)
        {
            // Example: target 10 and a stored 13 yields 10/10 when clamped and 13/10 otherwise.
            curProgress = Mathf.Clamp(curProgress, -target, target);
        }

        return curProgress + "/" + target;
    }

    public string GetKey(string preKey = "")
    {
        return preKey + TypeToString() + "_" + category;
    }
}
