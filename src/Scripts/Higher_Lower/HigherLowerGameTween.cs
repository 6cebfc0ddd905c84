// Shows the higher-or-lower cards' numbers: the player's while betting, the enemy's on the result.
using TMPro;
using UnityEngine;

public class HigherLowerGameTween : MonoBehaviour
{
    public static HigherLowerGameTween Instance;

    public TMP_Text[] playerCardNumber;
    public TMP_Text[] enemyCardNumber;

    void Awake()
    {
        Instance = this;
    }

    public void StartBetting()
    {
        ShowNumbers(playerCardNumber, true);
        ShowNumbers(enemyCardNumber, false);
    }

    public void BetResult(bool won)
    {
        ShowNumbers(enemyCardNumber, true);
    }

    void ShowNumbers(TMP_Text[] numbers, bool show)
    {
        foreach (TMP_Text number in numbers)
        {
            number.enabled = show;
        }
    }
}
