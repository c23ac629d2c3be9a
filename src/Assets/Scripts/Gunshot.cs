/*
 * A bullet with hit strength 10 that despawns quietly on touching its shooter; otherwise it spawns
 * sparks aligned to the surface normal before the base collision handling.
 */
using UnityEngine;

public class Gunshot : Missile {
	
	public override void Start() {
		base.Start();
		HitStrength = 10;
	}

	protected override void OnCollisionEnter(Collision col) {
		if (col.gameObject.transform == Shooter.MyTrans || col.gameObject.transform.root == Shooter.MyTrans) {
			Despawn();
			return;
		}
		SpawnManager.Spawn("Sparks",col.contacts[0].point,Quaternion.FromToRotation( Vector3.up , col.contacts[0].normal));
		base.OnCollisionEnter(col);
	}
}
