using System.Collections;

/// <summary>
/// Builds the requests of the custom operations on the game's own server (online challenge, score upload,
/// results, version) and reads their answers. Keys stay clear of the ones Neutron reads itself (0, 2, 3, 30).
/// </summary>
public class ServerAssistant
{
	/// <summary>
	/// Keys are sbyte, and every lookup below uses these constants. A boxed int 5 does not equal a
	/// boxed sbyte 5, so reading the Hashtable with an int key would find nothing.
	/// </summary>
	private const sbyte KEY_LANGUAGE = 4;
	private const sbyte KEY_CHALLENGE = 5;
	private const sbyte KEY_SCORE = 6;
	private const sbyte KEY_ICON = 7;
	private const sbyte KEY_NAME = 8;
	private const sbyte KEY_AGE = 9;
	private const sbyte KEY_GENDER = 10;
	private const sbyte KEY_COUNTRY = 11;
	private const sbyte KEY_COLOR = 12;
	private const sbyte KEY_VERSION = 13;
	private const sbyte KEY_AVAILABLE = 14;
	private const sbyte KEY_FROM = 15;
	private const sbyte KEY_TO = 16;
	private const sbyte KEY_TYPE = 18;
	private const sbyte KEY_DIFFICULTY = 19;
	private const sbyte KEY_GAMES = 20;
	private const sbyte KEY_TEXTS = 21;
	private const sbyte KEY_RANK = 22;
	private const sbyte KEY_ENTRY_NAMES = 23;
	private const sbyte KEY_ENTRY_ICONS = 24;
	private const sbyte KEY_ENTRY_SCORES = 25;

	public static Hashtable DownloadChallengeData(int iLanguage)
	{
		Hashtable request = new Hashtable();
		request[KEY_LANGUAGE] = iLanguage;
		return request;
	}

	public static Hashtable UploadChallengeScore(int iScore, int iIcon, string strName, string strChallenge, int iAge, string strGender, string strCountry, string strColor)
	{
		// Builds on GetChallengeResult, so an upload carries the challenge and the score under the
		// same keys as a result query.
		Hashtable request = GetChallengeResult(strChallenge, iScore);
		request[KEY_ICON] = iIcon;
		request[KEY_NAME] = strName;
		request[KEY_AGE] = iAge;
		request[KEY_GENDER] = strGender;
		request[KEY_COUNTRY] = strCountry;
		request[KEY_COLOR] = strColor;
		return request;
	}

	public static Hashtable CustomResultAvailableCheck(string strChallenge)
	{
		Hashtable request = new Hashtable();
		request[KEY_CHALLENGE] = strChallenge;
		return request;
	}

	public static Hashtable GetChallengeResult(string strChallenge, int iScore)
	{
		Hashtable request = CustomResultAvailableCheck(strChallenge);
		request[KEY_SCORE] = iScore;
		return request;
	}

	/// <summary>Ident of the challenge running now, "" when there is none.</summary>
	public static string IsChallengeAvailable(Hashtable result)
	{
		// A missing key gives null and so "". A value of another type throws InvalidCastException.
		return (string)result[KEY_CHALLENGE] ?? "";
	}

	/// <summary>Latest version number of the game, "" when unknown.</summary>
	public static string GetVersionNumber(Hashtable result)
	{
		return (string)result[KEY_VERSION] ?? "";
	}

	public static bool IsOnlineChallengeResultAvailable(Hashtable result)
	{
		// The type test turns a missing key or a non-bool value into false instead of throwing.
		return result[KEY_AVAILABLE] is bool && (bool)result[KEY_AVAILABLE];
	}

	/// <summary>The challenge: games as ident, number of tasks, ident, ...; the intro texts in the requested language.</summary>
	public static ChallengeData GetChallengeData(Hashtable result)
	{
		// All seven keys must be present. Unboxing a missing int throws NullReferenceException,
		// and new ArrayList(null) throws ArgumentNullException.
		return new ChallengeData((string)result[KEY_CHALLENGE], (string)result[KEY_FROM], (string)result[KEY_TO], (int)result[KEY_TYPE],
			(int)result[KEY_DIFFICULTY], new ArrayList((string[])result[KEY_GAMES]), new ArrayList((string[])result[KEY_TEXTS]));
	}

	/// <summary>The best (up to five) entries of a challenge and the rank of the requested score; null without results.</summary>
	public static DataContainerOnlineChallenge GetChallengeResults(Hashtable result)
	{
		string[] names = (string[])result[KEY_ENTRY_NAMES];
		// Only a missing names entry means no results. An empty array gives a container with no
		// entries.
		if (names == null)
		{
			return null;
		}
		// The icon and score arrays must be at least as long as the names array, and the type and
		// rank keys must be present. Otherwise the casts or the loop throw.
		int[] icons = (int[])result[KEY_ENTRY_ICONS];
		int[] scores = (int[])result[KEY_ENTRY_SCORES];
		DataContainerOnlineChallenge data = new DataContainerOnlineChallenge();
		data.m_iChallengeIdent = (int)result[KEY_TYPE];
		data.m_iPlayerRank = (int)result[KEY_RANK];
		data.m_T5_Data = new DataContainerOnlineChallenge.Top5ScreenData[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			data.m_T5_Data[i] = new DataContainerOnlineChallenge.Top5ScreenData();
			data.m_T5_Data[i].m_strEntryName = names[i];
			data.m_T5_Data[i].m_strTextureName = icons[i];
			data.m_T5_Data[i].m_iScore = scores[i];
		}
		return data;
	}
}
