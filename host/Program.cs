using System;
using UnityEngine;

namespace Host
{
	// The example that plays the engine's part: builds the scenes in code, runs the frame loop and reads one command a
	// line from standard input (see Commands).
	public static class Program
	{
		public static int Main(string[] args)
		{
			Game.Start(args.Length > 0 && args[0] == "online");
			string line;
			while (!Application.quitRequested && (line = Console.ReadLine()) != null)
			{
				if (line.Trim() == "quit") break;
				Commands.Run(line);
			}
			Application.Quit();
			return 0;
		}
	}
}
