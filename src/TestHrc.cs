/*
 * Test harness that drives a SmartFox client from UI button methods and logs every server event.
 * Start sets up the LogManager, which every handler and button uses, so it must run before
 * anything else. initialize replaces the client, turns on thread-safe mode and registers the
 * listeners. Update then calls ProcessEvents each frame, so those listeners run on the main
 * thread. Until initialize has made a client, the button methods only log. The handlers only log
 * too, except that a successful connection at once starts crypto initialization.
 */
using System.Reflection;
using System.Security;
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using Sfs2X.Requests;
using Sfs2X.Protocol.Serialization;
using com.dalneVex.valvaNix.client;
using com.dalneVex.valvaNix.client.utility.logger;

public class TestHrc : MonoBehaviour {
    
    private SmartFox smartFox;
	protected LogManager logMgr = null;
    public TestHrc() {}
	
    public void initialize() {
        // Hands the library's data serializer the running assembly before any client is created.
        System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
        DefaultSFSDataSerializer.RunningAssembly =assembly;

		// A client made before is disconnected first, so its socket does not stay open.
		if (smartFox != null) smartFox.Disconnect();
		smartFox = new SmartFox();
		// In thread-safe mode, events are queued and dispatched only when Update calls
		// ProcessEvents.
		smartFox.ThreadSafeMode = true;
        smartFox.UseBlueBox=false;
		addEventListener();
	}
	
	/// <summary>
	/// Called from initialize on each new client, so every client gets exactly one registration of
	/// each handler.
	/// </summary>
	private void addEventListener() {
		smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, parseExtensionResponse);
		smartFox.AddEventListener(SFSEvent.CONNECTION, parseConnection);
		smartFox.AddEventListener(SFSEvent.CONNECTION_ATTEMPT_HTTP, parseConnectionAttemptHttp);
        smartFox.AddEventListener(SFSEvent.CONNECTION_LOST, parseConnectionLost);
        smartFox.AddEventListener(SFSEvent.CRYPTO_INIT, parseCryptoInit);
        smartFox.AddEventListener(SFSEvent.CONNECTION_RESUME, parseConnectionResume);
		smartFox.AddEventListener(SFSEvent.CONNECTION_RETRY, parseConnectionRetry);
		smartFox.AddEventListener(SFSEvent.SOCKET_ERROR, parseSocketError);
        smartFox.AddEventListener(SFSEvent.LOGIN, parseLogin);
        smartFox.AddEventListener(SFSEvent.LOGIN_ERROR, parseLoginError);
        smartFox.AddEventListener(SFSEvent.LOGOUT, parseLogout);
        
        // Library log messages at debug, warn and error level are forwarded to the matching
        // LogManager method.
        smartFox.AddLogListener (Sfs2X.Logging.LogLevel.DEBUG, parseDebugLogMessage);
        smartFox.AddLogListener (Sfs2X.Logging.LogLevel.WARN, parseWarnLogMessage);
        smartFox.AddLogListener (Sfs2X.Logging.LogLevel.ERROR, parseErrorLogMessage);
    }
    
    protected void parseExtensionResponse(BaseEvent evt) {
        // The server's command name selects the handler; only getServerTimeRs is handled, and any
        // other cmd is dropped without logging.
        string cmd=(string)evt.Params["cmd"];
        if(cmd=="getServerTimeRs") {
            parseGetServerTimeRs(evt);
        }
    }
    
    private void parseGetServerTimeRs(BaseEvent evt) {
        // The response payload sits under the params key and is logged as text through LogUtility.
        ISFSObject _params = (ISFSObject)evt.Params["params"];
        logMgr.logIncomingInfo("CommonSystemListener.parseGetServerTimeRs params=" +
            LogUtility.sfsObjectToString(_params));
    }
    
    private void parseConnection(BaseEvent evt) {
        // Crypto is initialized only once the connection succeeded.
        bool success = (bool)evt.Params["success"];
        logMgr.logIncomingInfo("CommonSystemListener.parseConnection success=" + success);
        if (success) onInitCryptoClicked();
    }
    
    private void parseDebugLogMessage(BaseEvent evt) {
        logMgr.logDebug("CommonSystemListener.parseDebugLogMessage message=" + (string)(evt.Params["message"]));
    }
    private void parseWarnLogMessage(BaseEvent evt) {
        logMgr.logWarning("CommonSystemListener.parseWarnLogMessage message=" + (string)(evt.Params["message"]));
    }
    private void parseErrorLogMessage(BaseEvent evt) {
        logMgr.logError("CommonSystemListener.parseErrorLogMessage message=" + (string)(evt.Params["message"]));
    }
    private void parseConnectionAttemptHttp(BaseEvent evt) {
        logMgr.logIncomingInfo("CommonSystemListener.parseConnectionAttempHttp");
    }
    private void parseCryptoInit(BaseEvent evt) {
        // Unlike the other handlers, this one returns without logging when given a null event.
        if (evt == null) {
            return;
        }
        if ((bool)evt.Params["success"]) {
            logMgr.logIncomingInfo("CommonSystemListener.parseCryptoInit success");
        } else {
            logMgr.logIncomingInfo("CommonSystemListener.parseCryptoInit fail errorMessage=" + evt.Params["errorMessage"]);
        }
    }
    private void parseConnectionLost(BaseEvent evt) {
        logMgr.logIncomingInfo("CommonSystemListener.parseConnectionLost reason=" + (string)evt.Params["reason"]);
    }
    private void parseConnectionResume(BaseEvent evt) {
        logMgr.logIncomingInfo("CommonSystemListener.parseConnectionResume");
    }
    private void parseConnectionRetry(BaseEvent evt) {
        logMgr.logIncomingInfo("CommonSystemListener.parseConnectionRetry");
    }
    private void parseSocketError(BaseEvent evt) {
        logMgr.logIncomingInfo("CommonSystemListener.parseSocketError errorMessage=" + (string)evt.Params["errorMessage"]);
    }
    
    private void parseLogin(BaseEvent evt) {
        ISFSObject outData = (ISFSObject)evt.Params["data"];
        logMgr.logIncomingInfo("AccountSystemListener.parseLogin success");
    }
    
    private void parseLoginError(BaseEvent evt) {
        string errorMessage = (string)evt.Params["errorMessage"];
        logMgr.logIncomingInfo("AccountSystemListener.parseLoginError errorMessage=" + errorMessage);
    }
    
    private void parseLogout(BaseEvent evt) {
        logMgr.logIncomingInfo("AccountSystemListener.onLogout");
    }

    private void Start() 
    {
		// Every handler and button writes through logMgr, so this must run before them; the level
		// is set to debug, the lowest LoggerLevel.
		logMgr = LogManager.getSingleton();
		logMgr = LogManager.getSingleton();
		logMgr.addLogger(LoggerType.CONSOLE_LOGGER);
		logMgr.addLogger(LoggerType.SCREEN_LOGGER);
		logMgr.setLogerLevel(LoggerLevel.LOGGER_LEVEL_DEBUG);
		logMgr.logInfo("start");
	}

	private void Update()
    {
		// The client is null until initialize runs, so no events are pumped before that.
		if(smartFox!=null) {
			smartFox.ProcessEvents();
		}

	}
	
	public void onInitializeClicked() {
		logMgr.logInfo("initialize");
		initialize();
	}
	
	
	public void onConnectClicked() {
		logMgr.logInfo("connect");
		if(smartFox!=null) {			
			// Connection settings: host, socket port, HTTP and HTTPS ports, zone name and library
			// debug output. The result arrives as a CONNECTION event handled by parseConnection.
			ConfigData cdata=new ConfigData();
			cdata.Host = "game.server.example";
			cdata.Port = 9935;
			cdata.HttpPort = 8082;
			cdata.HttpsPort = 8445;
			cdata.Zone = "OnlinePokerGame";
			cdata.Debug = true;
			smartFox.Connect(cdata);
        }
	}
    
    /// <summary>
    /// Also called automatically from parseConnection after every successful connection.
    /// </summary>
    public void onInitCryptoClicked() {
        logMgr.logInfo("initCrypto");
        if(smartFox!=null) {
            // The outcome arrives later as a CRYPTO_INIT event, which parseCryptoInit logs.
            smartFox.InitCrypto();
        }
    }
	
	public void onDisconnectClicked() {
		logMgr.logInfo("disconnect");
		if(smartFox!=null) {			
			smartFox.Disconnect();			
		}
	}
	
	public void onLoginClicked() {
		logMgr.logInfo("login");
		if(smartFox!=null) {			
            // Guest login payload: login type, no resume, an empty onesignalId and client version
            // 10.
            ISFSObject inData = SFSObject.NewInstance();
            inData.PutUtfString("loginType", "guest");
            inData.PutBool("resume", false);
            inData.PutUtfString("onesignalId", string.Empty);
            inData.PutInt("clientVersion", 10);
            // This log text repeats the values that are sent, so it must be kept in step with the
            // payload and the request.
            logMgr.logOutgoingInfo("AccountSystemHandler.guestLogin uniqueDeviceId=guest01, resume=false, onesignalId=, version=10");
            // User name guest01, empty password and the same zone as the connection; the reply
            // comes as a LOGIN or LOGIN_ERROR event.
            smartFox.Send(new Sfs2X.Requests.LoginRequest("guest01", string.Empty, "OnlinePokerGame", inData));
		}
	}
    
    public void onLogOutClicked() {
        logMgr.logInfo("logout");
        if(smartFox!=null) {            
            // The result arrives as a LOGOUT event, which parseLogout logs.
            smartFox.Send(new Sfs2X.Requests.LogoutRequest());
        }
    }
    
	public void onSendMsgClicked() {
        logMgr.logInfo("sendMsg");
        if(smartFox!=null) {			
            ISFSObject outData = SFSObject.NewInstance();
            logMgr.logOutgoingInfo("sendMsg keepAlive");
            // Sends an empty keepAlive extension request; a reply would go through
            // parseExtensionResponse, which only handles getServerTimeRs.
            smartFox.Send(new Sfs2X.Requests.ExtensionRequest("keepAlive", outData));
		}
	}
}
