/*
 * Carries a user's profile and balances as a SmartFox-serializable value: account identity,
 * display and personal details, experience, level and rank, the chip, gem and credit balances, the
 * last room joined, the last free spin time and resetPwd. It is a plain holder with one getter and
 * one setter per field and no logic linking them. The full constructor takes all eighteen values
 * in field order.
 */
namespace com.dalneVex.valvaNix.common.networkObject 
{
	using Sfs2X.Protocol.Serialization;
	
	public class UserData : SerializableSFSType 
	{
		/// <summary>
		/// None of the string fields has an initializer, so a default-constructed instance holds
		/// null in each of them until a setter or the serializer fills it.
		/// </summary>
		private int userId;
		private string facebookId;
		private string username;
		private string accountType;
		private string displayName;
		private string sex;
		private string profilePicName;
		/// <summary>
		/// birthDate is kept as text, and no date parsing happens in this class.
		/// </summary>
		private string birthDate;
		private string country;

		/// <summary>
		/// exp and the balances are long, while level and rank are int; moving a long value into an
		/// int field needs an explicit cast and can truncate.
		/// </summary>
		private long exp;
		private int level;
		private int rank;

		private long chip;
		private long gem;
		private long credit;

		private string lastJoinRoom;

		/// <summary>
		/// lastFreeSpinTime is also a string and is returned exactly as stored, so any time
		/// comparison must parse it first.
		/// </summary>
		private string lastFreeSpinTime;
		private string resetPwd;

		public UserData() {}

		/// <summary>
		/// Parameters follow declaration order exactly, with exp, chip, gem and credit as long, so
		/// positional calls match the fields one for one.
		/// </summary>
		public UserData(int userId, string facebookId, string username, string accountType, string displayName, string sex, string profilePicName, string birthDate, string country, long exp, int level, int rank, long chip, long gem, long credit, string lastJoinRoom, string lastFreeSpinTime, string resetPwd) 
		{
			this.userId = userId;
			this.facebookId = facebookId;
			this.username = username;
			this.accountType = accountType;
			this.displayName = displayName;
			this.sex = sex;
			this.profilePicName = profilePicName;
			this.birthDate = birthDate;
			this.country = country;
			this.exp = exp;
			this.level = level;
			this.rank = rank;
			this.chip = chip;
			this.gem = gem;
			this.credit = credit;
			this.lastJoinRoom = lastJoinRoom;
			this.lastFreeSpinTime = lastFreeSpinTime;
			this.resetPwd = resetPwd;
		}

		public int getUserId() {
			return userId;
		}
		public void setUserId(int userId) {
			this.userId = userId;
		}
		public string getFacebookId() {
			return facebookId;
		}
		public void setFacebookId(string facebookId) {
			this.facebookId = facebookId;
		}
		public string getDisplayName() {
			return displayName;
		}
		public void setDisplayName(string displayName) {
			this.displayName = displayName;
		}
		public string getUsername() {
			return username;
		}
		public void setUsername(string username) {
			this.username = username;
		}
		public string getAccountType() {
			return accountType;
		}
		public void setAccountType(string accountType) {
			this.accountType = accountType;
		}
		public string getSex() {
			return sex;
		}
		public void setSex(string sex) {
			this.sex = sex;
		}
		public string getProfilePicName() {
			return profilePicName;
		}
		public void setProfilePicName(string profilePicName) {
			this.profilePicName = profilePicName;
		}
		public string getBirthDate() {
			return birthDate;
		}
		
		public void setBirthDate(string birthDate) {
			this.birthDate = birthDate;
		}
		public string getCountry() {
			return country;
		}
		public void setCountry(string country) {
			this.country = country;
		}
		public long getExp() {
			return exp;
		}
		public void setExp(long exp) {
			this.exp = exp;
		}
		public int getLevel() {
			return level;
		}
		public void setLevel(int level) {
			this.level = level;
		}
		public int getRank() {
			return rank;
		}
		public void setRank(int rank) {
			this.rank = rank;
		}
		public long getChip() {
			return chip;
		}
		public void setChip(long chip) {
			this.chip = chip;
		}
		public long getGem() {
			return gem;
		}
		public void setGem(long gem) {
			this.gem = gem;
		}
		public long getCredit() {
			return credit;
		}
		public void setCredit(long credit) {
			this.credit = credit;
		}
		public string getLastJoinRoom() {
			return lastJoinRoom;
		}
		public void setLastJoinRoom(string lastJoinRoom) {
			this.lastJoinRoom = lastJoinRoom;
		}
		public string getLastFreeSpinTime() {
			return lastFreeSpinTime;
		}
		public void setLastFreeSpinTime(string lastFreeSpinTime) {
			this.lastFreeSpinTime = lastFreeSpinTime;
		}
		public string getResetPwd() {
			return resetPwd;
		}
		public void setResetPwd(string resetPwd) {
			this.resetPwd = resetPwd;
		}

		public string toString() {
			// Lists all eighteen fields in declaration order, with null strings printed as empty;
			// ToString below returns this same text.
			return "UserData [userId=" + userId + ", facebookId=" + facebookId + ", username=" + username + ", accountType=" + accountType + ", displayName=" + displayName + ", sex=" + sex + ", profilePicName=" + profilePicName + ", birthDate=" + birthDate + ", country=" + country + ", exp=" + exp + ", level=" + level + ", rank=" + rank + ", chip=" + chip + ", gem=" + gem + ", credit=" + credit + ", lastJoinRoom=" + lastJoinRoom + ", lastFreeSpinTime=" + lastFreeSpinTime + ", resetPwd=" + resetPwd + "]";
		}
		
		public override string ToString () {
			return toString();
		}

	}
}
