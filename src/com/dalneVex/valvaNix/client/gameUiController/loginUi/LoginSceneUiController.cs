/*
 * Drives the login scene through listener callbacks. Start wires them up, then either logs in to
 * the pre-game zone at once or connects, and onConnection or, with encryption, onCryptoInit
 * follows with the pre-game zone login. register keeps the username and password so that a
 * successful onAccRegisterRs can log in with them. Every game login goes through gameZoneLogin,
 * which stores nothing itself: login and guestLogin first write the login into
 * GameSettingsManager, and sendStoredLogin reads it back, either at once or from Update after
 * onPreZoneLogout. A failed login shows its description in the register panel's alert dialog.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using com.dalneVex.valvaNix.client.gameSettings;
using com.dalneVex.valvaNix.client.gameUiController.loadingUi;
using com.dalneVex.valvaNix.client.messageHandler;
using com.dalneVex.valvaNix.client.messageHandler.accountSystem;
using com.dalneVex.valvaNix.client.messageHandler.commonSystem;
using com.dalneVex.valvaNix.common.networkObject;

namespace com.dalneVex.valvaNix.client.gameUiController.loginUi {
	/// <summary>
	/// Root of the login scene: connects, logs in to the pre-game zone (where registering is
	/// allowed), sends the register form and shows the reply in the register panel's dialog. A game
	/// login (account, guest, or automatic after registering) leaves the pre-game zone first, stores
	/// the login for reconnecting and goes to mainMenu through the loading scene.
	/// </summary>
	public class LoginSceneUiController : MonoBehaviour {

		public RegisterUiController registerUiController;

		private NetworkManager nwMgr;
		private CommonSystemHandler commonHdl;
		private AccountSystemHandler accountHdl;
		private GameSettingsManager gameSettingMgr;
		/// <summary>
		/// Update acts only on ALARS_LOGGEDOUT, which onPreZoneLogout sets; ALARS_REGISTERD is set
		/// after a successful register and is then replaced by the logout.
		/// </summary>
		private AutoLoginAfterRegisterStep autoLoginStep = AutoLoginAfterRegisterStep.ALARS_NONE;
		/// <summary>
		/// Kept by register so that a successful onAccRegisterRs can log in with the same account.
		/// </summary>
		private string registerUsername;
		private string registerPassword;

		void Start () {
			nwMgr = NetworkManager.getSingleton();
			nwMgr.initialize();
			gameSettingMgr = GameSettingsManager.getSingleton();
			commonHdl = (CommonSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.COMMON_SYSTEM_HANDLER);
			accountHdl = (AccountSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.ACCOUNT_SYSTEM_HANDLER);
			CommonSystemListener commonLtn = (CommonSystemListener)nwMgr.getSystemListener(SystemListenerType.COMMON_SYSTEM_LISTENER);
			commonLtn.setOnConnection(onConnection);
			commonLtn.setOnCryptoInit(onCryptoInit);
			AccountSystemListener accountLtn = (AccountSystemListener)nwMgr.getSystemListener(SystemListenerType.ACCOUNT_SYSTEM_LISTENER);
			accountLtn.setOnAccRegisterRs(onAccRegisterRs);
			accountLtn.setOnPreZoneLogout(onPreZoneLogout);
			accountLtn.setOnLogin(onLogin);

			// With a valid login state, the pre-game zone login goes out at once; when
			// disconnected or uninitialized, connect starts the chain through onConnection; in any
			// other state nothing is sent here.
			if (nwMgr.isValidLoginState()) {
				accountHdl.preZoneLogin();
			} else if (nwMgr.isDisconnected() || nwMgr.getConnectionState() == ConnectionState.UN_INITIALIZE) {
				commonHdl.connect();
			}
		}

		void Update () {
			if (nwMgr != null) {
				nwMgr.update();
			}
			if (autoLoginStep == AutoLoginAfterRegisterStep.ALARS_LOGGEDOUT) {
				// Reset before sending, so the login goes out once per logout.
				autoLoginStep = AutoLoginAfterRegisterStep.ALARS_NONE;
				sendStoredLogin();
			}
		}

		private void onConnection(bool result, string description) {
			if (!result) {
				showInfoDialog(description, true);
			} else if (!NetworkConstant.useEncryption) {
				accountHdl.preZoneLogin();
			}
		}

		private void onCryptoInit(bool result, string description) {
			if (result) {
				accountHdl.preZoneLogin();
			}
		}

		public void showInfoDialog(string key, bool localize) {
			registerUiController.alertMessageDialogPrefab.GetComponent<AlertMessageDialogUi>().showConfirmDialog(key, localize);
		}

		public void register(string username, string email, string password) {
			registerUsername = username;
			registerPassword = password;
			accountHdl.accRegister(username, email, password);
		}

		private void onAccRegisterRs(bool result, string description) {
			NGUITools.SetActive(registerUiController.loadingDialogPanel, false);
			// Success shows the localized "registerSuccess" key; failure shows the server's
			// description without localizing it.
			showInfoDialog(result ? "registerSuccess" : description, result);
			if (result) {
				autoLoginStep = AutoLoginAfterRegisterStep.ALARS_REGISTERD;
				login(registerUsername, registerPassword);
			}
		}

		public void login(string username, string password) {
			gameSettingMgr.setLoginType("account");
			gameSettingMgr.setUsername(username);
			gameSettingMgr.setPassword(password);
			gameZoneLogin();
		}

		public void guestLogin() {
			gameSettingMgr.setLoginType("guest");
			gameZoneLogin();
		}

		/// <summary>
		/// Leaves the pre-game zone first when logged in there; the next Update after the logout sends
		/// the login (the listener resets the zone only after onPreZoneLogout returns).
		/// </summary>
		private void gameZoneLogin() {
			if (nwMgr.isLoggedIn()) {
				accountHdl.logout();
			} else {
				sendStoredLogin();
			}
		}

		private void onPreZoneLogout(bool result, string description) {
			autoLoginStep = AutoLoginAfterRegisterStep.ALARS_LOGGEDOUT;
		}

		private void sendStoredLogin() {
			if (gameSettingMgr.getLoginType() == "guest") {
				// A guest is identified by the device identifier.
				accountHdl.guestLogin(SystemInfo.deviceUniqueIdentifier, false, string.Empty, NetworkConstant.GAME_CLIENT_VERSION);
			} else {
				accountHdl.accLogin(gameSettingMgr.getUsername(), gameSettingMgr.getPassword(), false, string.Empty, NetworkConstant.GAME_CLIENT_VERSION);
			}
		}

		private void onLogin(bool result, string description, UserData userData) {
			if (result) {
				LoadingSceneUiController.setNextScene("mainMenu");
				SceneManager.LoadScene("loading");
			} else {
				showInfoDialog(description, false);
			}
		}

		void OnApplicationQuit() {
			commonHdl.disconnect();
		}
	}
}
