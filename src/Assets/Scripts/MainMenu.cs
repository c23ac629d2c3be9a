/*
 * Drives the title screen. Awake restores the saved resolution, records the running version, and
 * opens the change list once after the version changes. OnGUI runs every GUI pass and draws either
 * a modal OK/CANCEL prompt or the panel picked by currentMenu. The controls, manual and settings
 * panels are drawn by other classes, and their false return sends the menu back to Main.
 */
using UnityEngine;
using System;

public class MainMenu : MonoBehaviour
{

    string[] ChangesList;

    /// <summary>
    /// Selects which panel OnGUI draws when no message box is pending.
    /// </summary>
    enum mainMenuType
    {
        Main,
        Settings,
        Controls,
        Manual,
        ChangeList
    }

    /// <summary>
    /// The callback receives 1 for OK and 0 for CANCEL.
    /// </summary>
    delegate void OnMessage(int value);
    mainMenuType currentMenu = mainMenuType.Main;
    string lastVersion;

    void Awake()
    {
        InputManager.Initialize();
        // These fall back to 1024x768 windowed when no values have been saved yet.
        int screenX = PlayerPrefs.GetInt("SCREENWIDTH", 1024);
        int screenY = PlayerPrefs.GetInt("SCREENHEIGHT", 768);
        bool isFullScreen = PlayerPrefs.GetInt("FULLSCREEN", 0) == 1;
        Screen.SetResolution(screenX, screenY, isFullScreen);
        // On a first run the default equals the current version, so the change list stays closed.
        // Writing the new version straight away means the list opens automatically only once per
        // version change.
        lastVersion = PlayerPrefs.GetString("VERSION", CubeMaster.Version);
        PlayerPrefs.SetString("VERSION", CubeMaster.Version);
        if (lastVersion != CubeMaster.Version)
        {
            currentMenu = mainMenuType.ChangeList;
        }
        LoadChangesList();
    }

    void LoadChangesList()
    {
        TextAsset changes = Resources.Load("Changes", typeof(TextAsset)) as TextAsset;
        if (changes == null)
        {
            // A one-line placeholder keeps ChangesList non-null, so ShowChangeList can loop over
            // it safely.
            ChangesList = new string[] { "Change list not found!" };
            return;
        }
        // Each line of the text asset becomes one label in the scroll view.
        ChangesList = changes.text.Split('\n');
    }

    void StartNewGame()
    {
        // The presence of this key makes the Load button appear and triggers the overwrite prompt.
        // The stored value is the version number.
        PlayerPrefs.SetFloat("SAVEDGAME", CubeMaster.VersionFloat);
        MotherShip.ResetSaveData();
        ShipController.ResetSaveData();
        // Scene 1 starts a fresh game, and scene 2 (used by Load game) resumes a saved one.
        Application.LoadLevel(1);
    }

    void ShowMain()
    {
        GUILayout.BeginArea(new Rect(0.25f * Screen.width, 0.5f * Screen.height, 0.5f * Screen.width, 0.5f * Screen.height), GUI.skin.box);
        GUILayout.Label("Screaming Cubes version 1.2(c) Jorvan TesselThis is still only an early prototype for a (hopefuly) much better game, but it's playable and enjoyable anyway.Original version was made in 48 hours for Ludum Dare 26.");
        if (GUILayout.Button("Start new game"))
        {
            if (PlayerPrefs.HasKey("SAVEDGAME"))
            {
                // The game only starts when OK is pressed (x == 1). CANCEL just closes the prompt
                // and leaves the menu as it was.
                ShowMessage("Saved game exists. Do you want to delete the previous save?", (x) => { if (x == 1) { StartNewGame(); } });
            }
            else
            {
                StartNewGame();
            }
        }
        // Short-circuit evaluation means the Load button is only laid out when a save exists.
        if (PlayerPrefs.HasKey("SAVEDGAME") && GUILayout.Button("Load game"))
        {
            Application.LoadLevel(2);
        }
        if (GUILayout.Button("Go to game homepage"))
        {
            CubeMaster.OpenHomePage();
        }
        if (GUILayout.Button("Changes list"))
        {
            currentMenu = mainMenuType.ChangeList;
        }
        if (GUILayout.Button("Player's guide"))
        {
            currentMenu = mainMenuType.Manual;
        }
        if (GUILayout.Button("Settings"))
        {
            currentMenu = mainMenuType.Settings;
        }
        if (GUILayout.Button("Controls"))
        {
            currentMenu = mainMenuType.Controls;
        }
        // In the web player the Quit button is not drawn.
        if (!Application.isWebPlayer && GUILayout.Button("Quit"))
        {
            Application.Quit();
        }
        if (Application.isWebPlayer)
        {
            if (Stats.IsKongregate)
            {
                GUILayout.Label("You are logged to the Kongregate.");
            }
            else
            {
                GUILayout.Label("Not logged in.");
            }
        }
        GUILayout.EndArea();
    }

    /// <summary>
    /// While messageBox is non-null, OnGUI draws only the dialog. callback is called once with the
    /// user's choice.
    /// </summary>
    string messageBox = null;
    OnMessage callback = null;

    void ShowMessage(string message, OnMessage call)
    {
        messageBox = message;
        callback = call;
    }

    /// <summary>
    /// The scroll offset is kept between GUI passes so the list doesn't jump back to the top.
    /// </summary>
    Vector2 changeListScroll;

    void ShowChangeList()
    {
        GUILayout.BeginArea(new Rect(0.25f * Screen.width, 0.25f * Screen.height, 0.5f * Screen.width, 0.75f * Screen.height), GUI.skin.box);
        GUILayout.Label("Changes list:");
        changeListScroll = GUILayout.BeginScrollView(changeListScroll);
        for (int i = 0; i < ChangesList.Length; i++)
        {
            GUILayout.Label(ChangesList[i]);
        }
        GUILayout.EndScrollView();
        if (GUILayout.Button("Close")){
            currentMenu = mainMenuType.Main;
        }
        GUILayout.EndArea();
    }

    void OnGUI()
    {
        // The early return makes the prompt modal: the menu underneath is neither drawn nor
        // clickable until OK or CANCEL is pressed.
        if (messageBox != null)
        {
            GUILayout.BeginArea(new Rect(Screen.width*0.25f, Screen.height *0.4f, Screen.width * 0.5f, Screen.height * 0.2f));
            GUILayout.Label(messageBox);
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("OK"))
            {
                // The box is cleared before the callback runs, so the dialog closes no matter what
                // the callback does.
                messageBox = null;
                if (callback != null)
                {
                    callback(1);
                }
                callback = null;
            }
            if (GUILayout.Button("CANCEL"))
            {
                messageBox = null;
                if (callback != null)
                {
                    callback(0);
                }
                callback = null;
            }
            GUILayout.EndHorizontal();
            GUILayout.EndArea();
            return;
        }
        switch (currentMenu)
        {
            case mainMenuType.Main:
                ShowMain();
                break;
            case mainMenuType.Controls:
                // Each panel draw returns false once the user leaves it, and the menu then falls
                // back to Main.
                if (!InputManager.ShowControlsMenu())
                {
                    currentMenu = mainMenuType.Main;
                }
                break;
            case mainMenuType.Manual:
                if (!IngameMenu.ShowManual())
                {
                    currentMenu = mainMenuType.Main;
                }
                break;
            case mainMenuType.Settings:
                if (!IngameMenu.ShowSettings())
                {
                    currentMenu = mainMenuType.Main;
                }
                break;
            case mainMenuType.ChangeList:
                ShowChangeList();
                break;
        }
    }
}
