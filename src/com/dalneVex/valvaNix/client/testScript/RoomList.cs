/*
 * Runs a lobby test screen: Start looks up the log and network singletons, takes the account,
 * common and room handlers and listeners from the network manager, and registers this component's
 * callbacks on those listeners, so initialize must run before any button handler touches those
 * fields. Update polls the network manager every frame. Button handlers switch NGUI panels, copy
 * popup selections into labels, and parse those labels into typed arguments for the room handler's
 * find, create and quick-join requests. A room join stores the room and the local Player in
 * GameManager and loads "gamePlay", while logout or connection loss loads "accountTester".
 */
using System.Collections.Generic;
using Sfs2X.Entities;
using UnityEngine;

using com.dalneVex.valvaNix.client.messageHandler;
using com.dalneVex.valvaNix.client.messageHandler.accountSystem;
using com.dalneVex.valvaNix.client.messageHandler.commonSystem;
using com.dalneVex.valvaNix.client.messageHandler.roomSystem;
using com.dalneVex.valvaNix.client.utility.logger;
using com.dalneVex.valvaNix.gameCore.mainGame;
using com.dalneVex.valvaNix.gameCore.player;

namespace com.dalneVex.valvaNix.client.testScript
{
    public class RoomList : MonoBehaviour
    {
        //----------------------------------------ใ ัะ CRITICAL RESOURCES ั ใ----------------------------------------
        //----------------------------------------ใ ัะ CRITICAL RESOURCES ั ใ----------------------------------------
        //----------------------------------------ใ ัะ CRITICAL RESOURCES ั ใ----------------------------------------
        //----------------------------------------ใ ัะ CRITICAL RESOURCES ั ใ----------------------------------------
        // un-singleton
        NetworkManager nwMgr;
        /// <summary>
        /// Log sink for callback output and parse failures; assigned in initialize and used by most
        /// handlers without a null check.
        /// </summary>
        LogManager logMgr;

        /// <summary>
        /// Used only to disconnect when the application quits.
        /// </summary>
        CommonSystemHandler commonHdl;
        CommonSystemListener commonLtn;

        /// <summary>
        /// accountHdl sends logout; accountLtn reports its result back through onLogoutRs.
        /// </summary>
        AccountSystemHandler accountHdl;
        AccountSystemListener accountLtn;

        /// <summary>
        /// roomHdl sends every room request; roomLtn delivers room events to the private callbacks
        /// registered in initialize.
        /// </summary>
        RoomSystemHandler roomHdl;
        RoomSystemListener roomLtn;


        // roomGroup
        public UILabel roomGroupLabel;

        // un-singleton

        //-------------------------------------------
        // widget
        public GameObject findRoomWidget;
        /// <summary>
        /// Room list is the home panel: each open handler hides it, and the close handlers show it
        /// again.
        /// </summary>
        public GameObject roomListWidget;
        public GameObject createRoomWidget;
        public GameObject joinRoomWidget;
        public GameObject quickJoinRoomWidget;
        //-------------------------------------------

        //-------------------------------------------
        // findRoom
        public UILabel findRoomOptionRoomType;
        /// <summary>
        /// Popup lists are not read by the request handlers; the matching onSet button copies the
        /// chosen value into a label, and the request reads that label's text.
        /// </summary>
        public UIPopupList findRoomOptionUiPopupList;
        public UILabel numberOfPlayerLabel;
        public UILabel stakeLabel;
        public UILabel maxBuyInLabel;
        public UILabel minBuyInLabel;
        public UILabel speedLabel;
        public UIPopupList speedPopupList;
        public UILabel chipUnitlabel;
        public UIPopupList chipUnitPopupList;
        public UILabel frRoomGroupLabel;
        public UIPopupList frRoomGroupPopupList;
        //-------------------------------------------

        //-------------------------------------------
        // createRoom
        public UILabel createRoomNameLabel;
        /// <summary>
        /// Text of these labels is parsed in onCreateRoomButtonClicked; max user must fit a short,
        /// the stake and buy-in values an int.
        /// </summary>
        public UILabel createRoomMaxUserLabel;
        public UILabel createRoomPasswordLabel;
        public UILabel createRoomStakeLabel;
        public UILabel createRoomMinBuyInLabel;
        public UILabel createRoomMaxBuyInLabel;
        public UILabel createRoomCurrencyLabel;
        public UILabel createRoomFastPlayLabel;
        public UILabel createRoomRoomGroupLabel;
        public UIPopupList createRoomRoomTypePopupList;
        public UIPopupList createRoomChipPopupList;
        public UIPopupList createRoomSpeedPopupList;
        public UIPopupList createRoomRoomGroupPopupList;
        //-------------------------------------------

        //-------------------------------------------
        // joinRoom
        public UILabel joinRoomRoomNameLabel;
        public UILabel joinRoomPasswordLabel;
        //-------------------------------------------

        //-------------------------------------------
        // quickJoinRoom
        public UILabel qjrMaxUserLabel;
        /// <summary>
        /// Compared with "public" when quick join builds its request; any other text means a
        /// non-public room.
        /// </summary>
        public UILabel qjrIsPublicLabel;
        public UILabel qjrMinBuyInLabel;
        public UILabel qjrMaxBuyInLabel;
        public UILabel qjrCurrencyLabel;
        public UILabel qjrFastPlayLabel;
        public UIPopupList qjrRoomTypePopupList;
        public UIPopupList qjrChipPopupList;
        public UIPopupList qjrSpeedPopupList;
        public UILabel qjrStakeLabel;
        public UILabel qjrRoomGroupLabel;
        public UIPopupList qjrRoomGroupPopupList;
        //-------------------------------------------

        void initialize()
        {
            this.logMgr = LogManager.getSingleton();
            this.nwMgr = NetworkManager.getSingleton();

            // Explicit casts throw InvalidCastException if the network manager returns an object
            // of another type for a given key.
            this.accountHdl = (AccountSystemHandler)this.nwMgr.getSystemHandler(SystemHandlerType.ACCOUNT_SYSTEM_HANDLER);
            this.commonHdl = (CommonSystemHandler)this.nwMgr.getSystemHandler(SystemHandlerType.COMMON_SYSTEM_HANDLER);
            this.commonLtn = (CommonSystemListener)this.nwMgr.getSystemListener(SystemListenerType.COMMON_SYSTEM_LISTENER);
            this.accountLtn = (AccountSystemListener)this.nwMgr.getSystemListener(SystemListenerType.ACCOUNT_SYSTEM_LISTENER);

            this.roomHdl = (RoomSystemHandler)this.nwMgr.getSystemHandler(SystemHandlerType.ROOM_SYSTEM_HANDLER);
            this.roomLtn = (RoomSystemListener)this.nwMgr.getSystemListener(SystemListenerType.ROOM_SYSTEM_LISTENER);
            // Hands these private methods to the room listener so room group, join, removal and
            // creation error events reach this screen.
            this.roomLtn.setOnRoomGroupUnsubscribeError(this.onRoomGroupUnsubscribeError);
            this.roomLtn.setOnRoomGroupUnsubscribe(this.onRoomGroupUnsubscribe);
            this.roomLtn.setOnRoomGroupSubscribe(this.onRoomGroupSubscribe);
            this.roomLtn.setOnRoomGroupSubscribeError(this.onRoomGroupSubscribeError);

            this.roomLtn.setOnRoomJoin(this.onJoinRoom);
            this.roomLtn.setOnRoomRemove(this.onRoomRemove);
            this.roomLtn.setOnRoomCreationError(this.onCreateRoomErrorRs);

            // Both logout and lost connection end in loading the "accountTester" scene.
            this.accountLtn.setOnLogout(this.onLogoutRs);
            this.commonLtn.setOnConnectionLost(this.onConnectionLost);

            // Starts the screen in list view: create, join and quick-join panels are hidden; the
            // find panel is left as the scene set it.
            onCloseCreateRoomButtonClicked();
        }

        // Use this for initialization
        void Start()
        {
            this.initialize();
        }

        // Update is called once per frame
        void Update()
        {
            // Skipped while nwMgr is null, so the frame loop never calls update on a missing
            // manager.
            if (this.nwMgr != null)
                this.nwMgr.update();
        }

        //-------------------------------------------
        public void onOpenQuickJoinRoomWidgetClicked()
        {
            // Quick join is reached from the list, and onCloseCreateRoomButtonClicked hides it
            // again.
            NGUITools.SetActive(roomListWidget, false);
            NGUITools.SetActive(quickJoinRoomWidget, true);
        }

        public void onSetQjrRoomTypeButtonClicked()
        {
            // Whatever text is copied here decides isPublic later; only the exact value "public"
            // yields true.
            this.qjrIsPublicLabel.text = this.qjrRoomTypePopupList.value;
        }

        public void onSetQjrChipUnitButtonClicked()
        {
            // This label becomes currencyType in the quick-join request, passed through unchanged.
            this.qjrCurrencyLabel.text = this.qjrChipPopupList.value;
        }

        public void onSetQjrSpeedButtonClicked()
        {
            // Only the exact text "fast" sets fastPlay in the quick-join request.
            this.qjrFastPlayLabel.text = this.qjrSpeedPopupList.value;
        }

        public void onSetQjrRoomGroupButtonClicked()
        {
            this.qjrRoomGroupLabel.text = this.qjrRoomGroupPopupList.value;
        }
        //-------------------------------------------


        //-------------------------------------------
        public void onSetChipUnitButtonClicked()
        {
            // Read as currencyType by onFindRoomRequestButtonClicked.
            this.chipUnitlabel.text = this.chipUnitPopupList.value;
        }

        public void onSetRoomGroupButtonClicked()
        {
            this.frRoomGroupLabel.text = this.frRoomGroupPopupList.value;
        }

        public void onSetSpeedButtonClicked()
        {
            this.speedLabel.text = this.speedPopupList.value;
        }

        //-------------------------------------------
        public void onCloseCreateRoomButtonClicked()
        {
            // Shared close action for create, join and quick join; it hides all three, whichever
            // is open, and shows the list.
            NGUITools.SetActive(createRoomWidget, false);
            NGUITools.SetActive(joinRoomWidget, false);
            NGUITools.SetActive(roomListWidget, true);

            NGUITools.SetActive(quickJoinRoomWidget, false);
        }

        public void onOpenCreateRoomButtonClicked()
        {
            // Opening create does not hide join or quick join; those only close through the list.
            NGUITools.SetActive(createRoomWidget, true);
            NGUITools.SetActive(roomListWidget, false);

        }


        //-------------------------------------------
        public void onCloseFindRoomButtonClicked()
        {
            NGUITools.SetActive(findRoomWidget, false);
            NGUITools.SetActive(roomListWidget, true);
        }

        public void onOpenFindRoomButtonClicked()
        {
            // Find panel has its own close handler, which is separate from the
            // create/join/quick-join one.
            NGUITools.SetActive(findRoomWidget, true);
            NGUITools.SetActive(roomListWidget, false);
        }

        public void onSetRoomTypeButtonClicked()
        {
            this.findRoomOptionRoomType.text = this.findRoomOptionUiPopupList.value;
        }

        private void onRoomGroupUnsubscribeError(string errorMessage, short errorCode)
        {
            // Subscribe and unsubscribe outcomes are only logged; no UI changes on either result.
            this.logMgr.logInfo("onRoomGroupUnsubscribeError errorMessage:" + errorMessage + ", errorCode:" + errorCode);
        }

        private void onRoomGroupUnsubscribe(string groupId)
        {
            this.logMgr.logInfo("onRoomGroupUnsubscribe groupId:" + groupId);
        }

        private void onRoomGroupSubscribeError(string errorMessage, short errorCode)
        {
            this.logMgr.logInfo("onRoomGroupSubscribeError errorMessage:" + errorMessage + ", errorCode:" + errorCode);
        }

        private void onRoomGroupSubscribe(string groupId, List<Sfs2X.Entities.Room> newRooms)
        {
            this.logMgr.logInfo("OnRoomGroupSubscribe groupId:" + groupId + ", newRooms:");
            // Logs each room of the subscribed group on its own line after the header line.
            for (int i = 0; i < newRooms.Count; i++)
            {
                this.logMgr.logInfo(newRooms[i].ToString());
            }
        }

        //-------------------------------------------
        public void onLogoutButtonClicked()
        {
            // Result arrives asynchronously in onLogoutRs, which then changes scene.
            this.accountHdl.logout();
        }

        private void onConnectionLost(string description)
        {
            Debug.Log("onConnectionLost description=" + description);
            // LoadScene in its default single mode unloads the current scene, ending this lobby
            // screen.
            UnityEngine.SceneManagement.SceneManager.LoadScene("accountTester");
        }

        public void onUnSubScribeRoomGroupButton()
        {
            // Group id is the raw label text, with no trimming or check for an empty value.
            this.roomHdl.unsubscribeRoomGroup(roomGroupLabel.text);
        }

        public void onSubScribeRoomGroupButton()
        {
            this.roomHdl.subscribeRoomGroup(roomGroupLabel.text);
        }

        public void onLogoutRs(bool result, string description)
        {
            Debug.Log("onLogoutRs result=" + result + ", description=" + description);
            UnityEngine.SceneManagement.SceneManager.LoadScene("accountTester");
        }

        //-------------------------------------------
        public void onSetCurrencyTypeInCreateRoomButtonClicked()
        {
            this.createRoomCurrencyLabel.text = this.createRoomChipPopupList.value;
        }

        public void onSetSpeedGameInCreateRoomButtonClicked()
        {
            this.createRoomFastPlayLabel.text = this.createRoomSpeedPopupList.value;
        }

        public void onSetRoomGroupInCreateRoomButtonClicked()
        {
            this.createRoomRoomGroupLabel.text = this.createRoomRoomGroupPopupList.value;
        }

        public void onFindRoomRequestButtonClicked()
        {
            // TryParse fails on text such as "abc" or "40000" (above 32767); each failure logs and
            // returns before any request is sent, so a request only goes out if all four numbers
            // parse.
            short maxUser = 0;
            if (!short.TryParse(this.numberOfPlayerLabel.text, out maxUser))
            {
                this.logMgr.logError("onFindRoomRequestButtonClicked failed to parse No. of player");
                return;
            }

            // Case-sensitive: "Public" gives false, the same as "private".
            bool isPublic = this.findRoomOptionRoomType.text == "public";
            int stake = 0;
            if (!int.TryParse(this.stakeLabel.text, out stake))
            {
                this.logMgr.logError("onFindRoomRequestButtonClicked failed to parse stake");
                return;
            }
            int minBuyIn = 0;
            if (!int.TryParse(this.minBuyInLabel.text, out minBuyIn))
            {
                this.logMgr.logError("onFindRoomRequestButtonClicked failed to parse minBuyIn");
                return;
            }
            int maxBuyIn = 0;
            if (!int.TryParse(this.maxBuyInLabel.text, out maxBuyIn))
            {
                this.logMgr.logError("onFindRoomRequestButtonClicked failed to parse maxBuyIn");
                return;
            }
            string currencyType = this.chipUnitlabel.text;
            // fastPlay is true only for exactly "fast"; any other speed label text means normal
            // speed.
            bool fastPlay = this.speedLabel.text == "fast";
            string roomGroup = this.frRoomGroupLabel.text;

            // Argument order is maxUser, isPublic, stake, minBuyIn, maxBuyIn, then currency, speed
            // and group.
            this.roomHdl.findRoom(maxUser, isPublic, stake, minBuyIn, maxBuyIn, currencyType, fastPlay, roomGroup);
        }

        public void onCreateRoomButtonClicked()
        {
            string roomName = this.createRoomNameLabel.text;
            short maxUser = 0;
            try
            {
                // Convert.ToInt16 throws FormatException for text like "six" and OverflowException
                // beyond the short range; the catch logs the exception and aborts the whole
                // request.
                maxUser = System.Convert.ToInt16(this.createRoomMaxUserLabel.text);
            }
            catch (System.Exception e)
            {
                this.logMgr.logError(e.ToString());
                return;
            }

            string password = this.createRoomPasswordLabel.text;
            // Starting value 200 is never sent: a successful parse replaces it, and a failed parse
            // returns.
            int stake = 200;
            try
            {
                stake = System.Convert.ToInt32(this.createRoomStakeLabel.text);
            }
            catch (System.Exception e)
            {
                this.logMgr.logError(e.ToString());
                return;
            }

            // Same as stake: both buy-in defaults of 20 are overwritten or abandoned, so only
            // parsed values reach createRoom.
            int minBuyIn = 20;
            try
            {
                minBuyIn = System.Convert.ToInt32(this.createRoomMinBuyInLabel.text);
            }
            catch (System.Exception e)
            {
                this.logMgr.logError(e.ToString());
                return;
            }

            int maxBuyIn = 20;
            try
            {
                maxBuyIn = System.Convert.ToInt32(this.createRoomMaxBuyInLabel.text);
            }
            catch (System.Exception e)
            {
                this.logMgr.logError(e.ToString());
                return;
            }

            string currencyType = this.createRoomCurrencyLabel.text;
            // Same exact-text rules as find: "fast" only; currency and group go through as label
            // text.
            bool fastPlay = this.createRoomFastPlayLabel.text == "fast";
            string roomGroup = this.createRoomRoomGroupLabel.text;

            // Passes null as the final createRoom argument; a creation error comes back through
            // onCreateRoomErrorRs.
            this.roomHdl.createRoom(roomName, maxUser, password, stake, minBuyIn, maxBuyIn, currencyType, fastPlay, roomGroup, null);
        }

        public void onCreateRoomErrorRs(string description, short errorCode)
        {
            // Only the description is logged; errorCode is received but not written out.
            this.logMgr.logInfo("onCreateRoomErrorRs description:" + description);
        }

        //-------------------------------------------
        public void onOpenJoinRoomWidgetButtonClicked()
        {
            NGUITools.SetActive(joinRoomWidget, true);
            NGUITools.SetActive(roomListWidget, false);
        }

        public void onJoinRoomButtonClicked()
        {
            // Sends the room name and password labels as typed; success is reported through
            // onJoinRoom.
            this.roomHdl.joinRoom(this.joinRoomRoomNameLabel.text, this.joinRoomPasswordLabel.text);
        }

        public void onQuickJoinRoomButtonClicked()
        {
            short maxUser = 0;
            try
            {
                // Each numeric field uses the same pattern as create: the first unparsable value
                // logs and stops the request.
                maxUser = System.Convert.ToInt16(this.qjrMaxUserLabel.text);
            }
            catch (System.Exception e)
            {
                this.logMgr.logError(e.ToString());
                return;
            }

            bool isPublic = this.qjrIsPublicLabel.text == "public";

            int minBuyIn = 0;
            try
            {
                minBuyIn = System.Convert.ToInt32(this.qjrMinBuyInLabel.text);
            }
            catch (System.Exception e)
            {
                this.logMgr.logError(e.ToString());
                return;
            }

            int maxBuyIn = 0;
            try
            {
                maxBuyIn = System.Convert.ToInt32(this.qjrMaxBuyInLabel.text);
            }
            catch (System.Exception e)
            {
                this.logMgr.logError(e.ToString());
                return;
            }

            int stake = 0;
            try
            {
                stake = System.Convert.ToInt32(this.qjrStakeLabel.text);
            }
            catch (System.Exception e)
            {
                this.logMgr.logError(e.ToString());
                return;
            }

            string currencyType = this.qjrCurrencyLabel.text;
            bool fastPlay = this.qjrFastPlayLabel.text == "fast";
            string roomGroup = this.qjrRoomGroupLabel.text;

            // Order is maxUser, isPublic, stake, minBuyIn, maxBuyIn, matching findRoom, though
            // quick join parsed stake last.
            this.roomHdl.quickJoinRoom(maxUser, isPublic, stake, minBuyIn, maxBuyIn, currencyType, fastPlay, roomGroup);
        }

        public void onLeaveRoomButtonClicked()
        {
            this.roomHdl.leaveRoom();
        }

        void OnApplicationQuit()
        {
            // Disconnects the common system handler when the application quits.
            this.commonHdl.disconnect();
        }

        // handlers
        private void onJoinRoom(Room room)
        {
            // Room is stored in GameManager before the scene change, so it is there for the loaded
            // "gamePlay" scene to read.
            GameManager.getSingleton().setActiveRoom(room);

            User me = null;

            // Scans the room's users for the one flagged IsItMe and stops at the first match; if
            // none is flagged, me stays null and Player is built from null.
            foreach (User user in room.UserList)
            {
                if (user.IsItMe)
                {
                    me = user;
                    break;
                }
            }

            GameManager.getSingleton().setPlayer(new Player(me));
            // Scene change happens after both the room and player are stored in GameManager.
            UnityEngine.SceneManagement.SceneManager.LoadScene("gamePlay");
        }

        private void onRoomRemove(Room room)
        {
            // Removal is only logged; nothing on this screen changes when a room is removed.
            this.logMgr.logInfo("onRoomRemove room:" + room);
        }
    }
}
