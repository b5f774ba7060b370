/*
 * Admin test screen with the same account and connection controls as the account tester. It adds
 * buttons that send a broadcast message, reset the broadcast, kick a user by numeric id, and send
 * a notification with a header and body. initialize fetches the common, account and admin tool
 * handlers and listeners and registers reply callbacks. Update pumps the network manager every
 * frame so those replies are delivered, and they are only written to the Unity console.
 */
using UnityEngine;

using com.dalneVex.valvaNix.client.utility.logger;
using com.dalneVex.valvaNix.client.messageHandler;
using com.dalneVex.valvaNix.client.messageHandler.accountSystem;
using com.dalneVex.valvaNix.client.messageHandler.commonSystem;
using com.dalneVex.valvaNix.client.messageHandler.adminToolSystem;

namespace com.dalneVex.valvaNix.client.testScript {
    public class AdminTool : MonoBehaviour {
        private NetworkManager nwMgr;
        private LogManager logMgr;

        private CommonSystemHandler commonHdl;
        private CommonSystemListener commonLtn;

        private AccountSystemHandler accountHdl;
        private AccountSystemListener accountLtn;

        private AdminToolSystemHandler adminToolHdl;
        private AdminToolSystemListener adminToolLtn;

        public UILabel usernameLabel;
        public UILabel passwordLabel;
        public UILabel emailLabel;
        public GameObject loginWidget;
        public GameObject changePasswordWidget;
        public UILabel oldPassword;
        public UILabel newPassword;
        public UIToggle resumeCheckBox;
        public UILabel clientVersionLabel;
        public UILabel broadcastMessageLabel;
        public UILabel kickUserIdLabel;
        public UILabel notiHeaderMessageLabel;
        public UILabel notiBodyMessageLabel;

        // Use this for initialization
        private void initialize() {
            // Order: logging, network manager, handlers, listeners, then callbacks; any cast
            // throws if the manager returns an object of a different type for that enum value.
            logMgr = LogManager.getSingleton();
            logMgr.addLogger(LoggerType.CONSOLE_LOGGER);
            logMgr.addLogger(LoggerType.SCREEN_LOGGER);
            logMgr.setLogerLevel(LoggerLevel.LOGGER_LEVEL_DEBUG);

            nwMgr = NetworkManager.getSingleton();
            nwMgr.initialize(true);
            nwMgr.setDebugMode(true);

            commonHdl = (CommonSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.COMMON_SYSTEM_HANDLER);
            accountHdl = (AccountSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.ACCOUNT_SYSTEM_HANDLER);
            adminToolHdl = (AdminToolSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.ADMIN_TOOL_SYSTEM_HANDLER);

            commonLtn = (CommonSystemListener)nwMgr.getSystemListener(SystemListenerType.COMMON_SYSTEM_LISTENER);
            accountLtn = (AccountSystemListener)nwMgr.getSystemListener(SystemListenerType.ACCOUNT_SYSTEM_LISTENER);
            adminToolLtn = (AdminToolSystemListener)nwMgr.getSystemListener(SystemListenerType.ADMIN_TOOL_SYSTEM_LISTENER);

            accountLtn.setOnAccRegisterRs(onAccRegisterRs);
            accountLtn.setOnPreZoneLogin(onPreZoneLogin);
            accountLtn.setOnLogout(onLogoutRs);
            accountLtn.setOnAccChangePwdRs(onChangePasswordRs);

            commonLtn.setOnConnection(onConnection);
            commonLtn.setOnConnectionLost(onConnectionLost);

            // Shows the login widget and hides the password change widget before the admin
            // callbacks are registered.
            onChangePasswordBackToLoginButtonClicked();

            // Only the broadcast and notification replies are registered on the admin listener.
            adminToolLtn.setOnSendBroadcastMessageRs(onSendBroadcastMessageRs);
            adminToolLtn.setOnSendNotiMessageRs(onSendNotiMessageRs);
        }
				
        // Use this for initialization
        void Start() {
            initialize();
        }

        // Update is called once per frame
        void Update() {
            // Pumping is skipped until initialize has set nwMgr.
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
        /// Repeats the full setup, including adding the loggers again and registering every
        /// callback again.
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
            // A login is sent only when the version field parses as an integer.
            if (!(int.TryParse(clientVersionLabel.text, out clientVersion))) {
                logMgr.logError("onLoginButtonClicked fail to parse client version");
                return;
            }
            // Unlike the account tester, resume is always false here; in this screen the toggle is
            // read only by guest login.
            accountHdl.accLogin(usernameLabel.text, passwordLabel.text, false, string.Empty, clientVersion);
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

        /// <summary>
        /// Loads the scene by name; it must be listed in the build settings.
        /// </summary>
        public void onRoomListButtonClicked() {
            logMgr.logInfo("change to roomList scene.");
            UnityEngine.SceneManagement.SceneManager.LoadScene("roomList");
        }

        public void onProfileButtonClicked() {
            logMgr.logInfo("change to profile scene.");
            UnityEngine.SceneManagement.SceneManager.LoadScene("profileTester");
        }

        public void onGuestLoginButtonClicked() {
            int clientVersion = 0;
            if (!(int.TryParse(clientVersionLabel.text, out clientVersion))) {
                logMgr.logError("onLoginButtonClicked fail to parse client version");
                return;
            }
            // Guest login sends the username field and the resume toggle but no password.
            accountHdl.guestLogin(usernameLabel.text, resumeCheckBox.value, string.Empty, clientVersion);
        }

        private void OnApplicationQuit() {
            // Closes the connection when the application quits.
            commonHdl.disconnect();
        }

        public void sendBroadcastMessage() {
            // Sends the label text unchanged.
            adminToolHdl.sendBroadcastMessage(broadcastMessageLabel.text);
        }

        public void sendResetBroadcastMessage() {
            // Takes no input from the form.
            adminToolHdl.sendResetBroadcastMessage();
        }

        private void onSendBroadcastMessageRs(bool result, string description) {
            // if got result, input will be still there
            Debug.Log("onSendBroadcastMessageRs result=" + result + ", description=" + description);
        }

        public void onSendKickUserButtonClicked() {
            // Convert.ToInt32 throws FormatException for text that is not an integer, including an
            // empty label; it is not caught here, so no kick request is sent.
            adminToolHdl.sendKickUserMessage(System.Convert.ToInt32(kickUserIdLabel.text));
		}

        private void onSendResetBroadcastMessageRs(bool result, string description) {
            Debug.Log("onSendResetBroadcastMessageRs result=" + result + ", description=" + description);
        }

        public void onSendNotiClicked() {
            // Header and body come from two separate labels and are sent in a single call.
            adminToolHdl.sendNotiMessage(notiHeaderMessageLabel.text, notiBodyMessageLabel.text);
        }

        private void onSendNotiMessageRs(bool result, string description) {
			// if got result, input will be still there
            Debug.Log("onSendNotiMessageRs result=" + result + ", description=" + description);
        }
    }
}
