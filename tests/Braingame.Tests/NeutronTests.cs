// The online jobs, played from the program's start (GameRun) against the server stand-in (stubs/NeutronServer),
// started in-process on a free port for each test. A second player is either a second client of the real classes
// in this process (WS_OnlineSession, BGListener: the Neutron client is static, so the test hands it from one
// player to the other, as two machines would each have their own) or a second Braingame.exe.
// This is the demo build: the profile screen deletes every profile and its Start button creates "Player".
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using DE.Exitgames.Neutron.Client;
using UnityEngine;
using Xunit;

namespace Braingame.Tests
{
	[Collection("Engine")]
	public class NeutronTests : IDisposable
	{
		private const string PATCH = "drk_patch_103.zip";
		private const string SUBSCRIPTION = "recordStore.txt";
		private readonly string m_strTemp = Path.Combine(Path.GetTempPath(), "NeutronTests" + Guid.NewGuid().ToString("N"));
		private NeutronServer m_Server;

		public NeutronTests()
		{
			// File.Delete does nothing when the file is missing. A subscription id left behind
			// would make this run look like a known machine.
			File.Delete(SUBSCRIPTION);
			Directory.CreateDirectory(m_strTemp);
		}

		public void Dispose()
		{
			// The Neutron client is static and outlives the test, so it is shut down before the
			// server stops.
			Neutron.ShutdownSession(true);
			Neutron.ShutdownSender();
			m_Server.Stop();
			Scene.Clear();
			GameRun.DeleteProfiles();
			File.Delete(PATCH);
			File.Delete(SUBSCRIPTION);
			// Recursive, because the folder also holds the patch and the second program's copy.
			Directory.Delete(m_strTemp, true);
		}

		/// <summary>The server stand-in announcing that version, serving the patches of the temporary folder.</summary>
		private void StartServer(string strVersion)
		{
			// Port 0 lets the OS pick a free port. The probe is stopped so the server can bind
			// that port.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int iPort = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			// The bytes need only arrive unchanged; the download test compares them byte for byte.
			File.WriteAllBytes(Path.Combine(m_strTemp, PATCH), new byte[] { 80, 75, 5, 6, 1, 2, 3 });
			m_Server = new NeutronServer(iPort, strVersion, m_strTemp);
			m_Server.Start();
			// The second program gets this address through its environment as well.
			Environment.SetEnvironmentVariable("BRAINGAME_SERVER", "http://127.0.0.1:" + iPort);
		}

		/// <summary>Starts the game and leaves the profile screen with a new profile, as a new user does.</summary>
		private static WS_OnlineSession StartGameAndLogIn()
		{
			GameRun.Start();
			GameRun.Play("click ProfileCreationButton");
			WS_OnlineSession session = GameRun.Find<WS_OnlineSession>("WS_OnlineSession");
			// Both the login and the challenge announcement must have arrived.
			RunUntil(() => session.IsUserLoggedIn() && session.OnlineChallengeAnnounced());
			return session;
		}

		/// <summary>A second player's client on another machine: its own profile, listener and Neutron session.</summary>
		private static WS_OnlineSession StartClient(string strProfile)
		{
			GameObject go = new GameObject("SecondPlayer");
			WS_ProfileHandler handler = go.AddComponent<WS_ProfileHandler>();
			handler.CreateProfile(strProfile);
			handler.SetServerLoginData(strProfile, "");
			WS_OnlineSession session = go.AddComponent<WS_OnlineSession>();
			Scene.Frame(0.05f);
			session.ConnectAndLogin(BG_ONLINE.ONLINE_IDLE);
			RunUntil(session.IsUserLoggedIn);
			return session;
		}

		/// <summary>Hands the static Neutron client to a player, who polls at once.</summary>
		private static void Use(WS_OnlineSession player, NeutronSession neutronSession)
		{
			// The current holder's queue must be empty and no reply pending, so nothing it sent is
			// answered to the other player's listener.
			RunUntil(() => Neutron.sendQueue.Count == 0 && !Neutron.IsWaiting());
			Neutron.activeSession = neutronSession;
			Neutron.callbackListener = player.GetListener();
			Neutron.timeOfNextPoll = 0;
		}

		private static void RunUntil(Func<bool> condition)
		{
			// 30 s of 50 ms frames. The final assertion fails the test on timeout instead of
			// hanging.
			DateTime end = DateTime.Now.AddSeconds(30);
			while (!condition() && DateTime.Now < end)
			{
				Scene.Frame(0.05f);
				Thread.Sleep(2);
			}
			Assert.True(condition());
		}

		private static string LoginName(WS_OnlineSession session)
		{
			string strUser = "";
			string strPassword = "";
			session.m_ProfileHandler.GetServerLoginData(ref strUser, ref strPassword);
			return strUser;
		}

		/// <summary>Plays the running games (the first answer offered each time) until that shows; the other
		/// player's program, if any, runs a second each turn, in step (the host's games must not end last).</summary>
		private static string PlayUntil(string strShown, SecondProgram other = null)
		{
			string strLook = GameRun.Play("look");
			// At most 400 steps.
			for (int i = 0; i < 400 && !strLook.Contains(strShown); i++)
			{
				Match answer = Regex.Match(strLook, @"button: ((Numpad|Choice|Direction|Picture) \w+)");
				string strCommand = strLook.Contains("button: ContinueButton") ? "click ContinueButton"
					: strLook.Contains("button: CloseButton") ? "click CloseButton" : answer.Success ? "click " + answer.Groups[1].Value : "wait 1";
				// The other program gets its second before this one's command and is awaited after
				// it, so both advance in step.
				int iMark = other != null ? other.Send("wait 1") : 0;
				strLook = GameRun.Play(strCommand, "look");
				if (other != null)
				{
					other.Wait(iMark);
				}
			}
			return strLook;
		}

		[Fact]
		public void Login_OnLeavingTheProfileScreen_RegistersTheName_AnotherMachineGetsItNumbered()
		{
			StartServer("102");
			WS_OnlineSession first = StartGameAndLogIn();
			Assert.Equal("Player", LoginName(first));
			Assert.Equal("challenge_01", first.GetChallengeName());
			// Version 102 brings no patch; 103 does in the next test.
			Assert.Equal("", first.m_strPatchFile);

			// another machine (no subscription id yet) while "Player" is still online there
			File.Delete(SUBSCRIPTION);
			WS_OnlineSession second = StartGameAndLogIn();
			Assert.Equal("Player1", LoginName(second));
			Assert.Equal("Player1", second.GetListener().GetServerPlayerName());
		}

		[Fact]
		public void OnlineCheck_NewerServerVersion_PatchDownloadedFromTheServerAndSaved()
		{
			StartServer("103");
			WS_OnlineSession session = StartGameAndLogIn();
			RunUntil(() => session.m_strPatchFile == PATCH);

			// in the whitespace the patch screen comes up and the download is saved beside the program
			GameRun.Play("click EnterBuddyList", "click text_input cancel");
			RunUntil(() => File.Exists(PATCH));
			Assert.Equal(File.ReadAllBytes(Path.Combine(m_strTemp, PATCH)), File.ReadAllBytes(PATCH));
			string strLook = GameRun.Play("wait 1", "look");
			Assert.Contains("The update is ready.", strLook);
			Assert.Contains("button: patch ok", strLook);
		}

		[Fact]
		public void Buddies_InvitedFromTheCardSlider_AcceptedOnTheOtherMachine_BothHaveTheOthersData()
		{
			StartServer("102");
			WS_OnlineSession anna = StartGameAndLogIn();
			// Each login replaces Neutron.activeSession, so it is taken right after each one.
			NeutronSession annaSession = Neutron.activeSession;
			WS_OnlineSession ben = StartClient("Ntxben");
			NeutronSession benSession = Neutron.activeSession;
			// Set on the second player's profile, to be seen later in the first player's buddy
			// list.
			ben.m_ProfileHandler.SetUserData("city", "Lübeck");

			Use(anna, annaSession);
			GameRun.Play("click EnterBuddyList", "type ntxben", "click text_input ok");

			Use(ben, benSession);
			RunUntil(() => ben.m_ProfileHandler.GetBuddyListInvitationCount() == 1);
			Assert.Equal("Player", ben.m_ProfileHandler.GetBuddyListInvitationBuddyName(0));
			ben.GetListener().SetAsBuddy("Player", true, 0);
			RunUntil(() => ben.m_ProfileHandler.GetBuddyUserId("Player") != "");
			ben.SendBuddyPicMsg("Player", 3);

			Use(anna, annaSession);
			RunUntil(() => anna.m_ProfileHandler.GetBuddyUserId("Ntxben") != "");
			string strChat = GameRun.Play("wait 1", "look");
			string strBuddies = GameRun.Play("click CloseButton", "click EnterCategorylist", "click EnterBuddyList", "wait 1", "look");

			// \r is removed so the check holds with either line ending.
			Assert.Contains("ChatBubble(Clone):\n  text: Ntxben", strChat.Replace("\r", ""));
			Assert.Contains("text: Ntxben", strBuddies);
			Assert.Contains("text: Lübeck", strBuddies);
			ben.m_ProfileHandler.SetActiveBuddyProfile("Player");
			Assert.Equal("01/01/" + DateTime.Now.Year, ben.m_ProfileHandler.GetBuddyData("birthdate"));
		}

		[Fact]
		public void Challenge_AnnouncedPlayedUploaded_ResultShownByOnlineChallengeScript()
		{
			StartServer("102");
			StartGameAndLogIn();
			// to the whitespace twice (the first visit is the whitespace tutorial): the challenge's bubble
			GameRun.Play("click EnterBuddyList", "click text_input cancel", "click CloseButton", "click EnterCategorylist",
				"click EnterBuddyList", "click text_input cancel");
			string strIntro = GameRun.Play("click EnterOnlineChallenge", "look");
			string strSummary = PlayUntil("button: summary ok");
			Assert.Contains("text: A new online challenge is here!", strIntro);
			Assert.Contains("text: Rock, Paper, Scissors", strSummary);

			// the results come with the next online check, which the control center starts on leaving the profile
			// screen (called here: the demo build deletes the profile there, and with it the challenge played)
			WS_OnlineSession session = GameRun.Find<WS_OnlineSession>("WS_OnlineSession");
			GameRun.Play("click summary ok");
			session.ConnectAndLogin(BG_ONLINE.ONLINE_CHECK);
			// "look" runs every frame until the result screen ranks Player first.
			RunUntil(() => Regex.IsMatch(GameRun.Play("look"), @"button: result ok\s+text: 1\s+text: Player\s"));
			string strTop5 = GameRun.Play("click summary ok", "wait 1", "look");
			// The back-reference \1 requires the score to be shown twice with the same number.
			Assert.Matches(@"button: result ok\s+text: 1\s+text: Player\s+text: Player\s+text: (\d+)\s+text: \1\s", strTop5);
		}

		[Fact]
		public void OnlineSession_TwoPlayersMatched_LobbyCountdownGamesAndBothOnTheResultScreen()
		{
			StartServer("102");
			WS_OnlineSession session = StartGameAndLogIn();
			GameRun.Play("click ModeButton 1", "click MultiplayerButton 2");
			// Player number 1: the first to join, who hosts.
			RunUntil(() => session.GetListener().GetPlayerNum() == 1);
			// the first to join hosts and picks the four games at random among all 24; the first commit holds four
			typeof(HelperFunctions).GetField("m_Random", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new FirstCommitGames());
			SecondProgram second = new SecondProgram(m_strTemp);
			second.Run("click ProfileCreationButton");
			// Two logins: its own online check and the challenge data's.
			second.RunUntil("NEUTRON: Login Successful", 2);
			second.Run("click ModeButton 1", "click MultiplayerButton 2");
			string strLook = PlayUntil("button: ResultScreenOk", second);
			second.Run("wait 30", "look");
			string strSecond = second.Quit();

			// From the last "Player joined: " on, the second program's output holds its final
			// screens.
			string strResult = strSecond.Substring(strSecond.LastIndexOf("Player joined: "));
			Assert.Contains("NEUTRON event action incoming: 102", strSecond);
			foreach (string strShown in new string[] { strLook.Substring(strLook.IndexOf("OnlineSessionRoot:")), strResult })
			{
				Assert.Contains("button: ResultScreenOk", strShown);
				Assert.Contains("text: Player\n", strShown.Replace("\r", ""));
				Assert.Contains("text: Player1\n", strShown.Replace("\r", ""));
			}
		}

		/// <summary>Random numbers that make the host pick the games of the first commit, one of each category in the
		/// order logic, memory, calculation, vision (the shuffle keeps the order); afterwards numbers at random.</summary>
		private class FirstCommitGames : System.Random
		{
			/// <summary>
			/// Returned in order for the draws with max 6.
			/// </summary>
			private readonly int[] m_aiGames = { 0, 2, 0, 4 };
			private int m_iPicked;

			public override int Next(int iMin, int iMax)
			{
				if (m_iPicked < m_aiGames.Length && iMax == 6)
				{
					return m_aiGames[m_iPicked++];
				}
				// Before the first pick, a draw with max at most 4 returns max - 1: Next(0, 4)
				// gives 3.
				return m_iPicked == 0 && iMax <= 4 ? iMax - 1 : base.Next(iMin, iMax);
			}
		}

		/// <summary>A second Braingame.exe, from a copy of this program's folder (its own profiles and subscription id),
		/// run command by command.</summary>
		private class SecondProgram
		{
			private readonly Process m_Process;
			private readonly System.Text.StringBuilder m_Output = new System.Text.StringBuilder();
			private int m_iCommands;
			private volatile int m_iDone;

			public SecondProgram(string strFolder)
			{
				string strFrom = HelperFunctions.GetCurrentDirectory();
				foreach (string strFile in Directory.GetFiles(strFrom, "*", SearchOption.AllDirectories))
				{
					string strName = strFile.Substring(strFrom.Length + 1);
					// Only the program, its data and libraries are copied, so profiles and the
					// subscription file are the copy's own.
					if (Regex.IsMatch(strName, @"^(Assets[/\\].*|Levels\.txt|libWinApi\.so|Braingame\.exe|(Assembly-CSharp.*|Neutron|ReminderDll|UnityEngine)\.dll)$"))
					{
						Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(strFolder, strName)));
						File.Copy(strFile, Path.Combine(strFolder, strName));
					}
				}
				ProcessStartInfo info = new ProcessStartInfo("mono", "Braingame.exe");
				info.WorkingDirectory = strFolder;
				info.UseShellExecute = false;
				info.RedirectStandardOutput = true;
				info.RedirectStandardInput = true;
				info.EnvironmentVariables["BRAINGAME_SERVER"] = Environment.GetEnvironmentVariable("BRAINGAME_SERVER");
				m_Process = Process.Start(info);
				m_Process.OutputDataReceived += delegate(object sender, DataReceivedEventArgs e)
				{
					lock (m_Output)
					{
						// e.Data is null at the end of the stream.
						m_Output.AppendLine(e.Data);
						// "mark" is no command, so each batch ends with "unknown command: mark",
						// counted here. m_iDone is volatile because Wait reads it without the
						// lock.
						m_iDone += e.Data != null && e.Data.StartsWith("unknown command: mark") ? 1 : 0;
					}
				};
				m_Process.BeginOutputReadLine();
			}

			/// <summary>Runs the commands and waits until the program has.</summary>
			public void Run(params string[] astrCommands)
			{
				Wait(Send(astrCommands));
			}

			/// <summary>Runs a second at a time until the program has printed that line so often (its own online check
			/// and the challenge data's login have been answered).</summary>
			public void RunUntil(string strLine, int iTimes)
			{
				DateTime end = DateTime.Now.AddSeconds(60);
				// After 60 s it returns without failing; the caller's later checks then fail.
				while (DateTime.Now < end)
				{
					lock (m_Output)
					{
						if (Regex.Matches(m_Output.ToString(), Regex.Escape(strLine)).Count >= iTimes)
						{
							return;
						}
					}
					Run("wait 1");
				}
			}

			/// <summary>Hands the commands over, then an unknown command that marks their end in the output.</summary>
			public int Send(params string[] astrCommands)
			{
				foreach (string strCommand in astrCommands)
				{
					m_Process.StandardInput.WriteLine(strCommand);
				}
				m_Process.StandardInput.WriteLine("mark");
				// Marks count from 1; Wait(n) returns once n marks have come back.
				return ++m_iCommands;
			}

			/// <summary>Waits until the program has run the commands handed over up to that mark.</summary>
			public void Wait(int iMark)
			{
				DateTime end = DateTime.Now.AddSeconds(60);
				// After 60 s it stops waiting without failing.
				while (m_iDone < iMark && DateTime.Now < end)
				{
					Thread.Sleep(2);
				}
			}

			/// <summary>Ends the program; returns all it printed.</summary>
			public string Quit()
			{
				m_Process.StandardInput.WriteLine("quit");
				// The parameterless WaitForExit also waits for the redirected output to be read to
				// its end, so nothing printed is missed.
				m_Process.WaitForExit();
				lock (m_Output)
				{
					return m_Output.ToString();
				}
			}
		}
	}
}
