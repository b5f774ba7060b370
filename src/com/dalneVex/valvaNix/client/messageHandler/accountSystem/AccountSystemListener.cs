/*
 * Turns the SmartFox events that answer AccountSystemHandler's requests into callbacks that
 * callers register through the setOn… methods. registerEventListener must run before anything
 * arrives. LOGIN, LOGIN_ERROR and LOGOUT go to parsers that update nwMgr's connection state and
 * choose between the pre-zone and main-zone callbacks by the zone name recorded during login.
 * Extension responses are dispatched by their "cmd" string to parsers that read "result" and
 * "description" and forward them. Each callback has a single delegate slot: setting it replaces
 * the previous one, and while it is null the event is only logged in debug mode.
 */
using com.dalneVex.valvaNix.common.networkObject;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace com.dalneVex.valvaNix.client.messageHandler.accountSystem
{
	public class AccountSystemListener : BaseSystemListener
	{
		/// <summary>
		/// On success userData carries the server's profile for the local user; on failure it is
		/// null.
		/// </summary>
		public delegate void OnLogin(bool result, string description, UserData userData);

		private OnLogin onLogin;

		public delegate void OnPreZoneLogin(bool result, string description);

		private OnPreZoneLogin onPreZoneLogin;

		public delegate void OnLogout(bool result, string description);

		private OnLogout onLogout;

		public delegate void OnPreZoneLogout(bool result, string description);

		private OnPreZoneLogout onPreZoneLogout;

		public delegate void OnAccRegisterRs(bool result, string description);

		private OnAccRegisterRs onAccRegisterRs;

		public delegate void OnAccForgetPwdRs(bool result, string description);

		private OnAccForgetPwdRs onAccForgetPwdRs;

		public delegate void OnLinkFacebookRs(bool result, string description);

		private OnLinkFacebookRs onLinkFacebookRs;

		public delegate void OnAccChangePwdRs(bool result, string description);

		private OnAccChangePwdRs onAccChangePwdRs;

		internal AccountSystemListener() : base()
		{
			onLogin = null;
			onPreZoneLogin = null;
			onLogout = null;
			onPreZoneLogout = null;
			onAccRegisterRs = null;
			onLinkFacebookRs = null;
		}

		public override void registerEventListener(SmartFox smartFox)
		{
			base.registerEventListener(smartFox);
			// The base registration runs first; the four subscriptions below route server events
			// to this class's parsers.
			smartFox.AddEventListener (SFSEvent.EXTENSION_RESPONSE, parseExtensionResponse);
			smartFox.AddEventListener (SFSEvent.LOGIN, parseLogin);
			smartFox.AddEventListener (SFSEvent.LOGIN_ERROR, parseLoginError);
			smartFox.AddEventListener (SFSEvent.LOGOUT, parseLogout);
		}

		protected override void parseExtensionResponse(BaseEvent evt)
		{
			// The command checks are independent ifs, not an else chain, so every matching branch
			// runs; an unknown command matches none and is ignored.
			string cmd = (string)evt.Params["cmd"];
			if (cmd == "accRegisterRs") 
			{
				parseAccRegisterRs (evt);
			}
			if (cmd == "accForgetPwdRs") 
			{
				parseAccForgetPwdRs (evt);
			}
			if (cmd == "linkFacebookRs") 
			{
				parseLinkFacebookRs (evt);
			}
			if (cmd == "accChangePwdRs") 
			{
				parseAccChangePwdRs (evt);
			}
		}




		public void setOnLogin(OnLogin onLogin)
		{
			this.onLogin = onLogin;
		}

		public void setOnPreZoneLogin(OnPreZoneLogin onPreZoneLogin)
		{
			this.onPreZoneLogin = onPreZoneLogin;
		}

		/// <summary>
		/// Marks the connection LOGGED_IN before checking the zone, so the state changes even when
		/// no callback fires.
		/// </summary>
		private void parseLogin(BaseEvent evt)
		{
			ISFSObject paramz = (ISFSObject)evt.Params ["data"];
			nwMgr.setConnectionState (ConnectionState.LOGGED_IN);

			// This branch reads the zone nwMgr recorded at login, while the next branch asks the
			// SmartFox client for its current zone.
			if (nwMgr.getCurrentZone () == "PreOnlinePokerGame") 
			{
				if (isDebugMode ()) {
					logMgr.logIncomingInfo ("AccountSystemListener.parseLogin success");
				}
				if (onPreZoneLogin != null) {
					onPreZoneLogin (true, string.Empty);
				}
			} 
			else if (smartFox.CurrentZone == "OnlinePokerGame") 
			{
				// The profile is stored in the UserProfileManager singleton before onLogin runs,
				// so the callback and any code it triggers can already read it there.
				UserData myInfo = (UserData)paramz.GetClass ("userData");
				UserProfileManager.getSingleton ().setLocalUserData (myInfo);
				if (isDebugMode ()) {
					logMgr.logIncomingInfo ("AccountSystemListener.parseLogin userData=" + myInfo + "]");
				}
				if (onLogin != null) {
					onLogin (true, string.Empty, myInfo);
				}
			} 
			else 
			{
				// The state stays LOGGED_IN, but no callback is told.
				logMgr.logWarning ("AccountSystemListener.parseLogin invalid zone: " + nwMgr.getCurrentZone());
			}
		}

		/// <summary>
		/// Resets the connection state and clears the zone to "none" before the callback, so the
		/// handler may start a new login, which records its own zone, from inside it.
		/// </summary>
		private void parseLoginError(BaseEvent evt)
		{
			string errorMessage = (string)evt.Params ["errorMessage"];
			// The zone must be read before the next two lines reset it to "none"; otherwise
			// neither branch below could ever match.
			string zone = nwMgr.getCurrentZone ();
			nwMgr.setLogoutConnectionState ();
			nwMgr.setCurrentZone ("none");

			if (zone == "PreOnlinePokerGame") 
			{
				if (isDebugMode ()) {
					logMgr.logIncomingInfo ("AccountSystemListener.parseLoginError errorMessage=" + errorMessage);
				}
				if (onPreZoneLogin != null) {
					onPreZoneLogin (false, errorMessage);
				}
			} 
			else if (zone == "OnlinePokerGame") 
			{
				if (isDebugMode ()) {
					logMgr.logIncomingInfo ("AccountSystemListener.parseLoginError errorMessage=" + errorMessage);
				}
				if (onLogin != null) {
					onLogin (false, errorMessage, null);
				}
			} 
			else 
			{
				// Reached when no login recorded a zone, for example when the zone is still
				// "none"; only a warning is logged.
				logMgr.logWarning ("AccountSystemListener.parseLoginError invalid zone: " + zone);
			}
		}



		public void setOnLogout(OnLogout onLogout)
		{
			this.onLogout = onLogout;
		}

		public void setOnPreZoneLogout(OnPreZoneLogout onPreZoneLogout)
		{
			this.onPreZoneLogout = onPreZoneLogout;
		}

		private void parseLogout(BaseEvent evt)
		{
			// The connection state is reset only for the two known zones; for any other zone only
			// the zone is cleared.
			if (nwMgr.getCurrentZone () == "PreOnlinePokerGame") 
			{
				if (isDebugMode ()) {
					logMgr.logIncomingInfo ("AccountSystemListener.onLogout zone=" + nwMgr.getCurrentZone());
				}
				nwMgr.setLogoutConnectionState ();
				if (onPreZoneLogout != null) {
					onPreZoneLogout (true, string.Empty);
				}
			} 
			else if (nwMgr.getCurrentZone () == "OnlinePokerGame") 
			{
				if (isDebugMode ()) {
					logMgr.logIncomingInfo ("AccountSystemListener.onLogout zone=" + nwMgr.getCurrentZone());
				}
				nwMgr.setLogoutConnectionState ();
				if (onLogout != null) {
					onLogout (true, string.Empty);
				}
			}
			// Clearing the zone comes after the callbacks, so a callback that calls getCurrentZone
			// still sees the zone being left.
			nwMgr.setCurrentZone ("none");
		}




		public void setOnAccRegisterRs(OnAccRegisterRs onAccRegisterRs)
		{
			this.onAccRegisterRs = onAccRegisterRs;
		}

		/// <summary>
		/// The server's "params" object carries a "result" string and a free-text "description".
		/// </summary>
		private void parseAccRegisterRs(BaseEvent evt)
		{
			ISFSObject paramz = (SFSObject)evt.Params ["params"];
			// Only the exact string "success" gives true: "success" becomes true, while "fail",
			// other text or a missing key (compared as null) becomes false.
			bool result = (paramz.GetUtfString ("result") == "success" ? true : false);
			string description = paramz.GetUtfString ("description");
			if (isDebugMode ()) {
				logMgr.logIncomingInfo ("AccountSystemListener.parseAccRegisterRs result=" + result + " description=" + description);
			}
			if (onAccRegisterRs != null) {
				onAccRegisterRs (result, description);
			}
		}



		public void setOnAccForgetPwdRs(OnAccForgetPwdRs onAccForgetPwdRs)
		{
			this.onAccForgetPwdRs = onAccForgetPwdRs;
		}

		/// <summary>
		/// This parser and the two below follow the same result/description pattern for their own
		/// commands.
		/// </summary>
		private void parseAccForgetPwdRs(BaseEvent evt)
		{
			ISFSObject paramz = (SFSObject)evt.Params ["params"];
			bool result = (paramz.GetUtfString ("result") == "success" ? true : false);
			string description = paramz.GetUtfString ("description");
			if (isDebugMode ()) {
				logMgr.logIncomingInfo ("AccountSystemListener.parseAccForgetPwdRs result=" + result + ", description=" + description);
			}
			if (onAccForgetPwdRs != null) {
				onAccForgetPwdRs (result, description);
			}
		}



		public void setOnLinkFacebookRs(OnLinkFacebookRs onLinkFacebookRs)
		{
			this.onLinkFacebookRs = onLinkFacebookRs;
		}

		/// <summary>
		/// Answer to AccountSystemHandler.linkFacebook; the description is passed on unchanged.
		/// </summary>
		private void parseLinkFacebookRs(BaseEvent evt)
		{
			ISFSObject paramz = (SFSObject)evt.Params ["params"];
			bool result = (paramz.GetUtfString ("result") == "success" ? true : false);
			string description = paramz.GetUtfString ("description");
			if (isDebugMode ()) {
				logMgr.logIncomingInfo ("AccountSystemListener.parseLinkFacebookRs result=" + result + " description=" + description);
			}
			if (onLinkFacebookRs != null) {
				onLinkFacebookRs (result, description);
			}
		}



		public void setOnAccChangePwdRs(OnAccChangePwdRs onAccChangePwdRs)
		{
			this.onAccChangePwdRs = onAccChangePwdRs;
		}

		/// <summary>
		/// Answer to accChangePwd; a false result carries the server's description of why it
		/// failed.
		/// </summary>
		private void parseAccChangePwdRs(BaseEvent evt)
		{
			ISFSObject paramz = (SFSObject)evt.Params ["params"];
			bool result = (paramz.GetUtfString ("result") == "success" ? true : false);
			string description = paramz.GetUtfString ("description");
			if (isDebugMode ()) {
				logMgr.logIncomingInfo ("AccountSystemListener.parseAccChangePwdRs result=" + result + " description=" + description);
			}
			if (onAccChangePwdRs != null) {
				onAccChangePwdRs (result, description);
			}
		}
	}
}
