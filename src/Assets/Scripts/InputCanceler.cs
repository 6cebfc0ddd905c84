/*
 * Shows a faint pointer overlay while a jump is charging. It hides the overlay when play state
 * changes, a member is hit or the jump is made. While enabled, every press, release, enter or exit
 * raises OnInput, which DogeMember uses to cancel its charge squish. Pressing or entering shows
 * the overlay opaque at 1.2 scale; releasing or exiting returns it to faint.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InputCanceler : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler {
    public static event Action OnInput;
    private Image img;

    private void Awake() {
        img = GetComponent<Image>();
        // Starts hidden before any event can show it.
        Hide();

        GameStateManager.OnGameInGame += Hide;
        GameStateManager.OnGameNotInGame += Hide;
        GameStateManager.OnGameEnd += Hide;
        DogeParty.OnDogeHit += Hide;
        JumpInputs.OnStartCharge += FadeShow;
        JumpInputs.OnJump += Hide;
    }

    private void OnDestroy() {
        GameStateManager.OnGameInGame -= Hide;
        GameStateManager.OnGameNotInGame -= Hide;
        GameStateManager.OnGameEnd -= Hide;
        DogeParty.OnDogeHit -= Hide;
        JumpInputs.OnStartCharge -= FadeShow;
        JumpInputs.OnJump -= Hide;
    }

    private void FadeShow() {
        img.color = new Color(1f, 1f, 1f, 0.3f);
        transform.localScale = Vector3.one;
        img.enabled = true;
    }

    private void Show() {
        img.color = new Color(1f, 1f, 1f, 1f);
        transform.localScale = Vector3.one * 1.2f;
        img.enabled = true;
    }

    /// <summary>
    /// These overloads match the hit and jump event signatures; their arguments are ignored.
    /// </summary>
    private void Hide(int dogeID, bool toPrevPos) {
        Hide();
    }
    
    private void Hide(float chargeRatio) {
        Hide();
    }

    private void Hide() {
        img.enabled = false;
        transform.localScale = Vector3.one;
    }

    public void OnPointerClick(PointerEventData eventData) {}

    public void OnPointerDown(PointerEventData eventData) {
        // Pointer events do nothing while the overlay is hidden.
        if(img.enabled) {
            Show();
            if(OnInput != null)
                OnInput();
        }
    }

    public void OnPointerUp(PointerEventData eventData) {
        if(img.enabled) {
            FadeShow();
            if(OnInput != null)
                OnInput();
        }
    }

    public void OnPointerEnter(PointerEventData eventData) {
        if(img.enabled) {
            Show();
            if(OnInput != null)
                OnInput();
        }
    }

    public void OnPointerExit(PointerEventData eventData) {
        if(img.enabled) {
            FadeShow();
            if(OnInput != null)
                OnInput();
        }
    }
}
