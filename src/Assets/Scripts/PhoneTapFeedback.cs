/*
 * Whenever the generic button sound fires, spawns a tap-effect prefab under a feedback canvas at
 * the newest live touch, or else at the mouse position. The handler is subscribed in Awake and
 * removed on destroy.
 */
using UnityEngine;

public class PhoneTapFeedback : MonoBehaviour
{
    public GameObject tapObject;
    public Canvas feedbackCanvas;
    public Camera cam;

    private void Awake()
    {
        SoundManager.OnGenericButtonSound += Tap;
    }

    private void OnDestroy()
    {
        SoundManager.OnGenericButtonSound -= Tap;
    }

    public void Tap()
    {
        Vector3 pos = Input.mousePosition;

        // Uses the last touch unless it has ended or been canceled; otherwise the mouse position
        // stays.
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(Input.touchCount - 1).phase != TouchPhase.Ended)
            {
                if (Input.GetTouch(Input.touchCount - 1).phase != TouchPhase.Canceled)
                {
                    pos = new Vector3(Input.GetTouch(Input.touchCount - 1).position.x, Input.GetTouch(Input.touchCount - 1).position.y, 0);
                }
            }
        }

        Instantiate(tapObject, pos, tapObject.transform.rotation, feedbackCanvas.transform);
    }
}
