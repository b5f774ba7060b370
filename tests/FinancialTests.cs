/*
 * Drives the financial tester scene through its button handlers and checks what lands in the log
 * and in its labels: the shop list, a gem purchase, a bad item id, the two spins, and in-app
 * purchases through the scene's Purchaser. Before every test the constructor clears Purchaser's
 * two static store fields, then loads the scene. Five of the eight tests log in first, because the
 * shop requests assume a logged-in user. The cash-purchase test gets its receipt from
 * StoreController.completePurchaseForTest, which puts the receipt id into the cash-buy label that
 * the buy button then sends.
 */
using System.Reflection;
using com.dalneVex.valvaNix.client.testScript;
using UnityEngine.Purchasing;
using Xunit;

public class FinancialTests : SceneTest
{
	/// <summary>
	/// Scene component loaded by the constructor; every button press and label below goes through
	/// it.
	/// </summary>
	private readonly FinancialTester shop;
	/// <summary>
	/// Taken from the loaded scene, so it is the Purchaser that scene initialized, not a new one.
	/// </summary>
	private readonly Purchaser purchaser;

	/// <summary>
	/// xUnit builds a new instance for each test, so this reset and load run before every test.
	/// </summary>
	public FinancialTests()
	{
		// A fresh process: the store of an earlier test is gone.
		setStore(null);
		// Loading the scene brings the store up: the unpaid-purchase test sees "OnInitialized:
		// PASS" without any further call, so the fields must be cleared before this line and not
		// after.
		shop = load<FinancialTester>("financialTester");
		purchaser = shop.purchaser;
	}

	/// <summary>
	/// Writes the same value into both private static store fields of Purchaser through reflection;
	/// null makes Purchaser answer "Not initialized", as the before-ready test checks.
	/// </summary>
	private static void setStore(object store)
	{
		foreach (string f in new[] { "m_StoreController", "m_StoreExtensionProvider" })
			typeof(Purchaser).GetField(f, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, store);
	}

	private void login()
	{
		shop.onConnectButtonClicked();
		// Gives the connect two frames before the credentials are typed and login is pressed.
		frames(2);
		shop.usernameLabel.text = "alice";
		shop.passwordLabel.text = "pw";
		shop.onLoginButtonClicked();
		frames();
		// Login must both succeed and carry user data, since later steps rely on the logged-in
		// user.
		Assert.Contains("onLoginRs result success.", log);
		Assert.Contains("userData=UserData [userId=1", log);
	}

	[Fact]
	public void shopListArrivesAsItems()
	{
		login();
		shop.onGetShopItemButtonListClick();
		frames();
		// The regex needs the product-101 line right after the "items:" header line; the brackets
		// are escaped because they are literal text in the log.
		Assert.Matches(@"items:\n.*Item \[itemId=101, cashPrice=99, gemPrice=0, gemReceive=10, chipReceive=0 productId=product101\]", log);
		Assert.Contains("Item [itemId=202, cashPrice=0, gemPrice=10, gemReceive=0, chipReceive=12000 productId=]", log);
	}

	[Fact]
	public void buyItemWithGem()
	{
		login();
		shop.buyItemWithGemitemIdLabel.text = "201";
		shop.onBuyItemWithGemButtonClick();
		frames();
		Assert.Contains("currentGem=24,currentChip=51000", log);
	}

	[Fact]
	public void nonNumberItemIdIsLoggedAndNotSent()
	{
		login();
		// A non-numeric id: the parse throws, the exception is logged, and no "buyItemWithCash
		// itemId" request line is written.
		shop.buyItemWithCashItemIdLabel.text = "abc";
		shop.onBuyItemWithCashButtonClick();
		frames();
		Assert.Contains("System.FormatException", log);
		Assert.DoesNotContain("buyItemWithCash itemId", log);
	}

	[Fact]
	public void spins()
	{
		login();
		// Both spins are pressed before any frame runs, so both replies must arrive within the one
		// frames() call.
		shop.onFreeSpinButtonClick();
		shop.onLuckySpinButtonClick();
		frames();
		// Only the free-spin reply carries lastFreeSpinTime, which here begins with a four-digit
		// year.
		Assert.Matches(@"rewardIndex=\d+ currentGem=25 currentChip=\d+ lastFreeSpinTime=\d{4}-", log);
		Assert.Matches(@"onLuckySpinRs result success.\n.*rewardIndex=\d+ currentGem=24 currentChip=\d+", log);
	}

	[Fact]
	public void storeHasTheFourProductsAndEveryPurchaseIsUnpaid()
	{
		Assert.Contains("OnInitialized: PASS", log);
		purchaser.BuyProduct101();
		purchaser.BuyProduct102();
		purchaser.BuyProduct103();
		purchaser.BuyProduct104();
		// Builds ids product101 through product104 by appending i to the common prefix.
		for (int i = 1; i <= 4; i++)
			Assert.Contains("OnPurchaseFailed: FAIL. Product: 'com.dalnevex.valvanix.product10" + i + "', PurchaseFailureReason: PaymentDeclined", log);
		Assert.DoesNotContain("ProcessPurchase", log);
		// The ?? "" counts a null label text as empty, so either one means no receipt reached the
		// label.
		Assert.Equal("", shop.buyItemWithCashReceiptIdLabel.text ?? "");
	}

	[Fact]
	public void paidPurchaseReceiptBuysItemWithCash()
	{
		login();
		// A completed purchase returns true and puts its receipt id into the cash-buy receipt
		// label.
		Assert.True(StoreController.completePurchaseForTest("product103", "RCPT-9"));
		Assert.Equal("RCPT-9", shop.buyItemWithCashReceiptIdLabel.text);
		shop.buyItemWithCashItemIdLabel.text = "103";
		shop.onBuyItemWithCashButtonClick();
		frames();
		Assert.Contains("buyItemWithCash itemId=103,receiptId=RCPT-9", log);
		Assert.Contains("onBuyItemWithCashRs result success.", log);
		Assert.Contains("currentGem=155", log);
		// The label now holds product101's receipt, so buying item 104 with it is refused as
		// invalidReceipt.
		Assert.True(StoreController.completePurchaseForTest("product101", "RCPT-10"));
		shop.buyItemWithCashItemIdLabel.text = "104";
		shop.onBuyItemWithCashButtonClick();
		frames();
		Assert.Contains("invalidReceipt", log);
	}

	[Fact]
	public void purchaseAndRestoreBeforeTheStoreIsReady()
	{
		// Undoes the initialization done by the constructor's scene load, so both calls find no
		// store.
		setStore(null);
		purchaser.BuyProduct102();
		purchaser.RestorePurchases();
		Assert.Contains("BuyProductID FAIL. Not initialized.", log);
		Assert.Contains("RestorePurchases FAIL. Not initialized.", log);
		Assert.DoesNotContain("OnPurchaseFailed", log);
	}

	[Fact]
	public void restoreIsNotSupportedHere()
	{
		// The store is initialized here, yet restore is refused on the platform the tests run on.
		purchaser.RestorePurchases();
		Assert.Contains("RestorePurchases FAIL. Not supported on this platform.", log);
	}
}
