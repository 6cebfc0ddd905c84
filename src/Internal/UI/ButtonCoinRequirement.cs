/*
 * Enables its Button only when saved Coins reach coinReq and, when affectedByTries, when
 * "HigherLowerTries" (defaulting to HigherLowerGameController.i.maxTries) is above zero. A
 * disabled button goes to half alpha, and every image in alphaChange copies the button's color.
 * The check reruns on enable, on OnBetUpdate and, unless notHigherLower is set, on bet start or
 * bet end.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonCoinRequirement : MonoBehaviour
{
    public int coinReq;

    [Header("Higher Lower Settings")]
    public bool notHigherLower;
    public bool updateAfterBet;
    public bool affectedByTries;

    [Header("Extra Settings")]
    public Image[] alphaChange;

    Button btn;

    void Awake()
    {
        HigherLowerGameController.OnBetUpdate += UpdateButton;
    }

    void Start()
    {
        if(!notHigherLower)
        {
            if(updateAfterBet)
            {
                HigherLowerGameController.i.OnBetEnd += UpdateButton;
            }
            else
            {
                HigherLowerGameController.i.OnBetStart += UpdateButton;
            }
        }
    }

    void OnEnable()
    {
        if (btn == null)
            btn = GetComponent<Button>();

        UpdateButton();
    }

    void UpdateButton()
    {
        // Fetched lazily because an event can call this before OnEnable has run.
        if (btn == null)
            btn = GetComponent<Button>();

        // For example, with coinReq 100, 150 coins and 0 tries left, an affectedByTries button
        // stays disabled.
        if (PlayerPrefs.GetInt("Coins", 0) >= coinReq &&
            (!affectedByTries || (affectedByTries && PlayerPrefs.GetInt("HigherLowerTries", HigherLowerGameController.i.maxTries) > 0))
            )
        {
            btn.interactable = true;
            btn.image.color = new Color(1, 1, 1, 1f);
        }
        else
        {
            btn.interactable = false;
            btn.image.color = new Color(1, 1, 1, 0.5f);
        }

        //alpha chanel changed via button
        for (int i = 0; i < alphaChange.Length; i++)
        {
            alphaChange[i].color = btn.image.color;
        }
    }
}
