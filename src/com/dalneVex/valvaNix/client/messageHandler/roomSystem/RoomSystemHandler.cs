/*
 * Builds the client's room requests and sends them through sendMessage: group subscription, room
 * search, server-side room creation, joining, quick join, updating room variables and leaving.
 * Each method logs in debug mode and returns sendMessage's bool. findRoom and quickJoinRoom share
 * createMatchExpression, so both filter rooms by the same rules. createRoom instead packs its
 * values into an SFSObject for the "createRoom" extension command. updateRoom writes room
 * variables under the names minBuyIn, maxBuyIn and fastPlay, which are the same keys the match
 * expression searches on.
 */
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Match;
using Sfs2X.Entities.Variables;
using com.dalneVex.valvaNix.common.networkObject;
using com.dalneVex.valvaNix.client.utility.logger;
using com.dalneVex.valvaNix.gameCore.mainGame;


namespace com.dalneVex.valvaNix.client.messageHandler.roomSystem
{
	/// <summary>
	/// Message handler for room system.
	/// </summary>
	public class RoomSystemHandler : BaseSystemHandler
	{
		public bool subscribeRoomGroup(string groupId)
		{
			if(isDebugMode()) logMgr.logOutgoingInfo("RoomSystemHandler.subscribeRoomGroup groupId=" + groupId);
			// The group is recorded in GameManager before the request is sent, so it is recorded
			// even when sendMessage returns false. unsubscribeRoomGroup does not clear it.
			GameManager.getSingleton().setSubscribeRoomGroup(groupId);
			return sendMessage(new SubscribeRoomGroupRequest(groupId));
		}

		public bool unsubscribeRoomGroup(string groupId)
		{
			if(isDebugMode()) logMgr.logOutgoingInfo("RoomSystemHandler.unsubscribeRoomGroup groupId=" + groupId);
			return sendMessage(new UnsubscribeRoomGroupRequest(groupId));
		}

		public bool findRoom(short maxUser, bool isPublic, int stake, int minBuyIn, int maxBuyIn, string currency, bool fastPlay, string roomGroup) {
			MatchExpression conditions = createMatchExpression(maxUser, isPublic, stake, minBuyIn, maxBuyIn, currency, fastPlay, roomGroup);
			if(isDebugMode()) logMgr.logOutgoingInfo("RoomSystemHandler.findRoom maxUser=" + maxUser 
								+ ", isPublic=" + isPublic + ", stake=" + stake + ", minBuyIn=" + minBuyIn + ", maxBuyIn=" + maxBuyIn
								+ ", currency=" + currency + ", fastPlay=" + fastPlay + ", roomGroup=" + roomGroup + ", conditions=" + conditions);
			return sendMessage(new FindRoomsRequest(conditions));
		}

		public bool createRoom(string name, short maxSeat, string password, int stake, int minBuyIn, int maxBuyIn, string currency, bool fastPlay, string roomGroup, Tournament tournamentData = null)
		{
			ISFSObject dataObj = new SFSObject();
			dataObj.PutUtfString("name", name);
			dataObj.PutShort("maxSeat", maxSeat);
			dataObj.PutUtfString("password", password);
			dataObj.PutUtfString("roomGroup", roomGroup);
			dataObj.PutInt("stake", stake);
			dataObj.PutInt("minBuyIn", minBuyIn);
			dataObj.PutInt("maxBuyIn", maxBuyIn);
			dataObj.PutUtfString("currency", currency);
			dataObj.PutBool("fastPlay", fastPlay);
			// The key is left out entirely for rooms with no tournament, so the absence of
			// tournamentData is what marks an ordinary room.
			if(tournamentData != null) dataObj.PutClass("tournamentData", tournamentData);

			if(isDebugMode()) logMgr.logOutgoingInfo("RoomSystemHandler.createRoomServerSide params=" + LogUtility.sfsObjectToString(dataObj));
			return sendMessage(new ExtensionRequest("createRoom", dataObj));		
		}

		public bool joinRoom(string name, string password) {
			if(isDebugMode()) logMgr.logOutgoingInfo("RoomSystemHandler.joinRoom name=" + name);
			// The trailing true joins as a spectator: the player watches the table until sitDown,
			// which the server answers by turning the spectator into a player (standing up turns
			// the player back). A null room to leave leaves the last joined room.
			return sendMessage(new JoinRoomRequest(name, password, null, true));	
		}	

		/// <summary>
		/// Free player slots, privacy, fastPlay and group are always required; a zero or negative
		/// maxUser, stake, minBuyIn or maxBuyIn, and an empty currency, add no condition. Example:
		/// maxUser 0, isPublic true, stake 0, minBuyIn 100, maxBuyIn 0, currency "", fastPlay
		/// false, roomGroup "g" gives: has free slots AND not private AND minBuyIn &gt;= 100 AND
		/// fastPlay == false AND group == "g".
		/// </summary>
		private static MatchExpression createMatchExpression(short maxUser, bool isPublic, int stake, int minBuyIn, int maxBuyIn, string currency, bool fastPlay, string roomGroup) {
			MatchExpression conditions = new MatchExpression(RoomProperties.HAS_FREE_PLAYER_SLOTS, BoolMatch.EQUALS, true );
			if(maxUser > 0) conditions = conditions.And(RoomProperties.MAX_USERS, NumberMatch.EQUALS, maxUser);
			// The privacy flag is inverted here: isPublic true matches rooms whose IS_PRIVATE is
			// false, and isPublic false matches private rooms.
			conditions = conditions.And(RoomProperties.IS_PRIVATE, BoolMatch.NOT_EQUALS, isPublic);
			if(minBuyIn > 0) conditions = conditions.And("minBuyIn", NumberMatch.GREATER_OR_EQUAL_THAN, minBuyIn);
			if(stake > 0) conditions = conditions.And("stake", NumberMatch.EQUALS, stake);
			if(maxBuyIn > 0) conditions = conditions.And("maxBuyIn", NumberMatch.LESS_OR_EQUAL_THAN, maxBuyIn);
			// The comparison is against string.Empty only, so any non-empty currency becomes an
			// exact-match condition.
			if(currency != string.Empty) conditions = conditions.And("currency", StringMatch.EQUALS, currency);
			conditions = conditions.And("fastPlay", BoolMatch.EQUALS, fastPlay);
			conditions = conditions.And(RoomProperties.GROUP_ID, StringMatch.EQUALS, roomGroup);
			return conditions;
		}

		public bool quickJoinRoom(short maxUser, bool isPublic, int stake, int minBuyIn, int maxBuyIn, string currency, bool fastPlay, string roomGroup)
		{
			MatchExpression conditions = createMatchExpression(maxUser, isPublic, stake, minBuyIn, maxBuyIn, currency, fastPlay, roomGroup);
			if(isDebugMode()) logMgr.logOutgoingInfo("RoomSystemHandler.quickJoinRoom maxUser=" + maxUser 
								+ ", isPublic=" + isPublic + ", minBuyIn=" + minBuyIn + ", maxBuyIn=" + maxBuyIn
								+ ", currency=" + currency + ", fastPlay=" + fastPlay + ", stake=" + stake + ", roomGroup=" + roomGroup + ", conditions=" + conditions);
			// The search is limited to a single group, roomGroup. The match expression also
			// requires that same group.
			return sendMessage(new Sfs2X.Requests.Game.QuickJoinGameRequest(conditions, new System.Collections.Generic.List<string>() { roomGroup }));	
		}

		public bool updateRoom(int minBuyIn, int maxBuyIn, bool fastPlay) {
			System.Collections.Generic.List<RoomVariable> roomVariableList = new System.Collections.Generic.List<RoomVariable> ();
			roomVariableList.Add(new SFSRoomVariable("minBuyIn", minBuyIn));
			roomVariableList.Add(new SFSRoomVariable("maxBuyIn", maxBuyIn));
			roomVariableList.Add(new SFSRoomVariable("fastPlay", fastPlay));
			if(isDebugMode()) logMgr.logOutgoingInfo("RoomSystemHandler.updateRoom minBuyIn=" + minBuyIn + ", maxBuyIn=" + maxBuyIn + ", fastPlay=" + fastPlay);
			// The request names no room, so SmartFox applies the variables to the last room the
			// user joined.
			return sendMessage(new SetRoomVariablesRequest(roomVariableList));
		}

		public bool leaveRoom()
		{
			if(isDebugMode()) logMgr.logOutgoingInfo("RoomSystemHandler.leaveRoom");
			return sendMessage(new LeaveRoomRequest());
		}
	}
}
