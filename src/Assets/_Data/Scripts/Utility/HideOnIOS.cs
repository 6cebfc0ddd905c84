using UnityEngine;

public class HideOnIOS : MonoBehaviour
{
    private void Awake()
    {
#if UNITY_IPHONE
        gameObject.SetActive(false);
#endif
    }
}
