using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Braingame.Tests
{
	/// <summary>
	/// The four mini games, each played by a new profile from the games list: first-play tutorial, countdown, every
	/// task answered on the console from what the screen shows (the first one wrong on purpose), result screen,
	/// and the stored score in the game's highscores. Plus the scoring and difficulty rules of GameLogicBase.
	/// </summary>
	[Collection("Engine")]
	public class MiniGameTests
	{
		private static readonly string[] s_astrSymbols = { "rock", "paper", "scissors" };
		/// <summary>
		/// The order matters: Choice's abMeets tests each condition at the same index as here.
		/// </summary>
		private static readonly string[] s_astrConditions = { "Lose against the symbol!", "Draw with the symbol!", "Beat the symbol!", "Beat the winner!", "Beat the loser!", "Lose against the winner!", "Lose against the loser!", "Beat neither symbol!", "Lose against neither symbol!" };

		[Fact]
		public void SimpleCalc_EquationsAnsweredOnTheNumpad()
		{
			string strLook = OpenGame("4", "0", "0 / 35");
			for (int iTask = 0; iTask < 35; iTask++)
			{
				string strResult = CurrentResult(strLook).ToString();
				if (iTask == 0)
				{
					// a wrong first digit: wrong at once, or when the numpad's time for the next digit is up
					GameRun.Play("click Numpad " + (strResult[0] - '0' + 1) % 10, "wait 2");
					// The first task gets no further digits, so it stays wrong.
					strResult = "";
				}
				foreach (char c in strResult)
				{
					GameRun.Play("click Numpad " + c);
				}
				strLook = GameRun.Play("look");
			}
			AssertScoredAndListed(strLook, "4", "0");
		}

		[Fact]
		public void RockPaperScissors_ChoicesMeetTheShownCondition()
		{
			string strLook = OpenGame("2", "0", "0 / 22");
			for (int iTask = 0; iTask < 22; iTask++)
			{
				// From the second task on, answers meet the condition; the first deliberately does
				// not.
				strLook = GameRun.Play("click Choice " + s_astrSymbols[Choice(strLook, iTask > 0)], "wait 1", "look");
			}
			AssertScoredAndListed(strLook, "2", "0");

			// played again: no tutorial; it starts one difficulty area below the highest one reached (5)
			strLook = GameRun.Play("click BackButton", "click GameButton 0", "look", "wait 3");
			Assert.DoesNotContain("button: CloseButton", strLook);
			Assert.Contains("picture: Number 3", strLook);
			Assert.Contains("Setting start difficulty to 4", strLook);
		}

		[Fact]
		public void PictureSequence_ShownPicturesRepeatedWithTheirButtons()
		{
			string strLook = OpenGame("3", "2", "0 / 9");
			for (int iTask = 0; iTask < 9; iTask++)
			{
				List<string> listShown = new List<string>();
				// Waits at most 40 quarter-seconds (10 s) for the answer buttons. The longest list
				// of shown pictures is kept, so pictures hidden again are not lost.
				for (int iWait = 0; iWait < 40 && !strLook.Contains("button: Picture"); iWait++)
				{
					MatchCollection shown = Regex.Matches(strLook, @"picture: PictureIcon\(Clone\) (\w+)");
					if (shown.Count > listShown.Count)
					{
						listShown.Clear();
						foreach (Match m in shown)
						{
							listShown.Add(m.Groups[1].Value);
						}
					}
					strLook = GameRun.Play("wait 0.25", "look");
				}
				Assert.NotEmpty(listShown);
				Dictionary<string, string> dicButtons = new Dictionary<string, string>();
				foreach (Match m in Regex.Matches(strLook, @"button: Picture (\d+)\s+picture: m_IconPlane (\w+)"))
				{
					// Maps each picture to the number of the button showing it.
					dicButtons[m.Groups[2].Value] = m.Groups[1].Value;
				}
				if (iTask == 0)
				{
					// For the first task a single picture other than the first one shown, so the
					// answer is wrong.
					listShown = new List<string> { FirstOther(dicButtons.Keys, listShown[0]) };
				}
				foreach (string strPicture in listShown)
				{
					GameRun.Play("click Picture " + dicButtons[strPicture]);
				}
				strLook = GameRun.Play("wait 1", "look");
			}
			AssertScoredAndListed(strLook, "3", "2");
		}

		[Fact]
		public void PointOfView_DirectionFoundFromTheMapAndThePanorama()
		{
			string strLook = OpenGame("5", "4", "0 / 20");
			for (int iTask = 0; iTask < 20; iTask++)
			{
				strLook = GameRun.Play("click Direction " + Direction(strLook, iTask > 0), "wait 1", "look");
			}
			AssertScoredAndListed(strLook, "5", "4");
		}

		[Fact]
		public void Scoring_PointsPerDifficultyTimeBonusAndPenalty_DifficultyFollowsStreaksAndMistakes()
		{
			GameRun.Start();
			// 7 tasks, difficulty area 2.
			simple_calc logic = NewGameLogic(7, 2);
			bool[] abAnswers = { true, true, true, false, true, true };
			// Three right raise area 2 to 3; the mistake drops it back to 2; two more right raise
			// it to 3 again.
			int[] aiDifficulties = { 2, 2, 3, 2, 2, 3 };
			for (int i = 0; i < abAnswers.Length; i++)
			{
				logic.ChallengeCompleted(abAnswers[i], true);
				Assert.Equal(aiDifficulties[i], logic.GetDifficulty());
			}
			// 5 right at DA 2 (60 each, answered at once: full time bonus), 1 wrong (25); x 14 / 7 tasks
			Assert.Equal(new[] { 5, 1, 600, 600, 50, 1150 }, Score(logic, "iCorrectTasks", "iFailedTasks", "iCorrectTaskPoints", "iTimeBonus", "iFailedTaskPenalty", "iTotalScore"));
			Assert.Equal(3, logic.m_iHighestDA);

			simple_calc lowest = NewGameLogic(14, 1);
			lowest.ChallengeCompleted(false, true);
			// A mistake at area 1 leaves the area at 1, and a score made only of a penalty totals
			// 0, not below.
			Assert.Equal(1, lowest.GetDifficulty());
			Assert.Equal(new[] { 0 }, Score(lowest, "iTotalScore"));
		}

		/// <summary>GameLogicBase.RetrieveHighscore's score data (bg_ScoreData is also in the firstpass assembly, so read by name).</summary>
		private static int[] Score(GameLogicBase logic, params string[] astrFields)
		{
			object[] aArgs = { null };
			// Invoke writes the out parameter back into aArgs[0].
			typeof(GameLogicBase).GetMethod("RetrieveHighscore").Invoke(logic, aArgs);
			return Array.ConvertAll(astrFields, delegate (string s) { return (int)aArgs[0].GetType().GetField(s).GetValue(aArgs[0]); });
		}

		/// <summary>A game logic of the running program with its manager, at a difficulty area, not started.</summary>
		private static simple_calc NewGameLogic(int iQuantity, int iDifficulty)
		{
			GameObject go = new GameObject("Rules");
			GameMgr gameMgr = go.AddComponent<GameMgr>();
			simple_calc logic = go.AddComponent<simple_calc>();
			gameMgr.m_iQuantity = iQuantity;
			logic.SetGameMgr(gameMgr);
			// The same area is passed for both arguments.
			logic.SetDifficulty(iDifficulty, iDifficulty);
			logic.SetGameIdent("01_calc_simple_calc");
			return logic;
		}

		/// <summary>Boots, creates a profile, opens the game from its category, closes the tutorial of the first play and waits out the countdown.</summary>
		private static string OpenGame(string strCategory, string strGame, string strProgress)
		{
			GameRun.Start();
			string strLook = GameRun.Play("click ProfileCreationButton", "click ModeButton " + strCategory, "click GameButton " + strGame, "look");
			Assert.Contains("button: CloseButton", strLook);
			Assert.Contains("picture: Number 3", GameRun.Play("click CloseButton", "look"));
			strLook = GameRun.Play("wait 3", "look");
			Assert.Contains("text: " + strProgress, strLook);
			return strLook;
		}

		/// <summary>The result screen shows right and wrong answers and the total, which the game's highscores then list.</summary>
		private static void AssertScoredAndListed(string strLook, string strCategory, string strGame)
		{
			List<string> listResults = GameRun.Texts(strLook, "ResultScreenRoot:");
			// Game Results, game, category, right answers, points, wrong answers, penalty, time, time bonus, total
			Assert.True(int.Parse(listResults[3]) > 0 && int.Parse(listResults[5]) > 0 && int.Parse(listResults[9]) > 0, string.Join(" | ", listResults.ToArray()));
			string strList = GameRun.Play("click ContinueButton", "click ModeButton " + strCategory, "click HighScore " + strGame, "look");
			// Searches only after "Best Scores", so the total cannot match a text elsewhere on the
			// screen.
			Assert.Contains("text: " + listResults[9], strList.Substring(strList.IndexOf("text: Best Scores")));
		}

		/// <summary>simple_calc: the result of the first equation that has none yet.</summary>
		private static int CurrentResult(string strLook)
		{
			// The negative lookahead skips equations whose next line already holds a result or X,
			// so the first unanswered one is taken.
			Match m = Regex.Match(strLook, @"text: (\d+) (\S) (\d+) =\r?\n(?!  text: (\d+|X)\r?\n)");
			int a = int.Parse(m.Groups[1].Value), b = int.Parse(m.Groups[3].Value);
			switch (m.Groups[2].Value)
			{
				case "+": return a + b;
				case "-": return a - b;
				case "x": return a * b;
				// Any other operator counts as division; C# int division truncates.
				default: return a / b;
			}
		}

		/// <summary>Rock, paper, scissors: the symbol (0..2) that meets the shown condition, or one that does not.</summary>
		private static int Choice(string strLook, bool bCorrect)
		{
			int iLeft = Array.IndexOf(s_astrSymbols, Regex.Match(strLook, @"picture: m_plane1 (\w+)").Groups[1].Value);
			Match right = Regex.Match(strLook, @"picture: m_plane2 (\w+)");
			// With a single symbol shown, left and right are the same, so winner and loser are
			// both that symbol.
			int iRight = right.Success ? Array.IndexOf(s_astrSymbols, right.Groups[1].Value) : iLeft;
			int iWinner = Beats(iLeft, iRight) ? iLeft : iRight;
			int iLoser = iWinner == iLeft ? iRight : iLeft;
			int iCondition = Array.FindIndex(s_astrConditions, delegate (string s) { return strLook.Contains("text: " + s); });
			for (int i = 0; i < 3; i++)
			{
				bool[] abMeets = { Beats(iLeft, i), i == iLeft, Beats(i, iLeft), Beats(i, iWinner), Beats(i, iLoser), Beats(iWinner, i), Beats(iLoser, i), !Beats(i, iLeft) && !Beats(i, iRight), !Beats(iLeft, i) && !Beats(iRight, i) };
				// The first symbol whose result matches the wish: meeting the condition for a
				// right answer, missing it for a wrong one. If none fits, the exception carries
				// the screen.
				if (abMeets[iCondition] == bCorrect)
				{
					return i;
				}
			}
			throw new InvalidOperationException(strLook);
		}

		private static bool Beats(int a, int b)
		{
			// With rock 0, paper 1, scissors 2: rock beats scissors (0+2=2), paper beats rock
			// (3%3=0), scissors beats paper (4%3=1).
			return (a + 2) % 3 == b;
		}

		/// <summary>Point of view: a shown direction button whose side of the map puts each landmark on the side of the
		/// panorama where it is seen (or one that does not).</summary>
		private static int Direction(string strLook, bool bCorrect)
		{
			Dictionary<string, float> dicPanorama = View(strLook, "PanoramaCam", 0);
			Dictionary<string, float> dicEast = View(strLook, "BirdCam", 0), dicNorth = View(strLook, "BirdCam", 1);
			foreach (Match m in Regex.Matches(strLook, @"button: Direction (\d)"))
			{
				int iDirection = int.Parse(m.Groups[1].Value);
				// Button i is i times 45°. i=0 gives (east 0, north 1), i=2 gives (1, 0).
				double dEast = Math.Sin(iDirection * Math.PI / 4), dNorth = Math.Cos(iDirection * Math.PI / 4);
				bool bFits = true;
				foreach (string strLandmark in dicEast.Keys)
				{
					float fSeen;
					// The sign of the cross product of landmark position and direction must equal
					// the sign of the landmark's place in the panorama. A landmark missing from
					// the panorama rules the direction out.
					bFits &= dicPanorama.TryGetValue(strLandmark, out fSeen) && Sign(dicNorth[strLandmark] * dEast - dicEast[strLandmark] * dNorth) == Sign(fSeen);
				}
				if (bFits == bCorrect)
				{
					return iDirection;
				}
			}
			throw new InvalidOperationException(strLook);
		}

		private static Dictionary<string, float> View(string strLook, string strCamera, int iAxis)
		{
			Dictionary<string, float> dicSeen = new Dictionary<string, float>();
			string strView = Regex.Match(strLook, "view of " + strCamera + ": (.*)").Groups[1].Value;
			foreach (Match m in Regex.Matches(strView, @"(\w+) \((-?[\d.]+), (-?[\d.]+)\)"))
			{
				// Invariant culture, so the dotted numbers parse on any locale. iAxis 0 takes the
				// first coordinate, 1 the second.
				dicSeen[m.Groups[1].Value] = float.Parse(m.Groups[2 + iAxis].Value, System.Globalization.CultureInfo.InvariantCulture);
			}
			return dicSeen;
		}

		private static int Sign(double d)
		{
			// Values within 0.01 of zero count as 0, so rounding in the printed coordinates does
			// not flip a side.
			return Math.Abs(d) < 0.01 ? 0 : Math.Sign(d);
		}

		private static string FirstOther(IEnumerable<string> items, string strNot)
		{
			foreach (string s in items)
			{
				if (s != strNot)
				{
					return s;
				}
			}
			// With no other item, strNot itself comes back.
			return strNot;
		}
	}
}
