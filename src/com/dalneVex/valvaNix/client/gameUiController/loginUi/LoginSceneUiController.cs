using UnityEngine;
using com.dalneVex.valvaNix.client.messageHandler;
using com.dalneVex.valvaNix.client.messageHandler.accountSystem;
using com.dalneVex.valvaNix.client.messageHandler.commonSystem;

namespace com.dalneVex.valvaNix.client.gameUiController.loginUi {
	/// <summary>
	/// Root of the login scene: connects, logs in to the pre-game zone (where registering is
	/// allowed), sends the register form and shows the reply in the register panel's dialog.
	/// </summary>
	public class LoginSceneUiController : MonoBehaviour {

		public RegisterUiController registerUiController;

		private NetworkManager nwMgr;
		private CommonSystemHandler commonHdl;
		private AccountSystemHandler accountHdl;

		void Start () {
			nwMgr = NetworkManager.getSingleton();
			nwMgr.initialize();
			commonHdl = (CommonSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.COMMON_SYSTEM_HANDLER);
			accountHdl = (AccountSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.ACCOUNT_SYSTEM_HANDLER);
			CommonSystemListener commonLtn = (CommonSystemListener)nwMgr.getSystemListener(SystemListenerType.COMMON_SYSTEM_LISTENER);
			commonLtn.setOnConnection(onConnection);
			commonLtn.setOnCryptoInit(onCryptoInit);
			((AccountSystemListener)nwMgr.getSystemListener(SystemListenerType.ACCOUNT_SYSTEM_LISTENER)).setOnAccRegisterRs(onAccRegisterRs);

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
			accountHdl.accRegister(username, email, password);
		}

		private void onAccRegisterRs(bool result, string description) {
			NGUITools.SetActive(registerUiController.loadingDialogPanel, false);
			showInfoDialog(result ? "registerSuccess" : description, result);
		}

		void OnApplicationQuit() {
			commonHdl.disconnect();
		}
	}
}
