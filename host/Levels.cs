// The host's levels: each built in code as its Unity scene held it (0 main menu, 1 mission, 2 orbital station), with the prefabs
// that the scripts spawn by name. Art and sound are blank placeholders named as the code looks them up.
using UnityEngine;

public static class Levels
{
	/// <summary>
	/// Levels 0 and 2 get one screen script plus the music player. Level 1 builds the whole
	/// mission. Any other number builds nothing, since the switch has no default.
	/// </summary>
	public static void Build(int level)
	{
		switch (level)
		{
			case 0:
				New("MainMenu").AddComponent<MainMenu>();
				New("KongregateLogin").AddComponent<KongregateLogin>();
				Music();
				break;
			case 1: Mission(); break;
			case 2:
				New("SpaceStation").AddComponent<SpaceStation>();
				Music();
				break;
		}
	}

	/// <summary>
	/// The parent is set before the local position, so local becomes an offset inside the parent.
	/// With no parent it is the world position, and by default it is the origin.
	/// </summary>
	static GameObject New(string name, Transform parent = null, Vector3 local = new Vector3())
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = local;
		return go;
	}

	/// <summary>
	/// Makes a placeholder asset that carries nothing but its name, so code that looks art or sound
	/// up by name still finds an object. T needs a public parameterless constructor.
	/// </summary>
	static T Named<T>(string name) where T : Object, new() { T t = new T(); t.name = name; return t; }

	static void Music() { New("MusicPlayer").AddComponent<MusicPlayer>().MusicClips = new[] { Named<AudioClip>("Music") }; }

	/// <summary>
	/// Current and maximum hit points start equal, so the object begins at full health. The smoke
	/// array is left empty, and a single child particle system named DamageSmoke is made instead.
	/// </summary>
	static Damager Damage(GameObject go, float hitPoints)
	{
		Damager d = go.AddComponent<Damager>();
		d.MaxHitPoints = d.HitPoints = hitPoints;
		d.DamageSmokes = new ParticleSystem[0];
		d.DamageSmoke = Particles(go, "DamageSmoke");
		return d;
	}

	static SphereCollider Sphere(GameObject go, float radius, bool trigger)
	{
		SphereCollider c = go.AddComponent<SphereCollider>();
		c.radius = radius;
		c.isTrigger = trigger;
		return c;
	}

	static Rigidbody Body(GameObject go, bool gravity, bool kinematic = false)
	{
		Rigidbody b = go.AddComponent<Rigidbody>();
		b.useGravity = gravity;
		b.isKinematic = kinematic;
		return b;
	}

	static ParticleSystem Particles(GameObject parent, string name) { return New(name, parent.transform).AddComponent<ParticleSystem>(); }

	static MeshRenderer Mesh(GameObject parent, string name) { return New(name, parent.transform).AddComponent<MeshRenderer>(); }

	/// <summary>
	/// A null texture name leaves the texture unset, as for the weapon icon; any other name becomes
	/// a placeholder Texture2D of that name.
	/// </summary>
	static GUITexture Hud(string name, string texture, Rect inset)
	{
		GUITexture t = New(name).AddComponent<GUITexture>();
		t.texture = texture == null ? null : Named<Texture2D>(texture);
		t.pixelInset = inset;
		return t;
	}

	// ---- prefabs ----
	static GameObject Shot(string name, bool gravity, float speed, float acceleration)
	{
		GameObject go = New(name);
		// The name picks the script: "GunShot" gets Gunshot, "HomingMissile" gets HomingMissile,
		// and any other name gets CraterMissile. The cast gives the nested conditionals the common
		// type Missile.
		Missile m = name == "GunShot" ? go.AddComponent<Gunshot>() : name == "HomingMissile" ? (Missile)go.AddComponent<HomingMissile>() : go.AddComponent<CraterMissile>();
		m.StartSpeed = speed;
		m.Acceleration = acceleration;
		Sphere(go, 0.5f, false);
		Body(go, gravity);
		// Every shot except GunShot carries a child Thruster particle system.
		if (name != "GunShot") Particles(go, "Thruster");
		return go;
	}

	static GameObject Timed(string name, float lifeTime, bool explosion = false)
	{
		GameObject go = New(name);
		// The flag swaps Explosion in for the plain TimedPoolable. Either way LifeTime is set and
		// the AudioSource gets a clip named after the prefab.
		TimedPoolable t = explosion ? go.AddComponent<Explosion>() : go.AddComponent<TimedPoolable>();
		t.LifeTime = lifeTime;
		go.AddComponent<AudioSource>().clip = Named<AudioClip>(name);
		return go;
	}

	static GameObject TurretPrefab()
	{
		GameObject go = New("Turret");
		Damage(go, 150);
		Sphere(go, 2, false);
		Turret t = go.AddComponent<Turret>();
		// The rotators are nested (Turret, HorizontalRotator, VerticalRotator, Muzzle), so turning
		// the horizontal one carries the vertical one and the muzzle with it.
		t.HorizontalRotator = New("HorizontalRotator", go.transform).transform;
		t.VerticalRotator = New("VerticalRotator", t.HorizontalRotator).transform;
		// The muzzle sits 3 units along the vertical rotator's -z and is turned 180° about y, so
		// its forward axis, (0,0,1) turned to (0,0,-1), points out along that same -z.
		t.Muzzle = New("Muzzle", t.VerticalRotator, new Vector3(0, 0, -3)).transform;
		t.Muzzle.localRotation = Quaternion.Euler(0, 180, 0);
		t.GunShotAudio = go.AddComponent<AudioSource>();
		return go;
	}

	static void Mount(GameObject owner, Vector3 local, bool autoSpawn = true)
	{
		TurretMount m = New("TurretMount", owner.transform, local).AddComponent<TurretMount>();
		m.AutoSpawn = autoSpawn;
		// Every mount gets the same pitch limits: 90 up and 20 down.
		m.VerticalLimitUp = 90;
		m.VerticalLimitDown = 20;
	}

	/// <summary>A drone: the enemy's AIShip (with AIController) or the player's (with its laser, then ShipController).</summary>
	static GameObject Drone(string name, Transform parent, Vector3 local, bool player)
	{
		// parent is null for free-standing drones; the base passes its own transform, so its two
		// drones are built as its children.
		GameObject go = New(name, parent, local);
		go.tag = "Ship";
		Rigidbody body = Body(go, false);
		body.drag = 0.5f;
		body.angularDrag = 3;
		// The player's drone gets 200 hit points, an enemy's 100.
		Damage(go, player ? 200 : 100);
		Sphere(go, 5, false);
		Ship s = go.AddComponent<Ship>();
		s.RotationStrength = new Vector3(200, 200, 200);
		s.ThrustEffect = Particles(go, "ThrustEffect");
		s.GunAudioSource = go.AddComponent<AudioSource>();
		s.Hit = go.AddComponent<AudioSource>();
		s.HitSounds = new[] { Named<AudioClip>("Hit") };
		s.BlasterSound = Named<AudioClip>("Blaster");
		s.MissileLaunchSound = Named<AudioClip>("MissileLaunch");
		s.LaserShotSound = Named<AudioClip>("LaserShot");
		s.BodyMesh = Mesh(go, "Body");
		if (player)
		{
			// Only the player's drone gets a laser: a child 1 unit below and 4 ahead, holding a
			// LineRenderer, with a LaserEffect emitter beneath it.
			GameObject laser = New("LaserGun", go.transform, new Vector3(0, -1, 4));
			laser.AddComponent<LineRenderer>();
			New("LaserEffect", laser.transform).AddComponent<ParticleEmitter>();
			s.MyLaser = laser.AddComponent<LaserGun>();
			go.AddComponent<ShipController>();
		}
		else go.AddComponent<AIController>();
		return go;
	}

	/// <summary>
	/// The body is kinematic and ignores gravity. Eight turret mounts ring the hull 46 units out at
	/// 45° steps about y; step i = 2, for example, turns (0,0,46) by 90° into (46,0,0).
	/// </summary>
	static GameObject MotherShipObject(string name, bool player, AISide side)
	{
		GameObject go = New(name);
		Body(go, false, true);
		Damage(go, 10000);
		Sphere(go, 40, false);
		// the player's mothership builds the turrets its save keeps (MotherShip.LoadData), the enemy's all of them
		for (int i = 0; i < 8; i++) Mount(go, Quaternion.Euler(0, i * 45, 0) * new Vector3(0, 0, 46), !player);
		MotherShip ms = go.AddComponent<MotherShip>();
		ms.IsPCShip = player;
		ms.StartingSide = side;
		ms.HeightControlCasters = new Transform[4];
		// Four casters sit at the corners of a 40-unit square, 20 units below the centre: i = 0
		// gives (-20,-20,-20), 1 gives (-20,-20,20), 2 gives (20,-20,-20) and 3 gives (20,-20,20).
		for (int i = 0; i < 4; i++) ms.HeightControlCasters[i] = New("HeightCaster", go.transform, new Vector3(i < 2 ? -20 : 20, -20, i % 2 == 0 ? -20 : 20)).transform;
		ms.MainBodyRenderer = Mesh(go, "MainBody");
		// Two separate particle systems, both named MainThruster.
		ms.MainThrusters = new[] { Particles(go, "MainThruster"), Particles(go, "MainThruster") };
		ms.DetachableObjects = new Transform[2];
		// Two wings at x = -30 and x = 30, each with a WingThruster child, make up the detachable
		// parts.
		for (int i = 0; i < 2; i++)
		{
			MeshRenderer part = Mesh(go, "Wing");
			part.transform.localPosition = new Vector3(i == 0 ? -30 : 30, 0, 0);
			Particles(part.gameObject, "WingThruster");
			ms.DetachableObjects[i] = part.transform;
		}
		// A child trigger sphere of radius 150 carries the MotherShipDetector, separate from the
		// hull's solid sphere of radius 40.
		GameObject detector = New("MotherShipDetector", go.transform);
		Sphere(detector, 150, true);
		detector.AddComponent<MotherShipDetector>();
		return go;
	}

	/// <summary>
	/// The base has 1500 hit points, two auto-spawning mounts 22 above it, two enemy drones built
	/// as children 40 above at x = ±30, and a ShipDetector trigger of radius 150.
	/// </summary>
	static GameObject BasePrefab()
	{
		GameObject go = New("Base");
		Damage(go, 1500);
		Sphere(go, 20, false);
		Mount(go, new Vector3(-15, 22, 0));
		Mount(go, new Vector3(15, 22, 0));
		Drone("AIShip", go.transform, new Vector3(-30, 40, 0), false);
		Drone("AIShip", go.transform, new Vector3(30, 40, 0), false);
		GameObject detector = New("ShipDetector", go.transform);
		Sphere(detector, 150, true);
		detector.AddComponent<ShipDetector>();
		EnemyBase b = go.AddComponent<EnemyBase>();
		b.StartingSide = AISide.Red;
		// The antenna, 25 above the centre, is the one object listed to detach; the BaseBody
		// mesh's object is the one to colour.
		b.ToDetach = new[] { New("Antenna", go.transform, new Vector3(0, 25, 0)) };
		b.ToColor = new[] { Mesh(go, "BaseBody").gameObject };
		return go;
	}

	static GameObject PickupPrefab(string name)
	{
		GameObject go = New(name);
		Pickup p = go.AddComponent<Pickup>();
		// PickupID is the prefab's name, so the six pickup prefabs differ only by that string.
		p.PickupID = name;
		Sphere(go, 2, true);
		Body(go, true);
		// the reach: a child trigger whose Pickup hands its touches to the body's (Pickup.PickupBoss), big enough for a hovering drone
		Sphere(New("Reach", go.transform), 8, true).gameObject.AddComponent<Pickup>();
		return go;
	}

	/// <summary>
	/// AssetMode stays true while all 16 prototypes are built and is cleared before they are
	/// returned.
	/// </summary>
	static GameObject[] Prefabs()
	{
		UnityPlayer.AssetMode = true;
		GameObject enemyMotherShip = MotherShipObject("MotherShip", false, AISide.Red);
		GameObject[] prefabs = {
			Shot("GunShot", false, 150, 0), Shot("HomingMissile", false, 30, 2500), Shot("CraterMissile", true, 80, 0),
			Timed("Explosion", 1, true), Timed("FakeExplosion", 1), Timed("Sparks", 0.5f),
			TurretPrefab(), BasePrefab(), Drone("AIShip", null, Vector3.zero, false), enemyMotherShip,
			PickupPrefab("Ore"), PickupPrefab("Uranium"), PickupPrefab("Upgrade"), PickupPrefab("Missile"), PickupPrefab("Health"),
			PickupPrefab("Credits")
		};
		UnityPlayer.AssetMode = false;
		return prefabs;
	}

	// ---- level 1 ----
	static void Mission()
	{
		// The prototypes are built first so they can be handed to the SpawnManager as it is made.
		GameObject[] prefabs = Prefabs();
		New("AIManager").AddComponent<AIManager>();
		New("SpawnManager").AddComponent<SpawnManager>().Prototypes = prefabs;

		GameObject terrain = New("Terrain");
		terrain.layer = 9;
		terrain.tag = "Terrain";
		TerrainData data = new TerrainData();
		// A resolution of 513 gives 2^9 + 1 samples per side across 8000 units, so neighbouring
		// samples lie 8000 / 512 = 15.625 units apart, with heights up to 600.
		data.heightmapResolution = 513;
		data.alphamapResolution = 512;
		data.size = new Vector3(8000, 600, 8000);
		terrain.AddComponent<Terrain>().terrainData = data;
		terrain.AddComponent<TerrainCollider>();
		terrain.AddComponent<TerrainPlus>().generateTerrain = true;

		GameObject mother = MotherShipObject("PlayerMotherShip", true, AISide.Blue);
		mother.transform.position = new Vector3(600, 700, 600);
		// The drone faces (-1,0,-1), the level direction from (750,700,750) toward the mothership
		// at (600,700,600): the difference is (-150,0,-150).
		GameObject drone = Drone("PlayerDrone", null, new Vector3(750, 700, 750), true);
		drone.transform.rotation = Quaternion.LookRotation(new Vector3(-1, 0, -1));

		GameObject cam = New("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioSource>();
		PCCamera pc = cam.AddComponent<PCCamera>();
		pc.SpeedEmitor = New("SpeedEmitor", cam.transform).AddComponent<ParticleEmitter>();
		// Order of the sound effects: RandomCry, Upgrade, Pickup, Respawn.
		pc.SoundEffects = new[] { Named<AudioClip>("RandomCry"), Named<AudioClip>("Upgrade"), Named<AudioClip>("Pickup"), Named<AudioClip>("Respawn") };

		New("InputManager").AddComponent<InputManager>();
		New("IngameMenu").AddComponent<IngameMenu>();
		New("HUDRadar").AddComponent<HUDRadar>();
		// Insets are in pixels. The health bar is 300 × 20 at (10,10), and the range indicator is
		// 64 × 32 just below it at (10,40).
		Hud("HealthBar", "HealthBar", new Rect(10, 10, 300, 20)).gameObject.AddComponent<HealthBar>();
		Hud("MSRangeHUD", "InRange", new Rect(10, 40, 64, 32)).gameObject.AddComponent<MSRangeHUD>();
		// An inset of (-16,-16,32,32) is a 32-pixel square centred on the element's position; the
		// target cross uses the same.
		Hud("MSDetector", "MotherShipMarker", new Rect(-16, -16, 32, 32)).gameObject.AddComponent<MSDetector>();
		Hud("TargetIndicator", "TargetCross", new Rect(-16, -16, 32, 32)).gameObject.AddComponent<TargetIndicator>();
		New("InfoText").AddComponent<GUIText>().gameObject.AddComponent<InfoText>();
		// The weapon icon starts without a texture; its 64-pixel square begins 74 pixels to the
		// left of its position.
		GUITexture icon = Hud("WeaponIcon", null, new Rect(-74, 10, 64, 64));
		WeaponIcon weapon = icon.gameObject.AddComponent<WeaponIcon>();
		weapon.text = icon.gameObject.AddComponent<GUIText>();
		// Order of the icons: Blaster, CraterMissile, HomingMissile, MiningLaser.
		weapon.Icons = new[] { Named<Texture2D>("Blaster"), Named<Texture2D>("CraterMissile"), Named<Texture2D>("HomingMissile"), Named<Texture2D>("MiningLaser") };
		Music();
		// The LevelGenerator is added last, after the terrain, ships, camera and HUD exist.
		New("LevelGenerator").AddComponent<LevelGenerator>();
	}
}
