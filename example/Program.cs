using System;
using System.IO;
using UnityEngine;

namespace Example
{
	// The host: plays the game's scenes the way the Unity player would, fed by commands on
	// standard input (see Player.Run). The first argument names the scene to start from, the
	// second the platform (as RuntimePlatform names it, for example Android).
	static class Program
	{
		static void Main(string[] args)
		{
			var player = new Player(Console.Out, Path.Combine(AppContext.BaseDirectory, "data"));
			if (args.Length > 1) Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[1], true);
			player.Start(args.Length > 0 ? args[0] : "0");
			string line;
			while (!player.HasQuit && (line = Console.ReadLine()) != null)
				player.Run(line);
		}
	}
}
