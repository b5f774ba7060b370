/*
 * Sends account requests to the SmartFox server: guest, Facebook, account and pre-zone logins,
 * logout, and extension commands for registration, password reset, Facebook linking and password
 * change. Each login method first asks nwMgr whether a login may start. If so, it sets the state
 * to LOGGING_IN, sends a LoginRequest with smartFox.Send and records the target zone in nwMgr,
 * which AccountSystemListener later reads to route the reply. The other methods go through the
 * base sendMessage and return its result. Passwords are RSA-encrypted with
 * OnlinePokerGameSecurity.encryptRsa and put into the payload as byte arrays, and the debug logs
 * print them as ***.
 */
using System.Security.Cryptography;
using com.dalneVex.valvaNix.client.security;
using com.dalneVex.valvaNix.common.networkObject;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

namespace com.dalneVex.valvaNix.client.messageHandler.accountSystem
{
	public class AccountSystemHandler : BaseSystemHandler
	{
		public AccountSystemHandler() : base()
		{
			
		}

		/// <summary>
		/// Returns false and sends nothing when nwMgr rejects the login state. A true result means
		/// only that the request was handed to the client; success or failure arrives later through
		/// the listener's LOGIN or LOGIN_ERROR handling. The device id serves as the login name,
		/// with an empty password.
		/// </summary>
		public bool guestLogin(string uniqueDeviceId, bool resume, string onesignalId, int version)
		{
			if (nwMgr.isValidLoginState()) 
			{
				// The state is set before sending, so it already reads LOGGING_IN when the
				// server's answer is handled.
				nwMgr.setConnectionState (ConnectionState.LOGGING_IN);
				ISFSObject paramz = SFSObject.NewInstance ();
				paramz.PutUtfString ("loginType", "guest");
				paramz.PutBool ("resume", resume);
				paramz.PutUtfString ("onesignalId", onesignalId);
				paramz.PutInt ("clientVersion", version);

				if (isDebugMode ()) {
					logMgr.logOutgoingInfo ("AccountSystemHandler.guestLogin uniqueDeviceId=" + uniqueDeviceId + ", resume=" + resume + ", onesignalId=" + onesignalId + ", version=" + version);
				}
				smartFox.Send (new LoginRequest (uniqueDeviceId, string.Empty, "OnlinePokerGame", paramz));
				// parseLoginError compares this recorded zone with "OnlinePokerGame" to choose
				// onLogin, so both strings must stay identical.
				nwMgr.setCurrentZone ("OnlinePokerGame");
				return true;
			} 
			else 
			{
				logMgr.logWarning ("AccountSystemHandler.sendGuestLogin invalid state: " + nwMgr.getConnectionState());
				return false;
			}
		}



		/// <summary>
		/// The Facebook id is the login name, and the token travels only inside the payload; the
		/// debug log hides the token.
		/// </summary>
		public bool facebookLogin(string facebookId, string token, bool resume, string onesignalId, int version)
		{
			if (nwMgr.isValidLoginState()) 
			{
				nwMgr.setConnectionState (ConnectionState.LOGGING_IN);
				ISFSObject paramz = SFSObject.NewInstance ();
				paramz.PutUtfString ("loginType", "facebook");
				paramz.PutUtfString ("token", token);
				paramz.PutBool ("resume", resume);
				paramz.PutUtfString ("onesignalId", onesignalId);
				paramz.PutInt ("clientVersion", version);

				if (isDebugMode ()) {
					logMgr.logOutgoingInfo ("AccountSystemHandler.facebookLogin facebookId=" + facebookId + ", token=***, resume=" + resume + ", onesignalId=" + onesignalId + ", version=" + version);
				}
				smartFox.Send (new LoginRequest (facebookId, string.Empty, "OnlinePokerGame", paramz));
				nwMgr.setCurrentZone ("OnlinePokerGame");
				return true;
			} 
			else 
			{
				logMgr.logWarning ("AccountSystemHandler.facebookLogin invalid state: " + nwMgr.getConnectionState());
				return false;
			}
		}



		/// <summary>
		/// The LoginRequest password stays empty; the password goes only as RSA ciphertext under
		/// "password".
		/// </summary>
		public bool accLogin(string username, string password, bool resume, string onesignalId, int version)
		{
			if (nwMgr.isValidLoginState()) 
			{
				nwMgr.setConnectionState (ConnectionState.LOGGING_IN);
				ISFSObject paramz = SFSObject.NewInstance ();
				paramz.PutUtfString ("username", username);
				paramz.PutUtfString ("loginType", "account");

				byte[] passwordEncrypt = OnlinePokerGameSecurity.encryptRsa (password);
				paramz.PutByteArray ("password", new ByteArray (passwordEncrypt));

				paramz.PutBool ("resume", resume);
				paramz.PutUtfString ("onesignalId", onesignalId);
				paramz.PutInt ("clientVersion", version);

				if (isDebugMode ()) {
					logMgr.logOutgoingInfo("AccountSystemHandler.sendImAccLogin username=" + username + ", password=***, resume=" + resume + ", onesignalId=" + onesignalId + ", version=" + version);
				}
				smartFox.Send (new LoginRequest (username, string.Empty, "OnlinePokerGame", paramz));
				nwMgr.setCurrentZone ("OnlinePokerGame");
				return true;
			} 
			else 
			{
				logMgr.logWarning ("AccountSystemHandler.accLogin invalid state: " + nwMgr.getConnectionState());
				return false;
			}
		}



		/// <summary>
		/// Has no login-state check; the listener's parseLogout resets the state and the zone once
		/// the server confirms.
		/// </summary>
		public bool logout()
		{
			if (isDebugMode ()) {
				logMgr.logOutgoingInfo ("AccountSystemHandler.logout");
			}
			return sendMessage (new LogoutRequest ());
		}



		/// <summary>
		/// Logs in anonymously, with an empty name, no password and no payload, to the separate
		/// "PreOnlinePokerGame" zone. The listener sees this recorded zone and sends the reply to
		/// onPreZoneLogin.
		/// </summary>
		public bool preZoneLogin()
		{
			if (nwMgr.isValidLoginState ()) 
			{
				nwMgr.setConnectionState (ConnectionState.LOGGING_IN);
				smartFox.Send (new LoginRequest (string.Empty, string.Empty, "PreOnlinePokerGame"));
				nwMgr.setCurrentZone ("PreOnlinePokerGame");

				if (isDebugMode ()) {
					logMgr.logOutgoingInfo("AccountSystemHandler.sendPreZoneLogin");
				}
				return true;
			} 
			else 
			{
				logMgr.logWarning ("AccountSystemHandler.sendPreZoneLogin invalid state: " + nwMgr.getConnectionState());
				return false;
			}
		}



		/// <summary>
		/// The password key here is "imPassword", unlike "password" in accLogin. The reply comes
		/// back as the "accRegisterRs" extension command.
		/// </summary>
		public bool accRegister(string username, string email, string password)
		{
			ISFSObject paramz = SFSObject.NewInstance();
			paramz.PutUtfString ("username", username);
			paramz.PutUtfString ("email", email);

			byte[] passwordEncrypt = OnlinePokerGameSecurity.encryptRsa (password);
			paramz.PutByteArray ("imPassword", new ByteArray (passwordEncrypt));

			if (isDebugMode ()) {
				logMgr.logOutgoingInfo ("AccountSystemHandler.accRegister email=" + email + ", password=***");
			}
			return sendMessage (new ExtensionRequest ("accRegister", paramz));
		}



		public bool accForgetPwd(string username)
		{
			ISFSObject paramz = SFSObject.NewInstance();
			paramz.PutUtfString ("username", username);

			if (isDebugMode ()) {
				logMgr.logOutgoingInfo ("AccountSystemHandler.accForgetPwd username=" + username);
			}
			return sendMessage (new ExtensionRequest ("accForgetPwd", paramz));
		}



		public bool linkFacebook(string facebookId, string token)
		{
			ISFSObject paramz = SFSObject.NewInstance();
			paramz.PutUtfString ("facebookId", facebookId);
			paramz.PutUtfString ("token", token);

			if (isDebugMode ()) {
				logMgr.logOutgoingInfo ("AccountSystemHandler.linkFacebook facebookId=" + facebookId + ", token=***");
			}
			return sendMessage (new ExtensionRequest ("linkFacebook", paramz));
		}



		/// <summary>
		/// The two passwords are encrypted separately, and each goes under its own key.
		/// </summary>
		public bool accChangePwd(string oldPassword, string newPassword)
		{
			ISFSObject paramz = SFSObject.NewInstance();

			byte[] oldPasswordEncrypt = OnlinePokerGameSecurity.encryptRsa (oldPassword);
			paramz.PutByteArray ("oldPassword", new ByteArray (oldPasswordEncrypt));

			byte[] newPasswordEncrypt = OnlinePokerGameSecurity.encryptRsa (newPassword);
			paramz.PutByteArray ("newPassword", new ByteArray (newPasswordEncrypt));

			if (isDebugMode ()) {
				logMgr.logOutgoingInfo ("AccountSystemHandler.accChangePwd oldPassword=***, newPassword=***");
			}
			return sendMessage (new ExtensionRequest ("accChangePwd", paramz));
		}
	}
}
