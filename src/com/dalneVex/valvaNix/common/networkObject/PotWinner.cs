/*
 * Describes how a pot was paid out, for SmartFox serialization: the amount, the winners as an
 * untyped ArrayList, and separate rake and rake-back figures. The class only stores these values
 * and derives nothing from them.
 */
namespace com.dalneVex.valvaNix.common.networkObject 
{
	using Sfs2X.Protocol.Serialization;
	using System.Collections;
	using com.dalneVex.valvaNix.client.utility.logger;
	
	public class PotWinner : SerializableSFSType 
	{
		
		private int potAmount;
		private ArrayList winners;
		private int rake;
		private int rakeBack;
		
		public PotWinner() {}

		
		public PotWinner(int potAmount, ArrayList winners, int rake, int rakeBack) 
		{
			this.potAmount = potAmount;
			// Stores the caller's list by reference; it is not copied.
			this.winners = winners;
			this.rake = rake;
			this.rakeBack = rakeBack;
		}
		
		public int getPotAmount() {
			return potAmount;
		}
		
		public void setPotAmount(int potAmount) {
			this.potAmount = potAmount;
		}

		public ArrayList getWinners() {
			return winners;
		}

		public void setWinners(ArrayList winners) {
			this.winners = winners;
		}

		public int getRakeBack() {
			return rakeBack;
		}
		
		public void setRakeBack(int rakeBack) {
			this.rakeBack = rakeBack;
		}
	
		public int getRake() {
			return rake;
		}
		
		public void setRake(int rake) {
			this.rake = rake;
		}

		public string toString() {
			// Formats winners through LogUtility.arrayListToString and prints the three ints
			// directly.
			return "PotWinner [potAmount=" + potAmount + ", winners=" + LogUtility.arrayListToString(winners) + ", rake=" + rake + ", rakeBack=" + rakeBack +  "]";
		}
		
		public override string ToString () {
			return toString();
		}
	}
}
