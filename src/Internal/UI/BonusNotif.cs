/*
 * Shows or hides this notification and its optional icon after menu switches and game ends. A
 * one-time copy shows while "OneTimePhotoReward" is absent and at least three doges are unlocked.
 * A daily copy shows while "GotDailyPhotoSharingReward" is absent.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusNotif : MonoBehaviour
{
    public bool forOneTimeReward;
    public bool forDailyReward;

    public Image rewardIcon;

    private void Awake()
    {
        // The events are static, so the handlers keep running after the object deactivates itself,
        // letting it reappear.
        GameStateManager.OnSwitchMenu += UpdateUI;
        GameStateManager.OnGameEnd += UpdateUI;
    }

    void UpdateUI()
    {
        if ((!PlayerPrefs.HasKey("OneTimePhotoReward")  && forOneTimeReward  && DogeDataManager.i.GetTotalDogeUnlocks() >= 3)
            || 
            (!PlayerPrefs.HasKey("GotDailyPhotoSharingReward")  && forDailyReward))
        {
            gameObject.SetActive(true);
            if (rewardIcon)
                rewardIcon.enabled = true;
        }
        else
        {
            gameObject.SetActive(false);
            if (rewardIcon)
                rewardIcon.enabled = false;
        }
    }
}
