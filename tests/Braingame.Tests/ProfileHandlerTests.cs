// Tests of WS_ProfileHandler, the profile store, used as the game scripts use it. A new handler object stands for
// a new start of the program (it reads the profile files in Awake).
using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

namespace Braingame.Tests
{
	[Collection("Engine")]
	public class ProfileHandlerTests : IDisposable
	{
		private const string GAME = "01_calc_simple_calc";
		/// <summary>
		/// Text of settings.txt before the test, or null if it did not exist; Dispose puts it back
		/// or deletes the file, so the general settings test leaves no trace.
		/// </summary>
		private readonly string m_strSettingsBefore;

		/// <summary>
		/// xUnit builds a new instance for each test, so the settings file is read again right
		/// before every test.
		/// </summary>
		public ProfileHandlerTests()
		{
			string strSettings = Path.Combine(GameRun.ProfileFolder, "settings.txt");
			m_strSettingsBefore = File.Exists(strSettings) ? File.ReadAllText(strSettings) : null;
		}

		public void Dispose()
		{
			// Only files whose names start with PHTest_ are deleted, so profiles that were there
			// before the test survive; a missing folder gives an empty array and the loop is
			// skipped.
			foreach (string strFile in Directory.Exists(GameRun.ProfileFolder) ? Directory.GetFiles(GameRun.ProfileFolder, "PHTest_*") : new string[0])
			{
				File.Delete(strFile);
			}
			string strSettings = Path.Combine(GameRun.ProfileFolder, "settings.txt");
			if (m_strSettingsBefore != null)
			{
				File.WriteAllText(strSettings, m_strSettingsBefore);
			}
			else if (File.Exists(strSettings))
			{
				File.Delete(strSettings);
			}
			// The profile folder is removed only when nothing at all is left in it.
			if (Directory.Exists(GameRun.ProfileFolder) && Directory.GetFileSystemEntries(GameRun.ProfileFolder).Length == 0)
			{
				Directory.Delete(GameRun.ProfileFolder);
			}
			// Resets process-wide state and the scene, so static settings and the handler objects
			// made by StartHandler do not carry over into the next test.
			GameRun.NewProcess();
			Scene.Clear();
		}

		/// <summary>
		/// Earlier handlers are not destroyed here; they stay in the scene until Scene.Clear in
		/// Dispose.
		/// </summary>
		private static WS_ProfileHandler StartHandler()
		{
			return new GameObject("WS_ProfileHandler").AddComponent<WS_ProfileHandler>();
		}

		[Fact]
		public void CreatedProfile_KeepsUserDataInItsFile_DeletingByIndexRemovesAll()
		{
			WS_ProfileHandler handler = StartHandler();
			// Profiles that already exist are counted first, so the checks below are relative to
			// them.
			int iOthers = handler.GetProfileQuantity();
			handler.CreateProfile("PHTest_Player");
			Assert.Equal("PHTest_Player", handler.GetActiveProfile());
			// A new profile starts with privacy "0" and today's creation date.
			Assert.Equal("0", handler.GetUserData("privacy"));
			Assert.Equal(DateTime.Today, DateTime.Parse(handler.GetUserData("create_date")).Date);
			// A birth date exactly 30 years back, written day/month/year with the invariant
			// culture, so the age read below is 30 and birthdate_partial is its first five
			// characters, the day and the month.
			string strBirthdate = DateTime.Today.AddYears(-30).ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
			handler.SetUserData("birthdate", strBirthdate);
			handler.SetUserData("color", "2");
			handler.SetServerLoginData("anna", "pw");
			handler.CreateProfile("PHTest_Ben");
			handler.CreateProfile("PHTest_Cleo");

			// A fresh handler reads everything back from the profile files, so the checks below
			// test what was stored.
			handler = StartHandler();
			Assert.Equal(iOthers + 3, handler.GetProfileQuantity());
			handler.SetActiveProfile("PHTest_Player");
			Assert.Equal("30", handler.GetUserData("age"));
			Assert.Equal(strBirthdate.Substring(0, 5), handler.GetUserData("birthdate_partial"));
			// The value written under "color" is read back under "color_index".
			Assert.Equal("2", handler.GetUserData("color_index"));
			// A key that was never set reads as an empty string, not null.
			Assert.Equal("", handler.GetUserData("city"));
			string strUser = "";
			string strPassword = "";
			handler.GetServerLoginData(ref strUser, ref strPassword);
			Assert.Equal("anna/pw", strUser + "/" + strPassword);

			// ProfileDisplayScript deletes by index while the list shrinks
			for (int i = iOthers; i < iOthers + 3; i++)
			{
				handler.SetActiveProfile(i);
				handler.DeleteProfile();
			}
			// All three test profiles must be gone from the list and from the folder.
			Assert.Equal(iOthers, handler.GetProfileQuantity());
			Assert.False(handler.ProfileExists("PHTest_Ben"));
			Assert.Empty(Directory.GetFiles(GameRun.ProfileFolder, "PHTest_*"));
		}

		[Fact]
		public void Scores_TopScoresPaddedToThree_DailyTestSetsRankAndAvailability()
		{
			WS_ProfileHandler handler = StartHandler();
			handler.CreateProfile("PHTest_Scores");
			handler.SetScore(GAME, 800);
			handler.SetScore(GAME, 1200);
			handler.SetScore("02_calc_nearest_neighbour", 300);
			// Scores come back highest first; the top-score list is padded with a zero score up to
			// three entries.
			Assert.Equal(new[] { 1200, 800 }, Array.ConvertAll(handler.GetScores(GAME), s => s.score));
			Assert.Equal(new[] { 1200, 800, 0 }, Array.ConvertAll(handler.GetTopScores(GAME), s => s.score));
			// The last game played follows the latest SetScore, even for another game.
			Assert.Equal("02_calc_nearest_neighbour", handler.GetLastGamePlayed());

			Assert.True(handler.IsDailyAvailable());
			Assert.False(handler.DailyTestPlayed());
			Assert.Equal(0, handler.GetDailyHighscore(0).score);
			// Marking the daily test as played makes it unavailable; SetDaily stores its score.
			handler.SetDailyPlayed();
			handler.SetDaily(6500);
			Assert.False(handler.IsDailyAvailable());
			Assert.Equal(1, handler.GetDailyTestsPlayed());
			Assert.Equal(6500, handler.GetDailyScores()[0].score);
			Assert.Equal(6500, handler.GetDailyHighscore(0).score);
			// Rank and the scores still needed for the next one, as the handler derives them from
			// a single daily score of 6500.
			Assert.Equal(10, handler.GetRank());
			Assert.Equal(375, handler.GetScoresToNextRank());
		}

		[Fact]
		public void Trophies_FromCountersThresholdsAndStoredLevels_AreCounted()
		{
			WS_ProfileHandler handler = StartHandler();
			handler.CreateProfile("PHTest_Trophies");
			handler.IncWonDuels();
			handler.IncWonDuels();
			Assert.Equal(0, handler.getAchievedGameTrophy(TrophyRoomScript.SOCIAL_WON_DUELS));
			handler.IncWonDuels();
			// Two won duels give no trophy; the third gives level 1.
			Assert.Equal(1, handler.getAchievedGameTrophy(TrophyRoomScript.SOCIAL_WON_DUELS));
			// A daily score of exactly the silver fitness threshold yields level 2.
			handler.SetDaily(WS_TrophyRoom.FITNESS_SILVER);
			Assert.Equal(2, handler.getAchievedGameTrophy(TrophyRoomScript.ACHIEVEMENT_FITNESS_RANK));
			handler.setAchievedGameTrophy(GAME, 3);
			Assert.Equal(3, handler.getAchievedGameTrophy(GAME));
			// Six matches the sum of the three levels, 1 + 2 + 3.
			Assert.Equal(6, handler.GetTrophyCount());
			Assert.Equal(DateTime.Today, handler.GetTrophyDates(3)[0].Date);
			// The duel trophy comes from a counter, so no date is stored for level 1 and the list
			// is empty.
			Assert.Empty(handler.GetTrophyDates(1));
		}

		[Fact]
		public void Buddy_PublicProfileOfOnePlayer_IsReadAsBuddyByAnother()
		{
			WS_ProfileHandler handler = StartHandler();
			handler.CreateProfile("PHTest_Buddy");
			handler.SetUserData("city", "Graz");
			handler.SetScore(GAME, 1700);
			handler.SetServerLoginData("buddy", "secret");
			sbyte[] data = handler.GetPublicProfileBin();
			// The sbyte[] is reinterpreted as byte[] through an Array cast, which the runtime
			// allows, so the bytes can be decoded and searched for the password.
			Assert.DoesNotContain("secret", Encoding.UTF8.GetString((byte[])(Array)data));

			// Creating the second profile makes it the active one, which then receives the buddy.
			handler.CreateProfile("PHTest_Me");
			handler.BuddyListInvitationReceived("buddy", 3);
			handler.BuddyInvitationAccepted("buddy", "u7");
			handler.UpdateBuddyProfile("buddy", data);
			// Accepting the invitation removes it from the pending count and stores the buddy's
			// user id.
			Assert.Equal(0, handler.GetBuddyListInvitationCount());
			Assert.Equal("u7", handler.GetBuddyUserId(handler.GetBuddyName(0)));
			handler.SetActiveBuddyProfile("buddy");
			Assert.Equal("Graz", handler.GetBuddyData("city"));
			Assert.Equal(1700, handler.GetBuddyTopScores(GAME)[0].score);
			handler.BuddyDeleted("buddy");
			// A buddy that is no longer known gives an empty user id.
			Assert.Equal("", handler.GetBuddyUserId("buddy"));
		}

		[Fact]
		public void GeneralSettings_WrittenToFile_AreReadBackAtTheNextStart()
		{
			// General settings are static, so no handler object is needed; NewProcess clears them
			// from memory, so the reads below must come from settings.txt.
			WS_ProfileHandler.StoreGeneralSetting("quality", "good");
			WS_ProfileHandler.StoreGeneralSetting("sound", "off");
			WS_ProfileHandler.WriteGeneralSettingsToFile();
			GameRun.NewProcess();
			Assert.Equal("good", WS_ProfileHandler.GetGeneralSetting("quality"));
			Assert.Equal("off", WS_ProfileHandler.GetGeneralSetting("sound"));
			Assert.Equal("", WS_ProfileHandler.GetGeneralSetting("unknown"));
		}
	}
}
