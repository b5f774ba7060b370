// SmartFox client API replacement: request objects; each one is carried out by the in-process server (Sfs2X.Server) when sent.
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Match;
using Sfs2X.Entities.Variables;
using Sfs2X.Server;

namespace Sfs2X.Requests
{
	public interface IRequest { }

	public abstract class BaseRequest : IRequest
	{
		// `user` is null only for a LoginRequest sent before logging in.
		internal abstract void Execute(SfsServer server, SmartFox sfs, ServerUser user);
	}

	public class LoginRequest : BaseRequest
	{
		private readonly string userName, password, zoneName;
		private readonly ISFSObject parameters;
		public LoginRequest(string userName, string password = "", string zoneName = null, ISFSObject parameters = null)
		{
			this.userName = userName; this.password = password; this.zoneName = zoneName; this.parameters = parameters;
		}
		internal override void Execute(SfsServer server, SmartFox sfs, ServerUser user)
		{
			server.Login(sfs, userName ?? "", password ?? "", zoneName ?? sfs.Config?.Zone, parameters ?? new SFSObject());
		}
	}

	public class LogoutRequest : BaseRequest
	{
		internal override void Execute(SfsServer server, SmartFox sfs, ServerUser user) { server.Logout(user); }
	}

	public class ExtensionRequest : BaseRequest
	{
		private readonly string cmd;
		private readonly ISFSObject parameters;
		private readonly Room room;
		public ExtensionRequest(string extCmd, ISFSObject parameters, Room room = null) { cmd = extCmd; this.parameters = parameters ?? new SFSObject(); this.room = room; }
		internal override void Execute(SfsServer server, SmartFox sfs, ServerUser user)
		{
			GameExtension.handleRequest(server, user, cmd, parameters, room?.sr);
		}
	}

	public class SubscribeRoomGroupRequest : BaseRequest
	{
		private readonly string groupId;
		public SubscribeRoomGroupRequest(string groupId) { this.groupId = groupId; }
		internal override void Execute(SfsServer server, SmartFox sfs, ServerUser user) { server.SubscribeGroup(user, groupId); }
	}

	public class UnsubscribeRoomGroupRequest : BaseRequest
	{
		private readonly string groupId;
		public UnsubscribeRoomGroupRequest(string groupId) { this.groupId = groupId; }
		internal override void Execute(SfsServer server, SmartFox sfs, ServerUser user) { server.UnsubscribeGroup(user, groupId); }
	}

	public class FindRoomsRequest : BaseRequest
	{
		private readonly MatchExpression expr;
		private readonly string groupId;
		private readonly int limit;
		public FindRoomsRequest(MatchExpression expr, string groupId = null, int limit = 0) { this.expr = expr; this.groupId = groupId; this.limit = limit; }
		internal override void Execute(SfsServer server, SmartFox sfs, ServerUser user)
		{
			List<ServerRoom> found = server.FindRooms(user.Zone, expr, groupId == null ? null : new List<string> { groupId });
			if (limit > 0) found = found.Take(limit).ToList();
			sfs.Enqueue(SFSEvent.ROOM_FIND_RESULT, "rooms", found);
		}
	}

	public class JoinRoomRequest : BaseRequest
	{
		private readonly object id;
		private readonly string pass;
		private readonly int? roomIdToLeave;
		private readonly bool asSpectator;
		// id: a room id (int) or name (string). roomIdToLeave: null leaves the last joined room, a negative id leaves none.
		public JoinRoomRequest(object id, string pass = null, int? roomIdToLeave = null, bool asSpectator = false)
		{
			this.id = id; this.pass = pass; this.roomIdToLeave = roomIdToLeave; this.asSpectator = asSpectator;
		}
		internal override void Execute(SfsServer server, SmartFox sfs, ServerUser user)
		{
			ServerRoom room = id is Room r ? r.sr : id is int n ? user.Zone.GetRoomById(n) : user.Zone.GetRoomByName(id as string);
			if (room == null) { sfs.Enqueue(SFSEvent.ROOM_JOIN_ERROR, "errorMessage", "Room " + id + " does not exist", "errorCode", (short)19); return; }
			ServerRoom leave = roomIdToLeave == null ? user.LastJoinedRoom : user.Zone.GetRoomById(roomIdToLeave.Value);
			if (server.JoinRoom(user, room, pass, asSpectator) && leave != null && leave != room) server.LeaveRoom(user, leave, true, true);
		}
	}

	public class LeaveRoomRequest : BaseRequest
	{
		private readonly Room room;
		public LeaveRoomRequest(Room room = null) { this.room = room; }
		internal override void Execute(SfsServer server, SmartFox sfs, ServerUser user)
		{
			ServerRoom r = room?.sr ?? user.LastJoinedRoom;
			if (r != null) server.LeaveRoom(user, r, true, true);
		}
	}

	public class SetRoomVariablesRequest : BaseRequest
	{
		private readonly List<RoomVariable> vars;
		private readonly Room room;
		public SetRoomVariablesRequest(List<RoomVariable> roomVariables, Room room = null) { vars = roomVariables; this.room = room; }
		internal override void Execute(SfsServer server, SmartFox sfs, ServerUser user)
		{
			ServerRoom r = room?.sr ?? user.LastJoinedRoom;
			if (r != null && r.Users.Contains(user)) server.SetRoomVariables(r, vars);
			else sfs.Log(Sfs2X.Logging.LogLevel.WARN, "SetRoomVariablesRequest: not joined in the target room");
		}
	}

	public class PlayerToSpectatorRequest : BaseRequest
	{
		private readonly Room room;
		public PlayerToSpectatorRequest(Room targetRoom = null) { room = targetRoom; }
		internal override void Execute(SfsServer server, SmartFox sfs, ServerUser user)
		{
			ServerRoom r = room?.sr ?? user.LastJoinedRoom;
			if (server.PlayerToSpectator(user, r)) GameExtension.onPlayerToSpectator(user, r);
		}
	}
}

namespace Sfs2X.Requests.Game
{
	// Settings object only (kept by the game's settings screen).
	public class SFSGameSettings
	{
		public SFSGameSettings(string name) { Name = name; Variables = new List<RoomVariable>(); }
		public string Name { get; set; }
		public short MaxUsers { get; set; }
		public short MaxVariables { get; set; }
		public List<RoomVariable> Variables { get; set; }
	}

	public class QuickJoinGameRequest : BaseRequest
	{
		private readonly MatchExpression expr;
		private readonly List<string> groups;
		private readonly Room roomToLeave;
		// Joins, as a player, the first game room of the given groups that matches and has a free player slot and no password.
		public QuickJoinGameRequest(MatchExpression matchExpression, List<string> whereToSearch, Room roomToLeave = null)
		{
			expr = matchExpression; groups = whereToSearch; this.roomToLeave = roomToLeave;
		}
		internal override void Execute(SfsServer server, SmartFox sfs, ServerUser user)
		{
			ServerRoom room = server.FindRooms(user.Zone, expr, groups)
				.FirstOrDefault(r => r.IsGame && string.IsNullOrEmpty(r.Password) && r.Players.Count < r.MaxUsers && !r.Users.Contains(user));
			if (room == null) { sfs.Enqueue(SFSEvent.ROOM_JOIN_ERROR, "errorMessage", "No room matches the quick join expression", "errorCode", (short)20); return; }
			ServerRoom leave = roomToLeave?.sr ?? user.LastJoinedRoom;
			if (server.JoinRoom(user, room, null, false) && leave != null) server.LeaveRoom(user, leave, true, true);
		}
	}
}
