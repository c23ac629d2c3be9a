/*
 * A missile that, on hitting anything but its shooter, carves a radius-40 hole in TerrainPlus
 * terrain. It then spawns a strength-400 Explosion credited to the shooter, plus four cosmetic
 * FakeExplosions scattered up to 10 units in x and y, before handing over to the base Missile
 * collision handling. Its particles restart on every Start, and its thruster sound plays on each
 * pool Spawn.
 */
using UnityEngine;

public class CraterMissile : Missile {

	public AudioSource ThrusterSound;

	protected ParticleSystem Particles;

	public override void Start() {
		base.Start();
		// The lookup happens once; later Starts reuse the cached system.
		if (Particles==null) Particles = GetComponentInChildren<ParticleSystem>();
		Particles.Clear();
		Particles.Play();

	}

	protected override void OnCollisionEnter(Collision col) {
		// Contact with the shooter or anything under its root is ignored entirely.
		if (col.gameObject.transform == Shooter.MyTrans || col.gameObject.transform.root == Shooter.MyTrans) return;
		if (col.gameObject.CompareTag("Terrain")) {
			TerrainPlus terrainPlus = col.gameObject.GetComponent<TerrainPlus>();
			if (terrainPlus!=null) terrainPlus.DestroyTerrain(MyTrans.position,40);
		}

		// Offsets stay within plus or minus 10 in x and y only; z is unchanged.
		float ran = 10;
		Explode(MyTrans.position);
		Vector3 pos = MyTrans.position;
		pos.x += Random.Range(-ran,ran);
		pos.y += Random.Range(-ran,ran);
		SpawnManager.Spawn("FakeExplosion",pos);
		pos = MyTrans.position;
		pos.x += Random.Range(-ran,ran);
		pos.y += Random.Range(-ran,ran);
		SpawnManager.Spawn("FakeExplosion",pos);
		pos = MyTrans.position;
		pos.x += Random.Range(-ran,ran);
		pos.y += Random.Range(-ran,ran);
		SpawnManager.Spawn("FakeExplosion",pos);
		pos = MyTrans.position;
		pos.x += Random.Range(-ran,ran);
		pos.y += Random.Range(-ran,ran);
		SpawnManager.Spawn("FakeExplosion",pos);
		base.OnCollisionEnter(col);
	}

	protected void Explode(Vector3 pos) {
		Explosion expl = SpawnManager.Spawn("Explosion",pos,Quaternion.identity) as Explosion;
		expl.Shooter = this.Shooter;
		expl.Strength = 400;
	}

	public override void Spawn() {
		base.Spawn();
		if (ThrusterSound!=null) ThrusterSound.Play();
	}

}
