// Tests of the game's helpers as the games use them: gameplay parameters and texts read from the files shipped
// beside the program, and random numbers (the number pad answering simple_calc: MiniGameTests).
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

namespace Braingame.Tests
{
	/// <summary>
	/// xUnit makes a new instance for each test and disposes it afterwards, so Scene.Clear runs
	/// after every test here, failed or passed.
	/// </summary>
	[Collection("Engine")]
	public class GameHelpersTests : IDisposable
	{
		private const string SIMPLE_CALC = "01_calc_simple_calc";

		public void Dispose()
		{
			Scene.Clear();
		}

		[Fact]
		public void GameplayParams_OfTheFourGames_ExistForEveryDifficultyArea()
		{
			// Each row is a game ident followed by the integer parameters it must have.
			string[][] games =
			{
				new string[] { SIMPLE_CALC, "Operation", "MinValue", "MaxValue", "MaxResult", "MinPointOperator", "MaxPointOperator", "MaxPointResult" },
				new string[] { "01_logic_rock_paper_scissors", "lose", "draw", "win", "win_winner", "win_loser", "lose_winner", "lose_loser", "lose_all", "win_all" },
				new string[] { "03_mem_picture_sequence", "btn_seq_length", "double_count", "triple_count", "disp_seq_length" },
				new string[] { "05_vis_point_of_view", "objects", "angles" }
			};
			// en-AU reads a period as the decimal point, so the two timing values parse the same
			// on any machine culture.
			CultureInfo culture = new CultureInfo("en-AU");
			foreach (string[] game in games)
			{
				// Difficulty areas 0 to 5, six per game.
				for (int iDA = 0; iDA <= 5; iDA++)
				{
					Assert.True(Convert.ToDouble(HelperFunctions.GetGameplayParam(game[0], iDA, "curve_start"), culture) > 0);
					Assert.True(Convert.ToDouble(HelperFunctions.GetGameplayParam(game[0], iDA, "timer_duration"), culture) > 0);
					for (int i = 1; i < game.Length; i++)
					{
						Assert.True(Convert.ToInt32(HelperFunctions.GetGameplayParam(game[0], iDA, game[i])) >= 0, game[0] + " " + iDA + " " + game[i]);
					}
				}
			}
			Assert.Equal("4", HelperFunctions.GetGameplayParam("05_vis_point_of_view", 2, "angles"));
			// A parameter that a game lacks comes back as an empty string, not an error.
			Assert.Equal("", HelperFunctions.GetGameplayParam(SIMPLE_CALC, 1, "angles"));
		}

		[Fact]
		public void Localization_ReadsGenericAndGameTexts_FromTheShippedFiles()
		{
			Localization loca = new Localization();
			Assert.Equal("+", loca.GetLocalized("gs_op_add"));
			Assert.Equal("[games_solved] / [games_quantity]", loca.GetLocalized("gs_games_solved"));
			foreach (string strGame in new string[] { SIMPLE_CALC, "01_logic_rock_paper_scissors", "03_mem_picture_sequence", "05_vis_point_of_view" })
			{
				Assert.NotEqual("", loca.GetLocalized("title", strGame));
				// Each game has a description under its own ident and a tooltip form of it under
				// "Tooltip".
				Assert.NotEqual("", loca.GetLocalized("desc_" + strGame, strGame));
				Assert.NotEqual("", loca.GetLocalized("desc_" + strGame, "Tooltip"));
			}
			Assert.Equal("Beat the winner!", loca.GetLocalized("win_win", "01_logic_rock_paper_scissors"));
			Assert.Equal("", loca.GetLocalized("no_such_text"));
		}

		[Fact]
		public void RandomNumber_StaysBelowTheExclusiveMax_ShuffleKeepsTheEntries()
		{
			bool[] bSeen = new bool[3];
			// 300 draws from 0 to 2 must hit each value; the chance one is missed is about 3 ×
			// (2/3)^300, far below anything a test run would meet.
			for (int i = 0; i < 300; i++)
			{
				int iNumber = HelperFunctions.GetRandomNumber(0, 3);
				Assert.InRange(iNumber, 0, 2);
				bSeen[iNumber] = true;
			}
			Assert.All(bSeen, Assert.True);

			int[] iCategories = { 0, 1, 2, 3 };
			HelperFunctions.ShuffleArray(ref iCategories);
			// Sorting after the shuffle compares the entries while ignoring their new order.
			Array.Sort(iCategories);
			Assert.Equal(new int[] { 0, 1, 2, 3 }, iCategories);
		}
	}
}
