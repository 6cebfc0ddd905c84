/*
 * Shows one of four button groups at a time and toggles the card number texts through a round.
 * OnEnable and the controller's static OnClaim event return to the start group with the other
 * card's number hidden; StartBetting reveals the player's number and the bet buttons; BetResult
 * reveals the other card and the won or lost group.
 */
using TMPro;
using UnityEngine;

public class HigherLowerGameTween : MonoBehaviour
{
    public static HigherLowerGameTween Instance;

    public TMP_Text[] playerCardNumber;
    public TMP_Text[] enemyCardNumber;

    public GameObject[] startButtons;
    public GameObject[] betButtons;
    public GameObject[] wonButtons;
    public GameObject[] lostButtons;

    void Awake()
    {
        Instance = this;
        HigherLowerGameController.OnClaim += ShowStartButtons;
    }

    void OnDestroy()
    {
        // OnClaim is static, so it must be unsubscribed here or it keeps calling a destroyed
        // instance.
        HigherLowerGameController.OnClaim -= ShowStartButtons;
    }

    void OnEnable()
    {
        ShowNumbers(enemyCardNumber, false);
        ShowStartButtons();
    }

    void ShowStartButtons()
    {
        ShowButtons(startButtons);
    }

    public void StartBetting()
    {
        ShowNumbers(playerCardNumber, true);
        ShowNumbers(enemyCardNumber, false);
        ShowButtons(betButtons);
    }

    public void BetResult(bool won)
    {
        ShowNumbers(enemyCardNumber, true);
        ShowButtons(won ? wonButtons : lostButtons);
    }

    void ShowNumbers(TMP_Text[] numbers, bool show)
    {
        foreach (TMP_Text number in numbers)
        {
            number.enabled = show;
        }
    }

    void ShowButtons(GameObject[] shown)
    {
        foreach (GameObject[] buttons in new GameObject[][] { startButtons, betButtons, wonButtons, lostButtons })
        {
            foreach (GameObject button in buttons)
            {
                // A group is shown only when it is the same array as shown, so a null argument
                // hides every group.
                button.SetActive(buttons == shown);
            }
        }
    }
}
