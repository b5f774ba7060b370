/*
 * Wraps a SmartFox User to expose one player's table state and actions. Most readers pull values
 * from the user's variables and return -1, 0, false or empty text when the client is disconnected
 * or the variable is absent. Game actions are forwarded to the GameSystemHandler, which
 * setGameHandler must supply first. The class also keeps a local running total of this player's
 * bets across the rounds of one hand.
 */
namespace com.dalneVex.valvaNix.gameCore.player
{
	using Sfs2X.Entities;
	using Sfs2X.Entities.Data;
	using Sfs2X.Entities.Variables;
	using com.dalneVex.valvaNix.client.messageHandler.gameSystem;
	using com.dalneVex.valvaNix.common.networkObject;
	using com.dalneVex.valvaNix.gameCore.mainGame;

	public class Player
	{
		private User user;
		private GameSystemHandler gameHdl;

		private bool admin;

		/// <summary>
		/// betInCurrentState is the amount for the round named by lastBetState; betInCurrentGame
		/// holds the totals of the earlier rounds.
		/// </summary>
		private int betInCurrentGame;
		private int betInCurrentState;
		private GameManager.GAMESTATE lastBetState;

		public Player(User user)
		{
			this.user = user;
		}

		public void setAdmin(bool isAdmin){
			admin = isAdmin;
		}

		public bool isAdmin(){
			return admin;
		}

		/// <summary>
		/// True when the user is not in the active room, when disconnected, or when the user's own
		/// IsSpectator is set.
		/// </summary>
		public bool isSpectator(){
			if (!user.IsJoinedInRoom (GameManager.getSingleton ().getActiveRoom ())) {
				return true;
			}
			if (!isConnected()) {
				return true;
			}
			return user.IsSpectator;
		}

		public void updateUserVariable(User user){
			this.user = user;
		}
	
		public void setGameHandler(GameSystemHandler gameHdl){
			this.gameHdl = gameHdl;	
		}

		/// <summary>
		/// Returns -1 for disconnected users, for users who are not players, and for players with
		/// no seatId variable.
		/// </summary>
		public int getSeatId(){
			if (!isConnected()) {
				return -1;
			}
			if (user.IsPlayer) {
				if (user.ContainsVariable ("seatId")) {
					return user.GetVariable ("seatId").GetIntValue ();
				} else {
					return -1;
				}
			} else {
				return -1;
			}
		}

		public int getBet(){
			if (!isConnected()) {
				return 0;
			}
			if (user.ContainsVariable ("bet")) {
				return user.GetVariable ("bet").GetIntValue ();
			}
			return 0;
		}

		public string getStatus(){
			if (!isConnected()) {
				return string.Empty;
			}
			// Tests GetVariable for null rather than ContainsVariable, and a missing status still
			// gives empty text.
			if (user.GetVariable("status") != null) {
				return user.GetVariable ("status").GetStringValue ();
			}
			return string.Empty;
		}

		public string getAction(){
			if (!isConnected()) {
				return string.Empty;
			}
			if (user.ContainsVariable ("action")) {
				return user.GetVariable ("action").GetStringValue ();
			}
			return string.Empty;
		}

		/// <summary>
		/// Has no connection check. The result always has two slots, slots beyond the array's size
		/// stay null, and the array is expected to hold at most two cards.
		/// </summary>
		public Card[] getHoldCards(){
			if (user.ContainsVariable ("holdCards")) {
				ISFSArray holdCardsArray = user.GetVariable ("holdCards").GetSFSArrayValue ();
				Card[] holdCards = new Card[2];
				if (holdCardsArray.Size () > 0) {
					for (int i=0; i<holdCardsArray.Size(); i++) {
						holdCards[i] = (Card)holdCardsArray.GetClass(i);
					}
				}
				return holdCards;
			} else {
				return new Card[2];
			}
		}

		public string getCurrency(){
			if (!isConnected()) {
				return string.Empty;
			}
			if (user.ContainsVariable ("currency")) {
				return user.GetVariable ("currency").GetStringValue ();
			}
			return string.Empty;
		}

		public int getStack(){
			if (!isConnected()) {
				return 0;
			}
			if (user.ContainsVariable ("stack")) {
				return user.GetVariable ("stack").GetIntValue ();
			}
			return 0;
		}

		public bool isAutoRebuy(){
			if (!isConnected()) {
				return false;
			}
			if (user.ContainsVariable ("autoRebuy")) {
				return user.GetVariable ("autoRebuy").GetBoolValue ();
			}
			return false;
		}

		public int getRebuy(){
			if (!isConnected()) {
				return 0;
			}
			if (user.ContainsVariable ("rebuy")) {
				return user.GetVariable ("rebuy").GetIntValue ();
			}
			return 0;
		}

		public string getName(){
			if (!isConnected()) {
				return string.Empty;
			}
			// Falls back to the SmartFox user name when no displayName variable is set.
			string displayName = user.Name;

			if (user.ContainsVariable ("displayName") && user.GetVariable("displayName") != null) {
				displayName = user.GetVariable ("displayName").GetStringValue ();
			}

			return displayName;
		}

		/// <summary>
		/// Like every action below, this throws NullReferenceException if setGameHandler was never
		/// called.
		/// </summary>
		public void sit(int seatId, string currency, int stack, bool autoRebuy, int rebuy, bool isBuyIn) {
			gameHdl.sitDown(seatId, currency, stack, autoRebuy, rebuy, isBuyIn);
		}

		public void standUp(){
			gameHdl.standUp();
		}

		public void startTurn(){
			gameHdl.startTurn();
		}	

		public void call(){
			gameHdl.call();
		}

		public void check(){
			gameHdl.check ();
		}

		public void fold(){
			gameHdl.fold ();
		}

		public void raise(int amount){
			gameHdl.raise (amount);
		}

		public void bet(int amount) {
			gameHdl.bet (amount);
		}

		public void tipTheDealer(){
			gameHdl.tipTheDealer ();
		}

		/// <summary>
		/// amount is the player's total for that round, not an increment, and states before PREFLOP
		/// count as PREFLOP. After a reset, PREFLOP 20 then PREFLOP 50 leaves 0 and 50; FLOP 30
		/// then moves 50 into the game total, leaving 50 and 30, so getCurrentBetInGame returns 80.
		/// </summary>
		public void addBetInGame(int amount, GameManager.GAMESTATE gameState) {
			if (gameState <= GameManager.GAMESTATE.PREFLOP) {
				gameState = GameManager.GAMESTATE.PREFLOP;
			}

			if (lastBetState == gameState) {
				betInCurrentState = amount;
			} else {
				betInCurrentGame += betInCurrentState;
				betInCurrentState = amount;
				lastBetState = gameState;
			}
		}

		/// <summary>
		/// Call this between hands; setting lastBetState back to NONE makes the next addBetInGame
		/// start a new round.
		/// </summary>
		public void resetCurrentBetInGame(){
			betInCurrentGame = 0;
			betInCurrentState = 0;
			lastBetState = GameManager.GAMESTATE.NONE;
		}

		public int getCurrentBetInGame(){
			return betInCurrentGame + betInCurrentState;
		}

		public User getUser(){
			return user;
		}

		/// <summary>
		/// Reads the connection through the user's UserManager and SmartFox client rather than a
		/// stored flag, so it reflects the client at call time.
		/// </summary>
		public bool isConnected(){
			return user.UserManager.SmartFoxClient.IsConnected;
		}
	}
}
