/*
 * Tests NetworkManager's connection states through the AccountTester scene. The state after logout
 * follows the encryption flag, a killed connection ends in DISCONNECTED and removes the user from
 * the server, and a second login during LOGGING_IN is refused. Keep-alive messages begin only
 * after login and then repeat at a fixed frame interval.
 */
using System.Text.RegularExpressions;
using com.dalneVex.valvaNix.client;
using com.dalneVex.valvaNix.client.messageHandler;
using com.dalneVex.valvaNix.client.messageHandler.commonSystem;
using com.dalneVex.valvaNix.client.testScript;
using Xunit;

public class NetworkManagerTests : SceneTest
{
	static NetworkManager nwMgr { get { return NetworkManager.getSingleton(); } }

	[Theory]
	[InlineData(true, ConnectionState.ENCRYPTED)]
	[InlineData(false, ConnectionState.CONNECTED)]
	public void logoutFallsBackToPreLoginState(bool useEncryption, ConnectionState expected)
	{
		AccountTester tester = AccountTesterTests.connected();
		tester.onGuestLoginButtonClicked();
		frames();
		// The flag is changed only after login, so just the logout path sees it, and finally sets
		// it back to true for the tests that follow.
		NetworkConstant.useEncryption = useEncryption;
		try {
			tester.onLogoutButtonClicked();
			frames();
			Assert.Equal(expected, nwMgr.getConnectionState());
		} finally {
			NetworkConstant.useEncryption = true;
		}
	}

	[Fact]
	public void connectionLostDisconnects()
	{
		AccountTester tester = AccountTesterTests.connected();
		tester.onGuestLoginButtonClicked();
		frames();
		((CommonSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.COMMON_SYSTEM_HANDLER))._killConnection();
		frames();
		Assert.Equal(ConnectionState.DISCONNECTED, nwMgr.getConnectionState());
		Assert.Contains("onConnectionLost description=unknown", log);
		Assert.Empty(AccountTesterTests.game.Users);
	}

	[Fact]
	public void secondLoginWhileLoggingInIsRefused()
	{
		AccountTester tester = AccountTesterTests.connected();
		tester.onLoginButtonClicked();
		// No frame runs between the two clicks, so the first login is still pending when the guest
		// login is tried.
		Assert.Equal(ConnectionState.LOGGING_IN, nwMgr.getConnectionState());
		tester.onGuestLoginButtonClicked();
		frames();
		Assert.Contains("invalid state: LOGGING_IN", log);
		// The server holds just one user, so the refused guest login was never sent.
		Assert.Single(AccountTesterTests.game.Users);
	}

	[Fact]
	public void keepAliveAfterIntervalOnlyWhileLoggedIn()
	{
		AccountTester tester = AccountTesterTests.connected();
		// Being connected for 950 frames without a login produces no keep-alive.
		frames(950);
		Assert.DoesNotContain("CommonSystemHandler.keepAlive", log);
		tester.onGuestLoginButtonClicked();
		frames(880);
		Assert.DoesNotContain("CommonSystemHandler.keepAlive", log);
		// The first keep-alive comes between 880 and 920 frames after login, and the second
		// between 1780 and 1820.
		frames(40);
		Assert.Single(Regex.Matches(log, "=> CommonSystemHandler.keepAlive"));
		frames(900);
		Assert.Equal(2, Regex.Matches(log, "=> CommonSystemHandler.keepAlive").Count);
	}
}
