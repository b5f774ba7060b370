/*
 * Tests the PokerTester debug scene, whose labels act as both inputs and outputs for poker
 * requests. loggedIn connects and logs in as p1, and seated then creates room r1, joins it and
 * sits at seat 2 with a buy-in of 100. The tests press buttons, some found by name through
 * reflection, and check log lines, the server's room and user state, and labels that mirror room
 * and user variables.
 */
using System.Collections;
using System.Collections.Generic;
using com.dalneVex.valvaNix.client;
using com.dalneVex.valvaNix.client.testScript;
using com.dalneVex.valvaNix.common.networkObject;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Server;
using Xunit;

public class PokerTesterTests : SceneTest
{
	static SfsServer server { get { return SfsServer.Instance; } }
	static ServerZone game { get { return server.GetZone("OnlinePokerGame"); } }

	/// <summary>
	/// Two frames after connecting let the connection finish before the login is sent;
	/// RoomRulesTests reuses this helper.
	/// </summary>
	internal static PokerTester loggedIn()
	{
		PokerTester t = load<PokerTester>("pokerTester");
		t.onConnectButtonClicked();
		frames(2);
		t.usernameLabel.text = "p1";
		t.onLoginButtonClicked();
		frames();
		return t;
	}

	static PokerTester seated()
	{
		PokerTester t = loggedIn();
		t.roomNameLabel.text = "r1";
		t.currencyLabel.text = "chip";
		t.onCreateRoomButtonClicked();
		// Create and join are sent back to back with no frame between them, and the seat and
		// buy-in labels are filled before sitting down.
		t.onJoinRoomButtonClicked();
		t.seatIdLabel.text = "2";
		t.buyInLabel.text = "100";
		t.rebuyLabel.text = "0";
		t.onSitDownButtonClicked();
		frames();
		return t;
	}

	[Fact]
	public void loginCreateJoinSitPlayStandLeaveKill()
	{
		PokerTester t = seated();
		ServerRoom r = game.GetRoomByName("r1");
		ServerUser me = game.GetUserByName("p1");
		Assert.Equal("stake:2", t.roomStakeLabel.text);
		Assert.Equal(new[] { me }, r.Players);
		Assert.Equal(2, me.Variables["seatId"].GetIntValue());
		t.amountLabel.text = "40";
		string[] jobs = { "StartGame", "StartTurn", "Fold", "Check", "Call", "Bet", "Raise", "Test" };
		// Each button method is looked up as "on" + name + "ButtonClicked" and called in order
		// before a single frame runs, so all the replies are handled together; Bet and Raise read
		// the amount 40.
		foreach (string b in jobs) typeof(PokerTester).GetMethod("on" + b + "ButtonClicked").Invoke(t, null);
		frames();
		// Every one of these requests must log a success reply.
		foreach (string b in jobs) Assert.Contains("parse" + b + "Rs params=[result=success", log);
		t.onStandUpButtonClicked();
		frames();
		Assert.Equal(new[] { me }, r.Spectators);
		// After standing up, the stack label is left empty.
		Assert.Equal("stack:", t.playerStackLabel.text);
		t.onLeaveRoomButtonClicked();
		frames();
		Assert.Contains("onUserExitRoom user=[User: p1", log);
		// No room remains once p1, its only user, has left.
		Assert.Empty(game.Rooms);
		t.onKillConnectionClicked();
		frames();
		Assert.Equal(ConnectionState.DISCONNECTED, NetworkManager.getSingleton().getConnectionState());
		Assert.Empty(game.Users);
	}

	[Fact]
	public void connectLoginLogoutAndALostConnectionAreLogged()
	{
		PokerTester t = loggedIn();
		t.onLogoutButtonClicked();
		frames();
		t.onKillConnectionClicked();
		frames();
		foreach (string s in new[] { "onConnection result=True", "onLogin result=True, description=, userData=UserData [userId=", "onLogout result=True", "onConnectionLost description=" })
			Assert.Contains(s, log);
	}

	[Fact]
	public void labelsMirrorRoomAndUserVariables()
	{
		PokerTester t = seated();
		SFSArray pots = new SFSArray(), cards = new SFSArray();
		// Two pots of 300 and 120; the main pot label is expected to show their sum, 420.
		pots.AddClass(new Pot(300, new ArrayList { 2 }, 0));
		pots.AddClass(new Pot(120, new ArrayList { 2 }, 0));
		cards.AddClass(new Card(14, 4));
		server.SetRoomVariables(game.GetRoomByName("r1"), new List<RoomVariable> {
			new SFSRoomVariable("state", "preflop"), new SFSRoomVariable("activeSeat", 2), new SFSRoomVariable("dealer", 2),
			new SFSRoomVariable("currentBet", 40), new SFSRoomVariable("admin", "p1"), new SFSRoomVariable("pots", pots),
			new SFSRoomVariable("cards", cards) });
		// The stack variable is set to null, and its label is expected to read just "stack:".
		server.SetUserVariables(game.GetUserByName("p1"), new List<UserVariable> {
			new SFSUserVariable("holdCards", cards), new SFSUserVariable("status", "active"), new SFSUserVariable("bet", 40),
			new SFSUserVariable("stack", null) });
		frames();
		Assert.Equal(new[] { "state:preflop", "active: p1", "dealer:2", "currentBet:40", "admin:p1", "pots:420", "status:active", "bet:40", "stack:" },
			new[] { t.roomStateLabel.text, t.activePlayerLabel.text, t.roomDealerLabel.text, t.roomCurrentBetLabel.text, t.roomAdminLabel.text,
				t.roomMainPotLabel.text, t.playerStatusLabel.text, t.playerBetLabel.text, t.playerStackLabel.text });
		Assert.NotEqual("", t.communityCardLabel.text);
		// The same card array fills both the community cards and the hold cards, so the player
		// label must equal "card:" followed by the community text.
		Assert.Equal("card:" + t.communityCardLabel.text, t.playerCardLabel.text);
	}

	[Fact]
	public void theActiveSeatNamesItsPlayerOrNoOneBesideAPlayerWithoutASeat()
	{
		PokerTester t = seated();
		// bob joins r1 without taking a seat.
		MainMenuTests.joinAs("bob", "r1");
		ServerRoom r = game.GetRoomByName("r1");
		server.SetRoomVariables(r, new List<RoomVariable> { new SFSRoomVariable("activeSeat", 2), new SFSRoomVariable("state", "preflop") });
		frames();
		Assert.Equal(new[] { "active: p1", "state:preflop" }, new[] { t.activePlayerLabel.text, t.roomStateLabel.text });
		// No one sits at seat 4, so the active label has no name after it.
		server.SetRoomVariables(r, new List<RoomVariable> { new SFSRoomVariable("activeSeat", 4) });
		frames();
		Assert.Equal("active:", t.activePlayerLabel.text);
	}

	[Theory]
	[InlineData("seatIdLabel", "onSitDownButtonClicked")]
	[InlineData("amountLabel", "onBetButtonClicked")]
	[InlineData("amountLabel", "onRaiseButtonClicked")]
	public void unparsableNumberSendsNothing(string label, string button)
	{
		PokerTester t = seated();
		// Amount is set to a valid 40 first, so only the label chosen by the row holds the
		// unparsable "x".
		t.amountLabel.text = "40";
		((UILabel)typeof(PokerTester).GetField(label).GetValue(t)).text = "x";
		// The log length is noted here so that the checks below look only at text written
		// afterwards.
		int before = log.Length;
		typeof(PokerTester).GetMethod(button).Invoke(t, null);
		frames();
		Assert.Contains("fail to parse", log.Substring(before));
		Assert.DoesNotContain("=> GameSystemHandler.", log.Substring(before));
	}
}
