using System;
using System.Globalization;
using UnityEngine;

namespace Host
{
	// The typed commands: tap/press/release NAME, key NAME down|up, wait SECONDS, show; gui LABEL and type N TEXT for the
	// immediate-mode GUI of the online screens; players 2 for a two-player game.
	public static class Commands
	{
		public static void Run(string line)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return;
			string arg = words.Length > 1 ? words[1] : "";
			switch (words[0])
			{
				case "tap": Game.Tap(arg); break;
				case "press": Game.Send(arg, POINTER_INFO.INPUT_EVENT.PRESS); break;
				case "release": Game.Send(arg, POINTER_INFO.INPUT_EVENT.RELEASE); break;
				case "key":
					string[] k = arg.Split(' ');
					Engine.SetButton(k[0], k.Length < 2 || k[1] == "down");
					Engine.Step();
					break;
				case "wait": Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
				case "show": Console.WriteLine(Game.Show()); break;
				case "gui": Engine.PressGUIButton(arg); Engine.Run(0.5f); break;
				case "type":
					string[] t = arg.Split(new[] { ' ' }, 2);
					Engine.TypeGUIText(int.Parse(t[0]), t.Length > 1 ? t[1] : "");
					Engine.Step();
					break;
				case "players": AySingleton<GameMode>.instance.settings.numOfLocalPlayers = int.Parse(arg); break;
				default: Console.WriteLine("unknown command: " + words[0]); break;
			}
		}
	}
}
