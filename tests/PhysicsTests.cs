/*
 * Runs short simulated missions and checks the game's physics through what it visibly does: fast
 * shots, explosion falloff, detector triggers, falling wrecks, camera projection, collisions with
 * the mothership and pickups. Each test starts its own game in a using block, so the game is
 * disposed even when an assertion fails. It then places ships directly, advances time with "frames
 * N" commands, and asserts on positions, hit counts and hit points afterwards. OnHitInfo handlers
 * are attached before any frame runs, so every hit is counted.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PhysicsTests
{
	[Fact]
	public void AFastGunshotHitsADroneAheadOnceAndDespawns()
	{
		using (Game g = Mission.Start())
		{
			Ship target = Mission.StillDrone(Mission.Ahead(50));
			int hits = 0;
			target.MyDamager.OnHitInfo += (d, s) => hits++;
			Missile shot = Mission.Player.Shoot("GunShot", new Vector3(0, -4, 8), 5f);
			shot.StartSpeed = 1500; // 30 m a step: only the sweep can catch it
			g.Do("frames 20");
			// Exactly one hit shows the shot neither skipped the drone at this speed nor struck it
			// twice before it was removed.
			Assert.Equal(1, hits);
			Assert.True(target.MyDamager.HitPoints < 100);
			Assert.False(shot.gameObject.activeInHierarchy);
			// Spark effects are searched among timed pooled objects, because they come from the
			// pool rather than being spawned as new objects.
			Assert.Contains(Game.FindAll<TimedPoolable>(), t => t.name.StartsWith("Sparks"));
		}
	}

	[Fact]
	public void AnExplosionDamagesFullyWithinItsDistanceAndLessFurther()
	{
		using (Game g = Mission.Start())
		{
			Vector3 at = Mission.Ahead(200);
			// Distances from the blast: near is 10 m, mid is 30 m and far is 60 m.
			Ship near = Mission.StillDrone(at + new Vector3(10, 0, 0), 0);
			Ship mid = Mission.StillDrone(at + new Vector3(0, 0, 30), 1);
			Ship far = Mission.StillDrone(at + new Vector3(-60, 0, 0), 2);
			int nearHits = 0, midHits = 0;
			near.MyDamager.OnHitInfo += (d, s) => nearHits++;
			mid.MyDamager.OnHitInfo += (d, s) => midHits++;
			Explosion e = SpawnManager.Spawn("Explosion", at, Quaternion.identity) as Explosion;
			e.Strength = 20;
			g.Do("frames 2");
			Assert.Equal(1, nearHits);
			Assert.Equal(1, midHits);
			// Near takes the full 20 points: 100 - 20 = 80, checked to one decimal place.
			Assert.Equal(80, near.MyDamager.HitPoints, 1);
			// Mid is beyond the full-damage range, so it expects 100 - 20·20/30 ≈ 86.67: the 20
			// points are scaled by 20 over the 30 m distance.
			Assert.Equal(100 - 20 * 20 / 30f, mid.MyDamager.HitPoints, 1);
			Assert.Equal(100, far.MyDamager.HitPoints);
		}
	}

	[Fact]
	public void ShipDetectorsSeeADroneEnterAndLeave()
	{
		using (Game g = Mission.Start())
		{
			EnemyBase b = Game.FindAll<EnemyBase>().First();
			Ship me = Mission.Player;
			// At 100 m in front of the base and 40 m above it, a detector parented to the base
			// should report the player. At 400 m the player should be outside every detector.
			me.MyTrans.position = b.MyTrans.position + new Vector3(0, 40, 100);
			g.Do("frames 1");
			Assert.Contains(me.CurrentDetectors, d => d.transform.parent == b.transform);
			me.MyTrans.position = b.MyTrans.position + new Vector3(0, 40, 400);
			g.Do("frames 1");
			Assert.Empty(me.CurrentDetectors);
		}
	}

	[Fact]
	public void ADeadDroneFallsAndRestsOnTheTerrain()
	{
		using (Game g = Mission.Start())
		{
			Ship drone = Mission.StillDrone(Mission.Ahead(300));
			// Damage far above the hit points kills the drone, which should then turn on gravity
			// for its body.
			drone.MyDamager.OnDamage(1000, null);
			Assert.True(drone.MyBody.useGravity);
			g.Do("frames 600");
			RaycastHit ground;
			// The ray starts 100 m above the wreck and is masked to layer 9, so it measures the
			// ground beneath the drone and ignores the drone itself.
			Assert.True(Physics.Raycast(drone.MyTrans.position + Vector3.up * 100, Vector3.down, out ground, 1000, 1 << 9));
			// The wreck should settle 5 m above the ground point, rounded to whole metres.
			Assert.Equal(ground.point.y + 5, drone.MyTrans.position.y, 0);
			Assert.True(drone.MyBody.velocity.magnitude < 0.5f);
		}
	}

	[Fact]
	public void TheCameraProjectsAPointStraightAheadToTheMiddle()
	{
		using (Game g = Mission.Start())
		{
			Transform cam = Camera.main.transform;
			Vector3 p = Camera.main.WorldToViewportPoint(cam.position + cam.forward * 80);
			Assert.Equal(0.5f, p.x, 3);
			Assert.Equal(0.5f, p.y, 3);
			Assert.Equal(80f, p.z, 2);
			// A point 10 m to the camera's right should land right of the viewport centre, which
			// confirms the horizontal axis is not mirrored.
			Assert.True(Camera.main.WorldToViewportPoint(cam.position + cam.forward * 80 + (cam.rotation * Vector3.right) * 10).x > 0.5f);
		}
	}

	/// <summary>
	/// Counts collision entries on the mothership, so the test can check that contact began only
	/// once.
	/// </summary>
	class Contacts : MonoBehaviour { public int Count; void OnCollisionEnter(Collision c) { Count++; } }

	[Fact]
	public void ADroneHeldAgainstTheMothershipStaysOutsideAndSlidesAlongIt()
	{
		using (Game g = Mission.Start())
		{
			Ship me = Mission.Player;
			Transform mother = MotherShip.PCShip.MyTrans;
			MotherShip.PCShip.enabled = false; // holds still: no altitude keeping
			Contacts contacts = mother.gameObject.AddComponent<Contacts>();
			// The offset is turned 22.5° about the vertical, and the heading of 202.5° points back
			// along that turned axis. The path therefore passes 20 m from the mothership's centre,
			// well inside the 45 m kept below, so contact and sliding must happen.
			me.MyTrans.position = mother.position + Quaternion.Euler(0, 22.5f, 0) * new Vector3(20, 0, 100);
			me.MyTrans.rotation = Quaternion.Euler(0, 202.5f, 0);
			Vector3 start = me.MyTrans.position;
			g.Do("hold W");
			for (int i = 0; i < 40; i++)
			{
				g.Do("frames 10");
				// The distance is checked every 10 frames across 400 frames, so tunnelling through
				// the hull would be noticed.
				Assert.True((me.MyTrans.position - mother.position).magnitude >= 45 - 0.01f);
			}
			Assert.Equal(1, contacts.Count);
			// Moving more than 60 m from the start shows the drone slid along the hull instead of
			// stopping at it.
			Assert.True((me.MyTrans.position - start).magnitude > 60);
		}
	}

	[Fact]
	public void APickupComesToRestOnTheGroundAndTheHoveringDronePicksIt()
	{
		using (Game g = Mission.Start())
		{
			Ship me = Mission.Player;
			RaycastHit ground;
			// The ground point 200 m behind is found first, so the ore can be placed right on the
			// surface.
			Physics.Raycast(Mission.Ahead(-200) + Vector3.up * 500, Vector3.down, out ground, 2000, 1 << 9);
			Tools.SpawnItem(ground.point, "Ore", 5, 0);
			Pickup ore = Game.FindAll<Pickup>().First(p => p.PickupID == "Ore" && p.gameObject.activeInHierarchy);
			g.Do("frames 400");
			Vector3 rest = ore.transform.position;
			Assert.True(ore.rigidbody.velocity.magnitude < 0.1f);
			// Only horizontal drift is measured: the rest point may sit at any height, but it must
			// stay within 20 m of where the ore was dropped.
			Assert.True(new Vector3(rest.x - ground.point.x, 0, rest.z - ground.point.z).magnitude < 20);
			me.MyTrans.position = rest + new Vector3(0, 30, 0);
			// The drone hovers 30 m above the ore while F is held for 100 frames. The extra 50
			// frames after release let the pickup finish.
			g.Do("hold F", "frames 100", "release F", "frames 50");
			Assert.Equal(5, me.Inventory["Ore"]);
			Assert.False(ore.gameObject.activeInHierarchy);
		}
	}
}
