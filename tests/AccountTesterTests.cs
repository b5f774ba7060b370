/*
 * Drives the account tester scene through connect, register, login, guest login, password change,
 * reinitialize and quit. It then checks the client connection state, the log text and the users
 * held by the OnlinePokerGame zone of the server object. Each test starts from connected(), then
 * presses buttons in the order the server flow needs and runs frames() after each request before
 * asserting on its reply. The state and zone accessors read shared singletons, so every assertion
 * sees whatever the earlier steps left behind.
 */
using com.dalneVex.valvaNix.client;
using com.dalneVex.valvaNix.client.messageHandler;
using com.dalneVex.valvaNix.client.messageHandler.accountSystem;
using com.dalneVex.valvaNix.client.testScript;
using Sfs2X.Server;
using UnityEngine;
using Xunit;

public class AccountTesterTests : SceneTest
{
	internal static ServerZone game { get { return SfsServer.Instance.GetZone("OnlinePokerGame"); } }

	/// <summary>
	/// The default name dave is the one later assertions look up in the zone. The password and the
	/// numeric client version 40 are fixed, and nonNumberClientVersionSendsNothing overwrites the
	/// version afterwards.
	/// </summary>
	internal static AccountTester connected(string user = "dave")
	{
		AccountTester tester = load<AccountTester>("accountTester");
		tester.onConnectButtonClicked();
		// Two frames pass before returning, and callers expect the connection to be ENCRYPTED by
		// then.
		frames(2);
		tester.usernameLabel.text = user;
		tester.passwordLabel.text = "secret1";
		tester.emailLabel.text = user + "@example.com";
		tester.clientVersionLabel.text = "40";
		return tester;
	}

	static ConnectionState state { get { return NetworkManager.getSingleton().getConnectionState(); } }

	[Fact]
	public void connectRegisterLoginLogoutDisconnect()
	{
		AccountTester tester = connected();
		Assert.Equal(ConnectionState.ENCRYPTED, state);
		// Checks order as well as presence: the move to CONNECTED must be logged before the move
		// to ENCRYPTED.
		Assert.True(log.IndexOf("from CONNECTING to CONNECTED") < log.IndexOf("from ENCRYPTING to ENCRYPTED"));
		Assert.Contains("onConnection result=True", log);
		tester.onPreZoneLoginButtonClicked();
		frames();
		Assert.Contains("onPreZoneLogin result=True", log);
		tester.onRegisterButtonClicked();
		frames();
		Assert.Contains("onAccRegisterRs result=True", log);
		// After registering, the test logs out and logs back in, and only then expects LOGGED_IN
		// with dave among the zone's users.
		tester.onLogoutButtonClicked();
		frames();
		tester.onLoginButtonClicked();
		frames();
		Assert.Equal(ConnectionState.LOGGED_IN, state);
		Assert.NotNull(game.GetUserByName("dave"));
		tester.onLogoutButtonClicked();
		frames();
		Assert.Contains("onLogoutRs result=True", log);
		// Empty rather than just missing dave, because logout must leave the zone with no users at
		// all.
		Assert.Empty(game.Users);
		tester.onDisconnectButtonClicked();
		frames();
		Assert.Equal(ConnectionState.DISCONNECTED, state);
	}

	[Fact]
	public void forgotPasswordInPreZone()
	{
		AccountTester tester = connected("alice");
		tester.onPreZoneLoginButtonClicked();
		frames();
		tester.onForgetPasswordButtonClicked();
		frames();
		Assert.Contains("parseAccForgetPwdRs result=True", log);
	}

	[Fact]
	public void guestLogin()
	{
		// The guest login takes the name field as its device id, so device7 is both what was typed
		// and the name found in the zone.
		AccountTester tester = connected("device7");
		tester.onGuestLoginButtonClicked();
		frames();
		Assert.Equal(ConnectionState.LOGGED_IN, state);
		Assert.Contains("accountType=guest", log);
		Assert.NotNull(game.GetUserByName("device7"));
	}

	/// <summary>
	/// Runs once per login button, calling it by name through reflection. An unparsable version
	/// must log an error and send nothing, so the state stays ENCRYPTED and the zone stays empty.
	/// </summary>
	[Theory]
	[InlineData("onLoginButtonClicked")]
	[InlineData("onGuestLoginButtonClicked")]
	public void nonNumberClientVersionSendsNothing(string button)
	{
		AccountTester tester = connected();
		tester.clientVersionLabel.text = "abc";
		typeof(AccountTester).GetMethod(button).Invoke(tester, null);
		frames();
		Assert.Contains("[Error]", log);
		Assert.Contains("fail to parse client version", log);
		Assert.Equal(ConnectionState.ENCRYPTED, state);
		Assert.Empty(game.Users);
	}

	[Fact]
	public void changePasswordPanelAndRequest()
	{
		AccountTester tester = connected();
		Assert.True(tester.loginWidget.activeSelf);
		Assert.False(tester.changePasswordWidget.activeSelf);
		tester.onGuestLoginButtonClicked();
		frames();
		tester.onGotoChangePasswordButtonClicked();
		Assert.False(tester.loginWidget.activeSelf);
		Assert.True(tester.changePasswordWidget.activeSelf);
		tester.oldPassword.text = "secret1";
		tester.newPassword.text = "secret2";
		tester.onChangePasswordButtonClicked();
		frames();
		Assert.Contains("onChangePasswordRs result=True, description=", log);
		tester.onChangePasswordBackToLoginButtonClicked();
		Assert.True(tester.loginWidget.activeSelf);
		Assert.False(tester.changePasswordWidget.activeSelf);
	}

	[Fact]
	public void reinitializeStartsOverDisconnected()
	{
		AccountTester tester = connected();
		// Reinitialize drops the connection without a frame wait. The scene must then connect and
		// log in again with no exceptions counted.
		tester.onReinitializeButtonClicked();
		Assert.Equal(ConnectionState.DISCONNECTED, state);
		tester.onConnectButtonClicked();
		frames(2);
		tester.onGuestLoginButtonClicked();
		frames();
		Assert.Equal(ConnectionState.LOGGED_IN, state);
		Assert.Equal(0, SceneRuntime.exceptionCount);
	}

	[Fact]
	public void quitDisconnects()
	{
		connected();
		SceneRuntime.quit();
		frames();
		Assert.False(NetworkManager.getSingleton().isSmartFoxConnect());
		Assert.Equal(ConnectionState.DISCONNECTED, state);
	}

	[Fact]
	public void aLoginStartedFromTheLoginErrorCallbackGetsItsOwnReply()
	{
		// A second SmartFox client logs in as alice first, so both guest logins for alice are
		// expected to fail. The callback starts a second guest login from inside the error
		// handler, on the first error only. A count of 2 shows that the nested request received
		// its own reply.
		AccountTester tester = connected("alice");
		Sfs2X.SmartFox other = new Sfs2X.SmartFox();
		other.Connect(new Sfs2X.Util.ConfigData());
		other.Send(new Sfs2X.Requests.LoginRequest("alice", "", "OnlinePokerGame"));
		NetworkManager nw = NetworkManager.getSingleton();
		int errors = 0;
		((AccountSystemListener)nw.getSystemListener(SystemListenerType.ACCOUNT_SYSTEM_LISTENER)).setOnLogin((ok, d, u) => {
			if (!ok && ++errors == 1) ((AccountSystemHandler)nw.getSystemHandler(SystemHandlerType.ACCOUNT_SYSTEM_HANDLER)).guestLogin("alice", false, "", 40);
		});
		tester.onGuestLoginButtonClicked();
		frames(2);
		Assert.Equal(2, errors);
	}
}
