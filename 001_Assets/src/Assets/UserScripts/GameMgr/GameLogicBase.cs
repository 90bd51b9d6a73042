using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Per-game score totals. CalculateTaskScore fills the task fields and RetrieveGenericHighscore
/// derives iTotalScore from them.
/// </summary>
public struct bg_ScoreData
{
	public int iCorrectTaskPoints, iTimeBonus, iFailedTaskPenalty;
	public int iTotalScore, iHighscore, iNextGoalHighscore;
    public int iCorrectTasks, iFailedTasks;
	public float fTimeUsed;
}


/// <summary>
/// base class to be inherited by game logic
/// this class carries the standard stuff of a game, such as score mgmt.
/// game termination etc.
/// </summary>
public abstract class GameLogicBase: CBGInterface
{
	/// <summary>
	/// Share of the task's maximum points kept at m_fCurveBegin. The bonus falls from 100% at 0 s
	/// to 95% at the curve start, then linearly to 0 at m_fCurveDuration.
	/// </summary>
	protected const float	TRESHOLD_HIGH   = 0.95f;
	protected const float	TRESHOLD_LOW    = 0.01f;
	
	protected string	m_strLanguage;
	protected bool		m_bJapFont;
	
	private bg_ScoreData m_ScoreData;
	protected float		m_fScoreMultiplier;

	private bool m_bTimeBonus = true;

	// defines where the timebonus calculation begins/ends
	protected float m_fCurveBegin = 1.0f;
	/// <summary>
	/// StartTimer replaces this with the timer duration whenever that is positive. The time bonus
	/// then reaches zero exactly when the timer runs out.
	/// </summary>
	protected float m_fCurveDuration = 10.0f;
 
	// defines how many points can a task give
	private int[]	m_iScoreValues = { 25, 50, 60, 70, 80, 90 };

	private float m_fCurveParam;
	
	[System.NonSerialized]
	public Texture m_AlphaTex;

    public float m_fFadeOutTime = 0.5f;

    public float m_fRwDisplayTime = 1.0f;

	public GameObject m_RootObj;
	public GameObject m_MouseScriptObj;
 
	protected string m_strGameIdent;
	protected GameObject m_GameWindow;
	protected GameMgr m_GameMgr;

	private bool m_bExitGame;
	private bool m_bDisplayScore;
    private bool m_bNextFrameNewChallenge;
    private bool m_bWaitOnChallengeCompleted;
    private bool m_bFadingOut;

    protected float m_fChallengeCompletedDisplayTime;
    protected float m_fChallengeTime;
    /// <summary>
    /// Used as an index into the six-entry score table, so it must stay within 0..5.
    /// AdjustDifficulty keeps it within 1..5, but SetDifficulty stores any value.
    /// </summary>
    protected int   m_iDifficulty = 2;

    /// <summary>
    /// Counts successes since the last difficulty raise or the last failure.
    /// </summary>
    public int m_iGameSuccesses;

	private MouseScript m_MouseScript;

    private bool m_bNewChallenge = true;
    protected bool m_bDefaultScoreCalculation = true; // use default score calculation

   // at the game's beginning the maximum difficulty area is initialized with its start value
   // it is updated later with the actual highest difficulty area value
   // used for determining the number of success needed for raising the difficulty
   public int m_iHighestDA = 2;
	
	//Timer related	variables
	public float m_fTimerStartValue;
	public float m_fTimerValue;
	private bool m_bTimerInitialized=false; // is timer already initialized?
	public bool m_bTimerDisp = false;

	// flag indicating whether the timer gets initialized and started by derived game logic routines
	// or by GameMgr/GameLogicBase right in the StartGame() or by following NextChallenge() calls
	public bool m_bTimerDefaultStartUp = true;

	// flag which is set by game logic indicating completion of the challenge
	// method ChallengeCompleted() called by the game logic must be triggered before the challenge is
	// completed. this status is used by some games that don't complete the challenge immediately
	// after it was originally triggered by ChallengeCompleted() (e.g. Stroop)
	// if it is desirable to get challenge completion immediate after triggering by ChallengeCompleted()
	// just set this flag to false if it is true in a game-specific routine 
	// (e.g. StroopGameLogic - IsCompleted in UpdateBase())
	private bool m_bIsCompleted = false;		// Challenge Complete?
	// this stroop stats are used for stroop game only
	private int m_iStroopCorrect = 0;		// Number of User Strooop Corrects
	private int m_iStroopTotal = 0;			// Number of Strooop Challenges in Round
	
	/// <summary>
	/// Fixed culture, so gameplay parameters always parse with '.' as the decimal separator,
	/// whatever the device locale.
	/// </summary>
	protected CultureInfo m_CultureInfo = new CultureInfo("en-AU");

	/// <summary>
	/// Replaced in SetGameIdent by the control center's state.
	/// </summary>
	private WS_STATE m_CurrentGameState = new WS_STATE();
	
	public WS_Timer	m_TimerScript;
	
	// Use this for initialization
	public abstract void PrepareGame();
    public abstract void StartGame();
    public abstract void Pause();
    public abstract void Resume();
    public abstract void NextChallenge();

	/// <summary>
	/// UpdateBase calls this once per completed challenge, when the remaining display time drops to
	/// m_fFadeOutTime. It receives that fade duration.
	/// </summary>
	public virtual void CleanupChallenge(float fFadeoutTime)
	{
		return;
	}

	// stops looping game sounds when done with the challenge => overwrite in specific game
	public virtual void StopLoopingSounds()
	{
		return;
	}

    /// <summary>
    /// Retrieves the score made by the player
    /// </summary>
    /// <param name="score"></param>
    /// <returns>Score made during the challenge</returns>
    public virtual int RetrieveHighscore(ref bg_ScoreData score)
    {
        return RetrieveGenericHighscore(ref score);
    }
	
	// CBGInterface implementation
   public override bool IsGameInterface( )
   {
      return true;
   }

	// the following part is the generic game logic stuff shared by all games
	public bool IsDisplayScore()
	{
		return m_bDisplayScore;
	}

	// called when the game base mb is set active the first time
    public void Start()
    {
        // The countdown starts running now, but m_bFadingOut is set below so no cleanup or
        // fade-out fires before the first ChallengeCompleted.
        m_fChallengeCompletedDisplayTime = m_fRwDisplayTime;

        m_GameWindow = GameObject.Find("a_whitespace_gamewindow");

        if (m_GameWindow != null)
        {
            // Inside the game window, the control center's MouseScript replaces the game's own
            // mouse object. WS_ControlCenter and "Directional light" must then exist, since their
            // lookups are used unchecked.
            Destroy(m_MouseScriptObj);

            GameObject wsControlCenter = GameObject.Find("WS_ControlCenter");
            m_MouseScript = wsControlCenter.GetComponent("MouseScript") as MouseScript;

            Light dirlight = (GameObject.Find("Directional light").GetComponent("Light") as Light);
            if (dirlight)
            {
                dirlight.enabled = false;
            }
        }

        m_bFadingOut = true;
    }
    /// <summary>
    /// The Game window needs an alpha mask (texture) in order to display this properly in 3d
    /// </summary>
    /// <param name="Tex">Window to be displayed</param>
    public void SetAlphaMask(Texture Tex)
    {
        m_GameWindow = GameObject.Find("a_whitespace_gamewindow");

        if (m_GameWindow != null)
        {
            m_GameWindow.renderer.material.SetTexture("_Mask", Tex);
        }
    }

    /// <summary>
    /// Updates the Base values
    /// </summary>
    public void UpdateBase()
    {
        // update challenge timer
        m_fChallengeTime += Time.deltaTime;
		
		// find the next WS_Timer (inserted at insertAfterPass gameplay param)
		if(m_TimerScript == null)
		{
			// Repeats every frame until a WS_Timer appears. With default startup, the timer is
			// started the moment it is found.
			GameObject tempTimerObj = GameObject.Find("WS_Timer");
			
			if(tempTimerObj != null)
            {
				m_TimerScript =  tempTimerObj.GetComponent("WS_Timer") as WS_Timer ;
            }
			
			if(m_bTimerDefaultStartUp  && m_TimerScript!=null)
			{   
				m_bTimerDisp = true;
				StartTimer();
			} 
		}

        // only one cycle?
        // if this flag has been set in the last frame
        if (m_bNextFrameNewChallenge)
        {
            // Consumed here, so each request produces exactly one new challenge.
            m_bNextFrameNewChallenge = false;
            // False once GameMgr has counted the last challenge. From then on only the score
            // display follows.
            if (m_bNewChallenge)
            {
                SetInput(true);
                if (m_MouseScript)
                {
                    m_MouseScript.SetAnswerButtonsActive(true);
                }

                m_fChallengeTime = 0;

                // turn off clock and correct/false icons
                ShowRightWrongTimerClock(false);

                // unblock numpad
                NumpadScript numpadScript = (NumpadScript)m_RootObj.GetComponentInChildren(typeof(NumpadScript));

                if (numpadScript != null)
                    numpadScript.SetBlock(false, -1);



                // The timer starts after NextChallenge and reads timer_duration for the difficulty
                // already adjusted in ChallengeCompleted.
                NextChallenge();
	            if((m_bTimerDefaultStartUp) && m_TimerScript!=null)
								{   
									m_bTimerDisp = true;
									StartTimer();
						  }	
            }
            // Set by MarkForExit(true) on the last challenge. The result screen therefore opens in
            // the frame after the final completion display ends, or right after completion when
            // bWait was false.
            if (m_bDisplayScore)
            {
                m_GameMgr.DisplayScore();
            }
        }
        // Runs until the value is negative and then stays idle. ChallengeCompleted restarts it
        // from m_fRwDisplayTime.
        if (m_fChallengeCompletedDisplayTime >= 0.0f)
        {
            m_fChallengeCompletedDisplayTime -= Time.deltaTime;

            // display time is below FadeOutTime in seconds 
            if (m_fChallengeCompletedDisplayTime <= m_fFadeOutTime && !m_bFadingOut)
                {
                    // initiate cleanup of current challenge
                    CleanupChallenge(m_fFadeOutTime);

                    // initiate fade out of texture
                    m_GameMgr.FadeOutCorrectFalseTex();

                    m_bFadingOut = true;
                }

            // With bWait the next challenge is requested only here, after the full display time.
            // Without bWait it was already requested and is running while the icon is hidden.
            if (m_fChallengeCompletedDisplayTime <= 0.0f && m_bIsCompleted)
            {
                m_bIsCompleted = false;
                if (m_GameMgr)
                {
                    m_GameMgr.DisplayChallengeCompleted(false, false);
                }

                if (m_bWaitOnChallengeCompleted)
                {
                    m_bNextFrameNewChallenge = true;
                }
            }
        }
		
        // finish challenge or game?
        if (m_bExitGame)
        {   
            // Exit also destroys the game root, so this is the last useful frame of the game.
            if (m_TimerScript != null)
                m_TimerScript.FadeTimerOut();
            Exit(true);
        }
     }
    /// <summary>
    ///  Challenge is completed! If you flag bWait, the challenge will be displayed with the correct/false 
    ///  display for a few seconds
    /// </summary>
    /// <param name="correct">Flag, whether the challenge is correct</param>
    /// <param name="bWait">If true displays the correct/false display for a few seconds</param>
    /// <returns>Time used for the challenge</returns>
    public float ChallengeCompleted(bool correct, bool bWait)
    {
      // Order matters. GameMgr receives m_fChallengeTime before CalculateTaskScore resets it, and
      // scoring uses the difficulty the challenge was played at, before AdjustDifficulty changes
      // it.
      ShowAnswers();

      // block numpad
      NumpadScript numpadScript = (NumpadScript)m_RootObj.GetComponentInChildren(typeof(NumpadScript));

      if (numpadScript != null)
			{
            numpadScript.SetBlock(true, -1);				
			}
      // Re-arms the single cleanup/fade-out for this completion in UpdateBase.
      m_bFadingOut = false;
      m_bWaitOnChallengeCompleted = bWait;

      // stop timer, if exists
      if (m_TimerScript != null)
          m_TimerScript.StopTimer();

      // hide it if not default startup
      if ((!m_bTimerDefaultStartUp) && m_bTimerDisp)
      {
          m_bTimerDisp = false;
          if (m_TimerScript != null)
              m_TimerScript.FadeTimerOut();
      }

      m_fTimerStartValue = 0.0f;

      SetInput(false);

      if (m_MouseScript)
      {
          m_MouseScript.SetAnswerButtonsActive(false);
      }

      if (m_GameMgr)
      {
          // Returns false when this was the last challenge. GameMgr has then already switched this
          // logic to score display.
          m_bNewChallenge = m_GameMgr.ChallengeCompleted(m_fChallengeTime, correct); 

          // display either success or failure object
          m_GameMgr.DisplayChallengeCompleted(true, correct);
      }

      m_fChallengeCompletedDisplayTime = m_fRwDisplayTime;
      // UpdateBase clears this and hides the icon once the display time reaches zero.
      m_bIsCompleted = true;

      // flag final termination or continuation of challenge for next frame action
      if (!bWait)
      {
          m_bNextFrameNewChallenge = true;
      }
        
        // default task score calculation
      if (m_bDefaultScoreCalculation==true)
		  CalculateTaskScore(correct);

      AdjustDifficulty(correct);

      return m_fChallengeTime;
    }
    
    /// <summary>
    /// Increments/decrements difficulty of game
    /// </summary>
    /// <param name="correct"></param>
    private void AdjustDifficulty(bool correct)
    {
        // challenge was correct
        if (correct)
        {
            // Successes needed to raise difficulty. Online session: 3. Below the highest area
            // reached: 2, to climb back faster. Otherwise quantity/4 in integer division, at least
            // 3, e.g. 10 → 2 → 3, 12 → 3, 20 → 5.
            int iThreshold = 0;

            // number of successes required to increase difficulty: e.g. 3 or 4.
            // this charges with each round
            // if playing a session, DA is raised always
            if (m_GameMgr.m_ControlCenter.GetState() == WS_STATE.WS_ONLINE_SESSION)
            {
                iThreshold = 3;
            }
            else if (m_iDifficulty < m_iHighestDA)
            {
               iThreshold = 2;
            }
            else
            {
                iThreshold = GetQuantity() / 4; // e.g. 10/4 = 2,5; 12/4 = 3;
                if (iThreshold < 3) // at least 3
                    iThreshold = 3;
                
            }

            // The streak resets after every raise, even when difficulty is already capped at 5.
            m_iGameSuccesses++;
            // upgrade difficulty
            if ((m_iGameSuccesses >= iThreshold))
            {
                if (m_iDifficulty < 5)
                {
                    m_iDifficulty += 1;
                }

                // save the the difficulty the player reached in terms of
                // difficulty areas
                if (m_iDifficulty > m_iHighestDA)
                {
                    m_iHighestDA = m_iDifficulty;
                }

                m_iGameSuccesses = 0;
            }
        }
        // challenge was not correct
        else
        {
            // A failure always clears the streak and lowers difficulty by one, down to a floor of
            // 1.
            m_iGameSuccesses = 0;
            if (m_iDifficulty > 1)
            {
                m_iDifficulty -= 1;
            }

        }
    }
	
	// "Task Score" calculation method
	// if this is not implemented in a game class, a default method will be used -> check ChallengeCompleted in GameLogicBase
	public void CalculateTaskScore(bool bCorrect)
	{		
		
		// Points by difficulty: index 2 gives 60, index 5 gives 90.
		int iMaxTaskPoints = m_iScoreValues[m_iDifficulty];

        // curve definition for challenge time bonus
        string strParam = HelperFunctions.GetGameplayParam(m_strGameIdent, m_iDifficulty, "curve_start");
        // A per-difficulty curve_start overrides the one read in SetGameIdent. An empty parameter
        // keeps the previous value.
        if (strParam != "")
        {
            m_fCurveBegin = (float)Convert.ToDouble(HelperFunctions.GetGameplayParam(m_strGameIdent, m_iDifficulty, "curve_start"), m_CultureInfo);
        }

        // Challenge Time is calculated in UpdateBase() in GameLogicBase, except when games manage the timing and reset it to 0;
        // (possibly complex games in the future), then he have to accumulate the total time in the TaskScore() method
        // this case is flagged by bCumulativeTaskTime = true
		bool bCumulativeTaskTime = false;
		// bCumulativeTaskTime is constant false here, so the cumulative branches below never run
		// in this method.
		if (!bCumulativeTaskTime)
		{
			// Accumulates the time of every task, failed ones included.
			m_ScoreData.fTimeUsed += m_fChallengeTime;
		}

		int iTaskScore = m_iScoreValues[m_iDifficulty];
		int taskScore = 0;
        
		//=====================================//
		//       calculate task points        
		//=====================================//
		if (bCorrect || bCumulativeTaskTime)
		{
			//===========================//
			//	calculate a "time bonus" //
			//===========================//
			if (m_bTimeBonus)
			{
				if (bCumulativeTaskTime)
					iMaxTaskPoints = m_iScoreValues[m_iDifficulty] * m_iStroopCorrect;
			
				// Example at 60 points, curve start 1 s, duration 10 s: 0 s gives 60, 0.5 s gives
				// 58, 1 s gives 57. Then 5.5 s gives 57 − 57/9·4.5 = 28.5 → 28, and 10 s or more
				// gives 0. The bonus is added on top of the 60 task points.
				if (m_fChallengeTime <= m_fCurveBegin)
				//===============================================
				//  0sec <= timeInSec <= fCurveStartTime 
				//===============================================
				{
                    float offset = iMaxTaskPoints - iMaxTaskPoints * TRESHOLD_HIGH;
					float fSlope = offset  / m_fCurveBegin;

                    float fGain = fSlope * m_fChallengeTime;

					taskScore = (int)( iMaxTaskPoints - fGain );
					m_ScoreData.iTimeBonus += taskScore;
				}
				else
				//======================================
				//  fCurveStartTime <= timeInSec 
				//======================================
				{
					float time    = m_fChallengeTime - m_fCurveBegin;		
					
					float fSpanX     = m_fCurveDuration - m_fCurveBegin;
					float fOffset    = iMaxTaskPoints * TRESHOLD_HIGH;
					
					float fScore     = fOffset - fOffset / fSpanX * time;
								if(fScore <= 0) fScore = 0;
					taskScore = (int) fScore;
					m_ScoreData.iTimeBonus += taskScore;
				}
				
			} // end TimeBonus
			
			//==================================//
			//   update task score components   ´
			//==================================//
			if (bCorrect)
			{
				iTaskScore = m_iScoreValues[m_iDifficulty]; //unchanged!
				m_ScoreData.iCorrectTaskPoints += iTaskScore;
				m_ScoreData.iCorrectTasks += 1;
			}
			//=====================================
			//  send score notification
			//=====================================
			GameObject controlCenter = HelperFunctions.GetControlCenterObj();
			
			if (controlCenter)
			{
				// Sent only for correct tasks, and carries just the difficulty.
				controlCenter.SendMessage("DeliverTaskScore", m_iDifficulty);
			}


		} // end correct or cumulativeTaskTime

		//=====================================//
		//       calculate task penalty        
		//=====================================//
		if (!bCorrect)
		{
			// The penalty is always the lowest table value (25), whatever the difficulty.
			m_ScoreData.iFailedTaskPenalty += m_iScoreValues[0];
			m_ScoreData.iFailedTasks += 1;
		}

		
		//========================================//
		// Reset the Timer / Prepare for next task
		//========================================//
		if (!bCumulativeTaskTime)
		{
			m_fChallengeTime = 0;
		}
	} // END CalculateTaskScore()
	
	 
	 
    /// <summary>
    /// Retrieves the generic highscore for the Profile XP increments
    /// </summary>
    /// <param name="scoreData"></param>
    /// <returns>amount of achievements</returns>
    public int RetrieveGenericHighscore(ref bg_ScoreData scoreData)
    {
        // Scales the stored totals in place, so each call multiplies them again. Example:
        // multiplier 14/12 turns 600 points into 700.
        m_ScoreData.iCorrectTaskPoints = (int)(m_ScoreData.iCorrectTaskPoints * m_fScoreMultiplier);
        m_ScoreData.iTimeBonus = (int)(m_ScoreData.iTimeBonus * m_fScoreMultiplier);
        m_ScoreData.iFailedTaskPenalty = (int)(m_ScoreData.iFailedTaskPenalty * m_fScoreMultiplier);

        m_ScoreData.iTotalScore = m_ScoreData.iCorrectTaskPoints + m_ScoreData.iTimeBonus - m_ScoreData.iFailedTaskPenalty;
        // Penalties can exceed points, so the total is floored at zero.
        if (m_ScoreData.iTotalScore < 0) m_ScoreData.iTotalScore = 0;
        scoreData = m_ScoreData;

        return m_ScoreData.iTotalScore;
    }
    /// <summary>
    /// Mark ourselves for exiting
    /// </summary>
    /// <param name="bScoreDisplay">if true, don't exit but display score</param>
    public void MarkForExit(bool bScoreDisplay)
    {
        // false: UpdateBase exits the game on its next run. true: the game stays alive for the
        // result screen, and the timer is hidden and stopped.
        if (bScoreDisplay == false)
        {
            m_bExitGame = true;
        }
        else
        {
            m_bDisplayScore = true;
			if (m_TimerScript != null)
			{
				m_bTimerDisp = false;
				m_TimerScript.FadeTimerOut();
				m_TimerScript.StopTimer();
			}
        }
    }
    /// <summary>
    /// Destroys the current game
    /// </summary>
    public void DestroyGame()
    {
		// m_bTimerDisp is only ever set true while m_TimerScript is non-null, so the timer is
		// reached here only when present.
		if (m_bTimerDisp)
		{
			m_TimerScript.FadeTimerOut();
			SoundManager.StopSound("bg_sfx_19_ui_ticktack");
		}
		
        Destroy(m_RootObj);
    }
    /// <summary>
    /// Exits ths current game.
    /// </summary>
    /// <param name="bRegular">true, touchscreen pressed by user, false, error occurred</param>
    public override void Exit(bool bRegular)
    {	
        // see header
		StopLoopingSounds();

        // Sounds stop before LeaveGame is sent, and the root is destroyed last, after the control
        // center has been told.
        GameObject controlCenter = HelperFunctions.GetControlCenterObj();
        if (controlCenter)
        {
            controlCenter.SendMessage("LeaveGame", bRegular);
        }
        DestroyGame();
    }

	public void KillExit()
	{

		// see header
		StopLoopingSounds();

		GameObject controlCenter = HelperFunctions.GetControlCenterObj();
		if (controlCenter)
		{
			controlCenter.SendMessage("LeaveGameAfterKill");
		}
       // Also closes the result screen, since a kill can come while the score is shown.
       m_GameMgr.GetResultScreenScript().HideScreen();
       DestroyGame();
     
	}

    /// <summary>
    /// Returns the current difficulty of the game
    /// </summary>
    /// <returns>current difficulty of the game</returns>
    public int GetDifficulty()
    {
        return m_iDifficulty;
    }
    /// <summary>
    /// Sets the difficulty of the current game
    /// </summary>
    /// <param name="iDifficulty">Difficulty</param>
    public void SetDifficulty(int iDifficulty, int iHighestDA)
    {
        // Stored as given, without clamping.
        m_iHighestDA = iHighestDA;
        m_iDifficulty = iDifficulty;
    }

    /// <summary>
    /// Sets the name of the game
    /// </summary>
    /// <param name="strIdent">Game name</param>
    public void SetGameIdent(string strIdent)
    {
        m_strGameIdent = strIdent;
        WS_ControlCenter control_center = null;

        // Get Control Center
        GameObject controlCenter = HelperFunctions.GetControlCenterObj();
        if (controlCenter)
        {
            control_center = controlCenter.GetComponent("WS_ControlCenter") as WS_ControlCenter;
            // The state picks the score multiplier below. Without a control center the multiplier
            // stays 0, and every retrieved score becomes 0.
            m_CurrentGameState = control_center.GetState();

            // Challenge or Single Game or Hot Seat
            if (m_CurrentGameState == WS_STATE.WS_ONLINE_SESSION)
            {
                // online: 10 games * 1 points = 10 total; therefore, multiply by 2 to make 20 each
                m_fScoreMultiplier = 2.0f;							
            }
            else
            {
                // casual: 12 games * 1 points = 12 total; therefore, multiply by 1.166... to make 14 each
                // daily: 14 games * 1 points = 14 total; therefore, multiply by 1 to make 14 each
            m_fScoreMultiplier = 14f / m_GameMgr.GetQuantity();
        }
	}


          // curve definition for challenge time bonus
	string strParam = HelperFunctions.GetGameplayParam(m_strGameIdent, 0, "curve_start");
	// Difficulty-0 curve start as the game-wide default. CalculateTaskScore may override it per
	// difficulty.
	if (strParam != "")
	{
		m_fCurveBegin =  (float)Convert.ToDouble(HelperFunctions.GetGameplayParam(m_strGameIdent, 0, "curve_start"),m_CultureInfo );
	}


    }
    /// <summary>
    /// Returns the quantity of challenges for the current game
    /// </summary>
    /// <returns>Quantity of challenges</returns>
    public int GetQuantity()
    {
        return m_GameMgr.GetQuantity();
    }

    /// <summary>
    /// Sets the GameMechanics manager inside the GameLogic, so the game can listen to changes
    /// </summary>
    /// <param name="gm">GameMgr</param>
    public void SetGameMgr(GameMgr gm)
    {
        m_GameMgr = gm;
    }
    /// <summary>
    /// Sets the text for the right answer (diplayed in case of false answer) (Mainly for debugging)
    /// </summary>
    /// <param name="strAnswer">Right Answer</param>
    public void SetRightAnswer(string strAnswer)
    {
        m_GameMgr.SetRightAnswer(strAnswer);
    }
    /// <summary>
    /// Gets the game name
    /// </summary>
    /// <returns>game name</returns>
    public string GetGameIdent()
    {
        return m_strGameIdent;
    }
	/// <summary>
	/// Initializes and starts timer for a challenge
	/// </summary>
	public void StartTimer()
	{

		if(m_TimerScript == null)
		{
        	return;
		}

		m_fTimerStartValue = (float)Convert.ToDouble(HelperFunctions.GetGameplayParam(m_strGameIdent, m_iDifficulty, "timer_duration"), m_CultureInfo);
		m_fTimerValue = m_fTimerStartValue;
		// A zero or negative duration leaves the timer unset and hidden, and m_fCurveDuration
		// unchanged.
		if (m_fTimerValue > 0) // disallow negative or zero duration
		{
			m_TimerScript.SetTimerDuration(m_fTimerValue, this);
			// Fade-in happens only once per game. Later challenges just restart the visible timer.
			if ((m_bTimerDefaultStartUp) && (!m_bTimerInitialized))
			{
				m_bTimerInitialized = true; 
				m_TimerScript.FadeTimerIn();
			}
			m_TimerScript.StartTimer();
			m_bTimerDisp = true;	
		}
		if (m_fTimerStartValue > 0)
			m_fCurveDuration = m_fTimerStartValue;
		// Challenge timing restarts with the timer.
		m_fChallengeTime = 0;
	}

	/// <summary>
	/// Turns the Correct, False displayer visible or invisible.
	/// When visible the stroop-clock icon appears when time exceeds, even though
	/// the challenge was not yet submitted
	/// </summary>
	/// <param name="flag">Shows or hides the TimeOut (Icon_Timeout)</param>
	public void ShowRightWrongTimerClock(bool flag)
	{
		if (m_GameMgr != null && m_GameMgr.m_RightWrongIcon != null)
		{
			// Looks up a child named "Icon_TimeOut" of the right/wrong icon. Missing objects are
			// silently skipped.
			Transform timerClock = m_GameMgr.m_RightWrongIcon.Find("Icon_TimeOut");
			if (timerClock != null)
			{
				timerClock.renderer.enabled = flag;
			}
		}
	}

	/// <summary>
	/// Display Timer f all the games that make use of this functionality
	/// </summary>
	/// <param name="bShow">Flag to show or hide Timer</param>
	public void ShowTimer(bool bShow)
	{
		if( m_TimerScript != null)
		{	
			m_TimerScript.ShowTimer(bShow);
		}
		
	}

	// forwards gui rendering request to all games interested (such as memory game)
	public void OnGUI()
	{
	   // Unity calls OnGUI, possibly several times per frame. Games hook in through OnGameGUI.
	   OnGameGUI();
	}

	// required if overwritten in game logic implementation
	public virtual void OnGameGUI()
	{
	}

	// required if overwritten in game logic implementation
	public virtual void ShowAnswers()
	{

	}
}
