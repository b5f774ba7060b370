using Sfs2X;
using Sfs2X.Requests;
using com.dalneVex.valvaNix.client.utility.logger;

namespace com.dalneVex.valvaNix.client.messageHandler
{
	/// <summary>
	/// Common part of every request handler: it takes the shared NetworkManager and LogManager;
	/// the client arrives through initialize.
	/// </summary>
	public class BaseSystemHandler : SystemHandler
	{
		protected NetworkManager nwMgr;
		protected LogManager logMgr;
		protected SmartFox smartFox;
		protected bool debugMode;

		public BaseSystemHandler()
		{
			nwMgr = NetworkManager.getSingleton();
			logMgr = LogManager.getSingleton();
			debugMode = nwMgr.isDebugMode();
		}

		public void setNetworkManager(NetworkManager nwMgr)
		{
			this.nwMgr = nwMgr;
		}

		public void setDebugMode(bool debugMode)
		{
			this.debugMode = debugMode;
		}

		public virtual void initialize(SmartFox smartFox)
		{
			this.smartFox = smartFox;
		}

		protected bool isDebugMode()
		{
			return debugMode;
		}

		/// <summary>
		/// Reports only whether the request went out: false without a connected client.
		/// </summary>
		protected bool sendMessage(IRequest request)
		{
			if (smartFox == null || !smartFox.IsConnected)
			{
				logMgr.logWarning("BaseSystemHandler.sendMessage not connected, request dropped: " + request.GetType().Name);
				return false;
			}
			smartFox.Send(request);
			return true;
		}
	}
}
