// The game chains played from the program's start (GameRun): the brain workout (one unlocked game of each of the
// four training categories, then their results together) and the daily test (four of the six daily games, offered
// once a day). A new profile of this demo build has only its four games unlocked (WS_ProfileHandler.DEMO_GAMES);
// the daily games are not part of it, so the daily test is followed up to its first game.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Braingame.Tests
{
	[Collection("Engine")]
	public class ChainTests
	{
		/// <summary>A new profile at the idle screen: the buddy list left at once, the whitespace tutorial closed.</summary>
		private static string StartAtTheIdleScreen()
		{
			GameRun.Start();
			GameRun.Play("click ProfileCreationButton", "wait 1", "click EnterBuddyList", "wait 2", "click text_input cancel", "wait 2");
			return GameRun.Play("click ForwardButton", "click CloseButton", "wait 1", "look");
		}

		[Fact]
		public void BrainWorkout_PlaysTheUnlockedGameOfEachCategory_ThenShowsTheirScoresTogether()
		{
			GameRun.Start();
			string strLook = GameRun.Play("click ProfileCreationButton", "click ModeButton 0", "wait 1", "look");
			List<string> listPlayed = new List<string>();
			// At most 1000 commands, so a chain that never reaches its final results stops here
			// and fails the asserts below instead of hanging.
			for (int iStep = 0; iStep < 1000 && !strLook.Contains("text: Final Results"); iStep++)
			{
				// Read before each command, so every game of the chain is noted once, in the order
				// it first came up.
				string strGame = GameRun.Find<WS_GameSetup>("WS_GameSetup").GetCurrentGameIdent();
				if (!listPlayed.Contains(strGame))
				{
					listPlayed.Add(strGame);
				}
				strLook = GameRun.Play(AnyAnswer(strLook), "look");
			}
			// one game of each category, each scored once; the final results list them in the order played
			Assert.Equal(new[] { "01_calc_simple_calc", "01_logic_rock_paper_scissors", "03_mem_picture_sequence", "05_vis_point_of_view" }, Sorted(listPlayed));
			WS_ProfileHandler profile = GameRun.Find<WS_ProfileHandler>("WS_ProfileHandler");
			List<string> listExpected = new List<string> { "Final Results" };
			listExpected.AddRange(listPlayed.ConvertAll(delegate (string s) { return HelperFunctions.GetLocalization().GetLocalized("title", s); }));
			// Index 0 is this run's score: the assert below proves each game has exactly one.
			listExpected.AddRange(listPlayed.ConvertAll(delegate (string s) { return profile.GetScores(s)[0].score.ToString(); }));
			Assert.Equal(listExpected, GameRun.Texts(strLook, "ResultScreenRoot:"));
			Assert.All(listPlayed, delegate (string s) { Assert.Single(profile.GetScores(s)); });
			// Continue after the final results leads back to the mode selection.
			Assert.Contains("button: ModeButton 0", GameRun.Play("click ContinueButton", "wait 1", "look"));
		}

		[Fact]
		public void DailyTest_FirstTimeFromTheIdleScreen_AfterItsIntro_StartsFourDifferentDailyGames()
		{
			Assert.Contains("button: EnterDailyTest", StartAtTheIdleScreen());

			string strTutorial = GameRun.Play("click EnterDailyTest", "wait 1", "look");
			WS_GamesChainScript chain = GameRun.Find<WS_GamesChainScript>("WS_GamesChainScript");
			List<string> listDaily = GameConfigContainer.ReadGameIdents("cat_daily");
			string[] astrChain = new string[4];
			for (int i = 0; i < 4; i++)
			{
				astrChain[i] = chain.GetGameIdent(i);
				Assert.Contains(astrChain[i], listDaily);
				Assert.Equal("cat_daily", chain.GetCatString(i));
			}
			string strCountdown = GameRun.Play("click CloseButton", "look");
			string strLoad = GameRun.Play("wait 3");

			// the intro's end (LeaveFirstDailyEvent) started the test; its first game's tutorial, then its countdown
			Assert.Equal(WS_STATE.WS_DAILY_TEST, GameRun.State());
			// Four distinct idents: no daily game is offered twice in one test.
			Assert.Equal(4, new HashSet<string>(astrChain).Count);
			Assert.Equal(0, chain.GetIndex());
			Assert.Contains("button: CloseButton", strTutorial);
			Assert.Contains("text: " + HelperFunctions.GetLocalization().GetLocalized("title", astrChain[0]), strCountdown);
			// the daily games are not part of this demo build
			Assert.Contains("Level '" + astrChain[0] + "' couldn't be loaded", strLoad);
		}

		[Fact]
		public void DailyTest_OfferedOnlyWhileNoneWasDoneToday()
		{
			StartAtTheIdleScreen();
			// the idle screen's bubbles come again when the quit menu is closed
			string strBefore = GameRun.Play("gui whitespace_power_button", "click QuitMenuButton Close", "wait 1", "look");
			// as the daily test's result screen stores a test (its games are not in this build)
			GameRun.Find<WS_ProfileHandler>("WS_ProfileHandler").SetDailyPlayed();
			string strAfter = GameRun.Play("gui whitespace_power_button", "click QuitMenuButton Close", "wait 1", "look");

			Assert.Contains("button: EnterDailyTest", strBefore);
			Assert.Contains("button: EnterCategorylist", strAfter);
			Assert.DoesNotContain("button: EnterDailyTest", strAfter);
		}

		/// <summary>One console command that moves a game on: the tutorial closed, any answer given, or time.</summary>
		private static string AnyAnswer(string strLook)
		{
			// The first button found wins, so the tutorial is closed before any answer is tried;
			// the trailing spaces match any suffix, such as "Choice rock".
			foreach (string strButton in new[] { "CloseButton", "ContinueButton", "Numpad 0", "Choice ", "Direction ", "Picture " })
			{
				int iAt = strLook.IndexOf("button: " + strButton);
				if (iAt >= 0)
				{
					// Skips the 8 characters of "button: " and keeps the rest of that line:
					// "button: Choice rock" gives "click Choice rock".
					return "click " + strLook.Substring(iAt + 8).Split('\r', '\n')[0].Trim();
				}
			}
			// No known button: let game time run, for timed parts such as countdowns.
			return "wait 0.3";
		}

		private static string[] Sorted(List<string> list)
		{
			string[] astr = list.ToArray();
			Array.Sort(astr, StringComparer.Ordinal);
			return astr;
		}
	}
}
