/*
 * Returns from an overlay to the game view: it swaps which camera renders, points the background
 * canvas at the new camera, hides each object in begin, shows go, and then raises OnBackToGame.
 */
using UnityEngine;

public class BackToGame : MonoBehaviour
{
    public delegate void OnBackToGameEvent();
    public static OnBackToGameEvent OnBackToGame;

    public GameObject go;
    public GameObject[] begin;
    public Camera offCam;
    public Camera onCam;
    public Canvas bgCanvas;

    public void ToGame()
    {
        offCam.enabled = false;
        onCam.enabled = true;
        bgCanvas.worldCamera = onCam;

        foreach (var a in begin)
            a.SetActive(false);

        go.SetActive(true);

        OnBackToGame?.Invoke();
    }
}
