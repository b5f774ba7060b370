/*
 * Tests the main menu lobby and its alert dialog, and provides helpers that other test classes
 * reuse. The helpers log in and load mainMenu, create chip rooms on the server, join a room as a
 * second client, and read the label of each lobby grid row. The lobby tests subscribe to the chip
 * group and then watch room additions, user counts and removals reach the grid.
 */
using System.Collections.Generic;
using System.Linq;
using com.dalneVex.valvaNix.client;
using com.dalneVex.valvaNix.client.gameUiController.mainMenuUi;
using com.dalneVex.valvaNix.gameCore.mainGame;
using Sfs2X;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Sfs2X.Server;
using Sfs2X.Util;
using UnityEngine;
using Xunit;

public class MainMenuTests : SceneTest
{
	/// <summary>
	/// Logs in through AccountTester first, dave by default, so mainMenu loads with a session in
	/// place.
	/// </summary>
	internal static MainMenuSceneUiController mainMenu(string user = "dave")
	{
		AccountTesterTests.connected(user).onLoginButtonClicked();
		frames();
		MainMenuSceneUiController m = load<MainMenuSceneUiController>("mainMenu");
		frames();
		return m;
	}

	internal static void addRoom(string name, int stake, int minBuyIn, string password = "")
	{
		// Every room goes to group chip with five seats, and its max buy-in is five times the min,
		// so a min of 400 gives 2000.
		SfsServer.Instance.CreateRoom(AccountTesterTests.game, null, name, "chip", password, 5, 20, true, new List<RoomVariable> {
			new SFSRoomVariable("stake", stake), new SFSRoomVariable("minBuyIn", minBuyIn), new SFSRoomVariable("maxBuyIn", minBuyIn * 5), new SFSRoomVariable("currency", "chip") });
	}

	/// <summary>
	/// A separate SmartFox client logs in and joins, so the local client sees another user in the
	/// room.
	/// </summary>
	internal static void joinAs(string user, string room)
	{
		SmartFox other = new SmartFox();
		other.Connect(new ConfigData());
		other.Send(new LoginRequest(user, "", "OnlinePokerGame"));
		other.Send(new JoinRoomRequest(room, null, null, false));
		frames();
	}

	internal static List<UILabel> rows(LobbyUiController lobby, string label = "roomNameLabel")
	{
		frames();
		// Walks the grid's children in order and takes the named label from each, skipping any
		// child that lacks it.
		return lobby.grid.transform.Cast<Transform>().Select(r => r.Find(label)?.GetComponent<UILabel>()).Where(l => l != null).ToList();
	}

	internal static string names(LobbyUiController lobby) { return string.Join(",", rows(lobby).Select(l => l.text)); }

	[Fact]
	public void groupSubscribeAndRoomEventsReachTheLobby()
	{
		addRoom("Bravo", 20, 400);
		LobbyUiController lobby = mainMenu().lobbyUiController;
		lobby.sendSubScribeRoomGroup("chip");
		frames();
		Assert.Equal("chip", GameManager.getSingleton().getSubscribeRoomGroup());
		// Bravo was created before the subscription and still appears once the group is
		// subscribed.
		Assert.Equal("Bravo", names(lobby));
		addRoom("Alpha", 50, 1000);
		frames();
		// Alpha is listed ahead of Bravo even though it was created later.
		Assert.Equal("Alpha,Bravo", names(lobby));
		joinAs("bob", "Bravo");
		// Only Bravo's count rises, to 1/5, once bob joins it.
		Assert.Equal(new[] { "0/5", "1/5" }, rows(lobby, "playerLabel").Select(l => l.text));
		SfsServer.Instance.RemoveRoom(AccountTesterTests.game.GetRoomByName("Alpha"));
		frames(2);
		Assert.Equal("Bravo", names(lobby));
	}

	[Fact]
	public void joinFromTheLobbyEntersGamePlay()
	{
		addRoom("Bravo", 20, 400);
		LobbyUiController lobby = mainMenu().lobbyUiController;
		lobby.sendSubScribeRoomGroup("chip");
		frames();
		lobby.onClickSelectRoom("Bravo");
		frames(2);
		Assert.Equal("gamePlay", SceneRuntime.activeScene);
		Assert.Equal("Bravo", GameManager.getSingleton().getActiveRoom().Name);
		Assert.NotNull(GameManager.getSingleton().getPlayer());
	}

	[Fact]
	public void eachDialogAnswerReachesOnlyTheListenersOfThatDialog()
	{
		AlertMessageDialogUi d = mainMenu().alertMessageDialogUi;
		List<string> heard = new List<string>();
		// The first handler answers by opening a confirm dialog and subscribing a second handler
		// from inside itself; the expected list shows the first handler does not hear the OK, and
		// neither handler hears the later No.
		d.afterClickedEvent += yes => { heard.Add("question " + yes); d.showConfirmDialog("followUp"); d.afterClickedEvent += ok => heard.Add("followUp " + ok); };
		d.showYesNoDialog("question");
		d.onYesButtonClicked();
		d.onOkButtonClicked();
		d.showYesNoDialog("later");
		d.onNoButtonClicked();
		Assert.Equal(new[] { "question True", "followUp True" }, heard);
	}
}
