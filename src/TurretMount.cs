/*
 * Keeps one Turret under this mount, copies the mount's aiming limits and side into it, and
 * reports its creation and loss through two callbacks. Awake finds a child turret; Start
 * configures it or, if none exists and AutoSpawn is set, spawns one through SpawnManager at the
 * mount's origin. Loss arrives either from DespawnTurret or from the turret's OnDeathInfo event,
 * and both paths unsubscribe, set IsAlive false and fire OnTurretDestroyed.
 */
using UnityEngine;

public class TurretMount : MonoBehaviour
{
	protected Turret myTurret;

	public delegate void TurretMountCallback (TurretMount mount, Turret turret);

	public TurretMountCallback OnTurretDestroyed;
	public TurretMountCallback OnTurretCreated;

	public bool AutoSpawn = true;

	public float HorizontalLimit;
	public float VerticalLimitUp;
	public float VerticalLimitDown;
	public float ShootDistance = 200f;
	public float ShootAngle = 10f;

	private SpaceActor.ActorDelegate TurretDestruction;

	protected AISide _mySide;

	public Turret MyTurret
	{
		get
		{
			return myTurret;
		}
	}
	public AISide MySide
	{
		get
		{
			return _mySide;
		}
		// Forwards the side to a current turret; SetTurret copies it again, so a side set before
		// spawning still applies.
		set
		{
			_mySide = value;
			if (myTurret != null)
			{
				myTurret.MySide = value;
			}
		}
	}
	public bool IsAlive
	{
		get;
		private set;
	}

	void Awake ()
	{
		IsAlive = false;
		myTurret = GetComponentInChildren<Turret>();
		// Created once so the same delegate instance can be added to and removed from OnDeathInfo.
		TurretDestruction = new SpaceActor.ActorDelegate(TurretDestroyedInfo);
	}
	void Start ()
	{
		if (myTurret == null && AutoSpawn)
		{
			SpawnTurret();
		}
		else if (myTurret != null)
		{
			SetTurret();
		}
	}
	void Update ()
	{

	}
	public void DespawnTurret ()
	{
		if (myTurret != null)
		{
			// Kept because myTurret is cleared before the callback runs.
			Turret despawnedTurret = myTurret;
			myTurret.OnDeathInfo -= TurretDestruction;
			myTurret.Despawn();
			myTurret = null;
			IsAlive = false;
			if (OnTurretDestroyed != null)
			{
				OnTurretDestroyed(this, despawnedTurret);
			}
		}
	}
	public void SpawnTurret ()
	{
		// An existing turret is kept; the error is logged only if it is enabled.
		if (myTurret != null)
		{
			if (myTurret.enabled == true)
			{
				Debug.LogError("Turret is already spawned?!", this);
			}
			return;
		}
		myTurret = SpawnManager.Spawn("Turret", transform.position) as Turret;
		myTurret.transform.parent = transform;
		myTurret.transform.localPosition = Vector3.zero;
		myTurret.transform.localRotation = Quaternion.identity;
		SetTurret();
	}
	void SetTurret ()
	{
		if (myTurret != null)
		{
			myTurret.HorizontalLimit = HorizontalLimit;
			myTurret.VerticalLimitUp = VerticalLimitUp;
			myTurret.VerticalLimitDown = VerticalLimitDown;
			myTurret.ShootDistance = ShootDistance;
			myTurret.ShootAngle = ShootAngle;
			myTurret.OnDeathInfo += TurretDestruction;

			myTurret.MySide = MySide;
		}
		if (OnTurretCreated != null)
		{
			OnTurretCreated(this, myTurret);
		}
		IsAlive = true;
	}
	void TurretDestroyedInfo (SpaceActor actor)
	{
		Turret turret = actor as Turret;
		if (turret == null)
		{
			Debug.LogError("Turretmoun received turret destroyed info, but not from the turret!", this);
			return;
		}
		else
		{
			// Deaths reported by any other turret are logged and ignored.
			if (turret != myTurret)
			{
				Debug.LogError("Turretmount received turret destroyed info from different turret!", this);
				return;
			}
		}
		IsAlive = false;
		myTurret.OnDeathInfo -= TurretDestruction;
		if (OnTurretDestroyed != null )
		{
			// Fires before myTurret is cleared, so handlers still see MyTurret.
			OnTurretDestroyed(this, myTurret);
		}
		myTurret = null;
	}
}
