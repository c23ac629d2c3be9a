/*
 * Shows the player's death status: "GAME OVER!" when the game is over, otherwise the respawn
 * countdown, and blank while alive.
 */
using UnityEngine;

public class InfoText : MonoBehaviour {

	private GUIText text;

	void Update () {
		if (ShipController.Instance.isDeath) {
			if (ShipController.Instance.gameOver) {
				text.text = "GAME OVER!";
			}
			else {
				// The int cast truncates, so 2.7 seconds shows as 2.
				text.text = "Respawning in "+(int)ShipController.Instance.respawnTimer;
			}
		}
		else text.text = string.Empty;
	}

	void Start() {
		text = gameObject.guiText;
	}
}
