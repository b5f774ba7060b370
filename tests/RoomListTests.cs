/*
 * Tests the RoomList debug scene. roomList logs in as guest dev1, opens the scene, subscribes to
 * group cash, and creates rooms t20 and t50 from the scene's labels. The tests then find and join
 * a room, quick join, create a duplicate, remove a room, and leave by logout or kick, checking log
 * lines, the active scene and server-side membership.
 */
using com.dalneVex.valvaNix.client;
using com.dalneVex.valvaNix.client.testScript;
using com.dalneVex.valvaNix.gameCore.mainGame;
using Sfs2X.Server;
using UnityEngine;
using Xunit;

public class RoomListTests : SceneTest
{
	static ServerZone game { get { return AccountTesterTests.game; } }

	static RoomList roomList()
	{
		AccountTester a = AccountTesterTests.connected("dev1");
		a.onGuestLoginButtonClicked();
		a.onRoomListButtonClicked();
		frames(2);
		RoomList r = (RoomList)SceneRuntime.findComponent("RoomList");
		r.roomGroupLabel.text = "cash";
		r.onSubScribeRoomGroupButton();
		r.createRoomMaxUserLabel.text = "5";
		r.createRoomMinBuyInLabel.text = "400";
		r.createRoomMaxBuyInLabel.text = "2000";
		r.createRoomCurrencyLabel.text = "chip";
		r.createRoomFastPlayLabel.text = "fast";
		r.createRoomRoomGroupLabel.text = "cash";
		// The two rooms differ only in name and stake, and both are created with no frame between
		// them.
		foreach (string stake in new[] { "20", "50" }) {
			r.createRoomNameLabel.text = "t" + stake;
			r.createRoomStakeLabel.text = stake;
			r.onCreateRoomButtonClicked();
		}
		frames();
		return r;
	}

	[Fact]
	public void subscribeCreateFindJoinEntersGamePlay()
	{
		RoomList r = roomList();
		Assert.Contains("OnRoomGroupSubscribe groupId:cash", log);
		Assert.Contains("parseRoomAdd room=[Room: t50", log);
		r.numberOfPlayerLabel.text = "5";
		r.findRoomOptionRoomType.text = "public";
		// Stake and buy-in are set to zero, and both t20 and t50 are still found, so zero does not
		// narrow these fields.
		foreach (UILabel l in new[] { r.stakeLabel, r.minBuyInLabel, r.maxBuyInLabel }) l.text = "0";
		r.chipUnitlabel.text = "chip";
		r.speedLabel.text = "fast";
		r.frRoomGroupLabel.text = "cash";
		r.onFindRoomRequestButtonClicked();
		frames();
		Assert.Contains("parseRoomFindResult rooms=[[Room: t20, Id: 1, GroupId: cash], [Room: t50", log);
		r.joinRoomRoomNameLabel.text = "t50";
		r.joinRoomPasswordLabel.text = "";
		r.onJoinRoomButtonClicked();
		frames(2);
		Assert.Equal("gamePlay", SceneRuntime.activeScene);
		GameManager gm = GameManager.getSingleton();
		Assert.Equal("t50", gm.getActiveRoom().Name);
		Assert.NotNull(gm.getPlayer());
		Assert.Equal("cash", gm.getSubscribeRoomGroup());
		// Joining by name enters dev1 as a spectator, not as a seated player.
		Assert.Equal(new[] { game.GetUserByName("dev1") }, game.GetRoomByName("t50").Spectators);
		Assert.Equal(0, SceneRuntime.exceptionCount);
	}

	[Fact]
	public void quickJoinSitsInTheMatchingRoom()
	{
		RoomList r = roomList();
		r.qjrMaxUserLabel.text = "5";
		r.qjrIsPublicLabel.text = "public";
		r.qjrMinBuyInLabel.text = "0";
		r.qjrMaxBuyInLabel.text = "0";
		r.qjrStakeLabel.text = "50";
		r.qjrCurrencyLabel.text = "chip";
		r.qjrFastPlayLabel.text = "fast";
		r.qjrRoomGroupLabel.text = "cash";
		r.onQuickJoinRoomButtonClicked();
		frames(2);
		Assert.Equal("gamePlay", SceneRuntime.activeScene);
		// Quick join seats dev1 as a player in t50, the room whose stake is 50.
		Assert.Equal(new[] { game.GetUserByName("dev1") }, game.GetRoomByName("t50").Players);
	}

	[Fact]
	public void aDuplicateNameAndARemovedRoomAreLogged()
	{
		RoomList r = roomList();
		// The labels still hold t50 from setup, so pressing create again asks for a name that is
		// already taken.
		r.onCreateRoomButtonClicked();
		frames();
		Assert.Contains("onCreateRoomErrorRs description:A room named t50 already exists", log);
		SfsServer.Instance.RemoveRoom(game.GetRoomByName("t50"));
		frames();
		Assert.Contains("onRoomRemove room:[Room: t50", log);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void logoutOrConnectionLostBackToAccountTester(bool logout)
	{
		RoomList r = roomList();
		if (logout) r.onLogoutButtonClicked();
		else SfsServer.Instance.Kick(game.GetUserByName("dev1"), "idle");
		frames(2);
		Assert.Equal("accountTester", SceneRuntime.activeScene);
		Assert.Empty(game.Users);
	}
}
