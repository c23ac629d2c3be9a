/*
 * Runs the orbital station screen between missions. Start loads the mothership and drone saves
 * from PlayerPrefs, repairs part of the trip damage, merges the drone's cargo into the mothership,
 * and builds the station stock and mission list. OnGUI then draws one of four menus chosen by
 * currentMenu. The shop, repair and upgrade menus all spend or earn the shared Credits float.
 * Credits stay out of the mothership inventory while on the station and are written back into it
 * only inside Save, which runs before any scene change or quit.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpaceStation : MonoBehaviour
{
	private MotherShip.MotherShipSaveData MotherShipSave;
	private Ship.ShipSaveData PCShipSave;

	/// <summary>
	/// Spendable credits as a float. The saved inventory keeps them as whole hundredths, so 12345
	/// stored becomes 123.45 here.
	/// </summary>
	private float Credits = 0;

	//Shop state
	private menuType currentMenu = menuType.Main;
	/// <summary>
	/// Set by a Back button during OnGUI and consumed in Update, which clears both selected items
	/// before the next GUI pass.
	/// </summary>
	private bool clearItems;
	/// <summary>
	/// Quantity typed or stepped in the item panel. Both panels share it, and it is reset to 0
	/// whenever a new item is picked.
	/// </summary>
	private int itCount = 0;
	/// <summary>
	/// msItem is picked from the mothership inventory to sell, and ssItem from the station to buy.
	/// At most one is non-null, because picking one clears the other.
	/// </summary>
	private InventoryItem msItem;
	private InventoryItem ssItem;

	//Upgrade state
	private string selectedUpgrade;
	/// <summary>
	/// Cached by SelectUpgrade so the menu doesn't query UpgradeManager on every GUI pass. upgPrice
	/// 0 means the upgrade is at max level.
	/// </summary>
	private string upgName;
	private string upgDescription;
	private int upgValue;
	private int maxValue;
	private float upgPrice;

	//Station inventory
	private Inventory StationInventory = new Inventory();

	//Repair limit
	private float MSmaxHP = 10000;
	
	//Accessible missions
	private List<MissionDescriptor> Missions = new List<MissionDescriptor>();
	/// <summary>
	/// Index into Missions, or -1 while nothing is selected.
	/// </summary>
	private int selectedMission = -1;
	
	private enum menuType
	{
		Main,
		Mission,
		Shop,
		Upgrades,
	}
	
	public class MissionDescriptor
	{
		public string Name;
		public string Description;
		public LevelGenerator.GeneratorSettings LevelSettings;
		
		public MissionDescriptor(string name, string desc, LevelGenerator.GeneratorSettings level)
		{
			Name = name;
			Description = desc;
			LevelSettings = level;
		}
		
		/// <summary>
		/// Replaces the static LevelGenerator.Settings before loading build index 1, so the
		/// settings are in place before the load call.
		/// </summary>
		public void Start()
		{
			//Replace old settings
			LevelGenerator.Settings = LevelSettings;
			
			Application.LoadLevel(1);
		}
	}
	
	void Start ()
	{
		// Frees the cursor so the player can click the menus.
		Screen.lockCursor = false;
		
		//Load all saves!
		string savedata;

		//Load mothership data and pc drone data from saves
		savedata = PlayerPrefs.GetString("MOTHERSHIP");
		// Without a mothership save nothing else can be built, so Start stops here.
		if(string.IsNullOrEmpty(savedata))
		{
			Debug.LogError("No saved data!!!");
			return;
		}
		MotherShipSave = new MotherShip.MotherShipSaveData(savedata);
		
		savedata = PlayerPrefs.GetString("PCDRONE");
		PCShipSave = new Ship.ShipSaveData(savedata);
		//Limit PC ship to Ship capacity
		PCShipSave.HP = 200;

		//Repair damage from the trip
		float oldHP = MotherShipSave.HP;
		// Arrival repair covers at most 20% of MSmaxHP. At 7000 HP the 3000 missing is clamped to
		// 2000, leaving 9000.
		if(oldHP < MSmaxHP)
		{
			//Enough for only 20%
			float toRepair = MSmaxHP - oldHP;
			toRepair = Mathf.Clamp(toRepair, 0, 0.2f*MSmaxHP);
			MotherShipSave.HP += toRepair;
		}
		
		//Add inventory from drone
		MotherShipSave.Inventory.Add(PCShipSave.Inventory);

		//Get credits from inventory
		Credits = 0.01f*MotherShipSave.Inventory["Credits"];
		//Remove credits from MS inventory, they would add up with this function.
		MotherShipSave.Inventory["Credits"] = 0;
		
		// Drops the zeroed Credits entry so it doesn't appear as a shop button.
		MotherShipSave.Inventory.RemoveZeroItems();

		//Remove everything in the pc drone inventory, the inventory is transferred to MS.
		PCShipSave.Inventory.Clear();
		
		//Add station inventory
		StationInventory.Add("Ore", Random.Range(1000, 40000));
		// Like the ore, uranium stock is rolled on every Start and is never saved. Integer
		// Random.Range excludes its upper bound.
		StationInventory.Add("Uranium", Random.Range(500, 5000));

	    //Missions that can be taken from here.
		LevelGenerator.GeneratorSettings s = new LevelGenerator.GeneratorSettings();
		// Fields left unset keep their GeneratorSettings defaults. The second mission uses
		// defaults throughout.
		s.maxBases = 0;
		s.minEnemies = 1;
		s.maxEnemies = 3;
		s.maxShips = 0;
		s.chanceToSpawnShip = 0;
		MissionDescriptor m;
		m = new MissionDescriptor("Empty crater", "Mostly empty crater without any detected enemy presence.",
			s);
		Missions.Add(m);
		
		s = new LevelGenerator.GeneratorSettings();
		m = new MissionDescriptor("Enemy presence detected", "There are some enemies in this crater. Possibly even enemy mothership.",
			s);
		Missions.Add(m);

		s = new LevelGenerator.GeneratorSettings();
		s.maxBases = 0;
		s.minShips = 1;
		s.maxShips = 1;
		s.minEnemies = 1;
		s.maxEnemies = 3;
		s.chanceToSpawnShip = 0;
		m = new MissionDescriptor("Lonely enemy mothership", "A lonely enemy mothership was detected, this is a chance to destroy it!",
			s);
		Missions.Add(m);
		
		s = new LevelGenerator.GeneratorSettings();
		s.maxBases = 10;
		s.minBases = 8;
		s.minEnemies = 5;
		s.maxEnemies = 20;
		s.minShips = 1;
		s.maxShips = 3;
		m = new MissionDescriptor("Heavy enemy presence", "There's a ton of enemies in this crater, with at least one enemy mothership.",
			s);
		Missions.Add(m);

	}
	
	void Save()
	{
		//Add credits to mothership save only here
		MotherShipSave.Inventory["Credits"] = (int) (Credits*100);
		// The cast above truncates, so 123.456 credits are saved as 12345.
		PlayerPrefs.SetString("MOTHERSHIP", MotherShipSave.SaveData());
		PlayerPrefs.SetString("PCDRONE", PCShipSave.SaveData());
		PlayerPrefs.Save();
		// Removed again afterwards so the shop keeps treating credits only as the Credits float.
		// Save can therefore run more than once without doubling them.
		MotherShipSave.Inventory["Credits"] = 0;
		MotherShipSave.Inventory.RemoveZeroItems();
	}
	
	void Update ()
	{
		//Yep, hackish stupidity
		//Because GUI layout will redraw the whole shop and it's horrible to
	    //clear items when we find item is null but button click is processed after layout
		//and this makes strange artifacts.
		if(clearItems)
		{
			clearItems = false;
			msItem = null;
			ssItem = null;
		}
	}

	void OnGUI()
	{
		// OnGUI can run several times a frame for layout, repaint and input events, and each pass
		// draws only the active menu.
		switch(currentMenu)
		{
		case menuType.Main:
			MainMenu();
			break;
		case menuType.Mission:
			MissionMenu();
			break;
		case menuType.Shop:
			ShopMenu();
			break;
		case menuType.Upgrades:
			UpgradeMenu();
			break;
		}
	}
	
	void MissionMenu()
	{
		GUILayout.BeginArea(new Rect(0.25f*Screen.width, 0.25f*Screen.height, 0.5f*Screen.width, 0.3f*Screen.height), GUI.skin.box);
		GUILayout.Label("SELECT YOUR NEXT MISSION");
		
		GUILayout.BeginHorizontal();
		
		//Select mission
		GUILayout.BeginVertical();
		for(int i = 0; i < Missions.Count; i++)
		{
			MissionDescriptor m = Missions[i];
			if(GUILayout.Button(m.Name, GUILayout.Width(250)))
			{
				selectedMission = i;
			}
		}
		GUILayout.EndVertical();
		
		//Selected mission description
		GUILayout.BeginVertical();
		if(selectedMission == -1)
			GUILayout.Label("Select mission!");
		else
		{
			MissionDescriptor m = Missions[selectedMission];
			GUILayout.Label(m.Name);
			GUILayout.Label(m.Description);
			if(GUILayout.Button("Start mission"))
			{
				// Saved before the scene load, since this object and its state are destroyed when
				// the level changes.
				Save();
				m.Start();
			}
		}
		GUILayout.EndVertical();
		
		GUILayout.EndHorizontal();
		
		if(GUILayout.Button("Back"))
			currentMenu = menuType.Main;
		
		GUILayout.EndArea();
	}

	float GetPrice(string id, bool sell)
	{
		// Prices per unit. With sell true it is what the station pays, otherwise what it charges,
		// and 0 marks items it won't trade.
		switch(id)//No eloquent solution, storming forward
		{
		case "Ore":
			return sell ? 1 : 1.5f;
		case "Uranium":
			return sell ? 5 : 8;
		default:
			return 0; //Station has no use for other things
		}
	}

	void ShowItem(InventoryItem item, bool sell)
	{
		float price = GetPrice(item.ID, sell);

		GUILayout.Label(item.ToString());
		
		GUILayout.BeginHorizontal();
		GUILayout.Label(sell ? "Items to sell:" : "Items to buy");
		
		string s = GUILayout.TextField(itCount.ToString());
		// A failed parse leaves itCount at 0, so clearing the field resets the amount.
		int.TryParse(s, out itCount);
		
		// Clamped before and after the buttons, so typed and stepped values both stay within
		// 0..item.Count.
		itCount = Mathf.Clamp(itCount, 0, item.Count);
		
		if(GUILayout.Button("-"))
			itCount--;
		
		if(GUILayout.Button("+"))
			itCount++;
		
		if(GUILayout.Button("All"))
			itCount = item.Count;
		
		itCount = Mathf.Clamp(itCount, 0, item.Count);
		
		// Buying is also capped by what Credits can pay. With 10 credits and uranium at 8, at most
		// 1 unit can be bought.
		if(!sell)
			itCount = Mathf.Clamp(itCount, 0, (int) (Credits/price));
		
		GUILayout.EndHorizontal();
		
		GUILayout.Label(string.Format("Price per unit {0:0.00}, total price {1:0.00}", price, price*itCount));
		
		//Confirmation button
		if(price == 0)
		{
			GUILayout.Label("Station is not interested in this merchandise.");
		}
		else if(itCount > 0)
		{
			if(GUILayout.Button(sell ? "Sell" : "Buy"))
			{
				if(sell)
				{
					// Here item belongs to the mothership inventory. When its count reaches 0,
					// RemoveZeroItems drops it from the list.
					Credits += price * itCount;
					item.Count -= itCount;
					StationInventory.Add(item.ID, itCount);
					MotherShipSave.Inventory.RemoveZeroItems();
				}
				else //buying
				{
					// Here item is the station's entry, so the mothership gains the units and the
					// station loses them.
					Credits -= price * itCount;
					MotherShipSave.Inventory.Add(item.ID, itCount);
					item.Count -= itCount;
					StationInventory.RemoveZeroItems();
				}
			}
		}
		
		//Cancel button
		if(GUILayout.Button("Back"))
			clearItems = true;
	}

	void ShowMotherShip()
	{
		if(msItem == null)
		{
			//Show MS items to select
			int horizCount = 0;
			
			GUILayout.BeginHorizontal();
			
			foreach(InventoryItem it in MotherShipSave.Inventory)
			{
				if(GUILayout.Button(it.ToString()))
				{
					itCount = 0;
					ssItem = null;
					msItem = it;
				}
				horizCount++;
				// Starts a new row after every five buttons.
				if(horizCount > 4)
				{
					horizCount = 0;
					GUILayout.EndHorizontal();
					GUILayout.BeginHorizontal();
				}
			}
			GUILayout.EndHorizontal();
		}
		else
		{
			//Handle item
			ShowItem(msItem, true);
		}
	}

	void ShowStation()
	{
		if(ssItem == null)
		{
			//Show SS items to select
			int horizCount = 0;
			
			GUILayout.BeginHorizontal();
			
			foreach(InventoryItem it in StationInventory)
			{
				if(GUILayout.Button(it.ToString()))
				{
					itCount = 0;
					msItem = null;
					ssItem = it;
				}
				horizCount++;
				if(horizCount > 4)
				{
					horizCount = 0;
					GUILayout.EndHorizontal();
					GUILayout.BeginHorizontal();
				}
			}
			GUILayout.EndHorizontal();
		}
		else
		{
			//Handle item
			ShowItem(ssItem, false);
		}
	}

	void ShopMenu()
	{
		GUILayout.BeginArea(new Rect(0.2f*Screen.width, 0.2f*Screen.height, 0.6f*Screen.width, 0.6f*Screen.height), GUI.skin.box);
		GUILayout.Label("STATION SHOP");
		
		GUILayout.BeginHorizontal();
		
		//Mothership items
		GUILayout.BeginVertical(GUI.skin.box, GUILayout.Width(0.3f*Screen.width));
		GUILayout.Label("MOTHERSHIP");
		GUILayout.Label(string.Format("Credits:{0:0.00}", Credits));
		ShowMotherShip();
		GUILayout.EndVertical();
		
		//Station items
		GUILayout.BeginVertical(GUI.skin.box, GUILayout.Width(0.3f*Screen.width));
		GUILayout.Label("STATION");
		ShowStation();
		GUILayout.EndVertical();
		

		GUILayout.EndHorizontal();
		
		if(GUILayout.Button("Back"))
			currentMenu = menuType.Main;
		
		GUILayout.EndArea();
	}

	void SelectUpgrade(string upg)
	{
		selectedUpgrade = upg;

		upgName = UpgradeManager.GetName(upg);
		upgDescription = UpgradeManager.GetDescription(upg);
		// Cost is looked up for the current level. A null result is read as max level.
		upgValue = MotherShipSave.Upgrades[upg];
		maxValue = UpgradeManager.GetMaxLevel(upg);

		Inventory cost = UpgradeManager.GetUpgradeCost(upg, upgValue);
		
		if(cost == null)
		{
			//Max level
			upgPrice = 0;
		}
		else
		{
			//Don't need anything but price
			upgPrice = cost["Credits"];
			// Credits should be the only cost entry. Anything else is logged, but the price is
			// still used.
			if(upgPrice == 0 || cost.Count > 1)
				Debug.LogError("Wrong upgrade data for " + upg);
		}
	}

	void UpgradeMenu()
	{
		//Show upgrade list with selector
		
		GUILayout.BeginArea(new Rect(0.2f*Screen.width, 0.2f*Screen.height, 0.6f*Screen.width, 0.6f*Screen.height), GUI.skin.box);
		GUILayout.Label("STATION REPAIR AND UPGRADE DOCKS");
		GUILayout.Label(string.Format("Credits:{0:0.00}", Credits));

		if(MotherShipSave.HP < MSmaxHP)
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label(string.Format("Mothership HP {0}/{1}", (int)MotherShipSave.HP, (int)MSmaxHP));
			const float PRICE = 2;
			float toRepair = MSmaxHP - MotherShipSave.HP;
			// Repairs cost 2 credits per HP and are capped by both missing HP and funds. At 9500
			// HP with 300 credits, 500 HP is missing but only 150 is affordable.
			toRepair = Mathf.Clamp(toRepair, 0, Credits/PRICE);
			// The second button offers at most 100 HP. In that example it repairs 100 for 200
			// credits.
			float repair100 = Mathf.Clamp(toRepair, 0, 100);
			if(toRepair > 0)
			{
				if(GUILayout.Button(string.Format("Repair {0} for {1} credits", toRepair, toRepair*PRICE)))
				{
					MotherShipSave.HP += toRepair;
					Credits -= toRepair*PRICE;
				}

				if(GUILayout.Button(string.Format("Repair {0} for {1} credits", repair100, repair100*PRICE)))
				{
					MotherShipSave.HP += repair100;
					Credits -= repair100*PRICE;
				}
			}
			else
				GUILayout.Label("Not enough money for repairs");

			GUILayout.EndHorizontal();
		}
		GUILayout.Label("UPGRADES");
		
		GUILayout.BeginHorizontal();

		//Upgrade list
		GUILayout.BeginVertical(GUILayout.Width(250));
		foreach(KeyValuePair<string, int> pair in MotherShipSave.Upgrades)
		{
			if(GUILayout.Button(UpgradeManager.GetName(pair.Key),GUILayout.Width(200)))
			{
				SelectUpgrade(pair.Key);
			}
		}
		GUILayout.EndVertical();
		
		//Selected upgrade
		GUILayout.BeginVertical();
		if(string.IsNullOrEmpty(selectedUpgrade))
		{
			GUILayout.Label("Select upgrade");
		}
		else
		{
			string upgString = upgName + " " + upgValue;
			// Only marks MAX here. The buy button hides on its own because upgPrice is 0 at max
			// level.
			if(upgValue == maxValue)
				upgString += " - MAX";
			GUILayout.Label(upgString);
			GUILayout.Label(upgDescription);

			if(upgPrice > 0)
			{
				if(upgPrice <= Credits)
				{
					if(GUILayout.Button("Buy upgrade for " + upgPrice + " credits"))
					{
						// Raises the level in the save, then reselects so the level, MAX marker
						// and price refresh for the next level.
						MotherShipSave.Upgrades[selectedUpgrade]++;
						Credits -= upgPrice;
						//Reselect
						SelectUpgrade(selectedUpgrade);
					}
				}
				else
				{
					GUILayout.Label("Upgrade costs " + upgPrice + " - insufficient credits");
				}
			}
		}
		GUILayout.EndVertical();

		GUILayout.EndHorizontal();

		if(GUILayout.Button("Back"))
			currentMenu = menuType.Main;
		
		GUILayout.EndArea();
	}


	void MainMenu()
	{
		GUILayout.BeginArea(new Rect(0.25f*Screen.width, 0.25f*Screen.height, 0.5f*Screen.width, 0.3f*Screen.height), GUI.skin.box);

		GUILayout.Label("PARKED ON THE ORBITAL STATION");

		if(GUILayout.Button("Station market"))
			currentMenu = menuType.Shop;
		
		if(GUILayout.Button("Station repair and upgrade docks"))
			currentMenu = menuType.Upgrades;
		
		if(GUILayout.Button("Go for another mission"))
			currentMenu = menuType.Mission;
		
		// Both exits save first, since leaving the scene or the app would otherwise lose trades,
		// repairs and upgrades made here.
		if(GUILayout.Button("Quit to title menu"))
		{
			Save();
			Application.LoadLevel(0);
		}

		if(!Application.isWebPlayer && GUILayout.Button("Quit"))
		{
			Save();
			Application.Quit();
		}

		GUILayout.EndArea();
	}



}
