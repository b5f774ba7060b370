namespace com.dalneVex.valvaNix.client.gameUiController.tournamentUi {
	/// <summary>
	/// What the last room search found of tournaments: how many rooms it returned and the first
	/// one's name ("null" when none was a tournament room).
	/// </summary>
	public class TournamentListProperties {
		public int roomAmount;
		public string roomName;
	}
}
