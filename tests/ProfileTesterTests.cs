using com.dalneVex.valvaNix.client.testScript;
using UnityEngine;
using Xunit;

public class ProfileTesterTests : SceneTest
{
	[Fact]
	public void getProfileAfterLoginThenBack()
	{
		AccountTester account = AccountTesterTests.connected("bob");
		account.onLoginButtonClicked();
		account.onProfileButtonClicked();
		frames(2);
		ProfileTester profile = (ProfileTester)SceneRuntime.findComponent("ProfileTester");
		profile.userIdLabel.text = "1";
		profile.onGetUserProfileButtonClicked();
		frames();
		Assert.Contains("parseGetUserDataRs result=True, description=, characterId=UserData [userId=1, facebookId=, username=alice", log);
		profile.userIdLabel.text = "1x";
		profile.onGetUserProfileButtonClicked();
		Assert.Contains("onGetUserProfileButtonClicked fail to parse userId", log);
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(log, "sendGetUserData"));
		profile.onBackButtonClicked();
		frames();
		Assert.Equal("accountTester", SceneRuntime.activeScene);
	}

	[Fact]
	public void withoutLoginAsksForAccountTester()
	{
		load<ProfileTester>("profileTester");
		Assert.Contains("[Error]", log);
		Assert.Contains("Please run from accountTester scene !!!", log);
	}
}
