/*
 * Sizes a GUI texture bar to the player's health, 300 pixels wide at full. It finds the
 * ShipController lazily and collapses the bar to zero width while there is none.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour {

	private GUITexture bar;

	private ShipController target;

	/// <summary>
	/// NaN equals nothing, so the first comparison always updates; after that the bar is rewritten
	/// only when HP changes.
	/// </summary>
	private float lastHP = float.NaN;

	void Start() {
		bar = gameObject.guiTexture;
	}

	void Update () {
		if (target==null) target = FindObjectOfType(typeof(ShipController)) as ShipController;
		if (target==null) {
			Rect r = bar.pixelInset;
			r.width = 0;
			bar.pixelInset = r;
			lastHP = float.NaN;
		}
		else if (lastHP!=target.MyShip.MyDamager.HitPoints) {
			lastHP = target.MyShip.MyDamager.HitPoints;
			Rect r = bar.pixelInset;
			// For example, 50 of 100 HP gives a 150-pixel bar.
			r.width = 300 * target.MyShip.MyDamager.HitPoints / target.MyShip.MyDamager.MaxHitPoints;
			bar.pixelInset = r;
		}
	}
}
