/*
 * Drives the testHrc scene's client through initialize, connect, crypto, login, keep-alive, logout
 * and disconnect, running frames after each step and checking the shared log and the server's
 * OnlinePokerGame zone.
 */
using Sfs2X.Server;
using Xunit;

public class TestHrcTests : SceneTest
{
	[Fact]
	public void initializeConnectCryptoLoginKeepAliveLogoutDisconnect()
	{
		TestHrc hrc = load<TestHrc>("testHrc");
		hrc.onConnectClicked();
		// Connecting before initializing must not produce a parseConnection entry in the log.
		Assert.DoesNotContain("parseConnection", log);
		hrc.onInitializeClicked();
		hrc.onConnectClicked();
		frames(2);
		Assert.Contains("Connecting to game.server.example:9935", log);
		Assert.Contains("<= CommonSystemListener.parseConnection success=True", log);
		Assert.Contains("<= CommonSystemListener.parseCryptoInit success", log);
		hrc.onLoginClicked();
		frames();
		Assert.Contains("AccountSystemListener.parseLogin success", log);
		ServerZone game = SfsServer.Instance.GetZone("OnlinePokerGame");
		Assert.NotNull(game.GetUserByName("guest01"));
		hrc.onSendMsgClicked();
		Assert.Contains("=> sendMsg keepAlive", log);
		hrc.onLogOutClicked();
		frames();
		Assert.Contains("AccountSystemListener.onLogout", log);
		// After logout the zone must hold no users at all, not just lose guest01.
		Assert.Empty(game.Users);
		hrc.onDisconnectClicked();
		frames();
		Assert.Contains("parseConnectionLost reason=manual", log);
		Assert.DoesNotContain("[Exception]", log);
	}
}
