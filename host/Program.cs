// The host: does the Unity player's part for Screaming Cubes (see README). Reads typed commands, one a line, from standard input.
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		string prefs = "ScreamingCubes.prefs";
		bool web = false;
		int seed = -1;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--webplayer") web = true;
			else if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
			else if (args[i] == "--seed" && i + 1 < args.Length) seed = int.Parse(args[++i]);
			else { Console.Error.WriteLine("usage: ScreamingCubes [--webplayer] [--prefs FILE] [--seed N]"); return 2; }
		}
		Host host = new Host(Console.Out, prefs, web, seed);
		host.Execute("show");
		string line;
		while (!host.Finished && (line = Console.ReadLine()) != null) host.Execute(line);
		host.Close();
		return 0;
	}
}
