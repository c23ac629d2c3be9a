// The host: the Unity player's part. Starts level 0, runs the frame loop and carries out the typed commands of shared/ENGINE.md.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Runs the static UnityPlayer, GUI and Input one text command at a time. Most commands that change
/// the screen or the game run frames afterwards so their effect is drawn before the next show; hold
/// and release only change a key and leave stepping to a later frames command.
/// </summary>
public class Host
{
	readonly TextWriter output;

	/// <summary>
	/// Reset comes first, then output, prefs path, web flag and level builder are set before level
	/// 0 loads; one frame draws its first screen. A negative seed leaves Random.seed as it is.
	/// </summary>
	public Host(TextWriter output, string prefsPath, bool webPlayer, int seed = -1)
	{
		this.output = output;
		UnityPlayer.Reset();
		UnityPlayer.Out = output;
		UnityPlayer.PrefsPath = prefsPath;
		UnityPlayer.WebPlayer = webPlayer;
		UnityPlayer.LevelBuilder = Levels.Build;
		if (seed >= 0) UnityEngine.Random.seed = seed;
		UnityPlayer.LoadLevel(0);
		Frames(1);
	}

	public bool Finished { get { return UnityPlayer.QuitRequested; } }

	public void Frames(int n)
	{
		// Stops once a quit is requested, so frames after a quit step no further.
		for (int i = 0; i < n && !Finished; i++) UnityPlayer.Frame();
	}

	/// <summary>Quitting the player (end of input) saves the prefs, as Unity does.</summary>
	public void Close()
	{
		if (!Finished) UnityPlayer.Quit();
	}

	public void Execute(string line)
	{
		// Empty entries are dropped, so extra spaces are ignored; rest keeps the text after the
		// command word: '  click  Start new game' gives 'click' and 'Start new game'.
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		string rest = line.Trim().Substring(w[0].Length).Trim();
		try
		{
			switch (w[0])
			{
				case "frames": Frames(int.Parse(w[1])); break;
				case "show": Show(); break;
				case "click": Act(Control(rest), null); break;
				// rest begins with w[1], so cutting off its length leaves the value: 'set 4 0.25'
				// gives control 4 and '0.25'.
				case "set": Act(Control(w[1]), rest.Substring(w[1].Length).Trim()); break;
				case "press": Input.HostKey(Key(w[1]), true, true); Frames(1); break;
				case "hold": Input.HostKey(Key(w[1]), true); break;
				case "release": Input.HostKey(Key(w[1]), false); break;
				case "mouse": Input.HostMouse(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture)); Frames(1); break;
				case "send":
					GameObject go = GameObject.Find(w[1]);
					if (go == null) output.WriteLine("no object " + w[1]);
					else { go.SendMessage(w[2], w.Length > 3 ? string.Join(" ", w, 3, w.Length - 3) : null); Frames(1); }
					break;
				case "quit": UnityPlayer.Quit(); break;
				default: output.WriteLine("commands: frames N, show, click N|TEXT, set N VALUE, press KEY, hold KEY, release KEY, mouse DX DY, send OBJECT METHOD [TEXT], quit"); break;
			}
		}
		catch (Exception e) when (e is FormatException || e is OverflowException || e is IndexOutOfRangeException || e is ArgumentException)
		{
			// Only parse and lookup failures are reported and reading goes on: 'frames' without a
			// count fails on w[1], 'click' without a name in Control.
			output.WriteLine("bad command: " + line.Trim() + " (" + e.Message + ")");
		}
	}

	/// <summary>
	/// Case-insensitive, so 'space' and 'Space' are the same key; an unknown name throws
	/// ArgumentException.
	/// </summary>
	static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

	/// <summary>
	/// A number is used as an index as it stands; a name picks the first non-label control with
	/// that text, ignoring case.
	/// </summary>
	int Control(string nameOrNumber)
	{
		int n;
		if (int.TryParse(nameOrNumber, out n)) return n;
		for (int i = 0; i < GUI.Shown.Count; i++)
			if (GUI.Shown[i].Kind != "label" && string.Equals(GUI.Shown[i].Text, nameOrNumber, StringComparison.OrdinalIgnoreCase)) return i;
		throw new ArgumentException("no control '" + nameOrNumber + "' on the screen");
	}

	void Act(int n, string value)
	{
		GUI.HostAct(n, value);
		Frames(2); // the frame it acts in, and one that draws what follows

	}

	public void Show()
	{
		output.WriteLine("Level " + Application.loadedLevel);
		for (int i = 0; i < GUI.Shown.Count; i++)
		{
			GUI.Control c = GUI.Shown[i];
			// Text and value are joined by ' = ' when both are set, else whichever is not null,
			// e.g. 'Show FPS = off'.
			output.WriteLine(string.Format("[{0}] {1}: {2}", i, c.Kind, c.Text == null ? c.Value : c.Value == null ? c.Text : c.Text + " = " + c.Value));
		}
		// Only enabled elements are listed, GUITexts with empty text skipped; widths print with at
		// most one decimal, 12.34 as 12.3.
		foreach (GUIText t in UnityEngine.Object.FindObjectsOfType(typeof(GUIText)))
			if (t.enabled && t.text.Length > 0) output.WriteLine("GUIText " + t.name + ": " + t.text);
		foreach (GUITexture t in UnityEngine.Object.FindObjectsOfType(typeof(GUITexture)))
			if (t.enabled)
				output.WriteLine(string.Format(CultureInfo.InvariantCulture, "GUITexture {0}: width {1:0.#} texture {2} colour {3} at {4}", t.name, t.pixelInset.width,
					t.texture == null ? "none" : t.texture.name, t.color, t.transform.position));
	}
}
