using System;
using System.IO;
using UnityEngine;
using UnityPlayer;

namespace Braingame.Tests
{
	/// <summary>
	/// Starts the game as Braingame.exe does (boot level, ResourceLoader, InitWS) and plays the player's console
	/// commands (look, click, gui, key, type, wait); returns what the console showed meanwhile.
	/// </summary>
	internal static class GameRun
	{
		public static string Start()
		{
			Scene.Clear();
			return Capture(Program.Boot);
		}

		public static string Play(params string[] astrCommands)
		{
			return Capture(delegate
			{
				foreach (string strCommand in astrCommands)
				{
					Program.Execute(strCommand);
				}
			});
		}

		private static string Capture(Action action)
		{
			TextWriter old = Console.Out;
			StringWriter writer = new StringWriter();
			Console.SetOut(writer);
			try
			{
				action();
			}
			finally
			{
				Console.SetOut(old);
			}
			return writer.ToString();
		}
	}
}
