/*
 * Runs the poker table scene: it binds callbacks on the network listeners and turns server room
 * and user variable updates into table, seat, player and chat UI changes. Update polls the network
 * manager each frame and advances three countdowns in order: the bet-to-pot animation wait, an
 * optional rake animation wait, then the per-pot result display, after which the table is reset
 * and a new game may be started. Connection, crypto and socket failures go through
 * processReconnect, which re-initializes the network manager, retries after a wait up to a cap,
 * then logs in again and rejoins the room saved in roomName. The shared state is GameManager's
 * game state, active room and player, plus potWinnerList, which showdown fills and the result
 * timer consumes. Tournament room groups seat the player automatically and retry sitting when a
 * seat clash is reported.
 */
using System;
using System.Collections.Generic;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using UnityEngine;
using UnityEngine.SceneManagement;

using com.dalneVex.valvaNix.client.gameSettings;
using com.dalneVex.valvaNix.client.gameUiController.loadingUi;
using com.dalneVex.valvaNix.client.messageHandler;
using com.dalneVex.valvaNix.client.messageHandler.accountSystem;
using com.dalneVex.valvaNix.client.messageHandler.commonSystem;
using com.dalneVex.valvaNix.client.messageHandler.gameSystem;
using com.dalneVex.valvaNix.client.messageHandler.roomSystem;
using com.dalneVex.valvaNix.client.messageHandler.socialSystem;
using com.dalneVex.valvaNix.client.utility;
using com.dalneVex.valvaNix.client.utility.handRankUtility;
using com.dalneVex.valvaNix.client.utility.logger;
using com.dalneVex.valvaNix.gameCore.gameUi;
using com.dalneVex.valvaNix.gameCore.mainGame;
using com.dalneVex.valvaNix.gameCore.player;
using com.dalneVex.valvaNix.common.networkObject;
using com.dalneVex.valvaNix.client.masterMenu;

namespace com.dalneVex.valvaNix.client.testScript {
	
	/// <summary>
	/// The public GameObject and label fields are scene references that must be assigned in the
	/// inspector, because Start and the network callbacks use them directly.
	/// </summary>
	public class MainGameInterface : MonoBehaviour {
		
		public GameObject playerWidget;
		public GameObject tableWidGet;
		public GameObject sitDialogWidget;
		public AlertMessageDialogUi messageDialog;
		public ChatBoxUi chatBoxUi;
		public GameObject standUpButton;
		public GameObject resultWidget;
		public UILabel resultWinCardLabel;
		public UILabel displayNameLabel;
		public UILabel stackLabel;
		public GameObject rakeBackLabel;

		public GameObject loadingDialogPanel;
		public GameObject settingsPanelPreFab;
		public UILabel displayNameLabelTopBar;
		public GameObject tipTheDealerButton;
		public GameObject leftSpeaker;
		public GameObject rightSpeaker;
		public GameObject vipClubLogo;

		public GameObject bottomTab;
		public GameObject toLobbyButton;
		public GameObject chatBox;
		public GameObject callMenu;
		public GameObject cameraObj;
		public GameObject settingButton;

		public UILabel handStrenghtLabel;
		public UILabel currentStakeLabel;

		public GameObject addOnButton;
		public GameObject rankingWindow;

		private NetworkManager nwMgr;
		private LogManager logMgr;
		private GameManager gameManager;
		
		private CommonSystemListener commonLtn;
		private CommonSystemHandler commonHdl;
		private AccountSystemHandler accountHdl;
		private AccountSystemListener accountLtn;
		private RoomSystemListener roomLtn;
		private RoomSystemHandler roomHdl;
		private GameSystemHandler gameHdl;
		private GameSystemListener gameLtn;
		private SocialSystemHandler socialHdl;
		private SocialSystemListener socialLtn;
		
		private GameSettingsManager gameSettingMgr;
		private UserProfileManager userProfileMgr;
		
		/// <summary>
		/// Local copy of GameManager's state, refreshed in Update. onChangeState runs only on
		/// frames where the two differ, so handlers that read currentState see the value from the
		/// last Update, not one set earlier in the same frame.
		/// </summary>
		private GameManager.GAMESTATE currentState;
		
		/// <summary>
		/// Seconds left for the pot result now on screen. Zero means no result is showing, which
		/// the "cards" room variable handler checks before it resets the table.
		/// </summary>
		private float showResultTimer;
		/// <summary>
		/// One entry per pot, filled by onShowDownBc and indexed by showWinnerPotCount. It is
		/// cleared once the last pot's timer runs out, and setState uses a non-empty list as the
		/// signal to jump straight to the result display.
		/// </summary>
		private List<PotWinner> potWinnerList = new List<PotWinner>();
		/// <summary>
		/// Index into potWinnerList of the pot being shown; startShowResult sets it to 0 and each
		/// timer expiry in Update moves it forward by one.
		/// </summary>
		private int showWinnerPotCount;
		
		private TableUi tableUi;
		private PlayerUi playerUi;
		
		/// <summary>
		/// Countdown in seconds for the bets-to-pot animation; when it reaches zero Update either
		/// starts the rake stage or shows the results.
		/// </summary>
		private float waitForAnimateMoveBetToPot;
		/// <summary>
		/// Countdown for the rake animation. While it is positive the result timer does not tick,
		/// because Update checks it first.
		/// </summary>
		private float waitForMoveRakeFromPot; 
			
		/// <summary>
		/// reconnecting arms the timer; Update calls connect once reconnectTimer drops below zero
		/// and then clears the flag, so each scheduled attempt connects once.
		/// </summary>
		private bool reconnecting;
		private int reconnectCount;
		private float reconnectTimer;
		
		/// <summary>
		/// Saved by initialGameRoom and used by onLogin to rejoin the same room after a reconnect.
		/// </summary>
		private string roomName;
		/// <summary>
		/// Scene that onInfoDialogClicked loads; it is set only when showInfoDialog is given a
		/// non-empty scene.
		/// </summary>
		private string infoDialogNextScene;
		
		/// <summary>
		/// True from showdown until disablePlayerResult runs. While it is set, stack updates for
		/// the local user leave the label alone, so it does not show the post-win amount before the
		/// result animation.
		/// </summary>
		private bool delayUpdateStackWhenShowResultFlag;
		
		/// <summary>
		/// Gets the singletons and, when restart is true, re-initializes the network manager in
		/// debug mode. It then looks up each listener and handler by type and registers this
		/// object's callbacks on them. Start calls it with false; processReconnect and the kick/ban
		/// path call it with true, so callbacks are registered again after the manager is reset. It
		/// ends by rebuilding the table UI from the active room.
		/// </summary>
		private void initialize(bool restart) {
			gameManager = GameManager.getSingleton();
			logMgr = LogManager.getSingleton();
			
			gameSettingMgr = GameSettingsManager.getSingleton();
			userProfileMgr = UserProfileManager.getSingleton();
			
			
			nwMgr = NetworkManager.getSingleton();
			if(restart) {
				nwMgr.initialize(true);
				nwMgr.setDebugMode(true);
			}
			
			// Each lookup is cast to the concrete class that matches its enum value; if the
			// manager returned another type the cast would throw InvalidCastException.
			commonLtn = (CommonSystemListener)nwMgr.getSystemListener(SystemListenerType.COMMON_SYSTEM_LISTENER);
			accountHdl = (AccountSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.ACCOUNT_SYSTEM_HANDLER);
			accountLtn = (AccountSystemListener)nwMgr.getSystemListener(SystemListenerType.ACCOUNT_SYSTEM_LISTENER);
			roomLtn = (RoomSystemListener)nwMgr.getSystemListener(SystemListenerType.ROOM_SYSTEM_LISTENER);
			gameHdl = (GameSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.GAME_SYSTEM_HANDLER);
			roomHdl = (RoomSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.ROOM_SYSTEM_HANDLER);
			commonHdl = (CommonSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.COMMON_SYSTEM_HANDLER);
			gameLtn = (GameSystemListener)nwMgr.getSystemListener(SystemListenerType.GAME_SYSTEM_LISTENER);
			socialHdl = (SocialSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.SOCIAL_SYSTEM_HANDLER);
			socialLtn = (SocialSystemListener)nwMgr.getSystemListener(SystemListenerType.SOCIAL_SYSTEM_LISTENER);
			
			gameLtn.setOnRoomVariablesUpdate(onRoomVariablesUpdate);
			gameLtn.setOnUserVariablesUpdate(onUserVariablesUpdate);
			gameLtn.setOnSitDownRs(onSitDownRs);
			gameLtn.setOnRequestAddOnRs(onRequestAddOnRs);
			gameLtn.setOnSpectatorToPlayer(onSpectatorToPlayer);
			gameLtn.setOnPlayerToSpectator(onPlayerToSpectator);
			gameLtn.setOnSpectatorToPlayerError(onSpectatorToPlayerError);
			gameLtn.setOnStandUpRs(onStandUpRs);
			gameLtn.setOnStartGameRs(onStartGameRs);
			gameLtn.setOnShowdownBc(onShowDownBc);
			gameLtn.setOnStartTurnRs(onStartTurnRs);
			gameLtn.setOnTipTheDealerBc(OnTipTheDealerBc);
			gameLtn.setOnRequestRewardRs(onRequestRewardRs);
			
			socialLtn.setOnSendPublicChatMessageRs(onSendPublicChatMessageRs);
			socialLtn.setOnSendPublicChatMessageBc(onSendPublicChatMessageBc);
			
			accountLtn.setOnLogout(onLogoutRs);
			
			roomLtn.setOnUserEnterRoom(onUserEnterRoom);
			roomLtn.setOnUserExitRoom(onUserExitRoom);
			roomLtn.setOnRoomJoin(onRoomJoin);
			roomLtn.setOnRoomJoinError(onRoomJoinError);
			roomLtn.setOnRoomAdd(onRoomAdd);
			roomLtn.setOnLeaveRoomRs(onLeaveRoomRs);
			
			commonLtn.setOnConnection(onConnection);
			commonLtn.setOnConnectionLost(onConnectionLost);
			commonLtn.setOnCryptoInit(onCryptoInit);
			commonLtn.setOnSockerError(onSocketError);
			accountLtn.setOnLogin(onLogin);
			
			// onRoomJoin repeats this for the new Player it creates, so the local player always
			// has the game handler after a rejoin.
			gameManager.getPlayer().setGameHandler(gameHdl);
			
			// Needs GameManager to already hold an active room, since initialGameRoom reads its
			// name and variables right away.
			initialGameRoom(gameManager.getActiveRoom());
			
			
		}
		
		// Use this for initialization
		void Start () {
			// Both branches set all four positions, so the layout does not depend on the values
			// saved in the prefab.
			if (PlatformUtility.isIphoneX()) {
				bottomTab.transform.localPosition = new Vector3(bottomTab.transform.localPosition.x, 40, bottomTab.transform.localPosition.z);
				toLobbyButton.transform.localPosition = new Vector3(-80, toLobbyButton.transform.localPosition.y, toLobbyButton.transform.localPosition.z);
				chatBox.transform.localPosition = new Vector3(120, chatBox.transform.localPosition.y, chatBox.transform.localPosition.z);
				callMenu.transform.localPosition = new Vector3(-120, callMenu.transform.localPosition.y, callMenu.transform.localPosition.z);
			}
			else {
				bottomTab.transform.localPosition = new Vector3(bottomTab.transform.localPosition.x, 0, bottomTab.transform.localPosition.z);
				toLobbyButton.transform.localPosition = new Vector3(0, toLobbyButton.transform.localPosition.y, toLobbyButton.transform.localPosition.z);
				chatBox.transform.localPosition = new Vector3(0, chatBox.transform.localPosition.y, chatBox.transform.localPosition.z);
				callMenu.transform.localPosition = new Vector3(0, callMenu.transform.localPosition.y, callMenu.transform.localPosition.z);
			}
			// The same applies to the settings button and top-bar name, which use one pair of x
			// offsets for ultra-wide screens and another for the rest.
			if (PlatformUtility.isUltraWideScreen()) {
				settingButton.transform.localPosition = new Vector3(1039, settingButton.transform.localPosition.y, settingButton.transform.localPosition.z);
				displayNameLabelTopBar.gameObject.transform.localPosition = new Vector3(-1385, displayNameLabelTopBar.gameObject.transform.localPosition.y, displayNameLabelTopBar.gameObject.transform.localPosition.z);
			}
			else {
				settingButton.transform.localPosition = new Vector3(1119, settingButton.transform.localPosition.y, settingButton.transform.localPosition.z);
				displayNameLabelTopBar.gameObject.transform.localPosition = new Vector3(-1465, displayNameLabelTopBar.gameObject.transform.localPosition.y, displayNameLabelTopBar.gameObject.transform.localPosition.z);
			}
				
			//hide stack and rank in phrase 1
			if (!GameConstant.SHOW_PHASE_2_FUNCTION) {
				// Alpha 0 hides the label parents while the labels themselves keep being updated
				// by setState and calcurateHandStrenght.
				currentStakeLabel.transform.parent.GetComponent<UIWidget>().alpha = 0;
				handStrenghtLabel.transform.parent.GetComponent<UIWidget>().alpha = 0;
			}
			
			
			// The add-on button starts hidden, and reconnectCount starts from zero for this scene.
			addOnButton.SetActive(false);
			reconnectCount = 0;
			
			initialBmgSound();
			
			NGUITools.SetActive(tipTheDealerButton, false);
			// false keeps the existing network connection; only listeners are re-bound and the
			// room UI is built.
			initialize(false);
		}
		
		/// <summary>
		/// Waits one frame, then sets the sit dialog's seat and presses its sit button again. A
		/// seat id below 1, such as the -1 from findEmptySeat when every seat is taken, is replaced
		/// by a random seat from 1 to 4, because the integer Random.Range excludes its upper bound.
		/// int.Parse throws if seatId is not numeric.
		/// </summary>
		private System.Collections.IEnumerator reSendSittingMessage(string seatId) {
			yield return new WaitForEndOfFrame();
			if (int.Parse(seatId) < 1) {
				seatId = UnityEngine.Random.Range(1, 5).ToString();
			}
			sitDialogWidget.GetComponent<SitDialog>().setSeatId(seatId);
			sitDialogWidget.GetComponent<SitDialog>().onSitButtonClicked();
		}
	
		// Update is called once per frame
		void Update () {
			// In tournament groups the add-on button is forced hidden on every frame in which the
			// room's isGameStarted variable is false.
			if (gameManager.getSubscribeRoomGroup().Equals("tournament_cash") || gameManager.getSubscribeRoomGroup().Equals("tournament_club")) {
				if (!gameManager.getActiveRoom().GetVariable("isGameStarted").GetBoolValue()) {
					addOnButton.SetActive(false);
				}
			}
			
			
			//update current game state
			if (currentState != GameManager.getSingleton().getCurrentGameState()) {
				currentState = GameManager.getSingleton().getCurrentGameState();
				onChangeState();
			}
			
			if (nwMgr != null) {
				nwMgr.update();
			}
			
			//wait for animate move bet to pot
			if (waitForAnimateMoveBetToPot > 0) { 
				waitForAnimateMoveBetToPot -= Time.deltaTime;
				if (waitForAnimateMoveBetToPot <= 0) {
					waitForAnimateMoveBetToPot = 0;
					if (isNeedShowMoveRakeFromPot()) {
						waitForMoveRakeFromPot = GameConstant.MOVE_RAKE_FROM_POT_TIME;
					}
					else {
						startShowResult();
					}
				}
			}
			
			//wait for animate move rake from pot
			if (waitForMoveRakeFromPot > 0) {
				waitForMoveRakeFromPot -= Time.deltaTime;
				if (waitForMoveRakeFromPot <= 0) {
					waitForMoveRakeFromPot = 0;
					startShowResult();
				}
			}
			else if (showResultTimer > 0) {
				showResultTimer -= Time.deltaTime;
				if (showResultTimer <= 0) {
					showResultTimer = 0;
					showWinnerPotCount++;
					if (showWinnerPotCount == potWinnerList.Count) {
						potWinnerList.Clear();
						playerUi.hideResult();
						tableUi.restartGame();

                        
						//Check to Start Game
						if (!tableUi.isNeedCheckShowCardOnHand) {
							gameManager.setCurrentGameState(GameManager.GAMESTATE.NONE);
							checkToStartGame();
						}
						else {
							tableUi.checkShowCardOnHands();
							disablePlayerResult();
						}
						
						// If a new hand reached the flop, turn or river while results were on
						// screen, restartGame has just cleared the board, so the board is redrawn
						// from the room's cards variable. The array always has five slots, and
						// unused slots stay null.
						if (gameManager.getCurrentGameState() == GameManager.GAMESTATE.FLOP || gameManager.getCurrentGameState() == GameManager.GAMESTATE.TURN || gameManager.getCurrentGameState() == GameManager.GAMESTATE.RIVER) {
							if (gameManager.getActiveRoom().GetVariable("cards") != null) {
								Card[] cards = new Card[5];
								ISFSArray cardData =  gameManager.getActiveRoom().GetVariable("cards").GetSFSArrayValue();
								for (int i = 0; i < cardData.Size(); i++) {
									cards[i] = (Card)cardData.GetClass(i);
								}
								tableUi.onKnowCardOnTable(cards, true);
							}
						}
						tableUi.isNeedCheckShowCardOnHand = false;
					}
					else {
						// More pots remain, so the next one gets the multi-pot display time, and
						// setResultPotWinner hides the previous pot before showing this one.
						showResultTimer = GameConstant.MULTI_POT_SHOW_RESULT_TIME;
						setResultPotWinner(showResultTimer);
					}
				}
			}
			
			//Reconnect
			if (reconnecting) {
				reconnectTimer-=Time.deltaTime;
				if (reconnectTimer < 0.0f) {
					commonHdl.connect();
					reconnecting = false;
				}
			}
		}
		
		/// <summary>
		/// With encryption on, login waits for onCryptoInit; without it, login starts as soon as
		/// the connection succeeds. A failed connection counts as one reconnect attempt.
		/// </summary>
		private void onConnection(bool result, string description) {
			logMgr.logInfo("onConnection result=" + result + ", description=" + description);
			if (result) {
				if (!NetworkConstant.useEncryption) {
					processLogin();
				}
			}
			else {
				processReconnect();
			}
		}
		
		public void onConnectionLost(string description) {
			logMgr.logInfo("onConnectionLost description=" + description);
			//if kick or ban
			if (description == "kick" || description == "ban") {
				initialize(true);
				messageDialog.showConfirmDialog(description, true);
				messageDialog.clearAfterClickedEvent();
				messageDialog.afterClickedEvent += onKickDialogClicked;
				return;
			}
			//if lose connection
			processReconnect();
		}
		
		private void onCryptoInit(bool result, string description) {
			logMgr.logInfo("onCryptoInit result=" + result + ", description=" + description);
			if (result) {
				processLogin();
			}
			else {
				processReconnect();
			}
		}
		
		private void onSocketError(string description) {
			logMgr.logInfo("onSocketError description=" + description);
			processReconnect();
		}
		
		/// <summary>
		/// isYes is ignored, because the confirm dialog has only one outcome.
		/// </summary>
		private void onKickDialogClicked(bool isYes) {
			LoadingSceneUiController.setNextScene("login");
			SceneManager.LoadScene("loading");
		}
		
		public void showLoadingDialog() {
			NGUITools.SetActive(loadingDialogPanel, true);
		}
		
		public void hideLoadingDialog() {
			NGUITools.SetActive(loadingDialogPanel, false);
		}
		
		/// <summary>
		/// reconnectCount counts scheduled attempts, and onLogin resets it to 0, so the cap limits
		/// consecutive failures only. Below the cap, the loading panel is shown and an attempt is
		/// armed for RECONNECT_WAIT_TIME. At the cap, the user is asked whether to keep trying.
		/// </summary>
		private void processReconnect() {
			initialize(true);
			if (reconnectCount < NetworkConstant.MAX_RECONNECT_COUNT) {
				showLoadingDialog();
				reconnectCount++;
				logMgr.logInfo("reconnect attemp=" + reconnectCount);
				reconnecting = true;
				reconnectTimer = NetworkConstant.RECONNECT_WAIT_TIME;
			}
			else {
				hideLoadingDialog();
				messageDialog.showYesNoDialog("connectFailedReconnect", true);
				messageDialog.clearAfterClickedEvent();
				messageDialog.afterClickedEvent += onReconnectDialogClicked;
			}
		}
		
		/// <summary>
		/// Yes resets the count and arms an attempt directly, without calling initialize again; No
		/// returns to the login scene.
		/// </summary>
		private void onReconnectDialogClicked(bool isYes) {
			if (isYes) {
				reconnectCount = 0;
				reconnecting = true;
				reconnectTimer = NetworkConstant.RECONNECT_WAIT_TIME;
			}
			else {
				LoadingSceneUiController.setNextScene("login");
				SceneManager.LoadScene("loading");
			}
		}
		
		/// <summary>
		/// Guest login uses the device's unique identifier; any other login type uses the saved
		/// username and password.
		/// </summary>
		private void processLogin() {
			if (gameSettingMgr.getLoginType() == "guest") {
				accountHdl.guestLogin(SystemInfo.deviceUniqueIdentifier, true, string.Empty, NetworkConstant.GAME_CLIENT_VERSION);
			}
			else {
				accountHdl.accLogin(gameSettingMgr.getUsername(), gameSettingMgr.getPassword(), true, string.Empty, NetworkConstant.GAME_CLIENT_VERSION);
			}
		}
		
		/// <summary>
		/// On success, the user data is stored and the saved room is joined again; onRoomJoin then
		/// replaces the active room and Player. On failure, the server's description is shown
		/// without localization, and its button goes to the login scene.
		/// </summary>
		private void onLogin(bool result, string description, UserData userData) {
			if (result) {
				hideLoadingDialog();
				reconnectCount = 0;				
				userProfileMgr.setLocalUserData(userData);
				//Join RoomTarget
				roomHdl.joinRoom(roomName, string.Empty);
				
			}
			else {
				hideLoadingDialog();
				showInfoDialog(description, "login", false);
			}
		}
		
		private void onLogout(bool result, string description) {
			NGUITools.SetActive(loadingDialogPanel, false);
			LoadingSceneUiController.setNextScene("login");
			SceneManager.LoadScene("loading");
		}
		
		/// <summary>
		/// The empty next scene means the dialog's listeners are cleared and none is added, so
		/// clicking only closes it.
		/// </summary>
		public void showInfoDialog(string infoMessage) {
			showInfoDialog(infoMessage, string.Empty);
		}
		
		public void showInfoDialog(string infoMessage, string nextScene, bool localize = true) {
			messageDialog.showConfirmDialog(infoMessage, localize);
			
			messageDialog.clearAfterClickedEvent();
			// Listeners are always cleared first, so a handler from an earlier dialog cannot fire
			// on this one.
			if (!string.IsNullOrEmpty(nextScene)) {
				infoDialogNextScene = nextScene;
				messageDialog.afterClickedEvent += onInfoDialogClicked;
			}
		}
		
		private void onInfoDialogClicked(bool isYes) {
			LoadingSceneUiController.setNextScene(infoDialogNextScene);
			SceneManager.LoadScene("loading");
		}
		
		/// <summary>
		/// Only NONE and ENDED do anything. NONE clears the dealer marker when at most one player
		/// remains and the client is connected, and hides the result. ENDED moves straight to
		/// RESULT; Update sees that on the next frame, and isNeedShowMoveRakeFromPot needs RESULT
		/// before it runs.
		/// </summary>
		private void onChangeState() {
			switch(currentState) {
				case GameManager.GAMESTATE.NONE:
					if (gameManager.getActiveRoom().PlayerList.Count <= 1 && NetworkManager.getSingleton().isSmartFoxConnect()) {
						tableUi.setDealer(0);
					}
					disablePlayerResult();
					break;
				case GameManager.GAMESTATE.WAITING:
					break;
				case GameManager.GAMESTATE.STARTED:
					break;
				case GameManager.GAMESTATE.PREFLOP:
					break;
				case GameManager.GAMESTATE.FLOP:
					break;
				case GameManager.GAMESTATE.TURN:
					break;
				case GameManager.GAMESTATE.RIVER:
					break;
				case GameManager.GAMESTATE.ENDED:
					
					gameManager.setCurrentGameState(GameManager.GAMESTATE.RESULT);
					break;
				case GameManager.GAMESTATE.RESULT:
					break;
			}
		}
		
		/// <summary>
		/// A refused start clears the dealer marker with seat 0.
		/// </summary>
		private void onStartGameRs (bool result, string description) {
			if(!result) {
				tableUi.setDealer(0);
			}
		}
		
		/// <summary>
		/// The state is set to NONE before setState runs, so a room already in "started" skips the
		/// result-reset part of that branch. tableUi must be assigned before setState, which does
		/// nothing while tableUi is null. The dealer is drawn only if setState moved the state away
		/// from NONE.
		/// </summary>
		private void initialGameRoom(Room room){
			Debug.Log("initial gameRoom");
			roomName = room.Name;
			gameManager.setCurrentGameState(GameManager.GAMESTATE.NONE);
			tableUi = tableWidGet.GetComponent<TableUi>();
			setState(room);
			playerUi = playerWidget.GetComponent<PlayerUi>();
			
			tableUi.clearLastGame();
			
			tableUi.onRoomJoin(room);
			setStackLabel(gameManager.getPlayer().getStack());
			
			userProfileMgr = UserProfileManager.getSingleton ();
			UserData  userData = userProfileMgr.getLocalUserData();
			string displayName = userData.getDisplayName();
			// If the profile has no display name, the player's login name is used; the [i] tags
			// make the NGUI label italic.
			if(displayName == string.Empty || displayName == null){
				displayName  = gameManager.getPlayer().getName();
			}
			displayNameLabel.text = "[i]" + displayName +"[/i]" ;
			displayNameLabelTopBar.text = displayNameLabel.text;
			if(room.GetVariable("activeSeat") != null) {
				int activeSeat = room.GetVariable("activeSeat").GetIntValue();
				tableUi.setActiveSeat(activeSeat);
			}
			if(room.GetVariable("dealer") != null && gameManager.getCurrentGameState() != GameManager.GAMESTATE.NONE) {
				tableUi.setDealer(room.GetVariable("dealer").GetIntValue());
			}

			// The VIP logo is shown only for club and tournament_club room groups; OnDestroy hides
			// it again when the scene goes away.
			if (gameManager.getSubscribeRoomGroup().Equals("club")
				|| gameManager.getSubscribeRoomGroup().Equals("tournament_club")) {
				MasterMenuController.current.vipLogo.SetActive (true);
			} else {
				MasterMenuController.current.vipLogo.SetActive (false);
			}
			
			//Tournament
			if (gameManager.getSubscribeRoomGroup().Equals("tournament_club")|| gameManager.getSubscribeRoomGroup().Equals("tournament_cash")) {
				standUpButton.GetComponent<UISprite>().color = new Color(0, 0, 0, 0);
				sitDialogWidget.GetComponent<SitDialog>().tournamentInitialStake(gameManager.getTournamentData().getStartChip());
				StartCoroutine(forceSitting(0f));
				
				List<GameObject> seats = tableUi.getAllSeat();
				for (int i = 0; i < seats.Count; i++) {
					Destroy(seats[i].GetComponent<SeatUi>().sitButton.GetComponent<SphereCollider>());
				}
			}
			
			disablePlayerResult();
			
			
			hideStandUpButton();
		}
		
		public void OnDestroy() {
			if(MasterMenuController.current.vipLogo !=null){
				MasterMenuController.current.vipLogo.SetActive(false);
			}
		}
		
		public void onLogoutRs(bool result, string description) {
			Debug.Log("onLogoutRs result=" + result + ", description=" + description);
		}
		
		/// <summary>
		/// Ignored until initialGameRoom has assigned tableUi. When the local user stands and fewer
		/// than two players remain, the dealer marker is cleared.
		/// </summary>
		private void onPlayerToSpectator(Room room, User user) {
			if(tableUi != null){
				tableUi.onSetPlayerToSpectator(user);
				if(user.IsItMe && room.PlayerList.Count<2) {
					tableUi.setDealer(0);
				}
				
				if(user.IsItMe){
					gameManager.getPlayer().resetCurrentBetInGame();
				}
				
				string displayName = user.Name;
				if(user.GetVariable("displayName") != null){
					displayName = user.GetVariable("displayName").GetStringValue();
				}
				
				addMessageChatBox(displayName + " " + Localization.Get("leftTheTable"));
			}
		}
		
		/// <summary>
		/// The game start check runs only when the player count equals the threshold exactly: 2 in
		/// normal rooms, and the room's MaxUsers in tournaments. For example, a six-seat tournament
		/// tries to start only when the sixth player sits.
		/// </summary>
		private void onSpectatorToPlayer(Room room, User user, int playerId) {
			string displayName = string.Empty;
			if(user.GetVariable("displayName") != null){
				displayName = user.GetVariable("displayName").GetStringValue();
			}
			if(displayName == string.Empty){
				displayName = user.Name;
			}
			
			addMessageChatBox(displayName + " " + Localization.Get("joinTheTable"));
			int startTurnUser = 2;
			if (GameManager.getSingleton().getSubscribeRoomGroup()=="tournament_club" || GameManager.getSingleton().getSubscribeRoomGroup()=="tournament_cash") {
				startTurnUser = GameManager.getSingleton().getActiveRoom().MaxUsers;
			}
			if (room.PlayerList.Count == startTurnUser) {
				checkToStartGame();
			}
			if (user.IsItMe) {
				gameManager.getPlayer().resetCurrentBetInGame();
			}
		}

		/// <summary>
		/// Only the admin client sends startGame, and only while the local state is WAITING or
		/// NONE, so other clients never start a game.
		/// </summary>
		private void checkToStartGame() {
			if (gameManager.getCurrentGameState() == GameManager.GAMESTATE.WAITING || gameManager.getCurrentGameState() == GameManager.GAMESTATE.NONE) {
				if(gameManager.getPlayer().isAdmin()) {
					gameHdl.startGame();
				}
			}
		}

		/// <summary>
		/// The first pass finds the highest bet at the table. The second pass returns if any
		/// playing user has a lower bet or has not acted yet. For example, bets of 20, 20 and 10
		/// with the third user still playing stop here; once that user calls 20 and everyone has
		/// acted, the bets move to the pot.
		/// </summary>
		private void checkToStartTurn() {
			//check if min bet
			
			int currentStakeBet = 0;
			foreach (User user in gameManager.getActiveRoom().PlayerList) {
				int userBet = user.GetVariable("bet").GetIntValue();
				if (userBet > currentStakeBet) {
					currentStakeBet = userBet;
				}
			}
			
				
			foreach (User user in gameManager.getActiveRoom().PlayerList) {
				// Only users with both status and action variables are counted as players;
				// spectators lack them.
				if(user.GetVariable("status") != null && user.GetVariable("action") != null) {//is player
					string status = user.GetVariable("status").GetStringValue();
					string action = user.GetVariable("action").GetStringValue();
					
					int userBet = user.GetVariable("bet").GetIntValue();
					if (status == "playing") {
						if (userBet < currentStakeBet) {
							logMgr.logDebug("wrong bet");
							return;
						}
						
						if (action == "none") {
							logMgr.logDebug("action none");
							return;
						}
					}
				}
			}
			
			// Bets are not moved while the state is WAITING or while the room has no active seat.
			if (gameManager.getCurrentGameState() != GameManager.GAMESTATE.WAITING && gameManager.getActiveRoom().GetVariable("activeSeat") != null) {
				logMgr.logDebug("move pot at " + gameManager.getCurrentGameState().ToString());
				tableUi.moveAllBetToPot();
			}
		}
		
		private void onSpectatorToPlayerError(string errorMessage, short errorCode) {
			messageDialog.showConfirmDialog(errorMessage, false);
		}
		
		private void onRoomAdd(Room room) {
			
		}
		
		/// <summary>
		/// Any join error sends the user back to the main menu through the loading scene.
		/// </summary>
		private void onRoomJoinError(string errorMessage, short errorCode) {
			LoadingSceneUiController.setNextScene("mainMenu");
			SceneManager.LoadScene("loading");
		}
		
		/// <summary>
		/// Finds the local user in the joined room, builds a new Player from it, and gives it the
		/// game handler, replacing the previous player object.
		/// </summary>
		private void onRoomJoin(Room room) {
			GameManager.getSingleton().setActiveRoom(room);
			User user = null;
			foreach (User tempUser in room.UserList) {
				if(tempUser.IsItMe) {
					user = tempUser;
					break;
				}
			}
			
			GameManager.getSingleton().setPlayer(new Player(user));
			GameManager.getSingleton().getPlayer().setGameHandler(gameHdl);
			
		}
		
		private void onUserEnterRoom(User user, Room room) {
			string displayName = user.Name;
			if(user.GetVariable("displayName") != null){
				displayName = user.GetVariable("displayName").GetStringValue();
			}
			
			addMessageChatBox(displayName + " " + Localization.Get("joinTheRoom"));
		}
		
		/// <summary>
		/// Leaving the room also clears the user's seat on the table, just like standing up.
		/// </summary>
		private void onUserExitRoom(User user, Room room) {
			tableUi.onSetPlayerToSpectator(user);
			string displayName = user.Name;
			if(user.GetVariable("displayName") != null){
				displayName = user.GetVariable("displayName").GetStringValue();
			}
			
			addMessageChatBox(displayName + " " + Localization.Get("leftTheRoom"));
		}
		
		/// <summary>
		/// Acts only while connected. Each changed variable name is handled on its own, in the
		/// order the server listed them, and names that are not listed below are ignored.
		/// </summary>
		private void onRoomVariablesUpdate(Room room, System.Collections.ArrayList changedVars) {
			if(NetworkManager.getSingleton().isSmartFoxConnect()) {
				Debug.Log("onRoomVariablesUpdate");
				foreach (string changedVar in changedVars) {
					switch (changedVar) {
						// A change to the $GS variable puts the local state into WAITING.
						case "$GS":
							gameManager.setCurrentGameState(GameManager.GAMESTATE.WAITING);
							break;
						case "dealer":
							if(room.GetVariable("dealer") != null) {
								tableUi.setDealer (room.GetVariable("dealer").GetIntValue ());
							}
							break;
						case "state":
							setState(room);
							break;
						// When the active seat is the local player's seat, the waiting-for-turn
						// indicator is turned off before the seat is highlighted.
						case "activeSeat":
							if(room.GetVariable("activeSeat") != null) {
								int activeSeat = room.GetVariable("activeSeat").GetIntValue();
								if (activeSeat == gameManager.getPlayer().getSeatId()) {
									tableUi.setWaitingStartTurn(false);
								}
								tableUi.setActiveSeat(activeSeat);
							}
							
							break;
						case "pots":
							if (room.GetVariable("pots") != null) {
								ISFSArray potData = room.GetVariable("pots").GetSFSArrayValue();
								Pot[] pots = new Pot[potData.Size()];
								for(int i = 0; i<potData.Size(); i++) {
									pots[i] = (Pot)potData.GetClass(i);
								}
								tableUi.setPot(pots);
							}
							break;
						case "currentBet":
							if (room.GetVariable("currentBet") != null) {
								int preActionBet = room.GetVariable("currentBet").GetIntValue();
								playerUi.onUpdatePreAction(preActionBet);
							}
							break;
						// A non-empty board is drawn. An empty board clears the table only when no
						// result is on screen. The hand strength is shown while fewer than five
						// board cards are out: three cards pass true and update the label; five
						// pass false, which has no effect in calcurateHandStrenght.
						case "cards":
							if(room.GetVariable("cards") != null) {
								ISFSArray cardData = room.GetVariable("cards").GetSFSArrayValue();	
								if(cardData.Size()>0){
									Card[] cards = new Card[5];
									for(int i = 0; i<cardData.Size(); i++) {
										cards[i] = (Card)cardData.GetClass(i);
									}
									tableUi.onKnowCardOnTable(cards, false);
								}
								else if(showResultTimer == 0) {//if no winner
									Debug.Log("Hide table card 3");
									tableUi.restartGame();
								}
								if (cardData.Size() < 5) {
									calcurateHandStrenght(true);
								}else{
									calcurateHandStrenght(false);
								}
							}
							break;
						case "currency":
							break;
						case "stake":
							break;
						case "minBuyIn":
							break;
						case "maxBuyIn":
							break;
						case "fastPlay":
							break;
						// The local player is admin exactly when the room's admin variable equals
						// its user name.
						case "admin":
							if (room.GetVariable("admin") != null) {
								if (room.GetVariable ("admin").GetStringValue () == gameManager.getPlayer ().getUser ().Name) {
									gameManager.getPlayer ().setAdmin (true);
								} else {
									gameManager.getPlayer ().setAdmin (false);
								}
							}
							break;
					}
				}
			}
			
			
		}
		
		/// <summary>
		/// The local Player is refreshed from its variables first, so the switch below and
		/// checkToStartTurn read current values. setPlayerAction keeps the last action other than
		/// none seen in this batch; if there is one, checkToStartTurn runs once after the loop.
		/// </summary>
		private void onUserVariablesUpdate(User user, System.Collections.ArrayList changedVars) {
			if(NetworkManager.getSingleton().isSmartFoxConnect()) {
				Debug.Log("onUserVariablesUpdate");
				
				if(user.IsItMe) {
					gameManager.getPlayer().updateUserVariable(user);
				}
				string setPlayerAction = string.Empty;
				foreach (string changedVar in changedVars) {
					if(changedVar!=null){
						switch (changedVar) {
							// When the local user takes a seat while alone in the room, it becomes
							// admin; another user's seat change places that user on the table.
							case "seatId":
								if(user.IsItMe) {
									if(gameManager.getActiveRoom().UserCount == 1) {
										gameManager.getPlayer().setAdmin(true);
									}
								}
								else {
									tableUi.onSetSpectatorToPlayer(user);
								}
								break;
							// A positive bet plays the chip sound. The table shows it as a call
							// only in RESULT or WAITING, or in NONE with a positive bet. The local
							// user's bet is also added to the Player's in-game total for the
							// current state.
							case "bet":
								if(user.GetVariable("bet")!=null && user.GetVariable("seatId") != null) {
									int bet = user.GetVariable("bet").GetIntValue();
									if(bet > 0){
										SoundManager.getSingleton().playSoundEffect("chipSfx");
									}
										if(currentState == GameManager.GAMESTATE.RESULT || 
										   currentState == GameManager.GAMESTATE.WAITING ||
										   (currentState == GameManager.GAMESTATE.NONE && bet > 0)) {
										tableUi.setAction(user.GetVariable("seatId").GetIntValue(), "call", bet);
									}
									if(user.IsItMe) {
										gameManager.getPlayer().addBetInGame(bet, gameManager.getCurrentGameState());
									}
								}
								break;
							case "status":
								break;
							// The table always shows the action with the user's current bet; the
							// chat line for bet, raise and call converts amounts from
							// centi-credits in club rooms and prints raw chip values elsewhere.
							case "action":
								if (user.GetVariable("action") != null) {
									string action = user.GetVariable("action").GetStringValue();
									string displayName = user.Name;
									if(user.GetVariable("displayName") != null){
										displayName = user.GetVariable("displayName").GetStringValue();
									}
									
									tableUi.setAction(user.GetVariable("seatId").GetIntValue(), action, user.GetVariable("bet").GetIntValue());
									if (action != "none") {
										setPlayerAction = action;
									}
									switch(action) {
									case "bet":
										if (GameManager.getSingleton().getSubscribeRoomGroup() == "club") {
											addMessageChatBox(displayName + " " + Localization.Get("bet") + ConverterUtility.centiCreditToCreditString(user.GetVariable("bet").GetIntValue()) + ".");
										}
										else{
											addMessageChatBox(displayName + " " + Localization.Get("bet") + user.GetVariable("bet").GetIntValue() + ".");
										}
										break;
									case "raise":
										
										if (GameManager.getSingleton().getSubscribeRoomGroup() == "club") {
											addMessageChatBox(displayName + " " + Localization.Get("raised") + ConverterUtility.centiCreditToCreditString(user.GetVariable("bet").GetIntValue()) + ".");
										}
										else{
											addMessageChatBox(displayName + " " + Localization.Get("raised") + user.GetVariable("bet").GetIntValue() + ".");
										}
										break;
									case "check":
										addMessageChatBox(displayName + " " + Localization.Get("check"));
										break;
									case "fold":
										addMessageChatBox(displayName + " " + Localization.Get("fold"));
										break;
									case "allIn":
										addMessageChatBox(displayName + " " + Localization.Get("wasAllin"));
										break;
									case "call":
										if (GameManager.getSingleton().getSubscribeRoomGroup() == "club") {
											addMessageChatBox(displayName + " " + Localization.Get("called") + ConverterUtility.centiCreditToCreditString(user.GetVariable("bet").GetIntValue()) + ".");
										}else{
											addMessageChatBox(displayName + " " + Localization.Get("called") + user.GetVariable("bet").GetIntValue() + ".");
										}
										break;
									}
								}
								break;
							// The local user's cards go to the player panel and other users' cards
							// go to their seat; cards for a user with no seatId are dropped.
							case "holdCards":
								if(user.GetVariable("holdCards") != null) {
									
									if(user.IsItMe) {
										Card[] cards = new Card[2];
										ISFSArray cardData = user.GetVariable("holdCards").GetSFSArrayValue();
										if(cardData.Size()>0){
											// Hole cards are read as exactly 2, for other players
											// too.
											for(int i = 0; i<2; i++) {
												cards[i] = (Card)cardData.GetClass(i);
											}
											playerUi.onKnowCardOnHand(cards);
										}
									}
									else {
										Card[] cards = new Card[2];
										ISFSArray cardData = user.GetVariable("holdCards").GetSFSArrayValue();
										if(cardData.Size()>0){
											for(int i = 0; i<2; i++) {
												cards[i] = (Card)cardData.GetClass(i);
											}
											if(user.GetVariable("seatId") != null) {
												tableUi.onKnowOtherUserCard(user.GetVariable("seatId").GetIntValue(), cards);
											}
										}
									}
									calcurateHandStrenght(false);

								}
								break;
							// The local stack label waits while a result is shown, and
							// disablePlayerResult refreshes it afterwards from the Player. Other
							// users' stacks are set on their seat right away.
							case "stack":
								if(user.GetVariable("stack") != null) {
									
									if(user.IsItMe) {
										if(!delayUpdateStackWhenShowResultFlag){
											setStackLabel(user.GetVariable("stack").GetIntValue());
										}
									}
									else {
										if(user.GetVariable("seatId") != null) {
											tableUi.setStack(user.GetVariable("seatId").GetIntValue(), user.GetVariable("stack").GetIntValue());
										}
									}
								}
								break;
							case "autoRebuy":
								break;
							case "rebuy":
								break;
						}
					}
				}
				
				if (setPlayerAction != "none" && setPlayerAction != string.Empty) {
					checkToStartTurn();
				}
			}
			
		}
		
		/// <summary>
		/// position is the seat id as a string, passed on to the sit dialog, which sends the actual
		/// request.
		/// </summary>
		public void onShowSitDialogButtonClicked(string position){
			SoundManager.getSingleton().playSoundEffect("sitStandSfx");
			VibrationManager.getSingleton().vibrate(0.5f);
			NGUITools.SetActive(sitDialogWidget.gameObject, true);
			sitDialogWidget.GetComponent<SitDialog>().setSeatId(position);
		}
		
		public void onSitButtonClick(string position) {
		}
		
		/// <summary>
		/// On success with exactly two players, seat arrangement is deferred to the table;
		/// otherwise it happens now. Tournaments always arrange now. On failure, tournaments retry
		/// on both seat-clash messages, while other rooms retry only on someoneIsOnSitting and show
		/// every other reason.
		/// </summary>
		public void onSitDownRs(bool result, string description, long amount, int seatId) {
			if(result) {
				if (gameManager.getActiveRoom().PlayerList.Count == 2) {
					tableUi.setNeedArrangeSeat(true);
				}
				else {
					tableUi.arrangeSeatPositionUi();
				}
				
				if (GameManager.getSingleton().getSubscribeRoomGroup()=="tournament_club" || GameManager.getSingleton().getSubscribeRoomGroup()=="tournament_cash") {
					tableUi.arrangeSeatPositionUi();
				}
				
				
				showStandUpButton();
				NGUITools.SetActive(tipTheDealerButton, true);
			}
			else {
				if (GameManager.getSingleton().getSubscribeRoomGroup()=="tournament_club" || GameManager.getSingleton().getSubscribeRoomGroup()=="tournament_cash") {
					// In tournaments an occupied seat is retried too, on the first free seat, since
					// the seat was auto-picked.
					if (description == "someoneIsOnSitting" || description == "alreadyOccupied") {
						// findEmptySeat returns -1 when every seat is taken, and
						// reSendSittingMessage then picks a random seat from 1 to 4.
						StartCoroutine(reSendSittingMessage(description == "alreadyOccupied" ? findEmptySeat().ToString() : seatId.ToString()));
					}
					else {
						messageDialog.showConfirmDialog(description, true);
					}
				}
				else {
					if (description == "someoneIsOnSitting") {
						StartCoroutine(reSendSittingMessage(seatId.ToString()));
					}
					else {
						messageDialog.showConfirmDialog(description, true);
					}
				}
			}
		}
		
		/// <summary>
		/// amount is written to the balance that matches the room's currency; any other currency
		/// value leaves all balances unchanged. The stack label shows 0 while the player is a
		/// spectator.
		/// </summary>
		private void onStandUpRs(bool result, string description, long amount) {
			if(result) {
				String currency = GameManager.getSingleton().getActiveRoom().GetVariable("currency").GetStringValue();
				if (currency == "chip") {
					UserProfileManager.getSingleton ().getLocalUserData ().setChip (amount);
				} else if (currency == "gem" ) {
					UserProfileManager.getSingleton ().getLocalUserData ().setGem (amount);
				}
				else if (currency == "credit" ) {
					UserProfileManager.getSingleton ().getLocalUserData ().setCredit (amount);
				}
				
				setStackLabel(0);
				
				playerUi.onStandup();
				hideStandUpButton();
				NGUITools.SetActive(tipTheDealerButton, false);
			}
		}
		
		/// <summary>
		/// Uses the same currency handling as stand-up. Tournament groups keep their room group
		/// subscription; other groups unsubscribe before going back to the main menu.
		/// </summary>
		private void onLeaveRoomRs(bool result, string description, long amount) {
			if(result) {
				
				String currency = GameManager.getSingleton().getActiveRoom().GetVariable("currency").GetStringValue();
				if (currency == "chip") {
					UserProfileManager.getSingleton ().getLocalUserData ().setChip (amount);
				} else if (currency == "gem" ) {
					UserProfileManager.getSingleton ().getLocalUserData ().setGem (amount);
				}
				else if (currency == "credit" ) {
					UserProfileManager.getSingleton ().getLocalUserData ().setCredit (amount);
				}
				setStackLabel(0);
				if (GameManager.getSingleton().getSubscribeRoomGroup().Equals("tournament_club") || GameManager.getSingleton().getSubscribeRoomGroup().Equals("tournament_cash")) {
					//do not unsubscribeTR if tournament
				}
				else {
					roomHdl.unsubscribeRoomGroup(GameManager.getSingleton().getActiveRoom().GroupId);
				}
				
				
				LoadingSceneUiController.setNextScene("mainMenu");
				SceneManager.LoadScene("loading");
			}
			else {
				messageDialog.showConfirmDialog(description, true);
			}
		}
		
		public void onLeaveRoomButtonClicked() {
			// Leave is ignored while another dialog is open. The dialog clears its listeners on
			// each answer, so a cancelled leave leaves no handler behind.
			if(!NGUITools.GetActive(sitDialogWidget) && !NGUITools.GetActive(messageDialog) && !NGUITools.GetActive(settingsPanelPreFab)) {
				SoundManager.getSingleton().playSoundEffect("toLobbySfx");
				VibrationManager.getSingleton().vibrate(0.5f);
				messageDialog.afterClickedEvent += onConfirmLeaveRoom;
				// Spectators and players with nothing bet get the plain localized prompt;
				// otherwise the prompt states how much bet will be lost.
				if (gameManager.getPlayer().isSpectator() || gameManager.getPlayer().getCurrentBetInGame() == 0) {
					messageDialog.showYesNoDialog("confirmLeaveRoom", true);
				}
				else {
					if (GameManager.getSingleton().getSubscribeRoomGroup() == "club") {
						messageDialog.showYesNoDialog(Localization.Get("confirmLeaveRoomLostBet") + ConverterUtility.centiCreditToCreditString(gameManager.getPlayer().getCurrentBetInGame()) + Localization.Get("loseBetEnd"), false);
					}
					else {
						messageDialog.showYesNoDialog(Localization.Get("confirmLeaveRoomLostBet") + gameManager.getPlayer().getCurrentBetInGame() + Localization.Get("loseBetEnd"), false);
					}
				}
			}
		}
		
		private void onConfirmLeaveRoom(bool isConfirm) {
			if(isConfirm) {
				roomHdl.leaveRoom();
			}
		}
		
		/// <summary>
		/// Replacing the finish callback with the empty one stops a pending hide callback from
		/// deactivating the button after it has been shown again.
		/// </summary>
		private void showStandUpButton() {
			NGUITools.SetActive(standUpButton, true);
			standUpButton.GetComponent<TweenPosition>().SetOnFinished(new EventDelegate.Callback (onEndAnimDummy));
			standUpButton.GetComponent<TweenPosition>().PlayForward();
		}
		
		/// <summary>
		/// Runs only when the button is visible. The reverse tween's finish callback deactivates
		/// the button and then restores the empty callback.
		/// </summary>
		private void hideStandUpButton() {
			if(NGUITools.GetActive(standUpButton)){
				standUpButton.GetComponent<TweenPosition>().SetOnFinished(new EventDelegate.Callback(onStandUpButtonFinishHideTween));
				standUpButton.GetComponent<TweenPosition>().PlayReverse();
			}
		}
		
		private void onEndAnimDummy() {
			
		}
		
		private void onStandUpButtonFinishHideTween() {
			standUpButton.GetComponent<TweenPosition>().SetOnFinished(new EventDelegate.Callback(onEndAnimDummy));
			NGUITools.SetActive(standUpButton, false);
		}
		
		/// <summary>
		/// First hides the previous pot's result (index showWinnerPotCount - 1), then returns if no
		/// pot exists at the current index. Otherwise it shows rake back, builds the result label,
		/// marks each winner on the table and the player panel, plays the win or lose sound and
		/// shows the result widget.
		/// </summary>
		private void setResultPotWinner(float resultTime) {
			if (showWinnerPotCount > 0 && potWinnerList.Count >= showWinnerPotCount) {
				PotWinner prePotWinner = potWinnerList[showWinnerPotCount-1];
				playerUi.hideResult();
				tableUi.hideResult(prePotWinner.getWinners());
			}
			
			if (potWinnerList.Count <= showWinnerPotCount) {
				return;
			}
			
			PotWinner showPotWinner = potWinnerList[showWinnerPotCount];
			// Rake back is reported in chat under the local user's name and animated for as long
			// as this pot is shown. A spectator's credit is raised locally here, since there is no
			// seat stack to update.
			if (showPotWinner.getRakeBack() > 0) {
				UserData userData = userProfileMgr.getLocalUserData();
				string displayName = userData.getDisplayName();
				if(displayName == string.Empty || displayName == null){
					displayName  = gameManager.getPlayer().getName();
				}
				addMessageChatBox(displayName + " " + Localization.Get("got") + " " + ConverterUtility.centiCreditToCreditShortString(showPotWinner.getRakeBack()) + " " + Localization.Get("rakeback"));
				
				playAnimShowRakeBack(showPotWinner.getRakeBack(), resultTime);
				//UpdateYourStack
				if (gameManager.getPlayer().isSpectator()) {
					UserProfileManager.getSingleton().getLocalUserData().setCredit(UserProfileManager.getSingleton().getLocalUserData().getCredit() + showPotWinner.getRakeBack());
				}
			}
			
			//Create List
			List<Winner> winnerList = new List<Winner>();
			foreach (Winner winner in showPotWinner.getWinners()) {
				winnerList.Add(winner);
			}
			// For a split pot, ranks shared by consecutive winners' win cards are collected. The
			// first winner's cards are printed, and a card with a shared rank that is not on the
			// board shows "?" instead of its suit. For example, if both winners hold a king from
			// their own hands, it prints as "K? ".
			if (winnerList.Count > 1) {
				resultWinCardLabel.text = winnerList[0].getHandRank();
				List<string> duplicateRanks = new List<string>();
				List<Card> boardCards = new List<Card>();
				
				// Reads the board from the room's cards variable, which must exist whenever more
				// than one winner is reported.
				ISFSArray cardData =  gameManager.getActiveRoom().GetVariable("cards").GetSFSArrayValue();
				if(cardData.Size()>0){
					for(int i = 0; i<cardData.Size(); i++) {
						boardCards.Add((Card)cardData.GetClass(i));
					}
				}
				
				//DuplicateCardRank
				for (int i = 0;i < winnerList.Count-1;i++) {
					Winner winner = winnerList[i];
					Winner nextWinner = winnerList[i+1];
					
					foreach (Card card in winner.getWinCards()) {
						foreach (Card nextCard in nextWinner.getWinCards()) {
							if (Card.getRankString(card.getRank()) == Card.getRankString(nextCard.getRank()) 
								&& !duplicateRanks.Contains(Card.getRankString(card.getRank()))) {
								duplicateRanks.Add(Card.getRankString(card.getRank()));
							}
						}
					}
				}
				
				string resultCard = string.Empty;
				foreach (Card card in winnerList[0].getWinCards()) {
					bool isOnBoard = false;
					foreach (Card boardCard in boardCards) {
						if(card.getRank() == boardCard.getRank()&&
							card.getSuit() == boardCard.getSuit()){
							isOnBoard = true;
						}
					}
					
					if (duplicateRanks.Contains(Card.getRankString(card.getRank())) && !isOnBoard) {
						resultCard = resultCard + Card.getRankString(card.getRank()) + "? ";
					}
					else {
						resultCard = resultCard + Card.getRankString(card.getRank()) + Card.getShortSuitString(card.getSuit()) + " ";
					}
				}
				resultWinCardLabel.text = winnerList[0].getHandRank() + " " + resultCard;
			}else{
				
				// A hand rank means a showdown, so the winning cards are printed. An empty hand
				// rank means nobody showed cards, so only the winner and the reward are shown, and
				// a seat lookup finds the name of a winner who is not the local player.
				if (winnerList[0].getHandRank() != string.Empty) {
					string resultCard = string.Empty;
					foreach (Card card in winnerList[0].getWinCards()) {
						resultCard = resultCard + Card.getRankString(card.getRank()) + Card.getShortSuitString(card.getSuit()) + " ";
					}
					resultWinCardLabel.text = winnerList[0].getHandRank() + " " + resultCard;
				}
				else{
					if (gameManager.getPlayer().getSeatId() == winnerList[0].getSeatId()) {
						float reward = winnerList[0].getReward();
						if (GameManager.getSingleton().getSubscribeRoomGroup() == "club") {
							// The dollar sign is removed from the converted credit string before
							// it is shown.
							resultWinCardLabel.text = "[i] " + Localization.Get("you") + " " + Localization.Get("win") + ConverterUtility.centiCreditToCreditString(reward).Replace("$", string.Empty) +" [/i]" ;
						}else{
							resultWinCardLabel.text = "[i] " + Localization.Get("you") + " " + Localization.Get("win") + reward +" [/i]" ;
						}
						
					}
					else {
						int seatId = winnerList[0].getSeatId();
						foreach (User user in gameManager.getActiveRoom().UserList) {
							if (user.IsPlayer && user.GetVariable("seatId") != null && seatId == user.GetVariable("seatId").GetIntValue()) {
								string displayName = user.Name;
								if(user.GetVariable("displayName") != null){
									displayName = user.GetVariable("displayName").GetStringValue();
								}
								
								string winWord = Localization.Get("wins");
								if(user.IsItMe) {
									displayName = Localization.Get("you");
									winWord = Localization.Get("win");
								}
								float reward = winnerList[0].getReward();
								if (GameManager.getSingleton().getSubscribeRoomGroup() == "club") {
									resultWinCardLabel.text = "[i] " + displayName + " " + winWord + ConverterUtility.centiCreditToCreditString(reward).Replace("$", string.Empty) +"[/i]" ;
								}else{
									resultWinCardLabel.text = "[i] " + displayName + " " + winWord + reward +"[/i]" ;
								}
								break;
							}
						}
					}
					
				}
			}

			
			// Winners are marked on the table only while the room has a cards variable;
			// isFoundPlayer records whether the local seat was among them.
			bool isFoundPlayer = false;
			foreach (Winner winner in winnerList) {
				//Show win log on screen
				setWinnerLogOnScreen(winner);
				
				List<Card> cards = new List<Card>();
				
				foreach (Card card in winner.getWinCards()) {
					cards.Add(card);
				}
				
				Room activeRoom = GameManager.getSingleton().getActiveRoom();
				if(activeRoom.GetVariable("cards") != null) {
					ISFSArray cardData = activeRoom.GetVariable("cards").GetSFSArrayValue();
					List<Card>tableCard = new List<Card>();
					if(cardData.Size() > 0){
						for(int i = 0; i< cardData.Size(); i++) {
							tableCard.Add((Card)cardData.GetClass(i));
						}
					}
					//Show card winning
					if (winner.getSeatId() == gameManager.getPlayer().getSeatId()) {
						isFoundPlayer = true;
						List<Card> winningCards = new List<Card>();
						foreach (Card card in winner.getWinCards()) {
							winningCards.Add(card);
						}
						playerUi.showResult(winner, winningCards);
					}
					tableUi.setWinner(winner, tableCard);
				}
			}
			
			//Play Sound
			if(isFoundPlayer){
				SoundManager.getSingleton().playSoundEffect("winSfx");
			}else{
				SoundManager.getSingleton().playSoundEffect("loseSfx");
			}
			
			//Show result
			enablePlayerResult();
		}
		
		/// <summary>
		/// The stack label is frozen, the local bet total is reset, and every pot is stored.
		/// isWinByAllPlayerFold stays true only if no winner has win cards. The inner loop stops at
		/// the first winner with cards, so bet-back animations run only for winners listed before
		/// that one.
		/// </summary>
		private void onShowDownBc (bool result, string description, System.Collections.ArrayList potWinners, int backBet) {
			if(result) {
				Debug.Log("ShowDown");
				
				//update stack
				delayUpdateStackWhenShowResultFlag = true;
				
				SoundManager.getSingleton().playSoundEffect("showdownSfx");
				gameManager.getPlayer().resetCurrentBetInGame();
				potWinnerList.Clear();
				bool isWinByAllPlayerFold = true;
				for (int i = 0; i < potWinners.Count; i++) {
					PotWinner potWinner = (PotWinner)potWinners[i];
					potWinnerList.Add(potWinner);			
					foreach (Winner winner in potWinner.getWinners()) {
						if(winner.getWinCards().Count > 0){
							isWinByAllPlayerFold = false;
							logMgr.logDebug("all-in");
							break;
						}
						if (backBet > 0) {
							tableUi.playAnimateBetBack(winner.getSeatId(), backBet);
						}
					}
				}
				// At a real showdown with cards still to deal, the table deals them first, and
				// onEndDealCardShowResult starts the countdown afterwards. With the board
				// complete, the countdown starts here only when the state is past TURN; otherwise
				// setState starts the results on the next state change.
				if (isWinByAllPlayerFold == false) {
					if (tableUi.isAlreadyDealAllCard() == false) {
						tableUi.dealCardShowResult();	
					}else{
						if (currentState > GameManager.GAMESTATE.TURN) {
							logMgr.logDebug("current state debug:"+currentState.ToString());
							waitForAnimateMoveBetToPot = GameConstant.MOVE_BET_TO_POT_TIME;
						}
					}
				}
				else {
					logMgr.logDebug("isWinByAllPlayerFold:"+isWinByAllPlayerFold.ToString());
					waitForAnimateMoveBetToPot = GameConstant.MOVE_BET_TO_POT_TIME;
				}
			}
		}
		
		/// <summary>
		/// Acts only in RESULT state. It posts one rake line to chat for every pot, including pots
		/// with zero rake, and starts the rake animation only if at least one pot has a positive
		/// rake, which it reports as its result.
		/// </summary>
		private bool isNeedShowMoveRakeFromPot() {
			bool result = false;
			if(gameManager.getCurrentGameState() == GameManager.GAMESTATE.RESULT) {
				List<int>rakes = new List<int>();
				foreach (PotWinner potWinner in potWinnerList) {
					if (potWinner.getRake() > 0) {
						result = true;
					}
					addMessageChatBox(Localization.Get("took") + " " + ConverterUtility.centiCreditToCreditShortString(potWinner.getRake()) + " " + Localization.Get("rakeOut") + " " + ConverterUtility.centiCreditToCreditShortString(potWinner.getPotAmount()) + " " + Localization.Get("pot"));
					rakes.Add(potWinner.getRake());
				}
				if (result) {
					tableUi.playAnimateMoveRake(rakes);
				}
			}
			return result;
		}
		
		/// <summary>
		/// Starts the bets-to-pot countdown, which Update then drives through the rest of the
		/// result sequence.
		/// </summary>
		public void onEndDealCardShowResult() {
			waitForAnimateMoveBetToPot = GameConstant.MOVE_BET_TO_POT_TIME;
		}
		
		/// <summary>
		/// Several pots get the multi-pot time for each pot, and a single pot gets the one-pot
		/// time. The first pot is shown at once.
		/// </summary>
		private void startShowResult() {
			if (potWinnerList.Count > 1) {
				showResultTimer = GameConstant.MULTI_POT_SHOW_RESULT_TIME;
			}
			else {
				showResultTimer = GameConstant.ONE_POT_SHOW_RESULT_TIME;
			}
			showWinnerPotCount = 0; 
			setResultPotWinner(showResultTimer);
			NGUITools.SetActive(resultWidget, true);
		}
		
		/// <summary>
		/// On success, the waiting indicator is cleared and the table moves to the next active
		/// seat.
		/// </summary>
		private void onStartTurnRs(bool result, string description) {
			if(result) {
				Debug.Log("onStartTurnRs success");
				tableUi.setWaitingStartTurn(false);
				tableUi.changeActiveSeat();
			}
			else {
				Debug.Log("onStartTurnRs fail description= " + description);
			}
		}
		
		/// <summary>
		/// Needs both the state variable and tableUi. On "started", the previous result is hidden
		/// unless the state was NONE, and the table is cleared unless pots are still waiting to be
		/// shown. The stake label is set and the blinds are posted to chat.
		/// </summary>
		private void setState(Room room) {
			if(room.GetVariable("state") != null && tableUi != null) {
				string roomState = room.GetVariable("state").GetStringValue();
				switch(roomState) {
					case "started":
						
						if (gameManager.getCurrentGameState() != GameManager.GAMESTATE.NONE) {
							
							disablePlayerResult();
							if (potWinnerList.Count == 0) {
								tableUi.restartGame();
							}
						}
                        currentStakeLabel.text = room.GetVariable("stake").GetIntValue().ToString();
						gameManager.setCurrentGameState(GameManager.GAMESTATE.STARTED);
						tableUi.startGame();
						
						int curBlind = room.GetVariable ("currentBet").GetIntValue();
						
						foreach (User user in room.PlayerList) {
							if(user.GetVariable("bet") != null) {
								int bet = user.GetVariable("bet").GetIntValue();
								if (bet > 0) {
									string post = string.Empty;
									// A bet equal to the room's currentBet is called the big
									// blind, and any other positive bet the small blind. For
									// example, with currentBet 20, bets of 10 and 20 show as small
									// blind and big blind.
									if (bet == curBlind) {
										post = Localization.Get("bigBlind");
									}
									else {
										post = Localization.Get("smallBlind");
									}
									string displayName = user.Name;
									if(user.GetVariable("displayName") != null){
										displayName = user.GetVariable("displayName").GetStringValue();
									}
									if (GameManager.getSingleton().getSubscribeRoomGroup() == "club") {
										addMessageChatBox(displayName + " " + Localization.Get("post") + " " + ConverterUtility.centiCreditToCreditShortString(bet) + " " +  post);
									}
									else {
										addMessageChatBox(displayName + " " + Localization.Get("post") + " " + ConverterUtility.getChipShortString(bet) + " " + post);
									}
									
								}
							}
						}
						
						break;
					case "preflop":
						gameManager.setCurrentGameState(GameManager.GAMESTATE.PREFLOP);
						break;
					case "flop":
						gameManager.setCurrentGameState(GameManager.GAMESTATE.FLOP);
						break;
					case "turn":
						gameManager.setCurrentGameState(GameManager.GAMESTATE.TURN);
						break;
					case "river":
						gameManager.setCurrentGameState(GameManager.GAMESTATE.RIVER);
						break;
					case "ended":
						gameManager.setCurrentGameState(GameManager.GAMESTATE.ENDED);
						break;
				}
				
				// If pots are still waiting when the state changes, both animation waits are
				// cancelled and the results are shown at once.
				if (potWinnerList.Count > 0) {
					waitForAnimateMoveBetToPot = 0;
					waitForMoveRakeFromPot = 0;
					startShowResult();
				}
			}
		}
		
		/// <summary>
		/// Clears the stack freeze and refreshes the label from the Player before hiding the result
		/// widget.
		/// </summary>
		private void disablePlayerResult() {
			delayUpdateStackWhenShowResultFlag = false;
			setStackLabel(gameManager.getPlayer().getStack());
			NGUITools.SetActive(resultWidget, false);
		}
		
		private void enablePlayerResult() {
			NGUITools.SetActive(resultWidget, true);
		}
		
		public void onStandUpButtonClicked() {
			SoundManager.getSingleton().playSoundEffect("sitStandSfx");
			VibrationManager.getSingleton().vibrate(0.5f);
			// The handler removes itself in onConfirmStandUpButton, so it runs once for each
			// button press.
			messageDialog.afterClickedEvent += onConfirmStandUpButton;
			if (gameManager.getPlayer().getCurrentBetInGame() > 0 ) {
				if (GameManager.getSingleton().getSubscribeRoomGroup() == "club") {
					messageDialog.showYesNoDialog(Localization.Get("confirmStandUpLostBet") + ConverterUtility.centiCreditToCreditString(gameManager.getPlayer().getCurrentBetInGame()) + Localization.Get("loseBetEnd"), false);
				}
				else {
					messageDialog.showYesNoDialog(Localization.Get("confirmStandUpLostBet") + gameManager.getPlayer().getCurrentBetInGame() + Localization.Get("loseBetEnd"), false);
				}
			}
			else {
				messageDialog.showYesNoDialog("confirmStandUp", true);
			}
		}
		
		private void onConfirmStandUpButton(bool isYesButtonClicked) {
			if (isYesButtonClicked) {
				GameManager.getSingleton().getPlayer().standUp();
			}
			messageDialog.afterClickedEvent -= onConfirmStandUpButton;
		}
		
		/// <summary>
		/// The name comes from the player whose seatId matches the winner and stays empty if no
		/// seat matches. The chat line includes the hand and cards only when the winner has win
		/// cards.
		/// </summary>
		private void setWinnerLogOnScreen(Winner winner) {
			string winnerName = string.Empty;
			foreach (User user in gameManager.getActiveRoom().PlayerList) {
				if(user.GetVariable("seatId") != null && user.GetVariable("seatId").GetIntValue() == winner.getSeatId()) {
					if(user.GetVariable("displayName") != null){
						winnerName = user.GetVariable("displayName").GetStringValue();
					}else{
						winnerName = user.Name;
					}
					break;
				}
			}
			if (winner.getWinCards().Count > 0) {
				string winnerCardString = string.Empty;
				foreach (Card card in winner.getWinCards()) {
					winnerCardString = winnerCardString + Card.getRankString(card.getRank()) + Card.getShortSuitString(card.getSuit()) + " ";
				}
				if (GameManager.getSingleton().getSubscribeRoomGroup() == "club") {
					addMessageChatBox(winnerName + " " + Localization.Get("wonPot") + ConverterUtility.centiCreditToCreditString(winner.getReward()) + " " + Localization.Get("with") + " " + winner.getHandRank() + ": " + winnerCardString + ".");
				}
				else {
					addMessageChatBox(winnerName + " " + Localization.Get("wonPot") +winner.getReward()  + " " + Localization.Get("with") + " " + winner.getHandRank() + ": " + winnerCardString + ".");
				}
				
			}
			else {
				if (GameManager.getSingleton().getSubscribeRoomGroup() == "club") {
					addMessageChatBox(winnerName + " " + Localization.Get("wonPot") + ConverterUtility.centiCreditToCreditString(winner.getReward()) + ".");
				}
				else {
					addMessageChatBox(winnerName + " " + Localization.Get("wonPot") + winner.getReward() + ".");
				}
			}
		}
		
		/// <summary>
		/// Club rooms keep stacks in centi-credits and format them as credits; other rooms use the
		/// full chip string.
		/// </summary>
		private void setStackLabel(long stack) {
			if (GameManager.getSingleton().getSubscribeRoomGroup() == "club") {
				stackLabel.text = ConverterUtility.centiCreditToCreditString(stack);
			}else{
				stackLabel.text = ConverterUtility.getFullChipString(stack);
			}
		}
		
		public void onSettingsButtonClicked() {
			NGUITools.SetActive(settingsPanelPreFab, true);
		}
		
		private void OnTipTheDealerBc(int seatId) {
			string displayName = string.Empty;
			foreach (User user in gameManager.getActiveRoom().PlayerList) {
				if(user.GetVariable("seatId") != null && user.GetVariable("seatId").GetIntValue() == seatId) {
					displayName = user.Name;
					if(user.GetVariable("displayName") != null){
						displayName = user.GetVariable("displayName").GetStringValue();
					}
					break;
				}
			}
			// The tip shown is half the room stake, using integer division: a stake of 25 shows a
			// tip of 12.
			int tip = gameManager.getActiveRoom().GetVariable("stake").GetIntValue()/2;
			if (GameManager.getSingleton().getSubscribeRoomGroup() == "club") {
				addMessageChatBox(displayName + " " + Localization.Get("tip")  + ConverterUtility.centiCreditToCreditString(tip));
			}else{
				addMessageChatBox(displayName + " " + Localization.Get("tip") + tip);
			}
			tableUi.OnTipTheDealerBc(seatId);
		}
		
		/// <summary>
		/// Needs at least two TweenPosition components on each speaker: index 1 plays the opening
		/// movement and index 0 the closing one.
		/// </summary>
		public void onOpenBmgSound() {
			leftSpeaker.GetComponents<TweenPosition>()[1].ResetToBeginning();
			rightSpeaker.GetComponents<TweenPosition>()[1].ResetToBeginning();
			leftSpeaker.GetComponents<TweenPosition>()[1].PlayForward();
			rightSpeaker.GetComponents<TweenPosition>()[1].PlayForward();
		}
		
		public void onCloseBmgSound() {
			leftSpeaker.GetComponents<TweenPosition>()[0].ResetToBeginning();
			rightSpeaker.GetComponents<TweenPosition>()[0].ResetToBeginning();
			leftSpeaker.GetComponents<TweenPosition>()[0].PlayForward();
			rightSpeaker.GetComponents<TweenPosition>()[0].PlayForward();
		}
		
		private void initialBmgSound() {
			//BMG Audio volume           ON:y-0, OFF:y-370
			if (GameSettingsManager.getSingleton().getBackgroundMusic()) {
				var speakerPosition = new Vector3(0,0);
				leftSpeaker.transform.localPosition = speakerPosition;
				rightSpeaker.transform.localPosition = speakerPosition;
			}
			else {
				var speakerPosition = new Vector3(0,370);
				leftSpeaker.transform.localPosition = speakerPosition;
				rightSpeaker.transform.localPosition = speakerPosition;
			}
		}
		
		/// <summary>
		/// Every chat line gets a local-time prefix in 24-hour HH:mm:ss form.
		/// </summary>
		private void addMessageChatBox (string message) {
			message = "[" + System.DateTime.Now.ToString ("HH:mm:ss") + "] " + message;
			chatBoxUi.addMessageChatBox (message);
		}
		
		/// <summary>
		/// Both tweens last as long as the pot result, so the rake-back label moves and fades over
		/// the same time.
		/// </summary>
		private void playAnimShowRakeBack(int rakeBack, float showTime) {
			NGUITools.SetActive(rakeBackLabel, true);
			rakeBackLabel.GetComponent<UILabel>().text = "+" + ConverterUtility.centiCreditToCreditShortString(rakeBack);
			TweenPosition tp = rakeBackLabel.GetComponent<TweenPosition>();
			TweenAlpha ta = rakeBackLabel.GetComponent<TweenAlpha>();
			tp.duration = showTime;
			ta.duration = showTime;
			tp.ResetToBeginning();
			ta.ResetToBeginning();
			tp.PlayForward();
			ta.PlayForward();
		}
		
		/// <summary>
		/// Every forbidden-word check runs on the trimmed text, but the untrimmed text is sent. A
		/// match clears the input and shows a dialog whose button leads to the login scene.
		/// </summary>
		public void onSendPublicChatButtonClick(){
			string text = chatBoxUi.inputTextLabel.text;
			string trimmed = text.Trim();

			List<String> forbiddenWordList = GameSettingsManager.getSingleton().getForbiiddenWordList();
			foreach (string forbiddenWord in forbiddenWordList) {
				if(trimmed.IndexOf(forbiddenWord) >= 0){
					string forbiddenMsg = "[i] " + Localization.Get("forbiddenChatText") + "  [/i]";
					messageDialog.showConfirmDialog(forbiddenMsg, true);
					messageDialog.clearAfterClickedEvent();
					messageDialog.afterClickedEvent += onAlertForbiddenWordDialogClicked;
					chatBoxUi.inputTextLabel.text = string.Empty;
					return;
				}
			}
			socialHdl.sendPublicChatMessage(text);
		}
		
		/// <summary>
		/// With isUpdateUi false, nothing happens. Otherwise the local hole cards are used only
		/// when the first slot holds a card, and the board comes from the room. The "##.###" format
		/// drops a leading zero and rounds to three places: 0.5 shows as ".5", and 12.3456 as
		/// "12.346".
		/// </summary>
		private void calcurateHandStrenght(bool isUpdateUi){
			if(isUpdateUi){
				
				Card[] holdCard = GameManager.getSingleton ().getPlayer ().getHoldCards ();
				
				// getHoldCards always returns two slots (null while no cards are dealt), so the
				// else branch below, which would call itself forever, is not reached.
				if(GameManager.getSingleton ().getPlayer ().getHoldCards ().Length > 0){
					List<Card> userCardHand = new List<Card>();
					if(holdCard[0] !=null){
						userCardHand.Add(holdCard[0]);
						userCardHand.Add(holdCard[1]);
					}
					
					List<Card> sharedCard = new List<Card>();
					if (GameManager.getSingleton ().getActiveRoom ().GetVariable("cards") != null) {
						ISFSArray cardData =  GameManager.getSingleton ().getActiveRoom ().GetVariable("cards").GetSFSArrayValue();
						if(cardData.Size() > 0){
							for(int i = 0; i<cardData.Size(); i++) {
								sharedCard.Add((Card)cardData.GetClass(i));
							}
							
						}
					}
					if(userCardHand.Count > 0){
						
						float handStrenght = HandRank.calcurateHandStrenght(userCardHand, sharedCard);
						
						handStrenghtLabel.text = handStrenght.ToString("##.###");
					}
					
				}else{
					calcurateHandStrenght(isUpdateUi);
				}
			}
		}
	
		private void onAlertForbiddenWordDialogClicked(bool isYes) {
			LoadingSceneUiController.setNextScene("login");
			SceneManager.LoadScene("loading");
		}
		
		/// <summary>
		/// A server rejection shows the localized reason and, like a local forbidden-word match,
		/// sends the user to the login scene when the dialog is clicked.
		/// </summary>
		private void onSendPublicChatMessageRs (bool result, string description){
			if (result == false) {
				string forbiddenMsg = "[i] " + Localization.Get(description) + "  [/i]";
				messageDialog.showConfirmDialog(forbiddenMsg, true);
				messageDialog.clearAfterClickedEvent();
				messageDialog.afterClickedEvent += onAlertForbiddenWordDialogClicked;
				chatBoxUi.inputTextLabel.text = string.Empty;
			}
		}
		
		private void onSendPublicChatMessageBc (string senderName, string message) {
			addMessageChatBox (senderName + " : " + message);
		}
		
		/// <summary>
		/// Scans seats 1 through MaxUsers in order and returns the first one with no player, or -1
		/// if all are taken.
		/// </summary>
		private int findEmptySeat() {
			for (int i = 1; i <= GameManager.getSingleton().getActiveRoom().MaxUsers; i++) {
				GameObject seat = tableUi.getSeatBuyId(i);
				if (!seat.GetComponent<SeatUi> ().isHavePlayerOnSeat()) {
					return i;
				}
			}
			return -1;
		}
		
		/// <summary>
		/// Waits frame by frame while the local state is STARTED, then waits delayTime seconds
		/// before picking the first empty seat and pressing sit. The add-on button is hidden before
		/// and after.
		/// </summary>
		public System.Collections.IEnumerator forceSitting (float delayTime) {
			while (addOnButton.activeSelf) {
				addOnButton.SetActive(false);
			}
			
			while (currentState == GameManager.GAMESTATE.STARTED) {
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(delayTime);
			int emptySeat = findEmptySeat();
			sitDialogWidget.GetComponent<SitDialog>().setSeatId(emptySeat.ToString());
			
			sitDialogWidget.GetComponent<SitDialog>().onSitButtonClicked();
			
			while (addOnButton.activeSelf) {
				addOnButton.SetActive(false);
			}
		}
		
		public void requestAddOnLanding() {
			StartCoroutine(requestAddOn(true));
		}
		
		/// <summary>
		/// A plain add-on first seats the player if it has no seat (seat id below 0) and waits each
		/// frame until a seat is assigned. A rebuy sends the request right away.
		/// </summary>
		public System.Collections.IEnumerator requestAddOn(bool isRebuy){
			//check if not found player -> force to sit
			if(!isRebuy){
				if (gameManager.getPlayer().getSeatId() < 0) {
					StartCoroutine(forceSitting(0f));
				}
				while (gameManager.getPlayer().getSeatId() < 0) {
					yield return new WaitForEndOfFrame();
				}
			}
			
			gameHdl.sendRequestAddOn(gameManager.getPlayer().getSeatId(), isRebuy);
		}
		
		public System.Collections.IEnumerator disableAddOnBtn (float delay) {
			yield return new WaitForSeconds(delay);
			addOnButton.SetActive(false);
		}
		
		/// <summary>
		/// A successful rebuy for the local user sets the new tournament stake and re-seats after a
		/// random delay: Range(1, 20) gives 1 to 19, so 0.1 to 1.9 seconds. Success for another
		/// user, and any failure, shows the description without localization.
		/// </summary>
		private void onRequestAddOnRs(bool result, string description, int seatId, int newStack, bool isRebuy, int userId) {
			if(result) {
				if (UserProfileManager.getSingleton().getLocalUserData().getUserId() == userId) {
					if(isRebuy){
						sitDialogWidget.GetComponent<SitDialog>().tournamentInitialStake(newStack);
						StartCoroutine(forceSitting(UnityEngine.Random.Range(1,20)*0.1f));
					}
				} else {
					messageDialog.showConfirmDialog(description, false);
				}
			}
			else {
				messageDialog.showConfirmDialog(description, false);
			}
		}
		
		/// <summary>
		/// The full reward is written to chat, while the ranking window receives the rank, chips
		/// and gems.
		/// </summary>
		private void onRequestRewardRs(bool result, string description, int rewardChip,int rewardCredit,int rewardGem, int rank ) {
			addMessageChatBox("RESULT IS : " + result + " // YOU GOT : " + rank +
				" // REWARD IS : " + rewardChip +" CHIPS AND " + rewardGem + " GEM AND " + rewardCredit + " CREDIT");
			rankingWindow.SetActive(true);
			rankingWindow.GetComponent<rankingWindowController>().initial(rank,rewardChip,rewardGem);
		}
		
		/// <summary>
		/// Disconnects when the application quits, but only if initialize has set the common
		/// handler.
		/// </summary>
		private void OnApplicationQuit() {
			if (commonHdl != null) {
				commonHdl.disconnect();
			}
		}
	}
}
