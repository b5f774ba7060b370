/*
 * Sends admin-tool commands to the server extension as ExtensionRequests through the base
 * sendMessage, returning its bool. None of them checks the login state first. Replies come back as
 * the matching "…Rs" commands, which AdminToolSystemListener handles.
 */
using com.dalneVex.valvaNix.common.networkObject;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;

namespace com.dalneVex.valvaNix.client.messageHandler.adminToolSystem
{
	public class AdminToolSystemHandler : BaseSystemHandler
	{
		public AdminToolSystemHandler() : base()
		{
			
		}

		public bool sendBroadcastMessage(string message)
		{
			ISFSObject paramz = SFSObject.NewInstance();
			paramz.PutUtfString ("message", message);

			if (isDebugMode ()) {
				logMgr.logOutgoingInfo ("AdminToolSystemHandler.sendBroadcastMessage message=" + message);
			}
			return sendMessage (new ExtensionRequest ("sendBroadcastMessage", paramz));
		}

		/// <summary>
		/// The extension command is "kickUser", not the method name, and its reply is "kickUserRs".
		/// </summary>
		public bool sendKickUserMessage(int userId)
		{
			ISFSObject paramz = SFSObject.NewInstance();
			paramz.PutInt ("userId", userId);

			if (isDebugMode ()) {
				logMgr.logOutgoingInfo ("AdminToolSystemHandler.sendKickUserMessage userId=" + userId);
			}
			return sendMessage (new ExtensionRequest ("kickUser", paramz));
		}



		public bool sendNotiMessage(string headerMessage, string bodyMessage)
		{
			ISFSObject paramz = SFSObject.NewInstance();
			paramz.PutUtfString ("headerMessage", headerMessage);
			paramz.PutUtfString ("bodyMessage", bodyMessage);

			if (isDebugMode ()) {
				logMgr.logOutgoingInfo ("AdminToolSystemHandler.sendNotiMessage headerMessage=" + headerMessage + ",bodyMessage=" + bodyMessage);
			}
			return sendMessage (new ExtensionRequest ("sendNotiMessage", paramz));
		}

		/// <summary>
		/// Sends an empty parameter object; the command name alone tells the server what to do.
		/// </summary>
		public bool sendResetBroadcastMessage()
		{
			ISFSObject paramz = SFSObject.NewInstance();

			if (isDebugMode ()) {
				logMgr.logOutgoingInfo ("AdminToolSystemHandler.sendResetBroadcastMessage");
			}
			return sendMessage (new ExtensionRequest ("sendResetBroadcastMessage", paramz));
		}

	}
}
