// Server stand-in (game part): answers each zone and room extension command with the reply its listener parses
// (filled from the request, the user's record and gameData.json), and does SmartFoxServer's own action where the reply
// implies one (create room, seat a player, chat and broadcast delivery, kick). Dealing and turns are not simulated.
// A seated player whose connection drops for any reason but a kick or a ban keeps the seat: a login with resume, then
// a join of that room, seats the user again with the seat variables when the seat is still free.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Server
{
	public static class GameExtension
	{
		class Ctx
		{
			public SfsServer Server;
			public ServerUser User;
			public ISFSObject P;
			public ServerRoom Room;
			public GameData D;
			Dictionary<string, object> rec;
			// The user's record, fetched only by the commands that read it.
			public Dictionary<string, object> Rec { get { return rec ?? (rec = GameExtension.Rec(User)); } }
		}

		static readonly string[] seatVars = { "seatId", "stack", "bet", "action", "status", "holdCards", "currency", "autoRebuy", "rebuy" };

		static readonly Dictionary<string, string> replyNames = new Dictionary<string, string> { { "getTournament", "getTournamentDataRs" } };

		// request command → reply parameters (sent as <command>Rs unless renamed above; null = no reply or sent inside)
		static readonly Dictionary<string, Func<Ctx, ISFSObject>> commands = new Dictionary<string, Func<Ctx, ISFSObject>> {
			{ "keepAlive", c => null },
			{ "test", c => Ok() },
			{ "accRegister", Register },
			{ "accForgetPwd", c => c.D.FindUser("username", S(c, "username")) != null ? Ok() : Fail("userNotFound") },
			{ "linkFacebook", c => { c.Rec["facebookId"] = S(c, "facebookId"); return Ok(); } },
			{ "accChangePwd", c => Ok() },
			{ "getUserData", c => ForUser(c, r => Ok("userData", GameData.MakeClass("UserData", r))) },
			{ "getUserStatisticsData", c => ForUser(c, r => Ok("userStatisticsData", Statistics(r))) },
			{ "editUserData", EditUserData },
			{ "getShopItemList", c => Ok("items", c.D.ListOf("items").Select(i => GameData.MakeClass("Item", (Dictionary<string, object>)i)).ToList()) },
			{ "buyItemWithGem", BuyWithGem },
			{ "buyItemWithCash", BuyWithCash },
			{ "freeSpin", FreeSpin },
			{ "luckySpin", LuckySpin },
			{ "createRoom", CreateRoom },
			{ "sitDown", SitDown },
			{ "startGame", c => Ok() },
			{ "startTurn", c => Ok() },
			{ "fold", c => Ok() },
			{ "check", c => Ok() },
			{ "call", c => Ok() },
			{ "bet", c => Ok() },
			{ "raise", c => Ok() },
			{ "tipTheDealer", TipTheDealer },
			{ "sendPublicChatMessage", Chat },
			{ "requestAddOn", AddOn },
			{ "requestReward", c => Ok("rewardChip", 0, "rewardGem", 0, "rewardCredit", 0, "rank", (int)Num(c.Rec, "rank")) },
			{ "getMyGlobalRank", c => Ranks(new[] { c.Rec }) },
			{ "getTopGlobalRank", c => Ranks(c.D.Users.Take(10)) },
			{ "getTournament", c => Ok("tournamentData", c.D.ListOf("tournaments").Select(t => GameData.MakeClass("Tournament", (Dictionary<string, object>)t)).ToList()) },
			{ "startTournament", StartTournament },
			{ "checkBuyInRequirement", c => Ok("payResult", true) },
			{ "sendBroadcastMessage", c => { c.Server.SendToZone(c.User.Zone, "broadcastMessageBc", Obj("message", S(c, "message"))); return Ok(); } },
			{ "sendResetBroadcastMessage", c => Ok() },
			{ "sendNotiMessage", c => Ok() },
			{ "kickUser", Kick },
		};

		public static ISFSObject handleLogin(ServerZone zone, ref string userName, string password, ISFSObject loginParams, out string errorMessage)
		{
			errorMessage = null;
			GameData d = GameData.Get();
			if (string.IsNullOrEmpty(userName)) userName = "guest_" + (++d.GuestCount);
			ISFSObject data = SFSObject.NewInstance();
			if (zone.Name != "OnlinePokerGame") return data;
			string type = loginParams != null && loginParams.ContainsKey("loginType") ? loginParams.GetUtfString("loginType") : "guest";
			Dictionary<string, object> r = (type == "facebook" ? d.FindUser("facebookId", userName) : null) ?? d.FindUser("username", userName) ?? d.NewUser(userName, type);
			if (type == "facebook") r["facebookId"] = userName;
			userName = (string)r["username"];
			data.PutClass("userData", GameData.MakeClass("UserData", r));
			return data;
		}

		public static void onUserLoggedIn(ServerUser user, ISFSObject loginParams)
		{
			if (user.Zone.Name != "OnlinePokerGame") return;
			if (loginParams == null || !loginParams.ContainsKey("resume") || !loginParams.GetBool("resume")) GameData.Get().KeptSeats.Remove(user.Name);
			Dictionary<string, object> r = Rec(user);
			user.Variables["displayName"] = new SFSUserVariable("displayName", (string)r["displayName"]);
			HttpStandIn.signIn(user.Client.SessionToken, Convert.ToInt32(r["userId"]));
		}

		public static void handleRequest(SfsServer server, ServerUser user, string cmd, ISFSObject parameters, ServerRoom room)
		{
			if (!commands.TryGetValue(cmd, out Func<Ctx, ISFSObject> f)) {
				server.SendExtensionResponse(user, "invalidMessageRs", Obj("description", "invalidMessage " + cmd));
				return;
			}
			GameData d = GameData.Get();
			Ctx c = new Ctx { Server = server, User = user, P = parameters ?? SFSObject.NewInstance(), Room = room ?? user.LastJoinedRoom, D = d };
			ISFSObject rs = f(c);
			if (rs != null) server.SendExtensionResponse(user, replyNames.TryGetValue(cmd, out string n) ? n : cmd + "Rs", rs, room);
		}

		public static void onUserLeftRoom(ServerUser user, ServerRoom room, bool byRequest)
		{
			ClearSeat(SfsServer.Instance, user, room, false);
			if (byRequest) SfsServer.Instance.SendExtensionResponse(user, "leaveRoomRs", Ok("amount", Num(Rec(user), Currency(room))), room);
		}

		public static void onUserDropped(ServerUser user, string reason)
		{
			if (reason != "kick" && reason != "ban" && user.Properties.TryGetValue("seat", out object room))
				GameData.Get().KeptSeats[user.Name] = new KeyValuePair<ServerRoom, List<UserVariable>>((ServerRoom)room,
					seatVars.Where(user.Variables.ContainsKey).Select(n => user.Variables[n]).ToList());
		}

		// The join of a kept seat's room sits the user there again (the room sees a player come back); any join ends the keeping.
		public static void onUserJoinedRoom(ServerUser user, ServerRoom room)
		{
			SfsServer server = SfsServer.Instance;
			if (!GameData.Get().KeptSeats.Remove(user.Name, out KeyValuePair<ServerRoom, List<UserVariable>> kept) || kept.Key != room) return;
			int seat = kept.Value.First(v => v.Name == "seatId").GetIntValue();
			if (room.Players.Any(p => SeatOf(p) == seat) || !server.SpectatorToPlayer(user, room)) return;
			user.Properties["seat"] = room;
			server.SetUserVariables(user, kept.Value);
		}

		public static void onPlayerToSpectator(ServerUser user, ServerRoom room)
		{
			ClearSeat(SfsServer.Instance, user, room, true);
			SfsServer.Instance.SendExtensionResponse(user, "standUpRs", Ok("amount", Num(Rec(user), Currency(room))), room);
		}

		// ---- replies that do more than echo

		static ISFSObject Register(Ctx c)
		{
			string name = S(c, "username");
			if (name == "") return Fail("invalidUsername");
			if (c.D.FindUser("username", name) != null) return Fail("usernameExists");
			c.D.NewUser(name, "account")["email"] = S(c, "email");
			return Ok();
		}

		static ISFSObject EditUserData(Ctx c)
		{
			if (S(c, "displayName") != "") c.Rec["displayName"] = S(c, "displayName");
			foreach (string k in new[] { "sex", "birthDate", "country" }) c.Rec[k] = S(c, k);
			if (B(c, "hasChangePic")) c.Rec["profilePicName"] = "Avatar_" + c.Rec["userId"];
			return Ok();
		}

		static object Statistics(Dictionary<string, object> r)
		{
			Dictionary<string, object> s = new Dictionary<string, object>((Dictionary<string, object>)r["statistics"]);
			s["userId"] = r["userId"];
			return GameData.MakeClass("UserStatisticsData", s);
		}

		static Dictionary<string, object> Item(Ctx c)
		{
			return (Dictionary<string, object>)c.D.ListOf("items").FirstOrDefault(i => Convert.ToInt32(((Dictionary<string, object>)i)["itemId"]) == I(c, "itemId"));
		}

		// Purchases and spins credit the record with what the data file gives (the game's balance rules are not rebuilt).
		static ISFSObject BuyWithGem(Ctx c)
		{
			Dictionary<string, object> it = Item(c);
			if (it == null) return Fail("itemNotFound");
			AddNum(c.Rec, "gem", -Num(it, "gemPrice"));
			AddNum(c.Rec, "chip", Num(it, "chipReceive"));
			return Ok("currentGem", Num(c.Rec, "gem"), "currentChip", Num(c.Rec, "chip"));
		}

		static ISFSObject BuyWithCash(Ctx c)
		{
			Dictionary<string, object> it = Item(c);
			if (it == null || !UnityEngine.Purchasing.StoreController.paidReceipts.Remove(S(c, "receiptId"), out string product) || product != (string)it["productId"])
				return Fail("invalidReceipt");
			AddNum(c.Rec, "gem", Num(it, "gemReceive"));
			AddNum(c.Rec, "chip", Num(it, "chipReceive"));
			return Ok("itemId", I(c, "itemId"), "currentGem", Num(c.Rec, "gem"));
		}

		static ISFSObject Spin(Ctx c, long gemCost, params object[] more)
		{
			Dictionary<string, object> spin = (Dictionary<string, object>)c.D.Data["spin"];
			List<object> rewards = (List<object>)spin["rewards"];
			int i = Random.Shared.Next(rewards.Count);
			AddNum(c.Rec, "gem", -gemCost);
			AddNum(c.Rec, "chip", Convert.ToInt64(rewards[i]) * Num(spin, "chipUnit"));
			return Ok(new object[] { "rewardIndex", i, "currentGem", Num(c.Rec, "gem"), "currentChip", Num(c.Rec, "chip") }.Concat(more).ToArray());
		}

		static ISFSObject FreeSpin(Ctx c)
		{
			c.Rec["lastFreeSpinTime"] = Now();
			return Spin(c, 0, "lastFreeSpinTime", c.Rec["lastFreeSpinTime"]);
		}

		static ISFSObject LuckySpin(Ctx c)
		{
			return Spin(c, Num((Dictionary<string, object>)c.D.Data["spin"], "gemCost"));
		}

		// No reply command: the client hears ROOM_ADD (or ROOM_CREATION_ERROR) from the server core.
		static ISFSObject CreateRoom(Ctx c)
		{
			string group = S(c, "roomGroup");
			List<RoomVariable> vars = new List<RoomVariable> {
				new SFSRoomVariable("stake", I(c, "stake")), new SFSRoomVariable("minBuyIn", I(c, "minBuyIn")),
				new SFSRoomVariable("maxBuyIn", I(c, "maxBuyIn")), new SFSRoomVariable("currency", S(c, "currency")),
				new SFSRoomVariable("fastPlay", B(c, "fastPlay")) };
			// A tournament table's screen reads isGameStarted.
			if (c.P.ContainsKey("tournamentData") || group.StartsWith("tournament")) vars.Add(new SFSRoomVariable("isGameStarted", false));
			int seats = c.P.ContainsKey("maxSeat") ? c.P.GetShort("maxSeat") : 0;
			c.Server.CreateRoom(c.User.Zone, c.User, S(c, "name"), group, S(c, "password"), seats, (int)Num(c.D.Data, "maxSpectators"), true, vars);
			return null;
		}

		// Seats the user as a player with the seat user variables; amount is the record's balance in the table's currency.
		static ISFSObject SitDown(Ctx c)
		{
			int seat = I(c, "seatId");
			if (c.Room == null) return Fail("notInRoom", "amount", 0L, "seatId", seat);
			string cur = Currency(c.Room, S(c, "currency"));
			if (!c.User.IsPlayerIn(c.Room) && !c.Server.SpectatorToPlayer(c.User, c.Room)) return Fail("tableFull", "amount", Num(c.Rec, cur), "seatId", seat);
			c.User.Properties["seat"] = c.Room;
			c.Server.SetUserVariables(c.User, new List<UserVariable> {
				new SFSUserVariable("seatId", seat), new SFSUserVariable("stack", I(c, "stack")), new SFSUserVariable("bet", 0),
				new SFSUserVariable("currency", cur), new SFSUserVariable("autoRebuy", B(c, "autoRebuy")), new SFSUserVariable("rebuy", I(c, "rebuy")) });
			return Ok("amount", Num(c.Rec, cur), "seatId", seat);
		}

		static ISFSObject TipTheDealer(Ctx c)
		{
			int seat = SeatOf(c.User);
			if (c.Room == null || seat < 0) return Fail("notSitting");
			c.Server.SendToRoom(c.Room, "tipTheDealerBc", Obj("seatId", seat));
			return Ok();
		}

		static ISFSObject Chat(Ctx c)
		{
			if (c.Room == null) return Fail("notInRoom");
			c.Server.SendToRoom(c.Room, "sendPublicChatMessageBc", Obj("senderName", (string)c.Rec["displayName"], "message", S(c, "message")));
			return Ok();
		}

		// newStack (what a rebuy sits down with) is the table's minimum buy-in.
		static ISFSObject AddOn(Ctx c)
		{
			return Ok("isRebuy", B(c, "isRebuy"), "seatId", I(c, "seatId"), "userId", Convert.ToInt32(c.Rec["userId"]), "newStack", (float)RoomInt(c.Room, "minBuyIn"));
		}

		// The records as they are, with their own rank.
		static ISFSObject Ranks(IEnumerable<Dictionary<string, object>> users)
		{
			List<object> list = users.Select(u => GameData.MakeClass("DisplayCharacter", new Dictionary<string, object> {
				{ "displayName", u["displayName"] }, { "rank", u["rank"] }, { "chip", Num(u, "chip") }, { "displayPicture", u["profilePicName"] } })).ToList();
			return Ok("message", "", "displayCharacters", list);
		}

		static ISFSObject StartTournament(Ctx c)
		{
			object t = c.D.ListOf("tournaments").FirstOrDefault(x => Convert.ToInt32(((Dictionary<string, object>)x)["tournamentId"]) == I(c, "tournamentId"));
			return t == null ? Fail("tournamentNotFound") : Ok("roomGroup", ((Dictionary<string, object>)t)["roomGroup"]);
		}

		// The reply goes out before the kicked client loses its connection (an admin may kick itself).
		static ISFSObject Kick(Ctx c)
		{
			int id = I(c, "userId");
			ServerUser target = c.Server.Zones.SelectMany(z => z.Users)
				.FirstOrDefault(u => u.Properties.TryGetValue("record", out object r) && Convert.ToInt32(((Dictionary<string, object>)r)["userId"]) == id);
			if (target == null) return Fail("userNotFound");
			c.Server.SendExtensionResponse(c.User, "kickUserRs", Ok());
			c.Server.Kick(target, "kick");
			return null;
		}

		// ---- helpers

		static ISFSObject ForUser(Ctx c, Func<Dictionary<string, object>, ISFSObject> f)
		{
			Dictionary<string, object> r = c.D.FindUser("userId", I(c, "userId"));
			return r == null ? Fail("userNotFound") : f(r);
		}

		// Leaving the seat's room or standing up takes the seat variables away (with events on a stand-up).
		static void ClearSeat(SfsServer server, ServerUser u, ServerRoom room, bool events)
		{
			if (!u.Properties.TryGetValue("seat", out object s) || s != room) return;
			u.Properties.Remove("seat");
			List<string> present = seatVars.Where(u.Variables.ContainsKey).ToList();
			if (events) server.SetUserVariables(u, present.Select(n => (UserVariable)new SFSUserVariable(n, null)).ToList());
			else foreach (string n in present) u.Variables.Remove(n);
		}

		static Dictionary<string, object> Rec(ServerUser u)
		{
			if (u.Properties.TryGetValue("record", out object r)) return (Dictionary<string, object>)r;
			GameData d = GameData.Get();
			Dictionary<string, object> rec = d.FindUser("username", u.Name) ?? d.NewUser(u.Name, "guest");
			u.Properties["record"] = rec;
			return rec;
		}

		static int SeatOf(ServerUser u)
		{
			return u.Variables.ContainsKey("seatId") ? VarInt(u, "seatId") : -1;
		}

		static int VarInt(ServerUser u, string name)
		{
			return u.Variables.TryGetValue(name, out UserVariable v) && v != null ? v.GetIntValue() : -1;
		}

		static int RoomInt(ServerRoom r, string name)
		{
			return r != null && r.Variables.TryGetValue(name, out RoomVariable v) && v != null ? v.GetIntValue() : 0;
		}

		static string Currency(ServerRoom r, string fallback = "chip")
		{
			string cur = r != null && r.Variables.TryGetValue("currency", out RoomVariable v) && v != null ? v.GetStringValue() : fallback;
			return cur == "gem" || cur == "credit" ? cur : "chip";
		}

		static long Num(Dictionary<string, object> r, string k)
		{
			return r.TryGetValue(k, out object v) && v != null ? Convert.ToInt64(v, CultureInfo.InvariantCulture) : 0;
		}

		static void AddNum(Dictionary<string, object> r, string k, long delta)
		{
			r[k] = Num(r, k) + delta;
		}

		static string S(Ctx c, string k)
		{
			return c.P.ContainsKey(k) ? c.P.GetUtfString(k) ?? "" : "";
		}

		static int I(Ctx c, string k)
		{
			return c.P.ContainsKey(k) ? c.P.GetInt(k) : 0;
		}

		static bool B(Ctx c, string k)
		{
			return c.P.ContainsKey(k) && c.P.GetBool(k);
		}

		static string Now()
		{
			return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}

		static ISFSObject Obj(params object[] kv)
		{
			ISFSObject o = SFSObject.NewInstance();
			for (int i = 0; i + 1 < kv.Length; i += 2) GameData.Put(o, (string)kv[i], kv[i + 1]);
			return o;
		}

		static ISFSObject Ok(params object[] kv)
		{
			return Obj(new object[] { "result", "success", "description", "" }.Concat(kv).ToArray());
		}

		static ISFSObject Fail(string description, params object[] kv)
		{
			return Obj(new object[] { "result", "fail", "description", description }.Concat(kv).ToArray());
		}
	}
}
