/*
 * Turns SmartFox server events for a card table into typed callbacks for the game client.
 * registerEventListener hooks this object to a SmartFox client: extension replies reach
 * parseExtensionResponse, which picks a parse method by the "cmd" string, while built-in
 * variable-update and spectator/player switch events go straight to their own parse methods. Each
 * parse method reads values from the event, logs them when isDebugMode is on, then calls the one
 * delegate stored by the matching setter. An unset callback means the event is parsed and possibly
 * logged but otherwise dropped, so the setters must be called before the events they care about
 * arrive.
 */
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Logging;
using Sfs2X.Util;
using System.Collections;
using com.dalneVex.valvaNix.client.utility;
using UnityEngine;
using com.dalneVex.valvaNix.client.utility.logger;

namespace com.dalneVex.valvaNix.client.messageHandler.gameSystem
{
    /// <summary>
    /// The only state kept here is one delegate slot per event; isDebugMode and logMgr are used
    /// unqualified and are not declared in this class.
    /// </summary>
    public class GameSystemListener : BaseSystemListener
    {            
        /// <summary>
        /// Each delegate's parameters mirror the values its parse method extracts; wherever a bool
        /// result appears, it is true only when the server's "result" string equals "success"
        /// exactly, and false for any other value.
        /// </summary>
        public delegate void OnUserVariablesUpdate(User user, ArrayList changedVars);
        public delegate void OnRoomVariablesUpdate(Room room, ArrayList changedVars);
        public delegate void OnPlayerToSpectator(Room room, User user);
        public delegate void OnPlayerToSpectatorError(string errorMessage, short errorCode);
        /// <summary>
        /// amount is read with GetLong and seatId with GetInt from the same reply object.
        /// </summary>
        public delegate void OnSitDownRs(bool result, string description, long amount, int seatId);
        public delegate void OnStandUpRs(bool result, string description, long amount);
        public delegate void OnSpectatorToPlayer(Room room, User user, int playerId);
        public delegate void OnSpectatorToPlayerError(string errorMessage, short errorCode);
        public delegate void OnStartGameRs(bool result, string description);
        public delegate void OnStartTurnRs(bool result, string description);
        public delegate void OnFoldRs(bool result, string description);
        public delegate void OnCheckRs(bool result, string description);
        public delegate void OnCallRs(bool result, string description);
        public delegate void OnBetRs(bool result, string description);
        public delegate void OnRaiseRs(bool result, string description);
        /// <summary>
        /// When the showdown result is not "success", potWinners arrives as null and backBet as 0.
        /// </summary>
        public delegate void OnShowdownBc(bool result, string description, ArrayList potWinners,int backBet);
        public delegate void OnTipTheDealerRs(bool result, string description);
        public delegate void OnTipTheDealerBc(int seatId);
        public delegate void OnSendPublicChatMessageRs(bool result, string description);
        public delegate void OnSendPublicChatMessageBc(string senderName, string message);
        /// <summary>
        /// levelUpAmount receives the server's "currentStake" field.
        /// </summary>
        public delegate void OnStakeCounterRs(bool result, string description, int levelUpAmount);
        public delegate void OnRequestAddOnRs(bool result, string description, int seatId, int newStack, bool isRebuy, int userId);
        /// <summary>
        /// The order is chip, credit, gem, rank, which differs from the order the parser reads the
        /// keys.
        /// </summary>
        public delegate void OnRequestRewardRs(bool result, string description, int chip, int credit, int gem, int rank);

        /// <summary>
        /// Each field holds at most one subscriber; a setter overwrites whatever was stored before,
        /// and the parse methods check for null before invoking.
        /// </summary>
        private OnUserVariablesUpdate onUserVariablesUpdate = null;
        private OnSitDownRs onSitDownRs = null;
        private OnStandUpRs onStandUpRs = null;
        private OnSpectatorToPlayer onSpectatorToPlayer = null;
        private OnSpectatorToPlayerError onSpectatorToPlayerError = null;
        private OnPlayerToSpectator onPlayerToSpectator = null;
        private OnPlayerToSpectatorError onPlayerToSpectatorError = null;
        private OnRoomVariablesUpdate onRoomVariablesUpdate = null;
        private OnStartGameRs onStartGameRs = null;
        private OnStartTurnRs onStartTurnRs = null;
        private OnFoldRs onFoldRs = null;
        private OnCheckRs onCheckRs = null;
        private OnCallRs onCallRs = null;
        private OnBetRs onBetRs = null;
        private OnRaiseRs onRaiseRs = null;
        private OnShowdownBc onShowdownBc = null;
        private OnTipTheDealerRs onTipTheDealerRs = null;
        private OnTipTheDealerBc onTipTheDealerBc = null;
        private OnSendPublicChatMessageRs onSendPublicChatMessageRs = null;
        private OnSendPublicChatMessageBc onSendPublicChatMessageBc = null;
        private OnStakeCounterRs onStakeCounterRs = null;
        private OnRequestAddOnRs onRequestAddOnRs = null;
        private OnRequestRewardRs onRequestRewardRs = null;

        /// <summary>
        /// Until this runs, no events reach this listener; the base registration runs first, then
        /// the seven SmartFox event types below are bound.
        /// </summary>
        public override void registerEventListener(SmartFox smartFox)
        {
            base.registerEventListener(smartFox);
            // Binding EXTENSION_RESPONSE to the override below means every server extension reply
            // passes through the cmd comparison chain.
            smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, parseExtensionResponse);
            smartFox.AddEventListener(SFSEvent.USER_VARIABLES_UPDATE, parseUserVariablesUpdate);
            smartFox.AddEventListener(SFSEvent.ROOM_VARIABLES_UPDATE, parseRoomVariablesUpdate);
            smartFox.AddEventListener(SFSEvent.SPECTATOR_TO_PLAYER, parseSpectatorToPlayer);
            smartFox.AddEventListener(SFSEvent.SPECTATOR_TO_PLAYER_ERROR, parseSpectatorToPlayerError);
            smartFox.AddEventListener(SFSEvent.PLAYER_TO_SPECTATOR, parsePlayerToSpectator);
            smartFox.AddEventListener(SFSEvent.PLAYER_TO_SPECTATOR_ERROR, parsePlayerToSpectatorError);
        }
        /*So sánh cmd từ evt có "cmd" là bài pass nào*/
        protected override void parseExtensionResponse(BaseEvent evt)
        {
            // Reads the command name from the reply; the game data itself sits separately under
            // "params" and is read by each parse method.
            string cmd = (string)evt.Params["cmd"];
            
            // The checks are independent ifs, but cmd can equal at most one literal, so at most
            // one parser runs, and a command not listed here is ignored.
            if (cmd == "sitDownRs")
            {
                parseSitDownRs(evt);
            }
            if (cmd == "standUpRs")
            {
                parseStandUpRs(evt);
            }
            if (cmd == "startGameRs")
            {
                parseStartGameRs(evt);
            }
            if (cmd == "startTurnRs")
            {
                parseStartTurnRs(evt);
            }
            if (cmd == "foldRs")
            {
                parseFoldRs(evt);
            }
            if (cmd == "checkRs")
            {
                parseCheckRs(evt);
            }
            if (cmd == "callRs")
            {
                parseCallRs(evt);
            }
            if (cmd == "betRs")
            {
                parseBetRs(evt);
            }
            if (cmd == "raiseRs")
            {
                parseRaiseRs(evt);
            }
            if (cmd == "showdownBc")
            {
                parseShowdownBc(evt);
            }
            if (cmd == "tipTheDealerRs")
            {
                parseTipTheDealerRs(evt);
            }
            if (cmd == "tipTheDealerBc")
            {
                parseTipTheDealerBc(evt);
            }
            if (cmd == "stakeCounterRs")
            {
                parseStakeCounterRs(evt);
            }
            if (cmd == "requestAddOnRs")
            {
                parseRequestAddOnRs(evt);
            }
            if (cmd == "requestRewardRs")
            {
                parseRequestRewardRs(evt);
            }
        }
        /// <summary>
        /// Reads the four reward numbers and the result from "params" before logging, so the log
        /// shows exactly what the callback receives.
        /// </summary>
        private void parseRequestRewardRs(BaseEvent evt)
        {
            ISFSObject fsDataClient = (SFSObject)evt.Params["params"];

            bool result = fsDataClient.GetUtfString("result") == "success";
            string description = fsDataClient.GetUtfString("description");
            int rewardChip = fsDataClient.GetInt("rewardChip");
            int rewardGem = fsDataClient.GetInt("rewardGem");
            int rewardCredit = fsDataClient.GetInt("rewardCredit");
            int rank = fsDataClient.GetInt("rank");
            if (isDebugMode())
            {
                logMgr.logIncomingInfo("GameSystemListener.parseRequestRewardRs result=" + result + ", description=" + description + ", rewardChip =" + rewardChip + ", rewardGem =" + rewardGem + ", rewardCredit =" + rewardCredit + ", rank =" + rank);
            }
            if (onRequestRewardRs != null)
            {
                // Keys are read chip, gem, credit, but passed chip, credit, gem to match the
                // delegate's parameter order; swapping these would mix up currencies.
                onRequestRewardRs(result, description, rewardChip, rewardCredit, rewardGem, rank);
            }
        }

        /// <summary>
        /// Reads the add-on/rebuy reply; the log line shows seat and stack but not isRebuy or
        /// userId.
        /// </summary>
        private void parseRequestAddOnRs(BaseEvent evt)
        {    
            ISFSObject fsDataClient = (SFSObject)evt.Params["params"];

            bool result = fsDataClient.GetUtfString("result") == "success";
            string description = fsDataClient.GetUtfString("description");
            bool isRebuy = fsDataClient.GetBool("isRebuy");
            int seatId = fsDataClient.GetInt("seatId");
            int userId = fsDataClient.GetInt("userId");
            // The server sends the stack as a float, which is rounded to the nearest int; Unity's
            // Mathf.Round sends halves to the even neighbour, so 1999.6 becomes 2000 and 2.5
            // becomes 2.
            int newStack = (int)Mathf.Round(fsDataClient.GetFloat("newStack"));
            if (isDebugMode())
            {
                logMgr.logIncomingInfo("GameSystemListener.parseRequestAddOnRs result=" + result + ", description=" + description + ", seatId =" + seatId + ", newStack =" + newStack );
            }
            if (onRequestAddOnRs != null)
            {
                onRequestAddOnRs(result, description, seatId, newStack, isRebuy, userId);
            }
        }

        /// <summary>
        /// Forwards the success flag, description and the "currentStake" int.
        /// </summary>
        private void parseStakeCounterRs(BaseEvent evt)
        {  
            ISFSObject fsDataClient = (SFSObject)evt.Params["params"];

            bool result = fsDataClient.GetUtfString("result") == "success";
            string description = fsDataClient.GetUtfString("description");
            int currentStake = fsDataClient.GetInt("currentStake");
            if (isDebugMode())
            {
                logMgr.logIncomingInfo("GameSystemListener.parseStakeCounterRs result=" + result + ", description=" + description + ", currentStake =" + currentStake);
            }
            if (onStakeCounterRs != null)
            {
                // currentStake fills the delegate's levelUpAmount slot.
                onStakeCounterRs(result, description, currentStake);
            }


        }

        /// <summary>
        /// Each setter replaces the previous subscriber instead of adding to it; passing null stops
        /// delivery of that event.
        /// </summary>
        public void setOnRequestAddOnRs(OnRequestAddOnRs onRequestAddOnRs)
        {
            this.onRequestAddOnRs = onRequestAddOnRs;
        }

        public void setOnRequestRewardRs(OnRequestRewardRs onRequestRewardRs)
        {
            this.onRequestRewardRs = onRequestRewardRs;
        }

        public void setOnStakeCounterRs(OnStakeCounterRs onStakeCounterRs)
        {
            this.onStakeCounterRs = onStakeCounterRs;
        }

        public void setOnUserVariablesUpdate(OnUserVariablesUpdate onUserVariablesUpdate)
        {
            this.onUserVariablesUpdate = onUserVariablesUpdate;
        }

        /// <summary>
        /// Handles SmartFox's built-in user-variable event, whose "changedVars" list names the
        /// variables that changed on that user; both values are passed through uncopied.
        /// </summary>
        private void parseUserVariablesUpdate(BaseEvent evt)
        {
            if (isDebugMode())
            {
                logMgr.logIncomingInfo("GameSystemListener.parseUserVariablesUpdate user=" + evt.Params["user"] +
                                        ", changedVars=" + LogUtility.changedUserVariablesToString((User)evt.Params["user"], (ArrayList)evt.Params["changedVars"]));
            }
            if (onUserVariablesUpdate != null)
            {
                // The user and list are cast again here rather than reused from the log branch, so
                // this line works whether or not debug mode is on.
                onUserVariablesUpdate((User)evt.Params["user"], (ArrayList)evt.Params["changedVars"]);
            }
        }

        public void setOnRoomVariablesUpdate(OnRoomVariablesUpdate onRoomVariablesUpdate)
        {
            this.onRoomVariablesUpdate = onRoomVariablesUpdate;
        }

        /// <summary>
        /// Same pattern as the user-variable handler, but for room variables keyed by "room".
        /// </summary>
        private void parseRoomVariablesUpdate(BaseEvent evt)
        {
            if (isDebugMode())
            {
                logMgr.logIncomingInfo("GameSystemListener.parseRoomVariablesUpdate room=" + evt.Params["room"] +
                                        ", changedVars=" + LogUtility.changedRoomVariablesToString((Room)evt.Params["room"], (ArrayList)evt.Params["changedVars"]));
            }
            if (onRoomVariablesUpdate != null)
            {
                onRoomVariablesUpdate((Room)evt.Params["room"], (ArrayList)evt.Params["changedVars"]);
            }
        }

        public void setOnSitDownRs(OnSitDownRs onSitDownRs)
        {
            this.onSitDownRs = onSitDownRs;
        }

        /// <summary>
        /// Reads the sit-down reply lazily: each field is fetched from "params" only at the moment
        /// the callback is invoked.
        /// </summary>
        private void parseSitDownRs(BaseEvent evt)
        {
            ISFSObject fsDataClient = (ISFSObject)evt.Params["params"];
            if (isDebugMode())
            {
                logMgr.logIncomingInfo("GameSystemListener.parseSitDownRs params=" + LogUtility.sfsObjectToString(fsDataClient));
            }
            if (onSitDownRs != null)
            {
                onSitDownRs(fsDataClient.GetUtfString("result") == "success", fsDataClient.GetUtfString("description"), fsDataClient.GetLong("amount"), fsDataClient.GetInt("seatId"));
                // This Unity console line is written whenever a callback is set, regardless of
                // isDebugMode, and fetches seatId a second time.
                Debug.Log( "260 :  " + fsDataClient.GetInt("seatId"));
            }
        }


        public void setOnStandUpRs(OnStandUpRs onStandUpRs)
        {
            this.onStandUpRs = onStandUpRs;
        }

        /// <summary>
        /// Like the sit-down parser, but forwards no seat id.
        /// </summary>
        private void parseStandUpRs(BaseEvent evt)
        {
            ISFSObject fsDataClient = (ISFSObject)evt.Params["params"];
            if (isDebugMode())
            {
                logMgr.logIncomingInfo("GameSystemListener.parseStandUpRs params=" + LogUtility.sfsObjectToString(fsDataClient));
            }
            if (onStandUpRs != null)
            {
                onStandUpRs(fsDataClient.GetUtfString("result") == "success", fsDataClient.GetUtfString("description"), fsDataClient.GetLong("amount"));
            }
        }

        public void setOnStartGameRs(OnStartGameRs onStartGameRs)
        {
            this.onStartGameRs = onStartGameRs;
        }

        /// <summary>
        /// The start-game, start-turn, fold, check, call, bet and raise parsers all share this
        /// shape: log the whole "params" object, then forward only the success flag and
        /// description.
        /// </summary>
        private void parseStartGameRs(BaseEvent evt)
        {
            ISFSObject fsDataClient = (ISFSObject)evt.Params["params"];
            if (isDebugMode())
            {
                logMgr.logIncomingInfo("GameSystemListener.parseStartGameRs params=" + LogUtility.sfsObjectToString(fsDataClient));
            }
            if (onStartGameRs != null)
            {
                onStartGameRs(fsDataClient.GetUtfString("result") == "success", fsDataClient.GetUtfString("description"));
            }
        }

        public void setOnStartTurnRs(OnStartTurnRs onStartTurnRs)
        {
            this.onStartTurnRs = onStartTurnRs;
        }

        /// <summary>
        /// Turn replies carry no extra data beyond result and description.
        /// </summary>
        private void parseStartTurnRs(BaseEvent evt)
        {
            ISFSObject fsDataClient = (ISFSObject)evt.Params["params"];
            if (isDebugMode())
            {
                logMgr.logIncomingInfo("GameSystemListener.parseStartTurnRs params=" + LogUtility.sfsObjectToString(fsDataClient));
            }
            if (onStartTurnRs != null)
            {
                onStartTurnRs(fsDataClient.GetUtfString("result") == "success", fsDataClient.GetUtfString("description"));
            }
        }

        public void setOnFoldRs(OnFoldRs onFoldRs)
        {
            this.onFoldRs = onFoldRs;
        }

        /// <summary>
        /// A fold reply's success flag is all a subscriber learns here; any resulting table change
        /// must come through other events.
        /// </summary>
        private void parseFoldRs(BaseEvent evt)
        {
            ISFSObject fsDataClient = (ISFSObject)evt.Params["params"];
            if (isDebugMode())
            {
                logMgr.logIncomingInfo("GameSystemListener.parseFoldRs params=" + LogUtility.sfsObjectToString(fsDataClient));
            }
            if (onFoldRs != null)
            {
                onFoldRs(fsDataClient.GetUtfString("result") == "success", fsDataClient.GetUtfString("description"));
            }
        }

        public void setOnCheckRs(OnCheckRs onCheckRs)
        {
            this.onCheckRs = onCheckRs;
        }

        private void parseCheckRs(BaseEvent evt)
        {
            ISFSObject fsDataClient = (ISFSObject)evt.Params["params"];
            if (isDebugMode())
            {
                logMgr.logIncomingInfo("GameSystemListener.parseCheckRs params=" + LogUtility.sfsObjectToString(fsDataClient));
            }
            if (onCheckRs != null)
            {
                onCheckRs(fsDataClient.GetUtfString("result") == "success", fsDataClient.GetUtfString("description"));
            }
        }

        public void setOnCallRs(OnCallRs onCallRs)
        {
            this.onCallRs = onCallRs;
        }

        private void parseCallRs(BaseEvent evt)
        {
            ISFSObject fsDataClient = (ISFSObject)evt.Params["params"];
            if (isDebugMode())
            {
                logMgr.logIncomingInfo("GameSystemListener.parseCallRs params=" + LogUtility.sfsObjectToString(fsDataClient));
            }
            if (onCallRs != null)
            {
                onCallRs(fsDataClient.GetUtfString("result") == "success", fsDataClient.GetUtfString("description"));
            }
        }

        public void setOnBetRs(OnBetRs onBetRs)
        {
            this.onBetRs = onBetRs;
        }

        /// <summary>
        /// Bet and raise replies do not forward any amount, only whether the server accepted the
        /// action.
        /// </summary>
        private void parseBetRs(BaseEvent evt)
        {
            ISFSObject fsDataClient = (ISFSObject)evt.Params["params"];
            if (isDebugMode())
            {
                logMgr.logIncomingInfo("GameSystemListener.parseBetRs params=" + LogUtility.sfsObjectToString(fsDataClient));
            }
            if (onBetRs != null)
            {
                onBetRs(fsDataClient.GetUtfString("result") == "success", fsDataClient.GetUtfString("description"));
            }
        }

        public void setOnRaiseRs(OnRaiseRs onRaiseRs)
        {
            this.onRaiseRs = onRaiseRs;
        }

        private void parseRaiseRs(BaseEvent evt)
        {
            ISFSObject fsDataClient = (ISFSObject)evt.Params["params"];
            if (isDebugMode())
            {
                logMgr.logIncomingInfo("GameSystemListener.parseRaiseRs params=" + LogUtility.sfsObjectToString(fsDataClient));
            }
            if (onRaiseRs != null)
            {
                onRaiseRs(fsDataClient.GetUtfString("result") == "success", fsDataClient.GetUtfString("description"));
            }
        }

        public void setOnShowdownBc(OnShowdownBc onShowdownBc)
        {
            this.onShowdownBc = onShowdownBc;
        }

        /// <summary>
        /// The whole "params" object is logged before any field is read, so failed showdowns are
        /// logged too.
        /// </summary>
        private void parseShowdownBc(BaseEvent evt)
        {
            SFSObject fsDataClient = (SFSObject)evt.Params["params"];
            if (isDebugMode())
            {
                logMgr.logIncomingInfo("GameSystemListener.parseShowdownBc params=" + LogUtility.sfsObjectToString(fsDataClient));
            }

            string result = fsDataClient.GetUtfString("result");
            string description = fsDataClient.GetUtfString("description");
            int backBet = 0;
            ArrayList potWinners = null;
            // potWinners and backBet are read only on success; the array is converted to an
            // ArrayList by ConverterUtility, so subscribers must check the result flag before
            // touching the list.
            if (result == "success")
            {
                ISFSArray winners = fsDataClient.GetSFSArray("potWinners");
                potWinners = ConverterUtility.sfsArrayToArrayList(winners);
                backBet = fsDataClient.GetInt("backBet");
            }
            if (onShowdownBc != null)
            {
                onShowdownBc(result == "success", description, potWinners, backBet);
            }
        }

        public void setOnSpectatorToPlayer(OnSpectatorToPlayer onSpectatorToPlayer)
        {
            this.onSpectatorToPlayer = onSpectatorToPlayer;
        }

        /// <summary>
        /// Handles SmartFox's built-in spectator-to-player switch; the debug log dereferences Name
        /// on both room and user.
        /// </summary>
        private void parseSpectatorToPlayer(BaseEvent evt)
        {
            if (isDebugMode())
            {
                logMgr.logIncomingInfo("GameSystemListener.parseSpectatorToPlayer room=" + ((Room)evt.Params["room"]).Name +
                                        ", user=" + ((User)evt.Params["user"]).Name +
                                        ", playerId=" + (int)evt.Params["playerId"]);
            }
            if (onSpectatorToPlayer != null)
            {
                // playerId is unboxed directly as int from the event parameters.
                onSpectatorToPlayer((Room)evt.Params["room"], (User)evt.Params["user"], (int)evt.Params["playerId"]);
            }
        }

        public void setOnSpectatorToPlayerError(OnSpectatorToPlayerError onSpectatorToPlayerError)
        {
            this.onSpectatorToPlayerError = onSpectatorToPlayerError;
        }

        /// <summary>
        /// errorCode is unboxed as short, matching the delegate's type.
        /// </summary>
        private void parseSpectatorToPlayerError(BaseEvent evt)
        {
            if (isDebugMode())
            {
                logMgr.logIncomingInfo("GameSystemListener.parseSpectatorToPlayerError errorMessage=" + evt.Params["errorMessage"] +
                                        ", errorCode=" + evt.Params["errorCode"]);
            }
            if (onSpectatorToPlayerError != null)
            {
                onSpectatorToPlayerError((string)evt.Params["errorMessage"], (short)evt.Params["errorCode"]);
            }
        }

        public void setOnPlayerToSpectator(OnPlayerToSpectator onPlayerToSpectator)
        {
            this.onPlayerToSpectator = onPlayerToSpectator;
        }

        /// <summary>
        /// Reverse of the spectator-to-player switch; no player id is involved.
        /// </summary>
        private void parsePlayerToSpectator(BaseEvent evt)
        {
            if (isDebugMode())
            {
                logMgr.logIncomingInfo("GameSystemListener.parsePlayerToSpectator room=" + ((Room)evt.Params["room"]).Name +
                                        ", user=" + ((User)evt.Params["user"]).Name);
            }
            if (onPlayerToSpectator != null)
            {
                onPlayerToSpectator((Room)evt.Params["room"], (User)evt.Params["user"]);
            }
        }

        public void setOnPlayerToSpectatorError(OnPlayerToSpectatorError onPlayerToSpectatorError)
        {
            this.onPlayerToSpectatorError = onPlayerToSpectatorError;
        }

        /// <summary>
        /// Same unboxing as the spectator-to-player error: string message, short code.
        /// </summary>
        private void parsePlayerToSpectatorError(BaseEvent evt)
        {
            if (isDebugMode())
            {
                logMgr.logIncomingInfo("GameSystemListener.parsePlayerToSpectatorError params=" + evt.Params["errorMessage"] +
                                        ", errorCode=" + evt.Params["errorCode"]);
            }
            if (onPlayerToSpectatorError != null)
            {
                onPlayerToSpectatorError((string)evt.Params["errorMessage"], (short)evt.Params["errorCode"]);
            }
        }

        public void setOnTipTheDealerRs(OnTipTheDealerRs onTipTheDealerRs)
        {
            this.onTipTheDealerRs = onTipTheDealerRs;
        }

        /// <summary>
        /// Unlike most parsers, the result and description are read after logging and then
        /// compared, so the callback gets true only for "success".
        /// </summary>
        private void parseTipTheDealerRs(BaseEvent evt)
        {
            SFSObject fsDataClient = (SFSObject)evt.Params["params"];
            if (isDebugMode())
            {
                logMgr.logIncomingInfo("GameSystemListener.parseOnTipTheDealerRs params=" + LogUtility.sfsObjectToString(fsDataClient));
            }

            string result = fsDataClient.GetUtfString("result");
            string description = fsDataClient.GetUtfString("description");

            if (onTipTheDealerRs != null)
            {
                onTipTheDealerRs(result == "success", description);
            }
        }

        public void setOnTipTheDealerBc(OnTipTheDealerBc onTipTheDealerBc)
        {
            this.onTipTheDealerBc = onTipTheDealerBc;
        }

        /// <summary>
        /// The tip broadcast carries only a seat id and no result field, so it is forwarded without
        /// any success check.
        /// </summary>
        private void parseTipTheDealerBc(BaseEvent evt)
        {
            SFSObject fsDataClient = (SFSObject)evt.Params["params"];
            if (isDebugMode())
            {
                logMgr.logIncomingInfo("GameSystemListener.parseOnTipTheDealerBc params=" + LogUtility.sfsObjectToString(fsDataClient));
            }

            int seatId = fsDataClient.GetInt("seatId");
            
            if (onTipTheDealerBc != null)
            {
                onTipTheDealerBc(seatId);
            }
        }
    }
}
