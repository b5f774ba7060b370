/*
 * Carries a player's display name, rank, chip count and picture name as a SmartFox-serializable
 * value, with plain getters and setters and no validation of any field.
 */
namespace com.dalneVex.valvaNix.common.networkObject 
{
	using Sfs2X.Protocol.Serialization;
	
	public class DisplayCharacter : SerializableSFSType 
	{
		/// <summary>
		/// Name and picture start empty rather than null, so a default instance prints blank
		/// fields; the setters can still store null.
		/// </summary>
		private string displayName = string.Empty;
		private int rank;
		private int chip;
		private string displayPicture = string.Empty;

		public DisplayCharacter() {}
		
		public DisplayCharacter(string displayName, int rank, int chip, string displayPicture) 
		{
			this.displayName = displayName;
			this.rank = rank;
			this.chip = chip;
			this.displayPicture = displayPicture;
		}

		public string getDisplayName() {
			return displayName;
		}
		
		public void setDisplayName(string displayName) {
			this.displayName = displayName;
		}
		
		public int getRank() {
			return rank;
		}
		
		public void setRank(int rank) {
			this.rank = rank;
		}
		
		public int getChip() {
			return chip;
		}
		
		public void setChip(int chip) {
			this.chip = chip;
		}
		
		public string getDisplayPicture() {
			return displayPicture;
		}
		
		public void setDisplayPicture(string displayPicture) {
			this.displayPicture = displayPicture;
		}
		
		public string toString() {
			
			return "DisplayCharacter [displayName=" + displayName + ", rank=" + rank + ", chip=" + chip  + ", displayPicture=" + displayPicture + "]";
			
		}
		
		/// <summary>
		/// Delegates to toString, which gives the bracketed list of all four fields.
		/// </summary>
		public override string ToString () {
			return toString();
		}
		
	}
}
