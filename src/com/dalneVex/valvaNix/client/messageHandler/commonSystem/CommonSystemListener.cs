using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using com.dalneVex.valvaNix.client.utility.logger;
using Sfs2X.Logging;

namespace com.dalneVex.valvaNix.client.messageHandler.commonSystem
{
	/// <summary>
	/// Maps SmartFox connection, encryption, socket and log events, plus the common extension
	/// responses, onto optional callbacks and connection state changes. Each callback slot holds
	/// one delegate, and setting it again replaces the previous one.
	/// </summary>
	public class CommonSystemListener : BaseSystemListener {
		//---------define delegate----------//
		public delegate void OnConnection(bool result, string description);
		public delegate void OnCryptoInit(bool result, string description);
		public delegate void OnConnectionLost(string description);
		public delegate void OnSocketError(string description);
		public delegate void OnInvalidMessageRs(string description);
		public delegate void OnGetServerTimeRs(bool result, string description, string serverTime);
		public delegate void OnBroadcastMessageBc(string message);

		//--------------member------------//
		OnConnection onConnection;
		OnCryptoInit onCryptoInit;
		OnConnectionLost onConnectionLost;
		OnSocketError onSocketError;
		OnInvalidMessageRs onInvalidMessageRs;
		OnGetServerTimeRs onGetServerTimeRs;
		OnBroadcastMessageBc onBroadcastMessageBc;

		/// <summary>
		/// Used only to start encryption after a successful connection. It may stay null, in which
		/// case that step is skipped with a warning.
		/// </summary>
		CommonSystemHandler commonSysHdlr;
		
		//--------------method--------------//
		/// <summary>
		/// Construct the CommonSystemListener.
		/// </summary>
		internal CommonSystemListener() {
			onConnection = null;
			onCryptoInit = null;
			onConnectionLost = null;
			onSocketError = null;
			onInvalidMessageRs = null;
			onGetServerTimeRs = null;
			
			commonSysHdlr = null;
		}
		
		public void setCommonSystemHandler(CommonSystemHandler handler){
			commonSysHdlr = handler;
		}
		
		/// <summary>
		/// Registers the event listener.
		/// </summary>
		/// <param name="smartFox">Smart fox.</param>
		public override void registerEventListener(SmartFox smartFox){
			base.registerEventListener(smartFox);
			
			smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, this.parseExtensionResponse);
			smartFox.AddEventListener(SFSEvent.CONNECTION, this.parseConnection);
			smartFox.AddEventListener(SFSEvent.CRYPTO_INIT, this.parseCryptoInit);
			smartFox.AddEventListener(SFSEvent.CONNECTION_LOST, this.parseConnectionLost);
			smartFox.AddEventListener(SFSEvent.SOCKET_ERROR, this.parseSocketError);

			// Warnings and errors from the library are always written to the log manager, while
			// debug messages are dropped outside debug mode.
			smartFox.AddLogListener(LogLevel.DEBUG, this.parseDebugLogMessage);
			smartFox.AddLogListener(LogLevel.WARN, this.parseWarnLogMessage);
			smartFox.AddLogListener(LogLevel.ERROR, this.parseErrorLogMessage);
		}

		/// <summary>
		/// dispatch the message (with command cmd) to the correct handler
		/// </summary>
		/// <param name="evt">Evt.</param>
		protected override void parseExtensionResponse(BaseEvent evt) {
			// Every listener registered for EXTENSION_RESPONSE sees every extension response, so
			// commands not listed here are ignored rather than treated as errors.
			string cmd = (string)evt.Params["cmd"];
			
			if(cmd == "invalidMessageRs") {
				parseInvalidMessageRs(evt);
			} else if(cmd == "getServerTimeRs") {
				parseGetServerTimeRs(evt);
			} else if(cmd == "testRs") {
				parseTestRs(evt);
			} else if(cmd == "broadcastMessageBc") {
				parseBroadcastMessageBc(evt);
			}
				
		}
		
		/// <summary>
		/// Sets the on connection.
		/// </summary>
		/// <param name="onConnection">On connection.</param>
		public void setOnConnection(OnConnection onConnection){
			this.onConnection = onConnection;
		}
		
		/// <summary>
		/// Parses the connection.
		/// </summary>
		/// <param name="evt">Evt.</param>
		void parseConnection(BaseEvent evt) {
			bool success = (bool)evt.Params["success"];
			
			if(isDebugMode()) {
				logMgr.logIncomingInfo("CommonSystemListener.parseConnection success=" + success);
			}
			
			// The state is set before the callback runs, so the callback already sees CONNECTED.
			// Crypto init is requested only after onConnection returns, and ENCRYPTED is set later
			// in parseCryptoInit.
			if(success) {
				nwMgr.setConnectionState(ConnectionState.CONNECTED);

				if(onConnection != null){
					onConnection(success, string.Empty);
				}
				
				// If no handler was set through setCommonSystemHandler, the connection stays
				// CONNECTED without encryption and only a warning is logged.
				if(NetworkConstant.useEncryption) {//init cryotography
					if(commonSysHdlr != null) {
						commonSysHdlr.initCrypto();
					} else {
						logMgr.logWarning("CommonSystemListener.parseConnection commonSysHdlr is null");
					}
				}
				
			} else {
				// A failed connect returns to UN_INITIALIZE and reports the fixed description
				// "connectFailed".
				nwMgr.setConnectionState(ConnectionState.UN_INITIALIZE);
				
				if(onConnection != null){
					onConnection(success, "connectFailed");
				}
			}
		}

		/// <summary>
		/// Sets the on crypto init.
		/// </summary>
		/// <param name="onCryptoInit">On crypto init.</param>
		public void setOnCryptoInit(OnCryptoInit onCryptoInit) {
			this.onCryptoInit = onCryptoInit;
		}

		/// <summary>
		/// Parses the cyoto init event.
		/// </summary>
		/// <param name="evt">Evt.</param>
		void parseCryptoInit(BaseEvent evt) {
			bool success = (bool)evt.Params["success"];
			
			if(isDebugMode()) {
				logMgr.logIncomingInfo("CommonSystemListener.parseCryptoInit success=" + success + ", errorMessage=" + evt.Params["errorMessage"]);
			}
			
			if(success) {
				nwMgr.setConnectionState(ConnectionState.ENCRYPTED);
				
				if(onCryptoInit != null) {
					onCryptoInit(success, string.Empty);
				}
			} else {
				// A failed crypto init leaves the state at CONNECTED rather than disconnecting.
				// The callback receives the errorMessage from the event.
				nwMgr.setConnectionState(ConnectionState.CONNECTED);
				
				if(onCryptoInit != null) {
					onCryptoInit(success, (string)evt.Params["errorMessage"]);
				}
			}
		}

		/// <summary>
		/// Parses the debug log message.
		/// </summary>
		/// <param name="evt">Evt.</param>
		void parseDebugLogMessage(BaseEvent evt) {
			// Outside debug mode, debug-level library messages are discarded entirely.
			if(isDebugMode()) {
				logMgr.logDebug("CommonSystemListener.parseDebugLogMessage message=" + (string)evt.Params["message"]);
			}
		}

		/// <summary>
		/// Parses the warn log message.
		/// </summary>
		/// <param name="evt">Evt.</param>
		void parseWarnLogMessage(BaseEvent evt) {
			logMgr.logWarning("CommonSystemListener.parseWarnLogMessage message=" + (string)evt.Params["message"]);
		}

		/// <summary>
		/// Parses the error log message.
		/// </summary>
		/// <param name="evt">Evt.</param>
		void parseErrorLogMessage(BaseEvent evt) {
			logMgr.logError("CommonSystemListener.parseErrorLogMessage message=" + (string)evt.Params["message"]);
		}

		/// <summary>
		/// Sets the on connection lost.
		/// </summary>
		/// <param name="onConnectionLost">On connection lost.</param>
		public void setOnConnectionLost(OnConnectionLost onConnectionLost) {
			this.onConnectionLost = onConnectionLost;
		}

		/// <summary>
		/// Parses the connection lost event
		/// </summary>
		/// <param name="evt">Evt.</param>
		void parseConnectionLost(BaseEvent evt) {
			if(isDebugMode()) {
				logMgr.logIncomingInfo("CommonSystemListener.parseConnectionLost reason=" + (string)evt.Params["reason"]);
			}

			// The state becomes DISCONNECTED before the callback runs, so the callback already
			// sees the new state.
			nwMgr.setConnectionState(ConnectionState.DISCONNECTED);

			if(onConnectionLost != null) {
				onConnectionLost((string)evt.Params["reason"]);
			}
				
		}
		
		/// <summary>
		/// Some situations, we need to fire the Connection Lost Manually
		/// Ex. if the sequence number is not valid
		/// </summary>
		public void fireManualConnectionLost(){
			// Performs the same state change and callback as a real CONNECTION_LOST, but with the
			// fixed reason "unsynch" so callers can tell it apart. It only updates state and
			// notifies, and does not touch the SmartFox connection.
			if(isDebugMode()) {
				logMgr.logInfo("CommonSystemListener.fireManualConnectionLost");
			}

			nwMgr.setConnectionState(ConnectionState.DISCONNECTED);
			
			if(onConnectionLost != null) {
				onConnectionLost("unsynch");
			}
		}

		/// <summary>
		/// Sets the on socker error.
		/// </summary>
		/// <param name="onSocketError">On socket error.</param>
		public void setOnSockerError(OnSocketError onSocketError) {
			this.onSocketError = onSocketError;
		}
		
		/// <summary>
		/// Parses the socket error event.
		/// </summary>
		/// <param name="evt">Evt.</param>
		void parseSocketError(BaseEvent evt) {
			if(isDebugMode()) {
				logMgr.logIncomingInfo("CommonSystemListener.parseSocketError errorMessage=" + (string)evt.Params["errorMessage"]);
			}
			
			// A socket error resets the state to UN_INITIALIZE, the same as a failed connect, not
			// to DISCONNECTED.
			nwMgr.setConnectionState(ConnectionState.UN_INITIALIZE);
			
			if(onSocketError != null) {
				onSocketError((string)evt.Params["errorMessage"]);
			}
		}

		/// <summary>
		/// Sets the on invalid message rs.
		/// </summary>
		/// <param name="onInvalidMessageRs">On invalid message rs.</param>
		public void setOnInvalidMessageRs(OnInvalidMessageRs onInvalidMessageRs) {
			this.onInvalidMessageRs = onInvalidMessageRs;
		}
		
		/// <summary>
		/// Parses the invalid message rs.
		/// </summary>
		/// <param name="evt">Evt.</param>
		void parseInvalidMessageRs(BaseEvent evt) {
			ISFSObject objOut = (SFSObject)evt.Params["params"];
			string description = objOut.GetUtfString("description");
			
			if(isDebugMode()) {
				logMgr.logIncomingInfo("CommonSystemListener.parseInvalidMessageRs description: " + description);
			}
			
			if(onInvalidMessageRs != null) {
				onInvalidMessageRs(description);
			}
		}

		/// <summary>
		/// Sets the on getserver time rs.
		/// </summary>
		/// <param name="onGetServerTimeRs">On get server time rs.</param>
		public void setOnGetserverTimeRs(OnGetServerTimeRs onGetServerTimeRs) {
			this.onGetServerTimeRs = onGetServerTimeRs;
		}
		
		/// <summary>
		/// Parses the get server time rs.
		/// </summary>
		/// <param name="evt">Evt.</param>
		void parseGetServerTimeRs(BaseEvent evt) {
			ISFSObject objOut = (ISFSObject)evt.Params["params"];
			// The result is true only when the "result" string is exactly "success". serverTime is
			// read only on success and otherwise reaches the callback as an empty string.
			bool result = objOut.GetUtfString("result") == "success";
			string description = objOut.GetUtfString("description");
			string serverTime = string.Empty;
			
			if(result) {
				serverTime = objOut.GetUtfString("serverTime");
			}
			
			if(isDebugMode()) {
				logMgr.logIncomingInfo("CommonSystemListener.parseGetServerTimeRs params=" + LogUtility.sfsObjectToString(objOut));
			}
			
			if(onGetServerTimeRs != null) {
				onGetServerTimeRs(result, description, serverTime);
			}
		}

		/// <summary>
		/// Parses the test rs.
		/// </summary>
		/// <param name="evt">Evt.</param>
		void parseTestRs(BaseEvent evt) {
			// Only logs in debug mode, and no callback exists for this command.
			ISFSObject objOut = (ISFSObject)evt.Params["params"];

			if(isDebugMode()) {
				logMgr.logIncomingInfo("CommonSystemListener.parseTestRs params=" + LogUtility.sfsObjectToString(objOut));
			}
		}
		
		/// <summary>
		/// Sets the on broadcast message bc.
		/// </summary>
		/// <param name="onBroadcastMessageBc">On broadcast message bc.</param>
		public void setOnBroadcastMessageBc(OnBroadcastMessageBc onBroadcastMessageBc) {
			this.onBroadcastMessageBc = onBroadcastMessageBc;
		}
		
		/// <summary>
		/// Parses the broadcast message bc.
		/// </summary>
		/// <param name="evt">Evt.</param>
		void parseBroadcastMessageBc(BaseEvent evt) {
			ISFSObject objOut = (ISFSObject)evt.Params["params"];
			string message = objOut.GetUtfString("message");
			
			if(isDebugMode()) {
				logMgr.logIncomingInfo("CommonSystemListener.parseBroadcastMessageBc params=" + message);
			}
			
			if(onBroadcastMessageBc != null) {
				onBroadcastMessageBc(message);
			}
		}
	}
}
