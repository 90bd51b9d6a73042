/*
 * Runs the game's online features from one Unity component: timed multiplayer sessions of four
 * mini-games, online challenges, a buddy list with duels and picture messages, and patch
 * downloads. Update ticks and dispatches the BGListener every frame. ConnectAndLogin hands the
 * listener this component, and the public handlers here react to joins, game starts, scores and
 * buddy data. Session progress lives in shared flags and timers: a matching countdown starts once
 * two players are present, then each game runs for INGAME_TIME seconds while the host picks and
 * broadcasts the games. Challenge games and scores share the four-slot GameIdents, NumTasks and
 * Scores arrays and are saved through WS_ProfileHandler. LoginCompleted branches on the status
 * stored by ConnectAndLogin.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Globalization;

using DE.Exitgames.Neutron;
using DE.Exitgames.Neutron.Client;

public class WS_OnlineSession : MonoBehaviour
{
	
	// *********************************************************
	// ATTRIBUTES
	// *********************************************************
	public const int MATCHING_TIMER = 15;
	/// <summary>
	/// Passed as the last argument of every SiStartGame call, for online sessions only.
	/// </summary>
	public const int MAX_QUANTITY = 500;
	
	/// <summary>
	/// Length in seconds of each game in an online session. The host starts the shared game timer
	/// with it, and NextGame resets the local timer to it.
	/// </summary>
	private const int INGAME_TIME = 60;
	
	private const string ONLINE_SESSION = "OnlineSession";
	
	public Transform[] m_PictureMessages = null;
	
	/// <summary>
	/// Set once the additive online scene has been requested. Update waits for this before it looks
	/// for OnlineSessionRoot.
	/// </summary>
	private bool m_bSceneLoaded = false;
	private bool m_bStartSession = false;
	/// <summary>
	/// True while the matching countdown runs before the first game. It is cleared when the
	/// countdown reaches zero, when a game starts, and when UpdateTimer is called with bReset.
	/// </summary>
	private bool m_bTimerTicking = false;
	
	private bool m_bInviteToDuel = false;
	private bool m_bWaitForAccept = false;
	private bool m_bWaitForBuddyData = false;	
	/// <summary>
	/// Set while a duel is running. LoginCompleted checks it to skip CreateJoinGame, and
	/// DuelInviteReceived checks it to refuse new invites.
	/// </summary>
	private bool m_bDuel = false;
	/// <summary>
	/// Guards the looping tick-tock sound so it starts once per game when 20 seconds remain. Every
	/// session exit path stops the sound and clears the flag.
	/// </summary>
	private bool m_bTickTimer = false;
	
	private bool m_bGameActive = false;
	
	private bool m_bDeleteBuddy = false;
	
	private bool m_bShowResult = false;
	
	public bool m_bWaitingForPlayers = false;
	
	/// <summary>
	/// Matching countdown in seconds. It starts at MATCHING_TIMER and Update decrements it.
	/// </summary>
	private float m_fTimerTime = 0f;
	/// <summary>
	/// Seconds left in the current game. It counts down only while it is above zero, and
	/// BrainWorkoutFinished runs when it reaches zero.
	/// </summary>
	private float m_fIngameTimer = 0f;
	
	/// <summary>
	/// Time accumulated since the last rank display refresh. Update resets it after each refresh,
	/// which happens roughly once per second.
	/// </summary>
	private float m_fUpdateTime = 0f;
	private float m_fPreviousTime = 0f;
	
	/// <summary>
	/// Index of the current game in the session, 0 to 3. Index 3 is the last game, where finishing
	/// leads to the result screen.
	/// </summary>
	private int m_iGameNum = 0;
	
	// Neutron settings
	public string ConnectionString;
	public string ServerURL;
	public string ApplicationKey;	
	
	// ProfileHandler object
	public WS_ProfileHandler m_ProfileHandler = null;
	
	// Associated Gamesetc				
	public WS_GamesChainScript m_GameChain = null;
	public WS_ControlCenter m_ControlCenter = null;
	private GameSetupDisplay m_GameSetupDisplay = null;
	private OnlineSessionScript m_OnlineSessionScript = null;
	private OnlineChallengeScript m_OnlineChallengeScript = null;
	
	// BraingameListener
	private BGListener m_Listener = null;
	
	// Callback interface for buddy system
	private CBGInterface m_BuddyCallback = null;
	
	// Game identifier and category names - picked new with each session
	private string[] GameIdents = new string[4];
	private string[] CategoryNames = new string[4];
	
	// Player information
	private string m_strPlayername;
	private string m_strPasswd;
	
	// Login states
	BG_ONLINE m_OnlineStatus = BG_ONLINE.NOT_ONLINE;
	
	// Variables for buddy system
	private string m_strBuddyToSearchFor;
	
	// handling of duel
	public string m_strDuellingPlayer;
	
	// handling of logins
	private string m_strLastPlayerJoined;
	
	// for patch downloading
	public string m_strPatchFile;
	private WWW m_Download = null;
	
	// Score formulas for every game
	private int[] NumTasks = new int[4];
	private int[] Scores = new int[4];
	/// <summary>
	/// Base score for each game ident. UpdateScore reads it when the local player reports a result.
	/// </summary>
	private Hashtable m_ScoreTable = new Hashtable();
	
	// DA
	private int m_iDynamicDA = 3;
	public int m_iOCDifficulty = 3;
	
	// Online Challenge handling
	private int m_iGameCounter = 0;
	public bool m_bGetDuelTrophy = false;
	private ChallengeData m_ChallengeData = null;
	private string m_strChallengeIdent = "";
	private int m_iChallengeScore = 0;
	/// <summary>
	/// Position in the profile's buddy list of the buddy whose data was last requested.
	/// BuddyDataAvailable advances it to walk the list one request at a time.
	/// </summary>
	private int m_iCurrentBuddyIndex = 0;
	
	private string m_strLastChallengePlayed = "";
	
	private int m_iChallengeType = -1;
	private int m_iPlayerPosition = -1;
	
	/// <summary>
	/// Buddy name for the "new buddy" event. AddBuddyLocal sets it, and BuddyDataAvailable fires
	/// the event whenever it is not empty.
	/// </summary>
	private string strPlayEventName = "";
	
	public Transform[] m_EventBubbles = null;
	public Transform m_ChallengeIntroEvent = null;
	// *********************************************************
	// PROPERTIES
	// *********************************************************
	public BG_ONLINE GetOnlineStatus()
	{
		return m_OnlineStatus;
	}
	
	public BGListener GetListener()
	{
		return m_Listener;
	}
	
	public int GetTimer()
	{
		// Truncates toward zero, so 4.9 seconds left reports as 4.
		return (int)m_fTimerTime;
	}
	// *********************************************************
	// METHODS
	// *********************************************************
	void Start()
	{
		// Fills the base scores used by UpdateScore. Each ident may appear only once, because
		// Hashtable.Add throws on a duplicate key.
		m_ScoreTable.Add("01_calc_simple_calc", 50);
		m_ScoreTable.Add("02_calc_nearest_neighbour", 100);
		m_ScoreTable.Add("03_calc_change", 100);
		m_ScoreTable.Add("05_calc_empty_equations", 160);
		m_ScoreTable.Add("06_calc_number_order", 150);
		m_ScoreTable.Add("02_mem_people_people", 250);
		m_ScoreTable.Add("03_mem_picture_sequence", 200);
		m_ScoreTable.Add("04_mem_catch_me_if_you_can", 190);
		m_ScoreTable.Add("06_mem_smallest_tallest", 170);
		m_ScoreTable.Add("01_logic_rock_paper_scissors", 80);
		m_ScoreTable.Add("02_logic_form_counting", 110);
		m_ScoreTable.Add("03_logic_cogwheel_trails", 90);
		m_ScoreTable.Add("04_logic_evolution_revolution", 140);
		m_ScoreTable.Add("05_logic_rune_riddle", 120);
		m_ScoreTable.Add("06_logic_magic_dice", 310);
		m_ScoreTable.Add("02_vis_multiples", 100);
		m_ScoreTable.Add("04_vis_colordots", 40);
		m_ScoreTable.Add("05_vis_point_of_view", 70);
		m_ScoreTable.Add("06_vis_gordian_knot", 50);
		
		// The listener is created here, so methods that use m_Listener directly require Start to
		// have run first.
		m_Listener = new BGListener();
		m_Listener.Init();
		
		Debug.Log("Neutron Listener created");
	}
	
	void Update()
	{
		// upon scene load grab the controlcenter script object and check for online session script in scene
		if(m_OnlineSessionScript == null && m_bSceneLoaded)
		{
			GameObject controlCenter = GameObject.Find("OnlineSessionRoot");
			if(controlCenter != null)
			{
				m_OnlineSessionScript = (OnlineSessionScript)controlCenter.GetComponent("OnlineSessionScript");
			}
		}		
		else if(m_bStartSession && m_bSceneLoaded)
		{
			StartOnlineSession();
			m_bStartSession = false;
		}
		
		
		// taking care of patch download
		if(m_Download != null)
		{
			// if error
			if(m_Download.error != null)
			{
				Debug.LogError("Error downloading patch: " + m_Download.error);
				m_Download = null;
			}
			// if done
			else if(m_Download.isDone)
			{
				SavePatchFileToDisk();
				return;
			}
			// if in progress
			else
			{
				// Maps download progress from 0..1 to 0..5 steps. For example, 0.5 gives 2 after
				// truncation. SavePatchFileToDisk sets the final 5.
				int iProgress = (int)(m_Download.progress * 5);
				m_ControlCenter.m_ProfileManager.m_ProfileDisplayScript.SetPatchProgress(iProgress);
			}
		}
		
		// taking care of all incoming events
		if(m_Listener != null)
		{
			Neutron.Tick();
			m_Listener.Dispatch();
		
			// check for names to update playerlist
			if(m_OnlineStatus == BG_ONLINE.ONLINE_SESSION)
			{
				m_OnlineSessionScript.SiSetPlayersOnline(m_Listener.GetPlayersOnline());
			}
			else
			{
				return;
			}

			if(m_Listener.IsLoggedIn())
			{
				// timer ticking means games not yet started
				if(m_bTimerTicking && !m_bGameActive)
				{
					m_fTimerTime -= Time.deltaTime;
					
					if((m_fPreviousTime - m_fTimerTime) >= 1.0f)
					{
						m_fPreviousTime = m_fTimerTime;
					}
					
					UpdateTimer((int)m_fTimerTime, false, false);
					
					// if time hits 0, start the game
					if(m_fTimerTime <= 0)
					{
						m_Listener.StartGame();
						m_bTimerTicking = false;
					}
				}
				// game running
				else if(m_fIngameTimer > 0.0f)
				{
					m_fUpdateTime += Time.deltaTime;
					m_fIngameTimer -= Time.deltaTime;
					
					// Ten seconds into a 60-second game, 20 remain and the looping tick-tock
					// starts. m_bTickTimer keeps it from restarting each frame.
					if(m_fIngameTimer <= 20.0f && !m_bTickTimer)
					{
						SoundManager.Play("bg_sfx_19_ui_ticktack", true);
						m_bTickTimer = true;
					}
					
					// Running out of time ends the game here. Otherwise the rank display gets the
					// whole seconds left about once a second.
					if(m_fIngameTimer <= 0)
					{
						BrainWorkoutFinished();
					}
					else if(m_fUpdateTime > 1.0f)
					{
						m_fUpdateTime = 0.0f;
						m_OnlineSessionScript.SiUpdateRankDisplay((int)m_fIngameTimer);
					}
				}
			}
		}
	}
	
	// loading online scene as additiv to be able to use faded attached scripts
	public void LoadScene(bool bStartOnlineSession)
	{
		if(!m_bSceneLoaded)
		{
			Application.LoadLevelAdditive(ONLINE_SESSION);
			m_bSceneLoaded = true;
		}
		
		m_bStartSession = bStartOnlineSession;
	}
	
	public void StartOnlineSession()
	{
		StartOnlineSession(false);
	}
	
	/// <summary>
	/// With bPlayAgain set, the scene script is not reset or restarted, but every local session
	/// flag and timer is still cleared. When the listener is already logged in, this goes straight
	/// to LoginCompleted instead of reconnecting.
	/// </summary>
	public void StartOnlineSession(bool bPlayAgain)
	{
		m_ControlCenter.BlockQuitMenu(true);
				
		if(m_OnlineSessionScript != null && !bPlayAgain)
		{
			m_OnlineSessionScript.Reset();
			m_OnlineSessionScript.StartSession();
		}
		
		m_OnlineStatus = BG_ONLINE.ONLINE_SESSION;
		m_bStartSession = false;
		m_bTimerTicking = false;
		m_bWaitingForPlayers = false;
		m_bGameActive = false;
		m_bGetDuelTrophy = false;
		// Preloads the countdown, but ticking only begins once PlayerJoin sees a second player.
		m_fTimerTime = MATCHING_TIMER;
		m_fIngameTimer = 0.0f;
		m_fUpdateTime = 0.0f;
		m_fPreviousTime = 0.0f;
		m_iGameNum = 0;
		
		m_Listener.ResetSession();		
		if(!m_Listener.IsLoggedIn())
		{
			ConnectAndLogin(m_OnlineStatus);
		}
		else // reconnected after break
		{
			LoginCompleted();
		}
		
		if(m_bTickTimer)
		{	
			m_bTickTimer = false;
			SoundManager.StopSound("bg_sfx_19_ui_ticktack");
		}
	}
	
	/// <summary>
	/// After connecting, uploads this profile when the buddy feature is on. It then requests the
	/// first buddy's data, and BuddyDataAvailable continues through the rest of the list.
	/// </summary>
	public void DoOnlineCheck()
	{
		m_Listener.ConnectToCustomServer();
		
		if(m_ProfileHandler.IsBuddyFeatureOn())
		{
			TransferPlayerDataToServer();
		}
		
		// look at first buddy to find out if feature is enabled at server
		if(m_ProfileHandler.GetBuddyCount() > 0)
		{
			RequestBuddyData(m_ProfileHandler.GetBuddyUserId(m_ProfileHandler.GetBuddyName(0)));
		}
	}

	public void ServerVersionNumReceived(string version)
	{
		m_strPatchFile = m_ControlCenter.SetLatestVersionNumber(version);
	}
	
	public void StoreLoginData(string strPlayername)
	{
		m_ProfileHandler.SetServerLoginData(strPlayername, m_strPasswd);
	}
	
	/// <summary>
	/// The status given here is what LoginCompleted branches on after the connection succeeds. The
	/// stored server login data is read from the profile into m_strPlayername and m_strPasswd
	/// before the listener receives it.
	/// </summary>
	public void ConnectAndLogin(BG_ONLINE status)
	{
		m_OnlineStatus = status;
		m_ProfileHandler.GetServerLoginData(ref m_strPlayername, ref m_strPasswd);
		m_Listener.SetOnlineSessionScript(this);
		m_Listener.SetLoginData(m_ProfileHandler.GetActiveProfile(), m_strPlayername, m_strPasswd);
		m_Listener.EstablishConnection(ConnectionString, ServerURL, ApplicationKey);
	}
	
	/// <summary>
	/// The server is told of the departure only when logged in and inside a session. The scene
	/// script always ends its session, and it exits the scene only when bQuitScene is set.
	/// Afterwards the status is ONLINE_IDLE, not NOT_ONLINE.
	/// </summary>
	public void LeaveOnlineSession(bool bQuitScene)
	{
		m_ControlCenter.BlockQuitMenu(false);

		if(m_Listener.IsLoggedIn() && m_OnlineStatus == BG_ONLINE.ONLINE_SESSION)
		{
			m_Listener.PlayerLeaveGame();
		}
		
		m_OnlineSessionScript.EndSession();
		if(bQuitScene)
		{
			m_OnlineSessionScript.Exit(true);
		}
		
		m_OnlineStatus = BG_ONLINE.ONLINE_IDLE;
		m_bDuel = false;
		m_bInviteToDuel = false;
		m_bShowResult = false;
		
		if(m_bTickTimer)
		{	
			m_bTickTimer = false;
			SoundManager.StopSound("bg_sfx_19_ui_ticktack");
		}
	}
	
	public void QuitConnection()
	{
		// Logging out also leaves any session through LeaveOnlineSession(false), which keeps the
		// scene loaded. The status then drops to NOT_ONLINE either way.
		if(m_Listener != null && m_Listener.IsLoggedIn())
		{
			m_Listener.LogoutPlayer();
			LeaveOnlineSession(false);
		}
		
		m_bStartSession = false;
		m_OnlineStatus = BG_ONLINE.NOT_ONLINE;

		if(m_bTickTimer)
		{	
			m_bTickTimer = false;
			SoundManager.StopSound("bg_sfx_19_ui_ticktack");
		}
	}
	
	public bool IsUserLoggedIn()
	{
		if(m_Listener == null) return false;
		
		return m_Listener.IsLoggedIn();
	}
	
	/// <summary>
	/// A first-time join adds the player to the display. A repeat join only refreshes their data.
	/// When the player count reaches exactly 2, the matching countdown restarts from MATCHING_TIMER
	/// and begins ticking.
	/// </summary>
	public void PlayerJoin(OnlineSessionProfile ProfileData, bool bFirstTime)
	{
		Debug.Log("Player joined: " + ProfileData.m_Name + " with bFirstTime = " + bFirstTime);
		
		// might happen during login process
		if(m_bGameActive)
		{
			Debug.LogError("Player joined while game is already active");
		}
		
		if(bFirstTime)
		{
			m_OnlineSessionScript.SiJoinPlayer(ProfileData);
			
			if(m_Listener.GetPlayerNum() == 2)
			{
				m_fPreviousTime = MATCHING_TIMER;
				UpdateTimer(MATCHING_TIMER, false, true);
			}
		}
		else
		{
			m_OnlineSessionScript.SiUpdatePlayerData(ProfileData);
		}
	}
	
	/// <summary>
	/// A null name skips the display removal. When this client leaves as host, a new host is
	/// selected. When another player leaves and one player remains, the countdown stops and resets.
	/// If this client was waiting for the others to finish a game, it finishes the session after
	/// game 3 or synchronises directly otherwise.
	/// </summary>
	public void PlayerLeft(string strPlayerName, bool bSelf)
	{
		if(strPlayerName != null)
		{
			m_OnlineSessionScript.SiRemovePlayer(strPlayerName);
		}
		
		if(bSelf)
		{
			if(m_Listener.IsHost())
			{
				m_Listener.SelectNewHost();
			}
		}
		else
		{
			// restart timer
			if(m_Listener.GetPlayerNum() == 1)
			{
				UpdateTimer(MATCHING_TIMER, true, true);
				if(m_bWaitingForPlayers)
				{
					if(m_iGameNum == 3) SessionFinished();
					else m_Listener.FinishSynchDirect();
				}
			} 
		}
	}
	
	/// <summary>
	/// The new host draws a fresh set of four games, replacing whatever the previous host had
	/// chosen.
	/// </summary>
	public void SetAsNewHost()
	{
		PickRandomGames();
	}
	
	/// <summary>
	/// Statuses other than the three listed do nothing after login. In a duel no game is created or
	/// joined here.
	/// </summary>
	public void LoginCompleted()
	{
		switch(m_OnlineStatus)
		{
			case BG_ONLINE.ONLINE_SESSION:
				if(m_bDuel)
				{
					Debug.Log("starting duel with " + m_strDuellingPlayer);
				}
				else
				{
					m_Listener.CreateJoinGame();
				}
			break;
			
			case BG_ONLINE.ONLINE_CHECK:
				DoOnlineCheck();
			break;

			case BG_ONLINE.ONLINE_CHALLENGE:
				SetupOnlineChallenge();
			break;
		}
	}
	
	public void GameJoined(string strServerPlayerName, int iNumPlayers)
	{
		m_OnlineSessionScript.SiSetLocalPlayerOnlineName(strServerPlayerName);
		m_OnlineSessionScript.SiSetPlayersOnline(m_Listener.GetPlayersOnline());
	}
	
	/// <summary>
	/// Stores game info sent by the host. Indexes 4 and above are ignored, which keeps the writes
	/// inside the four-slot arrays.
	/// </summary>
	public void SetGameInfo(int iNum, string strIdent, string strCat)
	{
		if(iNum < 4)
		{
			GameIdents[iNum] = strIdent;
			CategoryNames[iNum] = strCat;
		}
	}
	
	/// <summary>
	/// Ignored when a game is already active or the control center is not in the online session
	/// state. The host picks the games, broadcasts game 0, and starts the shared 60-second timer.
	/// Clients take the remaining time passed in.
	/// </summary>
	public void GameStarted(float fIngameTimer)
	{
		
		if(m_bGameActive) return;
		
		if(m_ControlCenter.GetState() != WS_STATE.WS_ONLINE_SESSION) return;
	
		if(m_Listener.IsHost())
		{
			PickRandomGames();
			m_Listener.SendGameInformation(0, GameIdents[0], CategoryNames[0]);
			m_Listener.StartGameTimer(INGAME_TIME, 0);
			m_fIngameTimer = INGAME_TIME;
		}
		else
		{
			m_fIngameTimer = fIngameTimer;
		}
		
		m_iGameNum = 0;
		m_bGameActive = true;
		m_bTimerTicking = false;
		m_Listener.m_bWaitForSynch = true;
		
		m_iDynamicDA = 3;
		m_OnlineSessionScript.SiStartGame(GameIdents[0], CategoryNames[0], m_iDynamicDA, MAX_QUANTITY);
		Debug.Log(GameIdents[0] + " started, host = " + m_Listener.IsHost());
	}
	
	/// <summary>
	/// Both host and client reset the local timer to the full INGAME_TIME. Only the host broadcasts
	/// the next game's info and starts the shared timer.
	/// </summary>
	public void NextGame(int iGameNum, float fTimer)
	{
		if(m_ControlCenter.GetState() != WS_STATE.WS_ONLINE_SESSION) return;
		
		m_iGameNum = iGameNum;
		
		if(m_Listener.IsHost())
		{
			m_Listener.SendGameInformation(m_iGameNum, GameIdents[m_iGameNum], CategoryNames[m_iGameNum]);
			m_Listener.StartGameTimer(INGAME_TIME, m_iGameNum);
			
			m_fIngameTimer = INGAME_TIME;
		}
		else
		{
			m_fIngameTimer = INGAME_TIME;
		}
		
		// reset values for next game
		m_bWaitingForPlayers = false;
		m_Listener.m_bWaitForSynch = true;
		
		// A game manager that is still running is killed before the next one starts, so only one
		// game runs at a time.
		GameMgr GM = m_ControlCenter.m_GameSetup.GetCurrentGameMgr();
		if(GM != null)
		{
			GM.KillGame();
			Debug.LogError("more than one game running in online mode, previous game killed");
		}
		m_OnlineSessionScript.SiStartGame(GameIdents[m_iGameNum], CategoryNames[m_iGameNum], m_iDynamicDA, MAX_QUANTITY);
	}
	
	/// <summary>
	/// Called when the game timer runs out. GameFinishSync reports this game's end and its result
	/// decides between moving on at once and waiting. SiStopGame returns the difficulty for the
	/// next game.
	/// </summary>
	public void BrainWorkoutFinished()
	{
		bool bFinished = m_Listener.GameFinishSync(m_iGameNum);
		
		m_bTickTimer = false;
		SoundManager.Play("bg_sfx_20_ui_timeup");
		SoundManager.StopSound("bg_sfx_19_ui_ticktack");
		
		m_iDynamicDA = m_OnlineSessionScript.SiStopGame();
		
		// After the last game (index 3): if the listener still waits for synchronisation and the
		// sync call did not report completion, the screen is masked until the result arrives.
		// Otherwise the result screen opens now.
		if(m_iGameNum == 3)
		{
			m_bWaitingForPlayers = false;
			m_Listener.m_bSessionFinish = true;
			Debug.Log("OS completed, waiting for result");
			if(m_Listener.m_bWaitForSynch && !bFinished)
			{
				m_ControlCenter.SetEmptyAlphaMask();
			}
			else
			{
				SessionFinished();
			}
		}
		else
		{
			// Earlier games either advance at once through FinishSynchDirect or enter the waiting
			// state. In the waiting state, PlayerLeft can later release the session when the
			// others drop out.
			if(bFinished)
			{
				m_Listener.FinishSynchDirect();
			}
			else
			{
				m_ControlCenter.EnterWaitingForPlayers();
				m_bWaitingForPlayers = true;
			}
		}
	}
	
	/// <summary>
	/// The local player is credited only when their server name equals the first name in the
	/// results list. A duel win and a session win are counted separately, and the duel flags are
	/// cleared afterwards.
	/// </summary>
	public void SessionFinished()
	{
		m_bWaitingForPlayers = false;
		
		m_OnlineSessionScript.SiShowResultScreen();
			
		// update profile for every player when session ends
		if(m_OnlineSessionScript.GetFirstPlayerName() == m_Listener.GetServerPlayerName())
		{
			if(m_bGetDuelTrophy) m_ProfileHandler.IncWonDuels();
			else m_ProfileHandler.IncWonOnlineSessions();
		}
		
		m_bDuel = false;
		m_bGetDuelTrophy = false;
	}
	
	/// <summary>
	/// bReset stops the countdown and !bReset starts it. bSetTime also reloads the countdown value.
	/// For example, (15, false, true) restarts a ticking 15-second countdown.
	/// </summary>
	public void UpdateTimer(int iSecondsLeft, bool bReset, bool bSetTime)
	{
		m_bTimerTicking = !bReset;			
		m_OnlineSessionScript.SiSetStartTimer(iSecondsLeft);
		if(bSetTime)
		{
			m_fTimerTime = iSecondsLeft;
			m_fPreviousTime = m_fTimerTime;
		}
	}
	
	public void MessageReceived(string strPlayer, int iPic)
	{
		m_OnlineSessionScript.SiSendPictureChat(strPlayer, iPic);
		m_ProfileHandler.IncReceivedPictureMessages();
	}
	
	public void UpdateScore(string strPlayer, int iScore, bool bSelf)
	{
		UpdateScore(strPlayer, iScore, m_iGameNum, bSelf);
	}
	
	/// <summary>
	/// For another player the value is shown as-is. For the local player the value is a level: the
	/// score is the table base × 1.5, scaled by 0.1, 0.4, 0.6 or 0.8 for levels 1 to 4 and left as
	/// is for any other value. For example, base 100 at level 2 gives 150 × 0.4 = 60. The game
	/// ident must be a key in m_ScoreTable, or the int cast of the missing entry throws.
	/// </summary>
	public void UpdateScore(string strPlayer, int iDiffOrScore, int iGameNum, bool bSelf)
	{
		float fScore = iDiffOrScore;
		if(bSelf)
		{
			fScore = (int)(m_ScoreTable[GameIdents[iGameNum]]) * 1.5f;
			switch(iDiffOrScore)
			{
				case 1:
					fScore *= 0.1f;
				break;
				
				case 2:
					fScore *= 0.4f;
				break;
				
				case 3:
					fScore *= 0.6f;
				break;
				
				case 4:
					fScore *= 0.8f;
				break;
			}
		
			// The local score is sent to the server under the server name, and that name is then
			// used for the display update below.
			if(bSelf)
			{
				strPlayer = m_Listener.GetServerPlayerName();
				m_Listener.UpdateScore(strPlayer, (int)fScore, iGameNum);
			}
		}

		m_OnlineSessionScript.SiUpdatePlayerScore(strPlayer, (int)fScore, iGameNum);
	}
	
	// *********************************************************
	// **********		ONLINE CHALLENGE STUFF		************
	// *********************************************************	
	public bool IsNewOnlineChallengeAvailable()
	{
		if(m_strChallengeIdent == "") {
			return false;
		} 
		
		if(m_ProfileHandler.loadOnlineChallengeData("challenge_announced").Equals(m_strChallengeIdent))
		{
			return false;
		}
	
		
		if(m_ChallengeData == null)
		{
			Debug.Log("ChallengeData is null");
			return false;
		}
		
		bool bPlayerDataRequirements = true;
		switch(m_ChallengeData.Type)
		{
			case 3: 
				if(m_ProfileHandler.WasPlayerDataQuestionAsked("country"))
				{
					bPlayerDataRequirements = true;
				}
				else
				{
					bPlayerDataRequirements = false;
				}
				break;
				
			case 4:
				if(m_ProfileHandler.WasPlayerDataQuestionAsked("color"))
				{
					bPlayerDataRequirements = true;
				}
				else
				{
					bPlayerDataRequirements = false;
				}
				break;
			default:
				bPlayerDataRequirements = true;
				break;
		}
		
		if(bPlayerDataRequirements)
		{
			m_ProfileHandler.storeOnlineChallengeData("challenge_announced", m_strChallengeIdent);
		}
				
		return bPlayerDataRequirements;
	}
	
	public string GetChallengeName()
	{
		if(m_strChallengeIdent != null)
			return m_strChallengeIdent;
		else return "";
	}
	
	/// <summary>
	/// Starts a reconnect in challenge mode, so login completion leads to SetupOnlineChallenge and
	/// a fetch of the challenge data. If a previous challenge was played, the listener is also
	/// asked whether its result is ready.
	/// </summary>
	public void SetOnlineChallengeAvailable(string strIdent)
	{
			LoadOnlineChallengeData();
			if(strIdent == null) Debug.LogError("setOnlineChallenge with ident :" + strIdent);
			m_strChallengeIdent = strIdent;
	
			string strFormerlyPlayedChallenge = m_ProfileHandler.loadOnlineChallengeData("last_challenge_played");
			if(strFormerlyPlayedChallenge.Equals("")) 
				return; 
			m_Listener.IsOnlineChallengeResultAvailable(strFormerlyPlayedChallenge);
	}
	
	/// <summary>
	/// Unlike IsNewOnlineChallengeAvailable, this stores nothing. It also returns false for a
	/// challenge the profile records as already played, or when no challenge data has arrived.
	/// </summary>
	public bool OnlineChallengeAnnounced()
	{
		if(m_strChallengeIdent == null)
			return false;
		
		if(m_strChallengeIdent.Equals(""))
			return false;
		
		string strFormerlyPlayedChallenge = m_ProfileHandler.loadOnlineChallengeData("last_challenge_played");
		if(strFormerlyPlayedChallenge.Equals(m_strChallengeIdent))
			return false;
		
		if(!m_strChallengeIdent.Equals("") &&  m_ChallengeData != null)	
		{
			
			bool bPlayerDataRequirements = true;
			switch(m_ChallengeData.Type)
			{
				case 3: 
					if(m_ProfileHandler.WasPlayerDataQuestionAsked("country"))
					{
						bPlayerDataRequirements = true;
					}
					else
					{
						bPlayerDataRequirements = false;
					}
					break;
					
				case 4:
					if(m_ProfileHandler.WasPlayerDataQuestionAsked("color"))
					{
						bPlayerDataRequirements = true;
					}
					else
					{
						bPlayerDataRequirements = false;
					}
					break;
				default:
					bPlayerDataRequirements = true;
					break;
			}
			
			return bPlayerDataRequirements;
		}
		else return false;
	}
	
	public void SetOnlineChallengeResultAvailable(bool bAvailable)
	{
		Debug.Log("SetOnlineChallengeResultAvailable with bAvaibled = " + bAvailable);
		if(bAvailable)
		{
			m_ControlCenter.OnlineChallengeResultAvailable();
		}
	}
	
	public bool IsOnlineChallengeResultAvailable()
	{
		return true;
	}
	
	public bool OnlineChallengeReminded()
	{
		return true;
	}
	
	/// <summary>
	/// Reloads the four challenge slots from the profile before summing their scores, so the total
	/// matches what was saved after the last upload.
	/// </summary>
	public void DownloadChallengeResult()
	{
		LoadOnlineChallengeDataFromProfile();
		
		int iScore = 0;
		for(int index = 0 ; index <= m_iGameCounter; ++index)
		{
			iScore += Scores[index];
		}
		
		m_strLastChallengePlayed = m_ProfileHandler.loadOnlineChallengeData("last_challenge_played");
		m_Listener.DownloadResults(m_strLastChallengePlayed, iScore);
	}
	
	/// <summary>
	/// Shows the downloaded result with the saved game list and score total. It then clears
	/// last_challenge_played, which stops SetOnlineChallengeAvailable from asking about this result
	/// again.
	/// </summary>
	public void ChallengeResultReceived(DataContainerOnlineChallenge Data)
	{
		int iScore = 0;
		m_iPlayerPosition = Data.m_iPlayerRank;
		m_iChallengeType = Data.m_iChallengeIdent;
		LoadOnlineChallengeDataFromProfile();
		m_OnlineChallengeScript.SetFirstWindowData(GameIdents, NumTasks, Scores, m_iGameCounter, m_iChallengeType);
		
		for(int index = 0 ; index <= m_iGameCounter; ++index)
		{
			iScore += Scores[index];
		}
		
		string playername = "";
		string password = "";
		m_ProfileHandler.GetServerLoginData(ref playername, ref password);
		m_OnlineChallengeScript.SetData(Data, playername, m_ProfileHandler.GetPlayerIcon(), iScore);
		m_OnlineChallengeScript.ShowOC_GUI(true);
		m_ProfileHandler.storeOnlineChallengeData("last_challenge_played","");
	}
	
	//load challenge data from server
	public void LoadOnlineChallengeData()
	{
		ConnectAndLogin(BG_ONLINE.ONLINE_CHALLENGE);
	}
	
	private void SetupOnlineChallenge()
	{
		m_Listener.GetChallengeData(HelperFunctions.GetLanguageIdx());
	}
	
	public void ChallengeDataReceived(ChallengeData Data)
	{
		m_ChallengeData = Data;
		FillChallengeIntroBubbles(Data.Texts);
	}
	
	public int GetChallengeType()
	{
		return m_iChallengeType;
	}
	
	public int GetPlayerRankInOnlineChallenge()
	{
		return m_iPlayerPosition;
	}
	
	/// <summary>
	/// Games is a flat list of ident and task count pairs. The loop steps by two, through its own
	/// increment plus ++index, and writes pair n into slot index/2. For example, six entries give
	/// three games in slots 0 to 2, and m_iGameCounter ends at 2.
	/// </summary>
	public void StartOnlineChallenge()
	{
		m_GameChain.ClearSession();
		m_iGameCounter = -1;
		m_iOCDifficulty = m_ChallengeData.DifficultyArea;
		m_iChallengeType = m_ChallengeData.Type;
		for(int index = 0 ; index < m_ChallengeData.Games.Count ; index++ )
		{
			string ident = (string)m_ChallengeData.Games[index];
			int numTasks = System.Convert.ToInt32(m_ChallengeData.Games[index + 1]);
			string cat = GetGameCategory(ident);
			
			//these information are relevant for profile
			GameIdents[index / 2] = ident;
			NumTasks[index / 2] = numTasks;
			
			m_GameChain.AddGameToSession(ident, cat, m_iOCDifficulty, numTasks);
			m_iGameCounter++;
			++index;
		}
			
	
		m_GameChain.StartSession(WS_STATE.WS_ONLINE_CHALLENGE);
	}
	
	/// <summary>
	/// The event array gets one slot per non-null, non-empty text. Bubble i receives texts[i], so
	/// m_EventBubbles needs at least that many entries.
	/// </summary>
	private void FillChallengeIntroBubbles(ArrayList texts)
	{
		EventSequenceInput eventSeqInput = (EventSequenceInput)m_ChallengeIntroEvent.GetComponent("EventSequenceInput");
		
		//count
		int count = 0;
		for(int i = 0; i < texts.Count; i++)
		{
			if(texts[i] != null && !texts[i].Equals(""))
			{
				count++;
			}
		}
		
		eventSeqInput.m_Events = new EventBase[count];
		EventSpeechBubble eventBubble = null;
		
		for(int i = 0 ; i < count; ++i)
		{
			 eventBubble = 	(EventSpeechBubble) m_EventBubbles[i].GetComponent("EventSpeechBubble");
			 eventBubble.SetBubbleText((string)texts[i]);
			 eventSeqInput.m_Events[i] = eventBubble;
		}
	}
	
	/// <summary>
	/// Age is the year difference minus one when this year's birthday has not yet come. For
	/// example, a current month of 3 and a birth month of 5 subtract one. The birthdate is parsed
	/// with the en-AU culture, so it is read day first.
	/// </summary>
	public void OnlineChallengeFinished()
	{
		m_iChallengeScore = 0;
		for(int index = 0 ; index <= m_iGameCounter; ++index)
		{
			m_iChallengeScore += Scores[index];
		}
		
		string playername = "";
		string password = "";
		m_ProfileHandler.GetServerLoginData(ref playername, ref password);
		CultureInfo culture = new CultureInfo("en-AU");
		DateTime birthday = DateTime.Parse(m_ProfileHandler.GetUserData("birthdate"), culture);
		int age = DateTime.Now.Year -  birthday.Year;
		if(DateTime.Now.Month < birthday.Month){
			age--;
		}else if(DateTime.Now.Month == birthday.Month){
			if(DateTime.Now.Day < birthday.Day){
				age--;
			}	
		}
		
		Debug.Log("challenge finished uploadplayername " + playername);
		m_Listener.UploadChallengeScore(m_iChallengeScore, 
										Convert.ToInt32(m_ProfileHandler.GetUserData("icon")), 
										playername, 
										m_strChallengeIdent, 
										age , 
										m_ProfileHandler.GetUserData("gender_ident"),
										m_ProfileHandler.GetUserData("country_ident"),
										m_ProfileHandler.GetUserData("color_index"));
		
		
		m_ProfileHandler.incOnlineChallengePlayed();
		m_ControlCenter.m_bNewOnlineChallengeAvailable = false;
	}
	
	public void ReleaseOnlineChallengeScene()
	{
		m_OnlineChallengeScript.ReleaseOC_GUI();
	}
	
	//do stuff when score upload is successful here
	public void ScoreUploadSuccessful()
	{
		WriteOnlineChallengeDataToProfile();
	}
		
	public void SetOnlineChallengeScript(OnlineChallengeScript script)
	{
		m_OnlineChallengeScript = script;
	}
	
	public void ShowOnlineChallengeResult()
	{ 
		m_bShowResult = true;
		DownloadChallengeResult();

	}
	
	/// <summary>
	/// The score goes into the slot of the game chain's current index.
	/// </summary>
	public void SetOnlineChallengeScore(int iScore)
	{
		Scores[m_GameChain.GetIndex()] = iScore;
	}
	
	// hands all information for the session to profile handler
	public void WriteOnlineChallengeDataToProfile()
	{
		int lastIndex = -1;
		string strLastIndex = "";
		
		 do {
			lastIndex++;
			strLastIndex = m_ProfileHandler.loadOnlineChallengeData("date_day_" + lastIndex);
		}  while (!strLastIndex.Equals(""));
		
		
		DateTime daytime = DateTime.Now;
		m_ProfileHandler.storeOnlineChallengeData("date_day_" + lastIndex,"" + daytime.Day);
		
		m_ProfileHandler.storeOnlineChallengeData("date_month_" + lastIndex,"" + daytime.Month);
		
		m_ProfileHandler.storeOnlineChallengeData("date_year_" + lastIndex,"" + daytime.Year);
		
		if(m_strChallengeIdent == null){
			Debug.LogError("m_strchallengeIdent is null set it to empty string");
			m_strChallengeIdent = "";
		}
		m_ProfileHandler.storeOnlineChallengeData("last_challenge_played",m_strChallengeIdent);
		for(int index = 0; index < 4; ++index){
			if(index <= m_iGameCounter){
				m_ProfileHandler.storeOnlineChallengeData("ident_"+index,GameIdents[index]);
				m_ProfileHandler.storeOnlineChallengeData("task_"+index,NumTasks[index]+"");
				m_ProfileHandler.storeOnlineChallengeData("score_"+index,Scores[index]+"");
			} else {
				m_ProfileHandler.storeOnlineChallengeData("ident_"+index, "");				
				m_ProfileHandler.storeOnlineChallengeData("task_"+index,""+0);
				m_ProfileHandler.storeOnlineChallengeData("score_"+index,""+0);
			}
			
		}
		Debug.Log("m_iChallengeType is " + m_iChallengeType);
		m_OnlineChallengeScript.SetFirstWindowData(GameIdents, NumTasks, Scores, m_iGameCounter, m_iChallengeType);
		m_OnlineChallengeScript.ShowOC_GUI(false);
	}
	
	// sets arrays with challenge data after application startup
	public void LoadOnlineChallengeDataFromProfile()
	{
		int iChallengeDataIndex = 0;
		do{
			string gameident = m_ProfileHandler.loadOnlineChallengeData("ident_"+iChallengeDataIndex);
			
			if(gameident.Equals(""))
				return;
			
			Debug.Log("load challenge data from profile for game " + iChallengeDataIndex +" with ident " + gameident);
			GameIdents[iChallengeDataIndex] = gameident;
			
			NumTasks[iChallengeDataIndex] = System.Convert.ToInt32(m_ProfileHandler.loadOnlineChallengeData("task_"+iChallengeDataIndex));
			Scores[iChallengeDataIndex] = System.Convert.ToInt32(m_ProfileHandler.loadOnlineChallengeData("score_" + iChallengeDataIndex));
			m_iGameCounter = iChallengeDataIndex;
			iChallengeDataIndex++;
		}
		while(iChallengeDataIndex < 4);
	} 
	
	// *********************************************************
	// ****************		BUDDY SYSTEM	*******************
	// *********************************************************
	public bool InviteBuddy(string strUsername, int iIcon)
	{
		m_ControlCenter.SetTextTagValue("<invitation_playername>", strUsername);
		m_ControlCenter.SetTextTagValue("[invitation_playername]", strUsername);
		
		if(m_Listener.IsLoggedIn())
		{
			if(!m_ProfileHandler.IsBuddyFeatureOn())
			{
				m_ProfileHandler.SetBuddyFeatureOn();				
			}
			
			// send playerdata before or after invitation can lead to user being set up on server
			TransferPlayerDataToServer();
			
			m_Listener.SetAsBuddy(strUsername, false, iIcon);
			
			return true;
		}
		
		Debug.Log("Cannot send invites, no connection established");
		m_ControlCenter.m_EventMgr.TriggerEvent("Chars_");
		
		return false;
	}
	
	/// <summary>
	/// Invitations from names already in the buddy list are ignored. A new one is recorded in the
	/// profile, and this player's data is uploaded.
	/// </summary>
	public void InvitationReceived(string strName, int buddyIcon)
	{		
		m_ProfileHandler.SetBuddyFeatureOn();
		
		if(m_ProfileHandler.GetBuddyUserId(strName) == "")
		{
			m_ProfileHandler.BuddyListInvitationReceived(strName, buddyIcon);
			
			TransferPlayerDataToServer();
			
			Debug.Log("Invitation received from " + strName);
		}
	}
	
	/// <summary>
	/// The callback must be a CardSliderScript. When logged in, acceptance is confirmed later in
	/// BuddyDataAvailable through m_bWaitForAccept. When offline, the callback is told at once that
	/// acceptance failed.
	/// </summary>
	public void AcceptInvitation(string strName, CBGInterface BuddyCallback)
	{
		m_bWaitForAccept = false;
		m_ControlCenter.SetTextTagValue("<invitation_playername>", strName);
		m_ControlCenter.SetTextTagValue("[invitation_playername]", strName);
		m_BuddyCallback = BuddyCallback;
		if(m_Listener.IsLoggedIn())
		{
			m_bWaitForAccept = true;
			m_Listener.SetAsBuddy(strName, true, 0);
		}
		else
		{
			((CardSliderScript)m_BuddyCallback).InvitationAccepted(false);
		}
	}
	
	public void DeclineInvitation(string strName)
	{
	}
			
	/// <summary>
	/// m_bDeleteBuddy marks the removal as local, so RemoveBuddyLocal skips the "lost buddy" event.
	/// </summary>
	public void DeleteBuddy(string strName, CBGInterface BuddyCallback)
	{
		string strId = m_ProfileHandler.GetBuddyUserId(strName);

		m_BuddyCallback = BuddyCallback;
		Debug.Log("Trying to delete buddy: " + strName + " with id = " + strId);
		if(m_Listener.IsLoggedIn())
		{
			m_bDeleteBuddy = true;
			m_Listener.RemoveBuddy(strName, strId);	
		}
		else
		{
			((CardSliderScript)BuddyCallback).RemoveWarningScreen();
		}
	}
	
	public void InviteAccepted(string strName, string strId)
	{
		AddBuddyLocal(strName, strId);
	}
	
	/// <summary>
	/// Only in the idle state, clears the character bubbles and re-raises events from the bit
	/// flags: bit 1 for the daily test, bit 2 for the challenge, bit 4 for the invite. For example,
	/// a code of 5 triggers the daily test and invite events.
	/// </summary>
	public void CheckInviteBubble()
	{	
		if(m_ControlCenter.GetState() == WS_STATE.WS_IDLE)
		{
			m_ControlCenter.m_CharacterManager.CleanUpBubbles("Prof");
			m_ControlCenter.m_CharacterManager.CleanUpBubbles("Robo");
			m_ControlCenter.m_EventMgr.TriggerEvent("Chars_WhiteSpace");
			int iBubbleCode = m_ControlCenter.CheckWhiteSpaceBubbles();
			if((iBubbleCode & 0x01) == 0x01) m_ControlCenter.m_EventMgr.TriggerEvent("Chars_DailyTest");
			if((iBubbleCode & 0x02) == 0x02) m_ControlCenter.m_EventMgr.TriggerEvent("Chars_Challenge");
			if((iBubbleCode & 0x04) == 0x04) m_ControlCenter.m_EventMgr.TriggerEvent("Chars_Invite");
		}
	}
	
	/// <summary>
	/// Skipped if the name is already a buddy. The index is set to the current count, so the data
	/// reply is treated as the newly added buddy, and the "new buddy" event fires once the data
	/// arrives.
	/// </summary>
	public void AddBuddyLocal(string strName, string strId)
	{
		if(m_ProfileHandler.GetBuddyUserId(strName) != "")
		{
			return;
		}
		
		m_iCurrentBuddyIndex = m_ProfileHandler.GetBuddyCount();
		m_bWaitForBuddyData = true;
		RequestBuddyData(strId);
		strPlayEventName = strName;
	}
	
	/// <summary>
	/// The callback stored by the last DeleteBuddy or AcceptInvitation call must be a
	/// CardSliderScript. A removal that did not come from DeleteBuddy shows the "lost buddy" event.
	/// </summary>
	public void RemoveBuddyLocal(string strName)
	{
		m_ProfileHandler.BuddyDeleted(strName);
		((CardSliderScript)m_BuddyCallback).RemoveWarningScreen();
		
		if(!m_bDeleteBuddy)
		{
			m_ControlCenter.SetTextTagValue("<buddyname1>", strName);
			m_ControlCenter.SetTextTagValue("[buddyname1]", strName);
			m_ControlCenter.m_EventMgr.TriggerEvent("Chars_LostBuddy");
		}
		
		m_bDeleteBuddy = false;
	}
	
	public void TransferPlayerDataToServer()
	{
		// get data from local profile and transfer to server
		sbyte[] Data = m_ProfileHandler.GetPublicProfileBin();
		if(m_Listener != null && m_Listener.IsLoggedIn() && m_ProfileHandler.IsBuddyFeatureOn())
		{
			m_Listener.UploadPlayerData(Data);
		}
	}
	
	public void RequestBuddyData(string strUserId)
	{
		if(m_Listener.IsLoggedIn())
		{
			m_Listener.RequestBuddyData(strUserId);
		}
	}
	
	/// <summary>
	/// A pending new buddy is registered before its profile is updated. A pending acceptance
	/// notifies the card slider. Otherwise the next buddy in the list is requested, continuing the
	/// chain started by DoOnlineCheck until the count is reached.
	/// </summary>
	public void BuddyDataAvailable(string strId, string strName, sbyte[] Data)
	{
		if(m_bWaitForBuddyData)
		{
			m_ProfileHandler.BuddyInvitationAccepted(strName, strId);
		}
		m_bWaitForBuddyData = false;
		
		m_ProfileHandler.UpdateBuddyProfile(strName, Data);
		
		if(m_bWaitForAccept)
		{
			((CardSliderScript)m_BuddyCallback).InvitationAccepted(true);
			m_bWaitForAccept = false;
		}
		else
		{
			m_iCurrentBuddyIndex++;
			if(m_ProfileHandler.GetBuddyCount() > m_iCurrentBuddyIndex)
			{
				RequestBuddyData(m_ProfileHandler.GetBuddyUserId(m_ProfileHandler.GetBuddyName(m_iCurrentBuddyIndex)));
			}
		}
		
		if(strPlayEventName != "")
		{
			m_ControlCenter.SetTextTagValue("<buddyname1>", strPlayEventName);
			m_ControlCenter.SetTextTagValue("[buddyname1]", strPlayEventName);
			m_ControlCenter.m_EventMgr.TriggerEvent("Chars_NewBuddy");
		}
	}
	
	public void InvitePlayerToDuel(string strUsername, CBGInterface CallbackComp)
	{
		// calls from cardslider
		m_bInviteToDuel = true;
		m_BuddyCallback = CallbackComp;
		
		m_strDuellingPlayer = strUsername;
		string strId = m_ProfileHandler.GetBuddyUserId(strUsername);
		m_Listener.InviteToDuel(strId);
	}
	
	public void CancelDuelInvite()
	{
		if(m_bGetDuelTrophy)
		{
			return;
		}
		
		m_bDuel = false;
		m_bInviteToDuel = false;
		
		string strId = m_ProfileHandler.GetBuddyUserId(m_strDuellingPlayer);
		m_Listener.CancelDuelInvite(strId);
	}
	
	/// <summary>
	/// Ignored while an invite, duel or result screen is in progress, from names that are not
	/// buddies, or during a game state. Otherwise the invite is remembered and a duel bubble is
	/// shown.
	/// </summary>
	public void DuelInviteReceived(string strName)
	{
		// don't take new invites while in another session
		if(m_bInviteToDuel || m_bDuel || m_bShowResult) return;
		
		if(m_ProfileHandler.GetBuddyUserId(strName) == "") return;
		
		if(!m_ControlCenter.IsGameState())
		{
			m_bInviteToDuel = true;
			
			m_strDuellingPlayer = strName;
						
			m_ControlCenter.CreateDuelBubble(strName);
		}
	}
	
	/// <summary>
	/// The duel flag is set before the control center enters the online session, so LoginCompleted
	/// does not create or join a normal game.
	/// </summary>
	public void AcceptDuel()
	{
		string strId = m_ProfileHandler.GetBuddyUserId(m_strDuellingPlayer);
		m_Listener.AcceptDuel(strId);
		m_bDuel = true;
		
		m_ControlCenter.EnterOnlineSession();
		GameJoined(m_Listener.GetServerPlayerName(), m_Listener.GetPlayersOnline());
	}
	
	/// <summary>
	/// During a duel, a cancellation leaves the session and quits the scene. While only invited, it
	/// removes the duel bubble.
	/// </summary>
	public void DuelCancelled(string strName)
	{
		if(m_bDuel)
		{
			m_bInviteToDuel = false;
			m_bDuel = false;
			
			LeaveOnlineSession(true);
		}
		else if(m_bInviteToDuel)
		{
			m_bInviteToDuel = false;
			m_ControlCenter.KillDuelBubble();
		}
	}
	
	/// <summary>
	/// Switches to the duel only when an invite was sent or accepted. The callback must be the
	/// CardSliderScript stored with the invite.
	/// </summary>
	public void StartDuel()
	{
		SoundManager.StopSound("bg_sfx_19_ui_ticktack");
		
		if(m_bInviteToDuel)
		{
			m_bDuel = true;
			((CardSliderScript)m_BuddyCallback).SwitchToDuel();	
		}
	}
	
	public void RequestBuddyInfo(string strBuddyname, CBGInterface CallbackComp)
	{
		if(!m_Listener.IsLoggedIn()) return;
		
		m_BuddyCallback = CallbackComp;
		m_strBuddyToSearchFor = strBuddyname;
		string strUserId = m_ProfileHandler.GetBuddyUserId(strBuddyname);
		m_Listener.CheckBuddyOnlineStatus(strUserId);
	}
	
	// called by Xclass to notify that the onlinestatus of the reqeusted user is now available
	public void BuddyInfoAvailable(string strBuddyName, bool bOnline)
	{
		// Only the reply for the most recently requested buddy reaches the card slider.
		if(m_strBuddyToSearchFor == strBuddyName)
		{
			((CardSliderScript)m_BuddyCallback).SetOnlineStatus(strBuddyName, bOnline);
		}
	}
	
	public void SendBuddyPicMsg(string strBuddyName, int iPic)
	{
		string strUserId = m_ProfileHandler.GetBuddyUserId(strBuddyName);
		m_Listener.SendBuddyMsg(strUserId, iPic);
	}
	
	public void BuddyMsgReceived(string strBuddyName, int iPic)
	{
		// not to keep the profile message number in ranger
		m_ProfileHandler.IncReceivedPictureMessages();
		m_ControlCenter.CreateChatBubble(strBuddyName, iPic);
	}
	
	// *********************************************************
	// ********************	PATCHING	************************
	// *********************************************************
	public void DownloadPatchFile(string patch)
	{
		m_strPatchFile = patch;
		DownloadPatchFile();
	}
	
	/// <summary>
	/// The download is polled from Update, which saves the file once it is done.
	/// </summary>
	public void DownloadPatchFile()
	{		
		string patchLink =  "http://203.0.113.10/Braingame/Updates/" + m_strPatchFile;
		patchLink = HttpSender.LocalUrl(patchLink);
		
		m_Download = new WWW(patchLink);
	}
	
	/// <summary>
	/// Writes the patch under its file name, relative to the working directory, or under Assets/ on
	/// the macOS player. An empty name or empty download logs an error, and the download stays set.
	/// </summary>
	private void SavePatchFileToDisk()
	{
		// store the file
		if(m_strPatchFile == "" || m_Download.bytes.Length == 0)
		{
			Debug.LogError("patch download failed");
			return;
		}
			
		FileStream fStream;
		
		if(Application.platform == RuntimePlatform.OSXPlayer)
			fStream = new FileStream("Assets/" + m_strPatchFile, FileMode.OpenOrCreate, FileAccess.Write);
		else
			fStream = new FileStream(m_strPatchFile, FileMode.OpenOrCreate, FileAccess.Write);
		
		BinaryWriter fWriter = new BinaryWriter(fStream);
		
		
		byte[] fileBytes = m_Download.bytes;
		
		fWriter.Write(fileBytes, 0, fileBytes.Length);
		fWriter.Close();
		
		// copy to VirtualStore in Program Files too
		if(Application.platform == RuntimePlatform.WindowsPlayer && System.Environment.OSVersion.Version.Major == 6) // Windows Vista
		{
			// we need to get the path to the data directory to know where our assets are
			string fpath =  Application.dataPath;
			// then we go one folder up to hit the executable
			fpath = Path.GetFullPath(Path.Combine(fpath, ".."));
			
			// get the directory       
			string executableName = Path.GetFileName(fpath);
			
			// add path to VirtualStore in Program Files (x86)? under Vista (x64) or Program Files under Vista (x32)
			string programFilesDir = (executableName.EndsWith("(x86)")) ? "Program Files (x86)" : "Program Files";
			
			string userProfile = Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
			string savePath = userProfile + @"\VirtualStore";
	
			savePath += @"\" + programFilesDir;
			
			savePath += @"\" + executableName;
			
			savePath += @"\";
			
			savePath += m_strPatchFile;
		
			if(!File.Exists(savePath))
			{
				fStream = new FileStream(savePath, FileMode.OpenOrCreate, FileAccess.Write);
				fWriter = new BinaryWriter(fStream);
			
				fWriter.Write(fileBytes, 0, fileBytes.Length);
				fWriter.Close();
			}
		}
		
		m_Download = null;
		
		// Marks the download as complete on the same 0..5 scale used during progress.
		m_ControlCenter.m_ProfileManager.m_ProfileDisplayScript.SetPatchProgress(5);
	}
		
	// *************************************************************************
	// PRIVATE METHODS
	// *************************************************************************
	
	// get games for online session
	private void PickRandomGames()
	{
		// The games list component is found once and cached. PickRandomGames and GetGameCategory
		// share it.
		if(m_GameSetupDisplay == null)
		{
			m_GameSetupDisplay = (GameSetupDisplay)GameObject.Find("GamesListLogic").GetComponent("GameSetupDisplay");
		}
				
		int[] iNumGames = new int[] {5,5,5,5};
		
		// shuffle categories
		int[] iCatRand = new int[] {0, 1, 2, 3};
		HelperFunctions.ShuffleArray(ref iCatRand);
		
		// get game names and category names
		string strIdent;
		// Slot i draws a random game from the category at iCatRand[i]. Idents on the excluded list
		// repeat the same slot with a new draw.
		for(int i = 0; i < 4; ++i)
		{
			iNumGames[i] = HelperFunctions.GetRandomNumber(0,6);
			strIdent = m_GameSetupDisplay.m_Categories[iCatRand[i]].GetGameIdent(iNumGames[i]);
			
			// do not use games with weird FormEngine behaviour
			if(strIdent == "01_mem_unit_tracker" || strIdent == "05_mem_way_home" || 
				strIdent == "01_vis_car_race" || strIdent == "03_vis_gents_club" ||
				strIdent == "04_calc_sc_progression")
			{
				i--;
			}
		}
		// The final idents are looked up again from the stored indexes, together with each
		// category's name.
		for(int index = 0; index < 4; index++)
		{
			GameIdents[index] = m_GameSetupDisplay.m_Categories[iCatRand[index]].GetGameIdent(iNumGames[index]);
			CategoryNames[index] = m_GameSetupDisplay.m_Categories[iCatRand[index]].m_strCategoryName;
		}
	}
	
	//Didnt want to rewrite games for challenge data so I do this lookup there
	private string GetGameCategory(string ident)
	{
		if(m_GameSetupDisplay == null)
		{
			m_GameSetupDisplay = (GameSetupDisplay)GameObject.Find("GamesListLogic").GetComponent("GameSetupDisplay");
		}
		for(int categoryIndex = 0 ; categoryIndex < m_GameSetupDisplay.m_Categories.Length; ++categoryIndex){
			for(int gameIndex = 0 ; gameIndex < m_GameSetupDisplay.m_Categories[categoryIndex].GetGameCnt(); ++gameIndex){
				if(m_GameSetupDisplay.m_Categories[categoryIndex].GetGameIdent(gameIndex).Equals(ident)){
					return m_GameSetupDisplay.m_Categories[categoryIndex].m_strCategoryName;
				}
			}
		}
		
		Debug.Log("no game ident found that equals the parsed string returning null");
		return null;
	}
}
