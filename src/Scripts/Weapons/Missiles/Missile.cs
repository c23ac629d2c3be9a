/*
 * Flies a missile that gets a one-time velocity kick on its first physics step, then may speed up
 * along its forward axis and turn toward Target at a capped rate. Update counts time and despawns
 * it after LifeTime seconds. On its first collision it passes HitStrength and Shooter to a Damager
 * on the hit object or its root, then despawns.
 */
using UnityEngine;

public class Missile : IPoolable {
    public Rigidbody MyBody;
    public Transform MyTrans;
    public Vector3 StartVelocity;
    public SpaceActor Shooter;

    /// <summary>
    /// Set in Start and cleared on the first FixedUpdate, so the launch kick is applied once.
    /// </summary>
    bool doShot;
    public float StartSpeed;
    public float Acceleration;
    public float HitStrength = 1;
    public float rotationSpeed = 180;

    public Transform Target;

    public float LifeTime = 10;
    float timer;

    public override void Start() {
        base.Start();
        MyBody = GetComponent<Rigidbody>();
        MyTrans = transform;
        doShot = true;
        timer = 0;
    }

    protected virtual void Update()
    {
        timer += Time.deltaTime;
        if (timer > LifeTime)
        {
            Despawn();
        }
    }

    protected virtual void FixedUpdate() {
        if (doShot) {
            doShot = false;
            Vector3 startvelocity = StartVelocity;
            // StartSpeed adds to local forward, e.g. StartVelocity (0,0,5) plus StartSpeed 20
            // gives a local change of (0,0,25), which VelocityChange applies regardless of mass.
            startvelocity.z += StartSpeed;
            MyBody.AddRelativeForce(startvelocity, ForceMode.VelocityChange);
        }
        if (Acceleration != 0)
        {
            // Multiplying by mass makes Acceleration a velocity gain per second that does not
            // depend on the body's mass.
            MyBody.AddRelativeForce(0, 0, Acceleration * Time.fixedDeltaTime * MyBody.mass);
        }
        if (Target != null)
        {
            Vector3 targetDir = Target.position - MyTrans.position;
            // The turn is capped at rotationSpeed degrees per second, e.g. 180 × 0.02 gives 3.6
            // degrees per step.
            Quaternion newRot = Quaternion.RotateTowards(MyTrans.rotation, Quaternion.LookRotation(targetDir, Vector3.up), rotationSpeed * Time.fixedDeltaTime );
            // A NaN result is logged and not assigned, so this step keeps the current rotation.
            if (float.IsNaN(newRot.x))
            {
                Debug.LogError("To target damaged", this);
                return;
            }
            MyTrans.rotation = newRot;
        }
    }

    protected virtual void OnCollisionEnter(Collision col) {
        Damager dmg = col.gameObject.GetComponent<Damager>();
        if(dmg == null)
        {
            // Falls back to the root object, so a hit on a child collider can still reach a
            // Damager placed on the root.
            dmg = col.gameObject.transform.root.GetComponent<Damager>();
        }
        if(dmg != null)
        {
            dmg.OnDamage(HitStrength, Shooter);
        }
        // Despawns on any collision, even when no Damager was found.
        Despawn();
    }

    public override void Spawn() {
        base.Spawn();
    }
}
