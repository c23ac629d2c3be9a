/*
 * Keeps a large ship owned by one side hovering at a set height above the ground below it, turning
 * toward a target point and driving to it. It also holds ore, uranium and credits in its
 * inventory. Awake fills the inventory and builds the upgrade indexer, and for the player's ship
 * it then loads saved data. Start lifts the ship to twice its hover height. FixedUpdate then eases
 * the height, turns and moves the ship, while Update refreshes a follow-player target and drives
 * the thruster effects. On death the hull and its detachable parts fall under physics and loot is
 * scattered, and the nested save class writes and reads state as semicolon-separated key:value
 * text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public class MotherShip : SpaceActor
{
	public Transform[] HeightControlCasters;
	public Transform[] DetachableObjects;

	public MeshRenderer MainBodyRenderer;
	public ParticleSystem[] MainThrusters;

	/// <summary>
	/// Squared in FixedUpdate and compared with the squared distance to targetVector; coming this
	/// close also switches FollowLocation to HoldPosition.
	/// </summary>
	private float moveDistance = 100; //closer than this stops the movement

	/// <summary>
	/// Charge gained per second while not accelerating; Update divides it by the thruster count
	/// inside the thruster loop, so the total per frame does not depend on how many thrusters there
	/// are.
	/// </summary>
	private float engineChargingSpeed = 0.5f;

	/// <summary>
	/// Hover height above the ground found by GetHeight; Start places the ship at twice this, and
	/// FixedUpdate then brings it toward ground + FixedHeight.
	/// </summary>
	public float FixedHeight = 50;

	public float MaxClimbingSpeed = 5; //m per sec

	/// <summary>
	/// Turn-rate clamp in degrees per second, since FixedUpdate adds it to eulerAngles.y scaled by
	/// fixedDeltaTime; RotationLevel sets it to 4 + level.
	/// </summary>
	float MaxRotation = 5;

	public float MainEngineSpeed = 0.1f; //speed gain/loss per second

	public float MaxSpeed = 10;

	public MSControl ControlType;

	public bool IsPCShip;
	/// <summary>
	/// Cache for PCShip, filled by the first search that finds a ship flagged IsPCShip.
	/// </summary>
	protected static MotherShip _pc;

	public Color ModelColor
	{
		get { return MainBodyRenderer.material.color; }
		set { MainBodyRenderer.material.color = value; }
	}

	public static Vector3 PCShipPos
	{
		get
		{
			return PCShip.MyTrans.position;
		}
	}


	/// <summary>
	/// Searches every loaded MotherShip for the first one flagged IsPCShip and caches it; when none
	/// is flagged it returns null and searches again on the next access.
	/// </summary>
	public static MotherShip PCShip
	{
		get
		{
			if (_pc == null)
			{
				var container = UnityEngine.Object.FindObjectsOfType(typeof(MotherShip));

				foreach (var item in container)
				{
					var ms = item as MotherShip;
					if (ms.IsPCShip)
					{
						_pc = ms;
						break;
					}
				}
			}

			return _pc;
		}
	}

	

	private Rigidbody myBody;

	/// <summary>
	/// Point the ship heads for unless ControlType is HoldPosition; Update overwrites it each frame
	/// in FollowPlayer mode.
	/// </summary>
	public Vector3 targetVector;
	/// <summary>
	/// FixedUpdate sets this to 0 or 1 each step; Update reads it to choose between firing the
	/// thrusters and charging the engine.
	/// </summary>
	public float Acceleration;
	/// <summary>
	/// Reused in FixedUpdate: first the signed angle to the target, then that angle's distance from
	/// 180.
	/// </summary>
	public float targetAngle;
	public float Velocity;

	/// <summary>
	/// Grows only while Acceleration is 0 and is capped at 100.
	/// </summary>
	public float MainEngineCharge;

	/// <summary>
	/// Set in Awake on level index 2; while set, FixedUpdate returns at once, so the ship neither
	/// hovers nor moves.
	/// </summary>
	protected bool ParkedInOrbit;

	/// <summary>
	/// Stored as a whole number of hundredths under "Credits": setting 12.345 stores 1234 and reads
	/// back as about 12.34, because the cast truncates.
	/// </summary>
	public float Credits
	{
		get { return Inventory["Credits"] * 0.01f; }
		set { Inventory["Credits"] = (int)(value * 100); }
	}

	/// <summary>
	/// Negative values are clamped to 0, so subtracting more ore than is held empties the stock
	/// instead of going negative.
	/// </summary>
	public int OreCount
	{
		get { return Inventory["Ore"]; }
		set
		{
			if (value < 0)
			{
				value = 0;
			}
			Inventory["Ore"] = value;
		}
	}

	/// <summary>
	/// Clamped at 0 the same way as OreCount.
	/// </summary>
	public int UranCount
	{
		get { return Inventory["Uranium"]; }
		set
		{
			if (value < 0)
			{
				value = 0;
			}
			Inventory["Uranium"] = value;
		}
	}

	/// <summary>
	/// Respawns affordable from both stocks at 200 ore and 10 uranium each; for example, 900 ore
	/// and 30 uranium give min(4, 3) = 3.
	/// </summary>
	public int RespawnCount
	{
		get
		{
			int oreResp = OreCount / 200;
			int uraResp = UranCount / 10;
			return Mathf.Min(oreResp, uraResp);
		}
	}

	/// <summary>
	/// Stores the side in the base and tints the hull for Red, Neutral, Blue and Green; any other
	/// side keeps the current colour.
	/// </summary>
	public override AISide MySide
	{
		set
		{
			base.MySide = value;
			switch (value)
			{
				case AISide.Red:
					ModelColor = new Color(1, 0.5f, 0.5f);
					break;
				case AISide.Neutral:
					ModelColor = new Color(0.8f, 0.8f, 0.8f);
					break;
				case AISide.Blue:
					ModelColor = new Color(0.5f, 0.5f, 1);
					break;
				case AISide.Green:
					ModelColor = new Color(0.5f, 1, 0.5f);
					break;
				default:
					break;
			}
		}
	}

	protected override void Awake()
	{
		base.Awake();

		DetectionSize = 100;
		AvoidSize = 150;

		// Blue ships start with the same 500 ore and 100 uranium that ResetSaveData writes. Other
		// sides get random stocks, and the upper bounds of these integer Range calls are
		// exclusive.
		if(MySide == AISide.Blue)
		{
			Inventory.Add("Ore", 500);
			Inventory.Add("Uranium", 100);
		}
		else
		{
			Inventory.Add("Ore", UnityEngine.Random.Range(500, 2000));
			Inventory.Add("Uranium", UnityEngine.Random.Range(200, 1000));
		}

		myBody = rigidbody;

		AlwaysOnRadar = true;

		RadarIconText = "MS";

		InitUpgrades();

		// LoadData must come after InitUpgrades because it applies saved levels through Upgrades;
		// it then replaces the defaults above with the saved HP, inventory and turrets.
		if(this != PCShip)
		{
			FakeAutoRepairTurret = true; //for the mothership, the regeneration is cheating, not repairing, and it won't cost anything!
		}
		else
		{
			LoadData();
		}

		if(Application.loadedLevel == 2)
		{
			ParkedInOrbit = true;
		}

		SpawnItemRadius = 50;
	}

	public override void Start()
	{
		base.Start();
		// With ground at y 0 and FixedHeight 50 the ship starts at 100, then FixedUpdate lowers it
		// by at most MaxClimbingSpeed per second. GetHeight returns 0 when no ray hits.
		float height = GetHeight();
		Vector3 myPos = MyTrans.position;
		myPos.y = height + 2 * FixedHeight;
		MyTrans.position = myPos;
	}


	/// <summary>
	/// Only the blue side reports hits. The text grows with damage (below 10% and below 50% of max
	/// hit points), and ReportMotherShipHit lets through at most one report per 5 seconds.
	/// </summary>
	protected override void OnHit(SpaceActor attacker)
	{
		base.OnHit(attacker);
		if (MySide == AISide.Blue)
		{
			string msg = "Mothership is under attack!";
			float HPPrc = MyDamager.HitPoints / MyDamager.MaxHitPoints;
			if (HPPrc < 0.1f)
			{
				msg += " WARNING! Mothership almost destroyed!";
			}
			else if(HPPrc < 0.5f)
			{
				msg += " Warning, damage is becoming critical!";
			}
			PCCamera.ReportMotherShipHit(msg);
		}
	}

	protected override void OnDeath(SpaceActor attacker)
	{
		base.OnDeath(attacker);
		// Hands the hull over to physics so it falls under gravity and tumbles slowly.
		myBody.isKinematic = false;
		myBody.useGravity = true;

		myBody.angularVelocity = UnityEngine.Random.insideUnitSphere * 0.1f;
		myBody.velocity = MyTrans.forward * UnityEngine.Random.Range(0f, 2f);

		Vector3 parentPos = MyTrans.position;
		//extricate all sub-parents!
		foreach (var item in DetachableObjects)
		{
			// Each part is unparented first so it moves on its own. It then gets a 1000-mass
			// rigidbody pushed away from the hull centre at 1 to 5 units per second, its particle
			// effect is stopped and its mesh is darkened.
			item.parent = null;
			Rigidbody partBody = item.gameObject.AddComponent<Rigidbody>();
			partBody.mass = 1000;
			partBody.velocity = (item.position - parentPos).normalized * UnityEngine.Random.Range(1f, 5f);
			ParticleSystem mySys = item.gameObject.GetComponentInChildren<ParticleSystem>();
			if (mySys != null)
			{
				mySys.Stop();
			}
			MeshRenderer meshRend = item.gameObject.GetComponent<MeshRenderer>();
			if (meshRend != null)
			{
				meshRend.material.color = new Color(0.1f, 0.1f, 0.1f);
			}
		}

		ModelColor = new Color(0.2f, 0.2f, 0.2f);
		if (MySide == AISide.Blue)
		{
			PCCamera.Message("YOUR MOTHERSHIP WAS DESTROYED!!!!");
			ShipController.Instance.MotherShipDestroyed();
		}
		else
		{
			PCCamera.Message("ENEMY MOTHERSHIP WAS DESTROYED!!!");
		}

		Debug.Log("Destroyed!");

		// Integer Range excludes the top value, so this scatters 2–4 upgrades, 2–9 missile stacks
		// of 1–4 each, and 1–4 health items, all within SpawnItemRadius.
		int upgradeCount = UnityEngine.Random.Range(2, 5);
		for (int i = 0; i < upgradeCount; i++)
		{
			Tools.SpawnItem(MyTrans.position, "Upgrade", 1, SpawnItemRadius);
		}

		int missileCount = UnityEngine.Random.Range(2, 10);
		for (int i = 0; i < missileCount; i++)
		{
			Tools.SpawnItem(MyTrans.position, "Missile", UnityEngine.Random.Range(1, 5), SpawnItemRadius);
		}

		int healthCount = UnityEngine.Random.Range(1, 5);
		for (int i = 0; i < healthCount; i++)
		{
			Tools.SpawnItem(MyTrans.position, "Health", 1, SpawnItemRadius);
		}
	}

	protected override void Update()
	{
		base.Update();

		if (isDeath)
		{
			return;
		}

		// Only FollowPlayer refreshes the target each frame; the other modes keep whatever
		// targetVector holds.
		switch (ControlType)
		{
			case MSControl.FollowPlayer:
				targetVector = ShipController.Instance.MyShip.MyTrans.position;
				break;
		}


		// Thrusters play while the last FixedUpdate set Acceleration; otherwise they stop and the
		// engine charges.
		for (int i = 0; i < MainThrusters.Length; i++)
		{
			ParticleSystem item = MainThrusters[i];
			if (Acceleration > 0)
			{
				if (!item.isPlaying)
				{
					item.Play();
				}
			}
			else
			{
				MainEngineCharge += Time.deltaTime * engineChargingSpeed / MainThrusters.Length;
				if (MainEngineCharge > 100)
				{
					MainEngineCharge = 100;
				}
				if (item.isPlaying)
				{
					item.Stop();
				}
			}
		}
	}

	/// <summary>
	/// Casts straight down up to 1000 units from each height caster and returns the y of the hit
	/// nearest its caster. If no ray hits, it returns 0, so the ground is then taken as y = 0.
	/// </summary>
	private float GetHeight()
	{
		float nearestDist = float.MaxValue;
		float altitude = 0;
		for (int i = 0; i < HeightControlCasters.Length; i++)
		{
			RaycastHit rch;
			if (Physics.Raycast(HeightControlCasters[i].position, Vector3.down, out rch, 1000))
			{
				float sqrDist = (rch.point - HeightControlCasters[i].position).sqrMagnitude;
				if (sqrDist < nearestDist)
				{
					nearestDist = sqrDist;
					altitude = rch.point.y;
				}
			}
		}

		return altitude;
	}
	
	void FixedUpdate()
	{
		if(ParkedInOrbit)
		{
			return;
		}
	
		if (isDeath)
		{
			return;
		}
		
		float height = GetHeight();
		float deltaAltitude;
		{
			Vector3 myPos = MyTrans.position;
			// Altitude error, clamped to ±MaxClimbingSpeed and applied per second. With ground 20,
			// FixedHeight 50 and y 100, the error of -30 is clamped to -5, and errors of 1 or less
			// leave the height alone.
			deltaAltitude = height + FixedHeight - myPos.y;
			deltaAltitude = Mathf.Clamp(deltaAltitude, -MaxClimbingSpeed, MaxClimbingSpeed);
			if (Mathf.Abs(deltaAltitude) > 1)
			{
				deltaAltitude *= Time.deltaTime;
				myPos.y += deltaAltitude;
				MyTrans.position = myPos;
			}
		}

		// Reset every step, so thrust lasts only while the facing test below passes.
		Acceleration = 0;

		if (ControlType != MSControl.HoldPosition)
		{
			Vector3 diff = targetVector - MyTrans.position;
			float dist = diff.sqrMagnitude;

			// Squared distances need no square root. Arrival ends FollowLocation by switching to
			// HoldPosition, while FollowPlayer keeps chasing.
			if (dist < moveDistance * moveDistance)
			{
				if (ControlType == MSControl.FollowLocation)
				{
					ControlType = MSControl.HoldPosition;
				}
			}
			else
			{
				targetAngle = Tools.SignedAngle(MyTrans.forward.x, MyTrans.forward.z, diff.x, diff.z);

				float deltaAngle = Mathf.Clamp(targetAngle, -MaxRotation, MaxRotation);
				deltaAngle *= Time.fixedDeltaTime;
				Vector3 eulAngs = MyTrans.eulerAngles;
				eulAngs.y += deltaAngle;

				// Becomes the angle between the target and the ship's backward axis: a signed
				// angle of 170 or -170 gives 10. Above 15 the ship only turns; at 15 or less it
				// thrusts, and it keeps turning until the angle is 2 or less.
				targetAngle = Mathf.Abs(Mathf.Abs(targetAngle) - 180);

				if (targetAngle > 15)
				{
					MyTrans.eulerAngles = eulAngs;
				}
				else
				{
					Acceleration = 1;
					if (targetAngle > 2)
					{
						MyTrans.eulerAngles = eulAngs;
					}
				}
			}
		}

		// Without thrust the ship slows four times as fast as it speeds up. At engine level 1
		// (MainEngineSpeed 0.15) it gains 0.15 and loses 0.6 units per second, each second.
		if (Acceleration == 0)
		{
			Velocity -= 4 * MainEngineSpeed * Time.fixedDeltaTime;
		}
		else
		{
			Velocity += MainEngineSpeed * Acceleration * Time.fixedDeltaTime;
		}

		Velocity = Mathf.Clamp(Velocity, 0, MaxSpeed);

		// Motion runs along the negative forward axis, which matches the backward-facing angle
		// test above.
		if (Velocity > 0)
		{
			Vector3 posChange = MyTrans.TransformDirection(new Vector3(0, 0, Velocity)) * Time.fixedDeltaTime;
			MyTrans.position -= posChange;
		}
	}

	/// <summary>
	/// Spends 50 ore to respawn the first dead turret mount. When ore is short or every mount is
	/// alive, nothing is spent and only an error is logged.
	/// </summary>
	public void BuildTurret()
	{
		if(OreCount < 50)
		{
			Debug.LogError("not enough money for turret!");
			return; //not enough money
		}
		foreach (var item in TurretMounts)
		{
			if(!item.IsAlive)
			{
				item.SpawnTurret();
				OreCount -= 50;
				return;
			}
		}

		Debug.LogError("No turret to repair!");
	}

	#region Upgrades

	protected int _armorLevel = 1;
	/// <summary>
	/// The upgrade name matches a key written by the default save data. Each level from 2 to 9
	/// lowers ArmorCoeficient by 0.1 from 1, so level 4 gives 0.7; any other value is stored but
	/// leaves the coefficient unchanged.
	/// </summary>
	[Upgrade("MotherShip_Armor")]
	protected int ArmorLevel
	{
		get
		{
			return _armorLevel;
		}
		set
		{
			_armorLevel = value;
			switch (value)
			{
				case 1:
					MyDamager.ArmorCoeficient = 1;
					break;
				case 2:
					MyDamager.ArmorCoeficient = 0.90f;
					break;
				case 3:
					MyDamager.ArmorCoeficient = 0.80f;
					break;
				case 4:
					MyDamager.ArmorCoeficient = 0.7f;
					break;
				case 5:
					MyDamager.ArmorCoeficient = 0.6f;
					break;
				case 6:
					MyDamager.ArmorCoeficient = 0.5f;
					break;
				case 7:
					MyDamager.ArmorCoeficient = 0.4f;
					break;
				case 8:
					MyDamager.ArmorCoeficient = 0.30f;
					break;
				case 9:
					MyDamager.ArmorCoeficient = 0.2f;
					break;
				default:
					Debug.Log("Unknown armor level value");
					break;
			}
		}
	}

	protected int _rotationLevel = 1;
	/// <summary>
	/// Level 1 gives MaxRotation 5, the field's starting value.
	/// </summary>
	[Upgrade("MotherShip_Maneuver")]
	protected int RotationLevel
	{
		get
		{
			return _rotationLevel;
		}
		set
		{
			_rotationLevel = value;
			MaxRotation = 4 + value;
		}
	}

	protected int _engineLevel = 1;
	/// <summary>
	/// Level 1 gives MainEngineSpeed 0.15 and MaxSpeed 12, above the field defaults of 0.1 and 10.
	/// </summary>
	[Upgrade("MotherShip_Engine")]
	protected int EngineLevel
	{
		get
		{
			return _engineLevel;
		}
		set
		{
			_engineLevel = value;
			MainEngineSpeed = 0.1f + 0.05f * value;
			MaxSpeed = 10 + value * 2;
		}
	}

	public void SetUpgrades(Dictionary<string, int> allValues, bool reset = false)
	{
		if (reset)
		{
			Upgrades.ResetAll();
		}
		Upgrades.SetAllUpgrades(allValues);
	}

	/// <summary>
	/// Null until InitUpgrades runs in Awake.
	/// </summary>
	public UpgradeIndexer Upgrades;
	private void InitUpgrades()
	{
		Upgrades = new UpgradeIndexer(this);
	}

	#endregion

	#region Save/Load

	/// <summary>
	/// Writes a snapshot of this ship under the MOTHERSHIP key, the same key LoadData reads.
	/// </summary>
	public void SaveData()
	{
		MotherShipSaveData msd = new MotherShipSaveData(this);

		PlayerPrefs.SetString("MOTHERSHIP", msd.SaveData());
	}

	protected void LoadData()
	{
		string mshipSaveData = PlayerPrefs.GetString("MOTHERSHIP");
		// With no saved text, the values set in Awake stay as they are.
		if (string.IsNullOrEmpty(mshipSaveData))
		{
			return;
		}
		MotherShipSaveData mshipData = new MotherShipSaveData(mshipSaveData);
		MyDamager.HitPoints = mshipData.HP;

		Inventory = mshipData.Inventory;

		SetUpgrades(mshipData.Upgrades);

		// Turrets are matched by index. A true flag respawns a dead mount, while a false flag or
		// an index past the saved list despawns it.
		for (int i = 0; i < TurretMounts.Length; i++)
		{
			if (i < mshipData.Turrets.Count && mshipData.Turrets[i])
			{
				if (!TurretMounts[i].IsAlive)
				{
					TurretMounts[i].SpawnTurret();
				}
			}
			else
			{
				TurretMounts[i].DespawnTurret();
			}
		}
	}

	/// <summary>
	/// Stores the defaults of the parameterless constructor: 10000 HP, 500 ore, 100 uranium, 8 live
	/// turrets and level 1 for all three upgrades.
	/// </summary>
	public static void ResetSaveData()
	{
		MotherShipSaveData defaultData = new MotherShipSaveData();
		PlayerPrefs.SetString("MOTHERSHIP", defaultData.SaveData());
	}

	/// <summary>
	/// Holds a mothership's state, built from defaults, from a live ship or from saved text, and
	/// turned back into text by SaveData.
	/// </summary>
	public class MotherShipSaveData
	{
		public float HP;
		public Inventory Inventory;
		public Dictionary<string, int> Upgrades;
		public List<bool> Turrets;

		public MotherShipSaveData()
		{
			HP = 10000;
			Inventory = new Inventory();
			Inventory.Add("Ore", 500);
			Inventory.Add("Uranium", 100);
			Turrets = new List<bool>();

			for (int i = 0; i < 8; i++)
			{
				Turrets.Add(true);
			}

			Upgrades = new Dictionary<string, int>();
			{
				Upgrades.Add("MotherShip_Armor", 1);
				Upgrades.Add("MotherShip_Maneuver", 1);
				Upgrades.Add("MotherShip_Engine", 1);
			}
		}

		public MotherShipSaveData(string sourceData)
		{
			LoadData(sourceData);
		}

		public MotherShipSaveData(MotherShip source)
		{
			HP = source.MyDamager.HitPoints;
			Inventory = source.Inventory;
			Turrets = new List<bool>(source.TurretMounts.Length);
			for (int i = 0; i < source.TurretMounts.Length; i++)
			{
				Turrets.Add(source.TurretMounts[i].IsAlive);
			}
			Upgrades = source.Upgrades.GetAllUpgrades();
		}

		/// <summary>
		/// Entries are split on ';' and then on ':': HP:value, INV:id:count, UPG:key:level and
		/// TURR:index:OK or NONE. For example, "HP:950.5;TURR:2:OK;" gives HP 950.5 and turrets
		/// [false, false, true]. Unknown keys are logged and skipped.
		/// </summary>
		public void LoadData(string save)
		{
			Inventory = new Inventory();
			Upgrades = new Dictionary<string, int>();
			Turrets = new List<bool>();
			string[] lines = save.Split(new char[] { ';' });
			foreach (string fLine in lines)
			{
				string line = fLine.Trim();
				if (string.IsNullOrEmpty(line))
				{
					continue;
				}
				string[] splitLine = line.Split(new char[] { ':' });
				switch (splitLine[0])
				{
					case "HP":
						HP = float.Parse(splitLine[1], CultureInfo.InvariantCulture);
						break;
					case "INV":
						Inventory[splitLine[1]] = int.Parse(splitLine[2]);
						break;
					case "UPG":
						Upgrades[splitLine[1]] = int.Parse(splitLine[2]);
						break;
					case "TURR":
						int tid = int.Parse(splitLine[1]);
						// Pads the list with false, so indices that were never saved count as dead
						// turrets.
						while (Turrets.Count <= tid)
						{
							Turrets.Add(false);
						}
						if (splitLine[2] == "NONE")
						{
							Turrets[tid] = false;
						}
						else
						{
							Turrets[tid] = true;
						}
						break;
					default:
						Debug.LogError("Unknown key in mothership save data: " + line);
						break;
				}
			}
		}

		public string SaveData()
		{
			StringBuilder sb = new StringBuilder();

			// HP is written with the invariant culture, and LoadData parses it the same way; every
			// entry ends in ';' so it can be split back.
			sb.Append(string.Format("HP:{0};", HP.ToString(CultureInfo.InvariantCulture)));
			foreach (var item in Inventory)
			{
				sb.Append(string.Format("INV:{0}:{1};", item.ID, item.Count));
			}
			foreach (var item in Upgrades)
			{
				sb.Append(string.Format("UPG:{0}:{1};", item.Key, item.Value));
			}
			for (int i = 0; i < Turrets.Count; i++)
			{
				sb.Append(string.Format("TURR:{0}:{1};", i, Turrets[i] ? "OK" : "NONE"));
			}

			return sb.ToString();
		}
	}

	#endregion
	/// <summary>
	/// HoldPosition stays put, FollowPlayer chases the player's ship, and FollowLocation heads to
	/// targetVector and switches to HoldPosition on arrival.
	/// </summary>
	public enum MSControl
	{
		HoldPosition,
		FollowPlayer,
		FollowLocation,
	}
}
