/*
 * Drives the main menu through typed host commands and checks the printed screen, PlayerPrefs and
 * the game's static settings. Each Game uses its own prefs file, and Restart quits, which saves
 * the prefs, then starts anew on that file; that is how saves, settings, key bindings and the
 * version string are checked across starts.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
	[Fact]
	public void StartNewGameResetsTheSaveAndAsksFirstWhenOneExists()
	{
		using (Game g = new Game())
		{
			Assert.Contains("Level 1", g.Do("click Start new game", "show"));
			// A new game writes a fresh mothership save holding 500 ore.
			Assert.Contains("INV:Ore:500", PlayerPrefs.GetString("MOTHERSHIP"));
			g.Do("click Restart level", "frames 1");
			Game again = g.Restart();
			string asked = again.Do("click Start new game", "show");
			Assert.Contains("Saved game exists", asked);
			Assert.Contains("Level 0", again.Do("click CANCEL", "show"));
			Assert.Contains("Level 1", again.Do("click Start new game", "click OK", "show"));
		}
	}

	[Fact]
	public void ChangesListShowsTheResourceAndOpensByItselfAfterAnUpdate()
	{
		using (Game g = new Game())
		{
			string list = g.Do("click Changes list", "show");
			Assert.Contains("label: Screaming Cubes 1.2", list);
			Assert.Contains("Bounties in credits", list);
			Assert.Contains("button: Start new game", g.Do("click Close", "show"));
			// An older version string stored before quitting is saved with the prefs, so the next
			// start opens the changes list by itself.
			PlayerPrefs.SetString("VERSION", "Screaming Cubes 1.1");
			Assert.Contains("Changes list:", g.Restart().Screen());
		}
	}

	[Fact]
	public void PlayersGuideListsTheManual()
	{
		using (Game g = new Game())
		{
			string guide = g.Do("click Player's guide", "show");
			Assert.Contains("BASIC SHIP CONTROL:", guide);
			Assert.Contains("HINTS FOR THE FIRST TIME PLAYER", guide);
		}
	}

	[Fact]
	public void SettingsAreSavedAndAppliedAtTheNextStart()
	{
		using (Game g = new Game())
		{
			g.Do("click Settings", "click 1280:720", "click Show FPS", "click Radar Size: 2", "click Radar range: 2000");
			string screen = g.Screen();
			int music = screen.IndexOf("label: Music volume");
			// The slider's index is the number in brackets on the line after the Music volume
			// label: '[7] ...' gives '7'.
			string slider = screen.Substring(music).Split('\n')[1].Split(']')[0].TrimStart('[');
			g.Do("set " + slider + " 0.25", "click Close");
			Game again = g.Restart();
			Assert.Equal(1280, UnityEngine.Screen.width);
			// Each option was clicked once before the restart, so they read one step on: size 3,
			// range 3000, Show FPS off.
			Assert.Contains("Radar Size: 3", again.Do("click Settings", "show"));
			Assert.Contains("Radar range: 3000", again.Screen());
			Assert.Contains("Show FPS = off", again.Screen());
			Assert.Equal(0.25f, MusicPlayer.MusicVolume);
		}
	}

	[Fact]
	public void AKeyReboundByPressingItIsKeptAndCancelReverts()
	{
		using (Game g = new Game())
		{
			g.Do("click Controls", "click W", "press G", "frames 1", "click Save and close");
			// A binding written straight into the prefs is also loaded at the next start.
			PlayerPrefs.SetString("ControlAxisPitch up / down_Primary", "Joy1-Y");
			Game again = g.Restart();
			string controls = again.Do("click Controls", "show");
			Assert.Contains("button: G", controls);
			Assert.Contains("X | Y | 3rd | 4th | 5th | 6th = 1 (Y)", again.Do("click Joy1-Y", "show"));
			again.Do("click Close");
			// Rebinding twice ends on J; Cancel then drops the unsaved change, and G, the saved
			// binding, returns.
			again.Do("click G", "press H", "frames 1", "click G", "press J", "frames 1");
			Assert.Contains("button: J", again.Screen());
			Assert.Contains("button: G", again.Do("click Cancel", "click Controls", "show"));
			again.Do("click Reset to Default", "click Save and close");
		}
	}

	[Fact]
	public void HomepageOpensTheUrl()
	{
		using (Game g = new Game())
			Assert.Contains("OpenURL: " + CubeMaster.HomePageURL, g.Do("click Go to game homepage"));
	}

	[Fact]
	public void QuitEndsTheGameAndSavesThePrefs()
	{
		using (Game g = new Game())
		{
			g.Do("click Quit");
			Assert.True(g.Host.Finished);
			Assert.True(File.Exists(g.Prefs));
		}
	}
}
