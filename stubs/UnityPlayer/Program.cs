// Stands in for the Unity player: the program's start. Opens the boot level (object "Root" with ResourceLoader),
// runs the frames (0.05 s of game time each; 5 s for the boot) and is the screen, mouse and keyboard of the game
// as a text console:
//   look                 what is shown, by top object: texts of TextMeshes/GUITexts and the buttons that can be
//                        clicked (ident and parameter); then the GUI buttons of the last OnGUI. Inactive objects,
//                        switched-off renderers and objects moved 1000 or more away count as hidden.
//   click IDENT [PARAM]  points the mouse at that button, presses and releases the left button
//   gui TEXT             presses the OnGUI button with that text or tooltip
//   key KEYCODE          presses and releases a key (UnityEngine.KeyCode name, e.g. Return, Escape, F4)
//   type TEXT            types the text key by key
//   wait SECONDS         runs frames for that much game time (click, gui, key and type run 1 s after their input)
//   quit                 sends OnApplicationQuit and ends the program (so does Application.Quit)
// Commands come from stdin; a file given as argument is played first (its lines are echoed), then stdin is read.
// The end of stdin quits as well. Every Debug.Log/LogError line is printed by the engine stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace UnityPlayer
{
	public static class Program
	{
		private const float FRAME_TIME = 0.05f;
		private const float BOOT_TIME = 5f;
		private const float SETTLE_TIME = 1f;
		private const float FAR_AWAY = 1000f;
		private const string BOOT_LEVEL = "Boot";

		public static int Main(string[] args)
		{
			Boot();
			if (args.Length > 0)
			{
				foreach (string strLine in File.ReadAllLines(args[0]))
				{
					if (Scene.QuitRequested)
					{
						break;
					}
					Console.WriteLine("> " + strLine);
					Execute(strLine);
				}
			}
			string strCommand;
			while (!Scene.QuitRequested && (strCommand = Console.ReadLine()) != null)
			{
				Execute(strCommand);
			}
			Scene.Quit();
			Environment.Exit(0);
			return 0;
		}

		/// <summary>Opens the boot level and runs the boot steps (the tests start the game here too).</summary>
		public static void Boot()
		{
			LevelTable table = new LevelTable(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Levels.txt"));
			Scene.LevelLoader = table.Load;
			Scene.LevelScripts.UnionWith(table.LevelScripts());
			Application.LoadLevelAdditive(BOOT_LEVEL);
			Run(BOOT_TIME);
		}

		/// <summary>Runs one console command; after quit (or Application.Quit) Scene.QuitRequested is set.</summary>
		public static void Execute(string strLine)
		{
			string strCommand = strLine.Trim();
			string strArg = "";
			int iSpace = strCommand.IndexOf(' ');
			if (iSpace > 0)
			{
				strArg = strCommand.Substring(iSpace + 1).Trim();
				strCommand = strCommand.Substring(0, iSpace);
			}
			try
			{
				Execute(strCommand.ToLowerInvariant(), strArg);
			}
			catch (Exception e)
			{
				Console.WriteLine("cannot run " + strLine + ": " + e.Message);
			}
		}

		private static void Execute(string strCommand, string strArg)
		{
			switch (strCommand)
			{
				case "":
					break;
				case "look":
					Look();
					break;
				case "click":
					Click(strArg);
					break;
				case "gui":
					Scene.PressGuiButton(strArg);
					Run(SETTLE_TIME);
					break;
				case "key":
					Key((KeyCode)Enum.Parse(typeof(KeyCode), strArg, true), false);
					Run(SETTLE_TIME);
					break;
				case "type":
					foreach (char c in strArg)
					{
						Key(KeyOf(c), char.IsUpper(c));
					}
					Run(SETTLE_TIME);
					break;
				case "wait":
					Run(float.Parse(strArg, System.Globalization.CultureInfo.InvariantCulture));
					break;
				case "quit":
					Scene.QuitRequested = true;
					break;
				default:
					Console.WriteLine("unknown command: " + strCommand + " (look, click, gui, key, type, wait, quit)");
					break;
			}
		}

		private static void Run(float fSeconds)
		{
			for (float fTime = 0f; fTime < fSeconds; fTime += FRAME_TIME)
			{
				Scene.Frame(FRAME_TIME);
				if (Scene.QuitRequested)
				{
					return;
				}
			}
		}

		/// <summary>A key press: one frame with the KeyDown event, one with its KeyUp.</summary>
		private static void Key(KeyCode key, bool bShift)
		{
			Event e = new Event();
			e.type = EventType.KeyDown;
			e.keyCode = key;
			e.shift = bShift;
			e.functionKey = key >= KeyCode.UpArrow && key <= KeyCode.F12;
			Scene.SetEvent(e);
			Scene.Frame(FRAME_TIME);
			e = new Event();
			e.type = EventType.KeyUp;
			e.keyCode = key;
			Scene.SetEvent(e);
			Scene.Frame(FRAME_TIME);
		}

		private static KeyCode KeyOf(char c)
		{
			switch (c)
			{
				case ' ': return KeyCode.Space;
				case '.': return KeyCode.Period;
				case ',': return KeyCode.Comma;
				case '-': return KeyCode.Minus;
				case '/': return KeyCode.Slash;
				case '\'': return KeyCode.Quote;
			}
			return (KeyCode)char.ToLowerInvariant(c);
		}

		private static void Click(string strArg)
		{
			string[] astrArgs = strArg.Split(new char[] { ' ' }, 2);
			foreach (ButtonScript button in Own<ButtonScript>())
			{
				if (button.m_strIdent == astrArgs[0] && (astrArgs.Length == 1 || button.m_strCallbackParam == astrArgs[1]) && IsVisible(button.gameObject))
				{
					Collider collider = (Collider)button.GetComponent(typeof(Collider));
					if (collider == null)
					{
						Console.WriteLine("button " + strArg + " has no collider");
						return;
					}
					Vector3 vMouse = new Vector3(Screen.width / 2, Screen.height / 2, 0f);
					Scene.PointedCollider = collider;
					Scene.SetMouse(vMouse, false);
					Scene.Frame(FRAME_TIME);
					Scene.SetMouse(vMouse, true);
					Scene.Frame(FRAME_TIME);
					Scene.SetMouse(vMouse, false);
					Run(SETTLE_TIME);
					return;
				}
			}
			Console.WriteLine("no visible button " + strArg);
		}

		/// <summary>Prints what is shown, grouped by the top objects of the scene.</summary>
		private static void Look()
		{
			foreach (GameObject go in Scene.Objects())
			{
				if (go.transform.parent != null || !IsVisible(go))
				{
					continue;
				}
				List<string> listShown = new List<string>();
				foreach (Component c in go.GetComponentsInChildren(typeof(Component)))
				{
					TextMesh textMesh = c as TextMesh;
					GUIText guiText = c as GUIText;
					ButtonScript button = c as ButtonScript;
					if (!IsVisible(c.gameObject))
					{
						continue;
					}
					if (textMesh != null && textMesh.text != "")
					{
						listShown.Add("  text: " + textMesh.text.Replace("\n", " / "));
					}
					else if (guiText != null && guiText.text != "")
					{
						listShown.Add("  text: " + guiText.text);
					}
					else if (button != null && button.m_strIdent != "" && button.GetComponent(typeof(Collider)) != null)
					{
						listShown.Add("  button: " + button.m_strIdent + " " + button.m_strCallbackParam);
					}
				}
				if (listShown.Count > 0)
				{
					Console.WriteLine(go.name + ":");
					listShown.ForEach(Console.WriteLine);
				}
			}
			foreach (string strGui in Scene.GuiButtons)
			{
				Console.WriteLine("gui: " + strGui);
			}
		}

		/// <summary>Shown: active, its renderer (if any) on, and not moved far away.</summary>
		private static bool IsVisible(GameObject go)
		{
			Vector3 v = go.transform.position;
			if (!go.active || Math.Abs(v.x) >= FAR_AWAY || Math.Abs(v.y) >= FAR_AWAY || Math.Abs(v.z) >= FAR_AWAY)
			{
				return false;
			}
			foreach (Renderer renderer in Own<Renderer>(go))
			{
				return renderer.enabled;
			}
			return true;
		}

		/// <summary>The components of that type in the scene, without creating any on placeholders.</summary>
		private static List<T> Own<T>() where T : Component
		{
			List<T> listFound = new List<T>();
			foreach (GameObject go in Scene.Objects())
			{
				listFound.AddRange(Own<T>(go));
			}
			return listFound;
		}

		private static List<T> Own<T>(GameObject go) where T : Component
		{
			List<T> listFound = new List<T>();
			foreach (Component c in go.GetComponentsInChildren(typeof(T)))
			{
				if (c.gameObject == go)
				{
					listFound.Add((T)c);
				}
			}
			return listFound;
		}
	}
}
