// Stand-in for the game's Neutron server (Exit Games) and its custom challenge/version backend: an HTTP server
// on 127.0.0.1 that speaks the wire format of the Neutron client (stubs/NeutronClient/GpOperation.cs), keeps
// users, buddies, games and queued events in memory, answers only the operations the game sends, serves one
// online challenge and the patch files (GET .../<file> from the patch folder).
// Start: mono NeutronServer.exe [port=8765] [latest version=102] [patch folder=.]
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using DE.Exitgames.Neutron.Client;

public class NeutronServer
{
	// keys of the custom operations (ServerAssistant)
	private const sbyte KEY_LANGUAGE = 4, KEY_CHALLENGE = 5, KEY_SCORE = 6, KEY_ICON = 7, KEY_NAME = 8, KEY_VERSION = 13,
		KEY_AVAILABLE = 14, KEY_FROM = 15, KEY_TO = 16, KEY_TYPE = 18, KEY_DIFFICULTY = 19, KEY_GAMES = 20, KEY_TEXTS = 21,
		KEY_RANK = 22, KEY_ENTRY_NAMES = 23, KEY_ENTRY_ICONS = 24, KEY_ENTRY_SCORES = 25;
	// the challenge served: ident, from, to, type (0 = single players), difficulty area, games with task counts
	private const string CHALLENGE = "challenge_01";
	private static readonly string[] CHALLENGE_GAMES = { "01_calc_simple_calc", "5", "03_mem_picture_sequence", "5",
		"01_logic_rock_paper_scissors", "5", "05_vis_point_of_view", "5" };
	// intro texts by language index (1-based; others get the first)
	private static readonly string[][] CHALLENGE_TEXTS = {
		new string[] { "A new online challenge is here!", "Four games, five tasks each. Show the world your brain!" },
		new string[] { "Eine neue Online-Challenge ist da!", "Vier Spiele mit je fünf Aufgaben. Zeig der Welt dein Gehirn!" } };

	private class User
	{
		public string m_strName, m_strPassword, m_strUserId, m_strSubscription;
		public bool m_bOnline;
		public List<User> m_Buddies = new List<User>();
		public Hashtable m_Properties = new Hashtable();
		public ArrayList m_Events = new ArrayList();
	}

	private class Game
	{
		public string m_strAsid, m_strName;
		public int m_iMaxPlayers, m_iMinPlayers, m_iNextActorNr = 1;
		public sbyte m_Pool;
		public bool m_bStarted, m_bInvite;
		public List<User> m_Actors = new List<User>();
		public List<int> m_ActorNrs = new List<int>();
		public List<string> m_Status = new List<string>();
	}

	private HttpListener m_Listener = new HttpListener();
	private string m_strVersion, m_strPatchDir;
	private Dictionary<string, User> m_UsersByName = new Dictionary<string, User>();
	private Dictionary<string, User> m_UsersBySid = new Dictionary<string, User>();
	private List<Game> m_Games = new List<Game>();
	private List<object[]> m_ChallengeScores = new List<object[]>();
	private int m_iNextId = 1000;

	public static void Main(string[] args)
	{
		NeutronServer server = new NeutronServer(args.Length > 0 ? int.Parse(args[0]) : 8765,
			args.Length > 1 ? args[1] : "102", args.Length > 2 ? args[2] : ".");
		Console.WriteLine("Neutron server stand-in listening on " + server.Start());
		Thread.Sleep(Timeout.Infinite);
	}

	public NeutronServer(int iPort, string strVersion, string strPatchDir)
	{
		m_Listener.Prefixes.Add("http://127.0.0.1:" + iPort + "/");
		m_strVersion = strVersion;
		m_strPatchDir = strPatchDir;
	}

	/// <summary>Starts answering requests on a background thread, one at a time; returns the address.</summary>
	public string Start()
	{
		m_Listener.Start();
		Thread thread = new Thread(Serve);
		thread.IsBackground = true;
		thread.Start();
		return new List<string>(m_Listener.Prefixes)[0];
	}

	public void Stop()
	{
		m_Listener.Close();
	}

	private void Serve()
	{
		while (m_Listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = m_Listener.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			try
			{
				byte[] response;
				if (context.Request.HttpMethod == "GET")
				{
					string strFile = Path.Combine(m_strPatchDir, Path.GetFileName(context.Request.Url.AbsolutePath));
					if (!File.Exists(strFile))
					{
						context.Response.StatusCode = 404;
						context.Response.Close();
						continue;
					}
					response = File.ReadAllBytes(strFile);
				}
				else
				{
					MemoryStream request = new MemoryStream();
					context.Request.InputStream.CopyTo(request);
					response = Answer(request.ToArray());
				}
				context.Response.ContentType = "application/octet-stream";
				context.Response.OutputStream.Write(response, 0, response.Length);
				context.Response.Close();
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
				context.Response.StatusCode = 500;
				context.Response.Close();
			}
		}
	}

	/// <summary>Reads one operation, carries it out and writes the answer with the user's queued events.</summary>
	private byte[] Answer(byte[] request)
	{
		MemoryStream stream = new MemoryStream(request);
		stream.Position = GpOperation.headerBytes.Length + 6;
		sbyte opCode = (sbyte)stream.ReadByte();
		Hashtable par = new Hashtable();
		Neutron.deserializeParameters(stream, par, false);
		Hashtable ret = new Hashtable();
		User user = null;
		if (par[Neutron.P_SID] != null)
		{
			m_UsersBySid.TryGetValue(Convert.ToBase64String(SupportClass.ToByteArray((sbyte[])par[Neutron.P_SID])), out user);
		}
		int iCode = opCode >= 115 || opCode == Neutron.OPC_LOGINC || opCode == Neutron.OPC_REGISTERC || user != null ? Operation(opCode, par, ret, ref user) : NeutronListener_Fields.RC_SESSION_NOT_FOUND;
		Console.WriteLine("op " + opCode + " " + (user != null ? user.m_strName : "-") + " -> " + iCode);
		ret[Neutron.P_ERR] = iCode;
		if (user != null && user.m_Events.Count > 0)
		{
			ret[Neutron.P_EVENTS] = user.m_Events;
			user.m_Events = new ArrayList();
		}
		return Neutron.serializeParameters(ret, false, opCode, 0, GpOperation.headerBytes);
	}

	private int Operation(sbyte opCode, Hashtable par, Hashtable ret, ref User user)
	{
		User other;
		Game game = FindGame(par[Neutron.P_ASID] as string);
		switch (opCode)
		{
			case Neutron.OPC_LOGINC: // login
			case Neutron.OPC_REGISTERC: // register
				string strName = (string)par[Neutron.P_USERNAME];
				m_UsersByName.TryGetValue(strName, out user);
				if (opCode == Neutron.OPC_REGISTERC)
				{
					if (user != null)
					{
						return NeutronListener_Fields.RC_ALREADY_REGISTERED;
					}
					user = new User();
					user.m_strName = strName;
					user.m_strPassword = (string)par[Neutron.P_PASSWORD];
					user.m_strUserId = (m_iNextId++).ToString();
					m_UsersByName[strName] = user;
				}
				else
				{
					// a name logged in on another installation (another subscription id) is "already logged in"
					int iCode = user == null ? NeutronListener_Fields.RC_NOT_REGISTERED : user.m_strPassword != (string)par[Neutron.P_PASSWORD] ? NeutronListener_Fields.RC_WRONG_PASSWORD
						: user.m_bOnline && user.m_strSubscription != (string)par[Neutron.P_SUBSID] ? NeutronListener_Fields.RC_ALREADY_REGISTERED : 0;
					if (iCode != 0)
					{
						user = null;
						return iCode;
					}
				}
				byte[] sid = Guid.NewGuid().ToByteArray();
				m_UsersBySid[Convert.ToBase64String(sid)] = user;
				user.m_bOnline = true;
				ret[Neutron.P_SID] = SupportClass.ToSByteArray(sid);
				// one subscription id per installation: the client keeps it and sends it with each login
				user.m_strSubscription = (string)par[Neutron.P_SUBSID] != "" ? (string)par[Neutron.P_SUBSID] : "sub" + (m_iNextId++);
				ret[Neutron.P_SUBSID] = user.m_strSubscription;
				int iOnline = 0;
				foreach (User u in m_UsersByName.Values)
				{
					iOnline += u.m_bOnline ? 1 : 0;
				}
				Queue(user, NeutronListener_Fields.EV_STATUS, null, "NumOnline", iOnline, "UserID", user.m_strUserId, "Username", user.m_strName);
				return 0;
			case Neutron.OPC_LOGOUT: // logout
				user.m_bOnline = false;
				m_UsersBySid.Remove(Convert.ToBase64String(SupportClass.ToByteArray((sbyte[])par[Neutron.P_SID])));
				return 0;
			case Neutron.OPC_GETEVENTS: // poll: the events go out below
				return 0;
			case Neutron.OPC_BUDDY_OP: // buddy add (name + "@") or remove (user id)
				string strBuddy = ((string)par[Neutron.P_USERNAME]).TrimEnd('@');
				sbyte type = (sbyte)par[Neutron.P_TYPE];
				other = type == Neutron.BUDDY_ADD ? Find(strBuddy, true) : Find(strBuddy, false);
				if (other == null)
				{
					return NeutronListener_Fields.RC_ACTOR_NOT_FOUND;
				}
				user.m_Buddies.Remove(other);
				if (type == Neutron.BUDDY_ADD)
				{
					user.m_Buddies.Add(other);
				}
				ret[Neutron.P_USERNAME] = other.m_strName;
				ret[Neutron.P_STATUS] = (sbyte)(other.m_bOnline ? NeutronListener_Fields.BUDDY_ST_BIT_ONLINE : 0);
				ret[Neutron.P_USERIDS] = other.m_strUserId;
				ret[Neutron.P_UNUSED] = type;
				return 0;
			case Neutron.OPC_BUDDY_GETLIST: // list of the buddies online
				List<string> online = new List<string>();
				foreach (User buddy in user.m_Buddies)
				{
					if (buddy.m_bOnline)
					{
						online.Add(buddy.m_strName + " (" + NeutronListener_Fields.BUDDY_ST_BIT_ONLINE + ")");
					}
				}
				ret[Neutron.P_NUMBUDON] = (sbyte)online.Count;
				ret[Neutron.P_NUMBUD] = (sbyte)online.Count;
				ret[Neutron.P_ACTORNR] = (sbyte)0;
				ret[Neutron.P_ACTORS] = online.ToArray();
				return 0;
			case Neutron.OPC_SETPROPERTY: // set own properties
				foreach (DictionaryEntry entry in (Hashtable)par[NeutronOpcodes.P_PROPERTIES])
				{
					user.m_Properties[entry.Key] = entry.Value;
				}
				return 0;
			case Neutron.OPC_GETPROPERTY: // get a user's properties
				other = Find((string)par[Neutron.P_USERID], false);
				if (other == null)
				{
					return NeutronListener_Fields.RC_ACTOR_NOT_FOUND;
				}
				ret[NeutronOpcodes.P_PROPERTIES] = other.m_Properties;
				ret[NeutronOpcodes.P_CTYPE] = (sbyte)NeutronListener_Fields.CHANNEL_ACTOR_LONGLIFE;
				ret[NeutronOpcodes.P_HOST] = other.m_strUserId;
				return 0;
			case Neutron.OPC_RAISE_ACTOR_EV: // event for one user
				other = Find((string)par[Neutron.P_USERNAME], false);
				if (other == null)
				{
					return NeutronListener_Fields.RC_ACTOR_NOT_FOUND;
				}
				Queue(other, (sbyte)par[Neutron.P_CODE], (Hashtable)par[Neutron.P_DATA]);
				return 0;
			case Neutron.OPC_OPEN_GAME: // create or join a game
				string[] invitees = par[Neutron.P_ACTORS] as string[];
				if (invitees == null)
				{
					game = m_Games.Find(delegate(Game g) { return !g.m_bStarted && !g.m_bInvite && g.m_Actors.Count < g.m_iMaxPlayers; });
				}
				if (game == null)
				{
					game = new Game();
					game.m_strAsid = "as" + (m_iNextId++);
					game.m_strName = (string)par[Neutron.P_NAME];
					game.m_iMaxPlayers = (int)par[Neutron.P_MAXPLAYERS];
					game.m_iMinPlayers = (int)par[Neutron.P_MINPLAYERS];
					game.m_Pool = (sbyte)par[Neutron.P_POOL];
					game.m_bInvite = invitees != null;
					m_Games.Add(game);
				}
				AddActor(game, user, "1");
				foreach (string strInvitee in invitees ?? new string[0])
				{
					other = Find(strInvitee, true);
					if (other != null)
					{
						AddActor(game, other, "2");
						Queue(other, NeutronListener_Fields.EV_INV, null, "ASID", game.m_strAsid, "Username", user.m_strName);
					}
				}
				if (invitees == null)
				{
					Relay(game, user, 0, NeutronListener_Fields.EV_JOIN, null, "ActorNr", ActorNr(game, user), "Username", user.m_strName,
						"Status", "1", "Skill", 0, "UserID", user.m_strUserId, "Lobby", "");
				}
				return GameInfo(game, user, ret);
			case Neutron.OPC_ACTIVATE: // activate the game one was invited to
				if (game == null || !game.m_Actors.Contains(user))
				{
					return NeutronListener_Fields.RC_APPINSTANCE_NOT_FOUND;
				}
				game.m_Status[game.m_Actors.IndexOf(user)] = "1";
				Relay(game, user, 0, NeutronListener_Fields.EV_ACTIVATE, null, "ActorNr", ActorNr(game, user));
				return GameInfo(game, user, ret);
			case Neutron.OPC_START: // start
			case Neutron.OPC_QUIT: // quit
			case Neutron.OPC_RAISEEVENT: // event to the others or one actor
				if (game == null || !game.m_Actors.Contains(user))
				{
					return NeutronListener_Fields.RC_APPINSTANCE_NOT_FOUND;
				}
				if (opCode == Neutron.OPC_START)
				{
					game.m_bStarted = true;
					Relay(game, user, 0, NeutronListener_Fields.EV_START, null);
				}
				else if (opCode == Neutron.OPC_QUIT)
				{
					Relay(game, user, 0, NeutronListener_Fields.EV_QUIT, null, "ActorNr", ActorNr(game, user));
					int iIndex = game.m_Actors.IndexOf(user);
					game.m_Actors.RemoveAt(iIndex);
					game.m_ActorNrs.RemoveAt(iIndex);
					game.m_Status.RemoveAt(iIndex);
					if (game.m_Actors.Count == 0)
					{
						m_Games.Remove(game);
					}
				}
				else
				{
					Relay(game, user, par[Neutron.P_ACTORNR] is int ? (int)par[Neutron.P_ACTORNR] : 0, (sbyte)par[Neutron.P_CODE], (Hashtable)par[Neutron.P_INFO]);
				}
				return 0;
			case 115: // challenge available
				ret[KEY_CHALLENGE] = CHALLENGE;
				return 0;
			case 123: // latest version
				ret[KEY_VERSION] = m_strVersion;
				return 0;
			case 116: // challenge data
				int iLanguage = (int)par[KEY_LANGUAGE];
				ret[KEY_CHALLENGE] = CHALLENGE;
				ret[KEY_FROM] = "01/01/2024";
				ret[KEY_TO] = "31/12/2099";
				ret[KEY_TYPE] = 0;
				ret[KEY_DIFFICULTY] = 3;
				ret[KEY_GAMES] = CHALLENGE_GAMES;
				ret[KEY_TEXTS] = CHALLENGE_TEXTS[iLanguage >= 1 && iLanguage <= CHALLENGE_TEXTS.Length ? iLanguage - 1 : 0];
				return 0;
			case 117: // score upload
				m_ChallengeScores.Add(new object[] { par[KEY_CHALLENGE], par[KEY_NAME], par[KEY_ICON], par[KEY_SCORE] });
				return 0;
			case 122: // results of a challenge available
				ret[KEY_AVAILABLE] = m_ChallengeScores.Exists(delegate(object[] s) { return s[0].Equals(par[KEY_CHALLENGE]); });
				return 0;
			case 118: // results: the best five and the rank of a score
				List<object[]> scores = m_ChallengeScores.FindAll(delegate(object[] s) { return s[0].Equals(par[KEY_CHALLENGE]); });
				scores.Sort(delegate(object[] a, object[] b) { return ((int)b[3]).CompareTo((int)a[3]); });
				int iCount = Math.Min(5, scores.Count);
				string[] names = new string[iCount];
				int[] icons = new int[iCount], points = new int[iCount];
				for (int i = 0; i < iCount; i++)
				{
					names[i] = (string)scores[i][1];
					icons[i] = (int)scores[i][2];
					points[i] = (int)scores[i][3];
				}
				ret[KEY_TYPE] = 0;
				ret[KEY_RANK] = 1 + scores.FindAll(delegate(object[] s) { return (int)s[3] > (int)par[KEY_SCORE]; }).Count;
				ret[KEY_ENTRY_NAMES] = names;
				ret[KEY_ENTRY_ICONS] = icons;
				ret[KEY_ENTRY_SCORES] = points;
				return 0;
		}
		return NeutronListener_Fields.RC_OP_ERROR;
	}

	private User Find(string strNameOrId, bool bByName)
	{
		foreach (User u in m_UsersByName.Values)
		{
			if ((bByName ? u.m_strName : u.m_strUserId) == strNameOrId)
			{
				return u;
			}
		}
		return null;
	}

	private Game FindGame(string strAsid)
	{
		return m_Games.Find(delegate(Game g) { return g.m_strAsid == strAsid; });
	}

	private static int ActorNr(Game game, User user)
	{
		return game.m_ActorNrs[game.m_Actors.IndexOf(user)];
	}

	private static void AddActor(Game game, User user, string strStatus)
	{
		game.m_Actors.Add(user);
		game.m_ActorNrs.Add(game.m_iNextActorNr++);
		game.m_Status.Add(strStatus);
	}

	/// <summary>Queues event code with the data's entries and the given key/value pairs for a user.</summary>
	private static void Queue(User user, sbyte code, Hashtable data, params object[] pairs)
	{
		Hashtable ev = data != null ? new Hashtable(data) : new Hashtable();
		for (int i = 0; i < pairs.Length; i += 2)
		{
			ev[pairs[i]] = pairs[i + 1];
		}
		ev[NeutronListener_Fields.EV_KEY_CODE] = code;
		user.m_Events.Add(ev);
	}

	/// <summary>Queues an event for the other actors of a game, or for actor iTarget only when it is not 0.</summary>
	private static void Relay(Game game, User sender, int iTarget, sbyte code, Hashtable data, params object[] pairs)
	{
		for (int i = 0; i < game.m_Actors.Count; i++)
		{
			if (game.m_Actors[i] != sender && (iTarget == 0 || game.m_ActorNrs[i] == iTarget))
			{
				Queue(game.m_Actors[i], code, data, pairs);
			}
		}
	}

	private static int GameInfo(Game game, User user, Hashtable ret)
	{
		List<string> actors = new List<string>();
		for (int i = 0; i < game.m_Actors.Count; i++)
		{
			User u = game.m_Actors[i];
			actors.AddRange(new string[] { game.m_ActorNrs[i].ToString(), u.m_strName, game.m_Status[i], "0", u.m_strUserId, "" });
		}
		ret[Neutron.P_UNUSED] = (short)0;
		ret[NeutronOpcodes.P_WAITRESPONSE] = (sbyte)0;
		ret[Neutron.P_ASID] = game.m_strAsid;
		ret[Neutron.P_NAME] = game.m_strName;
		ret[Neutron.P_POOL] = game.m_Pool;
		ret[Neutron.P_MAXPLAYERS] = game.m_iMaxPlayers;
		ret[Neutron.P_MINPLAYERS] = game.m_iMinPlayers;
		ret[Neutron.P_ACTORNR] = ActorNr(game, user);
		ret[Neutron.P_MODERATOR] = game.m_ActorNrs[0];
		ret[NeutronOpcodes.P_RESERVEDSPOTS] = 0;
		ret[Neutron.P_ACTORS] = actors.ToArray();
		return 0;
	}
}
