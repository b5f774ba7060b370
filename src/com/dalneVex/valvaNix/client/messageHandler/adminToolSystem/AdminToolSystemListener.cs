/*
 * Turns the server's answers to admin-tool commands into callbacks. It subscribes only to
 * EXTENSION_RESPONSE and dispatches on the "cmd" string through an else-if chain, so at most one
 * parser runs per event and unknown commands are ignored. Each parser reads the "params" object,
 * makes the result true only for the exact string "success" and passes it with the "description"
 * to the registered delegate. A delegate that is still null means the answer is only logged in
 * debug mode.
 */
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace com.dalneVex.valvaNix.client.messageHandler.adminToolSystem
{
	public class AdminToolSystemListener : BaseSystemListener
	{
		public delegate void OnSendNotiMessageRs(bool result, string description);

		private OnSendNotiMessageRs onSendNotiMessageRs;

		public delegate void OnKickUserRs(bool result, string description);

		private OnKickUserRs onKickUserRs;

		public delegate void OnSendBroadcastMessageRs(bool result, string description);

		private OnSendBroadcastMessageRs onSendBroadcastMessageRs;

		public delegate void OnSendResetBroadcastMessageRs(bool result, string description);

		private OnSendResetBroadcastMessageRs onSendResetBroadcastMessageRs;

		internal AdminToolSystemListener() : base()
		{
			onSendBroadcastMessageRs = null;
		}

		public override void registerEventListener(SmartFox smartFox)
		{
			base.registerEventListener(smartFox);
			smartFox.AddEventListener (SFSEvent.EXTENSION_RESPONSE, parseExtensionResponse);
		}

		/// <summary>
		/// The command strings here must match the reply names the server extension uses, such as
		/// "kickUserRs" for AdminToolSystemHandler's "kickUser".
		/// </summary>
		protected override void parseExtensionResponse(BaseEvent evt)
		{
			string cmd = (string)evt.Params["cmd"];
			if (cmd == "sendBroadcastMessageRs") 
			{
				parseSendBroadcastMessageRs (evt);
			} 
			else if (cmd == "kickUserRs") 
			{
				parseKickUserRs (evt);	
			} 
			else if (cmd == "sendNotiMessageRs") 
			{
				parseSendNotiMessageRs (evt);
			} 
			else if (cmd == "sendResetBroadcastMessageRs") 
			{
				parseSendResetBroadcastMessageRs (evt);
			}
		}




		public void setOnSendNotiMessageRs(OnSendNotiMessageRs onSendNotiMessageRs)
		{
			this.onSendNotiMessageRs = onSendNotiMessageRs;
		}

		/// <summary>
		/// Answer to sendNotiMessage: a "success" result becomes true, and anything else, including
		/// a missing key, becomes false.
		/// </summary>
		private void parseSendNotiMessageRs(BaseEvent evt)
		{
			ISFSObject paramz = (SFSObject)evt.Params ["params"];
			bool result = (paramz.GetUtfString ("result") == "success" ? true : false);
			string description = paramz.GetUtfString ("description");
			if (isDebugMode ()) {
				logMgr.logIncomingInfo ("AdminToolSystemListener.parseSendNotiMessageRs result=" + result + " description=" + description);
			}
			if (onSendNotiMessageRs != null) {
				onSendNotiMessageRs (result, description);
			}
		}



		public void setOnSendBroadcastMessageRs(OnSendBroadcastMessageRs onSendBroadcastMessageRs)
		{
			this.onSendBroadcastMessageRs = onSendBroadcastMessageRs;
		}

		/// <summary>
		/// Answer to sendBroadcastMessage, with the same result rule; the description is passed
		/// through unchanged.
		/// </summary>
		private void parseSendBroadcastMessageRs(BaseEvent evt)
		{
			ISFSObject paramz = (SFSObject)evt.Params ["params"];
			bool result = (paramz.GetUtfString ("result") == "success" ? true : false);
			string description = paramz.GetUtfString ("description");
			if (isDebugMode ()) {
				logMgr.logIncomingInfo ("AdminToolSystemListener.parseSendBroadcastMessageRs result=" + result + " description=" + description);
			}
			if (onSendBroadcastMessageRs != null) {
				onSendBroadcastMessageRs (result, description);
			}
		}

		public void setOnKickUserRs(OnKickUserRs onKickUserRs)
		{
			this.onKickUserRs = onKickUserRs;
		}

		/// <summary>
		/// Answer to sendKickUserMessage; the callback gets the bool and the server's description,
		/// not the kicked user id.
		/// </summary>
		private void parseKickUserRs(BaseEvent evt)
		{
			ISFSObject paramz = (SFSObject)evt.Params ["params"];
			bool result = (paramz.GetUtfString ("result") == "success" ? true : false);
			string description = paramz.GetUtfString ("description");
			if (isDebugMode ()) {
				logMgr.logIncomingInfo ("AdminToolSystemListener.parseKickUserRs result=" + result + " description=" + description);
			}
			if (onKickUserRs != null) {
				onKickUserRs (result, description);
			}
		}

		/// <summary>
		/// Answer to sendResetBroadcastMessage; the callback is invoked only when its delegate slot
		/// is not null.
		/// </summary>
		private void parseSendResetBroadcastMessageRs(BaseEvent evt)
		{
			ISFSObject paramz = (SFSObject)evt.Params ["params"];
			bool result = (paramz.GetUtfString ("result") == "success" ? true : false);
			string description = paramz.GetUtfString ("description");
			if (isDebugMode ()) {
				logMgr.logIncomingInfo ("AdminToolSystemListener.parseSendResetBroadcastMessageRs result=" + result + " description=" + description);
			}
			if (onSendResetBroadcastMessageRs != null) {
				onSendResetBroadcastMessageRs (result, description);
			}
		}

	}
}
