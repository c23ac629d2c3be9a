using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A pooled explosion that deals its damage once, on the first Update after Spawn. Each Damager is
/// found on the hit collider or on its root object. The list of targets already hit means each
/// Damager is damaged at most once.
/// </summary>
public class Explosion : TimedPoolable {
	public SpaceActor Shooter;
	protected bool doExplosion;

	public float Strength = 20;
	public float Distance = 20;

	private void Update() {
		if (doExplosion) Explode();
	}

	protected void Explode() {
		doExplosion = false;
		
		List<Damager> targets = new List<Damager>();

		Vector3 pos = transform.position;
		Collider[] cols = Physics.OverlapSphere(pos,Distance);
		foreach(var col  in cols) {
			Damager d = col.gameObject.GetComponent<Damager>();
			
			if (d==null) d = col.gameObject.transform.root.GetComponent<Damager>();
			if (d != null) {
				if (targets.Contains(d)) continue;

				d.OnDamage(Strength,Shooter);
				targets.Add(d);
			}
		}

		
		// Second ring, out to twice Distance: damage falls with distance. With Strength 20,
		// Distance 20 and a target at 40, the damage is 20×20/40 = 10.
		cols = Physics.OverlapSphere(pos,2*Distance);
		foreach(var col  in cols) {
			Damager d = col.gameObject.GetComponent<Damager>();
			
			if (d==null) d = col.gameObject.transform.root.GetComponent<Damager>();
			if (d != null) {
				if (targets.Contains(d)) continue;
				float strength;
				float dist = Vector3.Distance(pos,col.gameObject.transform.position);
				strength = Strength*Distance/dist;
				d.OnDamage(strength,Shooter);
				targets.Add(d);
			}
		}
	}

	public override void Spawn() { 
		base.Spawn();
		// Arms the blast for the next Update, so the explosion runs after it is spawned and
		// placed.
		doExplosion = true;
		if (Strength==0) return;

	}
}
