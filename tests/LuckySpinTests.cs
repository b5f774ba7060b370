/*
 * Tests the main menu's lucky spin panel: a free roll followed by a paid spin, the countdown to
 * the next free roll, and the rate-app question. spinAndSettle records the chips before spinning
 * and runs enough frames for the spin to settle. It then works out the reward from the chip gain
 * and checks the lit light and every label against it.
 */
using System;
using com.dalneVex.valvaNix.client;
using com.dalneVex.valvaNix.client.gameUiController.mainMenuUi;
using com.dalneVex.valvaNix.common.networkObject;
using UnityEngine;
using Xunit;

public class LuckySpinTests : SceneTest
{
	static UserData me { get { return UserProfileManager.getSingleton().getLocalUserData(); } }

	/// <summary>
	/// The reward is the chip gain in thousands: a gain of 5000 gives 5, which must sit in
	/// LUCK_SPIN_REWARDS at the same index as the only active light in the order listed below.
	/// </summary>
	static int spinAndSettle(LuckySpinUiController s)
	{
		long before = me.getChip();
		s.onLuckySpinButtonClicked();
		frames(600);
		Assert.False(s.loadingDialogPanel.activeSelf);
		GameObject[] on = { s.topRightLightOn, s.topLightOn, s.topLeftLightOn, s.leftLightOn, s.bottomLeftLightOn, s.bottomLightOn, s.bottomRightLightOn };
		int reward = (int)((me.getChip() - before) / 1000);
		Assert.Equal(GameConstant.LUCK_SPIN_REWARDS.IndexOf(reward), Array.FindIndex(on, g => g.activeSelf));
		Assert.Single(on, g => g.activeSelf);
		// The bonus label shows the reward in yellow and the chip amount with thousands
		// separators, for example X 5 then $5,000.
		Assert.Equal("[FFFF00]X " + reward + "[-] = $" + (reward * 1000).ToString("N0"), s.bonusLabel.text);
		Assert.Equal("$" + me.getChip().ToString("N0"), s.chipLabel.text);
		return reward;
	}

	[Fact]
	public void freeRollThenPaidSpinLandOnTheReward()
	{
		LuckySpinUiController s = MainMenuTests.mainMenu().luckySpinUiController;
		Assert.Equal("FREE ROLL!!!", s.countDownLabel.text);
		spinAndSettle(s);
		Assert.Contains("parseFreeSpinRs", log);
		// Ten gems remain after the free roll, and the paid spin brings them down to 9.
		Assert.Equal("10", s.gemLabel.text);
		Assert.StartsWith("3:59:", s.countDownLabel.text);
		spinAndSettle(s);
		Assert.Contains("parseLuckySpinRs", log);
		Assert.Equal("9", s.gemLabel.text);
	}

	[Theory]
	[InlineData(-1, "FREE ROLL!!!")]
	[InlineData(3600, "2:59:")]
	[InlineData(5 * 3600, "FREE ROLL!!!")]
	public void countdownFromLastFreeSpinTime(int secondsAgo, string shown)
	{
		LuckySpinUiController s = MainMenuTests.mainMenu().luckySpinUiController;
		// The -1 row stores an empty last-spin time; the other rows store a time that many seconds
		// back. One hour back leaves 2:59: of a four-hour wait, while five hours back is past it
		// and shows FREE ROLL.
		me.setLastFreeSpinTime(secondsAgo < 0 ? "" : DateTime.Now.AddSeconds(-secondsAgo).ToString("yyyy-MM-dd HH:mm:ss"));
		s.reloadUserData();
		frames();
		Assert.StartsWith(shown, s.countDownLabel.text);
	}

	[Fact]
	public void rateAppAsksYesOrNo()
	{
		LuckySpinUiController s = MainMenuTests.mainMenu().luckySpinUiController;
		s.onRateAppButtonClicked();
		AlertMessageDialogUi d = s.alertMessageDialogUi;
		Assert.Equal("rateDalnevex", d.alertMessageLabel.text);
		// The rate question is a yes/no dialog, so the OK button stays hidden.
		Assert.True(d.yesButton.activeSelf && d.noButton.activeSelf);
		Assert.False(d.okButton.activeSelf);
		d.onYesButtonClicked();
		Assert.False(d.gameObject.activeSelf);
	}
}
