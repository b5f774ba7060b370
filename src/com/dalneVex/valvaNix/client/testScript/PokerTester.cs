/*
 * Drives a poker client by hand and shows what the server pushes back. Start and the reinitialize
 * button run initialize, which sets up console and screen logging, writes one sample line per log
 * method and initializes the network singleton. It then fetches the common, account, room and game
 * handlers and listeners and registers every callback. Update drives the network manager each
 * frame. Buttons read their arguments from labels and forward connect, login, room and game
 * actions to the handlers. Callbacks log each event, and the room and user variable callbacks copy
 * values such as cards, pots, bets and seats into the display labels.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using com.dalneVex.valvaNix.client;
using com.dalneVex.valvaNix.client.messageHandler;
using com.dalneVex.valvaNix.client.messageHandler.accountSystem;
using com.dalneVex.valvaNix.client.messageHandler.commonSystem;
using com.dalneVex.valvaNix.client.messageHandler.gameSystem;
using com.dalneVex.valvaNix.client.messageHandler.profileSystem;
using com.dalneVex.valvaNix.client.messageHandler.roomSystem;
using com.dalneVex.valvaNix.client.utility.logger;
using com.dalneVex.valvaNix.common.networkObject;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;

namespace com.dalneVex.valvaNix.client.testScript
{
    public class PokerTester : MonoBehaviour
    {
        /// <summary>
        /// Its text is the name sent with a guest login.
        /// </summary>
        public UILabel usernameLabel;
        /// <summary>
        /// Read by both the create and join buttons, so the same text names the room in each case.
        /// </summary>
        public UILabel roomNameLabel;
        /// <summary>
        /// seatId, buyIn and rebuy are parsed as ints by the sit-down button; amountLabel feeds
        /// both bet and raise.
        /// </summary>
        public UILabel seatIdLabel;
        public UILabel buyInLabel;
        public UILabel amountLabel;
        /// <summary>
        /// Read by both room creation and sit-down, so both send the same currency text.
        /// </summary>
        public UILabel currencyLabel;
        public UILabel rebuyLabel;
		/// <summary>
		/// Display labels from here on are written only by callbacks; the player labels track the
		/// local user and the room labels track room variables.
		/// </summary>
		public UILabel playerStatusLabel;
		public UILabel playerCardLabel;
		public UILabel playerStackLabel;
		public UILabel playerBetLabel;
		public UILabel activePlayerLabel;
		public UILabel communityCardLabel;
		public UILabel roomStateLabel;
		public UILabel roomDealerLabel;
		public UILabel roomMainPotLabel;
		public UILabel roomCurrentBetLabel;
		public UILabel roomStakeLabel;
		public UILabel roomAdminLabel;

        private NetworkManager nwMgr;
        private LogManager logMgr;
        private CommonSystemHandler commonHdl;
        private CommonSystemListener commonLtn;
        private AccountSystemHandler accountHdl;
        private AccountSystemListener accountLtn;
        private RoomSystemHandler roomHdl;
        private RoomSystemListener roomLtn;
        private GameSystemHandler gameHdl;
        private GameSystemListener gameLtn;

        /// <summary>
        /// Each call repeats every step on the same singletons, including the addLogger calls,
        /// nwMgr.initialize(true) and every callback setter.
        /// </summary>
        private void initialize()
        {
            // Setup Log
            logMgr = LogManager.getSingleton();
            logMgr.addLogger(LoggerType.CONSOLE_LOGGER);
            logMgr.addLogger(LoggerType.SCREEN_LOGGER);
            logMgr.setLogerLevel(LoggerLevel.LOGGER_LEVEL_DEBUG);
            
            // One sample line per log method, written on every initialize call.
            logMgr.logDebug("debug message");
            logMgr.logInfo("info message");
            logMgr.logIncomingInfo("incoming info message");
            logMgr.logOutgoingInfo("outgoing info message");
            logMgr.logWarning("warning message");
            logMgr.logError("error message");

            // setup network
            nwMgr = NetworkManager.getSingleton();
            // Runs before any handler or listener is fetched below.
            nwMgr.initialize(true);
            nwMgr.setDebugMode(true);
            // The casts assume each key returns that exact handler or listener type; any other
            // type makes the cast throw.
            commonHdl = (CommonSystemHandler) nwMgr.getSystemHandler(SystemHandlerType.COMMON_SYSTEM_HANDLER);
            accountHdl = (AccountSystemHandler) nwMgr.getSystemHandler(SystemHandlerType.ACCOUNT_SYSTEM_HANDLER);
            roomHdl = (RoomSystemHandler) nwMgr.getSystemHandler(SystemHandlerType.ROOM_SYSTEM_HANDLER);
            gameHdl = (GameSystemHandler) nwMgr.getSystemHandler(SystemHandlerType.GAME_SYSTEM_HANDLER);
            commonLtn = (CommonSystemListener) nwMgr.getSystemListener(SystemListenerType.COMMON_SYSTEM_LISTENER);
            accountLtn = (AccountSystemListener) nwMgr.getSystemListener(SystemListenerType.ACCOUNT_SYSTEM_LISTENER);
            roomLtn = (RoomSystemListener) nwMgr.getSystemListener(SystemListenerType.ROOM_SYSTEM_LISTENER);
            gameLtn = (GameSystemListener) nwMgr.getSystemListener(SystemListenerType.GAME_SYSTEM_LISTENER);
            
            // subscribe callbacks
            commonLtn.setOnConnection(onConnection);
            commonLtn.setOnConnectionLost(onConnectionLost);
            accountLtn.setOnLogin(onLogin);
            accountLtn.setOnLogout(onLogout);
            roomLtn.setOnRoomGroupSubscribe(onRoomGroupSubscribe);
            roomLtn.setOnRoomGroupSubscribeError(onRoomGroupSubscribeError);
            roomLtn.setOnRoomGroupUnsubscribe(onRoomGroupUnsubscribe);
            roomLtn.setOnRoomGroupUnsubscribeError(onRoomGroupUnsubscribeError);
            roomLtn.setOnRoomFindResult(onRoomFindResult);
            roomLtn.setOnRoomAdd(onRoomAdd);
            roomLtn.setOnRoomCreationError(onRoomCreationError);
            roomLtn.setOnRoomJoin(onRoomJoin);
            roomLtn.setOnRoomJoinError(onRoomJoinError);
            roomLtn.setOnUserEnterRoom(onUserEnterRoom);
            roomLtn.setOnUserCountChange(onUserCountChange);
            roomLtn.setOnUserExitRoom(onUserExitRoom);
            // The game listener gets the showdown callback and the two variable-update callbacks
            // that fill the display labels.
            gameLtn.setOnShowdownBc(onShowdownBc);  
            gameLtn.setOnUserVariablesUpdate(onUserVariablesUpdate);
            gameLtn.setOnRoomVariablesUpdate(onRoomVariablesUpdate); 
        }
        
        private void Start()
        {
            this.initialize();
        }

        private void Update()
        {
            if (nwMgr != null)
            {
                nwMgr.update();
            }
        }
        
        #region ****************** View ******************
        public void onConnectButtonClicked()
        {
            commonHdl.connect();
        }

        public void onDisconnectButtonClicked()
        {
            commonHdl.disconnect();
        }

        public void onReinitializeButtonClicked()
        {
            this.initialize();
        }

        public void onLoginButtonClicked()
        {
            // Sends the label's name with false, an empty string and the client version constant.
            accountHdl.guestLogin(usernameLabel.text, false, string.Empty, NetworkConstant.GAME_CLIENT_VERSION);
        }

        public void onLogoutButtonClicked()
        {
            accountHdl.logout();
        }

        public void onCreateRoomButtonClicked()
        {
        	// Only the room name and currency come from labels; every other argument is a fixed
        	// literal.
        	roomHdl.createRoom(roomNameLabel.text, 5, string.Empty, 2, 20, 100, currencyLabel.text, false, "cash", null);
        }

        public void onJoinRoomButtonClicked()
        {
        	// Joins by the room name label with an empty string as the second argument.
        	roomHdl.joinRoom(roomNameLabel.text, string.Empty);
        }
        
        public void onLeaveRoomButtonClicked()
        {
        	roomHdl.leaveRoom();
        }
        
        /// <summary>
        /// Parses seat, buy-in and rebuy in that order; the first failure logs its own error and
        /// returns, so nothing is sent.
        /// </summary>
        public void onSitDownButtonClicked()
        {
        	int seatId = 0;
        	if (!int.TryParse(seatIdLabel.text, out seatId))
        	{
        		logMgr.logError("onSitDownButtonClicked fail to parse seatId");
        		return;
        	}
        	int buyIn = 0;
        	if (!int.TryParse(buyInLabel.text, out buyIn))
        	{
        		logMgr.logError("onSitDownButtonClicked fail to parse buy-in");
        		return;
        	}
        	int rebuy = 0;
        	if (!int.TryParse(rebuyLabel.text, out rebuy))
        	{
        		logMgr.logError("onSitDownButtonClicked fail to parse rebuy");
        		return;
        	}
        	// The rebuy count also decides the flag: "2" sends true with 2, while "0" or "-1"
        	// sends false with that value.
        	gameHdl.sitDown(seatId, currencyLabel.text, buyIn, rebuy > 0, rebuy, false);
        }
        
        public void onStandUpButtonClicked()
        {
        	gameHdl.standUp();
        }

        public void onStartGameButtonClicked()
        {
            gameHdl.startGame();
        }

		public void onStartTurnButtonClicked()
		{
			gameHdl.startTurn();
		}        
		
		public void onFoldButtonClicked()
		{
			gameHdl.fold();
		}
		
		public void onCheckButtonClicked()
		{
			gameHdl.check();
		}
		
		public void onCallButtonClicked()
		{
			gameHdl.call();
		}
		
		public void onBetButtonClicked()
		{
			int amount = 0;
			// A parse failure only logs the error, so no bet is sent.
			if (int.TryParse(amountLabel.text, out amount))
			{
				gameHdl.bet(amount);
			}
			else
			{
				logMgr.logError("onBetButtonClicked fail to parse amount");
			}
		}
		
		public void onRaiseButtonClicked()
		{
			int amount = 0;
			// Same parse rule as bet, but the amount goes to raise.
			if (int.TryParse(amountLabel.text, out amount))
			{
				gameHdl.raise(amount);
			}
			else
			{
				logMgr.logError("onRaiseButtonClicked fail to parse amount");
			}
		}
		
        public void onTestButtonClicked()
        {
            commonHdl.test();
        }
        #endregion  // View
        #region **************************** common system callback ****************************
        /// <summary>
        /// Connection and account callbacks only log, and no label changes.
        /// </summary>
        private void onConnection(bool result, string description)
        {
            logMgr.logInfo("onConnection result=" + result + ", description=" + description);
        }

        private void onConnectionLost(string description)
        {
            logMgr.logInfo("onConnectionLost description=" + description);
        }

        #endregion  // common system callback

        #region **************************** account system callback ****************************
        private void onLogin(bool result, string description, UserData userData)
        {
            logMgr.logInfo("onLogin result=" + result + ", description=" + description + ", userData=" + userData);
        }

        private void onLogout(bool result, string description)
        {
            logMgr.logInfo("onLogout result=" + result + ", description=" + description);
        }

        #endregion  // account system callback

        #region **************************** room system callback ****************************
		private void onRoomGroupSubscribe(string groupId, List<Room> newRooms)
		{
			// List.ToString yields the type name, so this line shows no room details.
			logMgr.logInfo("onRoomGroupSubscribe groupId=" + groupId + ", newRooms=" + newRooms);
		}
		
		private void onRoomGroupSubscribeError(string errorMessage, short errorCode)
		{
			logMgr.logInfo("onRoomGroupSubscribeError errorMessage=" + errorMessage + ", errorCode=" + errorCode);
		}
		
		private void onRoomGroupUnsubscribe(string groupId)
		{
			logMgr.logInfo("onRoomGroupUnsubscribe groupId=" + groupId);
		}
		
		private void onRoomGroupUnsubscribeError(string errorMessage, short errorCode)
		{
			logMgr.logInfo("onRoomGroupUnsubscribeError errorMessage=" + errorMessage + ", errorCode=" + errorCode);
		}
		
		/// <summary>
		/// The rooms list prints the same way, as its type name.
		/// </summary>
		private void onRoomFindResult(List<Room> rooms)
		{
			logMgr.logInfo("onRoomFindResult rooms=" + rooms);
		}

        /// <summary>
        /// Full refresh used when a room is added or joined; each label is set only when its
        /// variable exists, so a missing variable leaves the old text in place.
        /// </summary>
        private void updateRoomVariableLabel(Room room)
        {
        	// room state
            if (room.ContainsVariable("state"))
            {
            	roomStateLabel.text = "state:" + room.GetVariable("state").GetStringValue();
            }
            
            // room pot
            if (room.ContainsVariable("pots"))
            {
            	int allPotAmount = 0;
            	// pots is an array of Pot objects, summed into one total: pots of 100 and 40 show
            	// "pots:140", and an empty array shows "pots:0".
            	SFSArray pots = (SFSArray) room.GetVariable("pots").GetSFSArrayValue();
            	for (int i = 0; i < pots.Size(); i++)
            	{
            		Pot pot = (Pot) pots.GetClass(i);
            		allPotAmount += pot.getPotAmount();
            	}
            	roomMainPotLabel.text = "pots:" + allPotAmount;
            }

            // current bet
            if (room.ContainsVariable("currentBet"))
            {
            	roomCurrentBetLabel.text = "currentBet:" + room.GetVariable("currentBet").GetIntValue();
            }
            
            // stake
            if (room.ContainsVariable("stake"))
            {
            	roomStakeLabel.text = "stake:" + room.GetVariable("stake").GetIntValue();
            }
            
            // dealer
            if (room.ContainsVariable("dealer"))
            {
            	roomDealerLabel.text = "dealer:" + room.GetVariable("dealer").GetIntValue();
            }
            
            // admin
            if (room.ContainsVariable("admin"))
            {
            	roomAdminLabel.text = "admin:" + room.GetVariable("admin").GetStringValue();
            }
        }
        
        /// <summary>
        /// Both onRoomAdd and onRoomJoin log the room and then fill the room labels from every
        /// variable it holds.
        /// </summary>
        private void onRoomAdd(Room room)
        {
            logMgr.logInfo("onRoomAdd room=" + room);
            // update room variable
            updateRoomVariableLabel(room);
        }
        
        private void onRoomCreationError(string errorMessage, short errorCode)
		{
			logMgr.logInfo("onRoomCreationError errorMessage=" + errorMessage + ", errorCode=" + errorCode);
		}
		
		private void onRoomJoin(Room room)
		{
			logMgr.logInfo("onRoomJoin room=" + room);
			// update room variable
			updateRoomVariableLabel(room);
		}
		
		private void onRoomJoinError(string errorMessage, short errorCode)
		{
			logMgr.logInfo("onRoomJoinError errorMessage=" + errorMessage + ", errorCode=" + errorCode);
		}
        
        /// <summary>
        /// User enter, count and exit events only log.
        /// </summary>
        private void onUserEnterRoom(User user, Room room)
        {
            logMgr.logInfo("onUserEnterRoom user=" + user + ", Room=" + room);
        }
        
        private void onUserCountChange(Room room, int uCount, int sCount)
        {
            logMgr.logInfo("onUserCountChange room=" + room + ", uCount=" + uCount + ", sCount=" + sCount);
        }
        
        private void onUserExitRoom(User user, Room room)
        {
            logMgr.logInfo("onUserExitRoom user=" + user + ", Room=" + room);
        }

        #endregion  // room system callback

        #region **************************** game system callback ****************************
        /// <summary>
        /// Only the name is logged; the result, pot winners and back bet go unused.
        /// </summary>
        private void onShowdownBc(bool result, string description, ArrayList potWinners, int backBet)
        {
            logMgr.logInfo("onShowdownBc");
        }
        
		/// <summary>
		/// Every user's changes are logged, but only the local user's changes reach the labels.
		/// </summary>
		private void onUserVariablesUpdate(User user, ArrayList changedVars)
		{
			logMgr.logInfo("onUserVariablesUpdate user=" + user + ", changedVars=" + LogUtility.changedUserVariablesToString(user, changedVars));
			if (user.IsItMe)
			{
				// Each watched name is checked against changedVars; a listed variable that is now
				// null resets its label to the bare prefix.
				if (changedVars.Contains("holdCards"))
				{
					if (user.GetVariable("holdCards") == null)
					{
						playerCardLabel.text = "card:";
					}
					else
					{
						playerCardLabel.text = "card:" + LogUtility.sfsArrayToString(user.GetVariable("holdCards").GetSFSArrayValue());
					}
				}
				
				if (changedVars.Contains("bet"))
				{
					if (user.GetVariable("bet") == null)
					{
						playerBetLabel.text = "bet:";
					}
					else
					{
						playerBetLabel.text = "bet:" + user.GetVariable("bet").GetIntValue();
					}
				}
				
				if (changedVars.Contains("status"))
				{
					if (user.GetVariable("status") == null)
					{
						playerStatusLabel.text = "status:";
					}
					else
					{
						playerStatusLabel.text = "status:" + user.GetVariable("status").GetStringValue();
					}
				}
				
				if (changedVars.Contains("stack"))
				{
					if (user.GetVariable("stack") == null)
					{
						playerStackLabel.text = "stack:";
					}
					else
					{
						playerStackLabel.text = "stack:" + user.GetVariable("stack").GetIntValue();
					}
				}
				
			}
		}
		
		/// <summary>
		/// Unlike updateRoomVariableLabel, this touches only names listed in changedVars and clears
		/// a label when its variable is null.
		/// </summary>
		private void updateChangedRoomVariableLabel(Room room, ArrayList changedVars)
		{
			// Logs player, user and spectator counts as a warning on every room variable update.
			logMgr.logWarning("room player=" + room.PlayerList.Count + ", room user=" + room.UserList.Count + ", room spectator=" + room.SpectatorList.Count);
			if (changedVars.Contains("cards"))
			{
				if (room.GetVariable("cards") == null)
				{
					// Community cards clear to an empty string, with no prefix like the other
					// labels.
					communityCardLabel.text = string.Empty;
				}
				else
				{
					communityCardLabel.text = LogUtility.sfsArrayToString(room.GetVariable("cards").GetSFSArrayValue());
				}
			}
			
			
			if (changedVars.Contains("activeSeat"))
			{
				if (room.GetVariable("activeSeat") == null)
				{
					activePlayerLabel.text = "active:";
				}
				else
				{
					// Maps the active seat number to a player name by scanning the players' seatId
					// variables; a player without one has not taken a seat yet. If no player holds
					// that seat, the label shows no name.
					activePlayerLabel.text = "active:";
					// The loop never breaks, so if two players held the active seat the later one
					// in PlayerList would win; with activeSeat 3 and players in seats 1 and 3, the
					// seat 3 player is shown.
					for (int i = 0; i < room.PlayerList.Count; i++)
					{
						User player = room.PlayerList[i];
						if (player.GetVariable("seatId") != null && player.GetVariable("seatId").GetIntValue() == room.GetVariable("activeSeat").GetIntValue())
						{
							activePlayerLabel.text = "active: " + player.Name;
						}
					}
				}
			}

			// room state
			if (changedVars.Contains("state"))
			{
				if (room.GetVariable("state") == null)
				{
					roomStateLabel.text = "state:";
				}
				else
				{
					roomStateLabel.text = "state:" + room.GetVariable("state").GetStringValue();
				}
			}
			
			// room pot
			if (changedVars.Contains("pots"))
			{
				if (room.GetVariable("pots") == null)
				{
					roomMainPotLabel.text = "pots:";
				}
				else
				{
					// Same summing as the full refresh: each Pot amount adds to one total.
					int allPotAmount = 0;
	            	SFSArray pots = (SFSArray) room.GetVariable("pots").GetSFSArrayValue();
	            	for (int i = 0; i < pots.Size(); i++)
	            	{
	            		Pot pot = (Pot) pots.GetClass(i);
	            		allPotAmount += pot.getPotAmount();
	            	}
	            	roomMainPotLabel.text = "pots:" +allPotAmount;
				}
			}

			// current bet
			if (changedVars.Contains("currentBet"))
			{
				if (room.GetVariable("currentBet") == null)
				{
					roomCurrentBetLabel.text = "currentBet:";
				}
				else
				{
					roomCurrentBetLabel.text = "currentBet:" + room.GetVariable("currentBet").GetIntValue();
				}
			}
			
			// stake
			if (changedVars.Contains("stake"))
			{
				if (room.GetVariable("stake") == null)
				{
					roomStakeLabel.text = "stake:";
				}
				else
				{
					roomStakeLabel.text = "stake:" + room.GetVariable("stake").GetIntValue();
				}
			}
			
			// dealer
			if (changedVars.Contains("dealer"))
			{
				if (room.GetVariable("dealer") == null)
				{
					roomDealerLabel.text = "dealer:";
				}
				else
				{
					roomDealerLabel.text = "dealer:" + room.GetVariable("dealer").GetIntValue();
				}
			}
			
			// admin
			if (changedVars.Contains("admin"))
			{
				if (room.GetVariable("admin") == null)
				{
					roomAdminLabel.text = "admin:";
				}
				else
				{
					roomAdminLabel.text = "admin:" + room.GetVariable("admin").GetStringValue();
				}
			}
		}
		
		private void onRoomVariablesUpdate(Room room, ArrayList changedVars)
		{
			// Logs the changed names with their values, then updates only the matching labels.
			logMgr.logInfo("onRoomVariablesUpdate room=" + room + ", changedVars=" + LogUtility.changedRoomVariablesToString(room, changedVars));
			updateChangedRoomVariableLabel(room, changedVars);
		}

        #endregion  // game system callback

		/////////////////////////testcode//////////////////////
        #region testcode
		public void onKillConnectionClicked()
		{
			// Used by the kill-connection button to cut the connection from this client.
			commonHdl._killConnection();
		}

		private void OnApplicationQuit()
		{
			// Reuses the disconnect button path, so quitting calls commonHdl.disconnect() through
			// it.
			onDisconnectButtonClicked();
		}
        #endregion
    }
}
