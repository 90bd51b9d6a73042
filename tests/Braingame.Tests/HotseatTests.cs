// The hot seat, played from the program's start (GameRun): games list -> Multiplayer -> Hot Seat, the player count,
// the names typed on the keyboard, four random unlocked games (one of each category; this build has one game per
// category, the others are locked) played by each player in turn, the results of each game, the final ranking and
// back to the menu.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Braingame.Tests
{
	[Collection("Engine")]
	public class HotseatTests
	{
		[Fact]
		public void TwoPlayerSession_FourGamesInTurn_FinalRankingCounted_BackToTheMenu()
		{
			// The names are typed in lower case and show with an upper-case first letter.
			string strLook = OpenNames("click player_count 2", "type ann", "key Return", "type bob", "key Return", "look");
			Assert.Contains("text: Get ready, Ann", strLook);

			Dictionary<string, int> dicTotals = new Dictionary<string, int>();
			List<string> listGames = new List<string>();
			for (int iGame = 1; iGame <= 4; iGame++)
			{
				for (int iPlayer = 0; iPlayer < 2; iPlayer++)
				{
					strLook = PlayGame();
					// The second text under ResultScreenRoot is the game's name. It is kept per
					// turn to compare with the ranking and to count the distinct games.
					listGames.Add(Regex.Match(strLook, @"ResultScreenRoot:\r?\n  text: .*\r?\n  text: (.*?)\r?\n").Groups[1].Value);
					strLook = GameRun.Play("click ContinueButton", "look");
					// After the first player's turn the second is called up. After the second's
					// turn comes the game's ranking, numbered iGame of 4.
					Assert.Contains(iPlayer == 0 ? "text: Get ready, Bob" : "text: Game Results (" + iGame + "/4)", strLook);
				}
				// the game's ranking: title, category, game, the names, their scores (the best first)
				List<string> listRanking = GameRun.Texts(strLook, "HotseatRoot:");
				// The ranking's indices: 0 title, 1 category, 2 game, 3 and 4 names, 5 and 6 their
				// scores in the same order.
				Assert.Equal(listGames[listGames.Count - 1], listRanking[2]);
				Assert.True(int.Parse(listRanking[5]) >= int.Parse(listRanking[6]), string.Join(" | ", listRanking.ToArray()));
				for (int i = 3; i <= 4; i++)
				{
					int iTotal;
					// TryGetValue leaves 0 for a name not seen yet, so its first game starts the
					// total.
					dicTotals.TryGetValue(listRanking[i], out iTotal);
					// The score of the name at i sits two entries later.
					dicTotals[listRanking[i]] = iTotal + int.Parse(listRanking[i + 2]);
				}
				strLook = GameRun.Play("click game_result ok", "wait 3", "look");
			}
			// the four games are the four categories' games, each played by both
			Assert.Equal(4, new HashSet<string>(listGames).Count);
			// The SortedSet makes the comparison independent of dictionary order.
			Assert.Equal(new[] { "Ann", "Bob" }, new SortedSet<string>(dicTotals.Keys));

			// final ranking: title, names, totals (the best first), then each one's four game scores
			List<string> listFinal = GameRun.Texts(strLook, "HotseatRoot:");
			Assert.Equal("Final Results", listFinal[0]);
			for (int i = 0; i < 2; i++)
			{
				int iSum = 0;
				for (int k = 0; k < 4; k++)
				{
					// Player i's four scores are at 5 + 4i to 8 + 4i: the first player's at 5..8,
					// the second's at 9..12.
					iSum += int.Parse(listFinal[5 + i * 4 + k]);
				}
				// The totals shown must equal both the per-game sums taken above and the four
				// listed scores.
				Assert.Equal(dicTotals[listFinal[1 + i]], int.Parse(listFinal[3 + i]));
				Assert.Equal(iSum, int.Parse(listFinal[3 + i]));
			}
			Assert.True(int.Parse(listFinal[3]) >= int.Parse(listFinal[4]));
			WS_ProfileHandler profileHandler = GameRun.Find<WS_ProfileHandler>("WS_ProfileHandler");
			// The session runs under the active "Player" profile, whose won-sessions counter goes
			// to 1.
			Assert.Equal("Player", profileHandler.GetActiveProfile());
			Assert.Equal("1", profileHandler.GetUserData("won_hotseat_sessions"));

			strLook = GameRun.Play("click final ok", "wait 2", "look");
			Assert.DoesNotContain("HotseatRoot:", strLook);
			Assert.Contains("button: ModeButton 1", strLook);
			Assert.Equal(WS_STATE.WS_DISPLAY_CAT, GameRun.State());
		}

		[Fact]
		public void NameEntry_EmptyNameRefused_OnlyLettersUpToNine_SameNamesNumbered()
		{
			// no name: neither Return nor OK goes on
			string strLook = OpenNames("click player_count 2", "key Return", "click names ok", "look");
			// Still on the first player's name screen.
			Assert.Contains("text: PLAYER 1", strLook);

			// spaces and commas are not taken, the first letter is upper case, at most nine letters; clear takes the last
			strLook = GameRun.Play("type an, n", "look");
			Assert.Contains("text: Ann", strLook);
			strLook = GameRun.Play("type elisabeth", "click names clear", "look");
			// "Ann" plus "elisabeth" is cut at nine letters, "Annelisab"; clear takes the last
			// letter, leaving eight. \r?\n ensures that is the whole text.
			Assert.Matches(@"text: Annelisa\r?\n", strLook);

			// back to player 1 keeps the name; the same name twice: both are numbered
			strLook = GameRun.Play("key Return", "click names back", "look");
			Assert.Contains("text: PLAYER 1", strLook);
			Assert.Contains("text: Annelisa", strLook);
			strLook = GameRun.Play("key Return", "type annelisa", "key Return", "look");
			// The second player typed the first's name; only the second's numbered form is checked
			// here.
			Assert.Contains("text: Get ready, Annelisa1", strLook);
		}

		/// <summary>Boots, creates the profile, opens the hot seat from the games list and plays the commands.</summary>
		private static string OpenNames(params string[] astrCommands)
		{
			GameRun.Start();
			Assert.Contains("text: How many players?", GameRun.Play("click ProfileCreationButton", "click ModeButton 1", "click MultiplayerButton 1", "wait 2", "look"));
			return GameRun.Play(astrCommands);
		}

		/// <summary>Plays a game after its countdown with the first answer button shown, right or wrong, up to its result screen.</summary>
		private static string PlayGame()
		{
			string strLook = GameRun.Play("wait 3", "look");
			// At most 300 steps, so a game that never reaches its result screen ends the loop
			// instead of hanging.
			for (int i = 0; i < 300 && !strLook.Contains("button: ContinueButton"); i++)
			{
				Match button = Regex.Match(strLook, @"button: (Numpad|Choice|Picture|Direction) (\w+)");
				// With no answer button on screen (countdown, animations), half a second passes.
				strLook = GameRun.Play(button.Success ? "click " + button.Groups[1].Value + " " + button.Groups[2].Value : "wait 0.5", "look");
			}
			return strLook;
		}
	}
}
