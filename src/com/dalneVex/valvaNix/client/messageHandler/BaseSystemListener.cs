using Sfs2X;
using Sfs2X.Core;
using com.dalneVex.valvaNix.client.utility.logger;

namespace com.dalneVex.valvaNix.client.messageHandler
{
	/// <summary>
	/// Common part of every event listener. registerEventListener only keeps the client: each
	/// subclass adds its own parseExtensionResponse for EXTENSION_RESPONSE.
	/// </summary>
	public class BaseSystemListener : SystemListener
	{
		protected NetworkManager nwMgr;
		protected LogManager logMgr;
		protected SmartFox smartFox;
		protected bool debugMode;

		public BaseSystemListener()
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

		public virtual void registerEventListener(SmartFox smartFox)
		{
			this.smartFox = smartFox;
		}

		protected bool isDebugMode()
		{
			return debugMode;
		}

		protected virtual void parseExtensionResponse(BaseEvent evt)
		{
		}
	}
}
