/*
 * Plays the generated mission level through the host's commands and the game's own objects,
 * checking terrain, flight, weapons, pickups, enemy drones, turrets, the mothership, the menus and
 * the HUD. Each test begins with Mission.Start, which starts a new game with seed 7 and runs two
 * frames in the level that follows. Tests then often place ships, set counts or deal damage
 * directly through fields before running frames so the game reacts. Long waits such as 1510 or
 * 1520 frames are what the respawn and rebuild checks rely on, so a change to those timers can
 * also require a change to the waits.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MissionTests
{
	/// <summary>
	/// Counts the live objects of type T that pass the predicate; Count&lt;X&gt;(x =&gt; true)
	/// counts them all.
	/// </summary>
	static int Count<T>(System.Func<T, bool> where) where T : Object { return Game.FindAll<T>().Count(where); }

	[Fact]
	public void TheLevelIsGeneratedWithDepositsBasesDronesAndMotherships()
	{
		using (Game g = Mission.Start())
		{
			TerrainData data = Game.Find<Terrain>().terrainData;
			float[,] h = data.GetHeights(0, 0, data.heightmapWidth, data.heightmapHeight);
			// The heightmap must not be flat: the highest normalized height has to exceed the
			// lowest by more than 0.1.
			Assert.True(h.Cast<float>().Max() - h.Cast<float>().Min() > 0.1f);
			float[,,] a = data.GetAlphamaps(0, 0, data.alphamapWidth, data.alphamapHeight);
			Assert.Equal(4, data.alphamapLayers);
			foreach (int layer in new[] { 0, 2, 3 })
				Assert.Contains(Enumerable.Range(0, 512 * 512), i => a[i / 512, i % 512, layer] > 0.5f);
			int bases = Count<EnemyBase>(b => true);
			Assert.InRange(bases, LevelGenerator.Settings.minBases, LevelGenerator.Settings.maxBases);
			// Counts the drones with no base or with a mothership as their base.
			Assert.True(Count<AIController>(ai => ai.MyBase == null || ai.MyBase is MotherShip) >= LevelGenerator.Settings.minEnemies);
			Assert.True(Count<MotherShip>(m => !m.IsPCShip && m.MySide == AISide.Red) <= 2);
			HUDRadar.RadarRangeType = 3;
			// With radar range type 3 and the player 300 ahead of and 60 above the first base, the
			// screen must show radar labels B, MS and F.
			Mission.Player.MyTrans.position = Game.FindAll<EnemyBase>()[0].MyTrans.position + new Vector3(0, 60, 300);
			string screen = g.Do("frames 2", "show");
			Assert.Contains("label: B", screen);
			Assert.Contains("label: MS", screen);
			Assert.Contains("label: F", screen);
			// One press of Space prints actor lines, and one of them must be a red base.
			Assert.Contains("Actor Base(Clone) Side Red", g.Do("press Space"));
		}
	}

	[Fact]
	public void TheDroneFliesWhereTheKeysAndMouseSendItAndHovers()
	{
		using (Game g = Mission.Start())
		{
			Ship me = Mission.Player;
			Vector3 start = me.MyTrans.position, forward = me.MyTrans.forward;
			g.Do("hold W", "frames 100", "release W");
			// The dot product with the starting forward vector counts only the distance gained
			// ahead, not sideways drift; 100 frames of W must give more than 20 units.
			Assert.True(Vector3.Dot(me.MyTrans.position - start, forward) > 20);
			float speed = me.CurrentSpeed.z;
			g.Do("hold Space", "frames 25", "release Space");
			// Holding Space for 25 frames must bring forward speed below 80 percent of what W
			// reached.
			Assert.True(me.CurrentSpeed.z < speed * 0.8f);
			Assert.Equal(me.MyTrans.position, Camera.main.transform.position);
			// After 300 frames of R and 100 more to settle, the drone must hover between 10 and
			// 150 units above the terrain.
			g.Do("hold R", "frames 300", "release R", "frames 100");
			Assert.InRange(me.TerrainDistance, 10, 150);
			float yaw = me.MyTrans.eulerAngles.y;
			Mission.UnlockFire(g);
			Assert.True(Screen.lockCursor);
			g.Do("mouse 0.5 0", "frames 20");
			// The yaw change is wrapped into -180..180 before its size is taken: from 359 to 5
			// degrees, 5 - 359 + 540 = 186, modulo 360 is 186, minus 180 gives 6, which passes the
			// more-than-3 check.
			Assert.True(System.Math.Abs((me.MyTrans.eulerAngles.y - yaw + 540) % 360 - 180) > 3);
		}
	}

	/// <summary>
	/// Only shots fired by the player's drone are counted.
	/// </summary>
	static int ActiveShots() { return Count<Gunshot>(s => s.Shooter == Mission.Player); }

	[Fact]
	public void TheBlasterFiresMoreShotsAtHigherLevelsAndUsesCharge()
	{
		using (Game g = Mission.Start())
		{
			Ship me = Mission.Player;
			Mission.UnlockFire(g);
			// The cursor is already locked, so this press fires: one shot in flight and a charge
			// of 998, which the weapon icon's text also shows.
			g.Do("press Mouse0", "frames 1");
			Assert.Equal(1, ActiveShots());
			Assert.Equal(998, me.PrimaryWeaponCharge);
			Assert.Equal("998", Game.Find<WeaponIcon>().text.text);
			// Blaster level 4 is set directly; after 20 frames one press puts five shots in flight
			// and the charge reads 994.
			me.Upgrades["Ship_Blaster"] = 4;
			g.Do("frames 20", "press Mouse0", "frames 1");
			Assert.Equal(5, ActiveShots());
			Assert.Equal(994, me.PrimaryWeaponCharge);
			g.Do("frames 60");
			// Left idle for 60 frames, the charge rises by one, from 994 to 995.
			Assert.Equal(995, me.PrimaryWeaponCharge);
		}
	}

	[Fact]
	public void TheMiningLaserMinesOreFromADeposit()
	{
		using (Game g = Mission.Start())
		{
			Terrain terrain = Game.Find<Terrain>();
			float[,,] a = terrain.terrainData.GetAlphamaps(0, 0, 512, 512);
			// The first cell whose layer 2 weight is above 0.99; cell / 512 is its row and cell %
			// 512 its column.
			int cell = Enumerable.Range(0, 512 * 512).First(i => a[i / 512, i % 512, 2] > 0.99f);
			// Maps the cell to the world x and z of its centre, 8000 / 512 = 15.625 units a cell;
			// column 10 gives x = 10.5 * 15.625 = 164.0625. The height 1000 starts the ray above
			// the ground.
			Vector3 spot = new Vector3((cell % 512 + 0.5f) * 8000 / 512f, 1000, (cell / 512 + 0.5f) * 8000 / 512f);
			RaycastHit ground;
			Physics.Raycast(spot, Vector3.down, out ground, 2000);
			Ship me = Mission.Player;
			// The stabilizer is off so the pitch of 90 degrees stays, pointing the drone straight
			// down from 30 units above the deposit.
			me.FlightStabilizer = false;
			me.MyTrans.position = ground.point + new Vector3(0, 30, 0);
			me.MyTrans.rotation = Quaternion.Euler(90, 0, 0);
			Mission.UnlockFire(g);
			g.Do("press Alpha1");
			g.Do("frames 1");
			Assert.Equal(Ship.PrimaryWeaponType.MiningLaser, me.PrimaryWeapon);
			g.Do("hold Mouse0", "frames 800", "release Mouse0");
			// Mined ore counts whether it reached the inventory or still lies as a pickup.
			Assert.True(me.Inventory["Ore"] > 0 || Count<Pickup>(p => p.PickupID == "Ore") > 0);
			// GetAlphamaps takes the column before the row, so this reads back the same cell; its
			// deposit weight must now be 0.
			Assert.Equal(0, terrain.terrainData.GetAlphamaps(cell % 512, cell / 512, 1, 1)[0, 0, 2]);
		}
	}

	[Fact]
	public void AHomingMissileFollowsItsTargetAndKillsIt()
	{
		using (Game g = Mission.Start())
		{
			Ship me = Mission.Player;
			// The first drone stands 80 ahead and 20 to the right; the second, placed later 40
			// straight ahead, must not take the target until T is pressed.
			Ship first = Mission.StillDrone(Mission.Ahead(80) + (me.MyTrans.rotation * Vector3.right) * 20, 0);
			Mission.UnlockFire(g);
			g.Do("press Alpha2", "frames 2");
			Assert.Equal(first.MyTrans, me.primaryTarget);
			Ship second = Mission.StillDrone(Mission.Ahead(40), 1);
			g.Do("frames 2");
			Assert.Equal(first.MyTrans, me.primaryTarget);
			g.Do("press T", "frames 2");
			Assert.Equal(second.MyTrans, me.primaryTarget);
			Vector3 marker = Game.Find<TargetIndicator>().transform.position;
			// The marker's x must lie between 0.05 and 0.95.
			Assert.InRange(marker.x, 0.05f, 0.95f);
			// A point 50 behind the player and 20 to the right converts to 0.95.
			Assert.Equal(0.95f, TargetIndicator.TargetToScreen(Mission.Ahead(-50) + (me.MyTrans.rotation * Vector3.right) * 20).x);
			string said = g.Do("press Mouse0", "frames 150", "show");
			// One missile of the five is spent and its kill pays 10 credits.
			Assert.Equal(4, me.MissileCount);
			Assert.True(second.isDeath);
			Assert.Contains("Enemy ship destroyed! 10 credits bounty!", said);
			Assert.Equal(10f, MotherShip.PCShip.Credits);
		}
	}

	[Fact]
	public void ACraterMissileDigsACraterAndExplodes()
	{
		using (Game g = Mission.Start())
		{
			Ship me = Mission.Player;
			TerrainData data = Game.Find<Terrain>().terrainData;
			// The heightmap is read as 513 by 513 samples, one more than the 512 cells each way.
			float[,] before = data.GetHeights(0, 0, 513, 513);
			me.FlightStabilizer = false;
			me.MyTrans.rotation = Quaternion.Euler(60, 0, 0);
			Mission.UnlockFire(g);
			// Alpha2 is pressed twice, and the secondary weapon must then be the crater missile.
			g.Do("press Alpha2", "frames 2", "press Alpha2", "frames 2");
			Assert.Equal(Ship.SecondaryWeaponType.CraterMissile, me.SecondaryWeapon);
			Assert.Equal("CraterMissile", Game.Find<WeaponIcon>().guiTexture.texture.name);
			g.Do("press Mouse0");
			int explosions = 0;
			// Polls every 5 frames, at most 60 times, until four FakeExplosion objects exist.
			for (int i = 0; i < 60 && explosions < 4; i++)
			{
				g.Do("frames 5");
				explosions = Count<TimedPoolable>(t => t.name.StartsWith("FakeExplosion"));
			}
			Assert.True(explosions >= 4);
			float[,] after = data.GetHeights(0, 0, 513, 513);
			// The sample whose height fell the most.
			int deepest = Enumerable.Range(0, 513 * 513).OrderBy(i => after[i / 513, i % 513] - before[i / 513, i % 513]).First();
			Assert.True(after[deepest / 513, deepest % 513] < before[deepest / 513, deepest % 513]);
			// Samples lie on cell corners, so the index maps to world without the half-cell
			// offset: sample 10 gives x = 10 * 15.625 = 156.25.
			Vector3 above = new Vector3(deepest % 513 * 8000 / 512f, 1000, deepest / 513 * 8000 / 512f);
			RaycastHit hit;
			Physics.Raycast(above, Vector3.down, out hit, 2000, 1 << 9);
			// Normalized heights are scaled by 600 here; the ray, which only hits layer 9, must
			// land more than 1 unit below the old surface.
			Assert.True(hit.point.y < before[deepest / 513, deepest % 513] * 600 - 1, before[deepest / 513, deepest % 513] * 600 + " " + after[deepest / 513, deepest % 513] * 600 + " " + hit.point);
		}
	}

	[Fact]
	public void PickupsFillTheHoldUpToItsWeightAndTheRestIsRefused()
	{
		using (Game g = Mission.Start())
		{
			Ship me = Mission.Player;
			Vector3 at = me.MyTrans.position;
			Pickup ore = SpawnManager.Spawn("Ore", at) as Pickup;
			ore.Ammount = 25;
			g.Do("frames 2");
			// 25 ore fit and the pickup object is put away.
			Assert.Equal(25, me.Inventory["Ore"]);
			Assert.False(ore.gameObject.activeInHierarchy);
			Pickup uranium = SpawnManager.Spawn("Uranium", at) as Pickup;
			uranium.Ammount = 10;
			string said = g.Do("frames 3", "show");
			// Of 10 uranium only 5 fit, filling the hold to 30; the other 5 stay on the pickup and
			// both hold messages appear.
			Assert.Equal(5, me.Inventory["Uranium"]);
			Assert.Equal(5, uranium.Ammount);
			Assert.Contains("Cargo hold full!", said);
			Assert.Contains("Can't pick Uranium - cargo hold full!", said);
			g.Do("frames 260");
			Pickup missiles = SpawnManager.Spawn("Missile", me.MyTrans.position) as Pickup;
			missiles.Ammount = 3;
			Assert.Contains("Can't pick missiles, missile capacity on max!", g.Do("frames 2", "show"));
			me.MissileCount = 1;
			g.Do("frames 2");
			// At 5 missiles the pickup is refused; at 1 the 3 on the pickup give 4.
			Assert.Equal(4, me.MissileCount);
			me.MyDamager.HitPoints = 50;
			SpawnManager.Spawn("Health", me.MyTrans.position);
			g.Do("frames 2");
			// A health pickup brings 50 hit points back to 200.
			Assert.Equal(200, me.MyDamager.HitPoints);
			SpawnManager.Spawn("Upgrade", me.MyTrans.position);
			Assert.Contains("Picked new upgrade!", g.Do("frames 2", "show"));
			Assert.Equal(1, me.Upgrades.UpgradeCount);
		}
	}

	[Fact]
	public void EnemyDronesAttackDodgeRespawnAtTheirBaseAndExplodeWithoutIt()
	{
		using (Game g = Mission.Start())
		{
			Ship me = Mission.Player;
			me.MyDamager.Invincible = true;
			AIController ai = Game.FindAll<AIController>().First(a => a.MyBase is EnemyBase);
			// The base drone is placed 250 behind the player, which must then lose hit points
			// within 400 frames.
			ai.MyShip.MyTrans.position = me.MyTrans.position - me.MyTrans.forward * 250;
			g.Do("frames 400");
			Assert.True(me.MyDamager.HitPoints < 200);
			EnemyBase other = Game.FindAll<EnemyBase>().First(b => b != ai.MyBase);
			// Placed 60 out from another base, the drone must be dodging after two frames.
			ai.MyShip.MyTrans.position = other.MyTrans.position + new Vector3(0, 30, 60);
			g.Do("frames 2");
			Assert.True(ai.Dodging);
			ai.MyShip.MyDamager.OnDamage(1000, me);
			Assert.Contains("Poor enemy just died....", g.Do("frames 1", "show"));
			// Within 1510 frames the killed drone is back alive and within 100 units of its base.
			Assert.Contains("Radar detects new enemy!", g.Do("frames 1510", "show"));
			Assert.False(ai.MyShip.isDeath);
			Assert.True((ai.MyShip.MyTrans.position - ai.MyBase.MyTrans.position).magnitude < 100);
			// With its base destroyed, the drone killed again must be gone after 1510 frames,
			// which ai == null checks.
			ai.MyBase.MyDamager.OnDamage(1e6f, null);
			ai.MyShip.MyDamager.OnDamage(1000, null);
			g.Do("frames 1510");
			Assert.True(ai == null);
		}
	}

	[Fact]
	public void TurretsShootHostilesAndDestroyedOnesAreRebuilt()
	{
		using (Game g = Mission.Start())
		{
			Ship me = Mission.Player;
			me.MyDamager.Invincible = true;
			EnemyBase b = Game.FindAll<EnemyBase>().First();
			me.MyTrans.position = b.MyTrans.position + new Vector3(0, 40, 120);
			bool turretShot = false;
			for (int i = 0; i < 30 && !turretShot; i++)
			{
				g.Do("frames 5");
				// A turret shot counts only if its turret hangs under this base's root transform.
				turretShot = Game.FindAll<Gunshot>().Any(s => s.Shooter is Turret && s.Shooter.transform.root == b.transform);
			}
			Assert.True(turretShot);
			g.Do("frames 100");
			Assert.True(me.MyDamager.HitPoints < 200);
			MotherShip mother = MotherShip.PCShip;
			Assert.Equal(8, mother.WorkingTurrets);
			mother.GetComponentsInChildren<TurretMount>()[0].MyTurret.MyDamager.OnDamage(1e6f, null);
			g.Do("frames 2");
			// Destroying one of the player mothership's 8 turrets leaves 7, and 1520 frames later
			// there are 8 again.
			Assert.Equal(7, mother.WorkingTurrets);
			g.Do("frames 1520");
			Assert.Equal(8, mother.WorkingTurrets);
		}
	}

	[Fact]
	public void ARebuiltTurretIsSeenByTheEnemiesAndCanBeDestroyedAgain()
	{
		using (Game g = Mission.Start())
		{
			MotherShip mother = MotherShip.PCShip;
			TurretMount mount = mother.GetComponentsInChildren<TurretMount>()[0];
			mount.MyTurret.MyDamager.OnDamage(1e6f, null);
			g.Do("frames 1520");
			Turret rebuilt = mount.MyTurret;
			Assert.Equal(8, mother.WorkingTurrets);
			// The rebuilt turret must be among the 8 blue turrets that the Space listing prints.
			Assert.Equal(8, g.Do("press Space").Split('\n').Count(l => l.Contains("Actor Turret(Clone) Side Blue")));
			rebuilt.MyDamager.OnDamage(1e6f, null);
			g.Do("frames 2");
			Assert.Equal(7, mother.WorkingTurrets);
			Assert.False(mount.IsAlive);
		}
	}

	[Fact]
	public void KillsPayBountiesAndDropLootArmorLowersDamageAndDronesHeal()
	{
		using (Game g = Mission.Start())
		{
			Ship me = Mission.Player;
			EnemyBase b = Game.FindAll<EnemyBase>().First();
			int pickups = Count<Pickup>(p => true);
			b.MyDamager.OnDamage(1e6f, me);
			Assert.Contains("Enemy base destroyed! 100 credits bounty!", g.Do("frames 1", "show"));
			// A destroyed base pays 100 credits and leaves some ore and more than two new pickups.
			Assert.True(Count<Pickup>(p => p.PickupID == "Ore") > 0 && Count<Pickup>(p => true) > pickups + 2);
			MotherShip enemy = SpawnManager.Spawn("MotherShip", new Vector3(4000, 900, 4000), Quaternion.identity) as MotherShip;
			g.Do("frames 50");
			enemy.MyDamager.OnDamage(1e7f, me);
			string said = g.Do("frames 1", "show");
			Assert.Contains("ENEMY MOTHERSHIP WAS DESTROYED!!!", said);
			Assert.Contains("Enemy mothership destroyed! 1000 credits bounty!", said);
			// 100 for the base plus 1000 for the mothership gives 1100.
			Assert.Equal(1100f, MotherShip.PCShip.Credits);
			Assert.False(enemy.rigidbody.isKinematic);
			g.Do("frames 600");
			RaycastHit ground;
			Physics.Raycast(enemy.MyTrans.position + Vector3.up * 100, Vector3.down, out ground, 1000, 1 << 9);
			// The wreck must fall and rest 40 above the ground hit on layer 9, equal once both are
			// rounded to whole units.
			Assert.Equal(ground.point.y + 40, enemy.MyTrans.position.y, 0);
			me.Upgrades["Ship_Armor"] = 2;
			me.MyDamager.OnDamage(10, null);
			// With armor level 2, 10 damage takes the drone from 200 to 192.
			Assert.Equal(192, me.MyDamager.HitPoints);
			g.Do("frames 10");
			Assert.True(me.MyDamager.DamageSmoke.emissionRate > 0);
			g.Do("frames 300");
			// Damage smoke emits, and after 300 frames the hit points have risen above 192.
			Assert.True(me.MyDamager.HitPoints > 192);
		}
	}

	[Fact]
	public void ThePlayerRespawnsForOreAndUraniumUntilItCannotPay()
	{
		using (Game g = Mission.Start())
		{
			Ship me = Mission.Player;
			MotherShip mother = MotherShip.PCShip;
			mother.OreCount = 200;
			mother.UranCount = 15;
			me.PickItem("Ore", 20);
			me.MyDamager.OnDamage(1000, null);
			Assert.Contains("You have died... respawn in 10", g.Do("frames 1", "show"));
			Assert.Contains("GUIText InfoText: Respawning in 9", g.Screen());
			Assert.Contains("You have been respawned", g.Do("frames 510", "show"));
			Assert.False(me.isDeath);
			Assert.Equal(me.Inventory.Sum(i => i.Count), me.totalWeight);
			// One respawn used 200 ore and 10 uranium, leaving 0 and 5, so the second death cannot
			// be paid for and ends in GAME OVER.
			Assert.Equal(0, mother.OreCount);
			Assert.Equal(5, mother.UranCount);
			Assert.True((me.MyTrans.position - mother.MyTrans.position).magnitude < 100);
			me.MyDamager.OnDamage(1000, null);
			Assert.Contains("GUIText InfoText: GAME OVER!", g.Do("frames 510", "show"));
			Assert.Contains("GAME OVER!!!", g.Do("press Tab", "show"));
			Assert.Contains("Level 1", g.Do("click RESTART", "show"));
			Assert.False(Mission.Player.isDeath);
			// Losing the player's mothership ends the game even with the drone alive.
			MotherShip.PCShip.MyDamager.OnDamage(1e7f, null);
			Assert.Contains("YOUR MOTHERSHIP WAS DESTROYED!!!!", g.Do("frames 1", "show"));
			Assert.True(ShipController.Instance.gameOver);
		}
	}

	[Fact]
	public void TheMothershipDestroyedWithCreditsDropsThemAndEndsTheGame()
	{
		using (Game g = Mission.Start())
		{
			MotherShip.PCShip.Credits = 10;
			MotherShip.PCShip.MyDamager.OnDamage(1e7f, null);
			Assert.Contains("YOUR MOTHERSHIP WAS DESTROYED!!!!", g.Do("frames 1", "show"));
			Assert.Equal(1000, Game.FindAll<Pickup>().Where(p => p.PickupID == "Credits").Sum(p => p.Ammount));
			Assert.Contains("GUIText InfoText: GAME OVER!", g.Do("frames 2", "show"));
			string menu = g.Do("press Tab", "show");
			Assert.Contains("GAME OVER!!!", menu);
			Assert.Contains("button: RESTART", menu);
			Assert.Contains("button: Quit", menu);
		}
	}

	[Fact]
	public void TheMothershipFollowsMovesAndHoldsAtItsAltitude()
	{
		using (Game g = Mission.Start())
		{
			MotherShip mother = MotherShip.PCShip;
			Ship me = Mission.Player;
			Assert.Contains("MotherShip holding position", g.Do("press Tab", "show"));
			g.Do("click Follow player's drone", "click BACK");
			Assert.Equal(MotherShip.MSControl.FollowPlayer, mother.ControlType);
			// The mothership is turned to face away and the drone put 1000 units off along z, so
			// following it must close the gap by more than 30 within 1500 frames.
			mother.MyTrans.rotation = Quaternion.Euler(0, 180, 0);
			me.MyTrans.position = mother.MyTrans.position + new Vector3(0, 0, 1000);
			float distance = (me.MyTrans.position - mother.MyTrans.position).magnitude;
			float charge = mother.MainEngineCharge;
			g.Do("frames 1500");
			Assert.True((me.MyTrans.position - mother.MyTrans.position).magnitude < distance - 30);
			Assert.True(mother.MainEngineCharge > charge);
			RaycastHit ground;
			Physics.Raycast(mother.MyTrans.position + new Vector3(0, -45, 0), Vector3.down, out ground, 1000, 1 << 9);
			// The ray starts 45 below the mothership so it meets the ground; the height above it
			// must be 40 to 65.
			Assert.InRange(mother.MyTrans.position.y - ground.point.y, 40, 65);
			g.Do("press Tab", "click Move to this location");
			Assert.Equal(MotherShip.MSControl.FollowLocation, mother.ControlType);
			// Move to this location takes the drone's position at the click as the target.
			Assert.Equal(me.MyTrans.position, mother.targetVector);
			g.Do("click Hold position");
			Assert.Equal(MotherShip.MSControl.HoldPosition, mother.ControlType);
		}
	}

	[Fact]
	public void TheInGameMenuPausesAndEachChoiceAsksFirst()
	{
		using (Game g = Mission.Start())
		{
			string menu = g.Do("press Escape", "show");
			Assert.Contains("button: Restart level", menu);
			// The escape menu pauses the game; closing a page from it sets time back to 1.
			Assert.Equal(0, Time.timeScale);
			Assert.Contains("OpenURL", g.Do("click Go to game homepage"));
			Assert.Contains("BASIC SHIP CONTROL:", g.Do("click Player's guide", "show"));
			g.Do("click Close");
			Assert.Equal(1, Time.timeScale);
			g.Do("press Escape", "click Settings", "click Show FPS", "click Close", "press Escape");
			Assert.False(PCCamera.ShowFPS);
			Assert.Contains("CONTROLS", g.Do("click Controls", "show"));
			g.Do("click Cancel", "press Escape", "click Restart level");
			Assert.Contains("Are you sure you want to restart the level?", g.Screen());
			g.Do("click CANCEL", "click Back");
			Assert.Equal(1, Time.timeScale);
			Ship first = Mission.Player;
			g.Do("press Escape", "click Restart level", "click OK");
			// After restarting the level the old drone is destroyed and a new one is in control.
			Assert.True(first == null && Mission.Player != null);
			g.Do("press Escape", "click Quit", "click OK");
			Assert.True(g.Host.Finished);
		}
		using (Game g = Mission.Start())
			Assert.Contains("PARKED ON THE ORBITAL STATION", g.Do("press Escape", "click Load saved game (back to orbit)", "click OK", "show"));
	}

	[Fact]
	public void TheInventoryAwayFromTheMothershipShowsCargoUpgradesAndOrders()
	{
		using (Game g = Mission.Start())
		{
			Mission.Player.PickItem("Ore", 7);
			string inventory = g.Do("press Tab", "show");
			Assert.Contains("label: INVENTORY", inventory);
			// 7 ore give 7 of the hold's 30.
			Assert.Contains("Cargo hold: 7 of 30 filled", inventory);
			Assert.Contains("label: 7 of Ore", inventory);
			Assert.Contains("label: Engine 1", inventory);
			Assert.Contains("Current missiles: 5 of 5", inventory);
			Assert.Contains("button: Follow player's drone", inventory);
			Assert.DoesNotContain("INVENTORY", g.Do("click BACK", "show"));
		}
	}

	/// <summary>
	/// Returns the index of the control after the first line containing the label: '[12] label:
	/// Engine Level 1' gives 13.
	/// </summary>
	static int After(string screen, string label)
	{
		string line = screen.Split('\n').First(l => l.Contains(label));
		return int.Parse(line.Substring(1, line.IndexOf(']') - 1)) + 1;
	}

	[Fact]
	public void DockedTheMothershipRepairsUnloadsUpgradesArmsAndReturnsToOrbit()
	{
		using (Game g = Mission.Start())
		{
			Ship me = Mission.Player;
			MotherShip mother = MotherShip.PCShip;
			me.MyTrans.position = mother.MyTrans.position + new Vector3(0, 0, 100);
			Assert.Contains("You are now in the range of the ship!", g.Do("frames 2", "show"));
			mother.MyDamager.OnDamage(300, null);
			me.MyDamager.OnDamage(50, null);
			me.PickItem("Ore", 20);
			g.Do("press Tab", "click Repair 100 hitpoint for 100 ore");
			// The new mothership holds 500 ore: repairing 100 costs 100, leaving 400; unloading 20
			// then gives 420, and repairing 50 leaves 370 with the drone back at 200.
			Assert.Equal(400, mother.OreCount);
			g.Do("click Unload all to mothership", "click Repair 50 hitpoint for 50 ore");
			Assert.Equal(370, mother.OreCount);
			Assert.Equal(0, me.totalWeight);
			Assert.Equal(200, me.MyDamager.HitPoints);
			string upgrades = g.Do("click Fighter upgrades", "show");
			Assert.Contains("Upgrade for 100 of Ore,10 of Uranium", upgrades);
			g.Do("click " + After(upgrades, "Engine Level 1"));
			Assert.Equal(2, me.Upgrades["Ship_Engine"]);
			// Engine level 2 costs 100 ore, so 370 drops to 270.
			Assert.Equal(270, mother.OreCount);
			me.MissileCount = 2;
			g.Do("frames 1", "click Buy 3 missiles for 15 ore and 3 uranium");
			Assert.Equal(5, me.MissileCount);
			int ore = mother.OreCount;
			me.MissileCount = 4;
			mother.OreCount = 9;
			// With 4 missiles and only 9 ore, the offer shrinks to 1 missile for 5 ore.
			Assert.Contains("button: Buy 1 missiles for 5 ore and 1 uranium", g.Do("frames 1", "show"));
			mother.OreCount = ore;
			mother.GetComponentsInChildren<TurretMount>()[1].MyTurret.MyDamager.OnDamage(1e6f, null);
			string ms = g.Do("click BACK", "click MotherShip upgrades", "show");
			// One turret is destroyed, so 7 of 8 remain until building one brings back 8.
			Assert.Contains("Mothership has 7 of 8 operational turrets", ms);
			Assert.Contains("label: Mothership armor 1", ms);
			g.Do("click Build one turret for 50 ore", "click BACK");
			Assert.Equal(8, mother.WorkingTurrets);
			mother.UranCount += 150;
			int uranium = mother.UranCount;
			float hp = mother.MyDamager.HitPoints;
			string docked = g.Do("frames 1", "show");
			Assert.Contains("You have enough resources for 1 respawns", docked);
			// Clicking the control after the engine charge label loads level 2 and saves the
			// drone's upgrades and the mothership, with its hit points and uranium reduced.
			g.Do("click " + After(docked, "Main engines charged to"));
			Assert.Equal(2, Application.loadedLevel);
			Assert.Contains("UPG:Ship_Engine:2", PlayerPrefs.GetString("PCDRONE"));
			MotherShip.MotherShipSaveData saved = new MotherShip.MotherShipSaveData(PlayerPrefs.GetString("MOTHERSHIP"));
			Assert.Equal(hp, saved.HP, 0);
			Assert.True(hp < 9900);
			Assert.True(uranium - 90 > saved.Inventory["Uranium"]);
		}
	}

	[Fact]
	public void TheHudShowsHealthWeaponAmmoRangeMarkerFpsAndMessages()
	{
		using (Game g = Mission.Start())
		{
			Ship me = Mission.Player;
			me.MyDamager.OnDamage(100, null);
			System.Threading.Thread.Sleep(150);
			string hud = g.Do("frames 10", "show");
			// After 100 damage and 10 frames the health bar is 150 wide; the pause before gives
			// the FPS label a time span to report.
			Assert.Contains("GUITexture HealthBar: width 150", hud);
			Assert.Contains("GUITexture WeaponIcon: width 64 texture Blaster", hud);
			Assert.Contains("GUIText WeaponIcon: 999", hud);
			Assert.Contains("label: FPS: ", hud);
			Assert.DoesNotContain("GUITexture MSRangeHUD", hud);
			me.MyTrans.rotation = Quaternion.LookRotation(me.MyTrans.position - MotherShip.PCShipPos);
			hud = g.Do("frames 2", "show");
			// Facing away from the mothership, its marker must sit at x 0.1, y 0.5 with the
			// default GUITexture colour.
			Assert.True(hud.Contains("MotherShipMarker colour RGBA(0.500, 0.500, 0.500, 0.500) at (0.1, 0.5"), hud);
			me.MyTrans.position = MotherShip.PCShipPos + new Vector3(0, 0, 100);
			hud = g.Do("frames 2", "show");
			Assert.Contains("GUITexture MSRangeHUD: width 64 texture InRange", hud);
			Assert.Contains("label: You are now in the range of the ship! Press TAB to access the inventory!", hud);
			AudioSource camera = Camera.main.GetComponent<AudioSource>();
			SpawnManager.Spawn("Ore", me.MyTrans.position);
			g.Do("frames 2");
			// Picking up ore plays the Pickup clip on the main camera's audio source.
			Assert.True(camera.isPlaying && camera.clip.name == "Pickup");
		}
	}
}
