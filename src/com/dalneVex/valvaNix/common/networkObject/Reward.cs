/*
 * Holds one reward entry, made of an id, a rank, and the chip and gem amounts attached to it, as a
 * SmartFox-serializable value. All four fields are ints stored as given, with the getters grouped
 * before the setters.
 */
namespace com.dalneVex.valvaNix.common.networkObject 
{
	using Sfs2X.Protocol.Serialization;
	
	public class Reward : SerializableSFSType 
	{
		private int rewardId;
		private int rank;
		private int chip;
		private int gem;

		public Reward() {}
	
		public Reward(int rewardId, int rank, int chip, int gem) 
		{
			this.rewardId = rewardId;
			this.rank = rank;
			this.chip = chip;
			this.gem = gem;
		}
		
		public int getRewardId() {
			return rewardId;
		}

		public int getRank() {
			return rank;
		}

		public int getChip() {
			return chip;
		}

		public int getGem() {
			return gem;
		}

		public void setRewardId(int rewardId) {
			this.rewardId = rewardId;
		}
		
		public void setRank(int rank) {
			this.rank = rank;
		}
		
		public void setChip(int chip) {
			this.chip = chip;
		}
		
		public void setGem(int gem) {
			this.gem = gem;
		}

		public string toString() {
			
			// Prints the four fields in declaration order; ToString returns the same text.
			return "Reward [rewardId=" + rewardId + ", rank=" + rank + ", chip=" + chip  + ", gem=" + gem +  "]";
			
		}
		
		public override string ToString () {
			return toString();
		}
		
	}
}
