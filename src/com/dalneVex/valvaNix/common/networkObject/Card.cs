/*
 * Represents a playing card, serialized through SmartFox classes, as two bytes: rank 2 to 14 with
 * the ace as 14, and suit 1 to 4 for club, diamond, heart and spade. Static helpers convert
 * between those bytes and text, and the instance formatters build on them. Unknown bytes print as
 * empty strings and unknown text parses to 0, so a bad value becomes blank text rather than an
 * error.
 */
namespace com.dalneVex.valvaNix.common.networkObject {
	using Sfs2X.Protocol.Serialization;

	public class Card : SerializableSFSType {

		private byte rank;
		private byte suit;

		/// <summary>
		/// Leaves rank and suit at 0, and both format as empty strings until they are set.
		/// </summary>
		public Card(){
		}

		public Card(byte rank, byte suit){
			this.rank = rank;
			this.suit = suit;
		}

		/// <summary>
		/// Parses through getRankByte and getSuitByte, so unrecognized text stores 0 in that field
		/// without raising an error.
		/// </summary>
		public Card(string rank, string suit){
			this.rank = getRankByte(rank);
			this.suit = getSuitByte (suit);
		}
		
		public byte getRank () {
			return rank;
		}
		public void setRank (byte rank) {
			this.rank = rank;
		}
		public byte getSuit () {
			return suit;
		}
		public void setSuit (byte suit) {
			this.suit = suit;
		}

		public static string getRankString(byte rank){
			switch (rank) {
			case 2 : 
				return "2";
			case 3 : 
				return "3";
			case 4 : 
				return "4";
			case 5 : 
				return "5";
			case 6 : 
				return "6";
			case 7 : 
				return "7";
			case 8 : 
				return "8";
			case 9 : 
				return "9";
			case 10 : 
				return "10"; 
			case 11 : 
				return "J";
			case 12 : 
				return "Q";
			case 13 : 
				return "K";
			case 14 : 
				return "A";
			default :
				return string.Empty;
			}
		}

		/// <summary>
		/// Ten is matched only as "10", and face letters match in either case; for example "q"
		/// gives 12, while "T" or " A" gives 0.
		/// </summary>
		public static byte getRankByte(string rank){
			if (rank == "2") {
				return (byte)2;
			} else if (rank == "3") {
				return (byte)3;
			} else if (rank == "4") {
				return (byte)4;
			} else if (rank == "5") {
				return (byte)5;
			} else if (rank == "6") {
				return (byte)6;
			} else if (rank == "7") {
				return (byte)7;
			} else if (rank == "8") {
				return (byte)8;
			} else if (rank == "9") {
				return (byte)9;
			} else if (rank == "10") {	
				return (byte)10;
			} else if (rank == "J" || rank == "j") {
				return (byte)11;
			} else if (rank == "Q" || rank == "q") {
				return (byte)12;
			} else if (rank == "K" || rank == "k") {
				return (byte)13;
			} else if (rank == "A" || rank == "a") {
				return (byte)14;
			} else {
				return (byte)0;
			}
		}

		public static string getSuitString(byte suit){
			switch (suit) {
			case 1 : 
				return "Club";
			case 2 : 
				return "Diamond";
			case 3 : 
				return "Heart";
			case 4 : 
				return "Spade";
			default :
				return string.Empty;
			}
		}

		public static string getShortSuitString(byte suit){
			switch (suit) {
			case 1 : 
				return "C";
			case 2 : 
				return "D";
			case 3 : 
				return "H";
			case 4 : 
				return "S";
			default :
				return string.Empty;
			}
		}

		/// <summary>
		/// Matches full names in lower, capitalized or upper case and the single letter in either
		/// case; mixed case such as "hEART" returns 0.
		/// </summary>
		public static byte getSuitByte(string suit){
			if (suit == "Club" || suit == "club" || suit == "CLUB" || suit == "C" || suit == "c") {
				return (byte)1;
			} else if (suit == "Diamond" || suit == "diamond" || suit == "DIAMOND" || suit == "D" || suit == "d") {
				return (byte)2;
			} else if (suit == "Heart" || suit == "heart" || suit == "HEART" || suit == "H" || suit == "h") {
				return (byte)3;
			} else if (suit == "Spade" || suit == "spade" || suit == "SPADE" || suit == "S" || suit == "s") {
				return (byte)4;
			} else {
				return (byte)0;
			}
		}

		/// <summary>
		/// Gives 1 for an ace so it can also count low, as in A-2-3-4-5; every other rank is
		/// returned unchanged.
		/// </summary>
		public byte getAlternateRank(){
			if (isAce ()) {
				return (byte)1;
			} else {
				return rank;
			}
		}

		public string toString () {
			return "Card [rank=" + getRankString(rank) + ", suit=" + getSuitString(suit) + "]";
		}

		/// <summary>
		/// Rank text followed by the suit letter: rank 14 with suit 3 gives "AH", and rank 10 with
		/// suit 1 gives "10C".
		/// </summary>
		public string toShortString() {
			return getRankString(rank) + getShortSuitString(suit);
		}

		/// <summary>
		/// String conversion uses the short form; the long bracketed form is only reached through
		/// toString.
		/// </summary>
		public override string ToString () {
			return toShortString ();
		}

		public bool isAce(){
			return rank == (byte)14;
		}

		public bool isKing(){
			return rank == (byte)13;
		}

		public bool isQueen(){
			return rank == (byte)12;
		}

		public bool isJack(){
			return rank == (byte)11;
		}

		public bool isTen(){
			return rank == (byte)10;
		}

		public bool isNine(){
			return rank == (byte)9;
		}

		public bool isEight(){
			return rank == (byte)8;
		}

		public bool isSeven(){
			return rank == (byte)7;
		}

		public bool isSix(){
			return rank == (byte)6;
		}

		public bool isFive(){
			return rank == (byte)5;
		}

		public bool isFour(){
			return rank == (byte)4;
		}

		public bool isThree(){
			return rank == (byte)3;
		}

		public bool isTwo(){
			return rank == (byte)2;
		}
	}
}
