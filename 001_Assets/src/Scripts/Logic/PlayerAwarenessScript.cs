/*
 * Runs a quiz that asks the player about their own profile and surroundings, with four answer
 * buttons. SetAwarenessQuestionIndex picks a question: it fills m_QuestionTextures and
 * m_iCorrectAnswer, then starts the event sequence at the step with that index. AskQuestion then
 * moves the panel into view and lays the answers out, with the correct answer on a random button.
 * ButtonRelease checks the pressed button against that button index and reports the result to the
 * control center. Exit clears the buttons and moves the panel back out of view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerAwarenessScript : CBGInterface
{
	/// <summary>
	/// Offset along x used to park the panel off-screen. Start and Exit add it and AskQuestion
	/// subtracts it. Translate is relative, so AskQuestion and Exit must alternate or the panel
	/// drifts.
	/// </summary>
	private const float TRANSLATION_DISTANCE = 1000.0f;
	/// <summary>
	/// Question indices. They pick the case in FillQuestionTextures and are also the step number
	/// passed to JumpToStep, so their values must match the order of the steps in the event
	/// sequence.
	/// </summary>
	private const int QST_JAKET 					= 0;
	private const int QST_BOOKS_CNT 				= 1;
	private const int QST_BOOKS_CORRECT 			= 2;
	private const int QST_BOOKS_FALSE 				= 3;
	private const int QST_LAMP 						= 4;	
	private const int QST_ARMCHAIR 					= 5;
	private const int QST_ROBO_TOY_CNT 				= 6;
	private const int QST_TOYBLOCKS_CORRECT			= 7;
	private const int QST_TOYBLOCKS_FALSE 			= 8;
	private const int QST_TOYBALL 					= 9;
	private const int QST_ROBO_COLOR				= 10;
	private const int QST_COMPLETED_DAILY_TESTS 	= 11;
	private const int QST_CAT_STRONGEST				= 12;
	private const int QST_TROPHY_CNT				= 13;
	private const int QST_BUDDY_CNT					= 14;
	private const int QST_CURRENT_RANK				= 15;
	private const int QST_GAMECAT					= 16;
	private const int QST_GAME_CORRECT				= 17;
	private const int QST_GAME_FALSE				= 18;
	private const int QST_LAST_GAME					= 19;

	private const string STR_MASK 					= "_Mask";
	private const string STR_WHITESPACE_GAMEWINDOW 	= "a_whitespace_gamewindow";
	private WS_ControlCenter m_ControlCenter;
	private const string WS_CONTROL_CENTER 			= "WS_ControlCenter";
	private const string STR_ANSWER 				= "answer";

	public ButtonScript[] m_AnswerButtons;				//the four ui button extensions to select one of the different awareness answers
	/// <summary>
	/// What this holds depends on the question type. For picture questions it is a position in
	/// m_QuestionTextures. For number questions it is the numeric answer itself, shown as button
	/// text.
	/// </summary>
	private int m_iCorrectAnswer = -1;					//index of the correct awareness answer
	/// <summary>
	/// Random button index from 0 to 3 that shows the correct answer. ButtonRelease compares the
	/// button's callback parameter against its string form.
	/// </summary>
	private int correctAnswerIdOfButton;				//index of the awareness correct answer ui button

	/// <summary>
	/// After FillQuestionTextures this either refers to one of the public inspector arrays or to a
	/// fresh array filled by the rank and game cases. Number questions set it to null.
	/// </summary>
	private UnityEngine.Texture[] m_QuestionTextures = new UnityEngine.Texture[4];				//array of the 3 wrong textures and 1 correct texture
	public UnityEngine.Texture[] m_TexturesJacketCollar = new UnityEngine.Texture[4];
	public UnityEngine.Texture[] m_TexturesNumbers = new UnityEngine.Texture[4];
	public Texture m_AlphaMask;
	public Transform m_Root;

	public Texture[] m_TexturesProfBooksCorrect = new Texture[4];
	public Texture[] m_TexturesProfBooksFalse 	= new Texture[4];
	public Texture[] m_TexturesLampShades 		= new Texture[4];
	public Texture[] m_TexturesArmchair 		= new Texture[4];
	public Texture[] m_TexturesToyBlocksCorrect	= new Texture[4];
	public Texture[] m_TexturesToyBlocksFalse	= new Texture[4];
	public Texture[] m_TexturesToyBallCorrect	= new Texture[4];
	public Texture[] m_TexturesFavoriteColor	= new Texture[4];
	public Texture[] m_TexturesCategories		= new Texture[4];

	/// <summary>
	/// Indexed by the player's rank and by random draws over the array length, so its size sets the
	/// range of ranks that can be shown.
	/// </summary>
	public Texture[] m_TexturesPlayerRanks		= new Texture[16];
	/// <summary>
	/// Filled by slot number in GetGameIconByIdent: logic games use 0-5, memory 6-11, calc 12-17
	/// and visual 18-23.
	/// </summary>
	public Texture[] m_TexturesGameIcons		= new Texture[24];

	private int m_iQuestionIndex;
	public TextMesh m_TextHeader;

	/// <summary>
	/// Real names of the game and category from the last game-related question, read through
	/// GetPAQGameIdent and GetPAQCatIdent.
	/// </summary>
	private string m_strPlayerAwarenessGameIdent;
	private string m_strPlayerAwarenessCatIdent;

	void Start () 
	{	
		if( m_ControlCenter == null ) 
		{
			m_ControlCenter = (WS_ControlCenter)HelperFunctions.GetControlCenterObj().GetComponent( WS_CONTROL_CENTER );
		}

		// Hides the panel at startup by pushing it TRANSLATION_DISTANCE along x. AskQuestion
		// brings it back.
		m_Root.Translate( TRANSLATION_DISTANCE, 0, 0 );

		m_TextHeader.text = HelperFunctions.GetLocalization().GetLocalized( "awareness_question_header", "" );
	}

	void Update()
	{

	}

	public string GetPAQGameIdent(){
		return m_strPlayerAwarenessGameIdent;
	}

	public string GetPAQCatIdent(){
		return m_strPlayerAwarenessCatIdent;
	}


	public override void ButtonDown( string strIdent, string strCallbackParam ) 
	{

	}
	
	public override void ButtonRelease( string strIdent, string strCallbackParam ) 
	{	
		// Only the "answer" buttons matter here. The callback parameter is expected to be the
		// button index as a string.
		if( strIdent.Equals( STR_ANSWER ) )
		{
			if( strCallbackParam.Equals( correctAnswerIdOfButton.ToString() ) )
			{
				m_AnswerButtons[correctAnswerIdOfButton].SetTrueFalseTex(true);
				m_ControlCenter.GiveFeedbackAnswer(true);
				m_ControlCenter.m_MouseScript.SetAnswerButtonsActive( false );
			}
			else
			{
				// On a wrong pick both buttons are marked: the correct one as true and the pressed
				// one as false. Convert.ToInt32 parses the parameter back into a button index.
				m_AnswerButtons[correctAnswerIdOfButton].SetTrueFalseTex(true);
				m_AnswerButtons[Convert.ToInt32(strCallbackParam)].SetTrueFalseTex(false);
				m_ControlCenter.GiveFeedbackAnswer(false);
				// In both branches the answer buttons are disabled, so only one answer counts.
				// Exit turns them back on.
				m_ControlCenter.m_MouseScript.SetAnswerButtonsActive( false );
			}
		}
	}

	/// <summary>
	/// Undoes AskQuestion: it resets all four buttons, re-enables input and moves the panel back
	/// off-screen.
	/// </summary>
	public override void Exit( bool bRegular ) 
	{
		CleanUp();
		m_ControlCenter.m_MouseScript.SetAnswerButtonsActive( true );
		m_Root.Translate( TRANSLATION_DISTANCE, 0, 0 );
	}

	private void CleanUp()
	{
		// Assumes m_AnswerButtons holds at least four entries. Empty text and SetNormalTex clear
		// the icons and true/false marks from the last round.
		for( int i = 0; i < 4; ++i )
		{
			m_AnswerButtons[i].SetButtonText("");
			m_AnswerButtons[i].SetNormalTex();
		}
	}

	/// <summary>
	/// Must be called before AskQuestion, because it sets the textures and correct answer that
	/// AskQuestion lays out. The question index is reused as the event sequence step.
	/// </summary>
	public void SetAwarenessQuestionIndex( int iIndex )
	{
		m_iQuestionIndex = iIndex;
		FillQuestionTextures( iIndex );	
		m_ControlCenter.m_EventMgr.StartSequence("Chars_PlayerAwarenessQuestion", "", false);
		m_ControlCenter.m_EventMgr.JumpToStep(m_iQuestionIndex);
	}

	public int GetAwarenessQuestionIndex()
	{
		return m_iQuestionIndex;
	}

	private void FillQuestionTextures( int iIndex )
	{	
		// The fresh array is kept only by cases that write into slots themselves (rank and game
		// questions). Other cases replace the reference with an inspector array or null.
		m_QuestionTextures = new Texture[4];
		switch( iIndex )
		{
			case QST_JAKET: //jacket collar
			{
				m_QuestionTextures = m_TexturesJacketCollar;
				
				string strJacketColor = m_ControlCenter.m_ProfileHandler.GetJacketColor();
				
				// Maps the profile's jacket color to its position in m_TexturesJacketCollar. Any
				// color not listed falls back to 0.
				if( strJacketColor.Equals("BROWN") ){
					m_iCorrectAnswer = 0;
				}else if( strJacketColor.Equals("BLUE") ){
					m_iCorrectAnswer = 1;
				}else if( strJacketColor.Equals("GREEN") ){
					m_iCorrectAnswer = 2;
				}else if( strJacketColor.Equals("WHITE") ){
					m_iCorrectAnswer = 3;
				}else{
					m_iCorrectAnswer = 0;
				}				
			}
			break;
			case QST_BOOKS_CNT: //prof. books count
			{
				m_QuestionTextures = null;
				// Count questions use no textures. The answer is the number itself, here a fixed
				// 6.
				m_iCorrectAnswer = 6;
			}
			break;
			case QST_BOOKS_CORRECT: //prof. books correct
			{
				// For the fixed scene questions the answer is the position of the correct picture
				// within its inspector array, so reordering those arrays changes the answer.
				m_QuestionTextures = m_TexturesProfBooksCorrect;
				m_iCorrectAnswer = 2;
			}
			break;
			case QST_BOOKS_FALSE: //prof. books false
			{
				m_QuestionTextures = m_TexturesProfBooksFalse;
				m_iCorrectAnswer = 1;
			}
			break;
			case QST_LAMP: //lamp
			{
				m_QuestionTextures = m_TexturesLampShades;
				m_iCorrectAnswer = 3;				
			}
			break;
			case QST_ARMCHAIR: //armchair
			{
				m_QuestionTextures = m_TexturesArmchair;		
				m_iCorrectAnswer = 1;			
			}
			break;
			case QST_ROBO_TOY_CNT: //toy count
			{
				m_QuestionTextures = null;
				m_iCorrectAnswer = 6;
			}
			break;
			case QST_TOYBLOCKS_CORRECT: //toy blocks correct  type
			{
				m_QuestionTextures = m_TexturesToyBlocksCorrect;
				m_iCorrectAnswer = 1;				
			}
			break;
			case QST_TOYBLOCKS_FALSE: //toy blocks false  type
			{
				m_QuestionTextures = m_TexturesToyBlocksFalse;
				m_iCorrectAnswer = 0;	
			}
			break;
			case QST_TOYBALL: //toy ball 
			{
				m_QuestionTextures = m_TexturesToyBallCorrect;
				m_iCorrectAnswer = 3;
			}
			break;
			case QST_ROBO_COLOR: //robot favorite color
			{
				m_QuestionTextures = m_TexturesFavoriteColor;
				m_iCorrectAnswer = 2;
			}
			break;
			case QST_COMPLETED_DAILY_TESTS: //completed daily tests
			{
				m_QuestionTextures = null;
				// The answer is the live profile value. AskQuestion builds nearby wrong numbers
				// around it.
				m_iCorrectAnswer = m_ControlCenter.m_ProfileHandler.GetDailyTestsPlayed();
			}
			break;
			case QST_CAT_STRONGEST: //strongest category
			{
				m_QuestionTextures = m_TexturesCategories;
				
				// Stats 0-3 are taken as logic, calc, visual and memory, the same order as
				// m_TexturesCategories. Because of the >= tests, ties go to the earlier category:
				// stats [5,7,7,2] give calc (1), not visual.
				int[] iCapCatStats = m_ControlCenter.m_ProfileHandler.GetCapacityStatsAlltime();
				int iCatLogic = iCapCatStats[0];
				int iCatCalc = iCapCatStats[1];
				int iCatVis = iCapCatStats[2];
				int iCatMem = iCapCatStats[3];
				
				if( iCatLogic >= iCatCalc && iCatLogic >= iCatVis && iCatLogic >= iCatMem )
				{
					m_iCorrectAnswer = 0;
				}
				else if( iCatCalc >= iCatLogic && iCatCalc >= iCatVis && iCatCalc >= iCatMem )
				{
					m_iCorrectAnswer = 1;
				}
				else if( iCatVis >= iCatCalc && iCatVis >= iCatLogic && iCatVis >= iCatMem )
				{
					m_iCorrectAnswer = 2;
				}
				else if( iCatMem > iCatVis && iCatMem > iCatCalc && iCatMem > iCatLogic )
				{
					m_iCorrectAnswer = 3;
				}
			}
			break;
			case QST_TROPHY_CNT: //trophies count
			{
				m_QuestionTextures = null;
				m_iCorrectAnswer = m_ControlCenter.m_ProfileHandler.GetTrophyCount();
			}
			break;
			case QST_BUDDY_CNT: //buddies count
			{
				m_QuestionTextures = null;
				m_iCorrectAnswer = m_ControlCenter.m_ProfileHandler.GetBuddyCount();
			}
			break;
			case QST_CURRENT_RANK: //player rank
			{
				// Slot 0 holds the player's rank. Slots 1-3 start at 0 and are redrawn only while
				// they equal an earlier slot, so the four ranks end up distinct.
				int[] arrIdRankTex = new int[4];
				arrIdRankTex[0] = m_ControlCenter.m_ProfileHandler.GetRank();
								
				while( arrIdRankTex[1] == arrIdRankTex[0] )
				{
					arrIdRankTex[1] = HelperFunctions.GetRandomNumber( 0, m_TexturesPlayerRanks.Length );
				}
				
				while( arrIdRankTex[2] == arrIdRankTex[0] || arrIdRankTex[2] == arrIdRankTex[1] )
				{
					arrIdRankTex[2] = HelperFunctions.GetRandomNumber( 0, m_TexturesPlayerRanks.Length );
				}
				
				while( arrIdRankTex[3] == arrIdRankTex[0] || arrIdRankTex[3] == arrIdRankTex[1] || arrIdRankTex[3] == arrIdRankTex[2] )
				{
					arrIdRankTex[3] = HelperFunctions.GetRandomNumber( 0, m_TexturesPlayerRanks.Length );
				}
				
				m_QuestionTextures[0] = m_TexturesPlayerRanks[arrIdRankTex[0]];
				m_QuestionTextures[1] = m_TexturesPlayerRanks[arrIdRankTex[1]];
				m_QuestionTextures[2] = m_TexturesPlayerRanks[arrIdRankTex[2]];
				m_QuestionTextures[3] = m_TexturesPlayerRanks[arrIdRankTex[3]];
				
				// Slot 0 always holds the correct rank texture. AskQuestion moves it to a random
				// button.
				m_iCorrectAnswer = 0;
			}
			break;
			case QST_GAMECAT: //whatgame category
			{	
				m_QuestionTextures = m_TexturesCategories;
				
				// Picks a random category and one of its unlocked games. The player must name that
				// category, so the answer is the category index into m_TexturesCategories.
				int iRandomCat = HelperFunctions.GetRandomNumber(0, 4);
				
				int iUnlockedRandomGame = HelperFunctions.GetRandomNumber( 0, m_ControlCenter.m_GameSetup.m_GameSetupDisplayScript.m_Categories[iRandomCat].GetUnlockedGameCnt() );
				String strGameIdentRAB = m_ControlCenter.m_GameSetup.m_GameSetupDisplayScript.m_Categories[iRandomCat].GetGameIdent( iUnlockedRandomGame );
				
				m_strPlayerAwarenessGameIdent = m_ControlCenter.m_GameSetup.m_GameSetupDisplayScript.m_Categories[iRandomCat].GetGameRealName( strGameIdentRAB );
				m_strPlayerAwarenessCatIdent = m_ControlCenter.m_GameSetup.m_GameSetupDisplayScript.m_Categories[iRandomCat].GetCategoryRealName();
				m_iCorrectAnswer = iRandomCat;
			}
			break;
			case QST_GAME_CORRECT: //whichgamesolvedcorrectly
			{
				// Slot 0 gets the icon of a random unlocked game. Slots 1-3 take one game each
				// from the other three categories.
				int iUnlockedGameCat = HelperFunctions.GetRandomNumber(0,4);
				
				int iUnlockedRandomGame = HelperFunctions.GetRandomNumber( 0, m_ControlCenter.m_GameSetup.m_GameSetupDisplayScript.m_Categories[iUnlockedGameCat].GetUnlockedGameCnt() );
				String strGameIdent = m_ControlCenter.m_GameSetup.m_GameSetupDisplayScript.m_Categories[iUnlockedGameCat].GetGameIdent( iUnlockedRandomGame );
				
				m_QuestionTextures[0] = GetGameIconByIdent( strGameIdent );
				
				int[] arrRandomGame = new int[] { -1, -1, -1 };
				
				int tmpCat = 0;
								
				// tmpCat walks through the categories and skips the chosen one by stepping past it
				// when i equals its index. With chosen category 1 it visits 0, then 2 (after
				// skipping 1), then 3. With chosen category 0 it visits 1, 2 and 3.
				for( int i = 0; i < 3; ++i )
				{
					if( i == iUnlockedGameCat ){
						tmpCat++;
					}
					
					int iRandom = HelperFunctions.GetRandomNumber(0, m_ControlCenter.m_GameSetup.m_GameSetupDisplayScript.m_Categories[tmpCat].GetUnlockedGameCnt() );
					bool bIsComparedCorrect 	= false;
					int checkcount = 0;
					
					while( !bIsComparedCorrect )
					{
						bIsComparedCorrect = true;
						iRandom = HelperFunctions.GetRandomNumber(0, m_ControlCenter.m_GameSetup.m_GameSetupDisplayScript.m_Categories[tmpCat].GetUnlockedGameCnt() );
						// Redraws until the game index differs from earlier picks. The indices are
						// compared even though they come from different categories.
						if( arrRandomGame[0] == iRandom || arrRandomGame[1] == iRandom )
						{
							bIsComparedCorrect = false;							
						}
						checkcount++;
						// Gives up after 10000 draws and returns, leaving m_iCorrectAnswer and the
						// ident strings unchanged from the previous question.
						if( checkcount > 10000 )
						{
							return;
						}
					}				
					
					arrRandomGame[i] = iRandom;
					
					String strTmpGameIdent = m_ControlCenter.m_GameSetup.m_GameSetupDisplayScript.m_Categories[tmpCat].GetGameIdent( iRandom );
					m_QuestionTextures[i+1] = GetGameIconByIdent( strTmpGameIdent );
					
					tmpCat++;
				}
				
				m_strPlayerAwarenessGameIdent = m_ControlCenter.m_GameSetup.m_GameSetupDisplayScript.m_Categories[iUnlockedGameCat].GetGameRealName( strGameIdent );
				m_strPlayerAwarenessCatIdent = m_ControlCenter.m_GameSetup.m_GameSetupDisplayScript.m_Categories[iUnlockedGameCat].GetCategoryRealName();
				m_iCorrectAnswer = 0;
			}
			break;
			case QST_GAME_FALSE: //whichgamesolvedwrong
			{				
				// Slot 0 again holds a random unlocked game from a random category. All three
				// distractors come from one other category, tmpCat, drawn until it differs.
				int iUnlockedGameCat = HelperFunctions.GetRandomNumber(0,4);
				
				int iUnlockedRandomGame = HelperFunctions.GetRandomNumber( 0, m_ControlCenter.m_GameSetup.m_GameSetupDisplayScript.m_Categories[iUnlockedGameCat].GetUnlockedGameCnt() );
				String strGameIdent = m_ControlCenter.m_GameSetup.m_GameSetupDisplayScript.m_Categories[iUnlockedGameCat].GetGameIdent( iUnlockedRandomGame );
				
				m_QuestionTextures[0] = GetGameIconByIdent( strGameIdent );
				
				int[] arrRandomGame = new int[] { -1, -1, -1 };
				
				int tmpCat = HelperFunctions.GetRandomNumber(0,4);
				
				while( tmpCat == iUnlockedGameCat )
				{
					tmpCat = HelperFunctions.GetRandomNumber(0,4);
				}
								
				for( int i = 0; i < 3; ++i )
				{
					int iRandom = HelperFunctions.GetRandomNumber(0, m_ControlCenter.m_GameSetup.m_GameSetupDisplayScript.m_Categories[tmpCat].GetUnlockedGameCnt() );
					bool bIsComparedCorrect 	= false;
					int checkcount = 0;
					
					// Picks three different unlocked game indices within tmpCat. The same
					// 10000-draw limit ends the method early.
					while( !bIsComparedCorrect )
					{
						bIsComparedCorrect = true;
						iRandom = HelperFunctions.GetRandomNumber(0, m_ControlCenter.m_GameSetup.m_GameSetupDisplayScript.m_Categories[tmpCat].GetUnlockedGameCnt() );
						if( arrRandomGame[0] == iRandom || arrRandomGame[1] == iRandom )
						{
							bIsComparedCorrect = false;							
						}
						checkcount++;
						if( checkcount > 10000 )
						{
							return;
						}
					}
					
					arrRandomGame[i] = iRandom;
					
					String strTmpGameIdent = m_ControlCenter.m_GameSetup.m_GameSetupDisplayScript.m_Categories[tmpCat].GetGameIdent( iRandom );
					m_QuestionTextures[i+1] = GetGameIconByIdent( strTmpGameIdent );					
				}
				
				m_strPlayerAwarenessGameIdent = m_ControlCenter.m_GameSetup.m_GameSetupDisplayScript.m_Categories[iUnlockedGameCat].GetGameRealName( strGameIdent );
				// Unlike the other game cases, the category name stored here is the distractors'
				// category, not the category of the slot 0 game.
				m_strPlayerAwarenessCatIdent = m_ControlCenter.m_GameSetup.m_GameSetupDisplayScript.m_Categories[tmpCat].GetCategoryRealName();
				m_iCorrectAnswer = 0;
			}
			break;
			case QST_LAST_GAME: //whichGameDidILastPlay
			{
				// Slot 0 is the icon of the last game played. If GetGameIconByIdent does not know
				// the ident it returns null, and the question is abandoned before any other state
				// changes.
				String strLastGameSolved = m_ControlCenter.m_ProfileHandler.GetLastGamePlayed();
				m_QuestionTextures[0] = GetGameIconByIdent( strLastGameSolved );
				if( m_QuestionTextures[0] == null )
				{
					return;
				}
				
				int iCategoryOfWrong = -1;
				
				
				string[] arrGameIdent = new string[3];
				// List of category indices not yet used. Each distractor removes its entry, so the
				// three wrong games come from three different categories.
				List<int> tmpList = new List<int>();
				
				for( int i = 0; i < 4; ++i )
				{
					tmpList.Add(i);
				}
				
				for( int i = 0; i < 3; ++i )
				{
					iCategoryOfWrong = HelperFunctions.GetRandomNumber(0,tmpList.Count);
					int iUnlockedRandomGame = HelperFunctions.GetRandomNumber( 0, 3);
					string strGameIdentRAB = "";	
					// Redraws the category and game until the ident differs from the last played
					// game, so no wrong answer repeats the correct one.
					do
					{
						iCategoryOfWrong = HelperFunctions.GetRandomNumber(0,tmpList.Count);
						iUnlockedRandomGame = HelperFunctions.GetRandomNumber( 0, m_ControlCenter.m_GameSetup.m_GameSetupDisplayScript.m_Categories[tmpList[iCategoryOfWrong]].GetUnlockedGameCnt() );
						strGameIdentRAB = m_ControlCenter.m_GameSetup.m_GameSetupDisplayScript.m_Categories[tmpList[iCategoryOfWrong]].GetGameIdent( iUnlockedRandomGame );
					}while( strGameIdentRAB.Equals(strLastGameSolved) );
					
					arrGameIdent[i] = strGameIdentRAB;					
					tmpList.RemoveAt( iCategoryOfWrong );
				}								
				
				m_QuestionTextures[1] = GetGameIconByIdent( arrGameIdent[0] );
				m_QuestionTextures[2] = GetGameIconByIdent( arrGameIdent[1] );
				m_QuestionTextures[3] = GetGameIconByIdent( arrGameIdent[2] );
				
				m_strPlayerAwarenessGameIdent = strLastGameSolved;
				m_strPlayerAwarenessCatIdent = m_ControlCenter.m_GameSetup.m_GameSetupDisplayScript.m_Categories[iCategoryOfWrong].GetCategoryRealName();
				m_iCorrectAnswer = 0;
			}
			break;
			default: //error
			{
				Debug.Log("FillQuestionTextures error: iIndex!");
			}			
			break;
		}
	}
	
	private UnityEngine.Texture GetGameIconByIdent( string strIdent )
	{
		// Maps a game ident to its icon slot. Unknown idents are logged and give null.
		switch( strIdent )
		{
			case "01_logic_rock_paper_scissors": 		return m_TexturesGameIcons[0];
			case "02_logic_form_counting": 				return m_TexturesGameIcons[1];
			case "03_logic_cogwheel_trails": 			return m_TexturesGameIcons[2];
			case "04_logic_evolution_revolution": 		return m_TexturesGameIcons[3];
			case "05_logic_rune_riddle": 				return m_TexturesGameIcons[4];
			case "06_logic_magic_dice": 				return m_TexturesGameIcons[5];
				
			case "01_calc_simple_calc":					return m_TexturesGameIcons[12];
			case "02_calc_nearest_neighbour":			return m_TexturesGameIcons[13];
			case "03_calc_change":						return m_TexturesGameIcons[14];
			case "04_calc_sc_progression":				return m_TexturesGameIcons[15];
			case "05_calc_empty_equations":				return m_TexturesGameIcons[16];
			case "06_calc_number_order":				return m_TexturesGameIcons[17];
			
			case "01_vis_car_race":						return m_TexturesGameIcons[18];
			case "02_vis_multiples":					return m_TexturesGameIcons[19];
			case "03_vis_gents_club":					return m_TexturesGameIcons[20];
			case "04_vis_colordots":					return m_TexturesGameIcons[21];
			case "05_vis_point_of_view":				return m_TexturesGameIcons[22];
			case "06_vis_gordian_knot":					return m_TexturesGameIcons[23];
			
			case "01_mem_unit_tracker":					return m_TexturesGameIcons[6];
			case "02_mem_people_people":				return m_TexturesGameIcons[7];
			case "03_mem_picture_sequence":				return m_TexturesGameIcons[8];
			case "04_mem_catch_me_if_you_can":			return m_TexturesGameIcons[9];
			case "05_mem_way_home":						return m_TexturesGameIcons[10];
			case "06_mem_smallest_tallest":				return m_TexturesGameIcons[11];
			
			default:
			{
				Debug.Log("GetGameIconByIdent error: strIdent:" + strIdent);
				return null;
			}
			
		}		
	}

	/// <summary>
	/// Picture questions whose correct answer sits at position m_iCorrectAnswer in
	/// m_QuestionTextures, which may be any of 0-3.
	/// </summary>
	private bool IsNormalQuestion()
	{
		if( m_iQuestionIndex == QST_JAKET  ||
		   m_iQuestionIndex == QST_BOOKS_CORRECT ||
			m_iQuestionIndex == QST_BOOKS_FALSE ||
			m_iQuestionIndex == QST_LAMP ||
			m_iQuestionIndex == QST_ARMCHAIR ||
			m_iQuestionIndex == QST_TOYBLOCKS_CORRECT ||
			m_iQuestionIndex == QST_TOYBLOCKS_FALSE ||
			m_iQuestionIndex == QST_TOYBALL ||
			m_iQuestionIndex == QST_ROBO_COLOR ||
			m_iQuestionIndex == QST_CAT_STRONGEST ||
		    m_iQuestionIndex == QST_GAMECAT  )
		{
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// Questions answered with a number on the button text instead of an icon.
	/// </summary>
	private bool IsNumberQuestion()
	{
		if( m_iQuestionIndex == QST_BOOKS_CNT  ||
		   m_iQuestionIndex == QST_ROBO_TOY_CNT ||
		   m_iQuestionIndex == QST_COMPLETED_DAILY_TESTS ||
		   m_iQuestionIndex == QST_TROPHY_CNT ||
		   m_iQuestionIndex == QST_BUDDY_CNT )
		{
			return true;
		}
		
		return false;
	}
	
	private bool IsStringQuestion()
	{
		return false;
	}
	
	/// <summary>
	/// Game questions always keep the correct icon in slot 0, so they share the picture layout in
	/// AskQuestion.
	/// </summary>
	private bool IsGameQuestion()
	{
		if( m_iQuestionIndex == QST_GAME_CORRECT ||
		   m_iQuestionIndex == QST_GAME_FALSE ||
		   m_iQuestionIndex == QST_LAST_GAME )
		{
			return true;
		}			
		
		return false;
	}
	
	private bool IsRankQuestion()
	{
		if( m_iQuestionIndex == QST_CURRENT_RANK )
		{
			return true;
		}			
		
		return false;
	}

	public void AskQuestion()
	{			
		// Brings the panel back into view, reversing the offset from Start or Exit.
		m_Root.Translate( -TRANSLATION_DISTANCE, 0, 0 );		
		GameObject objBg = GameObject.Find( STR_WHITESPACE_GAMEWINDOW );
		// Puts the alpha mask into the "_Mask" slot of the game window background's material.
		objBg.renderer.material.SetTexture( STR_MASK, m_AlphaMask );
		if( IsNormalQuestion() || IsGameQuestion() )
		{	
			// Example: the correct index is 2 and the random button is 1. Button 1 shows texture
			// 2, and textures 0, 1 and 3 are shuffled onto buttons 0, 2 and 3.
			int iCorrectAnswerIndex = m_iCorrectAnswer;
			correctAnswerIdOfButton = HelperFunctions.GetRandomNumber( 0, 4 );
			
			m_AnswerButtons[correctAnswerIdOfButton].SetButtonIconTex( m_QuestionTextures[iCorrectAnswerIndex] );
			
			Texture[] arrWrongTexturesShuffled = new Texture[3];
			{
				int j = 0;
				for( int i = 0; i < 4; ++i )
				{					
					if( i != iCorrectAnswerIndex )
					{
						arrWrongTexturesShuffled[j] = m_QuestionTextures[i];
						j++;
					}					
				}
			
				// Shuffling the wrong pictures keeps their order on the buttons from revealing
				// their position in the source array.
				HelperFunctions.ShuffleArray( ref arrWrongTexturesShuffled );
			
				j = 0;
				for( int i = 0; i < 4; ++i )
				{
					if( i != correctAnswerIdOfButton )
					{
						m_AnswerButtons[i].SetButtonIconTex( arrWrongTexturesShuffled[j] );
						++j;
					}					
				}
			}
		}
		else if( IsNumberQuestion() )
		{
			int iCorrectAnswerIndex = m_iCorrectAnswer;
			correctAnswerIdOfButton = HelperFunctions.GetRandomNumber( 0, 4 );
			m_AnswerButtons[correctAnswerIdOfButton].SetButtonText( iCorrectAnswerIndex.ToString() );
			
			int[] arrWrongNumbers = new int[3];			
			
			// For answers above 3, each wrong number is the answer plus or minus a random offset.
			// The sign is chosen by a 0-100 draw compared with 50, and downward offsets are drawn
			// up to the answer itself.
			if( iCorrectAnswerIndex > 3 )
			{
				for( int i = 0; i < 3; ++i )
				{
					int iNumTmp = 0;
					bool bNegativ = false;
					int iRandomPosNeg = HelperFunctions.GetRandomNumber( 0, 100 );
					if( iRandomPosNeg > 50 )
					{
						iNumTmp = HelperFunctions.GetRandomNumber(1, 10);
						// Only the first two wrong numbers are checked for repeats. Unfilled slots
						// hold 0, so the check runs against 0 until they are filled.
						while( iCorrectAnswerIndex+iNumTmp == arrWrongNumbers[0] || iCorrectAnswerIndex+iNumTmp == arrWrongNumbers[1] )
						{
							iNumTmp = HelperFunctions.GetRandomNumber(1, 10);
						}
					}
					else
					{
						iNumTmp = HelperFunctions.GetRandomNumber(1, iCorrectAnswerIndex) * (-1);
						while( iCorrectAnswerIndex+iNumTmp == arrWrongNumbers[0] || iCorrectAnswerIndex+iNumTmp == arrWrongNumbers[1] )
						{
							iNumTmp = HelperFunctions.GetRandomNumber(1, iCorrectAnswerIndex) * (-1);
						}
					}
					
					arrWrongNumbers[i] = iCorrectAnswerIndex + iNumTmp;						
				}	
			}
			else
			{
				// Small answers get fixed neighbors. Answer 0 gives 2, 1 and 0 plus a draw from 3
				// to 5. Answer 2 gives 1, 3 and 2 plus that draw.
				if( iCorrectAnswerIndex == 0 )
				{
					arrWrongNumbers[0] = iCorrectAnswerIndex + 2;	
				}
				else
				{	
					arrWrongNumbers[0] = iCorrectAnswerIndex - 1;	
				}
				
				arrWrongNumbers[1] = iCorrectAnswerIndex + 1;				
				arrWrongNumbers[2] = iCorrectAnswerIndex + HelperFunctions.GetRandomNumber(3, 5);
			}
			
			{
				int j = 0;
				// Fills every button except the correct one with the wrong numbers, in order.
				for( int i = 0; i < 4; ++i )
				{
					if( i != correctAnswerIdOfButton )
					{
						m_AnswerButtons[i].SetButtonText( arrWrongNumbers[j].ToString() );
						++j;
					}					
				}
			}
		}
		else if( IsStringQuestion() )
		{
			
		}
		else if( IsRankQuestion() )
		{
			// Same layout as picture questions. Here the correct rank is always at slot 0.
			int iCorrectAnswerIndex = m_iCorrectAnswer;
			correctAnswerIdOfButton = HelperFunctions.GetRandomNumber( 0, 4 );
			
			m_AnswerButtons[correctAnswerIdOfButton].SetButtonIconTex( m_QuestionTextures[iCorrectAnswerIndex] );
			
			Texture[] arrWrongTexturesShuffled = new Texture[3];
			{
				int j = 0;
				for( int i = 0; i < 4; ++i )
				{					
					if( i != iCorrectAnswerIndex )
					{
						arrWrongTexturesShuffled[j] = m_QuestionTextures[i];
						j++;
					}					
				}

				HelperFunctions.ShuffleArray( ref arrWrongTexturesShuffled );

				j = 0;
				for( int i = 0; i < 4; ++i )
				{
					if( i != correctAnswerIdOfButton )
					{
						m_AnswerButtons[i].SetButtonIconTex( arrWrongTexturesShuffled[j] );
						++j;
					}					
				}
			}
		}
	}
}
