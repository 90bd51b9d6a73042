/*
 * Builds client requests for a game server and queues them instead of sending them. Most public
 * methods create a GpOperation with the session's server URL, its sid and an operation code,
 * attach numbered parameters, and append it to the shared Neutron.sendQueue. State is split
 * between instance fields (credentials, URLs, sid, subscription id, active game) and static fields
 * on Neutron and this class. Constructing a session therefore makes it the process-wide active
 * session and listener. Login-type calls go through loginAndRegister with a null sid. loginReturn
 * then creates the polling operation Neutron.evop and stores the subscription id the server
 * returned.
 */
namespace DE.Exitgames.Neutron.Client {
	using System;
	using System.Collections;

	public class NeutronSession {
		internal const int S_BYTES = 1850;
		public static bool billingPSMSDisabled;
		public static string PsmsNumber;
		public static string PsmsText;
		public static bool LoadSubscription = true;
		public string UserName;
		public string Password;
		public string Msisdn;
		public string SubscriberID;
		public string HandsetID;
		/// <summary>
		/// Static, so it is shared by all sessions; every login path sets it and replaces a null
		/// culture with "-".
		/// </summary>
		public static string UserCulture;
		public NeutronGame ActiveGame;
		public bool FirstConnect;
		/// <summary>
		/// Passed to every GpOperation built here except the login, register and anonymous-login
		/// requests, which pass null instead.
		/// </summary>
		internal sbyte[] sid;
		internal string serverUrl;
		internal string connectionString;
		private string appKey;
		public string GameVersion;
		/// <summary>
		/// Called first in the constructor, so serverUrl has its default before any operation can
		/// be built; SetServerUrl replaces it later.
		/// </summary>
		private void  InitBlock() {
			serverUrl = "http://server.example/router/";
		}
		public string GetServerUrl() {
			return serverUrl;
		}
		/// <summary>
		/// Static passthrough to Neutron.queueResults, so toggling it affects the whole process,
		/// not just this session; ResultQueueCount and DispatchResultQueue read and drain the
		/// matching HttpSender.resultList.
		/// </summary>
		public static bool QueueResults {
			get {
				return Neutron.queueResults;
			}
			set {
				Neutron.queueResults = value;
			}
		}
		public static int ResultQueueCount {
			get {
				return HttpSender.resultList.Count;
			}
		}
		public void  DispatchResultQueue() {
			HttpSender.DispatchResultQueue();
		}
		/// <summary>
		/// Besides storing the URL for future operations, it retargets Neutron.evop once
		/// loginReturn has created it, so polling moves to the new address as well.
		/// </summary>
		public void  SetServerUrl(System.String serverUrl) {
			this.serverUrl = serverUrl;
			if (Neutron.evop != null) {
				Neutron.evop.SetUrl(serverUrl);
			}
		}
		/// <summary>
		/// True once a non-empty subscription id was loaded in the constructor or stored by a
		/// successful loginReturn.
		/// </summary>
		public bool IsSubscribed() {
			return !subscriptionId.Equals("");
		}
		public bool IsExecutingEvents() {
			return Neutron.eventExecution;
		}
		public sbyte[] GetSid() {
			return sid;
		}
		/// <summary>
		/// Enabling resets Neutron.waitMultiplier to 1 and Neutron.emptyPolls to 0 before calling
		/// Neutron.ProcessEvents(null) at once; disabling only clears the flag.
		/// </summary>
		public virtual void  SetEventExecution(bool allow) {
			Neutron.eventExecution = allow;
			if (allow) {
				Neutron.waitMultiplier = 1;
				Neutron.emptyPolls = 0;
				Neutron.ProcessEvents(null);
			}
		}
		public bool IsPolling() {
			return Neutron.enableAutoPolling;
		}
		public void  SetActorInfo(System.String[] actorInfo) {
			GpOperation op = new GpOperation(serverUrl, sid, 41);
			op.AddParameter(58, actorInfo);
			Neutron.sendQueue.Add(op);
		}
		public void  SetScoreTableId(System.String scoreTID) {
			ScoreTableId = scoreTID;
		}
		internal System.String serial = "";
		public System.String ScoreTableId = "";
		internal System.String subscriptionId = "";
		/// <summary>
		/// Static flat list of (operation, number, type) triples built by ChannelChange; this class
		/// never reads or resets it, so it grows across sessions.
		/// </summary>
		internal static sbyte[] chActions = new sbyte[0];
		/// <summary>
		/// Order matters: InitBlock sets the default URL, then this instance becomes
		/// Neutron.activeSession with the given listener, the network-loss flag is cleared and any
		/// requests queued by an earlier session are dropped. FirstConnect is true only when no
		/// stored subscription id exists. The random invocation id is cast to short, keeping the
		/// low 16 bits, e.g. 70000 becomes 4464.
		/// </summary>
		public NeutronSession(System.String connectionString, System.String appKey, INeutronListener listener) {
			InitBlock();
			Neutron.activeSession = this;
			Neutron.callbackListener = listener;
			Neutron.networkLoss = false;
			if (Neutron.sendQueue != null) {
				Neutron.sendQueue.Clear();
			}
			subscriptionId = Neutron.GetSubscriptionId();
			FirstConnect = subscriptionId == "";
			Neutron.invocID = (short) new System.Random().Next();
			this.appKey = appKey;
			this.connectionString = connectionString;
		}
		/// <summary>
		/// Copies the old array into one three bytes longer and writes the new triple at the end;
		/// after two calls the length is 6, with the first triple at indexes 0 to 2.
		/// </summary>
		public virtual void  ChannelChange(sbyte chOperation, sbyte chNumber, sbyte chType) {
			sbyte[] chActionsNext = new sbyte[chActions.Length + 3];
			System.Array.Copy(chActions, 0, chActionsNext, 0, chActions.Length);
			chActionsNext[chActionsNext.Length - 3] = chOperation;
			chActionsNext[chActionsNext.Length - 2] = chNumber;
			chActionsNext[chActionsNext.Length - 1] = chType;
			chActions = chActionsNext;
		}
		/// <summary>
		/// Same as the full overload with encryption turned off.
		/// </summary>
		public virtual void  RaiseEventInChannel(sbyte eventCode, Hashtable eventData, bool filter, int minutesValid, sbyte maxTypeCount, sbyte channel) {
			RaiseEventInChannel(eventCode, eventData, filter, minutesValid, maxTypeCount, channel, false);
		}
		/// <summary>
		/// The filter parameter is only added when true, so a false filter is left out of the
		/// request rather than sent as false.
		/// </summary>
		public virtual void  RaiseEventInChannel(sbyte eventCode, Hashtable eventData, bool filter, int minutesValid, sbyte maxTypeCount, sbyte channel, bool encrypt) {
			GpOperation op;
			op = new GpOperation(serverUrl, sid, 51, encrypt);
			op.AddParameter(42, eventData);
			op.AddParameter(60, eventCode);
			op.AddParameter(29, maxTypeCount);
			op.AddParameter(59, minutesValid);
			op.AddParameter(62, channel);
			
			if (filter) {
				op.AddParameter(40, filter);
			}
			Neutron.sendQueue.Add(op);
		}
		public virtual void  ClearEventQueue() {
			Neutron.eventQueue.Clear();
		}

		/// <summary>
		/// Clears Neutron.networkLoss; with clearQueue true, requests still waiting in the send
		/// queue are discarded first.
		/// </summary>
		public virtual void ResumeCommunication(bool clearQueue)
		{
			if(clearQueue)
			{
			    Neutron.sendQueue.Clear();
			}
			Neutron.networkLoss = false;
		}
		/// <summary>
		/// Operation 0 carries only the URL and sid, no parameters.
		/// </summary>
		public virtual void  Ping() {
			GpOperation op = new GpOperation(serverUrl, sid, 0);
			Neutron.sendQueue.Add(op);
		}
		/// <summary>
		/// Accepts lengths 3 to 15 inclusive: "ab" fails, "abc" passes; a null name throws
		/// NullReferenceException.
		/// </summary>
		public virtual bool IsUserValid(System.String userName) {
			return !(userName.Length < 3 || userName.Length > 15);
		}
		/// <summary>
		/// Accepts lengths 4 to 10 that do not equal the user name when both are lower-cased, so
		/// user "Bob1" with password "bob1" is rejected; ToLower uses the current culture.
		/// </summary>
		public virtual bool IsPassValid(System.String userName, System.String passwordToCheck) {
			return !(passwordToCheck.Length < 4 || passwordToCheck.Length > 10 || ""+passwordToCheck.ToLower() == ""+userName.ToLower());
		}
		/// <summary>
		/// Credentials are kept in the public fields, where loginAndRegister reads them and later
		/// AutoLogin reuses them.
		/// </summary>
		public void Login(System.String userName, System.String userPassword, System.String culture, bool encrypt) {
			UserName = userName;
			Password = userPassword;
			UserCulture = culture == null? "-": culture;
			loginAndRegister(47, encrypt);
		}
		public void Login(System.String userName, System.String userPassword, System.String culture) {
			Login(userName, userPassword, culture, false);
		}
		/// <summary>
		/// Same request as Login, built by loginAndRegister, but with operation code 49.
		/// </summary>
		public virtual void  Register(System.String userName, System.String password, System.String culture, bool encrypt) {
			UserName = userName;
			Password = password;
			UserCulture = culture == null? "-": culture;
			loginAndRegister(49, encrypt);
		}
		public virtual void  Register(System.String userName, System.String password, System.String culture) {
			Register(userName, password, culture, false);
		}
		/// <summary>
		/// Same request as Login, built by loginAndRegister, but with operation code 62.
		/// </summary>
		public void  ForceRegister(System.String usern, System.String passw, System.String culture, bool encrypt) {
			UserName = usern;
			Password = passw;
			UserCulture = culture == null? "-": culture;
			loginAndRegister(62, encrypt);
		}
		public void  ForceRegister(System.String usern, System.String passw, System.String culture) {
			ForceRegister(usern, passw, culture, false);
		}
		/// <summary>
		/// A null password still sends operation 69, just without parameter 45.
		/// </summary>
		public virtual void  SetWebPassword(System.String webPassword) {
			GpOperation op = new GpOperation(serverUrl, sid, 69);
			if (webPassword != null) {
				op.AddParameter(45, webPassword);
			}
			Neutron.sendQueue.Add(op);
		}
		public virtual void  RenameUser(System.String userName, System.String password) {
			GpOperation op = new GpOperation(serverUrl, sid, 63);
			op.AddParameter(44, userName);
			op.AddParameter(45, password);
			Neutron.sendQueue.Add(op);
		}
		public virtual void  RaiseEventForActor(sbyte eventCode, Hashtable eventData, bool filter, System.String userID, int minutesValid, sbyte maxTypeCount, sbyte channel) {
			RaiseEventForActor(eventCode, eventData, filter, userID, minutesValid, maxTypeCount, channel, false);
		}
		/// <summary>
		/// Identical to RaiseEventInChannel except for operation 54 and the target user id under
		/// key 44.
		/// </summary>
		public virtual void  RaiseEventForActor(sbyte eventCode, Hashtable eventData, bool filter, System.String userID, int minutesValid, sbyte maxTypeCount, sbyte channel, bool encrypt) {
			GpOperation op;
			op = new GpOperation(serverUrl, sid, 54, encrypt);
			op.AddParameter(44, userID);
			op.AddParameter(42, eventData);
			op.AddParameter(60, eventCode);
			op.AddParameter(29, maxTypeCount);
			op.AddParameter(59, minutesValid);
			op.AddParameter(62, channel);
			
			if (filter) {
				op.AddParameter(40, filter);
			}
			Neutron.sendQueue.Add(op);
		}
		/// <summary>
		/// Clears ActiveGame, so GameGetActive returns null from this point. Always sends
		/// connection string, subscription id, app key, serial, library version, culture, user name
		/// and password; Msisdn, SubscriberID, HandsetID and GameVersion are only added when not
		/// null.
		/// </summary>
		internal virtual void  loginAndRegister(sbyte neutronOperation, bool encrypt) {
			ActiveGame = null;
			System.String platform = "DotNet";
			GpOperation op = new GpOperation(serverUrl, null, neutronOperation, encrypt);
			op.AddParameter(84, connectionString);
			op.AddParameter(17, subscriptionId);
			op.AddParameter(48, appKey);
			op.AddParameter(16, serial);
			op.AddParameter(81, Neutron.LIB_VERSION);
			op.AddParameter(38, UserCulture);
			op.AddParameter(44, UserName);
			op.AddParameter(45, Password);
			if (Msisdn != null) {
				op.AddParameter(66, Msisdn);
			}
			if (SubscriberID != null) {
				op.AddParameter(71, SubscriberID);
			}
			if (HandsetID != null) {
				op.AddParameter(83, HandsetID);
			}
			if (platform != null) {
				op.AddParameter(79, platform);
			}
			if (GameVersion != null) {
				op.AddParameter(82, GameVersion);
			}
			Neutron.sendQueue.Add(op);
		}
		/// <summary>
		/// A non-zero return code leaves all state untouched. On success Neutron.evop is built from
		/// the current serverUrl and sid, so those must already be set. The subscription id in
		/// reply key 17 is persisted through Neutron.SetSubscriptionId and clears FirstConnect only
		/// when it differs from the current one.
		/// </summary>
		internal void  loginReturn(int returnCode, GpOperation nextOp) {
			if (returnCode != 0) {
				return ;
			}
			Neutron.evop = new GpOperation(serverUrl, sid, 22);
			System.String subNew = (System.String) nextOp.GetRetVal(17);
			if (!subscriptionId.Equals(subNew)) {
				subscriptionId = subNew;
				Neutron.SetSubscriptionId(subscriptionId);
				FirstConnect = false;
			}
		}
		public virtual void  Logout() {
			GpOperation op = new GpOperation(serverUrl, sid, 20);
			Neutron.sendQueue.Add(op);
		}
		public void  HasBadwords(System.String[] strings, sbyte badwordFilter) {
			GpOperation op = new GpOperation(serverUrl, sid, 89);
			op.AddParameter(42, strings);
			op.AddParameter(76, badwordFilter);
			Neutron.sendQueue.Add(op);
		}
		/// <summary>
		/// Type 0 lists buddies and 1 ignored users, per ListBuddies and ListIgnored. A null values
		/// format gets a default; filter, order and userIDs are omitted when null, count and offset
		/// only when exactly 0, so negative values are still sent.
		/// </summary>
		public virtual void  GetListBuddyIgnore(sbyte type, System.String[] userIDs, System.String filter, System.String values, int count, int offset, System.String order) {
			if (values == null) {
				values = "{un} ({s})";
			}
			GpOperation op = new GpOperation(serverUrl, sid, 44);
			op.AddParameter(76, type);
			op.AddParameter(10, values);
			if (filter != null) {
				op.AddParameter(40, filter);
			}
			if (count != 0) {
				op.AddParameter(29, count);
			}
			if (offset != 0) {
				op.AddParameter(25, offset);
			}
			if (order != null) {
				op.AddParameter(77, order);
			}
			if (userIDs != null) {
				op.AddParameter(73, userIDs);
			}
			Neutron.sendQueue.Add(op);
		}
		public virtual void  ListIgnored(System.String filter, System.String values, int count, int offset, System.String order) {
			GetListBuddyIgnore(1, null, filter, values, count, offset, order);
		}
		public virtual void  ListBuddies(System.String filter, System.String values, int count, int offset, System.String order) {
			GetListBuddyIgnore(0, null, filter, values, count, offset, order);
		}
		public virtual void  BuddySet(System.String user, sbyte addOrRemove) {
			GpOperation op = new GpOperation(serverUrl, sid, 45);
			op.AddParameter(44, user);
			op.AddParameter(76, addOrRemove);
			Neutron.sendQueue.Add(op);
		}
		public virtual void  GameListInvitations(System.String values) {
			getAsOrInv(16, values);
		}
		/// <summary>
		/// Unlike GetListBuddyIgnore, filter is always sent (null becomes "") and count and offset
		/// are added only when greater than 0.
		/// </summary>
		public virtual void  GameListPerPool(System.String filter, System.String values, int count, int offset, System.String order) {
			GpOperation op = new GpOperation(serverUrl, sid, 76);
			if (filter == null) {
				filter = "";
			}
			if (values == null) {
				values = "{gn}";
			}
			op.AddParameter(40, filter);
			op.AddParameter(10, values);
			if (count > 0) {
				op.AddParameter(29, count);
			}
			if (offset > 0) {
				op.AddParameter(25, offset);
			}
			if (order != null) {
				op.AddParameter(77, order);
			}
			Neutron.sendQueue.Add(op);
		}
		/// <summary>
		/// The debug message goes to the listener before the null check, so it is logged even when
		/// the call then throws; the fixed values under keys 62 and 76 match those in
		/// SetActorProperties.
		/// </summary>
		public virtual void  GetActorProperties(System.String userID, System.String filter) {
			Neutron.callbackListener.DebugReturn("> getActorProperties()");
			if (userID == null) {
				throw new System.InvalidOperationException("userID cannot be null");
			}
			GpOperation op = new GpOperation(serverUrl, sid, 86);
			op.AddParameter(62, (sbyte) 3);
			op.AddParameter(76, (sbyte) 1);
			op.AddParameter(85, userID);
			op.AddParameter(4, "");
			if (filter != null) {
				op.AddParameter(40, filter);
			}
			Neutron.sendQueue.Add(op);
		}
		/// <summary>
		/// Key 4 carries the active game's ASID, or "" when no game is active; broadcast is always
		/// sent as false.
		/// </summary>
		public virtual void  SetActorProperties(Hashtable props, bool isDiff) {
			if (props == null) {
				throw new System.InvalidOperationException("props cannot be null");
			}
			GpOperation op = new GpOperation(serverUrl, sid, 85);
			op.AddParameter(Neutron.P_PROPERTIES, props);
			op.AddParameter(62, (sbyte) 3);
			op.AddParameter(76, (sbyte) 1);
			op.AddParameter(Neutron.P_BROADCAST, false);
			op.AddParameter(Neutron.P_ISDIFF, isDiff);
			if (ActiveGame != null) {
				op.AddParameter(4, ActiveGame.GetASID());
			} else {
				op.AddParameter(4, "");
			}
			Neutron.sendQueue.Add(op);
		}
		public virtual void  GameListOpen(System.String values) {
			getAsOrInv(15, values);
		}
		/// <summary>
		/// Shared by GameListOpen (15) and GameListInvitations (16); a null or empty format is
		/// replaced by the default one.
		/// </summary>
		private void  getAsOrInv(sbyte operation, System.String values) {
			if (values == null || values == "") {
				values = "{a}$${n}$${d}$${p}";
			}
			GpOperation op = new GpOperation(serverUrl, sid, operation);
			op.AddParameter(10, values);
			Neutron.sendQueue.Add(op);
		}
		public virtual void  GameQuitByAsid(System.String asid) {
			GpOperation op = new GpOperation(serverUrl, sid, 31);
			op.AddParameter(4, asid);
			Neutron.sendQueue.Add(op);
		}
		/// <summary>
		/// Type is only sent when positive, values only when not null.
		/// </summary>
		public virtual void  Spectate(System.String asid, System.String values, sbyte type) {
			GpOperation op = new GpOperation(serverUrl, sid, 91);
			op.AddParameter(4, asid);
			if (values != null) {
				op.AddParameter(10, values);
			}
			if (type > 0) {
				op.AddParameter(76, type);
			}
			Neutron.sendQueue.Add(op);
		}
		/// <summary>
		/// The moderator flag comes from the static canModerate set by GameCanModerate, so it
		/// applies to all sessions and also to GameCreate.
		/// </summary>
		public virtual void  GameActivate(System.String parAsid) {
			GpOperation op = new GpOperation(serverUrl, sid, 18);
			op.AddParameter(4, parAsid);
			op.AddParameter(10, "{n}$${un}$${s}$${k}$${ui}$${ul}");
			if (canModerate) {
				op.AddParameter(Neutron.P_MODERATOR, (sbyte) 1);
			}
			Neutron.sendQueue.Add(op);
		}
		public static bool canModerate;
		public void  GameCanModerate(bool setModerate) {
			canModerate = setModerate;
		}
		/// <summary>
		/// actors and gamePassword are optional and reservedSpots is sent only when positive. The
		/// GameCreate* wrappers pass null actors except GameCreateInvite, skill 0 except
		/// GameCreateSkilled, no password except the four-argument GameCreateNamed, no reserved
		/// spots, and a default pool.
		/// </summary>
		public virtual void  GameCreate(System.String[] actors, int maxPlayers, int minPlayers, System.String gameName, int skill, sbyte pool, System.String gamePassword, int reservedSpots) {
			GpOperation op = new GpOperation(serverUrl, sid, 65);
			if (actors != null) {
				op.AddParameter(11, actors);
			}
			if (gamePassword != null) {
				op.AddParameter(45, gamePassword);
			}
			op.AddParameter(5, maxPlayers);
			op.AddParameter(6, minPlayers);
			op.AddParameter(8, gameName);
			op.AddParameter(57, skill);
			op.AddParameter(75, pool);
			op.AddParameter(10, "{n}$${un}$${s}$${k}$${ui}$${ul}");
			if (canModerate) {
				op.AddParameter(Neutron.P_MODERATOR, (sbyte) 1);
			}
			if (reservedSpots > 0) {
				op.AddParameter(Neutron.P_RESERVEDSPOTS, reservedSpots);
			}
			Neutron.sendQueue.Add(op);
		}
		public virtual void  GameCreateRandom(int maxPlayers, int minPlayers, System.String gameName) {
			GameCreate(null, maxPlayers, minPlayers, gameName, 0, Neutron.POOL_DEFAULT_RANDOM, null, 0);
		}
		public virtual void  GameCreateInvite(System.String[] actors, int maxPlayers, int minPlayers, System.String gameName) {
			GameCreate(actors, maxPlayers, minPlayers, gameName, 0, Neutron.POOL_DEFAULT_RANDOM, null, 0);
		}
		public virtual void  GameCreateSkilled(int maxPlayers, int minPlayers, System.String gameName, int skill) {
			GameCreate(null, maxPlayers, minPlayers, gameName, skill, Neutron.POOL_DEFAULT_SKILL, null, 0);
		}
		public virtual void  GameCreateNamed(int maxPlayers, int minPlayers, System.String gameName) {
			GameCreate(null, maxPlayers, minPlayers, gameName, 0, Neutron.POOL_DEFAULT_NAMED, null, 0);
		}
		public virtual void  GameCreateNamed(int maxPlayers, int minPlayers, System.String gameName, System.String password) {
			GameCreate(null, maxPlayers, minPlayers, gameName, 0, Neutron.POOL_DEFAULT_NAMED, password, 0);
		}
		public virtual void  GameAbortMatchmaking() {
			GpOperation op = new GpOperation(serverUrl, sid, 38);
			Neutron.sendQueue.Add(op);

		}
		/// <summary>
		/// Every login path resets this to null, and this class never assigns a non-null value.
		/// </summary>
		public virtual NeutronGame GameGetActive() {
			return ActiveGame;
		}
		/// <summary>
		/// aiid and gameName are omitted when null, pool when 0.
		/// </summary>
		public void  ShutdownGame(System.String aiid, System.String gameName, sbyte pool) {
			GpOperation op = new GpOperation(serverUrl, sid, 80);
			if (aiid != null) {
				op.AddParameter(4, aiid);
			}
			if (gameName != null) {
				op.AddParameter(8, gameName);
			}
			if (pool != 0) {
				op.AddParameter(75, pool);
			}
			Neutron.sendQueue.Add(op);
		}
		/// <summary>
		/// Key 56 is 1 to ban and 0 otherwise; UnbanPlayer reuses operation 79 with 2.
		/// </summary>
		public void  KickPlayer(int actorNr, System.String aiid, bool isBanned) {
			GpOperation op = new GpOperation(serverUrl, sid, 79);
			op.AddParameter(9, actorNr);
			op.AddParameter(4, aiid);
			op.AddParameter(56, (isBanned)?(sbyte) 1:(sbyte) 0);
			Neutron.sendQueue.Add(op);
		}
		public void  UnbanPlayer(int actorNr, System.String aiid) {
			GpOperation op = new GpOperation(serverUrl, sid, 79);
			op.AddParameter(9, actorNr);
			op.AddParameter(4, aiid);
			op.AddParameter(56, (sbyte) 2);
			Neutron.sendQueue.Add(op);
		}
		/// <summary>
		/// A null format is replaced by a default; gameID is sent even when null.
		/// </summary>
		public void  ListBannedPlayers(System.String format, System.String gameID) {
			if (format == null) {
				format = "{ui}$${un}$${n}";
			}
			GpOperation op = new GpOperation(serverUrl, sid, 82);
			op.AddParameter(10, format);
			op.AddParameter(4, gameID);
			Neutron.sendQueue.Add(op);
		}
		public virtual void  SkillSet(int skill) {
			GpOperation op = new GpOperation(serverUrl, sid, 36);
			op.AddParameter(57, skill);
			Neutron.sendQueue.Add(op);

		}
		public virtual void  SkillGet() {
			GpOperation op = new GpOperation(serverUrl, sid, 37);
			Neutron.sendQueue.Add(op);

		}
		/// <summary>
		/// Uses the table set by SetScoreTableId, "" by default; the overload below sends an
		/// explicit table array with operation 53 instead.
		/// </summary>
		public virtual void  SetScore(long score, sbyte resultGameFlag, System.String[] scoreInfo, System.String infoValues) {
			GpOperation op = new GpOperation(serverUrl, sid, 2);
			op.AddParameter(12, score);
			op.AddParameter(27, ScoreTableId);
			op.AddParameter(49, resultGameFlag);
			op.AddParameter(58, scoreInfo);
			op.AddParameter(10, infoValues);
			Neutron.sendQueue.Add(op);
		}
		public virtual void  SetScore(System.String[] tables, long score, sbyte resultGameFlag, System.String[] scoreInfo, System.String infoValues) {
			GpOperation op = new GpOperation(serverUrl, sid, 53);
			op.AddParameter(12, score);
			op.AddParameter(27, tables);
			op.AddParameter(49, resultGameFlag);
			op.AddParameter(58, scoreInfo);
			op.AddParameter(10, infoValues);
			Neutron.sendQueue.Add(op);
		}
		/// <summary>
		/// getScoresAddParam adds the remaining parameters and enqueues, so nothing may be added to
		/// op after that call. GetScoresById sends no ScoreTableId.
		/// </summary>
		public virtual void  GetScoresByPos(int pos, int count, System.String values, System.String timeframe, System.String scoreFilter) {
			GpOperation op = new GpOperation(serverUrl, sid, 8);
			op.AddParameter(35, pos);
			op.AddParameter(27, ScoreTableId);
			this.getScoresAddParam(op, count, values, timeframe, scoreFilter);
		}
		public virtual void  GetScoresById(System.String scoreId, int offset, int count, System.String values, System.String timeframe, System.String scoreFilter) {
			GpOperation op = new GpOperation(serverUrl, sid, 9);
			op.AddParameter(13, scoreId);
			op.AddParameter(25, offset);
			this.getScoresAddParam(op, count, values, timeframe, scoreFilter);
		}
		public virtual void  GetScoresByUserId(System.String userId, int offset, int count, System.String values, System.String timeframe, System.String scoreFilter) {
			GpOperation op = new GpOperation(serverUrl, sid, 10);
			op.AddParameter(44, userId);
			op.AddParameter(27, ScoreTableId);
			op.AddParameter(25, offset);
			this.getScoresAddParam(op, count, values, timeframe, scoreFilter);
		}
		/// <summary>
		/// A null or empty format gets a default and a null scoreFilter becomes ""; count and
		/// timeframe are sent as given, even 0 or null.
		/// </summary>
		private void  getScoresAddParam(GpOperation op, int count, System.String values, System.String timeframe, System.String scoreFilter) {
			if (values == null || values == "") {
				values = "{i}$${p,2}. {un} ({s})$${ui}";
			}
			if (scoreFilter == null) {
				scoreFilter = "";
			}
			op.AddParameter(29, count);
			op.AddParameter(10, values);
			op.AddParameter(39, timeframe);
			op.AddParameter(40, scoreFilter);
			Neutron.sendQueue.Add(op);
		}
		/// <summary>
		/// Sends the shadow bytes with their length under key 28; a null shadow throws
		/// NullReferenceException before anything is queued.
		/// </summary>
		public virtual void  SetShadow(long score, sbyte[] shadow, sbyte resultGameFlag, System.String[] scoreInfo, System.String infoValues) {
			GpOperation op = new GpOperation(serverUrl, sid, 6);
			op.AddParameter(12, score);
			op.AddParameter(27, ScoreTableId);
			op.AddParameter(24, shadow);
			op.AddParameter(28, shadow.Length);
			op.AddParameter(49, resultGameFlag);
			op.AddParameter(58, scoreInfo);
			op.AddParameter(10, infoValues);
			Neutron.sendQueue.Add(op);
		}
		public virtual void  GetShadow(System.String scoreId) {
			GpOperation op = new GpOperation(serverUrl, sid, 5);
			op.AddParameter(13, scoreId);
			Neutron.sendQueue.Add(op);
		}
		/// <summary>
		/// Kept separate from serverUrl and used only by CustomOperation.
		/// </summary>
		internal System.String customUrl;
		public System.String GetCustomServerUrl() {
			return customUrl;
		}
		public void  SetCustomServerUrl(System.String serverUrlValue) {
			customUrl = serverUrlValue;
			Neutron.callbackListener.DebugReturn("SetCustomServerUrl() to: " + customUrl);
		}
		public virtual void  CustomOperation(sbyte opCode, Hashtable opParameters) {
			CustomOperation(opCode, opParameters, false);
		}
		/// <summary>
		/// Throws until SetCustomServerUrl has been called. Marks the operation with _opType 6 and
		/// copies each key/value pair straight into _parameters without AddParameter, so keys of
		/// any type are kept; null opParameters yields a request with no parameters.
		/// </summary>
		public virtual void  CustomOperation(sbyte opCode, Hashtable opParameters, bool encrypt) {
			if (customUrl == null) {
				throw new System.InvalidOperationException("use SetCustomServerURL() first");
			}
			GpOperation gpOp = new GpOperation(customUrl, sid, opCode, encrypt);
			gpOp._opType = 6;
			if (opParameters != null && opParameters.Keys.GetEnumerator() != null) {
				for (IEnumerator e = opParameters.Keys.GetEnumerator(); e.MoveNext(); ) {
					System.Object key = e.Current;
					gpOp._parameters[key] = opParameters[key];
				}
			}
			Neutron.sendQueue.Add(gpOp);
		}
		/// <summary>
		/// Sends whatever UserName and Password the fields hold, e.g. from an earlier Login, via
		/// loginAndRegister with code 68.
		/// </summary>
		public virtual void  AutoLogin(System.String culture, bool encrypt) {
			UserCulture = culture == null? "-": culture;
			loginAndRegister(68, encrypt);
		}
		public virtual void  AutoLogin(System.String culture) {
			AutoLogin(culture, false);
		}
		/// <summary>
		/// Builds its own request rather than using loginAndRegister: no user name, password or
		/// HandsetID, always unencrypted, and a null sid.
		/// </summary>
		public virtual void  AnonymousLogin(System.String culture) {
			ActiveGame = null;
			UserCulture = culture == null? "-": culture;
			System.String platform = "DotNet";
			GpOperation op = new GpOperation(serverUrl, null, 70);
			op.AddParameter(84, connectionString);
			op.AddParameter(48, appKey);
			op.AddParameter(16, serial);
			op.AddParameter(17, subscriptionId);
			op.AddParameter(38, UserCulture);
			op.AddParameter(81, Neutron.LIB_VERSION);
			if (platform != null) {
				op.AddParameter(79, platform);
			}
			if (Msisdn != null) {
				op.AddParameter(66, Msisdn);
			}
			if (SubscriberID != null) {
				op.AddParameter(71, SubscriberID);
			}
			if (GameVersion != null) {
				op.AddParameter(82, GameVersion);
			}
			Neutron.sendQueue.Add(op);
		}
		public virtual void  GetStatsForUserId(System.String userId, System.String values) {
			GpOperation op = new GpOperation(serverUrl, sid, 58);
			op.AddParameter(10, values);
			op.AddParameter(44, userId);
			Neutron.sendQueue.Add(op);
		}
		/// <summary>
		/// The rating goes under key 12, the same key SetScore uses for the score.
		/// </summary>
		public virtual void  RateGame(sbyte rating) {
			GpOperation op = new GpOperation(serverUrl, sid, 59);
			op.AddParameter(12, rating);
			Neutron.sendQueue.Add(op);
		}
	}
}
