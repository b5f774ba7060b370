/*
 * Exercises RoomSystemHandler and its listener directly after a PokerTester login. The tests cover
 * finding rooms by criteria, group subscription filtering the client's room list, the tournament
 * note kept when no find callback is set, and a buy-in requirement reply. The constructor runs
 * before each test and points the find callback at the found field, which find then reads.
 */
using System.Collections.Generic;
using System.Linq;
using com.dalneVex.valvaNix.client;
using com.dalneVex.valvaNix.client.messageHandler;
using com.dalneVex.valvaNix.client.messageHandler.roomSystem;
using com.dalneVex.valvaNix.client.messageHandler.tournamentSystem;
using com.dalneVex.valvaNix.gameCore.mainGame;
using Sfs2X.Entities;
using Xunit;

public class RoomRulesTests : SceneTest
{
	readonly NetworkManager nw;
	readonly RoomSystemHandler rooms;
	readonly RoomSystemListener ltn;
	List<Room> found;

	/// <summary>
	/// xUnit builds a new instance for each test, so every test starts logged in with the callback
	/// set.
	/// </summary>
	public RoomRulesTests()
	{
		PokerTesterTests.loggedIn();
		nw = NetworkManager.getSingleton();
		rooms = (RoomSystemHandler)nw.getSystemHandler(SystemHandlerType.ROOM_SYSTEM_HANDLER);
		ltn = (RoomSystemListener)nw.getSystemListener(SystemListenerType.ROOM_SYSTEM_LISTENER);
		ltn.setOnRoomFindResult(r => found = r);
	}

	static string names(IEnumerable<Room> rs) { return string.Join(",", rs.Select(r => r.Name)); }

	void tables()
	{
		// Each entry lists name, max users, password ("-" for none), stake, min buy-in, max
		// buy-in, currency and group, with an optional extra word that marks fast play; only f has
		// nine words, so w.Length > 8 is true for f alone.
		foreach (string t in new[] { "a 5 - 10 100 1000 chip cash", "b 9 - 20 200 2000 chip cash", "c 9 - 20 200 2000 gem cash",
			"p 5 pw 10 100 1000 chip cash", "f 5 - 10 100 1000 chip cash fast", "k 5 - 10 100 1000 chip club" }) {
			string[] w = t.Split(' ');
			rooms.createRoom(w[0], short.Parse(w[1]), w[2] == "-" ? "" : w[2], int.Parse(w[3]), int.Parse(w[4]), int.Parse(w[5]), w[6], w.Length > 8, w[7]);
		}
		frames();
	}

	string find(int maxUser, bool isPublic, int stake, int minBuyIn, int maxBuyIn, string currency, string group = "cash")
	{
		rooms.findRoom((short)maxUser, isPublic, stake, minBuyIn, maxBuyIn, currency, false, group);
		frames();
		return names(found);
	}

	/// <summary>
	/// With zero or empty criteria, private p, fast f and club-group k are left out; row two also
	/// drops c for its gem currency, row three keeps only a, and the private search returns just p.
	/// </summary>
	[Theory]
	[InlineData(0, true, 0, 0, 0, "", "a,b,c")]
	[InlineData(9, true, 20, 0, 0, "chip", "b")]
	[InlineData(0, true, 0, 100, 1000, "chip", "a")]
	[InlineData(0, false, 0, 0, 0, "chip", "p")]
	public void findRoomMatchesTheExpression(int maxUser, bool isPublic, int stake, int minBuyIn, int maxBuyIn, string currency, string expected)
	{
		tables();
		Assert.Equal(expected, find(maxUser, isPublic, stake, minBuyIn, maxBuyIn, currency));
	}

	[Fact]
	public void groupSubscriptionFiltersTheRoomList()
	{
		tables();
		// Rooms created before any subscription are never announced, so the room list starts
		// empty.
		Assert.DoesNotContain("parseRoomAdd", log);
		Assert.Empty(nw.getRoomList());
		rooms.subscribeRoomGroup("club");
		frames();
		Assert.Contains("onRoomGroupSubscribe groupId=club", log);
		Assert.Equal("club", GameManager.getSingleton().getSubscribeRoomGroup());
		rooms.createRoom("k2", 5, "", 10, 100, 1000, "chip", false, "club");
		frames();
		Assert.Contains("parseRoomAdd room=[Room: k2", log);
		// k existed before the subscription and k2 was made after it, and both are listed.
		Assert.Equal("k,k2", names(nw.getRoomList()));
		rooms.unsubscribeRoomGroup("club");
		frames();
		Assert.Contains("onRoomGroupUnsubscribe groupId=club", log);
		Assert.Empty(nw.getRoomList());
	}

	/// <summary>
	/// With a tournament group the listener notes two rooms and the first name, t1; with cash it
	/// notes nothing, and the name reads "null".
	/// </summary>
	[Theory]
	[InlineData("tournament_cash", 2, "t1")]
	[InlineData("cash", 0, "null")]
	public void findWithoutCallbackNotesTournamentRooms(string group, int amount, string name)
	{
		ltn.setOnRoomFindResult(null);
		rooms.createRoom("t1", 5, "", 10, 100, 1000, "chip", false, group);
		rooms.createRoom("t2", 5, "", 10, 100, 1000, "chip", false, group);
		frames();
		rooms.findRoom(0, true, 0, 0, 0, "chip", false, group);
		frames();
		Assert.Equal(amount, ltn.activeTournament.roomAmount);
		Assert.Equal(name, ltn.activeTournament.roomName);
	}

	[Fact]
	public void buyInRequirementReplyReachesItsCallback()
	{
		bool? paid = null;
		((TournamentSystemListener)nw.getSystemListener(SystemListenerType.TOURNAMENT_SYSTEM_LISTENER)).setOncheckBuyInRequirementRs((ok, d, pay) => paid = ok && pay);
		((TournamentSystemHandler)nw.getSystemHandler(SystemHandlerType.TOURNAMENT_SYSTEM_HANDLER)).sendCheckBuyInRequirement(1, "chip");
		frames();
		Assert.True(paid);
	}
}
