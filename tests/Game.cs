// Test helper: one run of the host, as the start command makes it, with its own prefs file and a fixed seed.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One host run per instance. Disposing it deletes the prefs file but does not close the host.
/// </summary>
public class Game : IDisposable
{
	readonly StringWriter output = new StringWriter();
	public readonly string Prefs;
	public Host Host;
	/// <summary>What the start printed.</summary>
	public readonly string Started;

	public Game(string prefs = null, bool web = false)
	{
		// Settings are static, so they are reset here so one test's changes cannot leak into the
		// next.
		LevelGenerator.Settings = new LevelGenerator.GeneratorSettings();
		// A fresh temp file unless a path is given; Restart passes the old path so saved prefs
		// carry over.
		Prefs = prefs ?? Path.Combine(Path.GetTempPath(), "sc-test-" + Guid.NewGuid().ToString("N") + ".prefs");
		Host = new Host(output, Prefs, web, 7);
		// Captured before any Do call, because Do clears the buffer.
		Started = output.ToString();
	}

	/// <summary>Runs the commands; returns what they printed.</summary>
	public string Do(params string[] commands)
	{
		// Clearing first makes the return value hold only this batch's output.
		output.GetStringBuilder().Clear();
		foreach (string c in commands) Host.Execute(c);
		return output.ToString();
	}

	public string Screen() { return Do("show"); }

	/// <summary>Quits (saves the prefs) and starts the game again on the same prefs.</summary>
	public Game Restart()
	{
		// Close must run before the new Game is built, so the prefs are written before the new
		// host reads them.
		Host.Close();
		return new Game(Prefs);
	}

	/// <summary>
	/// Both helpers search the whole scene, so they also pick up objects other tests would
	/// otherwise have to locate.
	/// </summary>
	public static T Find<T>() where T : UnityEngine.Object { return (T)UnityEngine.Object.FindObjectOfType(typeof(T)); }
	public static T[] FindAll<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

	public void Dispose() { File.Delete(Prefs); }
}

/// <summary>Shortcuts into the mission level, as the host builds it.</summary>
public static class Mission
{
	public static Game Start()
	{
		Game g = new Game();
		// The extra frames let the mission level finish loading before tests query it.
		g.Do("click Start new game", "frames 2");
		return g;
	}

	public static Ship Player { get { return ShipController.Instance.MyShip; } }

	/// <summary>An enemy drone taken out of its AI's hands, standing still at a point.</summary>
	public static Ship StillDrone(Vector3 position, int index = 0)
	{
		// Index follows FindAll order and must be below the number of AI ships.
		AIController ai = Game.FindAll<AIController>()[index];
		// The AI is disabled first so it cannot overwrite the zeroed controls on the next frame.
		ai.enabled = false;
		ai.MyShip.MoveControl = Vector3.zero;
		ai.MyShip.MyBody.velocity = Vector3.zero;
		ai.MyShip.MyTrans.position = position;
		return ai.MyShip;
	}

	public static Vector3 Ahead(float distance) { return Player.MyTrans.position + Player.MyTrans.forward * distance; }

	/// <summary>Clicks Mouse0 once (the first click locks the cursor), so that the fire button works.</summary>
	public static void UnlockFire(Game g) { g.Do("press Mouse0", "frames 2"); }
}
