// Stand-in for the Neutron client library's (Exit Games) callback interface: the results and events
// Neutron.cs dispatches. BGListener implements it.
using System.Collections;

namespace DE.Exitgames.Neutron.Client
{
	public interface INeutronListener
	{
		void NetworkStatusReturn(int returnCode, int retryCount);
		void LoginReturn(int returnCode, sbyte status);
		void LogoutReturn(int returnCode);
		void RenameUserReturn(int returnCode, sbyte status);
		void SetWebPasswordReturn(int returnCode, string webPass);
		void PingReturn(int returnCode);
		void DebugReturn(string debug);
		void GetScoresByReturn(int returnCode, string[] scoreResult);
		void SetScoreReturn(int returnCode, string scoreId);
		void SetScoreReturn(int returnCode, string[] scoreId, int[] errorCodes);
		void GetShadowReturn(int returnCode, sbyte[] shadowData);
		void SetActorInfoReturn(int returnCode);
		void SetPropertiesReturn(int returnCode);
		void GetPropertiesReturn(int returnCode, Hashtable properties, sbyte channel, int ownerNr, string userID, int revision);
		void BuddySetReturn(int returnCode, string buddyName, sbyte buddyStatus, string buddyUserId, string buddyLobby, sbyte type, string[] userErrorList);
		void BuddyGetListReturn(int returnCode, sbyte numBudOn, sbyte numBud, sbyte actorNr, string[] buddyInfos);
		void GameCreateReturn(int returnCode, sbyte status, short waitTime, string[] userErrorList);
		void DeactivateQuitReturn(int returnCode);
		void StartEndReturn(int returnCode);
		void SendGameDataReturn(int returnCode);
		void GameInviteReturn(int returnCode, string[] userErrorList);
		void KickPlayerReturn(int returnCode);
		void ShutdownGameReturn(int returnCode);
		void SetReservedSpotsReturn(int returnCode, int reservedSpots);
		void ListBannedPlayersReturn(int returnCode, string[] bannedPlayers);
		void GamesListReturn(int returnCode, string[] gamesList, int listType);
		void SpectateReturn(int returnCode, string[] playerValues, string spectatorSessionID, ArrayList events);
		void AbortMatchmakingReturn(int returnCode, bool success);
		void SkillReturn(int returnCode, int skill);
		void HasBadwordsReturn(int returnCode, string[] filteredResult, sbyte[] simpleResult);
		void GetPackagesReturn(int returnCode, string[] packages);
		void BillingInitReturn(int returnCode);
		void GetStatsForUserReturn(int returnCode, string[] stats);
		void RateGameReturn(int returnCode);
		void CustomOpReturn(int returnCode, sbyte customOpCode, Hashtable customOpResult);
		void EventAction(sbyte eventCode, Hashtable neutronEvent);
	}
}
