using UnityEngine;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace com.dalneVex.valvaNix.client.messageHandler.gameSystem {
	/// <summary>
	/// Sends table actions. Every extension request here targets nwMgr.getLastJoinedRoom(), so it
	/// applies to whichever room was joined most recently.
	/// </summary>
	public class GameSystemHandler : BaseSystemHandler{
		public GameSystemHandler() {

		}
		#region Request
		/// <summary>
		/// Sits down.
		/// </summary>
		/// <returns><c>true</c>, if down was sat, <c>false</c> otherwise.</returns>
		/// <param name="seatId">Seat identifier.</param>
		public bool sitDown(int seatId, string currency, int stack, bool autoRebuy, int rebuy, bool isBuyIn) {
			// All six values are sent as given, with no range check on seatId, stack or rebuy
			// here.
			SFSObject objOut = SFSObject.NewInstance();
			objOut.PutInt("seatId", seatId);
			objOut.PutUtfString("currency", currency);
			objOut.PutInt("stack", stack);
			objOut.PutBool("autoRebuy", autoRebuy);
			objOut.PutBool ("isBuyIn", isBuyIn);
			objOut.PutInt("rebuy", rebuy);

			if(isDebugMode()) {
				logMgr.logOutgoingInfo("GameSystemHandler.sitDown seatId=" + seatId + ", currency=" + currency + ", stack=" + stack + ", autoRebuy=" + autoRebuy + ", isBuyIn" + isBuyIn + ", rebuy=" + rebuy);
			}
			
			return this.sendMessage(new ExtensionRequest("sitDown",objOut,nwMgr.getLastJoinedRoom()));
		}
	

		/// <summary>
		/// Stands up.
		/// </summary>
		/// <returns><c>true</c>, if up was stood, <c>false</c> otherwise.</returns>
		public bool standUp() {
			if(isDebugMode()) {
				logMgr.logOutgoingInfo("GameSystemHandler.standUp");
			}

			// Uses SmartFox's built-in PlayerToSpectatorRequest instead of an extension command.
			// The answer therefore arrives as the library's own player-to-spectator event, not
			// through EXTENSION_RESPONSE.
			return this.sendMessage(new PlayerToSpectatorRequest());
		}


		/// <summary>
		/// Starts the game.
		/// </summary>
		/// <returns><c>true</c>, if game was started, <c>false</c> otherwise.</returns>
		public bool startGame() {
			SFSObject objOut = SFSObject.NewInstance();

			if(isDebugMode()) {
				logMgr.logOutgoingInfo("GameSystemHandler.startGame");
			}
			
			return this.sendMessage(new ExtensionRequest("startGame",objOut,nwMgr.getLastJoinedRoom()));
		}

		/// <summary>
		/// Starts the turn.
		/// </summary>
		/// <returns><c>true</c>, if turn was started, <c>false</c> otherwise.</returns>
		public bool startTurn() {
			SFSObject objOut = SFSObject.NewInstance();

			if(isDebugMode()) {
				logMgr.logOutgoingInfo("GameSystemHandler.startTurn");
			}
			
			return this.sendMessage(new ExtensionRequest("startTurn",objOut,nwMgr.getLastJoinedRoom()));
		}

		/// <summary>
		/// Folds cards.
		/// </summary>
		/// <returns><c>true</c>, if fold cards, <c>false</c> otherwise.</returns>
		public bool fold() {
			SFSObject objOut = SFSObject.NewInstance();

			if(isDebugMode()) {
				logMgr.logOutgoingInfo("GameSystemHandler.fold");
			}
			
			return this.sendMessage(new ExtensionRequest("fold", objOut, nwMgr.getLastJoinedRoom()));
		}
		
		/// <summary>
		/// Checks cards.
		/// </summary>
		/// <returns><c>true</c>, if check cards, <c>false</c> otherwise.</returns>
		public bool check() {
			SFSObject objOut = SFSObject.NewInstance();

			if(isDebugMode()) {
				logMgr.logOutgoingInfo("GameSystemHandler.check");
			}
			
			return this.sendMessage(new ExtensionRequest("check", objOut, nwMgr.getLastJoinedRoom()));
		}
		
		/// <summary>
		/// call chips/tokens
		/// </summary>
		/// <returns><c>true</c>, if call was sent, <c>false</c> otherwise.</returns>
		public bool call() {
			SFSObject objOut = SFSObject.NewInstance();

			if(isDebugMode()) {
				logMgr.logOutgoingInfo("GameSystemHandler.call");
			}
			
			return this.sendMessage(new ExtensionRequest("call", objOut, nwMgr.getLastJoinedRoom()));
		}
		
		/// <summary>
		/// bet chip/token
		/// </summary>
		/// <returns><c>true</c>, if bet was sent, <c>false</c> otherwise.</returns>
		public bool bet(int amount) {
			SFSObject objOut = SFSObject.NewInstance();
			// The amount is sent as given, with no check against the stack here. The debug log
			// line omits it.
			objOut.PutInt("amount", amount);
			
			if(isDebugMode()) {
				logMgr.logOutgoingInfo("GameSystemHandler.bet");
			}
			
			return this.sendMessage(new ExtensionRequest("bet", objOut, nwMgr.getLastJoinedRoom()));
		}

		/// <summary>
		/// raise chip/token
		/// </summary>
		/// <returns><c>true</c>, if raise was sent, <c>false</c> otherwise.</returns>
		public bool raise(int amount) {
			SFSObject objOut = SFSObject.NewInstance();
			// The raise amount is sent as given, and the debug log omits it, the same as for bet.
			objOut.PutInt("amount", amount);
			
			if(isDebugMode()) {
				logMgr.logOutgoingInfo("GameSystemHandler.raise");
			}
			
			return this.sendMessage(new ExtensionRequest("raise", objOut, nwMgr.getLastJoinedRoom()));
		}

		/// <summary>
		/// Tips the dealer.
		/// </summary>
		/// <returns><c>true</c>, if the dealer was tiped, <c>false</c> otherwise.</returns>
		public bool tipTheDealer() {
			SFSObject objOut = SFSObject.NewInstance();

			if(isDebugMode()) {
				logMgr.logOutgoingInfo("GameSystemHandler.tipTheDealer");
			}
			
			return this.sendMessage(new ExtensionRequest("tipTheDealer", objOut, nwMgr.getLastJoinedRoom()));
		}

		/// <summary>
		/// Sends the public chat message.
		/// </summary>
		/// <returns><c>true</c>, if public chat message was sent, <c>false</c> otherwise.</returns>
		/// <param name="message">Message.</param>
		public bool sendPublicChatMessage(string message) {
			SFSObject objOut = SFSObject.NewInstance();
			// The chat text is sent unmodified, and its content is not logged.
			objOut.PutUtfString("message", message);
			
			if(isDebugMode()) {
				logMgr.logOutgoingInfo("GameSystemHandler.sendPublicChatMessage");
			}
			
			return this.sendMessage(new ExtensionRequest("sendPublicChatMessage", objOut, nwMgr.getLastJoinedRoom()));
		}

		/// <summary>
		/// Sends to request Add On.
		/// </summary>
		/// <returns><c>true</c>, if to addon was sent, <c>false</c> otherwise.</returns>
		/// <param name="seatId">Seat identifier.</param>
		/// <param name="isRebuy">If set to <c>true</c> is rebuy.</param>
		public bool sendRequestAddOn (int seatId, bool isRebuy) {
			// The server command is "requestAddOn" even when isRebuy is true. The flag travels in
			// the payload.
			SFSObject objOut = SFSObject.NewInstance();
			objOut.PutInt("seatId", seatId);
			objOut.PutBool("isRebuy", isRebuy);

			
			if(isDebugMode()) {
				logMgr.logOutgoingInfo("GameSystemHandler.requestAddOn");
			}
			
			return this.sendMessage(new ExtensionRequest("requestAddOn", objOut, nwMgr.getLastJoinedRoom()));
		}
		
		/// <summary>
		/// Sends the request reward.
		/// </summary>
		/// <returns><c>true</c>, if request reward was sent, <c>false</c> otherwise.</returns>
		public bool sendRequestReward () {
			SFSObject objOut = SFSObject.NewInstance();
			
			if(isDebugMode()) {
				logMgr.logOutgoingInfo("GameSystemHandler.sendRequestReward");
			}
			
			// The server command name "requestReward" differs from the method name.
			return this.sendMessage(new ExtensionRequest("requestReward", objOut, nwMgr.getLastJoinedRoom()));
		}

		#endregion
	}
}
