/*
 * Drives the create room dialog from the main menu lobby and checks its defaults and the choices
 * it remembers. It also checks the room it creates on the server and the password rule for private
 * rooms. Each test subscribes a room group and waits a frame before using the dialog. Created
 * rooms are then looked up by name in the OnlinePokerGame zone.
 */
using com.dalneVex.valvaNix.client.gameUiController.mainMenuUi;
using Sfs2X.Server;
using UnityEngine;
using Xunit;

public class CreateRoomTests : SceneTest
{
	/// <summary>
	/// Gives null when no room has that name, which the rejected password cases assert.
	/// </summary>
	static ServerRoom room(string name) { return AccountTesterTests.game.GetRoomByName(name); }

	[Fact]
	public void defaultsOnFirstOpenThenTheSavedChoicesComeBack()
	{
		LobbyUiController lobby = MainMenuTests.mainMenu().lobbyUiController;
		lobby.sendSubScribeRoomGroup("chip");
		frames();
		lobby.onCreateButtonClicked();
		CreateRoomUiController c = lobby.createRoomWidget.GetComponent<CreateRoomUiController>();
		Assert.Equal(new[] { "fast", "5", "$5/$10", "$100/$500" }, new[] { c.confirmCreateRoomSpeedGameLabel.text, c.confirmCreateRoomPlayerCountLabel.text, c.stakeLabel.text, c.buyInLabel.text });
		Assert.True(c.speedSwitch.GetBool("right"));
		Assert.True(c.seat5Sprite.activeSelf && !c.seat9Sprite.activeSelf && c.enablePrivateRoomButton.activeSelf);
		// Slider position 0.4 selects the $100/$200 stake. The minimum buy-in shown, $2,000, is
		// ten times the stake of 200.
		c.stakeSlider.value = 0.4f;
		c.onStakeSliderChange();
		Assert.Equal("$100/$200", c.stakeLabel.text);
		Assert.Equal("$2,000/$10,000", c.buyInLabel.text);
		c.onSlowButtonClicked();
		// Pressing nine twice leaves nine seats selected, so a second press does not toggle back
		// to five.
		c.onNineButtonClicked();
		c.onNineButtonClicked();
		Assert.True(c.seat9Sprite.activeSelf && !c.seat5Sprite.activeSelf);
		c.tableNameLabel.text = "Mine";
		c.onEnablePrivateRoom();
		// Cancel hides the dialog. Reopening it restores slow speed, nine seats, the chosen stake
		// and the table name, even though the name field was cleared in between.
		c.onCancelButtonClicked();
		Assert.False(c.gameObject.activeSelf);
		c.tableNameLabel.text = "";
		lobby.onCreateButtonClicked();
		Assert.Equal(new[] { "slow", "9", "$100/$200", "Mine" }, new[] { c.confirmCreateRoomSpeedGameLabel.text, c.confirmCreateRoomPlayerCountLabel.text, c.stakeLabel.text, c.tableNameLabel.text });
		Assert.False(c.speedSwitch.GetBool("right"));
		Assert.True(c.playerSwitch.GetBool("right"));
		Assert.True(c.enablePrivateRoomButton.activeSelf);
	}

	[Theory]
	[InlineData("chip", 200, "chip", "$100/$200", "$2,000/$10,000")]
	[InlineData("club", 20000, "credit", "$100/$200", "$2,000/$10,000")]
	public void createdRoomAppearsInTheLobby(string group, int stake, string currency, string stakes, string buyIns)
	{
		LobbyUiController lobby = MainMenuTests.mainMenu().lobbyUiController;
		lobby.sendSubScribeRoomGroup(group);
		frames();
		CreateRoomUiController c = (CreateRoomUiController)SceneRuntime.findComponent("CreateRoomUiController");
		lobby.onCreateButtonClicked();
		Assert.Equal(lobby.accountBalanceLabel.text, c.accountBalanceLabel.text);
		c.tableNameLabel.text = "Mine";
		c.stakeSlider.value = 0.4f;
		c.onCreateRoomButtonClicked();
		c.onConfirmCreateRoomButtonClicked();
		frames();
		Assert.False(c.gameObject.activeSelf);
		ServerRoom r = room("Mine");
		// The room's variables must hold the group, the stake, a minimum buy-in of ten times the
		// stake, the currency and fast play, with the default five seats.
		Assert.Equal(new object[] { group, stake, stake * 10, currency, true, 5 },
			new object[] { r.GroupId, r.Variables["stake"].GetIntValue(), r.Variables["minBuyIn"].GetIntValue(), r.Variables["currency"].GetStringValue(), r.Variables["fastPlay"].GetBoolValue(), r.MaxUsers });
		Assert.Equal("Mine", MainMenuTests.names(lobby));
		Assert.Equal(stakes, MainMenuTests.rows(lobby, "stakesLabel")[0].text);
		Assert.Equal(buyIns, MainMenuTests.rows(lobby, "minMaxLabel")[0].text);
	}

	/// <summary>
	/// An empty password gives inputPassword and three characters give shortPassword, with no room
	/// created; four characters create the room with that password.
	/// </summary>
	[Theory]
	[InlineData("", "inputPassword")]
	[InlineData("abc", "shortPassword")]
	[InlineData("abcd", null)]
	public void privateRoomNeedsAPasswordOfFour(string password, string dialog)
	{
		MainMenuSceneUiController m = MainMenuTests.mainMenu();
		m.lobbyUiController.sendSubScribeRoomGroup("chip");
		frames();
		CreateRoomUiController c = (CreateRoomUiController)SceneRuntime.findComponent("CreateRoomUiController");
		c.tableNameLabel.text = "Mine";
		c.onEnablePrivateRoom();
		c.passwordLabel.value = password;
		c.onConfirmCreateRoomButtonClicked();
		frames();
		if (dialog == null) Assert.Equal("abcd", room("Mine").Password);
		else {
			Assert.Equal(dialog, m.alertMessageDialogUi.alertMessageLabel.text);
			Assert.Null(room("Mine"));
		}
	}
}
