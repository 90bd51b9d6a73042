/*
 * Runs a mental-arithmetic round. PrepareGame reads five rows of bounds from the gameplay
 * parameters, builds five equations and starts input. Each NextChallenge then shows the verdict on
 * the current equation, scrolls the column and adds one more. NextEquation picks an operation and
 * bounds from the row for m_iDifficulty, and BuildEquation draws operands by rejection,
 * instantiates the m_Equation prefab and wraps it in an Equation. Every Equation climbs the ten
 * shared anchors one step per Scroll call, so list order matches screen order and
 * m_iCurrentEquation indexes the row being answered.
 */
using UnityEngine;
using System.Collections.Generic;
 
using System;

public class simple_calc : GameLogicBase
{
    /// <summary>
    /// Default duration in seconds for one anchor-to-anchor scroll. It also caps the shorter scroll
    /// that NextChallenge uses when a task is answered quickly.
    /// </summary>
    private const float SCROLLTIME_NORMAL = 0.25f;

    // Get from Inspector
    public NumpadScript m_Numpad;

    /// <summary>
    /// Spawn point for every new equation instance; Scroll later moves the instance between entries
    /// of m_EquationAncors.
    /// </summary>
    public Transform m_LowestAncor;
    /// <summary>
    /// Parent transform of every spawned equation.
    /// </summary>
    public Transform m_Root;
    /// <summary>
    /// Prefab cloned once per equation; it needs children named EquationText, ResultText,
    /// EquationPlaceHolder and AnimTransform, which the Equation constructor looks up by name.
    /// </summary>
    public Transform m_Equation;

    /// <summary>
    /// Fades in the row that becomes current; Update waits until this animation is idle before
    /// forcing that row's text to full opacity.
    /// </summary>
    public AnimFading m_AnimFadeIn_Next;
    /// <summary>
    /// Fades in the row after the current one (list index current+1).
    /// </summary>
    public AnimFading m_AnimFadeIn_PreNext;
    /// <summary>
    /// Fades out the row that was just answered.
    /// </summary>
    public AnimFading m_AnimFadeOut_Current;
    /// <summary>
    /// Fades out the row two places before the current one.
    /// </summary>
    public AnimFading m_AnimFadeOut_Previous;
    /// <summary>
    /// Given each newly built equation immediately after it is appended.
    /// </summary>
    public AnimFading m_AnimFadeOut_Others;
    //---------------------

    private List <Equation> m_EquationList = new List <Equation>();
    
    /// <summary>
    /// Index into m_EquationList of the row being answered. It rises by one per built equation up
    /// to 5 and then stays at 5, where dropping the list head keeps it on the right row.
    /// </summary>
    private int m_iCurrentEquation;
    /// <summary>
    /// Finished tasks, reset in PrepareGame and increased once per NextChallenge; compared against
    /// GetQuantity() to end scrolling and hide rows.
    /// </summary>
    private int m_iTaskCounter;
    /// <summary>
    /// When true, BuildEquation scrolls each new row one step at once; it is false during
    /// PrepareGame's initial builds, where all rows scroll together instead.
    /// </summary>
    private bool m_bStartWithScroll;
    /// <summary>
    /// Seconds since the last NextChallenge, summed in Update, then capped and reused as scroll and
    /// fade duration.
    /// </summary>
    private float m_fScrollTimer;
    /// <summary>
    /// Last number typed; set to -9999 after each challenge so a task ending without input shows X.
    /// </summary>
    private int m_iOldInput    = 0;    
    /// <summary>
    /// Answer of the previously built equation; BuildEquation redraws when a new draw would repeat
    /// it.
    /// </summary>
    private int m_iLastResult  = 0;
    
    /// <summary>
    /// Set by the numpad handlers and read by NextChallenge to choose a green or red result.
    /// </summary>
    private bool m_bLastTaskCorrect = false;
   
    

    /// <summary>
    /// Keeps Update idle until PrepareGame has built the first rows.
    /// </summary>
    private bool m_bGo = false;
    /// <summary>
    /// Ten scroll positions shared by every Equation: Scroll moves a row from entry n to entry n+1,
    /// so all ten entries must be assigned.
    /// </summary>
    public Transform[] m_EquationAncors = new Transform[10];

    //------------------------------
    // Equation Settings
    //------------------------------

    private class EquationSettings
    {
        // Operation Settings: 1-Plus,2-Minus,3-Multi,4-Div
        public EquationSettings( int iOperation, int iMinValue, int iMaxValue, int iMaxResult, int iMinPointOperator, int iMaxPointOperator, int iMaxPointResult)
        {
            m_iOperation         = iOperation;
            m_iMinValue          = iMinValue;
            m_iMaxValue          = iMaxValue;
            m_iMaxResult         = iMaxResult;
            m_iMinPointOperator  = iMinPointOperator;
            m_iMaxPointOperator  = iMaxPointOperator;
            m_iMaxPointResult    = iMaxPointResult;
        }
        /// <summary>
        /// One row of bounds: addition and subtraction operands come from MinValue..MaxValue with
        /// answers up to MaxResult, and the Point fields bound multiplication and division the same
        /// way.
        /// </summary>
        public int m_iOperation, m_iMinValue, m_iMaxValue, m_iMaxResult, m_iMinPointOperator, m_iMaxPointOperator, m_iMaxPointResult;
    }
    /// <summary>
    /// Five rows, filled by PrepareGame from parameter sets 1..5; NextEquation uses row
    /// m_iDifficulty-1.
    /// </summary>
    private EquationSettings[] m_DASetting = new EquationSettings[5];


    /// <summary>
    /// Wraps one instantiated equation prefab: its text meshes, the placeholder shown until
    /// answered, its operands and answer, and its step on the shared anchor ladder.
    /// </summary>
    private class Equation
    {
        /// <summary>
        /// Finds the prefab's named children and writes "first op second =", with the operator
        /// symbol localized from strOperation, e.g. "7 op 3 =". It hides the result text, shows the
        /// placeholder and starts at anchor 0.
        /// </summary>
        public Equation( Transform EquationTransform, int iFirstOperand, int iSecondOperand, string strOperation, ref Transform[] Ancors, int iResult)
        {
            m_EquationRoot   = EquationTransform;
            m_EquationText   = (TextMesh) m_EquationRoot.Find( "EquationText").GetComponent( "TextMesh");
            m_EquationResult = (TextMesh) m_EquationRoot.Find( "ResultText").GetComponent( "TextMesh");
            m_EquationPlaceHolder = (Transform)m_EquationRoot.Find( "EquationPlaceHolder");
            m_ScrollScript   = (AnimPosition)m_EquationRoot.Find( "AnimTransform").GetComponent( "AnimPosition");

            string strTotalEquation = "";
            strTotalEquation =  Convert.ToString(iFirstOperand) + " " + HelperFunctions.GetLocalization().GetLocalized(strOperation) + 
                                " " + Convert.ToString(iSecondOperand) + " =";

            m_EquationText.text = strTotalEquation;

            m_EquationResult.renderer.enabled = false;
            m_EquationPlaceHolder.renderer.enabled = true;
            
            m_iScrollPosition         = 0;
            
            // Stores the caller's array reference, so every equation reads the same anchors.
            m_ScrollAncors = Ancors;
            m_iResult = iResult;

            m_iFirstOperand  = iFirstOperand;
            m_iSecondOperand = iSecondOperand;

        }
        /// <summary>
        /// Shows the result text and hides the placeholder. Code 1 paints it green and replaces
        /// strResult with the stored answer, code 2 paints it red with the given text, and any
        /// other code keeps the current colour.
        /// </summary>
        public void SetEquationResult( int iFontColor, string strResult)
        {
            if(iFontColor == 1) // 1 -> Green
                strResult = Convert.ToString(m_iResult);
            
            m_EquationResult.text = strResult;
            m_EquationResult.renderer.enabled = true;
           
            if(iFontColor == 1)
                m_EquationResult.renderer.material.color = new Color(0,1,0);
            else if(iFontColor == 2)
                m_EquationResult.renderer.material.color = new Color(1,0,0);

            m_EquationPlaceHolder.renderer.enabled = false;
        }
        /// <summary>
        /// Moves the row one step, from m_ScrollAncors[n] to [n+1], over fDuration seconds. Once it
        /// reaches position 9, the last of ten anchors, further calls leave it in place.
        /// </summary>
        public void Scroll( float fDuration)
        {
            if(m_iScrollPosition < 9)
            {
                m_ScrollScript.m_StartPos  = m_ScrollAncors[m_iScrollPosition];
                m_iScrollPosition++;
                m_ScrollScript.m_EndPos    = m_ScrollAncors[m_iScrollPosition];
                m_ScrollScript.SetNewDuration(fDuration);
                m_ScrollScript.StartAnimation();
            }
        }

        public TextMesh   m_EquationText;
        public TextMesh   m_EquationResult;
        public Transform  m_EquationPlaceHolder;
        public Transform  m_EquationRoot;
        public Font       m_FontBlack;
        public Font       m_FontGreen;
        public Font       m_FontRed;


        private AnimPosition m_ScrollScript;
        private Transform[]  m_ScrollAncors = new Transform [10];
        private int          m_iScrollPosition;
        public int  m_iResult;
        public int  m_iFirstOperand;
        public int  m_iSecondOperand;
    }
    

    /// <summary>
    /// Runs only after PrepareGame. Adds frame time to m_fScrollTimer, and once the next-row
    /// fade-in is idle raises the current row's text alpha to 1 if it is lower.
    /// </summary>
    void Update()
    {
        if(!m_bGo)
            return;
        m_fScrollTimer += Time.deltaTime;
        if(!m_AnimFadeIn_Next.IsAnimating())
        {
            if(m_EquationList.Count > m_iCurrentEquation && m_iCurrentEquation >= 0 && (m_EquationList[m_iCurrentEquation] != null))
            {
                if(m_EquationList[m_iCurrentEquation].m_EquationText.renderer.material.color.a < 1)
                {
                    Color c = m_EquationList[m_iCurrentEquation].m_EquationText.renderer.material.color;
                    c.a = 1;
                    m_EquationList[m_iCurrentEquation].m_EquationText.renderer.material.color = c;
                }
            }
        }
        // End the game!
        if(m_iTaskCounter >= GetQuantity())
        {
            
            // When GetQuantity() tasks are counted, the current row and the extra rows built after
            // it are hidden, text, result and placeholder alike; this repeats every frame.
            for(int i = (m_iCurrentEquation); i < m_EquationList.Count; i++)
            {
                m_EquationList[i].m_EquationText.renderer.enabled = false;
                m_EquationList[i].m_EquationResult.renderer.enabled = false;
                m_EquationList[i].m_EquationPlaceHolder.renderer.enabled = false;
            }
        }
    }

    /// <summary>
    /// Ends the current task as failed with m_bLastTaskCorrect false, which NextChallenge reads to
    /// show the result in red.
    /// </summary>
    private void NumpadTimeOutHandling()
    {
        m_bLastTaskCorrect = false;
        ChallengeCompleted( false, false);
    }

    /// <summary>
    /// Only an exact match with the current row's answer completes the task; a wrong number is just
    /// kept in m_iOldInput for NextChallenge to display.
    /// </summary>
    private void NumpadInputHandling( int iNumberTyped )
    {
        if(iNumberTyped == m_EquationList[m_iCurrentEquation].m_iResult)
        {
            m_bLastTaskCorrect = true;
            this.ChallengeCompleted(true, false);
        }
        m_iOldInput = iNumberTyped;


    }

    /// <summary>
    /// Loads the settings and builds five rows, scrolling every row one step after each build, so
    /// the first row ends on anchor 5 and the fifth on anchor 1. Then fades in the first two rows,
    /// resets the counters and gives the numpad the first answer.
    /// </summary>
    public override void PrepareGame()
    {
        //----------------------------------------------        
        for(int i = 0; i < 5; i++)
        {
             // Row i holds parameter set i+1, so difficulty d later reads set d.
             m_DASetting[i] = new EquationSettings(
                Convert.ToInt32(HelperFunctions.GetGameplayParam( m_strGameIdent, i+1, "Operation")),
                Convert.ToInt32(HelperFunctions.GetGameplayParam( m_strGameIdent, i+1, "MinValue")),
                Convert.ToInt32(HelperFunctions.GetGameplayParam( m_strGameIdent, i+1, "MaxValue")),
                Convert.ToInt32(HelperFunctions.GetGameplayParam( m_strGameIdent, i+1, "MaxResult")),
                Convert.ToInt32(HelperFunctions.GetGameplayParam( m_strGameIdent, i+1, "MinPointOperator")),
                Convert.ToInt32(HelperFunctions.GetGameplayParam( m_strGameIdent, i+1, "MaxPointOperator")),
                Convert.ToInt32(HelperFunctions.GetGameplayParam( m_strGameIdent, i+1, "MaxPointResult"))
             );
        }
         m_iOldInput = 0;

        //Setup Animations
        m_bStartWithScroll = false;

        // The display time starts at the normal scroll time and later follows the capped scroll
        // timer set in NextChallenge.
        m_fRwDisplayTime = SCROLLTIME_NORMAL;

        for(int i = 0; i < 5; i++)
        {
            NextEquation();
            //Instantly scroll up
            for( int j = 0; j < m_EquationList.Count; j++)
                m_EquationList[j].Scroll(SCROLLTIME_NORMAL);

        }

        //Init to scroll up for second to second
        m_AnimFadeIn_PreNext.AddAnimObj( m_EquationList[1].m_EquationRoot, true);
        m_AnimFadeIn_Next.AddAnimObj( m_EquationList[0].m_EquationRoot, true);
        m_AnimFadeIn_PreNext.StartAnimation();
        m_AnimFadeIn_Next.StartAnimation();

        // The builds above advanced m_iCurrentEquation to 5; resetting it makes the oldest row,
        // now on anchor 5, the first to answer.
        m_iCurrentEquation = 0;

        m_iTaskCounter = 0;

        m_fScrollTimer = 0;
        // From here on each new row climbs to anchor 1 as soon as it is built.
        m_bStartWithScroll = true;
        m_Numpad.SetCorrectResult( m_EquationList[m_iCurrentEquation].m_iResult, 2);
        m_bGo = true;
    }

    public override void StartGame()
    {
    }

    public override void ButtonRelease(string strIdent, string strCallbackParam)
    {
    }

    public override void ButtonDown(string strIdent, string strCallbackParam)
    {
    }
    
    public override void Pause()
    {
    }
    
    public override void Resume()
    {
    }

    

    /// <summary>
    /// Finishes the current task and advances. It writes the verdict into the current row, drops
    /// the oldest row once ten exist, and scrolls the rest unless this was the last task. Then it
    /// builds a new row, sets fades around the new current row and resets the numpad for its
    /// answer.
    /// </summary>
    public override void NextChallenge()
    {
        //Fading in result
        if(m_bLastTaskCorrect)
            m_EquationList[m_iCurrentEquation].SetEquationResult(1, Convert.ToString(m_iOldInput));
        else
        {
            // A wrong answer shows the typed number in red, or X when the input is zero or less;
            // that includes the -9999 left by the previous challenge when nothing was typed.
            if(m_iOldInput <= 0)
                m_EquationList[m_iCurrentEquation].SetEquationResult(2, "X");
            else
                m_EquationList[m_iCurrentEquation].SetEquationResult(2, Convert.ToString(m_iOldInput));
        }

        //Destroying Equations on first scroll
        if(m_EquationList.Count > 9)
        {
            // Reached from the sixth challenge on, when m_iCurrentEquation is already capped at 5.
            // Removing the head is what advances it: the row at index 6 moves to index 5.
            Destroy(m_EquationList[0].m_EquationRoot.gameObject);
            m_EquationList.RemoveAt(0);
        }

        //Next Scroll
        if(m_iTaskCounter < GetQuantity()-1)
        {
            // Scroll time is the time since the last challenge, capped at SCROLLTIME_NORMAL: an
            // answer after 0.1 s scrolls over 0.1 s, one after 3 s over 0.25 s.
            if(m_fScrollTimer >= SCROLLTIME_NORMAL)
                m_fScrollTimer = SCROLLTIME_NORMAL;
            for(int j = 0; j < m_EquationList.Count; j++)
            {
                m_EquationList[j].Scroll(m_fScrollTimer);
            }
            m_fRwDisplayTime = m_fScrollTimer;

        }

        

        // Adds the next row, which climbs to anchor 1; while below the cap it also moves
        // m_iCurrentEquation to the row now on anchor 5.
        NextEquation();
        //Prepare Scrolling
        m_iTaskCounter++;

        // Index current+1 exists because NextEquation has just appended a row.
        if(m_iTaskCounter < GetQuantity()-1)
        {
            m_AnimFadeIn_PreNext.AddAnimObj( m_EquationList[m_iCurrentEquation+1].m_EquationRoot, true);
            m_AnimFadeIn_PreNext.SetNewDuration( m_fScrollTimer);
            m_AnimFadeIn_PreNext.StartAnimation();
        }
        // While tasks remain, the new current row fades in and the answered row fades out; from
        // the third task on, the row two back also fades. All of them use the same capped
        // duration.
        if(m_iTaskCounter < GetQuantity())
        {
            m_AnimFadeIn_Next.AddAnimObj( m_EquationList[m_iCurrentEquation].m_EquationRoot, true);
            m_AnimFadeIn_Next.SetNewDuration( m_fScrollTimer);
            m_AnimFadeIn_Next.StartAnimation();

            m_AnimFadeOut_Current.AddAnimObj( m_EquationList[(m_iCurrentEquation-1)].m_EquationRoot, true);
            m_AnimFadeOut_Current.SetNewDuration( m_fScrollTimer);
            m_AnimFadeOut_Current.StartAnimation();

            //Fade out the Equation which is not at one of the positions
            if(m_iCurrentEquation > 1)
            {
                m_AnimFadeOut_Previous.AddAnimObj( m_EquationList[(m_iCurrentEquation-2)].m_EquationRoot, true);
                m_AnimFadeOut_Previous.SetNewDuration( m_fScrollTimer);
                m_AnimFadeOut_Previous.StartAnimation();
            }
        }

        // Restarts timing for the next answer and clears the verdict; -9999 marks that nothing has
        // been typed yet.
        m_fScrollTimer = 0;
        SetInput(true);
        //Reset Display
        m_Numpad.ResetInput();
        m_Numpad.SetCorrectResult( m_EquationList[m_iCurrentEquation].m_iResult, 2);
        m_bLastTaskCorrect = false;
        m_iOldInput         = -9999;
    }

    

    /// <summary>
    /// Maps m_iDifficulty 1..5 to settings row 0..4 and picks the operation from a draw. 1 is
    /// addition only; 2 and 3 split +/- at 50; 4 splits +, -, * at 33 and 66; 5 splits +, -, *, /
    /// at 25, 50 and 75. Multiplication and division use the Point bounds, and any other difficulty
    /// leaves every value 0.
    /// </summary>
    private void NextEquation()
    {
        int iOperation   = 0;
        int iMinValue    = 0;
        int iMaxValue    = 0;
        int iMaxResult   = 0;

        switch(m_iDifficulty)
        {
            // Easy: +
            case 1:
                iOperation = 1;
                iMinValue  = m_DASetting[0].m_iMinValue;
                iMaxValue  = m_DASetting[0].m_iMaxValue;
                iMaxResult = m_DASetting[0].m_iMaxResult;
                break;

            // Medium: +/-
            case 2:
                int iRandTemp = -1;
                int iRandomOperation = HelperFunctions.GetRandomNumber(1,100);
                if(iRandomOperation > 0 && iRandomOperation <= 50)
                    iRandTemp = 1;
                else if( iRandomOperation > 50)
                    iRandTemp = 2;

                switch(iRandTemp)
                {
                    // +
                    case 1:
                        iOperation = 1;
                        iMinValue  = m_DASetting[1].m_iMinValue;
                        iMaxValue  = m_DASetting[1].m_iMaxValue;
                        iMaxResult = m_DASetting[1].m_iMaxResult;
                        break;
                    // -
                    case 2:
                        iOperation = 2;
                        iMinValue  = m_DASetting[1].m_iMinValue;
                        iMaxValue  = m_DASetting[1].m_iMaxValue;
                        iMaxResult = m_DASetting[1].m_iMaxResult;
                        break;
                }
                
                break;

            // Hard: +/-
            case 3:
                int iRandTemp2 = -1;
                int iRandomOperation2 = HelperFunctions.GetRandomNumber(1,100);
                if(iRandomOperation2 > 0 && iRandomOperation2 <= 50)
                    iRandTemp2 = 1;
                else if( iRandomOperation2 > 50)
                    iRandTemp2 = 2;

                switch(iRandTemp2)
                {
                    // +
                    case 1:
                        iOperation = 1;
                        iMinValue  = m_DASetting[2].m_iMinValue;
                        iMaxValue  = m_DASetting[2].m_iMaxValue;
                        iMaxResult = m_DASetting[2].m_iMaxResult;
                        break;
                    // -
                    case 2:
                        iOperation = 2;
                        iMinValue  = m_DASetting[2].m_iMinValue;
                        iMaxValue  = m_DASetting[2].m_iMaxValue;
                        iMaxResult = m_DASetting[2].m_iMaxResult;
                        break;
                }
                break;

            // Extreme: +/-/*
            case 4:
                int iRandTemp3 = -1;
                int iRandomOperation3 = HelperFunctions.GetRandomNumber(1,100);
                // +
                if(iRandomOperation3 > 0 && iRandomOperation3 <= 33)
                    iRandTemp3 = 1;
                // -
                else if(iRandomOperation3 > 33 && iRandomOperation3 <= 66)
                    iRandTemp3 = 2;
                // *
                else if(iRandomOperation3 > 66)
                    iRandTemp3 = 3;

                switch(iRandTemp3)
                {
                    // +
                    case 1:
                        iOperation = 1;
                        iMinValue  = m_DASetting[3].m_iMinValue;
                        iMaxValue  = m_DASetting[3].m_iMaxValue;
                        iMaxResult = m_DASetting[3].m_iMaxResult;
                        break;
                    // -
                    case 2:
                        iOperation = 2;
                        iMinValue  = m_DASetting[3].m_iMinValue;
                        iMaxValue  = m_DASetting[3].m_iMaxValue;
                        iMaxResult = m_DASetting[3].m_iMaxResult;
                        break;
                    // *
                    case 3:
                        iOperation = 3;
                        iMinValue  = m_DASetting[3].m_iMinPointOperator;
                        iMaxValue  = m_DASetting[3].m_iMaxPointOperator;
                        iMaxResult = m_DASetting[3].m_iMaxPointResult;
                        break;
                }
                break;

            // Demon: +/-/*//
            case 5:
                int iRandTemp4 = -1;
                // This case draws from (1,101), where the other cases use (1,100).
                int iRandomOperation4 = HelperFunctions.GetRandomNumber(1,101);
                // +
                if(iRandomOperation4 > 0 && iRandomOperation4 <= 25)
                    iRandTemp4 = 1;
                // -
                else if(iRandomOperation4 > 25 && iRandomOperation4 <= 50)
                    iRandTemp4 = 2;
                // *
                else if(iRandomOperation4 > 50 && iRandomOperation4 <= 75)
                    iRandTemp4 = 3;
                // /
                else if(iRandomOperation4 > 75)
                    iRandTemp4 = 4;

                switch(iRandTemp4)
                {
                    // +
                    case 1:
                        iOperation = 1;
                        iMinValue  = m_DASetting[4].m_iMinValue;
                        iMaxValue  = m_DASetting[4].m_iMaxValue;
                        iMaxResult = m_DASetting[4].m_iMaxResult;
                        break;
                    // -
                    case 2:
                        iOperation = 2;
                        iMinValue  = m_DASetting[4].m_iMinValue;
                        iMaxValue  = m_DASetting[4].m_iMaxValue;
                        iMaxResult = m_DASetting[4].m_iMaxResult;
                        break;
                    // *
                    case 3:
                        iOperation = 3;
                        iMinValue  = m_DASetting[4].m_iMinPointOperator;
                        iMaxValue  = m_DASetting[4].m_iMaxPointOperator;
                        iMaxResult = m_DASetting[4].m_iMaxPointResult;
                        break;
                    case 4:
                        // Division swaps two Point bounds. Factors are drawn up to MaxPointResult
                        // and their product is capped by MaxPointOperator, because BuildEquation
                        // shows the product as the dividend and one factor as the answer.
                        iOperation = 4;
                        iMinValue  = m_DASetting[4].m_iMinPointOperator;
                        iMaxValue  = m_DASetting[4].m_iMaxPointResult;
                        iMaxResult = m_DASetting[4].m_iMaxPointOperator;
                        break;
                }
                break;
        }

        // Build the equations according to the settings
        BuildEquation(iOperation, iMinValue, iMaxValue, iMaxResult);

       
    }

    /// <summary>
    /// Spawns a prefab at the lowest anchor and redraws operands until every constraint holds. It
    /// then records the answer in m_iLastResult, appends the Equation and advances
    /// m_iCurrentEquation up to 5.
    /// </summary>
    private void BuildEquation(       int  iOperation,
                                      int  iMinValue,
                                      int  iMaxValue,
                                      int  iMaxResult)
    {
        // Instantiate Prefab
        Transform EquationTransform = (Transform) Instantiate( m_Equation, m_LowestAncor.position, m_LowestAncor.rotation);
        EquationTransform.parent = m_Root;

        int iEndCounter     = 0;
        int iRandomResult   = 0;
        int iRandomFirst    = 0;
        int iRandomSecond   = 0;
        bool done           = false;
        
        string strOperation = "";


        if(iOperation < 4)
        {
            do
            {
                
                iRandomResult = -1;
                iRandomFirst  = HelperFunctions.GetRandomNumber(iMinValue,iMaxValue);
                // The two operands are always distinct, so rows such as 5 - 5 or 4 * 4 never
                // appear; the bounds must therefore span at least two values.
                do
                {
                    iRandomSecond = HelperFunctions.GetRandomNumber(iMinValue,iMaxValue);
            
                }while(iRandomSecond == iRandomFirst);  
                done = true;
                if(iOperation == 1)
                {
                    iRandomResult = (iRandomFirst + iRandomSecond);
                    strOperation = "gs_op_add";
                }
                else if(iOperation == 2)
                {
                    // With bounds 1..10, 7 - 3 = 4 passes, while 3 - 7 = -4 is redrawn because
                    // answers must be above zero.
                    iRandomResult = (iRandomFirst - iRandomSecond);
                    strOperation = "gs_op_sub";
                }
                else if(iOperation == 3)
                {
                    iRandomResult = (iRandomFirst * iRandomSecond);
                    strOperation = "gs_op_multi";
                }
                else if(iOperation == 4)
                {
                    iRandomResult = (iRandomFirst / iRandomSecond);
                    if((iRandomFirst % iRandomSecond != 0) || (iRandomSecond > iRandomFirst))
                        done = false;
                    strOperation = "gs_op_div";
                }
                else
                {
                    Debug.Log("BuildEquation error: iOperation!");
                }
                //Could present the same result twice, therefore preventing it
                if(m_iCurrentEquation > 0)
                {
                    // Compares with the last appended row; the check is skipped on the first
                    // PrepareGame build, where m_iCurrentEquation is 0.
                    Equation eq = m_EquationList[(m_EquationList.Count-1)];
                    if(iRandomFirst == eq.m_iFirstOperand)
                        done = false;
                }
                //Security hang prevention
                iEndCounter++;
                // After 10000 rejected draws it logs the last attempt and returns before appending
                // an Equation or changing m_iLastResult.
                if(iEndCounter > 10000)
                {
                    Debug.Log("Sec hang! : done: "+done +" iFirstOperand: "+iRandomFirst+" secodn: " + iRandomSecond+ " operation: " + iOperation+" diff: "+m_iDifficulty + " maxresult: "+ iMaxResult);
                    return;
                }
                
            }while( !(iRandomResult <= iMaxResult && iRandomResult > 0 && done && (iRandomResult != m_iLastResult)));
        }
        else
        {
            // Division is built backwards: two distinct factors are drawn and their product is
            // capped by iMaxResult. The product becomes the dividend and the first factor the
            // answer, so factors 4 and 3 give the row 12 / 3 with answer 4, which always divides
            // evenly.
            do{
                iRandomFirst = HelperFunctions.GetRandomNumber(iMinValue,iMaxValue);
                do
                {
                    iRandomSecond = HelperFunctions.GetRandomNumber(iMinValue,iMaxValue);    
                }while(iRandomSecond == iRandomFirst);  
                iRandomResult = iRandomFirst * iRandomSecond;
                strOperation = "gs_op_div";
            
            }while(iRandomFirst == m_iLastResult || iRandomResult > iMaxResult);
            int iTemp = iRandomFirst;
            iRandomFirst = iRandomResult;
            iRandomResult = iTemp;
        }
        // Remembered so the next build avoids repeating this answer.
        m_iLastResult = iRandomResult;

        // The anchor array goes in by reference and is stored, so every Equation shares
        // m_EquationAncors.
        Equation NewEquation = new Equation(EquationTransform, iRandomFirst, iRandomSecond, strOperation, ref m_EquationAncors, iRandomResult);
        m_EquationList.Add(NewEquation);

        //Set previous equations to grey (ofs are switched off)
        m_AnimFadeOut_Others.AddAnimObj(m_EquationList[(m_EquationList.Count-1)].m_EquationRoot, true);
      
        m_AnimFadeOut_Others.StartAnimation();
        // Last equation, no scollance!
        if(m_iTaskCounter == GetQuantity())
            m_bStartWithScroll = false;

        // After PrepareGame the new row climbs to anchor 1 at once, matching the rows
        // NextChallenge has just scrolled.
        if(m_bStartWithScroll)
            m_EquationList[(m_EquationList.Count-1)].Scroll(SCROLLTIME_NORMAL);

        // Capped at 5; past that point, NextChallenge dropping the list head keeps the index on
        // the correct row.
        if(m_iCurrentEquation <= 4)
        {
            m_iCurrentEquation++;
        }
    }
}
