/*
 * Holds one shop entry for SmartFox serialization: an id, a cash price, a gem price, the gems and
 * chips it grants, and a product id string. Prices and amounts are plain ints stored as given,
 * with no checks.
 */
namespace com.dalneVex.valvaNix.common.networkObject 
{
	using Sfs2X.Protocol.Serialization;
	
	public class Item : SerializableSFSType 
	{
		private int itemId;
		private int cashPrice;
		private int gemPrice;
		private int gemReceive;
		private int chipReceive;
		/// <summary>
		/// Starts empty rather than null, so a default-constructed item prints productId as blank.
		/// </summary>
		private string productId = string.Empty;

		public Item() {}

		/// <summary>
		/// The arguments map one-to-one onto the fields, in the order the fields are declared.
		/// </summary>
		public Item(int itemId, int cashPrice, int gemPrice, int gemReceive, int chipReceive, string productId) 
		{
			this.itemId = itemId;
			this.cashPrice = cashPrice;
			this.gemPrice = gemPrice;
			this.gemReceive = gemReceive;
			this.chipReceive = chipReceive;
			this.productId = productId;
		}
		
		
		public int getItemId() {
			return itemId;
		}
		public void setItemId(int itemId) {
			this.itemId = itemId;
		}
		public int getCashPrice() {
			return cashPrice;
		}
		public void setCashPrice(int cashPrice) {
			this.cashPrice = cashPrice;
		}
		public int getGemPrice() {
			return gemPrice;
		}
		public void setGemPrice(int gemPrice) {
			this.gemPrice = gemPrice;
		}
		public int getGemReceive() {
			return gemReceive;
		}
		public void setGemReceive(int gemReceive) {
			this.gemReceive = gemReceive;
		}
		public int getChipReceive() {
			return chipReceive;
		}
		public void setChipReceive(int chipReceive) {
			this.chipReceive = chipReceive;
		}
		public string getProductId() {
			return productId;
		}
		public void setProductId(string productId) {
			this.productId = productId;
		}

		/// <summary>
		/// Lists all six fields in declaration order; ToString returns this same text.
		/// </summary>
		public string toString(){
			return "Item [itemId=" + itemId + ", cashPrice=" + cashPrice + ", gemPrice=" + gemPrice + ", gemReceive=" + gemReceive + ", chipReceive=" + chipReceive + " productId=" + productId + "]";
		}
		
		public override string ToString () {
			return toString ();
		}		
	}
}
