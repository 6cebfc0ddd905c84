/*
 * Only declares a static, parameterless purchase-done callback for other scripts to subscribe to.
 */
using UnityEngine;

public class InAppsManagerK : MonoBehaviour {
	public delegate void OnPurchaseProcessDoneEvent ();
	public static OnPurchaseProcessDoneEvent OnPurchaseProcessDone;
}
