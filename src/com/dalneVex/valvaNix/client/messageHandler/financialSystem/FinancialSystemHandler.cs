using UnityEngine;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using com.dalneVex.valvaNix.common.networkObject;

namespace com.dalneVex.valvaNix.client.messageHandler.financialSystem {
	/// <summary>
	/// Builds and sends the financial extension requests without a target room, unlike the game
	/// requests. The outcome of each request arrives later as the matching ...Rs command in
	/// FinancialSystemListener.
	/// </summary>
	public class FinancialSystemHandler : BaseSystemHandler {
		public FinancialSystemHandler() {

		}
		/// <summary>
		/// Gets the shop item list.
		/// </summary>
		/// <returns><c>true</c>, if shop item list was got, <c>false</c> otherwise.</returns>
		public bool getShopItemList() {
			// Requests with no parameters still send an empty SFSObject.
			ISFSObject objOut = SFSObject.NewInstance();

			if(isDebugMode()) {
				logMgr.logOutgoingInfo("FinancialSystemHandler.getShopItemList");
			}

			return this.sendMessage(new ExtensionRequest("getShopItemList",objOut));
		}
		
		/// <summary>
		/// Buys the item with gem.
		/// </summary>
		/// <returns><c>true</c>, if item with gem was bought, <c>false</c> otherwise.</returns>
		/// <param name="itemId">Item identifier.</param>
		public bool buyItemWithGem(int itemId) {
			ISFSObject objOut = SFSObject.NewInstance();
			objOut.PutInt("itemId", itemId);

			if(isDebugMode()) {
				logMgr.logOutgoingInfo("FinancialSystemHandler.buyItemWithGem itemId=" + itemId);
			}

			return this.sendMessage(new ExtensionRequest("buyItemWithGem",objOut));
		}
		
		/// <summary>
		/// Buys the item with cash.
		/// </summary>
		/// <returns><c>true</c>, if item with cash was bought, <c>false</c> otherwise.</returns>
		/// <param name="itemId">Item identifier.</param>
		/// <param name="receiptId">Receipt identifier.</param>
		public bool buyItemWithCash(int itemId, string receiptId) {
			ISFSObject objOut = SFSObject.NewInstance();
			objOut.PutInt("itemId", itemId);
			// The receipt is sent as given, and in debug mode it is also written to the outgoing
			// log.
			objOut.PutUtfString("receiptId", receiptId);

			if(isDebugMode()) {
				logMgr.logOutgoingInfo("FinancialSystemHandler.buyItemWithCash itemId=" + itemId + ",receiptId=" + receiptId);
			}

			return this.sendMessage(new ExtensionRequest("buyItemWithCash",objOut));
		}
		
		/// <summary>
		/// Frees the spin.
		/// </summary>
		/// <returns><c>true</c>, if spin was freed, <c>false</c> otherwise.</returns>
		public bool freeSpin() {
			ISFSObject objOut = SFSObject.NewInstance();

			if(isDebugMode()) {
				logMgr.logOutgoingInfo("FinancialSystemHandler.freeSpin");
			}

			return this.sendMessage(new ExtensionRequest("freeSpin",objOut));
		}
		
		/// <summary>
		/// Lukies the spin.
		/// </summary>
		/// <returns><c>true</c>, if spin was lukyed, <c>false</c> otherwise.</returns>
		public bool luckySpin() {
			ISFSObject objOut = SFSObject.NewInstance();

			if(isDebugMode()) {
				logMgr.logOutgoingInfo("FinancialSystemHandler.luckySpin");
			}

			return this.sendMessage(new ExtensionRequest("luckySpin",objOut));
		}
	}
}
