using UnityEngine;
using com.dalneVex.valvaNix.client.utility;
using com.dalneVex.valvaNix.client.gameSettings;
using com.dalneVex.valvaNix.client.tutorial;
using com.dalneVex.valvaNix.common.networkObject;

namespace com.dalneVex.valvaNix.client.gameUiController.mainMenuUi
{
	public class LuckySpinUiController : MonoBehaviour
	{
		public MainMenuSceneUiController mainMenuSceneUiController;

		public GameObject settingsPanel;
		public GameObject loadingDialogPanel;
		public GameObject mainMenuPanel;
		public GameObject shopPanel;

		public GameObject getLuckyLightOneWidget;
		public GameObject getLuckyLightTwoWidget;
		public GameObject topRightLightOn;
		public GameObject topRightLightOff;
		public GameObject topLightOn;
		public GameObject topLightOff;
		public GameObject topLeftLightOn;
		public GameObject topLeftLightOff;
		public GameObject leftLightOn;
		public GameObject leftLightOff;
		public GameObject bottomLeftLightOn;
		public GameObject bottomLeftLightOff;
		public GameObject bottomLightOn;
		public GameObject bottomLightOff;
		public GameObject bottomRightLightOn;
		public GameObject bottomRightLightOff;
		public GameObject tutorialWidget;

		public UILabel usernameLabel;
		public UILabel chipLabel;
		public UILabel gemLabel;
		public UILabel countDownLabel;
		public UILabel bonusLabel;
		public UILabel chipInfoLabel;

		public AlertMessageDialogUi alertMessageDialogUi;
		public GameObject swichOnButton;
		public GameObject swichOffButton;
		public GameObject shopButton;
		public GameObject settingButton;

		private int lightPosition;
		private float rotateSpeed;
		private float acceleration;
		private float totalTime;
		private bool isSpin;

		private const int numberOfLight = 7;

		private int targetPosition;
		private bool calculateNewAcc;
		private const float timeToStop = 2.0f;
		private float nextMoveStep;
		private long currentChip;
		private double timeSinceLastSpin;

		void OnEnable()
		{
			MainMenuSceneUiController.adjustUltraWideScreen (shopButton.gameObject, settingButton, usernameLabel.gameObject);

			SoundManager.getSingleton ().stopBackgroundMusic ();
			SoundManager.getSingleton ().playBackgroundMusic ("lotteryBgm");

			restart ();
			isSpin = false;
			reloadUserData (true);

			if (!TutorialManager.getSingleton ().isPassTutorialStep (TutorialManager.TUTORIALSTEP.LUCKY_SPIN)) {
				NGUITools.SetActive (tutorialWidget, true);
				TutorialManager.getSingleton ().setPassTutorialStep (TutorialManager.TUTORIALSTEP.LUCKY_SPIN);
			}
		}

		public void reloadUserData(bool updateChip =  false)
		{
			UserData userData = UserProfileManager.getSingleton ().getLocalUserData ();
			timeSinceLastSpin = TimeUtility.elapseTimeInSecondSince (userData.getLastFreeSpinTime ());
			if (updateChip) {
				chipLabel.text = "$" + userData.getChip ().ToString ("N0");
				currentChip = userData.getChip ();
			}
			gemLabel.text = userData.getGem ().ToString ("N0");
			chipInfoLabel.text = "[FFFF00]1 GEM = $1,000 CHIPS[-] [YOU CAN ROLL UP TO " + userData.getGem ().ToString ("N0") + " TIMES]";
			usernameLabel.text = userData.getDisplayName ();
		}

		void Start ()
		{
		
		}

		void OnDisable()
		{

		}

		public void restart()
		{
			lightPosition = 0;
			rotateSpeed = 20.0f;
			acceleration = -3.0f;
			totalTime = 0.0f;
			targetPosition = -1;
			calculateNewAcc = false;
			nextMoveStep = 0.0f;
		}

		void Update ()
		{
			if (((int)Time.timeSinceLevelLoad)%2 == 0) {
				NGUITools.SetActive (getLuckyLightOneWidget, true);
				NGUITools.SetActive (getLuckyLightTwoWidget, false);
			} else {
				NGUITools.SetActive (getLuckyLightOneWidget, false);
				NGUITools.SetActive (getLuckyLightTwoWidget, true);
			}

			timeSinceLastSpin   += Time.unscaledDeltaTime;
			if (timeSinceLastSpin < GameConstant.LUCKY_SPIN_TIME) {
				countDownLabel.text = TimeUtility.getTimeStringFromSecond((int)(GameConstant.LUCKY_SPIN_TIME - timeSinceLastSpin));

			} else {
				countDownLabel.text = "FREE ROLL!!!";	
			}

			if (isSpin) {
				totalTime += Time.deltaTime;

				if (targetPosition >= 0) {
					if (rotateSpeed < 8 && !calculateNewAcc) {
						int distance = targetPosition - lightPosition;

						if (distance < 0) {
							distance += numberOfLight;
						}

						if (distance < 4) {
							distance += numberOfLight;
						}

						acceleration = 2.0f * (distance - rotateSpeed*2.0f) / 4;
						calculateNewAcc = true;
						nextMoveStep = 0.2f;
					}
					rotateSpeed += acceleration * Time.deltaTime;
				}

				if (rotateSpeed > 0.0f)
				{
					nextMoveStep += rotateSpeed * Time.deltaTime;
					while(nextMoveStep > 1.0f) {
						nextMoveStep--;
						if (rotateSpeed < 4 && lightPosition == targetPosition) {
							break;
						}
						lightPosition = getNextLightPosition(lightPosition);
						turnOnLight(lightPosition);
						setBonusLabel(lightPosition);
					}
				} else {
					if (lightPosition != targetPosition) {
						lightPosition = getNextLightPosition(lightPosition);
						turnOnLight(lightPosition);
						setBonusLabel(lightPosition);
					}
					isSpin = false;
				}
			} else {
				if (targetPosition != -1) {
					UserData userData = UserProfileManager.getSingleton ().getLocalUserData ();
					long newChip = userData.getChip ();
					if (newChip > currentChip) {
						currentChip += Mathf.CeilToInt ((newChip - currentChip) * 0.1f);
						chipLabel.text = "$" + currentChip.ToString ("N0");
					}
					if (NGUITools.GetActive(swichOnButton)) {
						NGUITools.SetActive (swichOnButton, false);
						NGUITools.SetActive (swichOffButton, true);
					}

				}

			}
		}

		private int getNextLightPosition(int lightPosition)
		{
			lightPosition++;
			if (lightPosition >= numberOfLight) {
				lightPosition = 0;
			}

			return lightPosition;
		}

		private void setBonusLabel(int lightPosition)
		{
			int multiple = (int)GameConstant.LUCK_SPIN_REWARDS [lightPosition];
			bonusLabel.text = "[FFFF00]X " + multiple + "[-] = $" + (multiple * 1000).ToString ("N0");
		}

		private void turnOnLight(int lightPosition)
		{
			SoundManager.getSingleton ().playSoundEffect ("lightBulbSfx");

			NGUITools.SetActive (topRightLightOn, false);
			NGUITools.SetActive (topLightOn, false);
			NGUITools.SetActive (topLeftLightOn, false);
			NGUITools.SetActive (leftLightOn, false);
			NGUITools.SetActive (bottomLeftLightOn, false);
			NGUITools.SetActive (bottomLightOn, false);
			NGUITools.SetActive (bottomRightLightOn, false);

			NGUITools.SetActive (topRightLightOff, true);
			NGUITools.SetActive (topLightOff, true);
			NGUITools.SetActive (topLeftLightOff, true);
			NGUITools.SetActive (leftLightOff, true);
			NGUITools.SetActive (bottomLeftLightOff, true);
			NGUITools.SetActive (bottomLightOff, true);
			NGUITools.SetActive (bottomRightLightOff, true);

			switch (lightPosition) {
			case 0:
				NGUITools.SetActive (topRightLightOn, true);
				NGUITools.SetActive (topRightLightOff, false);
				break;
			case 1:
				NGUITools.SetActive (topLightOn, true);
				NGUITools.SetActive (topLightOff, false);
				break;
			case 2:
				NGUITools.SetActive (topLeftLightOn, true);
				NGUITools.SetActive (topLeftLightOff, false);
				break;
			case 3:
				NGUITools.SetActive (leftLightOn, true);
				NGUITools.SetActive (leftLightOff, false);
				break;
			case 4:
				NGUITools.SetActive (bottomLeftLightOn, true);
				NGUITools.SetActive (bottomLeftLightOff, false);
				break;
			case 5:
				NGUITools.SetActive (bottomLightOn, true);
				NGUITools.SetActive (bottomLightOff, false);
				break;
			case 6:
				NGUITools.SetActive (bottomRightLightOn, true);
				NGUITools.SetActive (bottomRightLightOff, false);
				break;
			default:
				break;
			}
		}

		public void onLuckySpinButtonClicked()
		{
			if (!isSpin) {
				SoundManager.getSingleton ().playSoundEffect ("onOffSwitchSfx");
				VibrationManager.getSingleton ().vibrate (0.5f);

				restart ();
				mainMenuSceneUiController.sendLuckySpin ();
				NGUITools.SetActive (loadingDialogPanel, true);

				NGUITools.SetActive (swichOnButton, true);
				NGUITools.SetActive (swichOffButton, false);

			}
		}

		public void setTargetSpin(int rewardIndex)
		{
			targetPosition = rewardIndex;
			isSpin = true;
		}

		public void onBackButtonClicked()
		{
			SoundManager.getSingleton ().playSoundEffect ("toLobbySfx");
			VibrationManager.getSingleton ().vibrate (0.5f);

			if (!NGUITools.GetActive (settingsPanel)) {
				SoundManager.getSingleton ().stopBackgroundMusic ();
				SoundManager.getSingleton ().playBackgroundMusic ("mainBgm");
				NGUITools.SetActive (mainMenuPanel, true);
				NGUITools.SetActive (gameObject, false);
			}
		}

		public void onShopButtonClicked()
		{
			NGUITools.SetActive (shopPanel, true);
			NGUITools.SetActive (gameObject, false);
		}

		public void onSettingsButtonClicked()
		{
			NGUITools.SetActive (settingsPanel, true);
		}

		public void onRateAppButtonClicked()
		{
			alertMessageDialogUi.showYesNoDialog ("rateDalnevex", true);
			alertMessageDialogUi.afterClickedEvent += onConfirmRateApp;
		}

		private void onConfirmRateApp(bool result)
		{
			if (result) {
				#if UNITY_ANDROID
				Application.OpenURL(GameConstant.ANDROID_APP_LINK);
				#elif UNITY_IPHONE
				Application.OpenURL(GameConstant.IOS_APP_LINK);
				#endif
			}
		}
	}
}
