/*
 * Relays SmartFox room events to callbacks. registerEventListener binds one private parser to each
 * room event and to EXTENSION_RESPONSE. Each parser logs in debug mode, casts the entries of
 * evt.Params to their types and calls its delegate if one is set. Every callback lives in a single
 * field set by its setter, so a later setter call replaces an earlier callback and setting null
 * turns the event off. Room search results differ: with no onRoomFindResult callback they are
 * summarized into activeTournament instead. The only extension reply taken is "leaveRoomRs", which
 * yields a success flag, a description and an amount.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using System.Collections.Generic;
using com.dalneVex.valvaNix.common.networkObject;
using com.dalneVex.valvaNix.client.gameUiController.tournamentUi;
using com.dalneVex.valvaNix.client.utility.logger;

namespace com.dalneVex.valvaNix.client.messageHandler.roomSystem
{
	/// <summary>
	/// Message handler for room system listening.
	/// </summary>
	public class RoomSystemListener : BaseSystemListener
	{

		/// <summary>
		/// Every callback starts null, and each parser checks its field before calling, so an event
		/// with no callback set is ignored apart from debug logging.
		/// </summary>
		private OnRoomGroupSubscribe onRoomGroupSubscribe = null;
		private OnRoomGroupSubscribeError onRoomGroupSubscribeError = null;
		private OnRoomGroupUnsubscribe onRoomGroupUnsubscribe = null;
		private OnRoomGroupUnsubscribeError onRoomGroupUnsubscribeError = null;
		private OnRoomFindResult onRoomFindResult = null;
		private OnRoomAdd onRoomAdd = null;
		private OnRoomCreationError onRoomCreationError = null;
		private OnRoomJoin onRoomJoin = null;
		private OnRoomJoinError onRoomJoinError = null;
		private OnRoomRemove onRoomRemove = null;
		private OnUserEnterRoom onUserEnterRoom = null;
		private OnUserCountChange onUserCountChange = null;
		private OnUserExitRoom onUserExitRoom = null;
		private OnLeaveRoomRs onLeaveRoomRs = null;

        /// <summary>
        /// Filled in by parseRoomFindResult only when no onRoomFindResult callback is set; a
        /// tournament screen may put its own instance here.
        /// </summary>
        public TournamentListProperties activeTournament = new TournamentListProperties(); //for checking if there is any tournament available

        /// <summary>
        /// No parser receives events until this has run. Each SmartFox event is bound to exactly
        /// one parser here.
        /// </summary>
        public override void registerEventListener(SmartFox smartFox)
		{
			base.registerEventListener(smartFox);
			smartFox.AddEventListener(SFSEvent.ROOM_GROUP_SUBSCRIBE, parseRoomGroupSubscribe);
			smartFox.AddEventListener(SFSEvent.ROOM_GROUP_SUBSCRIBE_ERROR, parseRoomGroupSubscribeError);
			smartFox.AddEventListener(SFSEvent.ROOM_GROUP_UNSUBSCRIBE, parseRoomGroupUnsubscribe);
			smartFox.AddEventListener(SFSEvent.ROOM_GROUP_UNSUBSCRIBE_ERROR, parseRoomGroupUnsubscribeError);
			smartFox.AddEventListener(SFSEvent.ROOM_FIND_RESULT, parseRoomFindResult);
			smartFox.AddEventListener(SFSEvent.ROOM_ADD, parseRoomAdd);
			smartFox.AddEventListener(SFSEvent.ROOM_CREATION_ERROR, parseRoomCreationError);
			smartFox.AddEventListener(SFSEvent.ROOM_JOIN, parseRoomJoin);
			smartFox.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, parseRoomJoinError);
			smartFox.AddEventListener(SFSEvent.ROOM_REMOVE, parseRoomRemove);
			smartFox.AddEventListener(SFSEvent.USER_ENTER_ROOM, parseUserEnterRoom);
			smartFox.AddEventListener(SFSEvent.USER_COUNT_CHANGE, parseUserCountChange);
			smartFox.AddEventListener(SFSEvent.USER_EXIT_ROOM, parseUserExitRoom);
			smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, parseExtensionResponse);
		}
        

		/// <summary>
		/// Event handler for extension responses.
		/// </summary>
		/// <param name="evt">Event.</param>
		protected override void parseExtensionResponse(BaseEvent evt)
		{
			// Every listener subscribed to EXTENSION_RESPONSE receives every extension reply, so
			// each one filters on its own command names. Here only leaveRoomRs is handled, and all
			// other commands pass through untouched.
			string cmd = (string) evt.Params["cmd"];
			if (cmd == "leaveRoomRs")
				parseOnLeaveRoomRs(evt);
		}

		public delegate void OnRoomGroupSubscribe(string groupId, List<Room> newRooms);
		public void setOnRoomGroupSubscribe(OnRoomGroupSubscribe onRoomGroupSubscribe) {
			this.onRoomGroupSubscribe = onRoomGroupSubscribe;
		}
		private void parseRoomGroupSubscribe(BaseEvent evt)
		{
			if(isDebugMode()) logMgr.logIncomingInfo("RoomSystemListener.parseRoomGroupSubscribe groupId=" + evt.Params["groupId"] + ", newRooms=" 
				+ LogUtility.listToString((List<Room>)evt.Params["newRooms"]));
			// The groupId and newRooms entries are cast again for the callback. The log above
			// reads the same values independently of this call.
			if(onRoomGroupSubscribe != null) onRoomGroupSubscribe((string)evt.Params["groupId"], (List<Room>)evt.Params["newRooms"]);
		}

		public delegate void OnRoomGroupSubscribeError(string errorMessage, short errorCode);
		public void setOnRoomGroupSubscribeError(OnRoomGroupSubscribeError onRoomGroupSubscribeError) {
			this.onRoomGroupSubscribeError = onRoomGroupSubscribeError;
		}
		private void parseRoomGroupSubscribeError(BaseEvent evt)
		{
			if(isDebugMode()) logMgr.logIncomingInfo("RoomSystemListener.parseRoomGroupSubscribeError errorMessage="
			                                        	+ evt.Params["errorMessage"] + ", errorCode=" + evt.Params["errorCode"]);
			// These are unboxing casts, so errorCode must be boxed as a short; a value boxed as
			// another integer type would throw InvalidCastException. The same holds in the other
			// error parsers.
			if(onRoomGroupSubscribeError != null) onRoomGroupSubscribeError((string)evt.Params["errorMessage"], (short)evt.Params["errorCode"]);
		}

		public delegate void OnRoomGroupUnsubscribe(string groupId);
		public void setOnRoomGroupUnsubscribe(OnRoomGroupUnsubscribe onRoomGroupUnsubscribe) {
			this.onRoomGroupUnsubscribe = onRoomGroupUnsubscribe;
		}
		private void parseRoomGroupUnsubscribe(BaseEvent evt)
		{
			if(isDebugMode()) logMgr.logIncomingInfo("RoomSystemListener.parseRoomGroupUnsubscribe groupId=" + evt.Params["groupId"]);
			if(onRoomGroupUnsubscribe != null) onRoomGroupUnsubscribe((string)evt.Params["groupId"]);
		}

		public delegate void OnRoomGroupUnsubscribeError(string errorMessage, short errorCode);
		public void setOnRoomGroupUnsubscribeError(OnRoomGroupUnsubscribeError onRoomGroupUnsubscribeError) {
			this.onRoomGroupUnsubscribeError = onRoomGroupUnsubscribeError;
		}
		private void parseRoomGroupUnsubscribeError(BaseEvent evt)
		{
			if(isDebugMode()) logMgr.logIncomingInfo("RoomSystemListener.parseRoomGroupUnsubscribeError errorMessage="
			                                        	+ evt.Params["errorMessage"] + ", errorCode=" + evt.Params["errorCode"]);
			if(onRoomGroupUnsubscribeError != null) onRoomGroupUnsubscribeError((string)evt.Params["errorMessage"], (short)evt.Params["errorCode"]);
		}

		public delegate void OnRoomFindResult(List<Room> rooms);
		public void setOnRoomFindResult(OnRoomFindResult onRoomFindResult) {
			this.onRoomFindResult = onRoomFindResult;
		}
		/// <summary>
		/// Example without a callback: rooms in groups "tournament_cash", "x", "y" give
		/// hasTournament true, roomAmount 3 and roomName equal to the first room's name. An empty
		/// list sets roomName to the string "null" and leaves roomAmount at its earlier value.
		/// </summary>
		private void parseRoomFindResult(BaseEvent evt)
		{
			if(isDebugMode()) logMgr.logIncomingInfo("RoomSystemListener.parseRoomFindResult rooms=" + LogUtility.listToString((List<Room>)evt.Params["rooms"]));
            if (onRoomFindResult != null)
            {
                onRoomFindResult((List<Room>)evt.Params["rooms"]);
            }
            else
            {
                bool hasTournament = false;
                List<Room> rooms = (List<Room>)evt.Params["rooms"];

                for(int i = 0; i < rooms.Count;i++)
                {
                    // Only these two group ids count as tournament rooms; the loop keeps running
                    // after a match.
                    if (rooms[i].GroupId == "tournament_cash" || rooms[i].GroupId == "tournament_club")
                    {
                        hasTournament = true;
                        // roomAmount is set to the size of the whole result list, not to the
                        // number of tournament rooms. It is written again on each match, always
                        // with the same value.
                        activeTournament.roomAmount = rooms.Count;
                    }
                }

                if (hasTournament)
                {
                    // The name is taken from rooms[0], the first room in the result, whichever
                    // group that room belongs to.
                    activeTournament.roomName = rooms[0].Name;
                }
                else
                {
                    // The literal string "null", not a null reference, marks that no tournament
                    // room was found.
                    activeTournament.roomName = "null";
                }
            }
		}	

		public delegate void OnRoomAdd(Room room);
		public void setOnRoomAdd(OnRoomAdd onRoomAdd) {
			this.onRoomAdd = onRoomAdd;
		}
		private void parseRoomAdd(BaseEvent evt)
		{
			if(isDebugMode()) logMgr.logIncomingInfo("RoomSystemListener.parseRoomAdd room=" + evt.Params["room"]);
			if(onRoomAdd != null) onRoomAdd((Room)evt.Params["room"]);
		}

		public delegate void OnRoomCreationError(string errorMessage, short errorCode);
		public void setOnRoomCreationError(OnRoomCreationError onRoomCreationError) {
			this.onRoomCreationError = onRoomCreationError;
		}
		private void parseRoomCreationError(BaseEvent evt)
		{
			if(isDebugMode()) logMgr.logIncomingInfo("RoomSystemListener.parseRoomCreationError errorMessage="
			                                        	+ evt.Params["errorMessage"] + ", errorCode=" + evt.Params["errorCode"]);
			if(onRoomCreationError != null) onRoomCreationError((string)evt.Params["errorMessage"], (short)evt.Params["errorCode"]);
		}

		public delegate void OnRoomJoin(Room room);
		public void setOnRoomJoin(OnRoomJoin onRoomJoin) {
			this.onRoomJoin = onRoomJoin;
		}
		private void parseRoomJoin(BaseEvent evt)
		{
			if(isDebugMode()) logMgr.logIncomingInfo("RoomSystemListener.parseRoomJoin room=" + evt.Params["room"]);
			if(onRoomJoin != null) onRoomJoin((Room)evt.Params["room"]);
		}

		public delegate void OnRoomJoinError(string errorMessage, short errorCode);
		public void setOnRoomJoinError(OnRoomJoinError onRoomJoinError) {
			this.onRoomJoinError = onRoomJoinError;
		}
		private void parseRoomJoinError(BaseEvent evt)
		{
			if(isDebugMode()) logMgr.logIncomingInfo("RoomSystemListener.parseRoomJoinError errorMessage="
			                                        	+ evt.Params["errorMessage"] + ", errorCode=" + evt.Params["errorCode"]);
			if(onRoomJoinError != null) onRoomJoinError((string)evt.Params["errorMessage"], (short)evt.Params["errorCode"]);
		}

		public delegate void OnRoomRemove(Room room);
		public void setOnRoomRemove(OnRoomRemove onRoomRemove) {
			this.onRoomRemove = onRoomRemove;
		}
		private void parseRoomRemove(BaseEvent evt)
		{
			if(isDebugMode()) logMgr.logIncomingInfo("RoomSystemListener.parseRoomRemove room=" + evt.Params["room"]);
			if(onRoomRemove != null) onRoomRemove((Room)evt.Params["room"]);
		}

		public delegate void OnUserEnterRoom(User user, Room Room);
		public void setOnUserEnterRoom(OnUserEnterRoom onUserEnterRoom) {
			this.onUserEnterRoom = onUserEnterRoom;
		}
		private void parseUserEnterRoom(BaseEvent evt)
		{
			if(isDebugMode()) logMgr.logIncomingInfo("RoomSystemListener.parseUserEnterRoom user=" + evt.Params["user"] + ", room=" + evt.Params["room"]);
			// The user and the room arrive as separate entries of evt.Params and are passed on in
			// that order.
			if(onUserEnterRoom != null) onUserEnterRoom((User)evt.Params["user"], (Room)evt.Params["room"]);
		}

		public delegate void OnUserCountChange(Room room, int uCount, int sCount);
		public void setOnUserCountChange(OnUserCountChange onUserCountChange) {
			this.onUserCountChange = onUserCountChange;
		}
		private void parseUserCountChange(BaseEvent evt)
		{
			if(isDebugMode()) logMgr.logIncomingInfo("RoomSystemListener.parseUserCountChange room=" + evt.Params["room"] 
			                                    + ", uCount=" + evt.Params["uCount"] + ", sCount=" + evt.Params["sCount"]);
			// uCount and sCount are unboxed as int, so the event must carry them boxed as int.
			if(onUserCountChange != null) onUserCountChange((Room)evt.Params["room"], (int)evt.Params["uCount"], (int)evt.Params["sCount"]);
		}

		public delegate void OnUserExitRoom(User user, Room room);
		public void setOnUserExitRoom(OnUserExitRoom onUserExitRoom) {
			this.onUserExitRoom = onUserExitRoom;
		}
		private void parseUserExitRoom(BaseEvent evt)
		{
			if(isDebugMode()) logMgr.logIncomingInfo("RoomSystemListener.parseUserExitRoom user=" + evt.Params["user"] + ", room=" + evt.Params["room"]);
			if(onUserExitRoom != null) onUserExitRoom((User)evt.Params["user"], (Room)evt.Params["room"]);
		}

		public delegate void OnLeaveRoomRs(bool result, string description, long amount);
		public void setOnLeaveRoomRs(OnLeaveRoomRs onLeaveRoomRs) {
			this.onLeaveRoomRs = onLeaveRoomRs;
		}
		private void parseOnLeaveRoomRs(BaseEvent evt)
		{
			ISFSObject dataObj = (ISFSObject)evt.Params["params"];
			if(isDebugMode()) logMgr.logIncomingInfo("RoomSystemListener.parseLeaveRoomRs params=" + LogUtility.sfsObjectToString(dataObj));
			// The three values are read from params only while calling the callback. Success means
			// the result string equals "success" exactly, and amount is read as a long.
			if(onLeaveRoomRs != null) onLeaveRoomRs(dataObj.GetUtfString("result") == "success", dataObj.GetUtfString("description"), dataObj.GetLong("amount"));
		}
	}
}
