/*
 * Turret actor that, after a one-second warm-up, re-picks a target at random intervals and turns a
 * horizontal and a vertical rotator toward it within limits. It fires a pooled missile when the
 * target is in range, aimed at and the cooldown has run out. A target that is not hostile is
 * dropped on the frame it is checked.
 */
using UnityEngine;

public class Turret : SpaceActor
{
	public Transform VerticalRotator;
	public Transform HorizontalRotator;
	public Transform Muzzle;
	public AudioSource GunShotAudio;

	public float shootCooldown = 0.2f;
	public float rotationSpeed = 180;

	public string MissileID = "GunShot";

	public float ShootStrength = 10f;

	public float VerticalLimitUp = 90;
	public float VerticalLimitDown = 20;

	public float HorizontalLimit;

	public float ShootDistance = 200f;
	public float ShootAngle = 10f;

	public SpaceActor Target;
	float aiTimer;
	float shootTimer;

	Quaternion toTargetQ;
	protected float startupTime;
	public float Vertical;
	public float Distance;

	protected override void Awake ()
	{
		base.Awake();
		// Set after base Awake: range 400 and no radar label.
		AttackRange = 400;
		RadarIconText = null;
	}
	protected override void OnDeath (SpaceActor attacker)
	{
		base.OnDeath(attacker);
		SpawnManager.Spawn("FakeExplosion", MyTrans.position);
		Despawn();
	}
	void CheckForTarget ()
	{
		aiTimer -= Time.deltaTime;
		// Retargets only when the random countdown of 0.1 to 1 second ends.
		if (aiTimer > 0)
		{
			return;
		}
		Target = AIManager.GetTarget(this, 0);
		aiTimer = Random.Range(0.1f, 1f);
	}

	void Shoot ()
	{
		shootTimer = shootCooldown;
		Vector3 pos = Muzzle.position;

		Missile mis = SpawnManager.Spawn(MissileID, pos, Muzzle.rotation) as Missile;
		mis.StartVelocity = new Vector3(0, 0, 30f);
		mis.Shooter = this;
		mis.HitStrength = ShootStrength;
		GunShotAudio.Play();
	}
	protected override void Update ()
	{
		base.Update();
		if (Time.timeScale == 0)
		{
			return;
		}
		// Counts only unpaused time, so the turret stays idle for its first second.
		startupTime += Time.deltaTime;
		if (startupTime < 1f)
		{
			return;
		}

		shootTimer -= Time.deltaTime;

		CheckForTarget();
		if (Target == null)
		{
			return;
		}
		if (AITools.IsHostile(Target.MySide, MySide) == false)
		{
			Target = null;
			return;
		}

		Vector3 dir = Target.MyTrans.position - MyTrans.position;
		// toTargetQ faces away from the target; the aim test undoes this by subtracting 180
		// degrees.
		Vector3 myDir = -dir;
		toTargetQ = Quaternion.LookRotation(myDir, MyTrans.up);

		Quaternion horiQ = Quaternion.RotateTowards(HorizontalRotator.rotation, toTargetQ, rotationSpeed * Time.deltaTime);
		if (float.IsNaN(horiQ.w))
		{
			Debug.LogError("Horizontal rotation wrong!", this);
			return;
		}
		HorizontalRotator.rotation = horiQ;

		// Only yaw is kept. With HorizontalLimit 60, y = 300 becomes -60 and passes, while y = 250
		// becomes -110 and clamps to -60; a limit of 0 means no clamp.
		float horizontal = HorizontalRotator.localEulerAngles.y;
		if (HorizontalLimit != 0)
		{
			if (horizontal > 180)
			{
				horizontal -= 360;
			}
			if (Mathf.Abs(horizontal) > HorizontalLimit)
			{
				horizontal = HorizontalLimit * Mathf.Sign(horizontal);
			}
		}
		HorizontalRotator.localEulerAngles = new Vector3(0, horizontal, 0);

		if (float.IsNaN(toTargetQ.w))
		{
			Debug.LogError("Wrong target!");
			return;
		}
		Quaternion forwQ = Quaternion.RotateTowards(VerticalRotator.rotation, toTargetQ, rotationSpeed * Time.deltaTime);
		if (float.IsNaN(forwQ.w))
		{
			return;
		}
		VerticalRotator.rotation = forwQ;

		float vertical = VerticalRotator.localEulerAngles.x;
		// Pitch is mapped to -180..180 and then clamped: with VerticalLimitDown 20, x = 330
		// becomes -30 and clamps to -20.
		if (vertical > 180)
		{
			vertical -= 360;
		}

		vertical = Mathf.Clamp(vertical, -VerticalLimitDown, VerticalLimitUp);
		VerticalRotator.localEulerAngles = new Vector3(vertical, 0, 0);

		float distTo = Distance = dir.magnitude;

		if (distTo < ShootDistance && shootTimer <= 0)
		{
			// Angle is 0 to 180, so Vertical runs from -180 to 0 and nears 0 as the muzzle faces
			// the target; with ShootAngle 10, an angle of 175 gives -5 and fires.
			Vertical = Quaternion.Angle(Muzzle.rotation, toTargetQ) - 180;
			if (Mathf.Abs(Vertical) < ShootAngle)
			{
				RaycastHit hit;
				// A hit on a collider under this turret's own root blocks the shot; any other hit,
				// or none, lets it fire.
				if (Physics.Raycast(Muzzle.position, Muzzle.forward, out hit, ShootDistance))
				{
					if (hit.collider.transform.root != Target && hit.collider.transform.root == MyTrans.root)
					{
						return;
					}
				}
				Shoot();
			}
		}
	}
	public override void Spawn ()
	{
		base.Spawn();
		isDeath = false;
		if (MyDamager != null)
		{
			MyDamager.HitPoints = MyDamager.MaxHitPoints;
		}
	}
}
