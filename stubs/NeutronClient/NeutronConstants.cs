// Stand-in for the constant tables of the Neutron client library (Exit Games) that 002 does not hold:
// the event codes/keys and parameter codes read on Neutron, NeutronOpcodes, NeutronError, NeutronAssets.
// Values come from NeutronListener_Fields and Neutron.OPC_*/P_* where they stand there.
namespace DE.Exitgames.Neutron.Client
{
	public partial class Neutron
	{
		public const sbyte EV_ACTIVATE = NeutronListener_Fields.EV_ACTIVATE;
		public const sbyte EV_DEACTIVATE = NeutronListener_Fields.EV_DEACTIVATE;
		public const sbyte EV_QUIT = NeutronListener_Fields.EV_QUIT;
		public const sbyte EV_END = NeutronListener_Fields.EV_END;
		public const sbyte EV_START = NeutronListener_Fields.EV_START;
		public const sbyte EV_JOIN = NeutronListener_Fields.EV_JOIN;
		public const sbyte EV_KICKED = NeutronListener_Fields.EV_KICKED;
		public const sbyte EV_PROPERTIES_CHANGE = NeutronListener_Fields.EV_PROPERTIES_CHANGE;
		public const sbyte EV_BUDDYNOTICE = NeutronListener_Fields.EV_BUDDYNOTICE;
		public const sbyte EV_RESERVED_SPOTS = NeutronListener_Fields.EV_RESERVED_SPOTS;
		public const sbyte EV_POLL = NeutronListener_Fields.EV_POLL;
		public const string EV_KEY_ACTORNR = NeutronListener_Fields.EV_KEY_ACTORNR;
		public const string EV_KEY_STATUS = NeutronListener_Fields.EV_KEY_STATUS;
		public const string EV_KEY_USERNAME = NeutronListener_Fields.EV_KEY_USERNAME;
		public const string EV_KEY_SKILL = NeutronListener_Fields.EV_KEY_SKILL;
		public const string EV_KEY_USERID = NeutronListener_Fields.EV_KEY_USERID;
		public const string EV_KEY_USERLOBBY = NeutronListener_Fields.EV_KEY_USERLOBBY;
		public const string EV_KEY_MODERATOR = NeutronListener_Fields.EV_KEY_MODERATOR;
		public const string EV_KEY_POLLFREQ = NeutronListener_Fields.EV_KEY_POLLFREQ;
		public const string EV_KEY_POLLIDLE = NeutronListener_Fields.EV_KEY_POLLIDLE;
		public const string EV_KEY_POLLMULT = NeutronListener_Fields.EV_KEY_POLLMULT;
		public const string EV_KEY_RESERVED_SPOTS = NeutronListener_Fields.EV_KEY_RESERVED_SPOTS;

		internal const sbyte P_MAXPLAYERS = P_MAXAS;
		internal const sbyte P_MINPLAYERS = P_MINAS;
		internal const sbyte P_MAXMSG = P_COUNT;
		internal const sbyte P_VALIDITY = P_LEASETIME;
		internal const sbyte P_PROPERTY_TYPE = P_CHANNEL;
		internal const sbyte P_CULTURE = P_TYPE;
		internal const sbyte P_TEXTMAIL = P_MSG;
		internal const sbyte P_MODIFIER = 107;
		internal const sbyte PTYPE_ACTOR = (sbyte)NeutronListener_Fields.CHANNEL_ACTOR_LONGLIFE;
		internal const sbyte CULTURE_LOCAL_SESSION = 1;
	}

	/// <summary>Operation codes of the result switch (the channel property ops are 85/86, as NeutronSession sends them).</summary>
	public class NeutronOpcodes
	{
		public const sbyte OP_PING = Neutron.OPC_PING;
		public const sbyte OP_SETSCORE = Neutron.OPC_SETSCORE;
		public const sbyte OP_GETSHADOW = Neutron.OPC_GETSHADOW;
		public const sbyte OP_SETSHADOW = Neutron.OPC_SETSHADOW;
		public const sbyte OP_GETSCORESPOS = Neutron.OPC_GETSCORESPOS;
		public const sbyte OP_GETSCORESID = Neutron.OPC_GETSCORESID;
		public const sbyte OP_NAME = Neutron.OPC_NAME;
		public const sbyte OP_GETAS = Neutron.OPC_GETAS;
		public const sbyte OP_GETINV = Neutron.OPC_GETINV;
		public const sbyte OP_DEACTIVATE = Neutron.OPC_DEACTIVATE;
		public const sbyte OP_ACTIVATE = Neutron.OPC_ACTIVATE;
		public const sbyte OP_LOGOUT = Neutron.OPC_LOGOUT;
		public const sbyte OP_RAISEEVENT = Neutron.OPC_RAISEEVENT;
		public const sbyte OP_GETEVENTS = Neutron.OPC_GETEVENTS;
		public const sbyte OP_END = Neutron.OPC_END;
		public const sbyte OP_START = Neutron.OPC_START;
		public const sbyte OP_QUIT = Neutron.OPC_QUIT;
		public const sbyte OP_GETPACKAGES = Neutron.OPC_GETPACKAGES;
		public const sbyte OP_SETSKILL = Neutron.OPC_SETSKILL;
		public const sbyte OP_GETSKILL = Neutron.OPC_GETSKILL;
		public const sbyte OP_ABORTMATCHMAKING = Neutron.OPC_ABORTMATCHMAKING;
		public const sbyte OP_GETSCORES = Neutron.OPC_GETSCORES;
		public const sbyte OP_SETACTORINFO = Neutron.OPC_SETACTORINFO;
		public const sbyte OP_BUDDY_GETLIST = Neutron.OPC_BUDDY_GETLIST;
		public const sbyte OP_BUDDY_OP = Neutron.OPC_BUDDY_OP;
		public const sbyte OP_LOGIN = Neutron.OPC_LOGINC;
		public const sbyte OP_GETPACKAGESC = Neutron.OPC_GETPACKAGESC;
		public const sbyte OP_REGISTER = Neutron.OPC_REGISTERC;
		public const sbyte OP_RAISE_CHEV_GLOBAL = Neutron.OPC_RAISE_CHEV_GLOBAL;
		public const sbyte OP_RAISE_CHEV_GAME = Neutron.OPC_RAISE_CHEV_GAME;
		public const sbyte OP_SETSCOREMULTI = Neutron.OPC_SETSCOREMULTI;
		public const sbyte OP_RAISE_ACTOR_EV = Neutron.OPC_RAISE_ACTOR_EV;
		public const sbyte OP_GETSTATS_FOR_USER = Neutron.OPC_GETSTATS_FOR_USER;
		public const sbyte OP_RATE_GAME = Neutron.OPC_RATE_GAME;
		public const sbyte OP_REGISTER_LOBBY = Neutron.OPC_REGISTER_LOBBY;
		public const sbyte OP_RENAMEUSER = Neutron.OPC_RENAMEUSER;
		public const sbyte OP_OPEN_GAME = Neutron.OPC_OPEN_GAME;
		public const sbyte OP_AUTOLOGIN = Neutron.OPC_AUTOLOGIN;
		public const sbyte OP_SETWEBACCESS = Neutron.OPC_SETWEBACCESS;
		public const sbyte OP_ANONYMOUSLOGIN = Neutron.OPC_ANONYMOUSLOGIN;
		public const sbyte OP_INITPAYMENT = Neutron.OPC_INITPAYMENT;
		public const sbyte OP_INVITE = Neutron.OPC_INVITE;
		public const sbyte OP_LISTGAMES = Neutron.OPC_LISTGAMES;
		public const sbyte OP_SETPROPERTIES = Neutron.OPC_SETPROPERTY;
		public const sbyte OP_GETPROPERTIES = Neutron.OPC_GETPROPERTY;
		public const sbyte OP_KICKPLAYER = Neutron.OPC_KICKPLAYER;
		public const sbyte OP_SHUTDOWNGAME = Neutron.OPC_SHUTDOWNGAME;
		public const sbyte OP_SETRESERVEDSPOTS = Neutron.OPC_SETRESERVEDSPOTS;
		public const sbyte OP_LISTBANNED = Neutron.OPC_LISTBANNED;
		public const sbyte OP_HASBADWORDS = Neutron.OPC_HASBADWORDS;
		public const sbyte OP_SPECTATE = Neutron.OPC_SPECTATE;

		public const sbyte P_ACTORNR = Neutron.P_ACTORNR;
		public const sbyte P_SKILL = Neutron.P_SKILL;
		public const sbyte P_UNUSED = Neutron.P_UNUSED;
		public const sbyte P_PROPERTIES = 95;
		public const sbyte P_RESERVEDSPOTS = 102;
		public const sbyte P_CTYPE = 103;
		public const sbyte P_REVISION = 104;
		public const sbyte P_HOST = 105;
		public const sbyte P_WAITRESPONSE = 106;
	}

	/// <summary>Return codes the library checks itself.</summary>
	public class NeutronError
	{
		public const int OK = NeutronListener_Fields.RC_OK;
		public const int MAINTENANCE = NeutronListener_Fields.RC_SERVER_MAINTENANCE;
		public const int RETRY = NeutronListener_Fields.RC_REDIRECT_REPEAT;
	}

	/// <summary>Game states and game list types.</summary>
	public class NeutronAssets
	{
		public const sbyte ASSET_RUNNING = NeutronGame.STATE_RUNNING;
		public const sbyte ASSET_ENDED = NeutronGame.STATE_ENDED;
		public const int ASSET_DEFAULT = 0;
		public const int ASSET_FILTER = 1;
		public const int ASSET_LIST = 2;
	}
}
