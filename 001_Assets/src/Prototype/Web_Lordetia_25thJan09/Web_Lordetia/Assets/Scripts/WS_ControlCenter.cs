/*
 * Acts as the central state controller for this Unity scene. It holds references to the scene's
 * other managers and moves them through a single WS_STATE value. SetState is the hub: it clears
 * the character bubbles, runs a teardown branch for the old state and a setup branch for the new
 * one (popping the game window in or out, loading scenes, triggering character events), then
 * records the state and picks the music. Update counts idle time; every FEEDBACKTIME seconds it
 * plays the highest pending bit of m_iPrioFlags, then checks for patches, challenge results,
 * announcements and invitations. Window animations call back into this class by method name when
 * they finish, and ParseText and ShowToolTip fill placeholder tags in localized text from profile
 * data.
 */
using System;
using System.IO;
using System.Collections;
using System.Diagnostics;

using UnityEngine;
using ReminderDll;

//-------------------------------------------------------------------------------



public class WS_ControlCenter : MonoBehaviour
{
	/// <summary>
	/// Passed as the second argument to GetLocalized for every tooltip lookup in ShowToolTip and
	/// DynamicTooltipReplacement.
	/// </summary>
	private const string TOOLTIP = "Tooltip";
	private const string WS_GAME_WINDOW = "a_whitespace_gamewindow";

	// shader references (for changing of alpha textures)
	private const string MASK = "_Mask";

	// whitespace id string
	private const string WHITESPACE = "WHITESPACE";

	/// <summary>
	/// Seconds of accumulated time in m_fFeedbackTime before Update plays the next priority event
	/// while idle. SetState resets the counter on every call, so any state change restarts the
	/// wait.
	/// </summary>
	private const float FEEDBACKTIME = 30.0f;

	// callbacks for animation
	private const string SHOWIDLE = "ShowIdle";
	/// <summary>
	/// These are handed to the window animations as m_strCallbackIdent. SHOWIDLE, SHOWSTATISTICS,
	/// SHOWGAMESLIST, SHOWGAME, SHOWHOTSEAT and SHOWTROPHYROOM equal the names of private methods
	/// below, so the animation's end callback lands on the matching Show method.
	/// </summary>
	private const string SHOWSTATISTICS = "ShowStatistics";
	private const string SHOWGAMESLIST = "ShowGamesList";
	private const string SHOWGAME = "ShowGame";
	private const string SHOWHOTSEAT = "ShowHotSeat";
	private const string SHOWONLINESESSION = "ShowOnlineSession";
	private const string SHOWTROPHYROOM = "ShowTrophyRoom";
	
	/// <summary>
	/// Bubble flags are distinct powers of two, so CheckWhiteSpaceBubbles can sum them into one int
	/// and callers test each with a bitwise AND. As written, CheckWhiteSpaceBubbles only ever adds
	/// DAILYTEST_BUBBLE.
	/// </summary>
	public const int DAILYTEST_BUBBLE = 1;
	public const int ONLINECHALLENGE_BUBBLE = 2;
	public const int INVITE_BUBBLE = 4;
	
	/// <summary>
	/// Each key does two jobs: it is a GetUserData key in ParseText, and it is a switch label in
	/// EnterPlayerDataQuestion that selects the sequence step. COLOUR's value is spelled "color".
	/// </summary>
	private const string COUNTRY = "country";
	private const string CITY = "city";
	private const string COLOUR = "color";
	private const string HOBBY = "hobby";
	private const string FOOD = "food";
	
	/// <summary>
	/// Priority bits, where a lower value means higher priority. FillPriorityEventList returns the
	/// session flags that are stored in m_iPrioEventFlags. CheckEventPriority fills m_iPrioFlags,
	/// which Update consumes from the most urgent bit down. PlayPriorityEvent switches on exactly
	/// one of these values, so a combined value falls to its default branch.
	/// </summary>
	private const int ONLINE_CHALLENGE_RESULT_PRIORITY = 1;
	private const int PLAYER_DATA_QUESTION_PRIORITY = 2;
	private const int PLAYER_AWARENESS_QUESTION_PRIORITY = 4;
	private const int ANNOUNCE_ONLINE_CHALLENGE_PRIORITY = 8;
	private const int REMIND_ONLINE_CHALLENGE_PRIORITY = 16;
	private const int REMINDER_PRIORITY = 32;
	private const int HINTS_PRIORITY = 64;
	private const int SMALLTALK_PRIORITY = 128;
	
	/// <summary>
	/// Awareness question index that EnterFeedback treats as the last-game-played question; any
	/// index above it sends EnterFeedback back to the profile's question list. The same value (19)
	/// is also used as a raw jump step in Update's early-morning small talk.
	/// </summary>
	private const int PAQ_COUNT = 19;
	

	/// <summary>
	/// Pending Update events as priority bits. Each branch in Update rebuilds this from the
	/// lower-priority bits only, so a played event is dropped. Small talk re-adds itself, so it
	/// repeats for the rest of the session.
	/// </summary>
	private int m_iPrioFlags = 0;
	/// <summary>
	/// Result of FillPriorityEventList, set when leaving profile selection. ShowIdle reads its
	/// awareness and player-data bits to decide which intro to play once per session.
	/// </summary>
	private int m_iPrioEventFlags = 0;
	private bool m_bSpecialSmallTalkPlayed = false;
	/// <summary>
	/// Local patch level as an integer. SetLatestVersionNumber compares it with the server's number
	/// and raises it to build the patch file name.
	/// </summary>
	private int m_iVersionNumber = 102;
	/// <summary>
	/// Random position in the list returned by GetPossibleAwarenessQuestions; -1 until one is
	/// drawn.
	/// </summary>
	private int m_iPAQIndex = -1;
	
	/// <summary>
	/// While true, OnGUI draws nothing and SetState skips its music selection.
	/// </summary>
	public bool m_bLoadingApp = true;
	
	// rotation-scripts
	public AnimRotation m_RotateWindow1st;
	public AnimRotation m_RotateWindow2nd;
	public AnimRotation m_RotateWindowBack1st;
	public AnimRotation m_RotateWindowBack2nd;

	// fading-scripts
	public AnimFading m_FadeInWindow;
    public AnimFading m_CompareFadeInWindow;
    public AnimFading m_CompareFadeOutWindow;

	// scalings-scripts
	public AnimScaling m_ScaleInWindow;	
	public AnimScaling m_ScaleOutWindow;

	// second camera animations
	public AnimRotation m_RotateTutorialIn;
	public AnimRotation m_RotateTutorialOut;
	public AnimPosition m_MoveTutorialIn;
	public AnimPosition m_MoveTutorialOut;

	// WS references
	public WS_GameSetup m_GameSetup;
	public WS_ProfileHandler m_ProfileHandler;
	public WS_ProfileManager m_ProfileManager;
	public WS_StatisticsManager m_StatisticsManager;
	public WS_GamesChainScript m_GamesChainScript;
	public WS_BrainWorkout m_BrainWorkout;
	public WS_DailyTest m_DailyTest;
	public WS_OnlineSession m_OnlineSession;
	public OnlineChallengeScript m_OnlineChallengeScript;
	public WS_HotSeat m_Hotseat;	
	public WS_CharacterManager m_CharacterManager;
	public WS_TutorialScript m_TutorialScript;
	public WS_TrophyRoom m_TrophyRoom;
	public ResultScreenScript m_ResultScreen;
	public CardSliderScript m_CardSliderScript;
	public MouseScript m_MouseScript;
	public PlayerAwarenessScript m_FeedbackSetup;
	public WS_EventMgr m_EventMgr;

	// external things
	public Font m_JapFont;
	public Font m_SmallGuiFont;
	public Font m_VerySmallGuiFont;
	
	
	public Transform m_Infobar;
	public GUIText m_InfobarText;
	public Texture m_EmptyTex;
	public Transform m_GameWindowShadow;
    public Transform m_GameWindow;
	public RenderTexture m_TexRender;
	public Texture m_TexRenderBig;
	
	public Transform m_Chair;
	public Transform m_Lamp;

	/// <summary>
	/// ChangeRoboToys indexes this array with GetRandomNumber(0, 3), so the array length and that
	/// range must agree.
	/// </summary>
	public Transform[] m_RoboToys = new Transform[3];
	
	/// <summary>
	/// Gate for the second half of Update (patch, challenge result, announcements, invites).
	/// Chars_Enter and the completion handlers set it; InitWS, the patch path and the
	/// challenge-result path clear it.
	/// </summary>
	private bool m_bAllowWSEvent = false;
	private bool m_bPropsIn = false;
	
	public bool m_bHideInfoBar = false;
	
	public string m_VersionNumber;
	
	public AnimPosition m_ProfPropsIn;
	public AnimPosition m_RoboPropsIn;
	public AnimPosition m_ProfPropsOut;
	public AnimPosition m_RoboPropsOut;
	
	public GameObject m_BGMusic;
	
	public Camera m_AssetCam1;
	public Camera m_AssetCam2;
	
	public GUIStyle m_StyleReminderOn;
	public GUIStyle m_StyleReminderOff;
	public GUIStyle m_StyleSoundOn;
	public GUIStyle m_StyleSoundOff;
	
	public GUIStyle m_QuitButtonStyle;
	public GUIStyle m_QuitButtonBlockedStyle;
	public GUIStyle m_QuitButtonActiveStyle;
	
	/// <summary>
	/// Text drawn by the F8 overlay in ActivateCheats.
	/// </summary>
	private string m_strFps;
	private string m_strLoadGame;
	/// <summary>
	/// Next screenshot number; TakeScreenshot advances it past existing files.
	/// </summary>
	private int m_iScreenShotNum = 0;
	
	private bool m_bToolTipShown = false;
	
	/// <summary>
	/// Set by LeaveFirstDailyEvent. Leaving profile selection then skips MovePropsIn and
	/// Chars_Enter, and SetToNewProfileSelection resets it.
	/// </summary>
	private bool m_bFirstDailyTest = false;
	private bool m_bOnlineChallengeBubble = false;
	private bool m_bInviteBubble = false;
	/// <summary>
	/// True once the idle whitespace has posted its navigation bubbles. Update's patch, result,
	/// announcement, challenge and invite checks all require it.
	/// </summary>
	private bool m_bNaviBubbles = false;
	/// <summary>
	/// Key of the next unanswered player-data question from CheckPlayerDataQuestionAvailable. Null
	/// or empty means none is pending, which lets Update's small talk jump to special steps.
	/// </summary>
	private string m_strPlayerDataQuestion = null;
	
	private WS_STATE m_State = WS_STATE.WS_EMPTY;
	/// <summary>
	/// State to return to when a tutorial, menu tutorial or science-info sequence ends.
	/// SequenceFinished and EnterGameCountdown restore it.
	/// </summary>
	private WS_STATE m_StateBeforeSequence = WS_STATE.WS_EMPTY;
	
	/// <summary>
	/// True until the first idle greeting or intro of a session. RestartBrainGame sets it back so
	/// the next profile gets the first-time greeting.
	/// </summary>
	private bool m_bWSFirstTime = true;

	/// <summary>
	/// Read once when the component is created. OnGUI flips it together with SoundManager when the
	/// sound button is pressed.
	/// </summary>
	public bool m_bSoundActive = SoundManager.IsSoundActive();
	
	private bool m_bMenuTutorial = false;
	/// <summary>
	/// Tutorial event name passed to StartTutorial when m_bMenuTutorial is set.
	/// </summary>
	private string m_strTutorialEvent = "";
	
	/// <summary>
	/// Alpha mask of the game window captured before a tutorial or science info; WindowTexChanged
	/// puts it back.
	/// </summary>
	private Texture m_AlphaTexBeforeTutorial;
	
	public bool m_bTutorialBeforeGame = false;
	
	private bool m_bFpsDisplay = false;
	private bool m_bTimeStamp = false;
	
	/// <summary>
	/// Reset at the start of every Update and set by the first SetState call that reaches its end.
	/// A second SetState in the same frame still runs both switch branches but leaves m_State
	/// unchanged.
	/// </summary>
	private bool m_bStateChange;
	private bool m_bOnlineDisplay = false;
	
	private bool m_bReminderRunning = false;
	/// <summary>
	/// Scene-load flags: each of these scenes is loaded on first entry, and later entries only
	/// restart the session or display.
	/// </summary>
	private bool m_bHotSeatLoaded = false;
	private bool m_bTrophyRoomLoaded = false;
	/// <summary>
	/// Choose between the "_First" and plain challenge/invite character events. The idle setup sets
	/// them true on the first greeting of a session and false otherwise.
	/// </summary>
	private bool m_bChallengeBubbleFirstTime = true;
	private bool m_bInviteBubbleFirstTime = true;
	private bool m_bShowOnlineChallengeResult = false;
	private bool m_bOnlineSessionLoaded = false;

	/// <summary>
	/// Seconds since the last state change or priority event; compared with FEEDBACKTIME in Update.
	/// </summary>
	public float m_fFeedbackTime = 0f;
	/// <summary>
	/// Set by SetLatestVersionNumber when the server has a newer version; IsPatchAvailable exposes
	/// it.
	/// </summary>
	private bool m_bPatch;
	private bool m_bFeedback = true;
	public Texture[] m_TexCursor;

	/// <summary>
	/// Remembers that the current tooltip came from one of OnGUI's own buttons, so OnGUI can remove
	/// it once GUI.tooltip is empty again.
	/// </summary>
	private bool m_bButtonTooltip = false;
	private GUIContent m_ContentPowerButton = new GUIContent();
	private GUIContent m_ContentSoundButton = new GUIContent();
	private GUIContent m_ContentReminderButton = new GUIContent();

	/// <summary>
	/// Awareness index that PlayPriorityEvent passes to EnterFeedback; it cycles 0 to 19.
	/// </summary>
	private int m_iAwarenessCnt = 0;
	/// <summary>
	/// Reminder step used by PlayPriorityEvent; it cycles 0 to 8.
	/// </summary>
	private int m_iReminderTest = 0;

	private string m_strDuelPartner;
	public bool m_bNewOnlineChallengeAvailable = false;
	
	private string m_strOnlineChallengeReminder = "";
	private LogFile eventLog = new LogFile("EventLog");

	/// <summary>
	/// Custom placeholder-to-value pairs from SetTextTagValue. ParseText applies them only when
	/// none of its built-in tags changed the text.
	/// </summary>
	private Hashtable m_TagTable = new Hashtable();
	private bool m_bQuitMenuBlocked = false;
	
	private bool m_bGameWindowPopedIn = false;
	private bool m_bOpenQuitMenuAfterTutorial = false;
	private bool m_bOnlineChallengeRunning = false;
	private bool m_bWSTutorialRunning = false;
	private bool m_bQuitMenuAfterWSTutorial = false;
	/// <summary>
	/// Each intro in ShowIdle plays at most once per session; RestartBrainGame clears both flags.
	/// </summary>
	private bool m_bPDQAsked = false;
	private bool m_bPAQAsked = false;
	private bool m_bRestartGame = false;
	/// <summary>
	/// True while a warning, question or awareness event plays before the idle whitespace. It
	/// suppresses the normal whitespace greeting in SetState.
	/// </summary>
	private bool m_bEventBeforeWS = false;
	/// <summary>
	/// SetEmptyAlphaMask and SetAlphaMask do nothing while this is false.
	/// </summary>
	private bool m_bAlphaTexChangeAllowed = true;
	public bool m_bPrioEvents = false;
	/// <summary>
	/// Sub-state and category of the screen that opened a menu tutorial. EnterMenuTutorial reads
	/// them with GetSecondState, and SequenceFinished writes them back.
	/// </summary>
	private int m_iSecondMenuState = -1;
	private int m_iOldCat = -1;
	//--------------------------------------------------
	
	//--------------------------------------------------
	#region Methods
    public bool IsPatchAvailable()
    {
    	return m_bPatch;
    }
    
    /// <summary>
    /// Other scripts reach the shared event manager through this.
    /// </summary>
    public WS_EventMgr GetEventMgr()
    {
    	return m_EventMgr;
    }
    
	/// <summary>
	/// Unity start-up: hides the info bar and mouse and prepares the tooltip keys of the three
	/// OnGUI buttons. It also decides m_bReminderRunning, which may be written up to three times:
	/// first by the plugin query, then by the Windows version check (which can only set it true),
	/// or on Mac by the stored reminder setting.
	/// </summary>
	void Start()
	{
		
//	statics
		m_VersionNumber = "1.0.2";
		
		ChangeInfobarText("");
		
		UnityEngine.Debug.Log("Render texture mipmaps: " + m_TexRender.useMipMap);
	
		m_MouseScript.SetMouseEnabled( false );
		Input.ResetInputAxes();
		m_Infobar.gameObject.SetActiveRecursively( false );
		
		m_QuitButtonActiveStyle = m_QuitButtonStyle;
		// OnGUI shows these keys through GUI.tooltip, and ShowToolTip then resolves them as
		// localization keys.
		m_ContentPowerButton.tooltip = "whitespace_power_button";
		m_ContentSoundButton.tooltip = "audio_toggle_button";
		m_ContentReminderButton.tooltip = "whitespace_reminder_tool_button";
		
		
		// The native reminder plugin is only called in a built Windows player, never in the
		// editor.
		if (!Application.isEditor && Application.platform == RuntimePlatform.WindowsPlayer)
		{
			ReminderPlugin.BraingameStarted();
		}
		
		if (!Application.isEditor && Application.platform == RuntimePlatform.WindowsPlayer)
		{
			if (ReminderPlugin.ReminderRunning())
			{
				m_bReminderRunning = true;
			}
			UnityEngine.Debug.Log("reminder tool running = " + m_bReminderRunning);
		}
			
		if (Application.platform == RuntimePlatform.WindowsPlayer)
		{
			string appData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);
			string assetsDir = Application.dataPath;
			
			bool is_vista_or_later = Environment.OSVersion.Version.Major >= 6;
			bool is_xp_sp1_or_later = false;
			
			// Pre-6 Windows counts as SP1-or-later only for the exact strings "Service Pack 1" or
			// empty. For example, major version 5 with "Service Pack 2" leaves both flags false,
			// so the plugin's answer stands.
			if (Environment.OSVersion.Version.Major < 6)
			{
				if (Environment.OSVersion.ServicePack == "Service Pack 1" || Environment.OSVersion.ServicePack == "") 
				{
					is_xp_sp1_or_later = true;
				}
			}
			
			
			
			if (is_vista_or_later || is_xp_sp1_or_later)
			{
				m_bReminderRunning = true;
				UnityEngine.Debug.Log("reminder button disabled");
			}
			
		}
		else
		
		{
			if (Application.platform == RuntimePlatform.OSXPlayer)
			{
				// Needs at least three entries. A third entry of exactly "true" leaves the
				// reminder marked not running; any other value marks it running.
				String[] settings = HelperFunctions.ReadReminderSettings();
				UnityEngine.Debug.Log("reminder setting: " + settings[2]);
				if (settings[2] == "true")
				{
					m_bReminderRunning = false;
				}
				else
				{
					m_bReminderRunning = true;	
				}
			}
		}
	}
	////////////////////////////////////////////////////////////////////////////////////
	
	public void InitWS() 
	{	
		// Entry into profile selection, called from outside after start-up. The first call leaves
		// WS_EMPTY, so SetState's WS_EMPTY teardown triggers Set_AwarenessItems and picks a robot
		// toy.
		SetState( WS_STATE.WS_PROFILE_SELECT );
		
		if ( !m_bHideInfoBar )
			m_Infobar.gameObject.SetActiveRecursively( true );
		
		// Both checks can apply. A width of 800 ends with the very small font, 1000 with the small
		// font, and anything above 1024 keeps the font set in the scene.
		if ( Screen.width <= 1024 )
		{
			m_InfobarText.font = m_SmallGuiFont;
		}
		
		if ( Screen.width <= 800 )
		{
			m_InfobarText.font = m_VerySmallGuiFont; 
		}

		m_AssetCam1.enabled = false;
		m_AssetCam2.enabled = false;
		
		// Update's event checks stay off until Chars_Enter or a completion handler turns them back
		// on.
		m_bAllowWSEvent = false;
		
		CheckVersionNumber();
	}
    ////////////////////////////////////////////////////////////////////////////////////
    void Update()
    {
    	// Per frame, first plays timed priority events while idle, then (only if m_bAllowWSEvent)
    	// checks in order for a patch, a challenge result, an announced challenge, a challenge
    	// bubble and buddy invitations. The first three return as soon as they match.
    	if (m_bHideInfoBar) UnityEngine.Debug.Log(m_Infobar.active);
		
    	
    	// handle feedback state
        m_bStateChange = false;
		
		m_fFeedbackTime += Time.deltaTime;
			
		// Only one branch runs per timeout, chosen by the most urgent pending bit. Each branch
		// rebuilds m_iPrioFlags from the lower-priority bits, so the events step down towards
		// small talk.
		if (m_fFeedbackTime > FEEDBACKTIME && m_bPrioEvents && m_State == WS_STATE.WS_IDLE)
		{
			// Marks the reminder section as entered so the check further down in Update will not
			// queue it again. Example: flags 16|32|128 = 176 become 32+128 = 160.
			if ((m_iPrioFlags & REMIND_ONLINE_CHALLENGE_PRIORITY) == REMIND_ONLINE_CHALLENGE_PRIORITY)
			{
				TriggerEvent("Chars_RemindChallenge");
				m_ProfileHandler.SectionEntered(m_strOnlineChallengeReminder);
				
				int tempPrio = 0;
				
				if ((m_iPrioFlags & REMINDER_PRIORITY) == REMINDER_PRIORITY)	tempPrio += REMINDER_PRIORITY;
				if ((m_iPrioFlags & HINTS_PRIORITY) == HINTS_PRIORITY)			tempPrio += HINTS_PRIORITY;
				if ((m_iPrioFlags & SMALLTALK_PRIORITY) == SMALLTALK_PRIORITY)	tempPrio += SMALLTALK_PRIORITY;
				
				m_iPrioFlags = (int)tempPrio;
			}
			else if ((m_iPrioFlags & REMINDER_PRIORITY) == REMINDER_PRIORITY)
			{
				// check if next reminder available
				int iReturnValue = m_ProfileHandler.CheckReminderAvailable();
				
				if (iReturnValue >= 0)
				{
					m_EventMgr.StartSequence("Chars_Reminder");
					m_EventMgr.JumpToStep(iReturnValue);
					m_EventMgr.StopSequence();
				}
				else
				{
					TriggerEvent("Chars_Hints");	
				}
				
				// Keeps hints and small talk, e.g. 32|64|128 = 224 becomes 192.
				int tempPrio = 0;
				if ((m_iPrioFlags & HINTS_PRIORITY) == HINTS_PRIORITY)			tempPrio += HINTS_PRIORITY;
				if ((m_iPrioFlags & SMALLTALK_PRIORITY) == SMALLTALK_PRIORITY)	tempPrio += SMALLTALK_PRIORITY;
				
				m_iPrioFlags = (int)tempPrio;
			}
			else if ((m_iPrioFlags & HINTS_PRIORITY) == HINTS_PRIORITY)
			{
				// From here only small talk remains, so it plays every FEEDBACKTIME seconds until
				// the flags are refilled.
				TriggerEvent("Chars_Hints");
				m_iPrioFlags = 0;
				m_iPrioFlags += SMALLTALK_PRIORITY;
			}
			else if ((m_iPrioFlags & SMALLTALK_PRIORITY) == SMALLTALK_PRIORITY)
			{
				// A special small talk plays at most once until RestartBrainGame clears
				// m_bSpecialSmallTalkPlayed. Birthday checks go first, then fixed calendar days,
				// then time of day.
				bool bSpecial = false;
				
				if (!m_bSpecialSmallTalkPlayed)
				{
					// The birth date is parsed in en-AU culture (day before month). DateTime.Parse
					// throws a FormatException if the stored text is not a date.
					DateTime today = DateTime.Now;
					{
						//default time zone problem, parse date with AUS local culture!
						IFormatProvider culture = new System.Globalization.CultureInfo("en-AU", true);
						//played on birthdate
						DateTime birthday = DateTime.Parse(m_ProfileHandler.GetUserData("birthdate"), culture);
						
							
						if (today.Day == birthday.Day && today.Month == birthday.Month)
						{
							m_EventMgr.StartSequence("Chars_SmalltalkSpecial");
							m_EventMgr.JumpToStep(10);
							m_bSpecialSmallTalkPlayed = true;
						}
						else
						{
							// Step 11 needs today to be earlier than birth date plus 30 days, the
							// same year as the parsed date, and no "Birthday<year>" section yet.
							// Recording that section limits it to once per calendar year.
							DateTime birthdayDateAdded = birthday.AddDays(30);
							// second smalltalk
							String strKey = "Birthday" + today.Year.ToString();
							
							if (DateTime.Compare(today, birthdayDateAdded) < 0 && today.Year == birthday.Year && !m_ProfileHandler.HasEnteredSection(strKey))
							{
								m_EventMgr.StartSequence("Chars_SmalltalkSpecial");
								m_EventMgr.JumpToStep(11);
								m_bSpecialSmallTalkPlayed = true;
								m_ProfileHandler.SectionEntered(strKey);
							}
						}
						
						// Calendar steps: 24 December gives 13; 25 to 30 December gives 14,
						// because the 24th is caught first; 1 to 7 January gives 12.
						if (!m_bSpecialSmallTalkPlayed && today.Day == 24 && today.Month == 12)
						{
							m_EventMgr.StartSequence("Chars_SmalltalkSpecial");
							m_EventMgr.JumpToStep(13);
							m_bSpecialSmallTalkPlayed = true;
						}
						else if (!m_bSpecialSmallTalkPlayed && (today.Day >= 24 && today.Day <= 30) && today.Month == 12)
						{
							m_EventMgr.StartSequence("Chars_SmalltalkSpecial");
							m_EventMgr.JumpToStep(14);
							m_bSpecialSmallTalkPlayed = true;
						}
						else if (!m_bSpecialSmallTalkPlayed && (today.Day >= 1 && today.Day <= 7) && today.Month == 1)
						{
							m_EventMgr.StartSequence("Chars_SmalltalkSpecial");
							m_EventMgr.JumpToStep(12);
							m_bSpecialSmallTalkPlayed = true;
						}
						else
						{
							// Hours 19 to 23 and 0 to 2 pick step 15 or 16 from the roll. Hours 4
							// to 8 pick 18 or PAQ_COUNT. Hour 12 picks 17. Hours 3, 9 to 11 and 13
							// to 18 play nothing special here.
							if ((today.Hour > 18 || today.Hour < 3) && !m_bSpecialSmallTalkPlayed)
							{
								m_EventMgr.StartSequence("Chars_SmalltalkSpecial");
								
								int iJump = HelperFunctions.GetRandomNumber(0, 100);
								if (iJump > 50)
								{
									m_EventMgr.JumpToStep(15);
								}
								else
								{
									m_EventMgr.JumpToStep(16);
								}
								
								m_bSpecialSmallTalkPlayed = true;
							}
							else if (!m_bSpecialSmallTalkPlayed && today.Hour > 3 && today.Hour < 9)
							{
								m_EventMgr.StartSequence("Chars_SmalltalkSpecial");
								
								int iJump = HelperFunctions.GetRandomNumber(0, 100);
								if (iJump > 50)
								{
									m_EventMgr.JumpToStep(18);
								}
								else
								{
									m_EventMgr.JumpToStep(PAQ_COUNT);
								}
								m_bSpecialSmallTalkPlayed = true;
							}
							else if (!m_bSpecialSmallTalkPlayed && today.Hour > 11 && today.Hour < 13)
							{
								m_EventMgr.StartSequence("Chars_SmalltalkSpecial");
								m_EventMgr.JumpToStep(17);
								m_bSpecialSmallTalkPlayed = true;
							}
						}
					}
					
					bSpecial = m_bSpecialSmallTalkPlayed;
				}
				
				// Ordinary small talk. On a roll below 51, and only when no player-data question
				// is pending, it swaps to a random early step of the special sequence instead.
				if (bSpecial == false)
				{
					m_EventMgr.StartSequence("Chars_Smalltalk");
					
					int iRandomSeq = HelperFunctions.GetRandomNumber(0, 100);
					
					if (iRandomSeq < 51)
					{
						if (m_strPlayerDataQuestion == null || m_strPlayerDataQuestion == "")
						{
							
							m_EventMgr.StopSequence();
			
							m_EventMgr.StartSequence("Chars_SmalltalkSpecial");
							
							int jump = -1;
							// Repeats only while the drawn value is negative.
							do
							{
								jump = HelperFunctions.GetRandomNumber(0, 10);
							
							}while (jump < 0);
							
							m_EventMgr.JumpToStep(jump);
						}
					}
				}
				
				// Small talk is kept as the only pending bit.
				m_iPrioFlags = 0;
				m_iPrioFlags += SMALLTALK_PRIORITY;
			}
			
			// Restarts the wait even if no bit was set and nothing played.
			m_fFeedbackTime = 0f;
		}
		
		// handle challenge result
		if (!m_bAllowWSEvent) return;

		// A pending patch outranks every other idle event. It also shuts off further events,
		// because the patch state ends with the application quitting in LeavePatchState.
		if (IsPatchAvailable() && m_State == WS_STATE.WS_IDLE && m_bNaviBubbles)
		{
			EnterPatchState();
			m_bAllowWSEvent = false;
			return;
		}
		
		// Needs the challenge scene script. Without it the flag stays set and this returns every
		// frame without showing the result.
		if (m_bShowOnlineChallengeResult && m_State == WS_STATE.WS_IDLE && m_bNaviBubbles)
		{
			if (m_OnlineChallengeScript != null)
			{
				m_CharacterManager.CleanUpBubbles("Prof");
				m_CharacterManager.CleanUpBubbles("Robo");
				m_EventMgr.ClearTBubbleEvents();
			
				m_bShowOnlineChallengeResult = false;
				m_OnlineSession.ShowOnlineChallengeResult();
	
				// don't let the characters do anything
				m_bPrioEvents = false;
				m_bAllowWSEvent = false;
			}
			return;
		}
		
		// handle announced challenge
		if (m_bNewOnlineChallengeAvailable && m_State == WS_STATE.WS_IDLE && m_bNaviBubbles)
		{
			string strChallenge = m_OnlineSession.GetChallengeName();
			if (strChallenge != null && strChallenge != "" && !m_ProfileHandler.HasEnteredSection(strChallenge) )
			{
					TriggerEvent("Chars_AnnounceChallenge");
					m_ProfileHandler.SectionEntered(strChallenge);	
					
					m_bNewOnlineChallengeAvailable = false;
			}

			return;
		}
		
		// handle new challenge dialog if needed
		if (!m_bOnlineChallengeBubble && m_State == WS_STATE.WS_IDLE && m_bNaviBubbles && m_OnlineSession.OnlineChallengeAnnounced())
		{
			string strChallenge = m_OnlineSession.GetChallengeName();
			
			// With no challenge name this stays today, so the day comparison below prevents
			// queuing a reminder.
			DateTime lastTimeOfChallengeEnter = DateTime.Now;
			
			if (strChallenge != null)
			{
				lastTimeOfChallengeEnter = m_ProfileHandler.LastSectionEnterDateTime(strChallenge);
			}
			
			DateTime today = DateTime.Now;
			
			String strReminderWarning = strChallenge + "_REMINDER";
			// Queues the reminder bit for Update's timer when the reminder section is unrecorded
			// and the challenge was last entered on a different day of the month. Only Day is
			// compared, not month or year.
			if (((strChallenge != null && strChallenge != "" && !m_ProfileHandler.HasEnteredSection(strReminderWarning)) && (lastTimeOfChallengeEnter.Day != today.Day)))
			{
				m_iPrioFlags |= REMIND_ONLINE_CHALLENGE_PRIORITY;
				m_strOnlineChallengeReminder = strReminderWarning;
			}
			
			if (m_bChallengeBubbleFirstTime)
			{
				m_EventMgr.TriggerEvent("Chars_Challenge_First");
			}
			else
			{ 
				m_EventMgr.TriggerEvent("Chars_Challenge"); 
			}
			
			// Stays set until SetState or KillDuelBubble clears it, so the bubble is posted once
			// per idle visit.
			m_bOnlineChallengeBubble = true;
		}
		
		// handle buddy challenge dialog
		if (!m_bInviteBubble && m_State == WS_STATE.WS_IDLE && m_bNaviBubbles &&  m_ProfileHandler.GetBuddyListInvitationCount() > 0)
		{ 
			if (m_bInviteBubbleFirstTime)
			{
				m_EventMgr.TriggerEvent("Chars_Invite_First");
			}
			else
			{
				m_EventMgr.TriggerEvent("Chars_Invite"); 
			}
			
			m_bInviteBubble = true;
		}
	}
	
	/// <summary>
	/// Loads a named part of the scene. Four names map to manager calls or component lookups;
	/// "OnlineChallenge" looks for the object "OnlineSessionRoot". Any other name is treated as a
	/// Unity level and loaded additively.
	/// </summary>
	public void LoadSceneOrData(string strParam)
	{
		UnityEngine.Debug.Log("Loading " + strParam);
		
		if (strParam == "GameSetup")
		{
			m_GameSetup.LoadGameSetup();
		}
		else if (strParam == "CardSliderRoot")
		{
			GameObject cardsliderroot  = (GameObject)GameObject.Find("CardSliderRoot");
			if(cardsliderroot)m_CardSliderScript  = (CardSliderScript)cardsliderroot.GetComponent("CardSliderScript");
			else UnityEngine.Debug.LogError("Card Slider root object not found");
			
		}
		else if (strParam == "Statistics")
		{
			m_StatisticsManager.LoadStatistics();
		}
		else if (strParam == "OnlineSession")
		{
			m_OnlineSession.LoadScene(false);
			m_bOnlineSessionLoaded = true;	
		}
		else if (strParam == "OnlineChallenge")
		{
		    GameObject OnlineChallengeRoot =  (GameObject)GameObject.Find("OnlineSessionRoot");
			if(OnlineChallengeRoot!=null){
				
				m_OnlineChallengeScript = (OnlineChallengeScript)OnlineChallengeRoot.GetComponent(typeof(OnlineChallengeScript));
				if(m_OnlineChallengeScript!=null){
					m_OnlineChallengeScript.HideAll();
				}
				
				m_OnlineSession.SetOnlineChallengeScript(m_OnlineChallengeScript);
			}
		}
		else
		{
			Application.LoadLevelAdditive(strParam);
		}
	}
	
	/// <summary>
	/// Bit set of whitespace bubbles to show, tested by KillDuelBubble, LeaveOnlineChallenge and
	/// LeaveWSTutorial with the *_BUBBLE masks.
	/// </summary>
	public int CheckWhiteSpaceBubbles()
	{
		int result = 0;
		
		if (m_ProfileHandler.IsDailyAvailable())
		{
			result = result + DAILYTEST_BUBBLE;
		}
		
		return result;
	}
	
	/// <summary>
	/// Sets the info-bar text and re-centres it on each call, so a changed screen width is picked
	/// up. The x offset is integer half the width (1025 gives 512); y is fixed at 28 pixels.
	/// </summary>
	private void ChangeInfobarText(string strNewInfobarText)
	{
		m_InfobarText.text = strNewInfobarText;
		
		Vector2 ofst;
		ofst.x = Screen.width / 2;
		ofst.y = 28;
		
		m_InfobarText.pixelOffset = ofst;
		
	}
	
	/// <summary>
	/// Scores only reach the online session while in that state; otherwise they are ignored.
	/// </summary>
	public void DeliverTaskScore(int iScore)
	{
		if (m_State == WS_STATE.WS_ONLINE_SESSION) m_OnlineSession.UpdateScore("", iScore, true);
	}
	
	public string GetCompareProfileName()
	{
		return m_CardSliderScript.GetCompareProfileName();
	}
	
	/// <summary>
	/// Saves the character jacket and, in a built Windows player, tells the reminder plugin that
	/// the game closed.
	/// </summary>
	public void OnApplicationQuit()
	{
		
		if (m_CharacterManager != null)
		{
			m_CharacterManager.StoreJacket();
		}
		
		if (!Application.isEditor && Application.platform == RuntimePlatform.WindowsPlayer)
		{
			ReminderPlugin.BraingameClosed();
		}
	}
	
	
	/// <summary>
	/// Null and empty count as daily or casual. EnterFeedback uses this to skip the last-game
	/// awareness question when the last game was one of these eight idents or unknown.
	/// </summary>
	private bool GameIsDailyOrCasual(string strIdent)
	{
		if (strIdent == null) return true;
		if (strIdent == "") return true;
		
		if ( strIdent == "01_daily_stroop_test" ||
			 strIdent == "02_daily_scales" ||
			 strIdent == "03_daily_pos_neg_zero" ||
			 strIdent == "04_daily_count_cubes" ||
			 strIdent == "05_daily_word_memorization" ||
			 strIdent == "06_daily_counting_test" ||
			 strIdent == "01_casual_sudoku" ||
			 strIdent == "02_casual_brainstorm") return true;
			
		return false;
	}
	
	public void EventFinished(string strIdent)
	{
		// Only the end of "Prof_Greet" has an effect: it releases the quit menu.
		UnityEngine.Debug.Log("callback received" + strIdent);
		
		if (strIdent.Equals("Prof_Greet"))
		{
			BlockQuitMenu(false);
		}
	}
	
	
	//-------------------------------------------------------------------------------
	
	public void CheckVersionNumber()
	{
	}
	
	/// <summary>
	/// Takes the server's version as digits. Convert.ToInt32 throws a FormatException on other
	/// text; null or empty returns "". When the server is ahead, the local number goes up by one
	/// step and the patch flag is set. Example: local 102, server "105": local becomes 103 and the
	/// result is "drk_patch_103.zip" ("drk_patch_mac_103.zip" on Mac). Equal or older returns "".
	/// </summary>
	public string SetLatestVersionNumber(string latestVersion)
	{
		
		if (latestVersion == null || latestVersion == "")
		{
			return "";
		}
	
		int nextVersionNumber = System.Convert.ToInt32(latestVersion);
		
		if (m_iVersionNumber < nextVersionNumber) 
		{
			if (nextVersionNumber == 100 && m_iVersionNumber >= 110)
			{
				m_iVersionNumber = 110;
			}
			else if (nextVersionNumber == 110 && m_iVersionNumber >= 120)
			{
				m_iVersionNumber = 120;
			}
			else
			{
				m_iVersionNumber = m_iVersionNumber + 1;
			}
			m_bPatch = true;
			
		
			if (Application.platform == RuntimePlatform.OSXPlayer)
			{
				return "drk_patch_mac_" + m_iVersionNumber.ToString() + ".zip";
			}
			else
			{
				return "drk_patch_" + m_iVersionNumber.ToString() + ".zip";
			}
		}
		
		return "";
	}
	
	// 32 reminder 64 hints, 128 smalltalk
	
	// prio:
	// 1 online_challenge_result
	// 2 player_data_question
	// 4 player_awareness_question
	// 8 challenge_announce
	// 16 challenge_remind
	// 32 reminder (rank) 
	// 64 hints
	// 128 smalltalk
	
	private int CheckEventPriority()
	{
		// Always returns 32 + 64 + 128 = 224 (reminder, hints, small talk) and logs the running
		// sum after each addition.
		int iReturn = 0;
		
		
		// reminder
		iReturn += REMINDER_PRIORITY;
		eventLog.Note("add reminder. flags: " + iReturn);
		
		// hint
		iReturn += HINTS_PRIORITY;
		eventLog.Note("add hint. flags: " + iReturn);
		
		// smalltalk
		iReturn += SMALLTALK_PRIORITY;
		eventLog.Note("add smalltalk. flags: " + iReturn);

		return iReturn;
		
	}
	
	// the player data question
	//return -1 if patch available
	private int FillPriorityEventList()
	{
		// Builds the session's priority flags when profile selection ends; returns -1 when a patch
		// is pending. In order it checks the challenge result (1), then a player-data question
		// (2), then an awareness question (4). Each later check runs only if the earlier bits are
		// unset. The function ends by refilling m_iPrioFlags for Update's timer.
		if (IsPatchAvailable())
			return -1;
		
		int iReturn = 0;
		
		// if there is an upcomming challenge 
		
		if (m_OnlineSession.IsNewOnlineChallengeAvailable())
		{
			// Announcements are not part of the returned flags; they go through
			// m_bNewOnlineChallengeAvailable, which Update handles.
			eventLog.Note("add OC announced");
			
			
			m_bNewOnlineChallengeAvailable = true;
		}
		else
		{
			eventLog.Note("no challenge announced");
		}
		
		if (m_bShowOnlineChallengeResult)
		{
			eventLog.Note("add the online challenge result event");
			iReturn += ONLINE_CHALLENGE_RESULT_PRIORITY;
		}
		else
		{
			eventLog.Note("no online challenge result");
		}
		
		//if hobby not answered
		m_strPlayerDataQuestion = m_ProfileHandler.CheckPlayerDataQuestionAvailable();
		// A player-data question needs a pending question and no challenge result. It also needs
		// at least two recorded play days, and the latest play day must differ from the last
		// question's date in day, month or year.
		if ((iReturn & ONLINE_CHALLENGE_RESULT_PRIORITY) != ONLINE_CHALLENGE_RESULT_PRIORITY && m_strPlayerDataQuestion != null)
		{
			// check if was not asked today
			System.DateTime last_time = m_ProfileHandler.GetLastPlayerDataQuestionAsked();
			eventLog.Note("last pdq: " + last_time);
			
			System.DateTime[] times = m_ProfileHandler.GetGamePlayed();
		
			if (times.Length > 1)
			{
				System.DateTime today = DateTime.Now;

				eventLog.Note("pdq: today: " + today + " last played: " + times[times.Length - 1]);
				
				if (times[times.Length - 1].Day != last_time.Day || times[times.Length - 1].Month != last_time.Month || times[times.Length - 1].Year != last_time.Year)
				{
					eventLog.Note("add the PDQ event. days: " + times[times.Length - 1].Day + " : " + last_time.Day + " month: " + times[times.Length - 1].Month + " : " + last_time.Month) ;
					iReturn += PLAYER_DATA_QUESTION_PRIORITY;
				}
				else
				{
					eventLog.Note("no pdq cause of no day gap" + times[times.Length - 1].Day + " : " + last_time.Day + " month: " + times[times.Length - 1].Month + " : " + last_time.Month);
				}
			}
			else
			{
				eventLog.Note("no pdq cause of first day played : " + times.Length);	
			}
			
		}
		else
		{
			eventLog.Note("no pdq cause all are answered : m_strPlayerDataQuestion: " + m_strPlayerDataQuestion + " or online challenge result: " + !((iReturn & ONLINE_CHALLENGE_RESULT_PRIORITY) == ONLINE_CHALLENGE_RESULT_PRIORITY));
		}
		
		//if every second day something is not answered
		if (!((iReturn & PLAYER_DATA_QUESTION_PRIORITY) == PLAYER_DATA_QUESTION_PRIORITY) && !((iReturn & ONLINE_CHALLENGE_RESULT_PRIORITY) == ONLINE_CHALLENGE_RESULT_PRIORITY)
			&& (m_strPlayerDataQuestion == null || m_strPlayerDataQuestion == ""))
		{
			eventLog.Note("paq begin");
			System.DateTime[] times = m_ProfileHandler.GetGamePlayed();
			System.DateTime today = DateTime.Now;
			System.DateTime lastPDQAsked = m_ProfileHandler.GetLastPlayerDataQuestionAsked();

			// if this the day when the pdq was answered, quit
			if (today.Day == lastPDQAsked.Day && today.Month == lastPDQAsked.Month)
			{
				eventLog.Note("no paq cause this is the day of the last pdq");
				
			}
			else
			{
				
				if ((times.Length % 2) == 0)
				{
					// ask awareness question
					System.DateTime last_time = m_ProfileHandler.GetAwarenessQuestionAsked();
					
					// At exactly 10 play days, today must be later than last-asked plus one day.
					// Example: asked on the 3rd gives a compare day of the 4th, so the 5th adds
					// the bit and the 4th does not. A later month also passes.
					if (times.Length == 10)
					{
						// the question can only asked once a day
						System.DateTime compareTime = last_time.AddDays(1);
						
						if (today.Day > compareTime.Day || today.Month > last_time.Month)
						{
							eventLog.Note("add the PAQ event cause of 10 days played, but 2 days gap");
							iReturn += PLAYER_AWARENESS_QUESTION_PRIORITY;
						}
						else
						{
							eventLog.Note("no paq added cause no two day gap. last : " + last_time + " gap: " + compareTime + " today: " + today) ;
						}
					}
					else
					{
						// Any other even count passes when today's day or month is greater than
						// that of the last awareness question.
						if (today.Day > last_time.Day || today.Month > last_time.Month)
						{
							eventLog.Note("add the PAQ event cause of no more than 10 days played");
							iReturn += PLAYER_AWARENESS_QUESTION_PRIORITY;
						}
						else
						{
							eventLog.Note("no paq: last asked: " + last_time + " compare: " + (today.Day > last_time.AddDays(1).Day || today.Month > last_time.Month) + " today: " +  today);
						}
						
					}
				}
				else
				{
					eventLog.Note("dates not % 2");
				}
			}
		}
		else
		{
			eventLog.Note("no paq: playerdataquestion: " +  m_strPlayerDataQuestion + " OC result: "+ !((iReturn & ONLINE_CHALLENGE_RESULT_PRIORITY) == ONLINE_CHALLENGE_RESULT_PRIORITY) + " pdq: " + !((iReturn & PLAYER_DATA_QUESTION_PRIORITY) == PLAYER_DATA_QUESTION_PRIORITY));
		}
		
		// Overwrites the Update queue with reminder, hints and small talk whatever was added
		// above; the return value only reaches m_iPrioEventFlags.
		m_iPrioFlags = CheckEventPriority();
		eventLog.Note("prios: " + m_iPrioFlags);
		
		return iReturn;
	}
	

	
	/// <summary>
	/// Starts the player-data sequence at the step for this question: country 0, city 1, color 2,
	/// hobby 3, food 4. The same step goes to the profile display. An unknown key logs and returns
	/// after the state and sequence have already started, without recording the question.
	/// </summary>
	private void EnterPlayerDataQuestion(string strQuestion)
	{
		// player data questions
		m_ProfileManager.m_ProfileDisplayScript.BlockPDQButton(false);
		UnityEngine.Debug.Log(strQuestion);
		SetState(WS_STATE.WS_PLAYERDATA_QUESTION);
		
		
		m_EventMgr.StartSequence("Chars_PlayerDataQuestion", null, false);
		int iStep = -1;
		switch (strQuestion)
		{
			case COUNTRY:
				iStep = 0;
				break;
			case HOBBY:
				iStep = 3;
				break;
			case CITY:
				iStep = 1;
				break;
			case FOOD:
				iStep = 4;
				break;
			case COLOUR:
				iStep = 2;
				break;
			default:
				UnityEngine.Debug.Log("unknown pdq");
				return;
		}
		m_EventMgr.JumpToStep(iStep);
		m_ProfileManager.m_ProfileDisplayScript.EnterPlayerDataQuestion(iStep);
		// Recorded in the profile, which feeds GetLastPlayerDataQuestionAsked in later sessions.
		m_ProfileHandler.SetPlayerDataQuestionAsked(strQuestion);
	}


	/// <summary>
	/// Ends the question flow and hands control back to the idle whitespace: stops the sequence,
	/// moves the question display, and re-enables the quit menu and Update's events.
	/// </summary>
	public void PlayerDataQuestionCompleted()
	{
		m_bEventBeforeWS = false;
		m_EventMgr.StopSequence();
		
		m_ProfileManager.m_ProfileDisplayScript.MovePDQ();
		
		SetState(WS_STATE.WS_IDLE);
		
		BlockQuitMenu(false);
		
		m_bAllowWSEvent = true;
		
	}
	
	/// <summary>
	/// After the food question, plays step 1 of the answer sequence and leaves completion to a
	/// later callback. Every other question starts the answer sequence and completes at once.
	/// </summary>
	public void LeavePlayerDataQuestion()
	{
		// response for last pdq
		
		if (m_strPlayerDataQuestion == FOOD)
		{
			m_ProfileManager.m_ProfileDisplayScript.BlockPDQButton(true);
			m_EventMgr.StartSequence("Chars_PlayerDataAnswer", null, false);
			m_EventMgr.JumpToStep(1);
		}
		else
		{
			// unblock
			m_ProfileManager.m_ProfileDisplayScript.BlockPDQButton(true);
			m_EventMgr.StartSequence("Chars_PlayerDataAnswer", null, true);
			PlayerDataQuestionCompleted();
		}
	}
	
	/// <summary>
	/// Called after the data intro. Re-reads the pending question, since it may have changed; null
	/// means nothing to ask.
	/// </summary>
	public void DataIntroComplete()
	{
		// get the next question
		m_strPlayerDataQuestion = m_ProfileHandler.CheckPlayerDataQuestionAvailable();
		if (m_strPlayerDataQuestion == null) return;
		
		EnterPlayerDataQuestion(m_strPlayerDataQuestion);
		
	}
	
	/// <summary>
	/// Keeps the quit menu and characters busy while the challenge result is shown.
	/// </summary>
	public void ChallengeResultIntroComplete()
	{
		BlockQuitMenu(true);
		m_CharacterManager.SetCharactersOccupied();
	}

	
	/// <summary>
	/// Plays one event by its single priority bit. ActivateCheats uses it for testing; a combined
	/// or zero value falls to the default idle event.
	/// </summary>
	private void PlayPriorityEvent(int iPriority)
	{
		switch (iPriority)
		{
			case PLAYER_DATA_QUESTION_PRIORITY:
				
				m_strPlayerDataQuestion = m_ProfileHandler.CheckPlayerDataQuestionAvailable();
				if (m_strPlayerDataQuestion == null) return;
		
				EnterPlayerDataQuestion(m_strPlayerDataQuestion);
				
				break;

			case PLAYER_AWARENESS_QUESTION_PRIORITY:
				
				// Draws m_iPAQIndex, but the index passed to EnterFeedback is the running counter,
				// which cycles 0 to 19.
				int[] indices = m_ProfileHandler.GetPossibleAwarenessQuestions();
				
				// get a random question index
				m_iPAQIndex = HelperFunctions.GetRandomNumber(0, indices.Length);
				
				EnterFeedback(m_iAwarenessCnt++);
				if (m_iAwarenessCnt >= 20)
				{
					m_iAwarenessCnt = 0;
				}
				break;
					
			case ANNOUNCE_ONLINE_CHALLENGE_PRIORITY:
					
				TriggerEvent("Chars_AnnounceChallenge");
				
				break;
			case REMIND_ONLINE_CHALLENGE_PRIORITY:
				
				TriggerEvent("Chars_RemindChallenge");
				
				break;
			case REMINDER_PRIORITY:
				
				// Steps through reminders in turn: after step 8 the counter reaches 9 and resets,
				// so steps 0 to 8 repeat.
				m_EventMgr.StartSequence("Chars_Reminder");
				
				// for test of all reminders
				m_EventMgr.JumpToStep(m_iReminderTest++);
				if (m_iReminderTest > 8)
				{
					m_iReminderTest = 0;
				}
				m_EventMgr.StopSequence();
				break;
			case HINTS_PRIORITY:
				
				TriggerEvent("Chars_Hints");
				
				break;
			case SMALLTALK_PRIORITY:
				
				m_EventMgr.StartSequence("Chars_Smalltalk");
				
				int iRandomSeq = HelperFunctions.GetRandomNumber(0, 100);
				
				// On a roll below 51, swaps to the special small talk and advances a random number
				// of steps, up to the range of GetRandomNumber(0, 20).
				if (iRandomSeq < 51)
				{
					
					m_EventMgr.StopSequence();
					m_EventMgr.StartSequence("Chars_SmalltalkSpecial");
					
					int iPDQ = HelperFunctions.GetRandomNumber(0, 20);
					
					for (int i = 0; i < iPDQ; i++)
					{
						m_EventMgr.SequenceStep(true);
					}
				}
				
				break;
			// The result is shown through Update's own branch, so there is nothing to play here.
			case ONLINE_CHALLENGE_RESULT_PRIORITY:
				break;
				
			default:
				TriggerEvent("Chars_WhiteSpace_Idle");
				UnityEngine.Debug.Log("CheckEventPriority unknown");
				break;
		}
	}
	
	/// <summary>
	/// Called after the awareness intro. Picks a random entry of the available question list and
	/// passes the entry's value, not its position. An empty list logs an error and uses question 1.
	/// </summary>
	public void AwarenessIntroComplete()
	{
		int[] indices = m_ProfileHandler.GetPossibleAwarenessQuestions();
		
		if (indices.Length == 0)
		{
			UnityEngine.Debug.LogError("PAQ length is null, no question to ask, choosing index 1");
			EnterFeedback(1);
			return;
		}
		
		// Logs each available index, for tracing which questions were possible.
		for (int i = 0; i < indices.Length; i++)
		{
			eventLog.Note("indices available: " + indices[i]);
		}
	
		m_iPAQIndex = HelperFunctions.GetRandomNumber(0, indices.Length);
	
		eventLog.Note("PAQ taken: " + m_iPAQIndex + " length was: " + indices.Length);
		
			
		EnterFeedback(indices[m_iPAQIndex]);
	}
	#endregion
	//--------------------------------------------------
	#region Public Methods
	
	// feedback question 
    public void EnterFeedback(int iEventIndex)
    {
    	// Resolves the requested awareness question, moving past ones whose preconditions fail,
    	// and hands the final index to the awareness script before asking. The checks run in
    	// order: 0 (jacket), 11 (daily tests), 12 (capacity areas), 13 (trophies), 14 (buddies),
    	// PAQ_COUNT (last game). A failed check adds one, so a failed 11 can cascade through 12 to
    	// 14. A failed 14 yields 15, which has no check and is accepted.
    	int rand = iEventIndex;
	
		// Finds the awareness script on first use if the inspector left it empty.
		if (!m_FeedbackSetup)
		{
			m_FeedbackSetup = 
			(PlayerAwarenessScript)GameObject.Find( "PlayerAwarenessRoot" ).GetComponent( "PlayerAwarenessScript" );
		}
	
		// m_bFeedback starts true and FeedbackCompleted sets it true again, so this normally
		// enters the feedback state.
		if (m_bFeedback) SetState(WS_STATE.WS_FEEDBACK);
	
		m_EventMgr.StartSequence("Chars_PlayerAwareness");
		// Records the time of asking, which FillPriorityEventList compares on later days.
		m_ProfileHandler.AwarenessQuestionAsked();

        if (m_FeedbackSetup)
        {
			bool bLastGamePlayed = false;
			int[] indices = null;
			
			while (bLastGamePlayed == false)
			{
			
				if (rand == 0)				//about the jacket
				{
					System.DateTime[] times = m_ProfileHandler.GetGamePlayed();
					
					// The jacket question needs more than two play days, and the second-to-last
					// play day must have yesterday's day of month. The variable named
					// dayBeforeYesterday holds Now minus one day. Otherwise the question moves on
					// to 1.
					if (times.Length > 2)
					{
						DateTime dayBeforeYesterday = System.DateTime.Now;
						dayBeforeYesterday = dayBeforeYesterday.AddDays(-1);
						
						if (times[times.Length - 2].Day != dayBeforeYesterday.Day)
						{
							eventLog.Note("jacket: player has not played yesterday: " + times[times.Length - 2] + " yesterday: " + dayBeforeYesterday);
							
							rand++;
						}
						else
						{
							eventLog.Note("take the jacket question");
						}
					}
				}
				
				if (rand == 11)				//about the daily
				{
					if (m_ProfileHandler.GetDailyTestsPlayed() < 7)
					{
						eventLog.Note("daily: player has not played 7 tests");
						rand++;
					}
					else
					{
						eventLog.Note("take the daily question");
					}
				}
				
				if (rand == 12)				//about the capacity areas
				{
					int[] capacity_alltime = m_ProfileHandler.GetCapacityStatsAlltime();
					
					//percent done = 1 %
					if (capacity_alltime[0] < 100 || capacity_alltime[1] < 100 || capacity_alltime[2] < 100 || capacity_alltime[3] < 100)
					{
						rand++;
						eventLog.Note("not ask the cat question");
					}
					else
					{
						eventLog.Note("ask cat question. strongest cat: player has: " + capacity_alltime[0] + " " + capacity_alltime[1] +" " +capacity_alltime[2] + " "  + capacity_alltime[3]);
					}
				}
				
				if (rand == 13)				//about the trophies
				{
					if (m_ProfileHandler.GetTrophyCount() < 7)
					{
						rand++;
						eventLog.Note("trophy: player has not 7 trophies");
					}
					
					else
					{
						eventLog.Note("take the trophy question");
					}
					
				}
				
				if (rand == 14)				//about the buddies
				{
					if (m_ProfileHandler.GetBuddyCount() < 1)
					{
						eventLog.Note("buddys: player has no buddies");
						rand++;
					}
					else
					{
						eventLog.Note("take the buddys question");
					}
					
				}
				
				
				if (rand == PAQ_COUNT)				//about the last game he played
				{
					String strTemp = m_ProfileHandler.GetLastGamePlayed();
					
					if (GameIsDailyOrCasual(strTemp))
					{
						eventLog.Note("last game: palyer has played: " + strTemp);
						
						rand++;
					}
					else
					{
						eventLog.Note("take the last game question");
					}
				}
				
				// Anything past PAQ_COUNT draws a new position from the profile's list. If the
				// entry there is not PAQ_COUNT, rand becomes that question index; otherwise it
				// keeps the raw position. In both cases the loop re-runs the checks on the new
				// value.
				if (rand > PAQ_COUNT)
				{
					indices = m_ProfileHandler.GetPossibleAwarenessQuestions();
					rand = HelperFunctions.GetRandomNumber(0, indices.Length);
					// a listed question, but not the last game one that was just refused
					if (rand < indices.Length && indices[rand] != PAQ_COUNT)
						rand = indices[rand];
					
					bLastGamePlayed = false;
				}
				else
				{
					bLastGamePlayed = true;	
				}
			}

			eventLog.Note("PAQ taken in the end: " + rand);
			
			// the client sets the index and the gamename		
			m_FeedbackSetup.SetAwarenessQuestionIndex(rand);
        }
        AskFeedbackQuestion();
    }
    //
    public void AskFeedbackQuestion()
	{
		m_FeedbackSetup.AskQuestion();
	}
    //
    public void GiveFeedbackAnswer(bool bResult)
	{
		// Restarts the awareness sequence and skips one step. It then plays the answer sequence at
		// its first step for true, or one step further for false, and stores the answer under the
		// question index plus one.
		m_EventMgr.StopSequence();
		m_EventMgr.StartSequence("Chars_PlayerAwareness");
		m_EventMgr.SkipStep(true);
		
		if (bResult)
		{
			// Prof answers awareness question
			m_EventMgr.StartSequence("Chars_PlayerAwarenessAnswer");
		} 
		else 
		{
			// Robo answers awareness question
			m_EventMgr.StartSequence("Chars_PlayerAwarenessAnswer");
			m_EventMgr.SequenceStep(true);
		}
		
		m_ProfileHandler.AwarenessQuestionAsked(m_FeedbackSetup.GetAwarenessQuestionIndex()+1, bResult );
  	}
  	//
  	public void FeedbackCompleted()
  	{
  		// change the state when the event is finished
  		m_bFeedback = true;
  		// Ends the awareness flow: closes the awareness script, returns to idle, releases the quit
  		// menu and re-enables Update's events.
  		m_EventMgr.StopSequence();
		m_FeedbackSetup.Exit(true);
		
		m_bEventBeforeWS = false;
		
		SetState( WS_STATE.WS_IDLE );
		
		BlockQuitMenu(false);

		m_bAllowWSEvent = true;
  	}
    ////////////////////////////////////////////////////////////////////////////////////
    public void TriggerEvent(String strEvent)
	{
		// Character events are suppressed during an online session. The overload with a callback
		// component below is not.
		if (m_State != WS_STATE.WS_ONLINE_SESSION) m_EventMgr.TriggerEvent(strEvent);
	}
	
	public void TriggerEvent(String strEvent, CBGInterface callbackComp)
	{
		m_EventMgr.TriggerEvent(strEvent, callbackComp);
	}
	
    public void CreateChatBubble(String strBuddyName, int iSmileyIndex)
    {
    	m_CharacterManager.CreateChatBubble(strBuddyName, iSmileyIndex);
    }
    
    public void CreateDuelBubble(String strBuddyName)
    {
        // Stored for the <duel_challengername> tag in ParseText before the duel event plays.
        m_strDuelPartner = strBuddyName;

    	TriggerEvent("Chars_Duell");
    }
    
    public string GetDuelPartner(){
    	return m_strDuelPartner;
    }
    
    public void KillDuelBubble()
    {
    	// When the character manager reports to continue, rebuilds the bubbles of the current
    	// screen. In idle it also resets the bubble flags to their non-first-time values and
    	// re-enables the navi bubbles and priority events.
    	bool bJumpToNext = m_CharacterManager.DestroyDuelBubble();
		
		//back to idle state
		if ( bJumpToNext )
		{
			if ( GetState() == WS_STATE.WS_IDLE )
			{
				m_CharacterManager.CleanUpBubbles("Prof");
				m_CharacterManager.CleanUpBubbles("Robo");
				m_EventMgr.TriggerEvent("Chars_WhiteSpace");
	
				int iState = CheckWhiteSpaceBubbles();
				
				if ( ( iState & DAILYTEST_BUBBLE ) == DAILYTEST_BUBBLE )
					m_EventMgr.TriggerEvent("Chars_DailyTest");
				if ( (iState & ONLINECHALLENGE_BUBBLE) == ONLINECHALLENGE_BUBBLE )
					m_EventMgr.TriggerEvent("Chars_Challenge");
				if ( (iState & INVITE_BUBBLE) == INVITE_BUBBLE )
					m_EventMgr.TriggerEvent("Chars_Invite");
				
				m_bOnlineChallengeBubble = false;
				m_bInviteBubble = false;
				m_bChallengeBubbleFirstTime = false;
				m_bInviteBubbleFirstTime = false;
				m_bNaviBubbles = true;
				
				m_bPrioEvents = true;
			}
			else if ( GetState() == WS_STATE.WS_DISPLAY_CAT )
			{
				m_CharacterManager.CleanUpBubbles("Prof");
				m_CharacterManager.CleanUpBubbles("Robo");
				m_EventMgr.TriggerEvent("Chars_GamesList_Categories");
			}
		}
    }
    
	public void WaitForTutorialEnd()
	{
		// Makes SequenceFinished or LeaveWSTutorial open the quit menu, then presses the
		// tutorial's close button to end the sequence.
		m_bOpenQuitMenuAfterTutorial = true;
		m_TutorialScript.GetSequenceScript().ButtonRelease("CloseButton","");
	}
	
	private void ChangeRoboToys()
	{
		// Deactivates every toy and activates one drawn at random.
		int iRandom = HelperFunctions.GetRandomNumber(0, 3);
		
		for (int i = 0; i < m_RoboToys.Length; i++)
		{
			m_RoboToys[i].gameObject.SetActiveRecursively(false);
		}
		
		m_RoboToys[iRandom].gameObject.SetActiveRecursively(true);
	}
	
	public void OnlineChallengeResultAvailable()
	{
		m_bShowOnlineChallengeResult = true;
	}
	
	/// <summary>
	/// Named after the "Chars_Enter" event that SetState triggers when profile selection ends. It
	/// releases the quit menu, opens Update's event checks and enables the mouse.
	/// </summary>
	public void Chars_Enter()
	{
		BlockQuitMenu(false);
		m_bAllowWSEvent = true;
		m_MouseScript.SetMouseEnabled(true);
	}
	
	public void CloseGame()
	{
		
	}
		

    /// <summary>
    /// Removing first avoids the exception Hashtable.Add throws on a duplicate key, so a repeated
    /// call replaces the value.
    /// </summary>
    public void SetTextTagValue(string strIdent, string strValue)
	{
		if (m_TagTable.ContainsKey(strIdent)) m_TagTable.Remove(strIdent);
		
		m_TagTable.Add(strIdent, strValue);
	}
	
    /// <summary>
    /// Returns the text with each built-in tag replaced in both its &lt;tag&gt; and [tag] forms.
    /// Null or empty input returns "". Name, gender and birth date come from the profile manager,
    /// with the profile handler as fallback when they are empty. Tags whose source is missing are
    /// left in place.
    /// </summary>
    public string ParseText(string strTextInput)
	{
		string strTemp = "";
		
		if (strTextInput == null || strTextInput == "") return strTemp;
		strTemp = strTextInput;
		
		// ProfileData.Birthday
		string birthday = m_ProfileManager.GetCurrentPlayerBirthday();
		
		
		if (birthday == null || birthday == "") birthday = m_ProfileHandler.GetUserData("birthdate");
		
		string strBirthMonth = "";
		// In hot seat the birth month stays empty.
		if (m_State != WS_STATE.WS_HOTSEAT)
		{
			if (birthday != null && birthday != "") strBirthMonth = GetMonth(birthday);
		}
		
		strTemp = strTemp.Replace("<playerbirthmonth>", strBirthMonth);
		strTemp = strTemp.Replace("[playerbirthmonth]", strBirthMonth);
		
		// ProfileData.Name
		string playerName = m_ProfileManager.GetCurrentPlayerName();
		
		
		if (playerName == null || playerName == "") playerName = m_ProfileHandler.GetUserData("name");
		
		strTemp = strTemp.Replace("<playername>", playerName);
		strTemp = strTemp.Replace("[playername]", playerName);
		
		string gender = m_ProfileManager.GetCurrentPlayerGender();
		
		
		if (gender == null || gender == "") gender = m_ProfileHandler.GetUserData("gender");
		
		//Profile gender
		strTemp = strTemp.Replace("<playergender>", gender);
		strTemp = strTemp.Replace("[playergender]", gender);
		
		strTemp = strTemp.Replace("<playercountry>",m_ProfileHandler.GetUserData(COUNTRY) );
		strTemp = strTemp.Replace("[playercountry]",m_ProfileHandler.GetUserData(COUNTRY) );
		strTemp = strTemp.Replace("<playercity>",m_ProfileHandler.GetUserData(CITY) );
		strTemp = strTemp.Replace("[playercity]",m_ProfileHandler.GetUserData(CITY) );
		strTemp = strTemp.Replace("<playercolour>",m_ProfileHandler.GetUserData(COLOUR) );
		strTemp = strTemp.Replace("[playercolour]",m_ProfileHandler.GetUserData(COLOUR) );
		strTemp = strTemp.Replace("<playerhobby>",m_ProfileHandler.GetUserData(HOBBY) );
		strTemp = strTemp.Replace("[playerhobby]",m_ProfileHandler.GetUserData(HOBBY) );
		strTemp = strTemp.Replace("<playerfood>",m_ProfileHandler.GetUserData(FOOD) );
		strTemp = strTemp.Replace("[playerfood]",m_ProfileHandler.GetUserData(FOOD) );
		
		if (m_FeedbackSetup != null && m_FeedbackSetup.GetPAQGameIdent() != null)
		{
			strTemp = strTemp.Replace("<paq_gameident>",m_FeedbackSetup.GetPAQGameIdent());
			strTemp = strTemp.Replace("[paq_gameident]",m_FeedbackSetup.GetPAQGameIdent());
		}
		
		if (m_FeedbackSetup != null && m_FeedbackSetup.GetPAQCatIdent() != null)
		{
			strTemp = strTemp.Replace("<paq_categoryident>",m_FeedbackSetup.GetPAQCatIdent());
			strTemp = strTemp.Replace("[paq_categoryident]",m_FeedbackSetup.GetPAQCatIdent());
		}
		
		strTemp = strTemp.Replace("<duel_challengername>", GetDuelPartner());
		strTemp = strTemp.Replace("[duel_challengername]", GetDuelPartner());
		
		strTemp = strTemp.Replace("<reminder_points_to_next_rank>", m_ProfileHandler.GetScoresToNextRank().ToString());
		strTemp = strTemp.Replace("[reminder_points_to_next_rank]", m_ProfileHandler.GetScoresToNextRank().ToString());
 		
 		// Finds the result screen lazily, because it may be in a scene loaded later.
 		if (m_ResultScreen == null)
 		{
 			GameObject toCall = GameObject.Find("ResultScreenRoot");
	 		if(toCall != null)
	 		{
				m_ResultScreen =  (ResultScreenScript)toCall.GetComponent("ResultScreenScript");
	 		}
 		}
		
		if (m_ResultScreen != null)
		{
			strTemp = strTemp.Replace("<reminder_games_to_unlock>", m_ResultScreen.NeededGamesToUnlockNext().ToString());
			strTemp = strTemp.Replace("[reminder_games_to_unlock]",m_ResultScreen.NeededGamesToUnlockNext().ToString());
		}
		
		if (m_Hotseat && m_Hotseat.GetHSScript()){
			strTemp = strTemp.Replace("<hotseat_winner_playername>", m_Hotseat.GetHSScript().GetWinnerName());
			strTemp = strTemp.Replace("[hotseat_winner_playername]", m_Hotseat.GetHSScript().GetWinnerName());
			// Shown 1-based: player index 0 becomes "1".
			strTemp = strTemp.Replace("<hotseat_next_player>", (m_Hotseat.GetHSScript().GetPlayerIndex() + 1).ToString());
			strTemp = strTemp.Replace("[hotseat_next_player]", (m_Hotseat.GetHSScript().GetPlayerIndex() + 1).ToString());
		}
		
		// Workout category names are only available while a brain workout is running.
		if (m_State == WS_STATE.WS_BRAIN_WORKOUT)
		{
			string strIdent;
			string strText;
			
			strIdent = m_BrainWorkout.GetBestCat();
			strText = HelperFunctions.GetLocalization().GetLocalized(strIdent, "");
			strTemp = strTemp.Replace("<workout_categoryname_best>", strText);
			strTemp = strTemp.Replace("[workout_categoryname_best]",strText);
		
			strIdent = m_BrainWorkout.GetWorstCat();
			strText = HelperFunctions.GetLocalization().GetLocalized(strIdent, "");
			strTemp = strTemp.Replace("<workout_categoryname_worst>", strText);
			strTemp = strTemp.Replace("[workout_categoryname_worst]",strText);
		}
		
		// Custom tags apply only when no built-in tag changed the text. Example: "<x> for
		// <playername>" gets its player name but keeps "<x>" even if a value for "<x>" was stored.
		if (strTemp == strTextInput)
		{
			foreach(string strKey in m_TagTable.Keys)
			{
				strTemp = strTemp.Replace(strKey, (string)m_TagTable[strKey]);
			}
		}
		
		return strTemp;
		
	}
	
	/// <summary>
	/// Returns the localized month name of a date string parsed in en-AU culture;
	/// NoCurrentDateDefault stops a time-only string from taking today's date. A date in March
	/// yields the "Month3" text, and an empty string returns "".
	/// </summary>
	private string GetMonth(string strDate)
	{
		if (strDate.Equals("")) return "";
		
		System.IFormatProvider culture = new System.Globalization.CultureInfo("en-AU", true);
		System.DateTime dt = System.DateTime.Parse(strDate, culture, System.Globalization.DateTimeStyles.NoCurrentDateDefault);
		
		switch (dt.Month)
		{
			
			case 1:
				return HelperFunctions.GetLocalization().GetLocalized("Month1", "");
			case 2:
				return HelperFunctions.GetLocalization().GetLocalized("Month2", "");
			case 3:
				return HelperFunctions.GetLocalization().GetLocalized("Month3", "");
			case 4:
				return HelperFunctions.GetLocalization().GetLocalized("Month4", "");
			case 5:
				return HelperFunctions.GetLocalization().GetLocalized("Month5", "");
			case 6:
				return HelperFunctions.GetLocalization().GetLocalized("Month6", "");
			case 7:
				return HelperFunctions.GetLocalization().GetLocalized("Month7", "");
			case 8:
				return HelperFunctions.GetLocalization().GetLocalized("Month8", "");
			case 9:
				return HelperFunctions.GetLocalization().GetLocalized("Month9", "");
			case 10:
				return HelperFunctions.GetLocalization().GetLocalized("Month10", "");
			case 11:
				return HelperFunctions.GetLocalization().GetLocalized("Month11", "");
			case 12:
				return HelperFunctions.GetLocalization().GetLocalized("Month12", "");
			default:
					UnityEngine.Debug.Log("date: " + strDate + " month: " + dt.Month);
					return "";
		}
	}
	
	/// <summary>
	/// Builds the tooltip of a per-game trophy icon. The prefix is cut off by its length (27 or 35
	/// characters) to get the game ident, and that ident's localized title fills &lt;gamename&gt;.
	/// The prefix is assumed to sit at the start of the ident. After the first block strIdent is
	/// shortened, so at most one block applies.
	/// </summary>
	private string DynamicTooltipReplacement(string strIdent)
	{
		string strTemp = "";
		
		if (strIdent.Contains("trophy_room_exercise_icons_"))
		{
			String strInput = strIdent.Substring(27);
			strIdent = "trophy_room_exercise_icons";
			strTemp = HelperFunctions.GetLocalization().GetLocalized(strIdent.ToLower(), TOOLTIP);
			strTemp = strTemp.Replace("<gamename>", HelperFunctions.GetLocalization().GetLocalized("title", strInput));
			
		}
		
		if (strIdent.Contains("trophy_room_daily_test_games_icons_"))
		{
			String strInput = strIdent.Substring(35);
			strIdent = "trophy_room_daily_test_games_icons";
			strTemp = HelperFunctions.GetLocalization().GetLocalized(strIdent.ToLower(), TOOLTIP);
			strTemp = strTemp.Replace("<gamename>", HelperFunctions.GetLocalization().GetLocalized("title", strInput));
			
		}
		
		return strTemp;
	}

	
	
	/// <summary>
	/// Fills the bronze, silver and gold placeholders with the fixed thresholds of the trophy named
	/// in strIdent. Matching is by substring, so several blocks can match one ident, but once the
	/// placeholders are replaced later blocks find nothing left and the first match wins.
	/// </summary>
	private string ParseTooltip(string strIdent, string strText, string strParam)
	{
		if (strIdent.Contains("trophy_room_buddies_locked"))
		{
			strText = strText.Replace("[bronze]", "2");
			strText = strText.Replace("[silver]", "3");
			strText = strText.Replace("[gold]", "4");
		}
		
		if (strIdent.Contains("trophy_room_online_locked"))
		{
			strText = strText.Replace("[bronze]", "3");
			strText = strText.Replace("[silver]", "10");
			strText = strText.Replace("[gold]", "20");
		}
		
		if (strIdent.Contains("trophy_room_hotseat_locked"))
		{
			strText = strText.Replace("[bronze]", "3");
			strText = strText.Replace("[silver]", "10");
			strText = strText.Replace("[gold]", "20");
		}
		
		if (strIdent.Contains("trophy_room_challenges_locked"))
		{
			strText = strText.Replace("[bronze]", "3");
			strText = strText.Replace("[silver]", "6");
			strText = strText.Replace("[gold]", "10");
		}
		
		if (strIdent.Contains("trophy_room_messages_locked"))
		{
			strText = strText.Replace("[bronze]", "5");
			strText = strText.Replace("[silver]", "20");
			strText = strText.Replace("[gold]", "50");
		}
		
		if (strIdent.Contains("trophy_room_duels_locked"))
		{
			strText = strText.Replace("[bronze]", "3");
			strText = strText.Replace("[silver]", "10");
			strText = strText.Replace("[gold]", "20");
		}
		
		if (strIdent.Contains("trophy_room_awareness_locked"))
		{
			strText = strText.Replace("[bronze]", "3");
			strText = strText.Replace("[silver]", "10");
			strText = strText.Replace("[gold]", "20");
		}
		
		if (strIdent.Contains("trophy_room_brain_fitness_locked"))
		{
			strText = strText.Replace("[bronze]", "6000");
			strText = strText.Replace("[silver]", "7200");
			strText = strText.Replace("[gold]", "8000");
		}
		
		if (strIdent.Contains("trophy_room_daily_tests_locked"))
		{
			strText = strText.Replace("[bronze]", "3");
			strText = strText.Replace("[silver]", "15");
			strText = strText.Replace("[gold]", "30");
		}
		
		if (strIdent.Contains("trophy_room_trophies_locked"))
		{
			strText = strText.Replace("[bronze]", "15");
			strText = strText.Replace("[silver]", "50");
			strText = strText.Replace("[gold]", "131");
		}
		
		if (strIdent.Contains("trophy_room_buddy_exercises_locked"))
		{
			strText = strText.Replace("[bronze]", "10");
			strText = strText.Replace("[silver]", "50");
			strText = strText.Replace("[gold]", "100");
		}
		
		if (strIdent.Contains("trophy_room_daily_locked"))
		{
			strText = strText.Replace("[bronze]", "3");
			strText = strText.Replace("[silver]", "7");
			strText = strText.Replace("[gold]", "14");
		}
		
		if (strIdent.Contains("trophy_room_games_locked"))
		{
			strText = strText.Replace("[bronze]", "1000");
			strText = strText.Replace("[silver]", "1500");
			strText = strText.Replace("[gold]", "2000");
		}
		
		if (strIdent.Contains("trophy_room_daily_test_games"))
		{
			strText = strText.Replace("[bronze]", "1000");
			strText = strText.Replace("[silver]", "1500");
			strText = strText.Replace("[gold]", "2000");
		}
		
		if (strIdent.Contains("trophy_room_casual_sudoku_locked"))
		{
			strText = strText.Replace("[bronze]", "2");
			strText = strText.Replace("[silver]", "10");
			strText = strText.Replace("[gold]", "20");
		}
		
		if (strIdent.Contains("trophy_room_casual_brainstorm_locked"))
		{
			strText = strText.Replace("[bronze]", "3000");
			strText = strText.Replace("[silver]", "6000");
			strText = strText.Replace("[gold]", "8500");
		}
		
		// These two take their value from strParam, which ShowToolTip passes through from its
		// strCallback argument.
		if (strIdent.Contains("hotseat_players_buttons"))
		{
			strText = strText.Replace("[X]", strParam);
		}
		
		if (strIdent.Contains("invitation_player_info"))
		{
			strText = strText.Replace("[invitation_date]", strParam);
		}
		
		return strText;
	}

	
	public void DestroyToolTip()
	{
		DestroyToolTip("", "");
	}

	/// <summary>
	/// Both arguments are ignored; any call clears the info bar and allows the next tooltip.
	/// </summary>
	public void DestroyToolTip(string strIdent, string strCallback)
	{
		// animate it out
		ChangeInfobarText("");
		m_bToolTipShown = false;
	}
	
	/// <summary>
	/// Shows nothing while a tooltip is already up; it waits for DestroyToolTip. The ident is
	/// lowercased for lookup, and an empty or missing localization leaves the bar unchanged.
	/// </summary>
	public void ShowToolTip(string strIdent, string strCallback)
	{
		if (!m_bToolTipShown)
		{
			if (strIdent.Contains("trophy_room_exercise_icons_") || strIdent.Contains("trophy_room_daily_test_games_icons_"))
			{
				
				string strTemp = DynamicTooltipReplacement(strIdent);
				// show the tooltip
				ChangeInfobarText(strTemp);
				m_bToolTipShown = true;
				
			}
			else
			{
				// get the text
				string strTemp = HelperFunctions.GetLocalization().GetLocalized(strIdent.ToLower(), TOOLTIP);
				if (strTemp != null && strTemp != "")
				{
					strTemp = ParseTooltip(strIdent, strTemp, strCallback);
					
					// show the tooltip
					ChangeInfobarText(strTemp);
					m_bToolTipShown = true;
				}	
			}
		}
	}

	/// <summary>
	/// Draws the bottom-corner GUI every frame once loading is done: the quit button on the left
	/// (or its blocked variant) and the sound toggle on the right. It then mirrors Unity's
	/// GUI.tooltip into the info bar.
	/// </summary>
	public void OnGUI()
	{
		if (m_bHideInfoBar) return;
		if (m_bLoadingApp) return;
	
		Event evt = Event.current;
		
		if(!m_bQuitMenuBlocked)
		{
			// Each button is 48 pixels square, 6 pixels from the side and 53 from the bottom; a
			// 768-pixel-high screen puts its top at 715.
			Rect contentPower = new Rect(6.0f, Screen.height - 53, 48.0f, 48.0f);
			
			// Escape opens the quit menu like a click does, but only while the menu is not
			// blocked.
			if (GUI.Button(contentPower, m_ContentPowerButton, m_QuitButtonStyle) || evt.keyCode == KeyCode.Escape)
			{
				if (!m_bQuitMenuBlocked)
				{
					// pause the game if any
					if (IsGameState())
					{
					
						if (m_GameSetup.GetCurrentGameMgr() != null)
						{
							//first check if countdown has already finished before paused is set
							//this will be the case, when main menu button is clicked before start of a game 
							//which was chosen from search panel
							if (!m_GameSetup.GetCountdownScript().IsFinished())
							{
								m_GameSetup.GetCountdownScript().PauseCountdown(true);
							}
							
							// The game is paused and its timer hidden before the quit menu opens
							// over it.
							m_GameSetup.GetCurrentGameMgr().PauseGame();
						
							m_GameSetup.GetCurrentGameMgr().m_GameLogic.ShowTimer(false);
						}
						else
						{
						
							//first check if countdown has already finished i.e. game has started
							//and menu button is clicked while game is paused
							if (m_GameSetup.GetCountdownScript() != null && !m_GameSetup.GetCountdownScript().IsFinished())
							{
								m_GameSetup.GetCountdownScript().PauseCountdown(true);
							}
						}
					
					}
        
					if ( m_State == WS_STATE.WS_DISPLAY_BUDDYLIST )
					{
						SetState( WS_STATE.WS_IDLE );
				
						m_CardSliderScript.Exit( true );
					}
					
					m_CardSliderScript.Exit(true);
					
					int iScenarioState = 0;
					
					m_ProfileManager.m_ProfileDisplayScript.EnterQuitMenu(m_State, iScenarioState);
				}
	        }
		}
		else
		{
			// While blocked, the button is drawn in the blocked style and its click result is
			// ignored.
			Rect contentPower = new Rect(6.0f, Screen.height - 53, 48.0f, 48.0f);
			GUI.Button(contentPower, "", m_QuitButtonBlockedStyle);
		}
		
		// sound button
		
		if ( m_bSoundActive )
		{
			// Right-aligned: x is the width minus 54, e.g. 970 on a 1024-pixel screen.
			Rect contentMusic = new Rect(Screen.width - 48.0f - 6.0f, Screen.height - 53, 48.0f, 48.0f);
			if (GUI.Button(contentMusic, m_ContentSoundButton, m_StyleSoundOn))
			{
				// The toggle sound plays before sound is disabled here and after it is enabled
				// below, so it is heard in both directions. The setting is written to file at
				// once.
				SoundManager.Play("bg_sfx_18_ui_togglesound");
				WS_ProfileHandler.StoreGeneralSetting("sound","off");
				WS_ProfileHandler.WriteGeneralSettingsToFile();
				SoundManager.DisableSound();
				
				m_bSoundActive = false;
			}
		}
		else
		{
			Rect contentMusic = new Rect(Screen.width - 48.0f - 6.0f, Screen.height - 53, 48.0f, 48.0f);
			if (GUI.Button(contentMusic, m_ContentSoundButton, m_StyleSoundOff))
			{
				WS_ProfileHandler.StoreGeneralSetting("sound","on");
				WS_ProfileHandler.WriteGeneralSettingsToFile();
				SoundManager.EnableSound();
				m_bSoundActive = true;
				SoundManager.Play("bg_sfx_18_ui_togglesound");
			}
		}
		
		
		// GUI.tooltip holds the tooltip of the control under the mouse, i.e. one of the keys set
		// in Start.
		if (GUI.tooltip != "")
		{
			ShowToolTip(GUI.tooltip, "");
			m_bButtonTooltip = true;
		}
		else if (m_bButtonTooltip)
		{
			m_bButtonTooltip = false;
			
			DestroyToolTip();
		}
	}

	/// <summary>
	/// Debug overlays and keys. F6 to F8 toggle overlays, F9 saves a screenshot and Shift+Backspace
	/// enters the patch state. In idle, Shift+1 to 8 play each priority event and Alt+1 to 6 start
	/// a daily test at that game index; Shift+1 also writes a reminder settings file.
	/// </summary>
	private void ActivateCheats(Event evt)
	{
		
		if (m_bTimeStamp)
		{
			Rect contentInfobar = new Rect(20.0f, 20.0f, 200.0f, 30.0f);
			GUI.Button(contentInfobar, "RC4");
		}
		
		if (m_bFpsDisplay)
		{
			Rect contentSizebar = new Rect(20.0f, 60.0f, 200.0f, 30.0f);
			GUI.Button(contentSizebar, m_strFps);
		}
		
		if (evt.type == EventType.KeyDown)
		{	
			
			if (evt.keyCode == KeyCode.Backspace && evt.shift)
			{
				EnterPatchState();
			}
			
			if (evt.keyCode == KeyCode.F6)
			{
				m_bOnlineDisplay = !m_bOnlineDisplay;
			}
			
			if (evt.keyCode == KeyCode.F7)
			{
				m_bTimeStamp = !m_bTimeStamp;
			}
			
			if (evt.keyCode == KeyCode.F8)
			{
				UnityEngine.Debug.Log("Toggle Fps");
				m_bFpsDisplay = !m_bFpsDisplay;
			}
	
			if (evt.keyCode == KeyCode.F9)
			{
				TakeScreenshot();
			}
			
			// The keys below only work in idle.
			if (GetState() != WS_STATE.WS_IDLE) return;
			
			if (evt.keyCode == KeyCode.Alpha1 && evt.shift)
			{
				PlayPriorityEvent(ONLINE_CHALLENGE_RESULT_PRIORITY);
				
				String[] reminder = new String[4];
				reminder[0] = "1";
				reminder[1] = "2";
				reminder[2] = "3";
				reminder[3] = "4";
				HelperFunctions.WriteReminderSettings(reminder);
				UnityEngine.Debug.Log( "file created");	
			}
			
			if (evt.keyCode == KeyCode.Alpha2 && evt.shift)
			{
				PlayPriorityEvent(ANNOUNCE_ONLINE_CHALLENGE_PRIORITY);
			}
			
			if (evt.keyCode == KeyCode.Alpha3 && evt.shift)
			{
				PlayPriorityEvent(REMIND_ONLINE_CHALLENGE_PRIORITY);
			}
			
			if (evt.keyCode == KeyCode.Alpha4 && evt.shift)
			{
				PlayPriorityEvent(PLAYER_AWARENESS_QUESTION_PRIORITY);
			}
			
			if (evt.keyCode == KeyCode.Alpha5 && evt.shift)
			{
				PlayPriorityEvent(PLAYER_DATA_QUESTION_PRIORITY);
			}
			
			if (evt.keyCode == KeyCode.Alpha6 && evt.shift)
			{
				PlayPriorityEvent(REMINDER_PRIORITY);
			}
			
			if (evt.keyCode == KeyCode.Alpha7 && evt.shift)
			{
				PlayPriorityEvent(HINTS_PRIORITY);
			}
			
			if (evt.keyCode == KeyCode.Alpha8 && evt.shift)
			{
				PlayPriorityEvent(SMALLTALK_PRIORITY);
			}
			
			
			// F4 enters an online session whenever m_State's numeric value is non-zero.
			if (evt.keyCode == KeyCode.F4 && (int)m_State != 0)
				EnterOnlineSession();
			else if ( m_State == WS_STATE.WS_IDLE )
			{
				if ( evt.keyCode == KeyCode.Alpha1 && evt.alt )		//day 1
				{
					EnterDailyTest(0);
				}
				else if ( evt.keyCode == KeyCode.Alpha2 && evt.alt)	//day 2
				{
					EnterDailyTest(1);
				}
				
				if ( evt.keyCode == KeyCode.Alpha3 && evt.alt )		//day 3
				{
					EnterDailyTest(2);
				}
				else if ( evt.keyCode == KeyCode.Alpha4 && evt.alt)	//day 4
				{
					EnterDailyTest(3);
				}
				
				if ( evt.keyCode == KeyCode.Alpha5 && evt.alt )		//day 5
				{
					EnterDailyTest(4);
				}
				else if ( evt.keyCode == KeyCode.Alpha6 && evt.alt)	//day 6
				{
					EnterDailyTest(5);
				}
				
				else if (evt.keyCode == KeyCode.UpArrow && evt.alt)
					EnterOnlineChallenge();
					
				else if (evt.keyCode == KeyCode.DownArrow && evt.alt)
					m_OnlineSession.ShowOnlineChallengeResult();
					
				else if (evt.keyCode == KeyCode.U && evt.alt)
					m_ProfileHandler.UnlockAllGames();
			}
		}
		
		if (m_bOnlineDisplay)
		{
			string strTemp = "Online status: ";
			
			strTemp = strTemp + m_OnlineSession.GetListener().IsLoggedIn();
			
			Rect contentSizebar = new Rect(20.0f, 100.0f, 200.0f, 30.0f);
			GUI.Button(contentSizebar, strTemp);
		}
	}
	
	/// <summary>
	/// Skips past existing files so no screenshot is overwritten. The path is relative to the
	/// working directory, and the counter moves on after each capture.
	/// </summary>
	private void TakeScreenshot()
	{
		while (System.IO.File.Exists("Screens/BG_Screenshot" + m_iScreenShotNum + ".png"))
		{
			m_iScreenShotNum++;
			
		}
		
		Application.CaptureScreenshot("Screens/BG_Screenshot" + m_iScreenShotNum + ".png");
		m_iScreenShotNum++;
	}
	
	public void BlockQuitMenu(bool bBlock)
	{
		// Blocking the quit menu also marks the characters busy; unblocking makes them idle.
		m_bQuitMenuBlocked = bBlock;
		if (bBlock)
		{
			m_CharacterManager.SetCharactersOccupied();
		}
		else
		{
			m_CharacterManager.SetCharactersIdle();
		}
		
	}
	
	private void SetTempRenderTex(bool bStore)
	{
	}
	
	public bool GameWindowPopedIn()
	{
		return m_bGameWindowPopedIn;
	}
	
	/// <summary>
	/// Does nothing when the window is already in. Otherwise it stops any scale-out, starts the
	/// fade- and scale-in, and marks the window in.
	/// </summary>
	public void GameWindowPopIn()
	{
		if (m_bGameWindowPopedIn) return;
		
		m_ScaleOutWindow.StopAnimation();
		SetTempRenderTex(false);
		m_FadeInWindow.StartAnimation();
		m_ScaleInWindow.StartAnimation();
		
		m_bGameWindowPopedIn = true;
		
		SoundManager.Play("bg_sfx_06_ui_opengameslist");
	}

	/// <summary>
	/// Does nothing when already out. Otherwise it clears the alpha mask, stops the in-animations
	/// and scales out.
	/// </summary>
	public void GameWindowPopOut()
	{
		if (!m_bGameWindowPopedIn) return;
		
		
		SetEmptyAlphaMask();
		m_FadeInWindow.StopAnimation();
		m_ScaleInWindow.StopAnimation();
		SetTempRenderTex(true);
		
		m_ScaleOutWindow.StartAnimation();
		
		m_bGameWindowPopedIn = false;
		
		SoundManager.Play("bg_sfx_07_ui_closewindow");
					
	}
	
	/// <summary>
	/// The callback is set and the animations start even when the window is already in, so the
	/// named method is still called back; only the flag and sound depend on the state.
	/// </summary>
	public void GameWindowPopIn(MonoBehaviour Script, string strIdent, string strParam)
	{
		m_ScaleInWindow.m_CallbackScript = Script;
		m_ScaleInWindow.m_strCallbackIdent = strIdent;
		m_ScaleInWindow.m_strCallbackParam = strParam;
		m_ScaleInWindow.StartAnimation();
		
		m_FadeInWindow.StartAnimation();
	
		
		if (m_bGameWindowPopedIn) return;
		
		SetTempRenderTex(false);
		
		m_bGameWindowPopedIn = true;
		
		SoundManager.Play("bg_sfx_06_ui_opengameslist");
	}

	/// <summary>
	/// Likewise, the scale-out and its callback always run. SetState relies on this to reach
	/// ShowGamesList, ShowStatistics and the other Show methods after the window leaves.
	/// </summary>
	public void GameWindowPopOut(MonoBehaviour Script, string strIdent, string strParam)
	{
		m_ScaleOutWindow.m_CallbackScript = Script;
		m_ScaleOutWindow.m_strCallbackIdent = strIdent;
		m_ScaleOutWindow.m_strCallbackParam = strParam;
		m_ScaleOutWindow.StartAnimation();
		
		SetEmptyAlphaMask();
		
		if (!m_bGameWindowPopedIn) return;
		SetTempRenderTex(true);
		
		m_bGameWindowPopedIn = false;
		
		SoundManager.Play("bg_sfx_07_ui_closewindow");
	}
	
	/// <summary>
	/// First half of a two-part rotation. The mouse stays off until GameWindowRotateFinalize runs
	/// the second half.
	/// </summary>
	public void GameWindowRotate(MonoBehaviour Script, string strIdent, string strParam)
	{
		m_MouseScript.SetMouseEnabled(false);
		m_RotateWindow1st.m_CallbackScript = Script;
		m_RotateWindow1st.m_strCallbackIdent = strIdent;
		m_RotateWindow1st.m_strCallbackParam = strParam;
		m_RotateWindow1st.StartAnimation();
		
		SoundManager.Play("bg_sfx_05_ui_openstats");
	}
	
	public void GameWindowRotateFinalize()
	{
		m_MouseScript.SetMouseEnabled(true);
		m_RotateWindow2nd.StartAnimation();
	}
	
	/// <summary>
	/// Second half of the backward rotation, mirroring GameWindowRotateFinalize.
	/// </summary>
	public void GameWindowRotateBackFinalize()
	{
		m_MouseScript.SetMouseEnabled(true);
		m_RotateWindowBack2nd.StartAnimation();
		
	}
	
	public void GameWindowRotateBack(MonoBehaviour Script, string strIdent, string strParam)
	{
		m_MouseScript.SetMouseEnabled(false);
		m_RotateWindowBack1st.m_CallbackScript = Script;
		m_RotateWindowBack1st.m_strCallbackIdent = strIdent;
		m_RotateWindowBack1st.m_strCallbackParam = strParam;
		m_RotateWindowBack1st.StartAnimation();
		
		SoundManager.Play("bg_sfx_05_ui_openstats");
	}
	public void GameWindowCompareFadeOut(){
		
		m_CompareFadeOutWindow.StartAnimation();
		
	}
    
    public void GameWindowCompareFadeIn(){
		
		m_CompareFadeInWindow.StartAnimation();
		
	}
	
	/// <summary>
	/// Replaces the window's "_Mask" texture with the empty texture, unless mask changes are
	/// switched off.
	/// </summary>
	public void SetEmptyAlphaMask()
	{
		if (!m_bAlphaTexChangeAllowed) return;
		m_GameWindow.renderer.material.SetTexture(MASK, m_EmptyTex);
	}

	/// <summary>
	/// A null texture is ignored, so the current mask stays.
	/// </summary>
	public void SetAlphaMask(Texture tex)
	{
		if (!m_bAlphaTexChangeAllowed) return;
		if (tex == null) return;
		m_GameWindow.renderer.material.SetTexture(MASK, tex);
		
	}
    
    public void SetAlphaMaskChangeAllowed(bool bAllowed)
	{
		m_bAlphaTexChangeAllowed = bAllowed;
	}

    private void ShowStatistics()
    {
    	m_StatisticsManager.DisplayStatistics();
    }
    
    /// <summary>
    /// Callback at the end of the idle pop-out, or called directly when the window is already out.
    /// The very first visit records the whitespace section and runs its tutorial. Later visits play
    /// at most one intro per session, awareness before player data and only on the first idle
    /// entry; otherwise the props move in.
    /// </summary>
    private void ShowIdle()
    {
    	if (m_ProfileHandler.HasEnteredSection(WHITESPACE) == false)
		{
			m_ProfileHandler.SectionEntered(WHITESPACE);
			EnterWSTutorial();
			m_CharacterManager.SetCharactersOccupied();
		}
		else
		{
			// check what to play, high level priority
			
			if (((m_iPrioEventFlags & PLAYER_AWARENESS_QUESTION_PRIORITY) == PLAYER_AWARENESS_QUESTION_PRIORITY) && !m_bPAQAsked && m_bWSFirstTime)
			{
				UnityEngine.Debug.Log("awareness intro: " + ((m_iPrioEventFlags & PLAYER_AWARENESS_QUESTION_PRIORITY) == PLAYER_AWARENESS_QUESTION_PRIORITY) + " : " + !m_bPAQAsked +" : "+ m_bWSFirstTime);
				m_EventMgr.TriggerEvent("Awareness_Intro");
				
				m_bPAQAsked = true;
				BlockQuitMenu(true);
				m_bWSFirstTime = false;
			}
			else if (((m_iPrioEventFlags & PLAYER_DATA_QUESTION_PRIORITY) == PLAYER_DATA_QUESTION_PRIORITY) && !m_bPDQAsked && m_bWSFirstTime)
			{
					m_EventMgr.TriggerEvent("PlayerData_Intro");
					
					m_bPDQAsked = true;
					m_bWSFirstTime = false;
					BlockQuitMenu(true);
			}
			else
			{
				MovePropsIn();
			}
		}
    }
    
    private void ShowGamesList()
    {
    	GameWindowPopIn();
    	
    
    	m_GameSetup.ShowGameSetup();
    }
    
    /// <summary>
    /// ShowGame scales the window back in with LoadGameLevel on GameSetup as its callback, so the
    /// level loads once the animation ends.
    /// </summary>
    private void ShowGame()
    {
		GameWindowPopIn(m_GameSetup, "LoadGameLevel", null);
		SetEmptyAlphaMask();
		m_GameSetup.DisplayCountdownScreen();
		m_bTutorialBeforeGame = false;
    }
    
    private void ShowWaitingForPlayers()
    {
    	GameWindowPopIn();
		SetEmptyAlphaMask();
    	m_GameSetup.DisplayWaitingForPlayers();
    }
    
    private void ShowProfileSelection()
    {
    	
    }
    
    private void ShowTrophyRoom()
    {
    	GameWindowPopIn();
    	m_TrophyRoom.DisplayTrophyRoom();
    }
    
    /// <summary>
    /// Callback set by SetState for hot seat: starts the session and brings the window back in.
    /// </summary>
    private void ShowHotSeat()
    {
    	m_Hotseat.StartSession();
    	GameWindowPopIn();
    }
    
	/// <summary>
	/// Configures which profile kinds the card slider lists and who receives its callback, then
	/// shows it; BuddyList is passed to SetVisible.
	/// </summary>
	public void ShowCardSliderScreen(CBGInterface Script, bool local, bool buddy, bool own, bool BuddyList)
	{
		m_CardSliderScript.SetProfileFlags(local, buddy, own);
		
		m_CardSliderScript.SetOnlineSessionScript(m_OnlineSession);
		m_CardSliderScript.SetCallbackScript(Script);
		
		m_CardSliderScript.SetVisible(BuddyList);
	}
    
    /// <summary>
    /// Restores the mask saved before a tutorial when asked for the alpha variant.
    /// </summary>
    public void WindowTexChanged(bool bAlpha)
	{
		
		if (bAlpha)
		{
			SetAlphaMask(m_AlphaTexBeforeTutorial);
		}
		
	}
	
	
    /// <summary>
    /// Starts the whitespace tutorial. If there is no daily score, or the first score is zero, and
    /// the warning was never shown, the daily-test warning plays once instead and returns; the
    /// tutorial then starts on a later call. m_State is set directly, so SetState's branches do not
    /// run.
    /// </summary>
    public void EnterWSTutorial()
    {
		m_bPrioEvents = false;
		
		BlockQuitMenu(true);
		
		// check if dailytest is done, if not a warning is displayed
		
		bool bWarnMessage = false;
		ScoreData[] scores = m_ProfileHandler.GetDailyScores();
		if (scores == null || scores.Length == 0 || scores[0].score == 0) {
			bWarnMessage = true;
		}
		
		if (m_ProfileHandler != null && !m_ProfileHandler.HasEnteredSection("DAILYTEST_WARNING"))
		{
			
			if (bWarnMessage)
			{
				m_CharacterManager.SetCharactersOccupied();
				TriggerEvent("Chars_Dailytest_Aborted", m_ProfileManager.m_ProfileDisplayScript);
				BlockQuitMenu(true);
				m_bEventBeforeWS = true;
				
				m_ProfileHandler.SectionEntered("DAILYTEST_WARNING");
				return;
			}
		}
		
		m_State = WS_STATE.WS_TUTORIAL;
		m_CharacterManager.SetCharactersOccupied();
		m_CharacterManager.CleanUpBubbles("Prof");
		m_CharacterManager.CleanUpBubbles("Robo");
		m_EventMgr.ClearTBubbleEvents();
		m_TutorialScript.StartWSTutorial();
		
		m_bWSTutorialRunning = true;
    }
    
    /// <summary>
    /// Blocks the quit menu first, then follows EnterWSTutorial's checks.
    /// </summary>
    public void EnterWSTutorialNow()
    {
    	BlockQuitMenu(true);
    	
		EnterWSTutorial();
    }
    
    public void EnterCategorylist()
    {
    	SetState(WS_STATE.WS_DISPLAY_CAT);
    }
    
  	
   
    
    /// <summary>
    /// Logs an error on every call but still loads the level additively in a game state.
    /// </summary>
    public void LoadGameLevel(string strIdent)
    {
    	m_strLoadGame = strIdent;
    	UnityEngine.Debug.LogError("warning: function should not be called");

    	if ( IsGameState() )
   		{
   			GameWindowPopIn();
 			Application.LoadLevelAdditive(m_strLoadGame);
 			m_strLoadGame = "";
 		}
    }
    
    /// <summary>
    /// Four paths. An online session loads the level and shows the countdown. A sequence restores
    /// the saved state and pops out with ShowGame as callback. A non-game state enters a single
    /// game. A running game pops out straight to ShowGame.
    /// </summary>
    public void EnterGameCountdown()
    {
   		if ( m_State == WS_STATE.WS_ONLINE_SESSION )
		{
			m_GameSetup.LoadGameLevel();
			m_GameSetup.DisplayCountdownScreen();
		}
   		else if ( IsSequenceState() )
   		{
   			SetState( m_StateBeforeSequence );
	  		GameWindowPopOut((MonoBehaviour)this, SHOWGAME, null);
	  		
	  		
   		}
   		else if ( !IsGameState() )
   		{
   			SetState( WS_STATE.WS_SINGLE_GAME );	
   		}
  		else
  		{
  			GameWindowPopOut(this, SHOWGAME, null);
		}
		
		
    }
    
    public void EnterWaitingForPlayers()
    {
    	GameWindowPopOut(this, "ShowWaitingForPlayers", null);
    }
    
    public void EnterCasualGame()
    {
    	m_GameSetup.EnterCasual();
    }
    
    public void EnterTrophyRoom()
    {
    	SetState( WS_STATE.WS_DISPLAY_TROPHY );
    }
    
    public void EnterBuddyList()
    {
    	SetState( WS_STATE.WS_DISPLAY_BUDDYLIST );
    }
    
    public void EnterHotSeat()
    {
    	SetState( WS_STATE.WS_HOTSEAT );
    }
    
    public void EnterBrainWorkout()
    {
    	SetState( WS_STATE.WS_BRAIN_WORKOUT );
    }

    public void EnterOnlineSession()
    {
    	EnterOnlineSession( null );
    }
    
    public void EnterOnlineSession(string strUsername)
    {
    	SetState( WS_STATE.WS_ONLINE_SESSION );
    }
    
    public void EnterOnlineChallenge()
    {
    	// Marks the challenge as entered so Update does not announce it again, and turns off
    	// priority events before the intro starts.
    	m_CharacterManager.CleanUpBubbles("Prof");
		m_CharacterManager.CleanUpBubbles("Robo");

    	m_bOnlineChallengeRunning = true;
    	m_bPrioEvents = false;
		
		string strChallenge = m_OnlineSession.GetChallengeName();
    	m_ProfileHandler.SectionEntered(strChallenge);
    	
        m_TutorialScript.StartOnlineChallengeIntro();
    }
    
    public void EnterBuddyInvitationList()
    {
    	SetState( WS_STATE.WS_DISPLAY_BUDDYINVITATION );
    }

    public void EnterDailyTest()
    {
    	EnterDailyTest(-1);
    }
    
    /// <summary>
    /// -1 means no fixed game index; the Alt keys pass 0 to 5. The first daily test ever plays an
    /// intro and pops the window out, leaving the state change to LeaveFirstDailyEvent.
    /// </summary>
    public void EnterDailyTest(int iGameNum)
    {
    	// dailyTestIntro before starting first daily test
    	
    	m_DailyTest.m_iGameIdent = iGameNum;
    	
    	if (!m_ProfileHandler.DailyTestPlayed() && !m_ProfileHandler.HasEnteredSection("FIRST_DAILY"))
    	{
    		m_EventMgr.TriggerEvent("Prof_FirstDaily");
			m_ProfileHandler.SectionEntered("FIRST_DAILY");
    		GameWindowPopOut();
    	}
    	else
    	{
    		SetState( WS_STATE.WS_DAILY_TEST );
    	}
    }
    
    public void EnterStatisticScreen()
    {
    	SetState( WS_STATE.WS_STATISTICS );
    }
    
    /// <summary>
    /// m_bTutorialBeforeGame makes SequenceFinished start the countdown afterwards, instead of
    /// restoring the previous state.
    /// </summary>
    public void EnterTutorialBeforeGame()
    {
    	m_bTutorialBeforeGame = true;
    	BlockQuitMenu(true);    	

    	EnterTutorial();
    	GameWindowPopIn();
    }
    
	public void EnterTutorial()
	{	
		
		
		// The mask is saved only mid-game, so WindowTexChanged can restore it after the tutorial.
		if (IsGameState() && !m_bTutorialBeforeGame)
		{
			m_AlphaTexBeforeTutorial = m_GameWindow.renderer.material.GetTexture(MASK);
		}
	
		// returning from the tutorial, the game scene would otherwise be loaded again
		if (m_State == WS_STATE.WS_DISPLAY_CAT)
		{
			m_StateBeforeSequence = WS_STATE.WS_SINGLE_GAME;
		}
		else
		{
			m_StateBeforeSequence = m_State;
		}
		
		SetState( WS_STATE.WS_TUTORIAL );
		
		m_CharacterManager.CleanUpPersistenBubbles();
	}
	
	/// <summary>
	/// Window in first, then the patch state starts the download and progress screen.
	/// </summary>
	public void EnterPatchState()
	{
		GameWindowPopIn();
		SetState(WS_STATE.WS_PATCH);
	}
	
	/// <summary>
	/// Like EnterTutorial, but it remembers the current screen's sub-state and category so
	/// SequenceFinished can return to the same place.
	/// </summary>
	public void EnterMenuTutorial(string strTutorial)
	{
		m_AlphaTexBeforeTutorial = m_GameWindow.renderer.material.GetTexture(MASK);
		m_bMenuTutorial = true;
		m_strTutorialEvent = strTutorial;
		m_StateBeforeSequence = m_State;
		
		if (m_State == WS_STATE.WS_DISPLAY_CAT)
		{
			m_GameSetup.m_GameSetupDisplayScript.GetSecondState(ref m_iSecondMenuState, ref m_iOldCat);
		}
		else if (m_State == WS_STATE.WS_STATISTICS)
		{
			m_StatisticsManager.GetStatisticsScript().GetSecondState(ref m_iSecondMenuState, ref m_iOldCat);
		}
		else if (m_State == WS_STATE.WS_DISPLAY_TROPHY)
		{
			m_TrophyRoom.GetTrophyScript().GetSecondState(ref m_iSecondMenuState, ref m_iOldCat);
		}
		SetState( WS_STATE.WS_TUTORIAL );
	}
	
	/// <summary>
	/// Same return rule as EnterTutorial: from the category list the return state is a single game.
	/// </summary>
	public void EnterScienceInfo()
	{
		// returning from the tutorial, the game scene would otherwise be loaded again
		if (m_State == WS_STATE.WS_DISPLAY_CAT)
		{
			m_StateBeforeSequence = WS_STATE.WS_SINGLE_GAME;
		}
		else
		{
			m_StateBeforeSequence = m_State;
		}
		
		m_AlphaTexBeforeTutorial = m_GameWindow.renderer.material.GetTexture(MASK);
		SetState( WS_STATE.WS_SCI_BG );
	}
	
	/// <summary>
	/// The rotate-out animation calls SequenceFinished by name when it ends; all queued events are
	/// dropped at once.
	/// </summary>
	public void LeaveSequence()
	{
		m_RotateTutorialOut.m_CallbackScript = this;
		m_RotateTutorialOut.m_strCallbackIdent = "SequenceFinished";
		m_RotateTutorialOut.StartAnimation();
		m_MoveTutorialOut.StartAnimation();
			
		m_EventMgr.RemoveAllEvents();
	}
	
	/// <summary>
	/// Finishes a tutorial-type sequence. A pending quit menu restores the state, opens the menu
	/// and pauses any game or countdown. A menu tutorial restores the screen's sub-state. Otherwise
	/// it either restores the saved state or, for a tutorial before a game, starts the countdown
	/// scene.
	/// </summary>
	public void SequenceFinished()
	{
		if (m_bOpenQuitMenuAfterTutorial)
		{
			SetState(m_StateBeforeSequence);
			int iScenarioState = 0;
			m_ProfileManager.m_ProfileDisplayScript.EnterQuitMenu(m_State, iScenarioState);

			if (m_GameSetup.GetCurrentGameMgr() != null)
			{
				//first check if countdown has already finished before paused is set
				//this will be the case, when main menu button is clicked before start of a game 
				//which was chosen from search panel
				if (m_GameSetup.GetCountdownScript() != null && !m_GameSetup.GetCountdownScript().IsFinished())
				{
					m_GameSetup.GetCountdownScript().PauseCountdown(true);
				}
				
				m_GameSetup.GetCurrentGameMgr().PauseGame();
			}
			else
			{
			
				//first check if countdown has already finished i.e. game has started
				//and menu button is clicked while game is paused
				if (m_GameSetup.GetCountdownScript() != null && !m_GameSetup.GetCountdownScript().IsFinished())
				{
					m_GameSetup.GetCountdownScript().PauseCountdown(true);
				}
			}
			
			m_bOpenQuitMenuAfterTutorial = false;
			return;
		}
		
		if (m_bMenuTutorial)
		{
			UnityEngine.Debug.Log("menu tutorial : " + m_iSecondMenuState);
			SetState(m_StateBeforeSequence);
			
			if (m_StateBeforeSequence == WS_STATE.WS_DISPLAY_CAT && m_iSecondMenuState == 1)
			{
				m_GameSetup.m_GameSetupDisplayScript.SetGameSetupState(m_iSecondMenuState, m_iOldCat);
			}
			else if (m_StateBeforeSequence == WS_STATE.WS_STATISTICS)
			{
				m_StatisticsManager.GetStatisticsScript().SetStatisticsState(m_iSecondMenuState, m_iOldCat);
			}
			else if ( m_StateBeforeSequence == WS_STATE.WS_DISPLAY_TROPHY )
			{
				m_TrophyRoom.GetTrophyScript().SetTrophyState(m_iSecondMenuState, m_iOldCat);
			}
			
			m_bMenuTutorial = false;
	
		}
		else if (!m_bTutorialBeforeGame)
		{
			SetState(m_StateBeforeSequence);
		}
		else
		{
			BlockQuitMenu(false);
			
			m_GameSetup.InitCountdownScene();
		}
	}
	
	
	public void LeaveFirstDailyEvent()
	{
		// Recorded so that profile selection's exit skips the usual whitespace entry.
		m_bFirstDailyTest = true;
		SetState( WS_STATE.WS_DAILY_TEST );
	}
	
	/// <summary>
	/// Re-enables the answer buttons if a game was running, then returns to the categories.
	/// </summary>
	public void LeaveGameAfterKill()
	{
		if (IsGameState() )
		{
			m_MouseScript.SetAnswerButtonsActive(true);
		}
		
		
		SetState( WS_STATE.WS_DISPLAY_CAT );
	}
	
	/// <summary>
	/// Called when a game ends, with bRegular true for a normal finish. Outside online states it
	/// first stores the difficulty area (and, except in hot seat, the highest one). Multi-game
	/// modes then go to their next game on a normal finish, or back to the categories on an early
	/// exit or when no game is left.
	/// </summary>
	public void LeaveGame(bool bRegular)
	{	
		
		if (IsGameState() )
		{
			m_MouseScript.SetAnswerButtonsActive(true);
		}
	
		if (IsGameState() && GetState() != WS_STATE.WS_ONLINE_CHALLENGE && GetState() != WS_STATE.WS_ONLINE_SESSION)
		{
			// store DA's
			m_ProfileHandler.SetDifficultyArea(	m_GameSetup.GetCurrentGameIdent(), 
												m_GameSetup.GetCurrentGameMgr().GetDifficulty());
			
			UnityEngine.Debug.Log("Storing DA after leaving state: " + GetState());
			if (GetState() != WS_STATE.WS_HOTSEAT)
			{											
				m_ProfileHandler.SetHighestDA(	m_GameSetup.GetCurrentGameIdent(), 
												m_GameSetup.GetCurrentGameMgr().GetHighestDA());
			}
		
		}
		
		switch ( m_State )
		{
			case WS_STATE.WS_DAILY_TEST:
				if ( m_DailyTest.IsNextGame() )
				{
					if ( bRegular )
						m_DailyTest.NextDailyTest();
					else
						SetState( WS_STATE.WS_DISPLAY_CAT );
				}
				else
				{
					SetState( WS_STATE.WS_DISPLAY_CAT );
				}
	
				break;
			case WS_STATE.WS_BRAIN_WORKOUT:
				if ( m_BrainWorkout.IsNextGame() )
				{
					if ( bRegular )
						m_BrainWorkout.NextBrainWorkout();
					else
						SetState( WS_STATE.WS_DISPLAY_CAT );
				}
				else
				{
					SetState( WS_STATE.WS_DISPLAY_CAT );
				}
	
				break;
			case WS_STATE.WS_HOTSEAT:
				if ( m_Hotseat.IsNextGame() )
				{
					if ( bRegular )
						m_Hotseat.NextGame();
					else
					{
						m_Hotseat.EndScene();
						SetState( WS_STATE.WS_DISPLAY_CAT );
					}
				}
				else
				{
					m_Hotseat.EndScene();
					SetState( WS_STATE.WS_DISPLAY_CAT );
				}	
				break;
			case WS_STATE.WS_ONLINE_SESSION:
				UnityEngine.Debug.Log("Leave game during online session called with regular = " + bRegular);
				if ( !bRegular ) m_OnlineSession.LeaveOnlineSession(true);
			
				break;
			case WS_STATE.WS_ONLINE_CHALLENGE:
				if ( bRegular )
				{
					if ( m_GamesChainScript.IsNextGame() )
					{
						m_GamesChainScript.NextGame( WS_STATE.WS_ONLINE_CHALLENGE );
					}
					else
					{
						GameWindowPopOut();
						SetEmptyAlphaMask();
						m_OnlineSession.OnlineChallengeFinished();
					}
				}
				else
				{
					m_OnlineSession.ReleaseOnlineChallengeScene();
					
					SetState( WS_STATE.WS_IDLE );
				}
	
				break;
			// Casual and other single games both return to the category list.
			case WS_STATE.WS_SINGLE_GAME:
				
				if ( m_GameSetup.GetCurrentGameIdent().Equals("01_casual_sudoku")
					 || m_GameSetup.GetCurrentGameIdent().Equals("02_casual_brainstorm"))
				{
					SetState( WS_STATE.WS_DISPLAY_CAT );
				}
				else
				{
					SetState( WS_STATE.WS_DISPLAY_CAT );
				}
				break;
			default:
				SetState( WS_STATE.WS_DISPLAY_CAT );
				break;
		}
	}
	
	/// <summary>
	/// Despite the name, this goes to the category list, not to idle.
	/// </summary>
	public void ReturnToIdle()
	{
		SetState(WS_STATE.WS_DISPLAY_CAT);
	}
	
	/// <summary>
	/// Tears down a challenge and rebuilds the idle whitespace: bubbles are cleaned and re-posted
	/// from CheckWhiteSpaceBubbles, and events are re-enabled.
	/// </summary>
	public void LeaveOnlineChallenge()
	{
		m_bOnlineChallengeRunning = false;
		
		m_EventMgr.StopSequence();
		m_OnlineSession.LeaveOnlineSession(false);
		GameWindowPopOut();
		
		m_CharacterManager.CleanUpBubbles("Prof");
		m_CharacterManager.CleanUpBubbles("Robo");
		m_EventMgr.TriggerEvent("Chars_WhiteSpace");
		
		int iState = CheckWhiteSpaceBubbles();
		
		if ( ( iState & DAILYTEST_BUBBLE ) == DAILYTEST_BUBBLE )
			m_EventMgr.TriggerEvent("Chars_DailyTest");
		if ( (iState & ONLINECHALLENGE_BUBBLE) == ONLINECHALLENGE_BUBBLE )
			m_EventMgr.TriggerEvent("Chars_Challenge");
		if ( (iState & INVITE_BUBBLE) == INVITE_BUBBLE )
			m_EventMgr.TriggerEvent("Chars_Invite");
		
		SetState( WS_STATE.WS_IDLE );
		m_bAllowWSEvent = true;
	}
	
	public void LeaveOnlineChallengeIntro()
	{
		BlockQuitMenu(false);
		m_TutorialScript.LeaveIntro();

     	SetState( WS_STATE.WS_ONLINE_CHALLENGE );
	}
	
	
	/// <summary>
	/// Routes a finished game's score to the active mode's manager; in other states the score is
	/// dropped.
	/// </summary>
	public void ScoreAvailable(int iScore)
	{
		if ( m_State == WS_STATE.WS_HOTSEAT )
		{
			m_Hotseat.SetScore(iScore);
		}
		else if ( m_State == WS_STATE.WS_DAILY_TEST )
		{
			m_DailyTest.SetScore(iScore);
		}
		else if ( m_State == WS_STATE.WS_BRAIN_WORKOUT )
		{
			m_BrainWorkout.SetScore(iScore);
		}
		else if ( m_State == WS_STATE.WS_ONLINE_CHALLENGE )
		{
			UnityEngine.Debug.Log("Score Avaible in ControlCenter and score is :"+iScore.ToString());
			m_OnlineSession.SetOnlineChallengeScore(iScore);
		}
		
	}
	
	public void LeaveProfileSelection()
	{
		SetState(WS_STATE.WS_DISPLAY_CAT);
	}
	
	public void LeaveBuddyDisplay()
	{
		SetState( WS_STATE.WS_IDLE );
	}
	
	public void LeaveHotseat()
	{
		m_Hotseat.EndScene();
		GameWindowPopOut();
		SetState( WS_STATE.WS_DISPLAY_CAT );
	}
	
	public void LeaveOnlineSession()
	{
		m_OnlineSession.LeaveOnlineSession(false);
		GameWindowPopOut();
		SetState( WS_STATE.WS_IDLE );
	}
	
	/// <summary>
	/// Starts the external patcher and then always quits the application. On Windows the executable
	/// path is made by replacing "Data" in the data path with "ClientPatcher.exe", e.g. "Game_Data"
	/// becomes "Game_ClientPatcher.exe"; every occurrence is replaced. Elsewhere a java process
	/// runs the patch tool on the downloaded file. A start failure is only logged.
	/// </summary>
	public void LeavePatchState()
	{
		if (Application.platform == RuntimePlatform.WindowsPlayer)
		{
			String strParams = "\"";
			strParams += Application.dataPath;
			strParams = strParams.Replace(@"Data", @"ClientPatcher.exe");
		
			strParams += "\"";
	
			UnityEngine.Debug.Log("executing " + strParams + " with " + m_OnlineSession.m_strPatchFile);
			int iReturn = 0;
			iReturn = ReminderDll.ReminderPlugin.ExecutePatcher(strParams, m_OnlineSession.m_strPatchFile);
			
			if (iReturn >= 0 )
			{
				UnityEngine.Debug.Log("Patcher result = " + iReturn);
			}
		}
		else
		{
			Process pSync = new Process();
			
			try
			{
				pSync.StartInfo.FileName = "java";
				pSync.StartInfo.RedirectStandardOutput = true;
				pSync.StartInfo.CreateNoWindow = true;
				pSync.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
				pSync.StartInfo.UseShellExecute = false;
				pSync.StartInfo.Arguments = "-cp .:javaxdelta-1.1.jar patchtool.Main " + m_OnlineSession.m_strPatchFile + " ..";
				pSync.StartInfo.WorkingDirectory = HelperFunctions.GetCurrentDirectory() + "/Assets";
				
				pSync.EnableRaisingEvents = true;
				pSync.Start();
			}
			catch (Exception exception)
			{
		       UnityEngine.Debug.LogError("Unable to Start Patcher: "+exception.ToString());
		    }
			
		}
		
		UnityEngine.Debug.Log("closing application after downloading patch");
		
		Application.Quit();
	
	
	}
    
    public void LeaveWSTutorial()
    {
    	LeaveWSTutorial(true);
    }
    
    /// <summary>
    /// Ends the whitespace tutorial. When a quit menu was requested, it opens the menu and resets
    /// to idle without greeting. Otherwise it rebuilds the whitespace bubbles, moves props in,
    /// restarts the priority timer and unblocks the quit menu. In both paths m_State is set
    /// directly rather than through SetState.
    /// </summary>
    public void LeaveWSTutorial(bool bTranslate)
    {
    	if (m_bOpenQuitMenuAfterTutorial)
    	{
    		int iScenarioState = 0;
    		m_bGameWindowPopedIn = false;
    		// Kept true only while EnterQuitMenu runs, so IsQuitMenuAfterWSTutorial can report it
    		// during that call.
    		m_bQuitMenuAfterWSTutorial = true;
			m_ProfileManager.m_ProfileDisplayScript.EnterQuitMenu(m_State, iScenarioState);
			m_bQuitMenuAfterWSTutorial = false;
			m_bOpenQuitMenuAfterTutorial = false;
			m_CharacterManager.CleanUpBubbles("Prof");
			m_CharacterManager.CleanUpBubbles("Robo");
			m_CharacterManager.CleanUpPersistenBubbles();
			m_EventMgr.RemoveAllEvents();
			SetEmptyAlphaMask();
			m_bWSFirstTime = false;
			m_bWSTutorialRunning = false;
			
			m_bNaviBubbles = true;
			m_bPrioEvents = true;
			
			m_State = WS_STATE.WS_IDLE;
			
			m_TutorialScript.LeaveWSTutorial();
			m_CharacterManager.SetCharactersIdle();
			
			return;
    	}
		
		m_CharacterManager.CleanUpBubbles("Prof");
		m_CharacterManager.CleanUpBubbles("Robo");
		m_CharacterManager.CleanUpPersistenBubbles();
		m_EventMgr.RemoveAllEvents();
		m_EventMgr.TriggerEvent("Chars_WhiteSpace");
		
		int iState = CheckWhiteSpaceBubbles();
		
		if ( ( iState & DAILYTEST_BUBBLE ) == DAILYTEST_BUBBLE )
				m_EventMgr.TriggerEvent("Chars_DailyTest");
		if ( (iState & ONLINECHALLENGE_BUBBLE) == ONLINECHALLENGE_BUBBLE )
				m_EventMgr.TriggerEvent("Chars_Challenge");
		if ( (iState & INVITE_BUBBLE) == INVITE_BUBBLE )
				m_EventMgr.TriggerEvent("Chars_Invite");
		
		m_bNaviBubbles = true;
		m_bPrioEvents = true;
		m_fFeedbackTime = 0f;
		
		MovePropsIn();
		
		m_bWSFirstTime = false;
		
		m_State = WS_STATE.WS_IDLE;
		m_EventMgr.StopSequence();
		
		// bTranslate false skips the tutorial script's own leave step.
		if (bTranslate) m_TutorialScript.LeaveWSTutorial();
		
		m_bOpenQuitMenuAfterTutorial = false;
		
		m_CharacterManager.SetCharactersIdle();
		m_bWSTutorialRunning = false;
		
		m_bEventBeforeWS = false;
		BlockQuitMenu(false);
		
    }
    
    public bool OnlineChallengeRunning()
	{
		return m_bOnlineChallengeRunning;
	}
    
    public bool WSTutorialRunning()
    {
    	return m_bWSTutorialRunning;
    }
    
    public bool IsQuitMenuAfterWSTutorial()
    {
    	return m_bQuitMenuAfterWSTutorial;
    }

	/// <summary>
	/// Game states are the ones with a running game manager; OnGUI, LeaveGame and KillGameIfAny
	/// pause, score or kill games only in these.
	/// </summary>
	public bool IsGameState()
	{
		if (	m_State == WS_STATE.WS_SINGLE_GAME 		|| 
				m_State == WS_STATE.WS_BRAIN_WORKOUT 	|| 
				m_State == WS_STATE.WS_DAILY_TEST 		||
				m_State == WS_STATE.WS_HOTSEAT			||
				m_State == WS_STATE.WS_ONLINE_SESSION   ||
				m_State == WS_STATE.WS_ONLINE_CHALLENGE )	return true;
			
		return false;
	}
	
	/// <summary>
	/// The three solo modes, as opposed to hot seat and the online modes.
	/// </summary>
	public bool IsDefaultDAState()
	{
		if (	m_State == WS_STATE.WS_SINGLE_GAME 		|| 
				m_State == WS_STATE.WS_BRAIN_WORKOUT 	|| 
				m_State == WS_STATE.WS_DAILY_TEST )	return true;
			
		return false;
	}

	public bool IsScreenState()
	{
		if (	m_State == WS_STATE.WS_DISPLAY_CAT 			|| 
				m_State == WS_STATE.WS_DISPLAY_HIGHSCORE	||
				m_State == WS_STATE.WS_STATISTICS			|| 
				m_State == WS_STATE.WS_DISPLAY_TROPHY		|| 
				m_State == WS_STATE.WS_DISPLAY_BUDDYLIST )	return true;
		
		return false;
	}
	
	/// <summary>
	/// States that run as an overlay sequence and later return via m_StateBeforeSequence.
	/// </summary>
	public bool IsSequenceState()
	{
		if (	m_State == WS_STATE.WS_TUTORIAL ||
				m_State == WS_STATE.WS_SCI_BG 	||
				m_State == WS_STATE.WS_FEEDBACK ) return true;
		
		return false;
	}
	
	public WS_STATE GetState()
	{
		return m_State;
	}

	private void SetState(WS_STATE state)
	{
		// Every call restarts Update's idle timer, even when it then returns early.
		m_fFeedbackTime = 0f;
		
		// Re-entering the current state only goes ahead for the category list or statistics. Even
		// then it is cancelled if statistics show their overview or GameSetup's state is 0.
		if ( m_State == state )
		{
			if	(	state != WS_STATE.WS_DISPLAY_CAT && m_State != 
					WS_STATE.WS_DISPLAY_CAT && state != WS_STATE.WS_STATISTICS ) return;
			
			if (m_StatisticsManager.GetStatisticsScript() != null && 
					m_StatisticsManager.GetStatisticsScript().GetState() ==
					PlayerStatistics.StatisticsState.SS_DISPLAY_OVERVIEW) return;
			
			if (m_GameSetup.GetState() == 0) return;
		}
        
        
        // Every transition re-enables answer buttons and the window shadow, clears bubbles and
        // resets the per-visit bubble flags.
        m_MouseScript.SetAnswerButtonsActive(true);
        
        m_GameWindowShadow.renderer.enabled = true;
        
        // reset profile frontend variable
        m_bOnlineChallengeBubble = false;
		m_bInviteBubble = false;
		m_CharacterManager.CleanUpBubbles("Prof");
		m_CharacterManager.CleanUpBubbles("Robo");
		m_EventMgr.ClearTBubbleEvents();
		
		System.DateTime[] times1;
		System.DateTime today;
//
// what happens with old state
		switch (m_State)
		{
			// Leaving profile selection: the play-day counter goes up once per calendar day (or on
			// the very first play), and the session's priority flags are filled. Props and
			// Chars_Enter start unless the next state is a game, the first daily test is pending,
			// or an event must play first. The online check login starts in every case.
			case WS_STATE.WS_PROFILE_SELECT:
				BlockQuitMenu(true);
				m_CharacterManager.SetCharactersIdle();
				
				//get the games counter
				times1 = m_ProfileHandler.GetGamePlayed();
	
				if (times1 != null && times1.Length > 0)
				{
					today = DateTime.Now;
					
					//if it's no first game played and not today incremented the counter
					if (times1[times1.Length - 1].Day != today.Day || times1[times1.Length - 1].Month != today.Month || times1[times1.Length - 1].Year != today.Year)
					{
						m_ProfileHandler.GamePlayed();
					}
				}
				else
				{
					m_ProfileHandler.GamePlayed();
				}
				
				m_iPrioEventFlags = FillPriorityEventList();
				
				// A non-zero result, including -1 for a patch, means an event plays before the
				// whitespace greeting, but only for profiles that already know the whitespace.
				if (m_iPrioEventFlags != 0 && m_ProfileHandler.HasEnteredSection(WHITESPACE))
				{
					m_bEventBeforeWS = true;
				}
				
				if ( state != WS_STATE.WS_DAILY_TEST && state != WS_STATE.WS_SINGLE_GAME  && !m_bFirstDailyTest && 
					 !m_bEventBeforeWS )
				{
					MovePropsIn();
					
					m_EventMgr.TriggerEvent("Chars_Enter");
				}
				
				
				m_OnlineSession.ConnectAndLogin(BG_ONLINE.ONLINE_CHECK);
				break;
			case WS_STATE.WS_STATISTICS:
				
				m_CardSliderScript.Exit(true);
				
				// Going into a tutorial keeps statistics' window in; HideStatistics runs in both
				// cases.
				if (state != WS_STATE.WS_TUTORIAL)
				{
					GameWindowPopOut();
					
					m_StatisticsManager.HideStatistics();
					m_CharacterManager.SetCharactersIdle();
				}
				
				m_StatisticsManager.HideStatistics();
				break;
			case WS_STATE.WS_DISPLAY_CAT:
				
				m_CardSliderScript.Exit(true);
				
				// These targets keep the game window in, since they show their content inside it.
				if (state != WS_STATE.WS_TUTORIAL && state != WS_STATE.WS_BRAIN_WORKOUT 
					&& state != WS_STATE.WS_ONLINE_SESSION && state != WS_STATE.WS_HOTSEAT)
				{
					GameWindowPopOut();
				}
				
				m_GameSetup.HideGameSetup();
				break;
			case WS_STATE.WS_PLAYERDATA_QUESTION:
				m_CharacterManager.SetCharactersIdle();
				GameWindowPopOut();
				break;
			// Leaving idle stops the priority timer.
			case WS_STATE.WS_IDLE:
				
				if (state != WS_STATE.WS_EMPTY)	MovePropsOut();
				
				m_bPrioEvents = false;
				
				m_fFeedbackTime = 0f;

				break;
			// Leaving the empty start state sets up the awareness items and the robot toy.
			case WS_STATE.WS_EMPTY:
				TriggerEvent("Set_AwarenessItems");
				ChangeRoboToys();
				break;
			case WS_STATE.WS_SCI_BG:
				m_TutorialScript.LeaveScienceInfo(m_GameSetup.GetCurrentGameMgr());
				m_MouseScript.SetAnswerButtonsActive(true);
				
				m_CharacterManager.SetCharactersIdle();
				break;
			case WS_STATE.WS_TUTORIAL:
			
				if (m_bMenuTutorial)
				{
					m_TutorialScript.LeaveTutorial();
					m_bMenuTutorial = false;
					
				}
				else
				{
					m_TutorialScript.LeaveTutorial(m_GameSetup.GetCurrentGameMgr());
				}
				m_MouseScript.SetAnswerButtonsActive(true);
				
				m_CharacterManager.SetCharactersIdle();
				break;
				
			case WS_STATE.WS_DISPLAY_BUDDYLIST:
			
				// A tutorial keeps the card slider's content (Exit(false)); other targets close it
				// fully.
				if (state == WS_STATE.WS_TUTORIAL)
				{
					m_CardSliderScript.Exit(false);
				}
				else
				{
					m_CardSliderScript.Exit(true);
				}
				
				break;
			case WS_STATE.WS_DISPLAY_TROPHY:
				
				m_TrophyRoom.HideScene();
				
				break;
			case WS_STATE.WS_FEEDBACK:
				
				m_CharacterManager.SetCharactersIdle();
				
				break;
				
			case WS_STATE.WS_DISPLAY_BUDDYINVITATION:
				m_CardSliderScript.RemoveBuddyInvitationList();
				break;
				
			case WS_STATE.WS_DAILY_TEST:
				//save test results
				m_OnlineSession.TransferPlayerDataToServer();
				break;
		}

		switch ( state )
		{	
			case WS_STATE.WS_PROFILE_SELECT:
				
				m_CharacterManager.SetCharactersOccupied();
				m_GameWindowShadow.renderer.enabled = false;
				
				m_ProfileManager.InitScene();
				
				
				Input.ResetInputAxes();
				
				m_MouseScript.SetMouseEnabled(true);
				break;
			case WS_STATE.WS_STATISTICS:
				// From idle the window pops in directly; from other screens it pops out first and
				// ShowStatistics runs as the callback. From a tutorial the statistics are just
				// shown again.
				if ( m_State == WS_STATE.WS_IDLE )
				{
					ShowStatistics();
					GameWindowPopIn();
				}
				else if ( m_State != WS_STATE.WS_TUTORIAL )
				{
					GameWindowPopOut(this, SHOWSTATISTICS, "");
				}
				else
				{
					ShowStatistics();
				}
				
				break;
			case WS_STATE.WS_DISPLAY_CAT:
			
				if(m_bAllowWSEvent)
				{
					m_MouseScript.SetMouseEnabled(true);
				}
				
				if ( m_State == WS_STATE.WS_IDLE )
				{
					GameWindowPopIn();
					ShowGamesList();
				}
				else if ( m_State != WS_STATE.WS_TUTORIAL )
				{
					GameWindowPopOut(this, SHOWGAMESLIST, "");
				}
				else
				{
					// somehow not always shown
					ShowGamesList();
				}
				break;
			case WS_STATE.WS_SINGLE_GAME:
				// Outside a sequence, or for a tutorial before a game, the window pops out and
				// ShowGame starts the level. Returning from a sequence only plays the game-type
				// character event.
				if ( !IsSequenceState() || m_bTutorialBeforeGame )
				{
					GameWindowPopOut(this, SHOWGAME, null);
				}
				else
				{
					
					if ( m_State != WS_STATE.WS_ONLINE_SESSION)
					{
						if ( m_GameSetup.GetCurrentGameMgr().m_strGameCategory.Equals("cat_casual") )
						{
							m_EventMgr.TriggerEvent("Chars_CasualGame");
						}
						else
						{
							m_EventMgr.TriggerEvent("Chars_Game");
						}
					}
				}
				
				break;
			// Brain workout sets m_State itself and returns early, skipping the m_bStateChange
			// guard and the music block, so it plays its music here.
			case WS_STATE.WS_BRAIN_WORKOUT:
				WS_STATE oldState = m_State;
				m_State = WS_STATE.WS_BRAIN_WORKOUT;
				
				if ( oldState != WS_STATE.WS_TUTORIAL && oldState != WS_STATE.WS_SCI_BG )
				{
					GameWindowPopIn();
					m_BrainWorkout.StartBrainWorkout();
				}
				else if (!m_bTutorialBeforeGame )
				{
					m_EventMgr.TriggerEvent("Chars_Game");
				}
				
				SoundManager.PlayMusic("Bg_mus_02_traininggameback");
				return;
			case WS_STATE.WS_PLAYERDATA_QUESTION:
				m_CharacterManager.SetCharactersOccupied();
				GameWindowPopIn();
				break;
			case WS_STATE.WS_DAILY_TEST:
				// Read before m_State is overwritten, so it reflects the state being left. Like
				// brain workout, this branch returns early with its own music.
				bool isSequenceState = IsSequenceState();
				m_State = WS_STATE.WS_DAILY_TEST;
				
				if ( !m_bTutorialBeforeGame && !isSequenceState )
				{
					m_DailyTest.StartDailyTest();
					
				}
				else if (!m_bTutorialBeforeGame)
				{
					m_EventMgr.TriggerEvent("Chars_Game");
				}
				SoundManager.PlayMusic("Bg_mus_02_traininggameback");
				return;
			case WS_STATE.WS_HOTSEAT:
				// The first visit loads the scene; later visits start a session directly. Outside
				// a sequence, the scale-out is wired to call ShowHotSeat.
				if (!m_bHotSeatLoaded)
				{
					m_Hotseat.LoadScene();
					m_bHotSeatLoaded = true;
				}
				else if ( !IsSequenceState() )
				{
					m_Hotseat.StartSession();
				}
				else
				{
					m_EventMgr.TriggerEvent("Chars_Game");
				}
				
				if ( !IsSequenceState() )
				{
					m_ScaleOutWindow.m_CallbackScript = this;
					m_ScaleOutWindow.m_strCallbackIdent = SHOWHOTSEAT;
					m_ScaleOutWindow.m_strCallbackParam = SHOWHOTSEAT;
				}
				break;
			case WS_STATE.WS_ONLINE_SESSION:
				if (!m_bOnlineSessionLoaded)
				{
					m_OnlineSession.LoadScene(true);
					m_bOnlineSessionLoaded = true;
				}
				else
				{
					m_OnlineSession.StartOnlineSession();
				}
				
				GameWindowPopIn();
				
				break;
			case WS_STATE.WS_ONLINE_CHALLENGE:
				// Outside a sequence the challenge scene is loaded and started and the method
				// returns early. Returning from a sequence only plays the game event.
				if ( !IsSequenceState() )
				{
					m_State = WS_STATE.WS_ONLINE_CHALLENGE;
					
					m_OnlineSession.LoadScene(false);
					m_OnlineSession.StartOnlineChallenge();
					
					SoundManager.PlayMusic("Bg_mus_02_traininggameback");
					return;
				}
				else
				{
					m_CharacterManager.CleanUpBubbles("Prof");
					
					if (!m_bTutorialBeforeGame)
					{
						m_EventMgr.TriggerEvent("Chars_Game");
					}
				}
				break;
			// Blocks all input and events, shows the progress screen and downloads the patch;
			// LeavePatchState runs the patcher afterwards.
			case WS_STATE.WS_PATCH:
				BlockQuitMenu(true);
				m_CharacterManager.CleanUpBubbles("Prof");
				m_CharacterManager.CleanUpBubbles("Robo");
				m_EventMgr.ClearTBubbleEvents();
				
				m_EventMgr.RemoveAllEvents();
				m_CharacterManager.SetCharactersOccupied();
				m_MouseScript.SetMouseEnabled(false);
				TriggerEvent("Chars_Patch");
				m_ProfileManager.m_ProfileDisplayScript.ShowProgressScreen();
				
				m_OnlineSession.DownloadPatchFile();
				
				break;
			case WS_STATE.WS_IDLE:
				
				m_CharacterManager.SetCharactersIdle();
				// If the window is in, the idle screen appears after the pop-out via ShowIdle.
				// Otherwise ShowIdle runs now.
				if ( m_bGameWindowPopedIn )
				{
					GameWindowPopOut(this, SHOWIDLE, "");
					
					m_GameWindowShadow.renderer.enabled = false;
				}
				else
				{
					ShowIdle();
				}
				
				int iState = CheckWhiteSpaceBubbles();
				
				// this should not be called after enter countdown
				
				if (!m_bEventBeforeWS)
				{
						if (m_bWSFirstTime && m_State != WS_STATE.WS_DAILY_TEST)
						{
							m_EventMgr.TriggerEvent("Chars_WhiteSpace_First", m_ProfileManager.m_ProfileDisplayScript);
							m_bWSFirstTime = false;
							
							m_bChallengeBubbleFirstTime = true;
							m_bInviteBubbleFirstTime = true;
							m_bNaviBubbles =true;
							m_bPrioEvents = true;
						}
						
	  					else if (m_ProfileHandler.HasEnteredSection(WHITESPACE))
						{
							m_EventMgr.TriggerEvent("Chars_WhiteSpace");
							
							m_bChallengeBubbleFirstTime = false;
							m_bInviteBubbleFirstTime = false;
							m_bNaviBubbles =true;
							m_bPrioEvents = true;
						}
				}

				
				break;
			case WS_STATE.WS_SCI_BG:
				m_CardSliderScript.Exit(true);
				m_CharacterManager.SetCharactersOccupied();
				
				m_RotateTutorialIn.StartAnimation();
				m_MoveTutorialIn.StartAnimation();
				
				m_TutorialScript.StartScienceInfo(m_GameSetup.GetCurrentGameIdent(), m_GameSetup.GetCurrentGameMgr());
				
				m_MouseScript.SetAnswerButtonsActive(false);
				break;
			case WS_STATE.WS_TUTORIAL:
				
				if (m_State == WS_STATE.WS_DISPLAY_BUDDYLIST)
				{
					GameWindowPopIn();
				}
				
				m_CardSliderScript.Exit(false);
				m_CharacterManager.SetCharactersOccupied();
				
				m_RotateTutorialIn.StartAnimation();
				m_MoveTutorialIn.StartAnimation();
				
				if (!m_bMenuTutorial)
				{
					m_TutorialScript.StartTutorial(
					m_GameSetup.GetCurrentGameIdent(), m_GameSetup.GetCurrentGameMgr() );
				}
				else
				{
					m_TutorialScript.StartTutorial(m_strTutorialEvent);
				}
				m_MouseScript.SetAnswerButtonsActive(false);
				break;
			case WS_STATE.WS_FEEDBACK:
				m_CharacterManager.SetCharactersOccupied();
				GameWindowPopIn();
				break;
				
			case WS_STATE.WS_DISPLAY_TROPHY:
				if (!m_bTrophyRoomLoaded)
				{
					m_TrophyRoom.LoadTrophyRoom();
					m_bTrophyRoomLoaded = true;
				}
				
				GameWindowPopOut(this, SHOWTROPHYROOM, "");
				
				TriggerEvent("Chars_TrophyRoom");
				break;
			
			case WS_STATE.WS_DISPLAY_BUDDYLIST:
				
				TriggerEvent("Chars_BuddyList");
				
				SoundManager.Play("bg_sfx_06_ui_opengameslist");
				
				ShowCardSliderScreen(null, false, true, false, true);
				break;
			case WS_STATE.WS_DISPLAY_BUDDYINVITATION:
				TriggerEvent("Chars_InvitationList");
				m_CardSliderScript.SetOnlineSessionScript(m_OnlineSession);
				m_CardSliderScript.ShowInvitationList();
				break;
				
		}
		
		// Only the first SetState per frame records the new state; Update clears this flag.
		if (m_bStateChange)
		{
			return;
		}
		
		m_State = state;
		m_bStateChange = true;
				
		// Game states play the training music, idle-type screens the first main theme and all
		// other screens the second.
		if (!m_bLoadingApp)
		{
			if ( IsGameState() )
			{
				SoundManager.PlayMusic("Bg_mus_02_traininggameback");
			}
			else if (m_State == WS_STATE.WS_IDLE || m_State == WS_STATE.WS_EMPTY || 
					m_State == WS_STATE.WS_DISPLAY_BUDDYLIST || 
					m_State == WS_STATE.WS_DISPLAY_BUDDYINVITATION)
			{
				SoundManager.PlayMusic("bg_mus_01_maintheme_01");
			}
			else
			{
				SoundManager.PlayMusic("bg_mus_01_maintheme_02");
			}
		}
	}
	
	/// <summary>
	/// Returns to the empty state for a new profile. It closes the connection and resets all
	/// per-session flags so the next profile gets first-time greetings and fresh priority events.
	/// The TimerBubble object must exist; its child renderers are re-enabled, except the one named
	/// "EndPos".
	/// </summary>
	public void RestartBrainGame()
	{
		SetState( WS_STATE.WS_EMPTY );
		m_OnlineSession.QuitConnection();
		
		m_ProfileManager.m_ProfileDisplayScript.RestartGame();
		// move out
		if (m_bPropsIn) MovePropsOut();
		
		m_bWSFirstTime = true;
		m_bGameWindowPopedIn = false;
		m_bEventBeforeWS = false;
		
		m_iPrioEventFlags = 0;
		m_iPrioFlags = 0;
		m_bNaviBubbles = false;
		m_bPDQAsked = false;
		m_bPAQAsked = false;
		m_bPrioEvents = false;
		m_bSpecialSmallTalkPlayed = false;
		m_bNewOnlineChallengeAvailable = false;
		m_strOnlineChallengeReminder = "";
				
		GameObject timerBubble = (GameObject)GameObject.Find("TimerBubble");
		
		System.Collections.IEnumerator enumerator = timerBubble.GetComponentsInChildren(typeof(Transform)).GetEnumerator();
		while (enumerator.MoveNext())
		{
			Component child = (Component)enumerator.Current;
			
			if (((Transform)child).renderer != null && !((Transform)child).name.Equals("EndPos"))
			{
				((Transform)child).renderer.enabled = true;
			}
		}
	}
    
    /// <summary>
    /// Sets the state directly, without SetState's teardown, and clears the restart and first-daily
    /// flags.
    /// </summary>
    public void SetToNewProfileSelection()
    {
    	m_State = WS_STATE.WS_PROFILE_SELECT;
    	
    	m_bRestartGame = false;
    	m_bFirstDailyTest = false;
    }
    
    public void MovePropsIn()
    {
    }
    
    public void MovePropsOut()
    {
    }
	
	public void BlockPropsIn()
	{
		m_bRestartGame = true;
	}
	#endregion
	//--------------------------------------------------
	#region Events
	public void KillGameIfAny()
	{
		// Only game states have a game manager to kill.
		if (IsGameState())
		{
			m_GameSetup.GetCurrentGameMgr().KillGame();
		}
	}
	#endregion
}
