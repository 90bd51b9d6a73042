using System;
using System.Collections;

namespace DE.Exitgames.Neutron.Client 
{
    public class NeutronGame {
	    [CLSCompliant(false)]
	    public const sbyte STATE_SETUP = 1,
	    STATE_RUNNING = 2,
	    STATE_ENDED = 3;

	    public const int PLAYER_ACTIVE = 1, PLAYER_INACTIVE = 2,
	    PLAYER_LEFT = 3, PLAYER_KICKED = 4;

	    internal const int REPLAY_COUNT = 15;

	    internal const int ACTORS_VALCOUNT = 6;//elems per actor!!
	    internal const String ACTORS_VALUES = "{n}$${un}$${s}$${k}$${ui}$${ul}";

	    public const int PLAYERD_ACTORNR = 0, PLAYERD_USERNAME = 1, PLAYERD_STATUS = 2,
					 PLAYERD_SKILL = 3, PLAYERD_USERID = 4, PLAYERD_USERLOBBY = 5;
		/// <summary>
		/// This is the highest field index, not the field count. The count is ACTORS_VALCOUNT (6).
		/// </summary>
		private const int PLAYERD_MAX = 5;

	    public int MinPlayers;
	    public int MaxPlayers;
		public int PlayerLocalActorNr;//convenience for normal nets with 1 local actor only
		public int ModeratorActorNr;
		public sbyte GamePool = -1;
		public sbyte State = STATE_SETUP;
	    public String Name;
		public int ReservedSpots;//this game
		
		private readonly NeutronSession _session;
		private readonly String _actorSessionId;//for this actor locally

		internal String[][] arrPlayers;

		internal String[] arrPlayerData;

		public String GetASID()
		{
			return _actorSessionId;
		}

		public sbyte GetGamePool()
		{
			return GamePool;
		}

		public Boolean isModerator()
		{
			// ModeratorActorNr is updated by deactivate, quit and kick events, so this result can
			// change during a game.
			return PlayerLocalActorNr == ModeratorActorNr;
		}

	    internal NeutronGame(GpOperation op, NeutronSession session) {
		    _actorSessionId = (String) op.GetRetVal(Neutron.P_ASID);
		    _session = session;
			
		    this.Name = (String) op.GetRetVal(Neutron.P_NAME);
			this.GamePool = (sbyte) op.GetRetVal(Neutron.P_POOL);
			// Status is the only optional value. The other values are unboxed directly, so each
			// must be present with exactly the cast type (sbyte or int) or the constructor throws.
			if(op.GetRetVal(Neutron.P_STATUS)!=null) this.State = (sbyte) op.GetRetVal(Neutron.P_STATUS);

		    this.MaxPlayers = (int) op.GetRetVal(Neutron.P_MAXPLAYERS);
		    this.MinPlayers = (int) op.GetRetVal(Neutron.P_MINPLAYERS);
		    this.PlayerLocalActorNr = (int) op.GetRetVal(Neutron.P_ACTORNR);
			this.ModeratorActorNr = (int)op.GetRetVal(Neutron.P_MODERATOR);
			this.ReservedSpots = (int)op.GetRetVal(Neutron.P_RESERVEDSPOTS);

			//fill the player array
		    String[] arrPacked = (String[]) op.GetRetVal(Neutron.P_ACTORS);
		    // The array has one slot more than MaxPlayers. Indices 0 to MaxPlayers-1 hold the
		    // players in the game, and index MaxPlayers holds only the most recently removed
		    // player (see playerRemove).
		    arrPlayers = new string[MaxPlayers+1][];
			//gabe um eins gr"o"sser als maxplayers, da ein key - wert paar fuer den game manager
			//reserviert werden muss, der intern verwendet wird

			//anzahl = laenge des strings [] / elementsPerPlayer
			for(int i=0; i<(arrPacked.Length / ACTORS_VALCOUNT);i++){
				// This length must stay equal to ACTORS_VALCOUNT, or the copy below fails or
				// leaves fields null.
				arrPlayers[i] = new string[6];
				Array.Copy(arrPacked, i*ACTORS_VALCOUNT, arrPlayers[i], 0, ACTORS_VALCOUNT);
			}

		    // Switches polling to the in-game rate. QuitLocally switches it back to the menu rate.
		    Neutron.millisecondsToWait = Neutron.pollingInGame;
	    }

		/**
	     * Returns the playername for the actorNR which is the argument to the
	     * method
	     * 
	     * @param actorNR
	     * @return
	     */

	    public virtual String PlayerGetUserName(int actorNR) {
		    return PlayerGetDataByActorNR(actorNR, PLAYERD_USERNAME);
	    }

	    /**
	     * Returns the status for the actorNR which is the argument to the
	     * method
	     * 
	     * @param actorNR
	     * @return status of requested player
	     */

	    public virtual int PlayerGetStatus(int actorNR) {
		    String status = PlayerGetDataByActorNR(actorNR, PLAYERD_STATUS);
		    // Returns -1 for an unknown actor. A non-numeric stored status makes Int32.Parse
		    // throw.
		    return status != null ? Int32.Parse(status) : -1;
	    }

	    /**
	     * Returns the skill for the actorNR which is the argument to the
	     * method
	     * 
	     * @param actorNR
	     * @return skill of requested player
	     */

	    public virtual int PlayerGetSkill(int actorNR) {
		    String skill = PlayerGetDataByActorNR(actorNR, PLAYERD_SKILL);
			return skill != null ? Int32.Parse(skill) : -1;
	    }

	    /**
	     * Returns the userID for the actorNR which is the argument to the
	     * method
	     * 
	     * @param actorNR
	     * @return userID of requested player
	     */

	    public virtual String PlayerGetUserId(int actorNR) {
		    return PlayerGetDataByActorNR(actorNR, PLAYERD_USERID);
	    }

		public virtual String PlayerGetUserLobby(int actorNR) {
			return PlayerGetDataByActorNR(actorNR, PLAYERD_USERLOBBY);
		}

	    /**
	     * Returns the actor number for the playerName which is the argument to
	     * the method
	     * 
	     * @param userName
	     * @return actor number of requested player
	     */

	    public virtual int PlayerGetActorNumber(String userName) {
		    int index = playerGetIndexByField(userName, PLAYERD_USERNAME);
		    // Returns -1 if no current player has this name. The last-removed slot is not
		    // searched.
		    return index != -1 ? Int32.Parse(arrPlayers[index][PLAYERD_ACTORNR]) : -1;
	    }

	    /**
	     * same as PlayerGetActorNumber(), but expects an userId as argument
	     * 
	     * @param userId
	     * @return
	     */

	    public virtual int PlayerGetActorNumberByUserId(String userId) {
		    int index = playerGetIndexByField(userId, PLAYERD_USERID);
		    return index != -1 ? Int32.Parse(arrPlayers[index][PLAYERD_ACTORNR]) : -1;
	    }

	    /**
	     * Returns the number of players in the game with the status
	     * PLAYER_ACTIVE or PLAYER_INACTIVE
	     * 
	     * @return number of players
	     */

	    public virtual int PlayerGetCount() {
		    int num = 0;

		    String compare1 = Convert.ToString(PLAYER_ACTIVE);
		    String compare2 = Convert.ToString(PLAYER_INACTIVE);

		    // The last-removed slot is excluded, and so are players marked LEFT or KICKED who are
		    // still in place.
		    for (int ii = 0; ii < MaxPlayers; ii++) {
			    arrPlayerData = arrPlayers[ii];
			    if (arrPlayerData != null) {
				    if (compare1.Equals(arrPlayerData[PLAYERD_STATUS])
						    || compare2.Equals(arrPlayerData[PLAYERD_STATUS]))
						    num++;
			    }
		    }
		    return num;
	    }

	    /**
	     * Returns the actor number for the first player in the game, that
	     * has a larger actor number than the number which is given as
	     * first argument to the method; searches again from the start if
	     * there is none
	     * 
	     * @param startActorNumber
	     *            offset which will be exceeded
	     * @return actor number for the first player, if there is one,
	     *         otherwise -1
	     */

	    public virtual int PlayerGetNext(int startActorNumber) {

		    int actorNr = PlayerGetNextWithStatus(startActorNumber, -1);
			// Wraps around. With actors 2, 5 and 7, a start of 7 finds nothing above it and so
			// returns 2.
			if(actorNr == -1)//search again from the start if there are no players above us
				actorNr = PlayerGetNextWithStatus(0, -1);

		    return actorNr;
	    }

	    /**
	     * Returns the actor number for the first active player in the game, that
	     * has a larger actor number than the number which is given as
	     * first argument to the method; searches again from the start if
	     * there is none
	     * 
	     * @param startActorNumber
	     *            offset which will be exceeded
	     * @return actor number for the first active player, if there is one,
	     *         otherwise -1
	     */

	    public virtual int PlayerGetNextActive(int startActorNumber) {

		    int actorNr = PlayerGetNextWithStatus(startActorNumber, PLAYER_ACTIVE);

			//search again from the start if there are no players above us
			if(actorNr == -1)
				actorNr = PlayerGetNextWithStatus(0, PLAYER_ACTIVE);

		    return actorNr;
	    }

	    /**
	     * Returns the actor number for the first active player in the game or -1
	     * if there are no active players in the game
	     * 
	     * @return actor number for the first active player, if there is one,
	     *         otherwise -1
	     */

	    public virtual int PlayerGetFirstActive() {
		    return PlayerGetNextWithStatus(0, PLAYER_ACTIVE);
	    }

	    /**
	     * Returns the smallest actor number of the players in the game that have
	     * the given status (any status if it is -1) and a larger actor number
	     * than the number which is given as first argument to the method
	     * 
	     * @param startActorNumber
	     *            offset which will be exceeded
	     * @param playerStatus
	     *            the status searched for, -1 for any
	     * @return actor number for the next player, if there is one, otherwise -1
	     */

	    public virtual int PlayerGetNextWithStatus(int startActorNumber, int playerStatus) {

		    // 999 is the "not found" sentinel, so an actor number of 999 or more is never
		    // returned. For example, with actors 2, 5 and 7, a start of 5 gives 7, and a start of
		    // 7 gives -1.
		    int actorNr = 999;
		    int i;//actualNr;
		    String compare = playerStatus == -1 ? null : Convert.ToString(playerStatus);

		    for (int ii = 0; ii < MaxPlayers; ii++) {
				if((arrPlayerData = arrPlayers[ii]) != null) {
				    // Status is compared as text, so stored statuses must be written with
				    // Convert.ToString of the int, as playerSetStatus and EV_JOIN do.
				    if (compare == null || arrPlayerData[PLAYERD_STATUS].Equals(compare)) {
					    i = Int32.Parse(arrPlayerData[PLAYERD_ACTORNR]);
					    if (i > startActorNumber && i < actorNr)
						    actorNr = i;
				    }
			    }
		    }

		    return actorNr != 999 ? actorNr : -1;
	    }

	    /**
	     * Returns the actor number of the local player
	     * 
	     * @return actor number of local player
	     */

	    public virtual int PlayerGetLocal() {
			return PlayerLocalActorNr;//just call it
	    }

		public virtual void PrintPlayerArrays()
		{
			Console.Out.WriteLine("\nPlayers Array");
			for (int i = 0; i <= MaxPlayers; i++)
			{
				arrPlayerData = arrPlayers[i];
				if (arrPlayerData == null)
				{
					Console.Out.WriteLine("index " + i + " is null.\n");
					continue;
				}
				Console.Out.WriteLine("index " + i);
				// The slot at MaxPlayers is the one playerRemove fills.
				if (i == MaxPlayers)
					Console.Out.WriteLine("(LAST QUIT PLAYER)");

				Console.Out.WriteLine("actor " + arrPlayerData[0]);
				Console.Out.WriteLine("Name " + arrPlayerData[1]);
				Console.Out.WriteLine("id " + arrPlayerData[4]);
				Console.Out.WriteLine("status " + arrPlayerData[2]);
				Console.Out.WriteLine("skill " + arrPlayerData[3]);

				Console.Out.WriteLine("\n");
			}
		}

	    public String PlayerGetDataByActorNR(int actorNR, int searchedDataField) {
		    // Indices outside the PLAYERD_* range return null instead of throwing.
		    if (searchedDataField > PLAYERD_USERLOBBY || searchedDataField < 0)
			    return null;

		    String compareNR = Convert.ToString(actorNR);
		    // This scans the whole array, including the last-removed slot. A player removed during
		    // setup can therefore still be looked up here, but not through playerGetIndexByField.
		    for (int i = 0; i < arrPlayers.Length; i++) {
			    arrPlayerData = arrPlayers[i];
			    if (arrPlayerData != null && compareNR.Equals(arrPlayerData[PLAYERD_ACTORNR]))
				    return arrPlayerData[searchedDataField];
		    }

		    return null;
	    }

	    /**
	     * Returns the index of the player with the given datafield (given with
	     * search field and number encoded value, to look up in player array for
	     * the equals string) at the number position of its' value as String of
	     * the searched datafield in the player array; -1 if there is no player
	     * with the given value
	     * 
	     * @param equalsString
	     * @param searchedDataField
	     * @return
	     */

	    internal int playerGetIndexByField(String equalsString,
			    int searchedDataField) {

		    // Only indices below MaxPlayers are searched, so the last-removed slot is never
		    // matched. Each lookup also overwrites the shared arrPlayerData field.
		    for (int ii = 0; ii < MaxPlayers; ii++) {
			    arrPlayerData = arrPlayers[ii];
			    if (arrPlayerData != null && equalsString
					    .Equals(arrPlayerData[searchedDataField]))
				    return ii;
		    }
		    return -1;
	    }

	    internal virtual void  playerAdd(String[] playerData) {

		    int freeIndex;
		    //add it at the first free index
		    for(freeIndex = 0; arrPlayers[freeIndex]!=null && freeIndex < arrPlayers.Length ;freeIndex++);

		    arrPlayers[freeIndex] = new String[ACTORS_VALCOUNT];
		    Array.Copy(playerData, 0, arrPlayers[freeIndex], 0, ACTORS_VALCOUNT);

		    Console.Out.WriteLine("playerAdd done");
	    }

	    internal virtual void playerRemove(ref int actorNr) {
		    int index = playerGetIndexByField(Convert.ToString(actorNr), PLAYERD_ACTORNR);
		    if(index != -1){
			    //we will put this quitter to the end of the array.
			    //this way we can refer to the last player in the players list!!
			    arrPlayers[MaxPlayers] = arrPlayers[index];
			    arrPlayers[index] = null;
		    }
	    }

	    internal void playerSetStatus(ref int actorNr, int status) {
		    int index = playerGetIndexByField(Convert.ToString(actorNr), PLAYERD_ACTORNR);
		    if (index != -1) {
			    // An unknown actor is ignored. A player already moved to the last-removed slot is
			    // not updated either.
			    arrPlayers[index][PLAYERD_STATUS] = Convert.ToString(status);
		    }
	    }

	    internal virtual void eventAction(int eventCode, Hashtable event_Renamed) {
			int actorNr=0;
			// If the event carries no actor number, 0 is used.
			if(event_Renamed.ContainsKey((Object)Neutron.EV_KEY_ACTORNR))
					actorNr = (int)event_Renamed[Neutron.EV_KEY_ACTORNR];
		    String status;
		    switch (eventCode) {
		    	case Neutron.EV_JOIN : 	//status of the joined player add to array

			//store values in array-attribute players
			    status = (String) event_Renamed[Neutron.EV_KEY_STATUS];
			    // A join without a status counts as active.
			    if (status == null)
				    status = Convert.ToString(PLAYER_ACTIVE);

			   this.playerAdd(new String[] { Convert.ToString(actorNr),
									(String) event_Renamed[Neutron.EV_KEY_USERNAME],
									status,
									event_Renamed[Neutron.EV_KEY_SKILL].ToString(),
									(String) event_Renamed[Neutron.EV_KEY_USERID], 
									(String) event_Renamed[Neutron.EV_KEY_USERLOBBY]});
	
			break;
		    case Neutron.EV_START :

			this.State = STATE_RUNNING;

			break;

		    case Neutron.EV_END :

			this.State = STATE_ENDED;

			break;

		    case (Neutron.EV_ACTIVATE) :	//player has joined the game room

			playerSetStatus(ref actorNr, PLAYER_ACTIVE);

			break;

		    case (Neutron.EV_DEACTIVATE) : 	//player left the game

				playerSetStatus(ref actorNr, PLAYER_INACTIVE);
				if(event_Renamed.ContainsKey(Neutron.EV_KEY_MODERATOR))
						this.ModeratorActorNr = (int)event_Renamed[Neutron.EV_KEY_MODERATOR];
			    break;

			case (Neutron.EV_QUIT) :	//player quit and wont play again ATM

				// The status is set before removal because the lookup only sees the active slots.
				// The record moved to the last-removed slot therefore already carries PLAYER_LEFT.
				// Once the game is running the record stays in place, so its actor number still
				// resolves and PlayerGetCount no longer counts it.
				playerSetStatus(ref actorNr, PLAYER_LEFT);
				
				if(this.State == STATE_SETUP)
					this.playerRemove(ref actorNr);

				if(event_Renamed.ContainsKey(Neutron.EV_KEY_MODERATOR))
						this.ModeratorActorNr = (int)event_Renamed[Neutron.EV_KEY_MODERATOR];
				break;

			case (Neutron.EV_KICKED) :	//player was kicked and wont play again ATM

				playerSetStatus(ref actorNr, PLAYER_KICKED);

				// During setup the slot is freed, so the same user can be added again by a later
				// join.
				if(this.State == STATE_SETUP)
					this.playerRemove(ref actorNr);
					//so if you kick yourself and then login again , your name is available again

				if(event_Renamed.ContainsKey(Neutron.EV_KEY_MODERATOR))
						this.ModeratorActorNr = (int)event_Renamed[Neutron.EV_KEY_MODERATOR];
				break;

		    case (Neutron.EV_PROPERTIES_CHANGE):
				//points changed by one player
			break;

		    case (Neutron.EV_POLL) :
				int iVal;
				// A negative value leaves the current setting unchanged. Each of the three keys
				// must be present as a boxed int, or the unboxing throws.
				if((iVal = (int)event_Renamed[Neutron.EV_KEY_POLLFREQ]) >= 0)
					Neutron.pollingInGame = iVal;
				if((iVal = (int)event_Renamed[Neutron.EV_KEY_POLLIDLE]) >= 0)
					Neutron.emptyPollsBeforeIdling = iVal;
				if((iVal = (int)event_Renamed[Neutron.EV_KEY_POLLMULT]) >= 0)
					Neutron.maxWaitMultiplier = iVal;
				break;

		    case (Neutron.EV_BUDDYNOTICE) :
				break;

		    case (Neutron.EV_RESERVED_SPOTS) :
				ReservedSpots = (int)event_Renamed[Neutron.EV_KEY_RESERVED_SPOTS];
				break;
		    default :
			return;
		    }
	    }

		public virtual void SetReservedSpots(int spotValue, Boolean setAbsolute)
		{
			GpOperation reserveSpotsOffset = new GpOperation(_session.serverUrl, _session.sid,
					GpOperation.OC_RESERVED_SPOTS_CHANGE);

			// The ASID is taken from the session's active game, not from this instance.
			reserveSpotsOffset.AddParameter(Neutron.P_ASID, _session.ActiveGame.GetASID());
			reserveSpotsOffset.AddParameter(Neutron.P_RESERVEDSPOTS, spotValue);
			// 2 requests an absolute spot count and 1 a change relative to the current one.
			sbyte modifier = 2;//absolute
			if(!setAbsolute) modifier = 1;//relative
			reserveSpotsOffset.AddParameter(Neutron.P_MODIFIER, modifier);

			Neutron.sendQueue.Add(reserveSpotsOffset);
		}

	    /**
	     * Retrieves the actor properties of the actor with the given actorNr from
	     * the server. Example: - retrieve
	     * global score for actor nr 17: getActorProperties(17,
	     * "GSPT.eql('GLOBAL')")
	     * 
	     * @param actorNr
	     *            the actor whose properties are retrieved
	     * @param filter
	     *            a filter sting which selects points to retrieve
	     */

	    public void GetPlayerProperties(int actorNr, String filter) {
		    GpOperation req = new GpOperation(_session.serverUrl, _session.sid,
				    GpOperation.OC_GET_PROPERTIES);

		    req.AddParameter(Neutron.P_PROPERTY_TYPE,Neutron.PTYPE_ACTOR);
		    req.AddParameter(Neutron.P_CULTURE, Neutron.CULTURE_LOCAL_SESSION);
		    req.AddParameter(Neutron.P_ACTORNR, actorNr);
		    req.AddParameter(Neutron.P_ASID, _actorSessionId);
		    if (filter != null) {
			    req.AddParameter(Neutron.P_FILTER, filter);
		    }
		    Neutron.sendQueue.Add(req);
	    }

	    /**
	     * Changes a given actor properties
	     * 
	     * @param props
	     *            a key value map with the properties to set
	     * @param broadcast
	     *            if the actor properties should be broadcasted to other
	     *            clients in game
	     * @param isDiff
	     *            if the actor properties should be added or substracted from
	     *            the current ones. Use this to change points or Level
	     */

	    public void SetLocalPlayerProperties(Hashtable props, Boolean broadcast, Boolean isDiff) {
		    GpOperation req = new GpOperation(_session.serverUrl, _session.sid,
				    GpOperation.OC_SET_PROPERTIES);
		    req.AddParameter(Neutron.P_PROPERTIES, props);
		    req.AddParameter(Neutron.P_PROPERTY_TYPE, Neutron.PTYPE_ACTOR);
			req.AddParameter(Neutron.P_CULTURE,Neutron.CULTURE_LOCAL_SESSION);
		    req.AddParameter(Neutron.P_ACTORNR,0);
		    req.AddParameter(Neutron.P_BROADCAST,broadcast);
		    req.AddParameter(Neutron.P_ISDIFF, isDiff);
		    req.AddParameter(Neutron.P_ASID, _actorSessionId);

		    Neutron.sendQueue.Add(req);
	    }

	    /**
	     * Retrieves the game properties from the server. Example: - retrieve
	     * global score for this game:
	     * getGameProperties("GSPT.eql('GLOBAL')")
	     * 
	     * @param filter
	     *            a filter string which selects properties to retrieve
	     */

	    public void GetGameProperties(String filter) {
		    GpOperation req = new GpOperation(_session.serverUrl, _session.sid,
				    GpOperation.OC_GET_PROPERTIES);
		    req.AddParameter(Neutron.P_PROPERTY_TYPE,(sbyte)5);
		    req.AddParameter(Neutron.P_CULTURE,Neutron.CULTURE_LOCAL_SESSION);
		    req.AddParameter(Neutron.P_ASID, _actorSessionId);
		    if (filter != null) {
			    req.AddParameter(Neutron.P_FILTER, filter);
		    }
		    Neutron.sendQueue.Add(req);
	    }

	    /**
	     * Changes the game properties
	     * 
	     * @param props
	     *            a key value map with the properties to set
	     * @param broadcast
	     *            if the actor properties should be broadcasted to other
	     *            clients in game
	     * @param isDiff
	     *            if the properties should be added or substracted from the
	     *            current ones
	     */

	    public void SetGameProperties(Hashtable props, Boolean broadcast, Boolean isDiff) {
		    GpOperation req = new GpOperation(_session.serverUrl, _session.sid,
				    GpOperation.OC_SET_PROPERTIES);
		    req.AddParameter(Neutron.P_PROPERTIES, props);
		    req.AddParameter(Neutron.P_PROPERTY_TYPE, (sbyte)5);
			req.AddParameter(Neutron.P_CULTURE,Neutron.CULTURE_LOCAL_SESSION);
		    req.AddParameter(Neutron.P_BROADCAST, broadcast);
		    req.AddParameter(Neutron.P_ISDIFF, isDiff);
                                    req.AddParameter(Neutron.P_ASID,
					    _actorSessionId);

		    Neutron.sendQueue.Add(req);
	    }

	    /**
	     * Announce to others that the player has left the game temporarily
	     */

	    public virtual void Deactivate() {
		    GpOperation deactivateOp = new GpOperation(_session.serverUrl, _session.sid, GpOperation.OC_DEACTIVATE_GAME);
			deactivateOp.AddParameter(Neutron.P_ASID, _actorSessionId);

		    Neutron.sendQueue.Add(deactivateOp);
	    }

	    /**
	     * This method sends a game start to the server.
	     */

	    public virtual void Start() {
		    GpOperation startOp = new GpOperation(_session.serverUrl, _session.sid, GpOperation.OC_START);
			startOp.AddParameter(Neutron.P_ASID, _actorSessionId);

		    Neutron.sendQueue.Add(startOp);
	    }

	    /**
	     * This method sends a game end to the server.
	     */

	    public virtual void End() {
		    GpOperation endOp = new GpOperation(_session.serverUrl, _session.sid, GpOperation.OC_END);
			endOp.AddParameter(Neutron.P_ASID, _actorSessionId);

		    Neutron.sendQueue.Add(endOp);
	    }

	    /**
	     * This method sends a game quit to the server. The user wont take any
	     * further part in this game and will not be able to rejoin this game.
	     */

	    public virtual void Quit() {
		    GpOperation quitOp = new GpOperation(_session.serverUrl, _session.sid, GpOperation.OC_QUIT);
			quitOp.AddParameter(Neutron.P_ASID, _actorSessionId);

		    Neutron.sendQueue.Add(quitOp);
		}

	    /**
	     * Kicks the player with the given actor number from this game,
	     * optionally banning him from rejoining it.
	     */

	    public void KickPlayer(int actorNr, Boolean isBanned) {
		    _session.KickPlayer(actorNr, _actorSessionId, isBanned);
	    }

	    public void QuitLocally() {
		    // Nothing is sent to the server. The session forgets this game and the listener gets
		    // return code 0.
		    Neutron.millisecondsToWait = Neutron.pollingInMenu;

		    _session.ActiveGame = null;
		    Neutron.callbackListener.DeactivateQuitReturn(0);
	    }

	    /**
	     * Invites a list of registered players to this game instance, whereas an
	     * optional textmsg can also be submitted.
	     * 
	     * @param actors
	     * @param reserveSpot
	     *            set this if you want to reserve a spot for this user in your
	     *            game
	     * @param textMessage
	     */

	    public virtual void Invite(String[] actors, Boolean reserveSpot, String textMessage) {
		    GpOperation invOp = new GpOperation(_session.serverUrl, _session.sid, GpOperation.OC_INVITE);
		    invOp.AddParameter(Neutron.P_ASID, _actorSessionId);
		    invOp.AddParameter(Neutron.P_ACTORS, actors);
		    invOp.AddParameter(Neutron.P_RESERVE, reserveSpot);
		    if (textMessage != null) {
			    invOp.AddParameter(Neutron.P_TEXTMAIL, textMessage);
		    }

		    Neutron.sendQueue.Add(invOp);
	    }

	    /**
	     * Sends an event with the given sbyte as event code , which can be associated with a 
	     * hashtable of information.
	     * @param eventCode
	     * @param eventData
	     * @param filter
	     *            event is sent to user with this filter
	     * @param targetActorNr
	     *            the target actor, 0 for none
	     */

	    public void RaiseEvent(sbyte eventCode, Hashtable eventData,
			    Boolean filter, int targetActorNr) {
		    // Same as the full overload, with encryption off.
		    RaiseEvent(eventCode, eventData, filter, targetActorNr, false);
	    }
	    
	    public void RaiseEvent(sbyte eventCode, Hashtable eventData,
			    Boolean filter, int targetActorNr, Boolean encrypt) {

		    GpOperation goOp = new GpOperation(_session.serverUrl, _session.sid, GpOperation.OC_RAISE_EVENT, encrypt);
			goOp.AddParameter(Neutron.P_ASID, _actorSessionId);
		    goOp.AddParameter(Neutron.P_INFO, eventData);
		    goOp.AddParameter(Neutron.P_CODE, eventCode);
		    // A target of 0 sends the event without an actor number.
		    if (targetActorNr != 0)
			    goOp.AddParameter(Neutron.P_ACTORNR, targetActorNr);

		    // The filter parameter is only sent when it is true.
		    if (filter)
			    goOp.AddParameter(Neutron.P_FILTER, filter);

		    Neutron.sendQueue.Add(goOp);
	    }
	    
	    public virtual void RaiseEventInChannel(sbyte eventCode, Hashtable eventData, Boolean filter, int targetActorNr, int minutesValid,
							sbyte maxTypeCount, sbyte channel) 
	    {
		    RaiseEventInChannel(eventCode, eventData, filter, targetActorNr, minutesValid,
		    		maxTypeCount, channel, false);
	    }
	    
	    public virtual void RaiseEventInChannel(sbyte eventCode, Hashtable eventData, Boolean filter, int targetActorNr, int minutesValid,
							sbyte maxTypeCount, sbyte channel, Boolean encrypt) 
	    {
			GpOperation goOp = new GpOperation(_session.serverUrl, _session.sid, GpOperation.OC_RAISE_IN_CHANNEL, encrypt);
			goOp.AddParameter(Neutron.P_ASID, _actorSessionId);
			goOp.AddParameter(Neutron.P_INFO, eventData);
			goOp.AddParameter(Neutron.P_CODE, eventCode);
			goOp.AddParameter(Neutron.P_MAXMSG, maxTypeCount);
			goOp.AddParameter(Neutron.P_VALIDITY, minutesValid); 
			goOp.AddParameter(62, channel);

			if (targetActorNr != 0) 
				goOp.AddParameter(Neutron.P_ACTORNR, targetActorNr);

			if (filter)
				goOp.AddParameter(Neutron.P_FILTER, filter);

			Neutron.sendQueue.Add(goOp);
	    }

	    public virtual void Rename(String newName) {
		    GpOperation renameOp = new GpOperation(_session.serverUrl, _session.sid, GpOperation.OC_RENAME);
			renameOp.AddParameter(Neutron.P_ASID, _actorSessionId);
		    renameOp.AddParameter(Neutron.P_NAME, newName);
		    Neutron.sendQueue.Add(renameOp);
	    }
    }
}
