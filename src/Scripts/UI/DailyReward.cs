/*
 * Shows a daily reward button while canClaim is true and otherwise makes it transparent and
 * non-interactable. Claiming adds 30 coins to the saved total, capped at 99999, clears canClaim
 * and raises OnClaimDailyReward. Nothing here sets canClaim to true. The UI refreshes on menu
 * switches and on leaving the game.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyReward : MonoBehaviour
{
    public delegate void OnClaimDailyRewardEvent();
    public static OnClaimDailyRewardEvent OnClaimDailyReward;

    public static DailyReward Instance;
    Button btn;
    public Image btnIcon;

    int rewardAmount = 30;

    public bool canClaim;

    void Awake()
    {
        Instance = this;
        btn = GetComponent<Button>();
        UpdateUI();

        GameStateManager.OnGameNotInGame += UpdateUI;
        GameStateManager.OnSwitchMenu += UpdateUI;
    }

    void UpdateUI()
    {
        if (canClaim)
        {
            btn.interactable = true;
            btn.image.color = new Color(1, 1, 1, 1);
        }
        else
        {
            btn.interactable = false;
            btn.image.color = new Color(1, 1, 1, 0);
        }

        btnIcon.color = btn.image.color;
    }

    public void ClaimDailyReward()
    {
        PlayerPrefs.SetInt("Coins", Mathf.Clamp(PlayerPrefs.GetInt("Coins") + rewardAmount, 0, 99999));
        canClaim = false;

        if(OnClaimDailyReward != null)
        {
            OnClaimDailyReward();
        }

        UpdateUI();
    }
}
