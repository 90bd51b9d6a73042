using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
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
		/// <summary>Where the game keeps its profiles and general settings.</summary>
		public static readonly string ProfileFolder = Path.Combine(HelperFunctions.GetCurrentDirectory(), "Profiles");

		/// <summary>Removes the profiles the game stored.</summary>
		public static void DeleteProfiles()
		{
			// A missing folder means no profiles. Only *.profile files are deleted; other files
			// there stay.
			foreach (string strFile in Directory.Exists(ProfileFolder) ? Directory.GetFiles(ProfileFolder, "*.profile") : new string[0])
			{
				File.Delete(strFile);
			}
		}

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

		/// <summary>The script of that type on the scene object of that name.</summary>
		public static T Find<T>(string strObject) where T : Component
		{
			return (T)GameObject.Find(strObject).GetComponent(typeof(T));
		}

		public static WS_STATE State()
		{
			return Find<WS_ControlCenter>("WS_ControlCenter").GetState();
		}

		/// <summary>The texts `look` lists under that top object ("NAME:").</summary>
		public static List<string> Texts(string strLook, string strObject)
		{
			List<string> listTexts = new List<string>();
			// The list starts at the first occurrence of the name. The lines indented by two
			// spaces belong to it, and the first other line ends it. An absent name makes IndexOf
			// return -1 and Substring throw.
			string[] astrLines = strLook.Substring(strLook.IndexOf(strObject)).Split('\n');
			for (int i = 1; i < astrLines.Length && astrLines[i].StartsWith("  "); i++)
			{
				if (astrLines[i].StartsWith("  text: "))
				{
					// 8 is the length of "  text: ".
					listTexts.Add(astrLines[i].Substring(8).TrimEnd('\r'));
				}
			}
			return listTexts;
		}

		/// <summary>As in a new process of the program: sound on, the general settings read from the file again.</summary>
		public static void NewProcess()
		{
			SoundManager.EnableSound();
			// The field is private and static, so it is reached by reflection. Setting it to null
			// drops what this process already read.
			typeof(WS_ProfileHandler).GetField("m_dicSettings", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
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
				// Restored in finally, so a throwing command does not leave Console.Out redirected
				// for later tests.
				Console.SetOut(old);
			}
			return writer.ToString();
		}
	}
}
