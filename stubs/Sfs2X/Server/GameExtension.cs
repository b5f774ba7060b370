// Server stand-in (game part): answers each zone and room extension command with the reply its listener parses
// (filled from the request, the user's record and gameData.json), and does SmartFoxServer's own action where the reply
// implies one (create room, seat a player, chat and broadcast delivery, kick). Dealing and turns are not simulated.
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
			public Dictionary<string, object> Rec;
			public GameData D;
		}

		static readonly string[] seatVars = { "seatId", "stack", "bet", "action", "status", "holdCards", "currency", "autoRebuy", "rebuy" };

		static readonly Dictionary<string, string> replyNames = new Dictionary<string, string> { { "getTournament", "getTournamentDataRs" } };

		// request command → reply parameters (sent as <command>Rs unless renamed above; null = no reply or sent inside)
		static readonly Dictionary<string, Func<Ctx, ISFSObject>> commands = new Dictionary<string, Func<Ctx, ISFSObject>> {
			{ "keepAlive", c => null },
			{ "test", c => Ok() },
			{ "getServerTime", c => Ok("serverTime", Now()) },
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
			{ "requestReward", Reward },
			{ "getMyGlobalRank", c => Ranks(c, true) },
			{ "getTopGlobalRank", c => Ranks(c, false) },
			{ "getTournament", c => Ok("tournamentData", c.D.ListOf("tournaments").Select(t => GameData.MakeClass("Tournament", (Dictionary<string, object>)t)).ToList()) },
			{ "startTournament", c => PayTournament(c, true) },
			{ "checkBuyInRequirement", c => PayTournament(c, false) },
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
			Dictionary<string, object> r = Rec(user);
			user.Variables["displayName"] = new SFSUserVariable("displayName", (string)r["displayName"]);
		}

		public static void handleRequest(SfsServer server, ServerUser user, string cmd, ISFSObject parameters, ServerRoom room)
		{
			if (!commands.TryGetValue(cmd, out Func<Ctx, ISFSObject> f)) {
				server.SendExtensionResponse(user, "invalidMessageRs", Obj("description", "invalidMessage " + cmd));
				return;
			}
			GameData d = GameData.Get();
			Ctx c = new Ctx { Server = server, User = user, P = parameters ?? SFSObject.NewInstance(), Room = room ?? user.LastJoinedRoom, Rec = Rec(user), D = d };
			ISFSObject rs = f(c);
			if (rs != null) server.SendExtensionResponse(user, replyNames.TryGetValue(cmd, out string n) ? n : cmd + "Rs", rs, room);
		}

		public static void onUserLeftRoom(ServerUser user, ServerRoom room, bool byRequest)
		{
			CashOut(SfsServer.Instance, user, room, false);
			if (byRequest) SfsServer.Instance.SendExtensionResponse(user, "leaveRoomRs", Ok("amount", Num(Rec(user), Currency(room))), room);
		}

		public static void onPlayerToSpectator(ServerUser user, ServerRoom room)
		{
			CashOut(SfsServer.Instance, user, room, true);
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

		static ISFSObject BuyWithGem(Ctx c)
		{
			Dictionary<string, object> it = Item(c);
			if (it == null || Num(it, "gemPrice") <= 0) return Fail("itemNotFound");
			if (Num(c.Rec, "gem") < Num(it, "gemPrice")) return Fail("notEnoughGem");
			AddNum(c.Rec, "gem", -Num(it, "gemPrice"));
			AddNum(c.Rec, "chip", Num(it, "chipReceive"));
			return Ok("currentGem", Num(c.Rec, "gem"), "currentChip", Num(c.Rec, "chip"));
		}

		static ISFSObject BuyWithCash(Ctx c)
		{
			Dictionary<string, object> it = Item(c);
			if (it == null || Num(it, "cashPrice") <= 0) return Fail("itemNotFound");
			if (!UnityEngine.Purchasing.StoreController.paidReceipts.Remove(S(c, "receiptId"), out string product) || product != (string)it["productId"])
				return Fail("invalidReceipt");
			AddNum(c.Rec, "gem", Num(it, "gemReceive"));
			AddNum(c.Rec, "chip", Num(it, "chipReceive"));
			return Ok("itemId", I(c, "itemId"), "currentGem", Num(c.Rec, "gem"));
		}

		static int Spin(Ctx c)
		{
			Dictionary<string, object> spin = (Dictionary<string, object>)c.D.Data["spin"];
			List<object> rewards = (List<object>)spin["rewards"];
			int i = Random.Shared.Next(rewards.Count);
			AddNum(c.Rec, "chip", Convert.ToInt64(rewards[i]) * Num(spin, "chipUnit"));
			return i;
		}

		static ISFSObject FreeSpin(Ctx c)
		{
			string last = (string)c.Rec["lastFreeSpinTime"];
			long wait = Num((Dictionary<string, object>)c.D.Data["spin"], "freeIntervalSeconds");
			if (last != "" && (DateTime.Now - DateTime.ParseExact(last, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)).TotalSeconds < wait) return Fail("freeSpinNotReady");
			int i = Spin(c);
			c.Rec["lastFreeSpinTime"] = Now();
			return Ok("rewardIndex", i, "currentGem", Num(c.Rec, "gem"), "currentChip", Num(c.Rec, "chip"), "lastFreeSpinTime", Now());
		}

		static ISFSObject LuckySpin(Ctx c)
		{
			long cost = Num((Dictionary<string, object>)c.D.Data["spin"], "gemCost");
			if (Num(c.Rec, "gem") < cost) return Fail("notEnoughGem");
			AddNum(c.Rec, "gem", -cost);
			int i = Spin(c);
			return Ok("rewardIndex", i, "currentGem", Num(c.Rec, "gem"), "currentChip", Num(c.Rec, "chip"));
		}

		// No reply command: the client hears ROOM_ADD (or ROOM_CREATION_ERROR) from the server core.
		static ISFSObject CreateRoom(Ctx c)
		{
			string group = S(c, "roomGroup");
			List<RoomVariable> vars = new List<RoomVariable> {
				new SFSRoomVariable("stake", I(c, "stake")), new SFSRoomVariable("minBuyIn", I(c, "minBuyIn")),
				new SFSRoomVariable("maxBuyIn", I(c, "maxBuyIn")), new SFSRoomVariable("currency", S(c, "currency")),
				new SFSRoomVariable("fastPlay", B(c, "fastPlay")) };
			bool tournament = c.P.ContainsKey("tournamentData") || group.StartsWith("tournament");
			if (tournament) vars.Add(new SFSRoomVariable("isGameStarted", false));
			int seats = c.P.ContainsKey("maxSeat") ? c.P.GetShort("maxSeat") : 0;
			ServerRoom room = c.Server.CreateRoom(c.User.Zone, c.User, S(c, "name"), group, S(c, "password"), seats, (int)Num(c.D.Data, "maxSpectators"), true, vars);
			if (room != null && c.P.ContainsKey("tournamentData")) c.D.RoomTournaments[room] = c.P.GetClass("tournamentData");
			return null;
		}

		static ISFSObject SitDown(Ctx c)
		{
			int seat = I(c, "seatId");
			int stack = I(c, "stack");
			if (c.Room == null) return Fail("notInRoom", "amount", 0L, "seatId", seat);
			string cur = Currency(c.Room, S(c, "currency"));
			CashOut(c.Server, c.User, c.Room, false);
			long balance = Num(c.Rec, cur);
			if (c.Room.Players.Any(u => u != c.User && SeatOf(u) == seat)) return Fail("alreadyOccupied", "amount", balance, "seatId", seat);
			// isBuyIn marks a tournament seat: its stack comes from the tournament, not from the balance.
			bool paid = !B(c, "isBuyIn");
			if (paid && stack > balance) return Fail("notEnoughMoney", "amount", balance, "seatId", seat);
			if (!c.User.IsPlayerIn(c.Room) && !c.Server.SpectatorToPlayer(c.User, c.Room)) return Fail("tableFull", "amount", balance, "seatId", seat);
			if (paid) c.Rec[cur] = balance - stack;
			c.User.Properties["seat"] = c.Room;
			c.User.Properties["seatCurrency"] = paid ? cur : null;
			c.Server.SetUserVariables(c.User, new List<UserVariable> {
				new SFSUserVariable("seatId", seat), new SFSUserVariable("stack", stack), new SFSUserVariable("bet", 0),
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

		// Add-on (seated: the stack grows) or rebuy (busted: newStack is what the client sits down with), paid in chips.
		static ISFSObject AddOn(Ctx c)
		{
			object t = c.Room != null && c.D.RoomTournaments.TryGetValue(c.Room, out object x) ? x : null;
			int receive = t != null ? (int)Field(t, "addOnReceive") : RoomInt(c.Room, "minBuyIn");
			int cost = t != null ? (int)Field(t, "addOnCost") : receive;
			bool rebuy = B(c, "isRebuy");
			object[] keys = { "isRebuy", rebuy, "seatId", I(c, "seatId"), "userId", Convert.ToInt32(c.Rec["userId"]) };
			if (Num(c.Rec, "chip") < cost) return Fail("notEnoughMoney", keys.Concat(new object[] { "newStack", 0f }).ToArray());
			AddNum(c.Rec, "chip", -cost);
			int stack = rebuy ? receive : Math.Max(0, VarInt(c.User, "stack")) + receive;
			if (!rebuy && SeatOf(c.User) >= 0) c.Server.SetUserVariables(c.User, new List<UserVariable> { new SFSUserVariable("stack", stack) });
			return Ok(keys.Concat(new object[] { "newStack", (float)stack }).ToArray());
		}

		// Rank = the players still seated; the reward is the room tournament's reward for that rank, credited to the record.
		static ISFSObject Reward(Ctx c)
		{
			int rank = c.Room == null ? 0 : c.Room.Players.Count;
			long chip = 0, gem = 0;
			if (c.Room != null && c.D.RoomTournaments.TryGetValue(c.Room, out object t) && Field(t, "reward") is System.Collections.IList list) {
				foreach (object r in list) {
					if (r != null && Convert.ToInt32(Field(r, "rank")) == rank) {
						chip = Convert.ToInt64(Field(r, "chip"));
						gem = Convert.ToInt64(Field(r, "gem"));
					}
				}
			}
			AddNum(c.Rec, "chip", chip);
			AddNum(c.Rec, "gem", gem);
			return Ok("rewardChip", (int)chip, "rewardGem", (int)gem, "rewardCredit", 0, "rank", rank);
		}

		static ISFSObject Ranks(Ctx c, bool mine)
		{
			List<Dictionary<string, object>> sorted = c.D.Users.OrderByDescending(u => Num(u, "chip")).ToList();
			IEnumerable<int> which = mine ? new[] { sorted.IndexOf(c.Rec) } : Enumerable.Range(0, Math.Min(10, sorted.Count));
			List<object> list = which.Select(i => GameData.MakeClass("DisplayCharacter", new Dictionary<string, object> {
				{ "displayName", sorted[i]["displayName"] }, { "rank", i + 1 }, { "chip", Num(sorted[i], "chip") }, { "displayPicture", sorted[i]["profilePicName"] } })).ToList();
			return Ok("message", "", "displayCharacters", list);
		}

		static ISFSObject PayTournament(Ctx c, bool pay)
		{
			Dictionary<string, object> t = (Dictionary<string, object>)c.D.ListOf("tournaments").FirstOrDefault(x => Convert.ToInt32(((Dictionary<string, object>)x)["tournamentId"]) == I(c, "tournamentId"));
			if (t == null) return Fail("tournamentNotFound");
			string cur = S(c, "payMethod") == "gem" ? "gem" : "chip";
			long price = Num(t, cur == "gem" ? "buyInGem" : "buyInChip");
			bool enough = Num(c.Rec, cur) >= price;
			if (!pay) return Ok("payResult", enough);
			if (!enough) return Fail("notEnoughMoney");
			AddNum(c.Rec, cur, -price);
			return Ok("roomGroup", t["roomGroup"]);
		}

		// The reply goes out before the kicked client loses its connection (an admin may kick itself).
		static ISFSObject Kick(Ctx c)
		{
			int id = I(c, "userId");
			List<ServerUser> all = c.Server.Zones.SelectMany(z => z.Users).ToList();
			ServerUser target = all.FirstOrDefault(u => u.Properties.TryGetValue("record", out object r) && Convert.ToInt32(((Dictionary<string, object>)r)["userId"]) == id)
				?? all.FirstOrDefault(u => u.Id == id);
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

		// A seated user's stack paid from the balance goes back to it; the seat variables go (with events on a stand-up).
		static void CashOut(SfsServer server, ServerUser u, ServerRoom room, bool events)
		{
			if (!u.Properties.TryGetValue("seat", out object s) || s != room) return;
			if (u.Properties.TryGetValue("seatCurrency", out object cur) && cur != null) AddNum(Rec(u), (string)cur, Math.Max(0, VarInt(u, "stack")));
			u.Properties.Remove("seat");
			u.Properties.Remove("seatCurrency");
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

		static object Field(object o, string name)
		{
			return o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)?.GetValue(o);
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
