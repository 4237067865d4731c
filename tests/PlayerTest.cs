using System;
using System.IO;
using Example;

namespace Game.Tests
{
	// What every test class shares: the example's player on a data folder of its own, and what
	// it printed.
	public abstract class PlayerTest
	{
		protected readonly StringWriter output = new StringWriter();
		protected readonly string data = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		protected Player player;

		protected PlayerTest() { player = new Player(output, data); }

		protected string Out { get { return output.ToString(); } }

		// Runs the commands and returns what they printed.
		protected string Run(params string[] commands)
		{
			int from = Out.Length;
			foreach (string c in commands) player.Run(c);
			return Out.Substring(from);
		}
	}
}
