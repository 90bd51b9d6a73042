// Stands in for the Unity player: the program's start. Opens the boot level (object "Root" with ResourceLoader),
// runs the frames (0.05 s of game time each; 5 s for the boot) and is the screen, mouse and keyboard of the game
// as a text console:
//   look                 what is shown, by top object: texts of TextMeshes/GUITexts, the buttons that can be
//                        clicked (ident and parameter) and the pictures (object and texture name; blank ones have
//                        none); then what each camera sees of the pictures ("view of"), and the GUI buttons of the
//                        last OnGUI. Inactive objects, switched-off or fully transparent renderers and objects moved
//                        1000 or more away count as hidden.
//   click IDENT [PARAM]  points the mouse at that button (or character, "character: IDENT" in look), presses and
//                        releases the left button
//   hover [IDENT [PARAM]] points the mouse at that button or character without pressing (tooltips); with no
//                        ident, at nothing
//   gui TEXT             presses the OnGUI button with that text or tooltip
//   key KEYCODE          presses and releases a key (UnityEngine.KeyCode name, e.g. Return, Escape, F4)
//   type TEXT            types the text key by key
//   wait SECONDS         runs frames for that much game time (click, hover, gui, key, type run 1 s after their input)
//   quit                 sends OnApplicationQuit and ends the program (so does Application.Quit)
// Commands come from stdin; a file given as argument is played first (its lines are echoed), then stdin is read.
// The end of stdin quits as well. Every Debug.Log/LogError line is printed by the engine stand-in.
// With BRAINGAME_REALTIME=1 the frames keep pace with real time and go on while the next command is awaited, as
// Unity's never stop (for two programs playing together online).
using System;
using System.Collections.Concurrent;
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
		private const float VIEW_HEIGHT = 0.577f;
		private const float VIEW_ASPECT = 4f / 3f;
		private const string BOOT_LEVEL = "Boot";

		/// <summary>BRAINGAME_REALTIME=1: the frames keep pace with real time, as in Unity (two programs that play
		/// together over the network need it); otherwise they run as fast as they can.</summary>
		private static readonly bool s_bRealTime = Environment.GetEnvironmentVariable("BRAINGAME_REALTIME") == "1";

		/// <summary>BRAINGAME_REALTIME=1: the lines of stdin, read on a thread of their own.</summary>
		private static BlockingCollection<string> s_Lines;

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
			while (!Scene.QuitRequested && (strCommand = s_bRealTime ? NextLine() : Console.ReadLine()) != null)
			{
				Execute(strCommand);
			}
			Scene.Quit();
			Environment.Exit(0);
			return 0;
		}

		/// <summary>The next line of stdin (null at its end or on quit); meanwhile the frames run at real-time pace.</summary>
		private static string NextLine()
		{
			if (s_Lines == null)
			{
				s_Lines = new BlockingCollection<string>();
				System.Threading.Thread reader = new System.Threading.Thread(delegate()
				{
					string strRead;
					while ((strRead = Console.ReadLine()) != null)
					{
						s_Lines.Add(strRead);
					}
					s_Lines.CompleteAdding();
				});
				reader.IsBackground = true;
				reader.Start();
			}
			string strLine;
			while (!s_Lines.TryTake(out strLine))
			{
				if (s_Lines.IsCompleted || Scene.QuitRequested)
				{
					return null;
				}
				Run(FRAME_TIME);
			}
			return strLine;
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
				case "hover":
					Hover(strArg);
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
					Console.WriteLine("unknown command: " + strCommand + " (look, click, hover, gui, key, type, wait, quit)");
					break;
			}
		}

		private static void Run(float fSeconds)
		{
			System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
			for (float fTime = 0f; fTime < fSeconds; fTime += FRAME_TIME)
			{
				Scene.Frame(FRAME_TIME);
				if (Scene.QuitRequested)
				{
					return;
				}
				int iAhead = (int)((fTime + FRAME_TIME) * 1000f - clock.ElapsedMilliseconds);
				if (s_bRealTime && iAhead > 0)
				{
					System.Threading.Thread.Sleep(iAhead);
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
			Collider collider = Pointable(strArg);
			if (collider == null)
			{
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
		}

		/// <summary>Points the mouse at that button or character without pressing; with no ident, at nothing.</summary>
		private static void Hover(string strArg)
		{
			Scene.PointedCollider = strArg == "" ? null : Pointable(strArg);
			Scene.SetMouse(new Vector3(Screen.width / 2, Screen.height / 2, 0f), false);
			Run(SETTLE_TIME);
		}

		/// <summary>The collider of the visible button (IDENT [PARAM]) or character (IDENT), else null.</summary>
		private static Collider Pointable(string strArg)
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
					}
					return collider;
				}
			}
			foreach (CharacterControl character in Own<CharacterControl>())
			{
				if (character.m_strCharacterIdent == strArg && IsVisible(character.gameObject))
				{
					return character.m_CharacterCollider;
				}
			}
			Console.WriteLine("no visible button " + strArg);
			return null;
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
					CharacterControl character = c as CharacterControl;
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
					else if (character != null)
					{
						listShown.Add("  character: " + character.m_strCharacterIdent);
					}
					else if (c is Renderer && Picture(c.gameObject) != "")
					{
						listShown.Add("  picture: " + c.gameObject.name + " " + Picture(c.gameObject));
					}
				}
				if (listShown.Count > 0)
				{
					Console.WriteLine(go.name + ":");
					listShown.ForEach(Console.WriteLine);
				}
			}
			foreach (Camera camera in Own<Camera>())
			{
				List<string> listSeen = View(camera);
				if (camera.enabled && IsVisible(camera.gameObject) && listSeen.Count > 0)
				{
					Console.WriteLine("view of " + camera.name + ": " + string.Join(", ", listSeen.ToArray()));
				}
			}
			foreach (string strGui in Scene.GuiButtons)
			{
				Console.WriteLine("gui: " + strGui);
			}
		}

		/// <summary>The name of the picture (texture) an object's renderer shows, "" for none or a blank one.</summary>
		private static string Picture(GameObject go)
		{
			foreach (Renderer renderer in Own<Renderer>(go))
			{
				Texture texture = renderer.material.mainTexture;
				return texture != null ? texture.name : "";
			}
			return "";
		}

		/// <summary>
		/// What a camera sees: the shown pictures in its field of view (60 degrees high, 4:3), left to right, each
		/// with its place in the camera's image (y from -1 to 1, up positive; x in the same unit, -1.33 to 1.33).
		/// </summary>
		private static List<string> View(Camera camera)
		{
			Quaternion qInverse = Quaternion.Inverse(camera.transform.rotation);
			SortedList<float, string> listSeen = new SortedList<float, string>();
			foreach (Renderer renderer in Own<Renderer>())
			{
				Vector3 v = qInverse * (renderer.transform.position - camera.transform.position);
				float fX = v.x / v.z / VIEW_HEIGHT;
				float fY = v.y / v.z / VIEW_HEIGHT;
				string strPicture = Picture(renderer.gameObject);
				string strSeen = strPicture + string.Format(System.Globalization.CultureInfo.InvariantCulture, " ({0:0.00}, {1:0.00})", fX, fY);
				if (v.z > 0f && Math.Abs(fX) <= VIEW_ASPECT && Math.Abs(fY) <= 1f && IsVisible(renderer.gameObject) && strPicture != "" && !listSeen.ContainsValue(strSeen))
				{
					listSeen.Add(fX + listSeen.Count * 1e-6f, strSeen); // the count keeps pictures at one place apart
				}
			}
			return new List<string>(listSeen.Values);
		}

		/// <summary>Shown: active, its renderer (if any) on and not fully transparent, and not moved far away.</summary>
		private static bool IsVisible(GameObject go)
		{
			Vector3 v = go.transform.position;
			if (!go.active || Math.Abs(v.x) >= FAR_AWAY || Math.Abs(v.y) >= FAR_AWAY || Math.Abs(v.z) >= FAR_AWAY)
			{
				return false;
			}
			foreach (Renderer renderer in Own<Renderer>(go))
			{
				return renderer.enabled && !(renderer.material.color.a <= 0f);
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
