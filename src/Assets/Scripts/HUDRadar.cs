/*
 * Draws a square radar in the top-right corner. Each LateUpdate it rebuilds the icon list through
 * AIManager around the player's ship within the current range, and OnGUI places each icon by its
 * fractional X and Y. Size and range are three-step static settings, clamped to 1 to 3, saved to
 * PlayerPrefs whenever they are set and loaded in Awake with a default of 2.
 */
using UnityEngine;
using System.Collections.Generic;

public class HUDRadar : MonoBehaviour {

	private List<RadarIcon> AllIcons = new List<RadarIcon>();

	protected static int _radarSize = 2;
	protected static float _radarSizeMod = 0.2f;
	protected static float _radarRange = 2000;
	protected static int _radarRangeType = 2;

	public static int RadarRange {
		get {
			return (int)_radarRange;
		}
	}

	public static int RadarRangeType {
		get {
			return _radarRangeType;
		}
		set {
			// Out-of-range input is clamped, e.g. 5 becomes 3, which gives a range of 3000.
			_radarRangeType = Mathf.Clamp(value,1,3);
			switch (_radarRangeType) {
			case 1 :
				_radarRange = 1000;
				break;
			case 2:
				_radarRange = 2000;
				break;
			case 3:
				_radarRange = 3000;
				break;
			}
			PlayerPrefs.SetInt("RADARRANGE",_radarRangeType);
		}
	}

	public static int RadarSize {
		get {
			return _radarSize;
		}
		set {
			// The size step picks the fraction of screen width the radar uses; step 2 gives 0.2.
			_radarSize = Mathf.Clamp(value,1,3);
			switch(_radarSize) {
			case 1 : _radarSizeMod = 0.1f;
				break;
			case 2: _radarSizeMod = 0.2f;
				break;
			case 3: _radarSizeMod = 0.3f;
				break;
			}
			PlayerPrefs.SetInt("RADARSIZE",_radarSize);
		}
	}

	private void Awake() {
		RadarSize = PlayerPrefs.GetInt("RADARSIZE",2);
		RadarRangeType = PlayerPrefs.GetInt("RADARRANGE",2);
	}

	/// <summary>
	/// X and Y are read as 0 to 1 fractions of the radar box; IconID is not read here.
	/// </summary>
	public struct RadarIcon {
		public string Text;
		public int IconID;
		public float X;
		public float Y;
		public Color IconColor;
	}

	private void LateUpdate() {
		AllIcons.Clear();

		AIManager.FillRadarInfo(AllIcons,ShipController.Instance.MyShip,_radarRange);
	}

	void OnGUI() {
		Color oldColor = GUI.color;


		// On a 1000-pixel-wide screen at size 2, the box is 200 by 200 starting at x 800.
		float posX = Screen.width * (1 - _radarSizeMod);
		float posY = 0;
		float width = Screen.width * _radarSizeMod;
		float height = width;
		GUI.BeginGroup(new Rect(posX,posY,width,height),GUI.skin.box);
		foreach(var ri in AllIcons) {
			GUI.color = ri.IconColor;
			if (!string.IsNullOrEmpty(ri.Text)) {
				// Y is flipped so larger values sit higher, and 10 pixels are reserved so an icon
				// at 1 stays inside: with height 200, Y 0 puts the label top at 190.
				GUI.Label(new Rect((width-10) * ri.X , height - 10 -(height-10)*(ri.Y) , 20 , 20) , ri.Text );
			}
			else {
				GUI.Label(new Rect((width-10) * ri.X , height - 10 -(height-10)*(ri.Y) , 20 , 20) ,"ID" );
			}
		}
		GUI.EndGroup();
		// Restores the color so later GUI drawing isn't tinted by the last icon.
		GUI.color = oldColor;
	}

}
