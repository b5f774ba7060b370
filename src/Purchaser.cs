using System;
using UnityEngine;
using UnityEngine.Purchasing;



/// <summary>
/// Connects the in-app store to the cash shop tester. It registers four consumable products, starts
/// purchases by their general ids and puts each receipt into a cashShop label.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
	public com.dalneVex.valvaNix.client.testScript.FinancialTester cashShop;


    // Unity IAP objects 
    private static IStoreController m_StoreController;
    /// <summary>
    /// Both references are static, so they are shared by every Purchaser and outlive this
    /// component. Once set, startPurchaserInit and InitializePurchasing return without initializing
    /// again. Until OnInitialized runs both stay null, so a second call before then starts another
    /// initialization.
    /// </summary>
    private static IExtensionProvider m_StoreExtensionProvider;
	//define product:
	private static string kProductID101 = "product101";
	private static string kProductID102 = "product102";
	private static string kProductID103 = "product103";
	private static string kProductID104 = "product104";

	/// <summary>
	/// Each general id maps to one identifier per store. The Apple and Google Play strings are
	/// equal here, but separate constants let either store's id change on its own.
	/// </summary>
	private static string kProductNameApple101 = "com.dalnevex.valvanix.product101";
	private static string kProductNameApple102 = "com.dalnevex.valvanix.product102";
	private static string kProductNameApple103 = "com.dalnevex.valvanix.product103";
	private static string kProductNameApple104 = "com.dalnevex.valvanix.product104";

	private static string kProductNameGooglePlay101 = "com.dalnevex.valvanix.product101";
	private static string kProductNameGooglePlay102 = "com.dalnevex.valvanix.product102";
	private static string kProductNameGooglePlay103 = "com.dalnevex.valvanix.product103";
	private static string kProductNameGooglePlay104 = "com.dalnevex.valvanix.product104";

    /// <summary>
    /// Nothing is set up here; the store starts only when startPurchaserInit is called.
    /// </summary>
    void Start()
    {
    }
	public void startPurchaserInit()
	{
		addLog("Purchaser.Start");
		// If we haven't set up the Unity Purchasing reference
		if (m_StoreController == null)
		{
			InitializePurchasing ();
		}
		else
		{
			addLog("m_StoreController != null");
		}
	}
	public void InitializePurchasing()
    {	
        // If we have already connected to Purchasing ...
		addLog("Purchaser.Initialize");

        if (IsInitialized())
        {
			// ... we are done here.
			
			addLog("Purchaser already Initialize");
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.,
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

			// The key is set on the Google Play configuration before any product is added and
			// before initialization starts.
			builder.Configure<IGooglePlayConfiguration>().SetPublicKey ("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
			addLog("Purchaser set public key");
        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
			builder.AddProduct(kProductID101, ProductType.Consumable, new IDs {{kProductNameApple101,AppleAppStore.Name},{kProductNameGooglePlay101,GooglePlay.Name}});
			builder.AddProduct(kProductID102, ProductType.Consumable, new IDs {{kProductNameApple102,AppleAppStore.Name},{kProductNameGooglePlay102,GooglePlay.Name}});
			builder.AddProduct(kProductID103, ProductType.Consumable, new IDs {{kProductNameApple103,AppleAppStore.Name},{kProductNameGooglePlay103,GooglePlay.Name}});
			builder.AddProduct(kProductID104, ProductType.Consumable, new IDs {{kProductNameApple104,AppleAppStore.Name},{kProductNameGooglePlay104,GooglePlay.Name}});
			addLog("Purchaser add product");
        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize(this, builder);

		// This runs as soon as the request is handed off, not when setup ends. Only OnInitialized
		// sets the references that IsInitialized checks, so buying or restoring before then logs
		// "Not initialized".
		addLog("Purchaser Initialized.");
    }


    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    /// <summary>
    /// The four BuyProduct methods differ only in the id they pass; only this one logs before
    /// buying.
    /// </summary>
    public void BuyProduct101()
    {
		addLog("Buy product id 101");
        BuyProductID(kProductID101);
    }
	public void BuyProduct102()
	{
		BuyProductID(kProductID102);
	}
	public void BuyProduct103()
	{
		BuyProductID(kProductID103);
	}
	public void BuyProduct104()
	{
		BuyProductID(kProductID104);
	}


    /// <summary>
    /// The outcome arrives later, through ProcessPurchase or OnPurchaseFailed. WithID yields null
    /// for an id not added in InitializePurchasing, and availableToPurchase is false when this
    /// device's store does not offer the product; both cases only log. Any exception is logged and
    /// not rethrown.
    /// </summary>
    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        try
        {
            if (IsInitialized())
            { 
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    addLog (string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                    // asynchronously.
                    m_StoreController.InitiatePurchase(product);
                }
                // Otherwise ...
                else
                {
                    // ... report the product look-up failure situation  
					addLog("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            // Otherwise ...
            else
            {
                // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
                // retrying initiailization.
				addLog("BuyProductID FAIL. Not initialized.");
            }
        }
        // Complete the unexpected exception handling ...
        catch (Exception e)
        {
            // ... by reporting any unexpected exception for later diagnosis.
			addLog("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
			addLog("RestorePurchases FAIL. Not initialized.");
			
			
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer || 
			Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            addLog("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions((result) =>
				{
					// result only says whether the restore call itself succeeded. Restored
					// transactions are delivered one at a time through ProcessPurchase.
					addLog("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
				}
			);
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
			addLog("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }
	
	
    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
		addLog("OnInitialized: PASS");
	
        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }


    /// <summary>
    /// Only logs. The references stay null, so every later buy or restore reports "Not initialized"
    /// until startPurchaserInit is called again.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
		addLog("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Every branch returns Complete, including the one for an unrecognized id. The store therefore
    /// treats each delivered transaction as finished and will not deliver it again at the next
    /// launch. Ids are matched ordinally against the general ids, not the store-specific ones.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A consumable product has been purchased by this user.
		if (String.Equals(args.purchasedProduct.definition.id, kProductID101, StringComparison.Ordinal))
        {
			addLog(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			addLog("receipt:" + args.purchasedProduct.receipt);
			addLog("transactionId:" + args.purchasedProduct.transactionID);

			// Each purchase overwrites the label, so it only shows the most recent receipt.
			cashShop.buyItemWithCashReceiptIdLabel.text = args.purchasedProduct.receipt;
		}
		// Or ... a consumable product has been purchased by this user.
		else if (String.Equals(args.purchasedProduct.definition.id, kProductID102, StringComparison.Ordinal))
		{
			addLog(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			
			addLog("receipt:" + args.purchasedProduct.receipt);
			addLog("transactionId:" + args.purchasedProduct.transactionID);

			cashShop.buyItemWithCashReceiptIdLabel.text = args.purchasedProduct.receipt;	
		}
		// Or ... a consumable product has been purchased by this user.
		else if (String.Equals(args.purchasedProduct.definition.id, kProductID103, StringComparison.Ordinal))
		{
			addLog(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			
			addLog("receipt:" + args.purchasedProduct.receipt);
			addLog("transactionId:" + args.purchasedProduct.transactionID);

			cashShop.buyItemWithCashReceiptIdLabel.text = args.purchasedProduct.receipt;	
		}
		// Or ... a consumable product has been purchased by this user.
		else if (String.Equals(args.purchasedProduct.definition.id, kProductID104, StringComparison.Ordinal))
		{
			addLog(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			
			addLog("receipt:" + args.purchasedProduct.receipt);
			addLog("transactionId:" + args.purchasedProduct.transactionID);
			 
			cashShop.buyItemWithCashReceiptIdLabel.text = args.purchasedProduct.receipt;	
		}
		
		else 
        {
			addLog(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating wither this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// Logs the store-specific id, not the general id that ProcessPurchase matches on.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
		addLog(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

	public void addLog(string log)
	{
		// cashShop must be assigned before any other member runs. Every log line and the receipt
		// display go through it, including the catch in BuyProductID.
		cashShop.addLog(log);
	}
}
