/*
 * Pages through StatisticsManager.i.achievementData, showing one entry per AchievementBox slot.
 * Start computes the page count. Navigate moves the page and its first entry index, then UpdateUI
 * fills the slots, hides slots past the data and dims the back and next buttons at either end.
 * Prepare redraws the current page.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;


public class AchievementsUIManager : MonoBehaviour
{
    int curPage = 1;
    int maxPage;

    public Button back;
    public Button next;
    public TMP_Text pageNumber;

    int curAchievement;
    int maxAchievement;

    [Space(10)]
    public AchievementBox[] achievementList;
    private int[] achievementIndex;

    void Start()
    {
        maxAchievement = StatisticsManager.i.achievementData.Length;

        // For example, 10 achievements in 4 slots gives ceil(2.5) = 3 pages.
        maxPage = Mathf.CeilToInt((float)maxAchievement / achievementList.Length);
    }

    public void Prepare()
    {   
        UpdateUI();
    }

    private void UpdateUI()
    {
        if(curPage <= 1)
        {
            back.interactable = false;
            back.image.color = new Color(1,1,1,0.5f);
        }
        else
        {
            back.interactable = true;
            back.image.color = new Color(1,1,1,1f);
        }

        if(curPage >= maxPage)
        {
            next.interactable = false;
            next.image.color = new Color(1,1,1,0.5f);
        }
        else
        {
            next.interactable = true;
            next.image.color = new Color(1,1,1,1f);
        }

        pageNumber.text = curPage + "/" + maxPage;

        int count = curAchievement;
        int indexCount = 0;

        // Walks one slot per box from the page's first index. Using the example above, page 3
        // starts at 8, fills entries 8 and 9, and hides the last two boxes.
        while(count < curAchievement + achievementList.Length)
        {
            if(count >= StatisticsManager.i.achievementData.Length)
            {
                achievementList[indexCount].boxObject.SetActive(false);
            }
            else
            {
                StatisticCheckData achievement = StatisticsManager.i.achievementData[count];

                achievementList[indexCount].name.text = achievement.name;
                achievementList[indexCount].description.text = achievement.description;

                //only if completed
                if (achievement.IsDone())
                {
                    achievementList[indexCount].done.SetActive(true);
                    achievementList[indexCount].progress.text = string.Empty;
                }
                else
                {
                    achievementList[indexCount].done.SetActive(false);
                    achievementList[indexCount].progress.text = achievement.GetProgressToString(false);
                }

                achievementList[indexCount].boxObject.SetActive(true);
            }

            count++;
            indexCount++;
        }
    }

    public void Navigate(int step)
    {
        curPage = Mathf.Clamp(curPage + step, 1, maxPage);

        // The page's first entry index, clamped to the last valid entry.
        curAchievement = Mathf.Clamp((curPage - 1) * (achievementList.Length),0,maxAchievement-1);

        UpdateUI();
    }
}
