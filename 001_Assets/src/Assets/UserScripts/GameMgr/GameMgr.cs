using UnityEngine;

/// <summary>
/// Main entry point for starting up a game
/// Must be attached to the Gamemgr prefab
/// </summary>   
public class GameMgr : MonoBehaviour
{
    // State of the manager
    private const float COUNTDOWN = 2f;

    /// <summary>
    /// The game root is shifted by this many units along x when the result screen is shown.
    /// </summary>
    const float TRANSLATION_DISTANCE = 100; // amount of how much to translate the GameObject of the game

    /// <summary>
    /// Localized pattern containing the placeholders [games_solved] and [games_quantity].
    /// </summary>
    private string m_strProgressionDisplayPattern;

    private float m_fTimeTotal;
    private int m_iNumChallenges;
    private int m_iGamesSolved;
    private int m_iGamesFailed;

    /// <summary>
    /// Guards the one-time setup in Update.
    /// </summary>
    private bool m_gGameLoaded;
    private bool m_bGameStarted;
    private bool m_bPaused;

    public WS_ControlCenter m_ControlCenter;
    private GameCountdownScript m_Countdown;
    private ResultScreenScript m_ResultScreenScript;
    public GameLogicBase m_GameLogic;

    private GameObject m_CountdownObj;
    private Transform m_ResultScreenTransform;

    /// <summary>
    /// Game name.
    /// E.g. Balls
    /// </summary>
    public string m_strGameIdent;

    public string m_strGameCategory;

    // the initial difficulty when game is loaded the first time
    private int m_iDifficulty;

    /// <summary>
    /// Quantity of challenges.
    /// State: Reasonable default
    /// </summary>
    public int m_iQuantity = 10;


    #region game_display variables


    /// <summary>
    /// Game title display, which displays the name of the game
    /// </summary>
    public TextMesh m_GameTitleDisplay;

    /// <summary>
	/// Game progression display, which displays the progression of the user in a progession bar (e.g. [=========---])
    /// </summary>
    public TextMesh m_GameProgressionDisplay;

    /// <summary>
    /// Text that will receive the right answer in case of error (Mainly for debugging)
    /// </summary>
    public TextMesh m_RightAnswerText;

    /// <summary>
    /// Icon that displays the game category (visual)
    /// </summary>
    public GameObject m_CategoryIconDisplay;

    /// <summary>
    /// Texture to display the right icon.
    /// State: default icon
    /// </summary>
    public Texture m_CatIconColor;

	/// <summary>
	/// Texture that should be shown in case of success
	/// </summary>
    public Texture m_TexSuccess;

	/// <summary>
	/// Texture that should be shown in case of error
	/// </summary>
    public Texture m_TexFailed;

	/// <summary>
	/// Texture that will receive the game image for each game
	/// </summary>
    public Texture m_GameIcon;

    /// <summary>
    /// Icon that will displace the Correct, False icons.
    /// Must be part of the GameMgr Prefab
    /// </summary>
    public Transform m_RightWrongIcon;

    /// <summary>
    /// Display of the right answer in case of error.
    /// Must be part of the Gamemgr prefab
    /// </summary>
    public Transform m_RightAnswerDisplay;


    public AnimFading m_FadeOutScript;
    public AnimScaling m_ScaleOutScript;

    public AnimFading m_FadeInScript;
    public AnimScaling m_ScaleInScript;


    #endregion

    public ResultScreenScript GetResultScreenScript()
    {
        return m_ResultScreenScript;
    }

    /// <summary>
    /// Gets the control center GameObject script
    /// </summary>
    /// <returns>WS_ControlCenter</returns>
    public WS_ControlCenter GetControlCenter()
    {
        return m_ControlCenter;
    }

    /// <summary>
    /// Gets the game time after the game has finished
    /// </summary>
    /// <returns>Game time after the game has finished</returns>
    public float GetTimeTotal()
    {
        return m_fTimeTotal;
    }

    /// <summary>
    /// Returns the quantity of challenges
    /// </summary>
    /// <returns>Quantity of challenges</returns>
    public int GetQuantity()
    {
        return m_iQuantity;
    }

    /// <summary>
    /// Returns the current difficulty of the game
    /// </summary>
    /// <returns>current difficulty of the game</returns>
    public int GetDifficulty()
    {
        // the current difficulty of the game can be changed within the game logic,
        // e.g. because of too few successes. therefore we have to get it from the
        // game logic instance rather than using the diffiulty thats been set in GameMgr
        return m_GameLogic.GetDifficulty();
    }

    /// <summary>
    /// Returns the maximum reached difficulty of the game in terms of DAs
    /// </summary>
    /// <returns>maximum reached difficulty of the game in terms of DAs</returns>
    public int GetHighestDA()
    {
        return m_GameLogic.m_iHighestDA;
    }

    /// <summary>
    /// Set the difficulty for the current game
    /// </summary>
    /// <param name="iValue">Difficulty</param>
    public void SetDifficulty(int iValue)
    {
        m_iDifficulty = iValue;
    }

    /// <summary>
    /// Returns the number of successes
    /// </summary>
    /// <param name="bSolved"></param>
    /// <returns></returns>
    public int GetSuccesses(bool bSolved)
    {
        if (bSolved)
            return m_iGamesSolved;
        else
            return m_iGamesFailed;
    }

    /// <summary>
    /// Returns true, if the game displays the score
    /// </summary>
    /// <returns>True, if Score is displayed</returns>
    public bool IsHighscoreDisplay()
    {
        return m_GameLogic.IsDisplayScore();
    }

    /// <summary>
    /// Function called after intializing
    /// </summary>
    void Start()
    {
        m_gGameLoaded = false;
        m_bGameStarted = false;

        DisplaySuccess(false);

        if (m_strGameIdent != "")
        {
            // display game title text (name of game)
            string strGameTitle = HelperFunctions.GetLocalization().GetLocalized("title", m_strGameIdent);
            m_GameTitleDisplay.text = "";
            m_GameTitleDisplay.text = strGameTitle;
        }
        else
        {
            Debug.LogError("No Game Ident available");
        }

        // check icons and add animation and scale object
        if (m_FadeOutScript != null)
            m_FadeOutScript.AddAnimObj(m_RightWrongIcon, false);

        if (m_ScaleOutScript != null)
            m_ScaleOutScript.AddAnimObj(m_RightWrongIcon, false);

        if (m_FadeInScript != null)
            m_FadeInScript.AddAnimObj(m_RightWrongIcon, false);

        if (m_ScaleInScript != null)
            m_ScaleInScript.AddAnimObj(m_RightWrongIcon, false);


        // get result screen instance by name
        if (m_ResultScreenTransform == null)
        {
            GameObject resulObj = GameObject.Find("ResultScreenRoot");
            if (resulObj != null)
            {
                m_ResultScreenTransform = (Transform)resulObj.GetComponent("Transform");
                m_ResultScreenScript = m_ResultScreenTransform.GetComponent("ResultScreenScript") as ResultScreenScript;
            }
        }

        if (m_ResultScreenTransform == null)
        {
            GameObject resulObj = GameObject.Find("ResultScreenRoot");
            if (resulObj != null)
            {
                m_ResultScreenTransform = (Transform)resulObj.GetComponent("Transform");
                m_ResultScreenScript = m_ResultScreenTransform.GetComponent("ResultScreenScript") as ResultScreenScript;
            }
            else
                Debug.LogError("FATAL ERROR: result screen not loaded");
        }

        // set the control center
        if (m_ControlCenter == null)
        {
            GameObject obj = HelperFunctions.GetControlCenterObj();
            if (obj != null)
            {
                m_ControlCenter = (WS_ControlCenter)obj.GetComponent("WS_ControlCenter");
            }
            else
                Debug.LogError("FATAL ERROR: control center not found by game mgr");
        }

        // Starts paused. Update does only the one-time load until ResumeGame clears this flag.
        m_bPaused = true;

        // add listener
        GetGameSettings(this);

        // initialize the text for the game progression displayer
        UpdateProgressionDisplay();
    }

    /// <summary>
    /// Update this instance, applied once per frame
    /// </summary>
    void Update()
    {
        // load game for first time
        if (m_GameLogic && !m_gGameLoaded)
        {
            // Order matters. SetGameMgr comes first because SetGameIdent reads the quantity
            // through it, and PrepareGame runs only after difficulty and ident are set.
            m_gGameLoaded = true;

            m_GameLogic.SetGameMgr(this);

            // Start difficulty. With the default-DA state, the stored area is read from the
            // profile. The two tests start at the highest area. Others start one below the stored
            // area when it is above 2, otherwise at 2 (e.g. 4 → 3, 1 → 2). Casual sudoku keeps the
            // value from SetDifficulty.
            int iHighestDa = m_iDifficulty;

            // example: gameplay contains 20 translations of 3 DAs. user starts in 2nd DA.
            // wihtin the game, the DA is adjusted in case of errors/successes, means difficulty
            // can be lower or higher than DA 2. the initial difficulty can be lower than.
            if (m_strGameIdent == "01_casual_sudoku")
            {
                // casual sudoku played in sessions only mode,
                // hence it ignores the 'default DA' status
            }
            else
                if (m_ControlCenter.IsDefaultDAState())
                {
                    m_iDifficulty = m_ControlCenter.m_ProfileHandler.GetDifficultyArea(m_strGameIdent);
                    iHighestDa = m_ControlCenter.m_ProfileHandler.GetHighestDA(m_strGameIdent);
                    // there are games where no DA is played, namely the tests.
                    // for those games we have to set a proper values for the DAs
                    if (iHighestDa <= 0)
                    {
                        // No highest area recorded (≤ 0): fall back to the stored area.
                        iHighestDa = m_iDifficulty;
                    }


                    //Make the games one level easier, just for the start (but not for the tests)
                    if ((m_strGameIdent == "06_daily_counting_test") || (m_strGameIdent == "05_daily_word_memorization"))
                    {
                        m_iDifficulty = iHighestDa;
                    }
                    else if (m_iDifficulty > 2)
                        m_iDifficulty--;
                    else // start with DA 2
                        m_iDifficulty = 2;
                }

            Debug.Log("Setting start difficulty to " + m_iDifficulty);

            m_GameLogic.SetDifficulty(m_iDifficulty, iHighestDa);
            m_GameLogic.SetGameIdent(m_strGameIdent);
            m_GameLogic.PrepareGame();
        }

        // was game paused?
        if (m_bPaused)
        {
            // While paused, neither StartGame nor UpdateBase runs, so challenge time and display
            // countdowns freeze.
            return;
        }


        if (!m_bGameStarted)
        {  
            if (m_ControlCenter)
            {
								if(m_strGameCategory.Equals("cat_casual"))
								{
                	m_ControlCenter.TriggerEvent("Chars_CasualGame"); // "loop play & speak Chars_GameTask"
								}
								else
								{
								 m_ControlCenter.TriggerEvent("Chars_Game");
								}
            }

            // StartGame runs in the first unpaused frame. UpdateBase runs only from the following
            // frame on.
            m_GameLogic.SetAlphaMask(m_GameLogic.m_AlphaTex);
            m_GameLogic.StartGame();
            m_bGameStarted = true;
        }
        else
        { 
            m_GameLogic.UpdateBase();
        }
    }

    // Set the text indicating what should have been answered in a challenge
    // (displayed e.g. when challenge was not solved)
    public void SetRightAnswer(string strAnswer)
    {
        if (m_RightAnswerText)
        {
            m_RightAnswerText.text = strAnswer;
        }
    }

    /// <summary>
    /// Displays correct answer
    /// </summary>
    /// <param name="bVisible">visible?</param>
    private void DisplaySuccess(bool bVisible)
    {
        // The fade-in and scale-in animations restart on every call, including when hiding.
        if (m_FadeInScript != null)
            m_FadeInScript.StartAnimation();

        if (m_ScaleInScript != null)
            m_ScaleInScript.StartAnimation();

        if (m_RightWrongIcon)
        {
            m_RightWrongIcon.renderer.enabled = bVisible;
        }

        // second V is for display of right answers
        if (m_RightAnswerDisplay)
        {
            m_RightAnswerDisplay.renderer.enabled = bVisible;
            // m_RightAnswerText must be assigned whenever m_RightAnswerDisplay is.
            m_RightAnswerText.renderer.enabled = bVisible;
        }
        // if we do not display the icons, clear the right answer text
        if (!bVisible)
        {
            SetRightAnswer("");
        }
    }

    /// <summary>
    /// signals that a challenge completed and displays the result
    /// </summary>
    /// <param name="bShow">visible?</param>
    public void DisplayChallengeCompleted(bool bShow, bool bSuccess)
    {
        DisplaySuccess(bShow);

        if (bShow && m_RightWrongIcon != null)
        {
            if (bSuccess)
            {
                m_RightWrongIcon.renderer.material.SetTexture("_MainTex", m_TexSuccess);


                // DisplaySuccess has just enabled the answer display, so it is switched off again
                // for a correct answer.
                if (m_RightAnswerDisplay != null)
                {
                    // right answer should not be displayed
                    m_RightAnswerDisplay.renderer.enabled = false;
                }
            }
            else
            {
                m_RightWrongIcon.renderer.material.SetTexture("_MainTex", m_TexFailed);
            }
        }
    }
    /// <summary>
    /// Fades out Right/False icon
    /// </summary>
    public void FadeOutCorrectFalseTex()
    {
        if (m_FadeOutScript != null)
            m_FadeOutScript.StartAnimation();

        if (m_ScaleOutScript != null)
            m_ScaleOutScript.StartAnimation();

    }

    /// <summary>
    /// signals that a challenge completed and czquires new game if one
    /// </summary>
    /// <param name="fTime">Time needed for completing a challenge</param>
    /// <param name="bCorrect">flag, whether challenge was correct</param>
    /// <returns></returns>
    public bool ChallengeCompleted(float fTime, bool bCorrect)
    {
        bool bNewChallenge = true;

        // Example: with quantity 10, the tenth call returns false and switches the logic to score
        // display instead of exiting.
        m_fTimeTotal += fTime;
        m_iNumChallenges += 1;

        if (bCorrect)
        {
            m_iGamesSolved += 1;
            SoundManager.Play("bg_sfx_13_ui_correctanswer");
        }
        else
        {
            m_iGamesFailed += 1;
            SoundManager.Play("bg_sfx_14_ui_wronganswer");

        }

        // Update Progression display
        UpdateProgressionDisplay();
        // Is there a new game?
        if (m_iNumChallenges >= m_iQuantity)
        {
            bNewChallenge = false;
            m_GameLogic.MarkForExit(true);
            // Input stays blocked for the result screen.
            m_GameLogic.SetInput(false);
        }

        return bNewChallenge;
    }

    /// <summary>
    /// stops challenges
    /// </summary>
    public void StopChallenges()
    {
        m_GameLogic.MarkForExit(false);
    }

    /// <summary>
    /// Shows the score display and relocates the gameplay object.
    /// </summary>
    public void DisplayScore()
    {
        // Show Result Screen
        if (m_ResultScreenScript != null)
        {
            m_ResultScreenScript.SetGameMgr(this);
            m_ResultScreenScript.ShowScreen();
            // Moves the game root by TRANSLATION_DISTANCE along x each time this runs.
            m_GameLogic.m_RootObj.transform.Translate(TRANSLATION_DISTANCE, 0, 0);
        }
    }
    /// <summary>
    /// Updates the progression of the task
	/// m_iNumChallenges will be incremented and displayed: particularly used for task progess and session progress
    /// </summary>
    /// 

    private void UpdateProgressionDisplay()
    {
        // here we update the task progress display
        // (may need a nicer solution), as it does not need any changement when a new
        // challenge is triggered

        UpdateProgressionDisplay(m_iNumChallenges);
    }

	/// <summary>
	/// Updates the progression of the task
	/// m_iNumChallenges will be incremented and displayed: particularly used for task progess and session progress
	/// </summary>
	/// 

	public void UpdateProgressionDisplay(int iNum)
	{
        // text can be in video display or challenge progress bar
		m_iNumChallenges = iNum;
        // This overload also overwrites m_iNumChallenges, which ChallengeCompleted compares
        // against m_iQuantity to detect the last challenge. The pattern is re-read on each call.
        m_strProgressionDisplayPattern = HelperFunctions.GetLocalization().GetLocalized("gs_games_solved");

        // session progression, example [2]s/[5]
        if ((m_ControlCenter != null) && (m_ControlCenter.GetState() == WS_STATE.WS_ONLINE_SESSION))
        {
            // total # of puzzles is unknown: don't show '/' and total number, e.g. 2s/game
            string displayString = m_strProgressionDisplayPattern.Replace("[games_solved] / ", "");  // remove the / delimiter
            displayString = displayString.Replace("[games_quantity]", "" + m_iNumChallenges.ToString()); // just show number of solved games
            
            m_GameProgressionDisplay.text = displayString;
     
        }
        // single game progression
        else
        {
            // Example: 3 of 10 gives "3 / 10" for a pattern "[games_solved] / [games_quantity]".
            string displayString = m_strProgressionDisplayPattern.Replace("[games_solved]", m_iNumChallenges.ToString());
            displayString = displayString.Replace("[games_quantity]", "" + m_iQuantity);
           
            m_GameProgressionDisplay.text = displayString;
        }
	}

    /// <summary>
    /// Leave the game informing the game mgr
    /// </summary>
    public void LeaveGame()
    {
        m_GameLogic.MarkForExit(false);

    }

    /// <summary>
    /// removes all game objects when ControlCenter gets killed
    /// </summary>
    public void KillGame()
    {

        m_GameLogic.KillExit();
        

    }

    // during game start, this listener gets all game settings from the control center
    private void GetGameSettings(GameMgr gameMgrscript)
    {
        // Get Control Center
        GameObject controlCenter = HelperFunctions.GetControlCenterObj();
        if (controlCenter)
        {
            controlCenter.BroadcastMessage("GetGameSettings", gameMgrscript);
        }
    }
    /// <summary>
    /// Retrieves the score through GameLogic and sends it to control
    /// </summary>
    /// <param name="score">Score of the game</param>
    public void RetrieveScore(ref bg_ScoreData score)
    {
        GameObject controlCenter = HelperFunctions.GetControlCenterObj();
        // The control center object is used without a null check, so it must exist here.
        WS_ControlCenter ws_control = (WS_ControlCenter)controlCenter.GetComponent("WS_ControlCenter");
        // RetrieveHighscore also applies the score multiplier to the stored totals.
        int iAchievements = m_GameLogic.RetrieveHighscore(ref score);

        if (ws_control)
        {
            // Single Game
            if (ws_control.GetState() != WS_STATE.WS_ONLINE_CHALLENGE &&
                ws_control.GetState() != WS_STATE.WS_ONLINE_SESSION &&
                ws_control.GetState() != WS_STATE.WS_HOTSEAT)
            {
                // The profile score is stored only outside online challenge, online session and
                // hot seat. Statistics are also skipped for daily tests.
                controlCenter = GameObject.Find("WS_ProfileHandler");
                if (controlCenter)
                {
                    WS_ProfileHandler ws_profilehandler = (WS_ProfileHandler)controlCenter.GetComponent("WS_ProfileHandler");
                    if (ws_profilehandler)
                    {
                        ws_profilehandler.SetScore(m_strGameIdent, iAchievements);

                        // not needed for the daily tests
                        if (ws_control.GetState() != WS_STATE.WS_DAILY_TEST)
                        {
                            // Post statistics
                            ws_control.m_StatisticsManager.GetStatisticsScript().SetStatisticScores(m_strGameIdent);
                        }
                    }
                }
            }

            // Sent in every state, single game or not.
            ws_control.SendMessage("ScoreAvailable", iAchievements);
        }
    }

    /// <summary>
    /// Pauses the game controlled by the Pause Menu in Core
    /// </summary>
    public void PauseGame()
    {
        if (m_GameLogic != null)
            m_GameLogic.Pause();

        // The timer is paused along with the game. m_bPaused also stops UpdateBase.
        if (m_GameLogic.m_TimerScript != null)
            m_GameLogic.m_TimerScript.PauseTimer();
        m_bPaused = true;
    }

    /// <summary>
    /// Resumes the game controlled by the Pause Menu in Core
    /// </summary>
    public void ResumeGame()
    {
        if (m_GameLogic != null)
            m_GameLogic.Resume();

        // Resumes only a displayed timer, so one hidden by completion or score display stays
        // stopped.
        if ((m_GameLogic.m_TimerScript != null) && (m_GameLogic.m_bTimerDisp))
            m_GameLogic.m_TimerScript.ResumeTimer();
        m_bPaused = false;
    }

    /// <summary>
    /// Indicates if the game is paused
    /// </summary>
    /// <returns>paused?</returns>
    public bool IsPaused()
    {
        return m_bPaused;
    }
} // class GameMgr 
