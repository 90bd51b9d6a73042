// Tests of ReminderDll.ReminderPlugin on the stand-in of the Windows functions it calls (stubs/WinApi) and Mono's registry.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using ReminderDll;
using Xunit;

namespace Braingame.Tests
{
	/// <summary>
	/// These tests are not in the "Engine" collection. They use only their own folder and registry
	/// path.
	/// </summary>
	public class ReminderPluginTests
	{
		private static readonly string m_strDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ReminderPluginTests");

		static ReminderPluginTests()
		{
			// Mono keeps HKEY_LOCAL_MACHINE here instead of /etc/mono/registry (the path is read at the first registry use)
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(m_strDir, "registry"));
			// The later tests copy their programs into this folder.
			Directory.CreateDirectory(m_strDir);
		}

		[Fact]
		public void GetLanguageIndex_ReadsRegistryValue_ZeroWithout()
		{
			RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\FenvaTia GmbH\Braingame");
			key.SetValue("LanguageIndex", 3);
			Assert.Equal(3, ReminderPlugin.GetLanguageIndex());
			// With the value deleted the index reads 0, and the next run starts without it.
			key.DeleteValue("LanguageIndex");
			Assert.Equal(0, ReminderPlugin.GetLanguageIndex());
		}

		[Fact]
		public void ReminderRunning_TrueWhileBGReminderRuns()
		{
			string strProgram = Path.Combine(m_strDir, "BGReminder.exe");
			// A copy of sleep under the name BGReminder.exe is enough for the process check.
			File.Copy("/bin/sleep", strProgram, true);
			Process process = Process.Start(strProgram, "60");
			try
			{
				// SpinUntil polls for up to 5 seconds, since the new process may not be listed at
				// once.
				Assert.True(SpinWait.SpinUntil(ReminderPlugin.ReminderRunning, 5000));
			}
			finally
			{
				process.Kill();
				// WaitForExit runs before the check, so the killed process is gone from the
				// process list.
				process.WaitForExit();
			}
			Assert.False(ReminderPlugin.ReminderRunning());
		}

		[Fact]
		public void EnableReminderTool_RemovesPowerDownDateAndStartsTool()
		{
			// the tool is found from the program's folder (Application.StartupPath): a copy of Mono's csharp shell in
			// Braingame/Bin makes the call, so the tool goes to ReminderTool beside Braingame
			string strKey = @"SOFTWARE\FenvaTia GmbH\brain trainer\1.0.0.0";
			string strHost = Path.Combine(m_strDir, "Braingame/Bin/csharp.exe");
			string strTool = Path.Combine(m_strDir, "ReminderTool/BGReminder.exe");
			string strStarted = Path.Combine(m_strDir, "tool started");
			Directory.CreateDirectory(Path.GetDirectoryName(strHost));
			Directory.CreateDirectory(Path.GetDirectoryName(strTool));
			File.Copy("/usr/lib/mono/4.5/csharp.exe", strHost, true);
			// the tool execs touch, so once the file is there no process named BGReminder.exe is left
			File.WriteAllText(strTool, "#!/bin/sh\nexec touch \"" + strStarted + "\"\n");
			Process.Start("chmod", "+x \"" + strTool + "\"").WaitForExit();
			// The marker is deleted first, so only a tool started in this run can create it.
			File.Delete(strStarted);
			RegistryKey key = Registry.LocalMachine.CreateSubKey(strKey);
			key.SetValue("PowerDownDate", "2012-05-01");
			key.Close();

			// RedirectStandardInput needs UseShellExecute off. The shell reads the call from its
			// input and ends when the input is closed, so WaitForExit returns.
			ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + strHost + "\" -r:\"" + typeof(ReminderPlugin).Assembly.Location + "\"");
			info.UseShellExecute = false;
			info.RedirectStandardInput = true;
			Process process = Process.Start(info);
			process.StandardInput.WriteLine("ReminderDll.ReminderPlugin.EnableReminderTool();");
			process.StandardInput.Close();
			process.WaitForExit();

			Assert.Null(Registry.LocalMachine.OpenSubKey(strKey).GetValue("PowerDownDate"));
			// The tool runs as its own process, so the marker may only appear after the host has
			// exited.
			Assert.True(SpinWait.SpinUntil(() => File.Exists(strStarted), 5000));
		}

		[Fact]
		public void ExecutePatcher_StartsProgramWithPatchFile()
		{
			string strPatchFile = Path.Combine(m_strDir, "patch.zip");
			File.Delete(strPatchFile);
			// the program comes in quotes, as WS_ControlCenter.LeavePatchState passes it; touch stands for the patcher
			Assert.True(ReminderPlugin.ExecutePatcher("\"/usr/bin/touch\"", strPatchFile) > 32);
			Assert.True(SpinWait.SpinUntil(() => File.Exists(strPatchFile), 5000));
		}

		[Fact]
		public void BraingameStartedAndClosed_BroadcastOneMessageEach()
		{
			ReminderPlugin.BraingameStarted();
			ReminderPlugin.BraingameClosed();
			// The two broadcasts are checked only by running without an exception. A name always
			// gives the same message id, and the two names give different ones.
			Assert.Equal(ReminderPlugin.RegisterWindowMessage("BraingameStarted"), ReminderPlugin.RegisterWindowMessage("BraingameStarted"));
			Assert.NotEqual(ReminderPlugin.RegisterWindowMessage("BraingameStarted"), ReminderPlugin.RegisterWindowMessage("BraingameClosed"));
		}
	}
}
