using System;
using UnityEngine;

// Class for ordering the players due to their score for the final result screen
public class playerScore : IComparable
{
	public string	playerName;
	public int 		playerId;
	public int		score;

	public playerScore(string playerName, int playerId, int score)
	{
		this.playerName		= playerName;
		this.score			= score;
		this.playerId 		= playerId;
	}

	int IComparable.CompareTo(object obj)
	{ 
		playerScore c = (playerScore)obj;

		if (score < c.score)
			return -1;
		if (score > c.score )
			return 1;
		else
			return 0;
	} 
}


public class HotseatScript : CBGInterface
{
	// shortcut
	private const int			HOTSEAT_GAME_CNT	= 4;

	// string constants
	private const string		STR_MASK 			= "_Mask";
	private const string		STR_WHITESPACE_GAMEWINDOW = "a_whitespace_gamewindow";
	private const string		STR_PLAYER_COUNT	= "player_count";
	private const string		STR_CHOOSE_PLAYER_COUNT	= "hotseat_menu_player_number_question";
	private const string 		STR_ENTER_NAME 		= "hs_enter_name";
	private const string 		STR_CHOOSE_PROFILE 	= "hs_choose_profile";
	private const string 		STR_PLAYER_CAPS		= "hs_player_caps";
	private const string 		STR_PLAYER 			= "hs_player";
	private const string 		STR_NAME_TITLE 		= "hs_name_title";
	private const string 		STR_FINAL_RESULT 	= "hs_final_results";
	private const string 		STR_GAME_RESULT		= "hs_game_results";

	private const string		WS_CONTROL_CENTER	= "WS_ControlCenter";
	private const string		LEAVE_HOTSEAT_MSG	= "LeaveHotseat";
	private const string		QUIT				= "BG_Quit";

	private const string		NAME_STATE			= "names";
	private const string		CLEAR				= "clear";
	private const string		BACK				= "back";
	private const string		PROFILE				= "profile";
	private const string		OK					= "ok";

	// member variables
	private int					m_iNumPlayers;
	private int					m_iActiveState;
	private int[] m_iCat;
	private int[] m_iGames;
	private int					m_iCurrentGame;
	private bool				m_IsOverwriteEnabled;

	private string				m_strStartingPlayerProfile;

	// public member variables
	public int					m_iCurrentPlayer;

	public Transform[] 			m_States;
	public Texture[] 			m_AlphaMasks;

	public	bool 				m_bGameRunning;
	private bool				m_bInputBlocked;
	private bool 				m_bKeyPressed;

	// --- Player Count Screen ------------------> BEGIN
	public TextMesh				m_PlayerCountTitle;
	public TextMesh				m_PlayerCountText;
	public AnimFading			m_PlayerCountFadeInButtons;
	public AnimScaling			m_PlayerCountScaleInButtons;
	public AnimPosition			m_PlayerCountTransformInText;
	// ------------------------------------------> END

	// --- Enter Player Name Screen -------------> BEGIN
	public TextMesh				m_PlayerNameTitle;
	public TextMesh				m_PlayerNameNumber;
	public TextMesh				m_PlayerNameText1;
	public TextMesh				m_PlayerNameText2;
	public TextMesh				m_PlayerNameInputText;
	public TextMesh				m_Cursor;

	public ButtonScript			m_PlayerNameOkButton;
	public ButtonScript			m_PlayerNameClearButton;
	public ButtonScript			m_PlayerNameBackButton;
	public ButtonScript			m_PlayerNameChooseProfile;

	public AnimFading 			m_PlayerNameFadeInButton;
	public AnimScaling			m_PlayerNameScaleInButton;
	public AnimScaling 			m_PlayerNameScaleInText;
	public AnimPosition			m_PlayerNameTransformInProfile;
	public AnimPosition			m_PlayerNameTransformInName;
	// ------------------------------------------> END

	// --- Game Result Screen -------------------> BEGIN
	public TextMesh				m_GameResultTitle;
	public TextMesh				m_GameResultCategory;
	public TextMesh				m_GameResultGameTitle;
	public TextMesh[]			m_GameResultPlayerNames;
	public TextMesh[]			m_GameResultScores;
	public GameObject			m_IconGameResultCategory;
	public GameObject			m_IconGameResultGame;
	public GameObject[]			m_IconGameResultScorestars;
	public AnimFading			m_GameResultFadeInIcons;
	public AnimFading			m_GameResultFadeInRanks;
	public AnimFading			m_GameResultFadeInScores;
	public AnimScaling			m_GameResultScaleInRanks;
	public AnimScaling			m_GameResultScaleInScores;
	public AnimPosition[]		m_GameResultTransformInLines;
	// ------------------------------------------> END

	// --- Final Result Screen ------------------> BEGIN
	public TextMesh				m_FinalResultTitle;
	public TextMesh[]			m_FinalResultPlayerNames;
	public TextMesh[]			m_FinalResultScores;
	public TextMesh[]			m_FinalResultTotalScore;
	public GameObject[]			m_IconFinalResultGames;
	public GameObject[]			m_IconFinalResultScorestars;
	public AnimFading			m_FinalResultFadeInIcons;
	public AnimFading			m_FinalResultFadeInRanks;
	public AnimScaling			m_FinalResultScaleInRanks;
	public AnimFading[]			m_FinalResultFadeInScores;
	public AnimScaling[]		m_FinalResultScaleInScores;
	public AnimPosition[]		m_FinalResultTransformInLines;
	// ------------------------------------------> END

	// active member variables
	private WS_ControlCenter	m_ControlCenter;
	private WS_GamesChainScript	m_GamesChainScript;
	private GameSetupDisplay	m_GameSetupDisplay;
	private WS_ProfileHandler	m_ProfileHandler;
	private int					m_LastInput;
	private int					m_LangIdx;
	private bool				m_WindowsPlayer;

	/// <summary>
	/// Indexed [game, player]; 4x4 limits a session to four games and four players.
	/// </summary>
	private int[,]				m_iScoreArray = new int[HOTSEAT_GAME_CNT, HOTSEAT_GAME_CNT]; // Score array containing the scores from HS

	public	string[]			m_strPlayerNames = new string[HOTSEAT_GAME_CNT]; // Array containing the names of the players, set by the input screen in HS
	private bool[]				m_bProfileInfo = new bool[HOTSEAT_GAME_CNT];
	
	// On Start
	void Start ()
	{
		// Fills 0..3 so that after shuffling each game slot gets a different category index.
		m_iCat = new int[HOTSEAT_GAME_CNT];
		for (int i = 0; i < m_iCat.Length; i++)
		{
			m_iCat[i] = i;
		}

		m_iGames = new int[HOTSEAT_GAME_CNT];
		// get game logic
		if (m_ControlCenter == null)
		{
			m_ControlCenter = (WS_ControlCenter)(HelperFunctions.GetControlCenterObj().GetComponent(WS_CONTROL_CENTER));
		}

		// get game setup display logic
		if (m_GameSetupDisplay == null)
		{
			m_GameSetupDisplay = (GameSetupDisplay)(GameObject.Find("GamesListLogic").GetComponent("GameSetupDisplay"));
		}

		// get profile handler
		if (m_ProfileHandler == null)
		{
			m_ProfileHandler = (WS_ProfileHandler)(GameObject.Find("WS_ProfileHandler").GetComponent("WS_ProfileHandler"));
		}

		// deactivate choose profile button for network profile selection
		m_PlayerNameChooseProfile.SetVisible(false, false);

		if(Application.platform == RuntimePlatform.WindowsPlayer)
		{
			m_WindowsPlayer = true;
		}
		else
		{
			m_WindowsPlayer = false;
		}

		m_LangIdx = HelperFunctions.GetLanguageIdx();
	}
	
	// On Button Down
	public override void ButtonDown(string strIdent, string strCallbackParam)
	{
	}

	// Runs every frame
	void Update ()
	{
		// check if the cursor shuold show up
		if ((int)(Time.time * 2) % 2 == 0)
			m_Cursor.renderer.enabled = false;
		else
			m_Cursor.renderer.enabled = true;
	}

	// On Button Up
	public override void ButtonRelease(string strIdent, string strCallbackParam)
	{
		// While the game chain runs, all button releases are ignored.
		if (m_bGameRunning)
			return;

		if (strIdent.Equals(STR_PLAYER_COUNT))
		{
			// Convert.ToInt32 throws if the callback parameter is not numeric.
			m_iNumPlayers = 	System.Convert.ToInt32(strCallbackParam);

			// create default names
			m_strPlayerNames = new string[HOTSEAT_GAME_CNT];
			// The first key or backspace on the next screen replaces prefilled text instead of
			// editing it.
			m_IsOverwriteEnabled = true;
			LoadPlayerNameInputScreen();
		}
		else if (strIdent.Equals(NAME_STATE))
		{
			if (strCallbackParam.Equals(BACK))
			{
				// go one player back or in the player count screen
				if (m_iCurrentPlayer > 0)
				{
					m_iCurrentPlayer--;
					LoadPlayerNameInputScreen();
				}
				else
				{
					// rotate to picture with the number of players
					m_ControlCenter.GameWindowRotate(this, "SwitchStates", "0");
				}
			}
			else if (strCallbackParam.Equals(OK))
			{
				PlayerNameEntered();
			}
			else if (strCallbackParam.Equals(PROFILE))
			{
				// Stays set until SetCompareProfileName or CanceledCompare, so Return cannot
				// submit a name while the profile slider is open.
				m_bInputBlocked = true;
				// show cardslider picture with network profiles
				m_ControlCenter.ShowCardSliderScreen(this, true, false, true, false);
			}
			else if (strCallbackParam.Equals(CLEAR))
			{
				BackspacePressed();
			}
		}
		else if (strIdent.Equals("game_result"))
		{
			if (strCallbackParam.Equals(OK))
			{
				// Line animations are stopped before ContinueSession rotates away from the result
				// screen.
				m_GameResultTransformInLines[0].StopAnimation();
				m_GameResultTransformInLines[1].StopAnimation();
				m_GameResultTransformInLines[2].StopAnimation();
				m_GameResultTransformInLines[3].StopAnimation();

				// for each player start a single game
				ContinueSession();
			}
		}
		else if (strIdent.Equals("final"))
		{
			if (strCallbackParam.Equals(OK))
			{
				// go back to hs menu
				Exit(true);
			}
			else if (strCallbackParam.Equals("again"))
			{
				// Restores the starting profile and clears the old chain, then replays with the
				// same names and player count.
				EndSession();
				StartGames();
			}
		}
	}

	// called when ok button is pressed or return key is hit
	void PlayerNameEntered()
	{
		// go further, if there's a name in the input textfield
		if (m_PlayerNameInputText.text.Length > 0)
		{
			// proceed with the next Player or to the name list if all players are done
			m_strPlayerNames[m_iCurrentPlayer] = m_PlayerNameInputText.text;
			// Advances only after storing the name, so the last index written is m_iNumPlayers -
			// 1.
			m_iCurrentPlayer++;
			if (m_iCurrentPlayer >= m_iNumPlayers)
			{
				// Check if the names of each player are different
				ValidatePlayerNames();

				// Runs after renaming, so profile lookup uses the final names.
				for(int i = 0; i < m_iNumPlayers; i++)
				{
					if(m_ProfileHandler.ProfileExists(m_strPlayerNames[i]))
					{
						m_bProfileInfo[i] = true;
					}
					else
					{
						m_bProfileInfo[i] = false;
					}
				}

				StartGames();
			}
			else
			{
				LoadPlayerNameInputScreen();
			}
		}
	}

	// Extremely long name to emphasize that this functions
	// only task is to automatically rename same playernames
	int AutoRenameSamePlayerNames(string OriginalPlayerName, int IndexOfFirstName, int IndexOfSecondName, int NumberOfSameElements)
	{
		// String concatenation, so "Tom" becomes "Tom1". The second name takes the counter and the
		// returned counter is one higher. For example, "Tom" at slots 0, 1 and 2 with a start of 2
		// gives Tom1, Tom2, then Tom3, and 4 is returned.
		m_strPlayerNames[IndexOfFirstName]	= OriginalPlayerName + 1;
		m_strPlayerNames[IndexOfSecondName]	= OriginalPlayerName + NumberOfSameElements++;

		return NumberOfSameElements;
	}

	// Removes trash names, if names are equal this function will rename them automatically by adding increasing numbers.
	void ValidatePlayerNames()
	{
		// Marks later slots already renamed as duplicates so they are not renamed again as the
		// first of a pair.
		bool[] NameToResolve = new bool[HOTSEAT_GAME_CNT];
		for(int i = 0; i < HOTSEAT_GAME_CNT; i++)
			NameToResolve[i] = false;

		// Comparison is exact and case-sensitive. OldName keeps the name as entered, so later
		// matches still compare against the unrenamed value.
		for (int i = 0; i < m_iNumPlayers; i++)
		{
			int NumberOfSimilarNames = 2;

			string OldName = m_strPlayerNames[i];
			
			for(int j = 0; j < m_iNumPlayers; j++)
			{
				// Dont try to ask if i'm the same name..
				if(i >= j)
					continue;

				// Avoid checking already corrected names
				if(NameToResolve[i] == true)
					continue;

				// If a name is the same other than the actual name TEH END IS NIGH!
				if(OldName == m_strPlayerNames[j])
				{
					NumberOfSimilarNames	= AutoRenameSamePlayerNames(OldName, i, j, NumberOfSimilarNames);
					NameToResolve[j]		= true;
				}
			}
		}
	}

	// Input screen
	void LoadPlayerNameInputScreen()
	{
		// Clears a block left by an earlier profile selection.
		m_bInputBlocked = false;
		// activate player-name picture
		m_ControlCenter.GameWindowRotate(this, "SwitchStates", "1");

		// now set texts
		m_PlayerNameText1.renderer.enabled = true;
		m_PlayerNameText2.renderer.enabled = false;
		m_PlayerNameTitle.text				= HelperFunctions.GetLocalization().GetLocalized(STR_NAME_TITLE, "");
		// Localize "Player" according to the ACTUAL PLAYER in game
		m_PlayerNameNumber.text				= HelperFunctions.GetLocalization().GetLocalized(STR_PLAYER_CAPS, "") + " " + (m_iCurrentPlayer + 1); 
		m_PlayerNameText1.text 				= HelperFunctions.GetLocalization().GetLocalized(STR_ENTER_NAME, "");
		m_PlayerNameText2.text 				= HelperFunctions.GetLocalization().GetLocalized(STR_CHOOSE_PROFILE, "");
		// set input field to last or current active player
		m_PlayerNameInputText.text = m_strPlayerNames[m_iCurrentPlayer];

		if (m_PlayerNameInputText.text.Length == 0)
		{
			m_PlayerNameInputText.text = "";
		}

		if (m_PlayerNameInputText.text.Equals(""))
		{
			// OK and Clear stay disabled while the field is empty.
			m_PlayerNameOkButton.SetBlockTex(true);
			m_PlayerNameClearButton.SetBlockTex(true);
		}
		else
		{
			m_PlayerNameOkButton.SetBlockTex(false);
			m_PlayerNameClearButton.SetBlockTex(false);
		}
		m_IsOverwriteEnabled = true;
	}

	void BackspacePressed()
	{
		// clear the whole textfield
		if (m_IsOverwriteEnabled)
		{
			// With overwrite on, one press wipes the whole prefilled name and nothing further is
			// removed.
			m_PlayerNameInputText.text = "";
			m_IsOverwriteEnabled = false;
		}

		// remove last letter
		if (m_PlayerNameInputText.text.Length > 0)
		{
			m_PlayerNameInputText.text =
				m_PlayerNameInputText.text.Remove(
				(m_PlayerNameInputText.text.Length - 1));
		}

		// no text in inputbox -> deactivate textfield
		if (m_PlayerNameInputText.text.Length == 0)
		{
			m_PlayerNameClearButton.SetBlockTex(true);
			m_PlayerNameOkButton.SetBlockTex(true);
		}
	}

	public override void SetCompareProfileName(string selected, string original)
	{
		m_bInputBlocked = false;
		// Typing after a profile pick appends to the selected name instead of replacing it.
		m_IsOverwriteEnabled = false;
		m_PlayerNameClearButton.SetBlockTex(false);
		m_PlayerNameOkButton.SetBlockTex(false);
		m_PlayerNameInputText.text = selected;
	}

	public override void CanceledCompare()
	{
		m_bInputBlocked = false;
	}

	// Continue the HS session and rotate to next state
	void ContinueSession()
	{
		// Clean all speech bubbles of profilenames
		m_ControlCenter.m_CharacterManager.CleanUpBubbles("Prof");
		m_iCurrentPlayer = 0;
		// Moves to the next game slot. Below 4, state 4 is shown and its SwitchStates calls
		// NextGame for the first player again.
		m_iCurrentGame++;

		if (m_iCurrentGame < 4)
		{
			// somehow this state is the "last player" i.e. m_iCurrentPlayer = 4...
			m_ControlCenter.GameWindowRotate(this, "SwitchStates", "4");
		}
		else
		{
			// display final result window
			m_ControlCenter.GameWindowRotate(this, "SwitchStates", "3");
			DisplayFinalResult();
		}
	}

	// exit Hotseat Mode and stop all responding animations
	public override void Exit(bool bRegular)
	{
		// No rotation here, so SwitchStates, and thus NextGame, is not triggered.
		SwitchStateNoRotation("4");
		if (m_GamesChainScript != null)
		{
			m_GamesChainScript.ClearSession();
		}

		m_bGameRunning = false;

		// Notify control center such that it switches back to chars and resets profile settings
		// (relocated call to control center into the hotseat script)
		m_ControlCenter.SendMessage(LEAVE_HOTSEAT_MSG);
	}

	// enter hotseat and show the player count screen
	public void StartSession()
	{
		m_ProfileHandler.SectionEntered("HOTSEAT");
		// rotate to picture with the number of players
		m_ControlCenter.GameWindowRotate(this, "SwitchStates", "0");
		m_bGameRunning = false;
		m_iCurrentPlayer = 0;

		// Saved so EndSession and the final result can restore the profile active before hotseat.
		m_strStartingPlayerProfile = m_ProfileHandler.GetActiveProfile();
	}

	public void EndSession()
	{
		SwitchStateNoRotation("4");
		if (m_GamesChainScript != null)
		{
			m_GamesChainScript.ClearSession();
		}

		m_bGameRunning = false;

		m_ProfileHandler.SetActiveProfile(m_strStartingPlayerProfile);
	}
	
	// switching states without doing the cool rotation
	void SwitchStateNoRotation(string strNewState)
	{
		// Swaps the new state's transform with the active one, so the new state takes the visible
		// position. The index must be valid for both m_States and m_AlphaMasks.
		int index = System.Convert.ToInt32 (strNewState);
		
		Vector3 tempVec = m_States[index].position;
		m_States[index].position = m_States[m_iActiveState].position;
		m_States[m_iActiveState].position = tempVec;

		m_ControlCenter.SetAlphaMask(m_AlphaMasks[index]);
		m_iActiveState = index;
	}
	
	// rotate the game window
	void SwitchStates(string strNewState)
	{
		// Invoked by name through GameWindowRotate with a string index; renaming this method or
		// changing the parameter type breaks those calls. States used: 0 player count, 1 name
		// input, 2 game result, 3 final result, 4 next game.
		int index = System.Convert.ToInt32 (strNewState);
		
		Vector3 tempVec = m_States[index].position;
		m_States[index].position = m_States[m_iActiveState].position;
		m_States[m_iActiveState].position = tempVec;

		m_ControlCenter.SetAlphaMask(m_AlphaMasks[index]);
		m_iActiveState = index;
		
		// set texts for player names
		if (m_iActiveState != 1)
		{
			m_PlayerNameText1.renderer.enabled	= false;
			m_PlayerNameText2.renderer.enabled	= false;
		}
		else
		{
			m_PlayerNameText1.renderer.enabled	= true;
			m_PlayerNameText2.renderer.enabled	= false;
		}
		if (m_iActiveState != 0)
		{
			m_PlayerCountText.renderer.enabled = false;
		}
		if (m_iActiveState == 0)
		{
			m_PlayerCountText.renderer.enabled = true;
			// Set locale for header, question (how many players) , and button caption
			m_PlayerCountText.text	= HelperFunctions.GetLocalization().GetLocalized(STR_CHOOSE_PLAYER_COUNT, "");

			// why is the text stored in a child object...
			GameObject buttonHeader = GameObject.Find("PlayerCount/Header/Title");
			TextMesh playerHeader = (TextMesh)buttonHeader.GetComponent(typeof(TextMesh));
			playerHeader.text = HelperFunctions.GetLocalization().GetLocalized(STR_NAME_TITLE, "");

			m_PlayerCountFadeInButtons.StartAnimation();
			m_PlayerCountScaleInButtons.StartAnimation();
			m_PlayerCountTransformInText.StartAnimation();
		}
		
		if (m_iActiveState == 1)
		{
			m_PlayerNameFadeInButton.StartAnimation();
			m_PlayerNameScaleInButton.StartAnimation();
			m_PlayerNameScaleInText.StartAnimation();
			
			m_PlayerNameTransformInProfile.StartAnimation();
			m_PlayerNameTransformInName.StartAnimation();
		}
		
		if (m_iActiveState == 2)
		{
			m_GameResultFadeInIcons.StartAnimation();
			m_GameResultTransformInLines[0].StartAnimation();
			m_GameResultTransformInLines[1].StartAnimation();
			m_GameResultTransformInLines[2].StartAnimation();
			m_GameResultTransformInLines[3].StartAnimation();
			m_GameResultFadeInRanks.StartAnimation();
			m_GameResultFadeInScores.StartAnimation();
			m_GameResultScaleInRanks.StartAnimation();
			m_GameResultScaleInScores.StartAnimation();
		}
		
		if (m_iActiveState == 3)
		{
			m_FinalResultFadeInIcons.StartAnimation();
			m_FinalResultTransformInLines[0].StartAnimation();
			m_FinalResultTransformInLines[1].StartAnimation();
			m_FinalResultTransformInLines[2].StartAnimation();
			m_FinalResultTransformInLines[3].StartAnimation();
			m_FinalResultFadeInRanks.StartAnimation();
			m_FinalResultScaleInRanks.StartAnimation();
			
			for (int i = 0; i < HOTSEAT_GAME_CNT; i++)
			{
				m_FinalResultFadeInScores[i].StartAnimation();
				m_FinalResultScaleInScores[i].StartAnimation();
			}
		}
		
		if (m_iActiveState == 4)
		{
			NextGame();
		}

		// Called on every path after the state-specific setup.
		m_ControlCenter.GameWindowRotateFinalize();
	}

	// handle special keys for this interface
	public void OnGUI()
	{
		// Keyboard input is handled only in hotseat state and on the name screen (state 1).
		if (m_ControlCenter.GetState() != WS_STATE.WS_HOTSEAT)
			return;

		Event cEvent = Event.current;

		if (m_iActiveState != 1)
			return; // do not manipulate inputbox text or handle return key

		if (cEvent.type == EventType.KeyUp)
		{
			// A key counts once per press; m_bKeyPressed is cleared only on KeyUp, so held keys do
			// not repeat.
			m_bKeyPressed = false;
			return;
		}

		if (m_bKeyPressed)
			return;
		if (cEvent.type != EventType.KeyDown)
			return;

		if (cEvent.keyCode == KeyCode.Backspace)
		{
			m_bKeyPressed = true;
			BackspacePressed();
			return;
		}
		else if (cEvent.keyCode == KeyCode.Return)
		{
			if (m_iActiveState == 1 && !m_bInputBlocked)
			{
				PlayerNameEntered();
				return;
			}
		}

		// Names are capped at 9 characters; Backspace and Return are handled before this check.
		if (m_PlayerNameInputText.text.Length >= 9 )
			return;

		char cEnteredChar = HelperFunctions.HandelInput(cEvent);
		// Lowercased first, then only the first letter is uppercased, so typing "tOM" gives "Tom".
		cEnteredChar = System.Char.ToLower(cEnteredChar);

		switch(cEnteredChar)
		{
		case ' ' :
			return;
		case '\n':
			return;
		case '\0':
			return;
		case ',':
			return;

		default:
			break;
		}

		// get overwritable rule from prev. state
		if (m_IsOverwriteEnabled)
		{
			m_PlayerNameInputText.text = "";
			m_IsOverwriteEnabled = false;
		}
		// first letter always uppercase
		if (m_PlayerNameInputText.text.Length == 0)
		{
			cEnteredChar = System.Char.ToUpper(cEnteredChar);
		}

		m_bKeyPressed = true;
		m_PlayerNameInputText.text += cEnteredChar;
		m_PlayerNameClearButton.SetBlockTex(false);
		m_PlayerNameOkButton.SetBlockTex(false);
	}

	// Start the game Sesssion
	void StartGames()
	{
		try
		{
			m_ControlCenter.GameWindowRotate(this, "SwitchStates", "4");
			// Set before the chain is built, so button releases are ignored from here on.
			m_bGameRunning = true;
			
			if (m_GamesChainScript == null)
			{
				m_GamesChainScript = (WS_GamesChainScript)(GameObject.Find("WS_GamesChainScript").GetComponent("WS_GamesChainScript"));
			}
			m_GamesChainScript.ClearSession();
			
			m_iCurrentPlayer = 0;
			
			GetGameCategories();
			GetGames();

			// setup game chain
			for (int i = 0; i < HOTSEAT_GAME_CNT; i++)
			{
				// The chain is built game by game, with one entry per player for each game, in the
				// order NextGame hands them out.
				for (int j = 0; j < m_iNumPlayers; j++) // Each player has 4 games (Default)
				{
					m_iCurrentGame = i;
					string gameName = m_GameSetupDisplay.m_Categories[m_iCat[m_iCurrentGame]].GetGameIdent(m_iGames[m_iCurrentGame]);
					string categoryName	= m_GameSetupDisplay.m_Categories[m_iCat[m_iCurrentGame]].m_strCategoryName;
					int qty = m_GameSetupDisplay.m_Categories[m_iCat[m_iCurrentGame]].GetGameQuantity(m_GameSetupDisplay.m_Categories[m_iCat[m_iCurrentGame]].GetGameIdent(m_iGames[m_iCurrentGame]));
					
					// Divide the qty by 2 to provide 2 challenges in hs mode
					if (qty % 2 == 1)
					{
						qty = qty / 2 + 1;
					}
					else
					{
						qty /= 2;
					}
					
					// Every hotseat game uses difficulty 2.
					int diff = 2;
					m_GamesChainScript.AddGameToSession(gameName, categoryName, diff, qty);
				}
			}
			
			// reset size because it is incremented for each added game
			m_iCurrentGame = 0;
			m_GamesChainScript.StartSession(WS_STATE.WS_HOTSEAT);
		}
		catch (Exception ex)
		{
			// Exceptions are logged and not rethrown.
			Debug.LogError(ex);
		}
	}

	// get four different game categories
	void GetGameCategories()
	{
		HelperFunctions.ShuffleArray(ref m_iCat);
	}

	void GetGames()
	{
		for (int i = 0; i < m_iGames.Length; i++)
		{
			string locked;
			// get numbers until we have an unlocked game
			do
			{
				// Because m_iCat is a permutation, each slot draws from a different category.
				m_iGames[i] = HelperFunctions.GetRandomNumber(0, 6);
				string nextGameName = m_GameSetupDisplay.m_Categories[m_iCat[i]].GetGameIdent(m_iGames[i]);
				locked = m_ProfileHandler.GetGameData(nextGameName, "locked");
			} while(locked.Equals("0"));
		}
	}

	// go to the next game
	public void NextGame()
	{
		// check if hostseat intro is displayed and it's safe to show next game result screens
		if (m_iActiveState != 4)
			return;

		// The final check comes first. m_iCurrentGame reaches 4 only through ContinueSession.
		if (m_iCurrentGame == 4) // All Games are done, show final result screen
		{
			m_bGameRunning = false;
			DisplayFinalResult();
			m_ControlCenter.GameWindowRotate(this, "SwitchStates", "3");
		}
		else if (m_iCurrentPlayer == m_iNumPlayers) // All players are done, show the result screen with the scores of this game
		{
			m_bGameRunning = false;
			DisplayGameResult();
			m_ControlCenter.GameWindowRotate(this, "SwitchStates", "2");
		}
		else
		{
			// The chain gets the zero-based player index. m_iCurrentPlayer is then incremented, so
			// during a game it is index + 1.
			m_GamesChainScript.m_iPlayerNum = m_iCurrentPlayer; // Sets the player number
			m_GamesChainScript.NextGame(WS_STATE.WS_HOTSEAT);
			m_iCurrentPlayer++;
			m_bGameRunning = true;

			// Create a temporary profile for the current player
			m_ProfileHandler.CreateTemporaryProfile();
		}
	}

	// Access to Players and Score from other scripts
	public int GetPlayerIndex()
	{
		return m_iCurrentPlayer;
	}

	public string GetWinnerName()
	{
		// intial winner game result screen: return the current "only" player
		if (m_iCurrentGame < 4)
		{
			// Strict comparison starting from 0: ties go to the lowest index, and all-zero scores
			// return player 0.
			int maxScore = 0; // play must have at least on game point (i.e. zero cannot be displayed as winner)
			int winner = 0;
			for (int i = 0; i < m_iNumPlayers; i++)
			{
				if (maxScore < m_iScoreArray[m_iCurrentGame, i])
				{
					maxScore = m_iScoreArray[m_iCurrentGame, i];
					winner = i;
				}
			}
			
			return m_strPlayerNames[winner];
		}
		// After the last game, returns the top row of the final screen, which holds the highest
		// total.
		return m_FinalResultPlayerNames[0].text;
	}
	
	public bool IsNextGame()
	{
		// Returns true for every value up to 4.
		if (m_iCurrentGame < 5)
			return true;
		else
			return false;
	}
	
	// Stores the Score to the array if win
	public void SetScore(int iScore)
	{
		// The -1 offsets the increment done in NextGame. A second call for the same game and
		// player overwrites the score.
		m_iScoreArray[m_iCurrentGame, m_iCurrentPlayer-1] = iScore;

		m_GamesChainScript.m_iPlayerDAs[m_iCurrentPlayer - 1] = m_ControlCenter.m_GameSetup.GetCurrentGameMgr().GetDifficulty();
	}

	// Shows the result after each game
	public void DisplayGameResult()
	{
		// init and fill array with scores and player ids (for rotation of game rank icons)
		playerScore[] gameScore = new playerScore[m_iNumPlayers];
		for(int i = 0; i < m_iNumPlayers; i++)
		{
			gameScore[i] = new playerScore(m_strPlayerNames[i], i, m_iScoreArray[m_iCurrentGame, i]);
		}

		// sort scores to determine players' rankings
		Array.Sort(gameScore);
		// Ascending sort then reverse gives a descending ranking.
		Array.Reverse(gameScore);

		for (int i = 0; i < m_iNumPlayers; i++)
		{
			m_GameResultScores[i].text		= gameScore[i].score.ToString(); // Sets the scores of each player
			m_GameResultPlayerNames[i].text = gameScore[i].playerName; // Displays the name of player
			m_GameResultScores[i].renderer.enabled = true;
			m_GameResultPlayerNames[i].renderer.enabled = true;
			m_IconGameResultScorestars[i].renderer.enabled = true;
		}

		// Rows for absent players are hidden.
		for (int i = m_iNumPlayers; i < HOTSEAT_GAME_CNT; i++)
		{
			m_GameResultScores[i].renderer.enabled = false;
			m_GameResultPlayerNames[i].renderer.enabled = false;
			m_IconGameResultScorestars[i].renderer.enabled = false;
		}

		// character flow remains unchanged because of message error in editor
		m_ControlCenter.TriggerEvent("Chars_ResultHotseat");
		
		// Sets the Captions of each game window (have a look at @ref m_GameSetupDisplay)
		m_GameResultTitle.text			= HelperFunctions.GetLocalization().GetLocalized(STR_GAME_RESULT, "") + " (" + (m_iCurrentGame + 1) + "/4)";
		m_GameResultCategory.text		= HelperFunctions.GetLocalization().GetLocalized(m_GameSetupDisplay.m_Categories[m_iCat[m_iCurrentGame]].m_strCategoryName, "");
		m_GameResultGameTitle.text 		= HelperFunctions.GetLocalization().GetLocalized("title", m_GameSetupDisplay.m_Categories[m_iCat[m_iCurrentGame]].GetGameIdent(m_iGames[m_iCurrentGame]) );
		
		// Sets the category / gameratings image
		m_IconGameResultCategory.renderer.material.mainTexture = m_GameSetupDisplay.m_Categories[m_iCat[m_iCurrentGame]].GetCategoryIcon();

		// Set tooltip
		ToolTipScript tooltipCategory = (ToolTipScript)(m_IconGameResultCategory.GetComponent("ToolTipScript"));
		string categoryType = "";
		switch( m_GameSetupDisplay.m_Categories[m_iCat[m_iCurrentGame]].m_strCategoryName ) //Set tooltip category ratings type
		{
		case "cat_logic":
			categoryType = "logic";
			break;
		case "cat_memory":
			categoryType = "memory";
			break;
		case "cat_calculations":
			categoryType = "calculation";
			break;
		case "cat_vision":
			categoryType = "vision";
			break;
		}
		// An unlisted category name leaves categoryType empty, giving "brain_capacity_".
		tooltipCategory.m_strIdent = "brain_capacity_" + categoryType;

		// Sets the game icon used
		m_IconGameResultGame.renderer.material.mainTexture = m_GameSetupDisplay.m_Categories[m_iCat[m_iCurrentGame]].GetGameIcon(m_iGames[m_iCurrentGame]);
		
		// Set tooltip 
		ToolTipScript tooltipGame = (ToolTipScript)(m_IconGameResultGame.GetComponent("ToolTipScript"));
		tooltipGame.m_strIdent = "desc_" + m_GameSetupDisplay.m_Categories[m_iCat[m_iCurrentGame]].GetGameIdent(m_iGames[m_iCurrentGame]);
	}

	// Shows the result afters the game session
	public void DisplayFinalResult()
	{
		playerScore[] finalScore = new playerScore[m_iNumPlayers];
		for(int i = 0; i < m_iNumPlayers; i++)
		{
			// The total is the sum of the four per-game scores.
			finalScore[i] = new playerScore(m_strPlayerNames[i], i, m_iScoreArray[0, i] + m_iScoreArray[1, i] + m_iScoreArray[2, i] + m_iScoreArray[3, i] );
		}

		Array.Sort(finalScore); // needs IComparable which is implemented by the class above
		// Reverse for to get decreasing sequence
		Array.Reverse(finalScore);

		// set result screen title
		m_FinalResultTitle.text = HelperFunctions.GetLocalization().GetLocalized(STR_FINAL_RESULT, "");

		// Write the name of each player into the final result screen
		for (int i = 0; i < m_iNumPlayers; i++)
		{
			m_FinalResultPlayerNames[i].text = finalScore[i].playerName;
			m_FinalResultTotalScore[i].text = finalScore[i].score.ToString();
			
			for (int k = 0; k < HOTSEAT_GAME_CNT; k++)
			{
				// the or lines are decreasing, thus the "k" instead of "3 - k" for ordering
				m_FinalResultScores[i * HOTSEAT_GAME_CNT + k].text = m_iScoreArray[k, finalScore[i].playerId].ToString();
			}
			
			m_FinalResultPlayerNames[i].renderer.enabled = true;
			m_FinalResultTotalScore[i].renderer.enabled = true;
			for (int k = 0; k < HOTSEAT_GAME_CNT; k++)
			{
				m_FinalResultScores[i * HOTSEAT_GAME_CNT + k].renderer.enabled = true;
			}
			m_IconFinalResultScorestars[i].renderer.enabled = true;
		}
		
		for (int i = m_iNumPlayers; i < HOTSEAT_GAME_CNT; i++)
		{
			m_FinalResultPlayerNames[i].renderer.enabled = false;
			m_FinalResultTotalScore[i].renderer.enabled = false;
			for (int k = 0; k < HOTSEAT_GAME_CNT; k++)
			{
				m_FinalResultScores[i * HOTSEAT_GAME_CNT + k].renderer.enabled = false;
			}
			m_IconFinalResultScorestars[i].renderer.enabled = false;
		}
		
		// Icons follow game slot order, not rank.
		for (int i = 0; i < HOTSEAT_GAME_CNT; i++)
		{
			// set the same image as in the gameresult screens
			m_IconFinalResultGames[i].renderer.material.mainTexture = m_GameSetupDisplay.m_Categories[m_iCat[i]].GetGameIcon(m_iGames[i]);

			// reset also the tooltips (indices are sorted)
			ToolTipScript tooltipGame = (ToolTipScript)(m_IconFinalResultGames[i].GetComponent("ToolTipScript"));
			tooltipGame.m_strIdent = "desc_" + m_GameSetupDisplay.m_Categories[m_iCat[i]].GetGameIdent(m_iGames[i]);
		}
		
		// character flow remains unchanged because of message error in editor
		m_ControlCenter.TriggerEvent("Chars_ResultHotseat_Final");

		// since a game can be started from the final result window, the player profile must be set to the one before the hs session (bug 5975)
		m_ProfileHandler.SetActiveProfile(m_strStartingPlayerProfile);
		// count hs session
		m_ProfileHandler.IncWonHotseatSessions();
	}
}
