/*
 * Switches the scene to another view: it swaps the active camera, points the background canvas at
 * the new one, hides every begin object, shows go, then raises OnToHigherLower for listeners.
 */
using UnityEngine;

public class ToHigherLower : MonoBehaviour
{
    public delegate void OnToHigherLowerEvent();
    public static event OnToHigherLowerEvent OnToHigherLower;

    public GameObject go;
    public GameObject[] begin;
    public Camera offCam;
    public Camera onCam;
    public Canvas bgCanvas;

    public void Go()
    {
        offCam.enabled = false;
        onCam.enabled = true;
        bgCanvas.worldCamera = onCam;
        for (int i = 0; i < begin.Length; i++)
        {
            begin[i].SetActive(false);
        }
        go.SetActive(true);
        if (OnToHigherLower != null)
            OnToHigherLower();
    }
}
