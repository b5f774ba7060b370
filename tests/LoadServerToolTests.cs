/*
 * Runs the load tool, which spawns bot clients into rooms on the in-process server, and checks
 * rooms, seats, user counts and its ccu label. tool fills every input field; only room, player and
 * spectator counts and the maximum delay vary between tests. Bots are numbered across rooms in
 * order, with the players of each room before its spectators.
 */
using System.Linq;
using System.Text.RegularExpressions;
using com.dalneVex.valvaNix.client.loadServerTool;
using Sfs2X.Server;
using UnityEngine;
using Xunit;

public class LoadServerToolTests : SceneTest
{
	static ServerZone game { get { return SfsServer.Instance.GetZone("OnlinePokerGame"); } }

	static LoadServerTool tool(string rooms, string players, string spectators, string maxDelay)
	{
		LoadServerTool t = load<LoadServerTool>("loadServerTool");
		t.roomCountLabel.text = rooms;
		t.usernamePrefixLabel.text = "bot";
		t.passwordLabel.text = "secret1";
		t.roomNamePrefixLabel.text = "table";
		t.playerInRoomLabel.text = players;
		t.spectatorInRoomLabel.text = spectators;
		t.randomTimeLabel.text = maxDelay;
		t.stakeLabel.text = "10";
		t.minBuyInLabel.text = "200";
		t.maxBuyInLabel.text = "2000";
		return t;
	}

	[Theory]
	[InlineData(false, 5, true)]
	[InlineData(true, 9, false)]
	public void twoRoomsMeetOnTheServerAndStopOrQuitEmptiesIt(bool toggleModesAndQuit, int seats, bool fast)
	{
		// 2 rooms × (2 players + 1 spectator) = 6 users; room j gets players bot(3j−2) and
		// bot(3j−1) on seats 1 and 2, and spectator bot(3j).
		LoadServerTool t = tool("2", "2", "1", "6");
		// Untouched, rooms have five seats with fast play; pressing both toggles gives nine seats
		// without fast play.
		if (toggleModesAndQuit) { t.onFiveGameButtonClicked(); t.onFastGameButtonClicked(); }
		t.onStartButtonClicked();
		SceneRuntime.runFor(10);
		Assert.Equal(6, game.Users.Count);
		for (int j = 1; j <= 2; j++) {
			ServerRoom room = game.GetRoomByName("table" + j);
			Assert.Equal(new[] { "bot" + (3 * j - 2) + ":1", "bot" + (3 * j - 1) + ":2" },
				room.Players.Select(u => u.Name + ":" + u.Variables["seatId"].GetIntValue()).OrderBy(n => n));
			Assert.Equal(new[] { "bot" + 3 * j }, room.Spectators.Select(u => u.Name));
			Assert.Equal(seats, room.MaxUsers);
			Assert.Equal(fast, room.Variables["fastPlay"].GetBoolValue());
		}
		Assert.Equal("6", t.ccuLabel.text);
		Assert.DoesNotContain("[Error]", log);
		// Stopping or quitting the scene must both disconnect every bot.
		if (toggleModesAndQuit) SceneRuntime.quit(); else t.onStopButtonClicked();
		frames(2);
		Assert.Empty(game.Users);
		Assert.Equal("0", t.ccuLabel.text);
	}

	[Fact]
	public void lostClientReconnectsAndRejoins()
	{
		LoadServerTool t = tool("1", "1", "1", "6");
		t.onStartButtonClicked();
		SceneRuntime.runFor(10);
		// Kicking the spectator drops the count to 1; after the reconnect time plus 6 seconds it
		// is back in as a spectator.
		SfsServer.Instance.Kick(game.GetUserByName("bot2"), "test");
		frames(2);
		Assert.Equal("1", t.ccuLabel.text);
		SceneRuntime.runFor(LoadServerTool.reconnectingTime + 6);
		Assert.Equal("2", t.ccuLabel.text);
		Assert.Equal(new[] { "bot2" }, game.GetRoomByName("table1").Spectators.Select(u => u.Name));
		t.onStopButtonClicked();
	}

	[Fact]
	public void namesSeatsAndCreatorFirst()
	{
		LoadServerTool t = tool("3", "3", "2", "20");
		t.onStartButtonClicked();
		// The log lines are read right after start, before stop, and each line's captured groups
		// are kept in order: name, room, creator, spectator, seat, delay, version.
		var spawned = Regex.Matches(log, @"startTest (\w+) room=(\w+) creater=(\w+) spectator=(\w+) seat=(\d+) delay=(\d+) version=(\d+)")
			.Select(m => m.Groups.Values.Skip(1).Select(g => g.Value).ToArray()).ToList();
		t.onStopButtonClicked();
		Assert.Equal(Enumerable.Range(1, 15).Select(i => "bot" + i), spawned.Select(s => s[0]));
		for (int i = 0; i < 15; i++) {
			string[] s = spawned[i];
			// 15 bots in rooms of 5: for i = 7, room table2, not the creator, seat 7 % 5 + 1 = 3;
			// the rows at i % 5 of 3 and 4 are spectators with seat 0.
			Assert.Equal("table" + (i / 5 + 1), s[1]);
			Assert.Equal((i % 5 == 0).ToString(), s[2]);
			Assert.Equal((i % 5 >= 3).ToString(), s[3]);
			Assert.Equal((i % 5 < 3 ? i % 5 + 1 : 0).ToString(), s[4]);
			Assert.InRange(int.Parse(s[6]), 1, 4);
			// spawned[i − i % 5] is the creator of the same room, whose delay must be smaller than
			// that of every other bot in the room.
			if (i % 5 > 0) Assert.True(int.Parse(spawned[i - i % 5][5]) < int.Parse(s[5]));
		}
	}

	[Fact]
	public void badFieldLogsAndSpawnsNothing()
	{
		// A non-numeric player count logs an error, spawns nothing, and leaves the start button
		// showing.
		LoadServerTool t = tool("2", "two", "1", "6");
		t.onStartButtonClicked();
		SceneRuntime.runFor(10);
		Assert.Contains("[Error]", log);
		Assert.DoesNotContain("startTest", log);
		Assert.Empty(game.Users);
		Assert.True(t.startButton.activeSelf);
		Assert.False(t.stopButton.activeSelf);
	}
}
