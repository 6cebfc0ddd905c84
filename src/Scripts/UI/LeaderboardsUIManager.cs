/*
 * Pages through local leaderboards, one for each entry in leaderboardPageKey, and fills the
 * topScore rows from PlayerPrefs. Navigate clamps the page index and redraws. UpdateUI dims and
 * disables back on the first page and next on the last. Prepare resets to the first page and needs
 * Awake to have found DogeParty for the party size.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardsUIManager : MonoBehaviour
{
    public Button back;
    public Button next;
    public TMP_Text leaderboardTitle;

    [Space(10)]
    public string[] leaderboardPageKey;
    int curKey;

    [Space(10)]
    public LeaderboardInfoUI[] topScore;

    DogeParty dogeParty;

    private void Awake()
    {
        dogeParty = GameObject.Find("Game Scripts").GetComponent<DogeParty>();
    }

    public void Prepare()
    {
        curKey = 0;
        UpdateUI();
    }

    void UpdateUI()
    {
        leaderboardTitle.text = leaderboardPageKey[curKey];
        if(curKey <= 0)
        {
            back.interactable = false;
            back.image.color = new Color(1, 1, 1, 0.5f);
        }
        else
        {
            back.interactable = true;
            back.image.color = new Color(1, 1, 1, 1);
        }
        if(curKey >= leaderboardPageKey.Length - 1)
        {
            next.interactable = false;
            next.image.color = new Color(1, 1, 1, 0.5f);
        }
        else
        {
            next.interactable = true;
            next.image.color = new Color(1, 1, 1, 1);
        }
        for(int i = 0; i < topScore.Length; i++)
        {
            string rank = "#" + (i + 1);
            Sprite[] partyIcon = new Sprite[dogeParty.GetMaxMembers()];
            // Keys follow HighScore_<page>_<rank index> and HighScore_<page>_<rank
            // index>_Party_<slot>, with -1 standing for a missing score or an empty slot.
            int highScore = PlayerPrefs.GetInt("HighScore_" + leaderboardPageKey[curKey] + "_" + i, -1);
            for(int j = 0; j < partyIcon.Length; j++)
            {
                int dogeIndex = PlayerPrefs.GetInt("HighScore_" + leaderboardPageKey[curKey] + "_" + i + "_Party_" + j, -1);
                // A stored index is used directly into dogeList, so it must lie within that list.
                partyIcon[j] = (dogeIndex > -1) ? DogeDataManager.i.dogeList[dogeIndex].icon : null;
            }

            // Ranks without a saved score show the placeholder row.
            if(highScore <= -1)
            {
                topScore[i].Setup();
            }
            else
            {
                topScore[i].Setup(rank, partyIcon, highScore);
            }
        }
    }

    public void Navigate(int step)
    {
        // Example: with three pages and the view on page 2, a step of +1 stays at 2.
        curKey = Mathf.Clamp(curKey + step, 0, leaderboardPageKey.Length - 1);
        UpdateUI();
    }
}
