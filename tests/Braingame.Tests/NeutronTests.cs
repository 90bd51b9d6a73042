// Tests of the online features through WS_OnlineSession, BGListener and the Neutron client, talking over HTTP
// to the server stand-in (stubs/NeutronServer), started in-process on a free port for each test.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DE.Exitgames.Neutron.Client;
using UnityEngine;
using Xunit;

namespace Braingame.Tests
{
	[Collection("Engine")]
	public class NeutronTests : IDisposable
	{
		private const string PREFIX = "NTx";
		private const string PATCH = "drk_patch_103.zip";
		private readonly string m_strFolder = Path.Combine(HelperFunctions.GetCurrentDirectory(), "Profiles");
		private readonly string m_strPatchFolder = Path.Combine(Path.GetTempPath(), "NTxPatches");
		private readonly NeutronServer m_Server;

		public NeutronTests()
		{
			DeleteTestFiles();
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int iPort = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Directory.CreateDirectory(m_strPatchFolder);
			File.WriteAllBytes(Path.Combine(m_strPatchFolder, PATCH), new byte[] { 80, 75, 5, 6, 0, 1, 2 });
			m_Server = new NeutronServer(iPort, "103", m_strPatchFolder);
			m_Server.Start();
			Environment.SetEnvironmentVariable("BRAINGAME_SERVER", "http://127.0.0.1:" + iPort);
		}

		public void Dispose()
		{
			Neutron.ShutdownSession(true);
			Neutron.ShutdownSender();
			m_Server.Stop();
			Scene.Clear();
			DeleteTestFiles();
			Directory.Delete(m_strPatchFolder, true);
		}

		private void DeleteTestFiles()
		{
			foreach (string strFile in Directory.Exists(m_strFolder) ? Directory.GetFiles(m_strFolder, PREFIX + "*") : new string[0])
			{
				File.Delete(strFile);
			}
			File.Delete(PATCH);
		}

		/// <summary>A new start of the game's online part for a profile, created as ProfileDisplayScript creates one.</summary>
		private static WS_OnlineSession StartClient(string strProfile)
		{
			GameObject go = new GameObject("WS_OnlineSession");
			WS_ProfileHandler handler = go.AddComponent<WS_ProfileHandler>();
			if (handler.ProfileExists(strProfile))
			{
				handler.SetActiveProfile(strProfile);
			}
			else
			{
				handler.CreateProfile(strProfile);
				handler.SetServerLoginData(strProfile, "");
			}
			WS_OnlineSession session = go.AddComponent<WS_OnlineSession>();
			Scene.Frame(0.02f);
			return session;
		}

		private static void RunUntil(Func<bool> condition)
		{
			DateTime end = DateTime.Now.AddSeconds(20);
			while (!condition() && DateTime.Now < end)
			{
				Scene.Frame(0.02f);
				Thread.Sleep(5);
			}
			Assert.True(condition());
		}

		private static string ServerName(WS_OnlineSession session)
		{
			string strUser = "";
			string strPassword = "";
			session.m_ProfileHandler.GetServerLoginData(ref strUser, ref strPassword);
			return strUser;
		}

		[Fact]
		public void Login_NewProfileIsRegistered_NextStartLogsInUnderTheSameName()
		{
			WS_OnlineSession session = StartClient("NTxAnna");
			session.ConnectAndLogin(BG_ONLINE.ONLINE_IDLE);
			RunUntil(session.IsUserLoggedIn);
			Assert.Equal("NTxAnna", session.GetListener().GetServerPlayerName());

			Scene.Clear();
			session = StartClient("NTxAnna");
			session.ConnectAndLogin(BG_ONLINE.ONLINE_IDLE);
			RunUntil(session.IsUserLoggedIn);
			Assert.Equal("NTxAnna", ServerName(session));
		}

		[Fact]
		public void OnlineCheck_AnnouncesTheServersChallenge_AndDownloadsTheNewerPatch()
		{
			WS_OnlineSession session = StartClient("NTxCarl");
			session.ConnectAndLogin(BG_ONLINE.ONLINE_CHECK);
			RunUntil(() => session.OnlineChallengeAnnounced() && session.m_strPatchFile != "");
			Assert.Equal("challenge_01", session.GetChallengeName());
			Assert.Equal(PATCH, session.m_strPatchFile);

			session.DownloadPatchFile();
			RunUntil(() => File.Exists(PATCH) && new FileInfo(PATCH).Length > 0);
			Assert.Equal(File.ReadAllBytes(Path.Combine(m_strPatchFolder, PATCH)), File.ReadAllBytes(PATCH));
		}

		[Fact]
		public void BuddyInvitation_ArrivesThroughPolling_AcceptingFetchesTheBuddysProfile()
		{
			WS_OnlineSession anna = StartClient("NTxAnna");
			anna.ConnectAndLogin(BG_ONLINE.ONLINE_IDLE);
			RunUntil(anna.IsUserLoggedIn);
			NeutronSession annaSession = Neutron.activeSession;

			// a second player on another machine: its listener takes the (static) Neutron client over
			WS_OnlineSession ben = StartClient("NTxBen");
			ben.m_ProfileHandler.SetUserData("city", "Lübeck");
			ben.ConnectAndLogin(BG_ONLINE.ONLINE_IDLE);
			RunUntil(ben.IsUserLoggedIn);
			Assert.True(ben.InviteBuddy("NTxAnna", 3));
			RunUntil(() => Neutron.sendQueue.Count == 0 && !Neutron.IsWaiting());

			// back on the first machine: the next poll brings the invitation
			Neutron.activeSession = annaSession;
			Neutron.callbackListener = anna.GetListener();
			Neutron.timeOfNextPoll = 0;
			RunUntil(() => anna.m_ProfileHandler.GetBuddyListInvitationCount() == 1);
			Assert.Equal("NTxBen", anna.m_ProfileHandler.GetBuddyListInvitationBuddyName(0));

			anna.GetListener().SetAsBuddy("NTxBen", true, 0);
			RunUntil(() => anna.m_ProfileHandler.GetBuddyUserId("NTxBen") != "");
			anna.m_ProfileHandler.SetActiveBuddyProfile("NTxBen");
			Assert.Equal("Lübeck", anna.m_ProfileHandler.GetBuddyData("city"));
		}
	}
}
