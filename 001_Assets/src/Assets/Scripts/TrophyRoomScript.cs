/*
 * Shows a trophy room in two states: an overview of eight categories with trophy counts, and a
 * category page of six slots, each with an icon and bronze, silver and gold trophies. Start caches
 * the game setup display, control center and profile handler, then shifts the root out of view;
 * InitTrophyRoomDisplay shifts it back and builds the overview. ButtonRelease drives navigation: a
 * category button asks the control center to rotate the window toward state "1" and fills that
 * page, while the back button returns to the overview or leaves the room. SwitchStates swaps the
 * two state transforms and triggers character events. Every trophy level and count comes from the
 * profile handler's getAchievedGameTrophy, keyed by game idents or the fixed social, casual and
 * achievement keys below.
 */
using System;
using UnityEngine;

public class TrophyRoomScript : CBGInterface 
{
	private const string WS_CONTROL_CENTER = "WS_ControlCenter";
	private const string STR_WHITESPACE_GAMEWINDOW = "a_whitespace_gamewindow";
	/// <summary>
	/// Used both as the GameObject name for GameObject.Find and as the component name for
	/// GetComponent in Start.
	/// </summary>
	private const string WS_PROFILE_HANDLER = "WS_ProfileHandler";
	private const string STR_MASK = "_Mask";
	
	/// <summary>
	/// Category indices shared by the overview arrays, DisplayCategory and GetCategoryTrophyCount;
	/// 0 to 4 also index m_GameSetupDisplay.m_Categories. An index outside 0 to 7 matches no switch
	/// case, leaving an empty category name and a count of 0.
	/// </summary>
	private const int MODE_LOGIC = 0;		
	private const int MODE_MEMORY = 1;		
	private const int MODE_CALCULATION = 2;		
	private const int MODE_VISION = 3;			
	private const int MODE_DAILYTEST = 4;		
	private const int MODE_SOCIAL = 5;
	private const int MODE_CASUAL = 6;
	private const int MODE_ACHIEVEMENTS = 7;
	
	/// <summary>
	/// Profile keys for the six social slots, read in this order into slots 0 to 5 by
	/// DisplayCategory and summed by GetCategoryTrophyCount.
	/// </summary>
	public const string SOCIAL_BUDDY_CNT = "socialBuddyCnt";
	public const string SOCIAL_PARTICIPATED_ONLINE_CHALLENGES = "socialParticipatedOnlineChallenges";
	public const string SOCIAL_WON_ONLINE_SESSIONS = "socialWonOnlineSessions";
	public const string SOCIAL_WON_HOTSEAT_GAMES = "socialWonHotseatGames";
	public const string SOCIAL_RECEIVED_PIC_MSG = "socialReceivedPicMsg";
	public const string SOCIAL_WON_DUELS = "socialWonDuels";
	
	/// <summary>
	/// Profile keys for the six achievement slots, used in this order for slots 0 to 5.
	/// </summary>
	public const string ACHIEVEMENT_AWARENESS_QUESTIONS = "achievementAwarenessQuestions";
	public const string ACHIEVEMENT_FITNESS_RANK = "achievementFitnessRank";
	public const string ACHIEVEMENT_EXERCISES = "achievementExercises";
	public const string ACHIEVEMENT_DAILY_TESTS = "achievementDailyTests";
	public const string ACHIEVEMENT_DAILY_TESTS_STEADILY = "achievementDailyTestsSteadily";
	public const string ACHIEVEMENT_TROPHIES_UNLOCKED = "achievementTrophiesUnlocked";

	/// <summary>
	/// Idents for the two casual slots, 0 and 1; the casual page hides slots 2 to 5.
	/// </summary>
	public const string STR_IDENT_SUDOKU = "01_casual_sudoku";
	public const string STR_IDENT_BRAINSTORM = "02_casual_brainstorm";
	
	private const string STR_TROPHY_ROOM_HEADER = "trophy_room_header";
	private const string STR_TROPHY_ROOM_TROPHIES_WON = "trophy_room_trophies_won";
	private const string STR_TROPHY_ROOM_TROPHIES = "trophy_room_trophies";
	private const string STR_TROPHY_ROOM_SOCIAL = "trophy_room_social_header";
	private const string STR_TROPHY_ROOM_ACHIEVEMENTS = "trophy_room_achievements_header";
	private const string STR_CAT_CASUAL = "cat_casual";
	
	/// <summary>
	/// Start and HideTrophyRoom move the root +100 on x, InitTrophyRoomDisplay moves it -100. Only
	/// the hide path checks m_SceneIsVisible, so InitTrophyRoomDisplay must only run while the room
	/// is hidden, or the offsets stack.
	/// </summary>
	private const float TRANSLATE_SECTION = 100;
	
	private int m_iCurrentCategory;
	
	private GameSetupDisplay m_GameSetupDisplay;
	
	/// <summary>
	/// Two transforms: index 0 is the overview, index 1 the category page; SwitchStates swaps their
	/// world positions rather than enabling or disabling them.
	/// </summary>
	public Transform[] m_States;
	/// <summary>
	/// 0 while the overview is shown, 1 on a category page; starts at 0 by default.
	/// </summary>
	private int m_iActiveState;
	public Transform m_Root;
	private bool m_SceneIsVisible;
	public Texture m_AlphaMask;
	
	public TextMesh m_HeaderTitle;
	public TextMesh m_HeaderTrophyCount;
	
	public TextMesh[] m_OverviewCategoryText;
	public TextMesh[] m_OverviewTrophyCategoryCount;
	
	public AnimFading m_OverviewFadeIn_Buttons;
	public AnimFading m_OverviewFadeIn_Edges;
	public AnimFading m_OverviewFadeIn_Text;
	public AnimFading m_OverviewFadeIn_TrophyCount;
	
	public AnimScaling m_OverviewScale_Popup_110;
	public AnimScaling m_OverviewScaleIn_Buttons;
	public AnimScaling m_OverviewScaleIn_Edges;
	public AnimScaling m_OverviewScaleIn_Text;
	
	/// <summary>
	/// Icons by index: 0 to 5 social, 6 to 11 achievements, 12 and 13 casual, 14 the locked-game
	/// icon, so at least 15 entries are needed.
	/// </summary>
	public Texture[] m_TrophyCategoryIconTextures;
	
	public Texture m_TrophyCategoryGoldTexture;
	public Texture m_TrophyCategorySilverTexture;
	public Texture m_TrophyCategoryBronzeTexture;
	public Texture m_TrophyCategoryOpenTexture;
	
	/// <summary>
	/// Parallel arrays with one entry per category-page slot; each is indexed 0 to 5.
	/// </summary>
	public GameObject[] m_TrophyCategorySlots;
	public GameObject[] m_TrophyCategoryIcons;
	public GameObject[] m_TrophyCategoryGoldTrophies;
	public GameObject[] m_TrophyCategorySilverTrophies;
	public GameObject[] m_TrophyCategoryBronzeTrophies;
	
	/// <summary>
	/// The first six entries are started whenever state 1 is entered.
	/// </summary>
	public AnimPosition[] m_TransformIn_Slots;
	private WS_ControlCenter m_ControlCenter;
	
	private WS_ProfileHandler m_ProfileHandler;
	
	// Use this for initialization
	void Start () 
	{
		// Keeps a reference assigned before Start; otherwise an object named GamesListLogic must
		// exist, since Find returns null when none does.
		if(m_GameSetupDisplay == null)
		{
			m_GameSetupDisplay = GameObject.Find("GamesListLogic").GetComponent("GameSetupDisplay") as GameSetupDisplay;
		}
		
		if(m_ControlCenter == null)
		{
			m_ControlCenter = HelperFunctions.GetControlCenterObj().GetComponent(WS_CONTROL_CENTER) as WS_ControlCenter;
		}
		
		// The room starts hidden; this offset is undone by InitTrophyRoomDisplay.
		m_SceneIsVisible = false;
		m_Root.Translate(TRANSLATE_SECTION, 0, 0);
		
		// Lookup is optional here, but DisplayOverview and all trophy queries dereference
		// m_ProfileHandler, so it must be found before the room is shown.
		GameObject objProfileHandler = GameObject.Find(WS_PROFILE_HANDLER);
        if (objProfileHandler != null)
        {
			m_ProfileHandler = objProfileHandler.GetComponent(WS_PROFILE_HANDLER) as WS_ProfileHandler;
        }
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	public override void ButtonDown(string strIdent, string strCallbackParam)
	{
	}
	
	public override void ButtonRelease(string strIdent, string strCallbackParam)
	{
		// strCallbackParam must hold an integer category index; Convert.ToInt32 throws on
		// non-numeric text and turns null into 0, which opens the logic category.
		if(strIdent == "CategoryButton")
		{
			// The method name and argument match the private one-parameter SwitchStates overload,
			// so renaming that method breaks this hand-off; the page content is filled right away
			// by the next line.
			m_ControlCenter.GameWindowRotate(this, "SwitchStates", "1");
			DisplayCategory(Convert.ToInt32(strCallbackParam));
		} 
		else if(strIdent == "BackButton")
		{
			// From the overview the back button leaves the room; from a category page it rotates
			// back toward state "0" and rebuilds the overview, refreshing its counts.
			if(m_iActiveState == 0)
			{
				m_ControlCenter.EnterCategorylist();
			}
			else
			{
				m_ControlCenter.GameWindowRotateBack(this, "SwitchStates", "0");
				DisplayOverview();
			}
		}
	}
	
	public override void Exit(bool bRegular)
	{
		// Swaps back to the overview without the rotate-finalize call, so the next visit starts in
		// state 0.
		if(m_iActiveState == 1)
		{
			SwitchStates("0", false);
		}
		m_ControlCenter.LeaveGame(bRegular);
	}
	
	/// <summary>
	/// Objects without a ToolTipScript component are skipped silently; an empty ident is passed for
	/// hidden casual slots.
	/// </summary>
	private void SetTooltip(GameObject tooltipObject, string tooltipIdent)
	{
		ToolTipScript tooltip = tooltipObject.GetComponent("ToolTipScript") as ToolTipScript;
		
		if(tooltip != null)
		{
			tooltip.m_strIdent = tooltipIdent;
		}
	}
	
	/// <summary>
	/// Writes the active state index into both reference parameters.
	/// </summary>
	public void GetSecondState(ref int iState, ref int iOldCat)
	{
		iState = m_iActiveState;
		iOldCat = m_iActiveState;
	}
	
	/// <summary>
	/// Order matters: the window pops in and gets its alpha mask before the root moves into view
	/// and the overview is built.
	/// </summary>
	public void InitTrophyRoomDisplay()
	{		
		m_ControlCenter.GameWindowPopIn();
		m_ControlCenter.SetAlphaMask(m_AlphaMask);
		m_Root.Translate(-TRANSLATE_SECTION, 0, 0);
		m_SceneIsVisible = true;
		
		DisplayOverview();
	}
	
	public void HideTrophyRoom()
	{
		// The visibility flag keeps repeated hides from shifting the root further right.
		if(m_SceneIsVisible == true)
		{
			m_Root.Translate(TRANSLATE_SECTION, 0, 0);
			m_SceneIsVisible = false;
		}
		
		Activate(false);
	}
	
	/// <summary>
	/// The state is turned into a string, so 1 becomes "1", and switched with the rotate finalize
	/// step.
	/// </summary>
	public void SetTrophyState(int iState, int iOldCat)
	{
		SwitchStates(iState.ToString(), true);
	}
	
	private void SwitchStates(string strNewState)
	{
		SwitchStates(strNewState, true);
	}
	
	/// <summary>
	/// Example: with state 0 active and "1" requested, state 1 moves to state 0's old position and
	/// state 0 to state 1's, then m_iActiveState becomes 1. Requesting the current state returns
	/// early, so no bubbles are cleared, no events fire and no finalize is called. The parsed value
	/// must be 0 or 1, as it indexes m_States.
	/// </summary>
	private void SwitchStates(string strNewState, bool bRotate)
	{
		int iNew = Convert.ToInt32(strNewState);
		if (iNew == m_iActiveState) return;
		Vector3 vecTemp = m_States[iNew].position;
		
		m_States[iNew].position = m_States[m_iActiveState].position;
		m_States[m_iActiveState].position = vecTemp;
		
		m_iActiveState = iNew;
		
		//remove all the Bubbles
		m_ControlCenter.m_CharacterManager.CleanUpBubbles("Prof");
		
		if(m_iActiveState == 0)
		{
			m_ControlCenter.TriggerEvent("Chars_TrophyRoom");
			
		}	
		else if(m_iActiveState == 1)
		{
			m_ControlCenter.TriggerEvent("Chars_TrophyRoom_Sub");
			// Starts exactly six slot animations, so m_TransformIn_Slots needs at least six
			// entries.
			for(int i=0; i < 6; i++)
			{
				m_TransformIn_Slots[i].StartAnimation();
			}
		}
		
		// Exit passes false here, skipping the finalize calls of the window rotation.
		if(bRotate)
		{
			if(m_iActiveState == 0)
			{
				m_ControlCenter.GameWindowRotateBackFinalize();
			}
			else
			{
				m_ControlCenter.GameWindowRotateFinalize();
			}
		}
	}
	
	/// <summary>
	/// Restores all six slots to visible with full trophy textures, because the casual page hides
	/// slots 2 to 5 and SetTrophyOpen and SetTrophyLocked overwrite trophy textures; icon textures
	/// are not reset here.
	/// </summary>
	private void SetDefaultCategoryScreen()
	{
		for(int i = 0; i < 6; i++)
		{
			m_TrophyCategorySlots[i].renderer.enabled = true;
			m_TrophyCategoryIcons[i].renderer.enabled = true;
			m_TrophyCategoryGoldTrophies[i].renderer.enabled = true;
			m_TrophyCategorySilverTrophies[i].renderer.enabled = true;
			m_TrophyCategoryBronzeTrophies[i].renderer.enabled = true;
			
			m_TrophyCategoryGoldTrophies[i].renderer.material.mainTexture = m_TrophyCategoryGoldTexture;
			m_TrophyCategorySilverTrophies[i].renderer.material.mainTexture = m_TrophyCategorySilverTexture;
			m_TrophyCategoryBronzeTrophies[i].renderer.material.mainTexture = m_TrophyCategoryBronzeTexture;
		}
	}
	
	private void DisplayOverview()
	{
		// Tells the profile handler the trophy room section was entered each time the overview is
		// built, including on every back press.
		m_ProfileHandler.SectionEntered("TROPHYROOM");
		
		m_HeaderTitle.text = HelperFunctions.GetLocalization().GetLocalized(STR_TROPHY_ROOM_HEADER, "");
		m_HeaderTrophyCount.text = m_ProfileHandler.GetTrophyCount().ToString() + " " + HelperFunctions.GetLocalization().GetLocalized(STR_TROPHY_ROOM_TROPHIES_WON, "");
		
		int i;
		// Runs for indices 0 to 4 inclusive, so m_Categories needs at least five entries; labels 5
		// to 7 use fixed localization keys below.
		for(i = 0; i <= MODE_DAILYTEST; i++)
		{
			m_OverviewCategoryText[i].text = HelperFunctions.GetLocalization().GetLocalized(m_GameSetupDisplay.m_Categories[i].m_strCategoryName, "");
		}
		m_OverviewCategoryText[MODE_SOCIAL].text = HelperFunctions.GetLocalization().GetLocalized(STR_TROPHY_ROOM_SOCIAL, "");
		m_OverviewCategoryText[MODE_CASUAL].text = HelperFunctions.GetLocalization().GetLocalized(STR_CAT_CASUAL, "");
		m_OverviewCategoryText[MODE_ACHIEVEMENTS].text = HelperFunctions.GetLocalization().GetLocalized(STR_TROPHY_ROOM_ACHIEVEMENTS, "");

		// Fills all eight category counts, one GetCategoryTrophyCount call each.
		for(i = 0; i < 8; i++)
		{
			m_OverviewTrophyCategoryCount[i].text = GetCategoryTrophyCount(i).ToString();
		}
		
		//start overlay animations
		m_OverviewFadeIn_Buttons.StartAnimation();
		m_OverviewFadeIn_Edges.StartAnimation();
		m_OverviewFadeIn_Text.StartAnimation();
		m_OverviewFadeIn_TrophyCount.StartAnimation();
		
		
		m_OverviewScale_Popup_110.StartAnimation();
		m_OverviewScaleIn_Buttons.StartAnimation();
		m_OverviewScaleIn_Edges.StartAnimation();
		m_OverviewScaleIn_Text.StartAnimation();
	}
	
	/// <summary>
	/// Works in two passes over the same switch: the first sets icons, tooltips and header, the
	/// second sets trophy textures and tooltips from the profile's trophy levels.
	/// </summary>
	private void DisplayCategory(int categoryNumber)
	{
		SetDefaultCategoryScreen();
		
		string categoryName = "";
		
		switch(categoryNumber)
		{
		case MODE_LOGIC:
		case MODE_MEMORY:
		case MODE_CALCULATION:
		case MODE_VISION:
			for(int i = 0; i < 6; i++)
			{
				for(int j = 0; j < 6; j++)
				{
					// m_iGameOrderList maps game index j to a 1-based slot: slot i shows game j
					// when the list entry equals i + 1. Example: if m_iGameOrderList[2] is 1, game
					// 2 fills slot 0. A slot with no matching entry keeps its previous icon.
					if(i + 1 == m_GameSetupDisplay.m_Categories[categoryNumber].m_iGameOrderList[j])
					{
						if(GameIsLocked(m_GameSetupDisplay.m_Categories[categoryNumber].GetGameIdent(j)))
						{
							// Locked games show icon texture 14 in place of the game icon.
							SetIconLocked(i);
							SetTooltip(m_TrophyCategoryIcons[i], "locked_gamesandtrophies");
						}
						else
						{
							m_TrophyCategoryIcons[i].renderer.material.mainTexture = m_GameSetupDisplay.m_Categories[categoryNumber].GetGameIcon(j);
							SetTooltip(m_TrophyCategoryIcons[i], "trophy_room_exercise_icons_"+ m_GameSetupDisplay.m_Categories[categoryNumber].GetGameIdent(j));
						}
					}
				}
			}
			categoryName = HelperFunctions.GetLocalization().GetLocalized(m_GameSetupDisplay.m_Categories[categoryNumber].m_strCategoryName, "");
			break;
		case MODE_DAILYTEST:
			// Daily test games use their own index as the slot, with no order list and no lock
			// check.
			for(int i = 0; i < 6; i++)
			{
				m_TrophyCategoryIcons[i].renderer.material.mainTexture = m_GameSetupDisplay.m_Categories[categoryNumber].GetGameIcon(i);
				SetTooltip(m_TrophyCategoryIcons[i], "trophy_room_daily_test_games_icons_"+ m_GameSetupDisplay.m_Categories[categoryNumber].GetGameIdent(i));
			}
			categoryName = HelperFunctions.GetLocalization().GetLocalized(m_GameSetupDisplay.m_Categories[categoryNumber].m_strCategoryName, "");
			break;
		case MODE_SOCIAL:
			for(int i = 0; i < 6; i++)
			{
				m_TrophyCategoryIcons[i].renderer.material.mainTexture = m_TrophyCategoryIconTextures[0 + i];
			}
			categoryName = HelperFunctions.GetLocalization().GetLocalized(STR_TROPHY_ROOM_SOCIAL, "");
			break;
		case MODE_CASUAL:
			// Casual has two games; its icons sit at texture indices 12 and 13, and slots 2 to 5
			// are hidden with their tooltips cleared.
			for(int i = 0; i < 2; i++)
			{
				m_TrophyCategoryIcons[i].renderer.material.mainTexture = m_TrophyCategoryIconTextures[12 + i];
			}
			for(int i = 2; i < 6; i++)
			{
				m_TrophyCategorySlots[i].renderer.enabled = false;
				m_TrophyCategoryIcons[i].renderer.enabled = false;
				m_TrophyCategoryGoldTrophies[i].renderer.enabled = false;
				m_TrophyCategorySilverTrophies[i].renderer.enabled = false;
				m_TrophyCategoryBronzeTrophies[i].renderer.enabled = false;
				
				SetTooltip(m_TrophyCategorySlots[i], "");
				SetTooltip(m_TrophyCategoryIcons[i], "");
				SetTooltip(m_TrophyCategoryGoldTrophies[i], "");
				SetTooltip(m_TrophyCategorySilverTrophies[i], "");
				SetTooltip(m_TrophyCategoryBronzeTrophies[i], "");
			}
			categoryName = HelperFunctions.GetLocalization().GetLocalized(STR_CAT_CASUAL, "");
			break;
		case MODE_ACHIEVEMENTS:
			for(int i = 0; i < 6; i++)
			{
				m_TrophyCategoryIcons[i].renderer.material.mainTexture = m_TrophyCategoryIconTextures[6 + i];
			}
			categoryName = HelperFunctions.GetLocalization().GetLocalized(STR_TROPHY_ROOM_ACHIEVEMENTS, "");
			break;
		}
		m_HeaderTitle.text = HelperFunctions.GetLocalization().GetLocalized(STR_TROPHY_ROOM_TROPHIES, "") + " - " + categoryName;
		// Shows the sum of trophy levels in this category, computed by GetCategoryTrophyCount.
		m_HeaderTrophyCount.text = GetCategoryTrophyCount(categoryNumber).ToString() + " " + HelperFunctions.GetLocalization().GetLocalized(STR_TROPHY_ROOM_TROPHIES, "");
		
		int trophyState;
		switch(categoryNumber)
		{
			case MODE_LOGIC:
			case MODE_MEMORY:
			case MODE_CALCULATION:
			case MODE_VISION:
				for(int i = 0; i < 6; i++)
				{
					for(int j = 0; j < 6; j++)
					{
						if(i + 1 == m_GameSetupDisplay.m_Categories[categoryNumber].m_iGameOrderList[j])
						{
							// The level is read before the lock check; for a locked game it is
							// discarded and all three trophies show the open texture.
							trophyState = m_ProfileHandler.getAchievedGameTrophy(m_GameSetupDisplay.m_Categories[categoryNumber].GetGameIdent(j));
							if(GameIsLocked(m_GameSetupDisplay.m_Categories[categoryNumber].GetGameIdent(j)))
							{
								SetTrophyLocked(i, "locked_gamesandtrophies");
							}
							else
							{
								SetTrophyOpen(i, trophyState, "trophy_room_games_locked");
							}
						}
					}
				}
				break;
			case MODE_DAILYTEST:
				for(int i = 0; i < 6; i++)
				{
					trophyState = m_ProfileHandler.getAchievedGameTrophy(m_GameSetupDisplay.m_Categories[categoryNumber].GetGameIdent(i));
					SetTrophyOpen(i, trophyState, "trophy_room_daily_test_games");
				}
				break;
			case MODE_SOCIAL:
				// Social slots use fixed keys, with one icon tooltip per slot set after the trophy
				// tooltips.
				trophyState = m_ProfileHandler.getAchievedGameTrophy(SOCIAL_BUDDY_CNT);
				SetTrophyOpen(0, trophyState, "trophy_room_buddies_locked");
				SetTooltip(m_TrophyCategoryIcons[0], "trophy_room_buddies");
				
				trophyState = m_ProfileHandler.getAchievedGameTrophy(SOCIAL_PARTICIPATED_ONLINE_CHALLENGES);
				SetTrophyOpen(1, trophyState, "trophy_room_challenges_locked");
				SetTooltip(m_TrophyCategoryIcons[1], "trophy_room_challenges");
				
				trophyState = m_ProfileHandler.getAchievedGameTrophy(SOCIAL_WON_ONLINE_SESSIONS);
				SetTrophyOpen(2, trophyState, "trophy_room_online_locked");
				SetTooltip(m_TrophyCategoryIcons[2], "trophy_room_online");
				
				trophyState = m_ProfileHandler.getAchievedGameTrophy(SOCIAL_WON_HOTSEAT_GAMES);
				SetTrophyOpen(3, trophyState, "trophy_room_hotseat_locked");
				SetTooltip(m_TrophyCategoryIcons[3], "trophy_room_hotseat");
				
				trophyState = m_ProfileHandler.getAchievedGameTrophy(SOCIAL_RECEIVED_PIC_MSG);
				SetTrophyOpen(4, trophyState, "trophy_room_messages_locked");
				SetTooltip(m_TrophyCategoryIcons[4], "trophy_room_messages");
				
				trophyState = m_ProfileHandler.getAchievedGameTrophy(SOCIAL_WON_DUELS);
				SetTrophyOpen(5, trophyState, "trophy_room_duels_locked");
				SetTooltip(m_TrophyCategoryIcons[5], "trophy_room_duels");
				break;
			case MODE_CASUAL:
				trophyState = m_ProfileHandler.getAchievedGameTrophy(STR_IDENT_SUDOKU);
				SetTrophyOpen(0, trophyState, "trophy_room_casual_sudoku_locked");
				SetTooltip(m_TrophyCategoryIcons[0], "trophy_room_casual_sudoku_icon");
				
				trophyState = m_ProfileHandler.getAchievedGameTrophy(STR_IDENT_BRAINSTORM);
				SetTrophyOpen(1, trophyState, "trophy_room_casual_brainstorm_locked");
				SetTooltip(m_TrophyCategoryIcons[1], "trophy_room_casual_brainstorm_icon");
				break;
			case MODE_ACHIEVEMENTS:
				trophyState = m_ProfileHandler.getAchievedGameTrophy(ACHIEVEMENT_AWARENESS_QUESTIONS);
				SetTrophyOpen(0, trophyState, "trophy_room_awareness_locked");
				SetTooltip(m_TrophyCategoryIcons[0], "trophy_room_awareness");

				trophyState = m_ProfileHandler.getAchievedGameTrophy(ACHIEVEMENT_FITNESS_RANK);
				SetTrophyOpen(1, trophyState, "trophy_room_brain_fitness_locked");
				SetTooltip(m_TrophyCategoryIcons[1], "trophy_room_brain_fitness");
				
				trophyState = m_ProfileHandler.getAchievedGameTrophy(ACHIEVEMENT_EXERCISES);
				SetTrophyOpen(2, trophyState, "trophy_room_buddy_exercises_locked");
				SetTooltip(m_TrophyCategoryIcons[2], "trophy_room_buddy_exercises");
				
				trophyState = m_ProfileHandler.getAchievedGameTrophy(ACHIEVEMENT_DAILY_TESTS);
				SetTrophyOpen(3, trophyState, "trophy_room_daily_tests_locked");
				SetTooltip(m_TrophyCategoryIcons[3], "trophy_room_daily_tests");

				trophyState = m_ProfileHandler.getAchievedGameTrophy(ACHIEVEMENT_DAILY_TESTS_STEADILY);
				SetTrophyOpen(4, trophyState, "trophy_room_daily_locked");
				SetTooltip(m_TrophyCategoryIcons[4], "trophy_room_daily");
				
				trophyState = m_ProfileHandler.getAchievedGameTrophy(ACHIEVEMENT_TROPHIES_UNLOCKED);
				SetTrophyOpen(5, trophyState, "trophy_room_trophies_locked");
				SetTooltip(m_TrophyCategoryIcons[5], STR_TROPHY_ROOM_TROPHIES);
				break;
		}
	}
	
	/// <summary>
	/// trophyStatus works as a level from 0 to 3; each tier at or above it gets the open texture,
	/// lower tiers keep the textures set by SetDefaultCategoryScreen. Example: status 2 keeps
	/// bronze and silver and shows gold as open; 0 or less opens all three, 3 or more keeps all.
	/// Tooltips get the suffixes _01, _02 and _03 for bronze, silver and gold.
	/// </summary>
	private void SetTrophyOpen(int trophyIndex, int trophyStatus, string tooltipIdent)
	{
		if(trophyStatus < 1)
		{
			m_TrophyCategoryBronzeTrophies[trophyIndex].renderer.material.mainTexture = m_TrophyCategoryOpenTexture;
		}
		if(trophyStatus < 2)
		{
			m_TrophyCategorySilverTrophies[trophyIndex].renderer.material.mainTexture = m_TrophyCategoryOpenTexture;
		}
		if(trophyStatus < 3)
		{
			m_TrophyCategoryGoldTrophies[trophyIndex].renderer.material.mainTexture = m_TrophyCategoryOpenTexture;
		}
		SetTooltip(m_TrophyCategoryBronzeTrophies[trophyIndex], tooltipIdent + "_01");
		SetTooltip(m_TrophyCategorySilverTrophies[trophyIndex], tooltipIdent + "_02");
		SetTooltip(m_TrophyCategoryGoldTrophies[trophyIndex], tooltipIdent + "_03");
	}
	
	/// <summary>
	/// Sets all three trophies to the open texture and gives them the same tooltip, with no tier
	/// suffix.
	/// </summary>
	private void SetTrophyLocked(int trophyIndex, string tooltipIdent)
	{
		m_TrophyCategoryBronzeTrophies[trophyIndex].renderer.material.mainTexture = m_TrophyCategoryOpenTexture;
		m_TrophyCategorySilverTrophies[trophyIndex].renderer.material.mainTexture = m_TrophyCategoryOpenTexture;
		m_TrophyCategoryGoldTrophies[trophyIndex].renderer.material.mainTexture = m_TrophyCategoryOpenTexture;

		SetTooltip(m_TrophyCategoryBronzeTrophies[trophyIndex], tooltipIdent);
		SetTooltip(m_TrophyCategorySilverTrophies[trophyIndex], tooltipIdent);
		SetTooltip(m_TrophyCategoryGoldTrophies[trophyIndex], tooltipIdent);
	}
	
	private void SetIconLocked(int iconIndex)
	{
		m_TrophyCategoryIcons[iconIndex].renderer.material.mainTexture = m_TrophyCategoryIconTextures[14];
	}
	
	/// <summary>
	/// True exactly when the profile's "locked" value for the game is the string "0"; a null value
	/// would throw on Equals.
	/// </summary>
	private bool GameIsLocked(string gameIdent)
	{
		return m_ProfileHandler.GetGameData(gameIdent, "locked").Equals("0");
	}
	
	/// <summary>
	/// Sums getAchievedGameTrophy over the category's keys. Example: six game levels of 3, 1, 0, 0,
	/// 2 and 0 give 6. Lock status is ignored here, and an index outside 0 to 7 returns 0.
	/// </summary>
	private int GetCategoryTrophyCount(int categoryIndex)
	{
		int trophyCount = 0;
		switch(categoryIndex)
		{
			case MODE_LOGIC:
			case MODE_MEMORY:
			case MODE_CALCULATION:
			case MODE_VISION:
				// Sums in game order rather than display order, which gives the same total.
				for(int j = 0; j < 6; j++)
				{
					trophyCount += m_ProfileHandler.getAchievedGameTrophy(m_GameSetupDisplay.m_Categories[categoryIndex].GetGameIdent(j));
				}
				break;
			case MODE_DAILYTEST:
				for(int j = 0; j < 6; j++)
				{
					trophyCount += m_ProfileHandler.getAchievedGameTrophy(m_GameSetupDisplay.m_Categories[categoryIndex].GetGameIdent(j));
				}
				break;
			case MODE_SOCIAL:
				trophyCount += m_ProfileHandler.getAchievedGameTrophy(SOCIAL_BUDDY_CNT);
				trophyCount += m_ProfileHandler.getAchievedGameTrophy(SOCIAL_PARTICIPATED_ONLINE_CHALLENGES);
				trophyCount += m_ProfileHandler.getAchievedGameTrophy(SOCIAL_WON_ONLINE_SESSIONS);
				trophyCount += m_ProfileHandler.getAchievedGameTrophy(SOCIAL_WON_HOTSEAT_GAMES);
				trophyCount += m_ProfileHandler.getAchievedGameTrophy(SOCIAL_RECEIVED_PIC_MSG);
				trophyCount += m_ProfileHandler.getAchievedGameTrophy(SOCIAL_WON_DUELS);
				break;
			case MODE_CASUAL:
				trophyCount += m_ProfileHandler.getAchievedGameTrophy(STR_IDENT_SUDOKU);
				trophyCount += m_ProfileHandler.getAchievedGameTrophy(STR_IDENT_BRAINSTORM);
				break;
			case MODE_ACHIEVEMENTS:
				trophyCount += m_ProfileHandler.getAchievedGameTrophy(ACHIEVEMENT_AWARENESS_QUESTIONS);
				trophyCount += m_ProfileHandler.getAchievedGameTrophy(ACHIEVEMENT_FITNESS_RANK);
				trophyCount += m_ProfileHandler.getAchievedGameTrophy(ACHIEVEMENT_EXERCISES);
				trophyCount += m_ProfileHandler.getAchievedGameTrophy(ACHIEVEMENT_DAILY_TESTS);
				trophyCount += m_ProfileHandler.getAchievedGameTrophy(ACHIEVEMENT_DAILY_TESTS_STEADILY);
				trophyCount += m_ProfileHandler.getAchievedGameTrophy(ACHIEVEMENT_TROPHIES_UNLOCKED);
				break;
		}
		return trophyCount;
	}
}
