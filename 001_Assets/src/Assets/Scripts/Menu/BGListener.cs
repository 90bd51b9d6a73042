/*
 * Connects the game's online menus and matches to the Neutron client. BGListener owns a
 * NeutronSession and turns game actions into session calls and raised events: login, matchmaking,
 * scores, timers, buddy and duel messages, and challenge uploads. It also implements
 * INeutronListener, so the session's callbacks come back here and are passed on to the
 * WS_OnlineSession given to SetOnlineSessionScript. Call Init first, which fills the ring of 50
 * reusable Hashtables that most sends draw from, then EstablishConnection, then Dispatch
 * repeatedly. Host state, the active game and the per-round sync counters are shared between the
 * senders and the callbacks, and rounds 0 to 3 move on once every other player has reported the
 * end of the round.
 */
using System;
using System.Collections;
using UnityEngine;
using DE.Exitgames.Neutron.Client;

/// <summary>
/// Holds all connection and match state for one local player. Most senders wrap their work in
/// try/catch and only log the message. A send made with no active game, or before Init has filled
/// the slot tables, therefore logs a NullReferenceException message instead of throwing.
/// </summary>
public class BGListener : INeutronListener {

    // custom event codes
    private const sbyte EC_SCORE = 102;
    private const sbyte EC_PICTURE = 103;
    private const sbyte EC_PLAYERDATA = 104;
    private const sbyte EC_GAMEINFO = 105;
    private const sbyte EC_TIMERLOBBY = 106;
    private const sbyte EC_TIMERSTART = 107;
    private const sbyte EC_GAMEEND = 108;
    private const sbyte EC_HOSTQUIT = 109;
    private const sbyte EC_INVITE = 110;
    private const sbyte EC_ACCEPT = 111;
    private const sbyte EC_BUDDYREMOVAL = 112;
    private const sbyte EC_BUDDYMSG = 113;
    private const sbyte EC_DUELINVITATION = 115;
    private const sbyte EC_DUELACCEPT = 116;
    private const sbyte EC_DUELCANCEL = 117;

    // custom operation codes
    private const sbyte XC_CHALLENGE_AVAILABLE = 115;
    /// <summary>
    /// These values overlap the event codes 115 to 117, but they cannot be confused: operation
    /// answers arrive in CustomOpReturn, while events arrive in EventAction.
    /// </summary>
    private const sbyte XC_REQUEST_CHALLENGE = 116;
    private const sbyte XC_UPLOAD_SCORE = 117;
    private const sbyte XC_DOWNLOAD_RESULT = 118;
    private const sbyte XC_CHECK_RESULT_AVAILABLE = 122;
    private const sbyte XC_GET_VERSION = 123;

    // event data keys
    private const sbyte KEY_PLAYER_NAME = 1;
    /// <summary>
    /// Keys for the event hashtables. Sender and receiver must agree on both key and value type,
    /// because EventAction casts each value directly. For example, KEY_PLAYER_PRIVACY is added as
    /// an int and read back with an (int) cast.
    /// </summary>
    private const sbyte KEY_USER_ID = 3;
    private const sbyte KEY_SECONDS = 4;
    private const sbyte KEY_PICTURE = 5;
    private const sbyte KEY_SCORE = 6;
    private const sbyte KEY_GAME_NUM = 11;
    private const sbyte KEY_GAME_IDENT = 12;
    private const sbyte KEY_VOUCHER_CATEGORY = 13;
    private const sbyte KEY_INVITE_ICON = 14;
    private const sbyte KEY_PLAYER_AGE = 20;
    private const sbyte KEY_PLAYER_BIRTHDATE = 21;
    private const sbyte KEY_PLAYER_CITY = 22;
    private const sbyte KEY_PLAYER_COLOR = 23;
    private const sbyte KEY_PLAYER_COUNTRY = 24;
    private const sbyte KEY_PLAYER_FOOD = 25;
    private const sbyte KEY_PLAYER_GENDER = 26;
    private const sbyte KEY_PLAYER_HOBBY = 27;
    private const sbyte KEY_PLAYER_CAPACITY = 28;
    private const sbyte KEY_PLAYER_TROPHIES = 30;
    private const sbyte KEY_PLAYER_PRIVACY = 31;
    private const sbyte KEY_PLAYER_RANK = 32;
    private const sbyte KEY_PLAYER_ICON = 33;
    private const sbyte KEY_PLAYER_LOOPED = 34;

    // buddy and lobby settings
    private const sbyte BUDDY_SET_ADD = 0;
    /// <summary>
    /// Passed to BuddySet by RemoveBuddy and compared with the returned type in BuddySetReturn to
    /// pick the removal path.
    /// </summary>
    private const sbyte BUDDY_SET_REMOVE = 3;
    private const sbyte EVENT_RECEIVERS_NONE = 0;
    /// <summary>
    /// These two values are passed unchanged to every RaiseEventForActor call. Those calls go
    /// through m_Session, not m_ActiveGame, so buddy and duel messages do not depend on a joined
    /// game.
    /// </summary>
    private const sbyte LOBBY_CHANNEL = 3;

    /// <summary>
    /// Created in Init, or in EstablishConnection if still null. Every login, buddy, matchmaking
    /// and custom operation call goes through it.
    /// </summary>
    private NeutronSession m_Session;
    /// <summary>
    /// Assigned only in GameCreateReturn, from m_Session.ActiveGame. It is cleared by a nonzero
    /// NetworkStatusReturn, by LogoutReturn, and by DeactivateQuitReturn when a started game ends.
    /// EstablishConnection refuses to log in while it is set.
    /// </summary>
    private NeutronGame m_ActiveGame;
    /// <summary>
    /// Ring of payload tables handed out by GetNextHashtableIndex. Each send clears its slot and
    /// refills it, so a table passed to the session is overwritten only after 49 further sends have
    /// taken slots.
    /// </summary>
    private Hashtable[] m_EventData = new Hashtable[50];
    private bool m_bLogin;
    private bool m_bGameStarted;
    /// <summary>
    /// True once RegisterPlayer has run for this connection attempt. LoginReturn uses it to quit
    /// after a failed registration instead of registering again; EstablishConnection resets it.
    /// </summary>
    private bool m_bRegister;
    private bool m_bHost;
    /// <summary>
    /// Chooses the path taken in BuddySetReturn: accept an invitation (true) or send one (false).
    /// </summary>
    private bool m_bAcceptBuddy;
    /// <summary>
    /// Public. EC_GAMEEND reports are counted only while this is true, and EC_TIMERSTART for a
    /// later round calls NextGame only while it is false. It is cleared here when a non-host's
    /// round completes and at the end of FinishSynchDirect.
    /// </summary>
    public bool m_bWaitForSynch;
    /// <summary>
    /// Public and reset by StartGame. While true, CheckSynchComplete ends the session after round
    /// 3, and leave or host-change events trigger a sync check.
    /// </summary>
    public bool m_bSessionFinish;
    private int m_iNumPlayers;
    private int m_iNumPlayersOnline;
    /// <summary>
    /// Numeric suffix for the login name. LoginReturn raises it each time the name is reported as
    /// already logged in; SetLoginData resets it, and event 50 resets it for RUS.
    /// </summary>
    private int m_iNumberCount;
    private int m_iInviteBuddyIcon;
    /// <summary>
    /// Round currently being synchronised. StartGameTimer sets it on the sender and EC_TIMERSTART
    /// sets it on receivers; ResetSession and StartGame reset it to 0.
    /// </summary>
    private int m_iGameSynch;
    /// <summary>
    /// Per-round count of end reports, indexed by m_iGameSynch. Only rounds 0 to 3 have a slot, so
    /// a round number of 4 or more would throw IndexOutOfRangeException.
    /// </summary>
    private int[] m_GamesSynched = new int[4] {0,0,0,0};
    private string m_strUserId;
    private string m_strPasswd;
    private string m_strLocalPlayerName;
    private string m_strServerPlayerName;
    /// <summary>
    /// For the RUS language tag, the form of the name sent to the server. SetLoginData computes it
    /// with RemapFromCyrillic, and event 50 replaces it with the server's Username.
    /// </summary>
    private string m_strRemappedName;
    /// <summary>
    /// Display name of the buddy in the current BuddySet operation. It is set before the call and
    /// overwritten in BuddySetReturn with the server's name mapped back by MapToCyrillic.
    /// </summary>
    private string m_strOrigBuddyName;
    private string m_strGameName;
    private string m_strLanguageTag;
    private string m_CNS = "";
    private string m_ApplicationKey = "";
    private string m_ServerUrl;
    private string m_CustomServerUrl = "";
    private OnlineSessionProfile m_ProfileData;
    private WS_OnlineSession m_OnlineSession;
    /// <summary>
    /// Last slot handed out. It starts at 0, so the first send after Init uses slot 1.
    /// </summary>
    private int m_iCurrentHashtable;

    // GET / SET

    /// <summary>
    /// Returns total number of players in current session (including local player),
    /// as being reported by Neutron.
    /// </summary>
    /// <returns>number of currently connected players incl. local player</returns>
    public int GetPlayerNum()
    {
        // Refreshed from PlayerGetCount on joins, leaves, player data and game creation, and
        // zeroed by ResetSession and by an incoming game invitation. It can therefore lag until
        // the next such event.
        return m_iNumPlayers;
    }

    public int GetPlayersOnline()
    {
        // Taken from NumOnline in the login data event (50); it stays 0 until that event arrives.
        return m_iNumPlayersOnline;
    }

    public bool HasGameStarted()
    {
        // Set by event 4 and by StartEndReturn on the host; cleared by ResetSession,
        // PlayerLeaveGame and DeactivateQuitReturn.
        return m_bGameStarted;
    }

    /// <summary>
    /// returns whether player is currently logged in
    /// </summary>
    /// <returns>logged in state of player</returns>
    public bool IsLoggedIn()
    {
        return m_bLogin;
    }

    /// <summary>
    /// returns whether player is host in current neutron game
    /// </summary>
    /// <returns>host state of local player</returns>
    public bool IsHost()
    {
        // Becomes true in StartGame for the first active player, in FinishSynchDirect, and on
        // EC_HOSTQUIT; ResetSession and EstablishConnection clear it.
        return (m_bHost);
    }

    public string GetServerPlayerName()
    {
        return m_strServerPlayerName;
    }
    
    public void SetOnlineSessionScript(WS_OnlineSession OnlineSession)
    {
        // Must be set before any callback arrives, since almost every callback and
        // SendLocalPlayerStats dereference it.
        m_OnlineSession = OnlineSession;
    }

    /// <summary>
    /// Advances first, then wraps: from 49 the next index is 0. Indices therefore run 1 to 49, then
    /// 0, 1 and onward.
    /// </summary>
    private int GetNextHashtableIndex()
    {
        m_iCurrentHashtable++;
        if (m_iCurrentHashtable >= m_EventData.Length)
            m_iCurrentHashtable = 0;

        return m_iCurrentHashtable;
    }

    /// <summary>
    /// Must run before any send. It allocates all 50 slot tables, sets the connection settings, and
    /// creates a new session, replacing any earlier one.
    /// </summary>
    public void Init()
    {
        //create new session and register this script instance 
        //as being available for neutron callbacks

        for (int i = 0; i < m_EventData.Length; i++)
            m_EventData[i] = new Hashtable();

        m_CNS = "cns2://a=YOUR_APP_NAME;b=None-EU;";
        m_ServerUrl = "http://203.0.113.10/router/";
        m_ApplicationKey = "YOUR_APPLICATION_KEY";
        m_CustomServerUrl = "http://backend.example/braingame/1_0/default.ashx";

        // Passing this registers the instance as the INeutronListener, so the session's callbacks
        // arrive at the methods below.
        m_Session = new NeutronSession(m_CNS, m_ApplicationKey, this);
        m_Session.SetServerUrl(m_ServerUrl);

    }

    /// <summary>
    /// Quits any active game and returns the host flag, player count, start flag and round counters
    /// to their initial values, so the next match syncs from round 0.
    /// </summary>
    public void ResetSession()
    {
        if (m_ActiveGame != null)
        {
            m_ActiveGame.Quit();
        }
        for (int i = 0; i < m_GamesSynched.Length; i++)
            m_GamesSynched[i] = 0;
        m_iGameSynch = 0;
        m_bHost = false;
        m_iNumPlayers = 0;
        m_bGameStarted = false;
    }

    public void Dispatch()
    {
        // Drains the session's result queue. EstablishConnection turns NeutronSession.QueueResults
        // on, so the listener callbacks wait in that queue until this is called.
        m_Session.DispatchResultQueue();
    }

    /// <summary>
    /// store local registration data internally
    /// </summary>
    /// <param name="strName">username of player</param>
    /// <param name="strPasswd">password of player</param>
    public void SetLoginData(string strName, string strServerPlayername, string strPasswd)
    {        
        // Resets the retry suffix, so a new login starts from the plain name.
        m_iNumberCount = 0;
        // The local name is used, cut to its first 9 characters, when no distinct server name is
        // supplied. For example, "ABCDEFGHIJK" becomes "ABCDEFGHI", while a supplied server name
        // "XY" that differs from the local name is kept unchanged.
        if (strServerPlayername == "" || strServerPlayername == strName)
        {
            if (strName.Length > 9)
                m_strServerPlayerName = strName.Substring(0, 9);
            else
                m_strServerPlayerName = strName;
        }
        else
        {
            m_strServerPlayerName = strServerPlayername;
        }
        m_strPasswd = strPasswd;

        m_strLanguageTag = HelperFunctions.GetLanguageTag();

        // For RUS, LoginPlayer and RegisterPlayer send the remapped form, while
        // m_strServerPlayerName keeps the unmapped form.
        if (m_strLanguageTag == "RUS")
        {
            UnityEngine.Debug.Log("LoginName before remap: " + m_strServerPlayerName);
            m_strRemappedName = HelperFunctions.RemapFromCyrillic(m_strServerPlayerName);
            UnityEngine.Debug.Log("LoginName after remap: " + m_strRemappedName);
        }

    }

    /// <summary>
    /// establish connection to the Neutron backend, using the stored connection settings (from config)
    /// </summary>
    /// <param name="strConnStr">connection string to neutron</param>
    /// <param name="strServerUrl">server URL to connect to</param>
    /// <param name="strAppKey">application key of client</param>
    public void EstablishConnection(string strConnStr, string strServerUrl, string strAppKey)
    {
        // Static settings that apply to every session. With results queued, callbacks are
        // delivered through Dispatch; the polling values go to Neutron unchanged.
        NeutronSession.QueueResults = true;
        NeutronSession.LoadSubscription = false;
        Neutron.pollingInMenu = 10000;
        Neutron.pollingInGame = 1000;

        // Covers a connection attempt made without Init. The slot tables are still filled only by
        // Init.
        if (m_Session == null)
        {
            m_Session = new NeutronSession(m_CNS, m_ApplicationKey, this);
            m_Session.SetServerUrl(m_ServerUrl);
        }

        // Clearing m_bRegister lets a login failure fall back to one registration again.
        m_bRegister = false;
        m_bHost = false;
        m_bGameStarted = false;
        // While a game is still stored, the login is refused and nothing is sent.
        if (m_ActiveGame != null)
        {
            Debug.LogError("FATAL ERROR: Active Game stored before trying to login");
            return;
        }
        LoginPlayer();
    }

    public void ConnectToCustomServer()
    {
        try
        {
            // Points custom operations at the configured server and queues two empty requests.
            // Their answers arrive in CustomOpReturn under XC_CHALLENGE_AVAILABLE and
            // XC_GET_VERSION.
            m_Session.SetCustomServerUrl(m_CustomServerUrl);

            int iIndex = GetNextHashtableIndex();
            m_EventData[iIndex].Clear();
            m_Session.CustomOperation(XC_CHALLENGE_AVAILABLE, m_EventData[iIndex]);
            iIndex = GetNextHashtableIndex();
            m_EventData[iIndex].Clear();
            m_Session.CustomOperation(XC_GET_VERSION, m_EventData[iIndex]);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }


    }

    public void LoginPlayer()
    {
        // Sends the name prepared by SetLoginData, remapped for RUS. The answer comes to
        // LoginReturn, which may fall back to RegisterPlayer.
        string name = m_strServerPlayerName;
        if (m_strLanguageTag == "RUS")
            name = m_strRemappedName;
        m_Session.Login(name, m_strPasswd, "-");
    }

    /// <summary>
    /// logout the player from online service
    /// </summary>
    public void LogoutPlayer()
    {
        // m_bLogin is cleared at once; LogoutReturn clears it again and also drops the active
        // game.
        m_Session.Logout();
        m_bLogin = false;
    }

    public void RegisterPlayer(int iNumber)
    {
        // Registers the current name, with iNumber appended when it is positive: "Name" with 2
        // registers "Name2". m_bRegister is set first, so a failure code in LoginReturn quits
        // instead of registering again.
        string name = m_strServerPlayerName;
        if (m_strLanguageTag == "RUS")
            name = m_strRemappedName;

        if (iNumber > 0)
            name += iNumber.ToString();
        m_bRegister = true;
        m_Session.Register(name, m_strPasswd, "-");
    }

    // interaction logic

    public void SendPictureMessage(int iPicture)
    {
        try
        {
            // Broadcasts a picture index together with the sender's server name; receivers pass
            // both to MessageReceived under EC_PICTURE.
            int iIndex = GetNextHashtableIndex();
            m_EventData[iIndex].Clear();
            m_EventData[iIndex].Add(KEY_PICTURE, iPicture);
            m_EventData[iIndex].Add(KEY_PLAYER_NAME, m_strServerPlayerName);
            m_ActiveGame.RaiseEvent(EC_PICTURE, m_EventData[iIndex], false, 0, false);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    public void SendLobbyTimer(string strPlayer, int iSeconds)
    {
        try
        {
            // Sends the remaining lobby seconds to one player, looked up by name. EventAction case
            // 5 calls this for each newcomer, and the receiver passes the seconds to UpdateTimer.
            int iActorNumber = m_ActiveGame.PlayerGetActorNumber(strPlayer);
            int iIndex = GetNextHashtableIndex();
            m_EventData[iIndex].Clear();
            m_EventData[iIndex].Add(KEY_SECONDS, iSeconds);
            m_ActiveGame.RaiseEvent(EC_TIMERLOBBY, m_EventData[iIndex], false, iActorNumber, false);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    private void SendLocalPlayerStats(string strPlayer, bool bSendBack)
    {
        // Sends the local profile to one player as EC_PLAYERDATA. With bSendBack true, the
        // receiver answers with its own stats and bSendBack false, so two players swap profiles
        // exactly once. Trace: A joins, B's case 5 sends looped=1, A replies looped=0, and B adds
        // A without replying.
        string strAge = m_OnlineSession.m_ProfileHandler.GetUserData("age");
        string strBirthdate = m_OnlineSession.m_ProfileHandler.GetUserData("birthdate_partial");
        string strCity = m_OnlineSession.m_ProfileHandler.GetUserData("city");
        string strColor = m_OnlineSession.m_ProfileHandler.GetUserData("color_index");
        string strCountry = m_OnlineSession.m_ProfileHandler.GetUserData("country_ident");
        string strFood = m_OnlineSession.m_ProfileHandler.GetUserData("food");
        string strGender = m_OnlineSession.m_ProfileHandler.GetUserData("gender_ident");
        string strHobby = m_OnlineSession.m_ProfileHandler.GetUserData("hobby");
        string strCapacity, strTrophies;
        int iPrivacy, iRank, iIcon, iPlayerHasLooped, iActorNumber;

        int iScore = m_OnlineSession.m_ProfileHandler.GetRankScore();

        // Capacity is the rank score and trophies is a count, both sent as text; EC_PLAYERDATA
        // reads them back as strings.
        strCapacity = iScore.ToString();
        strTrophies = m_OnlineSession.m_ProfileHandler.GetTrophyCount().ToString();
        // Converted outside the try. A null value gives 0, but non-numeric text throws
        // FormatException to the caller.
        iPrivacy = System.Convert.ToInt32(m_OnlineSession.m_ProfileHandler.GetUserData("privacy"));
        iRank = m_OnlineSession.m_ProfileHandler.GetRank();
        iIcon = m_OnlineSession.m_ProfileHandler.GetPlayerIconIndex();

        try
        {
            int iIndex = GetNextHashtableIndex();
            m_EventData[iIndex].Clear();
            m_EventData[iIndex].Add(KEY_PLAYER_NAME, m_strServerPlayerName);
            m_EventData[iIndex].Add(KEY_PLAYER_AGE, strAge);
            m_EventData[iIndex].Add(KEY_PLAYER_BIRTHDATE, strBirthdate);
            m_EventData[iIndex].Add(KEY_PLAYER_CITY, strCity);
            m_EventData[iIndex].Add(KEY_PLAYER_COLOR, strColor);
            m_EventData[iIndex].Add(KEY_PLAYER_COUNTRY, strCountry);
            m_EventData[iIndex].Add(KEY_PLAYER_FOOD, strFood);
            m_EventData[iIndex].Add(KEY_PLAYER_GENDER, strGender);
            m_EventData[iIndex].Add(KEY_PLAYER_HOBBY, strHobby);
            m_EventData[iIndex].Add(KEY_PLAYER_CAPACITY, strCapacity);
            m_EventData[iIndex].Add(KEY_PLAYER_TROPHIES, strTrophies);
            m_EventData[iIndex].Add(KEY_PLAYER_PRIVACY, iPrivacy);
            m_EventData[iIndex].Add(KEY_PLAYER_RANK, iRank);
            m_EventData[iIndex].Add(KEY_PLAYER_ICON, iIcon);

            iPlayerHasLooped = 0;
            if (bSendBack)
                iPlayerHasLooped = 1;
            m_EventData[iIndex].Add(KEY_PLAYER_LOOPED, iPlayerHasLooped);
            // The actor is looked up by the RemapFromCyrillic form of the target name.
            strPlayer = HelperFunctions.RemapFromCyrillic(strPlayer);
            iActorNumber = m_ActiveGame.PlayerGetActorNumber(strPlayer);
            m_ActiveGame.RaiseEvent(EC_PLAYERDATA, m_EventData[iIndex], false, iActorNumber, false);
            UnityEngine.Debug.Log("Player stats sent to" + strPlayer + ", actor num = " + iActorNumber);
        }

        catch (System.Exception e)
        {
            UnityEngine.Debug.Log(e.Message);
        }

    }

    public void SendGameInformation(int iGameNum, string strIdent, string strCat)
    {

        try
        {
            // Broadcasts the round number, game identifier and voucher category; receivers hand
            // them to SetGameInfo.
            int iIndex = GetNextHashtableIndex();
            m_EventData[iIndex].Clear();
            m_EventData[iIndex].Add(KEY_GAME_NUM, iGameNum);
            m_EventData[iIndex].Add(KEY_GAME_IDENT, strIdent);
            m_EventData[iIndex].Add(KEY_VOUCHER_CATEGORY, strCat);

            m_ActiveGame.RaiseEvent(EC_GAMEINFO, m_EventData[iIndex], false, 0, false);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    // game logic

    public void CreateJoinGame()
    {
        // The local server name doubles as the game name. The result arrives in GameCreateReturn,
        // which stores m_ActiveGame.
        m_strGameName = m_strServerPlayerName;
        m_Session.GameCreateRandom(6, 2, m_strGameName);
    }

    public void CreateJoinDuelGame(string strDuelist)
    {
        m_strGameName = m_strServerPlayerName;
        // Creates an invite game for exactly one opponent, in remapped form. The inviter calls
        // this on EC_DUELACCEPT; the other side handles the invitation in EventAction case 51.
        strDuelist = HelperFunctions.RemapFromCyrillic(strDuelist);
        string[] singleuserid = new string[1];
        singleuserid[0] = strDuelist;
        m_Session.GameCreateInvite(singleuserid, 2, 2, m_strGameName);         
    }

    public void PlayerLeaveGame()
    {
        // Tells the online session that the local player left before quitting the game.
        m_OnlineSession.PlayerLeft(m_strServerPlayerName, true);
        if (m_ActiveGame != null)
            m_ActiveGame.Quit();
        m_bGameStarted = false;
    }

    public void SelectNewHost()
    {
        // Only acts once the game has started. It picks the first active player, or the next one
        // when the first is the local player, and sends EC_HOSTQUIT only to that actor. Receiving
        // it makes that player the host.
        if (m_bGameStarted == false)
            return;
        int iIndex = m_ActiveGame.PlayerGetFirstActive();
        string name = m_strServerPlayerName;
        if (m_strLanguageTag == "RUS")
            name = m_strRemappedName;
        // The comparison uses the server-side form of the local name, remapped for RUS, because it
        // is checked against PlayerGetUserName.
        if (name == m_ActiveGame.PlayerGetUserName(iIndex))
            iIndex = m_ActiveGame.PlayerGetNextActive(iIndex);
        try
        {
            int iIndexData = GetNextHashtableIndex();
            m_EventData[iIndexData].Clear();
            m_ActiveGame.RaiseEvent(EC_HOSTQUIT, m_EventData[iIndexData], false, iIndex, false);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    public void StartGame()
    {
        try
        {
            // Only the first active player starts the game and becomes host, but every player
            // resets the session-finish flag and the round counters. The host's StartEndReturn
            // then calls GameStarted; other players are marked started by event 4.
            if (m_ActiveGame.PlayerGetFirstActive() == m_ActiveGame.PlayerGetLocal())
            {
                m_ActiveGame.Start();
                m_bHost = true;
                Debug.Log("NEUTRON: host status set");
            }
            m_bSessionFinish = false;
            for (int i = 0; i < m_GamesSynched.Length; i++)
                m_GamesSynched[i] = 0;
            m_iGameSynch = 0;


        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
        
    }

    public void StartGameTimer(int iSeconds, int iGameNum)
    {
        // The round is recorded locally before the broadcast, so the sender counts reports against
        // the same round that receivers set from EC_TIMERSTART.
        m_iGameSynch = iGameNum;
        try
        {
            int iIndex = GetNextHashtableIndex();
            m_EventData[iIndex].Clear();
            m_EventData[iIndex].Add(KEY_SECONDS, iSeconds);
            m_EventData[iIndex].Add(KEY_GAME_NUM, iGameNum);
            m_ActiveGame.RaiseEvent(EC_TIMERSTART, m_EventData[iIndex], false, 0, false);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }

    }

    public bool GameFinishSync(int iGameNum)
    {
        // Returns true at once when the local player is alone, so there is nothing to wait for.
        // Otherwise it broadcasts the finished round and returns false; completion is then decided
        // by the EC_GAMEEND counting in EventAction. PlayerGetCount runs outside the try, so an
        // active game is required.
        if (m_ActiveGame.PlayerGetCount() == 1)
            return true;

        try
        {
            int iIndex = GetNextHashtableIndex();
            m_EventData[iIndex].Clear();
            m_EventData[iIndex].Add(KEY_GAME_NUM, iGameNum);
            m_ActiveGame.RaiseEvent(EC_GAMEEND, m_EventData[iIndex], false, 0, false);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
        return false;
    }

    public void UpdateScore(string strPlayer, int iScore, int iGameNum)
    {
        try
        {
            // The payload carries the local server name, score and round; receivers pass them to
            // m_OnlineSession.UpdateScore.
            int iIndex = GetNextHashtableIndex();
            m_EventData[iIndex].Clear();
            m_EventData[iIndex].Add(KEY_SCORE, iScore);
            m_EventData[iIndex].Add(KEY_PLAYER_NAME, m_strServerPlayerName);
            m_EventData[iIndex].Add(KEY_GAME_NUM, iGameNum);
            m_ActiveGame.RaiseEvent(EC_SCORE, m_EventData[iIndex], false, 0, false);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    public void FinishSynchDirect()
    {
        // Makes the local player host, telling the online session only when that changes. It marks
        // the round reported by writing 1 rather than adding, then runs the check. With two
        // players, 1 >= 2 - 1 holds, so the host moves straight on to NextGame.
        if (m_bHost == false)
        {
            m_OnlineSession.SetAsNewHost();
        }

        m_bHost = true;
        m_GamesSynched[m_iGameSynch] = 1;

        CheckSynchComplete();

        m_bWaitForSynch = false;
    }

    private void CheckSynchComplete()
    {
        // A round completes once reports reach the player count minus one, which means every other
        // player; with 3 players, two reports are needed. After round 3 with m_bSessionFinish set,
        // the session ends. Otherwise the host starts round m_iGameSynch + 1 with 0 seconds, and
        // non-hosts only stop waiting. The current count is used, so a leave can complete a round:
        // with 3 players and one report, one leaving makes 1 >= 2 - 1 true.
        if (m_GamesSynched[m_iGameSynch] >= m_ActiveGame.PlayerGetCount() - 1)
        {
            if (m_iGameSynch == 3 && m_bSessionFinish)
            {
                m_OnlineSession.SessionFinished();
            }
            else if (m_bHost)
            {
                m_OnlineSession.NextGame(m_iGameSynch + 1, 0);
            }
            else
            {
                m_bWaitForSynch = false;
            }

        }
    }

    public void SetAsBuddy(string strUsername, bool bAccept, int iIcon)
    {
        // Stores the mode, icon and display name for BuddySetReturn, then adds the buddy by its
        // remapped name with "@" appended. The add result arrives in BuddySetReturn, which accepts
        // or invites depending on m_bAcceptBuddy.
        m_bAcceptBuddy = bAccept;
        m_iInviteBuddyIcon = iIcon;
        m_strOrigBuddyName = strUsername;
        strUsername = HelperFunctions.RemapFromCyrillic(strUsername);
        strUsername = strUsername + "@"; 
        m_Session.BuddySet(strUsername, BUDDY_SET_ADD);
    }

    public void SendBuddyInvitation(string strId)
    {
        try
        {
            // Sent from BuddySetReturn to the buddy's user id, with the icon stored by the last
            // SetAsBuddy; the receiver passes name and icon to InvitationReceived.
            int iIndex = GetNextHashtableIndex();
            m_EventData[iIndex].Clear();
            m_EventData[iIndex].Add(KEY_PLAYER_NAME, m_strServerPlayerName);
            m_EventData[iIndex].Add(KEY_INVITE_ICON, m_iInviteBuddyIcon);
            m_Session.RaiseEventForActor(EC_INVITE, m_EventData[iIndex], false, strId, 10 * 1000, EVENT_RECEIVERS_NONE,
                LOBBY_CHANNEL);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    public void SendBuddyRemoval(string strId)
    {
        try
        {
            // Called from BuddySetReturn after a removal succeeds; the receiver drops the sender
            // from its local list by name.
            int iIndex = GetNextHashtableIndex();
            m_EventData[iIndex].Clear();
            m_EventData[iIndex].Add(KEY_PLAYER_NAME, m_strServerPlayerName);
            m_Session.RaiseEventForActor(EC_BUDDYREMOVAL, m_EventData[iIndex], false, strId, 10 * 1000, EVENT_RECEIVERS_NONE,
                LOBBY_CHANNEL);
       
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    public void AcceptBuddy(string strId)
    {
        try
        {
            // Includes the local user id taken from the login data event (50), so the inviter can
            // add this player through AddBuddyLocal.
            int iIndex = GetNextHashtableIndex();
            m_EventData[iIndex].Clear();
            m_EventData[iIndex].Add(KEY_PLAYER_NAME, m_strServerPlayerName);
            m_EventData[iIndex].Add(KEY_USER_ID, m_strUserId);
            m_Session.RaiseEventForActor(EC_ACCEPT, m_EventData[iIndex], false, strId, 10 * 1000, EVENT_RECEIVERS_NONE,
                LOBBY_CHANNEL);

        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    public void UploadPlayerData(sbyte[] Data)
    {
        try
        {
            // Stores the profile bytes and server name as actor properties under string keys.
            // GetPropertiesReturn reads the same two keys when a buddy's data is requested.
            int iIndex = GetNextHashtableIndex();
            m_EventData[iIndex].Clear();
            m_EventData[iIndex].Add("profile_data", Data);
            m_EventData[iIndex].Add("player_name", m_strServerPlayerName);
            m_Session.SetActorProperties(m_EventData[iIndex], false);


        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }


    }

    public void RequestBuddyData(string strUserId)
    {
        // Asks for another user's actor properties; the answer comes to GetPropertiesReturn.
        m_Session.GetActorProperties(strUserId, "");
    }

    public void RemoveBuddy(string strName, string strUserId)
    {
        // Keeps the display name, then removes the buddy by user id. BuddySetReturn sees type
        // BUDDY_SET_REMOVE, removes the buddy locally and notifies the other player.
        m_strOrigBuddyName = strName;
        m_Session.BuddySet(strUserId, BUDDY_SET_REMOVE);
    }

    public void InviteToDuel(string strUserId)
    {
        try
        {
            // Duel messages pass 1 in the argument where buddy messages pass 10 * 1000. The
            // receiver passes the sender's name to DuelInviteReceived.
            int iIndex = GetNextHashtableIndex();
            m_EventData[iIndex].Clear();
            m_EventData[iIndex].Add(KEY_PLAYER_NAME, m_strServerPlayerName);
            m_Session.RaiseEventForActor(EC_DUELINVITATION, m_EventData[iIndex], false, strUserId, 1, EVENT_RECEIVERS_NONE,
                LOBBY_CHANNEL);

        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    public void AcceptDuel(string strUserId)
    {
        try
        {
            // Sends an empty EC_DUELACCEPT; the inviter reacts by calling StartDuel and creating
            // the invite game.
            int iIndex = GetNextHashtableIndex();
            m_EventData[iIndex].Clear();
            m_Session.RaiseEventForActor(EC_DUELACCEPT, m_EventData[iIndex], false, strUserId, 1, EVENT_RECEIVERS_NONE,
                LOBBY_CHANNEL);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    public void CancelDuelInvite(string strUserId)
    {
        try
        {
            // The receiver passes the sender's name to DuelCancelled.
            int iIndex = GetNextHashtableIndex();
            m_EventData[iIndex].Clear();
            m_EventData[iIndex].Add(KEY_PLAYER_NAME, m_strServerPlayerName);
            m_Session.RaiseEventForActor(EC_DUELCANCEL, m_EventData[iIndex], false, strUserId, 1, EVENT_RECEIVERS_NONE,
                LOBBY_CHANNEL);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    public void SendBuddyMsg(string strUserId, int iPic)
    {
        try
        {
            // Same payload as SendPictureMessage, but sent to one user through the session and
            // received as EC_BUDDYMSG.
            int iIndex = GetNextHashtableIndex();
            m_EventData[iIndex].Clear();
            m_EventData[iIndex].Add(KEY_PICTURE, iPic);
            m_EventData[iIndex].Add(KEY_PLAYER_NAME, m_strServerPlayerName);
            m_Session.RaiseEventForActor(EC_BUDDYMSG, m_EventData[iIndex], false, strUserId, 1, EVENT_RECEIVERS_NONE,
                LOBBY_CHANNEL);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    public void CheckBuddyOnlineStatus(string strUserId)
    {
        // Requests the buddy list from the session; BuddyGetListReturn reports each name in it as
        // online.
        m_Session.ListBuddies("o=1", null, 0, 0, "un");
    }

    public void GetChallengeData(int iLangFlag)
    {
        try
        {
            // The slot is replaced with the table built by ServerAssistant, which becomes the
            // slot's table from then on and is cleared when the ring returns to this index. The
            // answer arrives under XC_REQUEST_CHALLENGE.
            int iIndex = GetNextHashtableIndex();
            m_EventData[iIndex].Clear();
            m_EventData[iIndex] = ServerAssistant.DownloadChallengeData(iLangFlag);
            m_Session.CustomOperation(XC_REQUEST_CHALLENGE, m_EventData[iIndex]);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }

    }

    public void UploadChallengeScore(int iScore, int playerIcon, string playerName, string ChallengeName, int age, string gender, string country, string player_color)
    {
        try
        {
            // Bypasses the slot ring; ServerAssistant builds the table, and completion is reported
            // through ScoreUploadSuccessful.
            Hashtable dataReference = ServerAssistant.UploadChallengeScore(iScore, playerIcon, playerName, ChallengeName, age, gender, country, player_color);
            m_Session.CustomOperation(XC_UPLOAD_SCORE, dataReference);

        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    public void IsOnlineChallengeResultAvailable(string strChallengeResultIdent)
    {
        // Also bypasses the ring; the answer reaches SetOnlineChallengeResultAvailable as a bool
        // through CustomOpReturn.
        Hashtable resultData = new Hashtable();
        resultData = ServerAssistant.CustomResultAvailableCheck(strChallengeResultIdent);
        m_Session.CustomOperation(XC_CHECK_RESULT_AVAILABLE, resultData);
    }

    public void DownloadResults(string strChallengeName, int result)
    {
        try
        {
            
            // As in GetChallengeData, the slot takes the table ServerAssistant returns. The parsed
            // result goes to ChallengeResultReceived unless it is null.
            int iIndex = GetNextHashtableIndex();
            m_EventData[iIndex].Clear();
            m_EventData[iIndex] = ServerAssistant.GetChallengeResult(strChallengeName, result);
            m_Session.CustomOperation(XC_DOWNLOAD_RESULT, m_EventData[iIndex]);

        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    // callback handling

    public void EventAction(sbyte eventCode, Hashtable neutronEvent)
    {
        // Handles built-in server codes 0 to 71 and the EC_ codes raised by this class. Any
        // exception, such as a value of another type in a cast, is logged as an error and skips
        // the rest of that case.
        Debug.Log("NEUTRON event action incoming: " + eventCode);
        try
        {
            switch (eventCode)
            {
                // The opponent is added from m_strDuellingPlayer and sent local stats with a reply
                // requested.
                case 0:
                    //joined the duel game
                    m_iNumPlayers = m_ActiveGame.PlayerGetCount();
                    OnlineSessionProfile duelProfile = new OnlineSessionProfile(m_OnlineSession.m_strDuellingPlayer);
                    m_OnlineSession.PlayerJoin(duelProfile, true);
                    SendLocalPlayerStats(m_OnlineSession.m_strDuellingPlayer, true);
                    m_OnlineSession.m_bGetDuelTrophy = true;
                    break;
                case 2:
                    //leave occured
                    int iActorNr = (int)neutronEvent["ActorNr"];
                    if (m_ActiveGame == null)
                    {
                        Debug.LogError("NEUTRON: Game is not running anymore");
                        return;
                    }
                    // The count is read after the leave. While players are awaited or the session
                    // is finishing, the sync check may now pass at the lower threshold.
                    m_iNumPlayers = m_ActiveGame.PlayerGetCount();
                    string strLeftPlayer = m_ActiveGame.PlayerGetUserName(iActorNr);
                    strLeftPlayer = HelperFunctions.MapToCyrillic(strLeftPlayer);
                    m_OnlineSession.PlayerLeft(strLeftPlayer, false);
                    if (m_OnlineSession.m_bWaitingForPlayers || m_bSessionFinish)
                        CheckSynchComplete();
                    break;
                case 3:
                    //properties changed
                    break;
                case 4:
                    // game starting event received
                    m_bGameStarted = true;
                    break;
                case 5:
                    //join occured
                    if (m_ActiveGame == null)
                    {
                        Debug.LogError("NEUTRON: Join occured with no active game");
                        return;
                    }
                    // Usernames arrive in server form. MapToCyrillic gives the display name for
                    // the profile, while the server form addresses the newcomer with stats and the
                    // current lobby time.
                    string strServerName = (string)neutronEvent["Username"];
                    string strRealName = HelperFunctions.MapToCyrillic(strServerName);
                    Debug.Log("server player " + strServerName + ", real name " + strRealName);
                    m_iNumPlayers = m_ActiveGame.PlayerGetCount();
                    OnlineSessionProfile joinProfile = new OnlineSessionProfile(strRealName);
                    m_OnlineSession.PlayerJoin(joinProfile, true);
                    SendLocalPlayerStats(strServerName, true);
                    SendLobbyTimer(strServerName, m_OnlineSession.GetTimer());
                    break;
                case 13:
                    break;
                case 50:
                    //login data received
                    m_iNumPlayersOnline = (int)neutronEvent["NumOnline"];
                    m_strUserId = (string)neutronEvent["UserID"];
                    if (m_strLanguageTag == "RUS")
                    {
                        m_strRemappedName = (string)neutronEvent["Username"];
                        if (m_iNumberCount != 0)
                        {
                            m_strServerPlayerName += m_iNumberCount.ToString();
                            m_iNumberCount = 0;
                        }
                        Debug.Log("m_strServerPlayerName after register: " + m_strServerPlayerName);
                        Debug.Log("remapped name after register: " + m_strRemappedName);
                    }
                    else
                    {
                        m_strServerPlayerName = (string)neutronEvent["Username"];
                    }
                    m_OnlineSession.StoreLoginData(m_strServerPlayerName);
                    break;
                case 51:
                    //game invitation received
                    string strAsid = (string)neutronEvent["ASID"];
                    // Activates the invited game by its ASID; the player count is zeroed until a
                    // later event refreshes it.
                    m_Session.GameActivate(strAsid);
                    string strInviter = (string)neutronEvent["Username"];
                    strInviter = HelperFunctions.MapToCyrillic(strInviter);
                    m_iNumPlayers = 0;
                    OnlineSessionProfile inviterProfile = new OnlineSessionProfile(strInviter);
                    m_OnlineSession.PlayerJoin(inviterProfile, true);
                    m_OnlineSession.m_bGetDuelTrophy = true;
                    break;
                case 71:
                    //register response
                    sbyte sStatus = (sbyte)neutronEvent["Status"];
                    if (sStatus == 2 || sStatus == 3)
                        Debug.LogError("Unexpected call: registerresponse");
                    else if (sStatus == 5)
                        Debug.LogError("NEUTRON: error during register/login");
                    break;
                case EC_SCORE:
                    m_OnlineSession.UpdateScore((string)neutronEvent[KEY_PLAYER_NAME], (int)neutronEvent[KEY_SCORE], (int)neutronEvent[KEY_GAME_NUM], false);
                    break;
                case EC_PICTURE:
                    int iPicture = (int)neutronEvent[KEY_PICTURE];
                    string name = (string)neutronEvent[KEY_PLAYER_NAME];
                    m_OnlineSession.MessageReceived(name, iPicture);
                    break;
                case EC_PLAYERDATA:
                    //received player stats
                    int iSendBack = (int)neutronEvent[KEY_PLAYER_LOOPED];
                    string strDataPlayer = (string)neutronEvent[KEY_PLAYER_NAME];
                    OnlineSessionProfile profile = new OnlineSessionProfile(strDataPlayer);
                    string strValue = (string)neutronEvent[KEY_PLAYER_COLOR];
                    if (strValue != "")
                    {
                        // The colour index is zero-based in the payload: "2" becomes 3 and the tag
                        // "player_colour_03", which is then localized.
                        int iColor = System.Convert.ToInt32(strValue) + 1;
                        string strColorTag = "player_colour_0" + iColor.ToString();
                        profile.m_Color = HelperFunctions.GetLocalization().GetLocalized(strColorTag);
                    }
                    strValue = (string)neutronEvent[KEY_PLAYER_COUNTRY];
                    // An empty country is left unset, while gender is localized even when empty.
                    if (strValue != "")
                    {
                        profile.m_Country = HelperFunctions.GetLocalization().GetLocalized(strValue);
                    }
                    strValue = (string)neutronEvent[KEY_PLAYER_GENDER];
                    profile.m_Gender = HelperFunctions.GetLocalization().GetLocalized(strValue);
                    profile.m_PlayerRankIconIndex = (int)neutronEvent[KEY_PLAYER_RANK];
                    // The rank index is also used to look up the localized rank name.
                    profile.m_PlayerRankName = m_OnlineSession.m_ProfileHandler.GetPlayerRankName(profile.m_PlayerRankIconIndex);
                    profile.m_Age = (string)neutronEvent[KEY_PLAYER_AGE];
                    profile.m_Birthdate = (string)neutronEvent[KEY_PLAYER_BIRTHDATE];
                    profile.m_City = (string)neutronEvent[KEY_PLAYER_CITY];
                    profile.m_Food = (string)neutronEvent[KEY_PLAYER_FOOD];
                    profile.m_Hobby = (string)neutronEvent[KEY_PLAYER_HOBBY];
                    profile.m_BrainCapacity = (string)neutronEvent[KEY_PLAYER_CAPACITY];
                    profile.m_TrophyCount = (string)neutronEvent[KEY_PLAYER_TROPHIES];
                    profile.m_Privacy = (int)neutronEvent[KEY_PLAYER_PRIVACY];
                    profile.m_PlayerIconIndex = (int)neutronEvent[KEY_PLAYER_ICON];
                    Debug.Log("NEUTRON: player data received from " + strDataPlayer + ", send back = " + iSendBack);
                    // With looped 1, the profile is added, the lobby timer is set to 15 when this
                    // makes two players, and local stats go back with looped 0, which ends the
                    // exchange. With looped 0, the profile is only added.
                    if (iSendBack == 1)
                    {
                        m_OnlineSession.PlayerJoin(profile, true);
                        if (m_ActiveGame != null)
                        {
                            m_iNumPlayers = m_ActiveGame.PlayerGetCount();
                            if (m_iNumPlayers == 2)
                                m_OnlineSession.UpdateTimer(15, false, true);
                        }
                        SendLocalPlayerStats(strDataPlayer, false);
                    }
                    else
                    {
                        m_OnlineSession.PlayerJoin(profile, false);
                    }
                    break;
                case EC_GAMEINFO:
                    string strIdent = (string)neutronEvent[KEY_GAME_IDENT];
                    string strCat = (string)neutronEvent[KEY_VOUCHER_CATEGORY];
                    int iGameNum = (int)neutronEvent[KEY_GAME_NUM];
                    m_OnlineSession.SetGameInfo(iGameNum, strIdent, strCat);
                    break;
                case EC_TIMERLOBBY:
                    int iLobbySeconds = (int)neutronEvent[KEY_SECONDS];
                    m_OnlineSession.UpdateTimer(iLobbySeconds, false, true);
                    break;
                case EC_TIMERSTART:
                    int iStartSeconds = (int)neutronEvent[KEY_SECONDS];
                    m_iGameSynch = (int)neutronEvent[KEY_GAME_NUM];
                    // Round 0 starts the match with the sender's seconds. A later round starts
                    // locally only if this player is not still waiting for its own sync.
                    if (m_iGameSynch == 0)
                        m_OnlineSession.GameStarted(iStartSeconds);
                    else if (!m_bWaitForSynch)
                        m_OnlineSession.NextGame(m_iGameSynch, iStartSeconds);
                    break;
                case EC_GAMEEND:
                    // Reports are ignored unless this player is waiting for sync in a started
                    // game. A report naming a round other than m_iGameSynch ends the online
                    // session.
                    if (!m_bWaitForSynch || !m_bGameStarted)
                        return;
                    int iFinishedGame = (int)neutronEvent[KEY_GAME_NUM];
                    if (m_iGameSynch == iFinishedGame)
                    {
                        m_GamesSynched[m_iGameSynch]++;
                        CheckSynchComplete();
                    }
                    else
                    {
                        Debug.LogError("FATAL ERROR: game synch invalid, aborting session");
                        m_OnlineSession.LeaveOnlineSession(true);
                    }
                    break;
                case EC_HOSTQUIT:
                    //host has left, local player takes over
                    m_OnlineSession.SetAsNewHost();
                    m_bHost = true;
                    if (m_OnlineSession.m_bWaitingForPlayers || m_bSessionFinish)
                        CheckSynchComplete();
                    break;
                case EC_INVITE:
                    //received buddy invitation
                    string strPlayerName = (string)neutronEvent[KEY_PLAYER_NAME];
                    int iIcon = (int)neutronEvent[KEY_INVITE_ICON];
                    m_OnlineSession.InvitationReceived(strPlayerName, iIcon);
                    break;
                case EC_BUDDYMSG:
                    //received buddy message
                    int iPic = (int)neutronEvent[KEY_PICTURE];
                    string strName = (string)neutronEvent[KEY_PLAYER_NAME];
                    m_OnlineSession.BuddyMsgReceived(strName, iPic);
                    break;
                case EC_ACCEPT:
                    //received buddy accept
                    string strBuddyName = (string)neutronEvent[KEY_PLAYER_NAME];
                    string strUserID = (string)neutronEvent[KEY_USER_ID];
                    m_OnlineSession.AddBuddyLocal(strBuddyName, strUserID);
                    m_OnlineSession.CheckInviteBubble();
                    break;
                case EC_BUDDYREMOVAL:
                    //received buddy removal
                    string strBuddy = (string)neutronEvent[KEY_PLAYER_NAME];
                    m_OnlineSession.RemoveBuddyLocal(strBuddy);
                    break;
                case EC_DUELINVITATION:
                    //received duel invitation
                    string strInvPlayerName = (string)neutronEvent[KEY_PLAYER_NAME];
                    m_OnlineSession.DuelInviteReceived(strInvPlayerName);
                    break;
                case EC_DUELACCEPT:
                    //received duel acceptance
                    m_OnlineSession.StartDuel();
                    CreateJoinDuelGame(m_OnlineSession.m_strDuellingPlayer);
                    break;
                case EC_DUELCANCEL:
                    //received duel cancellation
                    string strDuelist = (string)neutronEvent[KEY_PLAYER_NAME];
                    m_OnlineSession.DuelCancelled(strDuelist);
                    break;
                default:
                    // Codes 3 and 13 are accepted silently; any other unlisted code is logged as
                    // an error.
                    Debug.LogError("NEUTRON: event not handled!");
                    break;
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    public void NetworkStatusReturn(int returnCode, int retryCount)
    {
        // Any nonzero code clears the login and the game. An online match is left and an online
        // challenge is abandoned, and both paths fire the same connection-lost event.
        if (returnCode != 0)
        {
            m_bLogin = false;
            m_ActiveGame = null;
            if (m_OnlineSession.GetOnlineStatus() == BG_ONLINE.ONLINE_SESSION)
            {
                m_OnlineSession.LeaveOnlineSession(true);
                m_OnlineSession.m_ControlCenter.m_EventMgr.TriggerEvent("Chars_ConnectionLost");
                Debug.Log("Connection Lost while playing online match");
            }
            if (m_OnlineSession.m_ControlCenter.GetState() == WS_STATE.WS_ONLINE_CHALLENGE)
            {
                m_OnlineSession.m_ControlCenter.m_EventMgr.TriggerEvent("Chars_ConnectionLost");
                m_OnlineSession.m_ControlCenter.LeaveGame(false);
                Debug.Log("Connection Lost while playing online challenge");
            }
        }
    }

    /// <summary>
    /// login result callback, returning success or fail
    /// </summary>
    /// <param name="returnCode">level 2 return code</param>
    /// <param name="status">status session status (successful, user is already logged in, connection error, ...)</param>
    public void LoginReturn(int returnCode, sbyte status)
    {
        Debug.Log("NEUTRON: login return with code " + returnCode + " status = " + status);
        // 0 completes the login. 102 registers with a growing suffix: "Name1" first, then "Name2"
        // on a second 102. 101, 103, 117 and 119 register the plain name once, and quit the
        // connection if they arrive while registering. 202 quits the connection; other codes are
        // only logged.
        if (returnCode == 0)
        {
            Debug.Log("NEUTRON: Login Successful");
            m_bLogin = true;
            m_OnlineSession.LoginCompleted();
        }
        else if (returnCode == 102)
        {
            //user is already logged in
            m_iNumberCount++;
            RegisterPlayer(m_iNumberCount);
        }
        else if (returnCode == 101 || returnCode == 119 || 
            returnCode == 103 || returnCode == 117)
        {
            if (m_bRegister)
            {
                Debug.LogError("NEUTRON: could not register player name " + m_strLocalPlayerName);
                m_OnlineSession.QuitConnection();
            }
            else
            {
                RegisterPlayer(0);
            }
        }
        else if (returnCode == 202)
        {
            //connection error
            m_OnlineSession.QuitConnection();
        }
        else
        {
            Debug.Log("NEUTRON: login failed with return code " + returnCode);
        }
    }

    public void GameCreateReturn(int returnCode, sbyte status, short waitTime, string[] userErrorList)
    {
        if (returnCode == 0)
        {
            // The only place the game object is taken from the session. GameJoined receives the
            // local server name and a count that includes the local player.
            m_ActiveGame = m_Session.ActiveGame;
            if (m_ActiveGame == null)
            {
                Debug.LogError("NEUTRON: active game is null");
                return;
            }

            m_iNumPlayers = m_ActiveGame.PlayerGetCount();

            m_OnlineSession.GameJoined(m_strServerPlayerName, m_iNumPlayers);
        }
        else
        {
            Debug.LogError("NEUTRON: game create or join failed");
        }
    }

    public void StartEndReturn(int returnCode)
    {
        // Only the host reacts, starting its match with 0 as the start seconds; other players
        // learn of the start from event 4.
        if (returnCode == 0 && IsHost())
        {
            m_OnlineSession.GameStarted(0f);
            m_bGameStarted = true;
        }
    }

    public void DeactivateQuitReturn(int returnCode)
    {
        // The game reference is dropped only if the game had started; otherwise m_ActiveGame keeps
        // its value.
        if (m_bGameStarted)
        {
            m_ActiveGame = null;
            m_bGameStarted = false;

        }
    }

    public void SendGameDataReturn(int returnCode)
    {
    }
    
    public void DebugReturn(string debug)
    {
    }

    public void LogoutReturn(int returnCode)
    {
        // Drops the game reference and the login flag whatever the return code.
        m_ActiveGame = null;
        m_bLogin = false;
    }

    public void CustomOpReturn(int returnCode, sbyte customOpCode, Hashtable customOpResult)
    {
        try
        {
            // Dispatches on the request's operation code, and ServerAssistant parses each result
            // table. Codes without a case are ignored, and parse exceptions are only logged.
            switch (customOpCode)
            {
                case XC_CHALLENGE_AVAILABLE:
                    {
                        string strChallengeAvailable = ServerAssistant.IsChallengeAvailable(customOpResult);
                        m_OnlineSession.SetOnlineChallengeAvailable(strChallengeAvailable);
                        break;
                    }

                case XC_GET_VERSION:
                    {
                        string Serverversion = ServerAssistant.GetVersionNumber(customOpResult);
                        m_OnlineSession.ServerVersionNumReceived(Serverversion);
                        break;
                    }

                case XC_CHECK_RESULT_AVAILABLE:
                    {
                        bool bResultset = false;
                        bResultset = ServerAssistant.IsOnlineChallengeResultAvailable(customOpResult);
                        m_OnlineSession.SetOnlineChallengeResultAvailable(bResultset);
                        break;
                    }

                case XC_REQUEST_CHALLENGE:
                    {
                        ChallengeData challengeData = ServerAssistant.GetChallengeData(customOpResult);
                        m_OnlineSession.ChallengeDataReceived(challengeData);
                        break;
                    }

                case XC_UPLOAD_SCORE:
                    {
                        m_OnlineSession.ScoreUploadSuccessful();
                        break;
                    }

                case XC_DOWNLOAD_RESULT:
                    {
                        DataContainerOnlineChallenge result = ServerAssistant.GetChallengeResults(customOpResult);

                        // A null result is logged and not passed on.
                        if (result == null)
                        {
                            Debug.Log("Result Data is null");
                            return;
                        }

                        m_OnlineSession.ChallengeResultReceived(result);
                        break;
                    }
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    public void BuddySetReturn(int returnCode, string buddyName, sbyte buddyStatus, string buddyUserId, string buddyLobby,
                                sbyte type, string[] userErrorList)
    {
        if (returnCode == 0)
        {
            
            // The stored display name is replaced by the server's reported name mapped back with
            // MapToCyrillic.
            m_strOrigBuddyName = HelperFunctions.MapToCyrillic(buddyName);
            Debug.Log("NEUTRON: buddy op servername: " + buddyName);
            Debug.Log("NEUTRON: buddy op original name: " + m_strOrigBuddyName);
         
            // Removal path: drops the buddy locally, then tells the other player by user id.
            if (type == BUDDY_SET_REMOVE)
            {
                m_OnlineSession.RemoveBuddyLocal(m_strOrigBuddyName);
                SendBuddyRemoval(buddyUserId);
            }
            else
            {
                // Both tag spellings receive the name, so texts using either form show it.
                m_OnlineSession.m_ControlCenter.SetTextTagValue("<invitation_playername>", m_strOrigBuddyName);
                m_OnlineSession.m_ControlCenter.SetTextTagValue("[invitation_playername]", m_strOrigBuddyName);

                // Accept mode adds the buddy at once and confirms with EC_ACCEPT, then clears the
                // flag. Otherwise an invitation is sent and the success event and sound play.
                if(m_bAcceptBuddy)
                {
                    m_OnlineSession.AddBuddyLocal(m_strOrigBuddyName, buddyUserId);
                    AcceptBuddy(buddyUserId);
                    m_bAcceptBuddy = false;
                }
                else
                {
                    SendBuddyInvitation(buddyUserId);
                    m_OnlineSession.m_ControlCenter.m_EventMgr.TriggerEvent("Chars_Invite_Success");
                    SoundManager.Play("bg_sfx_10_ui_gamestart");
                }

            }

        }
        else
        {
            // Any nonzero code, for an add or a removal alike, fires the invite failure event.
            m_OnlineSession.m_ControlCenter.m_EventMgr.TriggerEvent("Chars_Invite_Fail");
            SoundManager.Play("bg_sfx_04_ui_success");
        }

    }

    public void SetActorInfoReturn(int returnCode)
    {
        Debug.Log("Callback not implemented");
    }

    public void BuddyGetListReturn(int returnCode, sbyte type, sbyte count, sbyte countOnline, string[] buddyInfos)
    {
        if (returnCode == 0)
        {
            char[] buddystatus = { ' ' };
            // Only the first count entries are read. In each entry, the text before the first
            // space is taken as the server name, mapped to display form and reported as online:
            // "Name 1" gives "Name".
            for (int i = 0; i < count; ++i)
            {
                String[] status = buddyInfos[i].Split(buddystatus);
                string name = HelperFunctions.MapToCyrillic(status[0]);
                m_OnlineSession.BuddyInfoAvailable(name, true);
            }
        }
    }

    public void SetPropertiesReturn(int returnCode)
    {
        Debug.Log("NEUTRON: properties set for this player");
    }

    public void GetPropertiesReturn(int returnCode, Hashtable properties, sbyte channel, int ownerNr, string userID, int revision)
    {
        
        // Reads the keys written by UploadPlayerData. A missing key yields null, which is passed
        // on unchanged.
        string strPlayerName = (string)properties["player_name"];
        sbyte[] profileData = (sbyte[])properties["profile_data"];
        m_OnlineSession.BuddyDataAvailable(userID, strPlayerName, profileData);
    }

    public void SetScoreReturn(int returnCode, string[] scoreId, int[] errorCodes)
    {
        // From here to the end, each callback only logs that it is not implemented; they complete
        // the INeutronListener members.
        Debug.Log("Callback not implemented");
    }

    public void GetScoresByReturn(int returnCode, string[] scoreResult)
    {
        Debug.Log("Callback not implemented");
    }

    public void RenameUserReturn(int returnCode, sbyte status)
    {
        Debug.Log("Callback not implemented");
    }

    public void SetWebPasswordReturn(int returnCode, string webPass)
    {
        Debug.Log("Callback not implemented");
    }

    public void GamesListReturn(int returnCode, string[] gamesList, int listType)
    {
        Debug.Log("Callback not implemented");
    }

    public void SetScoreReturn(int returnCode, string scoreId)
    {
        // Second SetScoreReturn overload, taking a single score id instead of arrays; it also only
        // logs.
        Debug.Log("Callback not implemented");
    }

    public void GetShadowReturn(int returnCode, sbyte[] shadowData)
    {
        Debug.Log("Callback not implemented");
    }

    public void GameInviteReturn(int returnCode, string[] userErrorList)
    {
        Debug.Log("Callback not implemented");
    }

    public void KickPlayerReturn(int returnCode)
    {
        Debug.Log("Callback not implemented");
    }

    public void SetReservedSpotsReturn(int returnCode, int reservedSpots)
    {
        Debug.Log("Callback not implemented");
    }

    public void ShutdownGameReturn(int returnCode)
    {
        Debug.Log("Callback not implemented");
    }

    public void ListBannedPlayersReturn(int returnCode, string[] bannedPlayers)
    {
        Debug.Log("Callback not implemented");
    }

    public void GetPackagesReturn(int returnCode, string[] packages)
    {
        Debug.Log("Callback not implemented");
    }

    public void BillingInitReturn(int returnCode)
    {
        Debug.Log("Callback not implemented");
    }

    public void BillingProcessPaymentReturn(int returnCode)
    {
        Debug.Log("Callback not implemented");
    }

    public void PingReturn(int returnCode)
    {
        Debug.Log("Callback not implemented");
    }

    public void SkillReturn(int returnCode, int skill)
    {
        Debug.Log("Callback not implemented");
    }

    public void AbortMatchmakingReturn(int returnCode, bool success)
    {
        Debug.Log("Callback not implemented");
    }

    public void GetStatsForUserReturn(int returnCode, string[] stats)
    {
        Debug.Log("Callback not implemented");
    }

    public void RateGameReturn(int returnCode)
    {
        Debug.Log("Callback not implemented");
    }

    public void HasBadwordsReturn(int returnCode, string[] filteredResult, sbyte[] simpleResult)
    {
        Debug.Log("Callback not implemented");
    }

    public void SpectateReturn(int returnCode, string[] playerValues, string spectatorSessionID, ArrayList events)
    {
        Debug.Log("Callback not implemented");
    }

    public void nPeerReturn(sbyte opCode, int returnCode, Hashtable returnValues, short invocID)
    {
        Debug.Log("Callback not implemented");
    }
}
