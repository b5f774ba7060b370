using com.dalneVex.valvaNix.client;
using com.dalneVex.valvaNix.client.testScript;
using Xunit;

public class AccountTesterTests : SceneTest
{
	[Fact]
	public void connectRegisterLoginLogoutDisconnect()
	{
		AccountTester tester = load<AccountTester>("accountTester");
		tester.onConnectButtonClicked();
		frames(2);
		Assert.Equal(ConnectionState.ENCRYPTED, NetworkManager.getSingleton().getConnectionState());
		tester.usernameLabel.text = "dave";
		tester.passwordLabel.text = "secret1";
		tester.emailLabel.text = "dave@example.com";
		tester.clientVersionLabel.text = "40";
		tester.onPreZoneLoginButtonClicked();
		frames();
		tester.onRegisterButtonClicked();
		frames();
		Assert.Contains("onAccRegisterRs result=True", log);
		tester.onLogoutButtonClicked();
		frames();
		tester.onLoginButtonClicked();
		frames();
		Assert.Equal(ConnectionState.LOGGED_IN, NetworkManager.getSingleton().getConnectionState());
		tester.onLogoutButtonClicked();
		frames();
		Assert.Contains("onLogoutRs result=True", log);
		tester.onDisconnectButtonClicked();
		frames();
		Assert.Equal(ConnectionState.DISCONNECTED, NetworkManager.getSingleton().getConnectionState());
	}
}
