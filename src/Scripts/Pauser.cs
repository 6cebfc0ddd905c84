/*
 * Controls pausing. While pausing is not allowed, the pause button's image is dimmed to 30% alpha.
 * TogglePause flips Time.timeScale between 0 and 1 and shows the popup only while paused.
 * Game-state, jump and Lakitu events switch the allowance, and any switch between in-game and not
 * in-game hides the popup and restores normal time.
 */
using UnityEngine;

public class Pauser : MonoBehaviour {
    public static Pauser i;

    private UnityEngine.UI.Image img;
    
    public Canvas pausePopup;

    private bool canPause;

    private void Awake() {
        i = this;
        
        img = GetComponent<UnityEngine.UI.Image>();
        
        GameStateManager.OnGameInGame += HidePopup;
        GameStateManager.OnGameNotInGame += HidePopup;
        GameStateManager.OnGameInGame += CanPause;
        GameStateManager.OnGameNotInGame += CannotPause;
        GameStateManager.OnGameEnd += CannotPause;

        JumpInputs.OnJump += CannotPause;
        JumpInputs.OnReallowedJump += CanPause;
        
        Lakitu.OnLakituDone += CanPause;
    }

    private void UpdateButton() {
        if (canPause) {
            img.color = Color.white;
        }
        else {
            img.color = new Color(1, 1, 1, 0.3f);
        }
    }

    public void TogglePause() {
        if (!canPause)
            return;

        Time.timeScale = Time.timeScale > 0 ? 0 : 1;

        if (Time.timeScale <= 0f) {
            pausePopup.enabled = true;
        }
        else {
            pausePopup.enabled = false;
        }
    }

    public void HidePopup() {
        pausePopup.enabled = false;
        Time.timeScale = 1f;
    }
    
    void CanPause() {
        canPause = true;
        UpdateButton();
    }
    /// <summary>
    /// Overload that ignores its float argument so it can subscribe to OnJump.
    /// </summary>
    void CannotPause(float a) {
        CannotPause();
    }
    void CannotPause() {
        canPause = false;
        UpdateButton();
    }
}
