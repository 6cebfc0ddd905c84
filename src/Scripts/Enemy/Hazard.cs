/*
 * Raises the static OnHit event when the player's trigger enters, and can destroy itself
 * afterward.
 */
using UnityEngine;

public class Hazard : MonoBehaviour {
	public static OnHitEvent OnHit;
	public delegate void OnHitEvent ();

	public bool destroyWhenHit = false;

	void OnTriggerEnter2D (Collider2D hit) {
		if (hit.tag == "Player" && hit.isTrigger) {
			if (OnHit != null) {
				OnHit ();
			}
			if (destroyWhenHit) {
				Destroy (gameObject);
			}
		}
	}
}
