/*
 * Keeps the client's shared game context in one lazily created instance: the local Player, the
 * active SmartFox room, the current game state, the subscribed room group and the tournament data.
 * Callers set and read these fields, and nothing here validates or clears them.
 */
namespace com.dalneVex.valvaNix.gameCore.mainGame
{
	using Sfs2X.Entities;
	using com.dalneVex.valvaNix.gameCore.player;
	using com.dalneVex.valvaNix.common.networkObject;
	
	public class GameManager
	{
		/// <summary>
		/// Declaration order matters: Player.addBetInGame compares states with &lt;=, so NONE,
		/// WAITING and STARTED all count as PREFLOP there.
		/// </summary>
		public enum GAMESTATE{NONE, WAITING, STARTED, PREFLOP, FLOP, TURN, RIVER, ENDED, RESULT}
	
		private static GameManager gameManager;
		private Room activeRoom;
		private Player player;
		/// <summary>
		/// Starts as NONE, the first enum value, until it is set.
		/// </summary>
		private GAMESTATE currentGameState;
		private string roomGroup;
		private Tournament currentTournamentData;

		private GameManager()
		{
		}
		
		public static GameManager getSingleton()
		{
			if(gameManager == null)
			{
				gameManager = new GameManager();
			}
			return gameManager;
		}

		public Player getPlayer(){
			return player;
		}

		public void setPlayer(Player player){
			this.player = player;
		}
	
		public void setActiveRoom(Room activeRoom){
			this.activeRoom = activeRoom;
		}

		public Room getActiveRoom(){
			return activeRoom;
		}

		public Tournament getTournamentData(){
			return currentTournamentData;
		}

		public void setTournamentData(Tournament tournamentData){
			currentTournamentData = tournamentData;
		}

		public void setCurrentGameState(GAMESTATE currentGameState){
			this.currentGameState = currentGameState;
		}

		public GAMESTATE getCurrentGameState(){
			return currentGameState;
		}

		public void setSubscribeRoomGroup(string roomGroup){
			this.roomGroup = roomGroup;
		}

		public string getSubscribeRoomGroup(){
			return roomGroup;
		}
	}
}
