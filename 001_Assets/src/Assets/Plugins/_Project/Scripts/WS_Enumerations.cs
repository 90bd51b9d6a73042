/*
 * Declares the shared enums, one score record and the numeric protocol constants used by the other
 * scripts. WS_STATE holds the top-level screen states; WS_Timer checks it for WS_ONLINE_SESSION.
 * The other enums list setup states, blend modes, online states and event kinds. bg_defines groups
 * byte-sized event codes, key codes and property names into a constant-only struct.
 */
using UnityEngine;

/// <summary>
/// Members have implicit values from 0 (WS_PROFILE_SELECT) up to 19 (WS_EMPTY) in declaration
/// order. Inserting or reordering entries shifts every later value, which matters wherever a state
/// is stored or compared as an integer.
/// </summary>
public enum WS_STATE
{
    WS_PROFILE_SELECT,
    WS_STATISTICS,
    WS_DISPLAY_CAT,
    WS_DISPLAY_HIGHSCORE,
    WS_DISPLAY_TROPHY,
    WS_DISPLAY_BUDDYLIST,
    WS_DISPLAY_BUDDYINVITATION,
    WS_SINGLE_GAME,
    WS_BRAIN_WORKOUT,
    WS_DAILY_TEST,
    WS_HOTSEAT,
    WS_ONLINE_SESSION,
    WS_ONLINE_CHALLENGE,
    WS_TUTORIAL,
    WS_SCI_BG,
    WS_FEEDBACK,
    WS_PLAYERDATA_QUESTION,
    WS_PATCH,
    WS_IDLE,
    WS_EMPTY,
};

public enum GameSetupState
{
    CATEGORY_SELECTION,
    GAME_SELECTION,
    HIGHSCORE_DISPLAY,
    IDLE,
    MULTIPLAYER,
    CASUAL,
    SUDOKU
};

public enum BlendMode
{
    Copy,
    Multiply,
    MultiplyDouble,
    Add,
    AddSmoooth,
    Blend
}

public enum BG_ONLINE
{
    ONLINE_SESSION,
    ONLINE_CHALLENGE,
    ONLINE_CHECK,
    ONLINE_UPDATE,
    ONLINE_IDLE,
    NOT_ONLINE,
}

/// <summary>
/// EVENT_NONE comes last with the value 14. Adding a kind before it changes that value.
/// </summary>
public enum BG_EVENT
{
    EVENT_TBUBBLE,
    EVENT_SBUBBLE,
    EVENT_ANIM,
    EVENT_WAYPOINT,
    EVENT_TEXCHANGE,
    EVENT_CHAR_TEXCHANGE,
    EVENT_SOUND,
    EVENT_SEQUENCE_INPUT,
    EVENT_SEQUENCE_AUTO,
    EVENT_PARALLEL,
    EVENT_RANDOM_SELECT,
    EVENT_CHANGE_MUSIC,
    EVENT_WINDOWTEXCHANGE,
    EVENT_DELAY,
    EVENT_NONE
}

/// <summary>
/// This is a value type, so assigning or passing it copies all seven fields. A changed copy does
/// not update the original.
/// </summary>
public struct bg_ScoreData
{
    public float fTimeUsed;
    public int iTimeBonus;
    public int iCorrectTasks;
    public int iCorrectTaskPoints;
    public int iFailedTasks;
    public int iFailedTaskPenalty;
    public int iTotalScore;
}

/// <summary>
/// Holds only constants, read as bg_defines.NAME, and it is never instantiated for state. Every
/// sbyte constant must stay within -128 to 127, or the code will not compile.
/// </summary>
public struct bg_defines
{
    public const sbyte BG_EVENT_UPDATE_SCORE = 102;
    public const sbyte BG_EVENT_PIC_MSG = 103;
    public const sbyte BG_EVENT_PLAYER_STATS = 104;
    public const sbyte BG_EVENT_GAME_INFO = 105;
    public const sbyte BG_EVENT_LOBBY_TIMER = 106;
    public const sbyte BG_EVENT_GAME_TIMER = 107;
    public const sbyte BG_EVENT_GAME_SYNCH = 108;
    public const sbyte BG_EVENT_NEW_HOST = 109;
  
    public const sbyte BG_EVENT_BUDDY_INVITE = 110;
    public const sbyte BG_EVENT_BUDDY_ACCEPT = 111;
    public const sbyte BG_EVENT_BUDDY_DELETE = 112;
    public const sbyte BG_EVENT_BUDDY_MSG = 113;
    
    /// <summary>
    /// The duel codes 115 to 117 have the same values as BG_CUSTOM_CHALLENGE_AVAILABLE through
    /// BG_CUSTOM_UPLOAD_SCORE further down. A single switch cannot list case labels from both
    /// groups, because duplicate labels do not compile.
    /// </summary>
    public const sbyte BG_EVENT_DUEL_INVITE = 115;
    public const sbyte BG_EVENT_DUEL_ACCEPT = 116;
    public const sbyte BG_EVENT_DUEL_CANCEL = 117;

    /// <summary>
    /// Key codes are numbered separately from event codes. The value 1 is also used by
    /// BG_CUSTOM_KEY_PLAYERNAME.
    /// </summary>
    public const sbyte BG_KEY_PLAYERNAME = 1;
    public const sbyte BG_KEY_ACTOR_NR = 2;
    public const sbyte BG_KEY_USERID = 3;
    public const sbyte BG_KEY_TIMER = 4;
    public const sbyte BG_KEY_PICMSG = 5;
    public const sbyte BG_KEY_SCORE = 6;

    public const sbyte BG_KEY_GAME_NUM = 11;
    public const sbyte BG_KEY_GAME_IDENT = 12;
    public const sbyte BG_KEY_GAME_CAT = 13;
    public const sbyte BG_KEY_ICON_IDX = 14;
    
    public const sbyte BG_KEY_AGE = 20;
    public const sbyte BG_KEY_BIRTHDATE = 21;
    public const sbyte BG_KEY_CITY = 22;
    public const sbyte BG_KEY_COLOR = 23;
    public const sbyte BG_KEY_COUNTRY = 24;
    public const sbyte BG_KEY_FOOD = 25;
    public const sbyte BG_KEY_GENDER = 26;
    public const sbyte BG_KEY_HOBBY = 27;
    public const sbyte BG_KEY_CAPACITY = 28;
    public const sbyte BG_KEY_RANKNAME = 29;
    public const sbyte BG_KEY_TROPHY_COUNT = 30;
    public const sbyte BG_KEY_PRIVACY = 31;
    public const sbyte BG_KEY_RANK_ICON = 32;
    public const sbyte BG_KEY_PLAYER_ICON = 33;
    
    public const sbyte BG_KEY_SEND_ANSWER = 34;

    /// <summary>
    /// Unlike the sbyte codes above, these two are string names.
    /// </summary>
    public const string BG_PROPERTY_PUBLIC_PROFILE = "profile_data";
    public const string BG_PROPERTY_PLAYERNAME = "player_name";

    public const sbyte BG_CUSTOM_CHALLENGE_AVAILABLE = 115;
    public const sbyte BG_CUSTOM_CHALLENGE_DATA = 116;
    public const sbyte BG_CUSTOM_UPLOAD_SCORE = 117;
    public const sbyte BG_CUSTOM_DOWNLOAD_RESULT = 118;
    public const sbyte BG_CUSTOM_RESULT_AVAILABLE = 121;
    public const sbyte BG_CUSTOM_RESULT_AVAILABLE_CHECK = 122;
    
    public const sbyte BG_CUSTOM_VERSION_NUM = 123;
    
    public const sbyte BG_CUSTOM_KEY_PLAYERNAME = 1;
    
}
