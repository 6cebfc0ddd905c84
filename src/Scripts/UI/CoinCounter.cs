/*
 * Shows the player's coin total and keeps it in PlayerPrefs under "Coins". Collectible pickups and
 * goal rewards add to totalCoins, clamped to 0–99999, and save at once. A tagged MEC coroutine,
 * started on entering the game, steps the displayed number one coin at a time toward that total.
 * Leaving the game kills the coroutine and hides the text. GetArea must have run before a goal
 * pass so the reward area is known.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using MEC;

public class CoinCounter : MonoBehaviour
{
    TMP_Text coins;
    int totalCoins;
    string coinFlowTag;
    AreaData area;

    void Awake()
    {
        // The tag is built from the object's hash so KillCoroutines stops only this counter's
        // coroutine.
        coinFlowTag = gameObject.GetHashCode() + "CoinFlow";
        coins = GetComponent<TMP_Text>();
        coins.enabled = false;

        AreaManager.OnChangeArea += GetArea;
        GameStateManager.OnGameInGame += Initialize;
        GameStateManager.OnGameNotInGame += Hide;
        Collectible.OnGetCollectible += UpdateText;
        LandingGoalChecker.OnGoalPass += GetGoalCoins;
    }

    void GetArea(AreaData data)
    {
        area = data;
    }
    
    void Initialize()
    {
        Timing.KillCoroutines(coinFlowTag);
        transform.localScale = Vector3.one;
        totalCoins = PlayerPrefs.GetInt("Coins", 0);
        Timing.RunCoroutine(CoinFlow(), coinFlowTag);
    }

    void UpdateText(int newCoins, int b)
    {
        UpdateText(newCoins);
    }

    public void UpdateText(int newCoins)
    {
        totalCoins = Mathf.Clamp(totalCoins + newCoins, 0, 99999);
        PlayerPrefs.SetInt("Coins", totalCoins);
    }

    void GetGoalCoins()
    {
        // The end-of-area coin reward is paid only when the area unlocks no character or that
        // character is already unlocked.
        if(area.charaUnlockReward == null || PlayerPrefs.HasKey(area.charaUnlockReward.name + "_Unlocked"))
        {
            UpdateText(area.endCoinReward);
        }
    }

    IEnumerator<float> CoinFlow()
    {
        int curCoins = totalCoins;
        int addPerLoop = 1;
        float coinIncTime = 0.001f;

        coins.SetText(curCoins.ToString("#0000"));
        coins.enabled = true;

        while (true)
        {
            while (curCoins != totalCoins)
            {
                int sign = (curCoins > totalCoins) ? -1 : 1;

                curCoins = Mathf.Clamp(curCoins + (addPerLoop * sign), 0, 99999);
                coins.SetText(curCoins.ToString("#0000"));

                yield return Timing.WaitForSeconds(coinIncTime);
            }

            yield return Timing.WaitForSeconds(0.25f);
        }
    }

    void Hide()
    {
        Timing.KillCoroutines(coinFlowTag);
        transform.localScale = Vector3.one;
        coins.SetText(string.Empty);
        coins.enabled = false;
    }
}
