/*
 * Shows the end-of-game result panels for four screens: a single brain game, a brain workout
 * chain, a daily test and an animated rank-up screen. Each screen has a root transform and a mask
 * texture, both indexed by the SCREEN_ constants; showing a screen slides its root left by
 * TRANSLATION_DISTANCE and activates it, and HideScreen slides it back and deactivates it.
 * SetGameMgr must come before ShowScreen, which reads the finished game's score, fills the texts,
 * flags new highscores and trophies, and fires character events. The daily test path can set a
 * pending rank-up that the continue button shows before exiting. Update then steps the rank icon
 * up one rank at a time.
 */
using System;
using UnityEngine;


public class ResultScreenScript : CBGInterface
{
	// Public fields
	// =============
	
	// ----------------
	// General 
	// ----------------
	public Texture[]			m_TrophyTextures;
	/// <summary>
	/// Medal shown for a new highscore; a new trophy replaces it with an entry from
	/// m_TrophyTextures.
	/// </summary>
	public Texture				m_HighscoreTexture;

	/// <summary>
	/// One root per screen, indexed by SCREEN_BRAINGAME through SCREEN_NEWRANK, so it needs at
	/// least four entries.
	/// </summary>
	public Transform[]			m_Root;
	/// <summary>
	/// Mask texture for each screen, indexed the same way as m_Root and applied to the game
	/// window's "_Mask" slot when a screen is shown.
	/// </summary>
	public Texture[]			m_AlphaTex;
	/// <summary>
	/// Indexed directly by the profile's zero-based rank number.
	/// </summary>
	public Texture[]			m_PlayerRankIcons128;
	

	// ----------------
	// Individual
	// ----------------
	
	// InputBox
	// ----------------
	public Transform 			m_EventIconTransform;
	public TextMesh				m_EventText;
	
	// ResultBox
	// ----------------
	public Transform			m_GameIconTransform;
	/// <summary>
	/// Carries the ToolTipScript whose ident switches between the highscore and trophy tooltip when
	/// the event panel is shown.
	/// </summary>
	public Transform			m_SpecialEvent;
	public Transform 			m_CategoryIconTransform;

	public TextMesh				m_CategoryText;
	public TextMesh				m_GameText;

	public TextMesh				m_RightAnswersText;
	public TextMesh				m_WrongAnswersText;
	public TextMesh				m_TimeText;

	public TextMesh				m_RightScoreText;
	public TextMesh				m_WrongScoreText;
	public TextMesh				m_TimeScoreText;
	public TextMesh				m_TotalScoreText;
	
	public TextMesh				m_TitleText;
	public TextMesh				m_BrainFitnessText;
	
	// Unlocking new game mechanisms.
	// ==============================
	public class Unlock
	{
		public string				m_strCat;
		public string				m_strGameIdent;
		/// <summary>
		/// Number of games in the category required before the game becomes available; Start fills
		/// twelve of these with rising thresholds.
		/// </summary>
		public int					m_MinGamesPlayed;
		
		// Constructor
		public Unlock(string cat, string ident, int minGames)
		{
			m_strCat = cat;
			m_strGameIdent = ident;
			m_MinGamesPlayed = minGames;
		}
	}
	
	
	// Private fields
	// ==============

	// General
	const float TRANSLATION_DISTANCE = 100f;
	/// <summary>
	/// Button ident that ButtonRelease reacts to; any other ident is ignored.
	/// </summary>
	const string CONTINUE_BUTTON = "ContinueButton";
	/// <summary>
	/// Each of these names is used both to find the scene object and to fetch the component of the
	/// same name on it.
	/// </summary>
	const string WS_CONTROL_CENTER = "WS_ControlCenter";
	const string WS_PROFILE_HANDLER = "WS_ProfileHandler";
	const string WS_GAMEWINDOW = "a_whitespace_gamewindow";
	/// <summary>
	/// Texture property on the game window material that receives each screen's mask.
	/// </summary>
	const string MASK = "_Mask";
	/// <summary>
	/// Screen indices into m_Root and m_AlphaTex; m_iActiveScreen holds one of them.
	/// </summary>
	const int SCREEN_BRAINGAME = 0;
	const int SCREEN_BRAINWORKOUT = 1;
	const int SCREEN_DAILYTEST = 2;
	const int SCREEN_NEWRANK = 3;
	/// <summary>
	/// Defaults to SCREEN_BRAINGAME, so the HideScreen call in Start moves and hides the brain game
	/// root.
	/// </summary>
	int m_iActiveScreen;
	/// <summary>
	/// Starts true so that the first HideScreen, in Start, actually runs; later calls return early
	/// until a screen is shown again.
	/// </summary>
	bool m_bScreenVisible = true;
	const int MAX_SCORE = 2500;
	/// <summary>
	/// A score of at least 1000, 1500 or 2000 earns trophy level 1, 2 or 3, which selects
	/// m_TrophyTextures[level - 1].
	/// </summary>
	const int TROPHY_GAMESCORE_BRONZE = 1000;
	const int TROPHY_GAMESCORE_SILVER = 1500;
	const int TROPHY_GAMESCORE_GOLD = 2000;
	WS_ControlCenter	m_ControlCenterScript;
	GameMgr				m_GameMgr;
	WS_ProfileHandler	m_ProfileHandler;
		
	// InputBox
	// --------
	public AnimRotation m_InputBoxRotationScript;
	public AnimScaling m_InputBoxEventScaleIn;
	public AnimScaling m_InputBoxEventScaleOut;
	bool m_EventAnimationHasBeenPlayed;
	
	// ResultBox
	// ---------
	// Fading
	public AnimFading m_ResultBoxRightFading;
	public AnimFading m_ResultBoxWrongFading;
	public AnimFading m_ResultBoxTimeFading;
	public AnimFading m_ResultBoxTotalFading;
	// Scaling
	public AnimScaling m_ResultBoxRightScaleIn;
	public AnimScaling m_ResultBoxWrongScaleIn;
	public AnimScaling m_ResultBoxTimeScaleIn;
	public AnimScaling m_ResultBoxTotalScaleIn;
	// Translation
	public AnimPosition m_ResultBoxRightTranslation;
	public AnimPosition m_ResultBoxWrongTranslation;
	public AnimPosition m_ResultBoxTimeTranslation;
	public AnimPosition m_ResultBoxTotalTranslation;
	
	// Result Screen BrainWorkout - Game data
	// ---------------------
	public TextMesh							m_BwTitle;
	
	public TextMesh[]						m_BwGameName;
	public TextMesh[]						m_BwScore;
	public GameObject[]						m_BwGameIcons;
	public GameObject[]						m_BwHighscoreStars;
	// BW Score Display
	public AnimScaling[]					m_BwScaleOutHighscore;
	public AnimScaling[]					m_BwScaleInHighscore;
	public AnimRotation[]					m_BwHighscoreIdleRotation;
	
	// BW Game Display
	public AnimFading[]						m_BwFadeOutScore;
	public AnimScaling[]					m_BwScaleInScore;
	
	public AnimPosition[]					m_BwTransformInGames;

	// Result Screen DailyTest - Game data
	// -----------------------
	public TextMesh							m_DtTitle;
	
	public TextMesh							m_DtScoreTotal;
	public TextMesh[]						m_DtGameName;
	public TextMesh[]						m_DtScore;
	public GameObject[]						m_DtGameIcons;
	public GameObject[]						m_DtHighscoreStars;
	
	// DT Score Header
	public AnimScaling						m_DtScaleInScoreTotal;
	public AnimPosition						m_DtTransformInGameTotal;
	public AnimFading						m_DtFadeInLineTotal;
	
	// DT Score Display
	public AnimScaling[]					m_DtScaleOutHighscore;
	public AnimScaling[]					m_DtScaleInHighscore;
	public AnimRotation[]					m_DtHighscoreIdleRotation;
	
	// DT Game Display
	public AnimFading[]						m_DtFadeOutScore;
	public AnimScaling[]					m_DtScaleInScore;
	
	public AnimPosition[]					m_DtTransformInGames;	
	
	// NewRank
	// -------	
	bool	 								m_IsNewRankAchieved;
	int	 								m_iOldRank;
	/// <summary>
	/// 0 waits before the next rank step, 1 waits for the start rotation to finish, and 2 means the
	/// final rank is shown and stepping has stopped.
	/// </summary>
	int		 							m_RankIconSwitchAnimationState;	
	
	public TextMesh						m_NrTitle;
	public TextMesh						m_NrMessage;
	public TextMesh						m_NrRankName;
	public TextMesh						m_NrRankNumber;
	public GameObject					m_NrRankIcon;
	
	public AnimFading					m_NrFadeInIcon;
	public AnimFading					m_NrFadeInText;
	public AnimFading					m_NrFadeOutText;
	
	public AnimRotation					m_NrRotateChangeIconStart;
	public AnimRotation					m_NrRotateChangeIconEnd;
	
	public AnimScaling					m_NrPulsateMessage;
	public AnimScaling					m_NrScaleInIcon;
	public AnimScaling					m_NrScaleInText;
	
	/// <summary>
	/// Pause in seconds before the next rank step; it is reset to 0.5 after each step.
	/// </summary>
	float								m_fNewRankTimer;
	/// <summary>
	/// Starts at the old rank and rises by one per animation cycle until it equals the profile's
	/// rank.
	/// </summary>
	int									m_iCurrentDisplayedRank;	
	
	/// <summary>
	/// Kept blocked during the rank animation and unblocked only when the final rank is reached.
	/// </summary>
	public ButtonScript					m_NewRankButtonOK;
	Unlock[]							 m_UnlockArray;
	
	// Methods
	// =======
	
	// Use this for initialization
	void Start ()
	{		
		// Runs before the lookups below, so it only touches the roots and the animation components
		// already assigned to this object.
		HideScreen();
		
		// Retrieve control center script.
		GameObject controlCenter = GameObject.Find(WS_CONTROL_CENTER);
		// If the object is not found here, Update keeps retrying the lookup each frame.
		if (controlCenter != null)
			m_ControlCenterScript = (WS_ControlCenter)controlCenter.GetComponent(WS_CONTROL_CENTER);

		GameObject profileHandler = GameObject.Find(WS_PROFILE_HANDLER);
		m_ProfileHandler = null;
		if (profileHandler != null)
			m_ProfileHandler = (WS_ProfileHandler)profileHandler.GetComponent(WS_PROFILE_HANDLER);

		// Deactivate "old" root tree at start-up - scene starts with
		// result screen showing, but root tree must be deactivated here
		// because of subsequent results screens to work
		for (int i = 0; i < m_Root.Length; i++)
		{
			// All roots end up inactive, so each later Display or Show call is the only thing that
			// turns a screen on.
			m_Root[i].gameObject.SetActiveRecursively(false);
		}
		
		m_TitleText.text = HelperFunctions.GetLocalization().GetLocalized("hs_game_results", "");
		
		// Fill the unlocking array with unlockable game ident and the minimum amounts of
		// games that should be played in this categgory before the new mechanism is available.
		m_UnlockArray = new Unlock[12];
		// Categories cycle logic, memory, calculations, vision, and the game-count thresholds rise
		// from 1 to 33.
		Unlock current = new Unlock("cat_logic", "05_logic_rune_riddle", 1);
		m_UnlockArray[0] = current;
		current = new Unlock("cat_memory", "06_mem_smallest_tallest", 3);
		m_UnlockArray[1] = current;
		current = new Unlock("cat_calculations", "05_calc_empty_equations", 5);
		m_UnlockArray[2] = current;
		current = new Unlock("cat_vision", "01_vis_car_race", 7);
		m_UnlockArray[3] = current;
		current = new Unlock("cat_logic", "06_logic_magic_dice", 10);
		m_UnlockArray[4] = current;
		current = new Unlock("cat_memory", "04_mem_catch_me_if_you_can", 13);
		m_UnlockArray[5] = current;
		current = new Unlock("cat_calculations", "02_calc_nearest_neighbour", 16);
		m_UnlockArray[6] = current;
		current = new Unlock("cat_vision", "03_vis_gents_club", 19);
		m_UnlockArray[7] = current;
		current = new Unlock("cat_logic", "02_logic_form_counting", 21);
		m_UnlockArray[8] = current;
		current = new Unlock("cat_memory", "01_mem_unit_tracker", 25);
		m_UnlockArray[9] = current;
		current = new Unlock("cat_calculations", "04_calc_sc_progression", 29);
		m_UnlockArray[10] = current;
		current = new Unlock("cat_vision", "06_vis_gordian_knot", 33);
		m_UnlockArray[11] = current;						
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Retrieve control center script for localization strings
		if (m_ControlCenterScript == null)
		{
			// Same lookup as in Start, repeated until it succeeds, because the control center may
			// not exist yet when Start runs.
			GameObject controlCenter = GameObject.Find(WS_CONTROL_CENTER);
			if (controlCenter != null)
				m_ControlCenterScript = (WS_ControlCenter)controlCenter.GetComponent(WS_CONTROL_CENTER);
		}
		
		// New Rank Screen Animation States
		if(m_iActiveScreen == SCREEN_NEWRANK)
		{			
			// Pre-animation state
			if(!m_NrFadeInText.IsAnimating() && m_RankIconSwitchAnimationState == 0)
			{					
				// The timer only counts down once the rank text has finished fading in; until it
				// reaches zero the rest of Update is skipped.
				m_fNewRankTimer -= Time.deltaTime;
				if(m_fNewRankTimer > 0.0f)
					return;

				// The start rotation hides the old icon, and the rank-switching block below waits
				// for it to finish before swapping the icon.
				m_NrRotateChangeIconStart.StartAnimation();
				SoundManager.Play("bg_sfx_17_ui_newhighscore");
				m_NrFadeOutText.StartAnimation();				
				// Moving to state 1 stops this block from running again until the rank has been
				// switched.
				m_RankIconSwitchAnimationState = 1;
				m_fNewRankTimer = 0.5f;
			}
			// Rank-switching state
			if(!m_NrRotateChangeIconStart.IsAnimating() && m_RankIconSwitchAnimationState == 1)
			{
				// For example, an old rank of 2 and a profile rank of 4 give two cycles: 2 to 3
				// returns to state 0, then 3 to 4 reaches state 2.
				m_iCurrentDisplayedRank++;
				SwitchRankIconAndText();
				m_NrFadeInText.StartAnimation();
				m_NrRotateChangeIconEnd.StartAnimation();				
				// Needs m_ProfileHandler from Start; stepping stops exactly when the shown rank
				// reaches the profile rank.
				if(m_iCurrentDisplayedRank == m_ProfileHandler.GetRank())
				{
					// State 2 matches neither block, so the animation stops here and the OK button
					// becomes usable.
					m_RankIconSwitchAnimationState = 2;
					m_NewRankButtonOK.SetBlockTex(false);
				}
				else
				{
					m_RankIconSwitchAnimationState = 0;
				}				
				// Gives the next state-0 pause its length after the new text has faded in.
				m_fNewRankTimer = 0.5f;
			}			
		}		
	}
	
	// Result Screen
	// =============
	
	public int NeededGamesToUnlockNext()
	{
		int gamesNeeded = 0;
		return gamesNeeded;
	}

	void CalculateScoreScreen()
	{
		// SetGameMgr must have been called before ShowScreen, otherwise nothing on the result box
		// is filled.
		if(m_GameMgr == null)
		{
			Debug.Log ("CalculateScoreScreen error: GameMgr!");
			return;
		}
		
		// Remove any profile character bubbles.
		m_ControlCenterScript.m_CharacterManager.CleanUpBubbles("Prof");
				
		// Receive score
		bg_ScoreData ScoreInfo = new bg_ScoreData();
		// The score is filled through the ref parameter of RetrieveScore; all fields below read
		// from this copy.
		m_GameMgr.RetrieveScore(ref ScoreInfo);
		
		// Display new highscore event, depending on score
		GameObject profileHandler = GameObject.Find(WS_PROFILE_HANDLER);
		WS_ProfileHandler profileHandlerScript = null;
		if(profileHandler != null)
		profileHandlerScript = (WS_ProfileHandler)profileHandler.GetComponent(WS_PROFILE_HANDLER);
		
		// The new-score check below reads topscores[0] and topscores[1], so the profile must
		// return at least two top entries for this game.
		if(profileHandlerScript) 
		{
			// look at the top profile score ...
			ScoreData[] topscores = profileHandlerScript.GetTopScores(m_GameMgr.m_strGameIdent);
			
			// ...if a new highscore was reached...
			if((ScoreInfo.iTotalScore == topscores[0].score) && (ScoreInfo.iTotalScore > 0) && (ScoreInfo.iTotalScore != topscores[1].score))
			{
				// display the panel :
				ToolTipScript toolTip = (ToolTipScript)m_SpecialEvent.GetComponent("ToolTipScript");
				
				// New highscore medal.
				m_EventIconTransform.renderer.enabled = true;
				// The highscore medal is the default, and a new trophy below overwrites both the
				// texture and the text.
				m_EventIconTransform.renderer.material.mainTexture = m_HighscoreTexture;
				
				// New highscore text.
				m_EventText.renderer.enabled = true;
				
				m_EventText.text = HelperFunctions.GetLocalization().GetLocalized("result_new_highscore","");
				// The tooltip ident is switched together with the icon so the hover text matches
				// what is shown.
				toolTip.m_strIdent = "result_screen_new_highscore_icon_tooltip";				
				
				// Set up trophy depending on result score.
				int newtrophy = CheckNewTrophy(ScoreInfo.iTotalScore, m_GameMgr.m_strGameIdent);
				// CheckNewTrophy returns 1 to 3 for a newly reached level, or 0 if no new level
				// was reached.
				if(newtrophy > 0)
				{
					m_EventIconTransform.renderer.material.mainTexture = m_TrophyTextures[newtrophy-1];
					m_EventText.text = HelperFunctions.GetLocalization().GetLocalized("result_new_trophy","");
					// The trophy is stored in the profile right away, so a later CheckNewTrophy
					// for this game returns 0 for the same level.
					m_ProfileHandler.setAchievedGameTrophy(m_GameMgr.m_strGameIdent, newtrophy);
					toolTip.m_strIdent = "result_screen_new_trophy_icon_tooltip"; 
				}
				
				// Animate
				m_InputBoxRotationScript.StartAnimation();
				m_InputBoxEventScaleIn.StartAnimation();
			}
			else
			{
				// hide the panel :
				m_EventIconTransform.renderer.enabled = false;
				// Without a highscore, the icon and text renderers are turned off and the input
				// box stays still.
				m_EventText.renderer.enabled = false;
			}

			// Trigger special events.			
			ScoreData[] scores = profileHandlerScript.GetScores(m_GameMgr.m_strGameIdent);
			// A single stored score means this run is the first recorded one for the game; a zero
			// score triggers no event at all.
			if(scores.Length == 1 && ScoreInfo.iTotalScore > 0)
			{
				// First played game, so trigger first event.
				m_ControlCenterScript.TriggerEvent("Chars_ResultFirst");
			}
			else
			{				
				if(ScoreInfo.iTotalScore > 0)
				{
					int eventStep = 0;
					// When a hotseat game is played the result events shouldn't reflect the score of the before played game.
					if(m_ControlCenterScript.GetState() != WS_STATE.WS_HOTSEAT)
					{
						// Compares against the stored best, which already includes this run when
						// it is a new best.
						eventStep = CalculateResultEventStep(topscores[0].score, ScoreInfo.iTotalScore);
					}
					else
					{
						// Integer division buckets the score in steps of 500 and caps it at 3:
						// 1200 gives 2 and 1800 gives 3.
						eventStep = ScoreInfo.iTotalScore / 500;
						if(eventStep > 3) eventStep = 3;
					}


					// Catch out of bounds.
					if(eventStep < 0) 
					{
						// -1 comes from CalculateResultEventStep when the stored best is 0, and
						// then the first-result event is used instead.
						m_ControlCenterScript.TriggerEvent("Chars_ResultFirst");
					}
					else
					{
						// Start, jump and stop run back to back, so only the chosen step of the
						// "Chars_Result" sequence plays.
						m_ControlCenterScript.m_EventMgr.StartSequence("Chars_Result");
						m_ControlCenterScript.m_EventMgr.JumpToStep(eventStep);
						m_ControlCenterScript.m_EventMgr.StopSequence();
					}
				}
			}			
		}
		
		// Set texts
		m_GameText.text = HelperFunctions.GetLocalization().GetLocalized("title", m_GameMgr.m_strGameIdent);
		// The category text uses the category ident itself as the localization key, with an empty
		// second argument.
		m_CategoryText.text = HelperFunctions.GetLocalization().GetLocalized(m_GameMgr.m_strGameCategory, "");
			
		// Set icons
		m_GameIconTransform.renderer.material.mainTexture = m_GameMgr.m_GameIcon;
		
		// Category Icon
		m_CategoryIconTransform.renderer.material.mainTexture = m_GameMgr.m_CategoryIconDisplay.renderer.material.mainTexture;
		m_CategoryIconTransform.renderer.material.mainTexture = m_GameMgr.m_CatIconColor;
		
		// TimeScore
		int minutes=(int)(ScoreInfo.fTimeUsed / 60);
		// The cast binds before %, so 125.7 seconds gives 125 % 60 = 5 seconds and 2 minutes,
		// shown as "02:05".
		int seconds=(int)ScoreInfo.fTimeUsed % 60;

		// In the custom format "00:", the colon is copied literally, so 2 becomes "02:".
		string timeUsed = minutes.ToString("00:");
		timeUsed += seconds.ToString("00");
				
		m_TimeText.text = timeUsed;
		m_TimeScoreText.text = Convert.ToString(ScoreInfo.iTimeBonus);
		
		// Tasks score
		m_RightAnswersText.text = Convert.ToString(ScoreInfo.iCorrectTasks);
		m_RightScoreText.text = Convert.ToString(ScoreInfo.iCorrectTaskPoints);
		m_WrongAnswersText.text = Convert.ToString(ScoreInfo.iFailedTasks);
		m_WrongScoreText.text = Convert.ToString(ScoreInfo.iFailedTaskPenalty);
		
		// Set total score
		m_TotalScoreText.text = Convert.ToString(ScoreInfo.iTotalScore);
		
		// Increment number of exercises.
		if((m_ControlCenterScript.GetState() == WS_STATE.WS_SINGLE_GAME) || (m_ControlCenterScript.GetState() == WS_STATE.WS_BRAIN_WORKOUT))
		{
			// Only single games and brain workouts count as exercises; other states, such as
			// hotseat or the daily test, do not.
			m_ProfileHandler.IncExercisesPlayed();
		}
	}
	
	/// <summary>
	/// Maps the current score to a result event step from 0 to 3 relative to the best score, or -1
	/// when there is no best yet.
	/// </summary>
	int CalculateResultEventStep(float fHighestScore, float fCurrentScore)
	{	
		// A best of 0 would make the percentage bands meaningless, so it is reported as -1.
		if(fHighestScore == 0) return -1;
		
		// Scores under 250 always get the lowest step, whatever the best is.
		if(fCurrentScore < 250.0f) return 0;
		if(fCurrentScore > fHighestScore) return 3;
		// With a best of 1000, a score from 710 to 1000 returns 2.
		if(fCurrentScore <= fHighestScore && fCurrentScore >= fHighestScore / 100.0f * 71.0f) return 2;
		// With a best of 1000, a score from 410 to 700 returns 1; 705 matches neither band and
		// falls through to 0.
		if(fCurrentScore <= fHighestScore / 100.0f * 70.0f && fCurrentScore >= fHighestScore / 100.0f * 41.0f) return 1;
		
		return 0;
	}
	
	/// <summary>
	/// True only when the score equals the stored best, is positive, and differs from the
	/// second-best entry, so tying an earlier best does not count.
	/// </summary>
	bool IsNewHighscore(int scoreToCheck, string gameIdent)
	{
		ScoreData[] topscores = m_ProfileHandler.GetTopScores(gameIdent);
		
		// check if a new highscore was reached...
		if((scoreToCheck == topscores[0].score) && (scoreToCheck > 0) && (scoreToCheck != topscores[1].score))
		{
			return true;
		}
		return false;
	}
	
	int CheckNewTrophy(int scoreToCheck, string gameIdent)
	{
		// The highest level not yet held wins: a score of 1600 with bronze held gives 2, but with
		// silver already held it gives 0.
		if(scoreToCheck >= TROPHY_GAMESCORE_GOLD && m_ProfileHandler.getAchievedGameTrophy(gameIdent) < 3)
		{
			return 3;
		}
		else if(scoreToCheck >= TROPHY_GAMESCORE_SILVER && m_ProfileHandler.getAchievedGameTrophy(gameIdent) < 2)
		{
			return 2;
		}
		else if(scoreToCheck >= TROPHY_GAMESCORE_BRONZE && m_ProfileHandler.getAchievedGameTrophy(gameIdent) < 1)
		{
			return 1;
		}
		return 0;
	}
	
	/// <summary>
	/// Also called from ButtonRelease after the continue button; control passes to the game logic
	/// when a game manager is set, otherwise to the control center.
	/// </summary>
	public override void Exit(bool bRegular)
	{
		HideScreen();
	
		// Stop rotation animation here too!
		m_InputBoxRotationScript.StopAnimation();

		// Rotate the text of the input box back to the
		// correct state.
		m_EventText.transform.parent.rotation = ((Transform)m_EventText.transform.parent.transform.parent).transform.rotation;
		// Copies the grandparent's rotation and then turns 180 degrees around Y, which resets
		// whatever the input box rotation animation left behind.
		m_EventText.transform.parent.transform.Rotate(0,180,0);
		
		if(m_GameMgr != null)
		{
			m_GameMgr.m_GameLogic.Exit (bRegular);
		}
		else
		{
			m_ControlCenterScript.LeaveGame(bRegular);
		}
	}

	public override void ButtonRelease(string strIdent, string strParam)
	{		
		// The first continue after a daily test with a rank-up opens the rank screen; the next
		// continue exits, because that screen clears the flag.
		if(strIdent == CONTINUE_BUTTON)
		{
			m_ControlCenterScript.m_CharacterManager.CleanUpBubbles("Prof");
			if(m_IsNewRankAchieved)
			{
				DisplayNewRankScreen();
			}
			else
			{
				Exit(true);
			}
		}
	}

	public override void ButtonDown(string strIdent, string strParam)
	{
	}
	
	/// <summary>
	/// Must be called before ShowScreen; CalculateScoreScreen and Exit both depend on it.
	/// </summary>
	public void SetGameMgr(GameMgr gameMgrScript)
	{
		m_GameMgr = gameMgrScript;
	}
	
	void SetNewAlphaTex(Texture t)
	{
		GameObject windowObject = GameObject.Find(WS_GAMEWINDOW);
		// When the window object or the texture is missing, the mask is left unchanged.
		if(windowObject != null && t != null)
		{			
			windowObject.renderer.material.SetTexture(MASK, t);
		}
	}
	
	// Screen functions
	// ================
	public void HideScreen()
	{
		// This guard keeps the root from being moved right twice without a matching move left.
		if(!m_bScreenVisible) return;
		
		m_bScreenVisible = false;

		// Set fast deactivation, because it needs to make screen
		// available for animation at gameend when there is no
		// extra time.
		m_ResultBoxRightTranslation.m_fDuration = 0.001f;
		// These near-zero durations stay on the translation components, so the hide is effectively
		// instant.
		m_ResultBoxWrongTranslation.m_fDuration = 0.001f;
		m_ResultBoxTimeTranslation.m_fDuration = 0.001f;
		m_ResultBoxTotalTranslation.m_fDuration = 0.001f;
					
		// Undoes the leftward move made when the screen was shown, so each show and hide pair
		// leaves the root back where it started.
		m_Root[m_iActiveScreen].Translate(TRANSLATION_DISTANCE,0,0);
		m_Root[m_iActiveScreen].gameObject.SetActiveRecursively(false);
		
	}
	
	public void ShowScreen()
	{		
		// Unlike the other display methods, this one always selects the brain game screen.
		m_bScreenVisible = true;
		m_iActiveScreen = SCREEN_BRAINGAME;
		SetNewAlphaTex(m_AlphaTex[m_iActiveScreen]);
		
		// Activate screen.
		m_Root[m_iActiveScreen].Translate(-TRANSLATION_DISTANCE,0,0);
		// The root is activated before the animations below start, since they only run on active
		// objects.
		m_Root[m_iActiveScreen].gameObject.SetActiveRecursively(true);
		
		// Start score calculation.
		CalculateScoreScreen();
		
		// Animate in.
		// Fading
		m_ResultBoxRightFading.StartAnimation();
		// The four result rows each get a fade, a scale and a move-in, started together.
		m_ResultBoxWrongFading.StartAnimation();
		m_ResultBoxTimeFading.StartAnimation();
		m_ResultBoxTotalFading.StartAnimation();
		
		// Scaling
		m_ResultBoxRightScaleIn.StartAnimation();
		m_ResultBoxWrongScaleIn.StartAnimation();
		m_ResultBoxTimeScaleIn.StartAnimation();
		m_ResultBoxTotalScaleIn.StartAnimation();
		
		// Translation
		m_ResultBoxRightTranslation.StartAnimation();
		m_ResultBoxWrongTranslation.StartAnimation();
		m_ResultBoxTimeTranslation.StartAnimation();
		m_ResultBoxTotalTranslation.StartAnimation();
	}
	
	// Result Screen BrainWorkout - Manipulation routines
	// =======================
	public void DisplayBrainWorkoutResults(GamesChainResults results)
	{		
		// Shows the four games of a workout chain from the results object; the game manager is not
		// used here.
		m_bScreenVisible = true;
		m_iActiveScreen = SCREEN_BRAINWORKOUT;
		SetNewAlphaTex(m_AlphaTex[m_iActiveScreen]);
		
		// Activate screen.
		m_Root[m_iActiveScreen].Translate(-TRANSLATION_DISTANCE,0,0);
		m_Root[m_iActiveScreen].gameObject.SetActiveRecursively(true);
		
		// Fires before the texts are filled, so the character event starts together with the
		// panel.
		m_ControlCenterScript.TriggerEvent("Chars_ResultWorkout");

		// Set title
		m_BwTitle.text = HelperFunctions.GetLocalization().GetLocalized("hs_final_results","");
		
		// Set game IDs, their scores and icons.
		for(int i=0;i<4;i++)
		{
			// The loop always runs four times, matching the fixed size of the arrays in
			// GamesChainResults.
			m_BwGameName[i].text = HelperFunctions.GetLocalization().GetLocalized("title", results.m_GameIdent[i]);
			m_BwScore[i].text = results.m_GameScores[i].ToString();
			m_BwGameIcons[i].renderer.material.mainTexture = results.m_GameIcons[i];
			
			ToolTipScript gameIconToolTip = (ToolTipScript)m_BwGameIcons[i].GetComponent("ToolTipScript");
			gameIconToolTip.m_strIdent = "desc_" + results.m_GameIdent[i];
			
			// Highscore Icons
			ToolTipScript highscoreToolTip = (ToolTipScript)m_BwHighscoreStars[i].GetComponent("ToolTipScript");
			highscoreToolTip.SetActive(false);
			// Expects the profile's top scores to already include these chain scores, since a new
			// best must equal topscores[0].
			if(IsNewHighscore(results.m_GameScores[i], results.m_GameIdent[i]))
			{
				m_BwHighscoreStars[i].renderer.enabled = true;
				m_BwHighscoreStars[i].renderer.material.mainTexture = m_HighscoreTexture;
				highscoreToolTip.SetActive(true);
				highscoreToolTip.m_strIdent = "result_screen_new_highscore_icon_tooltip";
				
				// Check trophies.
				int newTrophy = m_ProfileHandler.getAchievedGameTrophy(results.m_GameIdent[i]);
				// A trophy counts as new only when the profile's current level is higher than the
				// level saved in the results before the chain.
				if(newTrophy > results.m_oldTrophyStatus[i])
				{
					m_BwHighscoreStars[i].renderer.material.mainTexture = m_TrophyTextures[newTrophy-1];
					highscoreToolTip.m_strIdent = "result_screen_new_trophy_icon_tooltip";
				}
			}
			else
			{
				m_BwHighscoreStars[i].renderer.enabled = false;
			}
			
			// Plays one pop sound per game row as its animations start.
			SoundManager.Play("bg_sfx_16_ui_popout");
			m_BwTransformInGames[i].StartAnimation();
			m_BwScaleInScore[i].StartAnimation();
		}
	}
	
	// Result Screen DailyTest - Manipulation routines
	// =======================
	public void DisplayDailyTestResults(GamesChainResults results, int oldPlayerRank)
	{
		// Same layout as the workout screen, plus a total of the four scores, the daily test
		// bookkeeping and the rank check.
		m_bScreenVisible = true;
		m_iActiveScreen = SCREEN_DAILYTEST;
		SetNewAlphaTex(m_AlphaTex[m_iActiveScreen]);
		
		// Activate screen.
		m_Root[m_iActiveScreen].Translate(-TRANSLATION_DISTANCE,0,0);
		m_Root[m_iActiveScreen].gameObject.SetActiveRecursively(true);
		
		// Set train brain effectiveness.
		m_BrainFitnessText.text = HelperFunctions.GetLocalization().GetLocalized("pss_brain_develop","");
		
		// Get test number.
		int testNo = m_ProfileHandler.GetDailyTestsPlayed();
		
		// Set title
		m_DtTitle.text = HelperFunctions.GetLocalization().GetLocalized("hs_final_results","");

		// Set game IDs, their scores and icons.
		for(int i=0;i<4;i++)
		{
			m_DtGameName[i].text = HelperFunctions.GetLocalization().GetLocalized("title", results.m_GameIdent[i]);
			m_DtScore[i].text = results.m_GameScores[i].ToString();
			m_DtGameIcons[i].renderer.material.mainTexture = results.m_GameIcons[i];
			
			ToolTipScript gameIconToolTip = (ToolTipScript)m_DtGameIcons[i].GetComponent("ToolTipScript");
			gameIconToolTip.m_strIdent = "desc_" + results.m_GameIdent[i];
			
			// Highscore Icons
			ToolTipScript highscoreToolTip = (ToolTipScript)m_DtHighscoreStars[i].GetComponent("ToolTipScript");
			highscoreToolTip.SetActive(false);
			if(IsNewHighscore(results.m_GameScores[i], results.m_GameIdent[i]))
			{
				m_DtHighscoreStars[i].renderer.enabled = true;
				m_DtHighscoreStars[i].renderer.material.mainTexture = m_HighscoreTexture;
				highscoreToolTip.SetActive(true);
				highscoreToolTip.m_strIdent = "result_screen_new_highscore_icon_tooltip";
				
				// Check trophies.
				int newTrophy = m_ProfileHandler.getAchievedGameTrophy(results.m_GameIdent[i]);
				// Same trophy comparison as the workout screen, against the levels saved before
				// the test.
				if(newTrophy > results.m_oldTrophyStatus[i])
				{
					m_DtHighscoreStars[i].renderer.material.mainTexture = m_TrophyTextures[newTrophy-1];
					highscoreToolTip.m_strIdent = "result_screen_new_trophy_icon_tooltip";
				}
			}
			else
			{
				m_DtHighscoreStars[i].renderer.enabled = false;
			}	
			
			m_DtTransformInGames[i].StartAnimation();
			m_DtScaleInScore[i].StartAnimation();						
						
		}
		// Set total score.
		m_DtScoreTotal.text = (results.m_GameScores[0]+results.m_GameScores[1]+results.m_GameScores[2]+results.m_GameScores[3]).ToString();		
		// The total is the plain sum of the four scores, for example 800 + 1200 + 950 + 600 =
		// 3550.
		m_DtScaleInScoreTotal.StartAnimation();
		m_DtTransformInGameTotal.StartAnimation();
		m_DtFadeInLineTotal.StartAnimation();
		
		// Update daily test counter and score.
		m_ProfileHandler.SetDailyPlayed();
		// Marks the daily test as played, then stores the daily test's average score in the
		// profile; the rank check below reads the profile afterwards.
		m_ProfileHandler.SetDaily(m_ControlCenterScript.m_DailyTest.GetAvgScore());
			
		// Check for new rank.
		
		m_iOldRank = oldPlayerRank;
		// Only a strictly higher rank sets the flag; the rank-up screen then waits for the
		// continue button.
		if(oldPlayerRank < m_ProfileHandler.GetRank())
		{
			m_IsNewRankAchieved = true;
		}
		
		// Statistics are refreshed for the "DAILY" set after the profile has been updated.
		m_ControlCenterScript.m_StatisticsManager.GetStatisticsScript().SetStatisticScores("DAILY");
	}
	
	public void DisplayNewRankScreen()
	{
		m_bScreenVisible = true;
		// The OK button stays blocked until Update reaches the final rank.
		m_NewRankButtonOK.SetBlockTex(true);
		
		SoundManager.Play("bg_sfx_17_ui_newhighscore");
		// Resets the rank animation to its pause state so Update starts stepping from the old
		// rank.
		m_RankIconSwitchAnimationState = 0;
		m_iActiveScreen = SCREEN_NEWRANK;
		SetNewAlphaTex(m_AlphaTex[m_iActiveScreen]);
		
		// Activate screen.
		m_Root[m_iActiveScreen].Translate(-TRANSLATION_DISTANCE,0,0);
		// The daily test root is moved back and deactivated here, because HideScreen only handles
		// the active screen, which is now the rank screen.
		m_Root[SCREEN_DAILYTEST].Translate(TRANSLATION_DISTANCE,0,0);
		
		m_Root[m_iActiveScreen].gameObject.SetActiveRecursively(true);
		m_Root[SCREEN_DAILYTEST].gameObject.SetActiveRecursively(false);

		// Localize texts.
		m_NrTitle.text = HelperFunctions.GetLocalization().GetLocalized("brain_rank_increased_header_text","");
		m_NrMessage.text = HelperFunctions.GetLocalization().GetLocalized("brain_rank_increased_rank_achieved_text","");
		
		// Set current and last rank and corresponding texture.
		m_NrRankName.text = m_ProfileHandler.m_strPlayerRankNames[m_iOldRank];
		// Ranks are zero-based indices, so an old rank of 2 shows the rank name at index 2 and the
		// number 3.
		m_NrRankNumber.text = HelperFunctions.GetLocalization().GetLocalized("brain_rank_increased_rank_text","") + " " + (m_iOldRank + 1);
		m_NrRankIcon.renderer.material.mainTexture = m_PlayerRankIcons128[m_iOldRank];
		// Update steps this value up from the old rank toward the profile rank.
		m_iCurrentDisplayedRank = m_iOldRank;
				
		m_NrFadeInIcon.StartAnimation();
		m_NrFadeInText.StartAnimation();
		m_NrPulsateMessage.StartAnimation();
		m_NrScaleInIcon.StartAnimation();
		m_NrScaleInText.StartAnimation();
		
		m_IsNewRankAchieved = false;
		// Gives the first pause before Update starts rotating the icon to the next rank.
		m_fNewRankTimer = 0.5f;
	}
	
	// StartAnimation only works when screen is active, but animation should be only triggered when it is switching
	// So both are manipulated by script.	
	private void SwitchRankIconAndText()
	{
		// Reads the names and icons at m_iCurrentDisplayedRank, so both arrays must hold an entry
		// for every rank up to the profile's rank.
		m_NrRankName.text = m_ProfileHandler.m_strPlayerRankNames[m_iCurrentDisplayedRank];
		m_NrRankNumber.text = HelperFunctions.GetLocalization().GetLocalized("brain_rank_increased_rank_text","") + " " + (m_iCurrentDisplayedRank + 1);
		m_NrRankIcon.renderer.material.mainTexture = m_PlayerRankIcons128[m_iCurrentDisplayedRank];		
	}	
}

// Class for Brain-Workout Results
public class GamesChainResults{
	
	/// <summary>
	/// Every array has four slots, one per game in the chain, and the display loops index all four.
	/// </summary>
	public string[] m_GameIdent = new string[4];
	public Texture[] m_GameIcons = new Texture[4];
	public int[] m_GameScores = new int[4];
	/// <summary>
	/// Trophy level of each game before the chain was played, compared with the profile's current
	/// level to detect a new trophy.
	/// </summary>
	public int[] m_oldTrophyStatus = new int[4];	
}
