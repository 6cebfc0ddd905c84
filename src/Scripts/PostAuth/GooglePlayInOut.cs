/*
 * Shows or hides the Google Play icon in response to game events, opens and closes its panel, and
 * signs in or out through PlayGamesPlatform. Awake looks up the canvas named "Start Canvas" and
 * subscribes to static events. UpdateUI shows the icon only while that canvas is enabled.
 */
using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.UI;

public class GooglePlayInOut : MonoBehaviour
{
    public static GooglePlayInOut i;
    public GameObject icon;
    public GameObject panel;

    Canvas start;
    public static event System.Action OnMenuOpen;
    void Awake()
    {
        i = this;
        start = GameObject.Find("Start Canvas").GetComponent<Canvas>();
        ToHigherLower.OnToHigherLower += HideUI;
        BackToGame.OnBackToGame += ShowUI;
        GameStateManager.OnStartStart += UpdateUI;
        GameStateManager.OnGameInGame += HideUI;
        GameStateManager.OnGameNotInGame += ShowUI;
        GameStateManager.OnMenuChange += UpdateUI;
    }

    void ShowUI()
    {
        icon.SetActive(true);
    }

    void HideUI()
    {
        icon.SetActive(false);
    }

    void UpdateUI(string a)
    {
        UpdateUI();
    }

    void UpdateUI()
    {
        if (start.enabled)
            icon.SetActive(true);
        else
            icon.SetActive(false);
    }

    public void GooglePlayMenu()
    {
        panel.SetActive(true);
        OnMenuOpen?.Invoke();
    }

    public void Close()
    {
        panel.SetActive(false);
    }

    public void SignIn()
    {
        // Signing in here only activates the platform and then closes the panel.
        PlayGamesPlatform.Activate();
        Close();
    }

    public void SignOut()
    {
        PlayGamesPlatform.Instance.SignOut();
        Close();
    }
}
