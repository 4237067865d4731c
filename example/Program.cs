using System;
using System.IO;

namespace Example
{
	// The host: plays the game's scenes the way the Unity player would, fed by commands on
	// standard input (see Player.Run). The first argument names the scene to start from.
	static class Program
	{
		static void Main(string[] args)
		{
			var player = new Player(Console.Out, Path.Combine(AppContext.BaseDirectory, "data"));
			player.Start(args.Length > 0 ? args[0] : "0");
			string line;
			while (!player.HasQuit && (line = Console.ReadLine()) != null)
				player.Run(line);
		}
	}
}
