/*
 * Drives the login scene end to end: register form checks and replies, account and guest login
 * reaching mainMenu, what GameSettingsManager keeps about the login, and the table logging in
 * again after a lost connection. The helpers load the login scene and run frames so start-up and
 * server replies are handled. They then read the alert dialog label, which holds a message key or
 * the server's own text.
 */
using com.dalneVex.valvaNix.client.gameSettings;
using com.dalneVex.valvaNix.client.gameUiController.loginUi;
using com.dalneVex.valvaNix.client.gameUiController.mainMenuUi;
using com.dalneVex.valvaNix.client.masterMenu;
using com.dalneVex.valvaNix.client.testScript;
using com.dalneVex.valvaNix.gameCore.gameUi;
using com.dalneVex.valvaNix.gameCore.mainGame;
using com.dalneVex.valvaNix.gameCore.player;
using Sfs2X;
using Sfs2X.Requests;
using Sfs2X.Util;
using UnityEngine;
using Xunit;

public class LoginTests : SceneTest
{
	/// <summary>
	/// Fills all four register fields and presses OK; the two frames before let the scene set up
	/// the controller, and the one after lets the reply arrive.
	/// </summary>
	static RegisterUiController form(string user, string email, string pwd, string confirm)
	{
		load<LoginSceneUiController>("login");
		frames(2);
		RegisterUiController r = (RegisterUiController)SceneRuntime.findComponent("RegisterUiController");
		r.usernameInput.value = user;
		r.emailInput.value = email;
		r.passwordInput.value = pwd;
		r.confirmPwdInput.value = confirm;
		r.onOkButtonClicked();
		frames();
		return r;
	}

	static string dialog(RegisterUiController r) { return r.alertMessageDialogPrefab.GetComponent<AlertMessageDialogUi>().alertMessageLabel.text; }

	static LoginSceneUiController scene()
	{
		LoginSceneUiController login = load<LoginSceneUiController>("login");
		frames(2);
		return login;
	}

	// The loading scene passes on to mainMenu, whose top bar shows the logged-in user.
	static string mainMenuName()
	{
		// Four frames let the loading scene hand over to mainMenu before the active scene is
		// checked.
		frames(4);
		Assert.Equal("mainMenu", SceneRuntime.activeScene);
		return MasterMenuController.current.nameLabel.text;
	}

	[Fact]
	public void registerLogsOutOfThePreZoneAndLogsTheNewAccountIn()
	{
		RegisterUiController r = form("zed", "zed@example.com", "secret1", "secret1");
		Assert.Equal("registerSuccess", dialog(r));
		// The waiting panel must be hidden again once the reply has been handled.
		Assert.False(r.loadingDialogPanel.activeSelf);
		Assert.Equal("zed", mainMenuName());
		// The password typed at registration is kept for later logins.
		Assert.Equal("secret1", GameSettingsManager.getSingleton().getPassword());
	}

	[Fact]
	public void takenNameShowsItsErrorAndLogsNothingIn()
	{
		RegisterUiController r = form("alice", "a@example.com", "secret1", "secret1");
		Assert.Equal("usernameExists", dialog(r));
		// The extra frames show that no late login moves the scene on after the refusal.
		frames(3);
		Assert.Equal("login", SceneRuntime.activeScene);
	}

	[Fact]
	public void accountLoginIsStoredForReconnecting()
	{
		scene().login("alice", "pw");
		// The top bar shows "Alice" while the username is "alice", so the name comes from the
		// server's user data, not from the typed text.
		Assert.Equal("Alice", mainMenuName());
		Assert.Equal("account", GameSettingsManager.getSingleton().getLoginType());
		Assert.Equal("alice", GameSettingsManager.getSingleton().getUsername());
	}

	[Fact]
	public void guestLoginSendsTheDeviceIdAndIsStored()
	{
		scene().guestLogin();
		// A guest login uses the device's unique identifier as its name.
		Assert.Equal(SystemInfo.deviceUniqueIdentifier, mainMenuName());
		Assert.Equal("guest", GameSettingsManager.getSingleton().getLoginType());
	}

	[Fact]
	public void failedLoginShowsTheReplyAndTheFormStays()
	{
		// A second client logs in as alice first, so the scene's own login is refused with the
		// server's message.
		SmartFox other = new SmartFox();
		other.Connect(new ConfigData());
		other.Send(new LoginRequest("alice", "", "OnlinePokerGame"));
		LoginSceneUiController login = scene();
		login.login("alice", "pw");
		frames(3);
		// The refusal text is the server's message as is, not a translation key.
		Assert.Equal("User alice is already logged in", dialog(login.registerUiController));
		Assert.Equal("login", SceneRuntime.activeScene);
	}

	[Fact]
	public void theTableLogsInAgainWithTheStoredLoginAfterALostConnectionAndGetsItsSeatBack()
	{
		MainMenuTests.addRoom("t2", 20, 200);
		scene().login("alice", "pw");
		mainMenuName();
		MainMenuSceneUiController mainMenu = (MainMenuSceneUiController)SceneRuntime.findComponent("MainMenuSceneUiController");
		mainMenu.sendSubscribeRoomGroup("chip");
		frames();
		mainMenu.sendJoinRoom("t2", "");
		frames(3);
		Assert.Equal("gamePlay", SceneRuntime.activeScene);
		MainGameInterface table = (MainGameInterface)SceneRuntime.findComponent("MainGameInterface");
		table.onShowSitDialogButtonClicked("3");
		frames();
		table.sitDialogWidget.GetComponent<SitDialog>().onSitButtonClicked();
		frames(2);
		int stack = GameManager.getSingleton().getPlayer().getStack();
		// The server console drops alice's session; runFor then gives the client time to notice,
		// log in again with the stored login and rejoin the table.
		Sfs2X.Server.ServerConsole.execute("disconnect alice idle");
		SceneRuntime.runFor(8);
		Player me = GameManager.getSingleton().getPlayer();
		Assert.False(me.isSpectator());
		// Seat 3 and the stack from before the drop must both come back, and the player must not
		// be left as a spectator.
		Assert.Equal(new[] { 3, stack }, new[] { me.getSeatId(), me.getStack() });
		Assert.DoesNotContain("[Exception]", log);
	}

	/// <summary>
	/// Each row spoils one field and names the dialog key expected; in the third row the password
	/// field holds PASSWORD, and the expected key inputPassword shows that this value counts as not
	/// filled.
	/// </summary>
	[Theory]
	[InlineData("", "e@x.org", "pw", "pw", "inputUsername")]
	[InlineData("zed", "", "pw", "pw", "inputEmail")]
	[InlineData("zed", "e@x.org", "PASSWORD", "pw", "inputPassword")]
	[InlineData("zed", "e@x.org", "pw", "", "inputConfirmPassword")]
	[InlineData("zed", "e@x.org", "pw", "pW", "passwordNotMatch")]
	public void missingFieldGivesItsDialogAndSendsNothing(string user, string email, string pwd, string confirm, string key)
	{
		RegisterUiController r = form(user, email, pwd, confirm);
		Assert.Equal(key, dialog(r));
		// No register request may be logged, and the server must still have no user named zed.
		Assert.DoesNotContain("accRegister", log);
		Assert.Null(Sfs2X.Server.GameData.Get().FindUser("username", "zed"));
	}
}
