/*
 * Runs a request/response client whose state is all static. Callers queue GpOperation objects in
 * sendQueue, and Tick sends the head through a shared HttpSender, times it out and retries it, or
 * queues a periodic poll when idle. ReceiveResponse takes each reply, updates the session id and
 * server URL, routes the result to one INeutronListener callback by op code and feeds any attached
 * events to ProcessEvents. For operations other than polls and manual dispatches, it then drops
 * the finished operation from the queue. The working flag ties these together: Tick sends only
 * while it is clear, and the sent operation stays at the head of sendQueue until
 * FinishFirstOpOfQueue removes it. The second half is a binary codec of big-endian, type-tagged
 * values keyed by one-byte parameter codes, written by serializeParameters and SerializeData and
 * read back by deserializeParameters.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using DE.Exitgames.Neutron.Client;

namespace DE.Exitgames.Neutron.Client 
{
	public partial class Neutron {
	    /// <summary>
	    /// Number of timeouts Tick tolerates for the head operation. With 3, the first and second
	    /// 10-second timeouts resend it, and the third gives up and sets networkLoss.
	    /// </summary>
	    private const int MAX_RETRIES = 3;
	    /// <summary>
	    /// Milliseconds Tick lets an in-flight operation wait, measured from startTime, before
	    /// counting it as timed out.
	    /// </summary>
	    private const int MS_TO_KILL = 10000;
		
		//Neutron OP_CODES  
		internal const sbyte OPC_NULL = 100;
		/// <summary>
		/// Operation codes in the sbyte range, like the opCode byte that serializeParameters
		/// writes; OPC_BILLING_MO_PLUS and OPC_BILLING_SMSIDENT are declared as byte instead.
		/// </summary>
		internal const sbyte OPC_CONFIRM = 101;
		internal const sbyte OPC_BILLTMOBILE = 102;
		internal const sbyte OPC_BILLPSMS = 103;
		internal const byte OPC_BILLING_MO_PLUS = 104;
		internal const byte OPC_BILLING_SMSIDENT = 105;
		internal const sbyte OPC_PING = 0;
		internal const sbyte OPC_DATETIME = 1;
		internal const sbyte OPC_SETSCORE = 2;
		internal const sbyte OPC_GETSHADOW = 5;
		internal const sbyte OPC_SETSHADOW = 6;
		internal const sbyte OPC_SETSHADOWSEQ = 7;
		internal const sbyte OPC_GETSCORESPOS = 8;
		internal const sbyte OPC_GETSCORESID = 9;
		internal const sbyte OPC_GETSCORESUSER = 10;
		internal const sbyte OPC_NAME = 14;
		internal const sbyte OPC_GETAS = 15;
		internal const sbyte OPC_GETINV = 16;
		internal const sbyte OPC_DEACTIVATE = 17;
		internal const sbyte OPC_ACTIVATE = 18;
		internal const sbyte OPC_LOGOUT = 20;
		internal const sbyte OPC_RAISEEVENT = 21;
		internal const sbyte OPC_GETEVENTS = 22;
		internal const sbyte OPC_END = 27;
		internal const sbyte OPC_START = 30;
		internal const sbyte OPC_QUIT = 31;
		internal const sbyte OPC_SUBSCRIBE = 32;
		internal const sbyte OPC_RESUBSCRIBE = 33;
		internal const sbyte OPC_GETPACKAGES = 34;
		internal const sbyte OPC_STATISTICS = 35;
		internal const sbyte OPC_SETSKILL = 36;
		internal const sbyte OPC_GETSKILL = 37;
		internal const sbyte OPC_ABORTMATCHMAKING = 38;
		internal const sbyte OPC_GETSCORES = 40;
		internal const sbyte OPC_SETACTORINFO = 41;
		internal const sbyte OPC_FORCEAISKILL = 43;
		internal const sbyte OPC_BUDDY_GETLIST = 44;
		internal const sbyte OPC_BUDDY_OP = 45;
		internal const sbyte OPC_LOGINC = 47;
		internal const sbyte OPC_GETPACKAGESC = 48;
		internal const sbyte OPC_REGISTERC = 49;
		internal const sbyte OPC_RAISE_CHEV_GLOBAL = 51;
		internal const sbyte OPC_RAISE_CHEV_GAME = 52;
		internal const sbyte OPC_SETSCOREMULTI = 53;
		internal const sbyte OPC_RAISE_ACTOR_EV = 54;
		internal const sbyte OPC_GETSTATS_FOR_USER = 58;
		internal const sbyte OPC_RATE_GAME = 59;
		internal const sbyte OPC_REGISTER_LOBBY = 62;
		internal const sbyte OPC_RENAMEUSER = 63;
		internal const sbyte OPC_OPEN_GAME = 65;
		internal const sbyte OPC_AUTOLOGIN = 68;
		internal const sbyte OPC_SETWEBACCESS = 69;
		internal const sbyte OPC_ANONYMOUSLOGIN = 70;
		internal const sbyte OPC_INITPAYMENT = 72;
		internal const sbyte OPC_INVITE = 73;
		internal const sbyte OPC_LISTGAMES = 76;
		internal const sbyte OPC_SETPROPERTIES = 77;
		internal const sbyte OPC_GETPROPERTIES = 78;
		internal const sbyte OPC_KICKPLAYER = 79;
		internal const sbyte OPC_SHUTDOWNGAME = 80;
		internal const sbyte OPC_SETRESERVEDSPOTS = 81;
		internal const sbyte OPC_LISTBANNED = 82;
		internal const sbyte OPC_SETPROPERTY = 85;
		internal const sbyte OPC_GETPROPERTY = 86;
		internal const sbyte OPC_HASBADWORDS = 89;
		internal const sbyte OPC_SPECTATE = 91;
		internal const sbyte OPC_REDIRECT_TEST = 99;
		// OP responses
		internal const sbyte P_ERR = 0;
		/// <summary>
		/// Parameter keys. serializeParameters and SerializeData write each key as one byte ahead
		/// of its tagged value, and deserializeParameters stores values back under the same sbyte
		/// key. Lookups need a boxed sbyte key, since a boxed int of the same value is not equal to
		/// it in a Hashtable.
		/// </summary>
		internal const sbyte P_DBG = 1;
		internal const sbyte P_URL = 2;
		internal const sbyte P_SID = 3;
		internal const sbyte P_ASID = 4;
		internal const sbyte P_MAXAS = 5;
		internal const sbyte P_MINAS = 6;
		internal const sbyte P_NAME = 8;
		internal const sbyte P_ACTORNR = 9;
		internal const sbyte P_VALUES = 10;
		internal const sbyte P_ACTORS = 11;
		internal const sbyte P_SCORE = 12;
		internal const sbyte P_SCOREID = 13;
		internal const sbyte P_SERIALNO = 16;
		internal const sbyte P_SUBSID = 17;
		internal const sbyte P_NUMINV = 18;
		internal const sbyte P_NUMAS = 19;
		internal const sbyte P_NUMRUNAI = 20;
		internal const sbyte P_NUMOPENAI = 21;
		internal const sbyte P_NUMFULLAI = 22;
		internal const sbyte P_NUMENDAI = 23;
		internal const sbyte P_SHADOW = 24;
		internal const sbyte P_OFFSET = 25;
		internal const sbyte P_COMPLETED = 26;
		internal const sbyte P_SCORETABLE = 27;
		internal const sbyte P_TOTALBYTES = 28;
		internal const sbyte P_COUNT = 29;
		internal const sbyte P_EVENTS = 30;
		internal const sbyte P_NUMINQUEUE = 31;
		internal const sbyte P_EVENTID = 32;
		internal const sbyte P_ACTORSESSIONS = 33;
		internal const sbyte P_PACKAGEID = 34;
		internal const sbyte P_POS = 35;
		internal const sbyte P_COUNTRY = 38;
		internal const sbyte P_TIMEFRAME = 39;
		internal const sbyte P_FILTER = 40;
		internal const sbyte P_SCORES = 41;
		internal const sbyte P_DATA = 42;
		internal const sbyte P_VERSION = 43;
		internal const sbyte P_USERNAME = 44;
		internal const sbyte P_PASSWORD = 45;
		internal const sbyte P_PACKAGES = 46;
		internal const sbyte P_APPUSER = 47;
		internal const sbyte P_APPPW = 48;
		internal const sbyte P_PARAMS = 49;
		internal const sbyte P_MSG = 51;
		internal const sbyte P_UNUSED = 52;
		internal const sbyte P_AVTIME = 53;
		internal const sbyte P_NUMBUD = 54;
		internal const sbyte P_NUMBUDON = 55;
		internal const sbyte P_STATUS = 56;
		internal const sbyte P_SKILL = 57;
		internal const sbyte P_INFO = 58;
		internal const sbyte P_LEASETIME = 59;
		internal const sbyte P_CODE = 60;
		internal const sbyte P_CHANNELS = 61;
		internal const sbyte P_CHANNEL = 62;
		internal const sbyte P_SCOREERRORS = 63;
		internal const sbyte P_CONFIRMURL = 100;
		internal const sbyte P_HTTPHEADERS = 101;
		internal const sbyte P_MSISDN = 66;
		internal const sbyte P_SIPADDRESS = 67;
		internal const sbyte P_SIPRECEIVE = 68;
		internal const sbyte P_SMSRECEIVE = 69;
		internal const sbyte P_PRESENCESTATUS = 70;
		internal const sbyte P_SUBSCRIBERID = 71;
		internal const sbyte P_DISPLAYNAME = 72;
		internal const sbyte P_USERIDS = 73;
		internal const sbyte P_USERLOBBIES = 74;
		internal const sbyte P_POOL = 75;
		internal const sbyte P_TYPE = 76;
		internal const sbyte P_ORDER = 77;
		internal const sbyte P_PLATFORM_ID = 79;
		internal const sbyte P_LIBVERSION = 81;
		internal const sbyte P_GAMEVERSION = 82;
		internal const sbyte P_HANDSETID = 83;
		internal const sbyte P_CNS = 84;
		internal const sbyte P_USERID = 85;
		// DataHash fields
		internal static sbyte P_ASSETSERVER = 87;
		/// <summary>
		/// Unlike the constants above, these keys and the POOL_ values below are static fields, so
		/// they can be reassigned at run time and can't serve as case labels in a switch.
		/// </summary>
		internal static sbyte P_METAPRICE = 88;
		internal static sbyte P_PRICEPOINT = 89;
		internal static sbyte P_ASSET = 90;
		internal static sbyte P_RESERVE = 91;
		internal static sbyte P_RESULT = 94;
		internal static sbyte P_PROPERTIES = 95;
		internal static sbyte P_BROADCAST = 96;
		internal static sbyte P_ISDIFF = 97;
		internal static sbyte P_MODERATOR = 98;
		internal static sbyte P_RESERVEDSPOTS = 102;
		internal static sbyte P_CTYPE = 103;
		internal static sbyte P_REVISION = 104;

		// other constant fields
		internal const string P_HOST = "host";

		/**
		 * Game creation pool type
		 */
		public static sbyte POOL_DEFAULT_RANDOM = 0;
		/**
		 * Game creation pool type
		 */
		public static sbyte POOL_DEFAULT_SKILL = 1;
		/**
		 * Game creation pool type
		 */
		public static sbyte POOL_DEFAULT_NAMED = 2;
		/**
		 * Game creation pool type
		 */
		public static sbyte POOL_DEFAULT_PRIVATE = 3;

		/**
		 * Buddy action type
		 */
		public const sbyte BUDDY_ADD = 0;
		/**
		 * Buddy action type
		 */
		public const sbyte IGNORE_ADD = 1;
		/**
		 * Buddy action type
		 */
		public const sbyte BUDDY_REMOVE = 3;

		// public URLs
		public const string URL_NEUTRON_SERVER_DEV = "http://dev1.neutron.example/router/";
		public const string URL_NEUTRON_SERVER_TEST_EU = "http://test.neutron5.example/router/";
		public const string URL_NEUTRON_SERVER_RUN_EU = "http://neutron5.example/router/";
		public const string URL_NEUTRON_SERVER_TEST_US = "http://test.neutron5.us.example/router/";
		public const string URL_NEUTRON_SERVER_RUN_US = "http://neutron5.us.example/router/";
		/// <summary>
		/// URL_NEUTRON holds the same value as URL_NEUTRON_SERVER_TEST_EU.
		/// </summary>
		public const string URL_NEUTRON = "http://test.neutron5.example/router/";

		//Flags to turn debug to compile
		public const bool DEBUG = false;
		internal const bool DEBUG_INTERNALS = false;

		/** Flag if buy operation is returned in the queue or the listener immediately
		 *  Exclusive lock of BII services
		 */
		internal static bool queueResults = false;

		/** Possible Billing service providers */
		public const sbyte BILLING_NONE = 0;
		public const sbyte BILLING = 0;

		/// <summary>
		/// Shared sender for the in-flight operation. processQueue replaces it with a new
		/// HttpSender whenever it is null or marked obsolete, and Tick, ShutdownSender and
		/// ShutdownSession mark it obsolete or shut it down.
		/// </summary>
		internal static HttpSender httpSender;

		/// <summary>
		/// Single instance handed to every HttpSender that processQueue creates; all other state of
		/// this class is static.
		/// </summary>
		protected internal static Neutron instance = new Neutron();

		/// <summary>
		/// Session whose sid goes out with polls and whose ActiveGame receives game events. Tick
		/// refuses to run until it and callbackListener are set, and ReceiveResponse updates its
		/// sid and server URL from replies.
		/// </summary>
		internal static NeutronSession activeSession;

		/// <summary>
		/// Receives every result callback from ReceiveResponse, every event from ExecuteEvent and
		/// the network status reports from Tick.
		/// </summary>
		internal static INeutronListener callbackListener;

		/** The Library version, to recognize zombies */
		public static readonly string LIB_VERSION = "5.3.9.NET";


		/** Retries */
		public static int retries = 0;

		/** Blocking Send list of pending <see cref="GpOperation">operations</see>.
		  */
		internal static ArrayList sendQueue = ArrayList.Synchronized(new ArrayList(10));

		/** Invocation ID of the next service call */
		internal static short invocID = 0;

		/** Operation counter next service call */
		public static short operationCounter = 0;

		/** Time Last Operation needed */
		public static long timeWaiting = 0;

		/** Roundtrip time last Operation*/
		public static short roundtripExecuteTime = 0;

		/** Roundtrip time last Operation*/
		public static short roundtripTime = 0;

		/// <summary>
		/// Millisecond timestamp set by processQueue when the head operation is sent; Tick
		/// subtracts it from the current time to get timeWaiting.
		/// </summary>
		public static long startTime;

		/** Flag indicating if network inactivity is detected
		  */
		internal static bool networkLoss;

		/** Flag if event queue is emptied or each event get dispatched directly */
		internal static bool eventExecution = true;

		/** Flag for pulling mechanism */
		public static bool enableAutoPolling = true;

		/** Flag for keep alive mechanism */
		public static bool setKeepAlive = true;

		/** Flag if sync operation is running. No consecutive call is permitted */
		internal static bool working = false;

		/** Event wait interval during active session */
		public static int pollingInMenu = 30000;

		/**  Event wait interval during active session using matchmaking*/
		public static int pollingMatchmaking = 8000;

		/**  Event wait interval when inGame*/
		public static int pollingInGame = 4000;

		/**
		  * Number of network polls, before increasing the poll-intervall
		  * 0 disables the mechanism
		  */
		public static int emptyPollsBeforeIdling = 0;
		/**
		  * Count the empty polls
		  */
		internal static int emptyPolls = 0;


        /**
		  * Max for the multiplier
		  */
		public static int maxWaitMultiplier = 3;
		/// <summary>
		/// Factor ProcessEvents applies to millisecondsToWait when scheduling the next poll. A
		/// value of 1 means no slowdown, and it is never raised above maxWaitMultiplier.
		/// </summary>
		internal static int waitMultiplier = 1;
		/**
		  * The time in milliseconds, when the next polling is launched
		  */
		internal static long timeOfNextPoll = 0;

		/**
		  * current polling time
		  */
		public static int millisecondsToWait = pollingInMenu;

		/// <summary>
		/// Set when a login reply asks to wait (waitResponse 1, or any lobby registration). While
		/// set, ProcessEvents schedules polls pollingInGame milliseconds apart instead of the usual
		/// interval, until ExecuteEvent clears it.
		/// </summary>
		internal static bool waitForAsyncResponse;

		/** Implementation of <c>eventQueue</c>. Blocking Receive list of pending
		  *  callbacks.
		  */
		internal static ArrayList eventQueue = ArrayList.Synchronized(new ArrayList(10));

		/** The last processed event.*/
		internal static Hashtable execEvent;

		/// <summary>
		/// Code of the event ExecuteEvent is dispatching, read from the event's "Code" entry.
		/// </summary>
		internal static sbyte execEventCode = 0;

		/** Internally used to determine, if polling should be executed*/
		internal static GpOperation evop;

		/// <summary>
		/// Scratch slot ReceiveResponse reuses to hold the optional P_SID and P_URL return values
		/// while checking them for null.
		/// </summary>
		internal static Object optionalParam;

		//Subscription Ids for push notifications
		protected internal static void SetSubscriptionId(String subscriptionId)
		{
			// Stores the id in recordStore.txt in the process's current directory, and
			// FileMode.Create truncates any earlier content. Only the exception types listed below
			// are caught and logged, so a null id surfaces as a NullReferenceException from the
			// loop.
			try
			{
				FileStream fs = new FileStream ("recordStore.txt",FileMode.Create);
				BinaryWriter bw = new BinaryWriter(fs);
				// Writes one byte per char, the low 8 bits of its UTF-16 code: 'A' (65) becomes
				// byte 65, and a char above 255 keeps only its low byte.
				for (int i = 0; i < subscriptionId.Length; i++) {
						bw.Write((byte)subscriptionId[i]);
					}
				bw.Close();
				fs.Close();
			}
			catch (System.IO.IOException e1)
			{
				SupportClass.WriteStackTrace(e1, Console.Error);
			}
			catch (UnauthorizedAccessException e1)
			{
				SupportClass.WriteStackTrace(e1, Console.Error);
			}
			catch (System.ArgumentNullException e1)
			{
				SupportClass.WriteStackTrace(e1, Console.Error);
			}
			catch (System.ArgumentException e1)
			{
				SupportClass.WriteStackTrace(e1, Console.Error);
			}
		}

		protected internal static String GetSubscriptionId()
		{
			String subscription = "";
			// Without the file, an empty string is returned and nothing is logged.
			if (!File.Exists("recordStore.txt")) {
				return subscription;
			}
			try{
			FileStream fs = new FileStream ("recordStore.txt",FileMode.Open,FileAccess.Read);
			BinaryReader br = new BinaryReader (fs);
			// Reads as many chars as the file has bytes. BinaryReader decodes them as UTF-8 by
			// default, so each byte below 128 written by SetSubscriptionId comes back as one char.
			char[] b = br.ReadChars ((int)fs.Length);
			subscription = new string(b);
			br.Close();
			fs.Close();
			}
			catch (System.IO.IOException e1)
			{
				SupportClass.WriteStackTrace(e1, Console.Error);
			}
			catch (System.ArgumentNullException e1)
			{
				SupportClass.WriteStackTrace(e1, Console.Error);
			}
			catch (System.ArgumentException e1)
			{
				SupportClass.WriteStackTrace(e1, Console.Error);
			}
			// Logs the id to standard output before returning it; after a read failure caught
			// above, the initial empty value is returned.
			Console.Out.WriteLine("subscription is: \"" + subscription + "\"");
			return subscription;
		}

		/**
		  * Returns if any operation is running
		  */
		public static bool IsWaiting()
		{
			// True from the moment processQueue sends an operation until a finished reply, a RETRY
			// reply, a final timeout or ShutdownSession clears the flag.
			return working;
		}

		/* poll for Neutron events and process callbacks. Should be called on app idle state in the main app thread */
		public static void Tick()
		{
			// Each call does at most one step: send the head of sendQueue, queue a poll, or check
			// the in-flight request. Both statics must be assigned before the first call.
			if (activeSession == null || callbackListener == null)
			{
				throw new InvalidOperationException("Set Neutron.activeSession and Neutron.callbackListener first!");
			}
			// After the last allowed timeout, Tick stops all sending and polling until
			// ShutdownSession clears networkLoss.
			if (networkLoss)
			{
				return;
			}
			if (!working)
			{
				// Locking SyncRoot keeps other threads, whose calls on the synchronized list take
				// the same lock, from changing the queue between the Count check and processQueue
				// reading its head.
				lock (sendQueue.SyncRoot)
				{
					// A queued operation always takes precedence over polling; a poll added on one
					// call is sent on a later call.
					if (sendQueue.Count > 0)
					{
						//reset retry counter
						retries = 0;
						processQueue();
					}
					else if (enableAutoPolling)
					{
						// Polls only once the current time in milliseconds passes timeOfNextPoll,
						// which ProcessEvents sets after each reply. Since timeOfNextPoll starts
						// at 0, the first idle Tick polls at once.
						if (timeOfNextPoll < DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond)
						{
							AddPollingToQueue();
						}
					}
				}
			}
			else if (working && httpSender.result == -1)
			{
				// Timeout handling runs only while httpSender.result is -1, and any other value
				// makes this call do nothing. timeWaiting counts milliseconds since processQueue
				// set startTime.
				timeWaiting = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond - startTime;
				if (timeWaiting > MS_TO_KILL)
				{
					retries++;
					// Example: the first timeout makes retries 1, resends the same head operation
					// and reports status 0 with retries 1. The third timeout makes retries 3 and
					// falls to the else branch.
					if (retries < MAX_RETRIES)
					{
						//howto cancel or destroy the HttpSender thread...
						if (httpSender.running)
						{httpSender.setObsolete();}
						// processQueue builds a fresh HttpSender for the obsolete one and resends
						// the head operation with a new startTime.
						processQueue();
						//inform user about retry
						callbackListener.NetworkStatusReturn(0, retries);
					}
					else
					{
						// Giving up clears working and sets networkLoss, so later Ticks return at
						// once while the operation stays queued.
						working = false;
						networkLoss = true;
						
						//howto cancel or destroy the HttpSender thread...
						if (httpSender.running)
						{httpSender.setObsolete();}
						//inform user about idle state
						if (activeSession.sid == null)
						{
							// The status code reported depends on whether a session id was ever
							// obtained.
							callbackListener.NetworkStatusReturn(202, retries);
						}
						else
						{
							callbackListener.NetworkStatusReturn(200, retries);
						}
						return;
					}
				}
				// RunCheck is called on every pending Tick that did not give up, including right
				// after a retry.
				httpSender.RunCheck();
			}
		}
		/**
		  * Shuts down all remaining queue elements
		  */
		public static void ShutdownSender()
		{
			// Unlike ShutdownSession, leaves the queues, session id and flags untouched.
			if (httpSender != null)
			{
				httpSender.setShutDown();
			}
		}
		/**
		 * Shuts down this connection by disposing all current sessions and queued operations
		 */
		public static void ShutdownSession(bool deleteEvents)
		{
			// Clearing working lets the next Tick send again once new operations are queued.
			working = false;
			
			if (httpSender != null)
			{
				// Marking the sender obsolete makes processQueue create a new one for the next
				// send instead of reusing it.
				httpSender.setObsolete();
			}
			
			if (activeSession != null)
			{
				// Dropping the sid stops AddPollingToQueue from queueing polls until a later reply
				// sets a new one.
				activeSession.sid = null;
			}
			
			// Pending operations are discarded; queued events survive unless deleteEvents is true.
			sendQueue.Clear();
			if (deleteEvents)
			{
				eventQueue.Clear();
			}
			// Clearing networkLoss re-enables Tick after it gave up following repeated timeouts.
			networkLoss = false;
		}

		/**
		  * Returns the Operation count 
		  */
		public static int GetOperationCount()
		{return 0;}

		/**
		  * Returns the Operation count
		  */
		public static int OperationCount
		{
			get {return 0;}
		}

		/// <summary>
		/// Sends the head of sendQueue without removing it. The operation stays there until
		/// FinishFirstOpOfQueue, so a timeout or RETRY reply can resend the same object. Callers
		/// must ensure the queue is non-empty.
		/// </summary>
		private static void processQueue()
		{
			working = true;
			// Start of the timeout window that Tick checks against MS_TO_KILL.
			startTime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
			//Append chargeback info
			if (NeutronSession.chActions.Length > 0)
			{
				((GpOperation)sendQueue[0]).AddParameter((sbyte) 61, NeutronSession.chActions);
				// Pending chargeback actions are attached once, under key 61 of whichever
				// operation is sent next, and then cleared so they are not appended again on the
				// next send.
				NeutronSession.chActions = new sbyte[]{};
			}

			// A fresh sender is needed after setObsolete, since the old one may still be running
			// the abandoned request.
			if (httpSender == null || httpSender.obsolete)
			{httpSender = new HttpSender(instance);}
			
			httpSender.send((GpOperation) sendQueue[0]);
		}

		/**
		  * Add a polling event to the operation queue
		  */
		public static void AddPollingToQueue()
		{
			//No operation without a valid SID!
			if (activeSession.sid == null)
			{return;}

			// evop is one operation object reused for every poll, so each call overwrites its ASID
			// and SID parameters; an empty ASID is sent when no game is active.
			if (activeSession.ActiveGame == null)
			{evop.AddParameter(P_ASID, "");}
			else
			{evop.AddParameter(P_ASID, activeSession.ActiveGame.GetASID());}

			evop.AddParameter(P_SID, activeSession.sid);
			// Removes any key 61 chargeback parameter that processQueue attached on an earlier
			// send of this same object.
			evop._parameters.Remove((sbyte) 61);
			// Post-increment: the poll takes the current invocID and the counter moves on. Being a
			// short, it wraps from 32767 to -32768 in the default unchecked context.
			evop.invocID = invocID++;
			sendQueue.Add(evop);
		}

		/* setResponse to pass it from network to means */
		protected internal static void ProcessEvents(ArrayList events)
		{
			//Increase waiting intervals for pulling
			timeOfNextPoll = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond + millisecondsToWait * waitMultiplier;

			//set a special waiting intervall when server asked for it
			if (waitForAsyncResponse)
			{
				// The async wait overrides the computed interval. For example, right after a lobby
				// registration the next poll is 4000 ms away instead of 30000 × waitMultiplier.
				timeOfNextPoll = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond + pollingInGame;
			}


			//Increase polling interval, if enabled and no events occured
			if (emptyPollsBeforeIdling > 0 && enableAutoPolling)
			{
				// Backoff counts any reply without events, and with emptyPollsBeforeIdling 0 the
				// multiplier is left unchanged. Because timeOfNextPoll was already computed above,
				// a new multiplier first affects the following reply.
				if (events == null || events.Count == 0)
				{
					emptyPolls ++;
					// Integer division steps the multiplier up once per emptyPollsBeforeIdling
					// empty replies. With 2, empty replies 1 to 6 give 1, 2, 2, 3, 3, 4, and the 4
					// is capped to maxWaitMultiplier 3.
					waitMultiplier = emptyPolls / emptyPollsBeforeIdling + 1;
					waitMultiplier = Math.Min(waitMultiplier, maxWaitMultiplier);
				}
				else
				{
					emptyPolls = 0;
					waitMultiplier = 1;
				}
			}
			if ((events != null) && events.Count > 0)
			{
				if (eventQueue.Count == 0)
				{
					// When the queue is empty, the incoming list itself becomes eventQueue instead
					// of being copied. Otherwise its events are appended in order and the list is
					// cleared.
					eventQueue = events;
				}
				else
				{
					int max = events.Count;
					for (int i = 0; i < max; i++)
					{
						eventQueue.Add(events[i]);
					}
					events.Clear();    
					events = null;
				}
			}

			// With eventExecution set, every queued event, older ones included, is dispatched here
			// before returning. With it cleared, events wait for the caller to call ExecuteEvent.
			while (eventExecution && eventQueue.Count > 0)
			{
				ExecuteEvent();
			}
		}

		/**
		  * executeEvent evokes the event callback, if a session
		  * and a listener are valid
		  */
		public static bool ExecuteEvent()
		{
			// Handles one event per call, oldest first, and returns whether more remain, so a
			// caller can loop on it when eventExecution is off.
			if (eventQueue.Count == 0)
				return false;

			execEvent = (Hashtable) eventQueue[0];
			// Each event must be a Hashtable whose "Code" entry is a boxed sbyte; any other boxed
			// type fails the unboxing with InvalidCastException.
			execEventCode = (sbyte)execEvent["Code"];
			//throw away process of the next events, if the lobby type poller gets the game's start event
			//other wise the pollingInGame value creates an invalid polling time
			if (waitForAsyncResponse && execEventCode == 70 || execEventCode == 71)
			{
				// By C# precedence, this runs for code 71 always and for code 70 only while
				// waitForAsyncResponse is set. It ends the fast async interval and goes back to
				// pollingInMenu.
				millisecondsToWait = pollingInMenu;
				waitForAsyncResponse = false;
			}
            // The active game, when there is one, sees the event before the listener does.
            if (activeSession.ActiveGame != null)
            {
                activeSession.ActiveGame.eventAction( execEventCode, execEvent );
            }
			callbackListener.EventAction( execEventCode, execEvent );

			// The event is removed only after both callbacks. The Count check covers a callback
			// that already emptied the queue, for example through ShutdownSession(true).
			if (eventQueue.Count > 0)
				eventQueue.RemoveAt(0);

			return eventQueue.Count > 0;
		}

		/**
		 * Receives the HTTP response and dispatches it to the registered listener
		 */
		internal static void ReceiveResponse(GpOperation response)
		                            {
			// Checking output args
			optionalParam = response.GetRetVal(P_SID);
			// A reply may carry a new session id; when present it replaces activeSession.sid,
			// which later polls send.
			if (optionalParam != null)
			{
				activeSession.sid = (sbyte[]) optionalParam;
			}
			// Checking output args
			optionalParam = response.GetRetVal(P_URL);
			// A returned URL redirects later traffic. Custom operations update the custom server
			// URL and all others the main one, and the response object itself is pointed at it
			// too.
			if (optionalParam != null)
			{
				//if the operation was DISPATCH, the URL doesn't need to be set
				if (response._opType == GpOperation.OT_CUSTOM)
				{
					activeSession.SetCustomServerUrl((String) optionalParam);
				}
				else
				{
					activeSession.SetServerUrl((String) optionalParam);
				}
				response.SetUrl((System.String) optionalParam);
			}

			// On RETRY, the operation is rearmed with a fresh invocation id and cleared results,
			// and stays at the head of sendQueue. With working cleared, the next Tick resends it
			// with retries reset. No callback, event processing or queue removal happens here.
			if (response.returnCode == NeutronError.RETRY)
			{
				invocID++;
				response.invocID = invocID;
				response._returnValues.Clear();
				response.returnCode = NeutronError.OK;
				working = false;
			}
			else
			{
				//Neutron 5 maintenance handling
				if (response.returnCode == NeutronError.MAINTENANCE)
				{
					// Maintenance is reported as a network status and is then still dispatched to
					// the operation's own callback below.
					callbackListener.NetworkStatusReturn(NeutronError.MAINTENANCE, 0);
				}

				if (response._opType == GpOperation.OT_CUSTOM)
				{
					// Custom operations bypass the op-code switch and hand their raw return values
					// to the listener.
					callbackListener.CustomOpReturn(response.returnCode, response.opCode, response._returnValues);
				}
				else
				{
					// Dispatch the call back
					switch (response.opCode)
					{
                        // Each case reads its operation's return values by parameter key and casts
                        // them to the type the listener expects. Several values are read only when
                        // returnCode is OK and fall back to 0 or null otherwise.
                        case NeutronOpcodes.OP_LOGIN :
                        case NeutronOpcodes.OP_REGISTER :
                        case NeutronOpcodes.OP_REGISTER_LOBBY :
                        case NeutronOpcodes.OP_AUTOLOGIN :
                        case NeutronOpcodes.OP_ANONYMOUSLOGIN :

                            // The session gets the raw response first; the listener is told only
                            // after the polling state is set up.
                            activeSession.loginReturn( response.returnCode, response );

                            // P_WAITRESPONSE is optional and defaults to NeutronError.OK; when
                            // present, it must be a boxed sbyte.
                            sbyte waitResponse = ( response.GetRetVal( NeutronOpcodes.P_WAITRESPONSE ) != null ) ? (sbyte)response.GetRetVal( NeutronOpcodes.P_WAITRESPONSE ) : (sbyte)NeutronError.OK;

                            if ( response.opCode == NeutronOpcodes.OP_REGISTER_LOBBY )
                            {
                                // Lobby registration always counts as waiting, so it always
                                // switches on the fast async polling.
                                waitResponse = 1;
                            }
                            millisecondsToWait = pollingInMenu;
                            // waitResponse 1 sets waitForAsyncResponse. ProcessEvents, called
                            // right after this switch, then schedules polls pollingInGame
                            // milliseconds out until an event with code 70 or 71 arrives.
                            if ( waitResponse == 1 )
                            {
                                //start lower intervall when it is the game looby type and no user is available to sit down
                                waitForAsyncResponse = true;
                            }
                            millisecondsToWait = pollingInMenu;

                            callbackListener.LoginReturn( response.returnCode, waitResponse );
                            break;

                        case NeutronOpcodes.OP_LOGOUT:
                            {
                                // Logout drops both the active game and the sid, which stops
                                // AddPollingToQueue from queueing further polls.
                                activeSession.ActiveGame = null;
                                activeSession.sid        = null;
                                callbackListener.LogoutReturn( response.returnCode );
                            }
                            break;

                        case NeutronOpcodes.OP_RENAMEUSER:
                            {
                                waitResponse = (response.GetRetVal(NeutronOpcodes.P_WAITRESPONSE) != null) ? (sbyte)response.GetRetVal(NeutronOpcodes.P_WAITRESPONSE) : (sbyte)NeutronError.OK;
                                callbackListener.RenameUserReturn(response.returnCode, waitResponse);
                            }
                            break;

                        case NeutronOpcodes.OP_SETWEBACCESS:
                            
                            callbackListener.SetWebPasswordReturn(response.returnCode, (String) response.GetRetVal( P_PASSWORD ));
                            break;


                        case NeutronOpcodes.OP_GETSCORES :
                        case NeutronOpcodes.OP_GETSCORESID :
                        case NeutronOpcodes.OP_GETSCORESPOS :
                            // All three score queries share one callback and the P_SCORES string
                            // array.
                            callbackListener.GetScoresByReturn( response.returnCode, (String[]) response.GetRetVal(P_SCORES) );
                            break;

                        case NeutronOpcodes.OP_SETSHADOW :
                        case NeutronOpcodes.OP_SETSCORE :
                            // Setting a shadow reports through the same callback as setting a
                            // score.
                            callbackListener.SetScoreReturn( response.returnCode, (String) response.GetRetVal( P_SCOREID ) );
                            break;

                        case NeutronOpcodes.OP_SETSCOREMULTI:
                            callbackListener.SetScoreReturn(response.returnCode, (String[]) response.GetRetVal(P_SCOREID), (int[])response.GetRetVal(P_SCOREERRORS));
                            break;

                        case NeutronOpcodes.OP_GETSHADOW :
                            callbackListener.GetShadowReturn( response.returnCode, (sbyte[]) response.GetRetVal( P_SHADOW ) );
                            break;

                        case NeutronOpcodes.OP_SETACTORINFO :
                            callbackListener.SetActorInfoReturn( response.returnCode );
                            break;

                        case NeutronOpcodes.OP_SETPROPERTIES :
                            callbackListener.SetPropertiesReturn( response.returnCode );
                            break;

                        case NeutronOpcodes.OP_GETPROPERTIES:
                        {
                            // On OK, P_CTYPE must be present, since it is unboxed directly. Actor
                            // number, revision and host are optional and default to 0, 0 and null.
                            // On error the listener gets null and zeros.
                            if (response.returnCode == NeutronError.OK) {
                                int actornr = 0;
                                int revision = 0;
                                String host = null;
    
                                sbyte ctype = (sbyte)response.GetRetVal(NeutronOpcodes.P_CTYPE);
                                if (response.GetRetVal(NeutronOpcodes.P_ACTORNR) != null) {actornr = (int)response.GetRetVal(NeutronOpcodes.P_ACTORNR);}
                                if (response.GetRetVal(NeutronOpcodes.P_REVISION) != null) {revision = (int)response.GetRetVal(NeutronOpcodes.P_REVISION);}
                                if (response.GetRetVal(NeutronOpcodes.P_HOST) != null) {host = (string) response.GetRetVal(NeutronOpcodes.P_HOST);}
    
                                callbackListener.GetPropertiesReturn(response.returnCode, (Hashtable) response.GetRetVal(NeutronOpcodes.P_PROPERTIES), ctype, actornr, host, revision
                                );
                            }
                            else {
                                callbackListener.GetPropertiesReturn(response.returnCode, null, 0, 0, null, 0);
                            }
                            break;
                        }

                        case NeutronOpcodes.OP_BUDDY_OP :
                            // The status is read only on OK and is 0 otherwise. The ids and
                            // lobbies pass through as null when absent, and P_UNUSED defaults to
                            // 0.
                            callbackListener.BuddySetReturn( response.returnCode, (String) response.GetRetVal( P_USERNAME ), ( response.returnCode == NeutronError.OK ) ? (sbyte) response.GetRetVal( P_STATUS ) : (sbyte)0,
                                                             (String) response.GetRetVal( P_USERIDS ), (String) response.GetRetVal( P_USERLOBBIES ),
                                                             ( response.GetRetVal( P_UNUSED ) != null ) ? (sbyte) response.GetRetVal( P_UNUSED ) : (sbyte)0,
                                                             (String[]) response.GetRetVal( P_ERR ) );
                            break;

                        case NeutronOpcodes.OP_BUDDY_GETLIST :
                            
                            // The three counts are read only on OK and are 0 otherwise; the actor
                            // list is passed as is.
                            callbackListener.BuddyGetListReturn( response.returnCode, 
                                ( response.returnCode == NeutronError.OK ) ? (sbyte) response.GetRetVal( P_NUMBUDON ) : (sbyte)0,
                                ( response.returnCode == NeutronError.OK ) ? (sbyte) response.GetRetVal( P_NUMBUD ) : (sbyte)0, 
                                ( response.returnCode == NeutronError.OK ) ? (sbyte) response.GetRetVal( P_ACTORNR ) : (sbyte)0,
                                (String[]) response.GetRetVal( P_ACTORS ) );
                            break;

						case NeutronOpcodes.OP_HASBADWORDS:
							callbackListener.HasBadwordsReturn(response.returnCode, (string[]) response.GetRetVal(P_USERNAME), (sbyte[]) response.GetRetVal(P_STATUS));
							break;

						case NeutronOpcodes.OP_SPECTATE:
							callbackListener.SpectateReturn(response.returnCode, (String[]) response.GetRetVal(P_ACTORS), (string) response.GetRetVal(P_ASID), (ArrayList)response.GetRetVal(P_DATA));
							break;

                        case NeutronOpcodes.OP_GETSKILL :
                        case NeutronOpcodes.OP_SETSKILL :
                            // Getting and setting skill share one callback; the skill is read only
                            // on OK.
                            int skill = (response.returnCode == NeutronError.OK) ? (int) response.GetRetVal( NeutronOpcodes.P_SKILL ) : 0;
                            callbackListener.SkillReturn( response.returnCode, skill );
                            break;

						case NeutronOpcodes.OP_ABORTMATCHMAKING:
							//disable fast polling mechanism
							millisecondsToWait = pollingInMenu;
							
							// Resetting to pollingInMenu undoes the pollingMatchmaking interval an
							// OPEN_GAME reply may have set; the completed flag is read only on OK.
							callbackListener.AbortMatchmakingReturn(response.returnCode, (response.returnCode == NeutronError.OK) ? (bool) response.GetRetVal(P_COMPLETED) : false);
							break;

						case NeutronOpcodes.OP_OPEN_GAME :
                            // On OK, when waitResp equals NeutronError.OK, a NeutronGame is built
                            // from the response and becomes ActiveGame. Any other value leaves no
                            // new game and shortens the poll interval to pollingMatchmaking (8000
                            // ms instead of 30000).
                            sbyte waitResp = 0;
                            short aswent = 0;
                            if ( response.returnCode == NeutronError.OK )
                            {
                                aswent = (short) response.GetRetVal( NeutronOpcodes.P_UNUSED );
                                waitResp = (sbyte) response.GetRetVal( NeutronOpcodes.P_WAITRESPONSE );
                                if ( waitResp == NeutronError.OK )
                                {
                                    activeSession.ActiveGame = new NeutronGame( response, activeSession );
                                }
                                else
                                {
                                    millisecondsToWait = pollingMatchmaking;
                                }
                            }
                            callbackListener.GameCreateReturn( response.returnCode, waitResp, aswent, (string[]) response.GetRetVal(P_DATA) );
                            break;

                        case NeutronOpcodes.OP_ACTIVATE :
                            if ( response.returnCode == NeutronError.OK )
                            {
                                activeSession.ActiveGame = new NeutronGame( response, activeSession );
                            }
                            // Activation reports through the same callback as game creation, with
                            // a fixed OK wait value and 0.
                            callbackListener.GameCreateReturn( response.returnCode, NeutronError.OK, 0, (string[]) response.GetRetVal(P_DATA) );
                            break;

                        case NeutronOpcodes.OP_DEACTIVATE :
                        case NeutronOpcodes.OP_QUIT :
                            // Leaving a game clears it and restores the menu polling interval only
                            // on success.
                            if ( response.returnCode == NeutronError.OK )
                            {
                                activeSession.ActiveGame = null;
                                millisecondsToWait = pollingInMenu;
                            }

                            callbackListener.DeactivateQuitReturn( response.returnCode );
                            break;

                        case NeutronOpcodes.OP_START :
                            // Requires an active game when the reply is OK; OP_END below checks
                            // for one instead.
                            if ( response.returnCode == NeutronError.OK )
                            {activeSession.ActiveGame.State = NeutronAssets.ASSET_RUNNING;}

                            callbackListener.StartEndReturn( response.returnCode );
                            break;

                        case NeutronOpcodes.OP_END :
                            if ( response.returnCode == NeutronError.OK && activeSession.ActiveGame != null )
                            {activeSession.ActiveGame.State = NeutronAssets.ASSET_ENDED;}
                            callbackListener.StartEndReturn( response.returnCode );
                            break;

						case NeutronOpcodes.OP_GETPACKAGES:
						case NeutronOpcodes.OP_GETPACKAGESC:
							callbackListener.GetPackagesReturn(response.returnCode, (string[])response.GetRetVal(P_PACKAGES));
							break;

						case NeutronOpcodes.OP_GETINV:
						case NeutronOpcodes.OP_GETAS:
                            // OP_GETAS and OP_GETINV differ only in the filter value passed along:
                            // ASSET_DEFAULT for OP_GETAS and ASSET_FILTER otherwise.
                            callbackListener.GamesListReturn(
                                response.returnCode, (String[]) response.GetRetVal( P_ASSETSERVER ), ( response.opCode == NeutronOpcodes.OP_GETAS ) ? 
                                (byte) NeutronAssets.ASSET_DEFAULT : (byte)NeutronAssets.ASSET_FILTER );
                            break;

						case NeutronOpcodes.OP_LISTGAMES:
							callbackListener.GamesListReturn(response.returnCode, (string[]) response.GetRetVal(P_RESULT), NeutronAssets.ASSET_LIST);
							break;

						case NeutronOpcodes.OP_RAISEEVENT:
						case NeutronOpcodes.OP_RAISE_CHEV_GAME:
						case NeutronOpcodes.OP_RAISE_CHEV_GLOBAL:
                            callbackListener.SendGameDataReturn(response.returnCode);
							break;
	
						case NeutronOpcodes.OP_NAME:
							// Requires an active game, whose name is replaced by the returned
							// P_NAME.
							activeSession.ActiveGame.Name = (String) response.GetRetVal(P_NAME);
							callbackListener.SendGameDataReturn(response.returnCode);
							break;

                        case NeutronOpcodes.OP_GETEVENTS :
                            //handled in ProcessEvents;
                            if ( response.returnCode == NeutronError.OK )
                            {break;}
                            // A successful event fetch gets no callback here, because its events
                            // arrive through P_EVENTS and ProcessEvents below; only errors reach
                            // the listener.
                            callbackListener.SendGameDataReturn( response.returnCode );
                            break;

						case NeutronOpcodes.OP_INVITE :
							callbackListener.GameInviteReturn(response.returnCode, (string[]) response.GetRetVal(P_DATA));
							break;

						case NeutronOpcodes.OP_KICKPLAYER:
							callbackListener.KickPlayerReturn(response.returnCode);
							break;

						case NeutronOpcodes.OP_SHUTDOWNGAME:
							callbackListener.ShutdownGameReturn(response.returnCode);
							break;
	
						case NeutronOpcodes.OP_SETRESERVEDSPOTS:
							int reservedSpots = 0;
							if (response.returnCode == NeutronError.OK){
								// Read only on OK; errors report 0 reserved spots.
								reservedSpots = (int) response.GetRetVal(NeutronOpcodes.P_RESERVEDSPOTS);}
							callbackListener.SetReservedSpotsReturn(response.returnCode, reservedSpots);
							break;

						case NeutronOpcodes.OP_LISTBANNED:
							callbackListener.ListBannedPlayersReturn(response.returnCode, (String[]) response.GetRetVal(P_ACTORS));
							break;
						case NeutronOpcodes.OP_INITPAYMENT:
							callbackListener.BillingInitReturn(response.returnCode);
							break;
						case NeutronOpcodes.OP_GETSTATS_FOR_USER:
							if (response.returnCode == NeutronError.OK)
								callbackListener.GetStatsForUserReturn(response.returnCode, (string[]) response.GetRetVal(P_STATUS));
							else
								callbackListener.GetStatsForUserReturn(response.returnCode, null);
							break;
						case NeutronOpcodes.OP_RATE_GAME:
							callbackListener.RateGameReturn(response.returnCode);
							break;
                        case NeutronOpcodes.OP_PING:
                            callbackListener.PingReturn( response.returnCode );
                            break;

						case NeutronOpcodes.OP_RAISE_ACTOR_EV:
							callbackListener.SendGameDataReturn(response.returnCode);
							break;
	                    default: break;


					}
				}

				// process optional event array
				// Doing the callbacks after processing all opcodes
				ProcessEvents((System.Collections.ArrayList) response.GetRetVal(P_EVENTS));

				// remove operation from queue even if the operation caused an error
				if (response._opType != GpOperation.OT_POLL && !response.dispatchedManually)
				{
					// Polls and manually dispatched operations are not removed by this step.
					// Everything else is removed here even on error, and working is cleared so
					// Tick can send the next operation.
					FinishFirstOpOfQueue();
				}
			}
		}
		
		/// <summary>
		/// Removes the operation that processQueue sent and clears working; an empty queue, as
		/// after ShutdownSession, only clears the flag.
		/// </summary>
		internal static void FinishFirstOpOfQueue()
		{
			if (sendQueue.Count > 0)
			{
				sendQueue.RemoveAt(0);
			}
			working = false;
		}

		/// <summary>
		/// Reverses SerializeData: reads the leading error flag and the key-tagged parameters, then
		/// unwraps the P_DATA table. A null input or any exception during parsing yields null, with
		/// the exception logged. If P_DATA is absent, the whole parameter table is returned.
		/// </summary>
		public static Hashtable DeserializeData(sbyte[] dataBytes)
		{
			if (dataBytes == null)
			{
				return null;
			}
			Hashtable retVals = (Hashtable) Hashtable.Synchronized( new Hashtable());
			try
			{
				// With readError true, the first byte is the error flag that SerializeData writes
				// as 0; a non-zero flag yields a table holding only P_ERR.
				deserializeParametersTCP(dataBytes, retVals, true);
			}
			catch (ArgumentException e)
			{
				SupportClass.WriteStackTrace(e, Console.Error);
				retVals = null;
			}
			catch (System.IO.IOException e)
			{
				SupportClass.WriteStackTrace(e, Console.Error);
				retVals = null;
			}
			catch (ObjectDisposedException e)
			{
				SupportClass.WriteStackTrace(e, Console.Error);
				retVals = null;
			}
			catch (System.Exception e)
			{
				SupportClass.WriteStackTrace(e, Console.Error);
				retVals = null;
			}
			if (retVals == null)
			{
				return null;
			}
			if (retVals[P_DATA] != null)
			{
				return (Hashtable) retVals[P_DATA];
			}
			return retVals;
		}

		/// <summary>
		/// Wraps the table under P_DATA and encodes it like an operation body without a header: a 0
		/// flag byte, a 2-byte count (always 1), then key byte, type tag and value. Returns null
		/// for null input, and an unsupported value type anywhere inside throws from serialize.
		/// </summary>
		public static sbyte[] SerializeData(Hashtable data)
		{
			if (data == null)
			{
				return null;
			}
			Hashtable parameters = new Hashtable();
			parameters.Add(P_DATA, data);

			MemoryStream ms = new MemoryStream();
			BinaryWriter dout = new BinaryWriter(ms);

			//false flag for header
			dout.Write((byte) 0); 

			serializeShort(dout, (short) parameters.Count,false);

			//for each key:
			//1 sbyte key
			//1 serializationType sbyte (contains java data types)
			//1-serializationsize x: serialized serObject
			IEnumerator parEnum = ((IEnumerable)parameters.Keys).GetEnumerator();
			while (parEnum.MoveNext())
			{   
				sbyte keyByte = (sbyte) parEnum.Current;
				dout.Write((byte) keyByte);
				object serObject = parameters[keyByte];
				serialize(dout, serObject, true);
			}
			dout.Close();
			ms.Close();
			// MemoryStream.ToArray still works after Close; the bytes are converted to the sbyte[]
			// form used throughout.
			return SupportClass.ToSByteArray(ms.ToArray());
		}

        /// <summary>
        /// Builds the request body for one operation. Without TCP, it writes the GpOperation header
        /// bytes, roundtripTime, byte 4, invocID and byte 255, the two shorts big-endian, then the
        /// opcode. With TCP, it writes the tcpHead bytes, the opcode and a 0 byte. Both continue
        /// with a 2-byte parameter count and, per parameter, its key byte, type tag and value.
        /// </summary>
        internal static byte[] serializeParameters(Hashtable _parameters, bool usetcp, sbyte opCode, short invocID)
		{
			MemoryStream ms = new MemoryStream();
			BinaryWriter dout = new BinaryWriter(ms);

			if (!usetcp)
			{
				dout.Write(GpOperation.headerBytes);
				serializeShort(dout, roundtripTime,false);
				dout.Write((byte) 4);
				serializeShort(dout, invocID,false);
				dout.Write((byte) 255);
			}
			else
			{
				dout.Write(SupportClass.ToByteArray(GpOperation.tcpHead));
			}
			dout.Write((byte) opCode);
			if (usetcp)
			{
				dout.Write((byte) 0);
			} //no request datarate supplied

			serializeShort(dout, (short) _parameters.Count, false);
			//for each key:
			//1 sbyte key
			//1 serializationType sbyte (contains java data types)
			//1-serializationsize x: serialized object

			IEnumerator parEnum = ((IEnumerable)_parameters.Keys).GetEnumerator();
			while (parEnum.MoveNext())
			{
				// Keys must be boxed sbyte values; any other key type fails this cast with
				// InvalidCastException. Order follows Hashtable enumeration, which the reader
				// doesn't depend on because it stores values by key.
				sbyte keyByte = (sbyte) parEnum.Current;
				dout.Write((byte) keyByte);
				object serObject = _parameters[keyByte];
				serialize(dout, serObject, true);
			}
			dout.Close();
			ms.Close();
			return ms.ToArray();
		}

		/** dummy version; needs to be synced with server */
		internal static byte[] serializeParameters(Hashtable _parameters,
			bool useDummy,
			sbyte opCode,
			short invocID,
			byte[] header)
		{
			// Variant with a caller-supplied header, skipped when null, and an optional 0 byte
			// after the opcode; the parameter section matches the overload above.
			MemoryStream ms = new MemoryStream();
			BinaryWriter dout = new BinaryWriter(ms);

			if (header != null){dout.Write(header);}

			dout.Write((byte) opCode);
			if (useDummy){dout.Write((byte) 0);}
			serializeShort(dout, (short) _parameters.Count, false);
			//for each key:
			//1 sbyte key
			//1 serializationType sbyte (contains java data types)
			//1-serializationsize x: serialized object

			IEnumerator parEnum =
				((IEnumerable) _parameters.Keys).GetEnumerator();
			while (parEnum.MoveNext())
			{
				sbyte keyByte = (sbyte) parEnum.Current;
				dout.Write((byte) keyByte);
				object serObject = _parameters[keyByte];
				serialize(dout, serObject, true);
			}
			dout.Close();
			ms.Close();
			return ms.ToArray();
		}

		/// <summary>
		/// Picks the encoder by runtime type and writes a one-byte type tag first when setType is
		/// true. Only the eleven listed types are supported: others throw SystemException, and null
		/// throws NullReferenceException from GetType.
		/// </summary>
		private static void serialize(BinaryWriter dout, object serObject, bool setType)
		{
			if (serObject is String)
			{
				serializeString(dout, (string) serObject, setType);
			}
			else if (serObject is String[])
			{
				serializeStringArray(dout, (string[]) serObject, setType);
			}
			else if (serObject is sbyte[])
			{
				serializeByteArray(dout, (sbyte[]) serObject, setType);
			}
            else if (serObject is int[])
            {
                serializeIntArray(dout, (int[])serObject, setType);
            }
			else if (serObject is Hashtable)
			{
				serializeHashTable(dout, (Hashtable) serObject, setType);
			}
			else if (serObject is ArrayList)
			{
				serializeVector(dout, (System.Collections.ArrayList) serObject, setType);
			}
			else if (serObject is bool)
			{
				serializeBoolean(dout, (bool) serObject, setType);
			}
			else if (serObject is sbyte)
			{
				serializeByte(dout, (sbyte) serObject, setType);
			}
			else if (serObject is short)
			{
				serializeShort(dout, (short) serObject, setType);
			}
			else if (serObject is int)
			{
				serializeInteger(dout, (int) serObject, setType);
			}
			else if (serObject is long)
			{
				serializeLong(dout, (long) serObject, setType);
			}
			else
			{
				throw new System.SystemException("cannot serialize(): " + serObject.GetType());
			}
		}

		/// <summary>
		/// The length prefix is the UTF-8 byte count, not the char count, as 2 bytes: "hé" is 3
		/// bytes, written 00 03 68 C3 A9. A null string throws from GetBytes.
		/// </summary>
		private static void serializeString(BinaryWriter dout, String serObject, bool setType)
		{
			if (setType)
			{dout.Write((byte) GpOperation.CT_STRING);}
			byte[] codePointArr = System.Text.Encoding.UTF8.GetBytes(serObject);
			serializeShort(dout, (short) codePointArr.Length,false);
			//n byte serialized Code Points
			dout.Write(codePointArr, 0, codePointArr.Length);
		}

		/// <summary>
		/// Elements are written untagged after a 2-byte count, so every element must be a non-null
		/// string.
		/// </summary>
		private static void serializeStringArray(BinaryWriter dout, String[] serObject, bool setType)
		{
			if (setType)
			{dout.Write((byte) GpOperation.CT_STRING_ARRAY);}
			serializeShort(dout, (short) serObject.Length, false);
			for (int i = 0; i < serObject.Length; i++)
			{
				serializeString(dout, serObject[i], false);
			}
		}

		/// <summary>
		/// The count here is a 4-byte integer, unlike the 2-byte counts of strings and tables, so
		/// byte arrays may hold more than 32767 entries.
		/// </summary>
		private static void serializeByteArray(BinaryWriter dout, sbyte[] serObject, bool setType)
		{
			if (setType)
			{dout.Write((byte) GpOperation.CT_BYTE_ARRAY);}
			serializeInteger(dout, serObject.Length, false);
			dout.Write(SupportClass.ToByteArray(serObject), 0, serObject.Length);
		}

        /// <summary>
        /// Writes a 4-byte count followed by each value as 4 big-endian bytes, all untagged.
        /// </summary>
        private static void serializeIntArray(BinaryWriter dout, int[] serObject, bool setType)
		{
			if (setType)
			{dout.Write((byte) GpOperation.CT_INT_ARRAY);}
			serializeInteger(dout, serObject.Length, false);
            for (int i = 0; i < serObject.Length; i++)
            {
                serializeInteger(dout, serObject[i], false);
            }

		}
		
		/// <summary>
		/// Big-endian: 300 (0x0000012C) is written 00 00 01 2C. Negative values keep their
		/// two's-complement bytes, so -1 becomes FF FF FF FF.
		/// </summary>
		private static void serializeInteger(BinaryWriter dout, int serObject, bool setType)
		{
			if (setType)
			{dout.Write((byte) GpOperation.CT_INT);}
			//first byte
			byte intByte = (byte)((serObject >> 24 & 0xFF));
			dout.Write(intByte);
			//second
			intByte = (byte)((serObject >> 16 & 0xFF));
			dout.Write(intByte);
			//third
			intByte = (byte)((serObject >> 8 & 0xFF));
			dout.Write(intByte);
			//fourth
			intByte = (byte)((serObject & 0xFF));
			dout.Write(intByte);
		}

		/// <summary>
		/// Keys and values each carry their own type tag, so a table may mix types; the entry count
		/// is 2 bytes.
		/// </summary>
		private static void serializeHashTable(BinaryWriter dout, Hashtable serObject, bool setType)
		{
			if (setType)
			{dout.Write((byte) GpOperation.CT_HASH);}
			serializeShort(dout, (short) serObject.Count,false);
			IEnumerator SobjEnum = ((IEnumerable)serObject.Keys).GetEnumerator();
			while (SobjEnum.MoveNext())
			{
				object key = SobjEnum.Current;
				serialize(dout, key, true);
				serialize(dout, serObject[key], true);
			}
		}

        /// <summary>
        /// Only the first element gets a type tag. deserializeVector reads that one tag and applies
        /// it to every element, so all elements must share the first one's type. An empty list
        /// writes just the count.
        /// </summary>
        private static void serializeVector(BinaryWriter dout, ArrayList serObject, bool setType)
		{
			if (setType)
			{dout.Write((byte) GpOperation.CT_ANYTYPE_ARRAY);}
			serializeShort(dout, (short) ((ICollection) serObject).Count,false);
			bool first = true;
			IEnumerator SobjEnum = serObject.GetEnumerator();
			while (SobjEnum.MoveNext())
			{
				serialize(dout, SobjEnum.Current, first);
				first = false;
			}
		}

		private static void serializeBoolean(BinaryWriter dout, bool serObject, bool setType)
		{
			if (setType)
			{dout.Write((byte) GpOperation.CT_BOOL);}
			// BinaryWriter writes a bool as one byte, 1 or 0, which ReadBoolean reads back.
			dout.Write(serObject);
		}

		/// <summary>
		/// Writes 2 bytes big-endian, so 300 becomes 01 2C. Also used untagged for every 2-byte
		/// count, where a larger count cast to short keeps only its low 16 bits.
		/// </summary>
		private static void serializeShort(BinaryWriter dout, short serObject, bool setType)
		{
			if (setType)
			{dout.Write((byte) GpOperation.CT_SHORT);}
			//first byte
			byte intByte = (byte)((serObject >> 8 & 0xFF));
			dout.Write(intByte);
			//second
			intByte = (byte)((serObject & 0xFF));
			dout.Write(intByte);
		}

		/// <summary>
		/// Writes 8 bytes, most significant first, matching deserializeLong.
		/// </summary>
		private static void serializeLong(BinaryWriter dout, long serObject, bool setType)
		{
			if (setType)
			{dout.Write((byte) GpOperation.CT_LONG);}
			byte[] longBytes = new byte[8];
			longBytes[0] = (byte)((serObject >> 56) & 0xFF);
			longBytes[1] = (byte)((serObject >> 48) & 0xFF);
			longBytes[2] = (byte)((serObject >> 40) & 0xFF);
			longBytes[3] = (byte)((serObject >> 32) & 0xFF);
			longBytes[4] = (byte)((serObject >> 24) & 0xFF);
			longBytes[5] = (byte)((serObject >> 16) & 0xFF);
			longBytes[6] = (byte)((serObject >> 8) & 0xFF);
			longBytes[7] = (byte)((serObject >> 0) & 0xFF);
			//first byte
			dout.Write(longBytes, 0, 8);
		}

		/// <summary>
		/// Writes the sbyte's two's-complement byte, so -1 becomes FF.
		/// </summary>
		private static void serializeByte(BinaryWriter dout, sbyte serObject, bool setType)
		{
			if (setType)
			{dout.Write((byte) GpOperation.CT_BYTE);}
			dout.Write((byte)serObject);
		}

		/// <summary>
		/// Wraps the bytes in a MemoryStream and parses them; the StreamReader is only used to
		/// reach that stream.
		/// </summary>
		private static void deserializeParametersTCP(sbyte[] data, Hashtable retVals,
			bool readError)
		{
			StreamReader br 
				= new StreamReader(new MemoryStream(SupportClass.ToByteArray(data)));
			deserializeParameters(br.BaseStream, retVals, readError);
		}

		/// <summary>
		/// Fills retVals from a stream holding an optional error flag, a 2-byte count and that many
		/// key byte, type tag and value triples. When the flag is read and set, the fixed value 41
		/// is stored under P_ERR and no parameters are read. The reader and stream are closed
		/// afterwards, so bin can't be read further.
		/// </summary>
		internal static void deserializeParameters(Stream bin, Hashtable retVals, bool readError)
		{
			BinaryReader br = new BinaryReader(bin);
			bool hasError;
			if (readError)
			{
				hasError = br.ReadBoolean();
			}
			else
			{
				hasError = false;
			}
			if (hasError)
			{
				retVals[P_ERR] = 41;
			}
			else
			{
				short size = deserializeShort(br);
				for (int i = 0; i < size; i++)
				{
					sbyte key = (sbyte) br.ReadByte();
					// For duplicate keys, the later value overwrites the earlier one.
					object retVal = deserialize(br, (char)br.ReadByte());
					if (retVal != null)
					{
						retVals[key] = retVal;
					}
				}
			}
			br.Close();
			bin.Close();
		}

		/// <summary>
		/// Maps a type tag to its decoder. An unknown tag is logged and throws SystemException,
		/// which DeserializeData turns into null.
		/// </summary>
		private static object deserialize(BinaryReader din, char type)
		{

			switch (type)
			{
				case GpOperation.CT_INT:
					return deserializeInteger(din);
				case GpOperation.CT_STRING:
					return deserializeString(din);
				case GpOperation.CT_STRING_ARRAY:
					return deserializeStringArray(din);
				case GpOperation.CT_ANYTYPE_ARRAY:
					return deserializeVector(din);
				case GpOperation.CT_BYTE_ARRAY:
					return deserializeByteArray(din);
                case GpOperation.CT_INT_ARRAY:
                    return deserializeIntArray(din);
				case GpOperation.CT_HASH:
					return deserializeHashTable(din);
				case GpOperation.CT_BOOL:
					return deserializeBoolean(din);
                case GpOperation.CT_SHORT:
                    return deserializeShort( din );
				case GpOperation.CT_LONG:
					return deserializeLong(din);
				case GpOperation.CT_BYTE:
					return deserializeByte(din);
				default:
					Console.WriteLine("missing type: " + type);
					throw new System.SystemException("deserialize(): " + type);
			}
		}
		
		internal static int deserializeInteger(BinaryReader din)
		{
			byte[] bytes = din.ReadBytes(4);
			// Big-endian: bytes 00 00 01 2C give 300, and FF FF FF FF gives -1. If the stream ends
			// early, ReadBytes returns fewer bytes and the indexing throws
			// IndexOutOfRangeException.
			int num = Convert.ToInt32(bytes[0])<<24 | Convert.ToInt32(bytes[1])<<16 | Convert.ToInt32(bytes[2])<<8 | Convert.ToInt32(bytes[3]);
			return num;
		}
		
		private static string deserializeString(BinaryReader din)
		{
			short len = deserializeShort(din);
			// An empty string carries no data bytes after its count.
			if (len == 0)
			{
				return "";
			}
		
			//subsequent data bytes make up the string
			byte[] byteArr = new byte[len];
			// A negative length, from a first count byte of 0x80 or above, throws
			// OverflowException when the array above is allocated.
			din.Read(byteArr, 0, byteArr.Length);
			return Encoding.UTF8.GetString(byteArr, 0, byteArr.Length);
		}

		/// <summary>
		/// Count and element layout mirror serializeStringArray; a negative count throws
		/// OverflowException when the array is allocated.
		/// </summary>
		private static String[] deserializeStringArray(BinaryReader din)
		{
			int length = deserializeShort(din);
			String[] serObject = new String[length];
			//length many serialized string values
			for (int i = 0; i < length; i++)
			{
				serObject[i] = deserializeString(din);
			}
			return serObject;
		}

		private static sbyte[] deserializeByteArray(BinaryReader din)
		{
			//4 byte: type array[] len
			//len many serialized byte values
			int length = deserializeInteger(din);
			// Checks the count before allocating, so on a seekable stream the array never asks for
			// more bytes than remain.
			checkArrayLength(din, length, 1);
			sbyte[] serObject = new sbyte[length];
			for (int i = 0; i < length; i++)
			{
				serObject[i] = (sbyte)din.ReadByte();
			}
			return serObject;
		}

        private static int[] deserializeIntArray( BinaryReader din )
        {
            int length = deserializeInteger( din );
            checkArrayLength( din, length, 4 );
            int[] serObject = new int[length];
            for ( int i = 0; i < length; i++ )
            {
                serObject[i] = deserializeInteger( din );
            }
            return serObject;
        }

		/// <summary>
		/// Throws EndOfStreamException for a negative count or, on a seekable stream, when count ×
		/// element size exceeds the bytes left. The long cast keeps the product exact: 600,000,000
		/// ints need 2,400,000,000 bytes, past int's 2,147,483,647.
		/// </summary>
		private static void checkArrayLength(BinaryReader din, int length, int elementSize)
		{
			if (length < 0)
			{
				throw new EndOfStreamException("invalid array length: " + length);
			}
			Stream s = din.BaseStream;
			if (s.CanSeek && (long) length * elementSize > s.Length - s.Position)
			{
				throw new EndOfStreamException("array length exceeds data: " + length);
			}
		}

		private static Hashtable deserializeHashTable(BinaryReader din)
		{
			int length = deserializeShort(din);
			Hashtable serObject = (Hashtable) Hashtable.Synchronized(new Hashtable(length));
			for (int i = 0; i < length; i++)
			{
				object key;
				// Each key and each value is preceded by its own tag byte, matching
				// serializeHashTable; a duplicate key keeps the last value.
				key = deserialize(din, (char) deserializeByte(din));
				object val;
				val = deserialize(din, (char) deserializeByte(din));
				serObject[key] = val;
			}
			return serObject;
		}

		private static System.Collections.ArrayList deserializeVector(BinaryReader din)
		{
			int length = deserializeShort(din);
			System.Collections.ArrayList serObject = (System.Collections.ArrayList) System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(length));
			if (length > 0)
			{
				// The single element tag is read only for a non-empty list, matching
				// serializeVector, which writes no tag when there are no elements.
				char elementType = (char) din.ReadByte();
				for (int i = 0; i < length; i++)
				{
					serObject.Add(deserialize(din, elementType));
				}
			}
			return serObject;
		}
		
		private static bool deserializeBoolean(BinaryReader din)
		{
			return din.ReadBoolean();
		}

		internal static short deserializeShort(BinaryReader din)
		{
			byte[] bytes = din.ReadBytes(2);
			// Big-endian: 01 2C gives 300. The sum is computed as int, and the cast back to short
			// maps FF FF (65535) to -1.
			short num = (short) ((Convert.ToInt16(bytes[0]) << 8) + (Convert.ToInt16(bytes[1])));
			return num;
		}

		/// <summary>
		/// Assembles 8 bytes, most significant first; adding the shifted parts equals OR-ing them
		/// because they don't overlap.
		/// </summary>
		private static long deserializeLong(BinaryReader din)
		{
			byte[] bytes = din.ReadBytes(8);
			long num = ((long) bytes[0] << 56) +
				((long) bytes[1] << 48) +
				((long) bytes[2] << 40) +
				((long) bytes[3] << 32) +
				((long) bytes[4] << 24) +
				((long) bytes[5] << 16) +
				((long) bytes[6] << 8) +
				((long) bytes[7] << 0);
			return num;
		}

		/// <summary>
		/// Returns the raw byte read as signed, so FF gives -1; deserializeHashTable also uses it
		/// to read type tags.
		/// </summary>
		private static sbyte deserializeByte(BinaryReader din)
		{
			return (sbyte) din.ReadByte();
		}
	}
}
