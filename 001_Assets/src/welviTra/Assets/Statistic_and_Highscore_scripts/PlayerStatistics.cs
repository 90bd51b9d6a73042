/*
 * Runs the multi-section player statistics window: an idle state, an overview, a brain-capacity
 * diagram, a brain-development graph, a calendar and an editable player-data page, switched by
 * SetStatisticsState. ButtonRelease turns button identifiers and numeric parameters into section
 * changes, graph and diagram period switches, buddy comparisons or calendar paging. For most
 * sections SetStatisticsState passes the control center the name of a Show* method, and that
 * method builds the section, sets m_eState and finalizes the rotation. The graph and diagram score
 * arrays are computed here from the profile's score history and stored through the profile handler
 * before the graph objects read them back. OnGUI edits the selected player-data button from the
 * keyboard, using a trailing underscore as a cursor.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class PlayerStatistics : CBGInterface {
    // draw statistics
    public TextMesh m_CalendarText;
    /// <summary>
    /// These header labels get their localized text in SetHeaderData, which runs at Start and after
    /// every completed state change.
    /// </summary>
    public TextMesh m_PlayerDataText;
    public TextMesh m_BrainCapacityText;
    public TextMesh m_BrainDevelopmentText;

    public TextMesh m_PlayerStatisticsTitle;
    public Transform m_PlayerStatisticsHeaderIcon;
    /// <summary>
    /// Indexed by section in SetStatisticsState: 0 for idle and overview, 1 capacity, 2
    /// development, 3 calendar and 4 player data, so it needs at least five entries.
    /// </summary>
    public Texture[] m_StatisticsIcons;

    /// <summary>
    /// Parent for the diagram planes instantiated in GetBrainCapacity and SetBuddyCapacityData.
    /// </summary>
    public Transform m_Root;

    /// <summary>
    /// SetStatisticsState(int, int) and GetSecondState cast these values to and from int, so
    /// reordering the members changes what callers' numbers mean.
    /// </summary>
    public enum StatisticsState {
        SS_DISPLAY_IDLE = 0,
        SS_DISPLAY_OVERVIEW,
        SS_DISPLAY_BRAIN_CAPACITY,
        SS_DISPLAY_BRAIN_DEVELOPMENT,
        SS_DISPLAY_CALENDER,
        SS_DISPLAY_PLAYER_DATA,
        SS_DISPLAY_GAME_HIGHSCORE,                  // this state is obsolete
    };

    const float GRAPH_DIVIDER = 10000f;
    const float DIAGRAM_DIVIDER = 10000f;

    /// <summary>
    /// Starts at the default value SS_DISPLAY_IDLE, which is why the first SetStatisticsState call
    /// takes the idle leaving branch and undoes the offsets applied in Start.
    /// </summary>
    private StatisticsState m_eState;

    const float TRANSLATE_DISTANCE = 1000f;
    /// <summary>
    /// Sections are shown and hidden by moving them along x: entering applies TRANSLATE_HEADER
    /// (-100) to a section and TRANSLATE_SECTION (+100) to its header card, and leaving applies the
    /// reverse. The pairs cancel only because the values are equal and opposite, so each translate
    /// must keep its partner or the layout drifts 100 units per unmatched move.
    /// </summary>
    const float TRANSLATE_SECTION = 100;
    const float TRANSLATE_HEADER = -100;

    /// <summary>
    /// Start moves BG and FG by -100 and the header by +100; leaving the idle state reverses this,
    /// and ShowAll and ReturnFromPlayerDatachange reapply the matching offsets.
    /// </summary>
    public Transform m_StatisticsBG;
    public Transform m_StatisticsFG;
    public Transform m_StatisticsHeader;

    /// <summary>
    /// Each section stays deactivated and translated out of view until its Show* method activates
    /// it and moves it by TRANSLATE_HEADER.
    /// </summary>
    public Transform m_SectionBrainDevelopment;
    public Transform m_SectionBrainCapacity;
    public Transform m_SectionCalender;
    public Transform m_SectionUserData;
    public Transform m_SectionOverview;
    public Transform m_ProfileCardTransform;
    public Transform m_PlayerDataHeader;

    /// <summary>
    /// Labels for a compared buddy, tinted red in Start and emptied whenever the player's own graph
    /// or diagram is rebuilt.
    /// </summary>
    public TextMesh m_BuddyName_Capacity;
    public TextMesh m_BuddyName_Development;

    /// <summary>
    /// Each background texture is used twice, as the window's alpha mask through SetNewAlphaTex and
    /// as the BG material texture.
    /// </summary>
    public Texture m_BGOverview;
    public Texture m_BGPlayerData;
    public Texture m_BGCalender;
    public Texture m_BGBrainDev;
    public Texture m_BGBrainCap;

    public Texture m_FGOverview;
    public Texture m_FGPlayerData;
    public Texture m_FGCalender;
    public Texture m_FGBrainDev;
    public Texture m_FGBrainCap;

    // graph
    public Transform m_GraphDot;

    /// <summary>
    /// Found in Start and used by almost every method, so Start must run before any button,
    /// keyboard or state call.
    /// </summary>
    private WS_ControlCenter m_ControlScript;
    private WS_ProfileHandler m_ProfileHandler;
    private GameSetupDisplay m_GameSetupScript;

    /// <summary>
    /// Matched against strIdent in ButtonRelease; they must equal the identifiers the buttons send.
    /// </summary>
    const string MODEBUTTON = "ModeButton";
    const string PERIODBUTTON = "PeriodButton";
    const string COMPAREBUTTON = "CompareButton";
    const string BACKBUTTON = "BackButton";
    const string CALENDARBUTTON = "MonthButton";
    const string DIAGRAMPERIODBUTTON = "DiagramPeriodButton";

    public Texture[] m_CatIcon;

    /// <summary>
    /// Index of the last mode button chosen (0 to 3), -1 until one is pressed; only GetSecondState
    /// reads it.
    /// </summary>
    int m_iChoosenCat = -1;

    public ButtonScript m_CompareButtonDev;

    #region brain_development

    const int SCOREHEIGHT_MAX = 10;
    public LineRenderer m_Graph;

    public Transform m_GraphBottomRightAncor;
    public Transform m_GraphTopLeftAncor;

    public TextMesh m_GraphYLabel;
    public TextMesh m_GraphXLabelLeft;
    public TextMesh m_GraphXLabelRight;
    public TextMesh m_GraphPeriod;
    public Texture m_GraphYLabelDotTexture;

    public ButtonScript m_CompareButtonCap;

    /// <summary>
    /// Slot 0 holds the player's own development graph and slot 1 a compared buddy's; the period,
    /// clean-up and destroy loops handle whichever slots are non-null.
    /// </summary>
    private StatisticsGraph[] m_Graphs = new StatisticsGraph[2];

     /// <summary>
     /// Passed as a group to each StatisticsGraph; slot 0 textures the player's graph and slot 1
     /// the buddy's.
     /// </summary>
     public Transform[] m_GraphLabelAncors = new Transform[2];
     public Texture[] m_GraphTexture = new Texture[2];

    /// <summary>
    /// These captions are looked up in field initializers, so they are read once when the component
    /// is constructed, before Start runs.
    /// </summary>
    string CURRENT_DISPLAYED = HelperFunctions.GetLocalization().GetLocalized("graph_time_caption_current", "");
    string RECENT_DISPLAYED = HelperFunctions.GetLocalization().GetLocalized("graph_time_caption_recent", "");
    string ALLTIME_DISPLAYED = HelperFunctions.GetLocalization().GetLocalized("graph_time_caption_alltime", "");

    /// <summary>
    /// Number of intervals the all-time graph is split into by CalculateAlltimeScores.
    /// </summary>
    const int ALLTIME_DOTS = 10;

    #endregion

    #region Game_Capacity

    const string DEVELOPMENT = "brain_development";

    /// <summary>
    /// Button identifiers for the capacity period switch; ButtonRelease records the choice in
    /// m_eTimeDiagramState.
    /// </summary>
    const string CAP_CURRENT = "Capacity_Current";
    const string CAP_ALLTIME = "Capacity_Alltime";

    const string LOGICCATEGORY = "cat_logic";
    const string CALCCATEGORY = "cat_calculations";
    const string VISIONCATEGORY = "cat_vision";
    const string MEMORYCATEGORY = "cat_memory";

    const string GAMESLIST = "/Assets/Games/GamesList.xml";
    /// <summary>
    /// Name of the scene object that Update searches for until it is found.
    /// </summary>
    const string GAME_SETUP_DISPLAY = "GamesListLogic";

    /// <summary>
    /// Component name used in Start to fetch the control center script.
    /// </summary>
    const string WS_CONTROL_CENTER = "WS_ControlCenter";
    const string MASK = "_Mask";

    /// <summary>
    /// Localization keys for the window title and the section header labels.
    /// </summary>
    const string BRAIN_DEVELOP = "pss_brain_develop";
    const string BRAIN_CAPACITY = "pss_brain_capacity";
    const string CALENDAR = "pss_calendar";
    const string PLAYER_DATA = "pss_player_data";
    const string PLAYER_STATISTICS = "pss_player_statistics";

    #endregion

    /// <summary>
    /// Index 8 gives the spawn position for every diagram plane, so the array needs at least nine
    /// entries; the whole array is also passed to StatisticsDiagram.
    /// </summary>
    public Transform[] m_DiagramAncors;
    public Transform m_DiagramPlane;
    public Transform m_DiagramDot;
    public LineRenderer m_DiagramOutline;

    public TextMesh m_CapacityHeader;
    public Texture[] m_DiagramTexture = new Texture[2];
    public Texture[] m_DiagramDotTexture = new Texture[2];

    /// <summary>
    /// Slot 0 holds the player's capacity diagram and slot 1 a compared buddy's, matching the
    /// layout of m_Graphs.
    /// </summary>
    private StatisticsDiagram[] m_Diagrams = new StatisticsDiagram[2];
    /// <summary>
    /// Remembers the capacity period so a buddy diagram built later in SetBuddyCapacityData uses
    /// the same period as the player's diagram.
    /// </summary>
    private TimeDiagramState m_eTimeDiagramState;

    /// <summary>
    /// DIAGRAMPERIODBUTTON parameters are compared against these values after an int conversion.
    /// </summary>
    public enum TimeDiagramState {
        TL_DISPLAY_CURRENT = 0,
        TL_DISPLAY_ALLTIME,
    };

    /// <summary>
    /// PERIODBUTTON parameters 0, 1 and 2 select week, month and all-time graphs through these
    /// values.
    /// </summary>
    public enum TimeGraphState {
        TL_DISPLAY_WEEK = 0,
        TL_DISPLAY_MONTH,
        TL_DISPLAY_ALLTIME,
    };

    /*-------------- Profile-----------------*/

    string[] m_strPlayerDataStatus = new string[3];

    /// <summary>
    /// Player-data fields the keyboard can edit; PlayerDataButtonPressed points m_SelectedText at
    /// one of them.
    /// </summary>
    public ButtonScript m_Country;
    public ButtonScript m_City;
    public ButtonScript m_Color;
    public ButtonScript m_Hobby;
    public ButtonScript m_Food;
    /// <summary>
    /// The button that OnGUI currently types into, or null when no field is being edited; OnGUI
    /// returns at once while it is null.
    /// </summary>
    private ButtonScript m_SelectedText;
    /// <summary>
    /// Its three state textures are swapped from m_ButtonTex by ChangePrivacyStatus whenever the
    /// privacy level changes.
    /// </summary>
    public ButtonScript m_ChangeVisibleState;

    public Transform m_PlayerDataBG;

    /// <summary>
    /// Set on the first keyDown event that is handled and cleared on keyUp, so a held key inserts
    /// at most one character.
    /// </summary>
    bool m_bKeyDown = false;

    public TextMesh m_PlayerDataVisibleStatus;

    public TextMesh m_TextCountry;
    public TextMesh m_TextCity;
    public TextMesh m_TextColor;
    public TextMesh m_TextHobby;
    public TextMesh m_TextFood;
    public TextMesh m_TextBDay;
    public TextMesh m_TextGender;
    public TextMesh m_TextAge;
    public TextMesh m_TextPlayerData;

    /*---------------------------------------*/

    // calendar
    public TextMesh[] m_CaldenderDays;

    // overview
    public TextMesh m_BrainCapacy;
    public TextMesh m_Gender;
    public TextMesh m_BirthDate;
    public TextMesh m_Age;
    public TextMesh m_CountryTextMesh;
    public TextMesh m_ColorTextMesh;
    public TextMesh m_PlayerName;
    public TextMesh m_PlayerRankName_PlayerData;
    public TextMesh m_PlayerTrophyCount;

    public Transform m_PlayerRankIcon_PlayerData;
    public Transform m_PlayerIcon_PlayerData;

    public Transform m_FoodIcon;
    public Transform m_CountryIcon;
    public Transform m_CityIcon;
    public Transform m_ColorIcon;
    public Transform m_HobbyIcon;

    /// <summary>
    /// m_WindowBG is indexed by privacy level 0 to 2; m_ButtonTex holds three textures per level
    /// (pressed, hover, inactive), so it needs nine.
    /// </summary>
    public Texture[] m_WindowBG;
    public Texture[] m_ButtonTex;

    /// <summary>
    /// Privacy level cycled through 0, 1 and 2 by ChangePrivacyStatus and stored as text under the
    /// privacy key.
    /// </summary>
    private int m_iPrivacyStatus;

    /// <summary>
    /// Text color for player-data entries whose question has not been asked yet.
    /// </summary>
    public Color m_DisabledColor;

    public TextMesh m_CalendarPlayerName;
    public TextMesh m_CalendarPlayerScore;
    public TextMesh m_PlayerRankName;
    public Transform m_PlayerRankIcon;
    public Transform m_PlayerIcon;

    //--

    string[] m_monthName = new string[13];

    /*---------------------------------------*/

    LogFile logStats = new LogFile("StatisticsLog");

    //-------------------------------------------------

    void Start() {
        // Puts the frame in its idle offsets; the SS_DISPLAY_IDLE leaving branch of
        // SetStatisticsState later applies the opposite moves.
        m_StatisticsBG.Translate(TRANSLATE_HEADER, 0, 0);
        m_StatisticsFG.Translate(TRANSLATE_HEADER, 0, 0);
        m_StatisticsHeader.Translate(TRANSLATE_SECTION, 0, 0);

        // The profile handler is taken from the control center here, and SetHeaderData below needs
        // it.
        m_ControlScript = (WS_ControlCenter)HelperFunctions.GetControlCenterObj().GetComponent(WS_CONTROL_CENTER);
        m_ProfileHandler = m_ControlScript.m_ProfileHandler;

        m_CapacityHeader.text = HelperFunctions.GetLocalization().GetLocalized("score_selection_current", "");

        // Month names are not needed for the header, but the player-data and calendar strings must
        // be loaded before those sections are first shown.
        SetHeaderData();

        LoadLocaStringsPlayerData();
        LoadLocaStringsCalendar();

        // All content sections start deactivated; each is reactivated by its own Show* method.
        m_SectionBrainCapacity.gameObject.SetActiveRecursively(false);
        m_SectionBrainDevelopment.gameObject.SetActiveRecursively(false);
        m_SectionCalender.gameObject.SetActiveRecursively(false);
        m_SectionUserData.gameObject.SetActiveRecursively(false);

        // Buddy names are drawn in red, apart from the player's own labels.
        m_BuddyName_Development.renderer.material.color = Color.red;
        m_BuddyName_Capacity.renderer.material.color = Color.red;
    }

    void Update() {
        // Polls each frame until the game setup display exists; once it is found, this check is
        // the only work Update does.
        if(!m_GameSetupScript) {
            GameObject go = GameObject.Find(GAME_SETUP_DISPLAY);
            if (go) {
                m_GameSetupScript = (GameSetupDisplay)go.GetComponent("GameSetupDisplay");
            }
        }
    }

    /*----------------- Statistics functions ---------------------------*/

    public override void Exit(bool bRegular) {
        // CleanUp clears graph and diagram contents first, then going idle runs the leaving
        // actions of the current section (for player data this saves the fields) before the game
        // is left.
        CleanUp();
        HidePlayerStatistics();
        m_ControlScript.LeaveGame(bRegular);
        m_ControlScript.SetEmptyAlphaMask();
    }

    /*------------ profile functions --------------------*/

    private void ShowChangeColor() {
        // Going idle first runs the player-data leaving actions, which save the edited fields;
        // ReturnFromPlayerDatachange later restores the section.
        ProfileDisplayScript profile = (ProfileDisplayScript)GameObject.Find("ProfileRoot").GetComponentInChildren(typeof(ProfileDisplayScript));
        HidePlayerStatistics();
        profile.ShowChangeColor();
    }

    private void ShowChangeCountry() {
        ProfileDisplayScript profile = (ProfileDisplayScript)GameObject.Find("ProfileRoot").GetComponentInChildren(typeof(ProfileDisplayScript));
        HidePlayerStatistics();
        profile.ShowChangeCountry();
    }


    /*---------------------------------------------*/

    public override void ButtonRelease(string strIdent, string strParam) {
        // Player-data buttons are handled first and return early, because their parameter is a
        // field name, not a number.
        if(strIdent.Equals(PLAYER_DATA_FLAG)) {
            // The status parameter cycles privacy; any other parameter names the field to edit.
            if (strParam.Equals(STATUS)) {
                ChangePrivacyStatus();
            } else {
                PlayerDataButtonPressed(strParam);
            }
            return;
        }

        /*--------------------------------------*/

        else if (strIdent.Equals("player_data_change_colour")) {
            // The string argument names a method of this class, ShowChangeColor or
            // ShowChangeCountry, so these strings must stay in step with the method names.
            m_ControlScript.GameWindowPopOut(this, "ShowChangeColor", "");
            return;
        } else if (strIdent.Equals("player_data_change_country")) {
            m_ControlScript.GameWindowPopOut(this, "ShowChangeCountry", "");
            return;
        }

        /*--------------------------------------*/

        int iChoice = System.Convert.ToInt32(strParam);
        // iChoice was parsed from strParam with Convert.ToInt32 just above, which throws on
        // non-numeric text, so every identifier reaching this chain needs a numeric parameter even
        // if it ignores the value. Mode choices: 0 capacity, 1 development, 2 calendar, 3 player
        // data; any other value returns before m_iChoosenCat is recorded.
        if (strIdent == MODEBUTTON) {
            switch (iChoice) {
                case 0: {
                        SetStatisticsState(PlayerStatistics.StatisticsState.SS_DISPLAY_BRAIN_CAPACITY);
                    } break;
                case 1: {
                        SetStatisticsState(PlayerStatistics.StatisticsState.SS_DISPLAY_BRAIN_DEVELOPMENT);
                    } break;
                case 2: {
                        SetStatisticsState(PlayerStatistics.StatisticsState.SS_DISPLAY_CALENDER);

                    } break;
                case 3: {
                        SetStatisticsState(PlayerStatistics.StatisticsState.SS_DISPLAY_PLAYER_DATA);
                    } break;
                default: {
                        return;
                    }
            }

            m_iChoosenCat = iChoice;
        } else if(strIdent == PERIODBUTTON) {
            // Existing graph contents are cleared before both slots are redrawn for the chosen
            // period.
            CleanUpGraphs();
            switch (iChoice) {
                case (int)TimeGraphState.TL_DISPLAY_WEEK: {
                        m_GraphPeriod.text = CURRENT_DISPLAYED;
                        ShowCurrentGraphs();
                    } break;
                case (int)TimeGraphState.TL_DISPLAY_MONTH: {
                        m_GraphPeriod.text = RECENT_DISPLAYED;
                        ShowRecentGraphs();
                     } break;
                case (int)TimeGraphState.TL_DISPLAY_ALLTIME: {
                        m_GraphPeriod.text = ALLTIME_DISPLAYED;
                        ShowAlltimeGraphs();
                    } break;
                default: {
                        Debug.Log("ButtonRelease error: iChoice");
                        return;
                    }
            }
        } else if (strIdent == COMPAREBUTTON) {
            // Opens the card slider for picking a profile to compare; the chosen profile comes
            // back through SetCompareProfileName or CanceledCompare.
            m_ControlScript.ShowCardSliderScreen(this, true, true,false,false);

            // m_bCapacityCompare records which section started the compare, and
            // GetCompareGameIdent uses it to pick the score identifier.
            switch (m_eState) {
                case StatisticsState.SS_DISPLAY_BRAIN_DEVELOPMENT: {
                        m_bCapacityCompare = false;
                        m_ControlScript.m_CharacterManager.CleanUpBubbles("Prof");
                        m_ControlScript.TriggerEvent("Chars_Compare_Development");
                    } break;
                case StatisticsState.SS_DISPLAY_BRAIN_CAPACITY: {
                        m_bCapacityCompare = true;
                        m_ControlScript.m_CharacterManager.CleanUpBubbles("Prof");
                        m_ControlScript.TriggerEvent("Chars_Compare_Capacity");
                    } break;
            }
        } else if(strIdent == CALENDARBUTTON) {
            // 0 steps one month back and 1 one month forward; AddMonths keeps day 1, which
            // GetCalender relies on.
            switch (iChoice) {
                case 0: {
                        m_CalendarDate =  m_CalendarDate.AddMonths(-1);
                        GetCalender();
                    } break;
                case 1: {
                        m_CalendarDate = m_CalendarDate.AddMonths(1);
                        GetCalender();
                    } break;
            }
        } else if(strIdent == BACKBUTTON) {
            // Clears graph and diagram contents before switching, so the overview starts with
            // nothing drawn.
            CleanUp();
            SetStatisticsState(StatisticsState.SS_DISPLAY_OVERVIEW);
        } else if (strIdent == DIAGRAMPERIODBUTTON) {
            // Only checks that the parameter is a known period; the actual switch is done by the
            // CAP_CURRENT and CAP_ALLTIME identifiers.
            switch (iChoice) {
                case (int)TimeDiagramState.TL_DISPLAY_CURRENT: {
                    } break;
                case (int)TimeDiagramState.TL_DISPLAY_ALLTIME: {
                    } break;
                default: {
                        Debug.Log("period error");
                        return;
                    }
            }
        } else if (strIdent == CAP_CURRENT) {
            // Clears both diagrams, records the period for later buddy diagrams, then redraws
            // every existing diagram for the current period.
            CleanUpCapacity();
            m_eTimeDiagramState = TimeDiagramState.TL_DISPLAY_CURRENT;
            ShowCurrentCapacities();
        } else if (strIdent == CAP_ALLTIME) {
            CleanUpCapacity();
            m_eTimeDiagramState = TimeDiagramState.TL_DISPLAY_ALLTIME;
            ShowAlltimeCapacities();
        }
    }

    public override void ButtonDown(string strIdent, string strParam) {

    }

    /// <summary>
    /// Removes compare bubbles and restores the character event of the section that was showing
    /// when the compare started.
    /// </summary>
    public override void CanceledCompare() {
        // destroy bubbles
        m_ControlScript.m_CharacterManager.CleanUpBubbles("Prof");

        switch (m_eState) {
            case StatisticsState.SS_DISPLAY_BRAIN_CAPACITY: {
                    m_ControlScript.TriggerEvent("Chars_Statistics_Capacity");
                } break;
            case PlayerStatistics.StatisticsState.SS_DISPLAY_BRAIN_DEVELOPMENT: {
                    m_ControlScript.TriggerEvent("Chars_Statistics_Development");
                } break;
        }
    }

    /*----------------- My functions ---------------------------*/

    public void OnGUI() {
        // ignore in every other than the statistics mode
        if (m_ControlScript.GetState() != WS_STATE.WS_STATISTICS)
            return;

        // Only the statistics state processes keys, and only while a field is selected.
        string strText = null;

        // return, if no button was selected
        if (m_SelectedText == null) return;

        // The key event is consumed once per press: m_bKeyDown blocks repeats until keyUp.
        Event Keyboard = Event.current;

        if (Keyboard.type == EventType.keyDown) {
            if (m_bKeyDown) {
                // only process key once
                return;
            } else {
                // Backspace drops the last character in front of the cursor, for example "ab_" has
                // length 3, Remove(1) gives "a", and the result is "a_". Text of length 1 (the
                // cursor alone) is left as it is.
                if (Keyboard.keyCode == KeyCode.Backspace) {
                    strText = m_SelectedText.GetButtonText();
                    if (strText.Length > 1) {
                        strText = strText.Remove(strText.Length - 2);
                        m_SelectedText.SetButtonText(strText + "_");
                        m_bKeyDown = true;
                    }
                    
                    return;
                } else if (Keyboard.keyCode == KeyCode.Return) {
                    // Return strips the cursor character and ends editing, so the next keys go
                    // nowhere until a field is picked again.
                    strText = m_SelectedText.GetButtonText();
                    if (strText.Length > 0) {
                        strText = strText.Remove(strText.Length - 1);
                    }

                    m_SelectedText.SetButtonText(strText);
                    m_SelectedText = null;

                    m_bKeyDown = true;
                    return;
                }

                // A zero character from HandelInput means the key produces no text and is ignored
                // without setting m_bKeyDown.
                char c = HelperFunctions.HandelInput(Keyboard);

                // no valid character -> return
                if (c == (char)0) {
                    return;
                }

                // The press is marked as handled before the length check, so a rejected key still
                // waits for keyUp.
                m_bKeyDown = true;

                // The length includes the cursor underscore, so at most nine typed characters fit
                // in a field.
                if (m_SelectedText.GetButtonText().Length >= 10) {
                    return;
                }

                if (Keyboard.functionKey) {
                    Debug.Log("function key pressed");
                    return;
                }

                // Letters are lowered, and the first one (text is only the cursor, length 1 or
                // less) is raised, so typing "pARIS" into "_" gives "Paris_".
                c = Char.ToLower((char)c);

                if (m_SelectedText.GetButtonText().Length <= 1) {
                    c = Char.ToUpper(c);
                }

                string strTmp2 = c.ToString();

                // check for russian input
                string langTag = HelperFunctions.GetLanguageTag();
                // For the Russian language tag, the typed character is converted before it is
                // inserted.
                if (langTag == "RUS") {
                    strTmp2 = HelperFunctions.EncodeToCyrillic(strTmp2);
                }

                // The new character replaces the cursor and a fresh cursor is appended, so "Ab_"
                // plus "c" gives "Abc_".
                strText = m_SelectedText.GetButtonText();
                if (strText.Length > 0) {
                    strText = strText.Remove(strText.Length - 1);
                }
                strText += strTmp2 + "_";

                m_SelectedText.SetButtonText(strText);
            }
        } else if (Keyboard.type == EventType.keyUp) {
            // Clearing the flag on keyUp lets the next press be handled.
            m_bKeyDown = false;
        }
    }

    /// <summary>
    /// Calls CleanUp on each graph and diagram but keeps them in their slots;
    /// DestroyDevelopmentGraphs and DestroyCapacityDiagrams are the methods that destroy objects
    /// and null the slots.
    /// </summary>
    private void CleanUp() {
        // remove old graph
        for (int i = 0; i < m_Graphs.Length; i++) {
            if (m_Graphs[i] != null)
                m_Graphs[i].CleanUp();
        }

        // remove old diagram
        for (int i = 0; i < m_Diagrams.Length; i++) {
            if (m_Diagrams[i] != null)
                m_Diagrams[i].CleanUp();
        }
    }

    /// <summary>
    /// The alpha mask is held by the control center, so it persists until another texture or the
    /// empty mask is set.
    /// </summary>
    private void SetNewAlphaTex(Texture t) {
        m_ControlScript.SetAlphaMask(t);
    }

    /// <summary>
    /// Handles the profile picked in the compare slider: restores the section's character event and
    /// builds the second graph or diagram for the current section only.
    /// </summary>
    public override void SetCompareProfileName(string strProfile, string strOriginalProfile) {
        // destroy bubbles
        m_ControlScript.m_CharacterManager.CleanUpBubbles("Prof");

        switch (m_eState) {
            case StatisticsState.SS_DISPLAY_BRAIN_CAPACITY: {
                    m_ControlScript.TriggerEvent("Chars_Statistics_Capacity");
                } break;
            case PlayerStatistics.StatisticsState.SS_DISPLAY_BRAIN_DEVELOPMENT: {
                    m_ControlScript.TriggerEvent("Chars_Statistics_Development");
                } break;
        }
        
        switch (m_eState) {
            case PlayerStatistics.StatisticsState.SS_DISPLAY_BRAIN_DEVELOPMENT: {
                    SetBuddyDevelopmentData(strProfile, strOriginalProfile);
                } break;
            case PlayerStatistics.StatisticsState.SS_DISPLAY_BRAIN_CAPACITY: {
                    SetBuddyCapacityData(strProfile, strOriginalProfile);
                } break;
        }
    }

    /// <summary>
    /// iCat is not used; only the state number is applied.
    /// </summary>
    public void SetStatisticsState(int iState, int iCat) {
        SetStatisticsState((StatisticsState)iState);
    }

    /// <summary>
    /// Leaving actions run against the old m_eState, then entering actions run against eNewState.
    /// For the rotating sections m_eState is not set here but in the named Show* callback, so until
    /// that runs GetState still returns the previous section.
    /// </summary>
    public void SetStatisticsState(StatisticsState eNewState) {
        // you are already there -> no change required
        if (eNewState == this.m_eState) {
            return;
        }

        // Bubbles and pending bubble events only exist outside idle, so they are cleared only when
        // leaving a visible section.
        if (m_eState != StatisticsState.SS_DISPLAY_IDLE) {
            // destory all left over bubbles
            m_ControlScript.m_CharacterManager.CleanUpBubbles("Prof");
            m_ControlScript.m_EventMgr.ClearTBubbleEvents();
        }

        // leaving actions ---------------------------
        switch(m_eState) {
            // Undoes the idle offsets from Start or ShowAll, bringing the window frame into view.
            case PlayerStatistics.StatisticsState.SS_DISPLAY_IDLE: {
                    m_StatisticsBG.Translate(TRANSLATE_SECTION, 0, 0);
                    m_StatisticsFG.Translate(TRANSLATE_SECTION, 0, 0);
                    m_StatisticsHeader.Translate(TRANSLATE_HEADER, 0, 0);
                } break;
            case PlayerStatistics.StatisticsState.SS_DISPLAY_OVERVIEW: {
                    // translate away
                    m_SectionOverview.Translate(TRANSLATE_SECTION, 0, 0);
                    m_ProfileCardTransform.Translate(TRANSLATE_HEADER, 0, 0);
                    
                    // windows behind rotation when no new window should be opened after closing this window
                    if (eNewState != StatisticsState.SS_DISPLAY_IDLE) {
                        m_ControlScript.GameWindowRotate(this, "", "");
                    }

                    // deactivate old mesh
                    m_SectionOverview.gameObject.SetActiveRecursively(false);
                } break;
            case PlayerStatistics.StatisticsState.SS_DISPLAY_BRAIN_CAPACITY: {
                    // translate away
                    m_SectionBrainCapacity.Translate(TRANSLATE_SECTION, 0, 0);
                    m_ProfileCardTransform.Translate(TRANSLATE_HEADER, 0, 0);

                    // Diagram objects are destroyed rather than only cleaned, so the next visit
                    // starts with empty slots.
                    DestroyCapacityDiagrams();

                    // windows behind rotation when no new window should be opened after closing this window
                    if (eNewState != StatisticsState.SS_DISPLAY_IDLE) {
                        m_ControlScript.GameWindowRotateBack(this, "", "");
                    }

                    // deactivate old mesh
                    m_SectionBrainCapacity.gameObject.SetActiveRecursively(false);
                } break;
            case PlayerStatistics.StatisticsState.SS_DISPLAY_BRAIN_DEVELOPMENT: {
                    // translate away
                    m_SectionBrainDevelopment.Translate(TRANSLATE_SECTION, 0, 0);
                    m_ProfileCardTransform.Translate(TRANSLATE_HEADER, 0, 0);

                    DestroyDevelopmentGraphs();

                    // windows behind rotation when no new window should be opened after closing this window
                    if (eNewState != StatisticsState.SS_DISPLAY_IDLE) {
                        m_ControlScript.GameWindowRotateBack(this, "", "");
                    }

                    // deactivate old mesh
                    m_SectionBrainDevelopment.gameObject.SetActiveRecursively(false);
                } break;
            case PlayerStatistics.StatisticsState.SS_DISPLAY_CALENDER: {
                    // translate away
                    m_SectionCalender.Translate(TRANSLATE_SECTION, 0, 0);
                    m_ProfileCardTransform.Translate(TRANSLATE_HEADER, 0, 0);

                    ReleaseCalendar();

                    // windows behind rotation when no new window should be opened after closing this window
                    if (eNewState != StatisticsState.SS_DISPLAY_IDLE) {
                        m_ControlScript.GameWindowRotateBack(this, "", "");
                    }

                    // deactivate old mesh
                    m_SectionCalender.gameObject.SetActiveRecursively(false);
                } break;
            case PlayerStatistics.StatisticsState.SS_DISPLAY_PLAYER_DATA: {
                    // translate away
                    m_SectionUserData.Translate(TRANSLATE_SECTION, 0, 0);
                    m_PlayerDataHeader.Translate(TRANSLATE_HEADER, 0, 0);

                    // Edited player data is saved to the profile and then sent to the server
                    // whenever this section is left, including when going idle.
                    SetPlayerDataToProfile();

                    // windows behind rotation when no new window should be opened after closing this window
                    if (eNewState != StatisticsState.SS_DISPLAY_IDLE) {
                        m_ControlScript.GameWindowRotateBack(this, "", "");
                    }

                    // Sent after SetPlayerDataToProfile so the transfer includes the fields just
                    // saved.
                    m_ControlScript.m_OnlineSession.TransferPlayerDataToServer();

                    // deactivate old mesh
                    m_SectionUserData.gameObject.SetActiveRecursively(false);
                } break;
        }

        // entering actions ---------------------------
        switch (eNewState) {
            // Going idle resets the frame offsets and state through ShowAll and shows the generic
            // title.
            case PlayerStatistics.StatisticsState.SS_DISPLAY_IDLE: {
                    ShowAll();

                    m_PlayerStatisticsTitle.text = HelperFunctions.GetLocalization().GetLocalized("pss_player_statistics", "");
                    m_PlayerStatisticsHeaderIcon.renderer.material.mainTexture = m_StatisticsIcons[0];
                } break;
            case PlayerStatistics.StatisticsState.SS_DISPLAY_OVERVIEW: {
                    // From a visible section, the overview is built by the ShowOverview callback
                    // after rotating back; from idle it is built at once without rotation.
                    if (m_eState != StatisticsState.SS_DISPLAY_IDLE) {
                        m_ControlScript.GameWindowRotateBack(this, "ShowOverview", "");
                    } else {
                        m_SectionOverview.gameObject.SetActiveRecursively(true);
                        m_eState = StatisticsState.SS_DISPLAY_OVERVIEW;

                        m_SectionOverview.Translate(TRANSLATE_HEADER, 0, 0);
                        m_ProfileCardTransform.Translate(TRANSLATE_SECTION, 0, 0);
                        CleanUp();
                    }

                    m_ControlScript.TriggerEvent("Chars_Statistics_Overview");
                    m_ControlScript.TriggerEvent("Chars_Statistics");

                    m_PlayerStatisticsTitle.text = HelperFunctions.GetLocalization().GetLocalized("pss_player_statistics", "");
                    m_PlayerStatisticsHeaderIcon.renderer.material.mainTexture = m_StatisticsIcons[0];
                } break;
            case PlayerStatistics.StatisticsState.SS_DISPLAY_BRAIN_CAPACITY: {
                    // The compare button is unblocked first and then blocked again if the card
                    // slider reports no profile to compare.
                    m_CompareButtonCap.SetBlockTex(false);
                    m_CompareButtonCap.SetNormalTex();

                    // check for card sliders
                    if (!m_ControlScript.m_CardSliderScript.IsCompareAvaible(true,true)) {
                        m_CompareButtonCap.SetBlockTex(true);
                    }

                    // ShowCapacity runs when the rotation reaches its midpoint and builds the
                    // diagram; the same pattern holds for the other Show* names passed below.
                    m_ControlScript.GameWindowRotate(this, "ShowCapacity", "");
                    m_PlayerStatisticsTitle.text = HelperFunctions.GetLocalization().GetLocalized(BRAIN_CAPACITY, "");
                    m_PlayerStatisticsHeaderIcon.renderer.material.mainTexture = m_StatisticsIcons[1];

                    m_ControlScript.TriggerEvent("Chars_Statistics_Capacity");
                } break;
            case PlayerStatistics.StatisticsState.SS_DISPLAY_BRAIN_DEVELOPMENT: {
                    m_CompareButtonDev.SetBlockTex(false);
                    m_CompareButtonDev.SetNormalTex();

                    // check for card sliders
                    if (!m_ControlScript.m_CardSliderScript.IsCompareAvaible(true,true)) {
                        m_CompareButtonDev.SetBlockTex(true);
                    }

                    m_ControlScript.GameWindowRotate(this, "ShowDevelopment", "");
                    m_PlayerStatisticsTitle.text = HelperFunctions.GetLocalization().GetLocalized(BRAIN_DEVELOP, "");
                    m_PlayerStatisticsHeaderIcon.renderer.material.mainTexture = m_StatisticsIcons[2];

                    m_ControlScript.TriggerEvent("Chars_Statistics_Development");
                } break;
            case PlayerStatistics.StatisticsState.SS_DISPLAY_CALENDER: {
                    m_ControlScript.GameWindowRotate(this, "ShowCalender", "");
                    m_PlayerStatisticsTitle.text = HelperFunctions.GetLocalization().GetLocalized(CALENDAR, "");
                    m_PlayerStatisticsHeaderIcon.renderer.material.mainTexture = m_StatisticsIcons[3];

                    m_ControlScript.TriggerEvent("Chars_Statistics_Calendar");
                } break;
            case PlayerStatistics.StatisticsState.SS_DISPLAY_PLAYER_DATA: {
                    m_ControlScript.GameWindowRotate(this, "ShowPlayerData", "");
                    m_PlayerStatisticsTitle.text = HelperFunctions.GetLocalization().GetLocalized(PLAYER_DATA, "");
                    m_PlayerStatisticsHeaderIcon.renderer.material.mainTexture = m_StatisticsIcons[4];

                    m_ControlScript.TriggerEvent("Chars_Statistics_Data");
                } break;
            default: {
                    Debug.Log("SetStatisticsState error: iMode!");
                    return;
                }
        }

        // change the header values
        SetHeaderData();
    }

    /// <summary>
    /// Returns the current state as an int and the last chosen mode index through the ref
    /// parameters.
    /// </summary>
    public void GetSecondState(ref int iState, ref int iOldCat) {
        iState = (int)m_eState;
        iOldCat = m_iChoosenCat;
    }

    public StatisticsState GetState() {
        return m_eState;
    }

    /// <summary>
    /// Restores the player-data section after a colour or country change: it undoes the idle frame
    /// offsets, enters player data directly without rotation, reloads the fields and pops the
    /// window back in.
    /// </summary>
    public void ReturnFromPlayerDatachange() {
        // initial translation to overview state
        m_StatisticsBG.Translate(TRANSLATE_SECTION, 0, 0);
        m_StatisticsFG.Translate(TRANSLATE_SECTION, 0, 0);
        m_StatisticsHeader.Translate(TRANSLATE_HEADER, 0, 0);

        // m_eState is set directly, so the later leaving logic for player data (save and server
        // transfer) applies again.
        m_SectionUserData.gameObject.SetActiveRecursively(true);
        m_eState = StatisticsState.SS_DISPLAY_PLAYER_DATA;
        m_SectionUserData.Translate(TRANSLATE_HEADER, 0, 0);
        m_PlayerDataHeader.Translate(TRANSLATE_SECTION, 0, 0);
        GetPlayerData();

        SetNewAlphaTex(m_BGPlayerData);
        m_StatisticsFG.renderer.material.mainTexture = m_FGPlayerData;
        m_StatisticsBG.renderer.material.mainTexture = m_BGPlayerData;

        m_ControlScript.GameWindowPopIn();
    }

    /// <summary>
    /// Reapplies the Start offsets so the frame is hidden again, and marks the state idle.
    /// </summary>
    private void ShowAll() {
        // initial translation to overview state
        m_StatisticsBG.Translate(TRANSLATE_HEADER, 0, 0);
        m_StatisticsFG.Translate(TRANSLATE_HEADER, 0, 0);
        m_StatisticsHeader.Translate(TRANSLATE_SECTION, 0, 0);

        // Set before CleanUp and texture changes so any state query afterwards already reports
        // idle.
        m_eState = StatisticsState.SS_DISPLAY_IDLE;
        
        SetNewAlphaTex(m_BGOverview);
        m_StatisticsFG.renderer.material.mainTexture = m_FGOverview;
        m_StatisticsBG.renderer.material.mainTexture = m_BGOverview;
        
        CleanUp();
    }
    /// <summary>
    /// Rotation callback named in SetStatisticsState; it finishes with RotateBackFinalize, while
    /// the section callbacks below use RotateFinalize.
    /// </summary>
    private void ShowOverview() {
        m_SectionOverview.gameObject.SetActiveRecursively(true);
        m_eState = StatisticsState.SS_DISPLAY_OVERVIEW;

        m_SectionOverview.Translate(TRANSLATE_HEADER, 0, 0);
        m_ProfileCardTransform.Translate(TRANSLATE_SECTION, 0, 0);
        CleanUp();

        SetNewAlphaTex(m_BGOverview);
        m_StatisticsFG.renderer.material.mainTexture = m_FGOverview;
        m_StatisticsBG.renderer.material.mainTexture = m_BGOverview;
        
        // rotate - backnow -> active part finished
        m_ControlScript.GameWindowRotateBackFinalize();
    }
    /// <summary>
    /// Rotation callback for capacity: activates the section, sets the state, builds the player's
    /// diagram, then finishes the rotation.
    /// </summary>
    private void ShowCapacity() {
        m_SectionBrainCapacity.gameObject.SetActiveRecursively(true);
        m_eState = StatisticsState.SS_DISPLAY_BRAIN_CAPACITY;

        m_SectionBrainCapacity.Translate(TRANSLATE_HEADER, 0, 0);
        m_ProfileCardTransform.Translate(TRANSLATE_SECTION, 0, 0);

        // Builds slot 0 of m_Diagrams; any buddy diagram is added later by SetBuddyCapacityData.
        GetBrainCapacity();
        SetNewAlphaTex(m_BGBrainCap);
        m_StatisticsFG.renderer.material.mainTexture = m_FGBrainCap;
        m_StatisticsBG.renderer.material.mainTexture = m_BGBrainCap;

        // rotate -> active part finished
        m_ControlScript.GameWindowRotateFinalize();
    }
    /// <summary>
    /// Rotation callback for development; GetBrainDevelopment recomputes stats before drawing.
    /// </summary>
    private void ShowDevelopment() {
        m_SectionBrainDevelopment.gameObject.SetActiveRecursively(true);
        m_eState = StatisticsState.SS_DISPLAY_BRAIN_DEVELOPMENT;

        m_SectionBrainDevelopment.Translate(TRANSLATE_HEADER, 0, 0);
        m_ProfileCardTransform.Translate(TRANSLATE_SECTION, 0, 0);

        // Builds slot 0 of m_Graphs with the current-period view.
        GetBrainDevelopment();
        SetNewAlphaTex(m_BGBrainDev);
        m_StatisticsFG.renderer.material.mainTexture = m_FGBrainDev;
        m_StatisticsBG.renderer.material.mainTexture = m_BGBrainDev;

        m_ControlScript.GameWindowRotateFinalize();
    }
    /// <summary>
    /// Rotation callback for the calendar; InitCalender must come before GetCalender, which
    /// positions and reads CalendarDays.
    /// </summary>
    private void ShowCalender() {
        m_SectionCalender.gameObject.SetActiveRecursively(true);
        m_eState = StatisticsState.SS_DISPLAY_CALENDER;

        m_SectionCalender.Translate(TRANSLATE_HEADER, 0, 0);
        m_ProfileCardTransform.Translate(TRANSLATE_SECTION, 0, 0);

        InitCalender();
        GetCalender();
        
        SetNewAlphaTex(m_BGCalender);
        m_StatisticsFG.renderer.material.mainTexture = m_FGCalender;
        m_StatisticsBG.renderer.material.mainTexture = m_BGCalender;

        m_ControlScript.GameWindowRotateFinalize();
    }
    /// <summary>
    /// Public rotation callback for the player-data page; GetPlayerData resets the selection and
    /// refreshes every field.
    /// </summary>
    public void ShowPlayerData() {
        m_SectionUserData.gameObject.SetActiveRecursively(true);
        m_eState = StatisticsState.SS_DISPLAY_PLAYER_DATA;

        m_SectionUserData.Translate(TRANSLATE_HEADER, 0, 0);
        m_PlayerDataHeader.Translate(TRANSLATE_SECTION, 0, 0);
        GetPlayerData();

        SetNewAlphaTex(m_BGPlayerData);
        m_StatisticsFG.renderer.material.mainTexture = m_FGPlayerData;
        m_StatisticsBG.renderer.material.mainTexture = m_BGPlayerData;

        m_ControlScript.GameWindowRotateFinalize();
    }

    /// <summary>
    /// Entry point for the statistics window: records the section visit, then enters the overview,
    /// which from idle is built without rotation.
    /// </summary>
    public void ShowPlayerStatistics() {
        m_ProfileHandler.SectionEntered("PLAYERSTATS");

        // change state
        SetStatisticsState(PlayerStatistics.StatisticsState.SS_DISPLAY_OVERVIEW);
        SetNewAlphaTex(m_BGOverview);
        m_StatisticsFG.renderer.material.mainTexture = m_FGOverview;
        m_StatisticsBG.renderer.material.mainTexture = m_BGOverview;
    }

    /// <summary>
    /// Going idle runs the current section's leaving actions and resets the frame through ShowAll.
    /// </summary>
    public void HidePlayerStatistics() {
        // change state
        SetStatisticsState(PlayerStatistics.StatisticsState.SS_DISPLAY_IDLE);
    }

    #region brain_development

    /// <summary>
    /// Recomputes and stores the DAILY statistics, then reads them back for a new graph, so
    /// SetStatisticScores must run before the GetGameStats* calls.
    /// </summary>
    private void GetBrainDevelopment() {
        // Capacity averages are stored first; development scores use DAILY, which is also what the
        // daily-test state would choose.
        SetStatisticScores("DAILY");

        // set stand tag
        m_GraphPeriod.text = CURRENT_DISPLAYED;

        // A copy of the template line is made so the template itself stays untouched and each
        // graph owns its own line.
        LineRenderer g = (LineRenderer)Instantiate(m_Graph, m_Graph.transform.position, m_Graph.transform.rotation);
        g.transform.parent = m_SectionBrainDevelopment;

        // Index 0 is the top-left and index 1 the bottom-right corner of the plot area.
        Transform[] t = new Transform[2];
        t[0] = m_GraphTopLeftAncor;
        t[1] = m_GraphBottomRightAncor;

        // Three series: all-time intervals, four weekly averages and seven daily values, as
        // produced by SetDevelopmentScores.
        int[] iAlltimeData = m_ProfileHandler.GetGameStatsAlltime("DAILY");
        int[] iRecentData = m_ProfileHandler.GetGameStatsLast4Weeks("DAILY");
        int[] iCurrentData = m_ProfileHandler.GetGameStatsLast7Days("DAILY");

        // clean up old names if any
        m_BuddyName_Development.text = "";

        if(g == null) {
            Debug.LogError("linerenderer is null");
            return;
        }

        // The profile creation date is passed along with the three series.
        m_Graphs[0] = new StatisticsGraph(g, m_GraphTexture[0], t, iCurrentData, iRecentData, iAlltimeData, m_GraphDot, true,
            m_GraphLabelAncors, m_GraphYLabel, m_GraphXLabelLeft, m_GraphXLabelRight,m_GraphYLabelDotTexture, m_ProfileHandler.GetUserData("create_date"));

        m_Graphs[0].ShowCurrentGraph();
    }

    /// <summary>
    /// Builds the comparison graph in slot 1, first destroying any previous comparison line so only
    /// one buddy graph exists at a time.
    /// </summary>
    private void SetBuddyDevelopmentData(string strBuddyName, string strOriginalPlayer) {
        // destroy old compare graph
        if (m_Graphs[1] != null) {
            m_Graphs[1].CleanUp();

            if (m_Graphs[1].m_GraphLine != null)
                Destroy(m_Graphs[1].m_GraphLine.gameObject);
        }

        // Instantiated before the data is read, matching GetBrainDevelopment.
        LineRenderer g = (LineRenderer)Instantiate(m_Graph, m_Graph.transform.position, m_Graph.transform.rotation);
        g.transform.parent = m_SectionBrainDevelopment;

        Transform[] t = new Transform[2];
        t[0] = m_GraphTopLeftAncor;
        t[1] = m_GraphBottomRightAncor;

        int[] iAlltimeData = null;
        int[] iRecentData = null;
        int[] iCurrentData = null;

        // Remote buddies are read from the buddy store; a local profile is read by making it
        // active for the three calls and then restoring the original profile, so later reads again
        // target the player.
        if (!m_ControlScript.m_CardSliderScript.IsLocalProfile()) {
            // access buddy database
            iAlltimeData = m_ProfileHandler.GetBuddyGameStatsAlltime("DAILY");
            iRecentData = m_ProfileHandler.GetBuddyGameStatsLast4Weeks("DAILY");
            iCurrentData = m_ProfileHandler.GetBuddyGameStatsLast7Days("DAILY");
        } else {
            // access own database
            m_ProfileHandler.SetActiveProfile(strBuddyName);
            Debug.Log("set active profile to: " + strBuddyName);
            iAlltimeData = m_ProfileHandler.GetGameStatsAlltime("DAILY");
            iRecentData = m_ProfileHandler.GetGameStatsLast4Weeks("DAILY");
            iCurrentData = m_ProfileHandler.GetGameStatsLast7Days("DAILY");
            
            // get back to original profile
            m_ProfileHandler.SetActiveProfile(strOriginalPlayer);
        }

        if(g == null) {
            Debug.LogError("linerenderer is null");
            return;
        }

        // The create date is read after the original profile is active again, so it is the active
        // profile's date.
        m_Graphs[1] = new StatisticsGraph(g, m_GraphTexture[1], t, iCurrentData, iRecentData, iAlltimeData, m_GraphDot, true,
            m_GraphLabelAncors, m_GraphYLabel, m_GraphXLabelLeft, m_GraphXLabelRight, m_GraphYLabelDotTexture, m_ProfileHandler.GetUserData("create_date"));

        m_Graphs[1].ShowCurrentGraph();
    }

    /// <summary>
    /// Redraws each existing graph slot for the week period; the two methods below do the same for
    /// month and all-time.
    /// </summary>
    private void ShowCurrentGraphs() {
        for(int i=0; i< m_Graphs.Length;i++) {
            if (m_Graphs[i] != null)
                m_Graphs[i].ShowCurrentGraph();
        }
    }
    private void ShowRecentGraphs() {
        for (int i = 0; i < m_Graphs.Length; i++) {
            if (m_Graphs[i] != null)
                m_Graphs[i].ShowRecentGraph();
        }
    }
    private void ShowAlltimeGraphs() {
        for (int i = 0; i < m_Graphs.Length; i++) {
            if (m_Graphs[i] != null)
                m_Graphs[i].ShowAlltimeGraph();
        }
    }

    /// <summary>
    /// Clears drawn content of both graph slots while keeping the objects for a redraw.
    /// </summary>
    private void CleanUpGraphs() {
        for (int i = 0; i < m_Graphs.Length; i++) {
            if (m_Graphs[i] != null)
                m_Graphs[i].CleanUp();
        }
    }
    /// <summary>
    /// Destroys the line and every generated segment, dot and label of each graph, then nulls the
    /// slot. A slot whose line is already null keeps its object.
    /// </summary>
    private void DestroyDevelopmentGraphs() {
        for (int i = 0; i < m_Graphs.Length; i++) {
            if (m_Graphs[i] != null) {
                if (m_Graphs[i] != null) {
                    if (m_Graphs[i].m_GraphLine != null) {
                        Destroy(m_Graphs[i].m_GraphLine.gameObject);

                        for (int y = 0; y < m_Graphs[i].m_GraphList.Count; y++) {
                            if (m_Graphs[i].m_GraphList != null) {
                                Destroy(m_Graphs[i].m_GraphList[y].gameObject);
                            }
                        }

                        for (int y = 0; y < m_Graphs[i].m_GraphDotList.Count; y++) {
                            if (m_Graphs[i].m_GraphDotList != null) {
                                Destroy(m_Graphs[i].m_GraphDotList[y].gameObject);
                            }
                        }

                        for (int y = 0; y < m_Graphs[i].m_YLabelList.Count; y++) {
                            if (m_Graphs[i].m_YLabelList != null) {
                                Destroy(m_Graphs[i].m_YLabelList[y].gameObject);
                            }
                        }

                        for (int y = 0; y < m_Graphs[i].m_GraphLabelDotList.Count; y++) {
                            if (m_Graphs[i].m_GraphLabelDotList != null) {
                                Destroy(m_Graphs[i].m_GraphLabelDotList[y].gameObject);
                            }
                        }

                        m_Graphs[i] = null;
                    }
                }
            }
        }
    }
    #endregion

    #region brain_capacity

    /// <summary>
    /// The period resets to current so a buddy diagram added later also starts on current.
    /// </summary>
    private void GetBrainCapacity() {
        m_eTimeDiagramState = TimeDiagramState.TL_DISPLAY_CURRENT;

        // Create capacity diagram
        Transform t = (Transform)Instantiate(m_DiagramPlane, m_DiagramAncors[8].position, m_DiagramPlane.rotation);
        // Parented to m_Root so it sits in the same transform hierarchy as the rest of the window.
        t.parent = m_Root;

        int[] iAlltimeData = m_ProfileHandler.GetCapacityStatsAlltime();
        int[] iCurrentData = m_ProfileHandler.GetCapacityStatsCurrent();

        // Slot 0 uses the first diagram and dot textures; the buddy uses index 1.
        m_Diagrams[0] = new StatisticsDiagram(t, m_DiagramTexture[0], m_DiagramAncors, iCurrentData, iAlltimeData, m_DiagramDot,
            m_DiagramDotTexture[0], m_DiagramOutline);
        
        // render new
        m_Diagrams[0].ShowCurrentDiagram();

        // clean up old names if any
        m_BuddyName_Capacity.text = "";
    }

    /// <summary>
    /// Switches the header caption and redraws every existing diagram for the current values;
    /// ShowAlltimeCapacities does the same with the best values.
    /// </summary>
    private void ShowCurrentCapacities() {
        m_CapacityHeader.text = HelperFunctions.GetLocalization().GetLocalized("score_selection_current", "");
        for (int i=0;i<m_Diagrams.Length;i++) {
            if (m_Diagrams[i] != null) {
                m_Diagrams[i].ShowCurrentDiagram();
            }
        }
    }

    private void ShowAlltimeCapacities() {
        m_CapacityHeader.text = HelperFunctions.GetLocalization().GetLocalized("score_selection_best", "");
        for (int i = 0; i < m_Diagrams.Length; i++) {
            if (m_Diagrams[i] != null) {
                m_Diagrams[i].ShowAlltimeDiagram();
            }
        }
    }

    /// <summary>
    /// Clears drawn content of both diagrams while keeping them in their slots.
    /// </summary>
    private void CleanUpCapacity() {
        for (int i = 0; i < m_Diagrams.Length; i++) {
            if (m_Diagrams[i] != null) {
                m_Diagrams[i].CleanUp();
            }
        }
    }

    /// <summary>
    /// Destroys each diagram mesh and its outline objects, then nulls the slot; a slot whose mesh
    /// is null keeps its object.
    /// </summary>
    private void DestroyCapacityDiagrams() {
        for (int i = 0; i < m_Diagrams.Length; i++) {
            if (m_Diagrams[i] != null) {
                if (m_Diagrams[i].m_DiagramMesh != null) {
                    // destory diagram
                    Destroy(m_Diagrams[i].m_DiagramMesh.gameObject);

                    // destory outlines
                    for (int y = 0; y < m_Diagrams[i].m_OutlineList.Count; y++) {
                        if (m_Diagrams[i].m_OutlineList[y] != null) {
                            Destroy(m_Diagrams[i].m_OutlineList[y].gameObject);
                        }
                    }

                    m_Diagrams[i] = null;
                }
            }
        }
    }

    /// <summary>
    /// Builds the comparison diagram in slot 1 after destroying the previous one, reading either
    /// remote buddy data or a local profile that is made active only for the two reads.
    /// </summary>
    private void SetBuddyCapacityData(string strBuddyName, string strOriginalPlayer) {
        // destroy old compare diagram
        if (m_Diagrams[1] != null) {
            m_Diagrams[1].CleanUp();

            if (m_Diagrams[1].m_DiagramMesh != null)
                Destroy(m_Diagrams[1].m_DiagramMesh.gameObject);
        }

        int[] iAlltimeData = null;
        int[] iCurrentData = null;

        // Remote buddy data needs the buddy profile selected first; the local branch must switch
        // back to strOriginalPlayer or later reads would target the buddy.
        if (!m_ControlScript.m_CardSliderScript.IsLocalProfile()) {
            m_ProfileHandler.SetActiveBuddyProfile(strBuddyName);

            // access buddy database
            iAlltimeData = m_ProfileHandler.GetBuddyCapacityStatsAlltime();
            iCurrentData = m_ProfileHandler.GetBuddyCapacityStatsCurrent();
        } else {
            // switch to buddy profile
            m_ProfileHandler.SetActiveProfile(strBuddyName);

            iAlltimeData = m_ProfileHandler.GetCapacityStatsAlltime();
            iCurrentData = m_ProfileHandler.GetCapacityStatsCurrent();

            // switch out of buddy profile
            m_ProfileHandler.SetActiveProfile(strOriginalPlayer);
        }

        // Drawn for whichever period m_eTimeDiagramState holds, so it matches the player's
        // diagram.
        Transform t = (Transform)Instantiate(m_DiagramPlane, m_DiagramAncors[8].position, m_DiagramPlane.rotation);
        t.parent = m_Root;
        m_Diagrams[1] = new StatisticsDiagram(t, m_DiagramTexture[1], m_DiagramAncors, iCurrentData, iAlltimeData, m_DiagramDot,
            m_DiagramDotTexture[1], m_DiagramOutline);

        // render new
        if (m_eTimeDiagramState == TimeDiagramState.TL_DISPLAY_CURRENT) {
            m_Diagrams[1].ShowCurrentDiagram();
        } else {
            m_Diagrams[1].ShowAlltimeDiagram();
        }
    }

    #endregion

    #region calender

    const string IDENT = "ident";
    const string ICON_TROPHY = "Icon_Trophy";
    const string MARKER_ONLINE_SPECIAL = "Marker_OnlineSpecial";
    const string MONTH = "Month";

    string m_strCountryIdent;

    /// <summary>
    /// The day boxes positioned by GetCalender and destroyed by ReleaseCalendar. GetCalender fills
    /// six rows of seven, 42 boxes, so it needs that many entries.
    /// </summary>
    private Transform[] CalendarDays;

    /// <summary>
    /// Draws the month starting at m_CalendarDate, which must be the first day of a month. The
    /// method walks the date forward through the month and then steps it back one month, so
    /// m_CalendarDate ends where it started.
    /// </summary>
    private void GetCalender() {
        m_MonthText.text = m_monthName[m_CalendarDate.Month] + "  " + m_CalendarDate.Year.ToString();

        // disable button for start date
        if(m_CalendarDate.Month == 1 && m_CalendarDate.Year == 2009) {
            // The back button is blocked at the earliest month the calendar allows.
            m_CalendarBack.SetBlockTex(true);
        } else {
            m_CalendarBack.SetBlockTex(false);
        }

        // Weekday captions come from keys day_short_01 upward, one per caption label.
        for (int i = 0; i < m_CaldenderDays.Length; i++) {
            m_CaldenderDays[i].text = HelperFunctions.GetLocalization().GetLocalized("day_short_0" + (i + 1).ToString(), "");
        }

        // clear
        for(int i = 0; i < CalendarDays.Length;i++) {
            // Every box is hidden and reset to the default texture, along with its number, trophy,
            // online marker and rank icon, before the new month is drawn.
            CalendarDays[i].renderer.enabled = false;
            CalendarDays[i].renderer.material.mainTexture = m_CalendarBoxTex[0];

            TextMesh tBackground = (TextMesh)CalendarDays[i].GetComponentInChildren(typeof(TextMesh));
            if (tBackground) {
                tBackground.renderer.enabled = false;
            }

            Transform IconBackground = CalendarDays[i].Find("Icon_Trophy");
            if (IconBackground) {
                IconBackground.renderer.enabled = false;
            }

            Transform IconBackground2 = CalendarDays[i].Find("Marker_OnlineSpecial");
            if (IconBackground2) {
                IconBackground2.renderer.enabled = false;
            }

            Transform RankImage = CalendarDays[i].Find("Icon_Rank");
            if(RankImage) {
                RankImage.renderer.enabled = false;
            }
        }

        // iDays is the current row and iCalenderPos the next free box.
        int iDays = 0;
        int iCalenderPos = 0;

        // DayOfWeek gives Sunday as 0; mapping it to 7 turns the weekday into a Monday-first
        // column number from 1 to 7.
        int offset = (int)m_CalendarDate.DayOfWeek;
        
        // sunday has index 0 -> its at the last position
        if (offset == 0)
            offset = 7;

        // Counts the leading boxes from -1, so day d of the month sits at box d + iActiveDays. For
        // a month starting on Wednesday (offset 3), two leading boxes make iActiveDays 1, and day
        // 1 lands in box 2.
        int iActiveDays = -1;

        // get last days
        if (offset != 1) {
            // Fills columns 1 to offset-1 of the first row with filler boxes for days before the
            // month starts.
            for (int i = 1; i < offset; i++) {
                float x = m_CalendarAnchorX[i].position.x;
                float day = m_CalendarAnchorY[iDays].position.y;

                if (i == 7) {
                    x = m_CalendarAnchorX[0].position.x;
                }
                CalendarDays[iCalenderPos].position = new Vector3(x, day, -5);

                CalendarDays[iCalenderPos].renderer.enabled = true;
                CalendarDays[iCalenderPos].renderer.material.mainTexture = m_CalendarBoxTex[2];
                iCalenderPos++;
                iActiveDays++;
            }
        }

        // Walks the actual days, placing each box in its weekday column; anchor index 0 is the
        // Sunday column.
        int iCountDays = DateTime.DaysInMonth(m_CalendarDate.Year, m_CalendarDate.Month);
        
        // get first days
        for (int i = 1; i <= iCountDays; i++) {
            // The column comes from the date's own weekday because m_CalendarDate advances one day
            // per box.
            float x = m_CalendarAnchorX[(int)m_CalendarDate.DayOfWeek].position.x;
            float day = m_CalendarAnchorY[iDays].position.y;
            // position
            CalendarDays[iCalenderPos].position = new Vector3(x,day,-5);

            //visible
            CalendarDays[iCalenderPos].renderer.enabled = true;

            TextMesh t = (TextMesh)CalendarDays[iCalenderPos].GetComponentInChildren(typeof(TextMesh));
            if (t) {
                t.renderer.enabled = true;
                t.text = i.ToString();
            }
            
            // change line
            if (m_CalendarDate.DayOfWeek == 0) {
                // A row ends after each Sunday, so the next day starts a new row.
                iDays++;
            }

            // next day
            m_CalendarDate = m_CalendarDate.AddDays(1);
            iCalenderPos++;
        }

        // get last day - know last awailable position
        int iDayLast = (int)m_CalendarDate.DayOfWeek;

        // sunday is 0
        if (iDayLast == 0)
            iDayLast = 7;

        // fill the rest of the month
        for (; iDays < 6; iDays++) {
            // Fills from the first free column to Sunday, then whole rows until six are done, so
            // exactly 42 boxes are placed for every month.
            for (int i = iDayLast; i <= 7; i++) {
                float x;
                if (i != 7) {
                    x = m_CalendarAnchorX[i].position.x;
                } else {
                    x = m_CalendarAnchorX[0].position.x;
                }

                CalendarDays[iCalenderPos].position = new Vector3(x,
                                    m_CalendarAnchorY[iDays].position.y, -5);

                CalendarDays[iCalenderPos].renderer.enabled = true;
                CalendarDays[iCalenderPos].renderer.material.mainTexture = m_CalendarBoxTex[2];

                iCalenderPos++;
            }

            // After the partial row, later rows start at column 1.
            iDayLast = 1;
        }

        // back to the displayed month
        m_CalendarDate = m_CalendarDate.AddMonths(-1);

        // determine rank scores for every day
        ScoreData[] scores = m_ProfileHandler.GetDailyScores();
        int iMaxRank = 0;
        // iMaxRank grows across the whole traversal, including scores from other months, so a rank
        // icon appears only on a day whose rank exceeds every entry visited before it.
        for (int i = scores.Length - 1; i >= 0; i--) {
            int iDay = scores[i].datum.Day;

            // check if score is from this month
            if (scores[i].datum.Year == m_CalendarDate.Year &&
                scores[i].datum.Month == m_CalendarDate.Month) {
                // mark days as active
                CalendarDays[iDay + iActiveDays].renderer.material.mainTexture = m_CalendarBoxTex[1];
            }

            // check for rank of day: x/min for Rank = rank
            int iRank = m_ProfileHandler.GetRankByScore(scores[i].score);

            // only display ranks only if the rank is higher then all days before
            if (iRank > iMaxRank) {
                iMaxRank = iRank;
                if (scores[i].datum.Year == m_CalendarDate.Year &&
                scores[i].datum.Month == m_CalendarDate.Month) {
                    Transform r = CalendarDays[iDay + iActiveDays].Find("Icon_Rank");
                    if (r) {
                        r.renderer.enabled = true;
                        r.renderer.material.mainTexture = m_ProfileHandler.GetPlayerRankIconByRank(iMaxRank);
                    }
                }
            }
        }

        // determine trophy days
        for (int i = 1; i <= 3; i++) {
            // Trophy levels 1 to 3 use textures 0 to 2 of m_TrophyTexArray.
            DateTime[] dates = null;
            dates = m_ProfileHandler.GetTrophyDates(i);

            foreach (DateTime d in dates) {
                if (d.Year == m_CalendarDate.Year && d.Month == m_CalendarDate.Month) {
                    int iDay = d.Day;
                    Transform t = CalendarDays[iDay + iActiveDays].Find("Icon_Trophy");
                    if (t) {
                        t.renderer.enabled = true;
                        t.renderer.material.mainTexture = m_TrophyTexArray[i - 1];
                    }
                }
            }
        }

        // determine online dates
        int iActDay = -1;
        // Online challenge dates are read as day, month and year entries numbered from 0 until a
        // day entry comes back empty; each one in this month gets a marker.
        int iDay1 = 0, iMonth = 0, iYear = 0;
        string strDay = "";
        do {
            iActDay++;

            // An empty day entry ends the loop before the month and year are converted.
            strDay = m_ProfileHandler.loadOnlineChallengeData("date_day_" + iActDay.ToString());
            if (strDay.Equals("")) {
                break;
            }

            iDay1 = System.Convert.ToInt32(strDay);
            strDay = m_ProfileHandler.loadOnlineChallengeData("date_month_" + iActDay.ToString());
            iMonth = System.Convert.ToInt32(strDay);
            strDay = m_ProfileHandler.loadOnlineChallengeData("date_year_" + iActDay.ToString());
            iYear = System.Convert.ToInt32(strDay);

            if (iYear == m_CalendarDate.Year && iMonth == m_CalendarDate.Month) {
                int iDay = iDay1;
                
                Transform t = CalendarDays[iDay + iActiveDays].Find("Marker_OnlineSpecial");

                if (t) {
                    t.renderer.enabled = true;
                    t.renderer.material.mainTexture = m_SocialTexArray[0];
                }
            }
        } while (strDay != "");
        
    }

    /// <summary>
    /// Destroys every day box when the calendar section is left.
    /// </summary>
    private void ReleaseCalendar() {
        for (int i = 0; i < CalendarDays.Length; i++) {
            Destroy(CalendarDays[i].gameObject);
        }
    }

    public Transform m_DayEntry;
    public ButtonScript m_CalendarBack;
    public ButtonScript m_CalendarForward;
    /// <summary>
    /// X anchors need seven entries, index 0 for Sunday and 1 to 6 for Monday to Saturday; Y
    /// anchors need six, one per row.
    /// </summary>
    public Transform[] m_CalendarAnchorX;
    public Transform[] m_CalendarAnchorY;
    /// <summary>
    /// Index 0 is the empty box, 1 a day with a score and 2 a filler day outside the month.
    /// </summary>
    public Texture[] m_CalendarBoxTex;
    public Texture[] m_TrophyTexArray;
    public Texture[] m_SocialTexArray;
    public TextMesh m_MonthText;

    /// <summary>
    /// Always the first day of the displayed month between calls to GetCalender.
    /// </summary>
    private DateTime m_CalendarDate;

    /// <summary>
    /// Names are stored at indices 1 to 12 so DateTime.Month indexes them directly; index 0 stays
    /// unset.
    /// </summary>
    private void LoadLocaStringsCalendar() {
        for (int i = 1; i <= 12; i++) {
            m_monthName[i] = HelperFunctions.GetLocalization().GetLocalized("Month" + i.ToString(), "");
        }
    }

    #endregion

    #region player_data

    /// <summary>
    /// Localization keys for the three privacy levels, loaded in the order 0 open, 1 public, 2
    /// private.
    /// </summary>
    const string OPEN = "open";
    const string PUBLIC = "public";
    const string PRIVATE = "private";

    const string PRIVACY = "privacy";

    /// <summary>
    /// Identifier of player-data buttons; their parameter is either STATUS or one of the field keys
    /// below.
    /// </summary>
    const string PLAYER_DATA_FLAG = "playerData";
    const string STATUS = "status";
    const string MESH_FILTER = "MeshFilter";
    const string NAME = "name";
    const string COUNTRY = "country";
    const string COLOR = "color";
    const string CITY = "city";
    const string HOBBY = "hobby";
    const string FOOD = "food";
    const string GENDER = "gender";
    const string BIRTHDATE = "birthdate";
    const string CREATIONDATE = "create_date";
    const string LAST4WEEKS = "last 4 Weeks";
    const string LASTWEEK = "last 7 days";
    const string CREATION_DATE = "create_date";

    /// <summary>
    /// Refreshes every player-data field from the profile and clears any active text edit.
    /// </summary>
    private void GetPlayerData() {
        m_SelectedText = null;

        // Decrementing before ChangePrivacyStatus, which increments, shows the stored level
        // itself: a stored 2 becomes 1 and then 2 again, and a stored 0 becomes -1 and then 0.
        m_iPrivacyStatus = System.Convert.ToInt32(m_ProfileHandler.GetUserData(PRIVACY));
        m_iPrivacyStatus--;
        ChangePrivacyStatus();

        // Each field follows the same pattern: if its question was never asked, the button is
        // blocked, the label gets the disabled color and the icon drops to 25% alpha; otherwise
        // the icon is fully opaque.
        string strText = m_ProfileHandler.GetUserData(COUNTRY);
        Color c;

        // disable button for country
        if(!m_ProfileHandler.WasPlayerDataQuestionAsked(COUNTRY)) {
            m_Country.SetBlockTex(true);

            // set country text to inactive color
            m_TextCountry.renderer.material.color = m_DisabledColor;

            c = m_CountryIcon.renderer.material.color;
            c.a = 0.25f;
            m_CountryIcon.renderer.material.color = c;
        } else {
            m_Country.SetBlockTex(false);

            c = m_CountryIcon.renderer.material.color;
            c.a = 1f;
            m_CountryIcon.renderer.material.color = c;
        }
        // Country names longer than 13 characters are cut to 13 and get "..." appended, so a
        // 20-character name shows as 16 characters.
        if (strText.Length > 13) {
            strText = strText.Substring(0, 13);
            strText += "...";
        }
        m_CountryTextMesh.text = strText;
        m_TextCountry.text = HelperFunctions.GetLocalization().GetLocalized("profile_card_entry_country", "");

        strText = m_ProfileHandler.GetUserData("city");

        // disable button for city
        if (!m_ProfileHandler.WasPlayerDataQuestionAsked(CITY)) {
            m_City.SetBlockTex(true);

            m_TextCity.renderer.material.color = m_DisabledColor;

            c = m_CityIcon.renderer.material.color;
            c.a = 0.25f;
            m_CityIcon.renderer.material.color = c;
        } else {
            c = m_CityIcon.renderer.material.color;
            c.a = 1f;
            m_CityIcon.renderer.material.color = c;
        }
        m_TextCity.text = HelperFunctions.GetLocalization().GetLocalized("profile_card_entry_city", "");
        // City, hobby and food are shown as button text so they can be edited; country and color
        // are plain labels.
        m_City.SetButtonText(strText);

        strText = m_ProfileHandler.GetUserData("color");

        if (!m_ProfileHandler.WasPlayerDataQuestionAsked(COLOR)) {
            m_Color.SetBlockTex(true);

            // set color text to inactive color
            m_TextColor.renderer.material.color = m_DisabledColor;

            c = m_ColorIcon.renderer.material.color;
            c.a = 0.25f;
            m_ColorIcon.renderer.material.color = c;
        } else {
            m_Color.SetBlockTex(false);

            c = m_ColorIcon.renderer.material.color;
            c.a = 1f;
            m_ColorIcon.renderer.material.color = c;
        }
        m_TextColor.text = HelperFunctions.GetLocalization().GetLocalized("profile_card_entry_colour_long", "");
        m_ColorTextMesh.text = strText;

        strText = m_ProfileHandler.GetUserData("hobby");

        // disable button for hobby
        if (!m_ProfileHandler.WasPlayerDataQuestionAsked(HOBBY)) {
            m_Hobby.SetBlockTex(true);

            // set hobby text to inactive color
            m_TextHobby.renderer.material.color = m_DisabledColor;

            c = m_HobbyIcon.renderer.material.color;
            c.a = 0.25f;
            m_HobbyIcon.renderer.material.color = c;
        } else {
            c = m_HobbyIcon.renderer.material.color;
            c.a = 1f;
            m_HobbyIcon.renderer.material.color = c;
        }
        m_TextHobby.text = HelperFunctions.GetLocalization().GetLocalized("profile_card_entry_hobby_long", "");
        m_Hobby.SetButtonText(strText);

        strText = m_ProfileHandler.GetUserData("food");
        
        if (!m_ProfileHandler.WasPlayerDataQuestionAsked(FOOD)) {
            m_Food.SetBlockTex(true);

            m_TextFood.renderer.material.color = m_DisabledColor;

            c = m_FoodIcon.renderer.material.color;
            c.a = 0.25f;
            m_FoodIcon.renderer.material.color = c;
        } else {
            c = m_FoodIcon.renderer.material.color;
            c.a = 1f;
            m_FoodIcon.renderer.material.color = c;
        }
        m_TextFood.text = HelperFunctions.GetLocalization().GetLocalized("profile_card_entry_food_long", "");
        m_Food.SetButtonText(strText);

        m_TextBDay.text = HelperFunctions.GetLocalization().GetLocalized("profile_card_entry_birthdate", "");
        m_TextAge.text = HelperFunctions.GetLocalization().GetLocalized("profile_card_entry_age", "");
        m_TextGender.text = HelperFunctions.GetLocalization().GetLocalized("profile_card_entry_gender", "");
        m_TextPlayerData.text = HelperFunctions.GetLocalization().GetLocalized("privacy_setting_header_name", "");

        m_Gender.text = m_ProfileHandler.GetUserData(GENDER);

        // The birthdate is parsed with the en-AU culture, so stored text is read in that culture's
        // day-before-month order regardless of the device setting.
        System.Globalization.CultureInfo cInfo = new System.Globalization.CultureInfo("en-AU");

        DateTime d = System.DateTime.Parse(m_ProfileHandler.GetUserData(BIRTHDATE), cInfo);
        // Shows a two-digit day, the first three letters of the localized month name and a
        // four-digit year, which needs month names of at least three characters.
        m_BirthDate.text = d.Day.ToString("00") + " " + m_monthName[d.Month].Substring(0, 3) + ". " + d.Year.ToString("0000");

        // Age is the year difference minus one if this year's birthday has not come yet. With
        // birth month 6 day 20 and today month 6 day 10, the difference is reduced by one.
        int iAge = DateTime.Now.Year;
        iAge -= d.Year;

        if (DateTime.Now.Month < d.Month) {
            iAge--;
        } else if (DateTime.Now.Month == d.Month) {
            if (DateTime.Now.Day < d.Day)
                iAge--;

        }
        m_Age.text = iAge.ToString();

        // put in trophy amount
        m_PlayerTrophyCount.text = m_ProfileHandler.GetTrophyCount().ToString();

    }

    #endregion

    #region player_data_me

    /// <summary>
    /// Advances the privacy level 0 to 1 to 2 and back to 0, then updates the window background,
    /// button textures and caption to match.
    /// </summary>
    void ChangePrivacyStatus() {
        m_iPrivacyStatus++;
        if (m_iPrivacyStatus > 2) {
            m_iPrivacyStatus = 0;
        }

        // At level 1 the button uses textures 3 (pressed), 4 (hover) and 5 (inactive).
        m_PlayerDataBG.renderer.material.mainTexture = m_WindowBG[m_iPrivacyStatus];


        // Background
        m_ChangeVisibleState.m_TexInactiv = m_ButtonTex[(m_iPrivacyStatus*3)+2];
        // OnMouseEnter is called so the button redraws with the new textures at once.
        m_ChangeVisibleState.m_TexHover = m_ButtonTex[(m_iPrivacyStatus*3) + 1];
        m_ChangeVisibleState.m_TexPressed = m_ButtonTex[(m_iPrivacyStatus*3)];
        m_ChangeVisibleState.OnMouseEnter();

        // Text
        m_PlayerDataVisibleStatus.text = m_strPlayerDataStatus[m_iPrivacyStatus];
    }

    /// <summary>
    /// Strips the cursor from the field being edited, then saves city, hobby, food and the privacy
    /// level; country and color are not written here.
    /// </summary>
    public void SetPlayerDataToProfile() {
        if (m_SelectedText != null) {
            string strText = m_SelectedText.GetButtonText();
            if (strText.Length > 0 && strText[strText.Length - 1] == '_') {
                m_SelectedText.SetButtonText(strText.Remove(strText.Length - 1));
            }
        }

        // Button text is saved as displayed, so any cursor must be removed first.
        m_ProfileHandler.SetUserData(CITY, m_City.GetButtonText());
        m_ProfileHandler.SetUserData(HOBBY, m_Hobby.GetButtonText());
        m_ProfileHandler.SetUserData(FOOD, m_Food.GetButtonText());
        m_ProfileHandler.SetUserData(PRIVACY, (m_iPrivacyStatus).ToString());
    }

    /// <summary>
    /// Index order must match m_WindowBG and the privacy level values.
    /// </summary>
    private void LoadLocaStringsPlayerData() {
        m_strPlayerDataStatus[0] = HelperFunctions.GetLocalization().GetLocalized(OPEN, "");
        m_strPlayerDataStatus[1] = HelperFunctions.GetLocalization().GetLocalized(PUBLIC, "");
        m_strPlayerDataStatus[2] = HelperFunctions.GetLocalization().GetLocalized(PRIVATE, "");
    }
    /// <summary>
    /// Ends editing of the previous field by removing its cursor, then selects the field named by
    /// strParam and appends a cursor to it. An unmatched parameter leaves m_SelectedText unchanged.
    /// </summary>
    private void PlayerDataButtonPressed(string strParam) {
        if (m_SelectedText != null) {
            string strText = m_SelectedText.GetButtonText();
            if (strText.Length > 0 && strText[strText.Length - 1] == '_') {
                m_SelectedText.SetButtonText(strText.Remove(strText.Length - 1));
            }
        }

        if (strParam.Equals(HOBBY)) {
            m_SelectedText = m_Hobby;
        } else if (strParam.Equals(COUNTRY)) {
            m_SelectedText = m_Country;
        } else if (strParam.Equals(FOOD)) {
            m_SelectedText = m_Food;
        } else if (strParam.Equals(CITY)) {
            m_SelectedText = m_City;
        } else if (strParam.Equals(COLOR)) {
            m_SelectedText = m_Color;
        }

        // The appended underscore marks the field as active; OnGUI and SetPlayerDataToProfile both
        // expect it at the end.
        m_SelectedText.SetButtonText(m_SelectedText.GetButtonText() + "_");
    }

    #endregion

    /*---------------- HELPERFUNCTIONS - Name: PlayerStatistics --------------*/

    private void SetHeaderData() {
        // The header shows the first entry of the daily highscores, the login name and the rank
        // and player icons, copied to each section's header labels.
        m_BrainCapacy.text = m_ProfileHandler.GetDailyHighscore(0).score.ToString();

        string strName = "";
        string strPassword = "";
        m_ProfileHandler.GetServerLoginData(ref strName, ref strPassword);

        m_PlayerName.text = strName;
        m_CalendarPlayerName.text = strName;

        m_CalendarPlayerScore.text = m_ProfileHandler.GetDailyHighscore(0).score.ToString();

        Texture t = m_ProfileHandler.GetPlayerRankIcon();
        m_PlayerRankIcon.renderer.material.mainTexture = t;
        m_PlayerRankIcon_PlayerData.renderer.material.mainTexture = t;
        m_PlayerIcon_PlayerData.renderer.material.mainTexture = m_ProfileHandler.GetPlayerIcon();

        string strRank = m_ProfileHandler.GetPlayerRankName();

        m_PlayerRankName.text = strRank;
        m_PlayerRankName_PlayerData.text = strRank;

        m_PlayerIcon.renderer.material.mainTexture = m_ProfileHandler.GetPlayerIcon();

        // headers
        m_CalendarText.text = HelperFunctions.GetLocalization().GetLocalized("pss_calendar", "");
        m_PlayerDataText.text = HelperFunctions.GetLocalization().GetLocalized(PLAYER_DATA, "");
        m_BrainCapacityText.text = HelperFunctions.GetLocalization().GetLocalized(BRAIN_CAPACITY, "");
        m_BrainDevelopmentText.text = HelperFunctions.GetLocalization().GetLocalized(BRAIN_DEVELOP, "");
    }

    /// <summary>
    /// Set by COMPAREBUTTON: true when the compare started from the capacity section.
    /// </summary>
    bool m_bCapacityCompare;

    /// <summary>
    /// Returns "DAILY_CAP" for a capacity compare and "DAILY" otherwise.
    /// </summary>
    public override void GetCompareGameIdent(ref string strIdent) {
        string strAdd = "";
        if (m_bCapacityCompare) {
            strAdd += "_CAP";
        }
        strIdent = "DAILY" + strAdd;
    }

    /*----------- Scores ---------*/

    public void SetStatisticScores(string strIdent) {
        // calculate average capea scores
        SetCapacityScores();

        // calculation daily score sis differnt, because of 7 day cycle
        if (m_ControlScript.GetState() == WS_STATE.WS_DAILY_TEST) {
            // always calulate with the DAILY games
            SetDevelopmentScores("DAILY");
        } else {
            // calculate graph for the catgory the game belongs to
            SetDevelopmentScores(strIdent);
        }
    }

    /// <summary>
    /// Builds the three development series for one game identifier, logs them and stores them
    /// through SetGameStats in the order all-time, weekly, daily.
    /// </summary>
    private void SetDevelopmentScores(string strGameIdent) {
        logStats.Note("set development scores for: " + strGameIdent);
        // The preallocated arrays are replaced by the calculated ones; the returned sizes are 7, 4
        // and ALLTIME_DOTS.
        int[] iDayScore = new int[7];
        iDayScore = CalculateCurrentScores(strGameIdent);
        logStats.Note("--------- CURRENT --------");
        int[] iWeekScore = new int[4];
        iWeekScore = CalculateRecentScores(strGameIdent);
        logStats.Note("--------- RECENT --------");
        int[] iOverallScore = new int[ALLTIME_DOTS];
        iOverallScore = CalculateAlltimeScores(strGameIdent);
        logStats.Note("--------- ALLTIME --------");

        for (int i = 0; i < iDayScore.Length; i++) {
            logStats.Note("Current Score: " + i + " score: " + iDayScore[i]);
        }
        for (int i = 0; i < iWeekScore.Length; i++) {
            logStats.Note("Recent Score: " + i + " score: " + iWeekScore[i]);
        }
        for (int i = 0; i < iOverallScore.Length; i++) {
            logStats.Note("Alltime Score: " + i + " score: " + iOverallScore[i]);
        }

        m_ControlScript.m_ProfileHandler.SetGameStats(strGameIdent, iOverallScore, iWeekScore, iDayScore);
    }

    /// <summary>
    /// Returns seven slots where index j holds the score for j days ago, or -1 when there is none.
    /// </summary>
    private int[] CalculateCurrentScores(string strGameIdent) {
        logStats.Note("Calculate current scores start for game : " + strGameIdent);
        // Slots start at -1 so days without a score stay marked empty.
        int[] iCurrentScores = new int[7];

        for (int i = 0; i < iCurrentScores.Length; i++) {
            iCurrentScores[i] = -1;
        }

        // Only scores from the last seven days, counted from the current time, pass
        // FillScoreArray.
        DateTime lastDate = DateTime.Now.AddDays(-7);

        // get scores for game
        ScoreData[] scoresRAW = null;
        // DAILY reads the daily score list; any other identifier reads that game's scores.
        if (strGameIdent.Equals("DAILY")) {
            scoresRAW = m_ControlScript.m_ProfileHandler.GetDailyScores();
        } else {
            scoresRAW = m_ControlScript.m_ProfileHandler.GetScores(strGameIdent);
        }

        // arrange score array by daily highscore
        List<ScoreData> scores = FillScoreArray(lastDate, scoresRAW);

        for (int y = 0; y < scores.Count; y++) {
            logStats.Note("game: " + strGameIdent + " highscore cnt: " + scores.Count + " i: " + y + " score: " + scores[y].score + " date: " + scores[y].datum);
        }

        // A score is matched only by day of month, which is unique inside the seven-day window.
        // The last matching entry in list order wins, and a slot stays -1 while no entry matched.
        for (int j = 0; j < 7; j++) {
            bool bHit = false;
            // iterate through all scores
            for (int i = 0; i < scores.Count; i++) {
                // search for a score from today -1 - 7
                if (scores[i].datum.Day == (System.DateTime.Now.AddDays(-j).Day)) {
                    bHit = true;

                    iCurrentScores[j] = scores[i].score;
                    logStats.Note("current - score: " + iCurrentScores[j] + " date: " + scores[i].datum + " at j : " + j);
                }

                if (!bHit) {
                    logStats.Note("no score for : " + j + " : " + DateTime.Now.AddDays(-j));
                    iCurrentScores[j] = -1;
                }
            }
        }

        // check, if no score matches current date
        bool bScoreFound = false;
        for (int i = 0; i < iCurrentScores.Length; i++) {
            if (iCurrentScores[i] >= 0) {
                bScoreFound = true;
            }
        }

        // If all seven slots are empty but any score exists, the last raw score goes into the
        // oldest slot so the graph still has a point.
        if (!bScoreFound && scoresRAW.Length > 0) {
            iCurrentScores[iCurrentScores.Length - 1] = scoresRAW[scoresRAW.Length - 1].score;
        }

        return iCurrentScores;
    }

    /// <summary>
    /// Returns four weekly averages, index 0 being the most recent seven days, with -1 for a week
    /// without scores.
    /// </summary>
    private int[] CalculateRecentScores(string strGameIdent) {
        int[] iRecentScore = new int[4];

        DateTime lastDate = DateTime.Now.AddDays(-28);

        // get scores for game
        ScoreData[] scoresRAW = null;
        if (strGameIdent.Equals("DAILY")) {
            logStats.Note("Get DailyScores");
            scoresRAW = m_ControlScript.m_ProfileHandler.GetDailyScores();
        } else {
            logStats.Note("get scores for game: " + strGameIdent);
            scoresRAW = m_ControlScript.m_ProfileHandler.GetScores(strGameIdent);
        }

        // arrange score array by daily highscore
        List<ScoreData> scores = FillScoreArray(lastDate, scoresRAW);
        List<ScoreData> weekDataScreens;

        for (int i = 0; i < 4; i++) {
            // Week i covers the span after Now minus 7(i+1) days up to and including Now minus 7i
            // days.
            DateTime startWeek = DateTime.Now.AddDays(-7 * i);
            DateTime endWeek = DateTime.Now.AddDays(-7 * (i + 1));

            weekDataScreens = new List<ScoreData>();

            // get scores from a specific week
            for (int j = 0; j < scores.Count; j++) {
                if (DateTime.Compare(startWeek, scores[j].datum) >= 0) {
                    if (DateTime.Compare(endWeek, scores[j].datum) < 0) {
                        weekDataScreens.Add(scores[j]);
                    }
                }
            }

            // calculate the average
            if (weekDataScreens.Count > 0) {
                // Integer average: scores 5, 6 and 8 give 19 / 3 = 6.
                ScoreData sTmp = new ScoreData();
                sTmp.score = 0;
                for (int j = 0; j < weekDataScreens.Count; j++) {
                    sTmp.score = sTmp.score + weekDataScreens[j].score;
                }

                sTmp.score = sTmp.score / weekDataScreens.Count;
                iRecentScore[i] = sTmp.score;
            } else {
                // A week without scores stores -1, the empty marker used in all three series.
                ScoreData sTmp;
                sTmp.datum = System.DateTime.Now;
                sTmp.score = -1;
                iRecentScore[i] = sTmp.score;
            }
            weekDataScreens.Clear();
        }

        // check, if no score matches current date
        bool bScoreFound = false;
        for (int i = 0; i < iRecentScore.Length; i++) {
            if (iRecentScore[i] >= 0) {
                bScoreFound = true;
            }
        }

        // Same fallback as the daily series: with no weekly value but some raw score, the last raw
        // score fills the oldest week.
        if (!bScoreFound && scoresRAW.Length > 0) {
            iRecentScore[iRecentScore.Length - 1] = scoresRAW[scoresRAW.Length - 1].score;
        }

        return iRecentScore;
    }

    /// <summary>
    /// Splits the time since profile creation into ALLTIME_DOTS intervals counted back from now and
    /// averages each one, with -1 for an empty interval.
    /// </summary>
    private int[] CalculateAlltimeScores(string strGameIdent) {
        logStats.Note("CalculateAlltimeScores start for game: " + strGameIdent);

        int[] iOverallScore = new int[ALLTIME_DOTS];

        // The creation date is parsed with the device culture, not the en-AU culture used for the
        // birthdate.
        DateTime creationDate = DateTime.Parse(m_ControlScript.m_ProfileHandler.GetUserData(CREATION_DATE));

        // Starting one day before creation keeps scores from the creation day itself.
        DateTime lastDate = creationDate.AddDays(-1);

        // get scores for game
        ScoreData[] scoresRAW = null;
        if (strGameIdent.Equals("DAILY")) {
            scoresRAW = m_ControlScript.m_ProfileHandler.GetDailyScores();
        } else {
            scoresRAW = m_ControlScript.m_ProfileHandler.GetScores(strGameIdent);
        }

        // arrange score array by daily highscore
        List<ScoreData> scores = FillScoreArray(lastDate, scoresRAW);
        logStats.Note("alltime highscorelist size: " + scores.Count);

        // Measured from one day before creation, so a profile created today gives a span of at
        // least one day.
        TimeSpan timeSinceCreation = DateTime.Now.Subtract(lastDate);

        double dStep = 0;

        // The day count is divided as integers before it becomes a double: 95 days gives a step of
        // 9, so ten intervals cover the latest 90 days. Ten days or fewer give one-day intervals.
        if (timeSinceCreation.Days > ALLTIME_DOTS) {
            dStep = timeSinceCreation.Days / ALLTIME_DOTS;
        } else {
            dStep = 1;
        }

        List<ScoreData> interScores;

        for (int i = 0; i < ALLTIME_DOTS; i++) {
            // break datum up into ALLTIME_DOTS parts
            DateTime startInterval = DateTime.Now.AddDays(-dStep * i);
            // Interval i is the span after Now minus step(i+1) days up to and including Now minus
            // step times i days.
            DateTime endInterval = DateTime.Now.AddDays(-dStep * (i + 1));

            logStats.Note("current time step: start: " + startInterval + " end: " + endInterval + " creationdate: " + lastDate);

            interScores = new List<ScoreData>();

            // create list with all scores between day dates
            for (int j = 0; j < scores.Count; j++) {
                // Same half-open interval test as the weekly series: later bound inclusive,
                // earlier bound exclusive.
                if ((DateTime.Compare(startInterval, scores[j].datum) >= 0)
                        && (DateTime.Compare(endInterval, scores[j].datum) < 0)) {
                    logStats.Note("added : " + scores[j].datum + " score: " + scores[j].score);
                    interScores.Add(scores[j]);
                } else {
                    logStats.Note("skipped : " + scores[j].datum + " start was: " + startInterval + " end was: " +
                        endInterval + " comp1: " + (DateTime.Compare(startInterval, scores[j].datum) >= 0) + " comp2: " + (DateTime.Compare(endInterval, scores[j].datum) < 0));
                }
            }
            
            // calculate the average
            if (interScores.Count > 0) {
                ScoreData sTmp = new ScoreData();
                sTmp.score = 0;
                for (int j = 0; j < interScores.Count; j++) {
                    sTmp.score = sTmp.score + interScores[j].score;
                }

                // Integer average of the interval's daily bests.
                sTmp.score = sTmp.score / interScores.Count;
                iOverallScore[i] = sTmp.score;
            } else {
                ScoreData sTmp;
                sTmp.datum = System.DateTime.Now;
                sTmp.score = -1;
                iOverallScore[i] = sTmp.score;
            }
        }

        for (int i = 0; i < iOverallScore.Length; i++) {
            logStats.Note("alltime - scores: " + iOverallScore[i]);
        }

        return iOverallScore;
    }

    /// <summary>
    /// Keeps scores dated on or after lastDate with a non-negative value and collapses runs of
    /// same-day entries to the highest one. Entries (day 3, 50), (day 3, 70), (day 4, 40) give (day
    /// 3, 70), (day 4, 40).
    /// </summary>
    private List<ScoreData> FillScoreArray(DateTime lastDate, ScoreData[] scoreArray) {
        logStats.Note("FillScoreArray start!");
        // fill list with scores from the last date until now (each day has only the highest score)
        List<ScoreData> scoreListCleaned = new List<ScoreData>();

        DateTime previousDate;

        // to mark the end of the graph
        DateTime lastDaySeleceted = DateTime.Now.AddDays(1);

        // Highest score kept so far for the day of the last added entry.
        int iScoreOfTheDay = 0;

        logStats.Note("score array size: " + scoreArray.Length + " last Date: " + lastDate);
        for (int i = 0; i < scoreArray.Length; i++) {
            // Each entry's date is compared with the previous entry's date, so only consecutive
            // same-day entries merge.
            previousDate = scoreArray[i].datum;
            logStats.Note("CHECK: get the date of the current compared score: " + previousDate + " with score : " + scoreArray[i].score);

            // if the score is later then the first game played, and the score is vaild
            if (DateTime.Compare(previousDate, lastDate) >= 0 && scoreArray[i].score >= 0) {
                // The same-day test compares day of month only and is skipped for the first kept
                // entry.
                logStats.Note("CHECK: compared date is greater than the last date");

                // if it is from the same day as the agvancing date
                if (previousDate.Day == lastDaySeleceted.Day && scoreListCleaned.Count > 0) {
                    logStats.Note("CHECK: compared date has same day as compared date before");
                    // if its higher, remove last element and add the new one (highscore notation)
                    if (scoreArray[i].score > iScoreOfTheDay) {
                        // A higher score replaces the day's kept entry; a lower or equal one is
                        // dropped.
                        logStats.Note("ADD: compared date has higher score than the score before: " + scoreArray[i].score + " : " + iScoreOfTheDay);
                        scoreListCleaned.RemoveAt(scoreListCleaned.Count - 1);
                        scoreListCleaned.Add(scoreArray[i]);

                        iScoreOfTheDay = scoreArray[i].score;
                    } else {
                        logStats.Note("DENIED: compared date score was lower than last score" + scoreArray[i].score + " : " + iScoreOfTheDay);
                    }
                } else {
                    // if its another day, add the new score to the list and advance to the next day
                    logStats.Note("ADD: current compared date is later than last checked date: " + previousDate + " : " + lastDaySeleceted);

                    // A new day adds its first score and makes it the day's best.
                    scoreListCleaned.Add(scoreArray[i]);

                    iScoreOfTheDay = scoreArray[i].score;
                }
            } else {
                logStats.Note("DENIED: current compared date: " + previousDate + " is lower than last date: " + lastDate);
            }

            // Updated for every entry, including rejected ones, so the next same-day comparison is
            // against the previous raw entry.
            lastDaySeleceted = previousDate;
        }

        return scoreListCleaned;
    }

    /// <summary>
    /// Computes best and current category averages and stores them together.
    /// </summary>
    private void SetCapacityScores() {
        int[] iTopCapacity = CalculateCapacityTopScores();

        int[] iCurrentCapacity = CalculateCapacityCurrentScores();

        m_ControlScript.m_ProfileHandler.SetCapacityStats(iTopCapacity, iCurrentCapacity);
    }

    /// <summary>
    /// Averages the first top score of every game per category. Categories are read at indices 0,
    /// 3, 2 and 1 but returned in the order logic, math, vision, memory.
    /// </summary>
    private int[] CalculateCapacityTopScores() {
        int[] iCapacity = new int[4];

        List<ScoreData> LogicScores = new List<ScoreData>();
        List<ScoreData> MathScores = new List<ScoreData>();
        List<ScoreData> MemoryScores = new List<ScoreData>();
        List<ScoreData> VisionScores = new List<ScoreData>();

        // Each game's top score list is read at index 0, so it must hold at least one entry.
        for (int i = 0; i < m_ControlScript.m_GameSetup.m_GameSetupDisplayScript.m_Categories[0]
            .m_strGameIdentsList.Count; i++) {
            ScoreData[] sd = m_ControlScript.m_ProfileHandler.GetTopScores(
                m_ControlScript.m_GameSetup.m_GameSetupDisplayScript.m_Categories[0]
                .m_strGameIdentsList[i]);

            LogicScores.Add(sd[0]);
        }

        for (int i = 0; i < m_ControlScript.m_GameSetup.m_GameSetupDisplayScript.m_Categories[3]
            .m_strGameIdentsList.Count; i++) {
            ScoreData[] sd = m_ControlScript.m_ProfileHandler.GetTopScores(
                m_ControlScript.m_GameSetup.m_GameSetupDisplayScript.m_Categories[3]
                .m_strGameIdentsList[i]);

            MemoryScores.Add(sd[0]);
        }

        for (int i = 0; i < m_ControlScript.m_GameSetup.m_GameSetupDisplayScript.m_Categories[2]
            .m_strGameIdentsList.Count; i++) {
            ScoreData[] sd = m_ControlScript.m_ProfileHandler.GetTopScores(
                m_ControlScript.m_GameSetup.m_GameSetupDisplayScript.m_Categories[2]
                .m_strGameIdentsList[i]);

            MathScores.Add(sd[0]);
        }

        for (int i = 0; i < m_ControlScript.m_GameSetup.m_GameSetupDisplayScript.m_Categories[1]
            .m_strGameIdentsList.Count; i++) {
            ScoreData[] sd = m_ControlScript.m_ProfileHandler.GetTopScores(
                m_ControlScript.m_GameSetup.m_GameSetupDisplayScript.m_Categories[1]
                .m_strGameIdentsList[i]);

            VisionScores.Add(sd[0]);
        }

        int iLogicAverage = 0;
        int iMathAverage = 0;
        int iMemoryAverage = 0;
        int iVisionAverage = 0;

        // logics
        for (int i = 0; i < LogicScores.Count; i++) {
            iLogicAverage += LogicScores[i].score;
        }

        // Integer average over the games in the category: top scores 40, 60 and 71 give 171 / 3 =
        // 57.
        iLogicAverage /= LogicScores.Count;

        // math
        for (int i = 0; i < MathScores.Count; i++) {
            iMathAverage += MathScores[i].score;
        }

        iMathAverage /= MathScores.Count;

        // memory
        for (int i = 0; i < MemoryScores.Count; i++) {
            iMemoryAverage += MemoryScores[i].score;
        }

        iMemoryAverage /= MemoryScores.Count;

        // vision
        for (int i = 0; i < VisionScores.Count; i++) {
            iVisionAverage += VisionScores[i].score;
        }

        iVisionAverage /= VisionScores.Count;

        // Output order is logic, math, vision, memory, which is not the order the categories were
        // read in.
        iCapacity[0] = iLogicAverage;
        iCapacity[1] = iMathAverage;
        iCapacity[2] = iVisionAverage;
        iCapacity[3] = iMemoryAverage;

        return iCapacity;
    }

    /// <summary>
    /// Like the top-score version but uses each game's first regular score, skipping games with no
    /// scores.
    /// </summary>
    private int[] CalculateCapacityCurrentScores() {
        int[] iCapacity = new int[4];

        List<ScoreData> LogicScores = new List<ScoreData>();
        List<ScoreData> MathScores = new List<ScoreData>();
        List<ScoreData> MemoryScores = new List<ScoreData>();
        List<ScoreData> VisionScores = new List<ScoreData>();

        for (int i = 0; i < m_ControlScript.m_GameSetup.m_GameSetupDisplayScript.m_Categories[0]
            .m_strGameIdentsList.Count; i++) {
            ScoreData[] sd = m_ControlScript.m_ProfileHandler.GetScores(
                m_ControlScript.m_GameSetup.m_GameSetupDisplayScript.m_Categories[0]
                .m_strGameIdentsList[i]);

            // Games with no scores add nothing to the list, but they still count in the divisor
            // below.
            if (sd.Length > 0) {
                LogicScores.Add(sd[0]);
            }
        }

        for (int i = 0; i < m_ControlScript.m_GameSetup.m_GameSetupDisplayScript.m_Categories[3]
            .m_strGameIdentsList.Count; i++) {
            ScoreData[] sd = m_ControlScript.m_ProfileHandler.GetScores(
                m_ControlScript.m_GameSetup.m_GameSetupDisplayScript.m_Categories[3]
                .m_strGameIdentsList[i]);

            if (sd.Length > 0) {
                MemoryScores.Add(sd[0]);
            }
        }

        for (int i = 0; i < m_ControlScript.m_GameSetup.m_GameSetupDisplayScript.m_Categories[2]
            .m_strGameIdentsList.Count; i++) {
            ScoreData[] sd = m_ControlScript.m_ProfileHandler.GetScores(
                m_ControlScript.m_GameSetup.m_GameSetupDisplayScript.m_Categories[2]
                .m_strGameIdentsList[i]);

            if (sd.Length > 0) {
                MathScores.Add(sd[0]);
            }
        }

        for (int i = 0; i < m_ControlScript.m_GameSetup.m_GameSetupDisplayScript.m_Categories[1]
            .m_strGameIdentsList.Count; i++) {
            ScoreData[] sd = m_ControlScript.m_ProfileHandler.GetScores(
                m_ControlScript.m_GameSetup.m_GameSetupDisplayScript.m_Categories[1]
                .m_strGameIdentsList[i]);

            if (sd.Length > 0) {
                VisionScores.Add(sd[0]);
            }
        }

        int iLogicAverage = 0;
        int iMathAverage = 0;
        int iMemoryAverage = 0;
        int iVisionAverage = 0;

        // logics
        if (LogicScores.Count > 0) {
            for (int i = 0; i < LogicScores.Count; i++) {
                iLogicAverage += LogicScores[i].score;
            }

            // Divides by all games in the category, not only those with scores: three games with
            // scores 60 and 90 give 150 / 3 = 50. A category with no scores stays 0.
            iLogicAverage /= m_ControlScript.m_GameSetup.m_GameSetupDisplayScript.m_Categories[0]
            .m_strGameIdentsList.Count;
        }

        // math
        if (MathScores.Count > 0) {
            for (int i = 0; i < MathScores.Count; i++) {
                iMathAverage += MathScores[i].score;
            }

            iMathAverage /= m_ControlScript.m_GameSetup.m_GameSetupDisplayScript.m_Categories[2]
            .m_strGameIdentsList.Count;
        }

        // memory
        if (MemoryScores.Count > 0) {
            for (int i = 0; i < MemoryScores.Count; i++) {
                iMemoryAverage += MemoryScores[i].score;
            }

            iMemoryAverage /= m_ControlScript.m_GameSetup.m_GameSetupDisplayScript.m_Categories[3]
            .m_strGameIdentsList.Count;
        }

        // vision
        if (VisionScores.Count > 0) {
            for (int i = 0; i < VisionScores.Count; i++) {
                iVisionAverage += VisionScores[i].score;
            }

            iVisionAverage /= m_ControlScript.m_GameSetup.m_GameSetupDisplayScript.m_Categories[1]
            .m_strGameIdentsList.Count;
        }

        // Same output order as the top scores: logic, math, vision, memory.
        iCapacity[0] = iLogicAverage;
        iCapacity[1] = iMathAverage;
        iCapacity[2] = iVisionAverage;
        iCapacity[3] = iMemoryAverage;

        return iCapacity;
    }
}
