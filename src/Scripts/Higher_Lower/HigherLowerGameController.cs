/*
 * Runs a higher-or-lower card minigame. A paid start draws two different card values, the player
 * bets whether their card beats the hidden enemy card, and each correct bet raises a multiplier
 * that scales the payout on claim. Coins, daily tries and best streak persist in PlayerPrefs.
 * StartHigherLowerGame must run before PlayerBet, which reads the values and icon it stored. A
 * lost bet keeps its multiplier so ClaimLosses can pay back part of it after an ad, then hand
 * control to BackToGame.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HigherLowerGameController : MonoBehaviour
{
    public delegate void OnBetLoseEvent();
    public delegate void OnBetWinEvent(int streak);
    public delegate void OnUpdateEvent();
    public delegate void OnClaimEvent();

    public OnUpdateEvent OnBetStart;
    public OnUpdateEvent OnBetEnd;
    public static OnUpdateEvent OnBetUpdate;

    public static OnBetWinEvent OnBetWin;
    public static OnBetLoseEvent OnBetLose;
    public static OnClaimEvent OnClaim;

    public static HigherLowerGameController i;
    public SpriteRenderer PlayerCard;
    public SpriteRenderer EnemyCard;

    public int WinningsMultiplier = 1; //resets per game
    /// <summary>
    /// The multiplier in effect when a bet was lost; sizes the consolation payout and is reset to 1
    /// when a round starts.
    /// </summary>
    int LostMultiplier = 1;

    public int PlayerCardValue;
    public int EnemyCardValue;
    /// <summary>
    /// Icon drawn for the current round; shown on the player card at start and copied onto the
    /// enemy card when the bet resolves.
    /// </summary>
    Sprite cardIcon;
    public ParticleSystem CoinsWin;

    public TextMeshProUGUI MultiplierText;

    public BackToGame loseBetUICloser;

    [Header("Card starting sprites")]
    public Sprite playerCardStart;
    public Sprite enemyCardStart;

    public TextMeshProUGUI descriptionText;
    [TextArea]
    public string origDescription;
    int triesLeft;

    public bool newDay;

    void Awake()
    {
        i = this;
    }

    void OnEnable()
    {
        CoinsWin.Clear();
        WinningsMultiplier = 1;
        LostMultiplier = 1;
        MultiplierText.text = "Next Multiplier: 1";

        PlayerCard.sprite = playerCardStart;
        EnemyCard.sprite = enemyCardStart;

        // Deleting the key makes the read below fall back to maxTries, which refills the daily
        // tries.
        if (newDay)
        {
            PlayerPrefs.DeleteKey("HigherLowerTries");
            newDay = false;
        }

        triesLeft = PlayerPrefs.GetInt("HigherLowerTries", maxTries);
        // Writing the value back stores the default, so later reads agree with what is displayed.
        PlayerPrefs.SetInt("HigherLowerTries", triesLeft);

        descriptionText.text = "Tries left for today: " + triesLeft + "\n\n" + origDescription;
    }

    public int startingBet = 20;
    int maxCardNumber = 12;
    public int maxTries = 10;

    public bool PlayerCardHigher => PlayerCardValue > EnemyCardValue;

    public void PlayerBet(bool Higher)
    {
        OnBetEnd?.Invoke();
        OnBetUpdate?.Invoke();

        EnemyCard.sprite = cardIcon;

        // StartHigherLowerGame never deals equal values, so a bet on lower wins exactly when the
        // player card is strictly lower.
        if (Higher && PlayerCardHigher || (!Higher && !PlayerCardHigher))
        {
            WinningsMultiplier = Mathf.Clamp(WinningsMultiplier + 1, 0, 999);

            // Stores the larger of the current streak and the saved best.
            PlayerPrefs.SetInt("MaxStreak", WinningsMultiplier > PlayerPrefs.GetInt("MaxStreak", 0) ? WinningsMultiplier : PlayerPrefs.GetInt("MaxStreak", 0));
            MultiplierText.text = "Next Multiplier: " + WinningsMultiplier;

            HigherLowerGameTween.Instance.BetResult(true);
            StartCoroutine(DelayASec());

            OnBetWin?.Invoke(WinningsMultiplier);
        }
        else
        {
            // Saved before the reset so ClaimLosses_ToGame can still size its payout.
            LostMultiplier = WinningsMultiplier;
            WinningsMultiplier = 1;

            HigherLowerGameTween.Instance.BetResult(false);
            OnBetLose?.Invoke();
        }
    }

    public void StartHigherLowerGame(bool pay = true)
    {
        OnBetStart?.Invoke();
        OnBetUpdate?.Invoke();

        LostMultiplier = 1;

        if (pay)
        {
            // Returns before dealing when coins are short or no tries remain, though the start and
            // update events have already fired.
            if (PlayerPrefs.GetInt("Coins", 0) < startingBet || PlayerPrefs.GetInt("HigherLowerTries", maxTries) <= 0)
                return;

            PlayerPrefs.SetInt("HigherLowerTries", PlayerPrefs.GetInt("HigherLowerTries", maxTries) - 1);
            PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins", startingBet) - startingBet);
        }

        int minSpawnCards = 5;


        // The range narrows as the streak grows; Range is max-exclusive. Multiplier 1 gives 1..12,
        // multiplier 3 gives Range(3, 11) = 3..10, and from 6 up it is Range(6, 8) = 6 or 7.
        int playerCardValue = Random.Range(
            Mathf.Clamp(WinningsMultiplier, 1, minSpawnCards + 1), 
            maxCardNumber + 1 - Mathf.Clamp(WinningsMultiplier - 1, 0, minSpawnCards));
        int enemyCardValue = Random.Range(1, maxCardNumber + 1);

        // Rerolls until the values differ, which rules out ties.
        while (playerCardValue == enemyCardValue)
            enemyCardValue = Random.Range(1, maxCardNumber + 1);

        SetCardsValue(playerCardValue, enemyCardValue);
    }

    void SetCardsValue(int playerValue, int enemyValue)
    {
        HigherLowerGameTween.Instance.StartBetting();

        cardIcon = DogeDataManager.i.GetRandomDogeData(DogeDataManager.LockType.UnlockedOnly).icon;

        // The enemy card stays blank until PlayerBet reveals it.
        EnemyCard.sprite = null;
        PlayerCard.sprite = cardIcon;

        PlayerCardValue = playerValue;
        EnemyCardValue = enemyValue;

        // A value v is shown as cardNumbers[v-1], so 1 shows "2" and 12 shows "K".
        string[] cardNumbers = new string[13] { "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A" };

        // Each card has two number labels, and both get the same text.
        for (int i = 0; i < 2; i++)
        {
            HigherLowerGameTween.Instance.playerCardNumber[i].text = cardNumbers[playerValue-1];
            HigherLowerGameTween.Instance.enemyCardNumber[i].text = cardNumbers[enemyValue-1];
        }
    }

    IEnumerator DelayASec()
    {
        yield return new WaitForSeconds(1.2f);
        CoinsWin.Play();
    }

    public void ClaimWinnings()
    {
        // With startingBet 20 and multiplier 4, 80 coins are added; the total is capped at 99999.
        int bet = startingBet * WinningsMultiplier;
        PlayerPrefs.SetInt("Coins", Mathf.Clamp(PlayerPrefs.GetInt("Coins", 0) + bet, 0, 99999));

        WinningsMultiplier = 1;


        OnClaim?.Invoke();
    }

    public void ClaimLosses(bool withAd)
    {
        // Removing the handler before adding it keeps one subscription, so repeated calls pay out
        // once per ad.
        APICaller.OnAdDone -= ClaimLosses_ToGame;
        APICaller.OnAdDone += ClaimLosses_ToGame;
        APICaller.OnAdPlay();
    }

    void ClaimLosses_ToGame()
    {
        // Unsubscribing first stops later ads from paying this loss again.
        APICaller.OnAdDone -= ClaimLosses_ToGame;

        OnClaim?.Invoke();

        // A quarter of the lost stake, truncated: 20 × 3 × 0.25 = 15.
        int bet = (int)(startingBet * LostMultiplier * 0.25f);
        PlayerPrefs.SetInt("Coins", Mathf.Clamp(PlayerPrefs.GetInt("Coins", 0) + bet, 0, 99999));

        WinningsMultiplier = 1;
        loseBetUICloser.ToGame();
    }

    public void GoBackYouLoser()
    {
        // Leaves without any payout.
        WinningsMultiplier = 1;
        loseBetUICloser.ToGame();
    }
}
