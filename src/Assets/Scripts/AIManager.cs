/*
 * Keeps one shared list of SpaceActors, set up by whichever AIManager ran Awake last, and answers
 * static queries against it. Actors add and remove themselves through Register and UnRegister.
 * FillRadarInfo turns the list into radar icons relative to one actor. GetTarget and
 * GetMissileTarget pick the nearest hostile actor from the list. Before any Awake has run, every
 * static call does nothing or returns false or null.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIManager : MonoBehaviour {

	protected static AIManager instance;

	public static bool Register(SpaceActor ship) {
		if (instance==null) return false;
		// A duplicate is logged and refused, so each actor appears in the list at most once.
		if (instance.AllActors.Contains(ship)) {
			Debug.LogError("Manager already contains ship",ship);
			return false;
		}
		instance.AllActors.Add(ship);
		return true;
	}

	public static bool UnRegister(SpaceActor ship) {
		if (instance==null) return false;
		return instance.AllActors.Remove(ship);
	}

	protected List<SpaceActor> AllActors = new List<SpaceActor>();

	public static void FillRadarInfo(List<HUDRadar.RadarIcon> list , SpaceActor forActor , float range = 2000) {
		if (instance==null) return;

		Transform playerShip = forActor.MyTrans;
		// Maps local offsets into the range -0.5 to 0.5. With range 2000, a ship 1000 units to the
		// player's right gives pos.x 0.25, which becomes icon X 0.75.
		float rangeMod = 1 / (2*range);

		foreach(var ship in instance.AllActors) {
			HUDRadar.RadarIcon icon = new HUDRadar.RadarIcon();

			icon.IconColor = AITools.GetColor(ship.MySide);
			if (ship.RadarIconID != -1) icon.IconID = ship.RadarIconID;
			else {
				// An actor with no icon ID and no text gets no icon at all.
				if (string.IsNullOrEmpty(ship.RadarIconText)) continue;
				icon.Text = ship.RadarIconText;
			}
			if (ship == forActor) {
				icon.X = 0.5f;
				icon.Y = 0.5f;
			}
			else {
				// Local x and z are used, so the radar turns with the player's ship and ignores
				// height.
				Vector3 pos = playerShip.InverseTransformPoint(ship.MyTrans.position) * rangeMod ;
				// Off-range actors that are always on radar are pinned to the radar edge; the
				// others are dropped.
				if (ship.AlwaysOnRadar) {
					icon.X = Mathf.Clamp(pos.x,-0.5f,0.5f)+0.5f;
					icon.Y = Mathf.Clamp(pos.z,-0.5f,0.5f)+0.5f;
				}
				else {
					if (pos.x < -0.5f || pos.x>0.5f || pos.z<-0.5f || pos.z>0.5f) continue;
					icon.X = pos.x+0.5f;
					icon.Y = pos.z+0.5f;
				}
			}
			list.Add(icon);
		}

	}

	public static SpaceActor GetMissileTarget(SpaceActor attacker) {
		return GetTarget(attacker,45); 
	}

	public static SpaceActor GetTarget(SpaceActor attacker,float angle = 0) {
		if (instance==null) return null;

		SpaceActor findable = null;
		// The search starts at the attacker's range, so only hostiles within AttackRange can be
		// picked, and each hit shrinks the limit to the nearest one found so far.
		float lastDistance = attacker.AttackRange;
		for(int i = 0 ; i < instance.AllActors.Count ; i++) {
			SpaceActor ship = instance.AllActors[i];
			if (ship==attacker) continue;
			if (!AITools.IsHostile(attacker.MySide,ship.MySide)) continue;

			Vector3 direction = ship.MyTrans.position-attacker.MyTrans.position;
			
			// Distance is measured to the target's surface by subtracting DetectionSize. Clamping
			// to zero keeps an overlapping target at 0.
			float distance = direction.magnitude-ship.DetectionSize;
			distance = Mathf.Clamp(distance,0,distance);

			if (distance > lastDistance) {
				continue;
			}
			// A nonzero angle also requires the target to lie within that many degrees of the
			// attacker's facing. Missiles use 45.
			if (angle!=0) {
				Quaternion rotTo = Quaternion.LookRotation(direction);
				float angleToTarget = Quaternion.Angle(rotTo,attacker.MyTrans.rotation);
				if (angleToTarget>angle) {
					continue;
				}

			}

			findable = ship;
			lastDistance = distance;
		}
		return findable;
	}

	// Use this for initialization
	void Awake () {
		instance = this;
	}

	void Start() {

	}
	
	// Update is called once per frame
	void Update () {
		// Debug aid: pressing Space logs every registered actor and its side.
		if (Input.GetKeyDown(KeyCode.Space)) {
			foreach(SpaceActor ship in AllActors) {
				Debug.Log(string.Format("Actor {0} Side {1}",ship.name,ship.MySide.ToString()),ship);
			}
		}
	}


}
