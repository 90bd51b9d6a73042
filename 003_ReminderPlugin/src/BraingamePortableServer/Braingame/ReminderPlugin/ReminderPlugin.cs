/*
 * Static helpers that let the host application talk to a separate reminder tool. They announce the
 * host's start and close to every top-level window through registered window messages, start the
 * reminder executable, and find out whether it is running by walking a process snapshot. They also
 * read a language index from the registry and start a patch program. No state is shared between
 * calls, so they can be called in any order.
 */
namespace ReminderDll
{
	using System;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;
	using Microsoft.Win32;
	using System.IO;

	public class ReminderPlugin
	{
		/// <summary>
		/// Passing 0xffff as the window handle makes SendMessage deliver to all top-level windows,
		/// and it waits until each has handled the message.
		/// </summary>
		private const uint HWND_BROADCAST = 0xffff;
		private const uint SW_HIDE = 0;
		private const uint SW_SHOW = 5;
		private const uint TH32CS_SNAPPROCESS = 2;

		//Declaration for Win32

		[DllImport("user32.dll")]
		public static extern uint RegisterWindowMessage( string strMessage );


		[DllImport("user32.dll")]
		public static extern int SendMessage(uint hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

		[DllImport("shell32.dll")]
		public static extern IntPtr ShellExecute( IntPtr hwnd, string lpOperation, string lpFile, 
			string lpParameters, string lpDirectory, uint nShowCmd1 );

		[DllImport("kernel32.dll")]
		public static extern IntPtr CreateToolhelp32Snapshot(uint dwFlags, uint th32ProcessID);

		public struct PROCESSENTRY32
		{
			public int dwSize;
			public int cntUsage;
			public int th32ProcessID;
			public int th32DefaultHeapID;
			public int th32ModuleID;
			public int cntThreads;
			public int th32ParentProcessID;
			public int pcPriClassBase;
			public int dwFlags;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string szExeFile;
		}

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern bool Process32First(IntPtr hSnapshot, ref PROCESSENTRY32 lppe);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern bool Process32Next(IntPtr hSnapshot, ref PROCESSENTRY32 lppe);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern bool CloseHandle(IntPtr hObject);

		//方法
		static public void BraingameStarted() 
		{
			// RegisterWindowMessage gives the same id for the same string in every process, so any
			// listener that registers "BraingameStarted" gets a matching id; despite its name,
			// this variable holds the message id.
			uint lParam = RegisterWindowMessage("BraingameStarted");			
			SendMessage(HWND_BROADCAST, lParam, (System.IntPtr)0, (System.IntPtr)0);
		}

		static public void BraingameClosed()
		{	
			uint lParam = RegisterWindowMessage("BraingameClosed");			
			SendMessage(HWND_BROADCAST, lParam, (System.IntPtr)0, (System.IntPtr)0);
		}

		static public void EnableReminderTool()
		{
			try
			{
				string StartPath  = Application.StartupPath;
				// GetFullPath collapses the two ".." parts: a startup path of C:\A\B\C becomes
				// C:\A\ReminderTool\BGReminder.exe.
				string ToolPath = Path.GetFullPath(StartPath + "\\..\\..\\ReminderTool\\BGReminder.exe");

				// The key is opened writable so the value can be deleted; when the key is missing
				// the deletion is skipped but the tool is still started.
				RegistryKey RegKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\FenvaTia GmbH\\brain trainer\\1.0.0.0", true);

				// リマインダを起動してレジストリ検査しないようにする
				if (RegKey != null)
				{
					try
					{
						// DeleteValue throws if the value is absent, and the empty catch turns
						// that into a no-op.
						RegKey.DeleteValue("PowerDownDate");
					}
					catch
					{
					}
				}
                
				//リマインダ起動
				ShellExecute(IntPtr.Zero, "open", ToolPath, "", "", SW_HIDE);
			}
			catch (Exception)
			{
                // レジストリを変更できない場合などに備えて例外を飲み込む
			}
		}

		static public bool ReminderRunning()
		{
			IntPtr hSnapshot = CreateToolhelp32Snapshot(TH32CS_SNAPPROCESS, 0);

			PROCESSENTRY32 entry32 = new PROCESSENTRY32();
			// dwSize must hold the marshaled size of the structure before Process32First runs, or
			// the call fails.
			entry32.dwSize = Marshal.SizeOf( entry32 );
			Process32First(hSnapshot, ref entry32);

			do
			{
				string str = entry32.szExeFile;
				// Only the bare file name is compared, and the match is exact and case-sensitive.
				if( str == "BGReminder.exe" )
				{
					CloseHandle(hSnapshot);
					return true;
				}
			}
			while( Process32Next(hSnapshot, ref entry32) );

			CloseHandle(hSnapshot);
			return false;
		}

		static public int GetLanguageIndex()
		{
			int num1 = 0;
			RegistryKey key1 = Registry.LocalMachine.OpenSubKey("SOFTWARE\\FenvaTia GmbH\\Braingame");
			if (key1 != null && key1.GetValue("LanguageIndex") != null)
			{
				// The cast expects a DWORD value; any other registry type throws
				// InvalidCastException. A missing key or value leaves the result at 0.
				num1 = (int)key1.GetValue("LanguageIndex");
			}
			return num1;
		}

		// パッチ情報で指定されたプログラムの起動
		static public int ExecutePatcher(string strPatchingProg, string strPatchingFile)
		{
			Console.WriteLine( "PatchingProg = " + strPatchingProg );
			Console.WriteLine( "PatchingFile = " + strPatchingFile );
			// ShellExecute returns a value above 32 on success and 32 or less on error, and that
			// value goes back unchanged.
			IntPtr ptr = ShellExecute(IntPtr.Zero, "open", strPatchingProg, strPatchingFile, "", ReminderPlugin.SW_SHOW);
			return ((int)ptr.ToInt32());
			
		}
	}

}
