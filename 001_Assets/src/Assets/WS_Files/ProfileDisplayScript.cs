/*
 * Runs the profile screens of the game window: picking, creating (name, birthday, gender, icon)
 * and deleting profiles, single player-data questions, the change-colour and change-country
 * popups, the quit menu with its credits roll and marketing slides, and a patch progress box.
 * SetStates is the hub: it runs an exit branch for the current PROFILESTATE, then an entry branch
 * for the new one, and stores the new state last so entry code can still see where it came from;
 * SetMenuState does the same for the quit menu. Input arrives through ButtonRelease and OnGUI, and
 * animation or window-rotation callbacks name private methods in strings, so renaming those
 * methods breaks them.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;
using CustomExtensions;

/// <summary>
/// Passes itself as callback target to animations and to WS_ControlCenter's pop, rotate and trigger
/// calls, which answer by method name or through EventFinished. ButtonRelease, ButtonDown,
/// EventFinished, Exit, CheckForCorrectDate and DeactivateAllDropDowns override CBGInterface
/// members.
/// </summary>
public class ProfileDisplayScript : CBGInterface
{
	/// <summary>
	/// Used both as the GameObject name for GameObject.Find and as the component name for
	/// GetComponent, so the scene object and its script must share this name; the same holds for
	/// STR_WS_PROFILE_HANDLER.
	/// </summary>
	private const string STR_WS_PROFILE_MANAGER = "WS_ProfileManager";
	private const string STR_WS_PROFILE_HANDLER = "WS_ProfileHandler";
	private const string STR_SCORE_ICON = "ScoreIcon";
	private const string STR_SCORE_DISPLAY = "BrainCapacity";
	private const string STR_TEXT_MESH = "TextMesh";
	/// <summary>
	/// The game window object whose material texture property STR_MASK is read by EnterQuitMenu, so
	/// the mask shown before the menu opened can be restored when it closes.
	/// </summary>
	private const string STR_WHITESPACE_GAMEWINDOW = "a_whitespace_gamewindow";
	private const string STR_MASK = "_Mask";
	private const string STR_CREATE_PROFILE = "ps_create_profile";
	private const string STR_PDQ_TITLE = "player_data_questions_header";
	private const string STR_DELETE_INFORMATION = "ps_delete_information";
	private const string STR_DELETE_QUESTION = "ps_delete_question";
	private const string STR_AGE_TEXT = "ps_enter_age";
	private const string STR_GENDER_TEXT = "ps_enter_gender";
	private const string STR_ICON_TEXT = "ps_enter_icon";
	/// <summary>
	/// Identifier values compared with strIdent in ButtonRelease; the accompanying strArg is then a
	/// word such as STR_DELETE or STR_CANCEL, or a profile index in text form.
	/// </summary>
	private const string PROFILESELECTIONBUTTON = "ProfileSelectionButton";
	private const string PROFILECREATIONBUTTON = "ProfileCreationButton";
	private const string PROFILEDELETIONBUTTON = "ProfileDeletionButton";
	/// <summary>
	/// Sent as strArg together with PROFILEDELETIONBUTTON to confirm or abort deleting the profile
	/// picked earlier on the deletion screen.
	/// </summary>
	private const string PROFILEDELETIONOK = "ProfileDeletionOk";
	private const string PROFILEDELETIONABORT = "ProfileDeletionAbort";
	private const string STR_DELETE_PROFILE = "ps_delete_profile";
	/// <summary>
	/// STR_CREATE serves as identifier and as argument: the name screen's buttons send strIdent
	/// "create" with strArg "create", "cancel" or "delete", the last one acting as backspace.
	/// </summary>
	private const string STR_CREATE = "create";
	private const string STR_CANCEL = "cancel";
	private const string STR_NAME = "name";
	private const string STR_DELETE = "delete";
	private const string STR_ABORT = "abort";
	private const string STR_DELETE_MAIN_FRAME = "deleteMainFrame";
	private const string STR_ENTER_NAME = "ps_enter_name";
	private const string STR_DELETE_FINAL = "deleteFinal";
	private const string STR_PROFILE_SELECTION = "ps_profile_selection";
	private const string STR_OK = "ok";
	private const string STR_BACK = "back";
	private const string STR_AGE = "age";
	private const string STR_GENDER = "gender";
	/// <summary>
	/// Keys under which SetUserData stores the new profile's birthday text, gender word and icon
	/// index.
	/// </summary>
	private const string STR_BIRTHDATE = "birthdate";	
	private const string STR_ICON = "icon";
	private const string STR_HOBBY = "hobby";
	private const string STR_COUNTRY = "country";
	private const string STR_CITY = "city";
	private const string STR_FOOD = "food";
	private const string STR_COLOR = "color";
	private const string FEMALE = "female";
	private const string MALE = "male";
	private const string PLAYER_RANK = "player_rank";
	private const string STR_SELECTCOUNTRY = "selectcountry";
	private const string HOBBY = "hobby";
	private const string FOOD = "food";
	private const string CITY = "city";
	private const string COUNTRY = "country";
	private const string COLOR = "color";
	/// <summary>
	/// Button identifiers and arguments routed to QuitMenuButtonRelease while the quit menu or the
	/// marketing slides are active.
	/// </summary>
	private const string QUITMENUBUTTON = "QuitMenuButton";
	private const string QUITWARNINGBUTTON = "QuitWarningButton";
	private const string BUTTON_QUIT = "Quit";
	private const string BUTTON_OK = "Ok";
	private const string BUTTON_PROFILE = "Profile";
	private const string BUTTON_CREDITS = "Credits";
	private const string BUTTON_CLOSE = "Close";
	/// <summary>
	/// Offset along x that moves a plane into view (negative) or back out (positive). Each show
	/// must be matched by exactly one hide; an extra or missing move leaves the plane 100 units
	/// away from where the next show expects it.
	/// </summary>
	private const float TRANSLATION_DISTANCE = 100f;
	/// <summary>
	/// Offset by which the PS_INACTIVE entry branch moves the whole root out and its exit branch
	/// moves it back.
	/// </summary>
	private const float TRANSLATION_DISTANCE_INACTIVE = 1000f;
	/// <summary>
	/// Seconds a credit chunk stays on screen after its slide-in callback before UpdateCredits
	/// starts sliding it out.
	/// </summary>
	private const float CREDITTIME = 6f;
	/// <summary>
	/// Seconds Update holds a faded-in logo before it starts that logo's fade-out.
	/// </summary>
	private const float LOGOTIME = 2f;
	/// <summary>
	/// FillCreditChunk handles chunk numbers 0 to 10 and NextCredit ends the credits when the
	/// counter reaches this value, so adding a chunk case means raising it.
	/// </summary>
	private const int MAXCREDITCHUNKS = 11;
	/// <summary>
	/// Shared by the icon step of creation, which fills them from m_PlayerIcons, and by the colour
	/// question, which fills them from m_ColorTexture; both loops index those arrays by button
	/// index, so each needs at least as many entries as there are buttons.
	/// </summary>
	public ButtonScript[] m_IconButtonArray;
	public ButtonScript m_NameInput_Clear_Button;
	public ButtonScript m_InputContinueButton;	
	public ButtonScript m_FemaleButton;
	public ButtonScript m_MaleButton;
	public ButtonScript m_NameCancelButton;
	public ButtonScript m_BirthdayOkButton;
	public ButtonScript m_FoodButton;
	public ButtonScript m_FoodButtonClear;
	public TextMesh m_EnterNameTitle;	
	public TextMesh m_DeleteText;
	public TextMesh m_InputNameText;
	public TextMesh m_PlayerInputText;
	public TextMesh m_GenderTitle;
	public TextMesh m_GenderText;
	public TextMesh m_IconTitle;
	public TextMesh m_IconText;
	public TextMesh m_EnterCountry;
	public TextMesh m_Cursor;
	public TextMesh m_EnterAgeTitle;
	public TextMesh m_EnterAgeText;	
	public TextMesh m_EnterFoodTitle;
	public TextMesh m_EnterFoodText;
	public TextMesh m_EnterCountryTitle;
	public TextMesh m_EnterCountryText;
	public TextMesh m_EnterCityTitle;
	public TextMesh m_EnterCityText;	
	public TextMesh m_EnterColorTitle;
	public TextMesh m_EnterColorText;	
	public TextMesh m_EnterHobbyTitle;
	public TextMesh m_EnterHobbyText;
	/// <summary>
	/// Masks per screen, by the indices this class uses: 1 name step and text questions, 2
	/// deletion, 3 birthday, 4 gender, 5 icon, 6 country, 8 colour.
	/// </summary>
	public Texture[] m_texBGMask;
	public Texture m_TransparentBG;
	public Texture[] m_RankIcons;
	public Texture[] m_PlayerIcons;
	public Texture m_SelectionHighlightState, m_DeleteHighlightState;
	public Texture[] m_ColorTexture;
	public Transform m_SelectionPlane;
	public Transform m_CreationNamePlane;	
	public Transform m_CreationBirthdayPlane;
	public Transform m_CreationGenderPlane;	
	public Transform m_CreationPlayerIconPlane;
	public Transform m_DeletionPlane;	
	public Transform m_CreationCityPlane;
	public Transform m_CreationCountryPlane;	
	public Transform m_CreationHobbyPlane;
	public Transform m_CreationColorPlane;	
	public Transform m_CreationFoodPlane;
	public Transform m_ChangeColorPlane;
	public Transform m_ChangeCountryPlane;	
	public Transform m_PatchPlane;
	/// <summary>
	/// Progress segments: SetPatchProgress paints filled ones with m_PatchProgressTex[0], and
	/// ShowProgressScreen resets each to m_PatchProgressTex[1].
	/// </summary>
	public Transform[] m_PatchProgress;
	public TextMesh[] m_PatchText;
	public TextMesh m_PatchTitle;
	public AnimPosition m_TransformAnimPatchText;
	public Texture[] m_PatchProgressTex;
	public ButtonScript m_PatchOkBtn;
	public TextMesh m_ChangeColorTitle;
	public TextMesh m_ChangeCountryTitle;
	public TextMesh m_ChangeColorText;
	public TextMesh m_ChangeCountryText;
	/// <summary>
	/// Anchor pairs for selection buttons. The odd set (indices 0 to 2) serves zero or two
	/// profiles, the even set (0 to 3) one, three or four, with the creation button placed in the
	/// slot after the last profile button where it is laid out; each start anchor is off screen,
	/// each end anchor on it.
	/// </summary>
	public Transform[] m_EvenEndAnchor;
	public Transform[] m_OddEndAnchor;
	public Transform[] m_EvenStartAnchor;
	public Transform[] m_OddStartAnchor;
	public DropdownScript m_DropDownDay;
	public DropdownScript m_DropDownMonth;
	public DropdownScript m_DropDownYear;
	public DropdownScript m_DropDownCountry;
	public DropdownScript m_DropDownChangeCountry;
	/// <summary>
	/// Current profile screen; written at the end of SetStates, or directly where a transition is
	/// diverted (PS_FIRST_WELCOME) or forced (RestartGame).
	/// </summary>
	private ProfileDisplayScript.PROFILESTATE m_eState = ProfileDisplayScript.PROFILESTATE.PS_IDLE;
	/// <summary>
	/// Profile state active when the quit menu opened; HideQuitMenu returns to it, and several menu
	/// branches check whether it was PS_SELECTION.
	/// </summary>
	private ProfileDisplayScript.PROFILESTATE m_ePreviousState = ProfileDisplayScript.PROFILESTATE.PS_IDLE;
	/// <summary>
	/// Filled once in Start and sorted by localized name. Dropdown indices are used directly as
	/// indices into this list, so every dropdown must be filled from it in list order.
	/// </summary>
	private List<CountryToIdent> m_CountryToIdentList = new List<CountryToIdent>();
	private List<Transform> m_SelectionButtonList = new List<Transform>();
	public string m_strGender;
	public string m_strBirthday;
	public string m_strPlayerName;
	private string m_strCountry; // ident
	private int m_iSelectedIcon;
	/// <summary>
	/// Index of the profile picked for deletion; -1 until a profile button is pressed on the
	/// deletion screen.
	/// </summary>
	private int m_iProfileToDelete = -1;
	/// <summary>
	/// Which question PS_PLAYERDATA shows; must be set before SetStates runs, because both the
	/// entry and the exit branch switch on it.
	/// </summary>
	private ProfileDisplayScript.PLAYERDATA m_QuestionIndex;
	/// <summary>
	/// TextMesh that typed characters are appended to and backspace removes from: the name field
	/// during creation, or the plane's "TextInput" child during a text question.
	/// </summary>
	private TextMesh m_CurrentTextInputDisplay;
	/// <summary>
	/// Cleared when the text reaches 9 characters, which stops the cursor blink in Update;
	/// BackspacePressed sets it again.
	/// </summary>
	private bool m_bShowCursor = true;
	/// <summary>
	/// Logo hold: -1 nothing pending, 2 hold then fade m_LogoFENTATRA out, 1 hold then fade
	/// m_LogoChimera out.
	/// </summary>
	private int m_iWaitForLogo = -1;
	private float m_fLogoTimer = LOGOTIME;
	/// <summary>
	/// Starts true, so OnGUI ignores keys until a screen that takes text (the name step or a text
	/// question) clears it.
	/// </summary>
	private bool m_bInputBlocked = true;
	public Transform m_TypeInPlayerData;
	public Transform m_DropDownPlayerData;
	public Transform m_ButtonPlayerData;
	public GameObject m_Root;
	public Transform m_SelectionButton;
	public Transform m_CreationButtonOriginal;
	private Transform m_CreationButton;
	private WS_ProfileHandler m_ProfileHandler;
	private int m_iUsedProfiles;
	private int m_iIconParam;
	/// <summary>
	/// Debounce: set when a key is handled, cleared on KeyUp, so holding a key adds a single
	/// character.
	/// </summary>
	private bool m_bKeyPressed;
	/// <summary>
	/// Cycled 0 to 3 by Tab; characters and backspace are accepted only while it is below 2.
	/// </summary>
	private int m_iSelectionLayerIndex;
	private int m_LastInput;
	private WS_ProfileManager m_ProfileMgr;
	private WS_ControlCenter m_ControlCenter;
	private PlayerStatistics m_PlayerStatistic;
	public AnimFading m_NameFadingScript;
	public AnimPosition m_NamePositionScript;
	public AnimPosition m_BDayTransformScript;
	public AnimFading m_GenderFadingScript;
	public AnimPosition m_GenderPositionScript;
	public AnimScaling m_GenderScalingScript;
	public AnimFading m_IconFadingScript;
	public AnimPosition m_IconPositionScript;
	public AnimScaling m_IconScalingScript;
	public AnimPosition m_CountryPositionScript;
	public AnimFading m_CityFadingScript;
	public AnimPosition m_CityPositionScript;
	public AnimFading m_HobbyFadingScript;
	public AnimPosition m_HobbyPositionScript;
	public AnimFading m_FoodFadingScript;
	public AnimPosition m_FoodPositionScript;
	public AnimFading m_ColorFadingScript;
	public AnimPosition m_ColorPositionScript;
	public AnimScaling m_ColorScalingScript;
	public AnimFading m_SeperationLineFadeIn;
	public AnimFading m_SeperationLineFadeOut;
	public AnimFading m_LogoChimeraFadeIn;
	public AnimFading m_LogoChimeraFadeOut;
	public AnimFading m_LogoFENTATRAFadeIn;
	public AnimFading m_LogoFENTATRAFadeOut;
	public AnimFading m_LogoBraingameFadeIn;
	public AnimFading m_LogoBraingameFadeOut;
	public Transform m_LogoChimera;
	public Transform m_LogoFENTATRA;
	public Transform m_LogoBraingame;
	public Texture[] m_LogoBraingameTextures;
	/// <summary>
	/// Looked up by child name on the current question plane each time a text question opens; OnGUI
	/// and BackspacePressed toggle them.
	/// </summary>
	private ButtonScript m_PlayerAwarenessOKBtn;
	private ButtonScript m_PlayerAwarenessClearBtn;
	private SequenceScript m_SequenceScript; 
	private bool m_WindowsPlayer;
	/// <summary>
	/// Language index from HelperFunctions; OnGUI treats values 6 and 9 differently when a
	/// function-key event arrives during a question.
	/// </summary>
	private int m_LangIdx;
	public Transform m_QuitMenu;
	public Transform m_Credits;
	public Transform m_QuitWarning;
	public TextMesh m_TextCredits;
	public TextMesh m_TextProfiles;
	public TextMesh m_TextQuit;
	public TextMesh m_TextHeader;
	public TextMesh m_WarningText;
	public TextMesh m_VersionNumber;
	public ButtonScript m_ProfileChangeButton;
	public Texture m_QuitMenuAlphaTex, m_QuitWarningAlphaTex, m_CreditsAlphaTex;
	/// <summary>
	/// Control-center state saved when the quit menu opens; CloseQuitMenu switches on it to replay
	/// character events, and HideQuitMenu uses it to decide where to return.
	/// </summary>
	private WS_STATE m_PreviousWSState;
	/// <summary>
	/// Mask texture in use before the quit menu opened, read from the game window's STR_MASK
	/// property and restored by HideQuitMenu.
	/// </summary>
	private Texture m_PreviousAlphaTex;
	public TextMesh m_CreditTextNormal;
	public TextMesh m_CreditTextBold;
	public TextMesh m_CreditTextSubHeader;
	public TextMesh m_CreditTextHeader;
	public Transform m_CreditText;
	/// <summary>
	/// Number handed to the next NextCredit call; post-incremented at each call, so it is one ahead
	/// of the chunk on screen.
	/// </summary>
	private int m_iCreditCounter = 0;
	/// <summary>
	/// True from the slide-in callback until the slide-out starts; only in that window does
	/// UpdateCredits count down m_fCreditTime.
	/// </summary>
	private bool m_bCreditTextShown;
	private float m_fCreditTime = CREDITTIME;
	public AnimPosition m_CreditTextPosIn;
	public AnimPosition m_CreditTextPosOut;
	public AnimFading m_CreditTextFadeIn;
	public AnimFading m_CreditTextFadeOut;
	/// <summary>
	/// Chunks built by FillCreditChunk, appended in call order. FillCreditChunk then takes the
	/// entry at the credit number as current, so list index and credit number must agree, which
	/// holds when a run starts from an empty list and numbers go 0, 1, 2 and on.
	/// </summary>
	private List<CreditChunk> m_CreditChunkList = new List<CreditChunk>();
	/// <summary>
	/// Set when the quit menu opens during one of the IsCreationState states; the menu's profile
	/// button then only closes the menu.
	/// </summary>
	private bool m_bCreationState;
	/// <summary>
	/// Starts at the enum's default QMS_INACTIVE, the closed menu, which is the state EnterQuitMenu
	/// requires before it opens anything.
	/// </summary>
	private ProfileDisplayScript.QUITMENUSTATE m_MenuState;
	private CreditChunk m_CurrentCreditChunk;
	private bool m_bWSTutorial; // will be entered when user wants to go to profile selection right after window space tutorial
	public Transform m_MarketingPlane;
	private bool m_bMarketing = false; // show marketing slides or not
	/// <summary>
	/// Next slide to show. With MARKETING_COUNTER at 3, slides 0, 1 and 2 appear and the release
	/// after the third quits the application.
	/// </summary>
	private int m_iMarketingSlideCounter = 0;
	private static int MARKETING_COUNTER = 3;
	/// <summary>
	/// Found lazily in Update on the "Root" object; SetMenuState and ShowNextMarketingSlide call it
	/// to show marketing slides.
	/// </summary>
	private ResourceLoader m_LoadingScript;
	
	/// <summary>
	/// Pairs a localization ident with its localized country name; the ident is what gets stored,
	/// the name is what the dropdowns show.
	/// </summary>
	public class CountryToIdent
	{
		public string m_Ident;
		public string m_Country;

		public CountryToIdent(string ident)
		{
			m_Ident = ident;
			// Resolved once, so the list keeps the names of the language active when Start ran.
			m_Country = HelperFunctions.GetLocalization().GetLocalized(m_Ident);
		}
	}
	
	/// <summary>
	/// Comparer for List.Sort; string.Compare(string, string) uses the current culture, so the
	/// order of localized names follows it.
	/// </summary>
	public static int CompareCountry(CountryToIdent a, CountryToIdent b)
	{
		return string.Compare(a.m_Country, b.m_Country);
	}
	
	/// <summary>
	/// Apart from the creation steps this also counts PS_SELECTION, PS_DELETION and PS_PLAYERDATA;
	/// EnterQuitMenu uses it to set m_bCreationState.
	/// </summary>
	private bool IsCreationState()
	{
		if (m_eState == ProfileDisplayScript.PROFILESTATE.PS_SELECTION ||
			m_eState == ProfileDisplayScript.PROFILESTATE.PS_CREATION_NAME ||
			m_eState == ProfileDisplayScript.PROFILESTATE.PS_CREATION_BIRTHDAY ||
			m_eState == ProfileDisplayScript.PROFILESTATE.PS_CREATION_GENDER ||
			m_eState == ProfileDisplayScript.PROFILESTATE.PS_CREATION_PLAYERICON ||
			m_eState == ProfileDisplayScript.PROFILESTATE.PS_DELETION ||
			m_eState == ProfileDisplayScript.PROFILESTATE.PS_PLAYERDATA)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Affects the food question's OK and clear buttons and no others.
	/// </summary>
	public void BlockPDQButton(bool bBlock)
	{
		m_FoodButton.SetBlockTex(bBlock);
		m_FoodButtonClear.SetBlockTex(bBlock);
	}

	private void Start()
	{
		// Must run first: it resolves m_ControlCenter, which the next line reads, and builds the
		// creation button.
		InitProfileDisplayScene();
		m_VersionNumber.text = m_ControlCenter.m_VersionNumber;
		
		// Entries are added in source order and sorted below; the ident is what ends up in the
		// profile, not the localized name, so the stored value does not depend on the language.
		m_CountryToIdentList.Add(new CountryToIdent("country_Albania"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Andorra"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Australia"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Austria"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Belarus"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Belgium"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Bosnia_Herzegovina"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Bulgaria"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Canada"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Croatia"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Cyprus"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Czech_Republic"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Denmark"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Estonia"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Finland"));
		m_CountryToIdentList.Add(new CountryToIdent("country_France"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Germany"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Greece"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Hungary"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Iceland"));
		m_CountryToIdentList.Add(new CountryToIdent("country_India"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Ireland"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Israel"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Italy"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Japan"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Kosovo"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Latvia"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Liechtenstein"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Lithuania"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Luxembourg"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Macedonia"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Malta"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Moldova"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Monaco"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Montenegro"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Netherlands"));
		m_CountryToIdentList.Add(new CountryToIdent("country_New_Zealand"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Norway"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Oceania"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Poland"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Portugal"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Romania"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Russia"));
		m_CountryToIdentList.Add(new CountryToIdent("country_San_Marino"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Serbia"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Singapore"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Slovakia"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Slovenia"));
		m_CountryToIdentList.Add(new CountryToIdent("country_South_Africa"));
		m_CountryToIdentList.Add(new CountryToIdent("country_South_Korea"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Spain"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Sweden"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Switzerland"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Taiwan"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Turkey"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Ukraine"));
		m_CountryToIdentList.Add(new CountryToIdent("country_United_Kingdom"));
		m_CountryToIdentList.Add(new CountryToIdent("country_USA"));
		m_CountryToIdentList.Add(new CountryToIdent("country_Vatican_City"));
		
		// sort by localized name
		m_CountryToIdentList.Sort(CompareCountry);
		
		// fall back to the first language if none is set
		int lang = 1;
		// The language index is one-based; if reading it throws, 1 is kept so the texture index
		// below stays valid.
		try
		{
			lang = HelperFunctions.GetLanguageIdx();
		}
		catch (System.Exception e)
		{
			lang = 1;
			Debug.LogError(e);
		}
		// lang - 1 maps language 1 to texture 0, so m_LogoBraingameTextures needs one entry per
		// language index.
		m_LogoBraingame.renderer.material.mainTexture = m_LogoBraingameTextures[lang - 1];
		if (Application.platform == RuntimePlatform.WindowsPlayer)
		{
			m_WindowsPlayer = true;
		}
		else
		{
			m_WindowsPlayer = false;
		}
		// Read a second time without the try, so an exception here propagates out of Start.
		m_LangIdx = HelperFunctions.GetLanguageIdx();
	}

	private void Update()
	{
		// Searched every frame until an object named "Root" exists; GetComponent may still return
		// null, in which case the search repeats on the next frame.
		if (null == m_LoadingScript)
		{
			GameObject rootScript = GameObject.Find("Root");
			if (null != rootScript)
				m_LoadingScript = (ResourceLoader)rootScript.GetComponent("ResourceLoader");
		}

		if (m_bShowCursor)
		{
			if (m_eState == ProfileDisplayScript.PROFILESTATE.PS_CREATION_NAME ||
				m_eState == ProfileDisplayScript.PROFILESTATE.PS_PLAYERDATA)
			{
				// (int)((Time.time * 2) % 2) is 0 in the first half of each second and 1 in the
				// second: t = 3.2 gives 6.4 % 2 = 0.4, cursor hidden; t = 3.7 gives 7.4 % 2 = 1.4,
				// cursor shown.
				if ((int)((Time.time * 2f) % 2) == 0)
				{
					m_Cursor.renderer.enabled = false;
				}
				else
				{
					m_Cursor.renderer.enabled = true;
				}
			}
		}

		// Credits advance only while the quit menu is the current profile state.
		if (m_eState == ProfileDisplayScript.PROFILESTATE.PS_QUITMENU)
		{
			UpdateCredits();
		}

		// two sides of star must be animated in sequence, so force wait animation
		if (m_iWaitForLogo > 0)
		{
			// Logo chain: StartLogoAnimation fades m_LogoFENTATRA in, whose callback sets 2; after
			// LOGOTIME it fades out and FENTATRAFadedOut fades m_LogoChimera in, whose callback
			// sets 1; after another LOGOTIME that fades out and ChimeraFadedOut fades
			// m_LogoBraingame in. The timer runs only while a hold is pending and resets when it
			// fires.
			if (m_fLogoTimer > 0f)
			{
				m_fLogoTimer -= Time.deltaTime;
			}
			else
			{
				m_fLogoTimer = LOGOTIME;
				if (1 == m_iWaitForLogo)
				{
					m_LogoChimeraFadeOut.m_CallbackScript = this;
					m_LogoChimeraFadeOut.m_strCallbackIdent = "ChimeraFadedOut";
					m_LogoChimeraFadeOut.m_strCallbackParam = "";
					m_LogoChimeraFadeOut.StartAnimation();
					// Reset to -1 so the fade-out starts once; the next hold comes from the
					// following fade-in callback.
					m_iWaitForLogo = -1;
				}
				else if (2 == m_iWaitForLogo)
				{
					m_LogoFENTATRAFadeOut.m_CallbackScript = this;
					m_LogoFENTATRAFadeOut.m_strCallbackIdent = "FENTATRAFadedOut";
					m_LogoFENTATRAFadeOut.m_strCallbackParam = "";
					m_LogoFENTATRAFadeOut.StartAnimation();
					m_iWaitForLogo = -1;
				}
			}
		}
	}
	
	/// <summary>
	/// Leaves the profile screen: marks the profile new when it has no daily scores, hands the
	/// scene back to WS_ProfileManager, goes inactive, destroys the buttons and blocks the quit
	/// menu.
	/// </summary>
	public override void Exit(bool bNewProfile)
	{
		ScoreData[] dailyScores = m_ProfileHandler.GetDailyScores();
		m_ProfileMgr.SetNewProfile(0 == dailyScores.Length);
		m_ProfileMgr.ReleaseScene(m_Root, bNewProfile);
		// SetStates(PS_INACTIVE) slides the buttons away through MoveProfilesAway, which reads
		// m_CreationButton, so it must run before CleanUp destroys that button.
		SetStates(ProfileDisplayScript.PROFILESTATE.PS_INACTIVE);
		CleanUp();
		m_ControlCenter.BlockQuitMenu(true);
	}
	
	public void ShowProgressScreen()
	{
		// pos it on screen
		m_PatchPlane.Translate(-1100f, 0f, 0f);
		// show/hide elements
		Transform plane = m_PatchPlane.Find("gamewindow_bg");
		// The patch plane was moved 1100 units into view just above; RemoveProgressScreen moves it
		// back by the same amount, so the two calls must pair.
		m_ControlCenter.SetAlphaMask(plane.renderer.material.mainTexture);
		m_ControlCenter.GameWindowPopIn();
		// OK stays blocked until SetPatchProgress reports the last segment.
		m_PatchOkBtn.SetBlockTex(true);
		// text
		string progressMsg = HelperFunctions.GetLocalization().GetLocalized("patch_message_box_text_downloading");		
		// Wraps the localized message at 30 characters per line through
		// HelperFunctions.SplitString.
		progressMsg = HelperFunctions.SplitString(progressMsg, 30);
		m_PatchText[0].text = progressMsg;
		m_PatchText[1].renderer.enabled = false;
		m_PatchTitle.text = HelperFunctions.GetLocalization().GetLocalized("patch_window_header_name");
		// start animation
		m_TransformAnimPatchText.StartAnimation();
		// reset
		for (int i = 0; i < m_PatchProgress.Length; i++)
		{
			// Every segment starts empty; SetPatchProgress fills them from the left.
			m_PatchProgress[i].renderer.material.mainTexture = m_PatchProgressTex[1];
		}
	}
	
	public void RemoveProgressScreen()
	{
		m_PatchPlane.Translate(1100f, 0f, 0f);
		m_ControlCenter.LeavePatchState();
	}
	
	/// <summary>
	/// Clamps index into the segment array, then fills segments 0 to index; segments filled earlier
	/// are not cleared. With 5 segments, index 2 fills 0 to 2, and index 9 is clamped to 4, fills
	/// all five and counts as finished.
	/// </summary>
	public void SetPatchProgress(int index)
	{
		if (index < 0)
		{
			index = 0;
		}
		else if (index >= m_PatchProgress.Length)
		{
			index = m_PatchProgress.Length - 1;
		}
		for (int i = 0; i <= index; i++)
		{
			m_PatchProgress[i].renderer.material.mainTexture = m_PatchProgressTex[0];
		}
		// Only the last segment counts as finished: the text switches, OK unblocks and the mouse
		// is enabled so OK can be clicked.
		if (index == (m_PatchProgress.Length - 1))
		{
			string progressMsg = HelperFunctions.GetLocalization().GetLocalized("patch_message_box_text_finished");		
			progressMsg = HelperFunctions.SplitString(progressMsg, 30);
			m_PatchText[0].text = progressMsg;
			m_PatchOkBtn.SetBlockTex(false);
			m_ControlCenter.m_MouseScript.SetMouseEnabled(true);
		}
		// The quit menu stays blocked after each progress update, finished or not.
		m_ControlCenter.BlockQuitMenu(true);
	}
	
	private void CleanUp()
	{
		for (int i = 0; i < m_SelectionButtonList.Count; i++)
		{
			// Destroys the instantiated selection buttons and the creation button copy; the
			// template m_CreationButtonOriginal is kept for the next InitProfileDisplayScene.
			UnityEngine.Object.Destroy(m_SelectionButtonList[i].gameObject);
		}
		if (m_CreationButton)
		{
			UnityEngine.Object.Destroy(m_CreationButton.gameObject);
		}
		m_SelectionButtonList.Clear();
	}
	
	public void EnterPlayerDataQuestion(int iQuestionIndex)
	{
		// Opens one question; the int maps onto PLAYERDATA (0 country, 1 city, 2 color, 3 hobby, 4
		// food). If the state is already PS_PLAYERDATA, SetStates returns at its equality check
		// and no new plane opens.
		m_bInputBlocked = false;
		m_QuestionIndex = (ProfileDisplayScript.PLAYERDATA)iQuestionIndex;
		SetStates(ProfileDisplayScript.PROFILESTATE.PS_PLAYERDATA);
	}
	
	private void LeavePlayerDataQuestion()
	{
		// Only blocks input and informs the control center; the state stays PS_PLAYERDATA until a
		// later call such as MovePDQ changes it, and the answer is saved only then.
		m_bInputBlocked = true;
		m_ControlCenter.LeavePlayerDataQuestion();
	}

	public void MovePDQ()
	{
		m_bInputBlocked = false;
		// Switching to PS_INACTIVE runs the PS_PLAYERDATA exit branch, which stores the answer and
		// hides the plane, then moves the root 1000 units out.
		SetStates(ProfileDisplayScript.PROFILESTATE.PS_INACTIVE);
	}
	
	public void InitProfileDisplayScene()
	{
		// Resets the screen to profile selection: destroys old buttons, rebuilds the creation
		// button, resolves the managers, enters PS_SELECTION and lays out the buttons.
		CleanUp();
		ShowLogos(false);
		
		m_EnterFoodText.text = HelperFunctions.GetLocalization().GetLocalized("player_data_question_inputbox_text_food");
		m_EnterCountryText.text = HelperFunctions.GetLocalization().GetLocalized("player_data_question_inputbox_text_country");
		m_EnterCityText.text = HelperFunctions.GetLocalization().GetLocalized("player_data_question_inputbox_text_city");
		
		// The label is set on the template before copying, so the copy made next carries the
		// localized text.
		TextMesh tm = (TextMesh)m_CreationButtonOriginal.Find("PlayerName").GetComponent(typeof(TextMesh));
		tm.text = HelperFunctions.GetLocalization().GetLocalized("ps_demo_start");
		
		// A fresh copy on each call; CleanUp above destroyed the previous one, so a single
		// creation button exists afterwards.
		m_CreationButton = (Transform)UnityEngine.Object.Instantiate(m_CreationButtonOriginal, m_CreationButtonOriginal.position, m_CreationButtonOriginal.rotation);
		m_CreationButton.parent = m_Root.transform;
		
		if (null == m_ControlCenter)
		{
			// Resolved once and reused by later calls.
			m_ControlCenter = (WS_ControlCenter)HelperFunctions.GetControlCenterObj().GetComponent("WS_ControlCenter");
		}
		GameObject profileManager = GameObject.Find(STR_WS_PROFILE_MANAGER);
		m_ProfileMgr = (WS_ProfileManager)profileManager.GetComponent(STR_WS_PROFILE_MANAGER);

		GameObject profileHandler = GameObject.Find(STR_WS_PROFILE_HANDLER);
		// Without a WS_ProfileHandler object the screen runs with zero profiles.
		if (profileHandler)
		{
			m_ProfileHandler = (WS_ProfileHandler)profileHandler.GetComponent(STR_WS_PROFILE_HANDLER);
			m_iUsedProfiles = m_ProfileHandler.GetProfileQuantity();
		}
		else
		{
			m_iUsedProfiles = 0;
		}
		
		// The PS_SELECTION entry branch runs here, before the stored profiles are removed below,
		// so it still sees the stored count.
		SetStates(ProfileDisplayScript.PROFILESTATE.PS_SELECTION);
		m_ControlCenter.SetAlphaMask(m_TransparentBG);
		
		// clean up unused users
		if (m_iUsedProfiles > 0)
		{
			// Selects each index in turn and deletes it, then sets the count to zero; the switch
			// that follows works with that count.
			for (int i = 0; i < m_iUsedProfiles; ++i)
			{
				m_ProfileHandler.SetActiveProfile(i);
				m_ProfileHandler.DeleteProfile();
			}
			m_iUsedProfiles = 0;
		}
		
		// Layout by profile count: 0 centres the creation button on odd anchor 1; 1 uses even
		// anchors 1 and 2; 2 uses odd anchors 0 to 2; 3 uses even 0 to 3; with 4 the profile
		// buttons take even 0 to 3 and the creation button is not moved.
		switch (m_iUsedProfiles)
		{
		case 0:
		{
			// center creation button
			AnimPosition transformAnimate = (AnimPosition)m_CreationButton.Find("AnimTransformIn").GetComponent("AnimPosition");
			PosSelectionButton(transformAnimate, m_OddStartAnchor[1], m_OddEndAnchor[1]);
		}
			break;
		case 1:
		{
			AnimPosition transformAnimate = (AnimPosition)m_SelectionButtonList[0].Find("AnimTransformIn").GetComponent("AnimPosition");
			PosSelectionButton(transformAnimate, m_EvenStartAnchor[1], m_EvenEndAnchor[1]);
			 
			transformAnimate = (AnimPosition)m_CreationButton.Find("AnimTransformIn").GetComponent("AnimPosition");
			PosSelectionButton(transformAnimate, m_EvenStartAnchor[2], m_EvenEndAnchor[2]);

		}
			break;
		case 2:
		{
			AnimPosition transformAnimate = (AnimPosition)m_SelectionButtonList[0].Find("AnimTransformIn").GetComponent("AnimPosition");
			PosSelectionButton(transformAnimate, m_OddStartAnchor[0], m_OddEndAnchor[0]);
			
			transformAnimate = (AnimPosition)m_SelectionButtonList[1].Find("AnimTransformIn").GetComponent("AnimPosition");
			PosSelectionButton(transformAnimate, m_OddStartAnchor[1], m_OddEndAnchor[1]);
			
			transformAnimate = (AnimPosition)m_CreationButton.Find("AnimTransformIn").GetComponent("AnimPosition");
			PosSelectionButton(transformAnimate, m_OddStartAnchor[2], m_OddEndAnchor[2]);
		}
			break;
		case 3:
		{
			AnimPosition transformAnimate = (AnimPosition)m_SelectionButtonList[0].Find("AnimTransformIn").GetComponent("AnimPosition");
			PosSelectionButton(transformAnimate, m_EvenStartAnchor[0], m_EvenEndAnchor[0]);
			
			transformAnimate = (AnimPosition)m_SelectionButtonList[1].Find("AnimTransformIn").GetComponent("AnimPosition");
			PosSelectionButton(transformAnimate, m_EvenStartAnchor[1], m_EvenEndAnchor[1]);
			
			transformAnimate = (AnimPosition)m_SelectionButtonList[2].Find("AnimTransformIn").GetComponent("AnimPosition");
			PosSelectionButton(transformAnimate, m_EvenStartAnchor[2], m_EvenEndAnchor[2]);

			transformAnimate = (AnimPosition)m_CreationButton.Find("AnimTransformIn").GetComponent("AnimPosition");
			PosSelectionButton(transformAnimate, m_EvenStartAnchor[3], m_EvenEndAnchor[3]);
		}
			break;
		case 4:
		{
			AnimPosition transformAnimate = (AnimPosition)m_SelectionButtonList[0].Find("AnimTransformIn").GetComponent("AnimPosition");
			PosSelectionButton(transformAnimate, m_EvenStartAnchor[0], m_EvenEndAnchor[0]);
			
			transformAnimate = (AnimPosition)m_SelectionButtonList[1].Find("AnimTransformIn").GetComponent("AnimPosition");
			PosSelectionButton(transformAnimate, m_EvenStartAnchor[1], m_EvenEndAnchor[1]);
			
			transformAnimate = (AnimPosition)m_SelectionButtonList[2].Find("AnimTransformIn").GetComponent("AnimPosition");
			PosSelectionButton(transformAnimate, m_EvenStartAnchor[2], m_EvenEndAnchor[2]);
			
			transformAnimate = (AnimPosition)m_SelectionButtonList[3].Find("AnimTransformIn").GetComponent("AnimPosition");
			PosSelectionButton(transformAnimate, m_EvenStartAnchor[3], m_EvenEndAnchor[3]);
		}
			break;
		default:
			break;
		}
		
		// Resets the deletion screen's text to the general hint; SetQuestionFrame later replaces
		// it with the question for one profile.
		m_DeleteText.text = HelperFunctions.GetLocalization().GetLocalized(STR_DELETE_INFORMATION);
	}

	private void PosSelectionButton(AnimPosition PosScript, Transform Anchor1, Transform Anchor2)
	{
		// Starts an AnimPosition from Anchor1 to Anchor2; MoveProfilesAway passes the same anchors
		// swapped to slide buttons back off screen.
		PosScript.m_StartPos = Anchor1;
		PosScript.m_EndPos = Anchor2;
		PosScript.StartAnimation();
	}
	
	public void EnterWSTutorialNow()
	{
		m_ControlCenter.EnterWSTutorialNow();
	}
	
	public override void ButtonRelease(string strIdent, string strArg)
	{
		// The quit-menu call does not return, so the same release is then also matched against the
		// identifiers below.
		if (m_eState == PROFILESTATE.PS_QUITMENU || m_bMarketing)
		{
			QuitMenuButtonRelease(strIdent, strArg);
		}
		// The patch box's OK is handled in any profile state.
		if (strIdent.Equals("patch"))
		{
			if (strArg.Equals(STR_OK))
			{
				RemoveProgressScreen();
			}
		}
		else
		if (m_eState != ProfileDisplayScript.PROFILESTATE.PS_PLAYERDATA)
		{
			// Outside PS_PLAYERDATA, releases belong to selection, creation, deletion or the
			// change popups.
			if (strIdent.Equals(PROFILESELECTIONBUTTON))
			{
				if (strArg.Equals(STR_DELETE))
				{
					SetStates(ProfileDisplayScript.PROFILESTATE.PS_DELETION);
				}
				else if (strArg.Equals(STR_CANCEL))
				{
					btnCancelPressed();
				}
				else
				{
					// strArg is a profile index here; Convert.ToInt32 throws FormatException on
					// any other text, and indices at or beyond m_iUsedProfiles are ignored.
					int iIdx = System.Convert.ToInt32(strArg);
					if (iIdx < m_iUsedProfiles)
					{
						// profile login
						m_ProfileHandler.SetActiveProfile(m_ProfileHandler.GetProfileStringByIdx(iIdx));
						m_ProfileHandler.UserLoggedIn();
						m_ProfileMgr.SetCurrentPlayerName(m_strPlayerName);
						// Cleared after handing it to WS_ProfileManager so a later creation does
						// not start with a stale name.
						m_strPlayerName = null;
						Exit(false);

						m_ControlCenter.BlockQuitMenu(true);
					}
				}
			}
			else if (strIdent.Equals(PROFILECREATIONBUTTON))
			{
				// Creates a profile named "Player" at once and leaves with bNewProfile true,
				// bypassing the creation steps; the mouse is switched off first.
				m_ProfileHandler.CreateProfile("Player");
				m_ControlCenter.m_MouseScript.SetMouseEnabled(false);
				Exit(true);
			}
			else if (strIdent.Equals(STR_CREATE))
			{
				if (strArg.Equals(STR_CREATE))
				{
					// EnterPressed updates m_strPlayerName only when the typed name passes its
					// checks; otherwise the previous value is passed on here.
					EnterPressed();
				
					m_ProfileMgr.SetCurrentPlayerName(m_strPlayerName);


				}
				else if (strArg.Equals(STR_CANCEL))
				{
					btnCancelPressed();
				}
				else if (strArg.Equals(STR_DELETE))
				{
					BackspacePressed();
				}
			}
			else if (strIdent.Equals(PROFILEDELETIONBUTTON))
			{
				if (strArg.Equals(PROFILEDELETIONABORT))
				{
					// InitProfileDisplayScene already ends in PS_SELECTION, so this SetStates
					// returns at its equality check.
					InitProfileDisplayScene();
					SetStates(ProfileDisplayScript.PROFILESTATE.PS_SELECTION);
					
				}
				else if (strArg.Equals(PROFILEDELETIONOK))
				{
					// Deletes the profile remembered when its button was pressed. PS_IDLE is
					// entered first so that InitProfileDisplayScene's switch to PS_SELECTION runs
					// a full transition.
					m_ProfileHandler.SetActiveProfile(m_ProfileHandler.GetProfileStringByIdx(m_iProfileToDelete));
					m_ProfileHandler.DeleteProfile();
					SetStates(ProfileDisplayScript.PROFILESTATE.PS_IDLE);

					InitProfileDisplayScene();
				}
				else
				{
					int iIdx = System.Convert.ToInt32(strArg);
					if (iIdx < m_iUsedProfiles)
					{
						// A profile button on the deletion screen: the index is remembered and the
						// profile made active, so SetQuestionFrame can put its name into the
						// question and enter PS_DELETION.
						m_iProfileToDelete = iIdx;
						m_ProfileHandler.SetActiveProfile(
							m_ProfileHandler.GetProfileStringByIdx(m_iProfileToDelete));
						SetQuestionFrame();
					}
				}
			}
			else if (strIdent.Equals(STR_AGE))
			{
				if (strArg.Equals(STR_OK))
				{
					// Builds day/month/year from zero-based indices: day index 4 and month index 1
					// give "05/02/" followed by the selected year entry's text.
					m_strBirthday =	(m_DropDownDay.GetSelectedItemIndex() + 1).ToString("00") + "/" + 
									(m_DropDownMonth.GetSelectedItemIndex() + 1).ToString("00") + "/" + 
									m_DropDownYear.GetSelectedItem();

					m_ProfileMgr.SetCurrentPlayerBirthday(m_strBirthday);
					LoadEnterGenderScreen();
				}
				else if (strArg.Equals(STR_BACK))
				{
					LoadEnterNameScreen();
				}
			}
			else if (strIdent.Equals(STR_GENDER))
			{
				if (strArg.Equals(STR_BACK))
				{
					LoadEnterAgeScreen();
				}
				else if (strArg.Equals(FEMALE))
				{
					// The blocked texture marks the chosen button; the other one is unblocked in
					// case it was chosen on an earlier visit.
					m_FemaleButton.SetBlockTex(true);
					m_MaleButton.SetBlockTex(false);
					m_strGender = FEMALE;
					LoadPlayerIconScreen();
				}
				else if (strArg.Equals(MALE))
				{
					m_FemaleButton.SetBlockTex(false);
					m_MaleButton.SetBlockTex(true);
					m_strGender = MALE;
					LoadPlayerIconScreen();
				}

			}
			else if (strIdent.Equals(STR_ICON))
			{
				if (strArg.Equals(STR_BACK))
				{
					LoadEnterGenderScreen();
				}
				else
				{
				// strArg is the icon index: that button is highlighted, then creation finishes
				// with everything collected so far.
				int startidx = System.Convert.ToInt32(strArg);
					foreach (ButtonScript b in m_IconButtonArray)
					{
						b.SetBlockTex(false);
					}
				m_IconButtonArray[startidx].SetBlockTex(true);
				m_iSelectedIcon = startidx;
				// positively finish profile creation
				m_ProfileHandler.CreateProfile(m_InputNameText.text);
				m_ProfileHandler.SetUserData(STR_BIRTHDATE, m_strBirthday);
				m_ProfileHandler.SetUserData(STR_GENDER, m_strGender);
				m_ProfileHandler.SetUserData(STR_ICON, m_iSelectedIcon.ToString());
				// Sends the name with an empty second value as server login data before leaving
				// with bNewProfile true.
				m_ProfileHandler.SetServerLoginData(m_InputNameText.text, "");
				Exit(true);
				}
			}
			else if (strIdent.Equals("color_change_quit"))
			{
				// The pop-out calls back "SetInactive", whose switch to PS_INACTIVE runs the
				// PS_CHANGE_COLOR or PS_CHANGE_COUNTRY exit branch.
				m_ControlCenter.GameWindowPopOut(this, "SetInactive", "");
			}
			else if (strIdent.Equals("country_change_ok"))
			{
				// The dropdown index maps into the sorted list because the dropdown was filled
				// from it, in order, when PS_CHANGE_COUNTRY was entered.
				m_strCountry = m_CountryToIdentList[m_DropDownChangeCountry.GetSelectedItemIndex()].m_Ident;
				m_ProfileHandler.SetUserData("country", m_strCountry);
				m_ControlCenter.GameWindowPopOut(this, "SetInactive", "");
			}
			else if (strIdent.Equals("color_change"))
			{
				// The popup's colour choice is stored at once, unlike the question flow, which
				// stores it when the state leaves PS_PLAYERDATA.
				m_iIconParam = System.Convert.ToInt32(strArg);
				m_ProfileHandler.SetUserData("color", m_iIconParam.ToString());
				m_ControlCenter.GameWindowPopOut(this, "SetInactive", "");
			}
		}
		else
		{
			// In PS_PLAYERDATA only question buttons count; answers are held in fields and saved
			// by SetStates when the state changes.
			switch (strIdent)
			{
				case STR_COLOR:
				{
					// Same highlighting as the icon step; m_iIconParam holds the colour index
					// saved on exit, so it must stay within m_IconButtonArray.
					m_iIconParam = System.Convert.ToInt32(strArg);
					foreach (ButtonScript b in m_IconButtonArray)
					{
						b.SetBlockTex(false);
					}
					m_IconButtonArray[m_iIconParam].SetBlockTex(true);
					LeavePlayerDataQuestion();
					break;
				}

				case STR_COUNTRY:
				{
					if (strArg.Equals(STR_OK))
					{
						m_strCountry = m_CountryToIdentList[m_DropDownCountry.GetSelectedItemIndex()].m_Ident;
						LeavePlayerDataQuestion();
					}
					else if (strArg.Equals(STR_SELECTCOUNTRY))
					{
						// "selectcountry" records the current dropdown choice without leaving, so
						// the value saved later follows the last selection.
						m_strCountry = m_CountryToIdentList[m_DropDownCountry.GetSelectedItemIndex()].m_Ident;
					}
					break;
				}

				case STR_HOBBY:
				case STR_FOOD:
				case STR_CITY:
				{
					if (strArg.Equals(STR_OK))
					{
						// OK is ignored while input is blocked; unlike EnterPressed it does not
						// require a minimum length.
						if (!m_bInputBlocked)
						{
							LeavePlayerDataQuestion();	
						}
					}
					else if (strArg.Equals(STR_DELETE))
					{
						BackspacePressed();
					}
					break;
				}

				default:
				{
					// Releases with any other identifier are only logged.
					Debug.Log("ButtonRelease PlayerData");
					break;
				}
			}
		}
	}

	public void ShowChangeColor()
	{
		SetStates(ProfileDisplayScript.PROFILESTATE.PS_CHANGE_COLOR);
	}
	
	public void ShowChangeCountry()
	{
		SetStates(ProfileDisplayScript.PROFILESTATE.PS_CHANGE_COUNTRY);
	}
	
	/// <summary>
	/// Target of the "SetInactive" callback name given to GameWindowPopOut, so it must keep this
	/// name.
	/// </summary>
	public void SetInactive()
	{
		SetStates(ProfileDisplayScript.PROFILESTATE.PS_INACTIVE);
	}

	public override void ButtonDown(string strIdent, string strArg)
	{
	}
	
	public override void EventFinished(string strIdent)
	{
		// "Prof_Introduction" is triggered by SetStates when it diverts a transition out of
		// PS_SELECTION; when it ends, the name step is entered and the creation sequence starts.
		if (strIdent == "Prof_Introduction")
		{
			// m_eState is PS_FIRST_WELCOME at this point, so the PS_CREATION_NAME entry branch
			// slides the name plane in rather than rotating back.
			SetStates(ProfileDisplayScript.PROFILESTATE.PS_CREATION_NAME);
			if (!m_SequenceScript)
			{
				GameObject objSequenceScript = GameObject.Find("SequenceRoot");
				if (objSequenceScript)
				{
					m_SequenceScript = (SequenceScript)objSequenceScript.GetComponent("SequenceScript");
				}
			}
			// The quit menu was blocked when the introduction started and is freed for the
			// creation steps.
			m_ControlCenter.BlockQuitMenu(false);
			m_ControlCenter.GetEventMgr().StartSequence("Prof_ProfileCreation");
		}
		else if (strIdent.Equals("Chars_Dailytest_Aborted"))
		{
			// "Chars_Dailytest_Aborted" hands over to the window-space tutorial through the
			// control center.
			EnterWSTutorialNow();
		}
	}
	
	private void SetStates(ProfileDisplayScript.PROFILESTATE newState)
	{		
		// An unchanged state returns at once, so rebuilding a screen needs a different state in
		// between; RestartGame sets m_eState to PS_IDLE for that reason.
		if (m_eState == newState)
		{
			return;
		}
		switch (m_eState)
		{
			case PROFILESTATE.PS_INACTIVE:
				// Reactivates each creation plane and brings the root back from its 1000-unit
				// offset; the PS_INACTIVE entry branch does the reverse.
				m_CreationPlayerIconPlane.gameObject.SetActiveRecursively(true);
				m_CreationGenderPlane.gameObject.SetActiveRecursively(true);
				m_CreationBirthdayPlane.gameObject.SetActiveRecursively(true);
				m_CreationNamePlane.gameObject.SetActiveRecursively(true);
				m_CreationCityPlane.gameObject.SetActiveRecursively(true);
				m_CreationCountryPlane.gameObject.SetActiveRecursively(true);
				m_CreationFoodPlane.gameObject.SetActiveRecursively(true);
				m_CreationHobbyPlane.gameObject.SetActiveRecursively(true);
				m_CreationColorPlane.gameObject.SetActiveRecursively(true);
				m_Root.transform.Translate(-TRANSLATION_DISTANCE_INACTIVE, 0f, 0f);
				break;
			case PROFILESTATE.PS_PLAYERDATA:
				// Saves the open question's answer through SetUserData and hides its plane.
				switch (this.m_QuestionIndex)
				{
					case PLAYERDATA.PD_COLOR:
						m_CreationColorPlane.Translate(TRANSLATION_DISTANCE, 0f, 0f);
						m_CreationColorPlane.gameObject.SetActiveRecursively(false);
						// Colour is stored as the button index held in m_iIconParam.
						m_ProfileHandler.SetUserData(STR_COLOR, m_iIconParam.ToString());
						break;
					case PLAYERDATA.PD_COUNTRY:
						m_CreationCountryPlane.Translate(TRANSLATION_DISTANCE, 0f, 0f);
						m_CreationCountryPlane.gameObject.SetActiveRecursively(false);
						// Country is stored as the localization ident, not the displayed name.
						m_ProfileHandler.SetUserData(STR_COUNTRY, m_strCountry);
						break;
						// PD_CITY shares the default block with PD_HOBBY and PD_FOOD; the if chain
						// below picks plane and key.
						case PLAYERDATA.PD_CITY:
				default:
				{
					m_bInputBlocked = true;
					Transform tCreationPlane = null;
					TextMesh tmLabel = null;
					string profileparam = "";
					if (this.m_QuestionIndex == PLAYERDATA.PD_FOOD)
					{
						tCreationPlane = m_CreationFoodPlane;
						profileparam = STR_FOOD;
					}
					else if (this.m_QuestionIndex == PLAYERDATA.PD_HOBBY)
					{
						tCreationPlane = m_CreationHobbyPlane;
						profileparam = STR_HOBBY;
					}
					else if (this.m_QuestionIndex == PLAYERDATA.PD_CITY)
					{
						tCreationPlane = m_CreationCityPlane;
						profileparam = STR_CITY;
					}
				
					// Saves the typed text, then empties the plane's input field so the next
					// opening starts blank.
					m_ProfileHandler.SetUserData(profileparam, m_CurrentTextInputDisplay.text);
						tmLabel = (TextMesh)tCreationPlane.Find("TextInput").GetComponent(STR_TEXT_MESH);
						tmLabel.text = "";
					tCreationPlane.Translate(TRANSLATION_DISTANCE, 0f, 0f);
					tCreationPlane.gameObject.SetActiveRecursively(false);
					}
						break;
				}
				break;
		case PROFILESTATE.PS_IDLE:
				break;
			case PROFILESTATE.PS_SELECTION:
				// Leaving selection hides the logos, fades the separation line out and slides the
				// buttons away.
				ShowLogos(false);
				m_SeperationLineFadeOut.StartAnimation();
				MoveProfilesAway();
			
				// For any target other than deletion, inactive or the quit menu, the requested
				// state is not entered: m_eState becomes PS_FIRST_WELCOME, "Prof_Introduction"
				// runs and the method returns before the entry branch. SetStates(PS_CREATION_NAME)
				// from selection therefore ends in PS_FIRST_WELCOME, and EventFinished enters the
				// name step later.
				if (PROFILESTATE.PS_DELETION != newState &&
				PROFILESTATE.PS_INACTIVE != newState &&
					PROFILESTATE.PS_QUITMENU != newState)
			{
				m_eState = ProfileDisplayScript.PROFILESTATE.PS_FIRST_WELCOME;
					m_ControlCenter.BlockQuitMenu(true);
				m_ControlCenter.TriggerEvent("Prof_Introduction", this);
				return;
			}
				break;
			case PROFILESTATE.PS_FIRST_WELCOME:
				break;
		case PROFILESTATE.PS_CREATION_NAME:
			if (PROFILESTATE.PS_CREATION_BIRTHDAY == newState && 
				m_eState != PROFILESTATE.PS_QUITMENU)
			{
					// Forward to the birthday step rotates the game window; ShowBirthdayHideName
					// swaps the planes when the rotation calls back.
					m_ControlCenter.GameWindowRotate(this, "ShowBirthdayHideName", "");
			}
			else if (PROFILESTATE.PS_SELECTION == newState || 
						PROFILESTATE.PS_QUITMENU == newState)
			{
				// Only these targets slide the name plane out; other targets leave it where it is.
				m_CreationNamePlane.Translate(TRANSLATION_DISTANCE, 0f, 0f);
				m_CreationNamePlane.gameObject.SetActiveRecursively(false);
			}
				break;
			case PROFILESTATE.PS_CREATION_BIRTHDAY:
			if (PROFILESTATE.PS_CREATION_NAME == newState)
			{
					// Back to the name step: the rotation's callback ShowNameHideBirthday swaps
					// the planes.
					m_ControlCenter.GameWindowRotateBack(this, "ShowNameHideBirthday", "");
			}
			else if (PROFILESTATE.PS_SELECTION == newState)
			{
				m_CreationBirthdayPlane.Translate(TRANSLATION_DISTANCE, 0f, 0f);
				m_CreationBirthdayPlane.gameObject.SetActiveRecursively(false);
			}
				break;
			case PROFILESTATE.PS_CREATION_GENDER:
				if (PROFILESTATE.PS_CREATION_BIRTHDAY == newState)
				{
				// Back from gender: ShowBirthdayHideGender swaps the planes when the rotation
				// calls back.
				m_ControlCenter.GameWindowRotateBack(this, "ShowBirthdayHideGender", "");
				}
				else if (PROFILESTATE.PS_SELECTION == newState)
				{
					m_CreationGenderPlane.Translate(TRANSLATION_DISTANCE, 0f, 0f);
					m_CreationGenderPlane.gameObject.SetActiveRecursively(false);
				}
				break;
			case PROFILESTATE.PS_CREATION_PLAYERICON:	
				if (PROFILESTATE.PS_CREATION_GENDER == newState)
				{
					// Back from the icon step: ShowGenderHidePlayerIcon swaps the planes when the
					// rotation calls back.
					m_ControlCenter.GameWindowRotateBack(this, "ShowGenderHidePlayerIcon", "");
				}
				else if (PROFILESTATE.PS_SELECTION == newState || 
						PROFILESTATE.PS_INACTIVE == newState)
				{
					m_CreationPlayerIconPlane.Translate(TRANSLATION_DISTANCE, 0f, 0f);
					m_CreationPlayerIconPlane.gameObject.SetActiveRecursively(false);
				}
				break;
			case PROFILESTATE.PS_DELETION:				
				// The deletion plane is hidden whatever the target.
				m_DeletionPlane.Translate(TRANSLATION_DISTANCE, 0f, 0f);
				m_DeletionPlane.gameObject.SetActiveRecursively(false);
				break;
			case PROFILESTATE.PS_QUITMENU:
				break;
		case PROFILESTATE.PS_CHANGE_COLOR:
				// Closing a change popup frees the quit menu and the characters and tells
				// PlayerStatistics, found once under "PlayerStatisticsLogic", that the data change
				// is over.
				m_ControlCenter.BlockQuitMenu(false);
				m_ControlCenter.m_CharacterManager.SetCharactersIdle();
				m_ChangeColorPlane.Translate(TRANSLATION_DISTANCE, 0f, 0f);
				if (m_PlayerStatistic == null)
				{
				m_PlayerStatistic = (PlayerStatistics)GameObject.Find("PlayerStatisticsLogic").GetComponentInChildren(typeof(PlayerStatistics));	
				}
				m_PlayerStatistic.ReturnFromPlayerDatachange();
				break;
			case PROFILESTATE.PS_CHANGE_COUNTRY:
				m_ControlCenter.BlockQuitMenu(false);
				m_ControlCenter.m_CharacterManager.SetCharactersIdle();
				m_ChangeCountryPlane.Translate(TRANSLATION_DISTANCE, 0f, 0f);
			if (m_PlayerStatistic == null)
			{
				m_PlayerStatistic = (PlayerStatistics)
					GameObject.Find("PlayerStatisticsLogic").GetComponentInChildren(typeof(PlayerStatistics));	
			}
				m_PlayerStatistic.ReturnFromPlayerDatachange();
				break;
		}
		
		switch (newState)
		{
			case PROFILESTATE.PS_INACTIVE:
				// Hides logos and buttons, deactivates each creation plane and moves the root 1000
				// units out; the PS_INACTIVE exit branch reverses each step.
				ShowLogos(false);
				m_SeperationLineFadeOut.StartAnimation();
				MoveProfilesAway();
				m_CreationPlayerIconPlane.gameObject.SetActiveRecursively(false);
				m_CreationGenderPlane.gameObject.SetActiveRecursively(false);
				m_CreationBirthdayPlane.gameObject.SetActiveRecursively(false);
				m_CreationNamePlane.gameObject.SetActiveRecursively(false);
				m_CreationCityPlane.gameObject.SetActiveRecursively(false);
				m_CreationCountryPlane.gameObject.SetActiveRecursively(false);
				m_CreationFoodPlane.gameObject.SetActiveRecursively(false);
				m_CreationHobbyPlane.gameObject.SetActiveRecursively(false);
				m_CreationColorPlane.gameObject.SetActiveRecursively(false);
				m_Root.transform.Translate(TRANSLATION_DISTANCE_INACTIVE, 0f, 0f);
				break;
			case PROFILESTATE.PS_PLAYERDATA:
				switch (this.m_QuestionIndex)
				{
					case PLAYERDATA.PD_COLOR:					
						// Colour question: mask 8, plane in, and the shared icon buttons receive
						// the colour textures, one per button.
						this.SetAlphaTex(m_texBGMask[8]);
						m_CreationColorPlane.gameObject.SetActiveRecursively(true);
						m_CreationColorPlane.Translate(-TRANSLATION_DISTANCE, 0f, 0f);
						for (int i = 0; i < m_IconButtonArray.Length; i++)
						{
							m_IconButtonArray[i].SetButtonIconTex(m_ColorTexture[i]);
						}
						
						this.m_EnterColorTitle.text = HelperFunctions.GetLocalization().GetLocalized(STR_PDQ_TITLE);

						TextMesh tmColor = (TextMesh)m_CreationColorPlane.Find("Text_SelectIcon").GetComponent(STR_TEXT_MESH);
						tmColor.text = HelperFunctions.GetLocalization().GetLocalized("player_data_question_inputbox_text_colour");

						m_ColorPositionScript.StartAnimation();
						break;
					case PLAYERDATA.PD_COUNTRY:
						// Country question: mask 6 and a dropdown refilled from the sorted list
						// with the first entry selected, so dropdown index i is list entry i.
						this.SetAlphaTex(this.m_texBGMask[6]);
						this.m_CreationCountryPlane.gameObject.SetActiveRecursively(true);
						this.m_CreationCountryPlane.Translate(-TRANSLATION_DISTANCE, 0f, 0f);
				
						m_EnterCountryTitle.text = HelperFunctions.GetLocalization().GetLocalized(STR_PDQ_TITLE);

						TextMesh tmCountry = (TextMesh)m_CreationCountryPlane.Find("Text_EnterString").GetComponent(STR_TEXT_MESH);
						tmCountry.text = HelperFunctions.GetLocalization().GetLocalized("player_data_question_inputbox_text_country");
						
						m_CountryPositionScript.StartAnimation();

						m_DropDownCountry.SetControlCenterScript(m_ControlCenter);
						m_DropDownCountry.ClearEntryList();

						foreach (CountryToIdent cti in m_CountryToIdentList)
						{
							m_DropDownCountry.AddEntry(cti.m_Country);
						}

						// Selecting entry 0 does not set m_strCountry; it is set by the
						// "selectcountry" or OK release.
						m_DropDownCountry.SetSelectedItem(0);
						break;
					case PLAYERDATA.PD_CITY:
				default:
				{
					// Text questions (city, hobby, food): the if chain picks plane, title and
					// animation. The plane needs children named "Text_EnterString", "TextInput",
					// "Button_Ok" and "Button_Clear".
					m_bInputBlocked = false;
					Transform tCreationPlane = null;
					TextMesh tmLabel = null;
					TextMesh tmInput = null;
					TextMesh tmHeader = null;
					string sgLabelLoca = "";
					AnimPosition animScript = null;
				
					if (this.m_QuestionIndex == PLAYERDATA.PD_FOOD)
					{
						sgLabelLoca = "player_data_question_inputbox_text_food";
						tCreationPlane = m_CreationFoodPlane;
						tmHeader = m_EnterFoodTitle;
								tmHeader.text = HelperFunctions.GetLocalization().GetLocalized(STR_PDQ_TITLE);
						animScript = m_FoodPositionScript;
					}
					else if (this.m_QuestionIndex == PLAYERDATA.PD_HOBBY)
					{
						sgLabelLoca = "player_data_question_inputbox_text_hobby";
						tCreationPlane = m_CreationHobbyPlane;
						tmHeader = m_EnterHobbyTitle;
								tmHeader.text = HelperFunctions.GetLocalization().GetLocalized(STR_PDQ_TITLE);
						animScript = m_HobbyPositionScript;
					}
					else if (this.m_QuestionIndex == PLAYERDATA.PD_CITY)
					{
						sgLabelLoca = "player_data_question_inputbox_text_city";
						tCreationPlane = m_CreationCityPlane;
						tmHeader = m_EnterCityTitle;
								tmHeader.text = HelperFunctions.GetLocalization().GetLocalized(STR_PDQ_TITLE);
						animScript = m_CityPositionScript;
					}
				
					tmLabel = (TextMesh)tCreationPlane.Find("Text_EnterString").GetComponent(STR_TEXT_MESH);
						tmInput = (TextMesh)tCreationPlane.Find("TextInput").GetComponent(STR_TEXT_MESH);
						tmLabel.text = HelperFunctions.GetLocalization().GetLocalized(sgLabelLoca);

						// From here typed keys go to this plane's TextInput.
						m_CurrentTextInputDisplay = tmInput;
						m_PlayerAwarenessOKBtn = (ButtonScript)tCreationPlane.Find("Button_Ok").GetComponent(typeof(ButtonScript));
						if (null == m_PlayerAwarenessOKBtn)
						{
							Debug.LogError("m_PlayerAwarenessOKBtn not found");
						}
						m_PlayerAwarenessClearBtn = (ButtonScript)tCreationPlane.Find("Button_Clear").GetComponent(typeof(ButtonScript));
						if (null == m_PlayerAwarenessClearBtn)
						{
							Debug.LogError("m_PlayerAwarenessClearBtn not found");
						}
						
						// OK and clear stay blocked until OnGUI accepts a first character.
						m_PlayerAwarenessOKBtn.SetBlockTex(true);
						m_PlayerAwarenessClearBtn.SetBlockTex(true);
												
						tmInput.text = "";
						tCreationPlane.gameObject.SetActiveRecursively(true);
						tCreationPlane.Translate(-TRANSLATION_DISTANCE, 0f, 0f);
						this.SetAlphaTex(m_texBGMask[1]);
						animScript.StartAnimation();
					}
						break;
				}
				break;
		case PROFILESTATE.PS_IDLE:
				SetAlphaTex(m_TransparentBG);
				break;
			case PROFILESTATE.PS_SELECTION:
				m_SeperationLineFadeIn.StartAnimation();
				StartLogoAnimation();
			// Selection: the line fades in, the logo chain restarts and buttons slide in; with no
			// profiles the creation button is centred, otherwise the layout runs only if selection
			// buttons exist.
			m_ControlCenter.m_CharacterManager.CleanUpPersistenBubbles();
			// move profiles back in
			if (0 == m_iUsedProfiles)
			{
				// center creation button
				AnimPosition transformAnimate = (AnimPosition)m_CreationButton.Find("AnimTransformIn").GetComponent("AnimPosition");
				transformAnimate.m_StartPos = m_OddStartAnchor[1];
				transformAnimate.m_EndPos = m_OddEndAnchor[1];
				transformAnimate.StartAnimation();
			}
			else if (m_SelectionButtonList.Count > 0)
			{
				// Same anchor layout as InitProfileDisplayScene for one to four profiles.
				switch (m_iUsedProfiles)
				{
				case 1:
					{
						AnimPosition transformAnimate = (AnimPosition)m_SelectionButtonList[0].Find("AnimTransformIn").GetComponent("AnimPosition");
						PosSelectionButton(transformAnimate, m_EvenStartAnchor[1], m_EvenEndAnchor[1]);
						
						transformAnimate = (AnimPosition)m_CreationButton.Find("AnimTransformIn").GetComponent("AnimPosition");
						PosSelectionButton(transformAnimate, m_EvenStartAnchor[2], m_EvenEndAnchor[2]);
					}
					break;
				case 2:
					{
						AnimPosition transformAnimate = (AnimPosition)m_SelectionButtonList[0].Find("AnimTransformIn").GetComponent("AnimPosition");
						PosSelectionButton(transformAnimate, m_OddStartAnchor[0], m_OddEndAnchor[0]);
						
						transformAnimate = (AnimPosition)m_SelectionButtonList[1].Find("AnimTransformIn").GetComponent("AnimPosition");
						PosSelectionButton(transformAnimate, m_OddStartAnchor[1], m_OddEndAnchor[1]);
						
						transformAnimate = (AnimPosition)m_CreationButton.Find("AnimTransformIn").GetComponent("AnimPosition");
						PosSelectionButton(transformAnimate, m_OddStartAnchor[2], m_OddEndAnchor[2]);
					}
					break;
				case 3:
					{
						AnimPosition transformAnimate = (AnimPosition)m_SelectionButtonList[0].Find("AnimTransformIn").GetComponent("AnimPosition");
						PosSelectionButton(transformAnimate, m_EvenStartAnchor[0], m_EvenEndAnchor[0]);
						
						transformAnimate = (AnimPosition)m_SelectionButtonList[1].Find("AnimTransformIn").GetComponent("AnimPosition");
						PosSelectionButton(transformAnimate, m_EvenStartAnchor[1], m_EvenEndAnchor[1]);
						
						transformAnimate = (AnimPosition)m_SelectionButtonList[2].Find("AnimTransformIn").GetComponent("AnimPosition");
						PosSelectionButton(transformAnimate, m_EvenStartAnchor[2], m_EvenEndAnchor[2]);

						transformAnimate = (AnimPosition)m_CreationButton.Find("AnimTransformIn").GetComponent("AnimPosition");
						PosSelectionButton(transformAnimate, m_EvenStartAnchor[3], m_EvenEndAnchor[3]);
					}
					break;
				case 4:
					{
						AnimPosition transformAnimate = (AnimPosition)m_SelectionButtonList[0].Find("AnimTransformIn").GetComponent("AnimPosition");
						PosSelectionButton(transformAnimate, m_EvenStartAnchor[0], m_EvenEndAnchor[0]);
						
						transformAnimate = (AnimPosition)m_SelectionButtonList[1].Find("AnimTransformIn").GetComponent("AnimPosition");
						PosSelectionButton(transformAnimate, m_EvenStartAnchor[1], m_EvenEndAnchor[1]);
						
						transformAnimate = (AnimPosition)m_SelectionButtonList[2].Find("AnimTransformIn").GetComponent("AnimPosition");
						PosSelectionButton(transformAnimate, m_EvenStartAnchor[2], m_EvenEndAnchor[2]);
						
						transformAnimate = (AnimPosition)m_SelectionButtonList[3].Find("AnimTransformIn").GetComponent("AnimPosition");
						PosSelectionButton(transformAnimate, m_EvenStartAnchor[3], m_EvenEndAnchor[3]);
					}
					break;
				default:
					break;
				}
			}
			
			SetAlphaTex(m_TransparentBG);
				break;
			case PROFILESTATE.PS_CREATION_NAME:
			// Pops the window in and points text input at the name field. From selection, the
			// welcome or the quit menu, the name plane slides in with its fade and move; from any
			// other state, such as the birthday step, the window rotates back, the event sequence
			// is stepped with false and ShowNameHideBirthday swaps the planes.
			m_ControlCenter.GameWindowPopIn();
				m_CurrentTextInputDisplay = m_InputNameText;
				m_CreationNamePlane.gameObject.SetActiveRecursively(true);
				// create name animation if no call from elsewhere
				if (PROFILESTATE.PS_SELECTION != m_eState &&
					PROFILESTATE.PS_FIRST_WELCOME != m_eState &&
					PROFILESTATE.PS_QUITMENU != m_eState)
				{
					// back animation from birthday
				m_ControlCenter.GameWindowRotateBack(this, "ShowNameHideBirthday", "");
				if (PROFILESTATE.PS_QUITMENU != m_eState)
				{
						m_ControlCenter.GetEventMgr().SequenceStep(false);
				}
					else
					{
						m_ControlCenter.GetEventMgr().SequenceStep(false);
						m_ControlCenter.GetEventMgr().SequenceStep(true);
					}
				}
				else
				{
					m_CreationNamePlane.Translate(-TRANSLATION_DISTANCE, 0f, 0f);
					SetAlphaTex(m_texBGMask[1]);
					m_NameFadingScript.StartAnimation();
					m_NamePositionScript.StartAnimation();
				}
				break;
			case PROFILESTATE.PS_CREATION_BIRTHDAY:
			// From the name step the event sequence is stepped with true and the window rotates to
			// the birthday plane; from other states except the quit menu it is stepped with false;
			// returning from the quit menu steps it with false and then true.
			if (PROFILESTATE.PS_CREATION_NAME == m_eState)
			{
					m_ControlCenter.GetEventMgr().SequenceStep(true);
					m_ControlCenter.GameWindowRotate(this, "ShowBirthdayHideName", "");
			}
			else if (m_eState != ProfileDisplayScript.PROFILESTATE.PS_QUITMENU)
			{
				m_ControlCenter.GetEventMgr().SequenceStep(false);
			}
			else
			{
				m_ControlCenter.GetEventMgr().SequenceStep(false);
				m_ControlCenter.GetEventMgr().SequenceStep(true);
			}
				break;
			case PROFILESTATE.PS_CREATION_GENDER:
				// Same pattern as the birthday step, one screen further along.
				if (PROFILESTATE.PS_CREATION_BIRTHDAY == m_eState)
				{
					m_ControlCenter.GetEventMgr().SequenceStep(true);
					m_ControlCenter.GameWindowRotate(this, "ShowGenderHideBirthday", "");
				}
			else if (m_eState != PROFILESTATE.PS_QUITMENU)
			{
				m_ControlCenter.GetEventMgr().SequenceStep(false);
			}
			else
			{
				m_ControlCenter.GetEventMgr().SequenceStep(false);
				m_ControlCenter.GetEventMgr().SequenceStep(true);
			}
				break;
			case PROFILESTATE.PS_CREATION_PLAYERICON:
				if (PROFILESTATE.PS_CREATION_GENDER == m_eState)
				{
					m_ControlCenter.GetEventMgr().SequenceStep(true);
					m_ControlCenter.GameWindowRotate(this, "ShowPlayerIconHideGender", "");
				}
			else if (m_eState != PROFILESTATE.PS_QUITMENU)
			{
				m_ControlCenter.GetEventMgr().SequenceStep(false);
			}
			else
			{
				m_ControlCenter.GetEventMgr().SequenceStep(false);
				m_ControlCenter.GetEventMgr().SequenceStep(true);
			}

			// The shared icon buttons receive the player icons, one per button index.
			for (int i = 0; i < m_IconButtonArray.Length; i++)
			{
				m_IconButtonArray[i].SetButtonIconTex(m_PlayerIcons[i]);
			}
				break;
			case PROFILESTATE.PS_DELETION:
				// Deletion: window pops in, plane activates, logos hide and each profile button
				// slides off.
				m_ControlCenter.GameWindowPopIn();
				m_DeletionPlane.gameObject.SetActiveRecursively(true);
				ShowLogos(false);
				
				if (m_iUsedProfiles > 0)
				{
					for (int i = 0; i < m_SelectionButtonList.Count; i++)
					{
						// Two profiles use the odd anchor set, one, three or four the even set,
						// matching the layout the buttons slid in with.
						if (m_iUsedProfiles %2 == 0 && m_iUsedProfiles != 4)
						{
							AnimPosition transformAnimate = (AnimPosition)m_SelectionButtonList[i].Find("AnimTransformOut").GetComponent("AnimPosition");
							AnimPosition createInAnimate = (AnimPosition)m_CreationButton.Find("AnimTransformIn").GetComponent("AnimPosition");
							createInAnimate.m_StartPos = m_OddEndAnchor[i]; 
							createInAnimate.m_StartPos = m_OddStartAnchor[i];
							transformAnimate.m_StartPos = m_OddEndAnchor[i]; 
							transformAnimate.m_EndPos = m_OddStartAnchor[i];
							transformAnimate.StartAnimation();
							createInAnimate.StartAnimation();
						}
						else
						{
							AnimPosition transformAnimate = (AnimPosition)m_SelectionButtonList[i].Find("AnimTransformOut").GetComponent("AnimPosition");
							AnimPosition createInAnimate = (AnimPosition)m_CreationButton.Find("AnimTransformIn").GetComponent("AnimPosition");
							createInAnimate.m_StartPos = m_EvenEndAnchor[i]; 
							createInAnimate.m_StartPos = m_EvenStartAnchor[i];
							transformAnimate.m_StartPos = m_EvenEndAnchor[i]; 
							transformAnimate.m_EndPos = m_EvenStartAnchor[i];
							transformAnimate.StartAnimation();
							createInAnimate.StartAnimation();
						}
					}
				}
				// The deletion plane moves in after activation and gets mask 2.
				m_DeletionPlane.Translate(-TRANSLATION_DISTANCE, 0f, 0f);
				SetAlphaTex(m_texBGMask[2]);
				break;
			case PROFILESTATE.PS_QUITMENU:
				// Remembers which profile screen to return to; the menu itself opens through
				// SetMenuState.
				m_ePreviousState = m_eState;
				SetMenuState(ProfileDisplayScript.QUITMENUSTATE.QMS_IDLE);
				break;
		case PROFILESTATE.PS_CHANGE_COLOR:
				// Change popups block the quit menu and mark the characters occupied; the exit
				// branch undoes both.
				m_ControlCenter.BlockQuitMenu(true);
				m_ControlCenter.m_CharacterManager.SetCharactersOccupied();
				m_ChangeColorPlane.Translate(-TRANSLATION_DISTANCE, 0f, 0f);
				SetAlphaTex(m_texBGMask[8]);
				m_ChangeColorTitle.text = HelperFunctions.GetLocalization().GetLocalized("pss_player_data");
				m_ChangeColorText.text = HelperFunctions.GetLocalization().GetLocalized("player_data_question_inputbox_text_colour");
				m_ControlCenter.GameWindowPopIn();
				break;
			case PROFILESTATE.PS_CHANGE_COUNTRY:
				m_ControlCenter.BlockQuitMenu(true);
				m_ControlCenter.m_CharacterManager.SetCharactersOccupied();
				m_ChangeCountryPlane.Translate(-TRANSLATION_DISTANCE, 0f, 0f);
				SetAlphaTex(m_texBGMask[6]);
				
				m_ControlCenter.GameWindowPopIn();
				m_ChangeCountryTitle.text = HelperFunctions.GetLocalization().GetLocalized("pss_player_data");
				m_ChangeCountryText.text = HelperFunctions.GetLocalization().GetLocalized("player_data_question_inputbox_text_country");

				// Refilled from the sorted list on each opening, so "country_change_ok" can index
				// the list with the dropdown index.
				m_DropDownChangeCountry.SetControlCenterScript(m_ControlCenter);
				m_DropDownChangeCountry.ClearEntryList();

				foreach (CountryToIdent cti in m_CountryToIdentList)
				{
					m_DropDownChangeCountry.AddEntry(cti.m_Country);
				}

				m_DropDownChangeCountry.SetSelectedItem(0);
				break;
		}
		
		// Reached only when no branch returned early; diverted transitions set m_eState
		// themselves.
		m_eState = newState;
	}
	
	private void MoveProfilesAway()
	{
		// Reverses the slide-in for the current profile count by swapping each button's anchors,
		// and hides the version text; nothing moves if the creation button no longer exists.
		m_VersionNumber.renderer.enabled = false;
		if (m_CreationButton)
		{
			switch (m_iUsedProfiles)
			{
			case 0:
				{
					AnimPosition transformAnimate = (AnimPosition)m_CreationButton.Find("AnimTransformIn").GetComponent("AnimPosition");
					PosSelectionButton(transformAnimate, m_OddEndAnchor[1], m_OddStartAnchor[1]);
				}
				break;
			case 1:
				{
					AnimPosition transformAnimate = (AnimPosition)m_SelectionButtonList[0].Find("AnimTransformIn").GetComponent("AnimPosition");
					PosSelectionButton(transformAnimate, m_EvenEndAnchor[1], m_EvenStartAnchor[1]);
					 
					transformAnimate = (AnimPosition)m_CreationButton.Find("AnimTransformIn").GetComponent("AnimPosition");
					PosSelectionButton(transformAnimate, m_EvenEndAnchor[2], m_EvenStartAnchor[2]);
				}
				break;
			case 2:
				{
					AnimPosition transformAnimate = (AnimPosition)m_SelectionButtonList[0].Find("AnimTransformIn").GetComponent("AnimPosition");
					PosSelectionButton(transformAnimate, m_OddEndAnchor[0], m_OddStartAnchor[0]);
					
					transformAnimate = (AnimPosition)m_SelectionButtonList[1].Find("AnimTransformIn").GetComponent("AnimPosition");
					PosSelectionButton(transformAnimate, m_OddEndAnchor[1], m_OddStartAnchor[1]);
					
					transformAnimate = (AnimPosition)m_CreationButton.Find("AnimTransformIn").GetComponent("AnimPosition");
					PosSelectionButton(transformAnimate, m_OddEndAnchor[2], m_OddStartAnchor[2]);
				}
				break;
			case 3:
				{
					AnimPosition transformAnimate = (AnimPosition)m_SelectionButtonList[0].Find("AnimTransformIn").GetComponent("AnimPosition");
					PosSelectionButton(transformAnimate, m_EvenEndAnchor[0], m_EvenStartAnchor[0]);
					
					transformAnimate = (AnimPosition)m_SelectionButtonList[1].Find("AnimTransformIn").GetComponent("AnimPosition");
					PosSelectionButton(transformAnimate, m_EvenEndAnchor[1], m_EvenStartAnchor[1]);
					
					transformAnimate = (AnimPosition)m_SelectionButtonList[2].Find("AnimTransformIn").GetComponent("AnimPosition");
					PosSelectionButton(transformAnimate, m_EvenEndAnchor[2], m_EvenStartAnchor[2]);

					transformAnimate = (AnimPosition)m_CreationButton.Find("AnimTransformIn").GetComponent("AnimPosition");
					PosSelectionButton(transformAnimate, m_EvenEndAnchor[3], m_EvenStartAnchor[3]);
				}
				break;
			case 4:
				{
					AnimPosition transformAnimate = (AnimPosition)m_SelectionButtonList[0].Find("AnimTransformIn").GetComponent("AnimPosition");
					PosSelectionButton(transformAnimate, m_EvenEndAnchor[0], m_EvenStartAnchor[0]);
					
					transformAnimate = (AnimPosition)m_SelectionButtonList[1].Find("AnimTransformIn").GetComponent("AnimPosition");
					PosSelectionButton(transformAnimate, m_EvenEndAnchor[1], m_EvenStartAnchor[1]);
					
					transformAnimate = (AnimPosition)m_SelectionButtonList[2].Find("AnimTransformIn").GetComponent("AnimPosition");
					PosSelectionButton(transformAnimate, m_EvenEndAnchor[2], m_EvenStartAnchor[2]);
					
					transformAnimate = (AnimPosition)m_SelectionButtonList[3].Find("AnimTransformIn").GetComponent("AnimPosition");
					PosSelectionButton(transformAnimate, m_EvenEndAnchor[3], m_EvenStartAnchor[3]);
					
					transformAnimate = (AnimPosition)m_CreationButton.Find("AnimTransformIn").GetComponent("AnimPosition");
					PosSelectionButton(transformAnimate, m_EvenStartAnchor[3], m_EvenStartAnchor[3]);
				}
				break;
			default:
				break;
			}
		}
	}
	
	private void ShowNameHideBirthday()
	{
		// layout switch
		m_CreationNamePlane.gameObject.SetActiveRecursively(true);
		// Callback after rotating back from the birthday step: name plane in, birthday plane out,
		// mask 1, then the control center finishes the rotation.
		m_CreationNamePlane.Translate(-TRANSLATION_DISTANCE, 0f, 0f);
		m_CreationBirthdayPlane.Translate(TRANSLATION_DISTANCE, 0f, 0f);
		m_CreationBirthdayPlane.gameObject.SetActiveRecursively(false);
		SetAlphaTex(m_texBGMask[1]);
		m_ControlCenter.GameWindowRotateBackFinalize();
	}
	
	private void ShowBirthdayHideName()
	{
		// Forward counterpart: name plane out, birthday plane in with its animation and mask 3;
		// dropdowns left open are closed.
		m_CreationNamePlane.Translate(TRANSLATION_DISTANCE, 0f, 0f);
		m_CreationNamePlane.gameObject.SetActiveRecursively(false);
		
		m_CreationBirthdayPlane.gameObject.SetActiveRecursively(true);
		m_CreationBirthdayPlane.Translate(-TRANSLATION_DISTANCE, 0f, 0f);
		m_BDayTransformScript.StartAnimation();
		SetAlphaTex(m_texBGMask[3]);
		m_ControlCenter.GameWindowRotateFinalize();
		DeactivateAllDropDowns();
	}
	
	private void ShowBirthdayHideGender()
	{
		// Callback after rotating back from gender: birthday plane in with mask 3, gender plane
		// out, dropdowns closed.
		m_CreationBirthdayPlane.gameObject.SetActiveRecursively(true);
		m_CreationBirthdayPlane.Translate(-TRANSLATION_DISTANCE, 0f, 0f);
		
		m_CreationGenderPlane.Translate(TRANSLATION_DISTANCE, 0f, 0f);
		m_CreationGenderPlane.gameObject.SetActiveRecursively(false);
				
		m_BDayTransformScript.StartAnimation();
		SetAlphaTex(this.m_texBGMask[3]);

		m_ControlCenter.GameWindowRotateBackFinalize();
		DeactivateAllDropDowns();
	}

	private void ShowGenderHideBirthday()
	{
		// Forward callback from birthday to gender: planes swapped, mask 4, and the gender fade,
		// move and scale animations start.
		m_CreationBirthdayPlane.Translate(TRANSLATION_DISTANCE, 0f, 0f);
		m_CreationBirthdayPlane.gameObject.SetActiveRecursively(false);
		
		m_CreationGenderPlane.gameObject.SetActiveRecursively(true);
		m_CreationGenderPlane.Translate(-TRANSLATION_DISTANCE, 0f, 0f);

		SetAlphaTex(m_texBGMask[4]);

		m_GenderFadingScript.StartAnimation();
		m_GenderPositionScript.StartAnimation();
		m_GenderScalingScript.StartAnimation();
		m_ControlCenter.GameWindowRotateFinalize();
	}
	
	private void ShowGenderHidePlayerIcon()
	{
		// Callback after rotating back from the icon step; the gender animations replay as on the
		// forward path.
		m_CreationGenderPlane.gameObject.SetActiveRecursively(true);
		m_CreationGenderPlane.Translate(-TRANSLATION_DISTANCE, 0f, 0f);
		
		m_CreationPlayerIconPlane.Translate(TRANSLATION_DISTANCE, 0f, 0f);
		m_CreationPlayerIconPlane.gameObject.SetActiveRecursively(false);
				
		SetAlphaTex(m_texBGMask[4]);
		
		m_GenderFadingScript.StartAnimation();
		m_GenderPositionScript.StartAnimation();
		m_GenderScalingScript.StartAnimation();
		m_ControlCenter.GameWindowRotateBackFinalize();
	}
	
	private void ShowPlayerIconHideGender()
	{
		// Forward callback to the icon step: gender plane out, icon plane in with its animations
		// and mask 5.
		m_CreationGenderPlane.Translate(TRANSLATION_DISTANCE, 0f, 0f);
		m_CreationGenderPlane.gameObject.SetActiveRecursively(false);
				
		m_CreationPlayerIconPlane.gameObject.SetActiveRecursively(true);
		m_CreationPlayerIconPlane.Translate(-TRANSLATION_DISTANCE, 0f, 0f);
		m_IconFadingScript.StartAnimation();
		m_IconPositionScript.StartAnimation();
		m_IconScalingScript.StartAnimation();
		
		SetAlphaTex(m_texBGMask[5]);
	
		m_ControlCenter.GameWindowRotateFinalize();
	}
	
	private void ResetQuestionFrame()
	{
		m_DeleteText.text = HelperFunctions.GetLocalization().GetLocalized(STR_DELETE_INFORMATION);
	}

	private void SetQuestionFrame()
	{
		// Fills both "<profile>" and "[profile]" placeholders with the active profile's name,
		// wraps the text at 24 characters and opens the deletion screen.
		string temp = HelperFunctions.GetLocalization().GetLocalized(STR_DELETE_QUESTION);
		temp = temp.Replace("<profile>", m_ProfileHandler.GetActiveProfile());
		temp = temp.Replace("[profile]", m_ProfileHandler.GetActiveProfile());
		m_DeleteText.text = HelperFunctions.SplitString(temp, 24);
		
		
		SetStates(ProfileDisplayScript.PROFILESTATE.PS_DELETION);
	}

	public void OnGUI()
	{
		// Keyboard entry for the name step and text questions. Keys count only while input is
		// unblocked, the control center is in WS_IDLE or WS_PLAYERDATA_QUESTION, and this screen
		// is neither idle nor selecting.
		if (m_bInputBlocked || 
			((WS_STATE.WS_IDLE != m_ControlCenter.GetState()) && 
			 (WS_STATE.WS_PLAYERDATA_QUESTION != m_ControlCenter.GetState())))
		{
			return;
		}
		
		Event e = Event.current;
		if ((ProfileDisplayScript.PROFILESTATE.PS_IDLE == m_eState) ||
			(ProfileDisplayScript.PROFILESTATE.PS_SELECTION == m_eState))
		{
			return;
		}

		// Only KeyDown is processed; KeyUp merely resets the debounce.
		if (e.type == EventType.KeyUp)
		{
			m_bKeyPressed = false;
			return;
		}
		else if (e.type != EventType.KeyDown)
		{
			return;
		}
		
		if (m_bKeyPressed)
		{
			return;
		}
		
		// pressed a key
		if (e.keyCode == KeyCode.Tab)
		{
			// Tab cycles 0, 1, 2, 3, back to 0; from 2 onward typing is ignored until it wraps.
			++m_iSelectionLayerIndex;
			if (3 < m_iSelectionLayerIndex)
			{
				m_iSelectionLayerIndex = 0;
			}
			m_bKeyPressed = true;
		}
		else if (e.keyCode == KeyCode.Return && !m_bInputBlocked)
		{
			// Return tries to confirm the text through EnterPressed.
			EnterPressed();
			m_bKeyPressed = true;
		}
		// char appends to 'input' scene
		else if (m_iSelectionLayerIndex < 2)
		{
			// Backspace is handled before the length cap, so it still works on a full field.
			if (e.keyCode == KeyCode.Backspace)
			{
				BackspacePressed();
				m_bKeyPressed = true;
				return;
			}
			
			if (m_ControlCenter.GetState() == WS_STATE.WS_PLAYERDATA_QUESTION)
			{
				// Both branches cap the text at 9 characters.
				if (m_CurrentTextInputDisplay.text.Length >= 9)
				{
					return;
				}
			}
			else if (m_CurrentTextInputDisplay.text.Length >= 9)
			{
				return;
			}
				
			// HandelInput returns 0 when the event carries no usable character.
			char inputChar = HelperFunctions.HandelInput(e);
			Debug.Log("char is " + ((int)inputChar).ToString() + "   " + inputChar);
			if (inputChar == 0)
			{
				Debug.Log("no input return");
				return;
			}
			// Lowered here; only the first character of the field is raised again below.
			inputChar = char.ToLower(inputChar);
			
			if (m_ControlCenter.GetState() == WS_STATE.WS_PLAYERDATA_QUESTION)
			{
				// In a question, keypad keys are rejected; function-key events are rejected unless
				// the language index is 6 or 9, and for those accepted only with Alt held.
				if (e.numeric)
				{
					return;
				}
				if (e.functionKey && m_LangIdx != 6 && m_LangIdx != 9)
				{
					return;
				}
				if (e.functionKey && !e.alt)
				{
					if (m_LangIdx == 9 ||
						m_LangIdx == 6)
					{
						return;
					}
				}
			}
			else if (!HelperFunctions.IsValidChar(inputChar, false))
			{
				// Outside questions, IsValidChar(c, false) decides which characters a name may
				// contain.
				return;
			}
			  
			// Names may not contain spaces, commas or newlines.
			if (m_eState == PROFILESTATE.PS_CREATION_NAME &&
				(inputChar == ' ' || inputChar == ',' || inputChar == '\n'))
			{
				return;
			}
			
			m_InputContinueButton.SetBlockTex(false);
			// check for uppercase
			if (m_CurrentTextInputDisplay.text.Length == 0)
			{
				// The first character is capitalised: typing x, y, z gives "Xyz".
				inputChar = char.ToUpper(inputChar);
			}
			
			m_bKeyPressed = true;
			
			m_CurrentTextInputDisplay.text += inputChar;
			// At 9 characters the cursor is hidden and stops blinking.
			if (m_CurrentTextInputDisplay.text.Length >= 9)
			{
				m_bShowCursor = false;
				m_Cursor.renderer.enabled = false;
			}
			m_NameInput_Clear_Button.SetBlockTex(false);
			if (null != m_PlayerAwarenessOKBtn)
			{
				m_PlayerAwarenessOKBtn.SetBlockTex(false);
			}
			if (null != m_PlayerAwarenessClearBtn)
			{
				m_PlayerAwarenessClearBtn.SetBlockTex(false);
			}
			if (m_eState != ProfileDisplayScript.PROFILESTATE.PS_PLAYERDATA)
			{
				// Continue stays usable only for names of at least 3 characters that do not
				// exactly match an existing profile.
				if (IsProfileNameAlreadyUsed(m_CurrentTextInputDisplay.text))
				{
					m_InputContinueButton.SetBlockTex(true);
				}
				else if (m_CurrentTextInputDisplay.text.Length < 3)
				{
					m_InputContinueButton.SetBlockTex(true);
				}
				else
				{
					m_InputContinueButton.SetBlockTex(false);
				}
			}
		}

	}
	
	public void EnterPressed()
	{
		// Confirms text of at least 3 characters. In creation it rejects a name already in use,
		// stores it, blocks input and goes to the birthday step; in a question it leaves the
		// question, and the answer is saved on the later state change.
		if(!m_CurrentTextInputDisplay.text.Equals("") && m_CurrentTextInputDisplay.text.Length>=3)
		{
			if (m_eState != PROFILESTATE.PS_PLAYERDATA)
			{
				if (IsProfileNameAlreadyUsed(m_CurrentTextInputDisplay.text))
				{
					return;
				}
				m_strPlayerName = m_CurrentTextInputDisplay.text;
				m_bInputBlocked = true;
				LoadEnterAgeScreen();
			}
			else
			{
				LeavePlayerDataQuestion();
			}
		}
	}
	
	public void btnCancelPressed()
	{
		// Resets the tab position and the name prompt, returns to selection and triggers
		// "Chars_Out".
		m_iSelectionLayerIndex = 0;
		m_PlayerInputText.text = HelperFunctions.GetLocalization().GetLocalized(STR_ENTER_NAME);
		SetStates(ProfileDisplayScript.PROFILESTATE.PS_SELECTION);
		m_ControlCenter.GetEventMgr().TriggerEvent("Chars_Out");
	}
	
	private void btnDeletePressed()
	{
		SetStates(ProfileDisplayScript.PROFILESTATE.PS_DELETION);
	}

	private void BackspacePressed()
	{
		// Removes the last character, with a click sound, when there is one; at length 0 the clear
		// and OK buttons block again; continue is re-evaluated by the same rules as in OnGUI.
		if (!m_bInputBlocked)
		{
			m_bShowCursor = true;
			if (m_CurrentTextInputDisplay.text.Length > 0)
			{
				m_CurrentTextInputDisplay.text = m_CurrentTextInputDisplay.text.Remove(m_CurrentTextInputDisplay.text.Length-1);
			 	SoundManager.Play("bg_sfx_02_ui_click");
			}
			if (m_CurrentTextInputDisplay.text.Length == 0)
			{
				m_NameInput_Clear_Button.SetBlockTex(true);
				m_InputContinueButton.SetBlockTex(true);
				if (null != m_PlayerAwarenessOKBtn)
				{
					m_PlayerAwarenessOKBtn.SetBlockTex(true);
				}
				if (null != m_PlayerAwarenessClearBtn)
				{
					m_PlayerAwarenessClearBtn.SetBlockTex(true);
				}
			}
			if (IsProfileNameAlreadyUsed(m_CurrentTextInputDisplay.text) || m_CurrentTextInputDisplay.text.Length < 3)
			{
				m_InputContinueButton.SetBlockTex(true);
				}
				else
				{
					m_InputContinueButton.SetBlockTex(false);
				}
		}
	}
	
	private void LoadEnterNameScreen()
	{		
		// Empties the name field before SetStates, whose entry branch points text input at it;
		// both buttons stay blocked until a character arrives.
		m_bInputBlocked = false;
		m_PlayerInputText.text = (HelperFunctions.GetLocalization().GetLocalized(STR_ENTER_NAME));
		m_EnterNameTitle.text = (HelperFunctions.GetLocalization().GetLocalized(STR_CREATE_PROFILE));
		m_InputNameText.text = "";
		SetStates(ProfileDisplayScript.PROFILESTATE.PS_CREATION_NAME);
		m_NameInput_Clear_Button.SetBlockTex(true);
		m_InputContinueButton.SetBlockTex(true);
		m_VersionNumber.renderer.enabled = false;
	}
	
	private void LoadEnterAgeScreen()
	{
		// The state changes first so the rotation starts, then the dropdowns are refilled.
		SetStates(ProfileDisplayScript.PROFILESTATE.PS_CREATION_BIRTHDAY);
		m_EnterAgeTitle.text = (HelperFunctions.GetLocalization().GetLocalized(STR_CREATE_PROFILE));
		m_EnterAgeText.text = (HelperFunctions.GetLocalization().GetLocalized(STR_AGE_TEXT));
		m_BirthdayOkButton.SetBlockTex(false);

		m_DropDownDay.SetControlCenterScript(m_ControlCenter);
		m_DropDownMonth.SetControlCenterScript(m_ControlCenter);
		m_DropDownYear.SetControlCenterScript(m_ControlCenter);

		// clear all entries
		m_DropDownDay.ClearEntryList();
		// Days 1 to 31 for any month; CheckForCorrectDate blocks OK for days a month lacks.
		m_DropDownMonth.ClearEntryList();
		m_DropDownYear.ClearEntryList();
		// day entries
		for (int i = 1; i <= 31; ++i)
		{
			m_DropDownDay.AddEntry(i.ToString());
		}
		// month entries
		for (int i = 1; i <= 12; ++i)
		{
			// Month names come from localization keys "Month1" to "Month12".
			m_DropDownMonth.AddEntry(HelperFunctions.GetLocalization().GetLocalized("Month" + i.ToString()));
		}
		// year entries
		for (int i = System.DateTime.Now.Year; i >= 1900; --i)
		{
			// Years run from the current year down to 1900, so index 0 is the current year.
			m_DropDownYear.AddEntry(i.ToString());
		}
		// select first entries
		m_DropDownDay.SetSelectedItem(0);
		// Initial choice is day 1, month 1, current year, and OK starts unblocked.
		m_DropDownMonth.SetSelectedItem(0);
		m_DropDownYear.SetSelectedItem(0);
	}

	public override void CheckForCorrectDate()
	{
		// Day and year are parsed from the entry text, the month from its index plus one.
		int iSelDay = System.Convert.ToInt32(m_DropDownDay.GetSelectedItem());
		int iSelMonth = m_DropDownMonth.GetSelectedItemIndex() + 1;
		int iSelYear = System.Convert.ToInt32(m_DropDownYear.GetSelectedItem());

		if ((iSelYear > 0) && (iSelMonth >= 0))
		{
			// day exist?
			if (iSelDay > DateTime.DaysInMonth(iSelYear, iSelMonth))
			{
				// Day 31 with month 4, which has 30 days, blocks OK; day 29 with month 2 in a
				// non-leap year does too.
				m_BirthdayOkButton.SetBlockTex(true);
			} // current day reached?
			else
			{
				int neededResult = 0;
				DateTime Dat1 = DateTime.Now;
				DateTime Dat2 = new DateTime(iSelYear, iSelMonth, iSelDay);
				int i = neededResult;
				// CompareTo is negative when now lies before the chosen date, so a future date
				// blocks OK; today's date at midnight is earlier than now and passes.
				int comparisonResult = Dat1.CompareTo(Dat2);
				if (i > comparisonResult)
				{
					m_BirthdayOkButton.SetBlockTex(true);
				}
				else
				{
					m_BirthdayOkButton.SetBlockTex(false);
				}
			}
		}
	}

	public override void DeactivateAllDropDowns()
	{
		// Closes the birthday and question dropdowns; the change-country dropdown is not included.
		m_DropDownDay.DeactivateDropDown();
		m_DropDownMonth.DeactivateDropDown();
		m_DropDownYear.DeactivateDropDown();
		m_DropDownCountry.DeactivateDropDown();
	}
	
	private void SetVisible(Transform t, bool flag)
	{
		// Sets renderer visibility on t and, recursively, on its descendants; objects without a
		// renderer are skipped.
		if (t.renderer != null)
		{
			t.renderer.enabled = flag;
		}
		Component[] ts = t.GetComponentsInChildren(typeof(Transform));
		foreach (Transform child in ts)
		{
			if (child != t)
			{
				SetVisible(child, flag);
			}
		}
	} 

	private void LoadEnterGenderScreen()
	{
		// Starts the gender animations and unblocks both choices before the state change triggers
		// the rotation.
		m_GenderTitle.text = (HelperFunctions.GetLocalization().GetLocalized(STR_CREATE_PROFILE));
		m_GenderText.text = (HelperFunctions.GetLocalization().GetLocalized(STR_GENDER_TEXT));
		m_GenderFadingScript.StartAnimation();
		m_GenderPositionScript.StartAnimation();
		m_GenderScalingScript.StartAnimation();
		m_FemaleButton.SetBlockTex(false);
		m_MaleButton.SetBlockTex(false);
		SetStates(ProfileDisplayScript.PROFILESTATE.PS_CREATION_GENDER);
	}
	
	private void LoadPlayerIconScreen()
	{
			m_IconFadingScript.StartAnimation();
			m_IconScalingScript.StartAnimation();
			m_IconTitle.text = (HelperFunctions.GetLocalization().GetLocalized(STR_CREATE_PROFILE));
			m_IconText.text = (HelperFunctions.GetLocalization().GetLocalized(STR_ICON_TEXT));
		SetStates(ProfileDisplayScript.PROFILESTATE.PS_CREATION_PLAYERICON);
	}
	
	private bool IsProfileNameAlreadyUsed(string newName)
	{
		// Exact, case-sensitive match against the first m_iUsedProfiles profile names; with zero
		// profiles it returns false.
		for (int i = 0; i < m_iUsedProfiles; ++i)
		{
			if (m_ProfileHandler.GetProfileStringByIdx(i).Equals(newName))
			{
				return true;
			}
		}
		return false;
	}

	private void SetAlphaTex(Texture tTex)
	{
		// Quit-menu code wraps its calls to this with SetAlphaMaskChangeAllowed(true) and (false)
		// on the control center.
		m_ControlCenter.SetAlphaMask(tTex);
	}
	
	private void ShowLogos(bool bHide)
	{
		// The parameter shows the logos when true. When false, all six fades stop and the
		// materials become transparent black, so the next fade-in starts from invisible.
		m_LogoChimera.renderer.enabled = bHide;
		m_LogoFENTATRA.renderer.enabled = bHide;
		m_LogoBraingame.renderer.enabled = bHide;
		if (!bHide)
		{
			m_LogoChimeraFadeIn.StopAnimation();
			m_LogoChimeraFadeOut.StopAnimation();
			m_LogoFENTATRAFadeIn.StopAnimation();
			m_LogoFENTATRAFadeOut.StopAnimation();
			m_LogoBraingameFadeIn.StopAnimation();
			m_LogoBraingameFadeOut.StopAnimation();
			Color xColor = new Color(0f, 0f, 0f, 0f);
			m_LogoBraingame.renderer.material.color = xColor;
			m_LogoFENTATRA.renderer.material.color = xColor;
			m_LogoChimera.renderer.material.color = xColor;
		}
	}
	
	private void StartLogoAnimation()
	{
		// Stops any running fades, resets m_LogoBraingame to transparent, shows the logos and
		// starts the chain described in Update at m_LogoFENTATRA.
		m_LogoChimeraFadeIn.StopAnimation();
		m_LogoFENTATRAFadeIn.StopAnimation();
		m_LogoBraingameFadeIn.StopAnimation();
		m_LogoChimeraFadeOut.StopAnimation();
		m_LogoFENTATRAFadeOut.StopAnimation();
		m_LogoBraingameFadeOut.StopAnimation();

		Color xColor = new Color(0f, 0f, 0f, 0f);
		m_LogoBraingame.renderer.material.color = xColor;
		ShowLogos(true);
		m_LogoFENTATRAFadeIn.m_CallbackScript = this;
		m_LogoFENTATRAFadeIn.m_strCallbackIdent = "FENTATRAFadedIn";
		m_LogoFENTATRAFadeIn.m_strCallbackParam = "";
		m_LogoFENTATRAFadeIn.StartAnimation();
	}
	
	private void StopLogoAnimation()
	{
		m_LogoChimeraFadeIn.StopAnimation();
		m_LogoChimeraFadeOut.StopAnimation();
		m_LogoFENTATRAFadeIn.StopAnimation();
		m_LogoFENTATRAFadeOut.StopAnimation();
		m_LogoBraingameFadeIn.StopAnimation();
		m_LogoBraingameFadeOut.StopAnimation();
		
		ShowLogos(false);
	}
	
	private void ChimeraFadedIn()
	{
		// Called by name from the m_LogoChimera fade-in; starts the hold in Update that fades it
		// out.
		m_iWaitForLogo = 1;
	}
	
	private void ChimeraFadedOut()
	{
		// Last step of the chain: m_LogoBraingame fades in and no further hold is set.
		m_LogoBraingameFadeIn.StartAnimation();
	}
	
	private void FENTATRAFadedIn()
	{
		// Called by name from the m_LogoFENTATRA fade-in; starts the hold in Update that fades it
		// out.
		m_iWaitForLogo = 2;
	}
	
	private void FENTATRAFadedOut()
	{
		// After m_LogoFENTATRA has faded out, m_LogoChimera fades in with ChimeraFadedIn as its
		// callback.
		m_LogoChimeraFadeIn.m_CallbackScript = this;
		m_LogoChimeraFadeIn.m_strCallbackIdent = "ChimeraFadedIn";
		m_LogoChimeraFadeIn.m_strCallbackParam = "";
		m_LogoChimeraFadeIn.StartAnimation();
	}
	
	public void EnterQuitMenu(WS_STATE previousWSState, int iSecondState)
	{
		// Opens the quit menu or, while credits run, stops them and returns to the menu. In any
		// other menu state the call only refreshes labels and stops the logos.
		m_TextCredits.text = HelperFunctions.GetLocalization().GetLocalized("quit_menu_credits");
		m_TextProfiles.text = HelperFunctions.GetLocalization().GetLocalized("quit_menu_profile_selection");
		m_TextQuit.text = HelperFunctions.GetLocalization().GetLocalized("quit_menu_exit");
		m_TextHeader.text = HelperFunctions.GetLocalization().GetLocalized("game_menu_header");
		StopLogoAnimation();
		m_ControlCenter.SetAlphaMaskChangeAllowed(true);
		if (ProfileDisplayScript.QUITMENUSTATE.QMS_INACTIVE == m_MenuState)
		{
			// During the tutorial or WS_SCI_BG the control center is told to wait for the
			// tutorial's end; if IsQuitMenuAfterWSTutorial returns false, m_bWSTutorial is set and
			// the menu does not open now.
			if (WS_STATE.WS_TUTORIAL == m_ControlCenter.GetState() ||
				WS_STATE.WS_SCI_BG == m_ControlCenter.GetState())
			{
				// save state for quit menu processing
				m_ControlCenter.WaitForTutorialEnd();
				if (m_ControlCenter.IsQuitMenuAfterWSTutorial() == false)
				{
					m_bWSTutorial = true;
					return;
				}
				m_bWSTutorial = false;
			}

			m_ControlCenter.m_CharacterManager.CleanUpBubbles("Prof");
			m_ControlCenter.m_CharacterManager.CleanUpBubbles("Robo");
			m_ControlCenter.m_EventMgr.RemoveAllEvents();
			GameObject whiteSpaceGameWindow = GameObject.Find(STR_WHITESPACE_GAMEWINDOW);
			
			if (whiteSpaceGameWindow != null)
			{
				// Saves the mask in use so HideQuitMenu can restore it, then locks further mask
				// changes.
				m_PreviousAlphaTex = whiteSpaceGameWindow.renderer.material.GetTexture(STR_MASK);
			}
			m_ControlCenter.SetAlphaMaskChangeAllowed(false);
			m_ProfileChangeButton.SetBlockTex(true);

			// Remembered so the menu's profile button closes the menu instead of switching
			// profile.
			if (true == IsCreationState())
			{
				m_bCreationState = true;
			}
			// Entering PS_QUITMENU records m_ePreviousState and opens the menu through
			// SetMenuState(QMS_IDLE).
			SetStates(ProfileDisplayScript.PROFILESTATE.PS_QUITMENU);
			m_PreviousWSState = previousWSState;
			m_ControlCenter.m_bPrioEvents = false;
		}
		else if (ProfileDisplayScript.QUITMENUSTATE.QMS_CREDITS == m_MenuState)
		{
			ExitCredits();
		}
	}
	
	private void UpdateCredits()
	{
		// Credit cycle: NextCredit slides a chunk in, CreditTextShown sets the flag, and after
		// CREDITTIME this starts the slide-out, whose callback CreditTextAway moves on. Clearing
		// the flag makes the slide-out start once per chunk.
		if (m_bCreditTextShown)
		{
			m_fCreditTime -= Time.deltaTime;
			if (m_fCreditTime < 0f && null != m_CurrentCreditChunk)
			{
				if (m_CurrentCreditChunk.m_Root != null)
				{
					m_CreditTextPosOut.m_AnimationObject = m_CurrentCreditChunk.m_Root;
					m_CreditTextPosOut.m_CallbackScript = this;
					m_CreditTextPosOut.m_strCallbackIdent = "CreditTextAway";
					m_CreditTextPosOut.m_strCallbackParam = "";
					m_CreditTextPosOut.StartAnimation();
					for (int i = 0; i < m_CurrentCreditChunk.m_TextList.Count; ++i)
					{
						m_CreditTextFadeOut.AddAnimObj(m_CurrentCreditChunk.m_TextList[i].m_TextMesh.transform, true);
					}
					m_CreditTextFadeOut.StartAnimation();
				
					m_fCreditTime = CREDITTIME;
					m_bCreditTextShown = false;
				}
			}
		}
	}
	
	public void CloseQuitMenu()
	{
		// Closes the menu, then replays the character events matching the control-center state
		// saved when the menu opened.
		m_ControlCenter.SetAlphaMaskChangeAllowed(true);
		m_bCreationState = false;
		m_ControlCenter.m_bPrioEvents = true;
		m_ControlCenter.m_fFeedbackTime = 0f;
		SetMenuState(ProfileDisplayScript.QUITMENUSTATE.QMS_INACTIVE);
		switch (m_PreviousWSState)
		{
			case WS_STATE.WS_STATISTICS:
			{
				int iState = -1;
				int iSecondState = -1;
				// Statistics page 1 to 5 selects the event; other values are logged.
				m_ControlCenter.m_StatisticsManager.GetStatisticsScript().GetSecondState(ref iState, ref iSecondState);
				switch (iState)
				{
					case 1:
						m_ControlCenter.TriggerEvent("Chars_Statistics_Overview");
						m_ControlCenter.TriggerEvent("Chars_Statistics");
						break;
					case 2:
						m_ControlCenter.TriggerEvent("Chars_Statistics_Capacity");
						break;
					case 3:
						m_ControlCenter.TriggerEvent("Chars_Statistics_Development");
						break;
					case 4:
						m_ControlCenter.TriggerEvent("Chars_Statistics_Calendar");
						break;
					case 5:
						m_ControlCenter.TriggerEvent("Chars_Statistics_Data");
						break;
					default:
						Debug.Log("close quit menu error: iState: " + iState);
						break;
				}
			}
				break;
			case WS_STATE.WS_DISPLAY_CAT:
			{
				int iState = -1;
				int iSecondState = -1;
				// The first out-parameter lands in iSecondState, which selects the event for
				// values 0, 1, 2 and 4.
				m_ControlCenter.m_GameSetup.m_GameSetupDisplayScript.GetSecondState(ref iSecondState, ref iState);
				switch (iSecondState)
				{
					case 0:
						m_ControlCenter.TriggerEvent("Chars_GamesList_Games");
						break;
					case 1:
						m_ControlCenter.TriggerEvent("Chars_GamesList_Categories");
						break;
					case 2:
						m_ControlCenter.TriggerEvent("Chars_Highscore");
						break;
					case 4:
						m_ControlCenter.TriggerEvent("Chars_Multiplayer");
						break;
					default:
						Debug.Log("close quit menu error: iState: " + iSecondState);
						break;
				}
			}
				break;
			case WS_STATE.WS_DISPLAY_HIGHSCORE:
				m_ControlCenter.TriggerEvent("Chars_Highscore");
				break;
			case WS_STATE.WS_DISPLAY_TROPHY:
			{
				int iState = -1;
				int iSecondState = -1;
				m_ControlCenter.m_TrophyRoom.GetTrophyScript().GetSecondState(ref iSecondState, ref iState);
				switch (iSecondState)
				{
					case 0:
						m_ControlCenter.TriggerEvent("Chars_TrophyRoom");
						break;
					case 1:
						m_ControlCenter.TriggerEvent("Chars_TrophyRoom_Sub");
						break;
					default:
						Debug.Log("close quit menu error: iState: " + iSecondState);
						break;
				}
			}
				break;
			case WS_STATE.WS_DISPLAY_BUDDYLIST:
			{
				// CheckWhiteSpaceBubbles returns bit flags: 0x1 daily test, 0x2 challenge, 0x4
				// invite; a value of 5 triggers the daily-test and invite events. Nothing is
				// triggered until the profile has entered the "WHITESPACE" section.
				int iRet = m_ControlCenter.CheckWhiteSpaceBubbles();
				if (m_ProfileHandler.HasEnteredSection("WHITESPACE"))
				{
					m_ControlCenter.m_EventMgr.TriggerEvent("Chars_WhiteSpace");
					if ((iRet & 0x1) == 0x1)
					{
						m_ControlCenter.m_EventMgr.TriggerEvent("Chars_DailyTest");
					}
					if ((iRet & 0x2) == 0x2)
					{
						m_ControlCenter.m_EventMgr.TriggerEvent("Chars_Challenge");
					}
					if ((iRet & 0x4) == 0x4)
					{
						m_ControlCenter.m_EventMgr.TriggerEvent("Chars_Invite");
					}
				}
			}
				break;
			case WS_STATE.WS_DISPLAY_BUDDYINVITATION:
			{
				int iRet = m_ControlCenter.CheckWhiteSpaceBubbles();
				if (m_ProfileHandler.HasEnteredSection("WHITESPACE"))
				{
					m_ControlCenter.m_EventMgr.TriggerEvent("Chars_WhiteSpace");
					if ((iRet & 0x1) == 0x1)
					{
						m_ControlCenter.m_EventMgr.TriggerEvent("Chars_DailyTest");
					}
					if ((iRet & 0x2) == 0x2)
					{
						m_ControlCenter.m_EventMgr.TriggerEvent("Chars_Challenge");
					}
					if ((iRet & 0x4) == 0x4)
					{
						m_ControlCenter.m_EventMgr.TriggerEvent("Chars_Invite");
					}
				}
			}
				break;
			case WS_STATE.WS_TUTORIAL:
				// A tutorial held back by EnterQuitMenu is left here.
				if (m_bWSTutorial)
				{
					m_ControlCenter.LeaveWSTutorial(false);
				}
				break;
			case WS_STATE.WS_SCI_BG:
				break;
			case WS_STATE.WS_FEEDBACK:
				break;
			case WS_STATE.WS_PLAYERDATA_QUESTION:
				break;
			case WS_STATE.WS_IDLE:
			{
				int iRet = m_ControlCenter.CheckWhiteSpaceBubbles();
				if (m_ProfileHandler.HasEnteredSection("WHITESPACE"))
				{
					m_ControlCenter.m_EventMgr.TriggerEvent("Chars_WhiteSpace");
					if ((iRet & 0x1) == 0x1)
					{
						m_ControlCenter.m_EventMgr.TriggerEvent("Chars_DailyTest");
					}
					if ((iRet & 0x2) == 0x2)
					{
						m_ControlCenter.m_EventMgr.TriggerEvent("Chars_Challenge");
					}
					if ((iRet & 0x4) == 0x4)
					{
						m_ControlCenter.m_EventMgr.TriggerEvent("Chars_Invite");
					}
				}
			}
				break;
		}
	}
	
	private void SetMenuState(ProfileDisplayScript.QUITMENUSTATE newState)
	{
		// Same shape as SetStates: exit branch, entry branch, then m_MenuState. Branches that hand
		// the visual work to a pop or rotate callback set m_MenuState themselves and return early.
		if (m_MenuState == newState)
		{
			return;
		}

		switch (m_MenuState)
		{
			case QUITMENUSTATE.QMS_INACTIVE:
				// Opening: menu objects activate, bubbles and events clear, characters become
				// occupied. If the game window is popped in it pops out first and ShowQuitMenu
				// finishes; the QMS_IDLE entry below is then skipped.
				m_QuitMenu.gameObject.SetActiveRecursively(true);
				m_Credits.gameObject.SetActiveRecursively(true);
				m_QuitWarning.gameObject.SetActiveRecursively(true);
				m_ControlCenter.m_CharacterManager.CleanUpBubbles("Prof");
				m_ControlCenter.m_CharacterManager.CleanUpBubbles("Robo");
				m_ControlCenter.m_CharacterManager.CleanUpPersistenBubbles();
				m_ControlCenter.m_EventMgr.ClearTBubbleEvents();
				m_ControlCenter.m_CharacterManager.SetCharactersOccupied();
				if (m_ControlCenter.GameWindowPopedIn())
				{
					m_ControlCenter.GameWindowPopOut(this, "ShowQuitMenu", "");
					m_MenuState = newState;
					return;
				}
				m_ControlCenter.GameWindowPopIn();
				break;

			case QUITMENUSTATE.QMS_IDLE:
				// Quit starts the marketing slides: ShowMarketingSlides calls
				// SetMenuState(QMS_MARKETING) while m_MenuState is still QMS_IDLE, that nested
				// call completes and sets QMS_MARKETING, and this call then ends by storing
				// QMS_QUIT. m_bMarketing, not the menu state, routes input from then on.
				if (newState == QUITMENUSTATE.QMS_QUIT)
				{
					UnityEngine.Debug.Log("start marketing slides");
					ShowMarketingSlides();
				}
				break;

			case QUITMENUSTATE.QMS_QUIT:
				// Leaving the warning rotates back; HideWarningShowMenu brings the menu in, and
				// the entry branch is skipped.
				m_ControlCenter.GameWindowRotateBack(this, "HideWarningShowMenu", "");
				m_MenuState = newState;
				return;
		case QUITMENUSTATE.QMS_CREDITS:
			{
				// Hides the chunk on screen, slides the credits plane out and drops the reference.
				m_CurrentCreditChunk.ShowCreditChunk(false);
				m_Credits.Translate(TRANSLATION_DISTANCE, 0f, 0f);
				m_CurrentCreditChunk = null;
				break;
			}
		case QUITMENUSTATE.QMS_PROFILE_CHANGE:
				break;
		case QUITMENUSTATE.QMS_MARKETING:
			break;
		}
		
		switch (newState)
		{
			case QUITMENUSTATE.QMS_INACTIVE:
				// Closing: if the window is popped in it pops out with HideQuitMenu as callback;
				// otherwise it pops out and HideQuitMenu runs now.
				m_ControlCenter.m_CharacterManager.CleanUpBubbles("Prof");
				m_ControlCenter.m_CharacterManager.CleanUpBubbles("Robo");
				m_ControlCenter.m_CharacterManager.CleanUpPersistenBubbles();
				m_ControlCenter.m_EventMgr.ClearTBubbleEvents();
				m_ControlCenter.m_CharacterManager.SetCharactersIdle();
				if (m_ControlCenter.GameWindowPopedIn())
				{
					m_ControlCenter.GameWindowPopOut(this, "HideQuitMenu", "");
					m_MenuState = newState;
					return;
				}
				m_ControlCenter.GameWindowPopOut();
				HideQuitMenu();
				m_bCreationState = false;
				break;

			case QUITMENUSTATE.QMS_IDLE:
				// Mask change is allowed just for this call and locked again afterwards.
				m_ControlCenter.SetAlphaMaskChangeAllowed(true);
				SetAlphaTex(m_QuitMenuAlphaTex);
				m_ControlCenter.SetAlphaMaskChangeAllowed(false);
				m_QuitMenu.Translate(-TRANSLATION_DISTANCE, 0f, 0f);
				break;

			case QUITMENUSTATE.QMS_QUIT:
				break;
			case QUITMENUSTATE.QMS_CREDITS:
				{
					// Credits: menu slides out, credits plane in, and StartCreditShow begins at
					// chunk 0.
					m_iCreditCounter = 0;
					m_ControlCenter.SetAlphaMaskChangeAllowed(true);
					SetAlphaTex(m_CreditsAlphaTex);
					m_ControlCenter.SetAlphaMaskChangeAllowed(false);
					m_QuitMenu.Translate(TRANSLATION_DISTANCE, 0f, 0f);
					m_Credits.Translate(-TRANSLATION_DISTANCE, 0f, 0f);
					StartCreditShow();
					m_CurrentCreditChunk.ShowCreditChunk(true);
					break;
				}
			case QUITMENUSTATE.QMS_PROFILE_CHANGE:
				// When the menu was opened from selection only the menu slides away, and
				// m_MenuState keeps its value because the method returns before the assignment.
				if (m_ePreviousState == PROFILESTATE.PS_SELECTION)
				{
					m_QuitMenu.Translate(TRANSLATION_DISTANCE, 0f, 0f);
					return;
				}
				m_ControlCenter.SetAlphaMaskChangeAllowed(true);
				m_ControlCenter.SetEmptyAlphaMask();
				m_ControlCenter.SetAlphaMaskChangeAllowed(false);
				// irregardless of what they see, we pop out immediately
				m_ControlCenter.GameWindowPopOut();
				// Otherwise any running game and all events are dropped, the control center
				// returns to idle, and the nested SetMenuState(QMS_INACTIVE) closes the menu and
				// sets m_MenuState; the return skips the outer assignment.
				m_ControlCenter.KillGameIfAny();
				m_ControlCenter.m_EventMgr.RemoveAllEvents();
				m_ControlCenter.ReturnToIdle();
				SetMenuState(ProfileDisplayScript.QUITMENUSTATE.QMS_INACTIVE);
				// block input if any happening
				m_ControlCenter.BlockPropsIn();
				// Props move out, the mask is cleared and "Chars_Out2" is triggered with this as
				// listener.
				m_ControlCenter.MovePropsOut();
				//initialize empty alpha mask
				m_ControlCenter.SetEmptyAlphaMask();
				//start intro sequence
				m_ControlCenter.TriggerEvent("Chars_Out2", this);
				return;
		case QUITMENUSTATE.QMS_MARKETING:
			// Marketing hides the infobar and window-space objects, slides the menu out, moves the
			// marketing plane 1500 units in and shows slide 0; the post-increment leaves the
			// counter at 1.
			m_ControlCenter.BlockQuitMenu(true);
			GameObject infoBarTexture = GameObject.Find("InfobarTexture");
			if (infoBarTexture != null)
			{
				infoBarTexture.active = false;
				m_ControlCenter.m_Infobar.gameObject.SetActiveRecursively(false);
			}
			GameObject whiteSpace = GameObject.Find("WhiteSpace");
			if (whiteSpace != null)
			{
				whiteSpace.active = false;
			}
			m_QuitMenu.Translate(TRANSLATION_DISTANCE, 0f, 0f);
			m_MarketingPlane.Translate(1500f, 0f, 0f);
			m_LoadingScript.ShowMarketingSlide(m_iMarketingSlideCounter++);
			m_bMarketing = true;
			break;
		}
		
		m_MenuState = newState;
	}
	
	public void RestartGame()
	{
		// Forces m_eState to PS_IDLE after InitProfileDisplayScene so the following
		// SetStates(PS_SELECTION) is not dropped at its equality check and runs its entry branch
		// again.
		InitProfileDisplayScene();
		m_eState = ProfileDisplayScript.PROFILESTATE.PS_IDLE;
		SetStates(ProfileDisplayScript.PROFILESTATE.PS_SELECTION);
		// reinit ws
		m_ControlCenter.InitWS();
		m_ControlCenter.SetToNewProfileSelection();
	}
	
	private void ShowQuitMenu()
	{
		// arrange stuff
		m_ControlCenter.SetAlphaMaskChangeAllowed(true);
		// Callback after the window popped out on opening: menu mask, menu slides in, window pops
		// back in.
		SetAlphaTex(m_QuitMenuAlphaTex);
		m_ControlCenter.SetAlphaMaskChangeAllowed(false);
		m_QuitMenu.Translate(-TRANSLATION_DISTANCE, 0f, 0f);
		m_ControlCenter.GameWindowPopIn();
	}
	
	private void HideQuitMenu()
	{
		// From selection: back to PS_SELECTION, saved mask restored, menu slid away; the menu
		// objects stay active and mask changes stay allowed.
		if (m_ePreviousState == PROFILESTATE.PS_SELECTION)
		{
			SetStates(PROFILESTATE.PS_SELECTION);
			m_ControlCenter.SetAlphaMaskChangeAllowed(true);
			SetAlphaTex(m_PreviousAlphaTex);
			m_QuitMenu.Translate(TRANSLATION_DISTANCE, 0f, 0f);
			return;
		}
		// rearrange
		m_QuitMenu.Translate(TRANSLATION_DISTANCE, 0f, 0f);
		// A running game gets the window back with ResumeGame as callback; other non-idle
		// control-center states get it back without one.
		if (m_ControlCenter.IsGameState())
		{
			m_ControlCenter.GameWindowPopIn(this, "ResumeGame", "");
		}
		else if (WS_STATE.WS_IDLE != m_PreviousWSState)
		{
			m_ControlCenter.GameWindowPopIn();
		}
		if (WS_STATE.WS_IDLE != m_PreviousWSState)	// return due to Profile -> WS
		{
			SetStates(PROFILESTATE.PS_INACTIVE);
		}
		else	// between profile states
		{
			SetStates(m_ePreviousState);
		}

		m_ControlCenter.SetAlphaMaskChangeAllowed(true);
		SetAlphaTex(m_PreviousAlphaTex);
		// Deactivates the menu objects that SetMenuState activated on opening.
		m_QuitMenu.gameObject.SetActiveRecursively(false);
		m_Credits.gameObject.SetActiveRecursively(false);
		m_QuitWarning.gameObject.SetActiveRecursively(false);
	}
	
	private void ResumeGame()
	{
		// Unpauses an unfinished countdown; otherwise resumes the current game, shows its timer
		// and, unless a highscore is displayed, triggers "Chars_Game".
		if (m_ControlCenter.m_GameSetup.GetCountdownScript() != null &&
			m_ControlCenter.m_GameSetup.GetCountdownScript().IsFinished() == false)
		{
			m_ControlCenter.m_GameSetup.GetCountdownScript().PauseCountdown(false);
		}
		else if (m_ControlCenter.m_GameSetup.GetCurrentGameMgr() != null)
		{
			if (m_ControlCenter.m_GameSetup.GetCurrentGameMgr().IsHighscoreDisplay() == false)
			{
				m_ControlCenter.TriggerEvent("Chars_Game");
			}
			m_ControlCenter.m_GameSetup.GetCurrentGameMgr().ResumeGame();
			m_ControlCenter.m_GameSetup.GetCurrentGameMgr().m_GameLogic.ShowTimer(true);
		}
	}
	
	private void HideWarningShowMenu()
	{
		// Callback after rotating back from the warning: menu mask, menu in, warning out.
		m_ControlCenter.SetAlphaMaskChangeAllowed(true);
		SetAlphaTex(m_QuitMenuAlphaTex);
		m_ControlCenter.SetAlphaMaskChangeAllowed(false);
		m_QuitMenu.Translate(-TRANSLATION_DISTANCE, 0f, 0f);
		m_QuitWarning.Translate(TRANSLATION_DISTANCE, 0f, 0f);
		m_ControlCenter.GameWindowRotateBackFinalize();
	}
	
	private void HideMenuShowWarning()
	{
		m_ControlCenter.SetAlphaMaskChangeAllowed(true);
		SetAlphaTex(m_QuitWarningAlphaTex);
		m_ControlCenter.SetAlphaMaskChangeAllowed(false);
		m_QuitMenu.Translate(TRANSLATION_DISTANCE, 0f, 0f);
		m_QuitWarning.Translate(-TRANSLATION_DISTANCE, 0f, 0f);
		m_ControlCenter.GameWindowRotateFinalize();
	}
	
	private void QuitMenuButtonRelease(string strIdent, string strParam)
	{
		// During marketing any release advances: after slides 0, 1 and 2 the next release closes
		// file streams, the online connection and the game, then quits.
		if (m_bMarketing)
		{
			//faster skip
			if (m_iMarketingSlideCounter >= MARKETING_COUNTER)
			{
				HelperFunctions.CloseFileStreams();
				m_ControlCenter.m_OnlineSession.QuitConnection();
				m_ControlCenter.CloseGame();
				Application.Quit();
			}
			else
			{
				ShowNextMarketingSlide(m_iMarketingSlideCounter++);
			}
			return;
		}

		if (strIdent.Equals(QUITWARNINGBUTTON))
		{
			if (strParam.Equals(BUTTON_OK))
			{
				HelperFunctions.CloseFileStreams();
				m_ControlCenter.m_OnlineSession.QuitConnection();
				m_ControlCenter.CloseGame();
				Application.Quit();
			}
			else if (strParam.Equals(BUTTON_CLOSE))
			{
				// Closing the warning returns to the menu; SetMenuState's QMS_QUIT exit rotates
				// back and skips the entry branch.
				SetMenuState(ProfileDisplayScript.QUITMENUSTATE.QMS_IDLE);
			}
			
		}
		else if (strIdent.Equals(QUITMENUBUTTON))
		{
			if (strParam.Equals(BUTTON_QUIT))
			{
				SetMenuState(ProfileDisplayScript.QUITMENUSTATE.QMS_QUIT);
			}
			else if (strParam.Equals(BUTTON_PROFILE))
			{
				// In a creation state the profile button only closes the menu.
				if (m_bCreationState)
				{
					CloseQuitMenu();
					return;
				}
				SetMenuState(ProfileDisplayScript.QUITMENUSTATE.QMS_PROFILE_CHANGE);
			}
			else if (strParam.Equals(BUTTON_CREDITS))
			{
				SetMenuState(ProfileDisplayScript.QUITMENUSTATE.QMS_CREDITS);
			}
			else if (strParam.Equals(BUTTON_CLOSE))
			{
				CloseQuitMenu();
			}
		}
	}
	///////// marketing //////////////////////
	private void ShowMarketingSlides()
	{
		// disable and hide toast
		m_ControlCenter.m_bHideInfoBar = true;
		// Flags the infobar hidden, deactivates the infobar and window-space objects, plays the
		// outro unless the menu was opened from selection, then enters QMS_MARKETING.
		GameObject infoBarTexture = GameObject.Find("InfobarTexture");
		if (infoBarTexture != null)
		{
			infoBarTexture.active = false;
			m_ControlCenter.m_Infobar.gameObject.SetActiveRecursively(false);
		}
		GameObject whiteSpace = GameObject.Find("WhiteSpace");
		if (whiteSpace != null)
		{
			whiteSpace.active = false;
		}
		// play outro if already in dailytest
		if (m_ePreviousState != PROFILESTATE.PS_SELECTION)
		{
			m_ControlCenter.TriggerEvent("Chars_Out2");
		}
		
		// show marketing image
		SetMenuState(ProfileDisplayScript.QUITMENUSTATE.QMS_MARKETING);
	}
	
	private void ShowNextMarketingSlide(int iIndex)
	{
		// Deactivates the same objects again before each slide, then shows slide iIndex.
		GameObject infoBarTexture = GameObject.Find("InfobarTexture");
		if (infoBarTexture != null)
		{
			infoBarTexture.active = false;
			m_ControlCenter.m_Infobar.gameObject.SetActiveRecursively(false);
		}
		GameObject whiteSpace = GameObject.Find("WhiteSpace");
		if (whiteSpace != null)
		{
			whiteSpace.active = false;
		}
		m_LoadingScript.ShowMarketingSlide(iIndex);
	}
	//////////////////// credits ///////////////////////////

	private void StartCreditShow()
	{
		// Props move out only from WS_IDLE, matching ExitCredits, which moves them back only in
		// WS_IDLE. Answer buttons are disabled, and NextCredit(0) leaves the counter at 1.
		if (m_ControlCenter.GetState() == WS_STATE.WS_IDLE)
		{
			m_ControlCenter.MovePropsOut();
		}
		m_ControlCenter.m_MouseScript.SetAnswerButtonsActive(false);
		m_fCreditTime = CREDITTIME;
		m_iCreditCounter = 0;
		StopLogoAnimation();
		ShowLogos(false);
		m_SeperationLineFadeIn.StartAnimation();
		m_bCreditTextShown = false;
		NextCredit(m_iCreditCounter++);
		StartLogoAnimation();
	}

	private void CreditTextShown()
	{
		// Called by name from the slide-in; UpdateCredits starts counting only after this.
		m_bCreditTextShown = true;
	}
	
	private void CreditTextAway()
	{
		// Called by name from the slide-out: hides the chunk and advances to the next number.
		if (m_CurrentCreditChunk != null)
		{
			m_CurrentCreditChunk.ShowCreditChunk(false);
		}
		NextCredit(m_iCreditCounter++);
	}
	
	private void ExitCredits()
	{
		// Empties the chunk list first, because FillCreditChunk needs list index and credit number
		// to agree on the next run, then returns to the menu and undoes StartCreditShow.
		CleanUpCredits();
		SetMenuState(ProfileDisplayScript.QUITMENUSTATE.QMS_IDLE);		// back to menu
		StopLogoAnimation();
		ShowLogos(false);
		m_SeperationLineFadeOut.StartAnimation();
		m_ControlCenter.m_MouseScript.SetAnswerButtonsActive(true);
		if (m_ControlCenter.GetState() == WS_STATE.WS_IDLE)
		{
			m_ControlCenter.MovePropsIn();
		}
	}

	private void NextCredit(int iCreditCnt)
	{
		// Destroys the previous chunk's root, to which its text meshes are parented; ends the
		// credits at MAXCREDITCHUNKS, otherwise builds the next chunk and slides and fades it in
		// with CreditTextShown as callback.
		if (m_CurrentCreditChunk != null)
		{
			UnityEngine.Object.Destroy(m_CurrentCreditChunk.m_Root.gameObject);
		}
		if (iCreditCnt >= MAXCREDITCHUNKS)
		{
			ExitCredits();
			return;
		}
		FillCreditChunk(iCreditCnt);
		if (m_CurrentCreditChunk != null)
		{
			m_CreditTextPosIn.m_AnimationObject = m_CurrentCreditChunk.m_Root;
			m_CreditTextPosIn.m_CallbackScript = this;
			m_CreditTextPosIn.m_strCallbackIdent = "CreditTextShown";
			m_CreditTextPosIn.m_strCallbackParam = "";
			m_CreditTextPosIn.StartAnimation();
			for (int i = 0; i < m_CurrentCreditChunk.m_TextList.Count; ++i)
			{
				m_CreditTextFadeIn.AddAnimObj(m_CurrentCreditChunk.m_TextList[i].m_TextMesh.transform, true);
			}
			m_CreditTextFadeIn.StartAnimation();
			m_CurrentCreditChunk.ShowCreditChunk(true);
		}
	}
	
	/// <summary>
	/// Value type: copies read from a list are independent, so CreateCreditLine fills it through
	/// ref and the list stores the filled copy. m_iType selects template and spacing, 0 to 4.
	/// </summary>
	public struct CreditLine
	{
		public TextMesh		m_TextMesh;
		public int			m_iType;
	}
	
	/// <summary>
	/// One screen of credits: an instantiated root with its lines, laid out once by the
	/// constructor.
	/// </summary>
	private class CreditChunk
	{
		public Transform m_Root;
		public List<CreditLine> m_TextList = new List<CreditLine>();
		
		public CreditChunk(Transform Root, List<CreditLine> TextList)
		{
			m_Root = Root;
			m_TextList = TextList;
			ArrageTexts(TextList);
		}
		
		private void ArrageTexts(List<CreditLine> TextList)
		{
			// Stacks lines downward by type, then shifts all up by half the total so the block is
			// centred. Header, subheader and bold lines at 0, -6, -12, then normal at -16 give a
			// total of -19; each line then moves up 9.5, to 9.5, 3.5, -2.5 and -6.5.
			float fOffSet = 0f;
			if (TextList.Count > 0)
			{
				for (int i = 0; i < TextList.Count; ++i)
				{
					switch (TextList[i].m_iType)
					{
						case 0: //header
						{
							CreditLine cl = TextList[i];
							cl.m_TextMesh.transform.Translate(0f, fOffSet, 0f);
							fOffSet -= 6f;
							if ((i + 1) < TextList.Count)
							{
								CreditLine clNext = TextList[i + 1];
								// A header followed by another header advances 4 units instead of
								// 6.
								if (clNext.m_iType == 0)
								{
									// less space if another header is following
									fOffSet += 2f;
								}
							}
						}
							break;
						
						case 1:	//subheader
						{
							CreditLine cl = TextList[i];
							cl.m_TextMesh.transform.Translate(0f, fOffSet, 0f);
							fOffSet -= 6f;
						}
							break;
						
						case 2:	//bold
						{
							CreditLine cl = TextList[i];
							cl.m_TextMesh.transform.Translate(0f, fOffSet, 0f);
							fOffSet -= 4f;
						}
							break;
						
						case 3: //normal
						{
							CreditLine cl = TextList[i];
							cl.m_TextMesh.transform.Translate(0f, fOffSet, 0f);
							fOffSet -= 3f;
							
							// After a normal line, an extra 5 is added before a header or
							// subheader and 3 before a bold line.
							if ((i + 1) < TextList.Count)
							{
								CreditLine clNext = TextList[i + 1];
								if (clNext.m_iType == 0)
								{
									fOffSet -= 5f;
								}
								else
								{
									CreditLine clNextNext = TextList[i + 1];
									if (clNextNext.m_iType == 1)
									{
										fOffSet -= 5f;
									}
									else
									{
										CreditLine clNN = TextList[i + 1];
										if (clNN.m_iType == 2)
										{
											fOffSet -= 3f;
										}
									}
								}
							}
						}
							break;
						
						case 4: //header centered
						{
							CreditLine cl = TextList[i];
							cl.m_TextMesh.transform.Translate(0f, fOffSet, 0f);
							fOffSet -= 8f;
						}
							break;
						
						default:
							// An unknown type logs and returns before the centring loop, so
							// earlier lines stay placed but uncentred.
							Debug.Log("arrage text error: m_iType " + TextList[i-1].m_iType);
							return;
					}
				}
			}
			
			for (int i = 0; i < TextList.Count; ++i)
			{
				TextList[i].m_TextMesh.transform.Translate(0f, -1f * fOffSet / 2f, 0f);
			}
		}
		
		public void ShowCreditChunk(bool b)
		{
			// Switches the renderer of each line in the chunk.
			for (int i = 0; i < m_TextList.Count; ++i)
			{
				m_TextList[i].m_TextMesh.renderer.enabled = b;
			}
		}
	}

	private void FillCreditChunk(int iCreditNumber)
	{
		// Builds chunk iCreditNumber, 0 to 10, from literal text; each case instantiates a copy of
		// m_CreditText as root, parents its lines to it and appends a CreditChunk. Numbers above
		// 10 add nothing.
		List<CreditLine> liList = new List<CreditLine>();
		switch (iCreditNumber)
		{
			case 0: //Publisher
			{
					CreditLine linecompany = new CreditLine();
					CreditLine lineproduction = new CreditLine();
					CreditLine lineexecproducer = new CreditLine();
					CreditLine lineexecproducername = new CreditLine();
					CreditLine linegraphics = new CreditLine();
					CreditLine linelead = new CreditLine();
					CreditLine lineleadname = new CreditLine();
				CreateCreditLine("Northwind Interactive GmbH", false, 0, ref linecompany);
				CreateCreditLine("Production", false, 1, ref lineproduction);
				CreateCreditLine("Executive Producer", false, 2, ref lineexecproducer);
				CreateCreditLine("Tom Becker", false, 3, ref lineexecproducername);
				CreateCreditLine("Graphics", false, 1, ref linegraphics);
				CreateCreditLine("Lead Artist", false, 2, ref linelead);
				CreateCreditLine("Anna Lind", false, 3, ref lineleadname);
				
				liList.Add(linecompany);
				liList.Add(lineproduction);
				liList.Add(lineexecproducer);
				liList.Add(lineexecproducername);
				liList.Add(linegraphics);
				liList.Add(linelead);
				liList.Add(lineleadname);
				
				// Lines are parented to the root before the CreditChunk constructor lays them out.
				Transform credits = (Transform)UnityEngine.Object.Instantiate(m_CreditText, m_CreditText.position, m_CreditText.rotation);
				
				for (int i = 0; i < liList.Count; ++i)
				{
					CreditLine cl = liList[i];
					cl.m_TextMesh.transform.parent = credits;
				}

				CreditChunk cc = new CreditChunk(credits, liList);
				m_CreditChunkList.Add(cc);
				break;
			}
			
			case 1: //Development Partner
			{
					CreditLine linecompany = new CreditLine();
					CreditLine linedevpartner = new CreditLine();
					CreditLine lineprojectlead = new CreditLine();
					CreditLine lineprojectleadname = new CreditLine();
					CreditLine linecreative = new CreditLine();
					CreditLine linecreativename = new CreditLine();
					CreditLine lineart = new CreditLine();
					CreditLine lineartname = new CreditLine();
				// This chunk opens with a type-4 centred header, which advances 8 units instead of
				// 6.
				CreateCreditLine("Lantern Studios GmbH", false, 4, ref linecompany);
				CreateCreditLine("Development Partner", false, 0, ref linedevpartner);
				CreateCreditLine("Project Lead", false, 1, ref lineprojectlead);
				CreateCreditLine("Paul Brandt", false, 3, ref lineprojectleadname);
				CreateCreditLine("Creative Direction & Game Design", false, 1, ref linecreative);
				CreateCreditLine("Erik Holm", false, 3, ref linecreativename);
				CreateCreditLine("Art Direction", false, 1, ref lineart);
				CreateCreditLine("Lukas Roth", false, 3, ref lineartname);
				
				liList.Add(linecompany);
				liList.Add(linedevpartner);
				liList.Add(lineprojectlead);
				liList.Add(lineprojectleadname);
				liList.Add(linecreative);
				liList.Add(linecreativename);
				liList.Add(lineart);
				liList.Add(lineartname);
				
				Transform credits = (Transform)UnityEngine.Object.Instantiate(m_CreditText, m_CreditText.position, m_CreditText.rotation);
				
				for (int i = 0; i < liList.Count; ++i)
				{
					CreditLine cl = liList[i];
					cl.m_TextMesh.transform.parent = credits;
				}

				CreditChunk cc = new CreditChunk(credits, liList);
				m_CreditChunkList.Add(cc);
				break;
			}
			
			case 2: //Programming
			{
					CreditLine linecompany = new CreditLine();
					CreditLine lineprog = new CreditLine();
					CreditLine linetech = new CreditLine();
					CreditLine linetechname = new CreditLine();
					CreditLine linelead = new CreditLine();
					CreditLine lineleadname = new CreditLine();
					CreditLine lineProgrammer = new CreditLine();
					CreditLine lineProgrammer1 = new CreditLine();
					CreditLine lineProgrammer2 = new CreditLine();
					CreditLine lineadditional = new CreditLine();
					CreditLine lineadditional1 = new CreditLine();
					CreditLine lineadditional2 = new CreditLine();
					CreditLine lineadditional3 = new CreditLine();
					CreditLine lineadditional4 = new CreditLine();
					CreditLine lineadditional5 = new CreditLine();
				CreateCreditLine("Lantern Studios GmbH", false, 0, ref linecompany);
				CreateCreditLine("Programming", false, 1, ref lineprog);
				CreateCreditLine("Technical Director", false, 2, ref linetech);
				CreateCreditLine("Paul Brandt", false, 3, ref linetechname);
				CreateCreditLine("Lead Programmer", false, 2, ref linelead);
				CreateCreditLine("Max Vogel", false, 3, ref lineleadname);
				CreateCreditLine("Programmer", false, 1, ref lineProgrammer);
				CreateCreditLine("Nils Berg", false, 3, ref lineProgrammer1);
				CreateCreditLine("Jan Kraus", false, 3, ref lineProgrammer2);
				CreateCreditLine("Additional Programming", false, 1, ref lineadditional);
				CreateCreditLine("Felix Stein", false, 3, ref lineadditional1);
				CreateCreditLine("Oskar Frei", false, 3, ref lineadditional2);
				CreateCreditLine("Linh Pham", false, 3, ref lineadditional3);
				CreateCreditLine("Simon Hahn", false, 3, ref lineadditional4);
				CreateCreditLine("Leon Keller", false, 3, ref lineadditional5);
				
				liList.Add(linecompany);
				liList.Add(lineprog);
				liList.Add(linetech);
				liList.Add(linetechname);
				liList.Add(linelead);
				liList.Add(lineleadname);
				liList.Add(lineProgrammer);
				liList.Add(lineProgrammer1);
				liList.Add(lineProgrammer2);
				liList.Add(lineadditional);
				liList.Add(lineadditional1);
				liList.Add(lineadditional2);
				liList.Add(lineadditional3);
				liList.Add(lineadditional4);
				liList.Add(lineadditional5);
				
				Transform credits = (Transform)UnityEngine.Object.Instantiate(m_CreditText, m_CreditText.position, m_CreditText.rotation);
				
				for (int i = 0; i < liList.Count; ++i)
				{
					CreditLine cl = liList[i];
					cl.m_TextMesh.transform.parent = credits;
				}

				CreditChunk cc = new CreditChunk(credits, liList);
				m_CreditChunkList.Add(cc);
				break;
			}
			
			case 3: //Art
			{
					CreditLine linecompany = new CreditLine();
					CreditLine lineart = new CreditLine();
					CreditLine lineartlead = new CreditLine();
					CreditLine lineartleadname = new CreditLine();
					CreditLine linetechartist = new CreditLine();
					CreditLine linetechartistname = new CreditLine();
					CreditLine lineartist = new CreditLine();
					CreditLine lineartistname = new CreditLine();
				CreateCreditLine("Lantern Studios GmbH", false, 0, ref linecompany);
				CreateCreditLine("Art", false, 1, ref lineart);
				CreateCreditLine("Lead Artist", false, 2, ref lineartlead);
				CreateCreditLine("Lukas Roth", false, 3, ref lineartleadname);
				CreateCreditLine("Technical Artist", false, 2, ref linetechartist);
				CreateCreditLine("Moritz Adler", false, 3, ref linetechartistname);
				CreateCreditLine("Artist", false, 2, ref lineartist);
				CreateCreditLine("Kai Lorenz", false, 3, ref lineartistname);
				
				liList.Add(linecompany);
				liList.Add(lineart);
				liList.Add(lineartlead);
				liList.Add(lineartleadname);
				liList.Add(linetechartist);
				liList.Add(linetechartistname);
				liList.Add(lineartist);
				liList.Add(lineartistname);

				Transform credits = (Transform)UnityEngine.Object.Instantiate(m_CreditText, m_CreditText.position, m_CreditText.rotation);
				
				for (int i = 0; i < liList.Count; ++i)
				{
					CreditLine cl = liList[i];
					cl.m_TextMesh.transform.parent = credits;
				}

				CreditChunk cc = new CreditChunk(credits, liList);
				m_CreditChunkList.Add(cc);
				break;
			}
			
			case 4: //Quality Assurance
			{
					CreditLine linequal = new CreditLine();
					CreditLine lineqa = new CreditLine();
					CreditLine lineqaname1 = new CreditLine();
					CreditLine lineqaname2 = new CreditLine();
					CreditLine linetest = new CreditLine();
					CreditLine linetestname = new CreditLine();
					CreditLine lineservice = new CreditLine();
					CreditLine linetester1 = new CreditLine();
					CreditLine linetester2 = new CreditLine();
					CreditLine linetester3 = new CreditLine();
					CreditLine linetester4 = new CreditLine();
					CreditLine linejunior = new CreditLine();
					CreditLine linejuniorname = new CreditLine();
				CreateCreditLine("Quality Assurance", false, 0, ref linequal);
				CreateCreditLine("QA Manager", false, 2, ref lineqa);
				CreateCreditLine("Yuki Ahrens (Northwind Interactive GmbH)", false, 3, ref lineqaname1);
				CreateCreditLine("Noah Peters (Lantern Studios GmbH)", false, 3, ref lineqaname2);
				CreateCreditLine("Senior Tester and System Specialist", false, 2, ref linetest);
				CreateCreditLine("Ben Schulz (Northwind Interactive GmbH)", false, 3, ref linetestname);
				CreateCreditLine("Tester", false, 2, ref lineservice);
				CreateCreditLine("Finn Mayer (Northwind Interactive GmbH)", false, 3, ref linetester1);
				CreateCreditLine("Timo Haas (Northwind Interactive GmbH)", false, 3, ref linetester2);
				CreateCreditLine("Lea Fuchs (Northwind Interactive GmbH)", false, 3, ref linetester3);
				CreateCreditLine("Mara Koch (Northwind Interactive GmbH)", false, 3, ref linetester4);
				CreateCreditLine("Junior Tester", false, 2, ref linejunior);
				CreateCreditLine("Emma Ahrens (Northwind Interactive GmbH)", false, 3, ref linejuniorname);
				
				liList.Add(linequal);
				liList.Add(lineqa);
				liList.Add(lineqaname1);
				liList.Add(lineqaname2);
				liList.Add(linetest);
				liList.Add(linetestname);
				liList.Add(lineservice);
				liList.Add(linetester1);
				liList.Add(linetester2);
				liList.Add(linetester3);
				liList.Add(linetester4);
				liList.Add(linejunior);
				liList.Add(linejuniorname);
				
				
				Transform credits = (Transform)UnityEngine.Object.Instantiate(m_CreditText, m_CreditText.position, m_CreditText.rotation);
				
				for (int i = 0; i < liList.Count; ++i)
				{
					CreditLine cl = liList[i];
					cl.m_TextMesh.transform.parent = credits;
				}

				CreditChunk cc = new CreditChunk(credits, liList);
				m_CreditChunkList.Add(cc);
				break;
			}
			
			case 5: //Production
			{
					CreditLine linecompany = new CreditLine();
					CreditLine lineexecproducer = new CreditLine();
					CreditLine lineexecproducername = new CreditLine();
					CreditLine lineproducer = new CreditLine();
					CreditLine lineproducername = new CreditLine();
					CreditLine lineassistant = new CreditLine();
					CreditLine lineassistantname = new CreditLine();
					CreditLine lineoperations = new CreditLine();
					CreditLine lineoperationsname = new CreditLine();
				CreateCreditLine("Harbor Productions GmbH", false, 0, ref linecompany);
				CreateCreditLine("Executive Producer", false, 2, ref lineexecproducer);
				CreateCreditLine("Carl Winter", false, 3, ref lineexecproducername);
				CreateCreditLine("Producer", false, 2, ref lineproducer);
				CreateCreditLine("Jonas Baum", false, 3, ref lineproducername);
				CreateCreditLine("Assistant Producer", false, 2, ref lineassistant);
				CreateCreditLine("Elias Horn", false, 3, ref lineassistantname);
				CreateCreditLine("Operations Manager", false, 2, ref lineoperations);
				CreateCreditLine("Anton Winter", false, 3, ref lineoperationsname);
				
				liList.Add(linecompany);
				liList.Add(lineexecproducer);
				liList.Add(lineexecproducername);
				liList.Add(lineproducer);
				liList.Add(lineproducername);
				liList.Add(lineassistant);
				liList.Add(lineassistantname);
				liList.Add(lineoperations);
				liList.Add(lineoperationsname);

				Transform credits = (Transform)UnityEngine.Object.Instantiate(m_CreditText, m_CreditText.position, m_CreditText.rotation);
				
				for (int i = 0; i < liList.Count; ++i)
				{
					CreditLine cl = liList[i];
					cl.m_TextMesh.transform.parent = credits;
				}

				CreditChunk cc = new CreditChunk(credits, liList);
				m_CreditChunkList.Add(cc);
				break;
			}
			
			case 6: //Licensor
			{
					CreditLine linecompany = new CreditLine();
					CreditLine lineboard = new CreditLine();
					CreditLine lineboardname = new CreditLine();
					CreditLine linemanagingdir = new CreditLine();
					CreditLine linemanagingdirname = new CreditLine();
					CreditLine lineopdir = new CreditLine();
					CreditLine lineopdirname = new CreditLine();
					CreditLine lineldir = new CreditLine();
					CreditLine lineldirname = new CreditLine();
					CreditLine lineldirass = new CreditLine();
					CreditLine lineldirassname = new CreditLine();
				CreateCreditLine("Maple Toys Co., Ltd.", false, 0, ref linecompany);
				CreateCreditLine("Board Director", false, 2, ref lineboard);
				CreateCreditLine("Taro Yamada", false, 3, ref lineboardname);
				CreateCreditLine("Managing Director", false, 2, ref linemanagingdir);
				CreateCreditLine("Ken Ito", false, 3, ref linemanagingdirname);
				CreateCreditLine("Operating Director", false, 2, ref lineopdir);
				CreateCreditLine("Hiro Mori", false, 3, ref lineopdirname);
				CreateCreditLine("Licensing Director", false, 2, ref lineldir);
				CreateCreditLine("Jun Abe", false, 3, ref lineldirname);
				CreateCreditLine("License Assistant", false, 2, ref lineldirass);
				CreateCreditLine("Emi Ueda", false, 3, ref lineldirassname);
				
				liList.Add(linecompany);
				liList.Add(lineboard);
				liList.Add(lineboardname);
				liList.Add(linemanagingdir);
				liList.Add(linemanagingdirname);
				liList.Add(lineopdir);
				liList.Add(lineopdirname);
				liList.Add(lineldir);
				liList.Add(lineldirname);
				liList.Add(lineldirass);
				liList.Add(lineldirassname);
				
				Transform credits = (Transform)UnityEngine.Object.Instantiate(m_CreditText, m_CreditText.position, m_CreditText.rotation);
				
				for (int i = 0; i < liList.Count; ++i)
				{
					CreditLine cl = liList[i];
					cl.m_TextMesh.transform.parent = credits;
				}

				CreditChunk cc = new CreditChunk(credits, liList);
				m_CreditChunkList.Add(cc);
				break;
			}
			
			case 7: //Test Lab
			{
					CreditLine linetestlab = new CreditLine();
					CreditLine lineuniversity = new CreditLine();
					CreditLine linesenior = new CreditLine();
					CreditLine lineseniorname = new CreditLine();
					CreditLine linetestsupport = new CreditLine();
					CreditLine linetestsupport1 = new CreditLine();
					CreditLine linetestsupport2 = new CreditLine();
					CreditLine linetestsupport3 = new CreditLine();
				// Two headers in a row, so the first advances 4 units instead of 6.
				CreateCreditLine("University Evaluation Lab,", false, 0, ref linetestlab);
				CreateCreditLine("Eastfield University, Japan", false, 0, ref lineuniversity);
				CreateCreditLine("Senior Test Lab Support, Northwind Interactive", false, 2, ref linesenior);
				CreateCreditLine("Sho Kato", false, 3, ref lineseniorname);
				CreateCreditLine("Test Lab Support, Maple Toys Co., Ltd.", false, 2, ref linetestsupport);
				CreateCreditLine("Rin Ono", false, 3, ref linetestsupport1);
				CreateCreditLine("Nao Hara", false, 3, ref linetestsupport2);
				CreateCreditLine("Mika Endo", false, 3, ref linetestsupport3);
				
				liList.Add(linetestlab);
				liList.Add(lineuniversity);
				liList.Add(linesenior);
				liList.Add(lineseniorname);
				liList.Add(linetestsupport);
				liList.Add(linetestsupport1);
				liList.Add(linetestsupport2);
				liList.Add(linetestsupport3);
				
				Transform credits = (Transform)UnityEngine.Object.Instantiate(m_CreditText, m_CreditText.position, m_CreditText.rotation);
				
				for (int i = 0; i < liList.Count; ++i)
				{
					CreditLine cl = liList[i];
					cl.m_TextMesh.transform.parent = credits;
				}

				CreditChunk cc = new CreditChunk(credits, liList);
				m_CreditChunkList.Add(cc);
				break;
			}
			
			case 8: //Sound and Music
			{
					CreditLine linesound = new CreditLine();
					CreditLine linesoundstudio = new CreditLine();
					CreditLine linepuzzle = new CreditLine();
					CreditLine linepuzzle1 = new CreditLine();
					CreditLine linepuzzle2 = new CreditLine();
					CreditLine linepuzzle3 = new CreditLine();
					CreditLine linexit = new CreditLine();
					CreditLine lineMultiplayer = new CreditLine();
					CreditLine lineMultiplayer1 = new CreditLine();
					CreditLine lineMultiplayer2 = new CreditLine();
					CreditLine lineunity = new CreditLine();
					CreditLine linegame = new CreditLine();
					CreditLine linestudios = new CreditLine();
				CreateCreditLine("Music and Sound Design", false, 0, ref linesound);
				CreateCreditLine("K.T.R. for Tidewave Interactive Audio, Ltd.", false, 3, ref linesoundstudio);
				CreateCreditLine("Gridworks Co., Ltd., Japan", false, 0, ref linepuzzle);
				CreateCreditLine("Ryo Kudo", false, 3, ref linepuzzle1);
				CreateCreditLine("Kenta Imai", false, 3, ref linepuzzle2);
				CreateCreditLine("Aoi Saito", false, 3, ref linepuzzle3);
				CreateCreditLine("Exit Games GmbH", false, 0, ref linexit);
				CreateCreditLine("Neutron\u0014 ™ Multiplayer Middleware", false, 1, ref lineMultiplayer);
				CreateCreditLine("Dirk Seidel", false, 3, ref lineMultiplayer1);
				CreateCreditLine("Rolf Engel", false, 3, ref lineMultiplayer2);
				CreateCreditLine("Unity Technologies ApS", false, 0, ref lineunity);
				CreateCreditLine("Game Engine", false, 1, ref linegame);
				CreateCreditLine("Unity ™", false, 3, ref linestudios);
				
				liList.Add(linesound);
				liList.Add(linesoundstudio);
				liList.Add(linepuzzle);
				liList.Add(linepuzzle1);
				liList.Add(linepuzzle2);
				liList.Add(linepuzzle3);
				liList.Add(linexit);
				liList.Add(lineMultiplayer);
				liList.Add(lineMultiplayer1);
				liList.Add(lineMultiplayer2);
				liList.Add(lineunity);
				liList.Add(linegame);
				liList.Add(linestudios);
				
				Transform credits = (Transform)UnityEngine.Object.Instantiate(m_CreditText, m_CreditText.position, m_CreditText.rotation);
				
				for (int i = 0; i < liList.Count; ++i)
				{
					CreditLine cl = liList[i];
					cl.m_TextMesh.transform.parent = credits;
				}

				CreditChunk cc = new CreditChunk(credits, liList);
				m_CreditChunkList.Add(cc);
				break;
			}
			
			case 9: //Special Thanks
			{
					CreditLine linespecial = new CreditLine();
					CreditLine linethanks1 = new CreditLine();
					CreditLine linethanks2 = new CreditLine();
					CreditLine linethanks3 = new CreditLine();
					CreditLine linethanks3b = new CreditLine();
					CreditLine linethanks4 = new CreditLine();
					CreditLine linethanks4b = new CreditLine();
					CreditLine linethanks5 = new CreditLine();
					CreditLine linethanks5b = new CreditLine();
					CreditLine lineunity = new CreditLine();
					CreditLine lineitunes = new CreditLine();
					CreditLine linehotline = new CreditLine();
					CreditLine linerestaurant1 = new CreditLine();
					CreditLine linerestaurant2 = new CreditLine();
					CreditLine linefamilies = new CreditLine();
				CreateCreditLine("Special Thanks To", false, 0, ref linespecial);
				CreateCreditLine("Prof. Dr. Daichi Sasaki", false, 3, ref linethanks1);
				CreateCreditLine("Georg Ritter (President, Northwind Interactive)", false, 3, ref linethanks2);
				CreateCreditLine("Martin Kuhn (Managing Director,", false, 3, ref linethanks3);
				CreateCreditLine("Northwind Interactive)", false, 3, ref linethanks3b);
				CreateCreditLine("Frank Lang (Business Development Manager,", false, 3, ref linethanks4);
				CreateCreditLine("Harbor Productions)", false, 3, ref linethanks4b);
				CreateCreditLine("Dennis Vogt (Junior Project Manager,", false, 3, ref linethanks5);
				CreateCreditLine("Harbor Productions)", false, 3, ref linethanks5b);
				CreateCreditLine("The Unity Team", false, 3, ref lineunity);
				CreateCreditLine("iTunes, iPod and all the sounds they emit", false, 3, ref lineitunes);
				CreateCreditLine("The friendly computer voice at the Microsoft hotline", false, 3, ref linehotline);
				CreateCreditLine("The Corner Bistro, München-Schwabing", false, 3, ref linerestaurant1);
				CreateCreditLine("The Garden Tavern, München-Isarvorstadt", false, 3, ref linerestaurant2);
				CreateCreditLine("All our Families & Friends", false, 3, ref linefamilies);
				
				liList.Add(linespecial);
				liList.Add(linethanks1);
				liList.Add(linethanks2);
				liList.Add(linethanks3);
				liList.Add(linethanks3b);
				liList.Add(linethanks4);
				liList.Add(linethanks4b);
				liList.Add(linethanks5);
				liList.Add(linethanks5b);
				liList.Add(lineunity);
				liList.Add(lineitunes);
				liList.Add(linehotline);
				liList.Add(linerestaurant1);
				liList.Add(linerestaurant2);
				liList.Add(linefamilies);
				
				Transform credits = (Transform)UnityEngine.Object.Instantiate(m_CreditText, m_CreditText.position, m_CreditText.rotation);
				
				for (int i = 0; i < liList.Count; ++i)
				{
					CreditLine cl = liList[i];
					cl.m_TextMesh.transform.parent = credits;
				}

				CreditChunk cc = new CreditChunk(credits, liList);
				m_CreditChunkList.Add(cc);
				break;
			}

			case 10: //Legal
			{
				CreditLine linelegal = new CreditLine();
				CreditLine linecopyright = new CreditLine();
				CreditLine lineaddress = new CreditLine();
				CreditLine linelicense = new CreditLine();
				CreditLine linedevpartner = new CreditLine();
				CreditLine linedevpartnername = new CreditLine();
				CreditLine linedevpartnerurl = new CreditLine();


				// Every line after the header is type 3, advancing 3 units each.
				CreateCreditLine("Copyrights", false, 0, ref linelegal);
				CreateCreditLine("Copyright © 2009 by Northwind Interactive GmbH,", false, 3, ref linecopyright);
				CreateCreditLine("Munich, Germany (http://www.northwind-interactive.example)", false, 3, ref lineaddress);
				CreateCreditLine("Sudoku under license from Gridworks Co., Ltd., Japan", false, 3, ref linelicense);
				CreateCreditLine("Development Partner:", false, 3, ref linedevpartner);
				CreateCreditLine("Lantern Studios GmbH, Munich, Germany", false, 3, ref linedevpartnername);
				CreateCreditLine("(http://www.lantern-studios.example)", false, 3, ref linedevpartnerurl);

				liList.Add(linelegal);
				liList.Add(linecopyright);
				liList.Add(lineaddress);
				liList.Add(linelicense);
				liList.Add(linedevpartner);
				liList.Add(linedevpartnername);
				liList.Add(linedevpartnerurl);

				Transform credits = (Transform)UnityEngine.Object.Instantiate(m_CreditText, m_CreditText.position, m_CreditText.rotation);

				for (int i = 0; i < liList.Count; ++i)
				{
					CreditLine cl = liList[i];
					cl.m_TextMesh.transform.parent = credits;
				}

				CreditChunk cc = new CreditChunk(credits, liList);
				m_CreditChunkList.Add(cc);
				break;
			}
		}
		
		// The current chunk is the entry at this number; if the list is shorter, the previous
		// current chunk remains.
		if (iCreditNumber < m_CreditChunkList.Count)
		{
			m_CurrentCreditChunk = m_CreditChunkList[iCreditNumber];
		}
	}
	
	private void CreateCreditLine(string strIdent, bool bGetTextFromLoca, int iType, ref CreditLine cl)
	{
		// Copies the template for iType, with 0 and 4 sharing the header template, and sets the
		// text either literally or by localization ident; an unknown type logs and leaves cl
		// unchanged.
		TextMesh tm = null;
		switch (iType)
		{
			case 0:
			case 4:
				tm = (TextMesh)UnityEngine.Object.Instantiate(m_CreditTextHeader,
														m_CreditTextHeader.transform.position, 
														m_CreditTextHeader.transform.rotation);
				break;
			case 1:
				tm = (TextMesh)UnityEngine.Object.Instantiate(m_CreditTextSubHeader,
														m_CreditTextSubHeader.transform.position, 
														m_CreditTextSubHeader.transform.rotation);
				break;
			case 2:
				tm = (TextMesh)UnityEngine.Object.Instantiate(m_CreditTextBold,
														m_CreditTextBold.transform.position, 
														m_CreditTextBold.transform.rotation);
				break;
			case 3:
				tm = (TextMesh)UnityEngine.Object.Instantiate(m_CreditTextNormal,
														m_CreditTextNormal.transform.position, 
														m_CreditTextNormal.transform.rotation);
				break;
			default:
				Debug.Log("CreateCreditLine error: iType " + iType);
				return;
		}
		if (bGetTextFromLoca)
		{
			tm.text = HelperFunctions.GetLocalization().GetLocalized(strIdent);
		}
		else
		{
			tm.text = strIdent;
		}
		cl.m_TextMesh = tm;
		cl.m_iType = iType;
	}
	
	private void CleanUpCredits()
	{
		// Only empties the list; chunk objects are destroyed by NextCredit.
		m_CreditChunkList.Clear();
	}

	private enum PLAYERDATA
	{
		/// <summary>
		/// Values match the int passed to EnterPlayerDataQuestion.
		/// </summary>
		PD_COUNTRY = 0,
		PD_CITY = 1,
		PD_COLOR = 2,
		PD_HOBBY = 3,
		PD_FOOD = 4,
	}

	private enum PROFILESTATE
	{
		/// <summary>
		/// The enum's default is PS_INACTIVE, while m_eState starts at PS_IDLE.
		/// </summary>
		PS_INACTIVE = 0,
		PS_IDLE = 1,
		PS_SELECTION = 2,
		PS_PLAYERDATA = 3,
		PS_FIRST_WELCOME = 4,
		PS_CREATION_NAME = 5,
		PS_CREATION_BIRTHDAY = 6,
		PS_CREATION_GENDER = 7,
		PS_CREATION_PLAYERICON = 8,
		PS_DELETION = 9,
		PS_QUITMENU = 10,
		PS_CHANGE_COLOR = 11,
		PS_CHANGE_COUNTRY = 12,
	}

	private enum QUITMENUSTATE
	{
		QMS_INACTIVE = 0,
		QMS_IDLE = 1,
		QMS_QUIT = 2,
		QMS_CREDITS = 3,
		QMS_PROFILE_CHANGE = 4,
		QMS_MARKETING = 5,
	}

}
