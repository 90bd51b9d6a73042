// The statistics, the trophy room and the awareness and player data questions, played from the program's start
// (GameRun). The demo build deletes every profile when the profile screen is set up and its Start button creates a
// new "Player"; the games it has played are stored through WS_ProfileHandler as GameMgr and ResultScreenScript
// store them (with the statistics they have PlayerStatistics compute then; playing them is MiniGameTests' part).
// The menu's thought bubbles lead to the statistics and the trophy room. The questions are asked after their intro
// events, which the idle screen starts when WS_ControlCenter scheduled them at login (for a player who came back
// on another day).
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Braingame.Tests
{
	[Collection("Engine")]
	public class StatisticsJobTests : IDisposable
	{
		private const string RPS = "01_logic_rock_paper_scissors";
		private const string CALC = "01_calc_simple_calc";


		public void Dispose()
		{
			GameRun.DeleteProfiles();
			Scene.Clear();
		}

		/// <summary>Logs in; then a game of Rock, Paper, Scissors (silver trophy) and a daily test are stored.</summary>
		private static WS_ProfileHandler LogInWithPlayedGames()
		{
			GameRun.Start();
			GameRun.Play("click ProfileCreationButton", "wait 1");
			WS_ProfileHandler handler = GameRun.Find<WS_ProfileHandler>("WS_ProfileHandler");
			PlayerStatistics statistics = GameRun.Find<PlayerStatistics>("PlayerStatisticsLogic");
			handler.SetScore(RPS, 1600);
			handler.setAchievedGameTrophy(RPS, 2);
			statistics.SetStatisticScores(RPS);
			handler.SetDailyPlayed();
			handler.SetDaily(1300);
			statistics.SetStatisticScores("DAILY");
			return handler;
		}

		[Fact]
		public void Statistics_OpenedFromTheGamesList_ShowTheStoredScoresInEachMode()
		{
			LogInWithPlayedGames();
			string strOverview = GameRun.Play("click EnterStatisticScreen", "wait 1", "look");
			string strCapacity = GameRun.Play("click ModeButton 0", "click Capacity_Alltime", "click Capacity_Current", "look");
			string strDevelopment = GameRun.Play("click BackButton", "click ModeButton 1", "click PeriodButton 2", "look");
			string strCalendar = GameRun.Play("click BackButton", "click ModeButton 2", "look");
			string strLastMonth = GameRun.Play("click MonthButton 0", "look");
			string strLeft = GameRun.Play("click BackButton", "click BG_Quit", "wait 1");

			Assert.DoesNotContain("ERROR", strOverview + strCapacity + strDevelopment + strCalendar + strLastMonth + strLeft);
			Assert.Contains("text: Player Statistics", strOverview);
			Assert.Contains("text: 1300", strOverview);
			Assert.Contains("button: Capacity_Alltime", strCapacity);
			Assert.Contains("text: All Time", strDevelopment);
			Assert.Contains(HelperFunctions.GetLocalization().GetLocalized("Month" + DateTime.Now.Month) + "  " + DateTime.Now.Year, strCalendar);
			Assert.Contains("calendar_day_played", strCalendar);
			Assert.Contains("trophy_silver", strCalendar);
			Assert.DoesNotContain("calendar_day_played", strLastMonth);
			Assert.Equal(WS_STATE.WS_DISPLAY_CAT, GameRun.State());
		}

		/// <summary>
		/// City typed (editable once its player data question was asked), privacy switched on the player data screen;
		/// colour and country on their change screens (the 17th country, shown once the list has scrolled down 9 lines).
		/// </summary>
		[Fact]
		public void PlayerData_ChangedInTheStatistics_AreStoredAndShown()
		{
			WS_ProfileHandler handler = LogInWithPlayedGames();
			handler.SetPlayerDataQuestionAsked("city");
			GameRun.Play("click EnterStatisticScreen", "wait 1", "click ModeButton 3");
			GameRun.Play("click playerData city", "type berlin", "key Return", "click playerData status", "click BackButton");
			Assert.Equal("Berlin", handler.GetUserData("city"));
			Assert.Equal("1", handler.GetUserData("privacy"));

			GameRun.Play("click ModeButton 3", "click player_data_change_colour", "wait 1", "click color_change 2", "wait 1");
			GameRun.Play("click player_data_change_country", "wait 1", "click drop_down");
			for (int i = 0; i < 9; ++i)
			{
				GameRun.Play("click scroll down");
			}
			string strShown = GameRun.Play("click entrys 16", "click country_change_ok", "wait 1", "look");

			Assert.Equal("2", handler.GetUserData("color_index"));
			Assert.Equal("country_Germany", handler.GetUserData("country_ident"));
			Assert.Contains("text: " + handler.GetUserData("color"), strShown);
			Assert.Contains("text: Germany", strShown);
			Assert.DoesNotContain("entrys", strShown);
			Assert.DoesNotContain("ERROR", strShown);
			Assert.Contains("text: Berlin", strShown);
		}

		/// <summary>A scroll button moves the country list's slider one line on over its scroll animation, not at once.</summary>
		[Fact]
		public void CountryList_ScrollDown_MovesTheSliderOverItsAnimation()
		{
			LogInWithPlayedGames();
			GameRun.Play("click EnterStatisticScreen", "wait 1", "click ModeButton 3", "click player_data_change_country", "wait 1", "click drop_down");
			DropdownScript dropdown = GameRun.Find<DropdownScript>("ProfileRoot/ChangeCountryPlane/DropDown");
			Transform slider = dropdown.m_Sliderbar.GetTransform();
			float fTop = slider.position.y;

			dropdown.ButtonDown("scroll", "down");
			GameRun.Play("wait 0.05");
			float fAfterFrame = slider.position.y;
			GameRun.Play("wait 1");

			Assert.InRange(fAfterFrame, slider.position.y + 0.01f, fTop - 0.01f);
		}

		[Fact]
		public void TrophyRoom_ShowsTheTrophiesTheScoresAndCountersEarned()
		{
			WS_ProfileHandler handler = LogInWithPlayedGames();
			for (int i = 0; i < WS_TrophyRoom.DUELS_BRONZE; ++i)
			{
				handler.IncWonDuels();
			}
			string strOverview = GameRun.Play("click EnterTrophyRoom", "wait 1", "look");
			string strLogic = GameRun.Play("click CategoryButton 0", "look");
			string strSocial = GameRun.Play("click BackButton", "click CategoryButton 5", "look");
			GameRun.Play("click BackButton", "click BackButton", "wait 1");

			Assert.Contains("text: 3 trophies won", strOverview);
			Assert.Contains("text: Trophies - Logic", strLogic);
			Assert.Contains("text: 2 Trophies", strLogic);
			Assert.Contains("trophy_silver", strLogic);
			Assert.Contains("text: 1 Trophies", strSocial);
			Assert.DoesNotContain("trophy_silver", strSocial);
			Assert.Equal(WS_STATE.WS_DISPLAY_CAT, GameRun.State());
		}

		/// <summary>All questions but the third answered right before: it is the one asked; its right answer is stored.</summary>
		[Fact]
		public void AwarenessQuestion_AskedAfterItsIntro_StoresTheAnswer()
		{
			WS_ProfileHandler handler = LogInWithPlayedGames();
			for (int i = 1; i <= 20; ++i)
			{
				handler.AwarenessQuestionAsked(i, i != 3);
			}
			GameRun.Find<WS_ControlCenter>("WS_ControlCenter").m_EventMgr.TriggerEvent("Awareness_Intro");
			string strAsked = GameRun.Play("wait 1", "look");
			PlayerAwarenessScript awareness = GameRun.Find<PlayerAwarenessScript>("PlayerAwarenessRoot");
			int iRight = Array.FindIndex(awareness.m_AnswerButtons, delegate(ButtonScript b) { return b.m_TexIcon == awareness.m_TexturesProfBooksCorrect[2]; });
			string strAnswered = GameRun.Play("click answer " + iRight, "wait 1", "look");

			Assert.Equal(2, awareness.GetAwarenessQuestionIndex());
			Assert.Contains("button: answer 3", strAsked);
			Assert.Empty(handler.GetPossibleAwarenessQuestions());
			Assert.Equal(3, handler.getAchievedGameTrophy(TrophyRoomScript.ACHIEVEMENT_AWARENESS_QUESTIONS));
			Assert.DoesNotContain("button: answer", strAnswered);
			Assert.NotEqual(WS_STATE.WS_FEEDBACK, GameRun.State());
		}

		/// <summary>Only the strongest category is left and all four are equally strong: the first, logic, is the right answer.</summary>
		[Fact]
		public void AwarenessQuestion_StrongestCategoryOfEqualOnes_IsAskedWithLogicRight()
		{
			WS_ProfileHandler handler = LogInWithPlayedGames();
			for (int i = 1; i <= 20; ++i)
			{
				handler.AwarenessQuestionAsked(i, i != 13);
			}
			handler.SetCapacityStats(new int[] { 200, 200, 200, 200 }, new int[] { 200, 200, 200, 200 });
			GameRun.Find<WS_ControlCenter>("WS_ControlCenter").m_EventMgr.TriggerEvent("Awareness_Intro");
			string strAsked = GameRun.Play("wait 1", "look");
			PlayerAwarenessScript awareness = GameRun.Find<PlayerAwarenessScript>("PlayerAwarenessRoot");

			Assert.Equal(12, awareness.GetAwarenessQuestionIndex());
			Assert.Contains("button: answer 3", strAsked);
			Assert.Contains(awareness.m_AnswerButtons, delegate(ButtonScript b) { return b.m_TexIcon == awareness.m_TexturesCategories[0]; });
		}

		/// <summary>The first question asks for the country (chosen from the list), the next for the city (typed).</summary>
		[Fact]
		public void PlayerDataQuestions_AskedAfterTheirIntro_StoreTheAnswers()
		{
			WS_ProfileHandler handler = LogInWithPlayedGames();
			WS_EventMgr events = GameRun.Find<WS_ControlCenter>("WS_ControlCenter").m_EventMgr;
			events.TriggerEvent("PlayerData_Intro");
			string strCountry = GameRun.Play("wait 1", "look", "click country ok", "wait 1");
			events.TriggerEvent("PlayerData_Intro");
			string strCity = GameRun.Play("wait 1", "look", "type bonn", "key Return", "wait 1");

			Assert.Contains("button: country ok", strCountry);
			Assert.Contains("button: city ok", strCity);
			Assert.Equal("country_Albania", handler.GetUserData("country_ident"));
			Assert.Equal("Bonn", handler.GetUserData("city"));
			Assert.Equal("color", handler.CheckPlayerDataQuestionAvailable());
			Assert.Equal(DateTime.Today, handler.GetLastPlayerDataQuestionAsked().Date);
			Assert.Equal(WS_STATE.WS_IDLE, GameRun.State());
		}

		/// <summary>
		/// SetStatisticScores: the development lists keep the best score of a day (last 7 days, weeks, all time; -1 for
		/// none); the capacity of a category is the average over all its games of their best (all time) or first score.
		/// </summary>
		[Fact]
		public void StatisticScores_DayBestForDevelopment_CategoryAverageForCapacity()
		{
			GameRun.Start();
			GameRun.Play("click ProfileCreationButton", "wait 1");
			WS_ProfileHandler handler = GameRun.Find<WS_ProfileHandler>("WS_ProfileHandler");
			PlayerStatistics statistics = GameRun.Find<PlayerStatistics>("PlayerStatisticsLogic");
			GameSetupDisplay games = GameRun.Find<GameSetupDisplay>("GamesListLogic");
			handler.SetScore(RPS, 800);
			handler.SetScore(RPS, 1200);
			handler.SetScore(CALC, 900);

			statistics.SetStatisticScores(RPS);

			Assert.Equal(new int[] { 1200, -1, -1, -1, -1, -1, -1 }, handler.GetGameStatsLast7Days(RPS));
			Assert.Equal(new int[] { 1200, -1, -1, -1 }, handler.GetGameStatsLast4Weeks(RPS));
			Assert.Equal(1200, handler.GetGameStatsAlltime(RPS)[0]);
			Assert.Equal(1200 / games.m_Categories[0].m_strGameIdentsList.Count, handler.GetCapacityStatsAlltime()[0]);
			Assert.Equal(900 / games.m_Categories[2].m_strGameIdentsList.Count, handler.GetCapacityStatsCurrent()[1]);
			Assert.Equal(0, handler.GetCapacityStatsCurrent()[2]);
		}
	}
}
