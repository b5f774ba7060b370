/*
 * Plays the gamePlay scene as alice against the in-process server. join logs in through the
 * account tester, creates room t1 from RoomList and joins it, and sitAt sits through the dialog.
 * After that, tests mostly drive the table with server console lines ("roomvar", "uservar",
 * "send") and read back labels, the chat box and the log. server runs one console line and then
 * advances a frame, so each change is handled before the next one is sent. myTurn sets up a hand
 * with seat 3 active, so moving activeSeat to 2 hands the turn to alice, and sent counts the
 * outgoing request lines that result.
 */
using System.Collections.Generic;
using System.Linq;
using com.dalneVex.valvaNix.client;
using com.dalneVex.valvaNix.client.gameSettings;
using com.dalneVex.valvaNix.client.masterMenu;
using com.dalneVex.valvaNix.client.testScript;
using com.dalneVex.valvaNix.common.networkObject;
using com.dalneVex.valvaNix.gameCore.gameUi;
using com.dalneVex.valvaNix.gameCore.mainGame;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Server;
using UnityEngine;
using Xunit;

public class GamePlayTests : SceneTest
{
	/// <summary>
	/// Set by join once the gamePlay scene is loaded; each property below reads its component
	/// afresh through it.
	/// </summary>
	MainGameInterface mgi;
	PlayerUi me { get { return mgi.playerWidget.GetComponent<PlayerUi>(); } }
	TableUi table { get { return mgi.tableWidGet.GetComponent<TableUi>(); } }
	SitDialog sit { get { return mgi.sitDialogWidget.GetComponent<SitDialog>(); } }
	/// <summary>
	/// Chat lines joined with newlines, so Contains checks can span any line.
	/// </summary>
	string chat { get { return string.Join("\n", mgi.chatBoxUi.chatTextList.lines); } }
	/// <summary>
	/// The server-side user, looked up by name in the game zone, whose variables show what the
	/// client really sent.
	/// </summary>
	static ServerUser alice { get { return AccountTesterTests.game.GetUserByName("alice"); } }

	/// <summary>
	/// Advancing a frame after each line lets the client handle the resulting update before the
	/// next assertion or command.
	/// </summary>
	static void server(string line) { ServerConsole.execute(line); frames(); }

	// accountTester login → roomList: subscribe, create, join → gamePlay.
	void join(string group = "cash", string minBuyIn = "200", string maxBuyIn = "2000", System.Action beforeJoin = null)
	{
		// Returns an account tester already connected as alice.
		AccountTester a = AccountTesterTests.connected("alice");
		a.onLoginButtonClicked();
		a.onRoomListButtonClicked();
		frames(2);
		RoomList r = (RoomList)SceneRuntime.findComponent("RoomList");
		// The chained assignment sets the subscribe group and the create group to the same value.
		r.roomGroupLabel.text = r.createRoomRoomGroupLabel.text = group;
		r.onSubScribeRoomGroupButton();
		r.createRoomNameLabel.text = r.joinRoomRoomNameLabel.text = "t1";
		r.createRoomMaxUserLabel.text = "5";
		r.createRoomStakeLabel.text = "20";
		r.createRoomMinBuyInLabel.text = minBuyIn;
		r.createRoomMaxBuyInLabel.text = maxBuyIn;
		// Club rooms are created with credit currency; every other group uses chip.
		r.createRoomCurrencyLabel.text = group == "club" ? "credit" : "chip";
		r.createRoomFastPlayLabel.text = "fast";
		r.onCreateRoomButtonClicked();
		// Runs after t1 exists but before alice joins it, so players added here are already in the
		// room when her table is built.
		beforeJoin?.Invoke();
		r.onJoinRoomButtonClicked();
		frames();
		// The join has loaded the scene by now; two more frames let its interface set up before
		// any test touches it.
		mgi = (MainGameInterface)SceneRuntime.findComponent("MainGameInterface");
		frames(2);
	}

	void sitAt(string seat)
	{
		// Opens the dialog for the seat and sits with the dialog's default buy-in.
		mgi.onShowSitDialogButtonClicked(seat);
		frames();
		sit.onSitButtonClicked();
		frames(2);
	}

	[Fact]
	public void joinShowsTheTableWithTheGroupAndUserSetOnLogin()
	{
		join("club", "200", "2000");
		Assert.Equal("club", GameManager.getSingleton().getSubscribeRoomGroup());
		// Display name and VIP state come from the login data, not from the room.
		Assert.Equal("Alice", UserProfileManager.getSingleton().getLocalUserData().getDisplayName());
		Assert.Equal("[i]Alice[/i]", mgi.displayNameLabel.text);
		Assert.Equal("Alice", MasterMenuController.current.nameLabel.text);
		Assert.True(MasterMenuController.current.vipLogo.activeSelf);
		// Five seats, from the max-user value of 5 given when the room was created.
		Assert.Equal(5, table.getAllSeat().Count);
		Assert.DoesNotContain("[Exception]", log);
	}

	[Fact]
	public void sitDialogBuysInAndTheSeatShowsNameAndStack()
	{
		join();
		mgi.onShowSitDialogButtonClicked("2");
		frames();
		// Halfway between min 200 and max 2000 gives 200 + 0.5 × 1800 = 1100, shown as "$1,100".
		sit.slideBarAdjustBuyIn.value = 0.5f;
		Assert.Equal("$1,100", sit.stakeLabel.text);
		sit.onMaxBuyInButtonClicked();
		sit.onAutoRebuyButtonClicked();
		sit.onSitButtonClicked();
		frames(2);
		Assert.Equal(2, alice.Variables["seatId"].GetIntValue());
		Assert.Equal(2000, alice.Variables["stack"].GetIntValue());
		Assert.True(alice.Variables["autoRebuy"].GetBoolValue());
		Assert.Contains("parseSitDownRs params=[result=success", log);
		SeatUi seat = table.getSeatBuyId(2).GetComponent<SeatUi>();
		Assert.Equal("[i]Alice[/i]", seat.nameLabel.text);
		Assert.Equal("2000", seat.stackLabel.text);
		Assert.Equal("$2,000", mgi.stackLabel.text);
		Assert.True(mgi.tipTheDealerButton.activeSelf);
	}

	[Fact]
	public void sittingRotatesTheRingSoThePlayersSeatEndsOnSlotThreeAndPlayerUiTakesOver()
	{
		join();
		sitAt("1");
		SceneRuntime.runFor(1);
		foreach (int s in Enumerable.Range(1, 5)) {
			// Seat s is expected on slot (s + 1) % 5 + 1: seat 1 → 3, 2 → 4, 3 → 5, 4 → 1, 5 → 2,
			// so alice's seat 1 lands on slot three.
			int[] slot = TableUi.getSeatPosition((s + 1) % 5 + 1);
			Assert.Equal(new Vector3(slot[0], slot[1]), table.getSeatBuyId(s).transform.localPosition);
		}
		// Her own seat hides its name label because PlayerUi shows her instead.
		Assert.False(table.getSeatBuyId(1).GetComponent<SeatUi>().nameLabel.gameObject.activeSelf);
		Assert.Equal("waitOtherPlayers", me.waitingTextWidget.GetComponentInChildren<UILabel>().text);
	}

	[Fact]
	public void buyInAboveTheBalanceShowsNotEnoughStackAndSendsNothing()
	{
		// Buy-ins of 60000–90000 exceed alice's balance, so the sit is refused on the client.
		join("cash", "60000", "90000");
		sitAt("1");
		Assert.Equal("notEnoughStack", mgi.messageDialog.alertMessageLabel.text);
		Assert.False(alice.Variables.ContainsKey("seatId"));
	}

	[Fact]
	public void standUpAndLeaveAskFirstThenLeaveGoesThroughLoadingToMainMenu()
	{
		join();
		sitAt("3");
		mgi.onStandUpButtonClicked();
		Assert.Equal("confirmStandUp", mgi.messageDialog.alertMessageLabel.text);
		mgi.messageDialog.onYesButtonClicked();
		// The stand-up is sent only after Yes, and the room then has no players.
		frames(2);
		Assert.Contains("parseStandUpRs", log);
		Assert.Empty(SfsServer.Instance.GetZone("OnlinePokerGame").GetRoomByName("t1").Players);
		mgi.settingsPanelPreFab.SetActive(false);
		mgi.onLeaveRoomButtonClicked();
		// Answering No to the leave prompt keeps alice in the room.
		mgi.messageDialog.onNoButtonClicked();
		frames();
		Assert.Single(alice.JoinedRooms);
		mgi.onLeaveRoomButtonClicked();
		mgi.messageDialog.onYesButtonClicked();
		// Leaving passes through loading, which needs three frames to reach mainMenu.
		frames(3);
		Assert.Empty(alice.JoinedRooms);
		Assert.Equal("mainMenu", SceneRuntime.activeScene);
	}

	[Fact]
	public void roomAndUserVariablesDriveTheTable()
	{
		join();
		sitAt("2");
		server("roomvar currentBet 20");
		server("roomvar dealer 2");
		server("roomvar state \"started\"");
		server("uservar alice holdCards [{\"$class\":\"Card\",\"rank\":14,\"suit\":4},{\"$class\":\"Card\",\"rank\":13,\"suit\":4}]");
		// Rank 14 with suit 4 shows as the spade ace.
		Assert.Equal("SpadeA", me.showCard1.spriteName);
		server("roomvar activeSeat 3");
		server("roomvar state \"preflop\"");
		server("uservar alice bet 20");
		server("uservar alice action \"call\"");
		// Bet and action arrive as separate user variables; the chat line is written once the
		// action comes in.
		Assert.Contains("Alice called20.", chat);
		server("uservar alice stack 1980");
		Assert.Equal("$1,980", mgi.stackLabel.text);
		server("roomvar pots [{\"$class\":\"Pot\",\"potAmount\":40,\"seats\":[2],\"rake\":0}]");
		server("roomvar cards [{\"$class\":\"Card\",\"rank\":12,\"suit\":4},{\"$class\":\"Card\",\"rank\":11,\"suit\":4},{\"$class\":\"Card\",\"rank\":2,\"suit\":1}]");
		Assert.Equal(".596", mgi.handStrenghtLabel.text);
		Assert.DoesNotContain("[Exception]", log);
	}

	/// <summary>
	/// Ace and king of suit 4, the same pair of hole cards that the hold-card test shows as spades.
	/// </summary>
	const string aceKing = "[{\"$class\":\"Card\",\"rank\":14,\"suit\":4},{\"$class\":\"Card\",\"rank\":13,\"suit\":4}]";

	/// <summary>
	/// Seat 3 is made active first, so tests can later hand the turn to alice's seat 2 with
	/// activeSeat 2. The state is set before the hold cards are sent.
	/// </summary>
	void myTurn(string state = "preflop")
	{
		server("roomvar currentBet 20");
		server("roomvar dealer 2");
		server("roomvar activeSeat 3");
		server("roomvar pots []");
		server("uservar alice status \"playing\"");
		server("roomvar state \"" + state + "\"");
		server("uservar alice holdCards " + aceKing);
	}

	/// <summary>
	/// Counts how many times the request line for cmd appears in the log: splitting on it gives one
	/// more piece than there are matches.
	/// </summary>
	int sent(string cmd) { return log.Split("=> GameSystemHandler." + cmd).Length - 1; }

	[Fact]
	public void preFoldIsSentOnceWhenThePreflopTurnArrives()
	{
		join();
		sitAt("2");
		myTurn();
		// Pressed while seat 3 is active; the fold goes out once when the turn reaches seat 2.
		me.onPreActiveFoldButtonClicked();
		server("roomvar activeSeat 2");
		Assert.Equal(1, sent("fold"));
	}

	[Fact]
	public void aPreCallIsDroppedWhenTheBetRises()
	{
		join();
		sitAt("2");
		myTurn();
		me.onPreActiveCallButtonClicked();
		// The bet rises from 20 to 40 before alice's turn, so the pre-call chosen at 20 is
		// discarded.
		server("roomvar currentBet 40");
		server("roomvar activeSeat 2");
		Assert.Equal(0, sent("call"));
	}

	[Fact]
	public void actionButtonsSendCallCheckFoldBetRaiseAndAllIn()
	{
		join();
		sitAt("2");
		myTurn();
		server("roomvar activeSeat 2");
		// With a current bet of 20 the button reads "raise"; at 0 it reads "BET".
		Assert.Equal("raise", me.riseButton.GetComponentInChildren<UILabel>().text);
		me.onCallButtonClicked();
		me.onCheckButtonClicked();
		me.onFoldButtonClicked();
		me.onRaiseButtonClicked();
		me.onAllInButtonClicked();
		me.onConfirmRaiseButtonClicked();
		server("roomvar currentBet 0");
		server("roomvar activeSeat 2");
		Assert.Equal("BET", me.riseButton.GetComponentInChildren<UILabel>().text);
		me.onRaiseButtonClicked();
		me.onConfirmRaiseButtonClicked();
		frames();
		// Each of the five commands was sent exactly once: the all-in confirm counts as the raise,
		// and the confirm after the bet is reset to 0 counts as the bet.
		Assert.Equal(new[] { 1, 1, 1, 1, 1 }, new[] { "call", "check", "fold", "raise", "bet" }.Select(sent));
	}

	// bob, another client, sits with a stack of 3000.
	static void seatBob(string seat)
	{
		MainMenuTests.joinAs("bob", "t1");
		// Gives bob the variables of a seated player at the given seat, each applied through its
		// own console line.
		foreach (string v in new[] { "seatId " + seat, "status \"playing\"", "stack 3000", "bet 0" }) server("uservar bob " + v);
	}

	[Fact]
	public void aJoinBesideASeatedPlayerDrawsHimOnHisSeat()
	{
		join(beforeJoin: () => seatBob("1"));
		Assert.Equal("[i]Bob[/i]", table.getSeatBuyId(1).GetComponent<SeatUi>().nameLabel.text);
		Assert.DoesNotContain("[Exception]", log);
	}

	[Fact]
	public void anotherPlayersEmptiedHoldCardsStillLetHisStackUpdate()
	{
		join(beforeJoin: () => seatBob("1"));
		// Both variables are set in one call, so the empty hold-card array is handled together
		// with the stack change.
		SfsServer.Instance.SetUserVariables(AccountTesterTests.game.GetUserByName("bob"),
			new List<UserVariable> { new SFSUserVariable("holdCards", new SFSArray()), new SFSUserVariable("stack", 2500) });
		frames();
		Assert.Equal("2500", table.getSeatBuyId(1).GetComponent<SeatUi>().stackLabel.text);
	}

	[Fact]
	public void aTournamentSeatFoundTakenIsRetriedOnAFreeSeat()
	{
		join("tournament_cash", beforeJoin: () => {
			seatBob("1");
			// Tournament data is set before alice joins so the table is built as a tournament
			// table.
			GameManager.getSingleton().setTournamentData(new Tournament(1, "", "", "cash", 0, 0, 3000, "10/20", 300, 0, 0, null, "", ""));
		});
		SFSObject taken = new SFSObject();
		taken.PutUtfString("result", "fail");
		taken.PutUtfString("description", "alreadyOccupied");
		taken.PutLong("amount", 0);
		taken.PutInt("seatId", 1);
		// An occupied-seat failure for seat 1 is sent straight to alice; within three frames she
		// must hold some other seat.
		SfsServer.Instance.SendExtensionResponse(alice, "sitDownRs", taken);
		frames(3);
		Assert.NotEqual(1, alice.Variables["seatId"].GetIntValue());
	}

	[Fact]
	public void theDealerAnimationDealsTheSeatsThenTheBoard()
	{
		join(beforeJoin: () => seatBob("1"));
		table.clearCardOnTable();
		sitAt("2");
		myTurn("started");
		server("roomvar activeSeat 2");
		// While the deal animation runs, no startTurn is sent.
		Assert.Equal(0, sent("startTurn"));
		// Two cards each for bob and alice, then the turn starts.
		SceneRuntime.runFor(8);
		Assert.Equal(1, sent("startTurn"));
		server("roomvar state \"preflop\"");
		server("roomvar activeSeat 1");
		server("roomvar cards [{\"$class\":\"Card\",\"rank\":12,\"suit\":4},{\"$class\":\"Card\",\"rank\":11,\"suit\":4},{\"$class\":\"Card\",\"rank\":2,\"suit\":1}]");
		server("roomvar state \"flop\"");
		server("roomvar activeSeat 2");
		// The flop deal animation must finish before the third board card shows and the second
		// startTurn goes out.
		SceneRuntime.runFor(8);
		Assert.True(table.card3.gameObject.activeSelf);
		Assert.Equal(2, sent("startTurn"));
		Assert.DoesNotContain("[Exception]", log);
	}

	[Fact]
	public void aBoardCardDealtAsTheIdleClipEndsShowsWhenItsDealEnds()
	{
		join();
		table.clearCardOnTable();
		table.dealer.dealCardOnTable(1);
		// The idle clip's end event of the same frame, before the deal clip starts.
		table.dealer.onEndIdleAnim();
		SceneRuntime.runFor(1);
		// One second later the board card dealt from the idle clip's end is visible.
		Assert.True(table.card1.gameObject.activeSelf);
	}

	[Fact]
	public void allInShowsAndSendsTheWholeStack()
	{
		join(beforeJoin: () => seatBob("1"));
		sitAt("2");
		myTurn();
		server("uservar alice stack 1500");
		server("roomvar activeSeat 2");
		me.onRaiseButtonClicked();
		me.onAllInButtonClicked();
		// All-in puts the whole 1500 stack into the raise field; the \b below keeps a longer
		// number such as 15000 from matching.
		Assert.Equal("1500", me.raiseLabelValue.text);
		me.onConfirmRaiseButtonClicked();
		frames();
		Assert.Matches(@"Sending ExtensionRequest raise amount=1500\b", log);
	}

	[Fact]
	public void clubCallAnyGoesAllInAndARaiseIsAnnouncedAsRaised()
	{
		join("club", "200", "2000");
		sitAt("2");
		myTurn();
		seatBob("4");
		server("uservar alice stack 1500");
		server("roomvar currentBet 5000");
		// Call-any against a bet of 5000 with only 1500 left is sent as a raise of the whole
		// stack.
		me.onPreActiveCallAnyButtonClicked();
		server("roomvar activeSeat 2");
		Assert.Matches(@"Sending ExtensionRequest raise amount=1500\b", log);
		server("uservar alice bet 150");
		server("uservar alice action \"raise\"");
		// Club amounts read as the value over 100: a bet of 150 shows as "$1.5", and the call of
		// 20 below shows as "$0.2".
		Assert.Contains("Alice raised$1.5.", chat);
	}

	[Fact]
	public void clubPreCallShowsCreditsAndAnUnmovedMinimumRaiseIsSentInFull()
	{
		join("club", "200", "2000");
		sitAt("2");
		seatBob("4");
		myTurn();
		me.onPreActiveCallButtonClicked();
		Assert.Equal("$0.2", me.callButton.GetComponentsInChildren<UILabel>().First(l => l.name == "callValueLabel").text);
		me.onCallButtonClicked();
		server("roomvar activeSeat 2");
		me.onRaiseButtonClicked();
		me.onConfirmRaiseButtonClicked();
		frames();
		// The minimum raise, left where it opened, goes out as 40 against the bet of 20.
		Assert.Matches(@"Sending ExtensionRequest raise amount=40\b", log);
	}

	[Fact]
	public void aCheckBubbleIsClearedOnTheCheckLabel()
	{
		join();
		sitAt("2");
		SeatUi seat = table.getSeatBuyId(4).GetComponent<SeatUi>();
		seat.setCompetitorSeat("bob", 500);
		// The action widget's second child is the label whose text is checked.
		UILabel check = seat.actionWidget.transform.GetChild(1).GetComponent<UILabel>();
		seat.setAction("check", 0);
		Assert.Equal("check", check.text);
		seat.setAction("call", 20);
		Assert.Equal("$0", check.text);
	}

	[Fact]
	public void showdownShowsTheWinnerThenRestarts()
	{
		join();
		sitAt("2");
		myTurn("river");
		server("roomvar cards [{\"$class\":\"Card\",\"rank\":12,\"suit\":4},{\"$class\":\"Card\",\"rank\":11,\"suit\":4},{\"$class\":\"Card\",\"rank\":10,\"suit\":4},{\"$class\":\"Card\",\"rank\":2,\"suit\":1},{\"$class\":\"Card\",\"rank\":3,\"suit\":1}]");
		// The showdown broadcast names seat 2 as the winner with the ace-king hole cards.
		server("send showdownBc {\"result\":\"success\",\"description\":\"\",\"backBet\":0,\"potWinners\":[{\"$class\":\"PotWinner\",\"potAmount\":40,\"rake\":0,\"rakeBack\":0,\"winners\":[{\"$class\":\"Winner\",\"seatId\":2,\"handRank\":\"Royal Flush\",\"reward\":40,\"winCards\":" + aceKing + "}]}]}");
		server("roomvar state \"ended\"");
		// The result appears 3 seconds after the hand ends; after 10 more it is hidden and the
		// game state is NONE again.
		SceneRuntime.runFor(3);
		Assert.Equal("Royal Flush AS KS ", mgi.resultWinCardLabel.text);
		Assert.Contains("wonPot40 with Royal Flush: AS KS .", chat);
		SceneRuntime.runFor(10);
		Assert.False(mgi.resultWidget.activeSelf);
		Assert.Equal(GameManager.GAMESTATE.NONE, GameManager.getSingleton().getCurrentGameState());
	}

	[Fact]
	public void aFoldWinIsNamedBesideAPlayerWithoutASeat()
	{
		// Carol joins without a seat and bob sits at 1, so the winner must be found among room
		// members that may have no seat.
		join(beforeJoin: () => { MainMenuTests.joinAs("carol", "t1"); seatBob("1"); });
		sitAt("2");
		myTurn("river");
		SFSArray pots = new SFSArray();
		// The winner has no hand rank and no win cards, as in a win by folds, so the label names
		// him with the reward alone.
		pots.AddClass(new PotWinner(40, new System.Collections.ArrayList { new Winner(1, "", 40, new System.Collections.ArrayList()) }, 0, 0));
		SFSObject showdown = new SFSObject();
		showdown.PutUtfString("result", "success");
		showdown.PutSFSArray("potWinners", pots);
		showdown.PutInt("backBet", 0);
		SfsServer.Instance.SendExtensionResponse(alice, "showdownBc", showdown);
		server("roomvar state \"ended\"");
		SceneRuntime.runFor(3);
		Assert.Equal("[i] Bob wins40[/i]", mgi.resultWinCardLabel.text);
	}

	[Fact]
	public void chatIsSentAndReceivedUnlessItHasAForbiddenWord()
	{
		join();
		mgi.chatBoxUi.inputTextLabel.text = "hello";
		mgi.onSendPublicChatButtonClick();
		frames();
		Assert.Contains("Alice : hello", chat);
		// Adding a word to the settings list makes a message containing it go unsent; the input is
		// cleared and a dialog shows, and its OK leads to login.
		GameSettingsManager.getSingleton().getForbiiddenWordList().Add("darn");
		mgi.chatBoxUi.inputTextLabel.text = "oh darn";
		mgi.onSendPublicChatButtonClick();
		frames();
		Assert.DoesNotContain("oh darn", chat);
		Assert.Equal("", mgi.chatBoxUi.inputTextLabel.text);
		mgi.messageDialog.onOkButtonClicked();
		frames(3);
		Assert.Equal("login", SceneRuntime.activeScene);
	}

	[Fact]
	public void tipTheDealerReachesTheRoom()
	{
		join();
		sitAt("2");
		me.onTipTheDealerButton();
		frames();
		// The tip shows in chat and a tip chip on the table; after 2 seconds the chip is gone and
		// the dealer's thank-you picture shows.
		Assert.Contains("Alice tip10", chat);
		Assert.True(table.tipChipDealer.activeSelf);
		SceneRuntime.runFor(2);
		Assert.False(table.tipChipDealer.activeSelf);
		Assert.True(table.dealer.thankyouPic.activeSelf);
	}

	[Fact]
	public void connectionLostReconnectsThreeTimesThenAsks()
	{
		join();
		((com.dalneVex.valvaNix.client.messageHandler.commonSystem.CommonSystemHandler)NetworkManager.getSingleton()
			.getSystemHandler(com.dalneVex.valvaNix.client.messageHandler.SystemHandlerType.COMMON_SYSTEM_HANDLER))._killConnection();
		frames();
		// A killed connection starts reconnect attempt 1.
		Assert.Contains("reconnect attemp=1", log);
		SceneRuntime.runFor(4);
		// Three further losses end the retries with a dialog, and No returns to login.
		for (int i = 0; i < 3; i++) mgi.onConnectionLost("");
		Assert.Equal("connectFailedReconnect", mgi.messageDialog.alertMessageLabel.text);
		mgi.messageDialog.onNoButtonClicked();
		frames(3);
		Assert.Equal("login", SceneRuntime.activeScene);
	}

	[Fact]
	public void kickShowsItsDialogThenLogin()
	{
		join();
		// A kick from the server console shows the kick dialog, whose OK leads to login.
		server("disconnect alice kick");
		frames(2);
		Assert.Equal("kick", mgi.messageDialog.alertMessageLabel.text);
		mgi.messageDialog.onOkButtonClicked();
		frames(3);
		Assert.Equal("login", SceneRuntime.activeScene);
	}

	[Fact]
	public void addOnRebuySitsAgainAndTheAddOnButtonHidesAfterItsTime()
	{
		join();
		sitAt("2");
		mgi.requestAddOnLanding();
		frames(2);
		SceneRuntime.runFor(3);
		Assert.Contains("parseRequestAddOnRs", log);
		// The add-on reply sits again: sitDown is sent twice, once by sitAt and once by the
		// add-on.
		Assert.Equal(2, log.Split("=> GameSystemHandler.sitDown").Length - 1);
		mgi.addOnButton.SetActive(true);
		// The coroutine hides the button after its 1-second delay, which the 1.5-second run
		// covers.
		mgi.StartCoroutine(mgi.disableAddOnBtn(1f));
		SceneRuntime.runFor(1.5f);
		Assert.False(mgi.addOnButton.activeSelf);
	}

	[Fact]
	public void rewardReplyOpensTheRankingPopup()
	{
		join();
		server("send requestRewardRs {\"result\":\"success\",\"description\":\"\",\"rewardChip\":500,\"rewardGem\":2,\"rewardCredit\":7,\"rank\":1}");
		Assert.True(mgi.rankingWindow.activeSelf);
		Assert.Contains("YOU GOT : 1 // REWARD IS : 500 CHIPS AND 2 GEM AND 7 CREDIT", chat);
		// The reward text lists chips and gems only; credit appears only in the chat line.
		Assert.Equal("500 CHIP\n2  GEM", mgi.rankingWindow.GetComponent<rankingWindowController>().rewardText.text);
	}

	[Fact]
	public void aFailedLoginDialogLeadsToItsNextScene()
	{
		join();
		// The dialog's second argument is the scene that OK moves to.
		mgi.showInfoDialog("loginFailed", "login");
		mgi.messageDialog.onOkButtonClicked();
		frames(3);
		Assert.Equal("login", SceneRuntime.activeScene);
	}
}
