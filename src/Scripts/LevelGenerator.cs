/*
 * Populates a level in Awake with a random number of enemy bases, drones and red mother ships with
 * escorts. All of them are placed in the 1000 to 7000 square on the x/z plane. Each placement
 * tries up to 1000 random points and keeps the first one CheckValid accepts against what has
 * already been spawned. It then sets the height by raycasting down to the terrain from y = 10000.
 * Bases are placed first, then drones, then mother ships, so each group is spaced only against
 * groups already in the lists. The static Settings and MotherShip.PCShip must be ready before this
 * Awake runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelGenerator : MonoBehaviour {
    /// <summary>
    /// Settings is static, so values set before a level loads are read by the next generator's
    /// Awake.
    /// </summary>
    public static GeneratorSettings Settings = new GeneratorSettings();
    /// <summary>
    /// This is the player's mother ship position projected onto the x/z plane (x, z). It is used
    /// for the keep-away distance.
    /// </summary>
    Vector2 mShipPos;

    protected List<EnemyBase> Bases = new List<EnemyBase>();
    protected List<Ship> Enemies = new List<Ship>();
    protected List<MotherShip> MotherShips = new List<MotherShip>();

    float minX = 1000;
    float maxX = 7000;
    float minY = 1000;
    float maxY = 7000;

    void OnEnable() {
    }

    void Awake()
    {
        var shippos = MotherShip.PCShip.transform.position;
        mShipPos = new Vector2(shippos.x, shippos.z);
        if (Settings.maxBases > 0)
        {
            // Integer Random.Range excludes its maximum, so the + 1 makes it inclusive. With the
            // defaults (1, 5) this gives 1 to 5 bases.
            int bases = Random.Range(Settings.minBases, Settings.maxBases + 1);
            for (int i = 0; i < bases; i++)
            {
                Bases.Add(GenerateBase());
            }
        }
        if (Settings.maxEnemies > 0)
        {
            int ships = Random.Range(Settings.minEnemies, Settings.maxEnemies + 1);
            for (int i = 0; i < ships; i++)
            {
                Enemies.Add(GenerateDrone());
            }
        }
        // With the defaults, a 50% roll adds one ship and Range(0, 2) adds 0 or 1 more, for 0 to 2
        // mother ships in total.
        if (Settings.maxShips > 0 || Settings.chanceToSpawnShip > 0)
        {
            int ships = 0;
            if (Settings.chanceToSpawnShip > 0 && Random.Range(0f, 1f) < Settings.chanceToSpawnShip)
            {
                ships = 1;
            }
            if (Settings.maxShips > 0)
            {
                ships += Random.Range(Settings.minShips, Settings.maxShips + 1);
            }
            for (int i = 0; i < ships; i++)
            {
                MotherShips.Add(GenerateShip());
            }
        }
    }

    /// <summary>
    /// Tests a candidate point on the x/z plane. A range of zero or less turns off that check.
    /// Entries that are null, such as failed spawns or destroyed objects, are skipped. It returns
    /// false at the first object that is closer than its range.
    /// </summary>
    bool CheckValid(float x, float y, float basesrange, float shipsrange, float enemiesrange, float PCrange)
    {
        Vector2 p = new Vector2(x, y);
        if (PCrange > 0 && Vector2.Distance(p,mShipPos) < PCrange)
        {
            return false;
        }
        if (basesrange > 0)
        {
            foreach (EnemyBase b in Bases)
            {
                if (b == null)
                {
                    continue;
                }
                var centerpos = b.transform.position;
                Vector2 c = new Vector2(centerpos.x, centerpos.z);
                if (Vector2.Distance(p, c) < basesrange)
                {
                    return false; 
                }
            }
        }
        if (shipsrange > 0)
        {
            foreach (MotherShip s in MotherShips)
            {
                if (s == null)
                {
                    continue;
                }
                var centerpos = s.transform.position;
                Vector2 c = new Vector2(centerpos.x, centerpos.z);
                if (Vector2.Distance(p, c) < shipsrange)
                {
                    return false; 
                }
            }
        }
        if (enemiesrange > 0)
        {
            foreach (Ship s in Enemies)
            {
                if (s == null)
                {
                    continue;
                }
                var centerpos = s.transform.position;
                Vector2 c = new Vector2(centerpos.x, centerpos.z);
                if (Vector2.Distance(p, c) < enemiesrange)
                {
                    return false; 
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Casts a ray straight down for up to 20000 units and returns the y of the first hit. If
    /// nothing is hit, it logs a warning and returns 0.
    /// </summary>
    float GetHeight(Vector3 pos)
    {
        RaycastHit c;
        if (Physics.Raycast(pos, Vector3.down, out c, 20000f))
        {
            return c.point.y;
        }
        Debug.LogWarning("Can't find terrain!");
        return 0;
    }
    /// <summary>
    /// Keeps bases 250 apart and 500 away from the player's ship. If all 1000 tries fail, or the
    /// spawned object is not an EnemyBase, it returns null, and that null still goes into Bases.
    /// </summary>
    EnemyBase GenerateBase()
    {
        int tries = 1000;
        while (tries > 0)
        {
            tries--;
            float x = Random.Range(minX, maxX);
            float y = Random.Range(minY, maxY);
            if (CheckValid(x, y, 250f, 0f, 0f, 500f))
            {
                Vector3 p = new Vector3(x, 10000, y);
                // Bases float between 0 and 15 units above the terrain.
                p.y = GetHeight(p) + Random.Range(0, 15f);
                Quaternion q = Quaternion.Euler(0, Random.Range(0f, 360f), 0);
                return SpawnManager.Spawn("Base", p, q) as EnemyBase;
            }
        }
        return null;
    }
    Ship GenerateDrone()
    {
        int tries = 1000;
        while (tries > 0)
        {
            tries--;
            float x = Random.Range(minX, maxX);
            float y = Random.Range(minY, maxY);
            // Drones need 250 from bases, 300 from mother ships, 100 from other drones and 500
            // from the player's ship.
            if (CheckValid(x, y, 250f, 300f, 100f, 500f))
            {
                Vector3 p = new Vector3(x, 10000, y);
                p.y = GetHeight(p) + 50;            //50 from height
                Quaternion q = Quaternion.Euler(0, Random.Range(0f, 360f), 0);
                return SpawnManager.Spawn("AIShip", p, q) as Ship;
            }
        }
        return null;
    }
    MotherShip GenerateShip()
    {
        int tries = 1000;
        while (tries > 0)
        {
            tries--;
            float x = Random.Range(minX, maxX);
            float y = Random.Range(minY, maxY);
            // Mother ships need 250 from bases, 1000 from other mother ships and 2000 from the
            // player's ship, which keeps them out of the starting area.
            if (CheckValid(x, y, 250f, 1000f, 0f, 2000f))
            {
                Vector3 p = new Vector3(x, 10000, y);
                p.y = GetHeight(p) + 100;            //100 from height
                Quaternion q = Quaternion.Euler(0, Random.Range(0f, 360f), 0);
                MotherShip motherShip = SpawnManager.Spawn("MotherShip", p, q) as MotherShip;
                motherShip.MySide = AISide.Red;
                // Spawns 1 to 3 escorts, since the integer maximum is excluded.
                int childs = Random.Range(1, 4);
                for (int i = 0; i < childs; i++)
                {
                    Vector3 cp = p;
                    // Each axis is offset by 150 to 249 units and scaled by Tools.RandomSign().
                    // Escorts are not checked by CheckValid.
                    cp.x += Random.Range(150, 250) * Tools.RandomSign();
                    cp.z += Random.Range(150, 250) * Tools.RandomSign();
                    cp.y += 30;
                    Ship s = SpawnManager.Spawn("AIShip", cp, q) as Ship;
                    AIController ai = s.GetComponent<AIController>();
                    // Tying each escort's AI to its mother ship links it to that ship. Adding it
                    // to Enemies makes later spacing checks see it.
                    ai.MyBase = motherShip;
                    Enemies.Add(s);
                }
                return motherShip;
            }
        }
        return null;
    }
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Holds the spawn counts; each min/max pair is inclusive. A maximum of 0 skips that group
    /// entirely, except that ships can still come from chanceToSpawnShip.
    /// </summary>
    public class GeneratorSettings
    {
        public int minShips = 0;
        public int minBases = 1;
        public int maxBases = 5;
        public int minEnemies = 5;
        public int maxEnemies = 10;
        public int maxShips = 1;

        /// <summary>
        /// This is the probability, from 0 to 1, of one extra mother ship on top of the minShips to
        /// maxShips roll.
        /// </summary>
        public float chanceToSpawnShip = 0.5f;
    }
}
