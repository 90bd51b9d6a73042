/*
 * Drives the two-window online challenge result display: a summary window that lists per-game task
 * counts and scores, and a top-5 window that ranks players or groups. Callers fill the windows
 * with SetFirstWindowData and SetData. ShowOC_GUI then brings the summary window in, either at
 * once or after the "Chars_AfterChallenge" event returns through EventFinished. Row animations
 * chain through callbacks: when a row's position animation ends, that row's scale and fade start,
 * and when a scale animation ends, the next row starts. Button releases either rotate between the
 * windows via SwitchWindows, which toggles m_bResultScreenFocus, or tear everything down through
 * ReleaseOC_GUI.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using Neutronds.Common.Profiles.DataProfile.DataHandling;

public class OnlineChallengeScript : CBGInterface
{

    /// <summary>
    /// Position where a window is shown; both ShowOC_GUI paths and SwitchWindows move the active
    /// screen here.
    /// </summary>
    private Vector3 m_InPosition = new Vector3(0,9,2);
    /// <summary>
    /// Position where an inactive screen is parked; ReleaseOC_GUI moves both screens here.
    /// </summary>
    private Vector3 m_OutPosition = new Vector3(0,9,70);

    //Result Screen 
    public Transform m_ResultScreen;
    public Transform m_Top5Screen;
    /// <summary>
    /// Summary rows, moved back to m_ResultScreenAnimationStartPosition before their position
    /// animations replay.
    /// </summary>
    public Transform[] m_ResultChallenges;
    public Transform[] m_Top5ResultLines;
    public Transform m_ResultChallengeType;
    public Transform m_ResultScreenAnimationStartPosition;
    public Transform m_Top5ScreenAnimationStartPosition;
    public Transform[] m_T5ScreenIcon;
    public Transform[] m_ResultScreenGameIcon;
    public Transform[] m_OnlineSessionElements;
    public Transform[] m_OnlineChallengeElements;
    public Transform[] m_T5StarIcon;
    public Transform m_ChallengeIcon;
    public Transform m_iScoreIcon;
    public Transform m_iTaskIcon;
    public Texture[] m_ChallengeIconArray;
    public Texture[] m_ScoreStarIcons;

    // Control the window rotation
    bool m_bResultScreenFocus = true;
    /// <summary>
    /// True when there is a top-5 window to rotate to; when false, StartWindowRotate releases the
    /// GUI instead of rotating.
    /// </summary>
    bool m_bBothWindowsAvaible = false;

    
    //Animation variables
    int m_iAnimationElementIndex = -1;
    /// <summary>
    /// Current row of the top-5 animation chain; -1 means no row has started, and 5 is the player's
    /// own row.
    /// </summary>
    int m_iTop5AnimationElementIndex = -1;
    /// <summary>
    /// Highest filled summary slot index as passed to SetFirstWindowData, not a count: a value of 2
    /// shows slots 0, 1 and 2.
    /// </summary>
    int m_iResultScreenNumGames = 0;
    /// <summary>
    /// Number of ranked entries received in SetData; once the top-5 chain reaches this index, it
    /// jumps to the player's row.
    /// </summary>
    int m_iNumT5Entrys = 0;

    public TextMesh[] m_ResultScreenGameName;
    public TextMesh[] m_ResultScreenNumTasks;
    public TextMesh[] m_ResultScreenScores;
    /// <summary>
    /// Top-5 name labels: indexes 0-4 hold the ranked entries, with index 0 being the winner read
    /// by IsPlayerInWinningGroup and the text tags, and index 5 holds the player's own name.
    /// </summary>
    public TextMesh[] m_T5ScreenName;
    public TextMesh[] m_T5ScreenScore;
    public TextMesh m_PlayerRank;
    public TextMesh m_ResultScreenTitle;
    public TextMesh m_Top5ScreenTitle;
    public TextMesh m_ChallengeName;
    public TextMesh ResultScreenTotalScore;

    /// <summary>
    /// Index 0 is applied while the summary window is shown, index 1 while the top-5 window is
    /// shown.
    /// </summary>
    public Texture[] m_AlphaMasks;
    /// <summary>
    /// Index 1 marks the row whose rank matches the player or the player's group; index 0 is used
    /// for every other row.
    /// </summary>
    public Texture[] ResultLineTexture;
    public Texture[] m_IndivixuallyTex;
    public Texture[] m_AgeTex;
    public Texture[] m_GenderTex;
    public Texture[] m_CountryTex;
    public Texture[] m_ColorTex;
    /// <summary>
    /// Parallel arrays indexed by summary row; SetCallbackScripts walks the scale and position
    /// arrays using the fade array's length, so each needs at least that many entries.
    /// </summary>
    public AnimFading[] m_ResultScreenFadeScript;
    public AnimScaling[] m_ResultScreenScaleScript;
    public AnimPosition[] m_ResultScreenPositionScript;
    /// <summary>
    /// Also walked with the fade array's length in SetCallbackScripts, so it needs at least as many
    /// entries as m_ResultScreenFadeScript.
    /// </summary>
    public AnimPosition[] m_Top5ScreenPositionScript;
    public AnimPosition m_IconAnimation;
    public ButtonScript[] m_ButtonScriptArray;

    WS_ControlCenter m_ControlCenter;
    GameSetupDisplay m_GameSetupDisplay;

    /// <summary>
    /// Component name used for every lazy lookup of the control center.
    /// </summary>
    const string WS_CONTROL_CENTER = "WS_ControlCenter";
    const string STR_WHITESPACE_GAMEWINDOW = "a_whitespace_gamewindow";
    const string STR_MASK = "_Mask";


    void Start()
    {
    }


    /// <summary>
    /// Shows the challenge elements in place of the session elements, rewires the animation
    /// callbacks, looks up the control center if needed, and asks it to pop the window in, passing
    /// "StartResultScreenAnimation" as the callback identifier for this object.
    /// </summary>
    void Init()
    {
        for(int i =0;i<m_OnlineSessionElements.Length;i++){
            m_OnlineSessionElements[i].gameObject.SetActiveRecursively(false);
        }
        for(int i =0;i<m_OnlineChallengeElements.Length;i++){
            m_OnlineChallengeElements[i].gameObject.SetActiveRecursively(true);
        }
        SetCallbackScripts();

        if(m_ControlCenter == null){
            m_ControlCenter = (WS_ControlCenter)HelperFunctions.GetControlCenterObj().GetComponent(WS_CONTROL_CENTER);
        }
        m_ControlCenter.GameWindowPopIn( this, "StartResultScreenAnimation", "");
    }

    /// <summary>
    /// Points every button and every summary and top-5 animation back at this object, with callback
    /// identifiers that name this class's methods: a finished position animation starts that row's
    /// scale and fade, a finished scale animation starts the next row, and a finished top-5
    /// position animation starts the next top-5 row.
    /// </summary>
    void SetCallbackScripts()
    {
        for (int i = 0; i < m_ButtonScriptArray.Length; i++)
        {
            m_ButtonScriptArray[i].m_CallbackComponent = this;
        }
        // The loop bound comes from the fade array, but the loop indexes the scale, position and
        // top-5 arrays, so each of those needs at least that many entries.
        for (int i = 0; i < m_ResultScreenFadeScript.Length; i++)
        {
            m_ResultScreenScaleScript[i].m_CallbackScript = this;
            m_ResultScreenScaleScript[i].m_strCallbackIdent = "StartNextResultScreenTransformAnimation";
            m_ResultScreenPositionScript[i].m_CallbackScript = this;
            m_ResultScreenPositionScript[i].m_strCallbackIdent = "StartNextScaleAnimation";
            m_Top5ScreenPositionScript[i].m_CallbackScript = this;
            m_Top5ScreenPositionScript[i].m_strCallbackIdent = "StartNextTop5TransformAnimation";

        }
    }

    void Update()
    {
    }

    /// <summary>
    /// Runs the same display steps as the "Chars_AfterChallenge" branch of EventFinished, but
    /// leaves m_bResultScreenFocus as it is.
    /// </summary>
    public void ShowOC_GUIAfter_Comment() 
    {
        Init();

        // Rows are reset to the start point and made transparent before the screen moves in, so
        // the chain started after the pop-in runs from a hidden state.
        SetResultScreenAnimationObjectsToStartPosition();
        m_ResultScreen.position = m_InPosition;
        m_ControlCenter.SetAlphaMask(m_AlphaMasks[0]);
    }

    /// <summary>
    /// Receives the end of the "Chars_AfterChallenge" event triggered by ShowOC_GUI(false), and
    /// only then brings the summary window in; other identifiers are ignored.
    /// </summary>
    public override void EventFinished( string strIdent )
    {
        if (strIdent.Equals("Chars_AfterChallenge"))
        {
       
            Init();  
            
            m_bResultScreenFocus = true;

            SetResultScreenAnimationObjectsToStartPosition();
            m_ResultScreen.position = m_InPosition;
            m_ControlCenter.SetAlphaMask(m_AlphaMasks[0]);
        }
    }

    /// <summary>
    /// With bBothWindowsAvaible false, the display waits for the "Chars_AfterChallenge" event and
    /// EventFinished; with true, it moves the props out, starts the "Chars_ResultChallenge"
    /// sequence and shows the summary window at once. In both cases the quit menu stays blocked and
    /// the characters stay occupied until ReleaseOC_GUI. m_ControlCenter must already be set, for
    /// example by SetFirstWindowData, because it is used before Init's lookup.
    /// </summary>
    public void ShowOC_GUI(bool bBothWindowsAvaible) 
    {

        if (!bBothWindowsAvaible)
        {
            m_ControlCenter.BlockQuitMenu(true);
            m_ControlCenter.m_CharacterManager.SetCharactersOccupied();
            m_ControlCenter.m_EventMgr.TriggerEvent("Chars_AfterChallenge", (CBGInterface)this);
            m_bResultScreenFocus = true;
            // Stored so that StartWindowRotate later releases the GUI instead of rotating.
            m_bBothWindowsAvaible = bBothWindowsAvaible;
        }
        else
        {
            m_ControlCenter.BlockQuitMenu(true);
            m_ControlCenter.MovePropsOut();
            m_ControlCenter.m_CharacterManager.SetCharactersOccupied();
            m_ControlCenter.m_EventMgr.StartSequence("Chars_ResultChallenge");

            Init();

            m_bResultScreenFocus = true;
            m_bBothWindowsAvaible = bBothWindowsAvaible;

            SetResultScreenAnimationObjectsToStartPosition();
            m_ResultScreen.position = m_InPosition;
            m_ControlCenter.SetAlphaMask(m_AlphaMasks[0]);
        }
    }

    /// <summary>
    /// Undoes ShowOC_GUI: unblocks the quit menu, sets the characters idle and brings the props
    /// back. It then stops every row, icon and sequence animation so that no pending callback
    /// advances a chain, parks both screens at m_OutPosition, and tells the control center the
    /// challenge has been left.
    /// </summary>
    public void ReleaseOC_GUI()
    {
        if(m_ControlCenter == null){
            m_ControlCenter = (WS_ControlCenter)HelperFunctions.GetControlCenterObj().GetComponent(WS_CONTROL_CENTER);
        }
        m_ControlCenter.BlockQuitMenu(false);
        m_ControlCenter.m_CharacterManager.SetCharactersIdle();
        m_ControlCenter.MovePropsIn();
        
        for (int i = 0; i < m_ResultScreenFadeScript.Length; i++)
        {
            m_ResultScreenFadeScript[i].StopAnimation();
        }
        for (int i = 0; i < m_ResultScreenScaleScript.Length; i++)
        {
            m_ResultScreenScaleScript[i].StopAnimation();
        }
        for (int i = 0; i < m_ResultScreenPositionScript.Length; i++)
        {
            m_ResultScreenPositionScript[i].StopAnimation();
        }
        for (int i = 0; i < m_Top5ScreenPositionScript.Length; i++)
        {
            m_Top5ScreenPositionScript[i].StopAnimation();
        }
        if (m_IconAnimation != null)
        {
            m_IconAnimation.StopAnimation();
        }
        m_ControlCenter.m_EventMgr.StopSequence();

        m_ResultScreen.position = m_OutPosition;  
        m_Top5Screen.position = m_OutPosition;
        m_ControlCenter.LeaveOnlineChallenge();
    }

    /// <summary>
    /// Deactivates both element groups; Init later reactivates the challenge group.
    /// </summary>
    public void HideAll()
    {
        for(int i =0;i<m_OnlineSessionElements.Length;i++){
            m_OnlineSessionElements[i].gameObject.SetActiveRecursively(false);
        }
        for(int i =0;i<m_OnlineChallengeElements.Length;i++){
            m_OnlineChallengeElements[i].gameObject.SetActiveRecursively(false);
        }

    }

    /// <summary>
    /// When both windows exist, rotates to the other window, passing "SwitchWindows" as the
    /// rotation callback identifier; with a single window, the rotate request ends the display.
    /// </summary>
    public void StartWindowRotate() 
    {
        if (m_bBothWindowsAvaible)
        {
            m_ControlCenter.GameWindowRotate(this, "SwitchWindows", "");

        }
        else
        {
            ReleaseOC_GUI();

        }
    }

    /// <summary>
    /// Swaps which screen sits at m_InPosition and switches the alpha mask. It stops or rewinds the
    /// animations of the outgoing window and restarts the chain of the incoming one, then flips
    /// m_bResultScreenFocus and finalizes the rotation.
    /// </summary>
    void SwitchWindows()
    {
        // Both chains restart from -1 so the incoming window animates from its first row.
        m_iAnimationElementIndex = -1;
        m_iTop5AnimationElementIndex = -1;

        // True means the summary window is currently in front, so this branch swaps to the top-5
        // window; the flag is inverted at the end so the next call swaps back.
        if (m_bResultScreenFocus)
        {
            m_ControlCenter.m_EventMgr.StopSequence();
            // The result sequence jumps to the step chosen by CheckResultStep, which reads the
            // top-5 names, so SetData must have run first.
            m_ControlCenter.m_EventMgr.StartSequence("Prof_Challenge_Result");         
            int Index = CheckResultStep();
            m_ControlCenter.m_EventMgr.JumpToStep(Index);
            m_ResultScreen.position = m_OutPosition;  
            m_Top5Screen.position = m_InPosition;
            m_ControlCenter.SetAlphaMask(m_AlphaMasks[1]);

            // Summary animations are stopped so their callbacks cannot advance the summary chain
            // while the top-5 window is shown; the loop uses the scale array's length for all
            // three arrays.
            for (int i = 0; i < m_ResultScreenScaleScript.Length; i++)
            {
                m_ResultScreenScaleScript[i].StopAnimation();
                m_ResultScreenFadeScript[i].StopAnimation();
                m_ResultScreenPositionScript[i].StopAnimation();
            }
            SetTop5ScreenAnimationObjectsToStartPosition();

            StartNextTop5TransformAnimation();
        }
        else
        {
            m_ResultScreen.position = m_InPosition;  
            m_Top5Screen.position = m_OutPosition;
            m_ControlCenter.SetAlphaMask(m_AlphaMasks[0]);
            SetCallbackScripts();

            // When the summary window returns, every top-5 row animation is started together.
            for (int i = 0; i < m_Top5ScreenPositionScript.Length; i++)
            {
                m_Top5ScreenPositionScript[i].StartAnimation();
            }
            SetResultScreenAnimationObjectsToStartPosition();

            StartResultScreenAnimation();
        }
        m_bResultScreenFocus = !m_bResultScreenFocus;
        m_ControlCenter.GameWindowRotateFinalize();
    }

    #region Animations

    /// <summary>
    /// Entry point of the summary chain; StartNextResultScreenTransformAnimation then advances one
    /// row each time a scale animation finishes.
    /// </summary>
    void StartResultScreenAnimation()
    {
        m_iAnimationElementIndex = -1;

        StartNextResultScreenTransformAnimation();

    }

    /// <summary>
    /// While the index is at most m_iResultScreenNumGames, it steps forward by one, so it reaches
    /// one past the last game slot; after that it jumps to row 5, then stops. With
    /// m_iResultScreenNumGames at 2, the rows run 0, 1, 2, 3, then 5; with 3, they run 0 to 4, then
    /// 5.
    /// </summary>
    public void StartNextResultScreenTransformAnimation()
    {
        if (m_iAnimationElementIndex <= m_iResultScreenNumGames)
        {
            m_iAnimationElementIndex++;
            m_ResultScreenPositionScript[m_iAnimationElementIndex].StartAnimation();

        }
        else if (m_iAnimationElementIndex < 5)
        {
            m_iAnimationElementIndex = 5;
            m_ResultScreenPositionScript[m_iAnimationElementIndex].StartAnimation();
        }
    }

    /// <summary>
    /// Called when the current row's position animation ends; it starts that row's scale and fade,
    /// and the end of the scale animation calls StartNextResultScreenTransformAnimation.
    /// </summary>
    public void StartNextScaleAnimation()
    {
        m_ResultScreenScaleScript[m_iAnimationElementIndex].StartAnimation();
        m_ResultScreenFadeScript[m_iAnimationElementIndex].StartAnimation();
    }

    /// <summary>
    /// Advances the top-5 chain by one row for each finished position animation. When the index
    /// reaches m_iNumT5Entrys, it jumps to row 5, the player's own line, skipping empty ranks; at 6
    /// or above, nothing starts. With 3 entries, the rows run 0, 1, 2, then 5; the call after row 5
    /// moves the index to 6 and stops.
    /// </summary>
    public void StartNextTop5TransformAnimation()
    {
        if (m_iTop5AnimationElementIndex < m_Top5ScreenPositionScript.Length)
        {
            m_iTop5AnimationElementIndex++;
            if (m_iTop5AnimationElementIndex == m_iNumT5Entrys)
            {
                m_iTop5AnimationElementIndex = 5;
            }
            if (m_iTop5AnimationElementIndex < 6)
            {
                m_Top5ScreenPositionScript[m_iTop5AnimationElementIndex].StartAnimation();
            }
        }

    }

    /// <summary>
    /// Puts every summary row at the shared start point and zeroes the alpha of the scores, the
    /// task counts and both column icons, so the fade animations reveal them. The guard skips a
    /// task label for the last score slot, which SetFirstWindowData fills with the overall total.
    /// </summary>
    private void SetResultScreenAnimationObjectsToStartPosition()
    {

        for (int i = 0; i < m_ResultChallenges.Length; i++)
        {
            m_ResultChallenges[i].position = m_ResultScreenAnimationStartPosition.position;
        }


        m_ResultChallengeType.position = m_ResultScreenAnimationStartPosition.position;

        for (int i = 0; i < m_ResultScreenScores.Length; i++)
        {
            Color ResultScreenScoreColor = m_ResultScreenScores[i].renderer.material.color;
            ResultScreenScoreColor.a = 0;
            m_ResultScreenScores[i].renderer.material.color = ResultScreenScoreColor;

            if (i < m_ResultScreenScores.Length - 1)
            {
                Color ResultScreenNumTaskColor = m_ResultScreenNumTasks[i].renderer.material.color;
                ResultScreenNumTaskColor.a = 0;
                m_ResultScreenNumTasks[i].renderer.material.color = ResultScreenNumTaskColor;
            }
        }

        Color ScoreIconColor = m_iScoreIcon.renderer.material.color;
        ScoreIconColor.a = 0;
        m_iScoreIcon.renderer.material.color = ScoreIconColor;

        Color TaskIcon = m_iTaskIcon.renderer.material.color;
        TaskIcon.a = 0;
        m_iTaskIcon.renderer.material.color = TaskIcon;

    }

    /// <summary>
    /// Rewinds the top-5 rows to the same start point used by the summary rows.
    /// </summary>
    private void SetTop5ScreenAnimationObjectsToStartPosition()
    {

        for (int i = 0; i < m_Top5ResultLines.Length; i++)
        {
            m_Top5ResultLines[i].position = m_ResultScreenAnimationStartPosition.position;
        }
    }
    #endregion

    /// <summary>
    /// Maps the challenge type to a step of the "Prof_Challenge_Result" sequence. For type 0, it
    /// picks step 4 when the player's rank is below 6 and step 6 otherwise. For group types, it
    /// picks step 5 when the player's group won; otherwise age 1 maps to 3, gender 2 to 1, country
    /// 3 to 2 and colour 4 to 0. Any other type goes through IsPlayerInWinningGroup's error branch
    /// and is returned unchanged unless that check succeeds.
    /// </summary>
    private int CheckResultStep()
    {
        int Index = -1;

        ///Take care if you change the index of the challenges or result step!

        Index = m_ControlCenter.m_OnlineSession.GetChallengeType();

        if (Index == 0)
        {
            ////means subject
            if (m_ControlCenter.m_OnlineSession.GetPlayerRankInOnlineChallenge() < 6)
            {
                //index 4 is second-is-the-best || result top 5
                Index = 4;
            }
            else
            {
                //index 6 is second-is-the-best || unlucky || too kind
                Index = 6;
            }
        }
        else if (IsPlayerInWinningGroup(Index))
        {
            //index 5 is winning group
            Index = 5;
        }
        else if (Index == 1)
        {
            //means age
            Index = 3;
        }
        else if (Index == 2)
        {
            //means gender
            Index = 1;
        }
        else if (Index == 3)
        {
            //means country
            Index = 2;
        }
        else if (Index == 4)
        {
            //means color
            Index = 0;
        }

        return Index;
    }

    /// <summary>
    /// Handles window buttons by identifier. On the summary window, "ok" rotates to the top-5
    /// window, or ends the display when only one window exists. On the top-5 window, "ok" ends the
    /// display and "back" rotates back and restarts the character result sequence. "close" always
    /// ends it, and callbacks are rewired before each rotation.
    /// </summary>
    public override void ButtonRelease(string strIdent, string strCallbackParam)
    {
        if (strIdent.Equals("summary"))
        {
            if (strCallbackParam.Equals("ok"))
            {
                SetCallbackScripts();
                StartWindowRotate();
            }
        }
        else if (strIdent.Equals("result"))
        {
            // Every result-window button first stops the running sequence, which is the one
            // SwitchWindows started.
            m_ControlCenter.m_EventMgr.StopSequence();
            if (strCallbackParam.Equals("ok"))
            {
                ReleaseOC_GUI();
            }
            else if (strCallbackParam.Equals("back"))
            {
                SetCallbackScripts();
                StartWindowRotate();
                m_ControlCenter.m_EventMgr.StopSequence();
                m_ControlCenter.m_EventMgr.StartSequence("Chars_ResultChallenge");
            }
        }
        else if (strIdent.Equals("close"))
        {
            ReleaseOC_GUI();
        }
    }

    public override void ButtonDown(string strIdent, string strCallbackParam)
    {
    }

    public override void Exit(bool bRegular)
    {
    }

    /// <summary>
    /// Compares the player's name in row 5 with the names in the rows before it and returns true on
    /// any match.
    /// </summary>
    public bool IsPlayerInTop5()
    {
        for (int i = 0; i < m_T5ScreenName.Length - 1; i++)
        {
            if (m_T5ScreenName[5].text.Equals(m_T5ScreenName[i].text))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Builds the player's group label the same way SetData writes top-5 names, then reports
    /// whether it equals row 0, the winning entry, so SetData must run first.
    /// </summary>
    public bool IsPlayerInWinningGroup(int ChallengeType)
    {
        string strplayergrop = "";
        if(m_ControlCenter == null){
            m_ControlCenter = (WS_ControlCenter)HelperFunctions.GetControlCenterObj().GetComponent(WS_CONTROL_CENTER);
        }
        
        switch (ChallengeType)
        {
            case 1:
            // means age
                System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-AU");
                // The birthdate is parsed with the en-AU culture, and a year is subtracted when
                // this year's birthday is still ahead: if the birth month is the current month,
                // today is the 10th and the birthday is the 15th, a 30-year difference becomes 29,
                // giving key 2 and label "21 -29".
                DateTime birthdate = DateTime.Parse(m_ControlCenter.m_ProfileHandler.GetUserData("birthdate"), culture);
                int age = DateTime.Now.Year - birthdate.Year;
                if (DateTime.Now.Month < birthdate.Month)
                {
                    age--;
                }
                else if (DateTime.Now.Month == birthdate.Month)
                {
                    if (DateTime.Now.Day < birthdate.Day)
                    {
                        age--;
                    }
                }
                strplayergrop = KeyToAgeGroup(AgeToKey(age));
                break;
            case 2:
                // means gender
                strplayergrop = HelperFunctions.GetLocalization().GetLocalized(m_ControlCenter.m_ProfileHandler.GetUserData("gender_ident"));
                break;
            case 3:
                // means country
                strplayergrop = HelperFunctions.GetLocalization().GetLocalized(m_ControlCenter.m_ProfileHandler.GetUserData("country_ident"));
                break;
            case 4:
                // Colour indexes are stored 0-based, but localization keys are 1-based: a
                // color_index of "2" yields the key "player_colour_03".
                strplayergrop = HelperFunctions.GetLocalization().GetLocalized("player_colour_0" + (System.Convert.ToInt32(m_ControlCenter.m_ProfileHandler.GetUserData("color_index")) + 1));
                break;

            default:
                Debug.LogError("Invalide Challege Type(int) : "+ChallengeType);
                break;
        }

        if(strplayergrop == null)
        {
            Debug.Log("strplayergrop == null");
        }

        if (m_T5ScreenName == null )
        {
            Debug.Log("m_T5ScreenName == null");
        }

        if (m_T5ScreenName[0] == null)
        {
            Debug.Log("m_T5ScreenName[0] == null");
        }

        // An unknown type leaves the label empty, so it matches only an empty winner name.
        if (strplayergrop.Equals(m_T5ScreenName[0].text))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Fills the top-5 window. Rows 0-4 get the ranked entries and any rows beyond the data are
    /// hidden; row 5 gets the player's name, score and icon; and the winner's name is published to
    /// the text tags. The highlighted row is the player's rank for type 0, or the 1-based position
    /// of the entry whose name equals the player's group, and when several entries match, the last
    /// one wins.
    /// </summary>
    public void SetData(DataContainerOnlineChallenge dataContainer, string strPlayerName, Texture texPlayerIcon, int Score)
    {
        m_iNumT5Entrys = dataContainer.m_T5_Data.Length;
        int Rank = -1;
        // Placeholder kept for type 0, whose rank comes straight from the container.
        string PlayerGroup = "_X_";

        Debug.Log("challenge type is "+dataContainer.m_iChallengeIdent);

        switch (dataContainer.m_iChallengeIdent)
        {
            case 0:
                // means player
                Rank = dataContainer.m_iPlayerRank;
                break;
            case 1:
                // means age
                System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-AU");
                DateTime birthdate = DateTime.Parse(m_ControlCenter.m_ProfileHandler.GetUserData("birthdate"), culture);
                int age = DateTime.Now.Year - birthdate.Year;
                if (DateTime.Now.Month < birthdate.Month)
                {
                    age--;
                }
                else if (DateTime.Now.Month == birthdate.Month)
                {
                    if (DateTime.Now.Day < birthdate.Day)
                    {
                        age--;
                    }
                }
                PlayerGroup = KeyToAgeGroup(AgeToKey(age));
                break;
            case 2:
                // means gender
                PlayerGroup = m_ControlCenter.m_ProfileHandler.GetUserData("gender_ident");
                break;
            case 3:
                // means country
                PlayerGroup = m_ControlCenter.m_ProfileHandler.GetUserData("country_ident");
                break;
            case 4:
                // Raw 0-based index string; for colour challenges, the entry names below are
                // parsed as the same kind of index.
                PlayerGroup = m_ControlCenter.m_ProfileHandler.GetUserData("color_index");
                break;
        }

        for (int i = 0; i < dataContainer.m_T5_Data.Length; i++)
        {
            if (dataContainer.m_iChallengeIdent == 2)
            {
                // The lowercasing is written back into the container, so the later localization
                // lookups also use the lowercase name.
                dataContainer.m_T5_Data[i].m_strEntryName = dataContainer.m_T5_Data[i].m_strEntryName.ToLower();
            }

            Debug.Log(" group name is "+dataContainer.m_T5_Data[i].m_strEntryName+" and player group name is "+PlayerGroup);
            if(PlayerGroup == dataContainer.m_T5_Data[i].m_strEntryName)
            {
                Rank = i +1;
            }
        }

        // Always walks five ranked rows: rows past the data length are hidden, so text left from
        // earlier data stays invisible.
        for (int i = 0; i < 5; i++)
        {
            if (i >= dataContainer.m_T5_Data.Length)
            {
                m_Top5ResultLines[i].renderer.enabled = false;
                m_T5ScreenName[i].renderer.enabled = false;
                m_T5ScreenScore[i].renderer.enabled = false;
                m_T5ScreenIcon[i].renderer.enabled = false;
                m_T5StarIcon[i].renderer.enabled = false;
            }
            else
            {
                m_Top5ResultLines[i].renderer.enabled = true;
                m_T5ScreenName[i].renderer.enabled = true;
                m_T5ScreenScore[i].renderer.enabled = true;
                m_T5ScreenIcon[i].renderer.enabled = true;
                m_T5StarIcon[i].renderer.enabled = true;

                if (Rank == (i + 1))
                {
                    m_Top5ResultLines[i].renderer.material.mainTexture = ResultLineTexture[1];
                }
                else
                {
                    m_Top5ResultLines[i].renderer.material.mainTexture = ResultLineTexture[0];
                }
                if (dataContainer.m_iChallengeIdent == 2)
                {
                    m_T5ScreenName[i].text = HelperFunctions.GetLocalization().GetLocalized(dataContainer.m_T5_Data[i].m_strEntryName);
                }
                else if (dataContainer.m_iChallengeIdent == 3)
                {
                    m_T5ScreenName[i].text = HelperFunctions.GetLocalization().GetLocalized(dataContainer.m_T5_Data[i].m_strEntryName);
                }
                else if (dataContainer.m_iChallengeIdent == 4)
                {
                    // The entry name is a 0-based colour number; "0" becomes the key
                    // "player_colour_01".
                    m_T5ScreenName[i].text = HelperFunctions.GetLocalization().GetLocalized("player_colour_0" + (System.Convert.ToInt32(dataContainer.m_T5_Data[i].m_strEntryName) + 1));
                }
                else
                {
                    m_T5ScreenName[i].text = dataContainer.m_T5_Data[i].m_strEntryName;
                }
                m_T5ScreenScore[i].text = dataContainer.m_T5_Data[i].m_iScore.ToString();

                // Used only for individual challenges, as an index into m_IndivixuallyTex.
                int index = dataContainer.m_T5_Data[i].m_strTextureName;

                switch (dataContainer.m_iChallengeIdent)
                {
                    case 0:
                        m_T5ScreenIcon[i].renderer.material.mainTexture = m_IndivixuallyTex[index];
                        break;
                    case 1:
                        m_T5ScreenIcon[i].renderer.material.mainTexture = m_AgeTex[0];
                        break;
                    case 2:
                        m_T5ScreenIcon[i].renderer.material.mainTexture = m_GenderTex[0];
                        break;
                    case 3:
                        m_T5ScreenIcon[i].renderer.material.mainTexture = m_CountryTex[0];
                        break;
                    case 4:
                        // Colour icons come from m_ColorTex, indexed by the 0-based colour number
                        // in the entry name.
                        m_T5ScreenIcon[i].renderer.material.mainTexture = m_ColorTex[System.Convert.ToInt32(dataContainer.m_T5_Data[i].m_strEntryName)];
                        break;
                }
            }
        }
        if(m_ControlCenter == null){
            m_ControlCenter = (WS_ControlCenter)HelperFunctions.GetControlCenterObj().GetComponent(WS_CONTROL_CENTER);
        }
        // Row 0's label is published under every winner tag in both bracket styles, whatever the
        // challenge type.
        m_ControlCenter.SetTextTagValue("<onlinechallenge_winnercolor>", m_T5ScreenName[0].text);
        m_ControlCenter.SetTextTagValue("[onlinechallenge_winnercolor]", m_T5ScreenName[0].text);
        m_ControlCenter.SetTextTagValue("<onlinechallenge_winnergender>", m_T5ScreenName[0].text);
        m_ControlCenter.SetTextTagValue("[onlinechallenge_winnergender]", m_T5ScreenName[0].text);
        m_ControlCenter.SetTextTagValue("<onlinechallenge_winnercountry>", m_T5ScreenName[0].text);
        m_ControlCenter.SetTextTagValue("[onlinechallenge_winnercountry]", m_T5ScreenName[0].text);
        m_ControlCenter.SetTextTagValue("<onlinechallenge_winnerage>", m_T5ScreenName[0].text);
        m_ControlCenter.SetTextTagValue("[onlinechallenge_winnerage]", m_T5ScreenName[0].text);

        // Row 5 is the player's own line, which the top-5 chain shows after the ranked rows.
        m_T5ScreenScore[5].text = Score.ToString();
        m_T5ScreenName[5].text = strPlayerName;
        m_T5ScreenIcon[5].renderer.material.mainTexture = texPlayerIcon;
        m_PlayerRank.text = dataContainer.m_iPlayerRank.ToString();

        m_Top5ScreenTitle.text = HelperFunctions.GetLocalization().GetLocalized("online_challenge_result_header");
    }

    /// <summary>
    /// Fills the summary window. NumGames is the highest slot index to fill, not a count: with 1,
    /// slots 0 and 1 are filled and shown while slots 2 and 3 are hidden, so the input arrays need
    /// NumGames + 1 entries. Score slot 4 receives the sum of the shown scores, and the challenge
    /// name is published as a text tag.
    /// </summary>
    public void SetFirstWindowData(string[] GameIdents, int[] NumTasks, int[] Scores, int NumGames, int ChallengeType)
    {
        Texture texGameIcon = null;
        int OverallScore = 0;
        m_ResultScreenTitle.text = HelperFunctions.GetLocalization().GetLocalized("online_challenge_summary_header");
        ResultScreenTotalScore.text = HelperFunctions.GetLocalization().GetLocalized("result_screen_total_score_text");
		
        m_iResultScreenNumGames = NumGames;
        for (int i = 0; i < 4; i++)
        {
            if (i <= NumGames)
            {
                string strCurrentIdent = GameIdents[i];
                m_ResultScreenGameName[i].text = HelperFunctions.GetLocalization().GetLocalized("title", GameIdents[i]);
                texGameIcon = GetGameIconTexture(strCurrentIdent);
                m_ResultScreenGameIcon[i].renderer.material.mainTexture = texGameIcon;
                // Each game icon carries a tooltip whose identifier is "desc_" plus the game
                // ident.
                ToolTipScript Tipps = (ToolTipScript)m_ResultScreenGameIcon[i].GetComponent("ToolTipScript"); 
                Tipps.m_strIdent = "desc_" + strCurrentIdent;
                m_ResultScreenNumTasks[i].text = NumTasks[i].ToString();
                m_ResultScreenScores[i].text = Scores[i].ToString();
                OverallScore += Scores[i];
            }
            m_ResultScreenGameName[i].renderer.enabled = (i <= NumGames); 
            m_ResultScreenGameIcon[i].renderer.enabled = (i <= NumGames);
            m_ResultScreenNumTasks[i].renderer.enabled = (i <= NumGames);
            m_ResultScreenScores[i].renderer.enabled = (i <= NumGames); 
        }
       
        // ChallengeType indexes m_ChallengeIconArray directly, so it must lie within that array.
        m_ChallengeIcon.renderer.material.mainTexture = m_ChallengeIconArray[ChallengeType];
        switch (ChallengeType)
        {
            case 0:
                m_ChallengeName.text = HelperFunctions.GetLocalization().GetLocalized("online_challenge_summary_player_icon");
                break;
            case 1:
                m_ChallengeName.text = HelperFunctions.GetLocalization().GetLocalized("online_challenge_summary_age_icon");
                break;
            case 2:
                m_ChallengeName.text = HelperFunctions.GetLocalization().GetLocalized("online_challenge_summary_gender_icon");
                break;
            case 3:
                m_ChallengeName.text = HelperFunctions.GetLocalization().GetLocalized("online_challenge_summary_group_icon");
                break;
            case 4:
                m_ChallengeName.text = HelperFunctions.GetLocalization().GetLocalized("online_challenge_summary_color_icon");
                break;
        }

        m_ResultScreenScores[4].text = OverallScore.ToString();

        // Fallback label when the name text ends up empty.
        if (m_ChallengeName.text.Equals(""))
        {
            m_ChallengeName.text = "Challenge Type";
        }

        if(m_ControlCenter == null){
            m_ControlCenter = (WS_ControlCenter)HelperFunctions.GetControlCenterObj().GetComponent(WS_CONTROL_CENTER);
        }
        m_ControlCenter.SetTextTagValue("<onlinechallenge_challengename>", m_ChallengeName.text);
        m_ControlCenter.SetTextTagValue("[onlinechallenge_challengename]", m_ChallengeName.text);
     }

    /// <summary>
    /// Searches the game categories of the object named "GamesListLogic", which is looked up once
    /// and cached, for the ident. The loop stops before the last category, and null is returned
    /// when nothing matches, which leaves the icon without a texture.
    /// </summary>
    public Texture GetGameIconTexture(string ident)
    {
      if(m_GameSetupDisplay == null){
            m_GameSetupDisplay = (GameSetupDisplay)GameObject.Find("GamesListLogic").GetComponent("GameSetupDisplay");
        }

		for (int i = 0; i < m_GameSetupDisplay.m_Categories.Length-1; i++) 
		{
			for (int j = 0; j < m_GameSetupDisplay.m_Categories[i].GetGameCnt(); ++j)
			{
				if (m_GameSetupDisplay.m_Categories[i].GetGameIdent(j).Equals(ident))
				{
					return m_GameSetupDisplay.m_Categories[i].GetGameIcon(j);				
				}
			}
		}		
		
		return null;
	}

    /// <summary>
    /// Buckets an age into keys 1-5: 0-20 gives 1, 21-29 gives 2, 30-39 gives 3, 40-49 gives 4, and
    /// 50 or above gives 5; a negative age gives 0.
    /// </summary>
    private int AgeToKey(int iAge)
    {
        if (iAge >= 0 && iAge <= 20) {   return 1; }
        if (iAge > 20 && iAge <= 29) { return 2; }
        if (iAge > 29 && iAge <= 39) { return 3; }
        if (iAge >= 40 && iAge <= 49) { return 4; }
        if (iAge >= 50) { return 5; }
        return 0;
    }
    /// <summary>
    /// Turns an AgeToKey key into the label compared with top-5 entry names, so these strings,
    /// including the space in "21 -29", must match those names exactly; key 0 gives an empty
    /// string.
    /// </summary>
    private string KeyToAgeGroup(int iAgeKey)
    {
        switch (iAgeKey)
        {
            case 1: return "1-20";
            case 2: return "21 -29";
            case 3: return "30-39";
            case 4: return "40-49";
            case 5: return "50+";
            default: return "";
        }
    }
 
}
