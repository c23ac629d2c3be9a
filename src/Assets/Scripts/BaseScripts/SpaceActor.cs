/*
 * Models a combat actor that belongs to an AI side, tracks how many of its turrets work, and
 * reacts to hits and death reported by its Damager. Awake wires the damager's reports and collects
 * child turret mounts. Start then subscribes to each mount's create and destroy events and counts
 * live turrets, so it relies on Awake having run. Update keeps trying to register with AIManager
 * until it succeeds, and rebuilds dead turrets one at a time on a 30 second timer. Death raises
 * OnDeathInfo, credits the killer, removes turrets, drops the inventory as items and unregisters.
 */
using UnityEngine;

public class SpaceActor : IPoolable
{
    public delegate void ActorDelegate(SpaceActor actor);
    public bool AlwaysOnRadar;

    public event ActorDelegate OnDeathInfo;
    public event ActorDelegate OnTargetDestroyedInfo;

    public float AvoidSize;
    public bool isDeath;
    public Damager MyDamager;
    public AISide StartingSide;

    /// <summary>
    /// Setting the side also pushes it to the damager and every turret mount, so they stay on the
    /// actor's side.
    /// </summary>
    public virtual AISide MySide{
        get { return _mySide; }
        set { _mySide = value; 
              if(MyDamager != null)
                  MyDamager.MySide = _mySide;
              if(TurretMounts != null)
                  foreach (var item in TurretMounts) {
                      item.MySide = value;
                  }
            }
    }

    protected virtual void Awake()
    {
        MySide = StartingSide;
        if(MyDamager == null)
            MyDamager = GetComponent<Damager>();
        MyDamager.MySide = _mySide;
        MyTrans = transform;
        // The isDeath check stops a repeated death report from running OnDeath again.
        MyDamager.OnDeathInfo += new Damager.DamageReport(delegate (Damager dam, SpaceActor shooter) {
            if(!isDeath)
                OnDeath(shooter);
        });
        MyDamager.OnHitInfo += new Damager.DamageReport(delegate (Damager dam, SpaceActor shooter) {
            if(!isDeath)
                OnHit(shooter);
        });
        TurretMounts = GetComponentsInChildren<TurretMount>();
        // Kept in a field so the same delegate instance can later be unsubscribed from a turret.
        TurretDestroyedTarget = new ActorDelegate(delegate (SpaceActor target) {
            ReportTargetDestroyed(target);
        });
    }

    public override void Start ()
    {
        base.Start ();
        foreach (var item in TurretMounts) {
            item.MySide = MySide;
            item.OnTurretCreated += TurretMount_OnTurretCreated;
            item.OnTurretDestroyed += TurretMount_OnTurretDestroyed;
            // Only turrets alive now are counted here; turrets built later are counted in
            // TurretMount_OnTurretCreated.
            if(item.IsAlive)
            {
                item.MyTurret.OnTargetDestroyedInfo += TurretDestroyedTarget;
                _workingTurretCount += 1;
            }
        }
    }

    protected virtual void OnEnable()
    {
        registerMe = true;
    }
    
    protected virtual void OnDisable()
    {
        // registerMe is false only after Register succeeded in Update, so only then is there
        // something to unregister.
        if(!registerMe)
            AIManager.UnRegister(this);
    }

    protected const float timeToRepairTurret = 30f;
    protected TurretMount[] TurretMounts;
    protected float turretRepairTimer;
    /// <summary>
    /// Rebuilds just the first dead mount found; Update calls this again after each timer period
    /// until all mounts are back.
    /// </summary>
    protected void RepairTurret()
    {
        foreach (var item in TurretMounts) {
            if(!item.IsAlive)
            {
                item.SpawnTurret();
                return;
            }
        }
    }

    public int TotalTurrets{
        get{ return TurretMounts.Length; }
    }

    public int WorkingTurrets{
        get{ return _workingTurretCount; }
    }

    protected int _workingTurretCount;
    public bool FakeAutoRepairTurret;

    protected bool registerMe;

    protected virtual void Update()
    {
        if(isDeath)
            return;
        // Retries every frame until Register returns true.
        if(registerMe)
            registerMe = !AIManager.Register(this);
        turretRepairTimer -= Time.deltaTime;
        // Example: 3 mounts, 1 working; when the timer runs out one mount is rebuilt, and if fewer
        // than 3 still work the timer restarts at 30.
        if(turretRepairTimer < 0f && _workingTurretCount != TurretMounts.Length)
        {
            RepairTurret();
            if(_workingTurretCount < TurretMounts.Length){
                turretRepairTimer = timeToRepairTurret;
            }
        }
    }

    public virtual void Die()
    {
        OnDeath(null);
    }

    protected virtual void OnDeath(SpaceActor attacker)
    {
        isDeath = true;
        if(OnDeathInfo != null)
            OnDeathInfo(this);
        // A null attacker, as passed by Die, credits no one.
        if(attacker != null)
            attacker.ReportTargetDestroyed(this);
        foreach (var item in TurretMounts) {
            item.DespawnTurret();
        }
        foreach(var item in Inventory)
        {
            var count = item.Count;
            // Stacks over 100 drop as random piles of 80 to 99 until at most 100 remain, e.g. 250
            // gives 90, then 85, then a final 75.
            while(count > 100)
            {
                var mycount = UnityEngine.Random.Range(80, 100);
                Tools.SpawnItem(MyTrans.position, item.ID, mycount, SpawnItemRadius);
                count -= mycount;
            }
            Tools.SpawnItem(MyTrans.position, item.ID, count, SpawnItemRadius);
        }
        AIManager.UnRegister(this);
    }

    public virtual void Respawn(Vector3 position, Quaternion rotation)
    {
        // Clearing isDeath and setting registerMe lets Update resume and register again on the
        // next frame.
        isDeath = false;
        registerMe = true;
        MyTrans.position = position;
        MyTrans.rotation = rotation;
    }

    protected virtual void OnHit(SpaceActor attacker)
    {
    }

    public virtual void ReportTargetDestroyed(SpaceActor actor)
    {
        if(OnTargetDestroyedInfo != null)
            OnTargetDestroyedInfo(actor);
    }

    protected float SpawnItemRadius = 10f;
    public string RadarIconText = "?";
    public Inventory Inventory = new Inventory();

    public int RadarIconID = -1;

    public float AttackRange = 400f;
    public float DetectionSize = 10f;

	protected AISide _mySide;
    public Transform MyTrans;
    void TurretMount_OnTurretCreated (TurretMount mount, Turret turret)
    {
        turret.OnTargetDestroyedInfo += TurretDestroyedTarget;
        _workingTurretCount += 1;
    }

    void TurretMount_OnTurretDestroyed (TurretMount mount, Turret turret)
    {
        turret.OnTargetDestroyedInfo -= TurretDestroyedTarget;
        _workingTurretCount -= 1;
        // The timer only restarts if it is not already counting down, so a further loss doesn't
        // delay a pending repair.
        if(turretRepairTimer <= 0)
        {
            turretRepairTimer = timeToRepairTurret;
        }
    }

    ActorDelegate TurretDestroyedTarget;
}
