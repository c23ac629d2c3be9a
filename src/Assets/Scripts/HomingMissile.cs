/*
 * A missile that explodes with strength 200 and despawns, either on hitting anything but its
 * shooter or on coming within 5 units of its Target. Each physics step it adds drag against
 * sideways and vertical motion in its own frame, so it keeps flying along its nose; forward speed
 * is not dragged because the z coefficient is 0.
 */
using UnityEngine;

public class HomingMissile : Missile {

	public AudioSource ThrusterSound;

	protected ParticleSystem Particles;

	Vector3 MovementDrag = new Vector3 ( 3f , 3f , 0 );

	public override void Start() {
		base.Start();
		if (Particles==null) Particles = GetComponentInChildren<ParticleSystem>();
		Particles.Clear();
		Particles.Play();
		
	}

	
	protected override void OnCollisionEnter(Collision col) {
		// Shooter contact is ignored without exploding.
		if (col.gameObject.transform == Shooter.MyTrans || col.gameObject.transform.root == Shooter.MyTrans) return;
		Explode();
	}
	
	public override void Spawn() {
		base.Spawn();
		if (ThrusterSound!=null) ThrusterSound.Play();
	}

	protected override void Update() {
		base.Update();
		if (Target!=null) {
			float distance = Vector3.Distance(MyTrans.position,Target.position);
			if (distance < 5) Explode();
		}
	}

	protected override void FixedUpdate() {
		base.FixedUpdate();
		Vector3 local = MyTrans.InverseTransformDirection (MyBody.velocity);
		// Squared drag with the sign kept: a local x speed of 2 gives -4, then times 3 gives -12,
		// before mass and fixed timestep scaling.
		Vector3 invDrag = new Vector3( - local.x *Mathf.Abs(local.x),-local.y*Mathf.Abs(local.y),-local.z*Mathf.Abs(local.z));
		Vector3 aero = Vector3.Scale(MovementDrag,invDrag);
		MyBody.AddRelativeForce(aero*MyBody.mass*Time.fixedDeltaTime);
	}

	private void Explode() {
		Explosion expl = SpawnManager.Spawn("Explosion",MyTrans.position,Quaternion.identity) as Explosion;
		expl.Shooter = this.Shooter;
		expl.Strength = 200;
		Despawn();
	}
}
