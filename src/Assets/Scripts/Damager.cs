/*
 * Tracks hit points for one object. OnDamage subtracts armor-scaled damage and then either reports
 * a hit or triggers death. Update drives smoke emission from the missing health and slowly
 * regenerates after a quiet period. When OnDeathInfo has subscribers, they take over death
 * handling; with none, the object is destroyed.
 */
using UnityEngine;

public class Damager : MonoBehaviour {

	public AISide MySide;

	public ParticleSystem DamageSmoke;
	public ParticleSystem[] DamageSmokes;

	public float HitPoints = 100;
	public float MaxHitPoints = 100;

	/// <summary>
	/// Multiplier applied to every incoming damage amount.
	/// </summary>
	public float ArmorCoeficient = 1;

	public bool Invincible = false;

	public bool AutoHeal = true;
	/// <summary>
	/// Seconds after the last hit before healing starts; healStrength is hit points regained per
	/// second.
	/// </summary>
	public float healCooldown = 5;
	public float healStrength = 1;
	public float healTimer;

	public delegate void DamageReport(Damager dam, SpaceActor shooter);
	public event DamageReport OnDeathInfo;
	public event DamageReport OnHitInfo;

	public void Start() {
		HitPoints = MaxHitPoints;
		if (DamageSmoke!=null) {
			DamageSmoke.enableEmission = false;
		}
	}

	private void UpdateSmoke(ParticleSystem ps , int emRate) {
		if (ps==null) return;
		if (emRate==0) ps.Stop();
		else {
			ps.enableEmission = true;
			if (!ps.isPlaying) ps.Play();
			ps.emissionRate = emRate;

		}
	}

	void Update() {
		int emRate = 0;

		if (HitPoints < MaxHitPoints) {
			float hp = Mathf.Clamp(HitPoints,0,MaxHitPoints);
			// Missing-health percentage becomes the particle rate: with max 100 and 25 HP, the
			// rate is (1 - 0.25) * 100 = 75; negative HP clamps to a rate of 100.
			hp = (1 - (hp / MaxHitPoints))*100;
			emRate = (int)hp;
		}

		UpdateSmoke(DamageSmoke,emRate);
		for(int i = 0 ; i < DamageSmokes.Length ; i++) {
			UpdateSmoke(DamageSmokes[i],emRate);
		}

		if (HitPoints < MaxHitPoints) {
			healTimer -= Time.deltaTime;
			// Healing happens only while still alive and once the cooldown set by the last hit has
			// expired.
			if (healTimer<0 && AutoHeal && HitPoints>0) {
				HitPoints += healStrength * Time.deltaTime;
			}
		}
	}

	public virtual void OnDamage(float strength , SpaceActor attacker) {
		healTimer = healCooldown;
		HitPoints -= strength * ArmorCoeficient;
		// Invincible objects still lose HP but never die; they report a hit instead.
		if (HitPoints<=0 && !Invincible) {
			OnDeath(attacker);
		}
		else if (OnHitInfo!=null) OnHitInfo.Invoke(this,attacker);
	}

	public virtual void OnDeath(SpaceActor shooter) {
		if (OnDeathInfo!=null) OnDeathInfo.Invoke(this,shooter);
		else Destroy(gameObject);
	}

	/// <summary>
	/// Searches the hit object's own children first, then the whole hierarchy from its root.
	/// </summary>
	public static Damager GetFromHit(Transform hit) {
		Damager dam = hit.GetComponentInChildren<Damager>();
		if (dam!=null) return dam;
		return hit.root.GetComponentInChildren<Damager>();
	}

}
