/*
 * Validates the registration form and hands it to the login scene controller. Fields are checked
 * in order, username, email, password, confirmation, then that the two passwords match; the first
 * failure shows a keyed info dialog and stops. Cancel swaps back to the login panel.
 */
using UnityEngine;
using com.dalneVex.valvaNix.gameCore.mainGame;
using com.dalneVex.valvaNix.client.gameSettings;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Entities;
using UnityEngine.SceneManagement;

namespace com.dalneVex.valvaNix.client.gameUiController.loginUi {
	public class RegisterUiController : MonoBehaviour {

		public UIInput usernameInput;
		public UIInput emailInput;
		public UIInput passwordInput;
		public UIInput confirmPwdInput;
		public LoginSceneUiController uiController;
		public GameObject loadingDialogPanel;
		public GameObject loginPanel;
		public GameObject alertMessageDialogPrefab;


		// Use this for initialization
		void Start () {
		
		}
		
		// Update is called once per frame
		void Update () {
		
		}

		public void onOkButtonClicked() {
			SoundManager.getSingleton ().playSoundEffect ("lightButtonSfx");
			VibrationManager.getSingleton ().vibrate (0.5f);

			// A field still holding its placeholder text counts as empty, the same as a blank one.
			if( usernameInput.value == string.Empty || usernameInput.value == "USERNAME") {

				uiController.showInfoDialog("inputUsername",true);
				return;
			}
			if( emailInput.value == string.Empty || emailInput.value == "EMAIL") {

				uiController.showInfoDialog("inputEmail",true);
				return;
			}
			if( passwordInput.value == string.Empty || passwordInput.value == "PASSWORD") {

				uiController.showInfoDialog("inputPassword",true);
				return;
			}
			if( confirmPwdInput.value == string.Empty || confirmPwdInput.value == "CONFIRM PASSWORD"){

				uiController.showInfoDialog("inputConfirmPassword",true);
				return;
			}
			if( confirmPwdInput.value != passwordInput.value){

				uiController.showInfoDialog("passwordNotMatch",true);
				return;
			}

			// The confirmation must match the password; only the first password is sent.
			uiController.register (usernameInput.value, emailInput.value, passwordInput.value);

			// Shown once the request is handed off; nothing in this class hides it again.
			NGUITools.SetActive (loadingDialogPanel,true);
		}

		public void onCancelButtonClicked() {
			SoundManager.getSingleton().playSoundEffect("lightButtonSfx");
			VibrationManager.getSingleton().vibrate(0.5f);

			// Cancel does nothing while the alert dialog is open, so the panel is never switched
			// away beneath it.
			if( ! NGUITools.GetActive(alertMessageDialogPrefab) ) {
				NGUITools.SetActive(loginPanel,true);
				NGUITools.SetActive(this.gameObject,false);
			}
		}
	}
}
