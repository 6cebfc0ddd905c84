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

    public string TypeToString()
    {
        string t = string.Empty;

        switch (statisticType)
        {
            case StatisticType.Total:
                t = "Total";
                break;
            case StatisticType.Run:
                t = "Run";
                break;
            case StatisticType.Jump:
                t = "Jump";
                break;
            case StatisticType.AnyArea:
                t = "Area_" + AreaManager.i.GetRandomAreaName(true);
                break;
            case StatisticType.SpecificArea:
                t = "Area_" + typeParam;
                break;
        }

        return t;
    }

    public bool IsDone(string preKey = "")
    {
        if (PlayerPrefs.GetInt(preKey + GetKey(), 0) >= target || PlayerPrefs.HasKey(preKey == string.Empty ? this.name + "_Done" : preKey + this.name + "_Done"))
        {
            return true;
        }

        return false;
    }

    public string GetProgressToString(bool clampCurrent = false, string preKey = "")
    {
        int tempCurUpgrade = PlayerPrefs.GetInt(preKey + GetKey(), 0);

        if (PlayerPrefs.HasKey(preKey == string.Empty ? this.name + "_Done" : preKey + this.name + "_Done"))
        {
            tempCurUpgrade = target;
        }

        if (clampCurrent)
        {
            tempCurUpgrade = Mathf.Clamp(tempCurUpgrade, -target, target);
        }

        return tempCurUpgrade + "/" + target;
    }

    public string GetKey(string preKey = "")
    {
        return preKey + TypeToString() + "_" + category;
    }
}
