/*
 * Holds a tournament's settings as a SmartFox-serializable value: identity and text, buy-in costs
 * in chips and gems, starting chips and blind setup, add-on cost and amount, opening and closing
 * times, and a reward list. The class only stores and returns these values. Dates and the starting
 * blind level stay as strings and are never parsed here, so any format checks lie with whoever
 * reads them.
 */
namespace com.dalneVex.valvaNix.common.networkObject 
{
	using Sfs2X.Protocol.Serialization;
	using System.Collections;
	
	public class Tournament : SerializableSFSType 
	{
		private int tournamentId;
		/// <summary>
		/// The string fields have no initializer, so each is null until set; string concatenation
		/// in toString prints a null as empty.
		/// </summary>
		private string tournamentName;
		private string tournamentDesc;
		private string tournamentType;
		private int buyInChip;
		private int buyInGem;
		private int startChip;
		private string startBlindLevel;
		/// <summary>
		/// blindUp and the add-on values are plain ints, and nothing here relates them to the blind
		/// level or to the start chips.
		/// </summary>
		private int blindUp;
		private int addOnCost;
		private int addOnReceive;
		private string openDate;
		private string closeDate;
		/// <summary>
		/// An untyped list that is passed in and returned by reference and never copied.
		/// </summary>
		private ArrayList reward;

		public Tournament() {}

		/// <summary>
		/// The parameter order differs from the field order: reward comes before openDate and
		/// closeDate, so positional arguments must follow this signature.
		/// </summary>
		public Tournament(int tournamentId, string tournamentName, string tournamentDesc, string tournamentType, int buyInChip, int buyInGem, int startChip, string startBlindLevel, int blindUp, int addOnCost, int addOnReceive, ArrayList reward, string openDate, string closeDate) 
		{
			this.tournamentId = tournamentId;
			this.tournamentName = tournamentName;
			this.tournamentDesc = tournamentDesc;
			this.tournamentType = tournamentType;
			this.buyInChip = buyInChip;
			this.buyInGem = buyInGem;
			this.startChip = startChip;
			this.startBlindLevel = startBlindLevel;
			this.blindUp = blindUp;
			this.addOnCost = addOnCost;
			this.addOnReceive = addOnReceive;
			this.reward = reward;
			this.openDate = openDate;
			this.closeDate = closeDate;
		}

		public int getTournamentId() {
			return tournamentId;
		}
		public string getTournamentName() {
			return tournamentName;
		}
		public string getTournamentDesc() {
			return tournamentDesc;
		}
		public string getTournamentType() {
			return tournamentType;
		}
		public int getBuyInChip() {
			return buyInChip;
		}
		public int getBuyInGem() {
			return buyInGem;
		}
		public int getStartChip() {
			return startChip;
		}
		public string getStartBlindLevel() {
			return startBlindLevel;
		}
		public int getBlindUp() {
			return blindUp;
		}
		public int getAddOnCost() {
			return addOnCost;
		}
		public int getAddOnReceive() {
			return addOnReceive;
		}
		public string getOpenDate() {
			return openDate;
		}
		public string getCloseDate() {
			return closeDate;
		}		
		public ArrayList getReward() {
			return reward;
		}

		public void setTournamentId(int tournamentId) {
			this.tournamentId = tournamentId;
		}
		
		public void setTournamentName(string tournamentName) {
			this.tournamentName = tournamentName;
		}
		
		public void setTournamentDesc(string tournamentDesc) {
			this.tournamentDesc = tournamentDesc;
		}
		
		public void setTournamentType(string tournamentType) {
			this.tournamentType = tournamentType;
		}
		
		public void setBuyInChip(int buyInChip) {
			this.buyInChip = buyInChip;
		}
		
		public void setBuyInGem(int buyInGem) {
			this.buyInGem = buyInGem;
		}
		
		public void setStartChip(int startChip) {
			this.startChip = startChip;
		}
		
		public void setStartBlindLevel(string startBlindLevel) {
			this.startBlindLevel = startBlindLevel;
		}
		
		public void setBlindUp(int blindUp) {
			this.blindUp = blindUp;
		}
		
		public void setAddOnCost(int addOnCost) {
			this.addOnCost = addOnCost;
		}
		
		public void setAddOnReceive(int addOnReceive) {
			this.addOnReceive = addOnReceive;
		}

		public void setReward(ArrayList reward) {
			this.reward = reward;
		}
		
		public void setOpenDate(string openDate) {
			this.openDate = openDate;
		}
		
		public void setCloseDate(string closeDate) {
			this.closeDate = closeDate;
		}

		public string toString() {
			
			// reward is concatenated as the ArrayList object itself, which in .NET prints the type
			// name rather than the elements, or nothing if it is null; Pot and PotWinner go
			// through LogUtility instead.
			return "Tournament [tournamentId=" + tournamentId + ", tournamentName=" + tournamentName + ", tournamentDesc=" + tournamentDesc + ", tournamentType=" + tournamentType + ", buyInChip=" + buyInChip + ", buyInGem=" + buyInGem + ", startChip=" + startChip + ", startBlindLevel=" + startBlindLevel + ", blindUp=" + blindUp + ", addOnCost=" + addOnCost  + ", addOnReceive=" + addOnReceive + ", openDate=" + openDate + ", closeDate=" + closeDate + ", reward=" + reward +  "]";
			
		}
		
		public override string ToString () {
			return toString();
		}
		
	}
}
