/*
 * Drives the screens of a multiplayer online session: a waiting screen with a countdown and player
 * list, an in-game rank bubble, and a result table. An outside session object pushes events in
 * through the Si-prefixed methods (players joining or leaving, timers, scores, game start and
 * stop, picture chats). The class turns these into changes to text meshes, icons and animations.
 * It sends picture chats and buddy invites back out through the So-prefixed methods. All views
 * read one shared player list, which is re-sorted before ranks or results are drawn. Unity mouse
 * and button callbacks arrive through the CBGInterface overrides. Init runs on the first Update
 * after level loading finishes, and it must run before the session is started.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Online Session Handling
/// //////////////////////////////////////////////////////////////////
public class OnlineSessionScript : CBGInterface
{
    private const string STR_WHITESPACE_GAMEWINDOW = "a_whitespace_gamewindow";
    private const string STR_MASK = "_Mask";
    /// <summary>
    /// The countdown value the waiting timer starts from, in seconds. SiSetStartTimer stops the
    /// ticking sound at exactly this value and starts it below it, and Reset sets the timer back to
    /// it.
    /// </summary>
    private const int STARTSCREEN_TIMER_BEGIN_TIME = 15;
    /// <summary>
    /// Message name sent to the control center by Exit to leave the session.
    /// </summary>
    private const string LEAVE_ONLINE_SESSION_MSG = "LeaveOnlineSession";
    private const string WS_CONTROL_CENTER        = "WS_ControlCenter";
	private const string WS_GAME_SETUP			  = "WS_GameSetup";
	private const string BRAIN_CAP_UNIT			  = "brain_capacity_unit";
	private const string MONTH					  = "Month";
    /// <summary>
    /// String forms of the state indices. SwitchStates converts them with Convert.ToInt32 and uses
    /// the result to index m_States and m_AlphaMasks, so the values must match those array
    /// positions.
    /// </summary>
    private const string START_STATE              = "0";
    private const string GAME_STATE               = "1";
    private const string RESULT_STATE             = "2";
    /// <summary>
    /// X offset that moves the whole scene in and out of view. Init and EndSession add it, and
    /// StartSession subtracts it, so the two must stay paired.
    /// </summary>
    private const float  TRANSLATE_SECTION        = 200.0f;

    public Transform[]                  m_States;
    public Texture[]                    m_AlphaMasks;
    /// <summary>
    /// Index of the visible state (0 start, 1 game, 2 result). It starts at 0 by default, which is
    /// why the first SwitchStates call swaps against state 0.
    /// </summary>
    private int                         m_iActiveState;
    /// <summary>
    /// Column of the next game on the result screen. SiStartGame uses it as an index and then
    /// increments it, and StartSession and replay set it back to 0.
    /// </summary>
    private int                         m_iNumCurrentGame;
    private bool                        m_bBusinessCardIsShown;
    private bool                        m_SceneIsVisible;
    public Transform                    m_Root;
    /// <summary>
    /// Shared list of session players, capped at six entries by SiJoinPlayer. Sort followed by
    /// Reverse reorders it in place. So any index into it is only meaningful relative to the last
    /// sort.
    /// </summary>
    private List<OnlineSessionProfile>  m_PlayerList;
    private OnlineSessionProfile        m_LocalPlayerProfile;
    /// <summary>
    /// Name of the local player, used to skip that player when filling remote slots 1 to 5 and to
    /// play a sound when that player changes rank.
    /// </summary>
    private string                      m_LocalPlayerOnlineName;
    public Texture[]                    m_IconPlayerRankIcons;
    public Texture[]                    m_IconPlayerIcons;
    public TextMesh                     m_StartScreenOnline;
    public TextMesh                     m_StartScreenTimer;
    public TextMesh                     m_StartScreenMessage;
    public TextMesh                     m_StartScreenTitle;
    public ToolTipScript                m_TooltipTime;
    public TextMesh[]                   m_PlayerListPlayerNames;
    public GameObject[]                 m_PlayerListPlayerCards;
    public GameObject[]                 m_IconsPlayerListPlayerIcons;
    public ButtonScript[]               m_PlayerListBuddyButtons;
    public GameObject[]                 m_PlayerListChatBubbles;
    public Transform[]                  m_PlayerListChatBubbleAnchors;
    public AnimFading[]                 m_PlayerListChatBubblesFadeIn;
    public AnimFading[]                 m_PlayerListChatBubblesFadeOut;
    public AnimScaling[]                m_PlayerListChatBubblesScaleIn;
    public GameObject                   m_BusinessCard;
    public AnimFading                   m_BusinessCardFadeIn;
    public AnimFading                   m_BusinessCardFadeOut;
    public AnimScaling                  m_BusinessCardScaleIn;
    public Transform[]                  m_BusinessCardPositions;
    public TextMesh                     m_BcAge;
    public TextMesh                     m_BcBirthdate;
    public TextMesh                     m_BcCity;
    public TextMesh                     m_BcColor;
    public TextMesh                     m_BcCountry;
    public TextMesh                     m_BcFood;
    public TextMesh                     m_BcGender;
    public TextMesh                     m_BcHobby;
    public TextMesh                     m_BcBrainCapacity;
    public TextMesh                     m_BcPlayerRankName;
    public TextMesh                     m_BcTrophyCount;
    public TextMesh                     m_BcPlayerName;
    public GameObject                   m_BcIconPlayerIcon;
    public GameObject                   m_BcIconPlayerRankIcon;
    public GameObject                   m_BcOpen;
    public Texture                      m_BcPublicTexture;
    public Texture                      m_BcOpenTexture;
    public TextMesh                     m_RankBubbleTimer;
    public GameObject                   m_RankBubbleTimerClockIcon;
    public TextMesh[]                   m_RankBubbleRanks;
    public GameObject[]                 m_IconRankBubbleIcons;
    public GameObject                   m_RankBubble;
    public GameObject[]                 m_RankBubbleOriginalPositions;
    public AnimFading                   m_RankBubbleFadeIn;
    public AnimFading                   m_RankBubbleFadeOut;
    public AnimScaling                  m_RankBubbleScaleIn;
    public AnimScaling                  m_RankBubbleScaleOut;
    public AnimFading                   m_RankBubbleFadeInRanks;
    public AnimScaling                  m_RankBubbleScaleInRanks;
    public AnimPosition[]               m_RankBubbleTransformRanks;
    public AnimScaling                  m_RankBubbleTimerPulsate;
    public AnimScaling                  m_RankBubblePulsateIcons;
    public AnimScaling                  m_RankBubblePulsateRankUp;
    public AnimScaling                  m_RankBubblePulsateRankDown;
    public AnimPosition                 m_RankBubbleIdleHover;
    public TextMesh                     m_ResultScreenTitle;
    public GameObject[]                 m_IconResultScreenIconGames;
    public GameObject[]                 m_IconResultScreenRankIcons;
    public TextMesh[]                   m_ResultScreenTotalScores;
    public TextMesh[]                   m_ResultScreenPlayerNames;
    public TextMesh[]                   m_ResultScreenGameScores;
    public AnimFading                   m_ResultScreenFadeInIcons;
    public AnimFading                   m_ResultScreenFadeInRanks;
    public AnimScaling                  m_ResultScreenScaleInRanks;
    public AnimFading[]                 m_ResultScreenFadeInScores;
    public AnimScaling[]                m_ResultScreenScaleInScores;
    public AnimPosition[]               m_ResultScreenTransformInLines;
    public Texture[]                    m_PictureChatIconTextures;
    public ButtonScript[]               m_PictureChatButton;
    public AnimFading[]                 m_PictureChatBubbleFadeIn;
    public AnimFading[]                 m_PictureChatBubbleFadeOut;
    public AnimScaling[]                m_PictureChatBubbleScaleIn;
    public Transform[]                  m_OnlineSessionElements;
    public Transform[]                  m_OnlineChallengeElements;
    private BGListener                  m_Listener;
    private bool                        m_TimerIsTicking;
    private WS_ProfileHandler           m_ProfileHandler;
    private WS_ControlCenter            m_ControlCenter;
    private WS_GameSetup                m_GameSetupScript;
    private WS_OnlineSession            m_OnlineSession;
    private GameSetupDisplay            m_GameSetupDisplay;
    private GameLogicBase               m_GameLogic;
    /// <summary>
    /// Index 0 stays unused: LoadLocaStringsCalendar fills months 1 to 12 only.
    /// </summary>
    private string[]                    m_monthName = new string[13];
    /// <summary>
    /// Per-button countdown in seconds for each of the 12 picture chat buttons. A positive value
    /// means that button's bubble is showing and waiting to fade out.
    /// </summary>
    private float[]                     m_fTimeLeftForChatBubbleButtomFadeOut = new float[12];
    /// <summary>
    /// Per-bubble countdown for the 5 remote player-list slots. Bubble 0 belongs to player slot 1.
    /// </summary>
    private float[]                     m_fTimeLeftForChatBubblePlayerListFadeOut = new float[5];
    /// <summary>
    /// Smiley object currently shown in each remote player's chat bubble, kept so the next chat can
    /// destroy it first.
    /// </summary>
    private Transform[]                 m_SmiliesForPlayerList = new Transform[5];
    /// <summary>
    /// True until Init has run once. Update checks it every frame.
    /// </summary>
    private bool                        m_bInit = true;
    /// <summary>
    /// When true, the next call to the one-argument SiUpdateRankDisplay forces a full redraw.
    /// SetRankBubbleVisibility sets it to the visibility passed in.
    /// </summary>
    private bool                        m_RefreshRankBubble = true;

	public string GetFirstPlayerName()
	{
		// Returns element 0 of the list, so the result depends on its order. Before any sort this
		// is the local profile added by SiSetLocalPlayerOnlineName. After a sort and reverse it is
		// the first player in that order. The list must not be empty.
		return m_PlayerList[0].m_Name;
	}
	
	public void SetListener(BGListener Listener)
	{
		// Stored listener; SoSendPictureChat replaces it with the session's current listener
		// before each send.
		m_Listener = Listener;
	}	
	
    //------------------------------------------------------------------------------------------------
    // Unity Functions
    //------------------------------------------------------------------------------------------------
    private void Start()
    {
        // Created here rather than in Init, because Si-prefixed calls may use the list before the
        // deferred Init has run.
        m_PlayerList = new List<OnlineSessionProfile>();
    } // Start()

    public void Reset()
    {
        // Clearing the list also drops the local profile, which lets SiSetLocalPlayerOnlineName
        // accept a name again. Setting the timer to its start value stops any ticking sound and
        // resets the clock tooltip.
        m_PlayerList.Clear();
        SiSetStartTimer(STARTSCREEN_TIMER_BEGIN_TIME);
    }

    private void Init()
    {
        // Cleared first so Update never calls Init twice.
        m_bInit = false;
        
        // Initial States
        ForceHideBusinessCard();
        // Month names are loaded here once; the table's indices 1 to 12 are the only ones filled.
        LoadLocaStringsCalendar();
        // Hides all player-list bubbles and zeroes every fade-out countdown, so Update starts no
        // fade-outs for stale timers.
        InitChatBubbles();
        
        m_StartScreenMessage.text  = HelperFunctions.GetLocalization().GetLocalized("waiting_screen_text", "");
        m_StartScreenTitle.text    = HelperFunctions.GetLocalization().GetLocalized("waiting_screen_section_name", "");
        /// sry for this workaround (simply disable os-sec-folders, and translate scene back to its original position)
        m_Root.Translate(TRANSLATE_SECTION, 0.0f, 0.0f);
        //----------------------------------
        // Get Components Scripts and Objects
        if (m_ControlCenter == null)
        {
            m_ControlCenter = (WS_ControlCenter) HelperFunctions.GetControlCenterObj().GetComponent(WS_CONTROL_CENTER);
        }
        if (m_ProfileHandler == null)
        {
            m_ProfileHandler = (WS_ProfileHandler) GameObject.Find("WS_ProfileHandler").GetComponent("WS_ProfileHandler");
        }
        if (m_OnlineSession == null)
        {
            m_OnlineSession = (WS_OnlineSession)GameObject.Find("WS_OnlineSession").GetComponent("WS_OnlineSession");
        }
        if (m_GameSetupDisplay == null) 
        {
            m_GameSetupDisplay = (GameSetupDisplay) GameObject.Find("GamesListLogic").GetComponent("GameSetupDisplay");
        }
		if (m_GameSetupScript == null)
		{
			m_GameSetupScript = (WS_GameSetup) GameObject.Find(WS_GAME_SETUP).GetComponent(WS_GAME_SETUP);
		}
    }

    private void Update()
    {
        // Init waits for the first frame after level loading ends, so the objects it looks up by
        // name exist by then.
        if (m_bInit && !Application.isLoadingLevel) 
            Init();
            
        // Counts down each picture chat button's bubble. While any countdown runs, all 12 buttons
        // are blocked on every frame. When one reaches zero its fade-out starts and all buttons
        // are unblocked. Another countdown that is still running blocks them again on the next
        // frame.
        for (int i = 0; i < 12; i++)
        {
            if (m_fTimeLeftForChatBubbleButtomFadeOut[i] > 0.0f)
            {
                m_fTimeLeftForChatBubbleButtomFadeOut[i] -= Time.deltaTime;
                
                SetAllPictureChatButtonsBlockTex(true);
                if (m_fTimeLeftForChatBubbleButtomFadeOut[i] <= 0.0f)
                {
                    m_PictureChatBubbleFadeOut[i].StartAnimation();
                    SetAllPictureChatButtonsBlockTex(false);
                }
            }
        }
        
        // Counts down the remote player-list bubbles. When a countdown crosses zero, that bubble
        // fades out. Example: SiSendPictureChat sets 2.5 seconds, so the fade starts about 2.5
        // seconds later.
        for (int i = 0; i < 5; i++)
        {
            if (m_fTimeLeftForChatBubblePlayerListFadeOut[i] > 0.0f)
            {
                m_fTimeLeftForChatBubblePlayerListFadeOut[i] -= Time.deltaTime;
                if (m_fTimeLeftForChatBubblePlayerListFadeOut[i] <= 0.0f)
                {
                    m_PlayerListChatBubblesFadeOut[i].StartAnimation();
                }
            }
        }
    } // Update()

    //------------------------------------------------------------------------------------------------
    // Handlers
    //------------------------------------------------------------------------------------------------
    public override void MouseEnter(string strIdent, string strCallbackParam)
    {
        // The callback parameter is the 1-based card number. Subtracting one gives the player-list
        // slot, so card "1" maps to slot 0, the local player, which DisplayBusinessCard ignores.
        if (strIdent == "PlayerCard")
        {
            DisplayBusinessCard(Convert.ToInt32(strCallbackParam)-1);
        }
    } // MouseEnter()
    
    public override void MouseLeave(string strIdent, string strCallbackParam)
    {
        if (strIdent == "PlayerCard")
        {
            HideBusinessCard(Convert.ToInt32(strCallbackParam)-1);
        }
    } // MouseLeave()
    
    public override void ButtonDown(string strIdent, string strCallbackParam)
    {
    } // ButtonDown()
    
    public override void ButtonRelease(string strIdent, string strCallbackParam)
    {
        // Identifiers are compared as plain strings. Unknown identifiers are ignored.
        if (strIdent == "PictureChat")
        {
            SoSendPictureChat(Convert.ToInt32(strCallbackParam));
        }
        else if (strIdent == "ResultScreenOk")
		{
            // The argument is always true here; Exit stops the ticking sound before leaving.
            Exit(true);		
		}
		else if (strIdent == "ResultScreenReplay")
        {
            // Stops the six result line animations before the screen is reset, so they do not keep
            // playing while the start screen is shown.
            for (int i = 0; i < 6; ++i)
            {
                m_ResultScreenTransformInLines[i].StopAnimation();
            }

            // Replay order: clear players and timer, show the start state, restart the game column
            // at 0, then redraw the now-empty player slots. Only after that does the session
            // object restart. The card is hidden because the cursor may still be over a player
            // card.
            Reset();
            SwitchStates(START_STATE);
            m_iNumCurrentGame = 0;
            UpdatePlayerList();
            ForceHideBusinessCard();
            m_OnlineSession.StartOnlineSession(true);
		}			
        else if (strIdent == "AddBuddy")
        {
            // Slot number taken from the 1-based parameter. The buddy name is read from that
            // slot's text mesh, not from the player list.
            String sPlayerName = m_PlayerListPlayerNames[Convert.ToInt32(strCallbackParam)-1].text;
            SoAddBuddy(sPlayerName);
        }
    } // ButtonRelease()

    public override void Exit(bool bRegular)
    {
        // Stops the looping tick sound that SiSetStartTimer or SiUpdateRankDisplay may have
        // started, and clears the flag so the next countdown can start it again.
        SoundManager.StopSound("bg_sfx_19_ui_ticktack");
        m_TimerIsTicking = false;
        m_ControlCenter.SendMessage(LEAVE_ONLINE_SESSION_MSG);
    } // Exit()


    //------------------------------------------------------------------------------------------------
    // External Functions
    //------------------------------------------------------------------------------------------------
    // Session handling -----------------
    public void StartSession()
    {
        // Marks the section as entered before the scene becomes visible.
        m_ProfileHandler.SectionEntered("ONLINE_SESSION");

        // Shows every online session element and hides every online challenge element,
        // recursively.
        for (int i = 0; i < m_OnlineSessionElements.Length; i++)
        {
            m_OnlineSessionElements[i].gameObject.SetActiveRecursively(true);
        }
        for (int i = 0; i < m_OnlineChallengeElements.Length; i++)
        {
            m_OnlineChallengeElements[i].gameObject.SetActiveRecursively(false);
        }

        // Undoes the offset applied by Init or EndSession, moving the scene into view. This call
        // is not guarded by m_SceneIsVisible.
        m_Root.Translate(-TRANSLATE_SECTION, 0.0f, 0.0f);
        
        m_SceneIsVisible = true;
        // The start state is shown with a fresh game counter and redrawn remote slots.
        SwitchStates(START_STATE);
        m_iNumCurrentGame = 0;
        UpdatePlayerList();
    }
    
    public void EndSession()
    {
        // Stops the rank bubble hover and hides the business card at once, whatever state is
        // active.
        m_RankBubbleIdleHover.StopAnimation();
        ForceHideBusinessCard();

        // The guard keeps repeated calls from shifting the root further than one section.
        if (m_SceneIsVisible)
        {
            /// sry for this workaround (simply disable os-sec-folders, and translate scene back to its original position)
            m_Root.Translate(TRANSLATE_SECTION, 0.0f, 0.0f);
            m_SceneIsVisible = false;
        }
    }

    private void SwitchStates(String strNewState)
    {
        // The old state is kept so entering the game state from the game state does not restart
        // the rank bubble.
        int  iOldState      = m_iActiveState;
        int  iNewState      = Convert.ToInt32(strNewState);
        
        // Switch everything
        Vector3    vHelper = m_States[iNewState].position;
        m_States[iNewState].position    = m_States[m_iActiveState].position;
        m_States[m_iActiveState].position = vHelper;
        // Applies the alpha mask stored at the same index as the new state.
        m_ControlCenter.SetAlphaMask(m_AlphaMasks[iNewState]);
        
        // Remember state
        m_iActiveState = iNewState;

        if (m_iActiveState == 0)
        {
            SetRankBubbleVisibility(false);
            m_TooltipTime.m_strIdent = "waiting_screen_tooltip_clock_02";
        }
        
        // Only a real transition into the game state builds the rank display. It assigns rank
        // rows, forces a redraw without touching the clock (-1), then starts the hover, fade-in
        // and scale-in animations.
        if (m_iActiveState == 1 && iOldState != 1)
        {
            SetRankBubbleVisibility(true);
            InitRankDisplay();
            SiUpdateRankDisplay(-1, true);
            m_RankBubbleIdleHover.StartAnimation();
            m_RankBubbleFadeIn.StartAnimation();
            m_RankBubbleScaleIn.StartAnimation();
        }			
        
        // Entering the result state fades the rank bubble out, plays the table animations and
        // triggers the result event on the control center.
        if (m_iActiveState == 2)
        {
            SetRankBubbleVisibility(false);
            m_RankBubbleFadeOut.StartAnimation();
            m_RankBubbleScaleOut.StartAnimation();

            PlayResultScreenAnimations();

            m_ControlCenter.TriggerEvent("Chars_ResultOnline");
        }
    }

    private void SetRankBubbleVisibility(Boolean IsVisible)
    {
        // Stopping the hover only when hiding; SwitchStates starts it again after showing.
        if (!IsVisible)
        {
            m_RankBubbleIdleHover.StopAnimation();
        }
        
        m_RankBubbleTimer.renderer.enabled           = IsVisible;
        m_RankBubble.renderer.enabled                = IsVisible;
        m_RankBubbleTimerClockIcon.renderer.enabled  = IsVisible;

        // Showing the bubble arms a forced redraw for the next timer update; hiding disarms it.
        m_RefreshRankBubble                          = IsVisible;

        // All six rank names and icons are hidden either way. InitRankDisplay re-enables icons and
        // the one-argument SiUpdateRankDisplay re-enables names per player.
        for (int a = 0; a < 6; a++)
        {
            m_RankBubbleRanks[a].renderer.enabled    = false;
            m_IconRankBubbleIcons[a].renderer.enabled = false;
        }
    }

    // Billboard and Business Card ----------------
    //---------------------------------------
    private void LoadLocaStringsCalendar()
    {
        //---------------------------------------
        for (int i = 1; i <= 12; i++)
            m_monthName[i] = HelperFunctions.GetLocalization().GetLocalized(MONTH + i.ToString(), "");
    }
	
	private String SecondsToTimerString(int secondsLeft)
	{
		// Formats as two-digit minutes and seconds. Example: 75 gives 1 minute and 15 seconds,
		// "01:15"; 15 gives "00:15".
		int mins = secondsLeft / 60;
		return mins.ToString("00") + ":" + (secondsLeft % 60).ToString("00");
	}
    
    //---------------------------------------
    // Business Card Functions --------------
    private void DisplayBusinessCard(int playerListIndex)
    {
        // Slot 0 is the local player's own card, so it shows nothing.
        if (playerListIndex == 0) // Signposts do not display business cards
            return;
        
        // Card positions are indexed from 0 for slot 1, so slot 3 uses position 2.
        m_BusinessCard.transform.position    = m_BusinessCardPositions[playerListIndex-1].position;

        // Stops a fade-out still in progress, so it does not hide the card being shown.
        m_BusinessCardFadeOut.StopAnimation();

        //-----------------------
        // Search player in list
        OnlineSessionProfile osp  = null;
        // The profile is matched by the name shown in the slot. If no player has that name, the
        // method returns without showing the card.
        for (int i = 0; i < m_PlayerList.Count; i++)
        {
            if (m_PlayerList[i].m_Name == m_PlayerListPlayerNames[(playerListIndex)].text)
            {
                osp = m_PlayerList[i];
                break;
            }
        } // END for
        if (osp == null)
            return;

        // Privacy 2 shows no card. Privacy 1 shows the public texture with the open-card meshes
        // hidden. Privacy 0 shows the open texture with those meshes visible. Any other value
        // keeps the current texture and hides the meshes.
        if (osp.m_Privacy == 2)
            return;

        bool bOpenCardMeshesVisible = false;
        if (osp.m_Privacy == 1)
        {
            m_BusinessCard.renderer.material.mainTexture  = m_BcPublicTexture;
            bOpenCardMeshesVisible = false;
        }
        if (osp.m_Privacy == 0)
        {
            m_BusinessCard.renderer.material.mainTexture  = m_BcOpenTexture;
            bOpenCardMeshesVisible = true;
        }

        // Toggles the renderer of every transform under the open-card object; transforms without a
        // renderer are skipped.
        foreach(var tr in m_BcOpen.GetComponentsInChildren(typeof(Transform)))
        {
            var t = (Transform) tr;
            if (t.renderer != null)
            {
                t.renderer.enabled = bOpenCardMeshesVisible;
            }
        }
        
        //---------------------------------------
        // Translate dynamic profile values
        m_BcAge.text                         = osp.m_Age;
        m_BcBirthdate.text                   = osp.m_Birthdate;
        m_BcColor.text                       = osp.m_Color;
        m_BcGender.text                      = osp.m_Gender;
        m_BcBrainCapacity.text               = osp.m_BrainCapacity;
        m_BcPlayerRankName.text              = osp.m_PlayerRankName;
        m_BcTrophyCount.text                 = osp.m_TrophyCount;
        m_BcPlayerName.text                  = osp.m_Name;
        // Free-text fields are cut to 12 characters to fit the card. A 15-character city keeps its
        // first 12 characters.
        m_BcCity.text                        = CropString(osp.m_City);
        m_BcCountry.text                     = CropString(osp.m_Country);
        m_BcFood.text                        = CropString(osp.m_Food);
        m_BcHobby.text                       = CropString(osp.m_Hobby);
        // An icon index outside the array gives a null texture rather than an exception.
        m_BcIconPlayerIcon.renderer.material.mainTexture        
                                             = GetIconTexture(m_IconPlayerIcons, osp.m_PlayerIconIndex);
        m_BcIconPlayerRankIcon.renderer.material.mainTexture    
                                             = GetIconTexture(m_IconPlayerRankIcons, osp.m_PlayerRankIconIndex);

        
        m_BusinessCardFadeIn.StartAnimation();
        m_BusinessCardScaleIn.StartAnimation();
        // The flag lets HideBusinessCard skip its fade-out when no card is shown.
        m_bBusinessCardIsShown              = true;
    }
    
    private string CropString(String s)
    {
        // A null field prints as empty text.
        if (s == null) 
        {
            return "";
        }
        return (s.Length > 12) ? s.Remove(12) : s;
    }

    private static Texture GetIconTexture(Texture[] icons, int index)
    {
        // Returns null for a null array or any index outside 0 to Length-1. Example: index 5 on a
        // 5-element array gives null.
        return (icons != null && index >= 0 && index < icons.Length) ? icons[index] : null;
    }
    
    //---------------------------------------
    private void SetAllPictureChatButtonsBlockTex(bool isBlocked)
    {
        // Assumes at least 12 buttons are assigned, matching the 12 chat countdowns.
        for (int i = 0; i < 12; ++i)
        {
            m_PictureChatButton[i].SetBlockTex(isBlocked);
        }
    }
    
    private void PlayResultScreenAnimations()
    {
        m_ResultScreenFadeInIcons.StartAnimation();
        m_ResultScreenFadeInRanks.StartAnimation();
        m_ResultScreenScaleInRanks.StartAnimation();
        // Starts the score fade and scale and the line move for all six rows, including rows
        // SiShowResultScreen has hidden.
        for (int i = 0; i < 6; i++)
        {
            m_ResultScreenFadeInScores[i].StartAnimation();
            m_ResultScreenScaleInScores[i].StartAnimation();
            m_ResultScreenTransformInLines[i].StartAnimation();
        }
    }
    
    private void HideBusinessCard(int playerListIndex)
    {
        // The slot argument is not used; any mouse-leave hides whichever card is shown.
        if (!m_bBusinessCardIsShown)
            return;
            
            
        // Stops the fade-in and scale-in so they do not keep running against the fade-out.
        m_BusinessCardFadeIn.StopAnimation();
        m_BusinessCardScaleIn.StopAnimation();
        m_BusinessCardFadeOut.StartAnimation();
        m_bBusinessCardIsShown  = false;
    }
    
    private void ForceHideBusinessCard()
    {
        // Starts the fade-out with a near-zero duration so the card disappears almost at once. The
        // regular 0.5-second duration is then restored for hover fade-outs. The card-shown flag is
        // not cleared here.
        m_BusinessCardFadeOut.m_fDuration    = 0.001f;
        m_BusinessCardFadeOut.StartAnimation();
        m_BusinessCardFadeOut.m_fDuration    = 0.5f;
    }

    // PictureChat functions ------------
    private void InitChatBubbles()
    {
        for (int i = 0; i < 5; i++) 
        {
            m_PlayerListChatBubbles[i].renderer.enabled = false;
        }
        for (int i = 0; i < 12; i++)
        {
            m_fTimeLeftForChatBubbleButtomFadeOut[i]    = 0.0f;
        }
        for (int i = 0; i < 5; i++)
        {
            m_fTimeLeftForChatBubblePlayerListFadeOut[i]    = 0.0f;
        }
    }
    
    // Player list functions --------------    
    private void InitRankDisplay()
    {
		// Sort followed by Reverse gives the opposite of the profiles' own comparison order. Rank
		// rows follow this order.
		m_PlayerList.Sort();
		m_PlayerList.Reverse();
        
        try 
        {
            // Each player gets a fixed rank row equal to its sorted index, with last position set
            // to match. SiUpdateRankDisplay then animates rows only when players change position.
            // Icons are shown only outside the start state.
            for (int i = 0; i < m_PlayerList.Count; ++i)
            {
                m_RankBubbleRanks[i].text                          = m_PlayerList[i].m_Name;
                if (m_iActiveState != 0)
                {
                    m_IconRankBubbleIcons[i].renderer.enabled      = true;
                }
                m_PlayerList[i].m_IndexOfRankObject                = i;
                m_PlayerList[i].m_LastPosition                     = i;
            } // END for
            
            // Rows from the player count up to 6 get empty text and hidden icons. Example: with 3
            // players, rows 3 to 5 are cleared.
            for (int i = m_PlayerList.Count; i < 6; ++i)
            {
                if (m_IconRankBubbleIcons[i].renderer.enabled == true)
                {
                    m_IconRankBubbleIcons[i].renderer.enabled      = false;
                }
                m_RankBubbleRanks[i].text = "";
            }
        }
        catch(Exception ex)
        {
            Debug.LogError(ex);
        }
    }
    
    private void UpdatePlayerList()
    {
        try 
        {
            for (int i = 0; i < m_PlayerList.Count; ++i)
            {
                // The rank row is reset to the current list index here too; InitRankDisplay sets
                // it again after its own sort.
                m_PlayerList[i].m_IndexOfRankObject    = i;
                m_PlayerList[i].m_IndexInPlayerList    = i;
            } // END for
            
            
            // Reset PlayerList
            for (int i = 1; i < 6; ++i)
            {
                m_PlayerListPlayerNames[i].text  = "";
                ((ButtonScript)m_PlayerListPlayerCards[i].GetComponent("ButtonScript")).SetBlockTex(true);
                m_IconsPlayerListPlayerIcons[i].renderer.enabled = false;
                m_IconsPlayerListPlayerIcons[i].renderer.material.mainTexture = null;
                m_PlayerListBuddyButtons[i-1].m_strBlockedToolTipIdent = "";
                m_PlayerListBuddyButtons[i-1].SetBlockTex(true);
                m_PlayerListBuddyButtons[i-1].renderer.enabled = false;
            }
            
            // Remote players fill slots from 1 in list order. The local player's name is skipped,
            // so it never takes a remote slot.
            int  iPlayerIndex = 1;
            foreach (OnlineSessionProfile osp in m_PlayerList)
            {
                if (osp.m_Name != m_LocalPlayerOnlineName)
                {
                    m_PlayerListPlayerNames[iPlayerIndex].text  = osp.m_Name;
                    ((ButtonScript)m_PlayerListPlayerCards[iPlayerIndex].GetComponent("ButtonScript")).SetBlockTex(false);
                    m_IconsPlayerListPlayerIcons[iPlayerIndex].renderer.material.mainTexture = GetIconTexture(m_IconPlayerIcons, osp.m_PlayerIconIndex);
                    m_IconsPlayerListPlayerIcons[iPlayerIndex].renderer.enabled = true;
                    // The blocked tooltip is set for every shown button. The button is unblocked
                    // only when the profile handler returns an empty string for that name;
                    // otherwise it stays blocked and shows that tooltip.
                    m_PlayerListBuddyButtons[iPlayerIndex-1].m_strBlockedToolTipIdent = "player_profiles_tooltip_invite_grayed_out_already_invited";
                    m_PlayerListBuddyButtons[iPlayerIndex-1].renderer.enabled = true;

                    if (m_ProfileHandler.GetBuddyUserId(osp.m_Name) == "")
                    {
                        m_PlayerListBuddyButtons[iPlayerIndex-1].SetBlockTex(false);
                    }

                    iPlayerIndex++;
                } // END if
            } // END foreach
        }
        catch(Exception ex)
        {
            Debug.LogError(ex);
        }
    }
    
    /// <summary>
    /// Checks every entry by name without stopping early; an empty list gives false.
    /// </summary>
    public bool IsPlayerInGame(string playerName)
    {
        bool isInGame = false;
        foreach (OnlineSessionProfile osp in m_PlayerList)
        {
            if (osp.m_Name == playerName)
            {
                isInGame = true;
            }
        }
        return isInGame;
    }
    
    //---------------------------------------
    // Display update functions -------------
    public void SiSetPlayersOnline(int numberOfPlayers)
    {
        m_StartScreenOnline.text = numberOfPlayers.ToString();
    }
    
    public void SiSetStartTimer(int secondsLeft)
    {
        // The ticking sound starts once, on the first value below the start value. Example: 14
        // starts it and updates the tooltip. Values 13, 12 and so on then only update the text.
        if (m_TimerIsTicking == false && secondsLeft < STARTSCREEN_TIMER_BEGIN_TIME)
        {
            m_TimerIsTicking = true;
            m_TooltipTime.m_strIdent = "waiting_screen_tooltip_clock_01";
            SoundManager.Play("bg_sfx_19_ui_ticktack", true);
        }
        
        // At zero the tick loop stops and the time-up sound plays once per zero received.
        if (secondsLeft == 0)
        {
            SoundManager.StopSound("bg_sfx_19_ui_ticktack");
            m_TimerIsTicking = false;
            SoundManager.Play("bg_sfx_20_ui_timeup");
        }
        
        // A value equal to the start value, as Reset sends, silences the tick and restores the
        // idle tooltip.
        if (secondsLeft == STARTSCREEN_TIMER_BEGIN_TIME)
        {
            SoundManager.StopSound("bg_sfx_19_ui_ticktack");
            m_TimerIsTicking = false;
            m_TooltipTime.m_strIdent = "waiting_screen_tooltip_clock_02";
        }

		m_StartScreenTimer.text = SecondsToTimerString(secondsLeft);
    }
    
    public void SiJoinPlayer(OnlineSessionProfile  playerProfile)
    {
        // Players are identified by name. A name already in the list is treated as a data update,
        // not a new join.
        bool playerWasInList = false;
        for (int i = 0; i < m_PlayerList.Count; ++i)
        {
            if (m_PlayerList[i].m_Name == playerProfile.m_Name)
            {
                playerWasInList = true;
                break;
            }
        }
        if (playerWasInList)
        {
            SiUpdatePlayerData(playerProfile);
            return;
        }
        
        SoundManager.Play("bg_sfx_05_ui_openstats");
        // Players past the sixth are not added, though the join sound still plays and the slots
        // are redrawn.
        if (m_PlayerList.Count < 6)
        {
            m_PlayerList.Add(playerProfile);
        }
        
        UpdatePlayerList();
        
        // In the game state the rank rows are rebuilt and redrawn at once so the new player
        // appears in the bubble.
        if (m_iActiveState == 1)
        {
            InitRankDisplay();
            SiUpdateRankDisplay(-1, true);
        }
    }
    
    public void SiSetLocalPlayerOnlineName(string onlineName)
    {
        // Has to be called before everyone joins. Just needs to be called once
        if (m_PlayerList.Count > 0)
        {
            return;
        }  
        
        m_LocalPlayerOnlineName            = onlineName;
        OnlineSessionProfile osp           = new OnlineSessionProfile (m_LocalPlayerOnlineName);
        // Brain capacity is taken from the daily highscore at index 0.
        ScoreData lastDaily                = m_ProfileHandler.GetDailyHighscore(0);
        osp.m_BrainCapacity                = lastDaily.score.ToString();
        osp.m_TrophyCount                  = m_ProfileHandler.GetTrophyCount().ToString();
        // Convert.ToInt32 turns a null value into 0 and throws on non-numeric text.
        osp.m_PlayerIconIndex              = Convert.ToInt32(m_ProfileHandler.GetUserData("icon"));
        osp.m_PlayerRankIconIndex          = m_ProfileHandler.GetRank();
        osp.m_Age                          = m_ProfileHandler.GetUserData("age");
        osp.m_City                         = m_ProfileHandler.GetUserData("city");
        osp.m_Color                        = m_ProfileHandler.GetUserData("color");
        osp.m_Country                      = m_ProfileHandler.GetUserData("country");
        osp.m_Food                         = m_ProfileHandler.GetUserData("food");
        osp.m_Gender                       = m_ProfileHandler.GetUserData("gender");
        osp.m_Hobby                        = m_ProfileHandler.GetUserData("hobby");
        osp.m_PlayerRankName               = m_ProfileHandler.GetPlayerRankName();
        
        m_PlayerList.Add(osp);
        
        // Update PlayerList GUI
        ((ButtonScript)m_PlayerListPlayerCards[0].GetComponent("ButtonScript")).SetBlockTex(false);
        m_PlayerListPlayerNames[0].text    = m_LocalPlayerOnlineName;
        m_IconsPlayerListPlayerIcons[0].renderer.material.mainTexture = GetIconTexture(m_IconPlayerIcons, osp.m_PlayerIconIndex);
    }
    
    public void SiUpdatePlayerScore(String playerName, int playerScore, int gameNumber)
    {
        // Updates every entry with a matching name. An unknown name changes nothing.
        for (int i = 0; i < m_PlayerList.Count; ++i)
        {
            if (m_PlayerList[i].m_Name == playerName)
            {
                m_PlayerList[i].SetScore(playerScore, gameNumber);
            }
        }
    }

    public void SiUpdateRankDisplay(int secondsLeftInGame)
    {
        // In-game ticking starts at 20 seconds or less, a different threshold from the 15-second
        // waiting timer. It shares m_TimerIsTicking with that timer.
        if (m_TimerIsTicking == false && secondsLeftInGame <= 20)
        {
            m_TimerIsTicking = true;
            SoundManager.Play("bg_sfx_19_ui_ticktack", true);
        }
        if (secondsLeftInGame == 0)
        {
            SoundManager.StopSound("bg_sfx_19_ui_ticktack");
            m_TimerIsTicking = false;
            SoundManager.Play("bg_sfx_20_ui_timeup");
        }

        // Re-enables a rank name for each current player, undoing SetRankBubbleVisibility, which
        // hides all six.
        for (int i = 0; i < m_PlayerList.Count; ++i)
        {
            m_RankBubbleRanks[i].renderer.enabled        = true;
        }

        // Only the first call after the bubble is shown forces a redraw; the flag is then cleared
        // so later calls animate only position changes.
        SiUpdateRankDisplay(secondsLeftInGame, m_RefreshRankBubble);
        m_RefreshRankBubble = false;
    }
    
    public void SiUpdateRankDisplay(int secondsLeftInGame, bool ForceRedraw)
    {
        // The list is re-sorted on every update, so list index equals the current rank position.
        m_PlayerList.Sort();
        m_PlayerList.Reverse();
        
        // Countdown
        if (secondsLeftInGame >= 0) // negative values do not update the clock
        {
            m_RankBubbleTimer.text     = SecondsToTimerString(secondsLeftInGame);
            m_RankBubbleTimerPulsate.StartAnimation();
        }

        // Transform, update
        bool IconsAnimationFlag = false;
        for (int i = 0; i<m_PlayerList.Count; ++i)
        {
            // A pop sound plays when the local player's position changed since the last draw.
            if (m_PlayerList[i].m_LastPosition != i && m_PlayerList[i].m_Name == m_LocalPlayerOnlineName)
            {
                SoundManager.Play ("bg_sfx_16_ui_popout");
            }
            
            // A moved player's fixed rank row glides to the anchor for the new position. Example:
            // a player on row 2 rising from position 2 to 0 sends row 2 to anchor 0 and records 0
            // as last position. A forced redraw animates every row.
            if (m_PlayerList[i].m_LastPosition != i || ForceRedraw)
            {
                int iRankIndex                    = m_PlayerList[i].m_IndexOfRankObject;
                m_RankBubbleTransformRanks[iRankIndex].m_EndPos    
                                                    = m_RankBubbleOriginalPositions[i].transform;
                m_RankBubbleTransformRanks[iRankIndex].StartAnimation();

                m_PlayerList[i].m_LastPosition = i;
                IconsAnimationFlag = true;
            }
        }
        
        // The icons pulse when any row moved or when a redraw is forced.
        if (IconsAnimationFlag || ForceRedraw)
        {
            m_RankBubblePulsateIcons.StartAnimation();
        }
    }

    public void SiRemovePlayer(String playerName)
    {
        SoundManager.Play("bg_sfx_01_ui_ok");
        // Removes only the first entry with that name. The list is redrawn and the rank rows
        // rebuilt and force-redrawn even when no name matched.
        for(int i = 0; i < m_PlayerList.Count; ++i)
        {
            if(m_PlayerList[i].m_Name == playerName)
            {
                m_PlayerList.RemoveAt(i);
                break;
            }
        }
		UpdatePlayerList();
        InitRankDisplay();
        SiUpdateRankDisplay(-1, true);
    }
    
    public void SiStartGame(string strIdent, string strCat, int iDA, int iQuantity)
    {
        // Switches to the game state first. The rank bubble is built only when coming from another
        // state, so consecutive games keep it.
        SwitchStates(GAME_STATE);

        int iCatIndex   = 0;
        // Uses the last category whose name matches. If none matches, category 0 is used.
        for (int i = 0; i < m_GameSetupDisplay.m_Categories.Length; i++)
        {
            if (strCat.Equals(m_GameSetupDisplay.m_Categories[i].m_strCategoryName))
                iCatIndex = i;
        }

        Texture gameIcon            = m_GameSetupDisplay.m_Categories[iCatIndex].GetGameIcon(strIdent);
        Texture categoryIcon        = m_GameSetupDisplay.m_Categories[iCatIndex].GetCategoryIcon();
        // The game icon and its "desc_" tooltip go into the result column for this game number.
        // The counter must stay below the number of result icons.
        m_IconResultScreenIconGames[m_iNumCurrentGame].renderer.material.mainTexture  = gameIcon;
        ToolTipScript tt            = (ToolTipScript) m_IconResultScreenIconGames[m_iNumCurrentGame].GetComponent("ToolTipScript");
        tt.m_strIdent               = "desc_" + strIdent;

        // Settings are stored before the game is loaded, then the column counter advances for the
        // next game.
        m_GameSetupScript.StoreGameSettings(strCat, strIdent, iDA, iQuantity, gameIcon, categoryIcon);
        m_GameSetupScript.LoadGame(strIdent);
        ++m_iNumCurrentGame;
    }
    
    public int SiStopGame()
    {
		// The difficulty is read from the current game manager before StopGame is called, and then
		// returned to the caller.
		int iDifficulty = m_GameSetupScript.GetCurrentGameMgr().GetDifficulty();
		m_GameSetupScript.StopGame(false);
		return iDifficulty;
    }
    
    public void SiShowResultScreen()
    {
		// Rows follow the same sort-and-reverse order as the rank bubble.
		m_PlayerList.Sort();
		m_PlayerList.Reverse();
		
		m_ResultScreenTitle.text    = HelperFunctions.GetLocalization().GetLocalized("online_session_result", "");

        for (int i = 0; i < m_PlayerList.Count; ++i)
        {
            m_ResultScreenPlayerNames[i].text                = m_PlayerList[i].m_Name;
            m_ResultScreenTotalScores[i].text                = m_PlayerList[i].m_TotalScore.ToString();
            for (int y = 0; y < 4; ++y)
            {
                // Game scores sit in a flat array, four per row. Example: row 2, game 3 is index
                // 2*4+3 = 11. Each profile needs at least four game scores.
                m_ResultScreenGameScores[i*4 + y].text       = m_PlayerList[i].m_ScoreGames[y].ToString();
            }
            m_IconResultScreenRankIcons[i].renderer.enabled  = true;
            m_ResultScreenPlayerNames[i].renderer.enabled    = true;
            m_ResultScreenTotalScores[i].renderer.enabled    = true;
            for (int y = 0; y < 4; ++y)
            {
                m_ResultScreenGameScores[i*4 + y].renderer.enabled = true;
            }
        }
        // Rows from the player count up to 6 are hidden, including all four of their score cells.
        for (int x = m_PlayerList.Count; x < 6; x++)
        {
            m_IconResultScreenRankIcons[x].renderer.enabled  = false;
            m_ResultScreenPlayerNames[x].renderer.enabled    = false;
            m_ResultScreenTotalScores[x].renderer.enabled    = false;
            for (int y = 0; y < 4; y++)
            {
                m_ResultScreenGameScores[x*4 + y].renderer.enabled = false;
            }
        }
        
        // The state switch comes last, so the table is filled before the result animations start.
        SwitchStates(RESULT_STATE);
    }
    
    public void SiSendPictureChat(String playerName, int chatIconIndex)
    {                
        SoundManager.Play("bg_sfx_67_ws_ballsqueeze");
        
        int index   = -1;
        // The search starts at slot 1, skipping the local player. Bubble arrays start at 0 for
        // slot 1, so a name in slot 3 uses bubble 2. The loop bound comes from the player list's
        // count, not from the slot count.
        for (int i = 1; i < m_PlayerList.Count; ++i)
        {
            if (m_PlayerListPlayerNames[i].text == playerName)
            {
                index = i - 1;
                break;
            }
        }
        
        if (index == -1)
        {
            Debug.Log("PictureChat: No " + playerName + " found");
            return;
        }

        // Rejects an icon index outside the session's picture message array, logging instead of
        // throwing.
        if (chatIconIndex < 0 || chatIconIndex >= m_OnlineSession.m_PictureMessages.Length)
        {
            Debug.Log("PictureChat: Invalid picture index " + chatIconIndex);
            return;
        }
        
        // Remove any previous smileys
        if (m_SmiliesForPlayerList[index] != null)
        {
            Destroy(m_SmiliesForPlayerList[index].gameObject);
        }

        // Bubble anim
        m_PlayerListChatBubbles[index].renderer.enabled    = true;
        
        // Grin
        m_SmiliesForPlayerList[index]                            = (Transform)Instantiate(m_OnlineSession.m_PictureMessages[chatIconIndex], m_PlayerListChatBubbleAnchors[index].position, m_PlayerListChatBubbleAnchors[index].rotation);
        m_SmiliesForPlayerList[index].parent                     = m_PlayerListChatBubbles[index].transform;

        // Fade in smiley
        m_PlayerListChatBubblesFadeOut[index].StopAnimation();
        m_PlayerListChatBubblesFadeIn[index].StartAnimation();
        m_PlayerListChatBubblesScaleIn[index].StartAnimation();
        
        m_fTimeLeftForChatBubblePlayerListFadeOut[index] = 2.5f;
    }
    
    public void SiUpdatePlayerData(OnlineSessionProfile  playerProfile)
    {
        // Replaces the stored object for the first name match with the new one, so fields such as
        // scores and last position now come from the new profile. Slots are redrawn even when no
        // name matched.
        for (int i = 0; i < m_PlayerList.Count; ++i)
        {
            if (m_PlayerList[i].m_Name == playerProfile.m_Name)
            {
                m_PlayerList[i] = playerProfile;
                break;
            }
        }
        UpdatePlayerList();
    }
    
    // Send--------------------------------------------------
    public void SoSendLocalPlayerData()
    {
    }
    
    public void SoSendPictureChat(int chatIconIndex)
    {
        SoundManager.Play("bg_sfx_15_ui_popup");
        // Start animation
        m_PictureChatBubbleFadeOut[chatIconIndex].StopAnimation();
        m_PictureChatBubbleScaleIn[chatIconIndex].StartAnimation();
        m_PictureChatBubbleFadeIn[chatIconIndex].StartAnimation();
        
        // Update fades this bubble out after 1.5 seconds, blocking all chat buttons until then.
        m_fTimeLeftForChatBubbleButtomFadeOut[chatIconIndex] = 1.5f;

		// The listener is fetched from the session on every send. The message is sent only when
		// one is set; the local animation plays either way.
		m_Listener = m_OnlineSession.GetListener();
		if (m_Listener != null)
		{
	        m_Listener.SendPictureMessage((int) chatIconIndex);
		}
    }	
	
	public void SoAddBuddy(String buddyName)
	{
        List<OnlineSessionProfile> list = m_PlayerList;
        // Finds the first profile with this exact name. With no match it logs and returns without
        // inviting anyone.
        OnlineSessionProfile selPlayer = list.Find(
        delegate (OnlineSessionProfile osp)
        {
            if (osp.m_Name == buddyName) 
            {
                return true;
            }
            else return false;
        }   
        );
        
        if (selPlayer == null)
        {
            Debug.Log("PictureChat: No " + buddyName + " found");
            return;
        }
            
        // The invite carries the name and the icon index from the player's profile.
        m_OnlineSession.InviteBuddy(buddyName, selPlayer.m_PlayerIconIndex);
	}
	
	public Boolean CheckOnlineChallengeReminder()
	{
            // Always returns true.
            return true;
	}

}  // class OnlineSessionScript
