using System;

namespace DE.Exitgames.Neutron.Client {
    /// <summary>
    /// Holds shared constants only: return codes (RC_, RCB_), event keys (EV_KEY_), event codes
    /// (EV_) and flag values. Some names share a number or key string, as noted below.
    /// </summary>
    public struct NeutronListener_Fields {
	    /**
	     * No error
	     */
	    public const int RC_OK = 0;

	    // OPERATION
	    public const int RC_OP_ERROR = 40;
	    public const int RC_OP_SERVER = 41;
	    public const int RC_OP_NETWORK_ERROR = 42; 

	    // SECURITY
	    public const int RC_SSL_AUTHENTICATION_FAILED = 504;

	    // SCORING

	    /**
	     * @deprecated never sent
	     */
	    [Obsolete]
	    public const int RC_HIGHSCORE_MAXPOS_EXCEEDED = 60;

	    public const int RC_SCORE_TABLE_NOT_FOUND = 118;

	    public const int RC_HIGHSCORE_NOT_FOUND = 114;

	    public const int RC_INVALID_TIMEFRAME = 68;

	    // GENERIC
	    public const int RC_COMMAND_ACCESS_DENIED = 55;

	    // LOGIN
	    public const int RC_NOT_REGISTERED = 101;

	    public const int RC_ALREADY_REGISTERED = 102;

	    public const int RC_WRONG_PASSWORD = 103;
	    
	    public const int RC_USERNAME_INCORRECT = 119;
	    
	    public const int RC_PASSWORD_INCORRECT = 120;

	    public const int RC_AI_TOO_MANY_ACTORSESSIONS = 58;
	    

	    // APPLICATION
	    public const int RC_APPINSTANCE_NOT_OPEN = 104;

	    public const int RC_APP_NOT_FOUND = 105;

	    public const int RC_SESSION_NOT_FOUND = 106;

	    public const int RC_SESSION_EXPIRED = 107;

	    public const int RC_ACTORSESSION_NOT_FOUND = 108;

	    /**
	     * Raised when the game can continue for the other players. This is used
	     * if continuable games are allowed to end.
	     */
	    public const int RC_APPLICATION_NOT_CONTINUABLE = 109;

	    /**
	     * @deprecated gets the first user now
	     * RC_ACTORSESSION_NOT_EMCEE
	     */
	    [Obsolete]
	    public const int RC_ACTORSESSION_NOT_EMCEE = 110;

	    public const int RC_ACTOR_NOT_FOUND = 111;

	    public const int RC_TOO_FEW_ACTORSESSIONS = 112;

	    public const int RC_ACTORSESSION_EXPIRED = 113;

	    public const int RC_EVENT_NOT_FOUND = 115;

	    public const int RC_SUBSCRIPTION_NOT_FOUND = 116;

	    public const int RC_ACTORSESSION_BUSY = 121;
	    
	    public const int RC_SUBSCRIPTION_LOCKED = 122;

	    public const int RC_SUBSCRIPTION_EXPIRED = 117;

	    public const int RC_SUBSCRIPTION_NOT_ALLOWED = 67;
    	
	    public const int RC_SERIALNO_EXPIRED = 70;

	    public const int RC_SERIALNO_NOT_FOUND = 71;
	    
	    public const int RC_INVALID_CONNECTIONSTRING = 74;

	    // NETWORK
	    public const int RC_NETWORK_LOSS = 200;

	    public const int RC_NETWORK_SETUP_ERROR = 202;

	    public const int RC_NETWORK_SECURITY_ERROR = 203;
	    
	    public const int RC_SERVER_MAINTENANCE = 503;
	    

	    public const int RC_APPLICATION_NOT_UNIQUE = 201;

	    // SMS
	    public const int RC_CONFIRM_URL_MISSING = 300;

	    public const int RC_CONFIRM_FAILED = 301;
	    
	    
	    
	    /**
	     * An operation allowed to the user could not be executed
	     */
	    public const int RC_BILLING_UNAUTHORIZED = 401;
    	
	    /**
	     * Billing is not included in the subscription, for example SMS functions
	     * or micropayment
	     */
	    public const int RC_BILLING_NOTINCLUDED = 403;

	    /**
	     * Micropayment SMS needed an updated expensive wma version, which has
	     * been discontinued.
	     */
	    public const int RC_BILLING_SMS_UNAVAILABLE = 404;

	    // INVALID_PARAMETER
	    public const int RC_PARAMETER_OUT_OF_RANGE = 62;

	    /// <summary>
	    /// This is static readonly, not const, so unlike the others it cannot be used as a case
	    /// label in a switch.
	    /// </summary>
	    public static readonly int RC_PARAMETER_NOT_SUPPLIED = 54;

	    
	    public const int RC_USER_ERROR_LIST = 123;
	    
	    public const int RC_MULTIPLE_LOBBIES = 124;
	    
	    public const int RC_LOBBY_NOT_FOUND = 125;
	    
	    public const int RC_POOL_NOT_FOUND = 128;

	    public const int RC_REDIRECT_REPEAT = 129; 
	    
	    public const int RC_USERNAME_BADWORD = 130;
	    
	    public const int RC_PASSWORD_BADWORD = 131;

	    public const int RC_LIMIT_REACHED = 132;

	    public const int RC_ACTORSESSION_KICKED = 133;
	    
	    public const int RC_ACTORSESSION_BANNED = 134;
	    
	    public const int RC_APPINSTANCE_CLOSED = 135;

	    public const int RC_ACTORSESSION_ALREADY_JOINED = 136;
	    
	    public const int RC_APPINSTANCE_NOT_FOUND = 137;
	    
	    public const int RC_INVALID_TARGET = 138;

	    public const int RC_APPINSTANCE_ALREADY_EXISTS = 139;
	    
	    public const int RC_MODERATION_DENIED = 140;

	    /// <summary>
	    /// This has the same value as RCB_FATAL_LOGIC_ERROR. A return code of 5 cannot tell the two
	    /// apart, and both cannot be case labels in one switch.
	    /// </summary>
	    public const int RC_FATAL_LOGIC = 5;
	    
	    public const int RC_MATCHMAKING_NOT_COMPLETED = 77;

	    public const int RC_CHANNEL_ACCESS_VIOLATION = 81;
	    
	    public const int RCB_CHARGING_ERROR = 152;
	    
	    public const int RCB_POST_CHARGING_ERROR = 153;

	    public const int RCB_TIMEOUT = 151;
	    
	    public const int RCB_PRICE_CHANGED = 150;

	    public const int RCB_PRICE_INVALID = 80;
	    
	    /// <summary>
	    /// This shares the value 1 with the obsolete RCB_SERVICE_UNAVAILABLE.
	    /// </summary>
	    public const int RCB_FATAL_SERVER_ERROR = 1;
	    
	    public const int RCB_FATAL_LOGIC_ERROR = 5;
    	

	    /// <summary>
	    /// This is the same number as RC_BILLING_NOTINCLUDED (403).
	    /// </summary>
	    public const int RCB_NOT_INCLUDED = 403;

	    /// <summary>
	    /// This is the same number as RC_BILLING_SMS_UNAVAILABLE (404).
	    /// </summary>
	    public const int RCB_WMA_UNAVAILABLE = 404;

	    /**
	     * @deprecated revised to use the common return codes
	     */
	    [Obsolete]
	    public const int RCB_SERVICE_UNAVAILABLE = 1;

	    /**
	     * @deprecated revised to use the common return codes
	     */
	    [Obsolete]
	    public const int RCB_USER_UNIDENTIFIED = 2;

	    /**
	     * @deprecated revised to use the common return codes
	     */
	    [Obsolete]
	    public const int RCB_BILLED_TOO_OFTEN = 3;

	    /**
	     * @deprecated this return code is no longer supported
	     */
	    [Obsolete]
	    public const int RCB_OUT_OF_CHARGE = 1001;

		//----------------------------------------------------------------------
		/**
	     * The event code reserved for the return code
	     */
	    public const string EV_KEY_CODE = "Code";
	    public const string EV_KEY_CHANNEL = "Channel";
	    /**
	     * The event key for a data element
	     */
	    public const string EV_KEY_INFO = "Data";

	    /**
	     * The event key for an actor's number
	     */
	    public const string EV_KEY_ACTORNR = "ActorNr";

	    /**
	     * This key refers to an actor's name
	     */
	    public const string EV_KEY_USERNAME = "Username";

	    /**
	     * the event key for actor specific information about the actor who is up
	     * next
	     */
	    public const string EV_KEY_NEXTUSER = "Who";

	    /**
	     * an event key for general interest data containing how often the client
	     * should poll for new information
	     */
	    public const string EV_KEY_POLLFREQ = "PollFreq";
	    
	    /**
	     * an event key for general interest data containing how many empty poll
	     * responses the client should deliver before going into idle mode
	     */
	    public const string EV_KEY_POLLIDLE = "PollIdle";
	    
	    /**
	     * an event key for general interest data containing what poll interval
	     * the client should apply after long phases of emptiness
	     */
	    public const string EV_KEY_POLLMULT = "PollMult";

	    /**
	     * An event key which tells about a count value
	     */
	    public const string EV_KEY_COUNT = "Count";

	    /**
	     * An event key which refers to an actor session
	     */
	    public const string EV_KEY_ACTORSESSION = "ASID";

	    /**
	     * This event key is used when there is a status value to inform the
	     * callee about
	     */
	    public const string EV_KEY_NUMONLINE = "NumOnline";

	    public const string EV_KEY_NUMPLAYING = "NumPlaying";

	    public const string EV_KEY_SKILL = "Skill";

	    public const string EV_KEY_NUMBUD = "NumBud";

	    public const string EV_KEY_NUMBUDON = "NumBudOn";

	    public const string EV_KEY_NUMINV = "NumInv";

	    public const string EV_KEY_NUM_AS = "NumAS";

	    public const string EV_KEY_ACTORINFO = "ActorInfo";

	    public const string EV_KEY_CULTURE = "Culture";

	    /// <summary>
	    /// This uses the same key string as EV_KEY_NUMPLAYING.
	    /// </summary>
	    public const string EV_KEY_M_PLAYERS = "NumPlaying";

	    public const string EV_KEY_M_MINPLAYERS = "MinAS";

	    public const string EV_KEY_M_MAXPLAYERS = "MaxAS";

	    public const string EV_KEY_M_MAXSKILL = "MaxSkill";

	    public const string EV_KEY_M_AVGSKILL = "AvgSkill";

	    public const string EV_KEY_POOL = "Pool";

	    public const string EV_KEY_STATUS = "Status";
	    
	    public const string EV_KEY_MODERATOR = "Mod";
	    
	    public const string EV_KEY_ISADMIN = "IsAdmin";

	    public const string EV_KEY_ISDIFF = "IsDiff";

	    public const string EV_KEY_PROPERTY_TYPE = "PropType";
	    /// <summary>
	    /// This uses the same key string as EV_KEY_INFO, so both read the same entry of an event
	    /// table.
	    /// </summary>
	    public const string EV_KEY_PROPERTIES = "Data";

	    public const string EV_KEY_RESERVED_SPOTS = "ReservedSlots";

	    public const string EV_KEY_NAME = "Name";

	    /**
	     * Typeinfo attached if a deletion event occurs
	     */
	    public const string EV_KEY_TYPE = "Type";
	    public const string EV_KEY_CHANNELTYPE = "CType";
	    public const string EV_KEY_OWNERNR = "OwnerNr";
	    public const string EV_KEY_REVISION = "Rev";
	    public const string EV_KEY_USERID = "UserID";
	    public const string EV_KEY_USERLOBBY = "Lobby";
	    public const string EV_KEY_ERROR = "Error";
	    public const string EV_KEY_UTC = "Utc";

	    /// <summary>
	    /// This uses the same key string as EV_KEY_STATUS. Which meaning applies depends on the
	    /// event code.
	    /// </summary>
	    public const string EV_KEY_BILLSTATUS = "Status";

	    /// <summary>
	    /// These are the values carried under EV_KEY_BILLSTATUS.
	    /// </summary>
	    public const sbyte EV_BILLSTATUS_OK = 0;
	    public const sbyte EV_BILLSTATUS_ACTION = 1;
	    public const sbyte EV_BILLSTATUS_ERROR = 2;

	    public const string EV_KEY_BILLACTION = "BillingAction";

	    /// <summary>
	    /// These are the values carried under EV_KEY_BILLACTION.
	    /// </summary>
	    public const sbyte BILLACTION_S2S = 0;
	    public const sbyte BILLACTION_SMSSEND = 1;
	    public const sbyte BILLACTION_VALIDATEMSISDN = 2;
	    public const sbyte BILLACTION_RELOGIN = 3;
	    
	    //online mode
	    public const string EV_KEY_URL = "URL";
	    public const string EV_KEY_BILLSMSTO = "SmsTo";
	    public const string EV_KEY_BILLSMSTXT = "SmsTxt";
	    public const string EV_KEY_BILLSMSWMA = "SmsWma";
	    
	    public const string EV_KEY_BILLASSETID = "AssetId";
	    public const string EV_KEY_BILLASSETINSTANCEID = "AssetInstanceId";
	    
	    
	    public const string EV_KEY_BILLERROR = "ERR";
	    public const string EV_KEY_BILLDEBUG = "DBG";

	    //----------------------------------------------------------------------
	    // Event codes

	    public const sbyte EV_ACTIVATE = 0; // player joined the game room

	    public const sbyte EV_DEACTIVATE = 1; // player left the game but might come back later

	    public const sbyte EV_QUIT = 2; // player can no longer play the game

	    public const sbyte EV_END = 3; // game has ended

	    public const sbyte EV_START = 4; // game has started

	    public const sbyte EV_MATCH = 52; // game found via matchmaking was created

	    /// <summary>
	    /// Joining (5) adds the player to the player array, while activating (0) only marks an
	    /// existing entry as active.
	    /// </summary>
	    public const sbyte EV_JOIN = 5; // player joined the game

	    /// <summary>
	    /// Marked obsolete, so any use gives a compiler warning. The same holds for the other
	    /// [Obsolete] constants here.
	    /// </summary>
	    [Obsolete("send data via raiseEvent()")]
	    public const sbyte EV_TURN = 6; // new player to do next step

	    [Obsolete("send data via raiseEvent()")]
	    public const sbyte EV_TXTMSG = 7; // text message

	    [Obsolete("send data via raiseEvent()")]
	    public const sbyte EV_DATA = 8; //binary date message

	    /// <summary>
	    /// Kicked players are handled like EV_QUIT in NeutronGame: during setup they are removed
	    /// from the player array.
	    /// </summary>
	    public const sbyte EV_KICKED = 10; // Player was kicked as a result of a multiboot situation

	    public const sbyte EV_PROPERTIES_CHANGE = 12; // new points for one player (becomes EV_ACTORSESSION_STATUS)
	    
	    public const sbyte EV_BUDDYNOTICE = 13;

	    public const sbyte EV_RESERVED_SPOTS = 14;
	    
	    public const sbyte EV_STATUS = 50; // Player was rejected from the queue

	    public const sbyte EV_INV = 51; // player received an invitation

	    /// <summary>
	    /// The poll event carries PollFreq, PollIdle and PollMult. A negative value leaves that
	    /// setting unchanged.
	    /// </summary>
	    public const sbyte EV_POLL = 53; // polling frequency changed

	    public const sbyte EV_NEWS = 54; // event for a news

	    public const sbyte EV_ANNOUNCEMENT = 55;
	    
	    public const sbyte EV_DEMO_OFFER = 56;

	    public const sbyte EV_LOGINRESPONSE = 70; // login result

	    public const sbyte EV_REGISTERRESPONSE = 71; // registration result

	    public const sbyte EV_RENAMED = 72; // renaming reply

	    [Obsolete]
		public const sbyte EV_CUSTOM = 100;

	    /**
	     * no status changed
	     */
	    //flags for ttalk bj
	    public const sbyte M7_EV_STATUS_OK = 0;

	    public const sbyte M7_EV_STATUS_NOREG = 1;

	    public const sbyte M7_EV_STATUS_REG = 2;

	    public const sbyte M7_EV_STATUS_REGRENAMED = 3;

	    public const sbyte M7_EV_STATUS_RENAMED = 4;

	    public const sbyte M7_EV_STATUS_ERR = 5;

	    public const sbyte M7_EV_STATUS_NOT_RENAMED = 6;

	    /**
	     * There is nothing more which has to be done for this login session.
	     */
	    public const sbyte LOGIN_STATUS_OK = 0;

	    /**
	     * An EULA is due to the user. Open assetInstanceId in a randomized window
	     * in the client's browser with encoded cpurl as %CALLBACK%
	     */
	    public const sbyte LOGIN_STATUS_WAIT = 1;

	    /**
	     * This status shows that everything is okay
	     */
	    public const sbyte STATUS_OK = 0;

	    /**
	     * Invite to new game only: User has to wait as long as this game is still
	     * running until he can join a running game session.
	     */
	    public const sbyte STATUS_WAIT = 1;

	    //ttalk buddy event key vals
	    public const byte BUDDY_ST_BIT_VISIBLE = 1;
	    /// <summary>
	    /// Each buddy status value is a single bit, so several can be combined with bitwise OR and
	    /// tested with AND. The values 32 and 64 are not assigned.
	    /// </summary>
	    public const byte BUDDY_ST_BIT_ONLINE = 2;
	    public const byte BUDDY_ST_BIT_SAMEGAME = 4;
	    public const byte BUDDY_ST_BIT_PLAYING = 8;
	    public const byte BUDDY_ST_BIT_OWNSGAME = 16;
	    public const byte BUDDY_ST_BIT_REMOVED = 128;
	    
	    public const sbyte CHT_SHORT_GLOBAL = 0;
	    public const sbyte CHT_LONG_GLOBAL = 1;
	    public const sbyte CHT_APP_LIFE = 2;
	    
	    public const byte CHANNEL_APPLICATION_LONGLIFE = 1;
	
		public const byte CHANNEL_ACTOR_SHORTLIFE = 2;

	 	public const byte CHANNEL_ACTOR_LONGLIFE = 3;
		
		public const byte CHANNEL_APPINSTANCE = 5;
	    
	    public const sbyte CH_TICK = 0;
	    
	    public const sbyte CH_JOIN = 1;
	    
	    public const sbyte CH_LEAVE = 2;
	    
	    public const sbyte CH_CREATE = 3;
	    
	    /// <summary>
	    /// Unlike the other CH_ values, this is a byte.
	    /// </summary>
	    public const byte CH_SKIPOLD = 4;
	};
}
