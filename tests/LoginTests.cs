using com.dalneVex.valvaNix.client.gameUiController.loginUi;
using UnityEngine;
using Xunit;

public class LoginTests : SceneTest
{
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

	[Fact]
	public void fullFormRegistersThenNameIsTaken()
	{
		RegisterUiController r = form("zed", "zed@example.com", "secret1", "secret1");
		Assert.Equal("registerSuccess", dialog(r));
		Assert.False(r.loadingDialogPanel.activeSelf);
		Assert.NotNull(Sfs2X.Server.GameData.Get().FindUser("username", "zed"));
		r.onOkButtonClicked();
		frames();
		Assert.Equal("usernameExists", dialog(r));
	}

	[Theory]
	[InlineData("", "e@x.org", "pw", "pw", "inputUsername")]
	[InlineData("zed", "", "pw", "pw", "inputEmail")]
	[InlineData("zed", "e@x.org", "PASSWORD", "pw", "inputPassword")]
	[InlineData("zed", "e@x.org", "pw", "", "inputConfirmPassword")]
	public void missingFieldGivesItsDialogAndSendsNothing(string user, string email, string pwd, string confirm, string key)
	{
		RegisterUiController r = form(user, email, pwd, confirm);
		Assert.Equal(key, dialog(r));
		Assert.DoesNotContain("accRegister", log);
		Assert.Null(Sfs2X.Server.GameData.Get().FindUser("username", "zed"));
	}
}
