/*
 * Drives an enemy ship every frame. While the ship is dead, a countdown runs; when it expires the
 * ship respawns above its base, or explodes and is removed if the base is gone. While a detector
 * reports something, the ship turns away from it and then holds a short dodge period. Otherwise it
 * re-queries AIManager for a target every 0.5 to 3 seconds, falls back to its base, and turns
 * toward that target at 60 degrees per second while thrusting forward. LateUpdate fires the
 * primary weapon at hostile actors ahead, and Awake's death handler arms the respawn countdown
 * that Update reads.
 */
using UnityEngine;
using System.Runtime.CompilerServices;



public class AIController : MonoBehaviour  {

	protected AISide mySide;
	/// <summary>
	/// Forwards to the ship; it reads as Neutral and ignores writes when there is no ship.
	/// </summary>
	public AISide MySide {
		get {
			if (MyShip != null) return (MyShip.MySide);
			return (AISide.Neutral);
		}
		set {
			if (MyShip != null) MyShip.MySide = value;
		}
	}

	public Ship MyShip;

	private SpaceActor Target;

	public bool isDeath;

	/// <summary>
	/// Starting value in seconds for the countdown; respawnTimer holds the running value.
	/// </summary>
	private float RespawnTimer = 30;
	private float respawnTimer;

	public SpaceActor MyBase;

	private SpaceActor.ActorDelegate ShipDeathInfo;

	private float aiTimer;

	private float TimeToDodge = 1;
	public bool Dodging;
	private float dodgeTimer;
	public Vector3 Raw = Vector3.zero;
	public Vector3 Control = Vector3.zero;

	private void Awake() {
		MyShip = GetComponent<Ship>();
		ShipDeathInfo = delegate(SpaceActor target) {
			isDeath = true;
			PCCamera.Message("Poor enemy just died....");
			respawnTimer = RespawnTimer;
		};
		MyShip.OnDeathInfo += ShipDeathInfo;
	}



	void Start() {
		ResetData(); 
	}

	/// <summary>
	/// Random.Range with ints excludes the maximum, so Ore is 0 to 9, Uranium 0 to 2 and Missile 1
	/// to 2; Upgrade and Health each come with roughly a one-in-ten chance.
	/// </summary>
	private void ResetData() {
		MyShip.MySide = AISide.Red;
		MyShip.PickItem("Ore",Random.Range(0,10));
		MyShip.PickItem("Uranium",Random.Range(0,3));
		MyShip.PickItem("Missile",Random.Range(1,3));
		if (Random.Range(0f,1f)>0.9f) MyShip.PickItem("Upgrade",1);
		if (Random.Range(0f,1f)>0.9f) MyShip.PickItem("Health",1);
	}

	private void CheckForTarget() {
		aiTimer -= Time.deltaTime;
		// Throttles target searches so AIManager is queried only when this timer runs out.
		if (aiTimer>0) return;

		Target = AIManager.GetTarget(MyShip,0);

		aiTimer = Random.Range(0.5f,3);
	}

	private void Respawn() {
		Vector3 pos = MyBase.MyTrans.position;
		// Places the new ship 60 units above the base.
		pos.y += 60;
		MyShip.Respawn( pos , Quaternion.identity );
		isDeath = false;
		MyShip.MissileCount = 5;
		PCCamera.Message("Radar detects new enemy!");

		ResetData();
	}


	// Update is called once per frame
	void Update () {
		// Paused game: no countdowns or steering.
		if (Time.timeScale == 0) return;
		if (MyShip.isDeath) {
			respawnTimer -= Time.deltaTime;
			if (respawnTimer<0) {
				// With no living base to return to, the dead ship is removed instead of respawned.
				if (MyBase==null || MyBase.isDeath) {
					SpawnManager.Spawn("Explosion",MyShip.MyTrans.position,Quaternion.identity);
					Destroy(gameObject);
				}
				else Respawn();
			}
			return;
		}
		MyShip.MoveControl = new Vector3(0,0,1);

		// Dodge: turn to face directly away from the first detector's point, at most 60 degrees
		// per second (2 degrees per frame at 30 fps).
		if (MyShip.CurrentDetectors.Count>0) {
			Vector3 pos = MyShip.MyTrans.position;
			Vector3 point = MyShip.CurrentDetectors[0].Position;
			Vector3 dirToHit = (point-pos).normalized;
			Vector3 target = -dirToHit;
			Quaternion targetRot = Quaternion.RotateTowards(MyShip.MyTrans.rotation,Quaternion.LookRotation(target),60*Time.deltaTime);
			if (float.IsNaN(targetRot.x)) {
				Debug.LogError("Rotation to target damaged",this);
				return;
			}
			MyShip.MyTrans.rotation = targetRot;
			Dodging = true;
			// Keeps the ship in dodge mode for one second after the detectors clear.
			dodgeTimer = TimeToDodge;
			return;
		}
		if (Dodging) {
			dodgeTimer -= Time.deltaTime;
			if (dodgeTimer<0) {
				Dodging = false;
			}
			if (Dodging) return;
		}
			
		MyShip.RotateControl = Vector3.zero;
		CheckForTarget();
		// With no enemy found, the ship heads back to its base.
		if (Target == null) Target = MyBase;
		if (Target == null) {
			// Nothing to fly toward, so thrust is cut.
			MyShip.MoveControl = new Vector3(0,0,0);
			return;
		}

		Vector3 targetVec = Target.MyTrans.position;
		Vector3 dif = (targetVec-MyShip.MyTrans.position);
		if (float.IsNaN(dif.x)) {
			Debug.LogError("To target damaged",this);
			return;
		}
		Quaternion rot = Quaternion.RotateTowards(MyShip.MyTrans.rotation,Quaternion.LookRotation(dif,Vector3.up),60*Time.deltaTime);

		if (float.IsNaN(rot.x)) {
			return;
		}
		MyShip.MyTrans.rotation = rot;
	}

	void LateUpdate() {
		// Shoots only a valid frontal actor within 300 units whose side is hostile, so neutral
		// actors are never fired on.
		if (MyShip.frontalValid && MyShip.frontalActor!=null && MyShip.frontalDistance<300 && AITools.IsHostile(MySide,MyShip.frontalActor.MySide)) {
			MyShip.ShootPrimary();
		}
	}

}
