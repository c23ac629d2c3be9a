/*
 * Shows a beam for a short pulse after each Fire call. While the pulse lasts it raycasts forward
 * every frame: terrain hits may be mined, and other hits damage a Damager found on the object or
 * its root.
 */
using UnityEngine;

public class LaserGun : MonoBehaviour {
	public SpaceActor Shooter;
	public LineRenderer MyLaser;
	public ParticleEmitter MyLaserEffect;
	public bool Firing = false;
	float laserPulse = 0.1f;
	float laserTimer;

	public float MiningChancePerSecond = 2f;
	public float HitStrength = 2f;
	public float MaxRange=100;
	
	Transform myTrans, effectTrans;
	// Use this for initialization
	void Awake () {
		MyLaser = GetComponent<LineRenderer>();
		MyLaserEffect = GetComponentInChildren<ParticleEmitter>();
		effectTrans = MyLaserEffect.transform;
		myTrans = transform;
	}
	
	void Start() {
	}
	public void Fire() {
		laserTimer = 0;
		Firing = true;
	}
	
	void LateUpdate () {
		if (Firing) {
			MyLaser.enabled = true;
			laserTimer +=Time.deltaTime;
			// The beam lasts until more than 0.1 s has passed since Fire; the frame that crosses
			// that point still raycasts.
			if (laserTimer>laserPulse) {
				Firing = false;	
			}
			
			RaycastHit hit;
			if (Physics.Raycast(myTrans.position, myTrans.forward, out hit, MaxRange)) {
				effectTrans.position = hit.point;
				MyLaserEffect.emit = true;
				
				if (hit.collider.gameObject.CompareTag("Terrain")) {
					
					// The chance per frame is rate × deltaTime: 2 × 0.02 = 0.04 at 50 fps, about
					// two mines per second of beam.
					if (Random.Range(0f, 1f) < MiningChancePerSecond*Time.deltaTime) {
						TerrainPlus tg = hit.collider.gameObject.GetComponent<TerrainPlus>();
						if (tg != null) {
							tg.MineTerrain(hit.point);
						}
					}
				} else {
					Damager d = hit.collider.gameObject.GetComponent<Damager>();
					if (d == null) {
						d = hit.collider.gameObject.transform.root.GetComponent<Damager>();
					}
					float dist = Vector3.Distance(myTrans.position, hit.point);
					// Damage falls linearly with distance: at 25 of 100 units, 2 × 0.75 = 1.5 per
					// second, applied times deltaTime.
					float strength = HitStrength * (1-dist/MaxRange);
					if (d != null) {
						d.OnDamage(strength*Time.deltaTime, Shooter);
					}
				}
			} else {
				MyLaserEffect.emit = false;
			}
		} else { 
			MyLaser.enabled = false;
			MyLaserEffect.emit = false;
		}
	}
}
