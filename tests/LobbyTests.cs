/*
 * Drives the lobby in the main menu over the "chip" room group: sorting by column, search,
 * scrolling and joining a locked room. lobby adds three rooms whose stake and buy-in orders differ
 * from their name order, so each sort gives a different sequence, then subscribes to the group.
 */
using System.Collections.Generic;
using com.dalneVex.valvaNix.client.gameUiController.mainMenuUi;
using Sfs2X.Entities.Variables;
using Sfs2X.Server;
using UnityEngine;
using Xunit;

public class LobbyTests : SceneTest
{
	static LobbyUiController lobby()
	{
		// Judged by the sort results, the arguments are name, stake and buy-in: Charlie 10/4000,
		// Alpha 400/100, and Bravo 10000/200000 with password "abcd".
		MainMenuTests.addRoom("Charlie", 10, 4000);
		MainMenuTests.addRoom("Alpha", 400, 100);
		MainMenuTests.addRoom("Bravo", 10000, 200000, "abcd");
		LobbyUiController l = MainMenuTests.mainMenu().lobbyUiController;
		l.sendSubScribeRoomGroup("chip");
		frames();
		return l;
	}

	[Fact]
	public void aNewColumnSortsAscendingAndTheSameColumnFlips()
	{
		LobbyUiController l = lobby();
		SfsServer.Instance.CreateRoom(AccountTesterTests.game, null, "lobby", "chip", "", 5, 20, true, new List<RoomVariable>());
		// Bob joining Charlie makes it the only room with a player.
		MainMenuTests.joinAs("bob", "Charlie");
		// The list opens sorted by name ascending, so a click on the name column flips it.
		Assert.Equal("Alpha,Bravo,Charlie", MainMenuTests.names(l));
		l.onSortByNameButtonClicked();
		Assert.Equal("Charlie,Bravo,Alpha", MainMenuTests.names(l));
		// Stake is a new column and sorts ascending (10, 400, 10000); a second click reverses it.
		l.onSortByStakeButtonClicked();
		Assert.Equal("Charlie,Alpha,Bravo", MainMenuTests.names(l));
		l.onSortByStakeButtonClicked();
		Assert.Equal("Bravo,Alpha,Charlie", MainMenuTests.names(l));
		l.onSortByBuyInButtonClicked();
		Assert.Equal("Alpha,Charlie,Bravo", MainMenuTests.names(l));
		l.onSortByPlayerButtonClicked();
		l.onSortByPlayerButtonClicked();
		Assert.StartsWith("Charlie", MainMenuTests.names(l));
		// Only Bravo, the room with a password, shows its lock icon.
		Assert.Equal("Bravo", MainMenuTests.rows(l).Find(r => r.transform.parent.Find("lockIcon").gameObject.activeSelf).text);
	}

	[Theory]
	[InlineData("r", "Bravo,Charlie", "Charlie,Bravo")]
	[InlineData("SEARCH TABLE", "Alpha,Bravo,Charlie", "Charlie,Bravo,Alpha")]
	public void searchFiltersAndNameSortFollowsTheMatchPosition(string text, string shown, string flipped)
	{
		LobbyUiController l = lobby();
		l.searchLabel.text = text;
		l.onSearchTextChange();
		Assert.Equal(shown, MainMenuTests.names(l));
		l.onSortByNameButtonClicked();
		Assert.Equal(flipped, MainMenuTests.names(l));
	}

	[Fact]
	public void scrollingShowsTheRowsAtThePosition()
	{
		for (int i = 0; i < 13; i++) MainMenuTests.addRoom("t" + (char)('a' + i), 10, 100);
		LobbyUiController l = MainMenuTests.mainMenu().lobbyUiController;
		l.sendSubScribeRoomGroup("chip");
		frames();
		// Scrolled to this position, rows 0 and 9 are hidden and row 12 is shown.
		l.scrollView.transform.localPosition = new Vector3(0, 2400);
		frames();
		var rows = MainMenuTests.rows(l);
		Assert.False(rows[0].transform.parent.gameObject.activeSelf);
		Assert.False(rows[9].transform.parent.gameObject.activeSelf);
		Assert.True(rows[12].transform.parent.gameObject.activeSelf);
	}

	[Fact]
	public void aLockedRoomAsksForItsPassword()
	{
		LobbyUiController l = lobby();
		l.onClickSelectRoom("Bravo");
		Assert.True(l.passwordDialogWidget.activeSelf);
		Assert.Equal("password", l.joinRoomPasswordLabel.text);
		// A wrong password closes the dialog and shows the server's refusal; the right one loads
		// gamePlay.
		l.onSetPasswordJoinRoomClicked("wxyz");
		frames();
		Assert.False(l.passwordDialogWidget.activeSelf);
		Assert.Equal("Wrong password for room Bravo", l.mainMenuSceneUiController.alertMessageDialogUi.alertMessageLabel.text);
		l.onClickSelectRoom("Bravo");
		l.onSetPasswordJoinRoomClicked("abcd");
		frames(2);
		Assert.Equal("gamePlay", SceneRuntime.activeScene);
	}
}
