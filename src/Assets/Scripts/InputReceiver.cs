/*
 * Relays pointer presses and releases on this object as the static OnInputDown and OnInputUp
 * events.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class InputReceiver : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler {
    public static event Action OnInputDown;
    public static event Action OnInputUp;
    public void OnPointerClick(PointerEventData eventData) {}

    public void OnPointerDown(PointerEventData eventData) {
        if(OnInputDown != null)
            OnInputDown();
    }

    public void OnPointerUp(PointerEventData eventData) {
        if(OnInputUp != null)
            OnInputUp();
    }

    public void OnPointerEnter(PointerEventData eventData) {
        // Entering counts as a press only while the left mouse button is held or the first touch
        // has just begun, so a press that slides onto the object still starts input.
        if(Input.GetKey(KeyCode.Mouse0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)) {
            if(OnInputDown != null)
                OnInputDown();
        }
    }

    public void OnPointerExit(PointerEventData eventData) {}
}
