/*
 * Runs a game-setup menu as a state machine over GameSetupState, with the states idle, category
 * selection, game selection, highscore display, multiplayer, casual and sudoku. ButtonRelease
 * turns each button ident and callback string into a state change or a game launch. SetState first
 * tears down the old state and then brings in the new one, often by asking the control center to
 * rotate the game window and call back one of the Hide/Show methods by name. A panel is hidden by
 * translating it TRANSLATE_DISTANCE to the side and deactivating it, and shown by translating it
 * back by -100 and activating it, so every show must pair with one hide. Instantiated game buttons
 * and highscore lines live in two lists that CleanUp destroys, while graphs for the selected
 * profile and a compared buddy sit in m_Graphs slots 0 and 1. Start must run before the other
 * methods, because it fetches the shared scripts and builds m_Categories.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Overrides the CBGInterface callbacks ButtonDown, ButtonRelease, CanceledCompare, Exit,
/// SetCompareProfileName and GetCompareGameIdent, and uses the base GetInput and SetInput in Start.
/// </summary>
public class GameSetupDisplay : CBGInterface
{
    //---------------------------Constants--------------------------
    private const float TRANSLATE_DISTANCE  = 100.0f;
    private const float GRAPH_DIVIDER       = 10000.0f;
    private const int SCOREHEIGHT_MAX       = 10;
    private const int ALLTIME_DOTS          = 10;


    /// <summary>
    /// Button idents that ButtonRelease compares against strIdent to decide which branch handles a
    /// release.
    /// </summary>
    private const string MODE_BUTTON            = "ModeButton";
    private const string GAME_BUTTON            = "GameButton";    
    private const string BACK_BUTTON            = "BackButton";
    private const string HIGHSCORE_BUTTON       = "HighScore";
    private const string PERIOD_BUTTON          = "PeriodButton";
    private const string COMPARE_BUTTON         = "CompareButton";
    private const string MULTIPLAYER_BUTTON     = "MultiplayerButton";
    private const string CASUAL_BUTTON          = "CasualButton";
    private const string SUDOKU_BUTTON          = "SudokuButton";
    
    private const string GAMESLIST          = "/Assets/Games/GamesList.xml";
    private const string DEVELOPMENT        = "brain_development";
    private const string NAME               = "name";
    /// <summary>
    /// User data key whose value StatisticsGraph receives as the profile creation reference in both
    /// graph slots.
    /// </summary>
    private const string CREATIONDATE      = "create_date";
    
    /// <summary>
    /// Child object names that PlayerHighscoreLine looks up under each instantiated highscore line
    /// prefab.
    /// </summary>
    private const string PLAYERNAME         = "PlayerName";
    private const string HIGHSCORE          = "Highscore";
    private const string SCOREDATE          = "ScoreDate";
    private const string ICON_HIGHSCORE_1   = "Icon_Highscore1";
    private const string ICON_HIGHSCORE_2   = "Icon_Highscore2";
    private const string ICON_HIGHSCORE_3   = "Icon_Highscore3";
    private const string ICON_HIGHSCORE_COMPARE = "Icon_HighscoreCompare";
    
    /// <summary>
    /// Component type name passed as a string to GetComponent, both for the text children and for
    /// the button scripts.
    /// </summary>
    private const string TEXT_MESH          = "TextMesh";
    private const string BUTTON_SELECT_GAME = "Button_SelectGame";
    private const string BUTTON_HIGHSCORE   = "Button_Highscore";
    private const string GAME_ICON          = "GameIcon";
    private const string GAME_ICON_BG       = "GameIcon_bg";
    private const string BUTTON_SCRIPT      = "ButtonScript";
    /// <summary>
    /// The setup object and its component share this name, because Start passes the same string to
    /// GameObject.Find and to GetComponent.
    /// </summary>
    private const string WS_GAME_SETUP      = "WS_GameSetup";
    private const string WS_CONTROL_CENTER  = "WS_ControlCenter";
    private const string MASK               = "_Mask";
    /// <summary>
    /// These keys serve both as localization keys and as Category names, and DisplayGameslist
    /// switches on them to choose the category tooltip.
    /// </summary>
    private const string CAT_LOGIC          = "cat_logic";
    private const string CAT_MEMORY         = "cat_memory";
    private const string CAT_CALC           = "cat_calculations";
    private const string CAT_VISION         = "cat_vision";
    private const string CAT_DAILY          = "cat_daily";
    private const string CAT_CASUAL         = "cat_casual";
    private const string WORKOUT            = "gs_workout";
    private const string MULTIPLAYER        = "gs_multiplayer";
    private const string TRAINING_GAME_TITLE= "gs_training_game_title";
    private const string CATEGORIES_TITLE   = "middle_header_categories";
    private const string HIGHSCORE_TITLE    = "score_selection_best";
    
    /// <summary>
    /// Holds the same key as CAT_CASUAL; DisplayCasual uses it for the casual panel header.
    /// </summary>
    private const string CASUAL             = "cat_casual";
    /// <summary>
    /// Game idents passed to StoreGameSettings and LoadGame, and used as the localization context
    /// for the casual and sudoku button titles.
    /// </summary>
    private const string SUDOKU_IDENT       = "01_casual_sudoku";
    private const string BRAINSTORM_IDENT   = "02_casual_brainstorm";
    private const string DIFFICULTY         = "sudoku_ingame_text_difficulty";
    private const string EASY               = "sudoku_ingame_text_easy";
    private const string MEDIUM             = "sudoku_ingame_text_medium";
    private const string HARD               = "sudoku_ingame_text_hard";
   
    private const string HOTSEAT            = "gs_hotseat";
    private const string ONLINE_SESSION     = "gs_online_play";
    
    
    private const string JAP         = "JAP";
    /// <summary>
    /// Prefix of the month-name localization keys: the month number is appended, so month 3 looks
    /// up "Month3", and only the first three characters of the result are shown.
    /// </summary>
    private const string MONTH       = "Month";
    private const string TITLE       = "title";
    private const string LOCKED      = "locked";
    private const string LAST4WEEKS  = "last 4 Weeks";
    private const string LASTWEEK    = "last 7 days";
    /// <summary>
    /// Because these are field initializers, the localized captions are fetched once when the
    /// component is constructed, before Start, and are not refreshed if the language changes later.
    /// </summary>
    private string       CURRENT_DISPLAYED = HelperFunctions.GetLocalization().GetLocalized("graph_time_caption_current",""); //"today";
	private string       RECENT_DISPLAYED  = HelperFunctions.GetLocalization().GetLocalized("graph_time_caption_recent",""); //"recent";
	private string       ALLTIME_DISPLAYED = HelperFunctions.GetLocalization().GetLocalized("graph_time_caption_alltime",""); //"All time";
    private const string WEIGHTUNIT  = "";

    /// <summary>
    /// Filled in Start; nearly every other method goes through m_ControlScript or m_ProfileHandler,
    /// so none of them may run before Start.
    /// </summary>
    WS_GameSetup           		m_GameSetupScript;
    WS_ControlCenter       		m_ControlScript;
    WS_ProfileHandler      		m_ProfileHandler;    
    PlayerStatistics			m_PlayerStatisticsScript;
    
    /// <summary>
    /// Index into m_Categories, from 0 to 5, set from the category callback minus 2; it is reused
    /// when the highscore screen closes to rebuild the same game list.
    /// </summary>
    private int                 m_iChosenCat;

    /** current state of the game setup */
    private GameSetupState      m_eState = GameSetupState.IDLE;

    /** state before entering casual games */
    private GameSetupState      m_ePreviousState;


    //-------------------CATEGORIES & GAMES-------------------------
    /** List of categories */
    public Category[]           m_Categories;     

    /** Restricted group of GameSelectionButtons */
    private List<GameSelectionButton>   m_GameSelectionButtonList;

    //------------------BUTTONS & ANCORS & TYPES--------------------

    /** "pool" for all buttons */
    public Transform            m_GameSelectionButton;
    
    /** ancor for upper button */
    public Transform            m_ButtonAncorUp;

    /** ancor for last button */
    public Transform            m_ButtonAncorDown;
    
    /** distance between buttons */
    private float               m_fTransflate;


    //--------------------UI ELEMENTS-------------------------
    /** icon of category that is currently displayed */
    public Transform    m_CategoryIcon;
    /** category name that is currently displayed */
    public TextMesh     m_CategoryName;

    //--------------------PANELS-------------------------
    /** root transform of all game buttons */
    public Transform    m_GameSelectionPlane;

    /** root transform of category selection screen */
    public Transform    m_CategorySelectionPlane;

    /** root transform of highscore display */
    public Transform    m_HighscoreScreen;

    /** root transform of multiplayer selection */
    public Transform      m_MultiplayerSelectionPlane;
    
	/// <summary>
	/// Casual and sudoku panels follow the same hide and show pairing as the other panels, but are
	/// moved only by the Hide/Show callbacks and by SetState's idle branch.
	/// </summary>
	public Transform       m_CasualSelectionPlane;
	public Transform      m_SudokuSelectionPlane;
    

    //--------------------GRAPH-------------------------

    /** instance of line renderer for highscore statistics.
        SetVertexCount() must be always set to 2!
        For each graph setting stepsize and scalingPower is required.
        
        Script rounds down the value of every stat point. So if you
        set highscore = 1, still 0 is displayed, instead use highscore*100.
        In this case use scaleIndex = 0.01f to get correct .value!
         
        ScalePower represents the graph height where 1 means maximum.
        Example:
        If max value is 1350 and game highscore 1000 are to be a graph height of 0.5,
        then 1000 is compared to 1350*2=2700 (2700/1=2700):
        so: scalepower = 500/2700 = 0.185185*/
    public LineRenderer m_Graph;
    
    /** dot wherever the line itself breaks */
    public Transform    m_GraphDot;
    /// <summary>
    /// Passed to each StatisticsGraph in an array with the top-left anchor first and the
    /// bottom-right anchor second.
    /// </summary>
    public Transform    m_GraphBottomRightAncor;
    public Transform    m_GraphTopLeftAncor;

    /// <summary>
    /// Slot 0 holds the selected profile's graph and slot 1 the compared buddy's graph; every loop
    /// over the slots skips null entries, so a missing buddy graph is allowed.
    /// </summary>
    private StatisticsGraph[]              m_Graphs                 = new StatisticsGraph[2];       //0=sel profile, 1=buddy

    /// <summary>
    /// Handed unchanged to both StatisticsGraph instances for placing their labels.
    /// </summary>
    public Transform[]  m_GraphLabelAncors       = new Transform[2];    //0=last weeks, 1=last 7 days/alltime
    public TextMesh     m_GraphYLabel;
    public TextMesh     m_GraphXLabelLeft;
    public TextMesh     m_GraphXLabelRight;

    /// <summary>
    /// Caption of the active period tab; it is reset to the current-period text whenever a
    /// highscore screen is built or closed.
    /// </summary>
    public TextMesh     m_GraphPeriod;
    
    /// <summary>
    /// Indexed like m_Graphs, so the buddy line gets a texture different from the selected
    /// profile's line.
    /// </summary>
    public Texture[]    m_GraphTexture          = new Texture[2];//0=sel profile, 1=buddy
    public Texture      m_GraphYLabelDotTexture;
    
    /// <summary>
    /// Tracks the period chosen on the highscore screen; it is set to week whenever the screen is
    /// opened, closed or rebuilt, and changes only through the period button.
    /// </summary>
    enum TimeGraphState {
        TL_DISPLAY_WEEK,
        TL_DISPLAY_MONTH,
        TL_DISPLAY_ALLTIME
    };
    /// <summary>
    /// Written by the period button handler and reset in SetState and GetHighscoreData.
    /// </summary>
    private TimeGraphState              m_eTimeGraphState;


    //--------------------HIGHSCORE DISPLAY-------------------------
    //--------------------INDEPENDENT-------------------------
    private List<PlayerHighscoreLine>       m_HighscoreLineList      = new List<PlayerHighscoreLine>();    
    
    /** game name (headline of Highscorescreen) **/
    private string              m_strCompareGameIdent;

    /** line of game highscores */
    public Transform            m_HSHighscoreLine;
    
    /** arrays of Highscore display positioning ancors,
        if searched game is locked and player has 3 entries*/
    public Transform[]          m_HSHighscoreAncors3;
    
    /** arrays of Highscore display positioning ancors,
        if searched game is locked and player has 4 entries*/
    public Transform[]          m_HSHighscoreAncors4;

    /** game ident  */
    public TextMesh             m_HSGameIdent;

    /** category  */
    public TextMesh             m_HSGameCategory;

    /** game icon  */
    public Transform            m_HSGameIcon;

    /** category icon  */
    public Transform            m_HSCategoryIcon;

    /** compare button */
    public ButtonScript			m_CompareButtonHighscore;
    
    /** multiplayer online button */
    public ButtonScript			m_MultiplayerOnlineButton;
    
    /** multiplayer selection hotseat button */
    public ButtonScript			m_MultiplayerButton;
   
    
    //--------------------ALPHA TEXTURE--------------------
    public Texture      m_AlphaTexGameSelection;
    /// <summary>
    /// Masks handed to the control center through SetNewAlphaTex; the casual panel transitions
    /// reuse the multiplayer mask.
    /// </summary>
    public Texture      m_AlphaTexCategorySelection;
    public Texture      m_AlphaTexHighscore;
    public Texture		m_AlphaTexMultiplayer;
    

    //-------------------LOCKED GAMES BUTTONS-------------------------
    public Texture      m_GameLockedTexture;


    /// <summary>
    /// Destroyed by DestroyGameslist after CleanUp.
    /// </summary>
    public GameObject   m_Root;

    //---------------------GAME CATEGORY TEXTURES-------------------------
    /** category specific game icons */
    public Texture[]    m_LogicGamesIcons       = new Texture[6];
    /// <summary>
    /// Each array is passed into one Category and indexed by the game's position in that category;
    /// in the casual array, index 0 is used for sudoku and index 1 for brainstorm.
    /// </summary>
    public Texture[]    m_CalcGamesIcons        = new Texture[6];
    public Texture[]    m_MemoryGamesIcons      = new Texture[6];
    public Texture[]    m_VisionGamesIcons      = new Texture[6];
    public Texture[]    m_DailyGamesIcons       = new Texture[6];
    /// <summary>
    /// ButtonRelease reads entry 0 for sudoku and entry 1 for brainstorm, so this array needs at
    /// least two icons.
    /// </summary>
    public Texture[]    m_CasualGamesIcons      = new Texture[2];
    
    /** category icons */
    public Texture[]    m_CategoryIcons         = new Texture[6];
    
    /** headline of main screen middle */
    public TextMesh      m_BrainworkText;

    /** headline of main screen middle */
    public TextMesh      m_OnlinePlayText;

    /** category main screen middle */
    public TextMesh      m_CalcText;

    /** category main screen middle */
    public TextMesh      m_VisionText;

    /** category main screen middle */
    public TextMesh      m_LogicText;

    /** category main screen middle */
    public TextMesh      m_MemoryText;
    
    /** Training game title main screen middle */
    public TextMesh      m_TrainingGameTitle;

    /** middle header categories */
    public TextMesh      m_CategoriesText;

    /** highscores header */
    public TextMesh      m_HighscoreTitle;
    
    /// <summary>
    /// Filled by DisplayMultiplayer each time the multiplayer panel is entered.
    /// </summary>
    public TextMesh		m_MultiplayerHeader;
    public TextMesh		m_MultiplayerOnlineSession;
    public TextMesh		m_MultiplayerHotseat;
    
    
    /// <summary>
    /// Filled by DisplayCasual when the casual mode is entered through EnterCasual.
    /// </summary>
    public TextMesh		m_CasualHeaderText;
	public TextMesh		m_CasualSudokuText;
	public TextMesh		m_CasualBrainstormText;
	

	/// <summary>
	/// Filled by DisplaySudoku just before the state changes to SUDOKU.
	/// </summary>
	public TextMesh 	m_SudokuHeaderText;
	public TextMesh		m_SudokuEasyText;
	public TextMesh		m_SudokuMediumText;
	public TextMesh     m_SudokuHardText;


    /// <summary>
    /// Wraps one instantiated highscore line. It finds the text and icon children by name, writes
    /// the name, score and date, and keeps exactly one of the four icons visible according to the
    /// rank number.
    /// </summary>
    class PlayerHighscoreLine
    {
        private TextMesh            m_PlayerName;
        private TextMesh            m_HighscoreText;
        private TextMesh            m_HighscoreDate;
        
        private Transform           m_Highscore1Plane;
        private Transform           m_Highscore2Plane;
        private Transform           m_Highscore3Plane;
        private Transform           m_HighscoreComparePlane;
            
        public Transform            m_Root;

        /// <summary>
        /// Root must contain every named child: Transform.Find returns null for a missing name, and
        /// the following GetComponent or renderer access then throws. A rank of 0 keeps only the
        /// compare icon, ranks 1 to 3 keep only the matching rank icon, and any other value leaves
        /// all four icons visible.
        /// </summary>
        public PlayerHighscoreLine(Transform Root, string strPlayerName, string strHighscore, string strDate, int iHighscoreNr)
        {         
            m_Root              = Root;
            
            //set name and highscore display
            m_PlayerName        = (TextMesh)m_Root.Find(PLAYERNAME).GetComponent(TEXT_MESH);
            m_HighscoreText     = (TextMesh)m_Root.Find(HIGHSCORE).GetComponent(TEXT_MESH);            
            m_HighscoreDate     = (TextMesh)m_Root.Find(SCOREDATE).GetComponent(TEXT_MESH);
                       
            //get highscore colors
            m_Highscore1Plane   = m_Root.Find(ICON_HIGHSCORE_1);
            m_Highscore2Plane   = m_Root.Find(ICON_HIGHSCORE_2);
            m_Highscore3Plane   = m_Root.Find(ICON_HIGHSCORE_3);
            m_HighscoreComparePlane = m_Root.Find(ICON_HIGHSCORE_COMPARE);
            
            // The texts are written before the icons are switched, so a line with no score still
            // shows the "- -" placeholders passed in by the caller.
            m_PlayerName.text   = strPlayerName;           
            m_HighscoreText.text =  strHighscore;
            m_HighscoreDate.text =  strDate;
            
            //color highscore + disable other icons
            if (iHighscoreNr == 0)
            {
                //hide current entries
                m_Highscore1Plane.renderer.enabled  = false;
                m_Highscore2Plane.renderer.enabled  = false;
                m_Highscore3Plane.renderer.enabled  = false;
            }
            else if (iHighscoreNr == 1)
            {
                //hide others
                m_HighscoreComparePlane.renderer.enabled  = false;
                m_Highscore2Plane.renderer.enabled  = false;
                m_Highscore3Plane.renderer.enabled  = false;
            }
            else if (iHighscoreNr == 2)
            {
                //hide others
                m_Highscore1Plane.renderer.enabled  = false;
                m_HighscoreComparePlane.renderer.enabled  = false;
                m_Highscore3Plane.renderer.enabled  = false;
            }
            else if (iHighscoreNr == 3)
            {
                //hide others
                m_Highscore1Plane.renderer.enabled  = false;
                m_Highscore2Plane.renderer.enabled  = false;
                m_HighscoreComparePlane.renderer.enabled  = false;
            }
        }
        
        /// <summary>
        /// Copies only the anchor's world position; the rotation stays the one the line was
        /// instantiated with.
        /// </summary>
        public void SetPosition(Transform tPos)
        {
            m_Root.position = tPos.position;
        }        
    }

    /** Restricted group of GameSelectionButtons*/
    class GameSelectionButton
    {
        /** root element of current GameSelectionButton */
        public Transform    m_Root;
        /** transform to access game selection button */
        private Transform            m_GameSelectionButton;
        /** transform to access game highscore button */
        private Transform            m_GameHighscoreButton;
        /** plane for the small game icon info */
        private Transform            m_GameIconPlane;
        /** plane for the small game icon info background */
        private Transform            m_GameIconPlaneBG;
        /** if locked */
        public  ToolTipScript        m_IconTooltip;
        /// <summary>
        /// Set only by SetLockedIcon and never cleared, so a button stays marked as locked for its
        /// whole lifetime.
        /// </summary>
        private bool                 m_bLocked;
        /** script button of main game selection button */
        public  ButtonScript         m_GameSelectionButtonScript;
        /** script button of secondary game button - for highscore to choose*/
        public  ButtonScript         m_GameHighscoreButtonScript;

        /** Init sub elements
            @param  Transform - Transform elements root
            @return none */
        public GameSelectionButton(Transform Root)
        {
            // Every child is resolved once, here, and the rest of the class uses the cached
            // references.
            m_bLocked = false;
            m_Root  = Root;
            m_GameSelectionButton                           = m_Root.Find(BUTTON_SELECT_GAME);
            m_GameHighscoreButton                           = m_Root.Find(BUTTON_HIGHSCORE);
            m_GameIconPlane                                 = m_Root.Find(GAME_ICON);
            // The icon background is looked up under the icon plane, not under the button root.
            m_GameIconPlaneBG                               = m_GameIconPlane.Find(GAME_ICON_BG);
            // GetComponent returns null when the icon has no ToolTipScript, and DisplayGameslist
            // later writes through this reference without checking for null.
            m_IconTooltip                                   = (ToolTipScript)m_GameIconPlane.GetComponent("ToolTipScript");
            m_GameSelectionButtonScript                     = (ButtonScript)m_GameSelectionButton.GetComponent(BUTTON_SCRIPT);
            m_GameHighscoreButtonScript                     = (ButtonScript)m_GameHighscoreButton.GetComponent(BUTTON_SCRIPT);
            
        }
        
        /** hide game icon plane
            @param  none
            @return none */
       public void HideIconPlane()
       {
            m_GameIconPlane.renderer.enabled = false;
            m_GameIconPlaneBG.renderer.enabled = false;
       }

        /** set locked texture
            @param  Texture text
            @return none */
        public void SetLockedIcon(Texture t)
        {
            // Marks the button as locked, swaps the icon for the given texture, makes the icon and
            // its background visible, and points the icon's tooltip at the locked-games text when
            // a tooltip exists.
            m_bLocked = true;
            m_GameIconPlane.renderer.material.mainTexture       = t;
           
           m_GameIconPlane.renderer.enabled = true;
           m_GameIconPlaneBG.renderer.enabled = true;
           ToolTipScript ttScript = (ToolTipScript)m_GameIconPlane.GetComponent("ToolTipScript");

           if (ttScript != null)
            {
                ttScript.m_strIdent = "locked_gamesandtrophies";
            }
        }
        
        /** is this game locked?
            @param		none
            @return 	bool - locked */
        public bool IsBlocked()
        {
            // Reports only the flag set by SetLockedIcon; it does not query the profile.
            return m_bLocked;
        }
                
        /** Set game icon plane texture
            @param  Texture text
            @return none */
        public void SetIconPlaneTexture(Texture t)
        {
            // Changes only the texture; it neither enables the renderers nor touches the lock
            // flag.
            m_GameIconPlane.renderer.material.mainTexture       = t;
        }
    }

/** init GameSetupScape if not already done so, init start positions of stuff and set up categories
    @param  none
    @return none*/
    void Start()
    {
        // Initialises the game configuration container before any category or profile data is
        // used.
        GameConfigContainer.Init();
        m_GameSetupScript       = (WS_GameSetup)GameObject.Find(WS_GAME_SETUP).GetComponent(WS_GAME_SETUP);
        // The control center supplies the profile handler, the character manager, the event system
        // and the window rotation used by every state change.
        m_ControlScript         = (WS_ControlCenter)HelperFunctions.GetControlCenterObj().GetComponent(WS_CONTROL_CENTER);
        m_ProfileHandler        = m_ControlScript.m_ProfileHandler;
        
        // Input is switched on here if the base class reports it as off.
        if (!GetInput())
            SetInput(true);
        
        //------------------------SET UP CATEGORIES & GAMES

        //init categories
        m_Categories                    = new Category[6];
        // The array order defines the category indices: 0 logic, 1 memory, 2 calculation, 3
        // vision, 4 daily, 5 casual. Category buttons send callbacks 2 to 7, which ButtonRelease
        // maps here by subtracting 2, and the casual handlers address index 5 directly.
        m_Categories[0]                 = new Category(CAT_LOGIC,    m_LogicGamesIcons,      m_CategoryIcons[0]);
        m_Categories[1]                 = new Category(CAT_MEMORY,   m_MemoryGamesIcons,     m_CategoryIcons[1]);
        m_Categories[2]                 = new Category(CAT_CALC,     m_CalcGamesIcons,       m_CategoryIcons[2]);
        m_Categories[3]                 = new Category(CAT_VISION,   m_VisionGamesIcons,     m_CategoryIcons[3]);
        m_Categories[4]                 = new Category(CAT_DAILY,    m_DailyGamesIcons,      m_CategoryIcons[4]);
        m_Categories[5]                 = new Category(CAT_CASUAL,   m_CasualGamesIcons, m_CategoryIcons[5]);

        //------------------------SET UP DISPLAYING VARIABLES
        
        //distance of buttons in highest and lowest position
        m_fTransflate                   = (m_ButtonAncorDown.position.y - m_ButtonAncorUp.position.y) / 5; //actual # of buttons = 6            

        //------------------------DISPLAY ALL GAMES
        m_GameSelectionButtonList       = new List<GameSelectionButton>();        

        //move gameselection and category selection plane to the side
        m_GameSelectionPlane.Translate(TRANSLATE_DISTANCE,0,0);
        m_CategorySelectionPlane.Translate(TRANSLATE_DISTANCE, 0,0);

        //------------------------TEXTS
        SetText();

        //hide all objects
        m_GameSelectionPlane.gameObject.SetActiveRecursively(false);
        m_CategorySelectionPlane.gameObject.SetActiveRecursively(false);
        m_HighscoreScreen.gameObject.SetActiveRecursively(false);
        
       	// The hotseat button in the multiplayer panel gets its blocked texture here, and this
       	// class never clears it again.
       	m_MultiplayerButton.SetBlockTex(true);
    }

    private void SetText() {
        // Fills the static headings once at start; texts on the multiplayer, casual and sudoku
        // panels are filled later, when those panels are entered.
        m_BrainworkText.text    = HelperFunctions.GetLocalization().GetLocalized(WORKOUT,"");
        m_OnlinePlayText.text   = HelperFunctions.GetLocalization().GetLocalized(MULTIPLAYER,"");
        m_CalcText.text         = HelperFunctions.GetLocalization().GetLocalized(CAT_CALC,"");
        m_VisionText.text       = HelperFunctions.GetLocalization().GetLocalized(CAT_VISION,"");
        m_LogicText.text        = HelperFunctions.GetLocalization().GetLocalized(CAT_LOGIC,"");
        m_MemoryText.text       = HelperFunctions.GetLocalization().GetLocalized(CAT_MEMORY,"");

        m_TrainingGameTitle.text= HelperFunctions.GetLocalization().GetLocalized(TRAINING_GAME_TITLE,"");
        m_CategoriesText.text   = HelperFunctions.GetLocalization().GetLocalized(CATEGORIES_TITLE,"");
        m_HighscoreTitle.text   = HelperFunctions.GetLocalization().GetLocalized(HIGHSCORE_TITLE,"");
    }

    void Update()
    {
    }

    /** Does nothing
        @param  string - name of the button
        @param  string - callback param of button
        @return none */
    public override void ButtonDown(string strIdent, string strCallbackParam)
    {
    }

    /** returns the state of the GameSetup state
        @param  none
        @return GameSetupState - current state */
    public GameSetupState GetState()
    {
        // Returns the stored state; it is updated only at the end of a successful SetState.
        return m_eState;
    }
    
	/** returns current state and current category in brain workout 
		necessary for game overlay backbutton
		@param 	iState - state reference
		@param	iOldCat - category reference
		@return none */
    public void GetSecondState(ref int iState, ref int iOldCat)
    {
    	// Returns the state as an int together with the chosen category, in the same form that
    	// SetGameSetupState takes, so a caller can save the position and later restore it.
    	iState = (int)m_eState;
    	iOldCat = m_iChosenCat;
    }

/** Starts GameSetupDisplay, generates object list for games depending on the category
    @param  none
    @return none */
    public void StartGameSetupDisplay( )
    {
        // Records the section in the profile handler, then enters category selection. From IDLE,
        // SetState slides the category panel in directly without a rotation.
        m_ProfileHandler.SectionEntered("GAMESLIST");
        SetState(GameSetupState.CATEGORY_SELECTION);
        // If the state was already CATEGORY_SELECTION, SetState returns early and this line alone
        // reapplies the category mask.
        SetNewAlphaTex(m_AlphaTexCategorySelection);
    }
    
    /** set state to idle and thus hide the game setup
        @return none
    */
    public void HideGameSetupDisplay()
    {
       // Going to IDLE hides whichever panel belongs to the current state; see the IDLE branch in
       // SetState.
       SetState(GameSetupState.IDLE);
    }

    /** hide category plane and show games plane
        @return none
    */	
    private void HideCatShowGames()
    {
        // Passed by name to GameWindowRotate in SetState, so renaming this method breaks that
        // transition. It swaps the panels, applies the game-selection mask and finalizes the
        // forward rotation.
        m_GameSelectionPlane.Translate(-100.0f,0,0);
        m_CategorySelectionPlane.Translate(TRANSLATE_DISTANCE,0,0);

        SetNewAlphaTex(m_AlphaTexGameSelection);
        
        m_ControlScript.GameWindowRotateFinalize();
        
        m_GameSelectionPlane.gameObject.SetActiveRecursively(true);
        m_CategorySelectionPlane.gameObject.SetActiveRecursively(false);
    }
    
    /** hide games plane and show category plane
        @return none
    */	
    private void HideGamesShowCat()
    {
        // Destroys the game buttons first, because the list is rebuilt from scratch the next time
        // a category is chosen.
        CleanUp();
        m_CategorySelectionPlane.Translate(-100.0f,0,0);
        m_GameSelectionPlane.Translate(TRANSLATE_DISTANCE,0,0);
        
        SetNewAlphaTex(m_AlphaTexCategorySelection);
        m_ControlScript.GameWindowRotateBackFinalize();

        m_CategorySelectionPlane.gameObject.SetActiveRecursively(true);
        m_GameSelectionPlane.gameObject.SetActiveRecursively(false);
    }

    /** hide game plane (used after full hide of main gle game selection)
        @return none
    */	
    private void HideGameShowGame()
    {
        // Pushes only the games panel aside and deactivates it, without bringing another panel in.
        m_GameSelectionPlane.Translate(TRANSLATE_DISTANCE,0,0);
        m_GameSelectionPlane.gameObject.SetActiveRecursively(false);
    }
    
    
	/** hide category plane and show multiplayer plane
        @return none
    */	
    private void HideCatShowMultiplayer()
    {
        // Called by name through GameWindowRotate when multiplayer is entered from category
        // selection.
        m_CategorySelectionPlane.Translate(TRANSLATE_DISTANCE,0,0);
        m_MultiplayerSelectionPlane.Translate(-100.0f,0,0);

        SetNewAlphaTex(m_AlphaTexMultiplayer);
        
        m_ControlScript.GameWindowRotateFinalize();
        
        m_CategorySelectionPlane.gameObject.SetActiveRecursively(false);
        m_MultiplayerSelectionPlane.gameObject.SetActiveRecursively(true);
    }
    
    /** hides multiplayer plane and show category plane
        @return none
    */	
    private void HideMultiplayerShowCat()
    {
        // Called by name through GameWindowRotateBack, so it finalizes with the back variant of
        // the rotation.
        m_CategorySelectionPlane.Translate(-100.0f,0,0);
        m_MultiplayerSelectionPlane.Translate(TRANSLATE_DISTANCE,0,0);
        
        SetNewAlphaTex(m_AlphaTexCategorySelection);
        m_ControlScript.GameWindowRotateBackFinalize();

        m_CategorySelectionPlane.gameObject.SetActiveRecursively(true);
        m_MultiplayerSelectionPlane.gameObject.SetActiveRecursively(false);
    }
    
    /** hides category plane and show casual plane
        @return none
    */	
    private void HideCatShowCasual()
    {
        // The casual panel takes the multiplayer alpha mask.
        m_CategorySelectionPlane.Translate(TRANSLATE_DISTANCE,0,0);
        m_CasualSelectionPlane.Translate(-100.0f,0,0);

        SetNewAlphaTex(m_AlphaTexMultiplayer);
        m_ControlScript.GameWindowRotateFinalize();
        
        m_CategorySelectionPlane.gameObject.SetActiveRecursively(false);
        m_CasualSelectionPlane.gameObject.SetActiveRecursively(true);
    }
    
    /** hides casual plane and show sudoku plane
        @return none
    */	
    private void HideCasualShowSudoku()
    {
        // No alpha mask is set here, so the sudoku panel keeps the mask already applied for the
        // casual panel.
        m_CasualSelectionPlane.Translate(TRANSLATE_DISTANCE,0,0);
        m_SudokuSelectionPlane.Translate(-100.0f,0,0);

        m_ControlScript.GameWindowRotateFinalize();
        
        m_CasualSelectionPlane.gameObject.SetActiveRecursively(false);
        m_SudokuSelectionPlane.gameObject.SetActiveRecursively(true);
    }
    
    /** hides sudoku plane and show casual plane
        @return none
    */	
    private void HideSudokuShowCasual()
    {
        // Reverses HideCasualShowSudoku; it too leaves the alpha mask unchanged.
        m_SudokuSelectionPlane.Translate(TRANSLATE_DISTANCE,0,0);
        m_CasualSelectionPlane.Translate(-100.0f,0,0);

        m_ControlScript.GameWindowRotateBackFinalize();
        
        m_SudokuSelectionPlane.gameObject.SetActiveRecursively(false);
        m_CasualSelectionPlane.gameObject.SetActiveRecursively(true);
    }
    
    
    /** hide casual plane and show category plane
        @return none
    */	
    private void HideCasualShowCat()
    {
        // Used when the casual back button returns to category selection.
        m_CasualSelectionPlane.Translate(TRANSLATE_DISTANCE,0,0);
        m_CategorySelectionPlane.Translate(-100.0f,0,0);

        SetNewAlphaTex(m_AlphaTexCategorySelection);
        m_ControlScript.GameWindowRotateBackFinalize();

        m_CasualSelectionPlane.gameObject.SetActiveRecursively(false);
        m_CategorySelectionPlane.gameObject.SetActiveRecursively(true);
    }

    /** hide casual plane and show games plane
        @return none
    */	
    private void HideCasualShowGames()
    {
        // Reached through GameWindowRotateBack when the casual back button returns to game
        // selection; the game buttons still exist because nothing cleaned them up on the way into
        // casual.
        m_CasualSelectionPlane.Translate(TRANSLATE_DISTANCE,0,0);
        m_GameSelectionPlane.Translate(-100.0f,0,0);

        SetNewAlphaTex(m_AlphaTexGameSelection);
        m_ControlScript.GameWindowRotateBackFinalize();
        
        m_GameSelectionPlane.gameObject.SetActiveRecursively(true);
        m_CasualSelectionPlane.gameObject.SetActiveRecursively(false);
    }


    /** hide games plane and show casual plane
        @return none
    */	
    private void HideGamesShowCasual()
    {
        // Reached through a forward rotation when casual mode is entered from game selection.
        m_CasualSelectionPlane.Translate(-100.0f,0,0);
        m_GameSelectionPlane.Translate(TRANSLATE_DISTANCE,0,0);
        
        SetNewAlphaTex(m_AlphaTexMultiplayer);
        m_ControlScript.GameWindowRotateFinalize();

        m_GameSelectionPlane.gameObject.SetActiveRecursively(false);
        m_CasualSelectionPlane.gameObject.SetActiveRecursively(true);
    }






	/** Set game setup mode
        @param  int - new state type
        @param  int - category to use
        @return none*/
    public void SetGameSetupState(int iState, int iOldCat)
    {
        // The int is cast straight to GameSetupState, and iOldCat must be 0 to 5 because it
        // indexes m_Categories directly. It only chooses which list to build: m_iChosenCat is left
        // unchanged.
        SetState((GameSetupState)iState);
        DisplayGameslist(m_Categories[iOldCat]);
    }
     
    /** Set state of game setup
        @param	GameSetupState - new state
        @return none*/
    private void SetState(GameSetupState eNewState)
    {
        // A repeated request returns at once, so no teardown runs, no character event fires and no
        // panel moves.
        if (m_eState == eNewState)
        {
            return;
        }

        // Leaving any active state clears the speech bubbles of both characters and any pending
        // bubble events; leaving IDLE skips this.
        if (m_eState != GameSetupState.IDLE) {
                m_ControlScript.m_CharacterManager.CleanUpBubbles("Prof");
                m_ControlScript.m_CharacterManager.CleanUpBubbles("Robo");

                m_ControlScript.m_EventMgr.ClearTBubbleEvents();
        }

        // First switch: teardown of the state being left. m_eState still holds the old state here
        // and in the second switch.
        switch (m_eState)
        {
            case GameSetupState.CATEGORY_SELECTION:
                // Leaving category selection destroys any buttons and highscore lines left in the
                // lists.
                CleanUp();
                break;

            case GameSetupState.GAME_SELECTION:
                break;

            case GameSetupState.HIGHSCORE_DISPLAY:
                // Leaving the highscore screen pushes it aside, destroys its lines, buttons and
                // both graphs, resets the period tab, and rebuilds the game list of m_iChosenCat,
                // because CleanUp also destroyed the game buttons. This rebuild happens whatever
                // the target state is.
                SoundManager.Play("bg_sfx_05_ui_openstats");
                m_HighscoreScreen.Translate(TRANSLATE_DISTANCE,0,0);
                m_HighscoreScreen.gameObject.SetActiveRecursively(false);

                CleanUp();
                CleanUpGraphs();
                DestroyDevelopmentGraphs();
                //set tab back to current display
                m_GraphPeriod.text      = CURRENT_DISPLAYED;
                m_eTimeGraphState       = TimeGraphState.TL_DISPLAY_WEEK;
                DisplayGameslist(m_Categories[m_iChosenCat]);

                break;

            case GameSetupState.IDLE:
                break;
                
          	case GameSetupState.MULTIPLAYER:
                break;
                
          	case GameSetupState.CASUAL:
                break;

          	case GameSetupState.SUDOKU:
                break;

            // For a value outside the enum, only a log entry is written, and the state stays as it
            // was.
            default:
                Debug.Log("SetState error: m_eState");
                return;
        }

        // Second switch: entry into the new state, where the way a panel comes in depends on the
        // old state.
        switch (eNewState)
        {
            case GameSetupState.CATEGORY_SELECTION:
                // From multiplayer, game selection or casual, the window rotates back and the
                // named callback swaps the panels afterwards. From any other state, including
                // IDLE, the category panel slides in directly.
                if (m_eState == GameSetupState.MULTIPLAYER)
                    m_ControlScript.GameWindowRotateBack(this, "HideMultiplayerShowCat", "");
                else if (m_eState == GameSetupState.GAME_SELECTION)
                    m_ControlScript.GameWindowRotateBack(this, "HideGamesShowCat", "");
                else if (m_eState == GameSetupState.CASUAL)
                    m_ControlScript.GameWindowRotateBack(this, "HideCasualShowCat", "");
                else
                {
                    m_CategorySelectionPlane.Translate(-100.0f,0,0);
                    m_CategorySelectionPlane.gameObject.SetActiveRecursively(true);
                    SetNewAlphaTex(m_AlphaTexCategorySelection);
                }
                
                // Fires the characters' category-screen event on every entry into this state.
                m_ControlScript.TriggerEvent("Chars_GamesList_Categories");
                
                break;

            // Rotates forward from category selection and backward from casual. Otherwise, as when
            // coming back from the highscore screen, the games panel never left, so only its mask
            // is reapplied.
            case GameSetupState.GAME_SELECTION:
                //check on what platter we need to go for rotation
                if (m_eState == GameSetupState.CATEGORY_SELECTION)
                     m_ControlScript.GameWindowRotate(this, "HideCatShowGames", "");
                else if (m_eState == GameSetupState.CASUAL)
                     m_ControlScript.GameWindowRotateBack(this, "HideCasualShowGames", "");     
                else 
                	SetNewAlphaTex(m_AlphaTexGameSelection); //for non-rotation
               
                m_ControlScript.TriggerEvent("Chars_GamesList_Games");

                break;

            case GameSetupState.HIGHSCORE_DISPLAY:
                // The compare button is first reset to unblocked and normal, then blocked again if
                // the card slider reports no comparison available, so a block from an earlier
                // visit never lingers.
                SoundManager.Play("bg_sfx_06_ui_opengameslist");
                // Do not allow to compare sessions
                m_CompareButtonHighscore.SetBlockTex(false);
                m_CompareButtonHighscore.SetNormalTex();
                if (!m_ControlScript.m_CardSliderScript.IsCompareAvaible(true,true)) {
                    m_CompareButtonHighscore.SetBlockTex(true);
                }
                
                SetNewAlphaTex(m_AlphaTexHighscore);
                
                // The highscore screen slides in over the game panel, which stays where it is and
                // is hidden only if the state later goes to IDLE.
                m_HighscoreScreen.Translate(-100.0f,0,0);

                m_HighscoreScreen.gameObject.SetActiveRecursively(true);
                
                m_ControlScript.TriggerEvent("Chars_Highscore");
           
                break;

            // Hides the panel that belongs to the state being left. For the highscore screen it
            // hides the games panel, because the screen itself was already put away in the first
            // switch.
            case GameSetupState.IDLE:
                //hide current plane | plane was rotated and will be rotated back via rotation function
                if (m_eState == GameSetupState.CATEGORY_SELECTION)
                {
                    m_CategorySelectionPlane.Translate(TRANSLATE_DISTANCE,0,0);
                    m_CategorySelectionPlane.gameObject.SetActiveRecursively(false);
                }
                else if (m_eState == GameSetupState.GAME_SELECTION || m_eState == GameSetupState.HIGHSCORE_DISPLAY)
                {
                    m_GameSelectionPlane.Translate(TRANSLATE_DISTANCE,0,0);
                    m_GameSelectionPlane.gameObject.SetActiveRecursively(false);
                }
                else if (m_eState == GameSetupState.MULTIPLAYER)
                {
					m_MultiplayerSelectionPlane.Translate(TRANSLATE_DISTANCE,0,0);
                   	m_MultiplayerSelectionPlane.gameObject.SetActiveRecursively(false);
                }
                else if (m_eState == GameSetupState.CASUAL)
                {
                    m_CasualSelectionPlane.Translate(TRANSLATE_DISTANCE,0,0);
                    m_CasualSelectionPlane.gameObject.SetActiveRecursively(false);
                }
                else if (m_eState == GameSetupState.SUDOKU) {
                    m_SudokuSelectionPlane.Translate(TRANSLATE_DISTANCE,0,0);
                    m_SudokuSelectionPlane.gameObject.SetActiveRecursively(false);
                }
                break;

            // Only an entry from category selection rotates the window; from any other state no
            // panel is moved.
            case GameSetupState.MULTIPLAYER:
            	if (m_eState == GameSetupState.CATEGORY_SELECTION)
                     m_ControlScript.GameWindowRotate(this, "HideCatShowMultiplayer", "");
                m_ControlScript.TriggerEvent("Chars_Multiplayer");
                break;
                
            case GameSetupState.CASUAL:
                // Saved for the casual back button. Coming back from sudoku stores SUDOKU here, so
                // a later casual back falls through to category selection.
                m_ePreviousState = m_eState;
                
            	// Entry from category or game selection rotates forward, entry from sudoku rotates
            	// back; from IDLE, as through EnterCasual, no panel is moved here.
            	if (m_eState == GameSetupState.CATEGORY_SELECTION)
                     m_ControlScript.GameWindowRotate(this, "HideCatShowCasual", "");
                else if (m_eState == GameSetupState.GAME_SELECTION)
                     m_ControlScript.GameWindowRotate(this, "HideGamesShowCasual", "");
                 else if (m_eState == GameSetupState.SUDOKU)
                      m_ControlScript.GameWindowRotateBack(this, "HideSudokuShowCasual", "");
                     
                break;

            case GameSetupState.SUDOKU:
                // Sudoku is shown only when entered from casual.
                if (m_eState == GameSetupState.CASUAL)
                    m_ControlScript.GameWindowRotate(this, "HideCasualShowSudoku", "");
                break;


            default:
                Debug.Log("SetState error: eNewState");
                return;
        }
        
        // Reached only after both switches succeed, so either default branch leaves the old state
        // in place.
        m_eState = eNewState;
    }

    /** Callback of cancel action of compare
    @param none
    @return none */
    public override void CanceledCompare()
    {
        
        // Clears only the Prof bubbles, then replays the highscore character event if the
        // highscore screen is still shown.
        m_ControlScript.m_CharacterManager.CleanUpBubbles("Prof");

        switch (m_eState)
        {
            case GameSetupState.HIGHSCORE_DISPLAY:
                m_ControlScript.TriggerEvent("Chars_Highscore");
                break;
        }
    }

    /** Callback of button release
        @param  string - button called
        @param  string - callback
        @return none */
    public override void ButtonRelease(string strIdent, string strCallback)
    {
        //generic button id's
        if (strIdent == MODE_BUTTON || strIdent == GAME_BUTTON)
        {           
            // Convert.ToInt32 throws on a callback that is not a number, so MODE and GAME buttons
            // must send numeric callbacks.
            int iChoice                 = Convert.ToInt32(strCallback);
            switch (m_eState)
            {
                case GameSetupState.CATEGORY_SELECTION:
                	 // Choice 0 hands over to the control center's brain workout without changing
                	 // this state.
                	 if (iChoice == 0) //brain workout
                     {
                    	 m_ControlScript.EnterBrainWorkout();
                     }
                     else if (iChoice == 1) // multiplayer
                     {
                     	// The state changes first so the rotation toward the multiplayer panel
                     	// starts; DisplayMultiplayer then fills its texts and sets the online
                     	// button block.
                     	SetState(GameSetupState.MULTIPLAYER);
                    	DisplayMultiplayer();
                     }
                     else if (iChoice > 1) //certain category - is one of the brain games game
                     {
  						// SetState does not read m_iChosenCat for this transition, so setting it
  						// afterwards is enough. For example, callback 4 gives m_iChosenCat 2, the
  						// calculation category; callbacks above 7 fall outside the array.
  						SetState(GameSetupState.GAME_SELECTION);
	                    m_iChosenCat            = iChoice-2;
   
	                    //display display of last choosen category
	                    DisplayGameslist(m_Categories[m_iChosenCat]);
	
	                    //category name display
	                    m_CategoryName.text     = HelperFunctions.GetLocalization().GetLocalized(m_Categories[m_iChosenCat].m_strCategoryName);
	                }
                	
                    break;

                case GameSetupState.GAME_SELECTION:
                    // read in standard game settings
                    int iDifficulty     = m_ProfileHandler.GetDifficultyArea(m_Categories[m_iChosenCat].GetGameIdent(iChoice));
                    int iQuantity       = m_Categories[m_iChosenCat].GetGameQuantity(m_Categories[m_iChosenCat].GetGameIdent(iChoice));
                    
                    m_GameSetupScript.StoreGameSettings(m_Categories[m_iChosenCat].m_strCategoryName, m_Categories[m_iChosenCat].GetGameIdent(iChoice), 
                                                        iDifficulty, iQuantity, 
                                                        m_Categories[m_iChosenCat].GetGameIcon(iChoice), m_Categories[m_iChosenCat].GetCategoryIcon());
                    
                    // The settings must be stored before LoadGame reads them; the setup display is
                    // then sent to IDLE.
                    m_GameSetupScript.LoadGame(m_Categories[m_iChosenCat].GetGameIdent(iChoice));
                    
                    HideGameSetupDisplay();

                    break;
            }
        }
        
        //highscore display
        else if (strIdent == HIGHSCORE_BUTTON)
        {               
            // The state changes first, which slides the screen in and sets the compare button. The
            // headers, graph and score lines are then built for the game whose index the highscore
            // button sent.
            SetState(GameSetupState.HIGHSCORE_DISPLAY);
            m_ProfileHandler.SectionEntered("HIGHSCORES");
            
            //get highscore data of game
            int iChoice                 =  Convert.ToInt32(strCallback);
            m_eTimeGraphState           = TimeGraphState.TL_DISPLAY_WEEK;
            
            //load headlines and icons
            m_HSGameIdent.text          = HelperFunctions.GetLocalization().GetLocalized(TITLE,m_Categories[m_iChosenCat].GetGameIdent(iChoice));
            m_HSGameCategory.text       = HelperFunctions.GetLocalization().GetLocalized(m_Categories[m_iChosenCat].m_strCategoryName);
            m_HSGameIcon.renderer.material.mainTexture     = m_Categories[m_iChosenCat].GetGameIcon(iChoice);
            m_HSCategoryIcon.renderer.material.mainTexture = m_Categories[m_iChosenCat].GetCategoryIcon();
                        
            // Builds graph slot 0 and the three own score lines.
            GetHighscoreData(m_Categories[m_iChosenCat].GetGameIdent(iChoice));
            
            //save game for comparison
            m_strCompareGameIdent       = m_Categories[m_iChosenCat].GetGameIdent(iChoice);                       
        }

        //backbutton
        else if (strIdent == BACK_BUTTON)
        {
            // The back button walks highscore, then game selection, then category selection, and
            // does nothing on the category screen. Multiplayer, casual and sudoku have their own
            // back callbacks, so here they only log.
            switch (m_eState)
            {
                case GameSetupState.CATEGORY_SELECTION:
                    //hide game setup
                    break;

                case GameSetupState.GAME_SELECTION:
                    SetState(GameSetupState.CATEGORY_SELECTION);
                    break;

                case GameSetupState.HIGHSCORE_DISPLAY:
                    SetState(GameSetupState.GAME_SELECTION);
                    break;

                default:
                    Debug.Log("button release: m_eState error!");
                    return;
            }
        }
        
        //change in displayng statistics (week, month, alltime)
        else if (strIdent == PERIOD_BUTTON)        {
            // Callback 0 selects the current week, 1 the recent month and 2 all time. Both graphs
            // are cleaned before redrawing, so any other value only logs and leaves the graphs
            // cleaned.
            int iChoice         = Convert.ToInt32(strCallback);

            CleanUpGraphs();
            switch (iChoice)
            {
                case 0:
                    m_eTimeGraphState = TimeGraphState.TL_DISPLAY_WEEK;
                    m_GraphPeriod.text      =CURRENT_DISPLAYED;
                    ShowCurrentGraphs();
                    break;

                case 1:
                    m_eTimeGraphState = TimeGraphState.TL_DISPLAY_MONTH;
                    m_GraphPeriod.text      =RECENT_DISPLAYED;
                    ShowRecentGraphs();
                    break;

                case 2:
                    m_eTimeGraphState = TimeGraphState.TL_DISPLAY_ALLTIME;
                    m_GraphPeriod.text      =ALLTIME_DISPLAYED;
                    ShowAlltimeGraphs();

                    break;

                default:
                    Debug.Log("ButtonRelease error: iChoice");
                    return;
            }
        }

        //compare button
        else if (strIdent.Equals(COMPARE_BUTTON))
        {
            // Clears both characters' bubbles, then hands this instance to the card slider. The
            // chosen buddy is handled in SetCompareProfileName and a cancel in CanceledCompare.
            m_ControlScript.m_CharacterManager.CleanUpBubbles("Prof"); //TooltipBubbles do not belong to speaking character
			m_ControlScript.m_CharacterManager.CleanUpBubbles("Robo"); 
            //continue with card slider screen
            m_ControlScript.TriggerEvent("Chars_Compare_Highscore");
			m_ControlScript.ShowCardSliderScreen(this, true, true,false, false);
        }
		
		
		else if (strIdent == MULTIPLAYER_BUTTON)        {
            // Callback 0 goes back to categories, 1 starts hotseat and 2 starts an online session;
            // each is tested separately.
            int iChoice         = Convert.ToInt32(strCallback);
            
            if (iChoice == 0)	SetState(GameSetupState.CATEGORY_SELECTION);
            if (iChoice == 1)	m_ControlScript.EnterHotSeat();
            if (iChoice == 2)	m_ControlScript.EnterOnlineSession();

        }
        
        else if (strIdent==CASUAL_BUTTON) {
        	// Returns to the screen casual was entered from; any other recorded state, such as
        	// SUDOKU, falls back to category selection.
        	if (strCallback=="back") {
	        	if (m_ePreviousState==GameSetupState.CATEGORY_SELECTION)
	                SetState(GameSetupState.CATEGORY_SELECTION);
	        	else if (m_ePreviousState==GameSetupState.GAME_SELECTION) {
	        		SetState(GameSetupState.GAME_SELECTION);
	        	} else {
	        		SetState(GameSetupState.CATEGORY_SELECTION);
	        	}
        	}
        	// The sudoku texts are filled before the state change that rotates the sudoku panel
        	// in.
        	if (strCallback=="sudoku") {
        		DisplaySudoku();
        		SetState(GameSetupState.SUDOKU);
        	}
        	
        	if (strCallback=="brainstorm") {
                // Brainstorm is launched directly with difficulty 0, quantity 1 and casual icon 1,
                // without entering another state.
                m_GameSetupScript.StoreGameSettings(CAT_CASUAL, BRAINSTORM_IDENT, 0, 1, m_Categories[5].GetGameIcon(1), m_Categories[5].GetCategoryIcon());
                m_GameSetupScript.LoadGame(BRAINSTORM_IDENT);
        	}
        }
        
        else if (strIdent==SUDOKU_BUTTON) {
        	// Returning to casual rotates back and overwrites m_ePreviousState with SUDOKU.
        	if (strCallback=="back") {
	        	SetState(GameSetupState.CASUAL);
        	}
        	
        	if (strCallback=="easy") {
 				// The three difficulty callbacks differ only in the difficulty passed, 1, 2 or 3;
 				// all use casual icon 0 and quantity 1.
 				m_GameSetupScript.StoreGameSettings(CAT_CASUAL, SUDOKU_IDENT, 1, 1, m_Categories[5].GetGameIcon(0), m_Categories[5].GetCategoryIcon());
                m_GameSetupScript.LoadGame(SUDOKU_IDENT);
        	}
        	
        	if (strCallback=="medium") {
 				m_GameSetupScript.StoreGameSettings(CAT_CASUAL, SUDOKU_IDENT, 2, 1, m_Categories[5].GetGameIcon(0), m_Categories[5].GetCategoryIcon());
                m_GameSetupScript.LoadGame(SUDOKU_IDENT);
        	}

        	if (strCallback=="hard") {
 				m_GameSetupScript.StoreGameSettings(CAT_CASUAL, SUDOKU_IDENT, 3, 1, m_Categories[5].GetGameIcon(0), m_Categories[5].GetCategoryIcon());
                m_GameSetupScript.LoadGame(SUDOKU_IDENT);
        	}
        }
    }
    
    /** method for creation of games
        @param  Category cat - Category object that contains games list
        @return none */
    private void DisplayGameslist(Category cat)
    {       
        //move iterator through game order list
        for (int iLoop = 0; iLoop < cat.GetGameCnt(); iLoop++)
            for (int iCatsNr = 0; iCatsNr< cat.GetGameCnt(); iCatsNr++)
            {   
                //place buttons
                if ((iLoop+1) == cat.m_iGameOrderList[iCatsNr])
                {                       
                    //set transform for instatiation
                    Transform instButton = (Transform)Instantiate(m_GameSelectionButton, m_ButtonAncorUp.position,m_GameSelectionButton.rotation);
                        
                    // The outer loop walks display slots and the inner loop searches for the game
                    // whose m_iGameOrderList entry equals slot + 1, so games appear in their
                    // order-number sequence. With order list {2,1,3}, game 1 takes slot 0, game 0
                    // slot 1 and game 2 slot 2. A game whose order number matches no slot gets no
                    // button, and a repeated number puts two buttons in one slot.
                    GameSelectionButton sub = new GameSelectionButton(instButton);
                        
                    m_GameSelectionButtonList.Add(sub);
                        
                    // Moves the new button down from the upper anchor by its display slot times
                    // m_fTransflate, then parents it to the games panel so it moves and hides with
                    // that panel.
                    m_GameSelectionButtonList[m_GameSelectionButtonList.Count-1].m_Root.Translate(0,m_fTransflate*iLoop,0);                        
                    m_GameSelectionButtonList[m_GameSelectionButtonList.Count-1].m_Root.parent = m_GameSelectionPlane;
                    
                   
                    
                    m_GameSelectionButtonList[m_GameSelectionButtonList.Count-1].m_GameSelectionButtonScript.SetButtonText(HelperFunctions.GetLocalization().GetLocalized(TITLE, cat.GetGameIdent(iCatsNr)));
                    // The callback carries the game index iCatsNr, which ButtonRelease uses for
                    // both launching and the highscore screen.
                    m_GameSelectionButtonList[m_GameSelectionButtonList.Count-1].m_GameSelectionButtonScript.m_strCallbackParam = Convert.ToString(iCatsNr);
                    // The tooltip ident and its parameter are both the game ident prefixed with
                    // "TT_".
                    m_GameSelectionButtonList[m_GameSelectionButtonList.Count-1].m_GameSelectionButtonScript.m_strToolTipIdent = "TT_"+cat.GetGameIdent(iCatsNr);
                    m_GameSelectionButtonList[m_GameSelectionButtonList.Count-1].m_GameSelectionButtonScript.m_strToolTipParam = "TT_"+cat.GetGameIdent(iCatsNr);
                    
                    //show high score of game selection button
                    ScoreData[] datum = m_ProfileHandler.GetTopScores(cat.GetGameIdent(iCatsNr));
                    // A null score array ends the whole method: later games get no button, and the
                    // category icon and tooltip below are not updated.
                    if(datum==null)
                    {
                        Debug.Log("Score Data Array null for ident " + cat.GetGameIdent(iCatsNr));
                        return;
                    }
                    // The highscore button shows the first entry of the top-score array.
                    m_GameSelectionButtonList[m_GameSelectionButtonList.Count-1].m_GameHighscoreButtonScript.SetButtonText(Convert.ToString(datum[0].score));
                    m_GameSelectionButtonList[m_GameSelectionButtonList.Count-1].m_GameHighscoreButtonScript.m_strCallbackParam = Convert.ToString(iCatsNr);
                                        
                    // A value of 0 for the game's locked data marks the game as locked: both
                    // buttons get blocked textures and the locked tooltip, and the icon gets the
                    // locked texture. Any other value shows the game's own icon and description
                    // tooltip.
                    int iLoc = Convert.ToInt32(m_ProfileHandler.GetGameData(cat.GetGameIdent(iCatsNr), LOCKED));
                    if (iLoc == 0)
                    {
                        m_GameSelectionButtonList[m_GameSelectionButtonList.Count-1].m_GameSelectionButtonScript.SetBlockTex(true);
                        m_GameSelectionButtonList[m_GameSelectionButtonList.Count-1].m_GameHighscoreButtonScript.SetBlockTex(true);
                        m_GameSelectionButtonList[m_GameSelectionButtonList.Count-1].m_GameSelectionButtonScript.m_strBlockedToolTipIdent = "locked_gamesandtrophies";
                        m_GameSelectionButtonList[m_GameSelectionButtonList.Count-1].m_GameHighscoreButtonScript.m_strBlockedToolTipIdent = "locked_gamesandtrophies";
                        m_GameSelectionButtonList[m_GameSelectionButtonList.Count-1].SetLockedIcon(m_GameLockedTexture);
                    }
                    else
                    {
                        // The game icon texture is set without enabling the icon renderers; only
                        // SetLockedIcon enables them.
                        m_GameSelectionButtonList[m_GameSelectionButtonList.Count-1].SetIconPlaneTexture(cat.GetGameIcon(iCatsNr));
                        ((ToolTipScript)m_GameSelectionButtonList[m_GameSelectionButtonList.Count-1].m_IconTooltip).m_strIdent = "desc_"+cat.GetGameIdent(iCatsNr);
                    }                    
                }
            }
            
            //show category icon on brainworkoutscreen
            m_CategoryIcon.renderer.material.mainTexture = cat.GetCategoryIcon();
                       
            //get category specific tooltips
            ToolTipScript CatToolTipScript = (ToolTipScript)m_CategoryIcon.GetComponent("ToolTipScript");
            // Only logic, memory, calculation and vision map to a name; daily and casual keep the
            // empty string, giving the ident "brain_capacity_".
            string strCategoryIdentifier = "";
            switch (cat.m_strCategoryName)
            {
                case CAT_LOGIC:
                    strCategoryIdentifier = "logic";
                break;
            
                case CAT_MEMORY:
                    strCategoryIdentifier = "memory";
                break;
                
                case CAT_CALC:
                    strCategoryIdentifier = "calculation";
                break;
                
                case CAT_VISION:
                    strCategoryIdentifier = "vision";
                break;                
            }
            
            CatToolTipScript.m_strIdent = "brain_capacity_" + strCategoryIdentifier;
    }

/** Cleans up game list and all possible elements of the objects in it
    @param  none
    @return none */
    void CleanUp()
    {
        //destroy all highscore elements
        for (int i = 0; i < m_HighscoreLineList.Count; i++)
        {
            // Destroys the highscore lines and the game buttons and empties both lists; Unity's
            // Destroy takes effect at the end of the frame, but the lists are cleared at once.
            Destroy(m_HighscoreLineList[i].m_Root.gameObject);
        }
        m_HighscoreLineList.Clear();

        for (int i = 0; i < m_GameSelectionButtonList.Count; i++)
        {                      
            Destroy(m_GameSelectionButtonList[i].m_Root.gameObject);
        }
        m_GameSelectionButtonList.Clear();
    }
    
    /** Destroy game list GO
        @param  none
        @return none */
    private void DestroyGameslist()
    {
        // Removes the buttons and lines, then the game object held in m_Root.
        CleanUp();
        Destroy(m_Root);
    }
    
    /** helper method to set new alpha tex (highscore display or not)
        @param 	Texture new alpha mask
        @return none */
    private void SetNewAlphaTex(Texture t)
    {
        // Every panel mask change goes through this one call to the control center.
        m_ControlScript.SetAlphaMask(t);
    }

    /** Resume RC algorithms
        @param  bool - unused
        @return none */
    public override void Exit(bool bRegular)
    {
        // The flag is ignored. The lists are cleaned, the state goes to IDLE, which hides the
        // current panel, and control returns to the control center.
        CleanUp();
        SetState(GameSetupState.IDLE);
        m_ControlScript.ReturnToIdle();
    }

    /** comparison with a local buddy or no buddy in profile selection
    @param      string strProfile - compare profile name
                strOriginalProfle - original, selected profile at the beginning
    @return 	none */
    public override void SetCompareProfileName(string strProfile, string strOriginalProfile)
    {
        
        // Clears the Prof bubbles, replays the highscore event while that screen is shown, and
        // then builds the buddy graph and the four-line list for the game stored by the highscore
        // button.
        m_ControlScript.m_CharacterManager.CleanUpBubbles("Prof");
        switch (m_eState)
        {
            case GameSetupState.HIGHSCORE_DISPLAY:
                m_ControlScript.TriggerEvent("Chars_Highscore");
                break;
        }
        SetBuddyDevelopmentData(strProfile,strOriginalProfile, m_strCompareGameIdent);
    }
    
	/** Gets game development specific data of current main profile
        @param	strGameIdent
        @return none */
    private void GetHighscoreData(string strGameIdent)
    {
        //gather stat data

        if (m_ControlScript!=null)
        {
            // Each missing object only logs; the graph and score lines below are built even when
            // the statistics script could not be updated.
            if (m_ControlScript.m_StatisticsManager!=null)
            {
                if (m_ControlScript.m_StatisticsManager.GetStatisticsScript()!=null)
                {  
                    m_ControlScript.m_StatisticsManager.GetStatisticsScript().SetStatisticScores(strGameIdent);
                }
                else {
                    Debug.Log("stats script null");
                }
            }
            else{
                Debug.Log("smgr null");
            }
        }
        else{
            Debug.Log("CC null");
        }

//get local player game data
        
        //set CurrentStats as initial graph
        m_eTimeGraphState           = TimeGraphState.TL_DISPLAY_WEEK;
        
        //set graphname
        m_GraphPeriod.text          = CURRENT_DISPLAYED;

        //set graph array
        LineRenderer Graph          = (LineRenderer)Instantiate(m_Graph, m_Graph.transform.position, m_Graph.transform.rotation);
        // Parenting the graph to the highscore screen makes it move and deactivate together with
        // that screen.
        Graph.transform.parent      = m_HighscoreScreen;
        
        
        // The anchor order, top-left then bottom-right, is the same one SetBuddyDevelopmentData
        // uses.
        Transform[] GraphAncs       = new Transform[2];
        GraphAncs[0]                = m_GraphTopLeftAncor;
        GraphAncs[1]                = m_GraphBottomRightAncor;

        // One series per period tab: week, four weeks and all time.
        int[] alltimeEntries = m_ProfileHandler.GetGameStatsAlltime(strGameIdent);
        int[] last4weeksEntries = m_ProfileHandler.GetGameStatsLast4Weeks(strGameIdent);
        int[] last7DaysEntries = m_ProfileHandler.GetGameStatsLast7Days(strGameIdent);

        if (Graph==null)
        {
            Debug.LogError("line renderer no more!");
            return;
        }

        // Slot 0 is the selected profile, drawn with texture 0; it starts on the current graph to
        // match the caption set above.
        m_Graphs[0] = new StatisticsGraph(Graph,
                                          m_GraphTexture[0],
                                          GraphAncs,
                                          last7DaysEntries,
                                          last4weeksEntries,
                                          alltimeEntries,
                                          m_GraphDot,
                                          false,
                                          m_GraphLabelAncors,
                                          m_GraphYLabel,
                                          m_GraphXLabelLeft,
                                          m_GraphXLabelRight,
                                          m_GraphYLabelDotTexture,
                                          m_ProfileHandler.GetUserData(CREATIONDATE));
       
        m_Graphs[0].ShowCurrentGraph();
        
        //get highscore from profile listhandler
        ScoreData[] scoreList = m_ProfileHandler.GetTopScores(strGameIdent);
        
        //create game list
        for (int i = 0; i < 3; i++)
        {
            // Builds exactly three lines for ranks 1 to 3, so the top-score array must hold at
            // least three entries.
            PlayerHighscoreLine local                 = null;
                        
            Transform HighscoreLine                   = (Transform)Instantiate(m_HSHighscoreLine, m_HSHighscoreLine.position, m_HSHighscoreLine.rotation);
            HighscoreLine.parent =                      m_HighscoreScreen;

            // Only a positive score fills the line; zero or less keeps the "- -" placeholders.
            int iLocs                              = scoreList[i].score;
            string strName                         = "- -";
            string strHighscore                    = "- -";
            string strDate                         = "- -";
            
            //does the intry exist, fill with text
            if (iLocs > 0)
            {
            
                //fetch name
                string strLoc                      = "";
                string password                    = "";
                // Every filled line takes the current server login name, since all three scores
                // belong to the selected profile.
                m_ProfileHandler.GetServerLoginData(ref strLoc, ref password);
                strName                            = strLoc;

                //set highscore points
                strHighscore                       = Convert.ToString(iLocs);

                //display date
                strDate = scoreList[i].datum.Day.ToString("00") + " ";
                // The day is padded to two digits (5 becomes "05"), followed by the first three
                // characters of the localized month name and a four-digit year; a localized month
                // name shorter than three characters makes Substring throw.
                strDate+= HelperFunctions.GetLocalization().GetLocalized(MONTH + scoreList[i].datum.Month.ToString(), "").Substring(0, 3);
                strDate += ". " + scoreList[i].datum.Year.ToString("0000");
            }
            
             //create new object
            local                                    = new PlayerHighscoreLine(HighscoreLine, strName, strHighscore, strDate, i+1);
            // The line is placed at the three-entry anchors, and its rank number i + 1 picks the
            // matching rank icon.
            local.SetPosition(m_HSHighscoreAncors3[i]);
            m_HighscoreLineList.Add(local);

        }   
    }   
    
    /// <summary>
    /// Log file written only by SetBuddyDevelopmentData to trace where the buddy data comes from.
    /// </summary>
    LogFile logStats = new LogFile("StatisticsLog");

    /** Sets Buddy graph
    	@param strName - buddy name
    	@return none */
    private void SetBuddyDevelopmentData(string strBuddyName, string strOriginalPlayer, string strGameIdent)
    {
        // Removes a previous buddy graph first; the slot is emptied only when its line object
        // existed and was destroyed.
        if (m_Graphs[1]!=null)
        {
            m_Graphs[1].CleanUp();
            if (m_Graphs[1].m_GraphLine!=null) {
                Destroy(m_Graphs[1].m_GraphLine.gameObject);
                m_Graphs[1] = null;
            }
        }

        int[] alltimeEntries = null;
        int[] last4weeksEntries = null;
        int[] last7DaysEntries = null;
        //get highscore from profile listhandler
        ScoreData[] scoreList = m_ProfileHandler.GetTopScores(strGameIdent);
        ScoreData[] buddyKey = null;
        logStats.Note("is buddy local? name: "+strBuddyName+" is local? "+m_ControlScript.m_CardSliderScript.IsLocalProfile());
        // A remote buddy's data comes from the buddy getters. A local buddy is read by making it
        // the active profile, calling the same getters used for the selected profile, and
        // restoring strOriginalPlayer afterwards.
        if (!m_ControlScript.m_CardSliderScript.IsLocalProfile())
        {
            alltimeEntries      = m_ProfileHandler.GetBuddyGameStatsAlltime(strGameIdent);
            last4weeksEntries   = m_ProfileHandler.GetBuddyGameStatsLast4Weeks(strGameIdent);
            last7DaysEntries    = m_ProfileHandler.GetBuddyGameStatsLast7Days(strGameIdent);
            buddyKey = m_ProfileHandler.GetBuddyTopScores(strGameIdent);

            logStats.Note("active buddy profile: "+strBuddyName+" gmae: "+strGameIdent+" score data? : "+(buddyKey==null));
            
        }
        else
        {
            m_ProfileHandler.SetActiveProfile(strBuddyName);
            alltimeEntries      = m_ProfileHandler.GetGameStatsAlltime(strGameIdent);
            last4weeksEntries   = m_ProfileHandler.GetGameStatsLast4Weeks(strGameIdent);
            last7DaysEntries    = m_ProfileHandler.GetGameStatsLast7Days(strGameIdent);
            buddyKey = m_ProfileHandler.GetTopScores(strGameIdent);

            logStats.Note("active local buddy profile: "+strBuddyName+" gmae: "+strGameIdent+" score data? : "+(buddyKey==null));
            // These loops only log each value of the local buddy's three series, while the buddy
            // is still the active profile.
            for (int i=0;i<alltimeEntries.Length;i++) {
                logStats.Note("buddy: "+m_ProfileHandler.GetActiveProfile()+" alltime: "+i+" score: "+alltimeEntries[i]);
            }
            for (int i=0;i<last4weeksEntries.Length;i++) {
                logStats.Note("buddy: "+m_ProfileHandler.GetActiveProfile()+" recent: "+i+" score: "+last4weeksEntries[i]);
            }
            for (int i=0;i<last7DaysEntries.Length;i++) {
                logStats.Note("buddy: "+m_ProfileHandler.GetActiveProfile()+" current: "+i+" score: "+last7DaysEntries[i]);
            }
            m_ProfileHandler.SetActiveProfile(strOriginalPlayer);
        }
        
        
        
//get buddy game data
        LineRenderer Graph          = null;
        Transform[] GraphAncs       = new Transform[2];     
        
        // A fresh copy of the line renderer template is placed under the highscore screen, just
        // like slot 0.
        Graph                       = (LineRenderer)Instantiate(m_Graph, m_Graph.transform.position, m_Graph.transform.rotation);
        Graph.transform.parent      = m_HighscoreScreen;
        GraphAncs[0]                = m_GraphTopLeftAncor;
        GraphAncs[1]                = m_GraphBottomRightAncor;
       
        if(Graph==null) //display Current
        {
            Debug.LogError("line renderer is null");
            return;
        }
            // Slot 1 holds the buddy, drawn with texture 1 and the same anchors and labels as slot
            // 0.
            m_Graphs[1] = new StatisticsGraph(Graph,
                                            m_GraphTexture[1],
                                            GraphAncs,
                                            last7DaysEntries,
                                            last4weeksEntries,
                                            alltimeEntries,
                                            m_GraphDot,
                                            false,
                                            m_GraphLabelAncors,
                                            m_GraphYLabel,
                                            m_GraphXLabelLeft,
                                            m_GraphXLabelRight,
                                            m_GraphYLabelDotTexture,
                                            m_ProfileHandler.GetUserData(CREATIONDATE));
        

        m_Graphs[1].ShowCurrentGraph();
        
        
        //enter data into highscore screen
        ScoreData[] highscore = new ScoreData[4];
        // Combines four entries: slots 0 to 2 hold the selected profile's top three and slot 3 the
        // buddy's best score, and buddyIndex marks which line takes the buddy's name.
        int buddyIndex=0;
        for (int i=0;i<3;i++) {
            highscore[i]=scoreList[i];
        }
        // Reads the buddy's first score entry, so the buddy score array must be non-null and
        // non-empty.
        logStats.Note("score of buddy: "+buddyKey[0].score);
        highscore[3]=buddyKey[0];
        buddyIndex=3;
        
        //clean highscore list
        for (int i = 0; i < m_HighscoreLineList.Count; i++){
            // The three lines from GetHighscoreData are destroyed before the four-line layout is
            // built.
            Destroy(m_HighscoreLineList[i].m_Root.gameObject);
        }        
        m_HighscoreLineList.Clear();
    
         //create game list (4)
        for (int i = 0; i < 4; i++)
        {
            // Builds four lines with the same formatting as GetHighscoreData.
            PlayerHighscoreLine local               = null;
            
            Transform HighscoreLine                 = (Transform)Instantiate(m_HSHighscoreLine, m_HSHighscoreLine.position, m_HSHighscoreLine.rotation);
            HighscoreLine.parent                    = m_HighscoreScreen;
            
            int iLocs                               = highscore[i].score;
            string strName                          = "- -";
            string strHighscore                     = "- -";
            string strDate                          = "- -";
            
            //does the intry exist, fill with text
            if (iLocs > 0)
            {
                //fetch name
                string strLoc                       = "";
                string password                     = "";

                // Own entries show the server login name, and the buddy's entry shows the name
                // passed in.
                if (i!=buddyIndex) m_ProfileHandler.GetServerLoginData(ref strLoc, ref password);
                else strLoc=strBuddyName;
                strName                             = strLoc;

                //set highscore points
                strHighscore                        = Convert.ToString(iLocs);

                //display date
                strDate = highscore[i].datum.Day.ToString("00") + " ";
                strDate+= HelperFunctions.GetLocalization().GetLocalized(MONTH + highscore[i].datum.Month.ToString(), "").Substring(0, 3);
                strDate += ". " + highscore[i].datum.Year.ToString("0000");
            }
            
            //create new object
            if (i == 3)
                local = new PlayerHighscoreLine(HighscoreLine, strName, strHighscore, strDate, 0);
            else
                local = new PlayerHighscoreLine(HighscoreLine, strName, strHighscore, strDate, i+1);
            // Uses the four-entry anchors; the buddy line, index 3, gets rank 0 and so shows only
            // the compare icon.
            local.SetPosition(m_HSHighscoreAncors4[i]);
            m_HighscoreLineList.Add(local);
        }
    }

/** Show current graph - disable others
    @param	none
    @return none */
    private void ShowCurrentGraphs()
    {           
        // Null slots are skipped, so these calls work both with and without a buddy graph.
        for (int i=0;i<m_Graphs.Length;i++) 
        {
        	if (m_Graphs[i] != null)
	            m_Graphs[i].ShowCurrentGraph();
        }
    }

/** Show recent graph - disable others
    @param	none
    @return none */
    private void ShowRecentGraphs()
    {
        for (int i=0;i<m_Graphs.Length;i++) 
        {
        	if (m_Graphs[i] != null)
	            m_Graphs[i].ShowRecentGraph();
        }
    }

/** Show highscore graph - disable others
    @param	none
    @return none */
    private void ShowAlltimeGraphs()
    {
        for (int i=0;i<m_Graphs.Length;i++) 
        {
        	if (m_Graphs[i] != null)
	            m_Graphs[i].ShowAlltimeGraph();
        }
    }

    /** Cleans up all graphs
        @param	none
        @return none */
    private void CleanUpGraphs()
    {
        // Calls each graph's own CleanUp but keeps it in its slot, so the period handler can
        // redraw it straight away.
        for (int i=0;i<m_Graphs.Length;i++)
        {
        	if (m_Graphs[i] != null)
	            m_Graphs[i].CleanUp();
        }
    }

    /** Cleans up all development curves
    @param	none
    @return none */
    private void DestroyDevelopmentGraphs()
    {
        // For each slot whose line exists, destroys the line object and every object in the graph,
        // dot, label and label-dot lists, then empties the slot; a slot whose line is null is left
        // as it is.
        for (int i=0;i<m_Graphs.Length;i++) 
        {
	        if (
                    (m_Graphs[i] != null) && 
                    (m_Graphs[i] != null) &&
                    (m_Graphs[i].m_GraphLine != null)
                )
	        {
	            Destroy(m_Graphs[i].m_GraphLine.gameObject);
	            
	            for (int j=0;j<m_Graphs[i].m_GraphList.Count;j++) {
                    if (m_Graphs[i].m_GraphList!=null) {
                        Destroy(m_Graphs[i].m_GraphList[j].gameObject);
                    }
	            }
                for (int j = 0; j < m_Graphs[i].m_GraphDotList.Count; j++)
                {
                    if (m_Graphs[i].m_GraphDotList != null)
                    {
                        Destroy(m_Graphs[i].m_GraphDotList[j].gameObject);
                    }
                }
                for (int j = 0; j < m_Graphs[i].m_YLabelList.Count; j++)
                {
                    if (m_Graphs[i].m_YLabelList != null)
                    {
                        Destroy(m_Graphs[i].m_YLabelList[j].gameObject);
                    }
                }
                for (int j = 0; j < m_Graphs[i].m_GraphLabelDotList.Count; j++)
                {
                    if (m_Graphs[i].m_GraphLabelDotList != null)
                    {
                        Destroy(m_Graphs[i].m_GraphLabelDotList[j].gameObject);
                    }
                }
                m_Graphs[i] = null;
            }
        }
    }
    
    /** Called in multiplayer mode - set multiplayer button tt and block tex
        @param		none
        @return 	none */
    private void DisplayMultiplayer()
    {
    	// The online button is re-evaluated on every entry: blocked unless the online listener
    	// reports a login.
    	m_ProfileHandler.SectionEntered("MULTIPLAYER");
    	//check if server not logged in and block button if not
    	if (m_ControlScript.m_OnlineSession.GetListener().IsLoggedIn())
		{
        	m_MultiplayerOnlineButton.SetBlockTex(false);
		}
		else
		{
		    m_MultiplayerOnlineButton.SetBlockTex(true);
		}

        // The header reuses the same localization key as the main screen's multiplayer heading.
        m_MultiplayerHeader.text        = HelperFunctions.GetLocalization().GetLocalized(MULTIPLAYER,"");
        m_MultiplayerHotseat.text       = HelperFunctions.GetLocalization().GetLocalized(HOTSEAT,"");
        m_MultiplayerOnlineSession.text = HelperFunctions.GetLocalization().GetLocalized(ONLINE_SESSION,"");

    }
    
    /** Enter casual games mode */
    public void EnterCasual() {
    	// Public way into casual mode: the state changes first, then the casual texts are filled.
    	SetState(GameSetupState.CASUAL);
        DisplayCasual();
    }
    
    private void DisplayCasual() {
        m_CasualHeaderText.text  = HelperFunctions.GetLocalization().GetLocalized(CASUAL,"");
        // Game titles use the TITLE key with the game ident as context, the same call
        // DisplayGameslist uses for its button texts.
        m_CasualSudokuText.text  = HelperFunctions.GetLocalization().GetLocalized(TITLE,SUDOKU_IDENT);
        m_CasualBrainstormText.text  = HelperFunctions.GetLocalization().GetLocalized(TITLE,BRAINSTORM_IDENT);
    }
    
    private void DisplaySudoku() {
        // Each difficulty label is looked up with the sudoku ident as context.
        m_SudokuHeaderText.text  = HelperFunctions.GetLocalization().GetLocalized(DIFFICULTY,"");
        m_SudokuEasyText.text  = HelperFunctions.GetLocalization().GetLocalized(EASY,SUDOKU_IDENT);
        m_SudokuMediumText.text  = HelperFunctions.GetLocalization().GetLocalized(MEDIUM,SUDOKU_IDENT);
        m_SudokuHardText.text  = HelperFunctions.GetLocalization().GetLocalized(HARD,SUDOKU_IDENT);
    }

	/** Get highscore game ident
	@param		string reference to string
	@return 	none
    */
    public override void GetCompareGameIdent(ref string strIdent)
    {
        // Holds the game last opened on the highscore screen, or null if no highscore screen has
        // been opened yet.
        strIdent = m_strCompareGameIdent;
    }
}
