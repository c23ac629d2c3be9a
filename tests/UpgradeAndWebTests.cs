/*
 * Checks the upgrade data for the drone and the mothership, and the web build's calls out to the
 * hosting page. The upgrade test walks every upgrade to its maximum level and then opens the
 * upgrade menu to see the result. The web test runs a web game, sends it a login message and
 * captures the external calls made when a ship dies. A second, non-web run confirms that none of
 * those calls happen outside the web build.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class UpgradeAndWebTests
{
	[Fact]
	public void DroneAndMothershipUpgradesComeFromTheDataWithCostsUpToMax()
	{
		using (Game g = Mission.Start())
		{
			UpgradeInfo[] drone = Mission.Player.Upgrades.ToArray();
			Assert.Equal(new[] { "Armor", "Blaster", "Cargo hold", "Engine", "Missile hold" }, drone.Select(u => u.Name).OrderBy(n => n));
			// Maximum levels are listed in name order: Armor 4, Blaster 4, Cargo hold 5, Engine 4,
			// Missile hold 4.
			Assert.Equal(new[] { 4, 4, 5, 4, 4 }, drone.OrderBy(u => u.Name).Select(u => u.MaxLevel));
			Assert.All(drone, u => Assert.Equal(1, u.Value));
			Inventory engine = drone.First(u => u.Name == "Engine").UpgradeCosts;
			Assert.Equal("100 of Ore,10 of Uranium", engine.ToString());
			UpgradeInfo[] mother = MotherShip.PCShip.Upgrades.ToArray();
			Assert.Equal(new[] { 9, 5, 5 }, mother.Select(u => u.MaxLevel));
			Assert.All(mother, u => Assert.Equal(new[] { "Credits" }, u.UpgradeCosts.Select(i => i.ID)));
			foreach (UpgradeInfo u in drone.Concat(mother))
			{
				// Each level below the maximum must have a cost, and the maximum level must have
				// none. The loop leaves every upgrade at its maximum, and the menu checks below
				// rely on that.
				for (u.Value = 1; u.Value < u.MaxLevel; u.Value++) Assert.NotNull(u.UpgradeCosts);
				Assert.Null(u.UpgradeCosts);
			}
			Ship me = Mission.Player;
			// The drone is placed 100 m from the mothership so that Tab opens the upgrade menu.
			me.MyTrans.position = MotherShip.PCShipPos + new Vector3(0, 0, 100);
			string menu = g.Do("frames 2", "press Tab", "click Fighter upgrades", "show");
			Assert.Contains("label: Blaster Level 4 - MAX", menu);
			Assert.Contains("label: Cargo hold Level 5 - MAX", menu);
		}
	}

	[Fact]
	public void TheWebPlayerLogsInToKongregateAndSubmitsStats()
	{
		using (Game g = new Game(web: true))
		{
			Assert.Contains("ExternalEval: if(typeof(kongregateUnitySupport) != 'undefined'){ kongregateUnitySupport.initAPI('KongregateLogin', 'OnKongregateAPILoaded');};", g.Started);
			string menu = g.Screen();
			Assert.Contains("label: Not logged in.", menu);
			Assert.DoesNotContain("Quit", menu);
			Assert.Contains("label: You are logged to the Kongregate.", g.Do("send KongregateLogin OnKongregateAPILoaded user", "show"));
			// The homepage link is opened in a new window through an external eval, not loaded by
			// the game itself.
			Assert.Contains("ExternalEval: window.open('" + CubeMaster.HomePageURL + "','_blank')", g.Do("click Go to game homepage"));
			g.Do("click Start new game", "frames 2");
			Ship drone = Mission.StillDrone(Mission.Ahead(300));
			Assert.Contains("ExternalCall: kongregate.stats.submit('DronesKilled', 1)", Kill(drone, Mission.Player));
			Assert.Contains("ExternalCall: kongregate.stats.submit('PlayerDeath', 1)", Kill(Mission.Player, null));
		}
		using (Game g = Mission.Start())
		{
			// The same kill in a non-web game must not call the page at all.
			Assert.DoesNotContain("ExternalCall", Kill(Mission.StillDrone(Mission.Ahead(300)), Mission.Player));
			Assert.DoesNotContain("ExternalEval", g.Started);
		}
	}

	/// <summary>
	/// Swaps UnityPlayer.Out for a string writer around the fatal damage and then puts the old
	/// writer back. It returns whatever external calls the kill printed.
	/// </summary>
	static string Kill(Ship ship, Ship by)
	{
		System.IO.StringWriter w = new System.IO.StringWriter();
		System.IO.TextWriter old = UnityPlayer.Out;
		UnityPlayer.Out = w;
		// 1e6 damage is far above any hit points here, so the ship dies and records the killer
		// passed in as by.
		ship.MyDamager.OnDamage(1e6f, by);
		UnityPlayer.Out = old;
		return w.ToString();
	}
}
