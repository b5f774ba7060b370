/*
 * Runs one simulated player as a chain of SmartFox events. initial builds the connection and
 * registers the handlers, startTest stores the player's settings and connects, and Update delivers
 * the queued events. A successful connection leads to an account login, through crypto init when
 * encryption is on. Each login bumps session and starts enterRoom, which waits delaySeconds,
 * creates the room if this client is the creator, and joins it; onRoomJoin then sends sitDown for
 * players. A failed or lost connection retries after LoadServerTool.reconnectingTime until
 * closeClient sets isClosed, while addCCU and removeCCU follow logins, logouts, lost connections
 * and closing.
 */
using UnityEngine;
using System.Collections;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;
using Sfs2X.Protocol.Serialization;
using com.dalneVex.valvaNix.client.security;
using com.dalneVex.valvaNix.client.utility.logger;
using com.dalneVex.valvaNix.client.messageHandler.roomSystem;

namespace com.dalneVex.valvaNix.client.loadServerTool
{
    /// <summary>
    /// One simulated player of LoadServerTool on its own SmartFox connection: connect, crypto, account login,
    /// then after its delay the creator creates the room, everyone joins it and players sit at their seat.
    /// </summary>
    public class LoadServerClient : MonoBehaviour {

        private SmartFox smartFox;
        private RoomSystemHandler roomHdl;
        private LogManager logMgr;

        private string username = string.Empty;
        private string password;
        private bool isCreater;
        private string roomName;
        private int delaySeconds;
        private int clientVersion;
        private bool isSpectator;
        private int seatId;

        /// <summary>
        /// Set only by closeClient; it stops pending reconnects and room steps.
        /// </summary>
        private bool isClosed = false;
        // Counts logins, so a room step left waiting from a lost session does not run after a reconnect.
        private int session = 0;

        /// <summary>
        /// Must run before startTest, because it creates logMgr and smartFox, which startTest and
        /// connect use.
        /// </summary>
        public void initial() {
            logMgr = LogManager.getSingleton();
            // As NetworkManager.initialize does: class objects of the login reply map onto this assembly.
            DefaultSFSDataSerializer.RunningAssembly = typeof(LoadServerClient).Assembly;
            smartFox = new SmartFox();
            // Events are queued and delivered only when Update calls ProcessEvents, so the
            // handlers run on the main thread and can start coroutines.
            smartFox.ThreadSafeMode = true;
            // No HTTP tunnel fallback: only the socket connection is used.
            smartFox.UseBlueBox = false;
            smartFox.AddEventListener(SFSEvent.CONNECTION, onConnection);
            smartFox.AddEventListener(SFSEvent.CRYPTO_INIT, onCryptoInit);
            smartFox.AddEventListener(SFSEvent.CONNECTION_LOST, onConnectionLost);
            smartFox.AddEventListener(SFSEvent.LOGIN, onLogin);
            // Login errors and join errors are only logged, so such a client stays connected and
            // idle.
            smartFox.AddEventListener(SFSEvent.LOGIN_ERROR, onError);
            smartFox.AddEventListener(SFSEvent.LOGOUT, onLogout);
            smartFox.AddEventListener(SFSEvent.ROOM_JOIN, onRoomJoin);
            smartFox.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, onError);
            smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, onExtensionResponse);
            // The game's own room requests, sent through this client's connection.
            roomHdl = new RoomSystemHandler();
            roomHdl.initialize(smartFox);
        }

        public void startTest(string username, string password, bool isCreater, string roomName, int delaySeconds, int clientVersion, bool isSpectator, int seatId) {
            this.username = username;
            this.password = password;
            this.isCreater = isCreater;
            this.roomName = roomName;
            this.delaySeconds = delaySeconds;
            this.clientVersion = clientVersion;
            this.isSpectator = isSpectator;
            this.seatId = seatId;
            logMgr.logInfo("LoadServerClient.startTest " + username + " room=" + roomName + " creater=" + isCreater + " spectator=" + isSpectator + " seat=" + seatId + " delay=" + delaySeconds + " version=" + clientVersion);
            connect();
        }

        public void closeClient() {
            isClosed = true;
            // isClosed is set first, so a connection lost event raised by this disconnect starts
            // no reconnect.
            LoadServerTool.removeCCU(username);
            if (smartFox != null && smartFox.IsConnected) {
                smartFox.Disconnect();
            }
        }

        private void Update() {
            if (smartFox != null) {
                smartFox.ProcessEvents();
            }
        }

        private void connect() {
            smartFox.Connect(NetworkConstant.getNetworkConfigData());
        }

        private IEnumerator reconnect() {
            // isClosed is checked after the wait, so a client closed in the meantime does not
            // connect again.
            yield return new WaitForSeconds(LoadServerTool.reconnectingTime);
            if (!isClosed) {
                logMgr.logInfo("LoadServerClient.reconnect " + username);
                connect();
            }
        }

        private void onConnection(BaseEvent evt) {
            bool success = (bool)evt.Params["success"];
            logMgr.logIncomingInfo("LoadServerClient.onConnection " + username + " success=" + success);
            if (!success) {
                StartCoroutine(reconnect());
            } else if (NetworkConstant.useEncryption) {
                smartFox.InitCrypto();
            } else {
                login();
            }
        }

        private void onCryptoInit(BaseEvent evt) {
            bool success = (bool)evt.Params["success"];
            logMgr.logIncomingInfo("LoadServerClient.onCryptoInit " + username + " success=" + success);
            // A failed crypto init is only logged: there is no retry, and the client stays
            // connected without logging in.
            if (success) {
                login();
            }
        }

        /// <summary>
        /// Sends on this client's connection the account login that AccountSystemHandler.accLogin sends.
        /// </summary>
        private void login() {
            ISFSObject paramz = SFSObject.NewInstance();
            paramz.PutUtfString("username", username);
            paramz.PutUtfString("loginType", "account");
            // The password travels in the parameters as the bytes from
            // OnlinePokerGameSecurity.encryptRsa; the LoginRequest's own password argument is
            // empty.
            paramz.PutByteArray("password", new ByteArray(OnlinePokerGameSecurity.encryptRsa(password)));
            paramz.PutBool("resume", false);
            paramz.PutUtfString("onesignalId", string.Empty);
            paramz.PutInt("clientVersion", clientVersion);
            logMgr.logOutgoingInfo("LoadServerClient.login username=" + username + ", password=***, version=" + clientVersion);
            smartFox.Send(new LoginRequest(username, string.Empty, NetworkConstant.ONLINE_POKER_GAME_ZONE, paramz));
        }

        private void onLogin(BaseEvent evt) {
            logMgr.logIncomingInfo("LoadServerClient.onLogin " + username);
            LoadServerTool.addCCU(username);
            // Each login gets a new session number, and the enterRoom started with it stops if
            // another login happened before its delay ended.
            session += 1;
            StartCoroutine(enterRoom(session));
        }

        private void onLogout(BaseEvent evt) {
            logMgr.logIncomingInfo("LoadServerClient.onLogout " + username);
            // A logout lowers the count but, unlike a lost connection, starts no reconnect.
            LoadServerTool.removeCCU(username);
        }

        private void onConnectionLost(BaseEvent evt) {
            logMgr.logIncomingInfo("LoadServerClient.onConnectionLost " + username + " reason=" + evt.Params["reason"]);
            LoadServerTool.removeCCU(username);
            if (!isClosed) {
                StartCoroutine(reconnect());
            }
        }

        private IEnumerator enterRoom(int loginSession) {
            yield return new WaitForSeconds(delaySeconds);
            // With delaySeconds 10, a connection lost at 3 s and a reconnect logged in at 8 s, the
            // first enterRoom wakes at 10 s holding session 1 against 2 and stops; only the second
            // one, waking at 18 s, goes on.
            if (isClosed || loginSession != session || !smartFox.IsConnected) {
                yield break;
            }
            if (isCreater) {
                // Nine seats, or five when LoadServerTool.isFivePGame is set.
                short maxSeat = 9;
                if (LoadServerTool.isFivePGame) {
                    maxSeat = 5;
                }
                // A chip room in the "cash" group with no password, with LoadServerTool.stake as
                // the small blind and its buy-in limits.
                roomHdl.createRoom(roomName, maxSeat, string.Empty, LoadServerTool.stake, LoadServerTool.minBuyIn, LoadServerTool.maxBuyIn, "chip", LoadServerTool.isFastGame, "cash");
            }
            // Joins as a spectator, as the game does; players then sit down.
            roomHdl.joinRoom(roomName, string.Empty);
        }

        /// <summary>
        /// On joining, a player sends on this client's connection the "sitDown" request that GameSystemHandler.sitDown sends.
        /// </summary>
        private void onRoomJoin(BaseEvent evt) {
            Room room = (Room)evt.Params["room"];
            logMgr.logIncomingInfo("LoadServerClient.onRoomJoin " + username + " room=" + room.Name);
            // Spectators stay in the room and send nothing.
            if (!isSpectator) {
                SFSObject objOut = SFSObject.NewInstance();
                objOut.PutInt("seatId", seatId);
                objOut.PutUtfString("currency", "chip");
                // Sits with LoadServerTool.minBuyIn as both the stack and the rebuy amount,
                // without auto rebuy.
                objOut.PutInt("stack", LoadServerTool.minBuyIn);
                objOut.PutBool("autoRebuy", false);
                objOut.PutBool("isBuyIn", false);
                objOut.PutInt("rebuy", LoadServerTool.minBuyIn);
                logMgr.logOutgoingInfo("LoadServerClient.sitDown " + username + " seatId=" + seatId);
                smartFox.Send(new ExtensionRequest("sitDown", objOut, room));
            }
        }

        private void onExtensionResponse(BaseEvent evt) {
            ISFSObject responseParams = (ISFSObject)evt.Params["params"];
            // Extension replies are only logged; the client does not act on them.
            logMgr.logIncomingInfo("LoadServerClient.onExtensionResponse " + username + " cmd=" + evt.Params["cmd"] + " params=" + LogUtility.sfsObjectToString(responseParams));
        }

        private void onError(BaseEvent evt) {
            logMgr.logError("LoadServerClient " + username + " " + evt.Type + " errorMessage=" + evt.Params["errorMessage"]);
        }
    }
}
