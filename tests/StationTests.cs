/*
 * Checks the orbital station screens by loading a saved game and driving the menus with click, set
 * and show commands. Station seeds the saved state in PlayerPrefs, restarts the game and clicks
 * Load game. Each test then reads the rendered screen text and the saved strings written back when
 * the player quits to the title menu. Credits are stored in hundredths and shown divided by 100,
 * so a stored 12345 appears as 123.45. Tests that restart the game check that sales, purchases and
 * repairs survive a save and a reload.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StationTests
{
	/// <summary>A game with a save, loaded at the orbital station as Load game does.</summary>
	static Game Station(string mothership, string drone)
	{
		Game g = new Game();
		// The saved-game key must be set before Restart, because the title menu offers Load game
		// only when a save exists.
		PlayerPrefs.SetFloat("SAVEDGAME", 1.2f);
		PlayerPrefs.SetString("MOTHERSHIP", mothership);
		PlayerPrefs.SetString("PCDRONE", drone);
		g = g.Restart();
		g.Do("click Load game");
		return g;
	}

	/// <summary>
	/// Takes the first line of the screen dump that mentions a textfield, drops its first character
	/// and keeps the text up to the first ']'. That text is the field name that "set" needs.
	/// </summary>
	static string Field(string screen) { return screen.Split('\n').First(l => l.Contains("textfield")).Substring(1).Split(']')[0]; }

	const string Mother = "HP:5000;INV:Ore:500;INV:Uranium:100;INV:Credits:12345;INV:Gold:5;UPG:MotherShip_Armor:1;UPG:MotherShip_Maneuver:4;UPG:MotherShip_Engine:1;";
	const string Drone = "HP:150;MISSILE:3;INV:Ore:20;INV:Uranium:3;UPG:Ship_Engine:3;";

	[Fact]
	public void ArrivalRepairsAFifthTakesTheCargoAndTheCredits()
	{
		using (Game g = Station(Mother, Drone))
		{
			string market = g.Do("click Station market", "show");
			// The drone's cargo joins the mothership's cargo on arrival: Ore 500 + 20 = 520 and
			// Uranium 100 + 3 = 103.
			Assert.Contains("label: Credits:123.45", market);
			Assert.Contains("button: 520 of Ore", market);
			Assert.Contains("button: 103 of Uranium", market);
			g.Do("click Back", "click Quit to title menu");
			Assert.Equal(0, Application.loadedLevel);
			MotherShip.MotherShipSaveData ms = new MotherShip.MotherShipSaveData(PlayerPrefs.GetString("MOTHERSHIP"));
			// 5000 + 2000 = 7000: arrival repairs a fifth of the 10000 maximum that the docks
			// screen shows.
			Assert.Equal(7000, ms.HP);
			Assert.Equal(520, ms.Inventory["Ore"]);
			Assert.Equal(12345, ms.Inventory["Credits"]);
			Assert.Equal(0, new Ship.ShipSaveData(PlayerPrefs.GetString("PCDRONE")).Inventory.Count);
		}
	}

	[Fact]
	public void TheMarketSellsAndBuysOreAndUraniumAndRefusesOtherGoods()
	{
		using (Game g = Station(Mother, Drone))
		{
			string item = g.Do("click Station market", "click 520 of Ore", "show");
			// Typing 100 and then pressing +, + and - leaves 101 to sell, so the price is 101.00.
			g.Do("set " + Field(item) + " 100", "click +", "click +", "click -");
			Assert.Contains("total price 101.00", g.Screen());
			// 123.45 + 101 = 224.45, which means each ore sells for 1 displayed credit. The
			// remaining ore is 520 - 101 = 419.
			Assert.Contains("label: Credits:224.45", g.Do("click Sell", "show"));
			Assert.Contains("label: 419 of Ore", g.Screen());
			g.Do("click All");
			Assert.Contains("total price 419.00", g.Screen());
			string uranium = g.Do("click Back", "click Back", "click Station market", "show");
			// Takes the last uranium button on the screen and cuts everything before its ": " so
			// the caption can be clicked.
			string station = uranium.Split('\n').Last(l => l.Contains("of Uranium") && l.Contains("button"));
			string buy = g.Do("click " + station.Substring(station.IndexOf(": ") + 2), "show");
			g.Do("set " + Field(buy) + " 10", "click Buy");
			// Buying 10 uranium costs 224.45 - 144.45 = 80, or 8 displayed credits each, which
			// brings the stock to 103 + 10 = 113.
			Assert.Contains("label: Credits:144.45", g.Screen());
			Assert.Contains("Station is not interested in this merchandise.", g.Do("click Back", "click 5 of Gold", "show"));
			g.Do("click Back", "click Back", "click Quit to title menu");
			// A fresh restart and reload shows that quitting to the title menu saved the credits
			// and both cargo counts.
			Game again = g.Restart();
			string kept = again.Do("click Load game", "click Station market", "show");
			Assert.Contains("label: Credits:144.45", kept);
			Assert.Contains("button: 419 of Ore", kept);
			Assert.Contains("button: 113 of Uranium", kept);
		}
	}

	[Fact]
	public void TheDocksRepairForCreditsAndSellUpgradesUpToMax()
	{
		// The credits are raised to 200000, shown as 2000.00, so that repairs and both upgrades
		// can be paid for.
		using (Game g = Station(Mother.Replace("INV:Credits:12345", "INV:Credits:200000"), Drone))
		{
			string docks = g.Do("click Station repair and upgrade docks", "show");
			Assert.Contains("label: Mothership HP 7000/10000", docks);
			Assert.Contains("button: Repair 1000 for 2000 credits", docks);
			// A repair costs 2 credits per hit point: 100 HP costs 200, leaving 2000.00 - 200 =
			// 1800.00.
			g.Do("click Repair 100 for 200 credits");
			Assert.Contains("label: Mothership HP 7100/10000", g.Screen());
			Assert.Contains("label: Credits:1800.00", g.Screen());
			g.Do("click Mothership armor", "click Buy upgrade for 100 credits");
			Assert.Contains("label: Mothership armor 2", g.Screen());
			Assert.Contains("label: Credits:1700.00", g.Screen());
			g.Do("click Mothership maneuvering", "click Buy upgrade for 800 credits");
			Assert.Contains("label: Mothership maneuvering 5 - MAX", g.Screen());
			// At level 5 maneuvering is at its maximum, so the screen no longer offers a purchase.
			Assert.DoesNotContain("Buy upgrade", g.Screen());
		}
	}

	[Fact]
	public void LoadGameIsOfferedOnlyWithASaveAndQuitSaves()
	{
		using (Game first = new Game())
		{
			Assert.DoesNotContain("Load game", first.Screen());
			// Restarting the level from the pause menu is what first writes a save, so the next
			// restart offers Load game.
			first.Do("click Start new game", "press Escape", "click Restart level", "click OK");
			Game g = first.Restart();
			Assert.Contains("PARKED ON THE ORBITAL STATION", g.Do("click Load game", "show"));
			g.Do("click Station market", "click 500 of Ore", "click All", "click Sell", "click Back", "click Back", "click Quit");
			Assert.True(g.Host.Finished);
			// Selling all 500 ore at 1 displayed credit each stores 500 × 100 = 50000 in the
			// preferences file.
			Assert.Contains("INV:Credits:50000", System.IO.File.ReadAllText(g.Prefs));
		}
	}

	[Fact]
	public void EachMissionStartsTheMissionLevelWithItsSettingsAndTheSaveIsReadBack()
	{
		// The turret entries pair an index with a state string. They are appended to the
		// mothership save so that the loaded mission can be checked for its working turret count.
		string saved = Mother + "TURR:0:OK;TURR:1:OK;TURR:2:NONE;TURR:3:OK;TURR:4:NONE;TURR:5:OK;TURR:6:OK;TURR:7:NONE;";
		using (Game g = Station(saved, Drone))
		{
			string missions = g.Do("click Go for another mission", "show");
			Assert.Contains("button: Heavy enemy presence", missions);
			Assert.Contains("button: Enemy presence detected", missions);
			g.Do("click Empty crater", "click Start mission", "frames 2");
			// Level 1 is the mission level, and level 0 is the title menu checked in the first
			// test.
			Assert.Equal(1, Application.loadedLevel);
			Assert.Empty(Game.FindAll<EnemyBase>());
			Assert.DoesNotContain(Game.FindAll<MotherShip>(), m => !m.IsPCShip);
			Assert.InRange(Game.FindAll<AIController>().Length, 1, 3);
			MotherShip mother = MotherShip.PCShip;
			Assert.Equal(520, mother.OreCount);
			Assert.Equal(6, mother.WorkingTurrets);
			Assert.Equal(4, mother.Upgrades["MotherShip_Maneuver"]);
			Assert.Equal(3, Mission.Player.Upgrades["Ship_Engine"]);
			Assert.Equal(3, Mission.Player.MissileCount);
			// Going back to orbit and picking a different mission checks that the new mission's
			// settings apply: one enemy mothership and no bases.
			g.Do("press Escape", "click Load saved game (back to orbit)", "click OK", "click Go for another mission", "click Lonely enemy mothership", "click Start mission", "frames 2");
			Assert.Empty(Game.FindAll<EnemyBase>());
			Assert.Single(Game.FindAll<MotherShip>(), m => !m.IsPCShip);
		}
	}
}
