// Stands in for Unity: Application, Time, Debug, Screen, SystemInfo, QualitySettings, Resources and WWW.
// Levels load through the host's Scene.LevelLoader at the end of the frame; Debug prints to the console.
using System;
using System.Collections.Generic;
using System.Net;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		LinuxPlayer = 13
	}

	public enum QualityLevel
	{
		Fastest = 0,
		Fast = 1,
		Simple = 2,
		Good = 3,
		Beautiful = 4,
		Fantastic = 5
	}

	public static class Application
	{
		public static RuntimePlatform platform
		{
			// Fixed at LinuxPlayer whatever the host runs on, and isEditor below is always false;
			// Unity reports the real platform and whether the editor is running.
			get { return RuntimePlatform.LinuxPlayer; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		/// <summary>The game's data folder: the folder of the program.</summary>
		public static string dataPath
		{
			get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'); }
		}

		/// <summary>True from LoadLevelAdditive until the level is in place at the end of the frame.</summary>
		public static bool isLoadingLevel
		{
			get { return Scene.s_listPendingLevels.Count > 0; }
		}

		public static void LoadLevelAdditive(string name)
		{
			Scene.s_listPendingLevels.Add(name);
		}

		public static void Quit()
		{
			Scene.QuitRequested = true;
		}

		/// <summary>
		/// Writes no file, unlike Unity, which saves a PNG screenshot.
		/// </summary>
		public static void CaptureScreenshot(string filename)
		{
		}
	}

	public static class Time
	{
		internal static float s_fDeltaTime;
		internal static float s_fTime;

		public static float deltaTime
		{
			get { return s_fDeltaTime; }
		}

		public static float time
		{
			get { return s_fTime; }
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("ERROR: " + message);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Starts at a fixed 1024 by 768 rather than the real screen; resolutions lists only this
		/// one, and SetResolution ignores fullscreen.
		/// </summary>
		private static Resolution s_Resolution = new Resolution { width = 1024, height = 768 };
		private static bool s_bShowCursor = true;

		public static int width
		{
			get { return s_Resolution.width; }
		}

		public static int height
		{
			get { return s_Resolution.height; }
		}

		public static Resolution currentResolution
		{
			get { return s_Resolution; }
		}

		public static Resolution[] resolutions
		{
			get { return new Resolution[] { s_Resolution }; }
		}

		public static bool showCursor
		{
			get { return s_bShowCursor; }
			set { s_bShowCursor = value; }
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_Resolution.width = width;
			s_Resolution.height = height;
		}
	}

	public static class SystemInfo
	{
		public static int graphicsMemorySize
		{
			get { return 512; }
		}

		public static bool supportsRenderTextures
		{
			get { return true; }
		}
	}

	public static class QualitySettings
	{
		private static QualityLevel s_CurrentLevel = QualityLevel.Good;

		public static QualityLevel currentLevel
		{
			get { return s_CurrentLevel; }
			set { s_CurrentLevel = value; }
		}
	}

	/// <summary>There are no asset files: Load answers a blank placeholder of the asked type.</summary>
	public static class Resources
	{
		public static Object Load(string path, Type systemTypeInstance)
		{
			// Never gives null: where Unity answers null for a path with no asset, this returns a
			// blank object named after the last part of the path.
			return Scene.CreateBlank(systemTypeInstance, path.Substring(path.LastIndexOf('/') + 1), false, null);
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> listFound = new List<Object>();
			foreach (GameObject go in Scene.Objects())
			{
				if (type.IsInstanceOfType(go))
				{
					listFound.Add(go);
				}
				foreach (Component c in go.m_listComponents)
				{
					if (type.IsInstanceOfType(c))
					{
						listFound.Add(c);
					}
				}
			}
			return listFound.ToArray();
		}
	}

	/// <summary>Downloads the URL in the background.</summary>
	public class WWW
	{
		private byte[] m_abBytes = new byte[0];
		private string m_strError;
		private bool m_bDone;
		private float m_fProgress;

		public WWW(string url)
		{
			WebClient client = new WebClient();
			client.DownloadProgressChanged += delegate (object sender, DownloadProgressChangedEventArgs e)
			{
				m_fProgress = e.ProgressPercentage / 100f;
			};
			client.DownloadDataCompleted += delegate (object sender, DownloadDataCompletedEventArgs e)
			{
				if (e.Error != null)
				{
					m_strError = e.Error.Message;
				}
				else
				{
					m_abBytes = e.Result;
				}
				m_fProgress = 1f;
				m_bDone = true;
			};
			try
			{
				client.DownloadDataAsync(new Uri(url));
			}
			catch (Exception e)
			{
				m_strError = e.Message;
				m_bDone = true;
			}
		}

		public byte[] bytes
		{
			get { return m_abBytes; }
		}

		public string error
		{
			get { return m_strError; }
		}

		public bool isDone
		{
			get { return m_bDone; }
		}

		public float progress
		{
			get { return m_fProgress; }
		}
	}
}
