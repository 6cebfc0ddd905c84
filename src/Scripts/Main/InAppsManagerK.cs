// The in-app purchase manager's notice that a purchase was processed (no store is called).
using UnityEngine;

public class InAppsManagerK : MonoBehaviour {
	public delegate void OnPurchaseProcessDoneEvent ();
	public static OnPurchaseProcessDoneEvent OnPurchaseProcessDone;
}
