/*
 * Fills one leaderboard row with name text, party icon images and a score. The no-argument Setup
 * shows a placeholder row with "---", empty icons and 0.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


[System.Serializable]
public class LeaderboardInfoUI
{
    public TMP_Text name;
    public Image[] partyIcon;
    public TMP_Text score;

    public void Setup()
    {
        Setup("---", new Sprite[partyIcon.Length], 0);
    }

    public void Setup(string _name, Sprite[] _partyIcon, int _score)
    {
        name.text = _name;
        for(int i = 0; i < partyIcon.Length; i++)
        {
            partyIcon[i].sprite = _partyIcon[i];
        }
        score.text = _score.ToString("####0");
    }
}
