/*
 * Builds and maintains the scrollable list of rooms shown in the lobby for one subscribed room
 * group. Room data comes in through onRoomGroupSubscribe, onAddRoom, onRoomRemove and
 * onUserCountChange. updateRoomList filters allRoomList by the search text, sorts it by the chosen
 * column and direction, destroys the old rows and instantiates one row per room from roomPrefab,
 * each 200 units below the last. Update watches the scroll position and, after a large enough
 * move, shifts a window of active rows; it also re-enables the grid after a removal. Selecting a
 * room either joins it at once or opens a password dialog whose answer is sent with the remembered
 * room name.
 */
using com.dalneVex.valvaNix.client.gameSettings;
using com.dalneVex.valvaNix.client.tutorial;
using com.dalneVex.valvaNix.client.utility;
using com.dalneVex.valvaNix.client.utility.logger;
using com.dalneVex.valvaNix.gameCore.mainGame;
using Sfs2X.Entities.Variables;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.dalneVex.valvaNix.client.gameUiController.mainMenuUi
{
    public class LobbyUiController : MonoBehaviour
    {
        public GameObject roomPrefab;
        public UILabel searchLabel;
        public GameObject scrollView;
        public UIGrid grid;
        public GameObject createRoomWidget;
        public GameObject mainMenuPanel;
        public MainMenuSceneUiController mainMenuSceneUiController;
        public GameObject lobbyTutorial;
        public GameObject LobbyBg;
        public GameObject vipClubEffect;
        public UILabel accountBalanceLabel;

        public GameObject passwordDialogWidget;
        public UILabel joinRoomPasswordLabel;
        
        /// <summary>
        /// Scroll distance the view has to move from the last window update before the window is
        /// recomputed; with rows 200 apart, 2000 is ten rows.
        /// </summary>
        private float difUpdatePos = 2000.0f;
        /// <summary>
        /// Row objects in display order; their indices are the row indices used by
        /// getEnableRoomIndex and setEnableRoomInShowGrid.
        /// </summary>
        private List<GameObject> roomList = new List<GameObject>();
        /// <summary>
        /// Scroll position at the last window update; it starts at 0 and getEnableRoomIndex derives
        /// its window from it.
        /// </summary>
        private float scrollViewlastUpdatePos;
        /// <summary>
        /// Only one column is active at a time, and each column keeps its own direction flag, where
        /// true means ascending.
        /// </summary>
        private SORT_TYPE currentSortType;
        /// <summary>
        /// A click on a column that is not active resets that column's flag to true, so the flags
        /// only matter while their column stays active.
        /// </summary>
        private bool sortByName = true;
        private bool sortByPlayer = true;
        private bool sortByStake = true;
        private bool sortByBuyIn = true;
        /// <summary>
        /// Every room received for the subscribed group, unfiltered and unsorted; the displayed
        /// rows are always derived from it.
        /// </summary>
        private List<Sfs2X.Entities.Room> allRoomList = new List<Sfs2X.Entities.Room>();

        private LogManager logMgr;

        /// <summary>
        /// Set by sendSubScribeRoomGroup and used by cleanUpLobby to unsubscribe from the same
        /// group.
        /// </summary>
        private string currentRoomGroup = string.Empty;
        /// <summary>
        /// Holds a room name only between onClickSelectRoom opening the password dialog and that
        /// dialog being confirmed or cancelled; empty otherwise.
        /// </summary>
        private string selectedJoinRoom = string.Empty;
        /// <summary>
        /// Set by onRoomRemove so the next Update sets grid.enabled back to true.
        /// </summary>
        private bool isNeedReposition = false;

        private void Start()
        {
            
        }

        private void Update()
        {
            // The window moves only after a shift larger than difUpdatePos in either direction,
            // not on every frame.
            float newPos = scrollView.transform.localPosition.y;  
            if (newPos - scrollViewlastUpdatePos > difUpdatePos || scrollViewlastUpdatePos - newPos > difUpdatePos)
            {
                setEnableRoomInShowGrid(newPos);
            }

            // A removal is handled one frame later here rather than inside onRoomRemove.
            if (isNeedReposition) 
            {
                grid.enabled = true;
                isNeedReposition = false;
            }
        }

        /// <summary>
        /// Runs every time the lobby is shown. It resets the sort to name, shows the lobby tutorial
        /// once, and sets the background and balance label by room group.
        /// </summary>
        private void OnEnable()
        {
            logMgr = LogManager.getSingleton();

            // Only the active column and the name flag are reset here; the other direction flags
            // keep their values until onRoomGroupSubscribe.
            currentSortType = SORT_TYPE.NAME;
            sortByName = true;

            // TUTORIAL
            if (!TutorialManager.getSingleton().isPassTutorialStep(TutorialManager.TUTORIALSTEP.LOBBY))
            {
                // The step is marked passed right after it is shown, so the tutorial appears on
                // the first lobby visit only.
                NGUITools.SetActive(lobbyTutorial, true);
                TutorialManager.getSingleton().setPassTutorialStep(TutorialManager.TUTORIALSTEP.LOBBY);
            }

            // SET UP BG COLOR
            Color bgColor = new Color();
            // The "club" group gets a red background with the VIP effect; any other group gets
            // dark green without it.
            if (GameManager.getSingleton().getSubscribeRoomGroup().Equals("club"))
            {
                bgColor = new Color(255 / 255f, 0 / 255f, 0 / 255f);
                
                NGUITools.SetActive(vipClubEffect, true);
            }            
            else
            {
                bgColor = new Color(0 / 255f, 0.5f, 0 / 255f);
                
                NGUITools.SetActive(vipClubEffect, false);
            }
            LobbyBg.GetComponent<UISprite>().color = bgColor;


           
            // Club rooms show the credit balance through centiCreditToCreditString; other groups
            // show the chip balance.
            if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
            {
                accountBalanceLabel.text = ConverterUtility.centiCreditToCreditString(UserProfileManager.getSingleton().getLocalUserData().getCredit());
            }
            else
            {
                accountBalanceLabel.text = ConverterUtility.getFullChipString(UserProfileManager.getSingleton().getLocalUserData().getChip());
            }
        }

        /// <summary>
        /// Rebuilds every row from allRoomList: filter, sort, destroy the old rows, then place new
        /// ones at y = 0, -200, -400 and so on, skipping the room named lobby.
        /// </summary>
        public void updateRoomList()
        {
            if (allRoomList != null)
            {
                List<Sfs2X.Entities.Room> newList = new List<Sfs2X.Entities.Room>();
                // An empty label or the placeholder "SEARCH TABLE" in any letter case means no
                // filter. Otherwise a room is kept when its name contains the search text,
                // ignoring case, so the search "ace" keeps a room named "Aces High".
                if (searchLabel.text != string.Empty && searchLabel.text.ToUpper() != "SEARCH TABLE")
                {
                    foreach (Sfs2X.Entities.Room room in allRoomList)
                    {
                        if (room.Name.ToUpper().Contains(searchLabel.text.ToUpper()))
                        {
                            newList.Add(room);
                        }
                    }
                }
                else
                {
                    // Without a filter, newList is allRoomList itself, but every sort branch below
                    // assigns a new list, so allRoomList is never reordered.
                    newList = allRoomList;
                }

                switch (currentSortType)
                {
                    case SORT_TYPE.NAME:
                        if (sortByName)
                        {
                            // OrderBy and OrderByDescending are stable, so rooms with equal keys
                            // keep their relative order from the list before sorting.
                            newList = newList.OrderBy(o => o.Name).ToList();
                        }
                        else
                        {
                            newList = newList.OrderByDescending(o => o.Name).ToList();
                        }
                        break;

                    case SORT_TYPE.PLAYER:
                        if (sortByPlayer)
                        {
                            newList = newList.OrderBy(o => o.UserCount).ToList();
                        }
                        else
                        {
                            newList = newList.OrderByDescending(o => o.UserCount).ToList();
                        }
                        break;

                    case SORT_TYPE.STAKE:
                        if (sortByStake)
                        {
                            newList = newList.OrderBy(o => intVariableOrZero(o, "stake")).ToList();
                        }
                        else
                        {
                            newList = newList.OrderByDescending(o => intVariableOrZero(o, "stake")).ToList();
                        }
                        break;

                    case SORT_TYPE.BUYIN:
                        if (sortByBuyIn)
                        {
                            newList = newList.OrderBy(o => intVariableOrZero(o, "minBuyIn")).ToList();
                        }
                        else
                        {
                            newList = newList.OrderByDescending(o => intVariableOrZero(o, "minBuyIn")).ToList();
                        }
                        break;
                }

                // Destroy removes the objects at the end of the frame, so the old rows stay under
                // the grid until then, even though roomList is emptied now.
                foreach (GameObject room in roomList) 
                {
                    Destroy(room);
                }
                roomList.Clear();

                // With the name column active and a search in effect, rows are ordered by where
                // the search text first occurs in the name, and the name order only breaks ties.
                // For the search "AB", "ABC" (match at 0) comes before "XAB" (match at 1) when
                // ascending, and after it when descending.
                if ((currentSortType == SORT_TYPE.NAME) && searchLabel.text != string.Empty && searchLabel.text.ToUpper() != "SEARCH TABLE")
                {
                    Dictionary<int, int> matchPosDict = new Dictionary<int, int>();

                    int i = 0;
                    foreach (Sfs2X.Entities.Room room in newList)
                    {
                        int matchPos = room.Name.ToUpper().IndexOf(searchLabel.text.ToUpper());
                        // IndexOf returns -1 when there is no match; such a room gets no entry and
                        // therefore no row.
                        if (matchPos > -1) 
                        {
                            matchPosDict.Add(i, matchPos);
                        }
                        i++;
                    }

                    if (sortByName)
                    {
                        matchPosDict = matchPosDict.OrderBy(o => o.Value).ToDictionary(p => p.Key, p => p.Value);
                    }
                    else 
                    {
                        matchPosDict = matchPosDict.OrderByDescending(o => o.Value).ToDictionary(p => p.Key, p => p.Value); 
                    }

                    i = 0;
                    foreach (int key in matchPosDict.Keys)
                    {
                        Sfs2X.Entities.Room room = newList[key];
                        if (room.Name != "lobby")
                        {
                            GameObject roomObj = createRoom(room);

                            roomList.Add(roomObj);

                            // y steps down only for rooms that are actually placed, so skipping
                            // the lobby room leaves no gap.
                            Vector3 newPos = new Vector3(0, i);
                            roomObj.transform.localPosition = newPos;

                            i -= 200;
                        }
                    }
                }
                else 
                {
                    int i = 0;
                    foreach (Sfs2X.Entities.Room room in newList)
                    {
                        if (room.Name != "lobby") 
                        {
                            GameObject roomObj = createRoom(room);
                            
                            roomList.Add(roomObj);

                            Vector3 newPos = new Vector3(0, i);
                            roomObj.transform.localPosition = newPos;
                            
                            i -= 200;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Destroys the rows, unsubscribes from the current group through the scene controller and
        /// hides the lobby. roomList keeps the destroyed entries until the next updateRoomList
        /// clears it, and the loops that scan rows test each entry for null.
        /// </summary>
        public void cleanUpLobby()
        {
            foreach (GameObject room in roomList)
            {
                Destroy(room);
            }

            mainMenuSceneUiController.sendUnSubscribeRoomGroup(currentRoomGroup);

            NGUITools.SetActive(gameObject, false);
        }
        
        public void onCloseButton()
        {
            // Closing does nothing while the password dialog is open.
            if (!NGUITools.GetActive(passwordDialogWidget)) 
            {
                SoundManager.getSingleton().playSoundEffect("lightButtonSfx");
                VibrationManager.getSingleton().vibrate(0.5f);

                cleanUpLobby();

                NGUITools.SetActive(mainMenuPanel, true);
            }            
        }

        /// <summary>
        /// Instantiates one row under the grid and fills its child labels and lock icon from the
        /// room. Children are matched by object name, and a label with any other name keeps its
        /// prefab text.
        /// </summary>
        private GameObject createRoom(Sfs2X.Entities.Room room)
        {
            GameObject roomObj = GameObject.Instantiate(roomPrefab, grid.transform);

            foreach (UILabel label in roomObj.GetComponentsInChildren<UILabel>())
            {
                if (label.name == "roomNameLabel") 
                {
                    label.text = room.Name;
                }
                else if(label.name == "playerLabel")
                {
                    label.text = room.UserCount.ToString() + "/" + room.MaxUsers.ToString();
                }
                else if (label.name == "stakesLabel") 
                {
                    // IN WEB IT IS ALREADY NEED TO DIVIDE BY 2 BEFOR SEND TO BE EASIER TO USE IN CASINO ROOM WHICH HAVE SMALL BLIND EQUALL TO BIG BLIND
                    if (room.GetVariable("stake") != null)
                    {                        
                        // The label shows stake / 2 then stake: a stake of 100 gives the pair 50
                        // and 100, formatted as credits for club rooms and as chips otherwise. The
                        // float keeps the half of an odd value, so 101 gives 50.5. If the variable
                        // is missing, the label keeps its prefab text.
                        float stake = room.GetVariable("stake").GetIntValue();
                        if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
                        {
                            label.text = ConverterUtility.centiCreditToCreditString(stake / 2) + "/" + ConverterUtility.centiCreditToCreditString(stake);
                        }
                        else
                        {
                            label.text = ConverterUtility.getFullChipString(stake / 2) + "/" + ConverterUtility.getFullChipString(stake);
                        }
                    }
                }
                else if (label.name == "minMaxLabel")
                {
                    // Both buy-in variables have to exist; if either is missing, the label keeps
                    // its prefab text.
                    if (room.GetVariable("minBuyIn") != null && room.GetVariable("maxBuyIn") != null)
                    {
                        float minBuyIn = room.GetVariable("minBuyIn").GetIntValue();
                        float maxBuyIn = room.GetVariable("maxBuyIn").GetIntValue();
                        if (GameManager.getSingleton().getSubscribeRoomGroup() == "club")
                        {
                            label.text = ConverterUtility.centiCreditToCreditString(minBuyIn) + "/" + ConverterUtility.centiCreditToCreditString(maxBuyIn);
                        }
                        else
                        {
                            label.text = ConverterUtility.getFullChipString(minBuyIn) + "/" + ConverterUtility.getFullChipString(maxBuyIn);
                        }
                    }
                }
            }

            // Only the first sprite named lockIcon is switched, on for password rooms and off for
            // the others.
            if (room.IsPasswordProtected)
            {
                foreach (UISprite sprite in roomObj.GetComponentsInChildren<UISprite>())
                {
                    if (sprite.name == "lockIcon")
                    {
                        NGUITools.SetActive(sprite.gameObject, true);
                        break;
                    }
                }
            }
            else 
            {
                foreach (UISprite sprite in roomObj.GetComponentsInChildren<UISprite>())
                {
                    if (sprite.name == "lockIcon")
                    {
                        NGUITools.SetActive(sprite.gameObject, false);
                        break;
                    }
                }
            }

            // need to set it for dynamic resize
            NGUITools.SetActive(roomObj, true);
            return roomObj;
        }

        /// <summary>
        /// A room without the variable (such as the unlisted lobby room) sorts as 0, as createRoom
        /// leaves its label empty.
        /// </summary>
        private static int intVariableOrZero(Sfs2X.Entities.Room room, string name)
        {
            return room.ContainsVariable(name) ? room.GetVariable(name).GetIntValue() : 0;
        }

        /// <summary>
        /// Deactivates the rows of the old window, moves the window to newPos, then activates the
        /// rows of the new window. Rows outside both windows keep whatever state they had, and
        /// createRoom leaves every new row active.
        /// </summary>
        private void setEnableRoomInShowGrid(float newPos)
        {
            foreach (int i in getEnableRoomIndex())
            {
                NGUITools.SetActive(roomList[i], false);
            }

            // The order matters: getEnableRoomIndex reads this field, so the first loop has to run
            // before it changes and the second loop after.
            scrollViewlastUpdatePos = newPos;

            foreach (int i in getEnableRoomIndex())
            {
                NGUITools.SetActive(roomList[i], true);
            }
        }

        /// <summary>
        /// Integer division truncates toward zero, so a position of -650 gives a start of -3, and
        /// only rows 0 to 6 are returned.
        /// </summary>
        private List<int> getEnableRoomIndex()
        {
            List<int> result = new List<int>();

            // Window start is the row at the position, rows being 200 apart: a position of 650
            // gives row 3, covering rows 3 to 12; negative indices are skipped.
            int i = Mathf.RoundToInt(scrollViewlastUpdatePos) / 200;
            for (int j = i; j < i + 10; j++)
            {
                if (j >= 0 && j < roomList.Count)
                {
                    result.Add(j);
                }
            }

            return result;
        }

        /// <summary>
        /// A click on the active column flips its direction, and a click on another column makes
        /// that column active and ascending; each click rebuilds all rows. The other three sort
        /// handlers follow the same rule.
        /// </summary>
        public void onSortByNameButtonClicked()
        {
            if (currentSortType != SORT_TYPE.NAME)
            {
                currentSortType = SORT_TYPE.NAME;
                sortByName = true;
            }
            else
            {
                sortByName = !sortByName;
            }

            updateRoomList();
        }

        public void onSortByPlayerButtonClicked()
        {
            if (currentSortType != SORT_TYPE.PLAYER)
            {
                currentSortType = SORT_TYPE.PLAYER;
                sortByPlayer = true;
            }
            else
            {
                sortByPlayer = !sortByPlayer;
            }

            updateRoomList();
        }

        public void onSortByStakeButtonClicked()
        {
            if (currentSortType != SORT_TYPE.STAKE)
            {
                currentSortType = SORT_TYPE.STAKE;
                sortByStake = true;
            }
            else
            {
                sortByStake = !sortByStake;
            }

            updateRoomList();
        }

        public void onSortByBuyInButtonClicked()
        {
            if (currentSortType != SORT_TYPE.BUYIN)
            {
                currentSortType = SORT_TYPE.BUYIN;
                sortByBuyIn = true;
            }
            else 
            {
                sortByBuyIn = !sortByBuyIn;
            }

            updateRoomList();
        }

        /// <summary>
        /// The room is appended and all rows are rebuilt, so the new room lands in its sorted and
        /// filtered place.
        /// </summary>
        public void onAddRoom(Sfs2X.Entities.Room room)
        {
            allRoomList.Add(room);

            updateRoomList();
        }
        /// <summary>
        /// Every change to the search text rebuilds all rows from allRoomList.
        /// </summary>
        public void onSearchTextChange()
        {
            updateRoomList();
        }
        public void onCreateButtonClicked()
        {
            SoundManager.getSingleton().playSoundEffect("createRoomSfx");
            VibrationManager.getSingleton().vibrate(0.5f);

            NGUITools.SetActive(createRoomWidget, true);
        }

        /// <summary>
        /// Hands the group to the create-room widget and remembers it for cleanUpLobby's
        /// unsubscribe before asking the scene controller to subscribe.
        /// </summary>
        public void sendSubScribeRoomGroup(string roomGroup)
        {
            createRoomWidget.GetComponent<CreateRoomUiController>().setSubScribeRoom(roomGroup);
            currentRoomGroup = roomGroup;
            mainMenuSceneUiController.sendSubscribeRoomGroup(roomGroup);
        }

        /// <summary>
        /// Stores the given list object itself, so later onAddRoom and onRoomRemove calls also
        /// change the caller's list.
        /// </summary>
        public void onRoomGroupSubscribe(List<Sfs2X.Entities.Room> newRooms)
        {
            allRoomList = newRooms;
            // Resets the sort to name ascending. The other flags are set to false, but switching
            // to one of those columns sets its flag back to true.
            sortByName = true;
            sortByPlayer = false;
            sortByStake = false;
            sortByBuyIn = false;
            currentSortType = SORT_TYPE.NAME;

            updateRoomList();
        }


        /// <summary>
        /// Updates the player label of the matching row in place, without rebuilding or re-sorting
        /// the rows, so a player sort is not reapplied here.
        /// </summary>
        public void onUserCountChange(Sfs2X.Entities.Room room, int uCount, int sCount)
        {
            foreach (GameObject roomObj in roomList)
            {
                if (roomObj != null)
                {
                    UILabel playerLabel = null;
                    UILabel roomNameLabel = null;
                    foreach (UILabel label in roomObj.GetComponentsInChildren<UILabel>())
                    {
                        if (label.name == "roomNameLabel")
                        {
                            roomNameLabel = label;
                        }
                        else if (label.name == "playerLabel")
                        {
                            playerLabel = label;
                        }
                    }

                    // Rows are matched by name label text, and the first match ends the loop.
                    if (roomNameLabel.text == room.Name)
                    {
                        playerLabel.text = room.UserCount.ToString() + "/" + room.MaxUsers.ToString();

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Removes the room from allRoomList and destroys its row, which is found by its name
        /// label. The rows after it shift down one index in roomList, but keep their positions
        /// until the grid is re-enabled in the next Update.
        /// </summary>
        public void onRoomRemove(Sfs2X.Entities.Room room)
        {
            allRoomList.Remove(room);

            // FIND GAMEOBJ
            GameObject removeObj = null;
            foreach (GameObject roomObj in roomList)
            {
                if (roomObj != null)
                {
                    UILabel roomNameLabel = null;
                    foreach (UILabel label in roomObj.GetComponentsInChildren<UILabel>())
                    {
                        if (label.name == "roomNameLabel")
                        {
                            roomNameLabel = label;
                        }
                    }

                    if (roomNameLabel.text == room.Name)
                    {
                        removeObj = roomObj;
                        break;
                    }
                }
            }

            // No row is found when the room was filtered out or is the unlisted lobby room; the
            // grid is still flagged for reposition.
            if (removeObj != null)
            {
                roomList.Remove(removeObj);
                Destroy(removeObj);
            }

            isNeedReposition = true;
        }

        public void onCrateRoomCancelButtonClicked() 
        {
            updateRoomList();
        }
        
        /// <summary>
        /// An unknown name does nothing beyond the sound and vibration. A password room keeps its
        /// name in selectedJoinRoom and opens the dialog with placeholder text; any other room is
        /// joined at once with an empty password.
        /// </summary>
        public void onClickSelectRoom(string roomName)
        {
            SoundManager.getSingleton().playSoundEffect("createRoomSfx");
            VibrationManager.getSingleton().vibrate(0.5f);

            foreach (Sfs2X.Entities.Room room in allRoomList)
            {
                if (room.Name == roomName)
                {
                    selectedJoinRoom = roomName;
                    if (room.IsPasswordProtected)
                    {
                        joinRoomPasswordLabel.text = "password";
                        NGUITools.SetActive(passwordDialogWidget, true);
                    }
                    else
                    {
                        selectedJoinRoom = string.Empty;
                        mainMenuSceneUiController.sendJoinRoom(roomName, string.Empty);
                    }

                    break;
                }
            }
        }
        /// <summary>
        /// Joins the room saved by onClickSelectRoom with the entered password, then clears the
        /// saved name and closes the dialog.
        /// </summary>
        public void onSetPasswordJoinRoomClicked(string password)
        {
            SoundManager.getSingleton().playSoundEffect("createRoomSfx");
            VibrationManager.getSingleton().vibrate(0.5f);

            mainMenuSceneUiController.sendJoinRoom(selectedJoinRoom, password);

            selectedJoinRoom = string.Empty;
            NGUITools.SetActive(passwordDialogWidget, false);
        }
        public void onCancelSetPasswordJoinRoom()
        {
            SoundManager.getSingleton().playSoundEffect("lightButtonSfx");
            VibrationManager.getSingleton().vibrate(0.5f);

            selectedJoinRoom = string.Empty;
            NGUITools.SetActive(passwordDialogWidget, false);
        }

        /// <summary>
        /// Columns the room list can be sorted by.
        /// </summary>
        private enum SORT_TYPE
        {
            NAME, PLAYER, STAKE, BUYIN
        }
    }
}
