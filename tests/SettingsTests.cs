/*
 * Tests GameSettingsManager persistence through PlayerPrefs, the step flags in TutorialManager,
 * and how the sound and vibration switches affect a dialog button. restarted clears the private
 * static singleton field by reflection, so the next getSingleton builds a fresh manager that must
 * read its values back from storage.
 */
using System.Reflection;
using com.dalneVex.valvaNix.client.gameSettings;
using com.dalneVex.valvaNix.client.tutorial;
using UnityEngine;
using Xunit;

public class SettingsTests : SceneTest
{
	static GameSettingsManager restarted()
	{
		typeof(GameSettingsManager).GetField("gameSettingsMgr", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		return GameSettingsManager.getSingleton();
	}

	[Fact]
	public void rememberedUsernameAndPasswordComeBackAfterARestart()
	{
		GameSettingsManager s = GameSettingsManager.getSingleton();
		s.setUsername("amy");
		s.saveUsername();
		s.setPassword("s3cret");
		s.saveMemPassword(true);
		s.savePassword();
		// The stored "psw" value must not contain the password as plain text.
		Assert.DoesNotContain("s3cret", PlayerPrefs.GetString("psw"));
		s = restarted();
		s.loadUsername();
		s.loadPassword();
		Assert.Equal("amy", s.getUsername());
		Assert.Equal("s3cret", s.getPassword());
		// Once remembering is switched off, saving empties the stored value and a fresh manager
		// loads null.
		s.saveMemPassword(false);
		s.savePassword();
		Assert.Equal("", PlayerPrefs.GetString("psw"));
		s = restarted();
		s.loadPassword();
		Assert.Null(s.getPassword());
	}

	[Fact]
	public void passingAStepTurnsTheTutorialOffAndResetKeepsItOff()
	{
		TutorialManager t = TutorialManager.getSingleton();
		Assert.True(t.getEnableTutorialStep());
		// Passing one step turns the whole tutorial off; resetting clears the passed steps but
		// leaves it off.
		t.setPassTutorialStep(TutorialManager.TUTORIALSTEP.LOBBY);
		Assert.True(t.isPassTutorialStep(TutorialManager.TUTORIALSTEP.LOBBY));
		Assert.False(t.isPassTutorialStep(TutorialManager.TUTORIALSTEP.SIT_DIALOG));
		Assert.False(t.getEnableTutorialStep());
		t.resetTutorial();
		Assert.False(t.isPassTutorialStep(TutorialManager.TUTORIALSTEP.LOBBY));
		Assert.False(t.getEnableTutorialStep());
	}

	[Fact]
	public void soundAndVibrationSwitchesAreKeptAndSilenceWhatTheyTurnOff()
	{
		GameSettingsManager s = GameSettingsManager.getSingleton();
		AlertMessageDialogUi dialog = new GameObject("dialog").AddComponent<AlertMessageDialogUi>();
		dialog.onOkButtonClicked();
		// One OK click plays lightButtonSfx once and vibrates once.
		Assert.Equal(new[] { "oneShot:lightButtonSfx" }, AudioSource.played);
		Assert.Equal(1, Handheld.vibrateCount);
		s.setSoundEffect(false);
		s.setVibration(false);
		s.saveSettingsData();
		// The sound and vibration singletons are also cleared, so they are built again from the
		// saved switches.
		typeof(SoundManager).GetField("soundMgr", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		typeof(VibrationManager).GetField("vibrationMgr", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		s = restarted();
		s.loadSettingsData();
		Assert.False(s.getSoundEffect());
		Assert.True(s.getBackgroundMusic());
		dialog.onOkButtonClicked();
		// The second click adds no sound and no vibration, while background music stays on.
		Assert.Single(AudioSource.played);
		Assert.Equal(1, Handheld.vibrateCount);
	}
}
