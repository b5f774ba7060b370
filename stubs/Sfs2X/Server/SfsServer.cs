// Server stand-in core: the in-process game server's own part (zones, users, rooms, groups, variables, events to clients), in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Match;
using Sfs2X.Entities.Variables;
using Sfs2X.Protocol.Serialization;

namespace Sfs2X.Server
{
	public class ServerZone
	{
		public string Name;
		public List<ServerUser> Users = new List<ServerUser>();
		public List<ServerRoom> Rooms = new List<ServerRoom>();
		public ServerRoom GetRoomByName(string name) { return Rooms.FirstOrDefault(r => r.Name == name); }
		public ServerUser GetUserByName(string name) { return Users.FirstOrDefault(u => u.Name == name); }
	}

	public class ServerUser
	{
		public int Id;
		public string Name;
		public ServerZone Zone;
		public List<ServerRoom> JoinedRooms = new List<ServerRoom>();
		public ServerRoom LastJoinedRoom;
		public Dictionary<string, UserVariable> Variables = new Dictionary<string, UserVariable>();
		public Dictionary<string, object> Properties = new Dictionary<string, object>();
		public List<string> SubscribedGroups = new List<string> { "default" };
		public SmartFox Client;
		internal readonly Dictionary<ServerRoom, int> playerIds = new Dictionary<ServerRoom, int>();
		public bool IsPlayerIn(ServerRoom r) { return GetPlayerId(r) > 0; }
		public int GetPlayerId(ServerRoom r) { int id; return r != null && playerIds.TryGetValue(r, out id) ? id : 0; }
		public override string ToString() { return Name + " (id " + Id + ")"; }
	}

	public class ServerRoom
	{
		public int Id;
		public string Name, GroupId, Password;
		public int MaxUsers, MaxSpectators;
		public bool IsGame, IsDynamic;
		public ServerZone Zone;
		public List<ServerUser> Users = new List<ServerUser>();
		public Dictionary<string, RoomVariable> Variables = new Dictionary<string, RoomVariable>();
		public List<ServerUser> Players { get { return Users.Where(u => u.IsPlayerIn(this)).ToList(); } }
		public List<ServerUser> Spectators { get { return IsGame ? Users.Where(u => !u.IsPlayerIn(this)).ToList() : new List<ServerUser>(); } }
		public override string ToString() { return Name + " (id " + Id + ", group " + GroupId + ")"; }
	}

	public class SfsServer
	{
		private static SfsServer instance;
		public static SfsServer Instance { get { return instance ?? (instance = new SfsServer()); } }
		public static void Reset() { instance = new SfsServer(); }

		public List<ServerZone> Zones { get; private set; }
		public Assembly GameAssembly { get { return DefaultSFSDataSerializer.RunningAssembly; } }
		private readonly Dictionary<SmartFox, byte[]> sessionKeys = new Dictionary<SmartFox, byte[]>();
		private int lastUserId, lastRoomId;

		public SfsServer()
		{
			// The zones are fixed to these two names and start empty, whereas a real
			// SmartFoxServer loads its zones from its configuration.
			Zones = new List<ServerZone> { new ServerZone { Name = "PreOnlinePokerGame" }, new ServerZone { Name = "OnlinePokerGame" } };
		}

		public ServerZone GetZone(string name) { return Zones.FirstOrDefault(z => z.Name == name); }
		public ServerUser UserOf(SmartFox client) { return client != null && client.server == this ? client.user : null; }

		private static void Emit(ServerUser to, string type, params object[] kv) { if (to.Client != null) to.Client.Enqueue(type, kv); }
		private static void Emit(IEnumerable<ServerUser> to, string type, params object[] kv) { foreach (ServerUser u in to.ToList()) Emit(u, type, kv); }
		private static IEnumerable<ServerUser> Subscribers(ServerRoom r) { return r.Zone.Users.Where(u => u.SubscribedGroups.Contains(r.GroupId)); }

		// ---- connection, crypto, login ----
		internal void Connect(SmartFox c) { HttpStandIn.ensureStarted(); }

		internal byte[] ExchangeKeys(SmartFox c, byte[] clientPublicKey)
		{
			using (ECDiffieHellman ecdh = ECDiffieHellman.Create())
			using (ECDiffieHellman peer = ECDiffieHellman.Create())
			{
				peer.ImportSubjectPublicKeyInfo(clientPublicKey, out _);
				sessionKeys[c] = ecdh.DeriveKeyFromHash(peer.PublicKey, HashAlgorithmName.SHA256);
				return ecdh.PublicKey.ExportSubjectPublicKeyInfo();
			}
		}
		internal bool CheckKey(SmartFox c, byte[] key) { byte[] k; return sessionKeys.TryGetValue(c, out k) && k.SequenceEqual(key); }

		internal void Login(SmartFox c, string name, string password, string zoneName, ISFSObject prm)
		{
			ServerZone zone = GetZone(zoneName);
			ISFSObject data = null;
			string err = null;
			short code = 0;
			if (zone == null) { err = "Zone " + zoneName + " does not exist"; code = 2; }
			else if (c.user != null) { err = "Already logged in"; code = 6; }
			else
			{
				data = GameExtension.handleLogin(zone, ref name, password, prm, out err);
				if (err != null) code = 1;
				if (err == null && zone.GetUserByName(name) != null) { err = "User " + name + " is already logged in"; code = 9; }
			}
			if (err != null) { c.Enqueue(SFSEvent.LOGIN_ERROR, "errorMessage", err, "errorCode", code); return; }
			ServerUser u = new ServerUser { Id = ++lastUserId, Name = name, Zone = zone, Client = c };
			zone.Users.Add(u);
			c.user = c.me = u;
			c.Enqueue(SFSEvent.LOGIN, "user", u, "data", data ?? new SFSObject(), "zone", zone.Name);
			GameExtension.onUserLoggedIn(u, prm);
		}

		// Takes the user out of its rooms (the others get USER_EXIT_ROOM) and out of the zone.
		private void RemoveUser(ServerUser u)
		{
			foreach (ServerRoom r in u.JoinedRooms.ToList()) LeaveRoom(u, r, false, false);
			u.Zone.Users.Remove(u);
			if (u.Client != null && u.Client.user == u) {
				HttpStandIn.signOut(u.Client.SessionToken);
				u.Client.user = null;
			}
		}

		internal void Logout(ServerUser u)
		{
			RemoveUser(u);
			Emit(u, SFSEvent.LOGOUT, "zoneName", u.Zone.Name);
		}

		internal void Drop(SmartFox c, string reason)
		{
			if (c.user != null) {
				GameExtension.onUserDropped(c.user, reason);
				RemoveUser(c.user);
			}
			sessionKeys.Remove(c);
			c.Closed(reason);
		}

		public void Kick(ServerUser user, string reason)
		{
			if (user.Client != null && user.Client.user == user) Drop(user.Client, reason);
			else if (user.Zone.Users.Contains(user)) RemoveUser(user);
		}

		// ---- extension replies ----
		public void SendExtensionResponse(ServerUser to, string cmd, ISFSObject parameters, ServerRoom room = null)
		{
			if (room == null) Emit(to, SFSEvent.EXTENSION_RESPONSE, "cmd", cmd, "params", parameters ?? new SFSObject());
			else Emit(to, SFSEvent.EXTENSION_RESPONSE, "cmd", cmd, "params", parameters ?? new SFSObject(), "room", room, "sourceRoom", room.Id);
		}
		public void SendToRoom(ServerRoom room, string cmd, ISFSObject parameters)
		{
			foreach (ServerUser u in room.Users.ToList()) SendExtensionResponse(u, cmd, parameters, room);
		}
		public void SendToZone(ServerZone zone, string cmd, ISFSObject parameters)
		{
			foreach (ServerUser u in zone.Users.ToList()) SendExtensionResponse(u, cmd, parameters);
		}

		// ---- groups and searches ----
		internal void SubscribeGroup(ServerUser u, string groupId)
		{
			if (string.IsNullOrEmpty(groupId)) Emit(u, SFSEvent.ROOM_GROUP_SUBSCRIBE_ERROR, "errorMessage", "Unknown room group", "errorCode", (short)16);
			else if (u.SubscribedGroups.Contains(groupId))
				Emit(u, SFSEvent.ROOM_GROUP_SUBSCRIBE_ERROR, "errorMessage", "Already subscribed to group " + groupId, "errorCode", (short)17);
			else
			{
				u.SubscribedGroups.Add(groupId);
				Emit(u, SFSEvent.ROOM_GROUP_SUBSCRIBE, "groupId", groupId, "newRooms", u.Zone.Rooms.Where(r => r.GroupId == groupId).ToList());
			}
		}

		internal void UnsubscribeGroup(ServerUser u, string groupId)
		{
			if (!u.SubscribedGroups.Remove(groupId ?? ""))
				Emit(u, SFSEvent.ROOM_GROUP_UNSUBSCRIBE_ERROR, "errorMessage", "Not subscribed to group " + groupId, "errorCode", (short)18);
			else Emit(u, SFSEvent.ROOM_GROUP_UNSUBSCRIBE, "groupId", groupId);
		}

		// Rooms of the zone (of the given groups when not null) matching the expression.
		public List<ServerRoom> FindRooms(ServerZone zone, MatchExpression expr, List<string> groups)
		{
			return zone.Rooms.Where(r => (groups == null || groups.Contains(r.GroupId)) && (expr == null || expr.Matches(n => Lookup(r, n)))).ToList();
		}

		private static object Lookup(ServerRoom r, string name)
		{
			switch (name)
			{
				case RoomProperties.GROUP_ID: return r.GroupId;
				case RoomProperties.MAX_USERS: return r.MaxUsers;
				case RoomProperties.IS_PRIVATE: return !string.IsNullOrEmpty(r.Password);
				case RoomProperties.HAS_FREE_PLAYER_SLOTS: return (r.IsGame ? r.Players.Count : r.Users.Count) < r.MaxUsers;
			}
			RoomVariable v;
			return r.Variables.TryGetValue(name, out v) ? v.Value : null;
		}

		// ---- rooms ----
		public ServerRoom CreateRoom(ServerZone zone, ServerUser owner, string name, string groupId, string password,
			int maxUsers, int maxSpectators, bool isGame, List<RoomVariable> variables)
		{
			if (string.IsNullOrEmpty(name) || zone.GetRoomByName(name) != null)
			{
				if (owner != null) Emit(owner, SFSEvent.ROOM_CREATION_ERROR, "errorMessage", "A room named " + name + " already exists", "errorCode", (short)12);
				return null;
			}
			ServerRoom r = new ServerRoom { Id = ++lastRoomId, Name = name, GroupId = groupId ?? "default", Password = password ?? "",
				MaxUsers = maxUsers, MaxSpectators = maxSpectators, IsGame = isGame, IsDynamic = owner != null, Zone = zone };
			foreach (RoomVariable v in variables ?? new List<RoomVariable>()) if (!v.IsNull()) r.Variables[v.Name] = v;
			zone.Rooms.Add(r);
			Emit(Subscribers(r), SFSEvent.ROOM_ADD, "room", r);
			return r;
		}

		public void RemoveRoom(ServerRoom room)
		{
			foreach (ServerUser u in room.Users.ToList()) LeaveRoom(u, room);
			if (room.Zone.Rooms.Remove(room)) Emit(Subscribers(room), SFSEvent.ROOM_REMOVE, "room", room);
		}

		private void CountChange(ServerRoom r)
		{
			Emit(Subscribers(r), SFSEvent.USER_COUNT_CHANGE, "room", r, "uCount", r.IsGame ? r.Players.Count : r.Users.Count, "sCount", r.Spectators.Count);
		}

		private static int FreePlayerId(ServerRoom r)
		{
			int id = 1;
			while (r.Users.Any(u => u.GetPlayerId(r) == id)) id++;
			return id;
		}

		public bool JoinRoom(ServerUser user, ServerRoom room, string password, bool asSpectator)
		{
			string err = null;
			short code = 0;
			asSpectator = asSpectator && room.IsGame;
			if (room.Users.Contains(user)) { err = "Already joined in room " + room.Name; code = 21; }
			else if (!string.IsNullOrEmpty(room.Password) && room.Password != password) { err = "Wrong password for room " + room.Name; code = 22; }
			else if (asSpectator ? room.Spectators.Count >= room.MaxSpectators : (room.IsGame ? room.Players.Count : room.Users.Count) >= room.MaxUsers)
			{ err = "Room " + room.Name + " is full"; code = 20; }
			if (err != null) { Emit(user, SFSEvent.ROOM_JOIN_ERROR, "errorMessage", err, "errorCode", code); return false; }
			List<ServerUser> others = room.Users.ToList();
			if (room.IsGame && !asSpectator) user.playerIds[room] = FreePlayerId(room);
			room.Users.Add(user);
			user.JoinedRooms.Add(room);
			user.LastJoinedRoom = room;
			Emit(user, SFSEvent.ROOM_JOIN, "room", room);
			Emit(others, SFSEvent.USER_ENTER_ROOM, "user", user, "room", room);
			CountChange(room);
			GameExtension.onUserJoinedRoom(user, room);
			return true;
		}

		public void LeaveRoom(ServerUser user, ServerRoom room) { LeaveRoom(user, room, true, false); }

		// byRequest: the user asked to leave (LeaveRoomRequest or the leave part of a join); the game extension is told either way.
		internal void LeaveRoom(ServerUser user, ServerRoom room, bool notifySelf, bool byRequest)
		{
			if (!room.Users.Contains(user)) return;
			List<ServerUser> to = room.Users.Where(u => notifySelf || u != user).ToList();
			room.Users.Remove(user);
			user.playerIds.Remove(room);
			user.JoinedRooms.Remove(room);
			if (user.LastJoinedRoom == room) user.LastJoinedRoom = user.JoinedRooms.LastOrDefault();
			Emit(to, SFSEvent.USER_EXIT_ROOM, "user", user, "room", room);
			CountChange(room);
			GameExtension.onUserLeftRoom(user, room, byRequest);
			if (room.IsDynamic && room.IsGame && room.Users.Count == 0) RemoveRoom(room);
		}

		// ---- variables ----
		public void SetRoomVariables(ServerRoom room, List<RoomVariable> variables)
		{
			ArrayList changed = new ArrayList();
			foreach (RoomVariable v in variables)
			{
				if (v.IsNull()) room.Variables.Remove(v.Name);
				else room.Variables[v.Name] = v;
				changed.Add(v.Name);
			}
			Emit(room.Users, SFSEvent.ROOM_VARIABLES_UPDATE, "room", room, "changedVars", changed);
		}

		public void SetUserVariables(ServerUser user, List<UserVariable> variables)
		{
			ArrayList changed = new ArrayList();
			foreach (UserVariable v in variables)
			{
				if (v.IsNull()) user.Variables.Remove(v.Name);
				else user.Variables[v.Name] = v;
				changed.Add(v.Name);
			}
			IEnumerable<ServerUser> to = new[] { user }.Concat(user.JoinedRooms.SelectMany(r => r.Users)).Distinct();
			Emit(to, SFSEvent.USER_VARIABLES_UPDATE, "user", user, "changedVars", changed);
		}

		// ---- player / spectator switches ----
		public bool SpectatorToPlayer(ServerUser user, ServerRoom room)
		{
			string err = room == null || !room.IsGame || !room.Users.Contains(user) ? "Not a spectator in a game room"
				: user.IsPlayerIn(room) ? "Already a player" : room.Players.Count >= room.MaxUsers ? "No free player slot" : null;
			if (err != null) { Emit(user, SFSEvent.SPECTATOR_TO_PLAYER_ERROR, "errorMessage", err, "errorCode", (short)19); return false; }
			int id = FreePlayerId(room);
			user.playerIds[room] = id;
			Emit(room.Users, SFSEvent.SPECTATOR_TO_PLAYER, "room", room, "user", user, "playerId", id);
			CountChange(room);
			return true;
		}

		public bool PlayerToSpectator(ServerUser user, ServerRoom room)
		{
			string err = room == null || !user.IsPlayerIn(room) ? "Not a player in this room"
				: room.Spectators.Count >= room.MaxSpectators ? "No free spectator slot" : null;
			if (err != null) { Emit(user, SFSEvent.PLAYER_TO_SPECTATOR_ERROR, "errorMessage", err, "errorCode", (short)19); return false; }
			user.playerIds.Remove(room);
			Emit(room.Users, SFSEvent.PLAYER_TO_SPECTATOR, "room", room, "user", user);
			CountChange(room);
			return true;
		}
	}
}
