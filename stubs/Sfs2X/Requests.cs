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
		public override string ToString() { return GetType().Name; }
	}

	public class LoginRequest : BaseRequest
	{
		private readonly string userName, password, zoneName;
		private readonly ISFSObject parameters;
		public LoginRequest(string userName, string password, string zoneName, ISFSObject parameters = null)
		{
			this.userName = userName; this.password = password; this.zoneName = zoneName; this.parameters = parameters;
		}
		internal override void Execute(SfsServer server, SmartFox sfs, ServerUser user)
		{
			server.Login(sfs, userName, password, zoneName, parameters ?? new SFSObject());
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
		public override string ToString() { return "ExtensionRequest " + cmd + " " + string.Join(", ", parameters.GetKeys().Select(k => k + "=" + parameters.GetData(k).Data)); }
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
		public FindRoomsRequest(MatchExpression expr) { this.expr = expr; }
		internal override void Execute(SfsServer server, SmartFox sfs, ServerUser user)
		{
			sfs.Enqueue(SFSEvent.ROOM_FIND_RESULT, "rooms", server.FindRooms(user.Zone, expr, null));
		}
	}

	public class JoinRoomRequest : BaseRequest
	{
		private readonly string name, pass;
		private readonly bool asSpectator;
		// Joins the room of that name and leaves the last joined room (roomIdToLeave null).
		public JoinRoomRequest(string name, string pass, int? roomIdToLeave, bool asSpectator)
		{
			// roomIdToLeave is ignored, so after a successful join the last joined room is always
			// left, unlike SmartFox, where the given id names the room to leave and a negative id
			// leaves none.
			this.name = name; this.pass = pass; this.asSpectator = asSpectator;
		}
		internal override void Execute(SfsServer server, SmartFox sfs, ServerUser user)
		{
			ServerRoom room = user.Zone.GetRoomByName(name);
			if (room == null) { sfs.Enqueue(SFSEvent.ROOM_JOIN_ERROR, "errorMessage", "Room " + name + " does not exist", "errorCode", (short)19); return; }
			ServerRoom leave = user.LastJoinedRoom;
			if (server.JoinRoom(user, room, pass, asSpectator) && leave != null && leave != room) server.LeaveRoom(user, leave, true, true);
		}
	}

	public class LeaveRoomRequest : BaseRequest
	{
		internal override void Execute(SfsServer server, SmartFox sfs, ServerUser user)
		{
			if (user.LastJoinedRoom != null) server.LeaveRoom(user, user.LastJoinedRoom, true, true);
		}
	}

	public class SetRoomVariablesRequest : BaseRequest
	{
		private readonly List<RoomVariable> vars;
		public SetRoomVariablesRequest(List<RoomVariable> roomVariables) { vars = roomVariables; }
		internal override void Execute(SfsServer server, SmartFox sfs, ServerUser user)
		{
			if (user.LastJoinedRoom != null) server.SetRoomVariables(user.LastJoinedRoom, vars);
			else sfs.Log(Sfs2X.Logging.LogLevel.WARN, "SetRoomVariablesRequest: not joined in a room");
		}
	}

	public class PlayerToSpectatorRequest : BaseRequest
	{
		internal override void Execute(SfsServer server, SmartFox sfs, ServerUser user)
		{
			ServerRoom r = user.LastJoinedRoom;
			if (server.PlayerToSpectator(user, r)) GameExtension.onPlayerToSpectator(user, r);
		}
	}
}

namespace Sfs2X.Requests.Game
{
	// Settings object only (kept by the game's settings screen).
	public class SFSGameSettings
	{
		/// <summary>
		/// Only a name, two limits and a variable list are kept here, whereas SmartFox's
		/// SFSGameSettings extends RoomSettings and carries many more game-room options.
		/// </summary>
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
		// Joins, as a player, the first game room of the given groups that matches and has a free player slot and no password.
		public QuickJoinGameRequest(MatchExpression matchExpression, List<string> whereToSearch)
		{
			expr = matchExpression; groups = whereToSearch;
		}
		internal override void Execute(SfsServer server, SmartFox sfs, ServerUser user)
		{
			ServerRoom room = server.FindRooms(user.Zone, expr, groups)
				.FirstOrDefault(r => r.IsGame && string.IsNullOrEmpty(r.Password) && r.Players.Count < r.MaxUsers && !r.Users.Contains(user));
			if (room == null) { sfs.Enqueue(SFSEvent.ROOM_JOIN_ERROR, "errorMessage", "No room matches the quick join expression", "errorCode", (short)20); return; }
			ServerRoom leave = user.LastJoinedRoom;
			if (server.JoinRoom(user, room, null, false) && leave != null) server.LeaveRoom(user, leave, true, true);
		}
	}
}
