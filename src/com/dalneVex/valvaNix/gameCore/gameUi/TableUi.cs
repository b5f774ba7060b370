/*
 * Drives the poker table view of a Unity NGUI scene: at startup it builds one seat widget per room
 * seat (a five- or nine-seat layout chosen by the room's MaxUsers) and keeps them in step with
 * SmartFox room and user variables. Card dealing runs as a queue. dealCardToPlayer and the
 * dealCardIn… methods fill dealPosList or dealCardToTableList, and each DealerUi animation that
 * ends calls back into onEndDealerDealAnim or onEndDealerDealCardOnTable, which start the next
 * entry until the list is empty. changePosList maps each server seat id to an on-screen position;
 * arrangeSeatPositionUi rewrites it so the local player sits at the bottom position, and dealing,
 * turn highlighting and action routing all read it. Update polls GameManager's game state and
 * counts down the bet-to-pot timer; when the timer ends, the pots are filled and the next street
 * of board cards is dealt. dealCardResultStep records how many board streets are on screen (0
 * none, 1 flop, 2 turn, 3 river).
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

using com.dalneVex.valvaNix.client;
using com.dalneVex.valvaNix.common;
using com.dalneVex.valvaNix.client.testScript;
using com.dalneVex.valvaNix.common.networkObject;


using com.dalneVex.valvaNix.gameCore.player;
using com.dalneVex.valvaNix.gameCore.mainGame;


using com.dalneVex.valvaNix.client.utility;

using com.dalneVex.valvaNix.client.gameSettings;



namespace com.dalneVex.valvaNix.gameCore.gameUi
{
	/// <summary>
	/// Start must run before any other public method, because it creates the seat widgets and fills
	/// the position lists that every other method indexes into.
	/// </summary>
	public class TableUi : MonoBehaviour 
	{						
		//preload widget
		public GameObject seatWidgetPrefabs;
		public DealerUi dealer;

		public PlayerUi playerUi;

		public UISprite tempCard1; 
		public UISprite tempCard2; 
		public UISprite tempCard3; 

		public UISprite card1;
		public UISprite card2;
		public UISprite card3;
		public UISprite card4;
		public UISprite card5;

		public UISprite resultCard1;
		public UISprite resultCard2;

		public MainGameInterface mainGameInterface;


		/// <summary>
		/// Widget at index i is created with seat id i+1, so onSetSpectatorToPlayer can index it
		/// with seatId-1; the list order never changes, only the widget positions.
		/// </summary>
		List<GameObject> seatWidgetList = new List<GameObject>();		

		/// <summary>
		/// Server seat ids; 0 means no seat is highlighted yet.
		/// </summary>
		int activeSeat;
		int lastActiveSeat;

		/// <summary>
		/// Queue of screen position ids for the hole-card deal; onEndDealerDealAnim removes the
		/// head each time one card animation ends.
		/// </summary>
		List<int> dealPosList = new List<int>();

		/// <summary>
		/// Queue of DealerUi.DEALER_ANIM_TYPE values stored as ints, consumed one per animation by
		/// onEndDealerDealCardOnTable.
		/// </summary>
		List<int> dealCardToTableList = new List<int>();

		/// <summary>
		/// Last state seen by Update; comparing it with GameManager's state makes each transition's
		/// work run once.
		/// </summary>
		GameManager.GAMESTATE currentState;

		/// <summary>
		/// Counts TEMP_CARD arrivals since restartGame and picks which of tempCard1..3 to show;
		/// counts above 3 show nothing more.
		/// </summary>
		int tempCardCount = 0;

		public GameObject mainPot;
		public GameObject sidePot1;
		public GameObject sidePot2;

		public GameObject tipChipDealer;

		public GameObject foldCardWidget;


		public GameObject mainPotRakeLabel;
		public GameObject sidePotRake1Label;
		public GameObject sidePotRake2Label;

		/// <summary>
		/// Local x,y of each seat widget under this transform, one array per screen position 1..5.
		/// </summary>
		static int[] fiveSeatPos1 = new int[]{520,250};
		static int[] fiveSeatPos2 = new int[]{740,-270};
		static int[] fiveSeatPos3 = new int[]{0,-340};
		static int[] fiveSeatPos4 = new int[]{-740,-270};
		static int[] fiveSeatPos5 = new int[]{-520,250};

		static int[] nineSeatPos1 = new int[]{395,213};
		static int[] nineSeatPos2 = new int[]{721,81};
		static int[] nineSeatPos3 = new int[]{721,-247};
		static int[] nineSeatPos4 = new int[]{429,-345};
		static int[] nineSeatPos5 = new int[]{0,-409};
		static int[] nineSeatPos6 = new int[]{-429,-345};
		static int[] nineSeatPos7 = new int[]{-721,-247};
		static int[] nineSeatPos8 = new int[]{-721,81};
		static int[] nineSeatPos9 = new int[]{-395,213};

		/// <summary>
		/// posList is ordered by screen position; defaultPosList is the same set rotated so index 0
		/// is the bottom position (3 of 5, 5 of 9); changePosList maps seat ids 1..9 to screen
		/// positions, with index 0 never written.
		/// </summary>
		List<int[]> posList = new List<int[]>();
		List<int[]> defaultPosList = new List<int[]>();
		int[] changePosList = new int[10];

		/// <summary>
		/// Offsets handed to SeatUi.setActionPos; betPosList is indexed by screen position minus
		/// one.
		/// </summary>
		int[] fiveSeatBetPos1 = new int[]{-21,-128};
		int[] fiveSeatBetPos2 = new int[]{-238,33};
		int[] fiveSeatBetPos3 = new int[]{181,68};
		int[] fiveSeatBetPos4 = new int[]{210,31};
		int[] fiveSeatBetPos5 = new int[]{108,-134};

		int[] nineSeatBetPos1 = new int[]{0,-118};
		int[] nineSeatBetPos2 = new int[]{-118,-78};
		int[] nineSeatBetPos3 = new int[]{-181,66};
		int[] nineSeatBetPos4 = new int[]{-161,72};
		int[] nineSeatBetPos5 = new int[]{-4,220};
		int[] nineSeatBetPos6 = new int[]{200,74};
		int[] nineSeatBetPos7 = new int[]{181,173};
		int[] nineSeatBetPos8 = new int[]{181,-60};
		int[] nineSeatBetPos9 = new int[]{59,-122};
		List<int[]> betPosList = new List<int[]>();

		/// <summary>
		/// Set by dealCardShowResult so that the end of the table queue calls
		/// mainGameInterface.onEndDealCardShowResult instead of starting a turn.
		/// </summary>
		bool isShowingResult = false;

		int dealCardResultStep = 0;

		/// <summary>
		/// Seconds left for bet chips to reach the pot; while non-zero, setActiveSeat delays the
		/// turn highlight during PREFLOP, FLOP and TURN.
		/// </summary>
		float moveBetToPotCurrentTime = 0;

		float addOnButtonDuration = 10;

		/// <summary>
		/// Read in Start; 5 selects the five-seat layout and any other value the nine-seat one.
		/// </summary>
		int maxUser;

		/// <summary>
		/// Seat currently holding the dealer button; 0 means none.
		/// </summary>
		int lastDealerSeatId = 0;

		/// <summary>
		/// Set after player.startTurn(); while true, changeActiveSeat does not highlight the local
		/// player's turn. Cleared through setWaitingStartTurn.
		/// </summary>
		bool isWaitingStartTurnRs = false;
		/// <summary>
		/// Set by startGame so the PREFLOP transition in Update does not hand out hole cards a
		/// second time.
		/// </summary>
		bool isDrawACardToPlayer = false;
		/// <summary>
		/// True while the hole-card queue runs; arrangeSeatPositionUi defers itself until it is
		/// false, because the queue holds screen positions from the old mapping.
		/// </summary>
		bool isDealingCardToPlayer = false;
		bool isNeedArrangeSeat = false;
		/// <summary>
		/// True once seats were rotated; the local player's actions and dealer button then go to
		/// playerUi instead of their own seat widget.
		/// </summary>
		bool isArrangeSeat = false;

		/// <summary>
		/// While true, checkShowCard skips its comparison, because the shown board count is
		/// mid-change.
		/// </summary>
		bool isDealingCardOnTable = false;

		public bool isNeedCheckShowCardOnHand = false;

		/// <summary>
		/// Winning board cards are raised to depth 30 so they draw above the rest; 7 restores them.
		/// </summary>
		int showCardDepth = 30;
		int defaultCardDepth = 7;

		/// <summary>
		/// Slot 0 holds the last server pot, slot 1 the one before, and so on (see setPot);
		/// onEndMoveBetToPot reads them back from slot 2 down.
		/// </summary>
		int[] tempPotAmount = new int[3];

		Vector3 activePotPos = new Vector3(0,60);

		/// <summary>
		/// Index 0 main pot, 1 side pot 1, 2 side pot 2; filled in Start.
		/// </summary>
		List<GameObject> potList = new List<GameObject>();

		void Start () 
		{		
			// The active room must already exist when the scene starts.
			maxUser = GameManager.getSingleton ().getActiveRoom ().MaxUsers;

			if (maxUser == 5) 
			{
				posList.Add (fiveSeatPos1);
				posList.Add (fiveSeatPos2);
				posList.Add (fiveSeatPos3);
				posList.Add (fiveSeatPos4);
				posList.Add (fiveSeatPos5);

				// Starting at the bottom position and wrapping round means defaultPosList[0] is
				// where the local player lands after arrangement.
				defaultPosList.Add (fiveSeatPos3);
				defaultPosList.Add (fiveSeatPos4);
				defaultPosList.Add (fiveSeatPos5);
				defaultPosList.Add (fiveSeatPos1);
				defaultPosList.Add (fiveSeatPos2);

				betPosList.Add (fiveSeatBetPos1);
				betPosList.Add (fiveSeatBetPos2);
				betPosList.Add (fiveSeatBetPos3);
				betPosList.Add (fiveSeatBetPos4);
				betPosList.Add (fiveSeatBetPos5);

			} 
			else 
			{
				posList.Add (nineSeatPos1);
				posList.Add (nineSeatPos2);
				posList.Add (nineSeatPos3);
				posList.Add (nineSeatPos4);
				posList.Add (nineSeatPos5);
				posList.Add (nineSeatPos6);
				posList.Add (nineSeatPos7);
				posList.Add (nineSeatPos8);
				posList.Add (nineSeatPos9);

				defaultPosList.Add (nineSeatPos5);
				defaultPosList.Add (nineSeatPos6);
				defaultPosList.Add (nineSeatPos7);
				defaultPosList.Add (nineSeatPos8);
				defaultPosList.Add (nineSeatPos9);
				defaultPosList.Add (nineSeatPos1);
				defaultPosList.Add (nineSeatPos2);
				defaultPosList.Add (nineSeatPos3);
				defaultPosList.Add (nineSeatPos4);

				betPosList.Add (nineSeatBetPos1);
				betPosList.Add (nineSeatBetPos2);
				betPosList.Add (nineSeatBetPos3);
				betPosList.Add (nineSeatBetPos4);
				betPosList.Add (nineSeatBetPos5);
				betPosList.Add (nineSeatBetPos6);
				betPosList.Add (nineSeatBetPos7);
				betPosList.Add (nineSeatBetPos8);
				betPosList.Add (nineSeatBetPos9);
			}


			seatWidgetList.Clear();


			// Before any arrangement, seat id i+1 sits at screen position i+1, matching the
			// identity mapping set below.
			for(int i=0; i<maxUser; i++)
			{
				GameObject seatWidget = Instantiate(seatWidgetPrefabs,this.gameObject.transform);

				Vector3 seatPos = new Vector3(posList[i][0],posList[i][1],0);
				seatWidget.transform.localPosition = seatPos;

				SeatUi seatUi = seatWidget.GetComponentInChildren<SeatUi> ();
				seatUi.setPositionId (i+1);

				seatWidgetList.Add (seatWidget);

				Vector3 actionPos = new Vector3(betPosList[i][0],betPosList[i][1],0);
				seatUi.setActionPos(actionPos);
			}

			lastActiveSeat = 0;

			// Identity mapping for all nine ids, even in a five-seat room.
			for(int i=1; i<=9; i++)
			{
				changePosList[i] = i;
			}

			for(int i=0; i<3; i++)
			{
				tempPotAmount[i] = 0;
			}

			potList.Add (mainPot);
			potList.Add (sidePot1);
			potList.Add (sidePot2);

			// Leaves the board, pots and seats empty for the first hand.
			restartGame ();
		}

		#region knowCardFunc
		/// <summary>
		/// Counts active board card sprites, so it reports what the player sees rather than what
		/// the server sent.
		/// </summary>
		int getKnowCardCount()
		{
			int knowCardCount = 0;

			if (NGUITools.GetActive (card1.gameObject)) 
			{
				knowCardCount++;	
			}
			if (NGUITools.GetActive (card2.gameObject)) 
			{
				knowCardCount++;	
			}
			if (NGUITools.GetActive (card3.gameObject)) 
			{
				knowCardCount++;	
			}
			if (NGUITools.GetActive (card4.gameObject)) 
			{
				knowCardCount++;	
			}
			if (NGUITools.GetActive (card5.gameObject)) 
			{
				knowCardCount++;	
			}

			return knowCardCount;
		}

		/// <summary>
		/// Compares the board on screen with the size of the room's "cards" array and starts the
		/// animation that closes the gap, returning true when one was started. Example: 3 shown and
		/// 5 on the server runs dealCardInTurnTurnToRiverTurn (temp card, positions 4 and 5). Gaps
		/// not listed, such as 5 shown and 3 on the server, only log.
		/// </summary>
		bool checkShowCard()
		{
			// onEndDealerDealCardOnTable calls this again when its queue empties, so cards that
			// arrived mid-animation are still caught up.
			if(isDealingCardOnTable)
			{
				return false;
			}

			bool isAnimating = false;

			if (GameManager.getSingleton ().getActiveRoom ().GetVariable ("cards") != null) 
			{
				ISFSArray cards = GameManager.getSingleton ().getActiveRoom ().GetVariable ("cards").GetSFSArrayValue ();

				int knowCardCount = cards.Size ();

				if (getKnowCardCount () != knowCardCount) 
				{					
					Debug.Log ("getKnowCardCount():" + getKnowCardCount () + " ,knowCardCount:" + knowCardCount);

					// An empty server board means a new hand, so the board is wiped rather than
					// animated.
					if (knowCardCount == 0) 
					{
						clearCardOnTable ();
					} 
					else if (getKnowCardCount () == 0) 
					{
						if (knowCardCount == 3) 
						{
							dealCardInFlopTurn ();

							isAnimating = true;
						} 
						else if (knowCardCount == 4) 
						{
							dealCardInFlopTurnToTurnTurn ();

							isAnimating = true;

						} 
						else if (knowCardCount == 5) 
						{
							dealCardInFlopTurnToRiverTurn ();

							isAnimating = true;
						}
					} 
					else if (getKnowCardCount () == 3) 
					{
						if (knowCardCount == 4) 
						{
							dealCardInTurnTurn ();

							isAnimating = true;

						} 
						else if (knowCardCount == 5) 
						{
							dealCardInTurnTurnToRiverTurn ();

							isAnimating = true;
						}
					} 
					else if (getKnowCardCount () == 4) 
					{
						if (knowCardCount == 5) 
						{
							dealCardInRiverTurn ();

							isAnimating = true;

						}
					}
				}
			}

			return isAnimating;
		}

		/// <summary>
		/// After focus returns (the flag is set in OnApplicationFocus), shows two hole cards for
		/// every seated player once no hole-card deal is running. The local player's seat goes to
		/// playerUi and the others to their seat widgets; onGetCardOnHand is called twice, once per
		/// card.
		/// </summary>
		public void checkShowCardOnHands()
		{

			if (isNeedCheckShowCardOnHand) 
			{
				if (!isDealingCardToPlayer) 
				{
					bool playerCard1;
					bool playerCard2;

					playerCard1 = NGUITools.GetActive (playerUi.showCard1);
					playerCard2 = NGUITools.GetActive (playerUi.showCard2);

					int orgCardCount = GameManager.getSingleton ().getPlayer ().getHoldCards ().Length;

					foreach (User user in GameManager.getSingleton ().getActiveRoom ().PlayerList) 
					{	
						int seatId= user.GetVariable ("seatId").GetIntValue ();

						if(seatId != GameManager.getSingleton ().getPlayer ().getSeatId())
						{
							// getSeatBuyId returns null when no widget has that id, so the user's
							// "seatId" must be a valid seat.
							SeatUi seatUi = getSeatBuyId (seatId).GetComponent<SeatUi> ();

							seatUi.onGetCardOnHand ();
							seatUi.onGetCardOnHand ();
						}
						else
						{
							playerUi.onGetCardOnHand ();	
							playerUi.onGetCardOnHand ();	
						}
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// When the app regains focus while still connected, marks hole cards for a recheck,
		/// restores the turn highlight if it is the local player's turn, and catches up the board.
		/// If the connection is gone, the view resets to spectator and the loss is reported with an
		/// empty message.
		/// </summary>
		void OnApplicationFocus(bool hasFocus)
		{
			if (hasFocus) 
			{
				if (NetworkManager.getSingleton ().getConnectionState () != ConnectionState.DISCONNECTED && NetworkManager.getSingleton().isSmartFoxConnect()) 
				{
					isNeedCheckShowCardOnHand = true;

					if ((GameManager.getSingleton ().getActiveRoom ().GetVariable ("activeSeat") != null) && (GameManager.getSingleton ().getActiveRoom ().GetVariable ("activeSeat").GetIntValue () == GameManager.getSingleton ().getPlayer ().getSeatId ()) &&  getSeatBuyId (activeSeat) != null) 
					{		
						getSeatBuyId (activeSeat).GetComponent <SeatUi> ().setActiveSeatAfterCloseScreen (true);
					}

					checkShowCard ();

				} 
				else 
				{
					setSpectorViewUi ();
					playerUi.onStandup ();
					changeActiveSeat ();
					mainGameInterface.onConnectionLost (string.Empty);
				}
			}
		}

		void Update () 
		{					
			//cho tween pot
			if (moveBetToPotCurrentTime > 0) 
			{
				// The countdown is started by moveAllBetToPot.
				moveBetToPotCurrentTime -= Time.deltaTime;

				if (moveBetToPotCurrentTime <= 0) 
				{
					// Clamped to exactly 0 because setActiveSeat tests for == 0.
					moveBetToPotCurrentTime = 0;
					onEndMoveBetToPot ();
				}
			}

			if (currentState != GameManager.getSingleton().getCurrentGameState ()) 
			{
				currentState = GameManager.getSingleton().getCurrentGameState ();

				switch (currentState) 
				{
				case GameManager.GAMESTATE.NONE:

					// Resetting only while SmartFox is connected leaves the table as it is after a
					// disconnect.
					if (NetworkManager.getSingleton ().isSmartFoxConnect ()) 
					{
						restartGame ();	
					}
					break;

				case GameManager.GAMESTATE.STARTED:

					break;

				case GameManager.GAMESTATE.PREFLOP:

					// Without an animated deal from startGame, a seated player gets two hole cards
					// directly. The flag is then cleared so the next hand starts fresh.
					if (!isDrawACardToPlayer) 
					{		
						if(!GameManager.getSingleton().getPlayer().isSpectator())
						{
							playerUi.onStartGame ();	
							playerUi.onGetCardOnHand ();
							playerUi.onGetCardOnHand ();
						}
					}
					isDrawACardToPlayer = false;

					changeActiveSeat ();

					break;

				case GameManager.GAMESTATE.FLOP:
					break; 

				case GameManager.GAMESTATE.TURN:
					break; 

				case GameManager.GAMESTATE.RIVER:
					break; 

				default:

					break; 
				}
			}
		}

		#region onGameUpdate
		/// <summary>
		/// Fills a seat for every player in the room and, if the room already has board cards,
		/// shows them at once without animation.
		/// </summary>
		public void onRoomJoin(Room room)
		{
			foreach(User user in room.PlayerList)
			{
				onSetSpectatorToPlayer (user);
			}

			if (room.GetVariable ("cards") != null) 
			{		
				// Undealt streets stay null; with 3 server cards, indices 3 and 4 stay null, so
				// onKnowCardOnTable shows only the flop and sets the step to 1.
				Card[] cards = new Card[5];		

				ISFSArray tableCards = room.GetVariable ("cards").GetSFSArrayValue ();				

				for(int i=0;i<tableCards.Size();i++)
				{
					cards[i] = (Card) tableCards.GetClass (i);
				}

				onKnowCardOnTable (cards,true);				
			}
		}

		/// <summary>
		/// Rotates every widget so the local player's seat reaches the bottom position, and the
		/// others follow in seat order, wrapping round. Example, nine seats, local seat 7: seats
		/// 7,8,9,1,2,…,6 get positions 5,6,7,8,9,1,…,4. Move delay is 0.5 divided by the distance
		/// (0.5/2 = 0.25 here), and the direction flag is true only when the seat id is below the
		/// bottom position.
		/// </summary>
		public void arrangeSeatPositionUi()
		{
			if (GameManager.getSingleton ().getPlayer ().isSpectator ()) 
			{
				return;
			}

			// A deal in progress holds positions from the old mapping, so the rotation waits until
			// onEndDealerDealAnim runs it.
			if(!isDealingCardToPlayer)
			{

				// Seat ids with no widget (6..9 in a five-seat room) stay 0 after the refill
				// below.
				for(int i=1; i<=9; i++)
				{
					changePosList[i] = 0;
				}

				int seatId = GameManager.getSingleton ().getPlayer ().getSeatId ();

				List<GameObject> plus = new List<GameObject> ();
				List<GameObject> minus = new List<GameObject> ();

				int index = 0;
				int newPosId = 0;

				if(defaultPosList.Count == 5)
				{
					newPosId = 3;
				}
				else
				{
					newPosId = 5;
				}

				bool isMoveDirect = false;

				bool isMoveSeat = true;

				float movedelay = 0.5f;

				if(seatId > newPosId)
				{
					isMoveDirect = false;
					movedelay = movedelay / (seatId - newPosId);
				}
				else if(seatId < newPosId)
				{				
					isMoveDirect = true;
					movedelay = movedelay / (newPosId - seatId);
				}
				else
				{
					// Already at the bottom position: widgets are placed directly at
					// defaultPosList instead of being animated.
					isMoveSeat = false;
					
					playerUi.onSit ();
				}

				bool isPlayerFound = false;

				foreach(GameObject go in seatWidgetList)
				{						
					SeatUi seatUi = go.GetComponentInChildren<SeatUi> ();

					// Once the local seat is found, the flag stays true, so that widget and all
					// later ones go to minus; earlier ones go to plus and are appended after them,
					// giving the wrap-round order.
					if(seatUi.getSeatId () == seatId)
					{
						isPlayerFound = true;
						seatUi.setPlayerSeat (isMoveSeat);
					}
					else
					{
						if(!seatUi.isHavePlayerOnSeat ())
						{
							seatUi.setEmptySeat ();
						}
					}

					if(isPlayerFound)
					{
						minus.Add (go);
					}
					else
					{
						plus.Add (go);
					}				
				}

				foreach(GameObject go in plus)
				{
					minus.Add (go);
				}
					
				foreach(GameObject go in minus)
				{
					int id = go.GetComponent<SeatUi> ().getSeatId ();

					if (isMoveSeat) 
					{			
						go.GetComponent<SeatUi> ().moveSeat (newPosId, isMoveDirect, movedelay);	
					} 
					else 
					{
						Vector3 seatPos = new Vector3(defaultPosList[index][0],defaultPosList[index][1],0);
						go.transform.localPosition = seatPos;				
					}

					// Updates the mapping that getRealPos, dealing and onPlayerGetCard read.
					changePosList [id] = newPosId;

					// The action label follows the seat's new screen position, not its seat id.
					Vector3 actionPos = new Vector3(betPosList[newPosId-1][0],betPosList[newPosId-1][1],0);
					go.GetComponent<SeatUi>().setActionPos(actionPos);

					index++;
					newPosId++;

					// Wraps from the last position back to 1.
					if(newPosId > defaultPosList.Count)
					{
						newPosId = 1;
					}
				}					
				isArrangeSeat = true;

			}
			else
			{
				isNeedArrangeSeat = true;
			}
		}

		/// <summary>
		/// Undoes arrangeSeatPositionUi. Each widget returns to the posList spot of its own seat
		/// id, the mapping becomes identity again, and the local player's bet display is cleared.
		/// isArrangeSeat is reset so actions go to seat widgets.
		/// </summary>
		public void setSpectorViewUi()
		{
			foreach(GameObject go in seatWidgetList)
			{
				if (go != null) 
				{
					SeatUi seatUi = go.GetComponentInChildren<SeatUi> ();

					if(!seatUi.isHavePlayerOnSeat ())
					{
						seatUi.setSitAble ();
					}

					int id = seatUi.getSeatId ();
					Vector3 seatPos = new Vector3 (posList[id-1][0], posList[id-1][1], 0);
					go.transform.localPosition = seatPos;

					seatPos = new Vector3 (betPosList[id-1][0], betPosList[id-1][1], 0);
					seatUi.setActionPos (seatPos);
				}
			}

			for(int i=1; i<=9; i++)
			{
				changePosList[i] = i;
			}


			playerUi.setAction ("none", 0);
			playerUi.resetActionPos ();


			isArrangeSeat = false;
		}

		public void onSetPlayerToSpectator(User user)
		{
			if (user.IsItMe) 
			{
				setSpectorViewUi ();

				playerUi.onStartGame ();	
				playerUi.setStandUnActiveTurn ();

				// In the two tournament groups, a player who stands up loses the profile picture
				// and, if others are still seated, is shown the add-on button for
				// addOnButtonDuration seconds.
				if (GameManager.getSingleton ().getActiveRoom ().GroupId.Equals ("tournament_club") || GameManager.getSingleton ().getActiveRoom ().GroupId.Equals ("tournament_cash")) 
				{
					playerUi.profilePic.SetActive(false);

					if (GameManager.getSingleton ().getPlayer ().isSpectator () && GameManager.getSingleton ().getActiveRoom ().PlayerList.Count > 1) 
						{
						mainGameInterface.addOnButton.SetActive (true);
						StartCoroutine (mainGameInterface.disableAddOnBtn (addOnButtonDuration));
					}
				}
			}

			foreach(GameObject go in seatWidgetList)
			{
				SeatUi seatUi = go.GetComponentInChildren<SeatUi> ();

				string name = string.Empty;

				if(user.GetVariable ("displayName") != null)
								name = user.GetVariable ("displayName").GetStringValue();


				// The seat is matched by its displayed name wrapped in [i]…[/i], against either
				// the user name or the display name; only the first match is cleared.
				if( seatUi.getName () == "[i]" + user.Name + "[/i]" || seatUi.getName () == "[i]" + name + "[/i]")
				{
					if(seatUi.getSeatId () == lastDealerSeatId)
					{
						setDealer (0);//bar dealer khoi Nguoi choi roi
					}

					if(GameManager.getSingleton ().getPlayer ().isSpectator ())
					{
						seatUi.setSitAble ();
					}
					else
					{
						seatUi.setEmptySeat ();
					}

					break;
				}
			}		
		}

		/// <summary>
		/// Shows a user who has a "seatId" variable in their seat, with name and stack; users
		/// without one are ignored.
		/// </summary>
		public void onSetSpectatorToPlayer(User user)
		{			
			if (user.GetVariable ("seatId") != null) 
			{
				int seatId = user.GetVariable ("seatId").GetIntValue ();

				// Seat ids are 1-based; index seatId-1 relies on the creation order in Start.
				GameObject seatWidget = seatWidgetList [seatId - 1];

				SeatUi seatUi = null;

				if(seatWidget.GetComponentInChildren<SeatUi> ())
				{
					seatUi =  seatWidget.GetComponentInChildren<SeatUi> ();
				}

				string name = user.Name;
				// The display name is preferred when it is set and non-empty.
				if(user.GetVariable ("displayName") != null && user.GetVariable ("displayName").GetStringValue () != string.Empty)
				{
					name = user.GetVariable ("displayName").GetStringValue();
				}

				if(GameManager.getSingleton().getActiveRoom().GroupId.Equals("tournament_club") || GameManager.getSingleton().getActiveRoom().GroupId.Equals("tournament_cash"))
				{
					if(user.IsItMe)
					{
						playerUi.profilePic.SetActive(true);
						mainGameInterface.addOnButton.SetActive(false);
					}
				}

				// The user must carry a "stack" variable.
				seatUi.setCompetitorSeat (name, user.GetVariable ("stack").GetIntValue());

				string status = string.Empty;

				if (user.GetVariable ("status") != null) 
				{
					status = user.GetVariable ("status").GetStringValue ();
				}
					
				// Users still in the hand (playing, folded or all-in) get face-down dummy cards.
				if(status == "playing" || status == "folded" || status == "allIn")
				{
					if (seatUi != null) 
					{
						seatUi.showDummyCard ();
					}
				}
			}
		}

		/// <summary>
		/// Builds the hole-card deal order and starts it. Players seated after the dealer come
		/// first in ascending order, then those at or before the dealer; each seat is converted to
		/// its screen position, and the list is repeated for the second card. Example: seats
		/// {1,3,6}, dealer 3 gives the seat order 6,1,3,6,1,3.
		/// </summary>
		public void dealCardToPlayer()
		{
			isDealingCardToPlayer = true;

			dealCardResultStep = 0;

			if (maxUser == 5) 
			{
				dealer.setIsHas5Pos (true);
			} 
			else 
			{
				dealer.setIsHas5Pos (false);
			}

			dealPosList = new List<int>();



			List<int> playerSeatList = new List<int> ();
			foreach(User user in GameManager.getSingleton().getActiveRoom().UserList)
			{
				if(user.IsPlayer)
				{
					playerSeatList.Add (user.GetVariable ("seatId").GetIntValue ());
				}
			}

			// Sorting is what makes the isAfterDealer flag correct, since it stays true after the
			// first seat above the dealer.
			playerSeatList.Sort ();
		
			int dealerSeat = GameManager.getSingleton().getActiveRoom().GetVariable("dealer").GetIntValue();

			bool isAfterDealer = false;
			List<int> preSeat = new List<int> ();
			foreach(int i in playerSeatList)
			{			
				if (i > dealerSeat) 
				{
					isAfterDealer = true;		
				}

				if (isAfterDealer) 
				{
					dealPosList.Add(changePosList[i]);
				} 
				else 
				{
					preSeat.Add (i);
				}					
			}

			foreach(int i in preSeat)
			{
				dealPosList.Add (changePosList [i]);
			}

			int tempCount = dealPosList.Count;
			for(int i=0; i<tempCount; i++)
			{
				dealPosList.Add(dealPosList[i]);
			}

			// Starts the first animation; each later one is triggered by the DealerUi callback.
			onEndDealerDealAnim ();
		}

		/// <summary>
		/// Handles a card landing at a screen position. The bottom position goes to playerUi unless
		/// the local player is spectating; otherwise the seat id is found by searching
		/// changePosList for that position. Non-positive positions are ignored.
		/// </summary>
		public void onPlayerGetCard(int endPosSeat)
		{
			if(endPosSeat > 0)
			{
				bool isPlayerPos = (endPosSeat == 3 && maxUser == 5) || (endPosSeat == 5 && maxUser == 9);

				if(isPlayerPos && !GameManager.getSingleton().getPlayer().isSpectator())
				{
					playerUi.onGetCardOnHand ();
				}
				else
				{
					int i=0;
					// The index of the matching entry is the seat id; index 0 is always 0, so a
					// positive position never matches it.
					foreach(int j in changePosList)
					{
						if(j == endPosSeat)
						{
							getSeatBuyId (i).GetComponent<SeatUi> ().onGetCardOnHand ();
							break;
						}
						i++;
					}
				}
			}
		}

		/// <summary>
		/// Consumes the hole-card queue. When it is empty and the hand is still in STARTED with the
		/// local player active, the turn is requested. The dealing flag is then cleared and any
		/// deferred seat arrangement runs.
		/// </summary>
		public void onEndDealerDealAnim()
		{
			if (dealPosList.Count > 0) 
			{
				dealer.dealCardToPos (dealPosList [0]);
				dealPosList.RemoveAt (0);	
			} 
			else 
			{
				if ((currentState == GameManager.GAMESTATE.STARTED) && (GameManager.getSingleton ().getActiveRoom ().GetVariable ("activeSeat").GetIntValue () == GameManager.getSingleton ().getPlayer ().getSeatId ())) 
				{
					GameManager.getSingleton ().getPlayer ().startTurn ();
					isWaitingStartTurnRs = true;
				}

				isDealingCardToPlayer = false;

				if(isNeedArrangeSeat)
				{
					arrangeSeatPositionUi();
					isNeedArrangeSeat = false;
				}
			}
		}

		/// <summary>
		/// Flop: one temp card, then board positions 1–3; the step goes from 0 to 1.
		/// </summary>
		public void dealCardInFlopTurn()
		{
			Debug.Log ("dealCardInFlopTurn");

			dealCardResultStep++;

			dealCardToTableList = new List<int>();

			dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TEMP_CARD);
			dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TABLE_CARD_POS_1);
			dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TABLE_CARD_POS_2);
			dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TABLE_CARD_POS_3);

			onEndDealerDealCardOnTable ();
		}

		/// <summary>
		/// Turn: one temp card and board position 4; the step is incremented.
		/// </summary>
		public void dealCardInTurnTurn()
		{
			Debug.Log ("dealCardInTurnTurn");

			dealCardResultStep++;

			dealCardToTableList = new List<int>();

			dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TEMP_CARD);
			dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TABLE_CARD_POS_4);

			onEndDealerDealCardOnTable ();
		}

		/// <summary>
		/// River: one temp card and board position 5; the step is incremented.
		/// </summary>
		public void dealCardInRiverTurn()
		{
			Debug.Log ("dealCardInRiverTurn");

			dealCardResultStep++;

			dealCardToTableList = new List<int>();

			dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TEMP_CARD);
			dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TABLE_CARD_POS_5);

			onEndDealerDealCardOnTable ();
		}

		//for reconnecting
		void dealCardInFlopTurnToTurnTurn()
		{
			// Shows flop and turn in one run with a single temp card, and sets the step straight
			// to 2.
			Debug.Log ("dealCardInFlopTurnToTurnTurn");
			dealCardResultStep = 2;

			dealCardToTableList = new List<int>();

			dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TEMP_CARD);
			dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TABLE_CARD_POS_1);
			dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TABLE_CARD_POS_2);
			dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TABLE_CARD_POS_3);
			dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TABLE_CARD_POS_4);
			onEndDealerDealCardOnTable ();
		}

		void dealCardInFlopTurnToRiverTurn()
		{
			Debug.Log ("dealCardInFlopTurnToRiverTurn");

			// Shows all five board cards in one run with a single temp card.
			dealCardResultStep = 3;

			dealCardToTableList = new List<int>();

			dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TEMP_CARD);
			dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TABLE_CARD_POS_1);
			dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TABLE_CARD_POS_2);
			dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TABLE_CARD_POS_3);
			dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TABLE_CARD_POS_4);
			dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TABLE_CARD_POS_5);
			onEndDealerDealCardOnTable ();
		}

		void dealCardInTurnTurnToRiverTurn()
		{
			Debug.Log ("dealCardInTurnTurnToRiverTurn");
			// Shows turn and river together from a shown flop.
			dealCardResultStep = 3;

			dealCardToTableList = new List<int>();

			dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TEMP_CARD);
			dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TABLE_CARD_POS_4);
			dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TABLE_CARD_POS_5);
			onEndDealerDealCardOnTable ();
		}

		/// <summary>
		/// Deals whatever streets the step says are missing, each with its own temp card. At step 3
		/// the queue is empty, so onEndDealerDealCardOnTable finishes at once and reports the
		/// result end, unless checkShowCard starts a catch-up.
		/// </summary>
		public void dealCardShowResult()
		{	
			dealCardToTableList = new List<int>();
			isShowingResult = true;

			if (dealCardResultStep == 0) 
			{
				dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TEMP_CARD);
				dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TABLE_CARD_POS_1);
				dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TABLE_CARD_POS_2);
				dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TABLE_CARD_POS_3);
				dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TEMP_CARD);
				dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TABLE_CARD_POS_4);
				dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TEMP_CARD);
				dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TABLE_CARD_POS_5);
			} 
			else if (dealCardResultStep == 1) 
			{
				dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TEMP_CARD);
				dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TABLE_CARD_POS_4);
				dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TEMP_CARD);
				dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TABLE_CARD_POS_5);
			} 
			else if (dealCardResultStep == 2) 
			{
				dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TEMP_CARD);
				dealCardToTableList.Add ((int)DealerUi.DEALER_ANIM_TYPE.TABLE_CARD_POS_5);
			}

			onEndDealerDealCardOnTable ();
		}

		/// <summary>
		/// True once the river is on screen.
		/// </summary>
		public bool isAlreadyDealAllCard()
		{
			return dealCardResultStep == 3;
		}

		/// <summary>
		/// Consumes the table queue. When it is empty, checkShowCard catches up the board first.
		/// Only if no new animation starts does it either end the result display or request the
		/// local player's turn and highlight the active seat.
		/// </summary>
		public void onEndDealerDealCardOnTable()
		{
			if (dealCardToTableList.Count > 0) 
			{	
				isDealingCardOnTable = true;

				dealer.dealCardToPos (dealCardToTableList [0]);
				dealCardToTableList.RemoveAt (0);	

			} 
			else 
			{
				isDealingCardOnTable = false;

				if(!checkShowCard())
				{
					if (isShowingResult)
					{					
						isShowingResult = false;				

						mainGameInterface.onEndDealCardShowResult();
					}
					else if(GameManager.getSingleton ().getActiveRoom ().GetVariable ("activeSeat") != null)
					{
						if (GameManager.getSingleton ().getActiveRoom ().GetVariable ("activeSeat").GetIntValue () == GameManager.getSingleton ().getPlayer ().getSeatId ()) 
						{
							GameManager.getSingleton ().getPlayer ().startTurn ();
							isWaitingStartTurnRs = true;
						}

						changeActiveSeat ();
					}	
				}
			}
		}

		/// <summary>
		/// Callback for each card that reaches the table; TEMP_CARD shows the next of three temp
		/// sprites.
		/// </summary>
		public void onGetCardOnTable (DealerUi.DEALER_ANIM_TYPE cardPos)
		{
			switch(cardPos)
			{
			case DealerUi.DEALER_ANIM_TYPE.TEMP_CARD:

				tempCardCount++;

				if (tempCardCount == 1) 
				{
					NGUITools.SetActive (tempCard1.gameObject,true);
				} 
				else if (tempCardCount == 2) 
				{
					NGUITools.SetActive (tempCard2.gameObject,true);
				} 
				else if (tempCardCount == 3) 
				{
					NGUITools.SetActive (tempCard3.gameObject,true);
				}
				break;

			case DealerUi.DEALER_ANIM_TYPE.TABLE_CARD_POS_1:

				NGUITools.SetActive (card1.gameObject,true);
				break;

			case DealerUi.DEALER_ANIM_TYPE.TABLE_CARD_POS_2:

				NGUITools.SetActive (card2.gameObject,true);
				break;

			case DealerUi.DEALER_ANIM_TYPE.TABLE_CARD_POS_3:

				NGUITools.SetActive (card3.gameObject,true);
				break;

			case DealerUi.DEALER_ANIM_TYPE.TABLE_CARD_POS_4:

				NGUITools.SetActive (card4.gameObject,true);
				break;

			case DealerUi.DEALER_ANIM_TYPE.TABLE_CARD_POS_5:

				NGUITools.SetActive (card5.gameObject,true);
				break;
			}
		}

		/// <summary>
		/// Linear search by seat id; returns null when nothing matches, and most callers
		/// dereference the result directly.
		/// </summary>
		public GameObject getSeatBuyId(int seatId)
		{
			foreach(GameObject go in seatWidgetList)
			{
				if(go.GetComponent <SeatUi>().getSeatId() == seatId)
				{
					return go;
				}
			}

			return null;
		}

		/// <summary>
		/// Stores the active seat; highlighting happens only from PREFLOP onward, which relies on
		/// the state enum's order. The previous seat is unhighlighted on playerUi when it maps to
		/// the bottom position, otherwise on its widget. During PREFLOP, FLOP and TURN with chips
		/// still moving, the highlight waits and onEndDealerDealCardOnTable applies it after the
		/// next street is dealt.
		/// </summary>
		public void setActiveSeat(int activeSeat)
		{
			this.activeSeat = activeSeat;

			GameManager.GAMESTATE gameState = GameManager.getSingleton ().getCurrentGameState ();

			if (gameState >= GameManager.GAMESTATE.PREFLOP) 
			{
				int playerPos = 3;

				if (GameManager.getSingleton ().getActiveRoom ().MaxUsers == 9) 
				{
					playerPos = 5;
				}

				if (lastActiveSeat != 0) 
				{
					if (getRealPos (lastActiveSeat) == playerPos && (!GameManager.getSingleton().getPlayer().isSpectator()))
					{
						playerUi.setUnActiveTurn ();
					} 
					else if(getSeatBuyId (lastActiveSeat).GetComponent<SeatUi> ().isHavePlayerOnSeat ())
					{
						getSeatBuyId (lastActiveSeat).GetComponent<SeatUi> ().setUnActiveTurn ();
					}
				}

				if (gameState == GameManager.GAMESTATE.PREFLOP || gameState == GameManager.GAMESTATE.FLOP || gameState == GameManager.GAMESTATE.TURN) 
				{
					if (moveBetToPotCurrentTime == 0) 
					{
						changeActiveSeat ();
					}
				}
				else
				{
					changeActiveSeat ();
				}
			}
		}

		public void clearLastGame()
		{								
			clearCardOnTable ();

			clearAllActiveSeat ();

			clearAllDealer ();
		}

		void hideAllPot()
		{			
			NGUITools.SetActive(mainPot,false);
			NGUITools.SetActive(sidePot1,false);
			NGUITools.SetActive(sidePot2,false);
		}

		public void clearAllDealer ()
		{
			foreach(GameObject go in seatWidgetList)
			{
				go.GetComponent<SeatUi>().setDealer (false);
			}
		}

		public void clearAllActiveSeat()
		{
			foreach(GameObject go in seatWidgetList)
			{
				go.GetComponent <SeatUi>().setUnActiveTurn();
			}
		}

		/// <summary>
		/// Highlights activeSeat and remembers it for the next unhighlight. The local player's turn
		/// needs the bottom position, no spectator status and no pending start-turn response; it
		/// also catches up the board and plays the alert sound and vibration.
		/// </summary>
		public void changeActiveSeat()
		{
			int playerPos = 3;

			if (GameManager.getSingleton ().getActiveRoom ().MaxUsers == 9) 
			{
				playerPos = 5;
			}

			if (activeSeat != 0) 
			{
				if (getRealPos (activeSeat) == playerPos && (!GameManager.getSingleton().getPlayer().isSpectator())) 
				{
					if (!isWaitingStartTurnRs) 
					{
						checkShowCard ();
						SoundManager.getSingleton ().playSoundEffect ("turnAlertSfx");
						VibrationManager.getSingleton().vibrate (1.5f, 0.7f);
						playerUi.setActiveTurn ();
					}
				} 
				else 
				{
					getSeatBuyId (activeSeat).GetComponent <SeatUi> ().setActiveTurn ();
				}
			}

			lastActiveSeat = activeSeat;
		}

		/// <summary>
		/// Returns 0 for seat ids that have no mapping after arrangement.
		/// </summary>
		int getRealPos(int seatId)
		{
			return changePosList [seatId];
		}

		/// <summary>
		/// Shows a seat's action. In tournament groups, a positive amount labelled "none" is shown
		/// as "call", and a zero or negative amount is always shown as "none". Only after
		/// arrangement does the local player's action go to playerUi.
		/// </summary>
		public void setAction(int seatId, string action, int actionValue)
		{
			Player player = GameManager.getSingleton ().getPlayer ();

			if (player != null) 
			{
				if (GameManager.getSingleton ().getActiveRoom ().GroupId.Equals ("tournament_club") || GameManager.getSingleton ().getActiveRoom ().GroupId.Equals ("tournament_cash")) 
				{
					if(actionValue > 0)
					{
						if(action == "none")
						{
							action = "call";
						}
					}
					else
					{
						action = "none";
					}
				}

				if (!player.isSpectator ()) 
				{

					if (seatId == player.getSeatId () && isArrangeSeat) 
					{
						playerUi.setAction (action, actionValue);
					} 
					else 
					{
						getSeatBuyId (seatId).GetComponent <SeatUi> ().setAction (action, actionValue);
					}			
				} 
				else 
				{
					getSeatBuyId (seatId).GetComponent <SeatUi> ().setAction (action, actionValue);
				}

				if (action == "fold") 
				{
					playAnimateFoldActionCard (seatId);
				}
			}
		}

		/// <summary>
		/// Sets board sprite names from suit and rank strings. When isShowCard is true, it also
		/// activates the sprites and sets the step to the number of streets shown. cards needs at
		/// least five entries, and entries 1 and 2 must be set whenever entry 0 is.
		/// </summary>
		public void onKnowCardOnTable(Card[] cards, bool isShowCard)
		{
			if (cards [0] != null) 
			{			
				card1.spriteName = Card.getSuitString(cards[0].getSuit()) + Card.getRankString(cards[0].getRank ()) ;
				card2.spriteName = Card.getSuitString(cards[1].getSuit()) + Card.getRankString(cards[1].getRank ()) ;
				card3.spriteName = Card.getSuitString(cards[2].getSuit()) + Card.getRankString(cards[2].getRank ()) ;

				if (isShowCard) 
				{
					NGUITools.SetActive (tempCard1.gameObject,true);
					NGUITools.SetActive (card1.gameObject,true);
					NGUITools.SetActive (card2.gameObject,true);
					NGUITools.SetActive (card3.gameObject,true);

					dealCardResultStep = 1;
				}
			}

			if (cards [3] != null) 
			{
				card4.spriteName = Card.getSuitString(cards [3].getSuit ()) + Card.getRankString (cards [3].getRank ()) ;

				if (isShowCard) 
				{
					NGUITools.SetActive (tempCard2.gameObject,true);
					NGUITools.SetActive (card4.gameObject,true);

					dealCardResultStep = 2;
				}
			} 

			if (cards [4] != null) 
			{
				card5.spriteName = Card.getSuitString(cards [4].getSuit ()) + Card.getRankString (cards [4].getRank ()) ;

				if (isShowCard) 
				{
					NGUITools.SetActive (tempCard3.gameObject,true);
					NGUITools.SetActive (card5.gameObject,true);

					dealCardResultStep = 3;
				}
			}
		}

		public void onKnowOtherUserCard(int seatId,Card[] cards)
		{
			getSeatBuyId (seatId).GetComponent <SeatUi>().onKnowCard(cards);
		}

		/// <summary>
		/// Winning board cards are found by comparing sprite names with the suit+rank string, then
		/// raised above the rest.
		/// </summary>
		public void showCardResult(List<Card> wincards)
		{
			hideCardResult ();

			foreach(Card wincard in wincards)
			{
				string winCardString = Card.getSuitString(wincard.getSuit()) + Card.getRankString(wincard.getRank ());

				if (card1.spriteName == winCardString) 
				{
					card1.depth = showCardDepth;
				}
				if (card2.spriteName == winCardString) 
				{
					card2.depth = showCardDepth;
				}
				if (card3.spriteName == winCardString) 
				{
					card3.depth = showCardDepth;
				}
				if (card4.spriteName == winCardString) 
				{
					card4.depth = showCardDepth;
				}
				if (card5.spriteName == winCardString) 
				{
					card5.depth = showCardDepth;
				}
			}
		}

		public void hideCardResult()
		{
			card1.depth = defaultCardDepth;
			card2.depth = defaultCardDepth;
			card3.depth = defaultCardDepth;
			card4.depth = defaultCardDepth;
			card5.depth = defaultCardDepth;
		}

		/// <summary>
		/// When the winner has no win cards, the seat is still told to show its cards, with an
		/// empty list. The local player's own seat is skipped.
		/// </summary>
		public void setWinner(Winner winner, List<Card> tableCards)
		{
			List<Card> winCards = new List<Card> ();
			if(winner.getWinCards () != null)
			{
				foreach(Card card in winner.getWinCards())
				{
					winCards.Add (card);
				}

				showCardResult (winCards);
			}

			if (winner.getSeatId () != GameManager.getSingleton ().getPlayer ().getSeatId ()) 
			{		
				getSeatBuyId (winner.getSeatId ()).GetComponent <SeatUi> ().showCard (winCards,winner.getReward ());
			}
		}


		public void hideResult(System.Collections.ArrayList winnerList)
		{
			hideCardResult ();

			foreach(Winner winner in winnerList)
			{
				int winnerSeatId = winner.getSeatId ();

				if (winnerSeatId != GameManager.getSingleton ().getPlayer ().getSeatId ()) 
				{	
					getSeatBuyId (winner.getSeatId ()).GetComponent <SeatUi> ().hideResultCard ();
				}	
			}		
		}

		/// <summary>
		/// Resetting sprites to "backFace" and deactivating them brings getKnowCardCount to zero.
		/// </summary>
		public void clearCardOnTable()
		{
			card1.spriteName = "backFace";
			card2.spriteName = "backFace";
			card3.spriteName = "backFace";
			card4.spriteName = "backFace";
			card5.spriteName = "backFace";

			hideCardResult ();

			NGUITools.SetActive (tempCard1.gameObject,false);
			NGUITools.SetActive (tempCard2.gameObject,false);
			NGUITools.SetActive (tempCard3.gameObject,false);

			NGUITools.SetActive (card1.gameObject,false);
			NGUITools.SetActive (card2.gameObject,false);
			NGUITools.SetActive (card3.gameObject,false);
			NGUITools.SetActive (card4.gameObject,false);
			NGUITools.SetActive (card5.gameObject,false);
		}

		/// <summary>
		/// Clears board, seats and pots for a new hand. The pot index advances only for non-null
		/// pot objects. A spectator's former seat is found by name and made sittable again.
		/// </summary>
		public void restartGame()
		{	
			clearCardOnTable ();		

			foreach (GameObject go in seatWidgetList) 
			{
				go.GetComponent <SeatUi> ().resetSeat ();
			}


			playerUi.setfoldEffect (false);

			tempCardCount = 0;

			int i = 0;
			foreach (GameObject go in potList) 
			{
				if (go != null) 
				{
					go.GetComponentInChildren<UILabel> ().text = "$0";
					NGUITools.SetActive (go, false);

					tempPotAmount [i] = 0;
					i++;
				}
			}		

			dealCardResultStep = 0;


			if (GameManager.getSingleton().getPlayer().isSpectator()) 
			{
				playerUi.setStandUnActiveTurn ();

				foreach(GameObject go in seatWidgetList)
				{

					if ("[i]" + GameManager.getSingleton ().getPlayer ().getName () + "[/i]" == go.GetComponent<SeatUi> ().getName ()) 
					{
						go.GetComponent <SeatUi> ().setUnActiveTurn();
						go.GetComponent<SeatUi> ().setSitAble ();
						break;	
					}	

				}
			}
		}

		/// <summary>
		/// The flag is set after the deal starts, so Update's PREFLOP transition skips its direct
		/// hand-out.
		/// </summary>
		public void startGame()
		{
			playerUi.onStartGame ();
			dealCardToPlayer ();
			isDrawACardToPlayer = true;
		}

		/// <summary>
		/// Sends every seat's bet chips to the pot position and starts the countdown that Update
		/// turns into onEndMoveBetToPot.
		/// </summary>
		public void moveAllBetToPot()
		{
			foreach (GameObject go in seatWidgetList) //move Bet 
			{
				if (go != null) 
				{
					SeatUi seatUi = go.GetComponentInChildren<SeatUi> ();
					seatUi.moveBetToPot (activePotPos);
				}
			}

			if (!GameManager.getSingleton ().getPlayer ().isSpectator ()) //move Player
			{
				playerUi.moveBetToPot (activePotPos);
			}

			SoundManager.getSingleton ().playSoundEffect ("chipSfx");

			moveBetToPotCurrentTime = GameConstant.MOVE_BET_TO_POT_TIME;
		}

		/// <summary>
		/// Copies up to three pot amounts in reverse. Example, pots [A,B]: slot 0 = B, slot 1 = A,
		/// and slot 2 keeps its value (restartGame zeroes it).
		/// </summary>
		public void setPot(Pot[] pots)
		{
			int j = pots.Length - 1;

			for(int i=0;i<3;i++)
			{
				if (j < 0) 
				{
					break;
				}

				this.tempPotAmount [i] = pots[j].getPotAmount ();

				j--;
			}
		}

		/// <summary>
		/// Slot i always lands on potList[2-i], because potId advances even for empty slots.
		/// Example: a single pot sits in slot 0 and shows on side pot 2. A newly shown pot plays
		/// tweens on the pots already visible. After that, bets are cleared and the next street is
		/// dealt according to the state.
		/// </summary>
		void onEndMoveBetToPot()
		{
			int potId = 0;

			for(int i=2;i>-1;i--)
			{
				int amount = tempPotAmount [i];

				if (amount > 0) 
				{
					if(!NGUITools.GetActive(potList[potId]))
					{
						NGUITools.SetActive (potList [potId],true);

						if(potId == 1)
						{
							TweenPosition tp1 = potList [0].GetComponents<TweenPosition> ()[0];

							tp1.enabled = true;
							tp1.ResetToBeginning ();
							tp1.PlayForward ();
						}
						else if(potId == 2)
						{
							TweenPosition tp1 = potList [0].GetComponents<TweenPosition> ()[1];
							tp1.enabled = true;
							tp1.ResetToBeginning ();
							tp1.PlayForward ();

							TweenPosition tp2 = potList [1].GetComponents<TweenPosition> ()[0];
							tp2.enabled = true;
							tp2.ResetToBeginning ();
							tp2.PlayForward ();				
						}
					}

					// The "club" group shows amounts through the centi-credit converter; others
					// use chip strings.
					if (GameManager.getSingleton ().getSubscribeRoomGroup () == "club") 
					{
						potList [potId].GetComponentInChildren<UILabel> ().text = ConverterUtility.centiCreditToCreditShortString (amount);
					} 
					else 
					{
						potList [potId].GetComponentInChildren<UILabel> ().text = ConverterUtility.getChipShortString (amount);
					}
				}

				potId++;
			}

			foreach (GameObject go in seatWidgetList) //clear Bet 
			{
				if (go != null) 
				{					
					SeatUi seatUi = go.GetComponentInChildren<SeatUi> ();

					if (seatUi.getSeatId () != GameManager.getSingleton ().getPlayer ().getSeatId ()) 
					{					
						seatUi.setAction ("none",0);	
						seatUi.resetActionPos ();
					}
				}
			}				

			if (!GameManager.getSingleton ().getPlayer ().isSpectator ()) //clear player Bet
			{			
				playerUi.setAction ("none",0);	
				playerUi.resetActionPos ();
			}

			if(currentState == GameManager.GAMESTATE.PREFLOP)
			{				
				dealCardInFlopTurn();
			}
			else if(currentState == GameManager.GAMESTATE.FLOP)
			{	
				dealCardInTurnTurn();
			}
			else if(currentState == GameManager.GAMESTATE.TURN)
			{	
				dealCardInRiverTurn();
			}
		}

		public void setStack(int seatId, long stack)
		{
			SeatUi seatUi = getSeatBuyId (seatId).GetComponent <SeatUi> ();

			seatUi.setStack (stack);
		}

		/// <summary>
		/// Moves the dealer button to seatId, where 0 means none. Before arrangement, or for
		/// spectators, the local player's button stays on their seat widget.
		/// </summary>
		public void setDealer(int seatId)
		{						
			if (GameManager.getSingleton ().getPlayer ().isSpectator ()) 
			{
				if (lastDealerSeatId != 0) 
				{				
					playerUi.setDealer (false);
					getSeatBuyId (lastDealerSeatId).GetComponent <SeatUi> ().setDealer (false);
				}

				if (seatId != 0) 
				{				
					getSeatBuyId (seatId).GetComponent <SeatUi> ().setDealer (true);
				} 
			} 
			else 
			{
				if (lastDealerSeatId != 0) 
				{				
					if (lastDealerSeatId == GameManager.getSingleton ().getPlayer ().getSeatId ()) 
					{					
						playerUi.setDealer (false);
					} 
					else 
					{					
						getSeatBuyId (lastDealerSeatId).GetComponent <SeatUi> ().setDealer (false);
					}
				}

				if (seatId == GameManager.getSingleton ().getPlayer ().getSeatId () && isArrangeSeat) 
				{					
					playerUi.setDealer (true);					
				} 
				else if (seatId != 0) 
				{					
					getSeatBuyId (seatId).GetComponent <SeatUi> ().setDealer (true);
				} 
			}

			lastDealerSeatId = seatId;
		}

		public void setWaitingStartTurn(bool isWaiting)
		{
			isWaitingStartTurnRs = isWaiting;
		}

		/// <summary>
		/// Label shows half the room's "stake" by integer division (stake 25 shows "12"). The chip
		/// tweens from the tipping seat, or from playerUi's background when the local player tips,
		/// toward the tween's preset target.
		/// </summary>
		public void OnTipTheDealerBc(int seatId)
		{
			NGUITools.SetActive (tipChipDealer, true);

			UILabel dealerTipLabel = tipChipDealer.GetComponentInChildren<UILabel> ();
			dealerTipLabel.text = (GameManager.getSingleton ().getActiveRoom ().GetVariable ("stake").GetIntValue () / 2).ToString ();

			TweenPosition tp = tipChipDealer.GetComponent<TweenPosition> ();
			Vector3 thankWidgetPos = getSeatBuyId (seatId).transform.localPosition;			

			if (GameManager.getSingleton ().getPlayer ().isSpectator () || seatId != GameManager.getSingleton ().getPlayer ().getSeatId()) 
			{	
				thankWidgetPos = getSeatBuyId (seatId).transform.localPosition;	
			} 
			else 
			{		
				thankWidgetPos = playerUi.background.transform.localPosition;
			}

			tp.from = thankWidgetPos;
			tp.ResetToBeginning ();
			tp.PlayForward ();
		}

		/// <summary>
		/// Hides the tip chip and plays the dealer's thank-you animation.
		/// </summary>
		public void onTipChipMoveToDealer()
		{
			NGUITools.SetActive (tipChipDealer, false);
			dealer.playThankyouAnim ();
		}

		/// <summary>
		/// Plays the fold card tween from the folding seat, or from the local player's profile
		/// picture when it is their own fold.
		/// </summary>
		public void playAnimateFoldActionCard(int seatId)
		{
			Vector3 startPos = new Vector3();

			if (GameManager.getSingleton ().getPlayer ().isSpectator () || seatId != GameManager.getSingleton ().getPlayer ().getSeatId() ) 
			{	
				startPos = getSeatBuyId (seatId).transform.localPosition;	
			} 
			else 
			{		
				startPos = playerUi.profilePic.gameObject.transform.localPosition;
			}

			NGUITools.SetActive (foldCardWidget, true);

			TweenPosition tp = foldCardWidget.GetComponent<TweenPosition> ();
			tp.from = startPos;
			tp.ResetToBeginning ();
			tp.PlayForward ();
		}

		public void onEndPlayFoldActionAnimateCard()
		{
			NGUITools.SetActive (foldCardWidget, false);
		}

		/// <summary>
		/// Returns the shared static array for the seat in the current room's layout; ids outside
		/// the range give a new {0,0}.
		/// </summary>
		public static int[] getSeatPosition(int seatId)
		{
			if (GameManager.getSingleton ().getActiveRoom ().MaxUsers == 5) 
			{
				switch (seatId) 
				{
				case 1:
					return fiveSeatPos1;
				case 2:
					return fiveSeatPos2;
				case 3:
					return fiveSeatPos3;
				case 4:
					return fiveSeatPos4;
				case 5:
					return fiveSeatPos5;
				}
			} 
			else 
			{
				switch (seatId) 
				{
				case 1:
					return nineSeatPos1;
				case 2:
					return nineSeatPos2;
				case 3:
					return nineSeatPos3;
				case 4:
					return nineSeatPos4;
				case 5:
					return nineSeatPos5;
				case 6:
					return nineSeatPos6;
				case 7:
					return nineSeatPos7;
				case 8:
					return nineSeatPos8;
				case 9:
					return nineSeatPos9;
				}
			}

			return new int[2];
		}

		/// <summary>
		/// Returns the live list, not a copy.
		/// </summary>
		public List<GameObject> getAllSeat()
		{
			return seatWidgetList;
		}

		/// <summary>
		/// Empties unoccupied seats and sets the deferred-arrangement flag, which
		/// onEndDealerDealAnim consumes. Until then, the local player is shown in their own seat
		/// widget with name and stack.
		/// </summary>
		public void setNeedArrangeSeat(bool value)
		{
			foreach(GameObject go in seatWidgetList)
			{
				SeatUi seatUi = go.GetComponentInChildren<SeatUi> ();

				if(!seatUi.isHavePlayerOnSeat ())
				{
					seatUi.setEmptySeat ();
				}
			}

			isNeedArrangeSeat = value;

			Player player = GameManager.getSingleton ().getPlayer ();

			getSeatBuyId (player.getSeatId ()).GetComponent<SeatUi> ().setCompetitorSeat (player.getName (), player.getStack ());
		}

		/// <summary>
		/// rakePot index 0 goes to side pot 2, 1 to side pot 1 and 2 to the main pot, matching
		/// where onEndMoveBetToPot puts each slot; entries past 3 are ignored. Each label starts at
		/// its pot, rises 200 units and fades over MOVE_RAKE_FROM_POT_TIME.
		/// </summary>
		public void playAnimateMoveRake(System.Collections.Generic.List<int> rakePot)
		{
			int i = 0;

			foreach (int rakePerPot in rakePot) 
			{
				GameObject go = null;

				if (i == 2) 
				{
					mainPotRakeLabel.transform.localPosition = mainPot.transform.localPosition;

					go = mainPotRakeLabel;
				} 
				else if (i == 1) 
				{
					sidePotRake1Label.transform.localPosition = sidePot1.transform.localPosition;

					go = sidePotRake1Label;
				} 
				else if (i == 0) 
				{				
					sidePotRake2Label.transform.localPosition = sidePot2.transform.localPosition;

					go = sidePotRake2Label;
				}

				if (go != null) {
					
					NGUITools.SetActive (go, true);

					if (GameManager.getSingleton ().getSubscribeRoomGroup () == "club") 
					{
						go.GetComponent<UILabel>().text = "-" + ConverterUtility.centiCreditToCreditShortString(rakePerPot);
					} 
					else 
					{
						go.GetComponent<UILabel>().text ="-" + ConverterUtility.getChipShortString(rakePerPot);
					}
					
					TweenPosition tp = go.gameObject.GetComponent<TweenPosition>();
					TweenAlpha ta = go.gameObject.GetComponent<TweenAlpha>();
					
					tp.from = go.transform.localPosition;
					
					tp.to = new Vector3(go.transform.localPosition.x,go.transform.localPosition.y + 200);
					
					tp.duration = GameConstant.MOVE_RAKE_FROM_POT_TIME;
					ta.duration = GameConstant.MOVE_RAKE_FROM_POT_TIME;

					tp.ResetToBeginning();	
					ta.ResetToBeginning();	

					
					tp.PlayForward();
					ta.PlayForward();
				}

				i++;
			}
		}

		/// <summary>
		/// Hides all three rake labels at once.
		/// </summary>
		public void onEndAnimateMoveRake()
		{
			NGUITools.SetActive (mainPotRakeLabel,false);
			NGUITools.SetActive (sidePotRake1Label,false);
			NGUITools.SetActive (sidePotRake2Label,false);
		}

		/// <summary>
		/// Routes by seat id alone: the local player's seat goes to playerUi, any other to its seat
		/// widget.
		/// </summary>
		public void playAnimateBetBack(int seatId,int betback)
		{
			if (GameManager.getSingleton ().getPlayer ().getSeatId () == seatId) 
			{
				playerUi.playBackBetAnim (betback);

			} 
			else 
			{
				SeatUi seatUi = getSeatBuyId (seatId).GetComponent<SeatUi> ();

				seatUi.playBackBetAnim (betback);
			}
		}
		#endregion
	}
}
