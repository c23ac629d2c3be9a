/*
 * Flies a Rigidbody ship for the player or the AI, fires its weapons, collects pickups, applies
 * upgrade levels and saves its state to a string. Callers set MoveControl, RotateControl, Brake
 * and FlightStabilizer. FixedUpdate turns those inputs into forces, drag, terrain push and roll
 * levelling. Update regenerates weapon charge, drives the thruster effects, casts the forward ray
 * and keeps the missile target current. The Shoot methods spawn projectiles through SpawnManager.
 * Awake must create the UpgradeIndexer before ResetStats, because ResetStats resets all upgrades
 * through it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Awake and FixedUpdate read the Rigidbody unchecked, so Unity is told to always add one alongside
/// this component.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class Ship : SpaceActor
{

    //Weapons//
    //primary
    public enum PrimaryWeaponType { Blaster, PulseLaser, MiningLaser }
    /// <summary>
    /// The shooting methods swap these clips into GunAudioSource; the laser clip loops while
    /// firing, the others restart on each shot.
    /// </summary>
    public AudioClip BlasterSound;
    public AudioClip MissileLaunchSound;
    public AudioClip LaserShotSound;

    public PrimaryWeaponType PrimaryWeapon;
    /// <summary>
    /// Used only by the MiningLaser branch; Awake makes this ship its Shooter.
    /// </summary>
    public LaserGun MyLaser;
    //secondary
    public enum SecondaryWeaponType { CraterMissile, HomingMissile }
    public Missile MyMissile;
    /// <summary>
    /// Chooses which prefab ID ShootSecondary spawns.
    /// </summary>
    public SecondaryWeaponType SecondaryWeapon = SecondaryWeaponType.HomingMissile;

    //movement//
    [HideInInspector]
    public Rigidbody MyBody;
    public AudioSource GunAudioSource;
    public MeshRenderer BodyMesh;
    /// <summary>
    /// Per local axis (x strafe, y lift, z forward); MoveControl multiplies input by this and by
    /// mass, and EngineLevel overwrites it.
    /// </summary>
    public Vector3 ThrusterStrength = new Vector3(300, 300, 600);
    /// <summary>
    /// Scales RotateControl input per axis into angular acceleration.
    /// </summary>
    public Vector3 RotationStrength = new Vector3(2, 2, 2);
    public float StabilizerStrength = 1f;
    /// <summary>
    /// Coefficients of the quadratic drag in FixedUpdate; a z of 0 leaves forward motion without
    /// that drag.
    /// </summary>
    public Vector3 MovementDrag = new Vector3(5f, 5f, 0f);
    public ParticleSystem ThrustEffect;
    public AudioSource Thruster;
    /// <summary>
    /// In Update, sound and particle intensity is 0.2 + speed × this, so a speed of 30 gives 0.5.
    /// </summary>
    public float ThrusterSoundSpeedMod = 0.01f;
    public AudioSource Hit;
    public AudioClip[] HitSounds;

    //control
    public bool TargetingMissile;
    /// <summary>
    /// Raises the CalcDrag strengths in FixedUpdate: angular from 2 to 5, linear from 0.5 to 3.
    /// </summary>
    public bool Brake;
    /// <summary>
    /// Velocity in the ship's local axes, refreshed in each FixedUpdate.
    /// </summary>
    public Vector3 CurrentSpeed;
    public Vector3 CurrentAngularSpeed;
    /// <summary>
    /// Already multiplied by mass; it persists and is applied every physics step until MoveControl
    /// is set again.
    /// </summary>
    protected Vector3 CurrentThrust;
    protected Vector3 CurrentRotation;

    //death logic

    protected float deathTimer;
    protected float deathLifeTime = 10;

    //helpers

    public bool frontalValid;
    public Transform frontalHit;
    public Vector3 frontalPoint;
    public float frontalDistance;
    public SpaceActor frontalActor;

    /// <summary>
    /// Cleared in Update once it is farther than 1000 units or more than 40 degrees off the nose.
    /// </summary>
    public Transform primaryTarget;
    public Vector3 toTarget;
    public float TargetDistance;
    public float TargetAngle;



    public bool FlightStabilizer;

    /// <summary>
    /// Set to 100000 when no terrain is found within 150 units below.
    /// </summary>
    public float TerrainDistance;
    /// <summary>
    /// Only layer 9 (1 &lt;&lt; 9), assigned in Awake.
    /// </summary>
    private int terrainLayerMask;

    /// <summary>
    /// The fire timers count down in Update; a weapon is ready once its timer is below zero.
    /// </summary>
    private float primaryTimer;
    private float secondaryTimer;
    private float primaryChargeTimer;

    /// <summary>
    /// Passes the side to the base and tints the hull to match; a side missing from the switch
    /// keeps the current tint.
    /// </summary>
    public override AISide MySide
    {
        set
        {
            base.MySide = value;
            switch(value)
            {
                case AISide.Red: ModelColor = new Color(1, 0.5f, 0.5f); break;
                case AISide.Neutral: ModelColor = new Color(0.8f, 0.8f, 0.8f); break;
                case AISide.Blue: ModelColor = new Color(0.5f, 0.5f, 1); break;
                case AISide.Green: ModelColor = new Color(0.5f, 1, 0.5f); break;
            }
        }
    }

    public override void Despawn()
    {
        base.Despawn();
        
    }

    public override void Spawn()
    {
        base.Spawn();
        
    }


    /// <summary>
    /// The last local-space velocity measured by FixedUpdate.
    /// </summary>
    public Vector3 Speed
    {
        get { return CurrentSpeed; }
        set { }
    }

    /// <summary>
    /// Example: input (0, 0, 1) with ThrusterStrength.z 600 and mass 2 stores thrust z 1200.
    /// FixedUpdate then scales it by fixedDeltaTime.
    /// </summary>
    public Vector3 MoveControl
    {
        set
        {
            CurrentThrust.x = value.x * ThrusterStrength.x  * MyBody.mass;
            CurrentThrust.y = value.y * ThrusterStrength.y * MyBody.mass;
            CurrentThrust.z = value.z * ThrusterStrength.z * MyBody.mass;
        }
    }

    /// <summary>
    /// Scales input component by component, so (1, 0, 0) with strength (2, 2, 2) gives (2, 0, 0).
    /// </summary>
    public Vector3 RotateControl
    {
        set
        {
            CurrentRotation = Vector3.Scale(value,RotationStrength);
        }
    }

    /// <summary>
    /// Reads and writes the renderer's material, which Unity instances per renderer. Without a
    /// BodyMesh, reads give white and writes do nothing.
    /// </summary>
    public Color ModelColor
    {
        get
        {
            if (BodyMesh != null)
            {
                return BodyMesh.material.color;
            }
            return Color.white;
        }
        set
        {
            if (BodyMesh != null)
            {
                BodyMesh.material.color = value;
            }
        }
    }

    /// <summary>
    /// Regenerates by 1 every primaryChargeSpeed seconds in Update, up to maxPrimaryCharge.
    /// </summary>
    private int primaryCharge = 999;
    private int maxPrimaryCharge = 999;
    private float primaryCooldown = 0.2f;
    private float secondaryCooldown = 2f;
    private float primaryChargeSpeed = 1f;


    /// <summary>
    /// InitUpgrades must run before ResetStats, which calls Upgrades.ResetAll.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();        
        MyBody = GetComponent<Rigidbody>();
        AttackRange = 800;
        terrainLayerMask = 1 << 9;
        InitUpgrades();
        ResetStats();
        
        RadarIconText = "F";

        // The laser has to know its owner before it fires.
        if(MyLaser != null)
        {
            MyLaser.Shooter = this;
        }
    }

    /// <summary>
    /// Enabling gravity lets the wreck fall until Respawn turns gravity off again.
    /// </summary>
    protected override void OnDeath(SpaceActor attacker)
    {
        base.OnDeath(attacker);
        MyBody.useGravity = true;
        SpawnManager.Spawn("FakeExplosion", MyTrans.position);
        ModelColor = new Color(0.3f, 0.3f, 0.3f);

        // Each roll of Random.Range(0, 10) yields 0–9, so only a 9 passes: a 1-in-10 chance of one
        // dropped upgrade per roll, UpgradeCount rolls in all.
        for(int i=0;i<Upgrades.UpgradeCount;i++)
        {
            if (UnityEngine.Random.Range(0, 10) > 8)
                Tools.SpawnItem(MyTrans.position, "Upgrade", 1, 10);
        }
    }


    /// <summary>
    /// Clears detectors, zeroes both velocities and gravity so nothing from the death carries over,
    /// then resets stats.
    /// </summary>
    public override void Respawn(Vector3 position, Quaternion rotation)
    {
        base.Respawn(position, rotation);


        CurrentDetectors.Clear();

        MyBody.angularVelocity = Vector3.zero;
        MyBody.velocity = Vector3.zero;
        MyBody.useGravity = false;

        ResetStats();
    }

    protected override void Update()
    {
        base.Update();
        // While dead, the thruster is silenced, the particles stopped and the rest skipped, so
        // charge and the fire timers freeze.
        if (isDeath)
        {
            if(Thruster!=null)
            {
                Thruster.volume = 0;
            }
            ThrustEffect.emissionRate = 0;

            return;
        }

        // With primaryChargeSpeed 1, charge gains 1 per second.
        primaryChargeTimer -= Time.deltaTime;
        if(primaryChargeTimer<0)
        {
            primaryCharge++;
            primaryCharge = Mathf.Clamp(primaryCharge, 0, maxPrimaryCharge);
            primaryChargeTimer = primaryChargeSpeed;
        }

        // t is 0 unless thrust exceeds 0.2. Example: speed 50 and mod 0.01 give t 0.7, so emission
        // is 35 and volume is capped at 0.5.
        float t = CurrentThrust.magnitude>0.2f ? 1 : 0;
        t *= 0.2f+CurrentSpeed.magnitude*ThrusterSoundSpeedMod;
        ThrustEffect.emissionRate = 50 * Mathf.Clamp01(t);
        t = Mathf.Clamp(t, 0, 0.5f);

         if(Thruster!=null)
        {
            Thruster.volume = t;
        }

        RaycastHit terrain;

        
        // The ray starts at local (0, -4, 20) and runs forward up to 1000 units on all layers.
        Vector3 startPos = MyTrans.TransformPoint(0, -4, 20);
        
        if (Physics.Raycast(startPos, MyTrans.forward, out terrain, 1000))
        {
            frontalValid = true;
            frontalPoint = terrain.point;
            frontalDistance = terrain.distance;
            frontalHit = terrain.collider.transform;
            // Falls back to the collider's root object, so hits on child colliders still find the
            // actor.
            frontalActor = frontalHit.GetComponent<SpaceActor>();
            if(frontalActor==null)
            {
                frontalActor = frontalHit.root.GetComponent<SpaceActor>();
            }
        }
        else
        {
            frontalValid = false;
        }

        // The distance and angle checks drop a target that is too far or outside a 40-degree cone.
        if (primaryTarget != null)
        {
            toTarget = primaryTarget.position - MyTrans.position;
            TargetDistance = toTarget.magnitude;
            if(TargetDistance>1000)
            {
                primaryTarget = null;
            }

            TargetAngle = Quaternion.Angle(MyBody.rotation,Quaternion.LookRotation(toTarget));

            if(TargetAngle>40)
            {
                primaryTarget = null;
            }
        }

        // Prefers a hostile actor straight ahead; only if there is none does it ask AIManager for
        // a target.
        if (TargetingMissile && primaryTarget ==null)
        {
            
            if(frontalValid && frontalActor!=null)
            {
                if(AITools.IsHostile(MySide, frontalActor.MySide))
                {
                    primaryTarget = frontalActor.MyTrans;
                }
            }
            
            if(primaryTarget==null)
            {
                SpaceActor e = AIManager.GetMissileTarget(this);
                if (e != null)
                {
                    primaryTarget = e.MyTrans;
                }

            }
        }

        primaryTimer -= Time.deltaTime;
        secondaryTimer -= Time.deltaTime;
    }

    /// <summary>
    /// Per axis, returns zero when control and speed have the same sign (per Tools.SameSign);
    /// otherwise it opposes the speed. Example: speed.x 10, control.x -1, fixedDeltaTime 0.02 and
    /// strength 2 give -0.4.
    /// </summary>
    protected Vector3 CalcDrag(Vector3 speed, Vector3 control, float strength)
    {
        return new Vector3(
        Tools.SameSign(control.x, speed.x) ? 0 : -speed.x * Time.fixedDeltaTime * strength,
        Tools.SameSign(control.y, speed.y) ? 0 : -speed.y * Time.fixedDeltaTime * strength,
        Tools.SameSign(control.z, speed.z) ? 0 : -speed.z * Time.fixedDeltaTime * strength);
    }

    /// <summary>
    /// A new hit sound starts only when none is playing, so rapid collisions do not cut each other
    /// off; the int Range upper bound is exclusive, so the index stays in range.
    /// </summary>
    void OnCollisionEnter(Collision col)
    {
        if (Hit != null && !Hit.isPlaying)
        {
            Hit.clip = HitSounds[UnityEngine.Random.Range(0, HitSounds.Length)];
            Hit.Play();
        }
    }

    /// <summary>
    /// Forces are applied in ship-local axes in this order: terrain push, thrust, angular drag,
    /// rotation, linear drag, quadratic drag, then roll levelling.
    /// </summary>
    void FixedUpdate()
    {
        if (isDeath) return;
        RaycastHit terrain;
        Vector3 startPos = MyTrans.position;
        // Within 10 units of layer-9 ground the ship gets +20 velocity change on each step. With
        // no ground inside 150 units it is pulled down by 10 on each step.
        if (Physics.Raycast(startPos, Vector3.down, out terrain, 150, terrainLayerMask))
        {
            TerrainDistance = Vector3.Distance(terrain.point, MyTrans.position);
            if (TerrainDistance < 10)
            {
                MyBody.AddForce(0, 20, 0, ForceMode.VelocityChange);
            }
        }
        else
        {
            MyBody.AddForce(0, -10, 0, ForceMode.VelocityChange);
            TerrainDistance = 100000;
        }

        // Local axes are needed because inputs and drag are defined per ship axis.
        CurrentSpeed = MyTrans.InverseTransformDirection(MyBody.velocity);
        CurrentAngularSpeed = MyTrans.InverseTransformDirection(MyBody.angularVelocity);

        Vector3 t;

        // Uses the default ForceMode.Force, scaled again by fixedDeltaTime.
        t = CurrentThrust;
        t *= Time.fixedDeltaTime;
        MyBody.AddRelativeForce(t);
        
        Vector3 dragAngForce = CalcDrag(CurrentAngularSpeed, CurrentRotation, Brake ? 5 : 2);
        MyBody.AddRelativeTorque(dragAngForce, ForceMode.Acceleration);

        Vector3 rotForce = CurrentRotation;
        // Mathf.Sign returns 1 for zero. Yaw input is doubled when it opposes the current yaw
        // spin, so turns reverse faster.
        if(Mathf.Sign(CurrentRotation.y)!=Mathf.Sign(CurrentAngularSpeed.y))
        {
            rotForce.y *= 2;
        }
        rotForce*=Time.fixedDeltaTime;
        MyBody.AddRelativeTorque(rotForce,ForceMode.Acceleration);
        
        Vector3 dragForce = CalcDrag(CurrentSpeed, CurrentThrust, Brake ? 3f : 0.5f);
        MyBody.AddRelativeForce(dragForce , ForceMode.Acceleration);

        // Builds -v·|v| on each axis, drag that grows with the square of speed. Example: v.x 4 and
        // MovementDrag.x 5 give -80 before mass and fixedDeltaTime.
        Vector3 newRelativeSpeed = new Vector3(-CurrentSpeed.x * Mathf.Abs(CurrentSpeed.x), -CurrentSpeed.y * Mathf.Abs(CurrentSpeed.y), -CurrentSpeed.z * Mathf.Abs(CurrentSpeed.z));

        Vector3 drag = Vector3.Scale(MovementDrag, newRelativeSpeed);
        // Strafing or lifting cuts that axis's quadratic drag to 10%; forward thrust gets no such
        // cut.
        if (CurrentThrust.x != 0)
        {
            drag.x *= 0.1f;
        }
        if (CurrentThrust.y != 0)
        {
            drag.y *= 0.1f;
        }





        MyBody.AddRelativeForce(drag * MyBody.mass * Time.fixedDeltaTime);

        // When on, the ship is turned toward a roll-level pose with the same heading at 20 degrees
        // per second, writing the transform directly.
        Quaternion currentRot = MyTrans.rotation;
        Quaternion stabil = Quaternion.LookRotation(MyTrans.forward, Vector3.up);
        if (FlightStabilizer)
        {
            MyTrans.rotation = Quaternion.RotateTowards(currentRot, stabil, 20 * Time.fixedDeltaTime);
        }
    }

    public void PrimaryChargeToMax()
    {
        primaryCharge = maxPrimaryCharge;
    }

    public int PrimaryWeaponCharge { get { return primaryCharge; } }

    /// <summary>
    /// Requires both the cooldown to have expired and charge left.
    /// </summary>
    public bool PrimaryEnabled { get { return primaryTimer < 0 && primaryCharge > 0; } }

    public bool SecondaryEnabled
    {
        get
        {
            // With TargetingMissile on, a target must be held; ShootSecondary itself checks only
            // the timer and the missile count.
            return secondaryTimer < 0 && MissileCount > 0 && (!TargetingMissile || primaryTarget!=null);
        }
    }

    public void ShootPrimary()
    {
        if (isDeath) return;
        if (PrimaryEnabled)
        {
            switch (PrimaryWeapon)
            {
                // Each call fires the laser and has a 1% chance of using one charge. No cooldown
                // is set. The clip is swapped only when different and restarted only when stopped,
                // so it plays continuously.
                case PrimaryWeaponType.MiningLaser:
                    if (MyLaser == null) return;
                    MyLaser.Fire();
                    if (UnityEngine.Random.Range(0f, 1f) > 0.99f)
                    {
                        primaryCharge--;
                    }
                    if (GunAudioSource.clip != LaserShotSound)
                    {
                        GunAudioSource.Stop();
                        GunAudioSource.clip = LaserShotSound;
                    }
                    if (!GunAudioSource.isPlaying)
                    {
                        GunAudioSource.Play();
                    }

                    break;
                // Level n fires up to n bolts at local offsets with hit strength 5. Each extra
                // bolt needs charge above its index. Charge then drops by the full BlasterLevel;
                // for example, charge 10 at level 3 fires three bolts and leaves 7.
                case PrimaryWeaponType.Blaster:
                    switch (BlasterLevel)
                    {
                        case 1:
                            Shoot("GunShot", new Vector3(0, -4, +8), 5f);
                            break;
                        case 2:
                            Shoot("GunShot", new Vector3(-1, -4, +8), 5f);
                            if (primaryCharge > 1)
                                Shoot("GunShot", new Vector3(1, -4, +8), 5f);
                            break;
                        case 3:
                            Shoot("GunShot", new Vector3(0, -2, +8), 5f);
                            if (primaryCharge > 1)
                                Shoot("GunShot", new Vector3(-1, -4, +8), 5f);
                            if (primaryCharge > 2)
                                Shoot("GunShot", new Vector3(1, -4, +8), 5f);
                            break;
                        case 4:
                            Shoot("GunShot", new Vector3(-1, -2, +8), 5f);
                            if (primaryCharge > 1)
                                Shoot("GunShot", new Vector3(1, -2, +8), 5f);
                            if (primaryCharge > 2)
                                Shoot("GunShot", new Vector3(-1, -4, +8), 5f);
                            if (primaryCharge > 3)
                                Shoot("GunShot", new Vector3(1, -4, +8), 5f);
                            break;
                    }
                    primaryCharge -= BlasterLevel;
                    primaryTimer = primaryCooldown;
                    if (GunAudioSource != null)
                    {
                        GunAudioSource.Stop();
                        GunAudioSource.clip = BlasterSound;
                        GunAudioSource.Play();
                    }
                    break;
            }
        }


    }

    public void ShootSecondary()
    {
        if (isDeath) return;
        if (MissileCount == 0) return;
        if (secondaryTimer <= 0)
        {
            // A missile is spent before the spawn; a homing missile gets a target only when one is
            // held.
            MissileCount--;
            switch (SecondaryWeapon)
            {
                case SecondaryWeaponType.CraterMissile:
                    Shoot("CraterMissile", new Vector3(0, 0, 4), 0);
                    break;
                case SecondaryWeaponType.HomingMissile:
                    Missile m = Shoot("HomingMissile", new Vector3(0, 0, 4), 0);
                    if (primaryTarget != null)
                    {
                        m.Target = primaryTarget;
                    }
                    break;
            }
            GunAudioSource.Stop();
            GunAudioSource.clip = MissileLaunchSound;
            GunAudioSource.Play();
            secondaryTimer = secondaryCooldown;
        }
    }

    public void ShootSpecial()
    {
        if (isDeath) return;
    }

    public bool SpecialEnabled { get { return false; } }

    /// <summary>
    /// Converts the local offset to world space and spawns facing forward. Start velocity keeps no
    /// backward part, keeps 20% of the sideways parts and adds 5 forward. Example: ship speed (10,
    /// -5, -3) gives (2, -1, 5). A str of 0 keeps the missile's own HitStrength.
    /// </summary>
    public Missile Shoot(string ID, Vector3 pos, float str = 0)
    {
        if (isDeath) return null;
        pos = MyTrans.TransformPoint(pos);
        Missile m = SpawnManager.Spawn(ID, pos, Quaternion.LookRotation(MyTrans.forward)) as Missile;
        m.StartVelocity = CurrentSpeed;
        if (m.StartVelocity.z < 0)
        {
            m.StartVelocity.z = 0;
        }
        m.StartVelocity.x *= 0.2f;
        m.StartVelocity.y *= 0.2f;
        m.StartVelocity.z += 5;
        m.Shooter = this;
        if (str != 0)
        {
            m.HitStrength = str;
        }

        return m;
    }

    /**Pickables***/
#region Pickable

    public List<ShipDetector> CurrentDetectors = new List<ShipDetector>();

    /// <summary>
    /// Signature of the OnItemPickup and OnCantPickItem callbacks.
    /// </summary>
    public delegate void ItemPickedUp(string id, int ammount);

    public void OnDetectorEnter(ShipDetector detector)
    {
        // Ignores duplicates, so a detector is listed at most once.
        if (CurrentDetectors.Contains(detector)) return;
        CurrentDetectors.Add(detector);
    }

    public void OnDetectorExit(ShipDetector detector)
    {
        CurrentDetectors.Remove(detector);
    }

    /// <summary>
    /// Sum of cargo counts, compared against maxWeight, which CargoHold sets.
    /// </summary>
    public int totalWeight=0;
    public int maxWeight = 20;

    /// <summary>
    /// A zero amount is ignored; otherwise weight, inventory and the pickup event all grow by the
    /// amount.
    /// </summary>
    public void PickItem(string id, int ammount)
    {
        if (ammount == 0) return;
        totalWeight += ammount;
        this.Inventory.Add(id, ammount);
        if (OnItemPickup != null)
        {
            OnItemPickup(id, ammount);
        }
    }
    /// <summary>
    /// Returns true only when the item was fully consumed. Upgrade, Health and Missile are special
    /// IDs; any other ID is cargo, limited by weight.
    /// </summary>
    public bool PickUp(Pickup item)
    {
        if (string.IsNullOrEmpty(item.PickupID)) return false;
        if (isDeath) return false;
        switch (item.PickupID)
        {
            case "Upgrade":
                // Whether RandomUpgrade(3) succeeds decides which event fires and what is
                // returned.
                bool isPicked = Upgrades.RandomUpgrade(3);
                if (isPicked)
                {
                    if (OnItemPickup != null)
                    {
                        OnItemPickup(item.PickupID, item.Ammount);
                    }
                    return true;
                }
                else
                {
                    if (OnCantPickItem != null)
                    {
                        OnCantPickItem(item.PickupID, item.Ammount);
                    }
                    return false;
                }
            case "Health":
                // Only a damaged ship takes the pickup, and it heals fully whatever the amount.
                if (MyDamager.HitPoints < MyDamager.MaxHitPoints)
                {
                    MyDamager.HitPoints = MyDamager.MaxHitPoints;
                    if (OnItemPickup != null)
                    {
                        OnItemPickup(item.PickupID, item.Ammount);
                    }
                    return true;
                }
                else
                {
                    if (OnCantPickItem != null)
                    {
                        OnCantPickItem(item.PickupID, item.Ammount);
                    }
                    return false;
                }

            case "Missile":
                if (MissileCount < maxMissileCount)
                {
                    MissileCount += item.Ammount;
                    // The lower bound equals the value, so this acts only as a cap. Example: 4
                    // held, max 5, pickup of 3 gives 5; the event still reports the full 3.
                    MissileCount = Mathf.Clamp(MissileCount, MissileCount, maxMissileCount);
                    if (OnItemPickup != null)
                    {
                        OnItemPickup(item.PickupID, item.Ammount);
                    }
                    return true;
                }
                else
                {
                    if (OnCantPickItem != null)
                    {
                        OnCantPickItem(item.PickupID, item.Ammount);
                    }
                    return false;
                }

            default:
                int taken = 0;
                bool isReal = true;
                // Partial pickup: with weight 18 of 20 and an item of 5, 2 are taken, the item
                // keeps 3, and false is returned so it stays in the world. With no room, nothing
                // changes.
                if (totalWeight + item.Ammount > maxWeight)
                {
                    isReal = false;
                    taken = maxWeight - totalWeight;
                    if (taken > 0)
                    {
                        item.Ammount -= taken;
                    }
                    else
                    {
                        if (OnCantPickItem != null)
                        {
                            OnCantPickItem(item.PickupID, item.Ammount);
                        }
                        return false;
                    }
                }
                else
                {
                    taken = item.Ammount;
                }
                PickItem(item.PickupID, taken);
                return isReal;

        }


    }
#endregion



    #region Upgrades

    /// <summary>
    /// Upgrade keys match those in the ShipSaveData defaults. Level 1–5 maps to a cargo limit of
    /// 30–500; other values only log.
    /// </summary>
    [Upgrade("Ship_CargoHold")]
    protected int CargoHold
    {
        get
        {
            return _holdLevel;
        }
        set
        {
            _holdLevel = value;
            switch (value)
            {
                case 1:
                    maxWeight = 30;
                    break;
                case 2:
                    maxWeight = 50;
                    break;
                case 3:
                    maxWeight = 100;
                    break;
                case 4:
                    maxWeight = 200;
                    break;
                case 5:
                    maxWeight = 500;
                    break;
                default:
                    Debug.Log("Unknown level cargo hold");
                    break;
            }
        }
    }
    private int _holdLevel = 1;

    /// <summary>
    /// Level 1–4 replaces ThrusterStrength wholesale.
    /// </summary>
    [Upgrade("Ship_Engine")]
    protected int EngineLevel
    {
        get
        {
            return _engineLevel;
        }
        set
        {
            _engineLevel = value;
            switch (value)
            {
                case 1:
                    ThrusterStrength = new Vector3(500, 500, 1000);
                    break;
                case 2:
                    ThrusterStrength = new Vector3(700, 700, 1200);
                    break;
                case 3:
                    ThrusterStrength = new Vector3(900, 900, 1400);
                    break;
                case 4:
                    ThrusterStrength = new Vector3(1200, 1200, 1500);
                    break;
                default:
                    Debug.Log("Unknown engine level value");
                    break;
            }
        }
    }
    private int _engineLevel = 1;

    /// <summary>
    /// Level 1–4 sets MyDamager.ArmorCoeficient from 1 down to 0.2.
    /// </summary>
    [Upgrade("Ship_Armor")]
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
                    MyDamager.ArmorCoeficient = 0.8f;
                    break;
                case 3:
                    MyDamager.ArmorCoeficient = 0.5f;
                    break;
                case 4:
                    MyDamager.ArmorCoeficient = 0.2f;
                    break;
                default:
                    Debug.Log("Unknown engine level value");
                    break;
            }
        }
    }
    protected int _armorLevel = 1;

    /// <summary>
    /// Besides blasterPower, the level also sets how many bolts ShootPrimary fires and how much
    /// charge each shot costs.
    /// </summary>
    [Upgrade("Ship_Blaster")]
    protected int BlasterLevel
    {
        get
        {
            return _blasterLevel;
        }
        set
        {
            _blasterLevel = value;
            switch (value)
            {
                case 1:
                    blasterPower = 5;
                    break;
                case 2:
                    blasterPower = 10;
                    break;
                case 3:
                    blasterPower = 15;
                    break;
                case 4:
                    blasterPower = 20;
                    break;
                default:
                    Debug.Log("Unknown blaster level value");
                    break;
            }
        }
    }
    protected int _blasterLevel = 1;
    protected float blasterPower = 10;

    /// <summary>
    /// Level 1–4 sets maxMissileCount from 5 to 20. Other values leave it unchanged, with no log.
    /// </summary>
    [Upgrade("Ship_MissileHold")]
    protected int CraterMissiles
    {
        get
        {
            return _craterMissiles;
        }
        set
        {
            _craterMissiles = value;
            switch (value)
            {
                case 1:
                    maxMissileCount = 5;
                    break;
                case 2:
                    maxMissileCount = 10;
                    break;
                case 3:
                    maxMissileCount = 15;
                    break;
                case 4:
                    maxMissileCount = 20;
                    break;
            }
        }
    }
    protected int _craterMissiles;




    public int MissileCount;
    public int maxMissileCount;


    public Dictionary<string, int> GetUpgrades()
    {
        return Upgrades.GetAllUpgrades();
    }
    /// <summary>
    /// With reset set, all upgrades are reset before the given values are applied; without it, keys
    /// absent from the dictionary keep their current levels.
    /// </summary>
    public void SetUpgrades(Dictionary<string, int> allValues, bool reset = false)
    {
        if (reset)
        {
            Upgrades.ResetAll();
        }
        Upgrades.SetAllUpgrades(allValues);
    }

    private void InitUpgrades()
    {
        Upgrades = new UpgradeIndexer(this);
    }

    public ItemPickedUp OnItemPickup;
    public ItemPickedUp OnCantPickItem;

    public UpgradeIndexer Upgrades;

    /// <summary>
    /// Restores full hit points and empties the cargo. MissileCount is not touched here.
    /// </summary>
    private void ResetStats()
    {
        Upgrades.ResetAll();

        MyDamager.HitPoints = MyDamager.MaxHitPoints;
        this.Inventory.Clear();
        totalWeight = 0;

    }
    #endregion


    #region SaveToString

    /// <summary>
    /// Output looks like "HP:200;MISSILE:5;INV:id:n;UPG:key:n;".
    /// </summary>
    public string SaveToString()
    {
        ShipSaveData ss = new ShipSaveData(this);
        return ss.SaveData();
    }

    /// <summary>
    /// Carries the saved HP, missiles, cargo and upgrade levels between a Ship and the
    /// ';'-separated "KEY:value" string.
    /// </summary>
    public class ShipSaveData
    {
        public float HP;
        public int MissileCount;
        public Inventory Inventory;
        public Dictionary<string, int> Upgrades;

        /// <summary>
        /// New-game defaults: 200 HP, 5 missiles, empty cargo and every upgrade at level 1.
        /// </summary>
        public ShipSaveData()
        {
            HP = 200;
            MissileCount = 5;
            Inventory = new Inventory();
            Upgrades = new Dictionary<string, int>();
            Upgrades.Add("Ship_CargoHold", 1);
            Upgrades.Add("Ship_Engine", 1);
            Upgrades.Add("Ship_Armor", 1);
            Upgrades.Add("Ship_Blaster", 1);
            Upgrades.Add("Ship_MissileHold", 1);
        }
        public ShipSaveData(string source)
        {
            LoadData(source);
        }

        /// <summary>
        /// Takes the ship's Inventory object as it is; Upgrades comes from GetAllUpgrades.
        /// </summary>
        public ShipSaveData(Ship ship)
        {
            HP = ship.MyDamager.HitPoints;
            MissileCount = ship.MissileCount;
            Inventory = ship.Inventory;
            Upgrades = ship.Upgrades.GetAllUpgrades();
        }

        /// <summary>
        /// Splits on ';', skips blank entries, splits each on ':'. Example: "HP:150.5;INV:ore:3;"
        /// gives HP 150.5 and ore 3. HP uses the invariant culture; the integers use the current
        /// culture. Unknown keys are logged and skipped, and missing keys leave their fields at
        /// type defaults.
        /// </summary>
        public void LoadData(string save)
        {
            Inventory = new Inventory();
            Upgrades = new Dictionary<string, int>();

            string[] lines = save.Split(';');

            foreach (string line in lines)
            {
                string l = line.Trim();
                if (string.IsNullOrEmpty(l)) continue;
                string[] s = l.Split(':');
                switch (s[0])
                {
                    case "HP":
                        HP = float.Parse(s[1], CultureInfo.InvariantCulture);
                        break;
                    case "INV":
                        Inventory[s[1]] = int.Parse(s[2]);
                        break;
                    case "MISSILE":
                        MissileCount = int.Parse(s[1]);
                        break;
                    case "UPG":
                        Upgrades[s[1]] = int.Parse(s[2]);
                        break;
                    default:
                        Debug.LogError("Unknown key in space ship save data: " + l);
                        break;
                }


            }
        }

        /// <summary>
        /// Writes HP with the invariant culture, so LoadData can parse it back.
        /// </summary>
        public string SaveData()
        {
            System.Text.StringBuilder ss = new System.Text.StringBuilder();
            ss.Append(string.Format("HP:{0};", HP.ToString(CultureInfo.InvariantCulture)));
            ss.Append(string.Format("MISSILE:{0};", MissileCount));

            foreach (var item in Inventory)
            {
                ss.Append(string.Format("INV:{0}:{1};", item.ID, item.Count));
            }
            foreach (var item in Upgrades)
            {
                ss.Append(string.Format("UPG:{0}:{1};", item.Key, item.Value));
            }
            return ss.ToString();
        }
    }

    /// <summary>
    /// Recomputes totalWeight from the loaded counts, since the save does not store it. Upgrades
    /// are applied without a reset, so levels not in the save stay as they are.
    /// </summary>
    public void LoadFromString(string save)
    {
        ShipSaveData ss = new ShipSaveData(save);
        MyDamager.HitPoints = ss.HP;
        Inventory = ss.Inventory;
        totalWeight = 0;
        foreach (var item in Inventory)
        {
            totalWeight += item.Count;
        }
        MissileCount = ss.MissileCount;
        SetUpgrades(ss.Upgrades);
    }
    #endregion
}
