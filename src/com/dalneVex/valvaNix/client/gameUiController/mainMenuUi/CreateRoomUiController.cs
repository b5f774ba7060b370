/*
 * Drives the create-room panel: stake slider, fast or slow speed, five or nine seats, and an
 * optional password. OnEnable builds the stake tables and restores the last choices from the
 * shared create-game settings held by GameSettingsManager, or sets defaults when that object has
 * MaxUsers of 0. The slider position selects one index into three parallel eleven-entry tables.
 * Cancel and confirm both write the choices back through saveSetiing so the next OnEnable restores
 * them. Confirm derives blinds and buy-ins, scales them by 100 for the club group, checks the
 * password and hands everything to MainMenuSceneUiController.sendCreateRoom.
 */
using UnityEngine;
using com.dalneVex.valvaNix.gameCore.mainGame;
using Sfs2X.Entities.Variables;
using System.Collections.Generic;
using Sfs2X.Requests;
using Sfs2X.Requests.Game;
using UnityEngine.SceneManagement;
using com.dalneVex.valvaNix.client.utility;
using com.dalneVex.valvaNix.client.tutorial;
using com.dalneVex.valvaNix.client.gameSettings;

namespace com.dalneVex.valvaNix.client.gameUiController.mainMenuUi {
	public class CreateRoomUiController : MonoBehaviour {
		
		public UILabel tableNameLabel;
		public UILabel stakeLabel;
		public UILabel buyInLabel;
		public UISlider stakeSlider;

		public Animator speedSwitch;
		public Animator playerSwitch;

		public UILabel accountBalanceLabel;

		public GameObject seat5Sprite;
		public GameObject seat9Sprite;

		public MainMenuSceneUiController mainMenuSceneUiController;
		public LobbyUiController lobbyUiController;

		public GameObject createRoomTutorial;

		private bool isFastSpeedGame = false;
		
		private string subScribeRoom = string.Empty;
		public GameObject confirmCreateRoomDialogWidget;
		public UILabel confirmCreateRoomSpeedGameLabel;
		public UILabel confirmCreateRoomPlayerCountLabel;

		/// <summary>
		/// Matches the eleven entries of each table built in OnEnable.
		/// </summary>
		private const int stakeCount = 11;

		/// <summary>
		/// Parallel tables: entry i of each belongs to the same stake level; they are null until
		/// OnEnable first runs.
		/// </summary>
		private int[] stakeList;
		private int[] minBuyInList;
		private int[] maxBuyInList;

		private bool is9Seat = true;

		public GameObject enablePrivateRoomButton;
		public GameObject disablePrivateRoomButton;
		private bool enablePrivateRoom = false;
		public UIInput passwordLabel;



		// Use this for initialization
		void Start () {
		
		}
		
		// Update is called once per frame
		void Update () {
		
		}

		void OnEnable() {

			// The tutorial is shown once; the step is marked passed immediately, so later enables
			// skip it.
			if( ! TutorialManager.getSingleton().isPassTutorialStep(TutorialManager.TUTORIALSTEP.CREATE_ROOM)) {
				NGUITools.SetActive(createRoomTutorial,true);
				TutorialManager.getSingleton().setPassTutorialStep(TutorialManager.TUTORIALSTEP.CREATE_ROOM);
			}

			// The club group shows the credit balance converted from centi-credits; any other
			// group shows chips.
			if( GameManager.getSingleton().getSubscribeRoomGroup() == "club") {
				accountBalanceLabel.text = ConverterUtility.centiCreditToCreditString( UserProfileManager.getSingleton().getLocalUserData().getCredit() );
			} else {
				accountBalanceLabel.text = ConverterUtility.getFullChipString( UserProfileManager.getSingleton().getLocalUserData().getChip() );
			}

			stakeList = new int[]{5,10,20,50,100,200,500,1000,2000,5000,10000};
			minBuyInList = new int[]{100,200,400,1000,2000,4000,10000,20000,40000,100000,200000};
			maxBuyInList = new int[]{500,1000,2000,5000,10000,20000,50000,100000,200000,500000,1000000};

			SFSGameSettings cgs = GameSettingsManager.getSingleton().getCreateGameSetting();

			// MaxUsers of 0 is treated as no saved setting: fast speed, five seats and the lowest
			// stake; the table name label is left as it is.
			if( cgs.MaxUsers == 0 ) {
				isFastSpeedGame = true;
				confirmCreateRoomSpeedGameLabel.text = "fast";
				speedSwitch.Play("rightSwitch");
				speedSwitch.SetBool("right",true);

				is9Seat = false;
				confirmCreateRoomPlayerCountLabel.text = "5";
				playerSwitch.Play("leftSwitch");
				playerSwitch.SetBool("right",false);
				NGUITools.SetActive(seat5Sprite,true);
				NGUITools.SetActive(seat9Sprite,false);

				stakeSlider.value = 0.0f;
				onStakeSliderChange();

			} else {

				tableNameLabel.text = cgs.Name;
				List<RoomVariable> vars = cgs.Variables;
				
				float sliderValue = 0;
				bool fastSpeed = false;
				foreach(RoomVariable rv in vars) {
					if( rv.Name == "slider") {
						// saveSetiing stores the slider as its ToString text, which is parsed back
						// here; a missing variable leaves the slider at 0.
						sliderValue = float.Parse(rv.GetStringValue());
					} else if ( rv.Name == "fastPlay") {
						fastSpeed = rv.GetBoolValue();
					}
				}

				// Labels are refreshed explicitly after setting the slider value.
				stakeSlider.value = sliderValue;
				onStakeSliderChange();

				string animationState;
				if( fastSpeed ) {
					animationState = "rightSwitch";
				} else {
					animationState = "leftSwitch";
				}
				speedSwitch.Play(animationState);
				speedSwitch.SetBool("right",fastSpeed);
				isFastSpeedGame = fastSpeed;

				if( isFastSpeedGame ) {
					confirmCreateRoomSpeedGameLabel.text = "fast";
				} else {
					confirmCreateRoomSpeedGameLabel.text = "slow";
				}

				// Any seat count other than 9 is treated as five seats.
				if( cgs.MaxUsers == 9 ) {
					is9Seat = true;
					NGUITools.SetActive(seat5Sprite,false);
					NGUITools.SetActive(seat9Sprite,true);
					confirmCreateRoomPlayerCountLabel.text = "9";

				} else {
					is9Seat = false;
					NGUITools.SetActive(seat5Sprite,true);
					NGUITools.SetActive(seat9Sprite,false);
					confirmCreateRoomPlayerCountLabel.text = "5";
				}

				if( is9Seat ) {
					playerSwitch.Play("rightSwitch");
					playerSwitch.SetBool("right",true);
				} else {
					playerSwitch.Play("leftSwitch");
					playerSwitch.SetBool("right",false);
				}
			}

			// Every time the panel opens, the confirm dialog is closed and the room is reset to
			// public, which also plays the switch sound.
			NGUITools.SetActive(confirmCreateRoomDialogWidget,false);
			onDisablePrivateRoom();
		}

		public void onStakeSliderChange() {

			if( stakeList != null) {
				// Slider 0 to 1 maps to index 0 to 10; e.g. 0.3 gives index 3, shown as stake
				// 50/100 and buy-in 1000/5000. A value outside 0 to 1 would index past the tables.
				int index = Mathf.RoundToInt(stakeSlider.value * 10.0f);
				stakeLabel.text = ConverterUtility.getFullChipString(stakeList[index]) + "/" + ConverterUtility.getFullChipString(stakeList[index] * 2);
				buyInLabel.text = ConverterUtility.getFullChipString(minBuyInList[index]) + "/" + ConverterUtility.getFullChipString(maxBuyInList[index]);
			}
		}

		public void onChooseSpeedButtonClicked() {
			SoundManager.getSingleton().playSoundEffect("threeWaySwitchSfx");
			VibrationManager.getSingleton().vibrate(0.5f);

			// Only the animator bool is set here; OnEnable also calls Play to jump straight to the
			// restored state.
			isFastSpeedGame = ! isFastSpeedGame;
			speedSwitch.SetBool("right",isFastSpeedGame);
			if( isFastSpeedGame ) {
				confirmCreateRoomSpeedGameLabel.text = "fast";
			} else {
				confirmCreateRoomSpeedGameLabel.text = "slow";
			}
		}
		
		public void onChooseSeatButtonClicked() {
			SoundManager.getSingleton().playSoundEffect("threeWaySwitchSfx");
			VibrationManager.getSingleton().vibrate(0.5f);

			is9Seat = ! is9Seat;
			playerSwitch.SetBool("right",is9Seat);
			if( is9Seat ) {
				NGUITools.SetActive(seat5Sprite,false);
				NGUITools.SetActive(seat9Sprite,true);
				confirmCreateRoomPlayerCountLabel.text = "9";
			} else {
				NGUITools.SetActive(seat5Sprite,true);
				NGUITools.SetActive(seat9Sprite,false);
				confirmCreateRoomPlayerCountLabel.text = "5";
			}
		}

		public void onCancelButtonClicked() {

			// Ignored while the confirm dialog is open; otherwise the choices are saved before
			// returning to the lobby.
			if( ! NGUITools.GetActive(confirmCreateRoomDialogWidget) ) {

				SoundManager.getSingleton().playSoundEffect("lightButtonSfx");
				VibrationManager.getSingleton().vibrate(0.5f);

				saveSetiing();

				NGUITools.SetActive(lobbyUiController.gameObject,true);
				NGUITools.SetActive(this.gameObject,false);
			}
		}

		public void onCreateRoomButtonClicked() {
			SoundManager.getSingleton().playSoundEffect("lightButtonSfx");
			VibrationManager.getSingleton().vibrate(0.5f);
			NGUITools.SetActive(confirmCreateRoomDialogWidget,true);
		}

		public void onConfirmCreateRoomCancel() {
			NGUITools.SetActive(confirmCreateRoomDialogWidget,false);
		}

		public void onConfirmCreateRoomButtonClicked() {
			SoundManager.getSingleton().playSoundEffect("lightButtonSfx");
			VibrationManager.getSingleton().vibrate(0.5f);

			short maxUser = 5;
			if (is9Seat) {
				maxUser = 9;
			}

			int index = Mathf.RoundToInt(stakeSlider.value * 10.0f);
			// The value sent as smallBlind is twice the table entry, the right-hand number of the
			// stake label; e.g. index 3 gives 50 × 2 = 100.
			int smallBlind = stakeList[index] * 2;
			int minBuyIn = minBuyInList[index];
			int maxBuyIn = maxBuyInList[index];

			// Saved before the currency scaling and password checks, so the choices persist even
			// when a password check returns early.
			saveSetiing();

			string currency = "chip";

			// For the club group every amount is multiplied by 100, e.g. a min buy-in of 1000 is
			// sent as 100000.
			if( GameManager.getSingleton().getSubscribeRoomGroup() == "club"){
				currency = "credit";

				smallBlind = smallBlind * 100;	// decention credit
				minBuyIn = minBuyIn * 100;		// decention credit
				maxBuyIn = maxBuyIn * 100;		// decention credit		
			}

			string password = string.Empty;
			// An empty password and one shorter than four characters are both rejected; the
			// confirm dialog stays open so the user can correct it.
			if( enablePrivateRoom ) {
				password = passwordLabel.value;
				if( password == string.Empty ){
					mainMenuSceneUiController.showInfoDialog("inputPassword");
					return;
				}

				if( password.Length < 4 ) {
					mainMenuSceneUiController.showInfoDialog("shortPassword");
					return;
				}

			}

			// The room group sent comes from GameManager, not from the subScribeRoom field.
			mainMenuSceneUiController.sendCreateRoom(tableNameLabel.text,maxUser,password, smallBlind, minBuyIn, maxBuyIn,currency,isFastSpeedGame, GameManager.getSingleton().getSubscribeRoomGroup());

			NGUITools.SetActive(confirmCreateRoomDialogWidget,false);
			NGUITools.SetActive(this.gameObject,false);
		}

		/// <summary>
		/// Stores what OnEnable reads back: seat count, table name, and slider position and speed
		/// as room variables; stake amounts are rebuilt from the slider position.
		/// </summary>
		private void saveSetiing() {
			short maxUser = 5;
			if (is9Seat) {
				maxUser = 9;
			}
			
			int index = Mathf.RoundToInt(stakeSlider.value * 10.0f);
			int smallBlind = stakeList[index] * 2;
			int minBuyIn = minBuyInList[index];
			int maxBuyIn = maxBuyInList[index];

			SFSGameSettings cgs = GameSettingsManager.getSingleton().getCreateGameSetting();
			cgs.MaxVariables = 20;
			cgs.MaxUsers = maxUser;
			cgs.Name = tableNameLabel.text;

			List<RoomVariable> roomVariables = new List<RoomVariable>();
			roomVariables.Add(new SFSRoomVariable("slider",stakeSlider.value.ToString()));
			roomVariables.Add(new SFSRoomVariable("fastPlay",isFastSpeedGame));
			cgs.Variables = roomVariables;
		}

		/// <summary>
		/// These one-way buttons toggle only when the state differs, so choosing the current option
		/// plays no sound.
		/// </summary>
		public void onSlowButtonClicked() {
			if( isFastSpeedGame ) {
				onChooseSpeedButtonClicked();
			}
		}

		public void onFastButtonClicked() {
			if( ! isFastSpeedGame) {
				onChooseSpeedButtonClicked();
			}
		}

		public void onFiveButtonClicked() {
			if(is9Seat) {
				onChooseSeatButtonClicked();
			}
		}

		public void onNineButtonClicked() {
			if(! is9Seat) {
				onChooseSeatButtonClicked();
			}
		}

		public void setSubScribeRoom( string roomGroup ) {
			subScribeRoom = roomGroup;
		}

		/// <summary>
		/// After enabling, the disable button is the one shown, so the visible button always
		/// switches to the other state.
		/// </summary>
		public void onEnablePrivateRoom() {

			SoundManager.getSingleton().playSoundEffect("onOffSwitchSfx");
			VibrationManager.getSingleton().vibrate(0.5f);

			enablePrivateRoom = true;
			NGUITools.SetActive(disablePrivateRoomButton,true);
			NGUITools.SetActive(enablePrivateRoomButton,false);
		}
		
		public void onDisablePrivateRoom() {

			SoundManager.getSingleton().playSoundEffect("onOffSwitchSfx");
			VibrationManager.getSingleton().vibrate(0.5f);

			enablePrivateRoom = false;
			NGUITools.SetActive(disablePrivateRoomButton,false);
			NGUITools.SetActive(enablePrivateRoomButton,true);
		}
	}
}
