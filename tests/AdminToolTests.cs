/*
 * Exercises the admin tool scene against the server: account jobs, rejection of an unparsable
 * client version, broadcast and reset broadcast, kicking users, and notifications. Most tests use
 * login(), which connects, waits two frames and signs in as admin with the given version. The
 * broadcast and kick tests log in a second raw SmartFox client as bob before the admin. They call
 * its ProcessEvents after the admin's frames so its listeners record what it received.
 */
using System;
using com.dalneVex.valvaNix.client;
using com.dalneVex.valvaNix.client.testScript;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;
using UnityEngine;
using Xunit;

public class AdminToolTests : SceneTest
{
	private readonly AdminTool admin;

	/// <summary>
	/// xUnit creates a new instance for each test, so each test loads its own copy of the scene.
	/// </summary>
	public AdminToolTests() { admin = load<AdminTool>("adminTool"); }

	private static ConnectionState state { get { return NetworkManager.getSingleton().getConnectionState(); } }

	private void login(string version = "40")
	{
		admin.onConnectButtonClicked();
		frames(2);
		admin.usernameLabel.text = "admin";
		admin.passwordLabel.text = "pw";
		admin.clientVersionLabel.text = version;
		admin.onLoginButtonClicked();
		frames();
	}

	[Fact]
	public void accountJobs()
	{
		admin.onConnectButtonClicked();
		frames(2);
		admin.onPreZoneLoginButtonClicked();
		frames();
		admin.usernameLabel.text = "erin";
		admin.passwordLabel.text = "pw1";
		admin.emailLabel.text = "erin@example.com";
		// Register and forgot-password are sent back to back and share one frame wait; both
		// replies are expected afterwards.
		admin.onRegisterButtonClicked();
		admin.onForgetPasswordButtonClicked();
		frames();
		Assert.Contains("onAccRegisterRs result=True", log);
		Assert.Contains("parseAccForgetPwdRs result=True", log);
		admin.onLogoutButtonClicked();
		frames();
		admin.clientVersionLabel.text = "41";
		admin.resumeCheckBox.value = true;
		admin.onLoginButtonClicked();
		frames();
		// The password is masked, and the version is the 41 typed just before, so the label is
		// read when the button is clicked.
		Assert.Contains("username=erin, password=***, resume=False, onesignalId=, version=41", log);
		admin.onGotoChangePasswordButtonClicked();
		Assert.True(admin.changePasswordWidget.activeSelf && !admin.loginWidget.activeSelf);
		admin.oldPassword.text = "pw1";
		admin.newPassword.text = "pw2";
		admin.onChangePasswordButtonClicked();
		// Change-password and logout are sent together before one frame wait, and both replies
		// must still appear.
		admin.onLogoutButtonClicked();
		frames();
		Assert.Contains("onChangePasswordRs result=True, description=", log);
		Assert.Contains("onLogoutRs result=True", log);
		admin.onGuestLoginButtonClicked();
		frames();
		// The guest login reuses the name field, erin, as its device id.
		Assert.Contains("guestLogin uniqueDeviceId=erin, resume=True", log);
		Assert.Equal(ConnectionState.LOGGED_IN, state);
		admin.onRoomListButtonClicked();
		frames();
		Assert.Equal("roomList", SceneRuntime.activeScene);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void badClientVersionSendsNothing(bool guest)
	{
		admin.onConnectButtonClicked();
		frames(2);
		admin.clientVersionLabel.text = "abc";
		if (guest) admin.onGuestLoginButtonClicked(); else admin.onLoginButtonClicked();
		frames();
		// The guest path logs this same message. In both cases nothing is sent, so the connection
		// stays ENCRYPTED.
		Assert.Contains("onLoginButtonClicked fail to parse client version", log);
		Assert.Equal(ConnectionState.ENCRYPTED, state);
	}

	[Fact]
	public void broadcastReachesEveryLoggedInClient()
	{
		SmartFox other = new SmartFox();
		string heard = null;
		// Stores the message field of a broadcastMessageBc extension response and ignores any
		// other command.
		other.AddEventListener(SFSEvent.EXTENSION_RESPONSE, e => {
			if ((string)e.Params["cmd"] == "broadcastMessageBc") heard = ((ISFSObject)e.Params["params"]).GetUtfString("message");
		});
		other.Connect(new ConfigData());
		other.Send(new LoginRequest("bob", "", "OnlinePokerGame"));
		login();
		admin.broadcastMessageLabel.text = "hello all";
		admin.sendBroadcastMessage();
		frames();
		// Events queued for the raw client reach its listeners only when ProcessEvents runs.
		other.ProcessEvents();
		Assert.Equal("hello all", heard);
		Assert.Contains("CommonSystemListener.parseBroadcastMessageBc params=hello all", log);
		Assert.Contains("onSendBroadcastMessageRs result=True", log);
		admin.sendResetBroadcastMessage();
		frames();
		Assert.Contains("parseSendResetBroadcastMessageRs result=True", log);
	}

	[Fact]
	public void kickDropsThatUsersConnection()
	{
		SmartFox other = new SmartFox();
		string reason = null;
		other.AddEventListener(SFSEvent.CONNECTION_LOST, e => reason = (string)e.Params["reason"]);
		other.Connect(new ConfigData());
		other.Send(new LoginRequest("bob", "", "OnlinePokerGame"));
		login();
		// Kicking id 2 drops bob's connection with reason kick while the admin stays LOGGED_IN.
		// Kicking id 4 then drops the admin's own connection.
		admin.kickUserIdLabel.text = "2";
		admin.onSendKickUserButtonClicked();
		frames();
		other.ProcessEvents();
		Assert.Equal("kick", reason);
		Assert.Equal(ConnectionState.LOGGED_IN, state);
		admin.kickUserIdLabel.text = "4";
		admin.onSendKickUserButtonClicked();
		frames();
		Assert.Contains("onConnectionLost description=kick", log);
		Assert.Equal(ConnectionState.DISCONNECTED, state);
	}

	[Fact]
	public void kickOfNonNumberThrowsBeforeSending()
	{
		login();
		admin.kickUserIdLabel.text = "x";
		// The FormatException escapes the click handler, and no sendKickUserMessage line reaches
		// the log.
		Assert.Throws<FormatException>(admin.onSendKickUserButtonClicked);
		Assert.DoesNotContain("sendKickUserMessage", log);
	}

	[Fact]
	public void notificationSendsHeaderAndBody()
	{
		login();
		admin.notiHeaderMessageLabel.text = "Head";
		admin.notiBodyMessageLabel.text = "Body";
		admin.onSendNotiClicked();
		frames();
		Assert.Contains("sendNotiMessage headerMessage=Head,bodyMessage=Body", log);
		Assert.Contains("onSendNotiMessageRs result=True", log);
	}
}
