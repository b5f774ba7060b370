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
		Assert.DoesNotContain("s3cret", PlayerPrefs.GetString("psw"));
		s = restarted();
		s.loadUsername();
		s.loadPassword();
		Assert.Equal("amy", s.getUsername());
		Assert.Equal("s3cret", s.getPassword());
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
		t.setPassTutorialStep(TutorialManager.TUTORIALSTEP.LOBBY);
		Assert.True(t.isPassTutorialStep(TutorialManager.TUTORIALSTEP.LOBBY));
		Assert.False(t.isPassTutorialStep(TutorialManager.TUTORIALSTEP.SIT_DIALOG));
		Assert.False(t.getEnableTutorialStep());
		t.resetTutorial();
		Assert.False(t.isPassTutorialStep(TutorialManager.TUTORIALSTEP.LOBBY));
		Assert.False(t.getEnableTutorialStep());
		t.setEnableTutorialStep(true);
		Assert.True(t.getEnableTutorialStep());
	}

	[Fact]
	public void soundAndVibrationSwitchesAreKeptAndSilenceWhatTheyTurnOff()
	{
		GameSettingsManager s = GameSettingsManager.getSingleton();
		SoundManager.getSingleton().playSoundEffect("chipSfx");
		VibrationManager.getSingleton().vibrate(1.5f, 0.7f);
		Assert.Equal(new[] { "oneShot:chipSfx" }, AudioSource.played);
		Assert.Equal(3, Handheld.vibrateCount);
		s.setSoundEffect(false);
		s.setVibration(false);
		s.saveSettingsData();
		typeof(SoundManager).GetField("soundMgr", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		typeof(VibrationManager).GetField("vibrationMgr", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		s = restarted();
		s.loadSettingsData();
		Assert.False(s.getSoundEffect());
		Assert.True(s.getBackgroundMusic());
		SoundManager.getSingleton().playSoundEffect("chipSfx");
		SoundManager.getSingleton().playBackgroundMusic("mainBgm");
		VibrationManager.getSingleton().vibrate(0.5f);
		Assert.Equal(new[] { "oneShot:chipSfx", "play:mainBgm" }, AudioSource.played);
		Assert.Equal(3, Handheld.vibrateCount);
	}
}
