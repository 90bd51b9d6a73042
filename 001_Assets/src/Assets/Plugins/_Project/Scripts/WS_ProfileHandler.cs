/*
 * Keeps every player profile as a string-to-string dictionary, loaded from one text file each at
 * Awake, with one of them active; most setters go through Set, which changes the active dictionary
 * and rewrites its whole file at once. List values join their items with line breaks, and dated
 * lists hold "number TAB timestamp" items that GetEntries turns into ScoreData; scores, daily
 * tests, won trophies and invitations all use that format. Ranks and most trophy levels are not
 * stored but computed on each call from these lists and counters. A buddy's public profile arrives
 * as serialized text, is kept inside the active profile, and is parsed into a separate dictionary
 * by SetActiveBuddyProfile, which must run before the buddy getters. General settings are a
 * separate static dictionary, loaded lazily and written only by WriteGeneralSettingsToFile.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// The profile store (lives on the GameObject "WS_ProfileHandler").
/// Every profile is one dictionary of key -> value, kept in a file of its own: Profiles/NAME.profile beside
/// the program, one "key=value" line per value. A list repeats its key on one line per item; the items of
/// dated lists are "value TAB yyyy-MM-dd HH:mm:ss". The general settings are kept in Profiles/settings.txt.
/// </summary>
public class WS_ProfileHandler : MonoBehaviour
{
	private const string DATA_FOLDER = "Profiles";
	private const string PROFILE_EXTENSION = ".profile";
	private const string SETTINGS_FILE = "settings.txt";
	/// <summary>
	/// Written and read with the invariant culture everywhere, so ':' stays the time separator
	/// whatever the machine's locale; GetDate and GetEntries parse with ParseExact and throw on any
	/// other layout.
	/// </summary>
	private const string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";
	// keys not handed out in the public profile (GetPublicProfileBin)
	private const string PRIVATE = "private_";
	/// <summary>
	/// Starts with PRIVATE, like BUDDY_DATA and INVITATIONS, so the buddy list, stored buddy
	/// profiles and invitations are all left out of GetPublicProfileBin.
	/// </summary>
	private const string BUDDIES = "private_buddies";
	private const string BUDDY_DATA = "private_buddy_";
	private const string INVITATIONS = "private_invitations";
	private const string DAILY = "daily";
	private const string GAMES_PLAYED = "games_played";
	private const string WON_TROPHIES = "won_trophies";
	/// <summary>
	/// Prefix of stored trophy levels; GetOtherTrophyCount sums every key with it except those of
	/// COUNTED_TROPHIES.
	/// </summary>
	private const string TROPHY = "trophy_";
	/// <summary>
	/// Stored value of a right awareness answer; GetTrophy and GetPossibleAwarenessQuestions
	/// compare with it, so any other value counts as not yet right.
	/// </summary>
	private const string RIGHT_ANSWER = "1";
	// 16 ranks over the daily test result (4 games, max 2500 each)
	private const int RANK_STEP = 625;
	/// <summary>
	/// Questions are stored 1-based as awareness_1 to awareness_20, but
	/// GetPossibleAwarenessQuestions hands them out 0-based.
	/// </summary>
	private const int AWARENESS_QUESTIONS = 20;
	// the games this demo build ships (the first of each training category): a new profile has them unlocked and
	// the catalogue's others locked (GameConfigContainer; nothing in the build unlocks them, see UnlockAllGames)
	private static readonly string[] DEMO_GAMES = { "01_logic_rock_paper_scissors", "03_mem_picture_sequence",
		"01_calc_simple_calc", "05_vis_point_of_view" };
	/// <summary>
	/// Asked in this order: CheckPlayerDataQuestionAvailable returns the first one without a
	/// question_ key.
	/// </summary>
	private static readonly string[] PLAYER_DATA_QUESTIONS = { "country", "city", "color", "hobby", "food" };
	// sections a reminder points to, in the order of the steps of "Chars_Reminder"
	private static readonly string[] REMINDER_SECTIONS = { "GAMESLIST", "HIGHSCORES", "PLAYERSTATS", "TROPHYROOM",
		"MULTIPLAYER", "HOTSEAT", "ONLINE_SESSION" };
	// trophies that are counted from the profile instead of being stored
	private static readonly string[] COUNTED_TROPHIES = { TrophyRoomScript.SOCIAL_BUDDY_CNT,
		TrophyRoomScript.SOCIAL_PARTICIPATED_ONLINE_CHALLENGES, TrophyRoomScript.SOCIAL_WON_ONLINE_SESSIONS,
		TrophyRoomScript.SOCIAL_WON_HOTSEAT_GAMES, TrophyRoomScript.SOCIAL_RECEIVED_PIC_MSG, TrophyRoomScript.SOCIAL_WON_DUELS,
		TrophyRoomScript.STR_IDENT_SUDOKU, TrophyRoomScript.STR_IDENT_BRAINSTORM, TrophyRoomScript.ACHIEVEMENT_AWARENESS_QUESTIONS,
		TrophyRoomScript.ACHIEVEMENT_FITNESS_RANK, TrophyRoomScript.ACHIEVEMENT_EXERCISES, TrophyRoomScript.ACHIEVEMENT_DAILY_TESTS,
		TrophyRoomScript.ACHIEVEMENT_DAILY_TESTS_STEADILY, TrophyRoomScript.ACHIEVEMENT_TROPHIES_UNLOCKED };

	/// <summary>
	/// As a public field of a MonoBehaviour it is serialized by Unity, so a scene value can replace
	/// these names; its length, not RANK_STEP, sets the top rank in GetRankByScore and
	/// GetScoresToNextRank, and a rank is an index into it.
	/// </summary>
	public string[] m_strPlayerRankNames = { "Beginner", "Novice", "Apprentice", "Trainee", "Student", "Learner",
		"Thinker", "Puzzler", "Strategist", "Analyst", "Scholar", "Expert", "Master", "Grandmaster", "Genius", "Mastermind" };

	/// <summary>
	/// Static and lazily filled by GetSettings, so it is shared by every instance and usable before
	/// any Awake.
	/// </summary>
	private static Dictionary<string, string> m_dicSettings;
	/// <summary>
	/// Sorted by file name in Awake; indices into it are the profile indices that
	/// GetActiveProfileIndex and SetActiveProfile use.
	/// </summary>
	private List<Dictionary<string, string>> m_listProfiles = new List<Dictionary<string, string>>();
	/// <summary>
	/// Never null after Awake: when no listed profile is active it holds an unnamed or temporary
	/// profile made by NewProfile.
	/// </summary>
	private Dictionary<string, string> m_dicActive;
	/// <summary>
	/// -1 while the active dictionary is not in m_listProfiles; Save writes nothing then.
	/// </summary>
	private int m_iActive = -1;
	/// <summary>
	/// Null until SetActiveBuddyProfile runs; the GetBuddy* getters that do not read the buddy list
	/// read this dictionary.
	/// </summary>
	private Dictionary<string, string> m_dicBuddy;

	void Awake()
	{
		string strFolder = GetDataFolder();
		if (Directory.Exists(strFolder))
		{
			string[] astrFiles = Directory.GetFiles(strFolder, "*" + PROFILE_EXTENSION);
			// The ordinal sort gives an order independent of the file system and the culture, so
			// the same files always get the same indices.
			Array.Sort(astrFiles, StringComparer.Ordinal);
			foreach (string strFile in astrFiles)
			{
				Dictionary<string, string> dicProfile = new Dictionary<string, string>();
				Parse(File.ReadAllText(strFile), dicProfile);
				m_listProfiles.Add(dicProfile);
			}
		}
		// Gives an empty unnamed profile for the case of no files: SetActiveProfile(0) is then out
		// of range and leaves it, keeping m_iActive at -1 so Save writes nothing until a profile
		// is created.
		m_dicActive = NewProfile("");
		SetActiveProfile(0);
	}

	// ---------------------------------------------------------------------------------------------
	// General settings (read at boot, before any level)

	public static string GetGeneralSetting(string strKey)
	{
		// Absent keys read as ""; the first call here or in StoreGeneralSetting loads the file.
		return Get(GetSettings(), strKey);
	}

	public static void StoreGeneralSetting(string strKey, string strValue)
	{
		// Changes memory only; the value reaches settings.txt on the next
		// WriteGeneralSettingsToFile.
		GetSettings()[strKey] = strValue;
	}

	public static void WriteGeneralSettingsToFile()
	{
		// CreateDirectory does nothing if the folder exists, so the first write also works when no
		// Profiles folder is there yet.
		Directory.CreateDirectory(GetDataFolder());
		File.WriteAllText(Path.Combine(GetDataFolder(), SETTINGS_FILE), Serialize(GetSettings()));
	}

	private static Dictionary<string, string> GetSettings()
	{
		// Loaded once per process; later edits to the file on disk are not read again.
		if (m_dicSettings == null)
		{
			m_dicSettings = new Dictionary<string, string>();
			string strFile = Path.Combine(GetDataFolder(), SETTINGS_FILE);
			if (File.Exists(strFile))
			{
				Parse(File.ReadAllText(strFile), m_dicSettings);
			}
		}
		return m_dicSettings;
	}

	private static string GetDataFolder()
	{
		return Path.Combine(HelperFunctions.GetCurrentDirectory(), DATA_FOLDER);
	}

	// ---------------------------------------------------------------------------------------------
	// Profiles

	public int GetProfileQuantity()
	{
		return m_listProfiles.Count;
	}

	public string GetProfileStringByIdx(int iIdx)
	{
		// Throws ArgumentOutOfRangeException outside 0 to GetProfileQuantity() - 1.
		return Get(m_listProfiles[iIdx], "name");
	}

	public string GetActiveProfile()
	{
		return Get(m_dicActive, "name");
	}

	public int GetActiveProfileIndex()
	{
		return m_iActive;
	}

	/// <summary>Switches to the profile at the index; an index out of range keeps the active profile.</summary>
	public void SetActiveProfile(int iIdx)
	{
		// No exception: -1 and indices past the end fall through, which SetActiveProfile(string),
		// Awake and DeleteProfile rely on.
		if (iIdx >= 0 && iIdx < m_listProfiles.Count)
		{
			m_iActive = iIdx;
			m_dicActive = m_listProfiles[iIdx];
		}
	}

	public void SetActiveProfile(string strName)
	{
		// Exact, case-sensitive match on the stored name; an unknown name gives -1 from FindIndex
		// and keeps the active profile.
		SetActiveProfile(m_listProfiles.FindIndex(delegate(Dictionary<string, string> dicProfile) { return Get(dicProfile, "name") == strName; }));
	}

	public bool ProfileExists(string strName)
	{
		return m_listProfiles.Exists(delegate(Dictionary<string, string> dicProfile) { return Get(dicProfile, "name") == strName; });
	}

	public void CreateProfile(string strName)
	{
		// Order matters: SetActiveProfile sets m_iActive first, otherwise Save would still see the
		// old index or -1 and not write the new profile's file.
		m_listProfiles.Add(NewProfile(strName));
		SetActiveProfile(m_listProfiles.Count - 1);
		Save();
	}

	/// <summary>A hot seat guest: active, but neither listed nor saved.</summary>
	public void CreateTemporaryProfile()
	{
		// The listed profile that was active stays unchanged in m_listProfiles and can be returned
		// to with SetActiveProfile; the guest's values are lost once another profile becomes
		// active.
		m_dicActive = NewProfile("");
		m_iActive = -1;
	}

	/// <summary>Deletes the active profile; the profile that takes its place in the list becomes active.</summary>
	public void DeleteProfile()
	{
		// Uses the name of the profile still active, so it must run before m_dicActive is
		// replaced; requires a listed profile to be active, since with m_iActive at -1 RemoveAt
		// throws.
		File.Delete(GetProfileFile());
		m_listProfiles.RemoveAt(m_iActive);
		m_dicActive = NewProfile("");
		// Worked: deleting index 2 of 3 leaves 2 profiles and activates index 1; deleting index 0
		// activates the former index 1, now 0; deleting the only one gives -1 and keeps the
		// unnamed profile.
		int iNext = Math.Min(m_iActive, m_listProfiles.Count - 1);
		// Reset first so that, when iNext is -1, the unnamed profile is not left with a list index
		// and Save stays silent.
		m_iActive = -1;
		SetActiveProfile(iNext);
	}

	public void UserLoggedIn()
	{
		SetDate("last_login");
	}

	private static Dictionary<string, string> NewProfile(string strName)
	{
		Dictionary<string, string> dicProfile = new Dictionary<string, string>();
		dicProfile["name"] = strName;
		// Day/month/year text, which GetData parses with the en-AU culture; a new profile starts
		// at the first of January of the current year, so its age reads 0.
		dicProfile["birthdate"] = "01/01/" + DateTime.Now.Year;
		dicProfile["icon"] = "0";
		dicProfile["privacy"] = "0";
		dicProfile["create_date"] = DateTime.Now.ToString(DATE_FORMAT, CultureInfo.InvariantCulture);
		// Init runs before ReadGameIdents each time; this happens for every new profile and also
		// for every SetActiveBuddyProfile.
		GameConfigContainer.Init();
		foreach (string strIdent in GameConfigContainer.ReadGameIdents(""))
		{
			// A lock key for every game of the catalogue: "1" for the four demo idents and "0" for
			// the rest, which GetGameData hands out as locked.
			dicProfile["locked_" + strIdent] = Array.IndexOf(DEMO_GAMES, strIdent) >= 0 ? "1" : "0";
		}
		return dicProfile;
	}

	// ---------------------------------------------------------------------------------------------
	// User data

	public string GetUserData(string strKey)
	{
		// Goes through GetData, so the computed keys (age, birthdate_partial and the localized
		// gender, country and color) are answered too.
		return GetData(m_dicActive, strKey);
	}

	public void SetUserData(string strKey, string strValue)
	{
		// Saves at once, like every call of Set.
		Set(strKey, strValue);
	}

	public void SetServerLoginData(string strUser, string strPassword)
	{
		// Prefixed with PRIVATE so GetPublicProfileBin leaves both values out.
		Set(PRIVATE + "login_user", strUser);
		Set(PRIVATE + "login_password", strPassword);
	}

	public void GetServerLoginData(ref string strUser, ref string strPassword)
	{
		strUser = Get(m_dicActive, PRIVATE + "login_user");
		strPassword = Get(m_dicActive, PRIVATE + "login_password");
	}

	/// <summary>Stored values; gender, country and color localized, their *_ident / color_index as stored.</summary>
	private static string GetData(Dictionary<string, string> dicProfile, string strKey)
	{
		switch (strKey)
		{
			case "age":
				// en-AU reads the stored text as day/month/year, matching the "01/01/YYYY" that
				// NewProfile writes; Parse throws on a missing or differently formatted birthdate.
				DateTime birthdate = DateTime.Parse(Get(dicProfile, "birthdate"), new CultureInfo("en-AU"));
				DateTime now = DateTime.Now;
				int iAge = now.Year - birthdate.Year;
				// Takes off a year until the birthday is reached: born 15/06/2000, on 10/03/2024
				// gives 2024 - 2000 = 24, then 23 because March is before June.
				if (now.Month < birthdate.Month || (now.Month == birthdate.Month && now.Day < birthdate.Day))
				{
					iAge--;
				}
				return iAge.ToString();
			case "birthdate_partial":
				// The first five characters, "dd/MM" of the stored day/month/year text, without
				// the year; needs at least five characters.
				return Get(dicProfile, "birthdate").Substring(0, 5);
			case "gender_ident":
				return Get(dicProfile, "gender");
			case "country_ident":
				return Get(dicProfile, "country");
			case "color_index":
				return Get(dicProfile, "color");
			case "gender":
			case "country":
				return Localized(Get(dicProfile, strKey));
			case "color":
				string strColor = Get(dicProfile, strKey);
				// The stored index is 0-based and the ident 1-based with a literal 0 before it:
				// index 2 gives "player_colour_03".
				return strColor == "" ? "" : Localized("player_colour_0" + (Convert.ToInt32(strColor) + 1));
		}
		return Get(dicProfile, strKey);
	}

	private static string Localized(string strIdent)
	{
		// An empty ident stays empty instead of being looked up.
		return strIdent == "" ? "" : HelperFunctions.GetLocalization().GetLocalized(strIdent);
	}

	// ---------------------------------------------------------------------------------------------
	// Scores and games

	public void SetScore(string strIdent, int iScore)
	{
		// Appends a dated entry, so every play is kept, and also records the game as the last one
		// played.
		AddEntry("scores_" + strIdent, iScore);
		Set("last_game", strIdent);
	}

	/// <summary>All plays of the game, the latest first (PlayerStatistics takes [0] as the current one).</summary>
	public ScoreData[] GetScores(string strIdent)
	{
		// GetEntries builds a fresh list on each call, so reversing it in LatestFirst changes no
		// stored data.
		return LatestFirst(GetEntries(m_dicActive, "scores_" + strIdent));
	}

	/// <summary>Best first, padded with empty scores to at least three.</summary>
	public ScoreData[] GetTopScores(string strIdent)
	{
		return GetTopScores(m_dicActive, strIdent);
	}

	public string GetLastGamePlayed()
	{
		return Get(m_dicActive, "last_game");
	}

	/// <summary>The days the player came to play (one entry a day, see WS_ControlCenter).</summary>
	public void GamePlayed()
	{
		// Only the entry dates are read back, by GetGamePlayed(); the value 0 is never read.
		AddEntry(GAMES_PLAYED, 0);
	}

	public DateTime[] GetGamePlayed()
	{
		// Dates in the order played, oldest first, unlike GetScores.
		return GetEntries(m_dicActive, GAMES_PLAYED).ConvertAll(delegate(ScoreData entry) { return entry.datum; }).ToArray();
	}

	/// <summary>True once the game's tutorial was shown.</summary>
	public bool GetGamePlayed(string strIdent)
	{
		// Any stored value counts; only SetGamePlayed writes this key, with "1".
		return Get(m_dicActive, "tutorial_" + strIdent) != "";
	}

	public void SetGamePlayed(string strIdent)
	{
		Set("tutorial_" + strIdent, "1");
	}

	public int GetDifficultyArea(string strIdent)
	{
		// 0 for a game without a stored difficulty area.
		return GetInt(m_dicActive, "da_" + strIdent);
	}

	public void SetDifficultyArea(string strIdent, int iDA)
	{
		Set("da_" + strIdent, iDA.ToString());
	}

	public int GetHighestDA(string strIdent)
	{
		return GetInt(m_dicActive, "highest_da_" + strIdent);
	}

	public void SetHighestDA(string strIdent, int iDA)
	{
		Set("highest_da_" + strIdent, iDA.ToString());
	}

	/// <summary>strKey "locked": "0" locked, "1" unlocked (a new profile stores it for every game, see DEMO_GAMES).</summary>
	public string GetGameData(string strIdent, string strKey)
	{
		string strValue = Get(m_dicActive, strKey + "_" + strIdent);
		// A missing key reads as "1", so a game that was not in the catalogue when the profile was
		// made, or that is absent from a buddy's data, counts as unlocked.
		return strValue == "" ? "1" : strValue;
	}

	public void UnlockAllGames()
	{
		// The keys are copied first because assigning through the indexer while enumerating Keys
		// would invalidate the enumerator.
		foreach (string strKey in new List<string>(m_dicActive.Keys))
		{
			if (strKey.StartsWith("locked_"))
			{
				m_dicActive[strKey] = "1";
			}
		}
		// Written once after the loop instead of one Save per key.
		Save();
	}

	// ---------------------------------------------------------------------------------------------
	// Daily test

	public void SetDaily(int iScore)
	{
		// Only the dated entry; SetDailyPlayed keeps the count and the date of the test
		// separately, so a finished test needs both calls.
		AddEntry(DAILY, iScore);
	}

	public void SetDailyPlayed()
	{
		// This counter feeds the daily tests trophy and DailyTestPlayed.
		Set("daily_tests", (GetDailyTestsPlayed() + 1).ToString());
		SetDate("daily_date");
	}

	public int GetDailyTestsPlayed()
	{
		return GetInt(m_dicActive, "daily_tests");
	}

	public bool DailyTestPlayed()
	{
		return GetDailyTestsPlayed() > 0;
	}

	/// <summary>True while today's daily test is not yet done.</summary>
	public bool IsDailyAvailable()
	{
		// With no daily_date GetDate gives DateTime.MinValue, which is never today, so a fresh
		// profile has the test available.
		return GetDate(m_dicActive, "daily_date").Date != DateTime.Today;
	}

	/// <summary>All daily test results, the latest first (WS_ControlCenter checks [0] for today's test).</summary>
	public ScoreData[] GetDailyScores()
	{
		return LatestFirst(GetEntries(m_dicActive, DAILY));
	}

	private static ScoreData[] LatestFirst(List<ScoreData> listEntries)
	{
		// Entries are appended in time order, so reversing in place puts the latest at [0].
		listEntries.Reverse();
		return listEntries.ToArray();
	}

	/// <summary>The daily test result iIdx tests back (0: the last one, the "brain capacity").</summary>
	public ScoreData GetDailyHighscore(int iIdx)
	{
		return GetDailyHighscore(m_dicActive, iIdx);
	}

	// ---------------------------------------------------------------------------------------------
	// Statistics (pushed by PlayerStatistics; the ident's case does not matter)

	public void SetGameStats(string strIdent, int[] iAlltime, int[] iLast4Weeks, int[] iLast7Days)
	{
		// Lower-cased keys so Set and the getters agree whatever case the ident comes in; each
		// array is stored as comma-separated text, e.g. {3,0,7} as "3,0,7".
		Set("stats_alltime_" + strIdent.ToLower(), JoinInts(iAlltime));
		Set("stats_4weeks_" + strIdent.ToLower(), JoinInts(iLast4Weeks));
		Set("stats_7days_" + strIdent.ToLower(), JoinInts(iLast7Days));
	}

	public int[] GetGameStatsAlltime(string strIdent)
	{
		// Ten values, all -1 when nothing is stored; a stored list must hold at least ten numbers,
		// or GetInts throws.
		return GetInts(m_dicActive, "stats_alltime_" + strIdent.ToLower(), 10);
	}

	public int[] GetGameStatsLast4Weeks(string strIdent)
	{
		return GetInts(m_dicActive, "stats_4weeks_" + strIdent.ToLower(), 4);
	}

	public int[] GetGameStatsLast7Days(string strIdent)
	{
		return GetInts(m_dicActive, "stats_7days_" + strIdent.ToLower(), 7);
	}

	public void SetCapacityStats(int[] iTop, int[] iCurrent)
	{
		Set("capacity_alltime", JoinInts(iTop));
		Set("capacity_current", JoinInts(iCurrent));
	}

	public int[] GetCapacityStatsAlltime()
	{
		// Four values, each -1 when never stored.
		return GetInts(m_dicActive, "capacity_alltime", 4);
	}

	public int[] GetCapacityStatsCurrent()
	{
		return GetInts(m_dicActive, "capacity_current", 4);
	}

	// ---------------------------------------------------------------------------------------------
	// Ranks: from the best daily test result

	public int GetRank()
	{
		return GetRankByScore(GetRankScore());
	}

	public int GetRankByScore(int iScore)
	{
		// Integer division, then a cap at the last name: 1300 / 625 = 2; 12000 / 625 = 19, capped
		// to 15 with the 16 default names.
		return Math.Min(iScore / RANK_STEP, m_strPlayerRankNames.Length - 1);
	}

	public int GetRankScore()
	{
		return GetRankScore(m_dicActive);
	}

	public int GetScoresToNextRank()
	{
		int iRank = GetRank();
		// Points still missing: at a best result of 1300 (rank 2) it is 3 * 625 - 1300 = 575; 0 at
		// the top rank.
		return iRank == m_strPlayerRankNames.Length - 1 ? 0 : (iRank + 1) * RANK_STEP - GetRankScore();
	}

	public string GetPlayerRankName()
	{
		return m_strPlayerRankNames[GetRank()];
	}

	public string GetPlayerRankName(int iRank)
	{
		return m_strPlayerRankNames[iRank];
	}

	public Texture GetPlayerRankIcon()
	{
		return GetPlayerRankIconByRank(GetRank());
	}

	public Texture GetPlayerRankIconByRank(int iRank)
	{
		// Two-digit rank in the resource path: rank 2 loads PlayerRanks/player_rank_02;
		// Resources.Load gives null when no such texture exists.
		return (Texture)Resources.Load("PlayerRanks/player_rank_" + iRank.ToString("00"), typeof(Texture));
	}

	public Texture GetPlayerIcon()
	{
		// The stored icon index is used as text in the resource path, so "0" loads
		// PlayerIcons/player_icon_0.
		return GetIconTexture(Get(m_dicActive, "icon"));
	}

	public int GetPlayerIconIndex()
	{
		return GetInt(m_dicActive, "icon");
	}

	private static int GetRankScore(Dictionary<string, string> dicProfile)
	{
		int iBest = 0;
		// The best result ever, not the latest, so a worse later test does not lower the rank; 0
		// with no daily test.
		foreach (ScoreData entry in GetEntries(dicProfile, DAILY))
		{
			iBest = Math.Max(iBest, entry.score);
		}
		return iBest;
	}

	private static Texture GetIconTexture(string strIndex)
	{
		return (Texture)Resources.Load("PlayerIcons/player_icon_" + strIndex, typeof(Texture));
	}

	// ---------------------------------------------------------------------------------------------
	// Trophies: 0 none, 1 bronze, 2 silver, 3 gold

	public int getAchievedGameTrophy(string strIdent)
	{
		return GetTrophy(m_dicActive, strIdent);
	}

	public void setAchievedGameTrophy(string strIdent, int iLevel)
	{
		// Stores the level for the ident and also appends it as a dated entry, which
		// GetTrophyDates filters by level; setting the same trophy twice logs two entries.
		Set(TROPHY + strIdent, iLevel.ToString());
		AddEntry(WON_TROPHIES, iLevel);
	}

	public int GetTrophyCount()
	{
		// A sum of levels, not a number of trophies: one gold and one bronze count 3 + 1 = 4.
		return GetTrophyCount(m_dicActive);
	}

	/// <summary>The days trophies of the level (1..3) were won.</summary>
	public DateTime[] GetTrophyDates(int iLevel)
	{
		List<DateTime> listDates = new List<DateTime>();
		foreach (ScoreData entry in GetEntries(m_dicActive, WON_TROPHIES))
		{
			// Matches the level exactly, so asking for 2 skips bronze and gold.
			if (entry.score == iLevel)
			{
				listDates.Add(entry.datum);
			}
		}
		return listDates.ToArray();
	}

	public void IncExercisesPlayed()
	{
		Increment("exercises");
	}

	public void IncReceivedPictureMessages()
	{
		Increment("picture_messages");
	}

	public void IncWonDuels()
	{
		Increment("won_duels");
	}

	public void IncWonOnlineSessions()
	{
		Increment("won_online_sessions");
	}

	public void incOnlineChallengePlayed()
	{
		Increment("online_challenges");
	}

	public void IncWonHotseatSessions()
	{
		Increment("won_hotseat_sessions");
	}

	private static int GetTrophy(Dictionary<string, string> dicProfile, string strIdent)
	{
		switch (strIdent)
		{
			case TrophyRoomScript.SOCIAL_BUDDY_CNT:
				// Counted from the profile on each call, so the level follows the buddy list and
				// the counters without being stored.
				return GetLevel(GetItems(dicProfile, BUDDIES).Length, WS_TrophyRoom.BUDDIES_BRONZE, WS_TrophyRoom.BUDDIES_SILVER, WS_TrophyRoom.BUDDIES_GOLD);
			case TrophyRoomScript.SOCIAL_PARTICIPATED_ONLINE_CHALLENGES:
				return GetLevel(GetInt(dicProfile, "online_challenges"), WS_TrophyRoom.CHALLENGES_BRONZE, WS_TrophyRoom.CHALLENGES_SILVER, WS_TrophyRoom.CHALLENGES_GOLD);
			case TrophyRoomScript.SOCIAL_WON_ONLINE_SESSIONS:
				return GetLevel(GetInt(dicProfile, "won_online_sessions"), WS_TrophyRoom.ONLINE_BRONZE, WS_TrophyRoom.ONLINE_SILVER, WS_TrophyRoom.ONLINE_GOLD);
			case TrophyRoomScript.SOCIAL_WON_HOTSEAT_GAMES:
				return GetLevel(GetInt(dicProfile, "won_hotseat_sessions"), WS_TrophyRoom.HOTSEAT_BRONZE, WS_TrophyRoom.HOTSEAT_SILVER, WS_TrophyRoom.HOTSEAT_GOLD);
			case TrophyRoomScript.SOCIAL_RECEIVED_PIC_MSG:
				return GetLevel(GetInt(dicProfile, "picture_messages"), WS_TrophyRoom.MESSAGES_BRONZE, WS_TrophyRoom.MESSAGES_SILVER, WS_TrophyRoom.MESSAGES_GOLD);
			case TrophyRoomScript.SOCIAL_WON_DUELS:
				return GetLevel(GetInt(dicProfile, "won_duels"), WS_TrophyRoom.DUELS_BRONZE, WS_TrophyRoom.DUELS_SILVER, WS_TrophyRoom.DUELS_GOLD);
			case TrophyRoomScript.STR_IDENT_SUDOKU:
				// sudokus solved
				int iSolved = GetEntries(dicProfile, "scores_" + strIdent).FindAll(delegate(ScoreData entry) { return entry.score > 0; }).Count;
				return GetLevel(iSolved, WS_TrophyRoom.SUDOKU_BRONZE, WS_TrophyRoom.SUDOKU_SILVER, WS_TrophyRoom.SUDOKU_GOLD);
			case TrophyRoomScript.STR_IDENT_BRAINSTORM:
				// GetTopScores pads to three entries, so [0] exists even with no play and then
				// gives 0.
				return GetLevel(GetTopScores(dicProfile, strIdent)[0].score, WS_TrophyRoom.BRAINSTORM_BRONZE, WS_TrophyRoom.BRAINSTORM_SILVER, WS_TrophyRoom.BRAINSTORM_GOLD);
			case TrophyRoomScript.ACHIEVEMENT_AWARENESS_QUESTIONS:
				int iRight = 0;
				for (int i = 1; i <= AWARENESS_QUESTIONS; i++)
				{
					// Counts stored right answers over the keys awareness_1 to awareness_20.
					iRight += Get(dicProfile, "awareness_" + i) == RIGHT_ANSWER ? 1 : 0;
				}
				return GetLevel(iRight, WS_TrophyRoom.AWARENESS_BRONZE, WS_TrophyRoom.AWARENESS_SILVER, WS_TrophyRoom.AWARENESS_GOLD);
			case TrophyRoomScript.ACHIEVEMENT_FITNESS_RANK:
				return GetLevel(GetRankScore(dicProfile), WS_TrophyRoom.FITNESS_BRONZE, WS_TrophyRoom.FITNESS_SILVER, WS_TrophyRoom.FITNESS_GOLD);
			case TrophyRoomScript.ACHIEVEMENT_EXERCISES:
				return GetLevel(GetInt(dicProfile, "exercises"), WS_TrophyRoom.BUDDY_EXERCISES_BRONZE, WS_TrophyRoom.BUDDY_EXERCISES_SILVER, WS_TrophyRoom.BUDDY_EXERCISES_GOLD);
			case TrophyRoomScript.ACHIEVEMENT_DAILY_TESTS:
				return GetLevel(GetInt(dicProfile, "daily_tests"), WS_TrophyRoom.DAILY_TESTS_BRONZE, WS_TrophyRoom.DAILY_TESTS_SILVER, WS_TrophyRoom.DAILY_TESTS_GOLD);
			case TrophyRoomScript.ACHIEVEMENT_DAILY_TESTS_STEADILY:
				// the longest run of days in a row with a daily test
				int iRun = 0;
				int iLongest = 0;
				DateTime lastDay = DateTime.MinValue;
				foreach (ScoreData entry in GetEntries(dicProfile, DAILY))
				{
					// Entries are in time order; further tests on the same day are skipped, so
					// they neither extend nor break a run.
					if (entry.datum.Date != lastDay)
					{
						// Worked: tests on days 1, 2, 2, 3 and 5 give runs 1, 2, (skipped), 3, 1,
						// so iLongest is 3; the first entry starts a run of 1 because lastDay
						// begins at DateTime.MinValue.
						iRun = entry.datum.Date == lastDay.AddDays(1) ? iRun + 1 : 1;
						lastDay = entry.datum.Date;
						iLongest = Math.Max(iLongest, iRun);
					}
				}
				return GetLevel(iLongest, WS_TrophyRoom.DAILY_BRONZE, WS_TrophyRoom.DAILY_SILVER, WS_TrophyRoom.DAILY_GOLD);
			case TrophyRoomScript.ACHIEVEMENT_TROPHIES_UNLOCKED:
				// Uses the sum of all other levels, which is why GetOtherTrophyCount must not call
				// this case.
				return GetLevel(GetOtherTrophyCount(dicProfile), WS_TrophyRoom.TROPHIES_BRONZE, WS_TrophyRoom.TROPHIES_SILVER, WS_TrophyRoom.TROPHIES_GOLD);
		}
		// Any other ident reads its stored trophy_ level, 0 if none.
		return GetInt(dicProfile, TROPHY + strIdent);
	}

	private static int GetTrophyCount(Dictionary<string, string> dicProfile)
	{
		// Adds the trophies-unlocked level, itself computed from the same other count, on top of
		// that count.
		return GetOtherTrophyCount(dicProfile) + GetTrophy(dicProfile, TrophyRoomScript.ACHIEVEMENT_TROPHIES_UNLOCKED);
	}

	/// <summary>All trophy levels but the one for unlocked trophies.</summary>
	private static int GetOtherTrophyCount(Dictionary<string, string> dicProfile)
	{
		int iCount = 0;
		foreach (KeyValuePair<string, string> pair in dicProfile)
		{
			// A stored trophy_ key for a counted ident is skipped, so it does not add to its
			// computed level; every stored value must be numeric or Convert throws.
			if (pair.Key.StartsWith(TROPHY) && Array.IndexOf(COUNTED_TROPHIES, pair.Key.Substring(TROPHY.Length)) < 0)
			{
				iCount += Convert.ToInt32(pair.Value);
			}
		}
		foreach (string strIdent in COUNTED_TROPHIES)
		{
			// Leaving this one out avoids endless recursion, since its GetTrophy case calls this
			// method.
			if (strIdent != TrophyRoomScript.ACHIEVEMENT_TROPHIES_UNLOCKED)
			{
				iCount += GetTrophy(dicProfile, strIdent);
			}
		}
		return iCount;
	}

	private static int GetLevel(int iValue, int iBronze, int iSilver, int iGold)
	{
		// The highest threshold reached wins: with thresholds 5, 10 and 20, a value of 12 gives 2
		// (silver) and 4 gives 0.
		return iValue >= iGold ? 3 : (iValue >= iSilver ? 2 : (iValue >= iBronze ? 1 : 0));
	}

	// ---------------------------------------------------------------------------------------------
	// Buddies: list items "userId TAB name"; a buddy's public profile is kept under private_buddy_NAME

	public int GetBuddyCount()
	{
		return GetItems(m_dicActive, BUDDIES).Length;
	}

	public string GetBuddyName(int iIdx)
	{
		// Field 1 of "userId TAB name"; indices follow the order in which buddies were accepted.
		return GetItems(m_dicActive, BUDDIES)[iIdx].Split('\t')[1];
	}

	/// <summary>"" for a name that is no buddy.</summary>
	public string GetBuddyUserId(string strName)
	{
		foreach (string strItem in GetItems(m_dicActive, BUDDIES))
		{
			string[] astrFields = strItem.Split('\t');
			// The first match wins; names compare exactly.
			if (astrFields[1] == strName)
			{
				return astrFields[0];
			}
		}
		return "";
	}

	public bool IsBuddyFeatureOn()
	{
		return Get(m_dicActive, "buddy_feature") != "";
	}

	public void SetBuddyFeatureOn()
	{
		Set("buddy_feature", "1");
	}

	public void BuddyListInvitationReceived(string strName, int iIcon)
	{
		// Stored as "icon TAB date TAB name", so GetEntries can read it as a dated list with the
		// icon as its score.
		AddItem(INVITATIONS, iIcon + "\t" + DateTime.Now.ToString(DATE_FORMAT, CultureInfo.InvariantCulture) + "\t" + strName);
	}

	public int GetBuddyListInvitationCount()
	{
		return GetItems(m_dicActive, INVITATIONS).Length;
	}

	public string GetBuddyListInvitationBuddyName(int iIdx)
	{
		return GetItems(m_dicActive, INVITATIONS)[iIdx].Split('\t')[2];
	}

	public DateTime GetBuddyListInvitationDate(int iIdx)
	{
		// GetEntries reads the icon as score and the second field as date; the name is not used.
		return GetEntries(m_dicActive, INVITATIONS)[iIdx].datum;
	}

	public Texture GetBuddyListInvitationBuddyIcon(int iIdx)
	{
		return GetIconTexture(GetEntries(m_dicActive, INVITATIONS)[iIdx].score.ToString());
	}

	public void BuddyInvitationAccepted(string strName, string strUserId)
	{
		// Every invitation from this name is removed, then the buddy is appended even if already
		// listed.
		RemoveItems(INVITATIONS, strName);
		AddItem(BUDDIES, strUserId + "\t" + strName);
	}

	public void BuddyInvitationDenied(string strName)
	{
		RemoveItems(INVITATIONS, strName);
	}

	public void BuddyDeleted(string strName)
	{
		RemoveItems(BUDDIES, strName);
		// Cleared to "" rather than removed; Get reads that like an absent key, and a
		// "private_buddy_NAME=" line stays in the file.
		Set(BUDDY_DATA + strName, "");
	}

	/// <summary>Our public profile: the profile's lines without the private keys, plus the trophy count.</summary>
	public sbyte[] GetPublicProfileBin()
	{
		Dictionary<string, string> dicPublic = new Dictionary<string, string>();
		foreach (KeyValuePair<string, string> pair in m_dicActive)
		{
			// Leaves out the login data, buddy list, stored buddy profiles and invitations.
			if (!pair.Key.StartsWith(PRIVATE))
			{
				dicPublic[pair.Key] = pair.Value;
			}
		}
		// Added because the receiver's GetBuddyTrophyCount reads this key instead of computing it.
		dicPublic["trophies"] = GetTrophyCount().ToString();
		// The (Array) cast reinterprets the byte[] as sbyte[], which the CLR allows for arrays of
		// same-size integer types.
		return (sbyte[])(Array)Encoding.UTF8.GetBytes(Serialize(dicPublic));
	}

	public void UpdateBuddyProfile(string strName, sbyte[] data)
	{
		// The buddy's text is kept as a multi-line value, so Serialize writes lines such as
		// "private_buddy_NAME=name=NAME"; Parse splits them at the first '=' and joins them again.
		Set(BUDDY_DATA + strName, Encoding.UTF8.GetString((byte[])(Array)data));
	}

	/// <summary>Selects the buddy the GetBuddy* getters answer for.</summary>
	public void SetActiveBuddyProfile(string strName)
	{
		// Defaults from NewProfile come first, then Parse replaces each key the buddy sent; keys
		// the buddy did not send keep their defaults, such as the birthdate and lock keys.
		m_dicBuddy = NewProfile(strName);
		Parse(Get(m_dicActive, BUDDY_DATA + strName), m_dicBuddy);
	}

	public string GetBuddyData(string strKey)
	{
		return GetData(m_dicBuddy, strKey);
	}

	public Texture GetActiveBuddyIcon()
	{
		return GetIconTexture(Get(m_dicBuddy, "icon"));
	}

	public string GetBuddyRankName()
	{
		// Computed from the buddy's daily entries, the same way as the player's own rank.
		return m_strPlayerRankNames[GetRankByScore(GetRankScore(m_dicBuddy))];
	}

	public Texture GetBuddyRankIcon()
	{
		return GetPlayerRankIconByRank(GetRankByScore(GetRankScore(m_dicBuddy)));
	}

	public int GetBuddyTrophyCount()
	{
		// Read from the "trophies" key that GetPublicProfileBin added, not recomputed.
		return GetInt(m_dicBuddy, "trophies");
	}

	public ScoreData GetBuddyDailyHighscore(int iIdx)
	{
		return GetDailyHighscore(m_dicBuddy, iIdx);
	}

	public ScoreData[] GetBuddyTopScores(string strIdent)
	{
		return GetTopScores(m_dicBuddy, strIdent);
	}

	public int[] GetBuddyGameStatsAlltime(string strIdent)
	{
		return GetInts(m_dicBuddy, "stats_alltime_" + strIdent.ToLower(), 10);
	}

	public int[] GetBuddyGameStatsLast4Weeks(string strIdent)
	{
		return GetInts(m_dicBuddy, "stats_4weeks_" + strIdent.ToLower(), 4);
	}

	public int[] GetBuddyGameStatsLast7Days(string strIdent)
	{
		return GetInts(m_dicBuddy, "stats_7days_" + strIdent.ToLower(), 7);
	}

	public int[] GetBuddyCapacityStatsAlltime()
	{
		return GetInts(m_dicBuddy, "capacity_alltime", 4);
	}

	public int[] GetBuddyCapacityStatsCurrent()
	{
		return GetInts(m_dicBuddy, "capacity_current", 4);
	}

	private static ScoreData[] GetTopScores(Dictionary<string, string> dicProfile, string strIdent)
	{
		List<ScoreData> listScores = GetEntries(dicProfile, "scores_" + strIdent);
		// Descending by score; List.Sort is unstable, so equal scores may come in any order.
		listScores.Sort(delegate(ScoreData a, ScoreData b) { return b.score.CompareTo(a.score); });
		// Worked: scores 5 and 9 give 9, 5 and an empty ScoreData with score 0 and
		// DateTime.MinValue.
		while (listScores.Count < 3)
		{
			listScores.Add(new ScoreData());
		}
		return listScores.ToArray();
	}

	private static ScoreData GetDailyHighscore(Dictionary<string, string> dicProfile, int iIdx)
	{
		List<ScoreData> listDaily = GetEntries(dicProfile, DAILY);
		// Counts back from the end: with 3 entries, iIdx 0 gives the last and iIdx 2 the first;
		// iIdx 3 or more gives an empty ScoreData.
		return iIdx < listDaily.Count ? listDaily[listDaily.Count - 1 - iIdx] : new ScoreData();
	}

	// ---------------------------------------------------------------------------------------------
	// Online challenge data ("" when absent)

	public void storeOnlineChallengeData(string strKey, string strValue)
	{
		// Prefixed keys; any strKey is accepted and saved at once.
		Set("challenge_" + strKey, strValue);
	}

	public string loadOnlineChallengeData(string strKey)
	{
		return Get(m_dicActive, "challenge_" + strKey);
	}

	// ---------------------------------------------------------------------------------------------
	// Player data and awareness questions, jacket, sections

	/// <summary>The next player data question not yet asked, or null.</summary>
	public string CheckPlayerDataQuestionAvailable()
	{
		foreach (string strQuestion in PLAYER_DATA_QUESTIONS)
		{
			if (!WasPlayerDataQuestionAsked(strQuestion))
			{
				return strQuestion;
			}
		}
		return null;
	}

	public void SetPlayerDataQuestionAsked(string strQuestion)
	{
		Set("question_" + strQuestion, "1");
		// One shared date for all questions, read by GetLastPlayerDataQuestionAsked.
		SetDate("question_date");
	}

	public bool WasPlayerDataQuestionAsked(string strQuestion)
	{
		return Get(m_dicActive, "question_" + strQuestion) != "";
	}

	public DateTime GetLastPlayerDataQuestionAsked()
	{
		return GetDate(m_dicActive, "question_date");
	}

	public void AwarenessQuestionAsked()
	{
		// Stores only the date; the answer is kept by the overload below.
		SetDate("awareness_date");
	}

	/// <summary>Records the answer to question iQuestion (1-based).</summary>
	public void AwarenessQuestionAsked(int iQuestion, bool bRight)
	{
		Set("awareness_" + iQuestion, bRight ? RIGHT_ANSWER : "0");
	}

	public DateTime GetAwarenessQuestionAsked()
	{
		return GetDate(m_dicActive, "awareness_date");
	}

	/// <summary>The questions (0-based) not yet answered right.</summary>
	public int[] GetPossibleAwarenessQuestions()
	{
		List<int> listQuestions = new List<int>();
		for (int i = 0; i < AWARENESS_QUESTIONS; i++)
		{
			// The key is 1-based and the index 0-based: a right answer under awareness_3 removes
			// index 2.
			if (Get(m_dicActive, "awareness_" + (i + 1)) != RIGHT_ANSWER)
			{
				listQuestions.Add(i);
			}
		}
		return listQuestions.ToArray();
	}

	public void StoreJacketColor(string strColor)
	{
		Set("jacket", strColor);
	}

	public string GetJacketColor()
	{
		return Get(m_dicActive, "jacket");
	}

	public void SectionEntered(string strSection)
	{
		// Timestamp of the latest visit; HasEnteredSection only checks that one exists.
		SetDate("section_" + strSection);
	}

	public bool HasEnteredSection(string strSection)
	{
		return Get(m_dicActive, "section_" + strSection) != "";
	}

	/// <summary>DateTime.MinValue for a section never entered.</summary>
	public DateTime LastSectionEnterDateTime(string strSection)
	{
		return GetDate(m_dicActive, "section_" + strSection);
	}

	/// <summary>The step of "Chars_Reminder" for the first section not yet entered, or -1.</summary>
	public int CheckReminderAvailable()
	{
		// -1 from FindIndex when every section has been entered.
		return Array.FindIndex(REMINDER_SECTIONS, delegate(string strSection) { return !HasEnteredSection(strSection); });
	}

	// ---------------------------------------------------------------------------------------------
	// Storage: values of the active profile are saved at once

	private static string Get(Dictionary<string, string> dicData, string strKey)
	{
		string strValue;
		// An absent key and an empty value both give "", so callers cannot tell them apart.
		return dicData.TryGetValue(strKey, out strValue) ? strValue : "";
	}

	private static int GetInt(Dictionary<string, string> dicData, string strKey)
	{
		string strValue = Get(dicData, strKey);
		// Throws FormatException for a non-numeric stored value.
		return strValue == "" ? 0 : Convert.ToInt32(strValue);
	}

	private static DateTime GetDate(Dictionary<string, string> dicData, string strKey)
	{
		string strValue = Get(dicData, strKey);
		return strValue == "" ? DateTime.MinValue : DateTime.ParseExact(strValue, DATE_FORMAT, CultureInfo.InvariantCulture);
	}

	/// <summary>iLength values, -1 where none are stored.</summary>
	private static int[] GetInts(Dictionary<string, string> dicData, string strKey, int iLength)
	{
		string strValue = Get(dicData, strKey);
		int[] aiValues = new int[iLength];
		for (int i = 0; i < iLength; i++)
		{
			// A stored list needs at least iLength comma-separated numbers, or the index into the
			// split throws.
			aiValues[i] = strValue == "" ? -1 : Convert.ToInt32(strValue.Split(',')[i]);
		}
		return aiValues;
	}

	private static string JoinInts(int[] aiValues)
	{
		return string.Join(",", Array.ConvertAll(aiValues, delegate(int iValue) { return iValue.ToString(); }));
	}

	/// <summary>The items of a list (its values are joined by line breaks).</summary>
	private static string[] GetItems(Dictionary<string, string> dicData, string strKey)
	{
		string strValue = Get(dicData, strKey);
		// An empty value gives no items instead of one empty item.
		return strValue == "" ? new string[0] : strValue.Split('\n');
	}

	/// <summary>A dated list: items "value TAB date [TAB text]".</summary>
	private static List<ScoreData> GetEntries(Dictionary<string, string> dicData, string strKey)
	{
		List<ScoreData> listEntries = new List<ScoreData>();
		foreach (string strItem in GetItems(dicData, strKey))
		{
			string[] astrFields = strItem.Split('\t');
			ScoreData entry;
			// Field 0 must be an integer and field 1 a DATE_FORMAT timestamp; any further field,
			// such as an invitation's name, is not read.
			entry.score = Convert.ToInt32(astrFields[0]);
			entry.datum = DateTime.ParseExact(astrFields[1], DATE_FORMAT, CultureInfo.InvariantCulture);
			listEntries.Add(entry);
		}
		return listEntries;
	}

	private void Set(string strKey, string strValue)
	{
		// Always the active dictionary; the buddy dictionary is never written through here.
		m_dicActive[strKey] = strValue;
		// Rewrites the whole file on every change.
		Save();
	}

	private void SetDate(string strKey)
	{
		Set(strKey, DateTime.Now.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
	}

	private void Increment(string strKey)
	{
		Set(strKey, (GetInt(m_dicActive, strKey) + 1).ToString());
	}

	private void AddItem(string strKey, string strItem)
	{
		string strValue = Get(m_dicActive, strKey);
		// No leading line break before the first item, so GetItems gets no empty item.
		Set(strKey, strValue == "" ? strItem : strValue + "\n" + strItem);
	}

	private void AddEntry(string strKey, int iValue)
	{
		// Timestamped now, so entries stay in time order as long as the clock does not go back.
		AddItem(strKey, iValue + "\t" + DateTime.Now.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
	}

	/// <summary>Removes the items of a list that end with the name.</summary>
	private void RemoveItems(string strKey, string strName)
	{
		List<string> listItems = new List<string>(GetItems(m_dicActive, strKey));
		// The name is the last field of both buddy and invitation items, so EndsWith with the
		// leading TAB matches whole names only: an item ending in TAB Bob is kept when Bo is
		// removed.
		listItems.RemoveAll(delegate(string strItem) { return strItem.EndsWith("\t" + strName); });
		// An emptied list stores "", which GetItems reads back as no items.
		Set(strKey, string.Join("\n", listItems.ToArray()));
	}

	private string GetProfileFile()
	{
		// The stored name becomes the file name, giving NAME.profile in the data folder.
		return Path.Combine(GetDataFolder(), Get(m_dicActive, "name") + PROFILE_EXTENSION);
	}

	/// <summary>Writes the active profile to its file (a temporary profile is not saved).</summary>
	private void Save()
	{
		// Temporary and unnamed profiles (index -1) are never written.
		if (m_iActive >= 0)
		{
			Directory.CreateDirectory(GetDataFolder());
			File.WriteAllText(GetProfileFile(), Serialize(m_dicActive));
		}
	}

	/// <summary>One "key=value" line per value; a value of several lines gives one line per item.</summary>
	private static string Serialize(Dictionary<string, string> dicData)
	{
		StringBuilder text = new StringBuilder();
		foreach (KeyValuePair<string, string> pair in dicData)
		{
			// Each item of a list value becomes its own line with the key repeated; an empty value
			// still yields one "key=" line, so the key is kept.
			foreach (string strLine in pair.Value.Split('\n'))
			{
				text.Append(pair.Key).Append('=').Append(strLine).Append('\n');
			}
		}
		return text.ToString();
	}

	/// <summary>Reads lines written by Serialize; a read key replaces the value it had before.</summary>
	private static void Parse(string strText, Dictionary<string, string> dicData)
	{
		HashSet<string> setRead = new HashSet<string>();
		// Splitting on both \r and \n with empty entries removed accepts CRLF files but drops
		// empty lines, and empty list items with them.
		foreach (string strLine in strText.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
		{
			int iSplit = strLine.IndexOf('=');
			// Splits at the first '=', so values may hold '='; a line without '=' makes Substring
			// throw.
			string strKey = strLine.Substring(0, iSplit);
			string strValue = strLine.Substring(iSplit + 1);
			// The first occurrence of a key in this call replaces any earlier value, such as a
			// NewProfile default; later ones append, so "k=a" then "k=b" gives a, a line break,
			// then b.
			dicData[strKey] = setRead.Add(strKey) ? strValue : dicData[strKey] + "\n" + strValue;
		}
	}
}
