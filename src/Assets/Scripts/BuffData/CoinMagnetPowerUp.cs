/*
 * Enables the circle collider when play starts, but only if the coin magnet key is stored in
 * PlayerPrefs, and disables it whenever play ends.
 */
using UnityEngine;
using DG.Tweening;
using MEC;

public class CoinMagnetPowerUp : MonoBehaviour {
	private CircleCollider2D col;
	
	
	void Awake() {
		col = GetComponent<CircleCollider2D>();

		GameStateManager.OnGameInGame += Show;
		GameStateManager.OnGameNotInGame += Hide;
	}

	void Show() {
		if( !PlayerPrefs.HasKey("PowerUp_Coin Magnet") ) return;
		col.enabled = true;
	}

	void Hide() { col.enabled = false; }
}
