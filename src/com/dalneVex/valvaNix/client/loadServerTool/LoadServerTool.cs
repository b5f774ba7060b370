/*
 * Drives a load test from an NGUI form. It reads room, player, spectator, stake and timing
 * settings from labels, then creates one LoadServerClient prefab for each simulated user and
 * starts each one with its own username, room, seat and random delay. Pressing stop, or quitting
 * the application, closes every client and restores the form. Clients report logins and logouts
 * through the static addCCU and removeCCU, which keep a list of unique usernames. Update then
 * copies the size of that list to the CCU label.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.dalneVex.valvaNix.client.utility.logger;

namespace com.dalneVex.valvaNix.client.loadServerTool
{
    public class LoadServerTool : MonoBehaviour {

        /// <summary>
        /// Shared static logger, assigned in Start; the error path in onStartButtonClicked needs
        /// Start to have run first.
        /// </summary>
        public static LogManager logMgr;

        public UILabel roomCountLabel;
        public UILabel usernamePrefixLabel;
        public UILabel passwordLabel;
        public UILabel roomNamePrefixLabel;
        public UILabel playerInRoomLabel;
        public UILabel spectatorInRoomLabel;
        public UILabel randomTimeLabel;

        public UILabel stakeLabel;
        public UILabel minBuyInLabel;
        public UILabel maxBuyInLabel;

        public GameObject fivePButton;
        public GameObject ninePButton;

        public GameObject fastButton;
        public GameObject slowButton;

        public GameObject startButton;
        public GameObject stopButton;

        public GameObject LoadServerClient;

        public GameObject settingWidget;
        public GameObject monitorWidget;
        public UILabel ccuLabel;

        public static int clientVer = 40;
        private List<GameObject> clientList = new List<GameObject>();
        public static float reconnectingTime = 5.0f;

        /// <summary>
        /// Stake and buy-in limits are static and are overwritten from the labels each time start
        /// is pressed, so they hold the last parsed values.
        /// </summary>
        public static int stake = 0;
        public static int minBuyIn = 0;
        public static int maxBuyIn = 0;

        public static bool isFastGame = false;
        public static bool isFivePGame = false;

        /// <summary>
        /// Usernames currently reported as logged in; addCCU skips duplicates, so its count is the
        /// number of distinct users, not the number of calls.
        /// </summary>
        private static List<string> loginUserList = new List<string>();
        /// <summary>
        /// Set by any change to the login list and cleared by Update, so the label is written at
        /// most once per frame however many changes arrive.
        /// </summary>
        private static bool needUpdateCcu = false;

        private void Start() {
            logMgr = LogManager.getSingleton();
            logMgr.addLogger(LoggerType.CONSOLE_LOGGER);
            logMgr.addLogger(LoggerType.SCREEN_LOGGER);
            logMgr.setLogerLevel(LoggerLevel.LOGGER_LEVEL_DEBUG);

            // Picks the initial mode: after these two calls isFastGame and isFivePGame are both
            // true, and fastButton and fivePButton are the visible buttons.
            onSlowGameButtonClicked();
            onNineGameButtonClicked();

            NGUITools.SetActive(startButton, true);
            NGUITools.SetActive(stopButton, false);
        }

        private void Update() {
            if (needUpdateCcu == true) {
                needUpdateCcu = false;
                ccuLabel.text = loginUserList.Count.ToString();
            }
        }

        private void OnApplicationQuit() {
            onStopButtonClicked();
        }

        /// <summary>
        /// Each mode handler hides its own button and shows the opposite one, so only one button of
        /// each pair is visible, and clicking it sets the flag back.
        /// </summary>
        public void onFiveGameButtonClicked() {
            NGUITools.SetActive(fivePButton, false);
            NGUITools.SetActive(ninePButton, true);
            isFivePGame = false;
        }

        public void onNineGameButtonClicked() {
            NGUITools.SetActive(fivePButton, true);
            NGUITools.SetActive(ninePButton, false);
            isFivePGame = true;
        }

        public void onFastGameButtonClicked() {
            NGUITools.SetActive(fastButton, false);
            NGUITools.SetActive(slowButton, true);
            isFastGame = false;
        }

        public void onSlowGameButtonClicked() {
            NGUITools.SetActive(fastButton, true);
            NGUITools.SetActive(slowButton, false);
            isFastGame = true;
        }

        public void onStartButtonClicked() {
            // Reseeds Unity's generator from the current millisecond (0 to 999), so start delays
            // and client versions change between runs.
            UnityEngine.Random.InitState(DateTime.Now.Millisecond);

            int roomCount = 0;

            clientList.Clear();

            int playerCountInRoom = 0;
            int spectatorCountInRoom = 0;
            int randTime = 0;
            int realRoomCount = 0;

            // All seven labels must parse as integers. On any failure the error is logged and the
            // method returns before any client is created or any widget changes. Values parsed
            // before the failing label stay in the statics.
            try {
                stake = System.Convert.ToInt32(stakeLabel.text);
                minBuyIn = System.Convert.ToInt32(minBuyInLabel.text);
                maxBuyIn = System.Convert.ToInt32(maxBuyInLabel.text);
                roomCount = System.Convert.ToInt32(roomCountLabel.text);
                realRoomCount = roomCount;

                playerCountInRoom = System.Convert.ToInt32(playerInRoomLabel.text);
                spectatorCountInRoom = System.Convert.ToInt32(spectatorInRoomLabel.text);
                randTime = System.Convert.ToInt32(randomTimeLabel.text);
            } catch (Exception e) {
                logMgr.logError(e.ToString());
                return;
            }

            roomCount = roomCount * (playerCountInRoom + spectatorCountInRoom);

            string roomName = string.Empty;

            // clientIndex runs on across rooms, so usernames are unique for the whole run. For
            // example, 2 rooms with 3 players and 1 spectator give users 1 to 4 in room 1 and
            // users 5 to 8 in room 2.
            int clientIndex = 1;
            for (int j = 1; j <= realRoomCount; j++) {
                roomName = roomNamePrefixLabel.text + j.ToString();
                int seatId = 1;
                // in one room
                for (int k = 0; k < playerCountInRoom; k++) {
                    // Only the first player of each room is flagged as creator; players take seats
                    // 1, 2, 3 in order.
                    bool isCreater = false;
                    if (k == 0) {
                        isCreater = true;
                    }
                    GameObject client = createClient(randTime, roomName, clientIndex, isCreater, false, seatId);
                    clientIndex += 1;
                    seatId = seatId + 1;
                    clientList.Add(client);
                }
                for (int k = 0; k < spectatorCountInRoom; k++) {
                    // Spectators are never creators and always get seat 0, and they are added
                    // after all the players of their room.
                    GameObject client = createClient(randTime, roomName, clientIndex, false, true, 0);
                    clientIndex += 1;
                    clientList.Add(client);
                }
            }

            // Counting restarts from zero; the new clients add themselves through addCCU.
            loginUserList.Clear();
            needUpdateCcu = true;

            NGUITools.SetActive(startButton, false);
            NGUITools.SetActive(settingWidget, false);
            NGUITools.SetActive(stopButton, true);
            NGUITools.SetActive(monitorWidget, true);
        }

        public GameObject createClient(int maxTime, string roomName, int clientIndex, bool isCreater, bool isSpectator, int seatId) {
            // Random.Range with int arguments excludes its maximum. For maxTime 10, minTime is 1
            // to 3 and randomTime is 5 to 9, so the room creator, which takes minTime, always gets
            // a smaller delay than the other clients of its room.
            int minTime = UnityEngine.Random.Range(1, maxTime/2 - 1);
            int randomTime = UnityEngine.Random.Range(maxTime/2, maxTime);

            if (isCreater == true) {
                randomTime = minTime;
            }
            // Version is 1 to 4, drawn separately for each client.
            int clientVersion = UnityEngine.Random.Range(1, 5);

            GameObject obj = Instantiate(LoadServerClient);
            LoadServerClient client = obj.GetComponent<LoadServerClient>();
            // initial runs before startTest, and the GameObject is given the same name as the
            // username.
            client.initial();
            obj.name = usernamePrefixLabel.text + clientIndex.ToString();
            client.startTest(
                usernamePrefixLabel.text + clientIndex.ToString(),
                passwordLabel.text,
                isCreater,
                roomName,
                randomTime,
                clientVersion,
                isSpectator,
                seatId
            );
            return obj;
        }

        public void onStopButtonClicked() {
            // Every client created by the last start is closed before the list is cleared, then
            // the form goes back to its settings view.
            foreach(GameObject obj in clientList) {
                LoadServerClient client = obj.GetComponent<LoadServerClient>();
                client.closeClient();
            }
            clientList.Clear();
            NGUITools.SetActive(startButton, true);
            NGUITools.SetActive(stopButton, false);
            NGUITools.SetActive(settingWidget, true);
            NGUITools.SetActive(monitorWidget, false);
            // The count is reset here at once instead of waiting for each client to call
            // removeCCU.
            loginUserList.Clear();
            needUpdateCcu = true;
        }

        public static void addCCU(string newUsername) {
            // Empty usernames are ignored entirely; a repeated login still raises the update flag
            // but does not change the count.
            if (newUsername != string.Empty) {
                if (!loginUserList.Contains(newUsername)) {
                    loginUserList.Add(newUsername);
                }
                needUpdateCcu = true;
            }
        }

        public static void removeCCU(string username) {
            // A name that is not in the list changes nothing except the flag.
            if (username != string.Empty) {
                if (loginUserList.Contains(username)) {
                    loginUserList.Remove(username);
                }
                needUpdateCcu = true;
            }
        }
    }
}
