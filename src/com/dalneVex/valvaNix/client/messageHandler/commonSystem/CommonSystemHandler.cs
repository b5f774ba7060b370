/*
 * Drives the SmartFox connection for NetworkManager: it records the connection state before the
 * Connect and InitCrypto calls and sends the parameterless keepAlive and test extension commands.
 * Awake reads the NetworkManager and LogManager singletons and the debug flag, then keeps the
 * object alive across scene loads. initialize must hand it the client before any other call,
 * because each call uses smartFox with no null check.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using com.dalneVex.valvaNix.client.utility.logger;

namespace com.dalneVex.valvaNix.client.messageHandler.commonSystem
{
	/// <summary>
	/// The connection handler: the component on the prefab "network/CommonSystemHandler", kept
	/// across scenes because NetworkManager holds it for the whole session.
	/// </summary>
	public class CommonSystemHandler : MonoBehaviour, SystemHandler
	{
		private NetworkManager nwMgr;
		private LogManager logMgr;
		private SmartFox smartFox;
		private bool debugMode;

		void Awake()
		{
			nwMgr = NetworkManager.getSingleton();
			logMgr = LogManager.getSingleton();
			debugMode = nwMgr.isDebugMode();
			DontDestroyOnLoad(gameObject);
		}

		public void setNetworkManager(NetworkManager nwMgr)
		{
			this.nwMgr = nwMgr;
		}

		public void setDebugMode(bool debugMode)
		{
			this.debugMode = debugMode;
		}

		public void initialize(SmartFox smartFox)
		{
			this.smartFox = smartFox;
		}

		public void connect()
		{
			if(debugMode) logMgr.logOutgoingInfo("CommonSystemHandler.connect");
			// The state is set before Connect, so whatever reacts to the attempt already reads
			// CONNECTING.
			nwMgr.setConnectionState(ConnectionState.CONNECTING);
			smartFox.Connect(NetworkConstant.getNetworkConfigData());
		}

		public void disconnect()
		{
			if(debugMode) logMgr.logOutgoingInfo("CommonSystemHandler.disconnect");
			smartFox.Disconnect();
		}

		public void initCrypto()
		{
			if(debugMode) logMgr.logOutgoingInfo("CommonSystemHandler.initCrypto");
			// Set before InitCrypto for the same reason: any code that reads the state while the
			// handshake runs sees ENCRYPTING.
			nwMgr.setConnectionState(ConnectionState.ENCRYPTING);
			smartFox.InitCrypto();
		}

		public void keepAlive()
		{
			sendExtension("keepAlive");
		}

		public void test()
		{
			sendExtension("test");
		}

		/// <summary>
		/// Drops the connection without a goodbye, as a lost network would.
		/// </summary>
		public void _killConnection()
		{
			if(debugMode) logMgr.logOutgoingInfo("CommonSystemHandler._killConnection");
			smartFox.KillConnection();
		}

		private void sendExtension(string cmd)
		{
			if(debugMode) logMgr.logOutgoingInfo("CommonSystemHandler." + cmd);
			// Each command goes out with an empty SFSObject, so the command name is the whole
			// message.
			smartFox.Send(new ExtensionRequest(cmd, SFSObject.NewInstance()));
		}
	}
}
