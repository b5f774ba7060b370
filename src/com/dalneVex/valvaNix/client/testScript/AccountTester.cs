/*
 * Manual test screen for the account flow. It starts the network manager, wires account and
 * connection callbacks, and maps NGUI buttons to handler calls for connect, register, login, guest
 * login, password change, forgotten password and logout. Replies arrive through the registered
 * callbacks, which only write to the Unity console. Update must pump the network manager every
 * frame for those callbacks to run, and initialize must run first because every button uses the
 * handlers it fetches.
 */
using UnityEngine;

using com.dalneVex.valvaNix.client.utility.logger;
using com.dalneVex.valvaNix.client.messageHandler;
using com.dalneVex.valvaNix.client.messageHandler.accountSystem;
using com.dalneVex.valvaNix.client.messageHandler.commonSystem;

namespace com.dalneVex.valvaNix.client.testScript {
    public class AccountTester : MonoBehaviour {
        private NetworkManager nwMgr;
        private LogManager logMgr;

        private CommonSystemHandler commonHdl;
        private CommonSystemListener commonLtn;

        private AccountSystemHandler accountHdl;
        private AccountSystemListener accountLtn;

		public UILabel usernameLabel;
		public UILabel passwordLabel;
        public UILabel emailLabel;
        public GameObject loginWidget;
        public GameObject changePasswordWidget;
		public UILabel oldPassword;
		public UILabel newPassword;
		public UIToggle resumeCheckBox;
		public UILabel clientVersionLabel;

        // Use this for initialization
        private void initialize() {
            // Sets up logging, then the network manager, then the typed handler and listener
            // objects; each cast throws if the manager returns an object of another type for that
            // enum value.
            logMgr = LogManager.getSingleton();
            logMgr.addLogger(LoggerType.CONSOLE_LOGGER);
            logMgr.addLogger(LoggerType.SCREEN_LOGGER);
            logMgr.setLogerLevel(LoggerLevel.LOGGER_LEVEL_DEBUG);

            nwMgr = NetworkManager.getSingleton();
            nwMgr.initialize(true);
            nwMgr.setDebugMode(true);

            commonHdl = (CommonSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.COMMON_SYSTEM_HANDLER);
            accountHdl = (AccountSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.ACCOUNT_SYSTEM_HANDLER);

            commonLtn = (CommonSystemListener)nwMgr.getSystemListener(SystemListenerType.COMMON_SYSTEM_LISTENER);
            accountLtn = (AccountSystemListener)nwMgr.getSystemListener(SystemListenerType.ACCOUNT_SYSTEM_LISTENER);

            // Registers this screen's methods as reply callbacks: account replies on the account
            // listener, connection events on the common listener.
            accountLtn.setOnAccRegisterRs(onAccRegisterRs);
            accountLtn.setOnPreZoneLogin(onPreZoneLogin);
            accountLtn.setOnLogout(onLogoutRs);
            accountLtn.setOnAccChangePwdRs(onChangePasswordRs);

            commonLtn.setOnConnection(onConnection);
            commonLtn.setOnConnectionLost(onConnectionLost);

            // Leaves the login widget shown and the password change widget hidden.
            onChangePasswordBackToLoginButtonClicked();
        }
				
		// Use this for initialization
		void Start () {
            initialize();
		}
		
		// Update is called once per frame
		void Update () {
            // No network work is done until initialize has assigned nwMgr.
            if (nwMgr != null) {
                nwMgr.update();
            }
        }

        public void onConnectButtonClicked() {
            commonHdl.connect();
        }

        public void onDisconnectButtonClicked() {
            commonHdl.disconnect();
        }

        /// <summary>
        /// Runs the whole setup again, including logger setup, network manager initialization and
        /// callback registration.
        /// </summary>
        public void onReinitializeButtonClicked() {
            initialize();
        }

        public void onPreZoneLoginButtonClicked() {
            accountHdl.preZoneLogin();
        }
            
        public void onRegisterButtonClicked() {
            accountHdl.accRegister(usernameLabel.text, emailLabel.text, passwordLabel.text);
        }

        public void onAccRegisterRs(bool result, string description) {
            Debug.Log("onAccRegisterRs result=" + result + ", description=" + description);
        }

        public void onForgetPasswordButtonClicked() {
            accountHdl.accForgetPwd(usernameLabel.text);
        }

        private void onConnection(bool result, string description) {
            Debug.Log("onConnection result=" + result + ", description=" + description);
        }

        private void onConnectionLost(string description) {
            Debug.Log("onConnectionLost description=" + description);
        }

        public void onLoginButtonClicked() {
            int clientVersion = 0;
            // The version field must parse as an integer; otherwise the error is logged and no
            // login request is sent.
            if (!(int.TryParse(clientVersionLabel.text, out clientVersion))) {
                logMgr.logError("onLoginButtonClicked fail to parse client version");
                return;
            }
			// Sends the credentials together with the resume toggle value and an empty string.
			accountHdl.accLogin (usernameLabel.text, passwordLabel.text, resumeCheckBox.value, string.Empty, clientVersion);
        }

        public void onPreZoneLogin(bool result, string description) {
            Debug.Log("onPreZoneLogin result=" + result + ", description=" + description);
        }

        public void onChangePasswordRs(bool result, string description) {
            Debug.Log("onChangePasswordRs result=" + result + ", description=" + description);
        }

        public void onChangePasswordButtonClicked() {
            accountHdl.accChangePwd(oldPassword.text, newPassword.text);
        }

        public void onChangePasswordBackToLoginButtonClicked() {
            NGUITools.SetActive(loginWidget, true);
            NGUITools.SetActive(changePasswordWidget, false);
        }

        public void onGotoChangePasswordButtonClicked() {
            NGUITools.SetActive(loginWidget, false);
            NGUITools.SetActive(changePasswordWidget, true);
        }

        public void onLogoutButtonClicked() {
            accountHdl.logout();
        }

        public void onLogoutRs(bool result, string description) {
            Debug.Log("onLogoutRs result=" + result + ", description=" + description);
        }

        public void onRoomListButtonClicked() {
            logMgr.logInfo("change to roomList scene.");
            // Changes scene by name; LoadScene can only find a scene that is listed in the build
            // settings.
            UnityEngine.SceneManagement.SceneManager.LoadScene("roomList");
        }

        public void onProfileButtonClicked() {
            logMgr.logInfo("change to profile scene.");
            UnityEngine.SceneManagement.SceneManager.LoadScene("profileTester");
        }

        public void onGuestLoginButtonClicked() {
            int clientVersion = 0;
            // Same version check as the normal login, including its log text.
            if (!(int.TryParse(clientVersionLabel.text, out clientVersion))) {
                logMgr.logError("onLoginButtonClicked fail to parse client version");
                return;
            }
            accountHdl.guestLogin(usernameLabel.text, resumeCheckBox.value, string.Empty, clientVersion);
        }

        private void OnApplicationQuit()
        {
            // Closes the connection when the application exits.
            commonHdl.disconnect();
        }
    }
}
