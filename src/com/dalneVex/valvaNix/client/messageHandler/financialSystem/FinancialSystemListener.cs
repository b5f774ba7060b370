using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using com.dalneVex.valvaNix.client.utility.logger;
using com.dalneVex.valvaNix.common.networkObject;
using System.Collections.Generic;

namespace com.dalneVex.valvaNix.client.messageHandler.financialSystem {
	/// <summary>
	/// Decodes the financial response commands and passes them to the matching callback. A callback
	/// that was never set is skipped.
	/// </summary>
	public class FinancialSystemListener : BaseSystemListener {
		//-------------define delegate-----------//
		public delegate void OnGetShopItemListRs(bool result, string description, List<Item> items);
		public delegate void OnBuyItemWithGemRs(bool result, string description, long currentGem, long currentChip);
		public delegate void OnBuyItemWithCashRs(bool result, string description, int itemId, long currentGem);
		public delegate void OnFreeSpinRs(bool result, string description, int rewardIndex, long currentGem, long currentChip, string lastFreeSpinTime);
		public delegate void OnLuckySpinRs(bool result, string description, int rewardIndex, long currentGem, long currentChip);
		
		//----------------member---------------//
		OnGetShopItemListRs onGetShopItemListRs;
		OnBuyItemWithGemRs onBuyItemWithGemRs;
		OnBuyItemWithCashRs onBuyItemWithCashRs;
		OnFreeSpinRs onFreeSpinRs;
		OnLuckySpinRs onLuckySpinRs;
		
		//---------------method---------------//
		public FinancialSystemListener() {

		}
		
		/// <summary>
		/// Registers the event listener.
		/// </summary>
		/// <param name="smartFox">Smart fox.</param>
		public override void registerEventListener(SmartFox smartFox){
			base.registerEventListener(smartFox);
			
			smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, this.parseExtensionResponse);
		}

		/// <summary>
		/// These are separate ifs, but cmd can equal at most one string, so at most one parser
		/// runs. Unknown commands are ignored.
		/// </summary>
		protected override void parseExtensionResponse(BaseEvent evt) {
			string cmd = (string)evt.Params["cmd"];
			
			if(cmd == "getShopItemListRs") {
				parseGetShopItemListRs(evt);
			}
			
			if(cmd == "buyItemWithGemRs") {
				parseBuyItemWithGemRs(evt);
			}
			
			if(cmd == "buyItemWithCashRs") {
				parseBuyItemWithCashRs(evt);
			}
			
			if(cmd == "freeSpinRs") {
				parseFreeSpinRs(evt);
			}
			
			if(cmd == "luckySpinRs") {
				parseLuckySpinRs(evt);
			}
		}
		
		/// <summary>
		/// Sets the on lucky spin rs.
		/// </summary>
		/// <param name="onLuckySpinRs">On lucky spin rs.</param>
		public void setOnLuckySpinRs(OnLuckySpinRs onLuckySpinRs) {
			this.onLuckySpinRs = onLuckySpinRs;
		}
		
		/// <summary>
		/// Parses the lucky spin rs.
		/// </summary>
		/// <param name="evt">Evt.</param>
		void parseLuckySpinRs(BaseEvent evt) {
			ISFSObject objOut = (SFSObject)evt.Params["params"];
			// The result is true only for the exact string "success". On failure, rewardIndex and
			// both balances reach the callback as 0, so callers must check result before using
			// them.
			bool result = objOut.GetUtfString("result") == "success";
			string description = objOut.GetUtfString("description");
			int rewardIndex = 0;
			long currentChip = 0;
			long currentGem = 0;
			
			if(result) {
				rewardIndex = objOut.GetInt("rewardIndex");
				currentGem = objOut.GetLong("currentGem");
				currentChip = objOut.GetLong("currentChip");
			}
			
			if(isDebugMode()) {
				logMgr.logIncomingInfo("FinancialSystemListener.parseLuckySpinRs params=" + LogUtility.sfsObjectToString(objOut));
			}
			
			if(onLuckySpinRs != null) {
				onLuckySpinRs(result, description, rewardIndex, currentGem, currentChip);
			}
		}

		/// <summary>
		/// Sets the on free spin rs.
		/// </summary>
		/// <param name="onFreeSpinRs">On free spin rs.</param>
		public void setOnFreeSpinRs(OnFreeSpinRs onFreeSpinRs) {
			this.onFreeSpinRs = onFreeSpinRs;
		}
		
		/// <summary>
		/// Parses the free spin rs.
		/// </summary>
		/// <param name="evt">Evt.</param>
		void parseFreeSpinRs(BaseEvent evt) {
			ISFSObject objOut = (SFSObject)evt.Params["params"];
			bool result = objOut.GetUtfString("result") == "success";
			string description = objOut.GetUtfString("description");
			int rewardIndex = 0;
			long currentChip = 0;
			long currentGem = 0;
			// lastFreeSpinTime is read only on success and stays an empty string otherwise.
			string lastFreeSpinTime = string.Empty;
			
			if(result) {
				rewardIndex = objOut.GetInt("rewardIndex");
				currentGem = objOut.GetLong("currentGem");
				currentChip = objOut.GetLong("currentChip");
				lastFreeSpinTime = objOut.GetUtfString("lastFreeSpinTime");
			}

			if(isDebugMode()) {
				logMgr.logIncomingInfo("FinancialSystemListener.parseFreeSpinRs params=" + LogUtility.sfsObjectToString(objOut));
			}
			
			if(onFreeSpinRs != null) {
				onFreeSpinRs(result, description, rewardIndex, currentGem, currentChip, lastFreeSpinTime);
			}
		}

		/// <summary>
		/// Sets the on buy item with cash rs.
		/// </summary>
		/// <param name="onBuyItemWithCashRs">On buy item with cash rs.</param>
		public void setOnBuyItemWithCashRs(OnBuyItemWithCashRs onBuyItemWithCashRs) {
			this.onBuyItemWithCashRs = onBuyItemWithCashRs;
		}
		
		/// <summary>
		/// Parses the buy item with cash rs.
		/// </summary>
		/// <param name="evt">Evt.</param>
		void parseBuyItemWithCashRs(BaseEvent evt) {
			ISFSObject objOut = (SFSObject)evt.Params["params"];
			bool result = objOut.GetUtfString("result") == "success";
			string description = objOut.GetUtfString("description");
			// On failure itemId and currentGem reach the callback as 0. This response carries no
			// chip balance.
			int itemId = 0;
			long currentGem = 0;
			
			if(result) {
				itemId = objOut.GetInt("itemId");
				currentGem = objOut.GetLong("currentGem");
			}

			if(isDebugMode()) {
				logMgr.logIncomingInfo("FinancialSystemListener.parsebuyItemWithCashRs params=" + LogUtility.sfsObjectToString(objOut));
			}
			
			if(onBuyItemWithCashRs != null) {
				onBuyItemWithCashRs(result, description, itemId, currentGem);
			}
		}

		/// <summary>
		/// Sets the on buy item with gem rs.
		/// </summary>
		/// <param name="onBuyItemWithGemRs">On buy item with gem rs.</param>
		public void setOnBuyItemWithGemRs(OnBuyItemWithGemRs onBuyItemWithGemRs) {
			this.onBuyItemWithGemRs = onBuyItemWithGemRs;
		}
		
		/// <summary>
		/// Parses the buy item with gem rs.
		/// </summary>
		/// <param name="evt">Evt.</param>
		void parseBuyItemWithGemRs(BaseEvent evt) {
			ISFSObject objOut = (SFSObject)evt.Params["params"];
			bool result = objOut.GetUtfString("result") == "success";
			string description = objOut.GetUtfString("description");
			long currentGem = 0;
			long currentChip = 0;
			
			if(result) {
				currentGem = objOut.GetLong("currentGem");
				currentChip = objOut.GetLong("currentChip");
			}

			if(isDebugMode()) {
				logMgr.logIncomingInfo("FinancialSystemListener.parsebuyItemWithGemRs params=" + LogUtility.sfsObjectToString(objOut));
			}
			
			if(onBuyItemWithGemRs != null) {
				onBuyItemWithGemRs(result, description, currentGem, currentChip);
			}
		}

		/// <summary>
		/// Sets the on get shop item list rs.
		/// </summary>
		/// <param name="onGetShopItemListRs">On get shop item list rs.</param>
		public void setOnGetShopItemListRs(OnGetShopItemListRs onGetShopItemListRs) {
			this.onGetShopItemListRs = onGetShopItemListRs;
		}
		
		/// <summary>
		/// Parses the get shop item list rs.
		/// </summary>
		/// <param name="evt">Evt.</param>
		void parseGetShopItemListRs(BaseEvent evt) {
			ISFSObject objOut = (SFSObject)evt.Params["params"];
			bool result = objOut.GetUtfString("result") == "success";
			string description = objOut.GetUtfString("description");
			// The list is never null and is empty on failure, so callers can iterate it without a
			// check.
			List<Item> items = new List<Item>();
			
			if(result) {
				ISFSArray dataArray = objOut.GetSFSArray("items");
				for(int i = 0; i < dataArray.Size(); i++) {
					// Each entry is decoded with GetClass and cast to Item, and an entry of any
					// other type throws InvalidCastException.
					items.Add((Item)dataArray.GetClass(i));
				}
			}

			if(isDebugMode()) {
				logMgr.logIncomingInfo("FinancialSystemListener.parseGetShopItemListRs params=" + LogUtility.sfsObjectToString(objOut));
			}
			
			if(onGetShopItemListRs != null) {
				onGetShopItemListRs(result, description, items);
			}
		}
	}
}
