/*
 * Runs the in-game pause and menu screens with Unity's immediate-mode GUI. Update turns the menu
 * and inventory keys into a chosen MenuType, and OnGUI redraws that screen on every GUI pass.
 * Opening a menu sets the time scale to zero and frees the cursor, and closing it undoes both.
 * Button clicks act on the player's drone (ShipController.Instance.MyShip) and the mothership
 * (MotherShip.PCShip) at once: buying upgrades, missiles, repairs and turrets, and returning to
 * orbit. Risky actions go through a shared confirmation box whose callback is kept between frames.
 */
using System;
using UnityEngine;

/// <summary>
/// A MonoBehaviour whose state lives in a few private fields, since immediate-mode GUI rebuilds
/// every control on each pass and keeps nothing between frames.
/// </summary>
public class IngameMenu : MonoBehaviour {

    /// <summary>
    /// Each value picks one draw method in OnGUI. Sub-screens switch by setting currentMenu
    /// directly, not through ShowMenu, because time is already paused.
    /// </summary>
    public enum MenuType { Main, Inventory, ShipInventory, UpgradeInventory, MotherShipUpgrade, GameOverMenu, SettingsMenu, ControlsMenu, ManualBook }

    /// <summary>
    /// True while any menu screen is open; OnGUI draws nothing but the confirmation box while it is
    /// false.
    /// </summary>
    private bool menuShown = false;

    /// <summary>
    /// Keeps its last value after the menu closes, but ShowMenu always sets it again before the
    /// menu reappears.
    /// </summary>
    private MenuType currentMenu = MenuType.Main;

    /// <summary>
    /// Text of the pending confirmation box; null means no box is shown.
    /// </summary>
    private string messageBox;

    /// <summary>
    /// Run once when the box's OK or CANCEL is pressed, then cleared.
    /// </summary>
    private OnMessage callback;

    /// <summary>
    /// Help text for the manual screen, one label per entry. Entries that end in a newline leave a
    /// blank gap before the next heading.
    /// </summary>
    public static string[] PlayerGuide = new string[]{
        "Screaming Cubes version 1.1\n",
		"BASIC SHIP CONTROL:",
		"You control a small universal drone. Standard controls (can be changed in menu) are WASD for moving the ship forward/left/backward/right, R and F for moving up and down, mouse for looking around and Q and E for rolling the ship. When you start at first, your ship will move slowly, especially to any other direction but forward, but after you buy some upgrades, the movement will be much smoother.\n",
		"If you're destroyed by the enemy and your mothership has enough resources to build you a new drone, you will respawn after some time near your mothership, but without any bought upgrades.",
		"WEAPONS:",
		"Default fire button is left mouse button. You can select your weapon with keys 1 and 2 - it will switch to primary or secondary weapon, if this cathegory is already selected, you will switch among the weapons in the cathegory. Selected weapon and ammo for it is shown in the bottom right corner of the screen.",
		"Primary weapons - Blaster or Mining laser. Both are using primary weapon capacitors that area slowly recharging at no cost (dock to mothership to instantly recharge)",
		"Blaster - fires energy blasts that are quite slow but strong. If you're shooting at moving target, you must aim in front of it to hit it. It takes some practice.",
		"Mining laser - fires a short range instant beam that does only a small damage that is further reduced by the distance. It's primary use is for mining the ore (see below).\n",
		"Secondary weapons: Homing missile or Cratering missile. Secondary weapons use limited ammo - universal missiles. Missiles can be found or bought in the mother ship.",
		"Homing missile - Sacrificing the strength for better speed and homing ability. Homing missile will try to hit the selected target and it will pursue it for some time. Targeted object is marked with a green cross hair. Press T to retarget (closest valid enemy target will be selected",
		"Cratering missile - slow, balistic, but strong. It can destroy the terrain it hits and so it can be used for mining (see below).",
		"Special equipment or weapons - can be selected with the key '3' but none are installed right now.\n",
		"RADAR:",
		"In the top right corner of the screen there's a radar. It shows your surroundings and nearby enemies and allies. F icon is for the fighter drone (so the blue F in the middle is your ship) B stands for base and MS for the mothership. Motherships are huge targets so it will be visible on the edge even if it's not in the radar's current range.\n",
		"MOTHERSHIP:",
		"Your mother ship is your mobile base. It can be ordered (via Inventory menu - press TAB) to either follow you, fly to your current location or hold position.",
		"Mothership is very strong and its turrets can quickly destroy your enemies... but if you'll lose your mother ship, you'll lose the game. It's not advisable to send mothership to directly fight undamaged enemy motheships!",
		"When you're close to your mothership (look for 'IN RANGE' indicator in bottom left corner of the screen) you can dock to it by opening the inventory (press Tab). You can unload the cargo from your drone, repair the drone or buy some upgrades. While on the mission you can't upgrade your mothership (it requires a space dock), but you can at least replace destroyed turrets and do some repairs.",
		"Your mothership is marked on the radar as a blue MS icon.\n",
		"MINING:",
		"For upgrades you need ore and uranium. It can be gathered from destroyed enemies and especially bases, but you can also mine for it by yourself. All you need is to find a deposit of either ore (white splatches on the terrain) or uranium (green splatches). Cratering missile will mine most of the ore quickly, but it costs resources. Mining laser is slower but free way to dig yourself some stuff - just aim the laser and paint the terrain for some time.",
		"Mined resources will appear as a small (screaming) cubes that can be picked up - you just need to fly close and have some space in cargo bay.",
		"Note: shooting missiles or laser on normal terrain might give you some ore, but don't count on it - look for the deposits.\n",
		"ENEMIES:",
		"You will surely encounter some enemies while exploring. You belong to the blue faction, so any drone or base with blue color is either yours or it belongs to your allies. But Red, Green or Black are enemies!",
		"Enemy drones will try to attack you or your mothership, but they're not much of a threat if there's just one of them. Remember that drone usually belongs to a base or to a mothership and that if destroyed, its owner will probably build a new one soon.",
		"Enemy motherships are targets that are hard to kill, but can carry a lot of interesting loot. They're usually content with guarding the area they are in.",
		"Enemy bases armed with turbo blaster turrets (and usually by one or two drones) sit on a deposits of ores. Destroying the base will usually reward you with a lot of resources and also the pesky defense drones won't be built there anymore.",
		"ORBITAL BASE:",
		"After you get bored with current level, you can fly your mothership back to the orbit. There your progress will be saved and you can trade your ore for new upgrades for your mother ship.",
		"You can also select new level or mission you'd like to try.\n",
		"HINTS FOR THE FIRST TIME PLAYER",
		"When you start the game for the first time, you'll find yourself in a site with several enemy bases and fighters. Your drone has no upgrades and so it's slow and weak, but there's a mothership close.",
		"Fly to it and when the IN RANGE indicator shows on the screen, open the inventory with a Tab key. You start with some resources and it's highly recommended to upgrade your drone.",
		"Upgrade at least your engine and your blaster, althoug armor and bigger cargo bay will definitely be useful too.",
		"Think about the way you play and buy the upgrades accordingly. And be careful. If enemies destroy your drone, you'll lose your upgrades!"
    };

    /// <summary>
    /// Only the main volume is restored here; other settings are read elsewhere or kept only for
    /// the session.
    /// </summary>
    void Start() {
		// LoadSettings is static, so the settings screen can use the same load and save code
		// without an instance.
		LoadSettings ();
    }

    /// <summary>
    /// The menu key works even with no drone, but the inventory key needs one, so the ship check
    /// comes between the two blocks.
    /// </summary>
    void Update() {
        // Toggles the menu. While it is open, the key closes it unless the game is over or the
        // controls screen is active; those screens end only through their own buttons.
        if (InputManager.IngameMenu.JustPressed) {
            if(menuShown) {
                // After game over the menu can't be dismissed this way, so the player must use
                // Restart or Quit.
                if(!ShipController.Instance.gameOver && currentMenu != MenuType.ControlsMenu)
                    CloseMenu();
            }
            else {
                // A closed menu always opens at the main screen, whatever screen was last shown.
                ShowMenu(MenuType.Main);
            }
        }

        // Without a live drone the inventory screens would read a null ship, so the inventory key
        // is ignored.
        if (ShipController.Instance.MyShip == null)
            return;

        // Cases are tried in order. An open menu is closed first, whichever screen it shows. A
        // dead pilot gets the game-over screen. Near the mothership the player gets the docked
        // screen, otherwise the plain inventory.
        if (InputManager.Inventory.JustPressed) {
            // With gameOver set, an open menu is not closed here; control falls through and shows
            // a screen again.
            if(menuShown && !ShipController.Instance.gameOver) {
                CloseMenu();
            }
            else if (ShipController.Instance.isDeath) {
                ShowMenu(MenuType.GameOverMenu);
            }
            else if (ShipController.Instance.isNearMother) {
                // Docking recharges the primary weapon before the docked screen opens.
                ShipController.Instance.MyShip.PrimaryChargeToMax();
                ShowMenu(MenuType.ShipInventory);
            }
            else
                ShowMenu(MenuType.Inventory);
        }

    }

    /// <summary>
    /// Undoes ShowMenu. Time.timeScale is global and stays as set across scene loads, so every path
    /// that leaves the menu, including scene changes, calls this first.
    /// </summary>
    private void CloseMenu(){
        // A scale of 1 resumes normal speed for physics and time-based updates.
        Time.timeScale = 1f;
        Screen.lockCursor = true;
        menuShown = false;
    }

    /// <summary>
    /// Public so other code can force a screen, for example game over. A second call while open
    /// only changes the screen and keeps time paused.
    /// </summary>
    public void ShowMenu(MenuType type){
        Screen.lockCursor = false;
        // A scale of zero stops physics and scaled-time movement, but Update and OnGUI still run,
        // so the menu keeps responding.
        Time.timeScale = 0f;
        currentMenu = type;
        menuShown = true;
    }

    /// <summary>
    /// Only stores the text and the callback. OnGUI shows the box from the next GUI pass until a
    /// button is pressed.
    /// </summary>
    private void ShowMessage(string message, OnMessage call) {
        messageBox = message;
        callback = call;
    }

    /// <summary>
    /// Unity may call this several times per frame, for layout and for repaint, so each draw method
    /// must build the same controls in the same order on each pass.
    /// </summary>
    void OnGUI() {

        // The confirmation box is modal. While it is set, the menu underneath is not drawn at all,
        // and the method returns early.
        if(messageBox != null) {
            // The box is centred: it starts at a quarter of the width and 40% of the height, and
            // covers half the width and a fifth of the height.
            GUILayout.BeginArea(new Rect(Screen.width * 0.25f, Screen.height * 0.4f, Screen.width * 0.5f, Screen.height * 0.2f));
            GUILayout.Label(messageBox);
            GUILayout.BeginHorizontal();
            if(GUILayout.Button("OK")) {
                // The box is cleared before the callback runs, so a callback that loads a scene or
                // quits leaves no box behind.
                messageBox = null;
                if(callback != null)
                    callback(1);
                callback = null;
            }
            if(GUILayout.Button("CANCEL")) {
                messageBox = null;
                // 0 means CANCEL, and every callback in ShowMain ignores it.
                if(callback != null)
                    callback(0);
                callback = null;
            }
            GUILayout.EndHorizontal();
            GUILayout.EndArea();
            return;
        }

        // With no box and no menu, nothing is drawn.
        if(!menuShown)
            return;
        
        switch(currentMenu) {
            case MenuType.Inventory:
                ShowInventory();
                break;
            case MenuType.Main:
                ShowMain();
                break;
            case MenuType.ShipInventory:
                ShowShipInventory();
                break;
            case MenuType.UpgradeInventory:
                ShowUpgrades();
                break;
            case MenuType.GameOverMenu:
                ShowGameOver();
                break;
            case MenuType.MotherShipUpgrade:
                ShowMotherShipUpgrades();
                break;
            case MenuType.ControlsMenu:
                // The controls, settings and manual screens return false when the player closes
                // them. That closes the whole menu and does not return to the main screen.
                if(!InputManager.ShowControlsMenu())
                    CloseMenu();
                break;
            case MenuType.SettingsMenu:
                if(!ShowSettings())
                    CloseMenu();
                break;
            case MenuType.ManualBook:
                if(!ShowManual())
                    CloseMenu();
                break;
        }
    }

    /// <summary>
    /// Draws one row for a single upgrade. A null or empty cost list is read as the top level.
    /// Otherwise the row shows a buy button if the mothership can pay, or the price if it can't.
    /// </summary>
    private void LevelUpgrade(UpgradeInfo info) {
        string upgradeType = info.Name;
        Inventory upgradeCost = info.UpgradeCosts;

        GUILayout.BeginHorizontal();
        // A missing cost and an empty one mean the same thing: no further level.
        if(upgradeCost == null || upgradeCost.Count == 0)
            GUILayout.Label(upgradeType + " Level " + info.Value + " - MAX");
        else {
            GUILayout.Label(upgradeType + " Level " + info.Value);
            // The price is paid from the mothership's stores, not the drone's cargo, even for
            // drone upgrades.
            if(MotherShip.PCShip.Inventory.ContainsAtLeast(upgradeCost)) {
                if(GUILayout.Button(string.Format("Upgrade for " + upgradeCost)) ) {
                    PCCamera.PlaySound("Upgrade");
                    // Raising Value is the whole upgrade; the new level's cost is read from info
                    // on the next GUI pass.
                    info.Value++;
                    MotherShip.PCShip.Inventory.Remove(upgradeCost);
                }
            }
            else {
                GUILayout.Label(string.Format("Upgrade requires " + upgradeCost));
            }
        }

        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// The fighter upgrade screen, reached from the docked screen. It lists the drone's upgrades
    /// with LevelUpgrade and sells missiles for mothership resources.
    /// </summary>
    private void ShowUpgrades() {

        Ship player = ShipController.Instance.MyShip;

        GUILayout.BeginArea(new Rect(Screen.width * 0.25f, Screen.height * 0.25f , Screen.width * 0.5f, Screen.height * 0.75f), GUI.skin.box);
        GUILayout.Label("UPGRADING");

        GUILayout.Label(string.Format("Resources : {0} ore {1} uranium", MotherShip.PCShip.OreCount, MotherShip.PCShip.UranCount));

        // Each upgrade draws its own horizontal row.
        foreach (UpgradeInfo upg in player.Upgrades) {
            LevelUpgrade(upg);
        }

        GUILayout.Label(string.Format("Currently have {0} of {1} missiles", player.MissileCount, player.maxMissileCount));

        // The missiles the drone lacks. Purchases are capped at 5 per click, then by what the
        // mothership can pay at 5 ore and 1 uranium each.
        int maxBuyCount = player.maxMissileCount - player.MissileCount;

        MotherShip mothership = MotherShip.PCShip;

        // Example: capacity 10 with 3 loaded gives 7, which is capped to 5. With 17 ore, 17/5 = 3
        // allows 3, and with 10 uranium that stays 3. The button then sells 3 missiles for 15 ore
        // and 3 uranium.
        maxBuyCount = Mathf.Clamp(maxBuyCount, 0, 5);
        // A full magazine skips the purchase block entirely, so no button or warning is shown.
        if (maxBuyCount > 0) {

            int maxOre = mothership.OreCount / 5;
            // Dividing by 1 keeps the uranium line in the same form as the ore line, with the
            // per-missile price as the divisor.
            int maxUranium = mothership.UranCount / 1;

            maxBuyCount = Mathf.Clamp(maxBuyCount, 0, maxOre);
            maxBuyCount = Mathf.Clamp(maxBuyCount, 0, maxUranium);

            // Reaching zero here means one of the resources ran out, which the label below
            // reports.
            if (maxBuyCount > 0) {
                if (GUILayout.Button(string.Format("Buy {0} missiles for {1} ore and {2} uranium", maxBuyCount, maxBuyCount * 5, maxBuyCount * 1))) {
                    mothership.OreCount -= (maxBuyCount * 5);
                    mothership.UranCount-= (maxBuyCount * 1);
                    player.MissileCount += maxBuyCount;
                }
            }
            else
                GUILayout.Label("You don't have 5 ore and 1 uranium to buy one missile!");
        }

        // Goes back to the docked screen, not the main menu, because this screen is only opened
        // from there.
        if (GUILayout.Button("BACK"))
            currentMenu = MenuType.ShipInventory;

        GUILayout.EndArea();
    }

    /// <summary>
    /// The mothership screen, reached from the docked screen. It shows orders without the move-here
    /// button, the stores and the upgrade levels as read-only text, and turret rebuilding.
    /// </summary>
    private void ShowMotherShipUpgrades() {

        GUILayout.BeginArea(new Rect(Screen.width * 0.25f, Screen.height * 0.25f, Screen.width * 0.5f, Screen.height * 0.75f), GUI.skin.box);

        // false hides "Move to this location"; this screen is only opened while docked, so the
        // drone is at the mothership already.
        ShowMotherShipControl(false);

        MotherShip mothership = MotherShip.PCShip;

        // Resources are read once here, so every label and check on this pass uses the same
        // numbers.
        int ore = mothership.OreCount;
        int uran = mothership.UranCount;

        GUILayout.Label(string.Format("Mothership stores: {0} ore, {1} uranium", ore, uran));

        GUILayout.BeginHorizontal();
        foreach (UpgradeInfo upg in mothership.Upgrades) {
            GUILayout.Label(upg.InfoString);
        }
        GUILayout.EndHorizontal();

        GUILayout.Label(string.Format("Mothership has {0} of {1} operational turrets", mothership.WorkingTurrets, mothership.TotalTurrets));

        if (mothership.WorkingTurrets < mothership.TotalTurrets) {
            // Only the 50-ore threshold is checked here; taking the cost and placing the turret
            // happen inside BuildTurret.
            if (ore >= 50) {
                if (GUILayout.Button("Build one turret for 50 ore"))
                    mothership.BuildTurret();
            }
            else
                GUILayout.Label("You don't have 50 ore to build new turret");
        }

        if (GUILayout.Button("BACK"))
            currentMenu = MenuType.ShipInventory;

        GUILayout.EndArea();
    }

    /// <summary>
    /// Leaving the level with progress kept. The menu is closed first so time is running again in
    /// the next scene, and then the save data is written and flushed.
    /// </summary>
    private void Victory() {
        CloseMenu();
		// Stores the current version number under SAVEDGAME, which marks that a saved game exists.
		PlayerPrefs.SetFloat("SAVEDGAME", CubeMaster.VersionFloat);
        MotherShip.PCShip.SaveData();
        ShipController.Instance.SaveData();
        // PlayerPrefs.Save flushes everything set so far to disk before the scene changes,
        // including resolution values set on the settings screen.
        PlayerPrefs.Save();
        // Scene index 2 is the scene that both Victory and BackToOrbit load; BackToOrbit loads it
        // without saving first.
        Application.LoadLevel(2);
    }

    /// <summary>
    /// Loads scene 2 without writing anything, so it continues from whatever was last saved.
    /// </summary>
    private void BackToOrbit() {
        CloseMenu();
        Application.LoadLevel(2);
    }

    /// <summary>
    /// Reloads scene index 1 and drops all unsaved progress in the level.
    /// </summary>
    private void Restart() {
        CloseMenu();
        Application.LoadLevel(1);
    }

    /// <summary>
    /// Shown on death. The wording depends on gameOver, but both cases offer the same Restart and
    /// Quit buttons, and there is no Back button.
    /// </summary>
    private void ShowGameOver() {

        GUILayout.BeginArea(new Rect(Screen.width * 0.25f, Screen.height * 0.25f, Screen.width * 0.5f, Screen.height * 0.75f), GUI.skin.box);

        if(ShipController.Instance.gameOver) {
            GUILayout.Label("GAME OVER!!!");
            GUILayout.Label("You don't have enough resources to respawn!!!");
        }
        else {
            GUILayout.Label("Your ship is destroyed!!!");
            GUILayout.Label("Wait for respawn respawn!!!");
        }

        if(GUILayout.Button("RESTART"))
            Restart();

        // The && short-circuits, so in the web player the Quit button is not even drawn.
        if(!Application.isWebPlayer && GUILayout.Button("Quit"))
            Application.Quit();

        GUILayout.EndArea();
    }

    /// <summary>
    /// Shows the mothership's current order and buttons for switching to each other order. The
    /// argument hides "Move to this location" on screens where it has no use.
    /// </summary>
    private void ShowMotherShipControl(bool allowToThisLocation = true) {
        // A ControlType with no case here draws nothing.
        switch(MotherShip.PCShip.ControlType) {
            case MotherShip.MSControl.HoldPosition:
                // In HoldPosition the label shows PCShipPos; in FollowLocation it shows
                // targetVector.
                GUILayout.Label("MotherShip holding position at " + MotherShip.PCShipPos);

                GUILayout.BeginHorizontal();
                if(GUILayout.Button("Follow player's drone"))
                    MotherShip.PCShip.ControlType = MotherShip.MSControl.FollowPlayer;
                // The target is a copy of the drone's position at the moment of the click; the
                // mothership doesn't track the drone afterwards.
                if (allowToThisLocation && GUILayout.Button("Move to this location")) {
                    MotherShip.PCShip.ControlType = MotherShip.MSControl.FollowLocation;
                    MotherShip.PCShip.targetVector = ShipController.Instance.MyShip.MyTrans.position;
                }
                GUILayout.EndHorizontal();
                
                break;
            case MotherShip.MSControl.FollowLocation:
                GUILayout.Label("MotherShip moving to " + MotherShip.PCShip.targetVector);
                GUILayout.BeginHorizontal();
                if(GUILayout.Button("Follow player's drone"))
                    MotherShip.PCShip.ControlType = MotherShip.MSControl.FollowPlayer;
                // FollowLocation offers the same button again, so the target can be moved without
                // changing the order.
                if (allowToThisLocation && GUILayout.Button("Move to this location")) {
                    MotherShip.PCShip.ControlType = MotherShip.MSControl.FollowLocation;
                    MotherShip.PCShip.targetVector = ShipController.Instance.MyShip.MyTrans.position;
                }
                if(GUILayout.Button("Hold position"))
                    MotherShip.PCShip.ControlType = MotherShip.MSControl.HoldPosition;
                GUILayout.EndHorizontal();
                break;
            case MotherShip.MSControl.FollowPlayer:
                GUILayout.Label("MotherShip following player's drone");
                GUILayout.BeginHorizontal();
                if (allowToThisLocation && GUILayout.Button("Move to this location")) {
                    MotherShip.PCShip.ControlType = MotherShip.MSControl.FollowLocation;
                    MotherShip.PCShip.targetVector = ShipController.Instance.MyShip.MyTrans.position;
                }
                if(GUILayout.Button("Hold position"))
                    MotherShip.PCShip.ControlType = MotherShip.MSControl.HoldPosition;
                GUILayout.EndHorizontal();
                break;
        }
    }

    /// <summary>
    /// The screen shown away from the mothership: the drone's cargo and state, its upgrade levels
    /// as read-only text, and mothership orders with the move-here button.
    /// </summary>
    private void ShowInventory() {

        GUILayout.BeginArea(new Rect(Screen.width * 0.25f, Screen.height * 0.25f, Screen.width * 0.5f, Screen.height * 0.75f), GUI.skin.box);
        GUILayout.Label("INVENTORY");

        // Draws inside this screen's area, since ShowInternalInventory opens no area of its own.
        ShowInternalInventory();

        Ship ship = ShipController.Instance.MyShip;

        GUILayout.BeginHorizontal();

        // Splits the upgrade labels into rows of four: after the fourth label the row is closed
        // and a new one is opened. For example, 9 upgrades give rows of 4, 4 and 1.
        int count = 0;
        foreach (UpgradeInfo upg in ship.Upgrades) {
            GUILayout.Label(upg.InfoString);
            count++;
            // If the count is a multiple of four, the last new row stays empty; the EndHorizontal
            // below still closes it.
            if (count > 3) {
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
                count = 0;
            }
        }

        GUILayout.EndHorizontal();

        ShowMotherShipControl();

        if (GUILayout.Button("BACK"))
            CloseMenu();

        GUILayout.EndArea();
    }

    /// <summary>
    /// Shared by the Inventory and ShipInventory screens, so it must be called inside the caller's
    /// area. It shows cargo weight, the cargo items in rows of four, health and missiles.
    /// </summary>
    private void ShowInternalInventory() {
        Ship ship = ShipController.Instance.MyShip;
        GUILayout.Label(string.Format("Cargo hold: {0} of {1} filled", ship.totalWeight, ship.maxWeight));
        int count = 0;

        GUILayout.BeginHorizontal();

        // Each item is drawn through its own ToString.
        foreach (var res in ship.Inventory) {
            GUILayout.Label(res.ToString());
            count++;
            if (count > 3) {
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
                count = 0;
            }
        }

        GUILayout.EndHorizontal();

        GUILayout.Label(string.Format("Current health: {0} of {1}", ship.MyDamager.HitPoints, ship.MyDamager.MaxHitPoints));

        GUILayout.Label(string.Format("Current missiles: {0} of {1}", ship.MissileCount, ship.maxMissileCount));
    }

    /// <summary>
    /// The docked screen, opened when the inventory key is pressed near the mothership. It offers
    /// repairs for both ships, unloading cargo, return to orbit, and links to the two upgrade
    /// screens.
    /// </summary>
    private void ShowShipInventory() {

        GUILayout.BeginArea(new Rect(Screen.width*0.25f, Screen.height * 0.25f, Screen.width * 0.5f, Screen.height * 0.75f), GUI.skin.box);

        MotherShip mothership = MotherShip.PCShip;

        float msHP = mothership.MyDamager.HitPoints;

        // Read once at the top, so both repair caps and the engine check on this pass use the
        // stock from the start of the pass.
        int ore = mothership.OreCount;
        int uran = mothership.UranCount;

        GUILayout.Label(string.Format("MotherShip status: {0} of {1} hitpoints", (int)msHP, (int)mothership.MyDamager.MaxHitPoints));

        // Repairs cost 1 ore per hitpoint. The missing hitpoints are truncated to an int, capped
        // by the ore on hand, then capped to 100 per click.
        int repair = (int)(mothership.MyDamager.MaxHitPoints - mothership.MyDamager.HitPoints);
        if (repair > 0) {
            // Example: max 500 and 320.5 hitpoints leave 179 missing. With 60 ore that becomes 60,
            // under the 100 cap, so the button repairs 60 hitpoints for 60 ore.
            repair = Mathf.Clamp(repair, 0, ore);
            // With no ore the repair button is hidden and nothing is shown instead.
            if (repair > 0) {
                repair = Mathf.Clamp(repair, 0, 100); // max 100 
                if (GUILayout.Button(string.Format("Repair {0} hitpoint for {1} ore", repair, repair))) {
                    mothership.OreCount -= repair;
                    mothership.MyDamager.HitPoints += repair;
                }
            }
        }

        GUILayout.Label("MOTHERSHIP INVENTORY");
        GUILayout.BeginHorizontal();
        int count = 0;

        //credits are displayed as a cash, its just a cosmetics, since nothing can be done with them....
		foreach (var res in mothership.Inventory)
		{
			// Credits are stored as a whole count in hundredths and shown with two decimals, so a
			// count of 1234 reads "12.34 Credits".
			if(res.ID == "Credits")
				GUILayout.Label(string.Format("{0:0.00} Credits", 0.01f * res.Count));
			else
				GUILayout.Label(res.ToString());

			// Same rows-of-four layout as the upgrade list on the inventory screen.
			count++;
            if (count > 3) {
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
                count = 0;
            }
        }

        GUILayout.EndHorizontal();

        Ship ship = ShipController.Instance.MyShip;

        GUILayout.Label("SHIP INVENTORY");

        ShowInternalInventory();

        // The unload button only appears when the cargo is not empty.
        if (ship.Inventory.Count > 0) {
            if (GUILayout.Button("Unload all to mothership")) {
                // The whole drone inventory is added to the mothership, then cleared. totalWeight
                // is zeroed by hand because it is a separate field from the inventory.
                mothership.Inventory.Add(ship.Inventory);
                ship.Inventory.Clear();
                ship.totalWeight = 0;             
            }
        }

        // Uses the same rule as the mothership repair above, with the same 100-per-click cap, paid
        // from the same ore.
        repair = (int)(ship.MyDamager.MaxHitPoints - ship.MyDamager.HitPoints);

        if (repair > 0) {
            repair = Mathf.Clamp(repair, 0, ore);
            if (repair > 0) {
                repair = Mathf.Clamp(repair, 0, 100); // max 100 
                if (GUILayout.Button(string.Format("Repair {0} hitpoint for {1} ore", repair, repair))) {
                    mothership.OreCount -= repair;
                    ship.MyDamager.HitPoints += repair;
                }
            }
        }

        // The 200 ore and 10 uranium in the message below are only text; the count itself comes
        // from RespawnCount.
        int respawnCount = mothership.RespawnCount;
        GUILayout.Label(respawnCount > 0 ? string.Format("You have enough resources for {0} respawns", respawnCount) : "You don't have enough resources (200 ore and 10 uranium) for respawn!!!");


        float mainEngine = mothership.MainEngineCharge;
        // The {0:00} format shows the charge rounded to at least two digits, for example 7.4 as
        // "07".
        GUILayout.Label(string.Format("Main engines charged to {0:00}%", mainEngine));

        // An exact comparison with 100, so only a full charge shows the free return button.
        if (mainEngine == 100) {
            if (GUILayout.Button("Start main engines and return to the orbit.")) {
                Victory();
            }
        }
        else {
            // The missing charge is bought at 1 uranium per percent, taken from the truncated
            // charge. Example: 63.7% truncates to 63, so 37 uranium is needed.
            int need = 100 - (int)mainEngine;
            if (uran >= need) {
                if (GUILayout.Button("Recharge the main engines with uranium and return to the orbit. Costs " + need + " uranium.")){
                    // The uranium is taken before Victory runs, so the reduced amount is part of
                    // the saved mothership data.
                    MotherShip.PCShip.UranCount -= need;
                    Victory();
                }
            }
            else {
                GUILayout.Label("You need " + need + " uranium to recharge the engines. Wait or gather more uranium.");
            }
        }

        if (GUILayout.Button("Fighter upgrades"))
            currentMenu = MenuType.UpgradeInventory;

        if (GUILayout.Button("MotherShip upgrades"))
            currentMenu = MenuType.MotherShipUpgrade;
        
        if (GUILayout.Button("BACK"))
            CloseMenu();
        
        GUILayout.EndArea();
    }

    /// <summary>
    /// IMGUI scroll views keep no state, so their positions are held here and passed back in each
    /// pass. They are static because the methods that use them are static.
    /// </summary>
    protected static Vector2 manualScroll = new Vector2();
    protected static Vector2 resScroll = new Vector2();

    /// <summary>
    /// Draws the player's guide in a scroll view. It returns true while open and false once Close
    /// is pressed, and OnGUI then closes the whole menu.
    /// </summary>
    public static bool ShowManual() {

        bool showMenu = true;

        GUILayout.BeginArea(new Rect(Screen.width * 0.25f, Screen.height * 0.25f, Screen.width * 0.5f, Screen.height * 0.75f), GUI.skin.box);
        GUILayout.Label("Player's guide");

        manualScroll = GUILayout.BeginScrollView(manualScroll);

        for (int i = 0; i < PlayerGuide.Length; i++) {
            GUILayout.Label(PlayerGuide[i]);
        }

        GUILayout.EndScrollView();

        if (GUILayout.Button("Close"))
            showMenu = false;

        GUILayout.EndArea();

        return showMenu;
    }

    /// <summary>
    /// Draws the settings screen and applies every change at once. It returns false once Close is
    /// pressed, after saving the main volume.
    /// </summary>
    public static bool ShowSettings() {

        bool showMenu = true;

        GUILayout.BeginArea(new Rect(Screen.width * 0.25f, Screen.height * 0.25f, Screen.width * 0.5f, Screen.height * 0.75f), GUI.skin.box);
        GUILayout.Label("Settings");

        //resolution
        Screen.fullScreen = GUILayout.Toggle(Screen.fullScreen, "Fullscreen");
        GUILayout.Label(string.Format("Current resolution: {0}, {1}", Screen.width, Screen.height));

        // One button per resolution reported by Screen.resolutions, in that order.
        resScroll = GUILayout.BeginScrollView(resScroll);
        Resolution[] rs = Screen.resolutions;

        foreach (Resolution r in rs) {
            string resText = string.Format("{0}:{1}", r.width, r.height);
            if (GUILayout.Button(resText)) {
                // The new size is applied now and stored in PlayerPrefs, but it is only written to
                // disk by a later PlayerPrefs.Save, for example on Close.
                Screen.SetResolution(r.width, r.height, Screen.fullScreen);
				PlayerPrefs.SetInt("SCREENWIDTH", r.width);
				PlayerPrefs.SetInt("SCREENHEIGHT", r.height);
				PlayerPrefs.SetInt("FULLSCREEN", Screen.fullScreen ? 1 : 0);
            }
        }

        GUILayout.EndScrollView();

        PCCamera.ShowFPS = GUILayout.Toggle(PCCamera.ShowFPS, "Show FPS");

        GUILayout.BeginHorizontal();

        int radarSetting = HUDRadar.RadarSize;

        // Cycles the radar size through 1, 2 and 3: a press at 3 gives 4, which wraps to 1.
        if (GUILayout.Button("Radar Size: " + radarSetting)) {
            radarSetting++;
            if (radarSetting == 4)
                radarSetting = 1;
            HUDRadar.RadarSize = radarSetting;
        }

        radarSetting = HUDRadar.RadarRangeType;

        // The label shows HUDRadar.RadarRange, but the button cycles RadarRangeType through 1 to 3
        // in the same way as the size.
        if (GUILayout.Button("Radar range: " + HUDRadar.RadarRange)) {
            radarSetting++;
            if (radarSetting == 4)
                radarSetting = 1;
            HUDRadar.RadarRangeType = radarSetting;
        }

        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label("Main volume");
        AudioListener.volume = GUILayout.HorizontalSlider(AudioListener.volume, 0, 1);
        GUILayout.EndHorizontal();

        MusicPlayer.MusicEnabled = GUILayout.Toggle(MusicPlayer.MusicEnabled, "Music");
        // The music volume slider is only drawn while music is enabled.
        if (MusicPlayer.MusicEnabled) {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Music volume");
            MusicPlayer.MusicVolume = GUILayout.HorizontalSlider(MusicPlayer.MusicVolume, 0, 1);
            GUILayout.EndHorizontal();
        }


        // Only the Close button saves; if the menu is closed some other way, the volume is not
        // written to disk.
        if (GUILayout.Button("Close")) {
			SaveSettings();
            showMenu = false;
        }

        GUILayout.EndArea();

        return showMenu;
    }

	/// <summary>
	/// Writes only the main volume, then flushes all pending PlayerPrefs values to disk.
	/// </summary>
	public static void SaveSettings(){
		PlayerPrefs.SetFloat("MainVolume", AudioListener.volume);
		PlayerPrefs.Save ();
	}

	public static void LoadSettings(){
		// Defaults to full volume when nothing has been saved.
		AudioListener.volume = PlayerPrefs.GetFloat ("MainVolume", 1.0f);
	}

    /// <summary>
    /// The main pause screen. Its links switch currentMenu, while restart, load and quit first ask
    /// for confirmation through ShowMessage.
    /// </summary>
    private void ShowMain() {
        GUILayout.BeginArea(new Rect(Screen.width * 0.25f, Screen.height * 0.25f, Screen.width * 0.5f, Screen.height * 0.75f), GUI.skin.box);
        GUILayout.Label("Screaming Cubes version 1.1");
        GUILayout.Label("(c) Alex Example");
		GUILayout.Label("This is still mainly a prototype for a (hopefuly) much better game, but it's playable and enjoyable anyway.");
		GUILayout.Label("Original version was made in 48 hours for Ludum Dare 26.");
        if (GUILayout.Button("Go to game homepage"))
            CubeMaster.OpenHomePage();
        if (GUILayout.Button("Player's guide"))
            currentMenu = MenuType.ManualBook;
        if (GUILayout.Button("Settings"))
            currentMenu = MenuType.SettingsMenu;
        if (GUILayout.Button("Controls"))
            currentMenu = MenuType.ControlsMenu;
        if (GUILayout.Button("Restart level"))
            ShowMessage("Are you sure you want to restart the level?", x => { if (x == 1) Restart(); });
        if (GUILayout.Button("Load saved game (back to orbit)"))
            ShowMessage("Are you sure you want to load the last saved game?", x => { if (x == 1) BackToOrbit(); });
        if (GUILayout.Button("Back"))
            CloseMenu();
        // As on the game-over screen, Quit is not drawn in the web player.
        if (!Application.isWebPlayer && GUILayout.Button("Quit"))
            ShowMessage("Are you sure you want to quit the game?", x => { if (x == 1) Application.Quit(); });
        GUILayout.EndArea();
    }

    /// <summary>
    /// The argument is 1 for OK and 0 for CANCEL.
    /// </summary>
    private delegate void OnMessage(int value);
}
