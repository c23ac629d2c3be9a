/*
 * Turns input into flight and weapon commands for the player's ship, and handles the player's
 * death, respawn, pickup messages and kill bounties. Awake wires its handlers into the ship's
 * callbacks and loads saved ship data; Start drops the ship onto the ground below. Update then
 * runs each unpaused frame: it counts down the respawn and pickup-message timers, passes input to
 * the ship and switches weapons. The death handler, Update and Respawn share isDeath, gameOver and
 * respawnTimer. The mothership's credits, ore and uranium pay for bounties and respawns.
 */
using UnityEngine;

[RequireComponent(typeof(Ship))]
public class ShipController : MonoBehaviour
{
    public bool isDeath;
    public bool gameOver;
    public float TimeToRespawn = 10f;
    public float respawnTimer;
    public bool isNearMother;
    float cantPickTimer;

    public Ship MyShip;

    static ShipController _instance;
    /// <summary>
    /// Found lazily with FindObjectOfType and cached; if no ShipController exists it returns null
    /// and searches again on the next call.
    /// </summary>
    public static ShipController Instance
    {
        get {
            if(_instance == null)
            {
                _instance = FindObjectOfType(typeof(ShipController)) as ShipController;
            }
            return _instance;
        }
    }

    /// <summary>
    /// Selected weapon slot: 1 is primary, 2 is secondary, 3 is special; the properties below
    /// return defaults for any other value.
    /// </summary>
    int currentWeapon = 1;

    SpaceActor.ActorDelegate ShipDeathInfo;
    SpaceActor.ActorDelegate TargetDestroyedInfo;

    void Awake()
    {
        MyShip = GetComponent<Ship>();
        MyShip.FlightStabilizer = true;
        MyShip.OnItemPickup = ItemPickedUp;
        MyShip.OnCantPickItem = CantPickItem;
        MyShip.MissileCount = 5;
        ShipDeathInfo = delegate(SpaceActor target) {
            // The isDeath guard makes repeated death events during one death report and message
            // only once.
            if(!isDeath)
            {
                isDeath = true;
                Stats.ReportPlayerDeath();
                PCCamera.PlaySound("RandomCry");
                if(MotherShip.PCShip.RespawnCount > 0)
                {
                    // Arms the countdown that Update decrements; Respawn runs once it drops below
                    // zero.
                    respawnTimer = TimeToRespawn;
                    PCCamera.Message("You have died... respawn in " + TimeToRespawn);
                } else {
                    PCCamera.Message("Game over!");
                    gameOver = true;
                }
            }
        };
        MyShip.OnDeathInfo += ShipDeathInfo;
        TargetDestroyedInfo = new SpaceActor.ActorDelegate(TargetDestroyed);
        MyShip.OnTargetDestroyedInfo += TargetDestroyedInfo;
        // Also subscribed to the mothership, so its kills earn the same bounties as the player's.
        MotherShip.PCShip.OnTargetDestroyedInfo += TargetDestroyedInfo;
        MyShip.TargetingMissile = false;
        MyShip.MySide = AISide.Blue;
        // Runs after the defaults above, so anything LoadFromString sets overrides them.
        LoadData();
    }

    void TargetDestroyed(SpaceActor target)
    {
        if (target == null)
            return;
        // Hostile targets of any other type than the three below give no message or credits.
        if(AITools.IsHostile(AISide.Blue, target.MySide))
        {
            if(target is MotherShip)
            {
                PCCamera.Message("Enemy mothership destroyed! 1000 credits bounty!");
                MotherShip.PCShip.Credits += 1000f;
                Stats.ReportCapitolDestruction();
            } else 
            if(target is Ship)
            {
                PCCamera.Message("Enemy ship destroyed! 10 credits bounty!");
                MotherShip.PCShip.Credits += 10f;
                Stats.ReportDroneDestruction();
            } else
            if(target is EnemyBase)
            {
                PCCamera.Message("Enemy base destroyed! 100 credits bounty!");
                MotherShip.PCShip.Credits += 100f;
                Stats.ReportBuildingDestruction();
            }
        } else {
            PCCamera.Message("Friendly unit destroyed!");
        }
    }

    public void MotherShipDestroyed()
    {
        // Setting isDeath before Die means that if Die raises OnDeathInfo, the death handler skips
        // its report and respawn countdown.
        isDeath = true;
        gameOver = true;
        MyShip.Die();
    }

    void ItemPickedUp(string id, int count)
    {
        if(id == "Upgrade")
        {
            PCCamera.PlaySound("Upgrade");
            PCCamera.Message("Picked new upgrade!");
        } else if(id == "Health")
        {
            PCCamera.PlaySound("Upgrade");
            PCCamera.Message("Healing picked!");
        } else 
        {
            PCCamera.PlaySound("Pickup");
            PCCamera.Message("Picked " + count + " of " + id);
            // Exact equality, so the warning only shows when the load lands exactly on the limit.
            if(MyShip.totalWeight == MyShip.maxWeight)
            {
                PCCamera.Message("Cargo hold full!");
            }
        }
    }

    void  CantPickItem (string id, int count)
    {
        // cantPickTimer starts at 0 and Update lowers it every frame, so the first refusal shows
        // at once; after that, messages come at most once every 5 seconds.
        if(cantPickTimer < 0f)
        {
            switch (id) {
            case "Upgrade":
                PCCamera.Message("Can't pick another upgrade!");
                break;
            case "Health":
                PCCamera.Message("Can't pick healing, health on full!");
                break;
            case "Missile":
                PCCamera.Message("Can't pick missiles, missile capacity on max!");
                break;
            default:
                PCCamera.Message("Can't pick " + id + " - cargo hold full!");
                break;
            }
            cantPickTimer = 5f;
        }
    }

    public void InRangeOfMotherShip(bool val)
    {
        // Messages only when the state changes, so repeated calls with the same value stay silent.
        if(isNearMother == val)
            return;
        isNearMother = val;
        PCCamera.Message(val ? "You are now in the range of the ship! Press TAB to access the inventory!" :
                           "You left range of your mothership.");
    }

    void Start()
    {
        var pos = MyShip.MyTrans.position;
        pos.y -= 10;
        RaycastHit info;
        // Casts down from 10 units below the ship to find the ground, then places the ship 50
        // units above the hit; for example, a ship at y=100 with ground at y=20 ends up at y=70.
        if(Physics.Raycast(pos, Vector3.down, out info, 10000f))
        {
            pos = info.point;
            pos.y += 50;
            MyShip.MyTrans.position = pos;
        } else {
            Debug.LogWarning("Can't find pos for the player!");
        }
    }

    public int GetGunAmmo {
        get {
            switch (currentWeapon) {
            case 1:
                return MyShip.PrimaryWeaponCharge;
            case 2:
                return MyShip.MissileCount;
            default:
                return 0;
            }
        }
    }

    public int GetGunIconIndex {
        get {
            switch (currentWeapon) {
            case 1:
                // Icon index: 0 for the Blaster, 3 for any other primary type.
                return (MyShip.PrimaryWeapon == Ship.PrimaryWeaponType.Blaster) ? 0 : 3;
            case 2:
                // Icon index: 1 for the CraterMissile, 2 for any other secondary type; slot 3 and
                // unknown slots give -1.
                return (MyShip.SecondaryWeapon == Ship.SecondaryWeaponType.CraterMissile) ? 1 : 2;
            default:
                return -1;
            }
        }
    }

    public bool CanShoot {
        get {
            switch (currentWeapon) {
            case 1:
                return MyShip.PrimaryEnabled;
            case 2:
                return MyShip.SecondaryEnabled;
            case 3:
                return MyShip.SpecialEnabled;
            default:
                return false;
            }
        }
    }

    void Respawn()
    {
        PCCamera.PlaySound("Respawn");
        // Respawns 40 units above the mothership, refills missiles to 5, and charges the
        // mothership 200 ore and 10 uranium.
        var pos = MotherShip.PCShip.transform.position;
        pos.y += 40;
        MyShip.Respawn(pos, Quaternion.identity);
        isDeath = false;
        MyShip.MissileCount = 5;
        MotherShip.PCShip.OreCount -= 200;
        MotherShip.PCShip.UranCount -= 10;
        PCCamera.Message("You have been respawned");
    }

    void Update()
    {
        // A zero time scale means the game is paused, so timers, input and firing are all frozen.
        if(Time.timeScale == 0f)
            return;
        // After game over the timer is never decremented, so no respawn happens.
        if(isDeath && !gameOver)
        {
            respawnTimer -= Time.deltaTime;
            if(respawnTimer < 0f)
            {
                Respawn();
            }
        }
        cantPickTimer -= Time.deltaTime;

        MyShip.MoveControl = InputManager.MoveVector;
        MyShip.RotateControl = InputManager.RotationVector;
        MyShip.Brake = InputManager.Brake.Pressed;
        // Fire the actual weapon
        if(InputManager.Fire.Pressed)
        {
            switch (currentWeapon) {
            case 1:
                MyShip.ShootPrimary();
                break;
            case 2:
                MyShip.ShootSecondary();
                break;
            case 3:
                MyShip.ShootSpecial();
                break;
            }
        }

        // Change weapon, level 1
        if(InputManager.Weapon1.JustPressed)
        {
            // Pressing the key of the slot already selected toggles its weapon type; pressing it
            // from another slot only selects the slot.
            if(currentWeapon == 1)
            {
                if(MyShip.PrimaryWeapon == Ship.PrimaryWeaponType.Blaster)
                {
                    MyShip.PrimaryWeapon = Ship.PrimaryWeaponType.MiningLaser;
                } else {
                    MyShip.PrimaryWeapon = Ship.PrimaryWeaponType.Blaster;
                }
            }
            currentWeapon = 1;
            MyShip.TargetingMissile = false;
            // Clears the current target on every weapon switch.
            MyShip.primaryTarget = null;
        }

        // Change weapon, level 2
        if(InputManager.Weapon2.JustPressed)
        {
            if(currentWeapon == 2)
            {
                if(MyShip.SecondaryWeapon == Ship.SecondaryWeaponType.CraterMissile)
                {
                    MyShip.SecondaryWeapon = Ship.SecondaryWeaponType.HomingMissile;
                } else {
                    MyShip.SecondaryWeapon = Ship.SecondaryWeaponType.CraterMissile;
                }
            }
            currentWeapon = 2;
            // Target locking is on only while the homing missile is selected.
            MyShip.TargetingMissile = MyShip.SecondaryWeapon == Ship.SecondaryWeaponType.HomingMissile;
            MyShip.primaryTarget = null;
        }

        // Change weapon, level 3
        if(InputManager.Weapon3.JustPressed)
        {
        }

        if(InputManager.Target.JustPressed)
        {
            MyShip.primaryTarget = null;
        }
    }

    public void SaveData()
    {
        PlayerPrefs.SetString("PCDRONE", MyShip.SaveToString());
    }

    protected void LoadData()
    {
        string result = PlayerPrefs.GetString("PCDRONE", null);
        // A missing or empty save leaves the ship with the defaults set in Awake.
        if(string.IsNullOrEmpty(result))
            return;
        MyShip.LoadFromString(result);
    }

    public static void ResetSaveData()
    {
        var defaultData = new Ship.ShipSaveData();
        // Overwrites the saved ship with a freshly constructed ShipSaveData, so the next LoadData
        // restores those defaults.
        PlayerPrefs.SetString("PCDRONE", defaultData.SaveData());
    }
}
