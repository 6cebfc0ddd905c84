/*
 * Holds the UI references for one mission entry, serializable so they can be assigned in the
 * Inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[System.Serializable]
public class MissionBox
{
    public TMP_Text name;
    public TMP_Text description;
    public TMP_Text reward;
    public TMP_Text progress;
    public Button claim;
    public GameObject done;
}
