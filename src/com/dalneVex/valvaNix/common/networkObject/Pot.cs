/*
 * Describes one pot for SmartFox serialization: its amount, the seats taking part in it as an
 * untyped ArrayList, and the rake.
 */
namespace com.dalneVex.valvaNix.common.networkObject 
{
	using Sfs2X.Protocol.Serialization;
	using System.Collections;
	using com.dalneVex.valvaNix.client.utility.logger;
	
	public class Pot : SerializableSFSType 
	{
		private int potAmount;
		private ArrayList seats;
		private int rake;
	
		public Pot() {}

		public Pot(int potAmount, ArrayList seats, int rake) 
		{
			this.potAmount = potAmount;
			// Keeps the caller's list itself, so later changes to that list show through getSeats.
			this.seats = seats;
			this.rake = rake;
		}

		public int getPotAmount() {
			return potAmount;
		}
		
		public void setPotAmount(int potAmount) {
			this.potAmount = potAmount;
		}
		
		public ArrayList getSeats() {
			return seats;
		}
		
		public void setSeats(ArrayList seats) {
			this.seats = seats;
		}

		public int getRake() {
			return rake;
		}
		
		public void setRake(int rake) {
			this.rake = rake;
		}

		public string toString() {
			
			// The seats list is formatted through LogUtility.arrayListToString rather than
			// concatenated directly.
			return "Pot [potAmount=" + potAmount + ", seats=" + LogUtility.arrayListToString(seats) + ", rake=" + rake +  "]";
		}
		
		public override string ToString () {
			return toString();
		}
	}
}
