/*
 * Holds the settings of the next game and leads it from selection to play. StoreGameSettings
 * records identifier, category, difficulty, quantity and icons. LoadGame then either opens the
 * tutorial or fills the countdown screen through InitCountdownScene. LoadGameLevel loads the level
 * additively after a short delay. When the game's manager starts, it calls GetGameSettings to pull
 * those values and register itself. Update polls that registered manager and resumes it once the
 * countdown ends. Update also lazily finds the control center and the setup display by name,
 * because they can live in other, additively loaded scenes.
 */
using UnityEngine;

public class WS_GameSetup : MonoBehaviour {

	
	private const string MASK = "_Mask";
    private const string GAME_SETUP_DISPLAY = "GameSetupDisplay";
	private const string GAME_SETUP_DISPLAY_PLANE = "GamesListLogic";
	
	public Transform m_GameSetupPlane;
	
	public Transform m_ControlCenter;
	

	public GameSetupDisplay m_GameSetupDisplayScript;
	private WS_ControlCenter m_ControlCenterScript;
	private GameMgr m_CurrentGameMgr;
	
	
	
	/// <summary>
	/// A value type kept in one field. StoreGameSettings writes its members in place, and
	/// GetGameSettings and InitCountdownScene read them back.
	/// </summary>
	private struct Settings {
		
		public int m_iDiff;
		public int m_iQuant;
		public string m_strCat;
		public string m_strIdent;
		
		public Texture  m_GameIcon;
		public Texture  m_CatIcon;
	}
	
	private Settings m_CurrentGameSettings;
		
	private bool m_bInitialized = false;
	
	/// <summary>
	/// Set by DisplayCountdownScreen and cleared in Update, so ResumeGame runs once per countdown
	/// and not on every frame after the countdown has finished.
	/// </summary>
	private bool m_bCountdown = false;
	private GameCountdownScript m_Countdown = null;
	
	
	/// <summary>
	/// Seconds left before the delayed level load. Zero or below means no load is pending.
	/// </summary>
	private float m_fLoadDelay = 0.0f;
	
	public Texture m_CatIconColor;	
	
	public GameCountdownScript GetCountdownScript(){
		
		if(m_Countdown != null)
			return m_Countdown;
		
		return null;
		
	}
	
	
	void Start () {
		m_CurrentGameSettings = new Settings();
	} 
	

	public GameSetupState GetState()
	{
		return m_GameSetupDisplayScript.GetState();
		
	}
	

		
	void Update () {
	
		// The lookup repeats every frame until the control center object exists, so this component
		// can start before that object's scene is loaded.
		if(!m_ControlCenterScript){
			GameObject cc = GameObject.Find("WS_ControlCenter");
			if(cc){
				m_ControlCenter = (Transform) cc.GetComponent("Transform");
				m_ControlCenterScript = (WS_ControlCenter) m_ControlCenter.GetComponent("WS_ControlCenter");
			}	
		}
		
		if(m_Countdown != null)
		{
			// Resuming relies on GetGameSettings having registered the current game manager before
			// the countdown finishes.
			if(m_Countdown.IsFinished() && m_bCountdown)
			{
				m_bCountdown = false;
				m_CurrentGameMgr.ResumeGame();
			}
		}
		
		// When the setup display comes from a separately loaded scene, it is found by its root
		// object name once that scene is present.
		if( !m_GameSetupDisplayScript)
		{
			//check if seup is extra scene 
			GameObject tempObj = GameObject.Find(GAME_SETUP_DISPLAY_PLANE);
			if(tempObj){
				m_GameSetupDisplayScript = (GameSetupDisplay) tempObj.GetComponent(GAME_SETUP_DISPLAY);
			}
		}
		
		//delay loading for ingame fade animation
		if(m_fLoadDelay > 0.0f)
		{
			// For example, a delay of 1.5 at 60 frames per second counts down over about 90
			// frames, and the level loads on the frame where the value reaches zero.
			m_fLoadDelay -= Time.deltaTime;
			if(m_fLoadDelay <= 0.0f)
				LoadGameLevel(false);
		}
		
	}
	
	
	public void LoadGame(string strIdent)
	{
		// Hotseat and online sessions never show the tutorial. In other modes the tutorial appears
		// only the first time a game is played, because the game is then marked as played and the
		// next call goes to the countdown.
		if(m_ControlCenterScript.GetState() == WS_STATE.WS_HOTSEAT || m_ControlCenterScript.GetState() == WS_STATE.WS_ONLINE_SESSION)
		{
			//load scene in persistent scene
			//display ccountdown
			InitCountdownScene();
		}
		else if ( m_ControlCenterScript.m_ProfileHandler.GetGamePlayed( strIdent ) == false )
		{
			//show tutorial 
			m_ControlCenterScript.EnterTutorialBeforeGame();
			// This path does not prepare the countdown. The countdown is reached on a later
			// LoadGame call for the same identifier.
			m_ControlCenterScript.m_ProfileHandler.SetGamePlayed( strIdent );
		}
		else {
			//load scene in persistent scene
			//display ccountdown
			InitCountdownScene();
			
		}
	}
	
	/// <summary>
	/// The countdown root is looked up once and cached. Every call refreshes the localized title,
	/// category and description from the stored settings, then switches the control center into its
	/// countdown state.
	/// </summary>
	public void InitCountdownScene()
	{
		if(m_Countdown == null)
		{
			GameObject tempObj = GameObject.Find("CountdownRoot");	
			m_Countdown = (GameCountdownScript) tempObj.GetComponent("GameCountdownScript");			
		}
		m_Countdown.SetCountdownTitle(HelperFunctions.GetLocalization().GetLocalized("title", m_CurrentGameSettings.m_strIdent));
		m_Countdown.SetCountdownCategory(HelperFunctions.GetLocalization().GetLocalized(m_CurrentGameSettings.m_strCat));
		m_Countdown.SetCategoryIcon(m_CurrentGameSettings.m_CatIcon);
		m_Countdown.SetDescription(HelperFunctions.GetLocalization().GetLocalized( "desc_" + m_CurrentGameSettings.m_strIdent, m_CurrentGameSettings.m_strIdent));
		
		// The game icon is only replaced when a category is set. With an empty category the
		// countdown keeps whatever icon it had before.
		if(m_CurrentGameSettings.m_strCat != "")
		{
			m_Countdown.SetGameIcon(m_CurrentGameSettings.m_GameIcon);	
		}
		// This must follow the setters above so that the countdown state opens with the current
		// game's texts and icons.
		m_ControlCenterScript.EnterGameCountdown();
	}
	
	public void DisplayCountdownScreen()
	{
		// Set even when no countdown exists, so Update only resumes the game if a countdown is
		// later found and reports finished.
		m_bCountdown = true;
		
		if(m_Countdown != null)
			m_Countdown.StartCountdown();
		else
			Debug.LogError("no countdown!");
	}
	
	public void DisplayWaitingForPlayers()
	{
		m_Countdown.WaitingForPlayers();	
	}
	
	//load with delay for ingame animation
	public void LoadGameLevel()
	{
		LoadGameLevel(true);	
	}
	
	//delay possible - is delayed for waiting for the countdown to close
	private void LoadGameLevel(bool bDelay)
	{
		if(bDelay)
		{
			// Calling this again while a load is pending restarts the 1.5 second wait rather than
			// loading twice.
			m_fLoadDelay = 1.5f;

		}
		else
		{
			Application.LoadLevelAdditive(m_CurrentGameSettings.m_strIdent);
		}
	}
	
	public void StopGame(bool bResultScreen)
	{
		if(m_CurrentGameMgr == null)
			Debug.LogError("Cannot stop game, no game mgr set");
		else
			m_CurrentGameMgr.StopChallenges();
	}
	
	public void LoadGameSetup()
	{
		Application.LoadLevelAdditive(GAME_SETUP_DISPLAY);
	}
	
	public void ShowGameSetup()	{
		
		if(m_GameSetupDisplayScript != null)
		{
			m_GameSetupDisplayScript.StartGameSetupDisplay();
			
			// The pop-in animation plays only on the first show after a hide. HideGameSetup clears
			// the flag so the next show animates again.
			if(!m_bInitialized)
			{
				m_ControlCenterScript.GameWindowPopIn();
				m_bInitialized = true;
			}
		}
	}
	
	public void HideGameSetup()	{

		// Uses the same name lookup as Update, in case hiding is requested before Update has found
		// the display.
		if(!m_GameSetupDisplayScript)
		{
			GameObject tempObj = GameObject.Find(GAME_SETUP_DISPLAY_PLANE);	
			if(tempObj != null){
				m_GameSetupDisplayScript = (GameSetupDisplay) tempObj.GetComponent(GAME_SETUP_DISPLAY);
			}
		}
		m_GameSetupDisplayScript.HideGameSetupDisplay();
		m_bInitialized = false;
	}
	
	private void DestroyDisplayCategories()
	{
		m_bInitialized = false;
	}
	
	
	public void StoreGameSettings(string strCat, string strIdent, int iDifficulty, int iQuantity, Texture GameIcon, Texture CatIcon)
	{
		m_CurrentGameSettings.m_iDiff = iDifficulty;
		m_CurrentGameSettings.m_iQuant = iQuantity;
		m_CurrentGameSettings.m_strCat = strCat;
		m_CurrentGameSettings.m_strIdent = strIdent;
		
		m_CurrentGameSettings.m_GameIcon = GameIcon;
		m_CurrentGameSettings.m_CatIcon = CatIcon;
	}
	
	
	/// <summary>
	/// Besides copying the stored settings into the manager, this records the manager so that
	/// Update can resume it after the countdown.
	/// </summary>
	public void GetGameSettings(GameMgr gameMgrScript)
	{
		m_CurrentGameMgr = gameMgrScript;
		
		gameMgrScript.SetDifficulty(m_CurrentGameSettings.m_iDiff);
		gameMgrScript.m_iQuantity = m_CurrentGameSettings.m_iQuant;
		gameMgrScript.m_strGameIdent = m_CurrentGameSettings.m_strIdent;
		gameMgrScript.m_strGameCategory = m_CurrentGameSettings.m_strCat;
		gameMgrScript.m_GameIcon = m_CurrentGameSettings.m_GameIcon;
		gameMgrScript.m_CatIconColor = m_CurrentGameSettings.m_CatIcon;
	}

	public string GetCurrentGameIdent()
	{
		return m_CurrentGameSettings.m_strIdent;
	}

	public GameMgr GetCurrentGameMgr()
	{
		return m_CurrentGameMgr;
	}
	
	public void EnterCasual()
	{
		if(m_GameSetupDisplayScript != null)
		{
			m_GameSetupDisplayScript.EnterCasual();
		}
	}	
}
