/*
 * Tests the profile popup reached from the main menu. It covers saving a name, birth date and
 * avatar picture, parsing typed dates, printing profile and statistics replies, and converting
 * statistics counts to percents. Only the avatar checks wait in real time, through
 * untilHttpServed, because the picture comes back over HTTP rather than on the next frame.
 */
using System;
using com.dalneVex.valvaNix.client;
using com.dalneVex.valvaNix.client.EditProfile;
using com.dalneVex.valvaNix.client.GetProfile;
using com.dalneVex.valvaNix.client.GetStatistic;
using com.dalneVex.valvaNix.client.masterMenu;
using com.dalneVex.valvaNix.common.networkObject;
using Sfs2X.Server;
using UnityEngine;
using Xunit;

public class EditProfileTests : SceneTest
{
	// Real-time wait: the avatar goes through the loopback HTTP server stand-in (port 8087).
	static void untilHttpServed(Func<bool> done)
	{
		// Advances frames and sleeps 10 ms between checks for up to ten seconds, then asserts, so
		// a timeout fails the test rather than hanging it.
		for (DateTime end = DateTime.Now.AddSeconds(10); !done() && DateTime.Now < end; System.Threading.Thread.Sleep(10)) frames();
		Assert.True(done());
	}

	static EditProfileController popup()
	{
		MainMenuTests.mainMenu();
		EditProfileController ep = EditProfileController.current;
		return ep;
	}

	[Fact]
	public void savesTheNameAndTheChangedPictureIsServedBack()
	{
		EditProfileController ep = popup();
		UITexture preview = ep.imageBrowserControl.previewObject.GetComponent<UITexture>();
		ep.ShowPopUp();
		Assert.True(ep.mainGroup.activeSelf);
		ep.nameLabel.text = "Davey";
		ep.birthDateLabel.text = "1990-05-21";
		// A 40-byte buffer with two leading bytes set is written to a temp file and chosen as the
		// picture. The preview must re-encode to exactly these bytes.
		byte[] png = new byte[40];
		png[0] = 0x89;
		png[1] = (byte)'P';
		string file = System.IO.Path.GetTempFileName();
		System.IO.File.WriteAllBytes(file, png);
		ep.imageBrowserControl.OnImageChosen(file);
		Assert.Equal(png, ((Texture2D)preview.mainTexture).EncodeToPNG());
		ep.SendProfileData();
		frames();
		Assert.Equal("Success", ep.resultLabel.text);
		Assert.Equal("Davey", MasterMenuController.current.nameLabel.text);
		Assert.Equal("Davey", UserProfileManager.getSingleton().getLocalUserData().getDisplayName());
		Assert.Equal("1990-05-21", GameData.Get().FindUser("username", "dave")["birthDate"]);
		int id = UserProfileManager.getSingleton().getLocalUserData().getUserId();
		untilHttpServed(() => GameData.Get().Avatars.ContainsKey(id));
		Assert.Equal(png, GameData.Get().Avatars[id]);
		// Reopening the popup clears the preview first; it fills again once the saved picture is
		// served back.
		ep.ShowPopUp();
		Assert.Null(preview.mainTexture);
		untilHttpServed(() => preview.mainTexture != null);
		Assert.Equal(png, ((Texture2D)preview.mainTexture).EncodeToPNG());
	}

	[Theory]
	[InlineData("19900521", "1990-05-21")]
	[InlineData("1990-5-1", "")]
	public void dateFieldTakesEightDigits(string typed, string shown)
	{
		EditProfileController ep = popup();
		ep.ParseToDateTime(typed, ep.birthDateLabel, ep.birthDateInput);
		Assert.Equal(shown, ep.birthDateLabel.text);
		Assert.Equal(shown, ep.birthDateInput.value);
	}

	[Fact]
	public void profileAndStatisticsRepliesArePrinted()
	{
		MainMenuTests.mainMenu();
		((GetProfileController)SceneRuntime.findComponent("GetProfileController")).RequestProfileData(1);
		GetStatisticController st = (GetStatisticController)SceneRuntime.findComponent("GetStatisticController");
		st.RequestStatisticData();
		frames();
		// With no profile number set, the statistics reply prints no best hand lines. After
		// profileNum = 1 it prints them from No.0 to No.4.
		Assert.Contains("46 : True :  alice", log);
		Assert.Contains("userId : 6", log);
		Assert.DoesNotContain("bestHand No.", log);
		st.profileNum = 1;
		st.RequestStatisticData();
		frames();
		Assert.Contains("handPlayed : 120", log);
		Assert.Contains("raisePercent : 18.5", log);
		Assert.Contains("bestHand No.0 / RANK IS : A / SUIT IS   Spade", log);
		Assert.Contains("bestHand No.4 / RANK IS : 10 / SUIT IS   Spade", log);
	}

	[Fact]
	public void statisticsCountsAreStoredAsPercentsOfHandsPlayed()
	{
		// Counts are stored as percents of hands played: 13 of 40 is 32.5, 2 is 5, 1 is 2.5, 3 is
		// 7.5 and 10 is 25.
		UserStatisticsData s = new UserStatisticsData();
		s.setHandPlayed(40);
		s.setPreFlopFoldPercent(13);
		s.setFlopFoldPercent(2);
		s.setTurnFoldPercent(1);
		s.setRiverFoldPercent(3);
		s.setRaisePercent(10);
		Assert.Equal(new[] { 32.5f, 5f, 2.5f, 7.5f, 25f }, new[] { s.getPreFlopFoldCountPercent(), s.getFlopFoldPercent(), s.getTurnFoldPercent(), s.getRiverFoldPercent(), s.getRaisePercent() });
	}
}
