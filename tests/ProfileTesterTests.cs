/*
 * Tests the ProfileTester scene, reached from AccountTester after logging in as bob. It covers
 * fetching a profile by user id, refusing an id that does not parse, editing the user's own
 * display name, and going back. Loading the scene without that login path must log an error asking
 * for accountTester.
 */
using com.dalneVex.valvaNix.client.testScript;
using UnityEngine;
using Xunit;

public class ProfileTesterTests : SceneTest
{
	static ProfileTester profileOfBob()
	{
		AccountTester account = AccountTesterTests.connected("bob");
		account.onLoginButtonClicked();
		account.onProfileButtonClicked();
		frames(2);
		return (ProfileTester)SceneRuntime.findComponent("ProfileTester");
	}

	[Fact]
	public void getProfileAfterLoginThenBack()
	{
		ProfileTester profile = profileOfBob();
		profile.userIdLabel.text = "1";
		profile.onGetUserProfileButtonClicked();
		frames();
		// User id 1 is alice's account.
		Assert.Contains("parseGetUserDataRs result=True, description=, characterId=UserData [userId=1, facebookId=, username=alice", log);
		profile.userIdLabel.text = "1x";
		profile.onGetUserProfileButtonClicked();
		Assert.Contains("onGetUserProfileButtonClicked fail to parse userId", log);
		// The "1x" id fails to parse and sends nothing, so only the first request appears in the
		// log.
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(log, "sendGetUserData"));
		profile.onBackButtonClicked();
		frames();
		Assert.Equal("accountTester", SceneRuntime.activeScene);
	}

	[Fact]
	public void editAfterFetchingAnotherUserChangesOnlyOwnName()
	{
		ProfileTester profile = profileOfBob();
		profile.userIdLabel.text = "1";
		profile.onGetUserProfileButtonClicked();
		frames();
		Assert.Equal("Alice", profile.displayNameLabel.text);
		// The edit goes to the logged-in user even though alice's profile is on show; fetching id
		// 2 then shows Bobby, so bob's own name changed.
		profile.displayNameLabel.text = "Bobby";
		profile.onEditUserProfileButtonClicked();
		frames();
		Assert.Contains("onEditUserDataRs result=True", log);
		profile.userIdLabel.text = "2";
		profile.onGetUserProfileButtonClicked();
		frames();
		Assert.Equal("Bobby", profile.displayNameLabel.text);
		Assert.Contains("displayName=Bobby, sex=male, profilePicName=, birthDate=, country=US", log);
	}

	[Fact]
	public void withoutLoginAsksForAccountTester()
	{
		load<ProfileTester>("profileTester");
		Assert.Contains("[Error]", log);
		Assert.Contains("Please run from accountTester scene !!!", log);
	}
}
