// Server stand-in (operator commands): the host's "server …" lines play the game server's part (variables, replies)
// for the most recently connected client, drop a user's connection with a reason, and list the rooms and users.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Server
{
	public static class ServerConsole
	{
		const string usage = "server roomvar <name> <json> | uservar <user> <name> <json> | send <cmd> <json> | disconnect <user> <reason> | rooms | users";

		public static string execute(string line)
		{
			string[] w = (line ?? "").Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
			string rest = w.Length > 1 ? w[1] : "";
			SfsServer server = SfsServer.Instance;
			ServerUser me = server.UserOf(SmartFox.LastCreated);
			try {
				switch (w.Length > 0 ? w[0] : "") {
					case "roomvar": {
						string[] a = Args(rest, 2);
						ServerRoom room = me?.LastJoinedRoom;
						if (room == null) return "no joined room";
						server.SetRoomVariables(room, new List<RoomVariable> { new SFSRoomVariable(a[0], VarValue(a[1])) });
						return "room " + room.Name + ": " + a[0] + " set";
					}
					case "uservar": {
						string[] a = Args(rest, 3);
						ServerUser u = UserNamed(server, a[0]);
						if (u == null) return "no user " + a[0];
						server.SetUserVariables(u, new List<UserVariable> { new SFSUserVariable(a[1], VarValue(a[2])) });
						return "user " + u.Name + ": " + a[1] + " set";
					}
					case "send": {
						string[] a = Args(rest, 2);
						if (me == null) return "no logged-in client";
						if (!(GameData.ToSfs(Parse(a[1])) is ISFSObject o)) return "the parameters must be a JSON object";
						server.SendExtensionResponse(me, a[0], o, me.LastJoinedRoom);
						return "sent " + a[0] + " to " + me.Name;
					}
					case "disconnect": {
						string[] a = Args(rest, 2);
						ServerUser u = UserNamed(server, a[0]);
						if (u == null) return "no user " + a[0];
						server.Kick(u, a[1]);
						return "user " + u.Name + " disconnected: " + a[1];
					}
					case "rooms": {
						StringBuilder sb = new StringBuilder();
						foreach (ServerRoom r in server.Zones.SelectMany(z => z.Rooms)) {
							sb.AppendLine(r.Zone.Name + " / " + r.Name + " [" + r.GroupId + "] players: " + Names(r.Players) + " spectators: " + Names(r.Spectators)
								+ " vars: " + string.Join(", ", r.Variables.Values.Select(v => v.Name + "=" + Show(v.Value))));
						}
						return sb.Length == 0 ? "no rooms" : sb.ToString().TrimEnd();
					}
					case "users": {
						StringBuilder sb = new StringBuilder();
						foreach (ServerUser u in server.Zones.SelectMany(z => z.Users)) {
							sb.AppendLine(u.Zone.Name + " " + u.Id + " " + u.Name + " rooms: " + string.Join(",", u.JoinedRooms.Select(r => r.Name)));
						}
						return sb.Length == 0 ? "no users" : sb.ToString().TrimEnd();
					}
					default:
						return usage;
				}
			}
			catch (Exception e) {
				return "error: " + e.Message;
			}
		}

		static ServerUser UserNamed(SfsServer server, string name) { return server.Zones.SelectMany(z => z.Users).FirstOrDefault(x => x.Name == name); }

		static string[] Args(string rest, int n)
		{
			string[] a = rest.Split((char[])null, n, StringSplitOptions.RemoveEmptyEntries);
			if (a.Length < n) throw new ArgumentException(usage);
			return a;
		}

		static object Parse(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json)) return GameData.Plain(doc.RootElement);
		}

		// A variable takes INT for an integral number, DOUBLE for a fraction, and SFSObject / SFSArray for objects / arrays.
		static object VarValue(string json)
		{
			object v = Parse(json);
			if (v is long l) return (double)l;
			return GameData.ToSfs(v);
		}

		static string Names(List<ServerUser> users)
		{
			return string.Join(",", users.Select(u => u.Name));
		}

		static string Show(object v)
		{
			if (v is ISFSArray a) return "[" + string.Join(",", Enumerable.Range(0, a.Size()).Select(i => Show(a.GetElementAt(i)))) + "]";
			if (v is ISFSObject o) return "{" + string.Join(",", o.GetKeys().Select(k => k + ":" + Show(o.GetData(k).Data))) + "}";
			if (v == null || v is string || v.GetType().IsPrimitive) return Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
			return v.GetType().Name + "{" + string.Join(",", v.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).Select(f => f.Name + ":" + Show(f.GetValue(v)))) + "}";
		}
	}
}
