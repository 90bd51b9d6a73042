/*
 * Runs a five-slot carousel of profile cards. It serves two modes: picking a profile to compare
 * scores with, and a buddy list with invitations, duels, deletion and picture messages.
 * InitCardSlider creates one card per anchor and fills it from the parallel name and local-flag
 * lists that LoadProfileNames builds. ButtonRelease moves m_iCurrentSelectedProfile and calls
 * StartAnimation to slide the strip by one slot. Panels appear and disappear by translating their
 * transforms on or off screen, and a bool per panel makes each shift happen once. Reads from other
 * local profiles switch the handler's active profile and then switch it back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class CardSliderScript : CBGInterface
{
	private const string TEXT_MESH = "TextMesh";

	private const string CITY = "city";

	private const string COLOR = "color";

	private const string HOBBY = "hobby";

	private const string GENDER = "gender";

	private const string COUNTRY = "country";

	private const string FOOD = "food";

	private const string BIRTHDATE = "birthdate";

	private const string AGE = "age";

	private const string NAME = "name";

	private const string PRIVACY = "privacy";

	private const string PLAYER_NAME = "PlayerName";

	private const string PLAYER_RANK = "PlayerRank";

	private const string BRAIN_CAPACITY = "BrainCapacity";

	private const string TROPHY_COUNT = "TrophyCount";

	private const string ICON_PLAYERRANK = "Icon_PlayerRank";

	private const string PLAYER_ICON = "Icon_Playericon";

	private const string ICON_CITY = "Icon_City";

	private const string ICON_COUNTRY = "Icon_Country";

	private const string ICON_COLOR = "Icon_Color";

	private const string ICON_HOBBY = "Icon_Hobby";

	private const string ICON_GENDER = "Icon_Gender";

	private const string ICON_FOOD = "Icon_Food";

	private const string ICON_BIRTHDATE = "Icon_Birthdate";

	private const string ICON_AGE = "Icon_Age";

	private const string ICON_TROPHY = "Icon_Trophies";

	private const string RIGHT = "_Right";

	private const string LEFT = "_Left";

	private const string OPEN = "Open";

	private const string PUBLIC = "Public";

	private const string PRIVATE = "Private";

	private const string ANIM_FADING = "AnimFading";

	private const string ANIM_SCALING = "AnimScaling";

	private const string ANIM_POSITION = "AnimPosition";

	private const string ANIM_FADE = "AnimFade";

	private const string ANIM_SCALE = "AnimScale";

	private const string ANIM_TRANSFORM = "AnimTransform";

	private const string CARD_SLIDER = "CardSlider";

	private const string MOVE_LEFT = "move_left";

	private const string MOVE_RIGHT = "move_right";

	private const string BACK = "back";

	private const string COMPARE = "compare";

	private const string ADD = "add";

	private const string DELETE = "delete";

	private const string CHALLENGE = "challenge";

	private const string BUDDY = "buddy";

	private const string WARNING = "warning";

	private const string TEXT_INPUT = "text_input";

	private const string CANCEL = "cancel";

	private const string OK = "ok";

	private const string STR_INVITATION_HEADER = "invitation_screen_header_name";

	/// <summary>
	/// Slot numbers of the five anchors in m_ProfileCardPositions, from left to right.
	/// StartAnimation and SliderCard assume exactly these five slots, so the anchor array needs
	/// five entries.
	/// </summary>
	private const int LEFT2_CARD = 0;

	private const int LEFT1_CARD = 1;

	private const int MIDDLE_CARD = 2;

	private const int RIGHT1_CARD = 3;

	private const int RIGHT2_CARD = 4;

	/// <summary>
	/// Material alpha per slot distance from the middle: the centre card is opaque, its neighbours
	/// are partly faded and the outer pair is invisible.
	/// </summary>
	private const float FULL_OPACITY = 1f;

	private const float LOW_OPACITY = 0.6f;

	private const float LOWEST_OPACITY = 0f;

	/// <summary>
	/// Uniform localScale per slot distance, applied to all three axes. The outer slots use 40, the
	/// neighbours 80 and the centre 100.
	/// </summary>
	private const float FULL_SCALE = 100f;

	private const float LOW_SCALE = 80f;

	private const float LOWEST_SCALE = 40f;

	/// <summary>
	/// Upper bound in seconds for one scroll animation. StartAnimation uses the time since the last
	/// scroll when that is shorter, so fast clicking speeds the strip up.
	/// </summary>
	private const float NORMAL_SCROLLTIME = 0.25f;

	private const string WS_CONTROL_CENTER = "WS_ControlCenter";

	/// <summary>
	/// Set by InitCardSlider and cleared by Exit. OnGUI ignores keyboard input while this is false.
	/// </summary>
	private bool m_bActive;

	/// <summary>
	/// Seconds since the last scroll. Update adds to it every frame and StartAnimation resets it to
	/// zero.
	/// </summary>
	private float m_fScrollTimer;

	public Transform[] m_ProfileCardPositions;

	public Transform m_Root;

	public Transform m_CompareControlLayer;

	public Transform m_BuddyControlLayer;

	public Transform m_PictureChat;

	public Transform m_InvitationBuddyTextBox;

	public Transform m_DuellWaitScreen;

	public Transform m_WarningScreen;

	public Transform m_CollisionPlaneBG;

	public Transform m_CollisionPlane;

	public Transform m_BuddyInvitationList;

	public Transform[] m_InvitationListEntry;

	public Texture[] m_BG_TexArray;

	public Texture m_TextInputAlphaMask;

	public Texture m_WaitingScreenAlphaMask;

	public Texture m_InvitationListAlphaMask;

	public Texture[] m_OnlineStatusTex;

	public Texture m_WarningScreenAlphaMask;

	private WS_ProfileHandler m_ProfileHandler;

	private WS_ControlCenter m_ControlScript;

	private WS_OnlineSession m_OnlineSessionScript;

	/// <summary>
	/// Handler index of the player's own active profile, captured in InitCardSlider.
	/// SetProfileCardData restores it after reading another profile.
	/// </summary>
	private int m_iActiveProfile = -1;

	private int m_iSelectedProfileIndex;

	/// <summary>
	/// Index into m_strProfileNameList of the profile shown in slot 0. The middle card shows
	/// GetRealIndex(MIDDLE_CARD), which is two entries further on with wrap-around.
	/// </summary>
	private int m_iCurrentSelectedProfile;

	private int m_iNumProfiles;

	/// <summary>
	/// Invitation page currently shown. Each page holds three invitations, so page p covers
	/// invitations 3p to 3p+2.
	/// </summary>
	private int m_iActivePage;

	/// <summary>
	/// Invitation index remembered between InvitationAccept and the InvitationAccepted callback, so
	/// the callback can unblock the right row.
	/// </summary>
	private int index;

	public Transform m_Card;

	/// <summary>
	/// Live cards, kept in slot order: StartAnimation removes cards that leave the strip and
	/// inserts new ones at the front or the end. UpdatebuddyInfo relies on index 2 being the middle
	/// card.
	/// </summary>
	private List<SliderCard> m_CardList = new List<SliderCard>();

	private string m_strSelectedProfileName;

	private bool m_bBuddyList;

	private bool m_bKeyPressed;

	private bool m_bCountdownStarted;

	/// <summary>
	/// Each visibility flag records whether its panel is currently translated onto the screen. The
	/// show and hide methods translate only when the flag differs from the request, so repeated
	/// calls never stack offsets.
	/// </summary>
	private bool m_bPictureChatVisible = true;

	private bool m_bCardSliderVisible = true;

	private bool m_bCompareControlVisible = true;

	private bool bNavigationVisible = true;

	private bool m_bTextBoxVisible;

	private bool m_bWarningVisible;

	private bool m_bCountdownVisible;

	private bool m_bBuddyControlVisible;

	private float m_fAnimationTimer;

	private float m_fCountdownTimer;

	/// <summary>
	/// Parallel to m_bLocalProfil: entry i is a profile name, and m_bLocalProfil[i] says whether it
	/// is a local profile (true) or a buddy (false). Both lists are filled, cleared and indexed
	/// together.
	/// </summary>
	private List<string> m_strProfileNameList = new List<string>();

	private List<bool> m_bLocalProfil = new List<bool>();

	/// <summary>
	/// Groups that LoadProfileNames includes, set through SetProfileFlags. Local profiles and
	/// buddies default to on; the player's own profile defaults to off.
	/// </summary>
	private bool m_bLocalProfiles = true;

	private bool m_bBuddyProfiles = true;

	private CBGInterface m_CallbackScript;

	/// <summary>
	/// Alpha, scale and local position of each slot, captured when InitCardSlider builds the cards.
	/// StartAnimation places each new card with the values stored for slot 0 or slot 4.
	/// </summary>
	private float[] m_fStartFadeAlphas;

	private Vector3[] m_vStartScale;

	private Vector3[] m_vStartTransformPos;

	/// <summary>
	/// True while m_Root sits 1000 units off to the side. Every translate of the root checks this
	/// flag first so the offset is applied and undone exactly once.
	/// </summary>
	private bool m_bIsRootTranslated;

	private bool m_bIsPictureChatTranslated;

	private bool m_bOwnProfile;

	/// <summary>
	/// True while the buddy-name text box is open. It enables keyboard capture in OnGUI and makes
	/// the show and remove methods for the text box safe to call twice.
	/// </summary>
	private bool m_bTextBoxShown;

	public TextMesh[] m_InvitationPlayerNames;

	public TextMesh[] m_InvitationDates;

	public GameObject[] m_InvitationPlayerIcons;

	public TextMesh m_InvitationPageDisplayText;

	public TextMesh m_InvitationHeader;

	public TextMesh m_InputText;

	public TextMesh m_TimerText;

	public TextMesh m_TextBoxMessage;

	public TextMesh m_TextBoxtitle;

	public TextMesh m_WarningText;

	public TextMesh m_DuelWaitingTitle;

	public TextMesh m_DuelWaitingText;

	public TextMesh m_DuelFailedText;

	public ButtonScript m_TextBoxClearButton;

	public ButtonScript m_TextBoxOKButton;

	public ButtonScript[] m_InviteAccepted;

	public ButtonScript[] m_InviteDeclined;

	public ButtonScript m_DuellButton;

	public ButtonScript m_InviteButton;

	public ButtonScript m_RemoveButton;

	public ButtonScript m_CompareButton;

	public AnimPosition m_PictureChatTransformIn;

	public AnimPosition m_PictureChatTransformOut;

	public AnimScaling[] m_PictureChatBubbleScaleIn;

	public AnimFading[] m_PictureChatBubbleFadeIn;

	public AnimFading[] m_PictureChatBubbleFadeOut;

	/// <summary>
	/// Seconds left before each picture-chat bubble fades out. SoSendPictureChat sets the value and
	/// Update counts it down.
	/// </summary>
	public float[] m_fTimeLeftForChatBubbleButtomFadeOut;

	public Texture[] m_PictureChatIconTextures;

	public ButtonScript[] m_PictureChatButton;

	/// <summary>
	/// Bubble whose fade-out timer Update is running, or -1 when there is none.
	/// </summary>
	private int m_iSelectedChatBubble = -1;

	private void Start()
	{
		// The card root and the picture chat start shifted off screen. SetVisible,
		// ShowInvitationList and the buddy-list branch of InitCardSlider shift them back.
		m_Root.Translate(1000f, 0f, 0f);
		m_bIsRootTranslated = true;
		m_fStartFadeAlphas = new float[m_ProfileCardPositions.Length];
		m_vStartScale = new Vector3[m_ProfileCardPositions.Length];
		m_vStartTransformPos = new Vector3[m_ProfileCardPositions.Length];
		m_PictureChat.Translate(5000f, 0f, 0f);
		m_bIsPictureChatTranslated = true;
		// One timer per bubble, all at zero, so Update does nothing until a picture message is
		// sent.
		m_fTimeLeftForChatBubbleButtomFadeOut = new float[m_PictureChatBubbleFadeIn.Length];
		for (int i = 0; i < m_fTimeLeftForChatBubbleButtomFadeOut.Length; i++)
		{
			m_fTimeLeftForChatBubbleButtomFadeOut[i] = 0f;
		}
	}

	public void SetOnlineSessionScript(WS_OnlineSession script)
	{
		m_OnlineSessionScript = script;
	}

	/// <summary>
	/// Builds the cards and loads the profile list. Button states come first and depend on the
	/// login state; then one card per anchor is created with its slot's alpha and scale, and those
	/// values are recorded. Finally the names are loaded and InitProfileCards fills the cards.
	/// Callers that reuse the slider must first destroy the old cards and clear both lists, as Exit
	/// and ReloadBuddyList do, because this method only appends.
	/// </summary>
	public void InitCardSlider(bool bBuddyList)
	{
		m_bActive = true;
		if (m_OnlineSessionScript.IsUserLoggedIn())
		{
			if (m_ProfileHandler == null)
			{
				GameObject controlCenterObj = HelperFunctions.GetControlCenterObj();
				m_ControlScript = (WS_ControlCenter)controlCenterObj.GetComponent("WS_ControlCenter");
				m_ProfileHandler = m_ControlScript.m_ProfileHandler;
			}
			bool bBuddyListFull = false;
			// At 50 or more buddies the invite button is greyed out.
			if (m_ProfileHandler.GetBuddyCount() >= 50)
			{
				bBuddyListFull = true;
			}
			m_InviteButton.SetBlockTex(bBuddyListFull);
			m_RemoveButton.SetBlockTex(false);
			m_CompareButton.SetBlockTex(false);
			m_DuellButton.m_strBlockedToolTipIdent = "buddy_list_challenge_grey_button";
			SetPictureMessageBlockTexToolTipIdent("buddy_list_picture_message_grey_buttons");
		}
		else
		{
			m_DuellButton.m_strBlockedToolTipIdent = "no_online_connection";
			m_InviteButton.m_strBlockedToolTipIdent = "no_online_connection";
			m_RemoveButton.m_strBlockedToolTipIdent = "no_online_connection";
			m_InviteButton.SetBlockTex(true);
			m_RemoveButton.SetBlockTex(true);
			m_CompareButton.SetBlockTex(true);
			SetPictureMessageBlockTexToolTipIdent("no_online_connection");
		}
		// The duel button starts blocked in both branches. Only SetOnlineStatus unblocks it, and
		// only after a buddy card reports in while the user is logged in.
		m_DuellButton.SetBlockTex(true);
		for (int i = 0; i < m_ProfileCardPositions.Length; i++)
		{
			Transform transform = UnityEngine.Object.Instantiate(m_Card, m_Card.position, m_Card.rotation) as Transform;
			transform.parent = m_Root;
			SliderCard item = new SliderCard(transform, i, 0);
			m_CardList.Add(item);
			m_CardList[i].SetPosition(m_ProfileCardPositions[i], i);
			float fScale = 0f;
			Vector3 vector = default(Vector3);
			// Every renderer in the card's hierarchy gets the slot's alpha, not just the root
			// renderer. For example, a card in slot 1 or 3 ends up with alpha 0.6 on all its
			// parts.
			Component[] componentsInChildren = m_CardList[i].m_Root.GetComponentsInChildren(typeof(Transform));
			foreach (Component component in componentsInChildren)
			{
				Transform transform2 = (Transform)component;
				if (!(transform2.renderer == null))
				{
					Color color = transform2.renderer.material.color;
					switch (i)
					{
					case MIDDLE_CARD:
						color.a = FULL_OPACITY;
						break;
					case LEFT1_CARD:
					case RIGHT1_CARD:
						color.a = LOW_OPACITY;
						break;
					case LEFT2_CARD:
					case RIGHT2_CARD:
						color.a = LOWEST_OPACITY;
						break;
					}
					transform2.renderer.material.color = color;
				}
			}
			switch (i)
			{
			case MIDDLE_CARD:
				fScale = FULL_SCALE;
				break;
			case LEFT1_CARD:
			case RIGHT1_CARD:
				fScale = LOW_SCALE;
				break;
			case LEFT2_CARD:
			case RIGHT2_CARD:
				fScale = LOWEST_SCALE;
				break;
			}
			vector.z = (vector.y = (vector.x = fScale));
			m_CardList[i].m_Root.localScale = vector;
			// These per-slot values are read only when StartAnimation creates replacement cards
			// for slot 0 or slot 4.
			m_fStartFadeAlphas[i] = m_CardList[i].m_Root.renderer.material.color.a;
			m_vStartScale[i] = m_CardList[i].m_Root.localScale;
			m_vStartTransformPos[i] = m_CardList[i].m_Root.localPosition;
		}
		// The offline branch above skips the handler lookup, so the control centre and profile
		// handler are fetched here when still missing.
		if (m_ProfileHandler == null)
		{
			GameObject controlCenterObj2 = HelperFunctions.GetControlCenterObj();
			m_ControlScript = (WS_ControlCenter)controlCenterObj2.GetComponent("WS_ControlCenter");
			m_ProfileHandler = m_ControlScript.m_ProfileHandler;
		}
		m_ControlScript.GameWindowCompareFadeIn();
		m_iActiveProfile = m_ProfileHandler.GetActiveProfileIndex();
		m_iCurrentSelectedProfile = 0;
		m_iNumProfiles = m_ProfileHandler.GetProfileQuantity();
		LoadProfileNames();
		// This branch reads the m_bBuddyList field, not the bBuddyList parameter. SetVisible
		// assigns the field before calling this method.
		if (m_bBuddyList)
		{
			if (m_ProfileHandler.GetBuddyCount() <= 0)
			{
				m_ControlScript.TriggerEvent("Chars_NoBuddy");
			}
			// With no buddies to show, the invite text box opens instead. InitProfileCards is
			// skipped, so the freshly created cards stay with their prefab contents.
			if (m_strProfileNameList.Count == 0)
			{
				ShowInvitationBuddyTextBox();
				return;
			}
			if (m_bIsPictureChatTranslated)
			{
				m_PictureChat.Translate(-5000f, 0f, 0f);
				m_bIsPictureChatTranslated = false;
			}
			m_PictureChatTransformIn.StartAnimation();
		}
		InitProfileCards();
	}

	public void SetCallbackScript(CBGInterface script)
	{
		m_CallbackScript = script;
	}

	private void InitProfileCards()
	{
		// Card i shows profile m_iCurrentSelectedProfile + i, wrapping to 0 at the end of the
		// list. For example, with 4 names and a current index of 3, cards 0 to 4 show profiles 3,
		// 0, 1, 2 and 3.
		if (m_strProfileNameList.Count > 0)
		{
			int iProfile = m_iCurrentSelectedProfile;
			for (int i = 0; i < m_ProfileCardPositions.Length; i++)
			{
				if (iProfile >= m_strProfileNameList.Count)
				{
					iProfile = 0;
				}
				m_CardList[i].SetProfileIndex(iProfile);
				if (m_bLocalProfil[iProfile])
				{
					SetProfileCardData(m_CardList[i], m_strProfileNameList[iProfile]);
				}
				else
				{
					SetProfileCardDataForbuddys(m_CardList[i], m_strProfileNameList[iProfile]);
				}
				// In buddy mode only the middle card gets an online indicator, which shows offline
				// until the requested buddy info arrives. The others hide it.
				if (i == 2 && m_bBuddyList)
				{
					m_ProfileHandler.SetActiveBuddyProfile(m_strProfileNameList[GetRealIndex(MIDDLE_CARD)]);
					SetProfileCardOnlineFlag(m_CardList[i], true, false);
					m_OnlineSessionScript.RequestBuddyInfo(m_strProfileNameList[iProfile], this);
				}
				else
				{
					SetProfileCardOnlineFlag(m_CardList[i], false, false);
				}
				iProfile++;
			}
			SetAllPictureChatButtonsBlockTex(true);
			CheckIfScoreAvaible();
		}
		else
		{
			// With no profiles at all, each card gets an empty name. SetProfileCardData then only
			// restores the active profile and leaves the card fields as they are.
			for (int j = 0; j < m_ProfileCardPositions.Length; j++)
			{
				SetProfileCardData(m_CardList[j], "");
			}
		}
	}

	public void SetOnlineStatus(string strName, bool bOnline)
	{
		// Matches cards by the profile name at their list position. It assumes m_CardList order
		// equals slot order, since GetRealIndex(i) maps list index i to a slot offset.
		for (int i = 0; i < m_CardList.Count; i++)
		{
			if (m_strProfileNameList[GetRealIndex(i)].Equals(strName) && !(m_CardList[i].m_Root == null))
			{
				SetProfileCardOnlineFlag(m_CardList[i], true, bOnline);
				// When logged in, a matching card also unblocks the duel and picture-chat buttons.
				if (m_OnlineSessionScript.IsUserLoggedIn())
				{
					m_DuellButton.SetBlockTex(false);
					SetAllPictureChatButtonsBlockTex(false);
				}
			}
		}
	}

	private void Update()
	{
		// Scroll timing uses accumulated frame time. StartAnimation clamps and resets it.
		m_fScrollTimer += Time.deltaTime;
		if (m_bCountdownStarted)
		{
			m_fCountdownTimer -= Time.deltaTime;
			// The display truncates toward zero. A timer started at 31 shows 30 on the first frame
			// and 0 during the final second.
			m_TimerText.text = ((int)m_fCountdownTimer).ToString();
			if (m_fCountdownTimer <= 0f)
			{
				m_bCountdownStarted = false;
				SoundManager.Play("bg_sfx_20_ui_timeup");
				SoundManager.StopSound("bg_sfx_19_ui_ticktack");
				StopCountdown();
			}
		}
		// While a bubble's timer runs, all picture buttons stay blocked. When it reaches zero, the
		// fade-out starts and the buttons and their tooltip come back.
		if (m_iSelectedChatBubble >= 0 && m_fTimeLeftForChatBubbleButtomFadeOut[m_iSelectedChatBubble] > 0f)
		{
			m_fTimeLeftForChatBubbleButtomFadeOut[m_iSelectedChatBubble] -= Time.deltaTime;
			SetAllPictureChatButtonsBlockTex(true);
			if (m_fTimeLeftForChatBubbleButtomFadeOut[m_iSelectedChatBubble] <= 0f)
			{
				m_PictureChatBubbleFadeOut[m_iSelectedChatBubble].StartAnimation();
				SetAllPictureChatButtonsBlockTex(false);
				SetPictureMessageBlockTexToolTipIdent("buddy_list_picture_message_grey_buttons");
				m_iSelectedChatBubble = -1;
			}
		}
	}

	public void UpdatebuddyInfo(string strBuddyName, bool bOnline)
	{
		// Only the middle card's buddy is updated. Replies for buddies that have already scrolled
		// away are ignored.
		if (strBuddyName.Equals(m_strProfileNameList[GetRealIndex(MIDDLE_CARD)]))
		{
			SetProfileCardOnlineFlag(m_CardList[2], true, bOnline);
		}
	}

	private void SetProfileCardOnlineFlag(SliderCard ProfileCard, bool bShow, bool bOnline)
	{
		// Cards destroyed in the same frame compare equal to null under Unity's object equality,
		// so this returns early instead of touching their children.
		if (ProfileCard.m_Root == null)
		{
			return;
		}
		Transform transform = ProfileCard.m_Root.Find("Open").Find("Icon_State");
		transform.renderer.enabled = bShow;
		ToolTipScript toolTipScript = (ToolTipScript)transform.GetComponent(typeof(ToolTipScript));
		if (bShow)
		{
			// Online status texture 0 means online and texture 1 means offline. The tooltip ident
			// changes with it.
			if (bOnline)
			{
				toolTipScript.m_strIdent = "profile_card_top_online";
				transform.renderer.material.mainTexture = m_OnlineStatusTex[0];
			}
			else
			{
				toolTipScript.m_strIdent = "profile_card_top_offline";
				transform.renderer.material.mainTexture = m_OnlineStatusTex[1];
			}
		}
		transform = ProfileCard.m_Root.Find("Open").Find("State_Bg");
		transform.renderer.enabled = bShow;
	}

	private void SetProfileCardDataForbuddys(SliderCard ProfileCard, string strProfileName)
	{
		// Makes this buddy the handler's active buddy so the following Get calls read its data.
		// The active buddy is left changed afterwards.
		m_ProfileHandler.SetActiveBuddyProfile(strProfileName);
		int iPrivacy = Convert.ToInt32(m_ProfileHandler.GetBuddyData("privacy"));
		// The privacy value indexes the background textures directly, so m_BG_TexArray needs one
		// entry per privacy level, 0 to 2. The same texture serves as the normal, hover and
		// pressed state.
		ProfileCard.SetPrivacy(iPrivacy, m_BG_TexArray[iPrivacy], m_BG_TexArray[iPrivacy], m_BG_TexArray[iPrivacy]);
		ProfileCard.SetPlayerIcon(m_ProfileHandler.GetActiveBuddyIcon());
		ProfileCard.SetPlayerName(m_strProfileNameList[GetRealIndex(ProfileCard.GetPositionIndex())]);
		// Privacy 0 shows everything, 1 shows only rank, score and trophies, and 2 shows only name
		// and icon. Fields above the buddy's level are left unset here and hidden by SetPrivacy.
		if (iPrivacy < 2)
		{
			ProfileCard.SetPlayerRank(m_ProfileHandler.GetBuddyRankName());
			ProfileCard.SetBrainCapacity(m_ProfileHandler.GetBuddyDailyHighscore(0).score.ToString());
			ProfileCard.SetTrophyCount(m_ProfileHandler.GetBuddyTrophyCount().ToString());
			ProfileCard.SetPlayerRankIcon(m_ProfileHandler.GetBuddyRankIcon());
		}
		if (iPrivacy < 1)
		{
			ProfileCard.SetCity(m_ProfileHandler.GetBuddyData("city"));
			// Birthdates are parsed with Australian English culture, which reads day before month.
			System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo("en-AU");
			ProfileCard.SetBDay(DateTime.Parse(m_ProfileHandler.GetBuddyData("birthdate"), provider));
			ProfileCard.SetFood(m_ProfileHandler.GetBuddyData("food"));
			ProfileCard.SetFavoriteColor(m_ProfileHandler.GetBuddyData("color"));
			ProfileCard.SetHobby(m_ProfileHandler.GetBuddyData("hobby"));
			ProfileCard.SetGender(m_ProfileHandler.GetBuddyData("gender"));
			ProfileCard.SetCountry(m_ProfileHandler.GetBuddyData("country"));
		}
	}

	private void SetProfileCardData(SliderCard ProfileCard, string strProfileName)
	{
		// Local profiles are read in full whatever their privacy. SetPrivacy hides the fields that
		// the level does not allow.
		if (strProfileName != "")
		{
			m_ProfileHandler.SetActiveProfile(strProfileName);
			int iPrivacy = Convert.ToInt32(m_ProfileHandler.GetUserData("privacy"));
			ProfileCard.SetPrivacy(iPrivacy, m_BG_TexArray[iPrivacy], m_BG_TexArray[iPrivacy], m_BG_TexArray[iPrivacy]);
			ProfileCard.SetPlayerName(m_strProfileNameList[GetRealIndex(ProfileCard.GetPositionIndex())]);
			ProfileCard.SetPlayerRank(m_ProfileHandler.GetPlayerRankName());
			ProfileCard.SetBrainCapacity(m_ProfileHandler.GetDailyHighscore(0).score.ToString());
			ProfileCard.SetTrophyCount(m_ProfileHandler.GetTrophyCount().ToString());
			ProfileCard.SetPlayerIcon(m_ProfileHandler.GetPlayerIcon());
			ProfileCard.SetPlayerRankIcon(m_ProfileHandler.GetPlayerRankIcon());
			ProfileCard.SetCity(m_ProfileHandler.GetUserData("city"));
			System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo("en-AU");
			ProfileCard.SetBDay(DateTime.Parse(m_ProfileHandler.GetUserData("birthdate"), provider));
			ProfileCard.SetFood(m_ProfileHandler.GetUserData("food"));
			ProfileCard.SetFavoriteColor(m_ProfileHandler.GetUserData("color"));
			ProfileCard.SetHobby(m_ProfileHandler.GetUserData("hobby"));
			ProfileCard.SetGender(m_ProfileHandler.GetUserData("gender"));
			ProfileCard.SetCountry(m_ProfileHandler.GetUserData("country"));
		}
		// Always restores the player's own profile, also for an empty name, so later reads of the
		// active profile are not left pointing at another card's profile.
		m_ProfileHandler.SetActiveProfile(m_iActiveProfile);
	}

	public void SetVisible(bool bBuddyList)
	{
		// Only acts while the root is off screen, so a second call does nothing until Exit hides
		// the root again.
		if (m_bIsRootTranslated)
		{
			m_Root.Translate(-1000f, 0f, 0f);
			m_bIsRootTranslated = false;
			if (m_bBuddyList != bBuddyList)
			{
				m_bBuddyList = bBuddyList;
				// Collision planes are enabled only in compare mode.
				m_CollisionPlaneBG.gameObject.active = !m_bBuddyList;
				m_CollisionPlane.gameObject.active = !m_bBuddyList;
			}
			// The card list is still empty at this point, because Exit cleared it. This call
			// therefore only sets the visibility flag and starts the picture-chat animation; the
			// cards are then created at their anchors by InitCardSlider.
			SetControlPanelVisible(true);
			SetSliderScreenVisible(true);
			InitCardSlider(bBuddyList);
		}
	}

	public int GetRealIndex(int iIndexModifier)
	{
		// Walks the offset one step at a time and wraps at both ends. For example, with 4 names, a
		// current index of 3 and an offset of 2, the walk goes 3, then 4 which wraps to 0, then 1,
		// and returns 1.
		int iProfile = m_iCurrentSelectedProfile;
		while (iIndexModifier != 0)
		{
			if (iIndexModifier < 0)
			{
				iProfile--;
				iIndexModifier++;
				if (iProfile < 0)
				{
					iProfile = m_strProfileNameList.Count - 1;
				}
			}
			else if (iIndexModifier > 0)
			{
				iProfile++;
				iIndexModifier--;
				if (iProfile >= m_strProfileNameList.Count)
				{
					iProfile = 0;
				}
			}
		}
		return iProfile;
	}

	private void StartAnimation(bool bLeft)
	{
		// Animation duration is the time since the previous scroll, capped at 0.25 s. A click 0.1
		// s after the last one animates in 0.1 s, while a click after a long pause takes 0.25 s.
		if (m_fScrollTimer >= NORMAL_SCROLLTIME)
		{
			m_fScrollTimer = NORMAL_SCROLLTIME;
		}
		// Iterates backward because cards leaving the strip are removed from m_CardList inside the
		// loop.
		for (int iCard = m_CardList.Count - 1; iCard >= 0; iCard--)
		{
			float fTargetScale = 0f;
			float fStartScale = 0f;
			float fEnd = 0f;
			float fStart = 0f;
			Transform newPositionAnchor = null;
			Transform endPos = null;
			bool bUnknownPosition = false;
			// The slot is read before StartAnimations shifts it. Each case sets this card's start
			// and target anchor, alpha and scale for one step left (bLeft) or right.
			int positionIndex = m_CardList[iCard].GetPositionIndex();
			switch (positionIndex)
			{
			case MIDDLE_CARD:
				fStart = FULL_OPACITY;
				fEnd = LOW_OPACITY;
				fStartScale = FULL_SCALE;
				fTargetScale = LOW_SCALE;
				newPositionAnchor = m_ProfileCardPositions[MIDDLE_CARD];
				endPos = ((!bLeft) ? m_ProfileCardPositions[RIGHT1_CARD] : m_ProfileCardPositions[LEFT1_CARD]);
				break;
			case RIGHT1_CARD:
				if (bLeft)
				{
					fStart = LOW_OPACITY;
					fEnd = FULL_OPACITY;
					fStartScale = LOW_SCALE;
					fTargetScale = FULL_SCALE;
					newPositionAnchor = m_ProfileCardPositions[RIGHT1_CARD];
					endPos = m_ProfileCardPositions[MIDDLE_CARD];
				}
				else
				{
					fStart = LOW_OPACITY;
					fEnd = LOWEST_OPACITY;
					fStartScale = LOW_SCALE;
					fTargetScale = LOWEST_SCALE;
					newPositionAnchor = m_ProfileCardPositions[RIGHT1_CARD];
					endPos = m_ProfileCardPositions[RIGHT2_CARD];
				}
				break;
			case RIGHT2_CARD:
				if (bLeft)
				{
					fStart = LOWEST_OPACITY;
					fEnd = LOW_OPACITY;
					fStartScale = LOWEST_SCALE;
					fTargetScale = LOW_SCALE;
					newPositionAnchor = m_ProfileCardPositions[RIGHT2_CARD];
					endPos = m_ProfileCardPositions[RIGHT1_CARD];
				}
				else
				{
					// The card in slot 4 leaves the strip when scrolling right. StartAnimations
					// pushes its slot past 4 and destroys it, so these values never animate.
					fStart = LOWEST_OPACITY;
					fEnd = LOWEST_OPACITY;
					fStartScale = LOWEST_SCALE;
					fTargetScale = LOWEST_SCALE;
					newPositionAnchor = m_ProfileCardPositions[LEFT2_CARD];
					endPos = m_ProfileCardPositions[LEFT2_CARD];
				}
				break;
			case LEFT2_CARD:
				if (bLeft)
				{
					// The card in slot 0 leaves the strip when scrolling left. StartAnimations
					// takes it to slot -1 and destroys it.
					fStart = LOWEST_OPACITY;
					fEnd = LOWEST_OPACITY;
					fStartScale = LOWEST_SCALE;
					fTargetScale = LOWEST_SCALE;
					newPositionAnchor = m_ProfileCardPositions[RIGHT2_CARD];
					endPos = m_ProfileCardPositions[RIGHT2_CARD];
				}
				else
				{
					fStart = LOWEST_OPACITY;
					fEnd = LOW_OPACITY;
					fStartScale = LOWEST_SCALE;
					fTargetScale = LOW_SCALE;
					newPositionAnchor = m_ProfileCardPositions[LEFT2_CARD];
					endPos = m_ProfileCardPositions[LEFT1_CARD];
				}
				break;
			case LEFT1_CARD:
				if (bLeft)
				{
					fStart = LOW_OPACITY;
					fEnd = LOWEST_OPACITY;
					fStartScale = LOW_SCALE;
					fTargetScale = LOWEST_SCALE;
					newPositionAnchor = m_ProfileCardPositions[LEFT1_CARD];
					endPos = m_ProfileCardPositions[LEFT2_CARD];
				}
				else
				{
					fStart = LOW_OPACITY;
					fEnd = FULL_OPACITY;
					fStartScale = LOW_SCALE;
					fTargetScale = FULL_SCALE;
					newPositionAnchor = m_ProfileCardPositions[LEFT1_CARD];
					endPos = m_ProfileCardPositions[MIDDLE_CARD];
				}
				break;
			default:
				bUnknownPosition = true;
				break;
			}
			if (!bUnknownPosition)
			{
				m_CardList[iCard].SetTransformValues(newPositionAnchor, endPos);
				m_CardList[iCard].SetScalingValues(fStartScale, fTargetScale);
				m_CardList[iCard].SetFadingValues(fStart, fEnd);
				// A true result means the card was destroyed, so it is dropped from the list and
				// none of the per-card button or online handling runs for it.
				if (m_CardList[iCard].StartAnimations(bLeft, m_fScrollTimer))
				{
					m_CardList.RemoveAt(iCard);
					continue;
				}
			}
			// Picture-chat buttons are blocked on every scroll. They reopen only through
			// SetOnlineStatus once the new middle buddy reports in.
			SetAllPictureChatButtonsBlockTex(true);
			if (m_bBuddyList)
			{
				// The slot index has already been updated by StartAnimations, so this finds the
				// card that is now entering the middle. That card's buddy becomes active, its info
				// is requested, and the duel button is blocked until a reply unblocks it.
				if (!(m_CardList[iCard].m_Root == null))
				{
					int iPositionIndex = m_CardList[iCard].m_iPositionIndex;
					if (iPositionIndex == MIDDLE_CARD)
					{
						SetProfileCardOnlineFlag(m_CardList[iCard], true, false);
						m_ProfileHandler.SetActiveBuddyProfile(m_strProfileNameList[GetRealIndex(MIDDLE_CARD)]);
						m_OnlineSessionScript.RequestBuddyInfo(m_strProfileNameList[GetRealIndex(MIDDLE_CARD)], this);
						m_DuellButton.SetBlockTex(true);
						if (m_OnlineSessionScript.IsUserLoggedIn())
						{
							m_DuellButton.m_strBlockedToolTipIdent = "buddy_list_challenge_grey_button";
						}
						else
						{
							m_DuellButton.m_strBlockedToolTipIdent = "no_online_connection";
						}
					}
					else
					{
						SetProfileCardOnlineFlag(m_CardList[iCard], false, false);
					}
				}
			}
			else if (!(m_CardList[iCard].m_Root == null))
			{
				SetProfileCardOnlineFlag(m_CardList[iCard], false, false);
				if (m_CardList[iCard].m_iPositionIndex == MIDDLE_CARD)
				{
					// In compare mode, reaching the middle slot refreshes the compare button's
					// block state for the new profile.
					CheckIfScoreAvaible();
				}
			}
		}
		// Scrolling left empties slot 4 and scrolling right empties slot 0, so a new transparent
		// card is created there. It takes the recorded slot scale and position and is appended or
		// inserted at index 0 to keep the list in slot order.
		if (bLeft)
		{
			Transform transform = UnityEngine.Object.Instantiate(m_Card, m_Card.position, m_Card.rotation) as Transform;
			transform.parent = m_Root;
			Component[] componentsInChildren = transform.GetComponentsInChildren(typeof(Transform));
			foreach (Component component in componentsInChildren)
			{
				Transform transform2 = (Transform)component;
				if (!(transform2.renderer == null))
				{
					Color color = transform2.renderer.material.color;
					color.a = 0f;
					transform2.renderer.material.color = color;
				}
			}
			transform.localScale = m_vStartScale[4];
			transform.localPosition = m_vStartTransformPos[4];
			SliderCard item = new SliderCard(transform, 4, 0);
			m_CardList.Add(item);
			// ButtonRelease has already moved m_iCurrentSelectedProfile, so the offset of 4 gives
			// the newly exposed profile. For example, with 6 names and the index moved to 2, the
			// walk 3, 4, 5, 6 wraps to 0.
			if (m_bLocalProfil[GetRealIndex(RIGHT2_CARD)])
			{
				SetProfileCardData(m_CardList[m_CardList.Count - 1], m_strProfileNameList[GetRealIndex(RIGHT2_CARD)]);
			}
			else
			{
				SetProfileCardDataForbuddys(m_CardList[m_CardList.Count - 1], m_strProfileNameList[GetRealIndex(RIGHT2_CARD)]);
			}
		}
		else
		{
			Transform transform3 = UnityEngine.Object.Instantiate(m_Card, m_Card.position, m_Card.rotation) as Transform;
			transform3.parent = m_Root;
			Component[] componentsInChildren2 = transform3.GetComponentsInChildren(typeof(Transform));
			foreach (Component component2 in componentsInChildren2)
			{
				Transform transform4 = (Transform)component2;
				if (!(transform4.renderer == null))
				{
					Color color2 = transform4.renderer.material.color;
					color2.a = 0f;
					transform4.renderer.material.color = color2;
				}
			}
			transform3.localScale = m_vStartScale[0];
			transform3.localPosition = m_vStartTransformPos[0];
			SliderCard item2 = new SliderCard(transform3, 0, 0);
			m_CardList.Insert(0, item2);
			if (m_bLocalProfil[GetRealIndex(LEFT2_CARD)])
			{
				SetProfileCardData(m_CardList[0], m_strProfileNameList[GetRealIndex(LEFT2_CARD)]);
			}
			else
			{
				SetProfileCardDataForbuddys(m_CardList[0], m_strProfileNameList[GetRealIndex(LEFT2_CARD)]);
			}
		}
		// Starts timing the gap until the next scroll.
		m_fScrollTimer = 0f;
	}

	public override void ButtonRelease(string strIdent, string strCallbackParam)
	{
		// The ident names the panel the button belongs to and the callback parameter names the
		// action. The slider and buddy panels share the move actions, and the final clamp runs
		// after every branch.
		if (strIdent.Equals("CardSlider"))
		{
			if (strCallbackParam.Equals("move_right"))
			{
				// A move to the right advances the selection with wrap-around and slides the cards
				// left (bLeft = true). The left move mirrors this.
				m_iCurrentSelectedProfile++;
				if (m_iCurrentSelectedProfile > m_strProfileNameList.Count - 1)
				{
					m_iCurrentSelectedProfile = 0;
				}
				StartAnimation(true);
				SoundManager.Play("bg_sfx_01_ui_ok");
			}
			else if (strCallbackParam.Equals("move_left"))
			{
				m_iCurrentSelectedProfile--;
				if (m_iCurrentSelectedProfile < 0)
				{
					m_iCurrentSelectedProfile = m_strProfileNameList.Count - 1;
				}
				StartAnimation(false);
				SoundManager.Play("bg_sfx_01_ui_ok");
			}
			else if (strCallbackParam.Equals("back"))
			{
				// Unity objects convert to bool as "exists", so a missing or destroyed callback is
				// skipped.
				if ((bool)m_CallbackScript)
				{
					m_CallbackScript.CanceledCompare();
				}
				Exit(true);
				SoundManager.Play("bg_sfx_07_ui_closewindow");
			}
			else if (strCallbackParam.Equals("compare"))
			{
				if (m_strProfileNameList.Count > 0)
				{
					m_strSelectedProfileName = m_strProfileNameList[GetRealIndex(MIDDLE_CARD)];
				}
				else
				{
					return;
				}
				// Buddy data is read through the active buddy, so the middle buddy is made active
				// before the callback reads the comparison data.
				if (!m_bLocalProfil[GetRealIndex(MIDDLE_CARD)])
				{
					m_ProfileHandler.SetActiveBuddyProfile(m_strProfileNameList[GetRealIndex(MIDDLE_CARD)]);
				}
				if ((bool)m_CallbackScript)
				{
					m_CallbackScript.SetCompareProfileName(m_strSelectedProfileName, m_ProfileHandler.GetProfileStringByIdx(m_iActiveProfile));
				}
				Exit(true);
				SoundManager.Play("bg_sfx_04_ui_success");
			}
		}
		else if (strIdent.Equals("buddy"))
		{
			if (strCallbackParam.Equals("back"))
			{
				m_PictureChatTransformOut.StartAnimation();
				m_ControlScript.LeaveBuddyDisplay();
				SoundManager.Play("bg_sfx_07_ui_closewindow");
			}
			else if (strCallbackParam.Equals("move_right"))
			{
				m_iCurrentSelectedProfile++;
				if (m_iCurrentSelectedProfile > m_strProfileNameList.Count - 1)
				{
					m_iCurrentSelectedProfile = 0;
				}
				StartAnimation(true);
				SoundManager.Play("bg_sfx_01_ui_ok");
			}
			else if (strCallbackParam.Equals("move_left"))
			{
				m_iCurrentSelectedProfile--;
				if (m_iCurrentSelectedProfile < 0)
				{
					m_iCurrentSelectedProfile = m_strProfileNameList.Count - 1;
				}
				StartAnimation(false);
				SoundManager.Play("bg_sfx_01_ui_ok");
			}
			else if (strCallbackParam.Equals("challenge"))
			{
				StartDuell();
			}
			else if (strCallbackParam.Equals("add"))
			{
				ShowInvitationBuddyTextBox();
			}
			else if (strCallbackParam.Equals("delete"))
			{
				// The delete confirmation is not shown here directly. The localized question and
				// this method's name are handed to GameWindowPopIn.
				string strWarningText = HelperFunctions.GetLocalization().GetLocalized("buddy_list_delete_question", "");
				m_ControlScript.GameWindowPopIn(this, "ShowWarningScreen", strWarningText);
			}
		}
		else if (strIdent.Equals("PictureChat"))
		{
			// The callback parameter is the bubble index. The tooltip ident is cleared while the
			// bubble is showing, and Update restores it when the bubble fades out.
			SoSendPictureChat(Convert.ToInt32(strCallbackParam));
			SetPictureMessageBlockTexToolTipIdent("");
		}
		else if (strIdent.Equals("text_input"))
		{
			if (strCallbackParam.Equals("cancel"))
			{
				RemoveInvitationBuddyTextBox(true);
			}
			else if (strCallbackParam.Equals("ok"))
			{
				BuddyNameEntered();
			}
			else if (strCallbackParam.Equals("delete"))
			{
				BackspacePressed();
			}
		}
		else if (strIdent.Equals("warning"))
		{
			if (strCallbackParam.Equals("cancel"))
			{
				m_ControlScript.GameWindowPopOut(this, "RemoveWarningScreen", "");
			}
			else if (strCallbackParam.Equals("ok"))
			{
				// Deletes whichever buddy is in the middle when OK is pressed.
				Debug.Log("Budy to delete is " + m_strProfileNameList[GetRealIndex(MIDDLE_CARD)]);
				m_OnlineSessionScript.DeleteBuddy(m_strProfileNameList[GetRealIndex(MIDDLE_CARD)], this);
				SoundManager.Play("bg_sfx_10_ui_gamestart");
			}
		}
		else if (strIdent.Equals("InvitationCycle"))
		{
			if (strCallbackParam.Equals("0"))
			{
				DisplayInvitationList(m_iActivePage - 1);
			}
			else if (strCallbackParam.Equals("1"))
			{
				DisplayInvitationList(m_iActivePage + 1);
			}
		}
		else if (strIdent.Equals("invitation_list"))
		{
			if (strCallbackParam.Equals("close"))
			{
				m_ControlScript.LeaveBuddyDisplay();
			}
		}
		else if (strIdent.Equals("InvitationAccept"))
		{
			int num = Convert.ToInt32(strCallbackParam);
			// Row slot plus page offset gives the invitation index. For example, slot 2 on page 1
			// is invitation 5, shown in row 5 % 3 = 2.
			index = num + m_iActivePage * 3;
			string strBuddyName = m_ProfileHandler.GetBuddyListInvitationBuddyName(index);
			// An invitation from someone who is already a buddy is dropped locally, with no server
			// call and no redraw.
			for (int i = 0; i < m_ProfileHandler.GetBuddyCount(); i++)
			{
				if (m_ProfileHandler.GetBuddyName(i).Equals(strBuddyName))
				{
					m_ProfileHandler.BuddyInvitationDenied(strBuddyName);
					return;
				}
			}
			// Both buttons of the row stay blocked until InvitationAccepted unblocks them, which
			// stops double accepts while the request runs.
			m_InviteAccepted[index % 3].SetBlockTex(true);
			m_InviteDeclined[index % 3].SetBlockTex(true);
			m_OnlineSessionScript.AcceptInvitation(strBuddyName, this);
		}
		else if (strIdent.Equals("InvitationDecline"))
		{
			int num2 = Convert.ToInt32(strCallbackParam);
			index = num2 + m_iActivePage * 3;
			string strBuddyName2 = m_ProfileHandler.GetBuddyListInvitationBuddyName(index);
			m_OnlineSessionScript.DeclineInvitation(strBuddyName2);
			m_ProfileHandler.BuddyInvitationDenied(strBuddyName2);
			DisplayInvitationList(m_iActivePage);
		}
		else if (strIdent.Equals("countdown"))
		{
			if (strCallbackParam.Equals("cancel"))
			{
				StopCountdown();
			}
		}
		else if (strIdent.Equals("card"))
		{
			// The parameter is the clicked card's slot, which SliderCard keeps current. A card
			// left of the middle scrolls right by one step and a card right of it scrolls left,
			// bringing the clicked card to the centre.
			int num3 = Convert.ToInt32(strCallbackParam);
			if (num3 < 2)
			{
				m_iCurrentSelectedProfile--;
				if (m_iCurrentSelectedProfile < 0)
				{
					m_iCurrentSelectedProfile = m_strProfileNameList.Count - 1;
				}
				StartAnimation(false);
				SoundManager.Play("bg_sfx_01_ui_ok");
			}
			else if (num3 > 2)
			{
				m_iCurrentSelectedProfile++;
				if (m_iCurrentSelectedProfile > m_strProfileNameList.Count - 1)
				{
					m_iCurrentSelectedProfile = 0;
				}
				StartAnimation(true);
				SoundManager.Play("bg_sfx_01_ui_ok");
			}
			// From here on, the card in the middle is the chosen one, whether it was clicked
			// directly or just scrolled in.
			if (m_strProfileNameList.Count > 0)
			{
				m_strSelectedProfileName = m_strProfileNameList[GetRealIndex(MIDDLE_CARD)];
			}
			else
			{
				return;
			}
			if (!m_bLocalProfil[GetRealIndex(MIDDLE_CARD)])
			{
				m_ProfileHandler.SetActiveBuddyProfile(m_strProfileNameList[GetRealIndex(MIDDLE_CARD)]);
			}
			// In compare mode a click selects the card and closes the slider at once, but only if
			// the profile has a score for the current game. In buddy mode a click only scrolls.
			if (!m_bBuddyList && CheckIfScoreAvaible())
			{
				if ((bool)m_CallbackScript)
				{
					m_CallbackScript.SetCompareProfileName(m_strSelectedProfileName, m_ProfileHandler.GetProfileStringByIdx(m_iActiveProfile));
				}
				Exit(true);
				SoundManager.Play("bg_sfx_04_ui_success");
			}
		}
		else
		{
			Debug.Log("ident " + strIdent + " not found ");
		}
		// Keeps the selection inside the list after any branch. With an empty list, Count - 1 is
		// -1, so the index resets to 0.
		if (m_iCurrentSelectedProfile > m_strProfileNameList.Count - 1)
		{
			m_iCurrentSelectedProfile = 0;
		}
		else if (m_iCurrentSelectedProfile < 0)
		{
			m_iCurrentSelectedProfile = m_strProfileNameList.Count - 1;
		}
	}

	public void InvitationAccepted(bool bFlag)
	{
		// Uses the index stored by InvitationAccept, so it assumes the accept reply arrives before
		// another invitation row is handled.
		m_InviteAccepted[index % 3].SetBlockTex(false);
		m_InviteDeclined[index % 3].SetBlockTex(false);
		DisplayInvitationList(m_iActivePage);
	}

	public override void ButtonDown(string strIdent, string strCallbackParam)
	{
	}

	public void OnGUI()
	{
		// Keyboard input reaches the buddy-name box only while the slider is active and the box is
		// open.
		if (!m_bActive)
		{
			return;
		}
		Event current = Event.current;
		if (!m_bTextBoxShown)
		{
			return;
		}
		// Any non-KeyDown event re-arms input. At most one character is taken per KeyDown until
		// another event type arrives.
		if (current.type != EventType.KeyDown)
		{
			m_bKeyPressed = false;
			return;
		}
		if (m_bKeyPressed)
		{
			return;
		}
		m_bKeyPressed = true;
		if (current.keyCode == KeyCode.Backspace)
		{
			BackspacePressed();
			return;
		}
		if (current.keyCode == KeyCode.Return)
		{
			BuddyNameEntered();
			return;
		}
		// Names are capped at 12 characters. Backspace and Return above still work at the cap.
		if (m_InputText.text.Length >= 12)
		{
			return;
		}
		char character = HelperFunctions.HandelInput(current);
		// Input is lowercased and only the first character is raised, so typing "B", "O", "B"
		// gives "Bob".
		character = char.ToLower(character);
		if (HelperFunctions.IsValidChar(character, true))
		{
			if (m_InputText.text.Length == 0)
			{
				character = char.ToUpper(character);
			}
			TextMesh inputText = m_InputText;
			inputText.text += character;
			m_TextBoxClearButton.SetBlockTex(false);
			// OK stays blocked while the typed name matches an existing buddy.
			if (IsAlreadyBuddy(m_InputText.text))
			{
				m_TextBoxOKButton.SetBlockTex(true);
			}
			else
			{
				m_TextBoxOKButton.SetBlockTex(false);
			}
		}
	}

	public void BackspacePressed()
	{
		if (m_InputText.text.Length > 0)
		{
			m_InputText.text = m_InputText.text.Remove(m_InputText.text.Length - 1);
		}
		// An empty box blocks both the clear and OK buttons. Otherwise OK depends on whether the
		// name is already a buddy.
		if (m_InputText.text.Length == 0)
		{
			m_TextBoxClearButton.SetBlockTex(true);
			m_TextBoxOKButton.SetBlockTex(true);
		}
		else if (IsAlreadyBuddy(m_InputText.text))
		{
			m_TextBoxOKButton.SetBlockTex(true);
		}
		else
		{
			m_TextBoxOKButton.SetBlockTex(false);
		}
	}

	public bool CheckIfScoreAvaible()
	{
		string strIdent = "";
		ScoreData[] array = null;
		int iIndex = -1;
		// The game ident comes from the callback script and selects which statistic counts as
		// having a score. Without a callback the result is false and the compare button is left as
		// it is.
		if ((bool)m_CallbackScript)
		{
			m_CallbackScript.GetCompareGameIdent(ref strIdent);
			if (strIdent.Equals("DAILY"))
			{
				int[] array2 = null;
				// Local profiles are read by making them active for one call and then switching
				// back to the previous active profile.
				if (m_bLocalProfil[GetRealIndex(MIDDLE_CARD)])
				{
					iIndex = m_ProfileHandler.GetActiveProfileIndex();
					m_ProfileHandler.SetActiveProfile(m_strProfileNameList[GetRealIndex(MIDDLE_CARD)]);
					array2 = m_ProfileHandler.GetGameStatsAlltime("daily");
					m_ProfileHandler.SetActiveProfile(iIndex);
				}
				else
				{
					m_ProfileHandler.SetActiveBuddyProfile(m_strProfileNameList[GetRealIndex(MIDDLE_CARD)]);
					array2 = m_ProfileHandler.GetBuddyGameStatsAlltime("daily");
				}
				if (array2 == null)
				{
					m_CompareButton.SetBlockTex(true);
					return false;
				}
				m_CompareButton.SetBlockTex(false);
				return true;
			}
			if (strIdent.Equals("DAILY_CAP"))
			{
				int[] array3 = null;
				if (m_bLocalProfil[GetRealIndex(MIDDLE_CARD)])
				{
					iIndex = m_ProfileHandler.GetActiveProfileIndex();
					m_ProfileHandler.SetActiveProfile(m_strProfileNameList[GetRealIndex(MIDDLE_CARD)]);
					array3 = m_ProfileHandler.GetCapacityStatsAlltime();
					m_ProfileHandler.SetActiveProfile(iIndex);
				}
				else
				{
					m_ProfileHandler.SetActiveBuddyProfile(m_strProfileNameList[GetRealIndex(MIDDLE_CARD)]);
					array3 = m_ProfileHandler.GetBuddyCapacityStatsAlltime();
				}
				// For capacity stats, a first entry of -1 counts as no data, just like a null
				// array.
				if (array3 == null || array3[0] == -1)
				{
					m_CompareButton.SetBlockTex(true);
					return false;
				}
				m_CompareButton.SetBlockTex(false);
				return true;
			}
			// Any other ident is treated as a game name, and its top-score list counts as
			// available only if its first score is non-zero.
			if (m_bLocalProfil[GetRealIndex(MIDDLE_CARD)])
			{
				iIndex = m_ProfileHandler.GetActiveProfileIndex();
				m_ProfileHandler.SetActiveProfile(m_strProfileNameList[GetRealIndex(MIDDLE_CARD)]);
				Debug.Log("compare player name is " + m_ProfileHandler.GetUserData("name"));
				array = m_ProfileHandler.GetTopScores(strIdent);
				m_ProfileHandler.SetActiveProfile(iIndex);
			}
			else
			{
				m_ProfileHandler.SetActiveBuddyProfile(m_strProfileNameList[GetRealIndex(MIDDLE_CARD)]);
				Debug.Log("compare player name is " + m_ProfileHandler.GetBuddyData("name"));
				array = m_ProfileHandler.GetBuddyTopScores(strIdent);
			}
			if (array == null)
			{
				Debug.Log("ScoreDataArray is null");
			}
			else if (array[0].score == 0)
			{
				Debug.Log("ScoreDataArray[0].score is 0");
			}
			if (array == null || array[0].score == 0)
			{
				m_CompareButton.SetBlockTex(true);
				return false;
			}
			m_CompareButton.SetBlockTex(false);
			return true;
		}
		return false;
	}

	public void BuddyNameEntered()
	{
		// An empty user id means the name is not yet a buddy. A name that is already a buddy sends
		// nothing, and the box is closed either way.
		if (m_ProfileHandler.GetBuddyUserId(m_InputText.text).Equals(""))
		{
			Debug.Log("no buddy profile");
			// Invites to the player's own login id or to another local profile's login id are
			// refused with an event instead of a server call.
			if (IsOwnProfile(m_InputText.text))
			{
				Debug.Log("Trigger own profile event");
				m_ControlScript.TriggerEvent("Chars_InviteYourself");
			}
			else if (IsLocalProfile(m_InputText.text))
			{
				Debug.Log("Trigger local profile event");
				m_ControlScript.TriggerEvent("Chars_InviteLocal");
			}
			else
			{
				// A false result from InviteBuddy is reported as the already-buddy event.
				bool bInvited = m_OnlineSessionScript.InviteBuddy(m_InputText.text, m_ProfileHandler.GetPlayerIconIndex());
				if (!bInvited)
				{
					m_ControlScript.TriggerEvent("Chars_AlreadyBuddy");
				}
			}
		}
		RemoveInvitationBuddyTextBox(true);
	}

	public override void Exit(bool bRegular)
	{
		// Closes every overlay first. Then it destroys the card objects, hides the root and clears
		// both lists so the next InitCardSlider starts empty.
		m_bActive = false;
		RemoveInvitationBuddyTextBox(bRegular);
		RemoveDuellScreen();
		RemoveWarningScreen();
		SetSliderScreenVisible(false);
		for (int i = 0; i < m_CardList.Count; i++)
		{
			// Skips cards whose objects are already destroyed.
			if (!(m_CardList[i].m_Root == null))
			{
				UnityEngine.Object.Destroy(m_CardList[i].m_Root.gameObject);
			}
		}
		m_CardList.Clear();
		if (!m_bIsRootTranslated)
		{
			m_Root.Translate(1000f, 0f, 0f);
			m_bIsRootTranslated = true;
		}
		m_strProfileNameList.Clear();
		m_bLocalProfil.Clear();
		if (m_ControlScript != null)
		{
			m_ControlScript.GameWindowCompareFadeOut();
		}
	}

	private string GetProfileName(int offset, int activeProfile)
	{
		return m_strProfileNameList[activeProfile];
	}

	public string GetCompareProfileName()
	{
		return m_strSelectedProfileName;
	}

	private void LoadProfileNames()
	{
		// Order matters because list positions drive the carousel. Other local profiles come
		// first, then the player's own profile if enabled, then buddies; each entry appends its
		// matching local flag.
		if (m_bLocalProfiles)
		{
			for (int i = 0; i < m_iNumProfiles; i++)
			{
				string profileStringByIdx = m_ProfileHandler.GetProfileStringByIdx(i);
				if (!profileStringByIdx.Equals(m_ProfileHandler.GetActiveProfile()))
				{
					m_strProfileNameList.Add(profileStringByIdx);
					m_bLocalProfil.Add(true);
				}
			}
		}
		if (m_bOwnProfile)
		{
			m_strProfileNameList.Add(m_ProfileHandler.GetActiveProfile());
			m_bLocalProfil.Add(true);
		}
		if (m_bBuddyProfiles)
		{
			for (int j = 0; j < m_ProfileHandler.GetBuddyCount(); j++)
			{
				m_strProfileNameList.Add(m_ProfileHandler.GetBuddyName(j));
				m_bLocalProfil.Add(false);
			}
		}
	}

	public void SetProfileFlags(bool local, bool buddy, bool own)
	{
		m_bLocalProfiles = local;
		m_bBuddyProfiles = buddy;
		m_bOwnProfile = own;
	}

	public void ShowInvitationList()
	{
		GameObject controlCenterObj = HelperFunctions.GetControlCenterObj();
		m_ControlScript = (WS_ControlCenter)controlCenterObj.GetComponent("WS_ControlCenter");
		m_ProfileHandler = m_ControlScript.m_ProfileHandler;
		m_ControlScript.SetAlphaMask(m_InvitationListAlphaMask);
		if (m_bIsRootTranslated)
		{
			m_Root.Translate(-1000f, 0f, 0f);
			m_bIsRootTranslated = false;
		}
		// The invitation list has no shown flag of its own. Each call shifts it by 100 and
		// RemoveBuddyInvitationList shifts it back, so the two calls must be paired.
		m_BuddyInvitationList.Translate(-100f, 0f, 0f);
		SetSliderScreenVisible(false);
		FadeNavigationAway(false);
		m_CollisionPlaneBG.gameObject.active = false;
		m_CollisionPlane.gameObject.active = false;
		// Always opens on the first page.
		m_iActivePage = 0;
		DisplayInvitationList(m_iActivePage);
		m_ControlScript.GameWindowCompareFadeOut();
		m_ControlScript.GameWindowPopIn(null, "", "");
	}

	public void RemoveBuddyInvitationList()
	{
		m_ControlScript.SetEmptyAlphaMask();
		m_BuddyInvitationList.Translate(100f, 0f, 0f);
		if (!m_bIsRootTranslated)
		{
			m_Root.Translate(1000f, 0f, 0f);
			m_bIsRootTranslated = true;
		}
		FadeNavigationAway(true);
	}

	public void DisplayInvitationList(int pageNumber)
	{
		m_iActivePage = pageNumber;
		// With no invitations at all, the buddy display is left. Drawing still continues below.
		int buddyListInvitationCount = m_ProfileHandler.GetBuddyListInvitationCount();
		if (buddyListInvitationCount <= 0)
		{
			m_ControlScript.LeaveBuddyDisplay();
		}
		// Clamps the page into range. With 7 invitations the last page is (7 - 1) / 3 = 2. With
		// none, (0 - 1) / 3 is 0 under C# integer division, so page 0 shows no rows.
		if (m_iActivePage < 0)
		{
			m_iActivePage = 0;
		}
		else if (m_iActivePage > (buddyListInvitationCount - 1) / 3)
		{
			m_iActivePage = (buddyListInvitationCount - 1) / 3;
		}
		// Accept buttons are greyed out once there are more than 50 buddies.
		m_InviteAccepted[0].SetBlockTex(m_ProfileHandler.GetBuddyCount() > 50);
		m_InviteAccepted[1].SetBlockTex(m_ProfileHandler.GetBuddyCount() > 50);
		m_InviteAccepted[2].SetBlockTex(m_ProfileHandler.GetBuddyCount() > 50);
		// Draws the three rows of the page. Row i % 3 gets invitation i's name, date and icon, and
		// rows past the last invitation are deactivated.
		for (int i = m_iActivePage * 3; i < m_iActivePage * 3 + 3; i++)
		{
			if (i < buddyListInvitationCount)
			{
				m_InvitationPlayerNames[i % 3].text = m_ProfileHandler.GetBuddyListInvitationBuddyName(i);
				DateTime buddyListInvitationDate = m_ProfileHandler.GetBuddyListInvitationDate(i);
				// The date reads day, the first three characters of the localized month name, and
				// year. For example, day 5 starts with "05. ".
				m_InvitationDates[i % 3].text = buddyListInvitationDate.Day.ToString("00") + ". ";
				m_InvitationDates[i % 3].text = m_InvitationDates[i % 3].text + HelperFunctions.GetLocalization().GetLocalized("Month" + buddyListInvitationDate.Month, "").Substring(0, 3) + ". ";
				m_InvitationDates[i % 3].text += buddyListInvitationDate.Year.ToString();
				m_InvitationPlayerIcons[i % 3].renderer.material.mainTexture = m_ProfileHandler.GetBuddyListInvitationBuddyIcon(i);
				ToolTipScript toolTipScript = (ToolTipScript)m_InvitationListEntry[i % 3].GetComponentInChildren(typeof(ToolTipScript));
				if (toolTipScript != null)
				{
					toolTipScript.m_strToolTipParam = m_InvitationDates[i % 3].text;
				}
			}
			m_InvitationListEntry[i % 3].gameObject.SetActiveRecursively(i < buddyListInvitationCount);
		}
		string localized = HelperFunctions.GetLocalization().GetLocalized("page_counter_text", "");
		// The counter shows the 1-based page and page count. For example, page 0 of 7 invitations
		// gives 1 and 3.
		localized = localized.Replace("<gui_pageX>", (m_iActivePage + 1).ToString());
		localized = localized.Replace("<gui_pageY>", ((buddyListInvitationCount - 1) / 3 + 1).ToString());
		m_InvitationPageDisplayText.text = localized;
		m_InvitationHeader.text = HelperFunctions.GetLocalization().GetLocalized("invitation_screen_header_name", "");
	}

	public void SoSendPictureChat(int chatIconIndex)
	{
		m_iSelectedChatBubble = chatIconIndex;
		m_PictureChatBubbleFadeOut[chatIconIndex].StopAnimation();
		m_PictureChatBubbleScaleIn[chatIconIndex].StartAnimation();
		m_PictureChatBubbleFadeIn[chatIconIndex].StartAnimation();
		// The bubble stays up for 1.5 s. Update then fades it out and unblocks the buttons.
		m_fTimeLeftForChatBubbleButtomFadeOut[chatIconIndex] = 1.5f;
		m_OnlineSessionScript.SendBuddyPicMsg(m_strProfileNameList[GetRealIndex(MIDDLE_CARD)], m_iSelectedChatBubble);
	}

	private void SetAllPictureChatButtonsBlockTex(bool isBlocked)
	{
		// Covers a fixed 12 buttons, so m_PictureChatButton must hold at least 12 entries.
		for (int i = 0; i < 12; i++)
		{
			m_PictureChatButton[i].SetBlockTex(isBlocked);
		}
	}

	private void SetPictureMessageBlockTexToolTipIdent(string ident)
	{
		for (int i = 0; i < 12; i++)
		{
			m_PictureChatButton[i].m_strBlockedToolTipIdent = ident;
		}
	}

	public void ShowInvitationBuddyTextBox()
	{
		// A second call while the box is open does nothing. The input text and both button states
		// are reset on each opening.
		if (m_bTextBoxShown)
		{
			return;
		}
		m_bTextBoxShown = true;
		SetSliderScreenVisible(false);
		if (!m_bTextBoxVisible)
		{
			FadeNavigationAway(false);
			m_ControlScript.SetAlphaMask(m_TextInputAlphaMask);
			m_InputText.text = "";
			m_TextBoxMessage.text = HelperFunctions.SplitString(HelperFunctions.GetLocalization().GetLocalized("invite_dialogue1_textfield", ""), 32);
			m_TextBoxtitle.text = HelperFunctions.GetLocalization().GetLocalized("invitation_screen_header_name", "");
			m_TextBoxClearButton.SetBlockTex(true);
			m_TextBoxOKButton.SetBlockTex(true);
			m_InvitationBuddyTextBox.Translate(-100f, 0f, 0f);
			m_ControlScript.GameWindowCompareFadeOut();
			m_ControlScript.GameWindowPopIn(null, "", "");
			m_bTextBoxVisible = true;
		}
	}

	public void RemoveInvitationBuddyTextBox(bool bRegular)
	{
		if (!m_bTextBoxShown)
		{
			return;
		}
		m_bTextBoxShown = false;
		SetSliderScreenVisible(true);
		if (m_bTextBoxVisible)
		{
			FadeNavigationAway(true);
			// If there are no profiles behind the box, closing it leaves the buddy display when
			// bRegular is true, instead of returning to an empty slider.
			if (m_strProfileNameList.Count == 0)
			{
				m_InvitationBuddyTextBox.Translate(100f, 0f, 0f);
				m_bTextBoxVisible = false;
				if (bRegular)
				{
					m_ControlScript.LeaveBuddyDisplay();
				}
				return;
			}
			m_InvitationBuddyTextBox.Translate(100f, 0f, 0f);
			m_bTextBoxVisible = false;
			m_ControlScript.GameWindowCompareFadeOut();
			m_ControlScript.GameWindowPopOut(null, "", "");
		}
	}

	public void StartDuell()
	{
		SetSliderScreenVisible(false);
		m_DuelWaitingTitle.text = HelperFunctions.GetLocalization().GetLocalized("duell_window_header_name", "");
		m_DuelWaitingText.text = HelperFunctions.GetLocalization().GetLocalized("duel_countdown_window_text", "");
		m_ControlScript.m_CharacterManager.CleanUpBubbles("Prof");
		if (!m_bCountdownVisible)
		{
			FadeNavigationAway(false);
			m_ControlScript.SetAlphaMask(m_WaitingScreenAlphaMask);
			m_DuellWaitScreen.Translate(-100f, 0f, 0f);
			m_ControlScript.GameWindowCompareFadeOut();
			// The countdown does not start here. This method's partner, StartCountdown, is named
			// to GameWindowPopIn, and the invite goes to the middle buddy.
			m_ControlScript.GameWindowPopIn(this, "StartCountdown", "");
			m_OnlineSessionScript.InvitePlayerToDuel(m_strProfileNameList[GetRealIndex(MIDDLE_CARD)], this);
			m_bCountdownVisible = true;
		}
	}

	public void RemoveDuellScreen()
	{
		// Always restores the slider. The wait screen and navigation move back only if the duel
		// screen was actually open.
		SetSliderScreenVisible(true);
		if (m_bCountdownVisible)
		{
			FadeNavigationAway(true);
			m_DuellWaitScreen.Translate(100f, 0f, 0f);
			m_ControlScript.SetEmptyAlphaMask();
			m_ControlScript.GameWindowPopOut(null, "", "");
			m_bCountdownVisible = false;
			m_ControlScript.TriggerEvent("Chars_BuddyList");
		}
	}

	public void SwitchToDuel()
	{
		SetSliderScreenVisible(false);
		// Leaves the wait screen and enters the online session. The root is hidden and both lists
		// are cleared.
		if (m_bCountdownVisible)
		{
			FadeNavigationAway(true);
			m_bCountdownVisible = false;
			m_DuellWaitScreen.Translate(100f, 0f, 0f);
			m_ControlScript.SetEmptyAlphaMask();
			m_ControlScript.EnterOnlineSession();
			m_CardList.Clear();
			if (!m_bIsRootTranslated)
			{
				m_Root.Translate(1000f, 0f, 0f);
				m_bIsRootTranslated = true;
			}
			m_strProfileNameList.Clear();
			m_bLocalProfil.Clear();
		}
	}

	public void ShowWarningScreen(string strWarningText)
	{
		SetSliderScreenVisible(false);
		if (!m_bWarningVisible)
		{
			FadeNavigationAway(false);
			m_WarningScreen.Translate(-100f, 0f, 0f);
			m_ControlScript.SetAlphaMask(m_WarningScreenAlphaMask);
			// The placeholder in the localized text is replaced with the middle buddy's name.
			strWarningText = strWarningText.Replace("<buddylist_buddyname_delete>", m_strProfileNameList[GetRealIndex(MIDDLE_CARD)]);
			m_WarningText.text = HelperFunctions.SplitString(strWarningText, 25);
			m_bWarningVisible = true;
			m_ControlScript.GameWindowCompareFadeOut();
			m_ControlScript.GameWindowPopIn(null, "", "");
		}
	}

	public void RemoveWarningScreen()
	{
		SetSliderScreenVisible(true);
		if (m_bWarningVisible)
		{
			FadeNavigationAway(true);
			m_WarningScreen.Translate(100f, 0f, 0f);
			m_bWarningVisible = false;
			// Rebuilds the cards from the handler's current lists after the warning closes.
			ReloadBuddyList();
		}
	}

	private void ReloadBuddyList()
	{
		// Same teardown as in Exit, but the slider is rebuilt at once in the same mode.
		for (int i = 0; i < m_CardList.Count; i++)
		{
			if (!(m_CardList[i].m_Root == null))
			{
				UnityEngine.Object.Destroy(m_CardList[i].m_Root.gameObject);
			}
		}
		m_CardList.Clear();
		m_strProfileNameList.Clear();
		m_bLocalProfil.Clear();
		InitCardSlider(m_bBuddyList);
	}

	public void StartCountdown()
	{
		// Starts at 31 so the first whole number shown is 30. Update counts down and calls
		// StopCountdown at zero.
		m_fCountdownTimer = 31f;
		m_bCountdownStarted = true;
		SoundManager.Play("bg_sfx_19_ui_ticktack", true);
	}

	public void StopCountdown()
	{
		// Cancels the pending invite, brings the picture chat back and closes the wait screen.
		m_OnlineSessionScript.CancelDuelInvite();
		m_PictureChatTransformIn.StartAnimation();
		SoundManager.StopSound("bg_sfx_19_ui_ticktack");
		RemoveDuellScreen();
	}

	private void SetSliderScreenVisible(bool bVisible)
	{
		Vector3 vector = new Vector3(600f, 0f, 0f);
		if (!bVisible)
		{
			vector *= -1f;
		}
		// m_bCardSliderVisible == !bVisible means the state differs from the request. Only then
		// are the cards shifted by ±600 along x, so calls that repeat the current state do
		// nothing.
		if (m_bCardSliderVisible == !bVisible)
		{
			for (int i = 0; i < m_CardList.Count; i++)
			{
				if (!(m_CardList[i].m_Root == null))
				{
					m_CardList[i].m_Root.Translate(vector);
				}
			}
			m_bCardSliderVisible = bVisible;
		}
		if (m_bBuddyList && m_bPictureChatVisible == !bVisible)
		{
			if (bVisible)
			{
				m_PictureChatTransformIn.StartAnimation();
			}
			else
			{
				m_PictureChatTransformOut.StartAnimation();
			}
			m_bPictureChatVisible = bVisible;
		}
	}

	private void SetControlPanelVisible(bool bVisible)
	{
		Vector3 v = new Vector3(600f, 0f, 0f);
		if (!bVisible)
		{
			v *= -1f;
		}
		// Keeps exactly one control layer on screen. Showing the buddy layer pushes the compare
		// layer away by the same 600 units, and the reverse holds in compare mode.
		if (m_bBuddyList)
		{
			if (m_bBuddyControlVisible == !bVisible)
			{
				m_BuddyControlLayer.Translate(v);
				m_bBuddyControlVisible = bVisible;
				m_CompareControlLayer.Translate(-v);
				m_bCompareControlVisible = !bVisible;
			}
		}
		else if (m_bCompareControlVisible == !bVisible)
		{
			m_CompareControlLayer.Translate(v);
			m_bCompareControlVisible = bVisible;
			m_BuddyControlLayer.Translate(-v);
			m_bBuddyControlVisible = !bVisible;
		}
	}

	private void FadeNavigationAway(bool bAway)
	{
		// True shifts both control layers by +1200 and records them as shown; false shifts them by
		// -1200 and records them hidden. Nothing moves when the state already matches.
		if (bNavigationVisible != bAway)
		{
			bNavigationVisible = bAway;
			Vector3 vector = new Vector3(1200f, 0f, 0f);
			if (!bAway)
			{
				vector *= -1f;
			}
			m_BuddyControlLayer.Translate(vector);
			m_CompareControlLayer.Translate(vector);
		}
	}

	public bool IsCompareAvaible(bool local, bool buddy)
	{
		List<string> list = new List<string>();
		if (m_ControlScript == null)
		{
			GameObject controlCenterObj = HelperFunctions.GetControlCenterObj();
			m_ControlScript = (WS_ControlCenter)controlCenterObj.GetComponent("WS_ControlCenter");
		}
		if (m_ProfileHandler == null)
		{
			m_ProfileHandler = m_ControlScript.m_ProfileHandler;
		}
		// Counts the same candidates as LoadProfileNames, without the player's own profile, and
		// stores nothing. It also refreshes m_iNumProfiles.
		m_iNumProfiles = m_ProfileHandler.GetProfileQuantity();
		if (local)
		{
			for (int i = 0; i < m_iNumProfiles; i++)
			{
				string profileStringByIdx = m_ProfileHandler.GetProfileStringByIdx(i);
				if (!profileStringByIdx.Equals(m_ProfileHandler.GetActiveProfile()))
				{
					list.Add(profileStringByIdx);
				}
			}
		}
		if (buddy)
		{
			for (int j = 0; j < m_ProfileHandler.GetBuddyCount(); j++)
			{
				list.Add(m_ProfileHandler.GetBuddyName(j));
			}
		}
		return list.Count > 0;
	}

	public bool IsLocalProfile(string strProfile)
	{
		if (m_ControlScript == null)
		{
			GameObject controlCenterObj = HelperFunctions.GetControlCenterObj();
			m_ControlScript = (WS_ControlCenter)controlCenterObj.GetComponent("WS_ControlCenter");
		}
		if (m_ProfileHandler == null)
		{
			m_ProfileHandler = m_ControlScript.m_ProfileHandler;
		}
		bool result = false;
		int activeProfileIndex = m_ProfileHandler.GetActiveProfileIndex();
		// Uses m_iNumProfiles, which InitCardSlider or IsCompareAvaible must have loaded; with a
		// count of 0 nothing matches. Each other local profile is made active to read its login
		// id, and the original active profile is restored afterwards.
		for (int i = 0; i < m_iNumProfiles; i++)
		{
			if (i == activeProfileIndex)
			{
				continue;
			}
			m_ProfileHandler.SetActiveProfile(i);
			string strUserId = "";
			string strPassword = "";
			m_ProfileHandler.GetServerLoginData(ref strUserId, ref strPassword);
			if (strUserId.Equals(strProfile))
			{
				result = true;
				break;
			}
		}
		m_ProfileHandler.SetActiveProfile(activeProfileIndex);
		return result;
	}

	public bool IsLocalProfile()
	{
		// Whether the middle card is a local profile, read from the parallel flag list.
		return m_bLocalProfil[GetRealIndex(MIDDLE_CARD)];
	}

	private bool IsAlreadyBuddy(string strNewBuddy)
	{
		for (int i = 0; i < m_ProfileHandler.GetBuddyCount(); i++)
		{
			if (m_ProfileHandler.GetBuddyName(i).Equals(strNewBuddy))
			{
				return true;
			}
		}
		return false;
	}

	private bool IsOwnProfile(string strInviteName)
	{
		string strUserId = "";
		string strPassword = "";
		// Compares against the login id of the currently active profile.
		m_ProfileHandler.GetServerLoginData(ref strUserId, ref strPassword);
		return strInviteName.Equals(strUserId);
	}
}
