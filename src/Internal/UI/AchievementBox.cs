/*
 * Serializable group of the UI references for one achievement slot.
 */
using UnityEngine;
using TMPro;

[System.Serializable]
public class AchievementBox
{
    public GameObject boxObject;

    public TMP_Text name;
    public TMP_Text description;
    public TMP_Text progress;

    public GameObject done;
}
