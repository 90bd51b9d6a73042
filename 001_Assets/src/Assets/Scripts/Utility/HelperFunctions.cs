using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Helpers used all over the game: localization, gameplay parameters, random numbers, text splitting,
/// keyboard input, names in Cyrillic and the small files the game keeps beside the program.
/// </summary>
public static class HelperFunctions
{
	public enum SCREEN_RESOLUTION
	{
		SR_5_4,
		SR_4_3,
		SR_16_9
	}

	private const string CONTROL_CENTER = "WS_ControlCenter";
	private const string GAMEPLAY_PARAMS_FILE = "/Assets/Gameplay/GameplayParams.txt";
	private const string REMINDER_SETTINGS_FILE = "/ReminderSettings.txt";
	private const int REMINDER_SETTINGS_CNT = 4;

	// only the English texts ship (Assets/Text/ENG)
	private const string LANGUAGE_TAG = "ENG";
	private const int LANGUAGE_IDX = 1;

	// a Cyrillic letter travels to the server as CYRILLIC_ESCAPE + two hex digits (offset in U+0400..U+04FF)
	private const char CYRILLIC_ESCAPE = '#';
	/// <summary>
	/// Example: U+0416 is sent as "#16" (0x416 - 0x400 = 0x16). Only U+0400..U+04FF fits in two hex
	/// digits.
	/// </summary>
	private const int CYRILLIC_BASE = 0x0400;

	// keys of a Latin keyboard and the letters of the Russian layout on the same keys
	private const string LATIN_KEYS = "qwertyuiop[]asdfghjkl;'zxcvbnm,.";
	/// <summary>
	/// Must stay exactly as long as LATIN_KEYS (32) and in the same order, because a letter is
	/// found by its index there.
	/// </summary>
	private const string CYRILLIC_KEYS = "\u0439\u0446\u0443\u043a\u0435\u043d\u0433\u0448\u0449\u0437\u0445\u044a\u0444\u044b\u0432\u0430\u043f\u0440\u043e\u043b\u0434\u0436\u044d\u044f\u0447\u0441\u043c\u0438\u0442\u044c\u0431\u044e";

	private static Localization m_Localization;
	private static Dictionary<string, string> m_GameplayParams;
	private static System.Random m_Random = new System.Random();

	/// <summary>
	/// Returns the localization of the current language (read on first use)
	/// </summary>
	public static Localization GetLocalization()
	{
		if (m_Localization == null)
		{
			m_Localization = new Localization();
		}
		return m_Localization;
	}

	/// <summary>
	/// Returns the object of the control center
	/// </summary>
	public static GameObject GetControlCenterObj()
	{
		return GameObject.Find(CONTROL_CENTER);
	}

	/// <summary>
	/// Returns a gameplay parameter of a game at a difficulty area ("" when there is none)
	/// </summary>
	/// <param name="strGameIdent">Game ident</param>
	/// <param name="iDifficulty">Difficulty area</param>
	/// <param name="strKey">Parameter name</param>
	public static string GetGameplayParam(string strGameIdent, int iDifficulty, string strKey)
	{
		if (m_GameplayParams == null)
		{
			// The file is read once. If it is missing, the dictionary stays empty rather than
			// null, so there is no retry and every lookup gives "".
			ReadGameplayParams();
		}
		string strValue;
		// Must match the key built in ReadGameplayParams. An ident with a space can never match,
		// since the file is split at spaces.
		if (m_GameplayParams.TryGetValue(strGameIdent + " " + iDifficulty + " " + strKey, out strValue))
		{
			return strValue;
		}
		return "";
	}

	/// <summary>
	/// Reads the gameplay parameters: one line per game and difficulty area,
	/// "gameIdent DA key=value key=value ...", lines starting with '#' are comments
	/// </summary>
	private static void ReadGameplayParams()
	{
		m_GameplayParams = new Dictionary<string, string>();
		string strPath = GetCurrentDirectory() + GAMEPLAY_PARAMS_FILE;
		if (!File.Exists(strPath))
		{
			Debug.LogError("Gameplay parameters not found: " + strPath);
			return;
		}
		foreach (string strLine in File.ReadAllLines(strPath))
		{
			// Blank lines split into no fields, and a line with one field is skipped too.
			string[] strFields = strLine.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (strFields.Length < 2 || strFields[0].StartsWith("#"))
			{
				continue;
			}
			for (int i = 2; i < strFields.Length; i++)
			{
				// Every field after the second must hold '=', or Substring(0, -1) throws and the
				// rest of the file is left unread. A later duplicate key overwrites an earlier
				// one.
				int iSplit = strFields[i].IndexOf('=');
				// Example: "Game 2 speed=3" gives the key "Game 2 speed" with the value "3".
				// "a=b=c" gives the key a with the value "b=c".
				m_GameplayParams[strFields[0] + " " + strFields[1] + " " + strFields[i].Substring(0, iSplit)] = strFields[i].Substring(iSplit + 1);
			}
		}
	}

	/// <summary>
	/// Returns a random number from iMin up to iMax (iMax excluded)
	/// </summary>
	public static int GetRandomNumber(int iMin, int iMax)
	{
		return m_Random.Next(iMin, iMax);
	}

	/// <summary>
	/// Puts the entries of the array into a random order
	/// </summary>
	public static void ShuffleArray<T>(ref T[] array)
	{
		for (int i = array.Length - 1; i > 0; i--)
		{
			// The bound is i + 1 because Next excludes its upper bound, so an entry may stay in
			// place. Arrays of zero or one entry are left unchanged.
			int iSwap = GetRandomNumber(0, i + 1);
			T temp = array[i];
			array[i] = array[iSwap];
			array[iSwap] = temp;
		}
	}

	/// <summary>
	/// Splits a text into lines of at most iLineLength letters at the spaces (a longer word keeps its line);
	/// line breaks in the text are kept. Returns at least one line.
	/// </summary>
	public static string[] SplitStringArray(string strText, int iLineLength)
	{
		List<string> lines = new List<string>();
		foreach (string strParagraph in strText.Split('\n'))
		{
			string strLine = "";
			foreach (string strWord in strParagraph.Split(' '))
			{
				// The strLine.Length > 0 test puts an overlong word on a line of its own instead
				// of emitting an empty line first. Example with length 5: "aa bb cc" gives "aa bb"
				// (2+1+2 = 5) and "cc".
				if (strLine.Length > 0 && strLine.Length + 1 + strWord.Length > iLineLength)
				{
					lines.Add(strLine);
					strLine = strWord;
				}
				else
				{
					strLine = (strLine.Length > 0) ? strLine + " " + strWord : strWord;
				}
			}
			// An empty paragraph still adds one empty line, so "" gives { "" }.
			lines.Add(strLine);
		}
		return lines.ToArray();
	}

	/// <summary>
	/// Splits a text into lines of at most iLineLength letters, joined by line breaks
	/// </summary>
	public static string SplitString(string strText, int iLineLength)
	{
		return string.Join("\n", SplitStringArray(strText, iLineLength));
	}

	/// <summary>
	/// The lines of a speech or thought bubble
	/// </summary>
	public static string[] SplitBubbleStringArray(string strText, int iLineLength)
	{
		return SplitStringArray(strText, iLineLength);
	}

	/// <summary>
	/// The text of a speech bubble, split into lines
	/// </summary>
	public static string SplitBubbleString(string strText, int iLineLength)
	{
		return SplitString(strText, iLineLength);
	}

	/// <summary>
	/// Returns the aspect ratio of the screen
	/// </summary>
	public static SCREEN_RESOLUTION GetScreenResolution()
	{
		// Ratios: 5:4 is 1.25, 4:3 is about 1.33, 16:10 is 1.6, so 16:10 counts as SR_16_9. A zero
		// height gives Infinity or NaN, which also falls to SR_16_9.
		float fAspect = (float)Screen.width / Screen.height;
		if (fAspect < 1.29f)
		{
			return SCREEN_RESOLUTION.SR_5_4;
		}
		if (fAspect < 1.5f)
		{
			return SCREEN_RESOLUTION.SR_4_3;
		}
		return SCREEN_RESOLUTION.SR_16_9;
	}

	/// <summary>
	/// Returns the number of the scientific background page of a game ("01", "02", ...)
	/// </summary>
	public static string GetScientificBG(string strGameIdent)
	{
		return GameConfigContainer.GetAttibute("", strGameIdent, "scientbg");
	}

	/// <summary>
	/// Returns the tag of the current language (the folder name of its texts)
	/// </summary>
	public static string GetLanguageTag()
	{
		return LANGUAGE_TAG;
	}

	/// <summary>
	/// Returns the number of the current language (1 is the first)
	/// </summary>
	public static int GetLanguageIdx()
	{
		return LANGUAGE_IDX;
	}

	/// <summary>
	/// Returns the folder of the program, where its data files lie (without a closing slash)
	/// </summary>
	public static string GetCurrentDirectory()
	{
		// The separator is trimmed because the file constants start with '/'.
		return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');
	}

	/// <summary>
	/// Font for Japanese texts
	/// </summary>
	public static Font GetJapFont()
	{
		return (Font)Resources.Load("JAP/font_japanese", typeof(Font));
	}

	/// <summary>
	/// Reads the reminder settings (at least REMINDER_SETTINGS_CNT entries, "" when unset)
	/// </summary>
	public static string[] ReadReminderSettings()
	{
		string[] settings = new string[REMINDER_SETTINGS_CNT];
		string strPath = GetCurrentDirectory() + REMINDER_SETTINGS_FILE;
		// Gives exactly REMINDER_SETTINGS_CNT entries. A missing file gives all "", and lines
		// beyond the fourth are dropped.
		string[] strLines = File.Exists(strPath) ? File.ReadAllLines(strPath) : new string[0];
		for (int i = 0; i < settings.Length; i++)
		{
			settings[i] = (i < strLines.Length) ? strLines[i] : "";
		}
		return settings;
	}

	/// <summary>
	/// Writes the reminder settings, one entry per line
	/// </summary>
	public static void WriteReminderSettings(string[] settings)
	{
		File.WriteAllLines(GetCurrentDirectory() + REMINDER_SETTINGS_FILE, settings);
	}

	/// <summary>
	/// Returns the character typed in a key down event, 0 for none
	/// </summary>
	public static char HandelInput(Event e)
	{
		if (e == null || e.type != EventType.KeyDown)
		{
			return (char)0;
		}
		if (e.keyCode >= KeyCode.A && e.keyCode <= KeyCode.Z)
		{
			// Relies on Unity's KeyCode A..Z and Alpha0..Alpha9 being contiguous. Shift affects
			// letters only, and keypad keys give 0.
			char c = (char)('a' + (e.keyCode - KeyCode.A));
			return e.shift ? char.ToUpper(c) : c;
		}
		if (e.keyCode >= KeyCode.Alpha0 && e.keyCode <= KeyCode.Alpha9)
		{
			return (char)('0' + (e.keyCode - KeyCode.Alpha0));
		}
		switch (e.keyCode)
		{
			case KeyCode.Space:
				return ' ';
			case KeyCode.Comma:
				return ',';
			case KeyCode.Period:
				return '.';
			case KeyCode.Minus:
				return '-';
			case KeyCode.Return:
				return '\n';
		}
		return (char)0;
	}

	/// <summary>
	/// True if the character may be typed into a name: letters and digits; a name that
	/// is no online user name (bUserName false) may also hold spaces and , . -
	/// </summary>
	public static bool IsValidChar(char c, bool bUserName)
	{
		// Accepts any Unicode letter, so Cyrillic letters pass as well.
		if (char.IsLetterOrDigit(c))
		{
			return true;
		}
		return !bUserName && (c == ' ' || c == ',' || c == '.' || c == '-');
	}

	/// <summary>
	/// Turns keys typed on a Latin keyboard into the letters of the Russian layout
	/// </summary>
	public static string EncodeToCyrillic(string strText)
	{
		StringBuilder sb = new StringBuilder();
		foreach (char c in strText)
		{
			// Keys typed with shift are matched in lower case. Shifted punctuation not in
			// LATIN_KEYS passes through unchanged.
			int iKey = LATIN_KEYS.IndexOf(char.ToLower(c));
			if (iKey < 0)
			{
				sb.Append(c);
			}
			else
			{
				sb.Append(char.IsUpper(c) ? char.ToUpper(CYRILLIC_KEYS[iKey]) : CYRILLIC_KEYS[iKey]);
			}
		}
		return sb.ToString();
	}

	/// <summary>
	/// Encodes the Cyrillic letters of a name for the server (see MapToCyrillic)
	/// </summary>
	public static string RemapFromCyrillic(string strName)
	{
		StringBuilder sb = new StringBuilder();
		foreach (char c in strName)
		{
			if (c >= CYRILLIC_BASE && c < CYRILLIC_BASE + 0x100)
			{
				sb.Append(CYRILLIC_ESCAPE).Append((c - CYRILLIC_BASE).ToString("X2"));
			}
			else
			{
				sb.Append(c);
			}
		}
		return sb.ToString();
	}

	/// <summary>
	/// Decodes a name from the server into its Cyrillic letters; other names stay as they are
	/// </summary>
	public static string MapToCyrillic(string strName)
	{
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < strName.Length; i++)
		{
			// A '#' among the last two characters is copied as it stands. Any other '#' must be
			// followed by two hex digits, or Convert.ToInt32 throws FormatException.
			if (strName[i] == CYRILLIC_ESCAPE && i + 2 < strName.Length)
			{
				sb.Append((char)(CYRILLIC_BASE + Convert.ToInt32(strName.Substring(i + 1, 2), 16)));
				i += 2;
			}
			else
			{
				sb.Append(strName[i]);
			}
		}
		return sb.ToString();
	}

	/// <summary>
	/// Releases the data read from files (before the program quits); every file is closed right after reading
	/// </summary>
	public static void CloseFileStreams()
	{
		// The next GetLocalization or GetGameplayParam call reads the data again.
		m_Localization = null;
		m_GameplayParams = null;
	}
}
