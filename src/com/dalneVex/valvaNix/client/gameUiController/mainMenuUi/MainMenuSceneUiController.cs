/*
 * Wires the room, financial and common listeners in Start and forwards the lobby and lucky spin
 * screens' calls to RoomSystemHandler and FinancialSystemHandler. Callbacks for added and removed
 * rooms and for user counts go straight to LobbyUiController, while a room group subscription
 * first opens the lobby that Awake closed. A room join stores the room and the local player in
 * GameManager and loads gamePlay; a lost connection goes back to login through the loading scene.
 * Spin replies write the local UserData's gems, chips and free spin time before the wheel is told
 * where to stop.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using Sfs2X.Entities;
using com.dalneVex.valvaNix.client.messageHandler;
using com.dalneVex.valvaNix.client.messageHandler.roomSystem;
using com.dalneVex.valvaNix.client.messageHandler.financialSystem;
using com.dalneVex.valvaNix.client.messageHandler.commonSystem;
using com.dalneVex.valvaNix.client.gameUiController.loadingUi;
using com.dalneVex.valvaNix.client.utility;
using com.dalneVex.valvaNix.common.networkObject;
using com.dalneVex.valvaNix.gameCore.mainGame;
using com.dalneVex.valvaNix.gameCore.player;

namespace com.dalneVex.valvaNix.client.gameUiController.mainMenuUi {
	/// <summary>
	/// Root of the main menu scene: sends the screens' room and spin requests and passes the
	/// replies back to the lobby and the lucky spin screen; a room join goes to the table.
	/// </summary>
	public class MainMenuSceneUiController : MonoBehaviour {

		public LobbyUiController lobbyUiController;
		public LuckySpinUiController luckySpinUiController;
		public AlertMessageDialogUi alertMessageDialogUi;

		private NetworkManager nwMgr;
		private RoomSystemHandler roomHdl;
		private FinancialSystemHandler financialHdl;

		/// <summary>
		/// The lobby stays closed until a room group is subscribed.
		/// </summary>
		void Awake () {
			NGUITools.SetActive(lobbyUiController.gameObject, false);
		}

		void Start () {
			nwMgr = NetworkManager.getSingleton();
			nwMgr.initialize();
			roomHdl = (RoomSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.ROOM_SYSTEM_HANDLER);
			financialHdl = (FinancialSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.FINANCIAL_SYSTEM_HANDLER);

			RoomSystemListener roomLtn = (RoomSystemListener)nwMgr.getSystemListener(SystemListenerType.ROOM_SYSTEM_LISTENER);
			roomLtn.setOnRoomGroupSubscribe(onRoomGroupSubscribe);
			roomLtn.setOnRoomAdd(lobbyUiController.onAddRoom);
			roomLtn.setOnRoomRemove(lobbyUiController.onRoomRemove);
			roomLtn.setOnUserCountChange(lobbyUiController.onUserCountChange);
			// Room creation errors and join errors share one handler, which shows the server's
			// message without localizing it.
			roomLtn.setOnRoomCreationError(onRequestError);
			roomLtn.setOnRoomJoin(onRoomJoin);
			roomLtn.setOnRoomJoinError(onRequestError);

			FinancialSystemListener financialLtn = (FinancialSystemListener)nwMgr.getSystemListener(SystemListenerType.FINANCIAL_SYSTEM_LISTENER);
			financialLtn.setOnLuckySpinRs(onLuckySpinRs);
			financialLtn.setOnFreeSpinRs(onFreeSpinRs);

			((CommonSystemListener)nwMgr.getSystemListener(SystemListenerType.COMMON_SYSTEM_LISTENER)).setOnConnectionLost(onConnectionLost);
		}

		void Update () {
			if (nwMgr != null) {
				nwMgr.update();
			}
		}

		public void showInfoDialog(string key, bool localize = true) {
			alertMessageDialogUi.showConfirmDialog(key, localize);
		}

		public void sendCreateRoom(string roomName, short maxUsers, string password, int smallBlind, int minBuyIn, int maxBuyIn, string currency, bool isFastGame, string roomGroup) {
			roomHdl.createRoom(roomName, maxUsers, password, smallBlind, minBuyIn, maxBuyIn, currency, isFastGame, roomGroup);
		}

		public void sendSubscribeRoomGroup(string roomGroup) {
			roomHdl.subscribeRoomGroup(roomGroup);
		}

		public void sendUnSubscribeRoomGroup(string roomGroup) {
			roomHdl.unsubscribeRoomGroup(roomGroup);
		}

		public void sendJoinRoom(string roomName, string password) {
			roomHdl.joinRoom(roomName, password);
		}

		/// <summary>
		/// A free roll is sent while one is due (TimeUtility.isFreeSpinAvailable), else a paid spin.
		/// </summary>
		public void sendLuckySpin() {
			if (TimeUtility.isFreeSpinAvailable(UserProfileManager.getSingleton().getLocalUserData().getLastFreeSpinTime())) {
				financialHdl.freeSpin();
			} else {
				financialHdl.luckySpin();
			}
		}

		/// <summary>
		/// On wide screens the setting button and the name label move 80 units in from the edges
		/// (as on the table's top bar); the shop button keeps its distance to the setting button.
		/// </summary>
		public static void adjustUltraWideScreen(GameObject shopButton, GameObject settingButton, GameObject usernameLabel) {
			// Ultra-wide screens put the setting button at 1039 instead of 1119 and the label at
			// -1385 instead of -1465.
			float settingX = PlatformUtility.isUltraWideScreen() ? 1039 : 1119;
			Vector3 pos = shopButton.transform.localPosition;
			// The shop button moves by the setting button's shift: with the setting button at 1119
			// and the shop at 1000, an ultra-wide screen puts the shop at 1000 + 1039 − 1119 =
			// 920; a second call finds a shift of 0, so repeated calls give the same layout.
			shopButton.transform.localPosition = new Vector3(pos.x + settingX - settingButton.transform.localPosition.x, pos.y, pos.z);
			pos = settingButton.transform.localPosition;
			settingButton.transform.localPosition = new Vector3(settingX, pos.y, pos.z);
			pos = usernameLabel.transform.localPosition;
			usernameLabel.transform.localPosition = new Vector3(PlatformUtility.isUltraWideScreen() ? -1385 : -1465, pos.y, pos.z);
		}

		private void onRoomGroupSubscribe(string groupId, List<Room> newRooms) {
			NGUITools.SetActive(lobbyUiController.gameObject, true);
			lobbyUiController.onRoomGroupSubscribe(newRooms);
		}

		private void onRequestError(string errorMessage, short errorCode) {
			showInfoDialog(errorMessage, false);
		}

		private void onRoomJoin(Room room) {
			GameManager.getSingleton().setActiveRoom(room);
			// Only the user flagged IsItMe becomes the player; if the room lists no such user, no
			// player is set here.
			foreach (User user in room.UserList) {
				if (user.IsItMe) {
					GameManager.getSingleton().setPlayer(new Player(user));
				}
			}
			SceneManager.LoadScene("gamePlay");
		}

		private void onLuckySpinRs(bool result, string description, int rewardIndex, long currentGem, long currentChip) {
			// A paid spin reuses the free spin reply with a null time, so the last free spin time
			// stays as it was.
			onFreeSpinRs(result, description, rewardIndex, currentGem, currentChip, null);
		}

		private void onFreeSpinRs(bool result, string description, int rewardIndex, long currentGem, long currentChip, string lastFreeSpinTime) {
			// The loading panel closes on every reply, whether it failed or not.
			NGUITools.SetActive(luckySpinUiController.loadingDialogPanel, false);
			if (!result) {
				showInfoDialog(description, false);
				return;
			}
			UserData userData = UserProfileManager.getSingleton().getLocalUserData();
			userData.setGem(currentGem);
			userData.setChip(currentChip);
			if (lastFreeSpinTime != null) {
				userData.setLastFreeSpinTime(lastFreeSpinTime);
			}
			// The wheel's target is set before the screen reloads the user data written above.
			luckySpinUiController.setTargetSpin(rewardIndex);
			luckySpinUiController.reloadUserData();
		}

		private void onConnectionLost(string description) {
			LoadingSceneUiController.setNextScene("login");
			SceneManager.LoadScene("loading");
		}
	}
}
