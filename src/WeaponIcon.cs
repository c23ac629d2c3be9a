/*
 * Shows the current gun icon, ammo count and shoot-ready tint of the first ShipController found,
 * and hides the icon and text while there is none.
 */
using UnityEngine;

public class WeaponIcon : MonoBehaviour {

	public GUIText text; 
	public Texture2D[] Icons;
	public Color DisabledColor = Color.white, EnabledColor = Color.white;
	
	private GUITexture bar;
	private ShipController target;

	// Use this for initialization
	void Start () {
		

		bar = this.gameObject.guiTexture;
	}
	
	// Update is called once per frame
	void Update () {

		if (target == null) {
		
			// The search repeats every frame until a controller exists.
			target = FindObjectOfType(typeof(ShipController)) as ShipController;
		}

		if (target == null) {
			bar.enabled = false;
			text.enabled = false;
		} else {
			if (!bar.enabled) {
				bar.enabled = true;
			}

			int index = target.GetGunIconIndex;
			// An out-of-range index clears the icon and hides the text but leaves the bar enabled.
			if (index < 0 || index >= Icons.Length) {
				bar.texture = null;
				text.enabled = false;
			} else {
				bar.texture = Icons[index];
				text.enabled = true;
				text.text = target.GetGunAmmo.ToString();
				if (target.CanShoot) {
					bar.color = EnabledColor;
				} else {
					bar.color = DisabledColor;
				}
			}
		}
	}
}
