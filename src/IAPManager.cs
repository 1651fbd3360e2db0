using System;
using UnityEngine;
using UnityEngine.Purchasing;



/// <summary>
/// Unity IAP listener for one non-consumable (NO_ADS) and six consumable coin packs. Unity IAP
/// calls OnInitialized, OnInitializeFailed, ProcessPurchase and OnPurchaseFailed back on this
/// object.
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener
{

	/// <summary>
	/// Set by the first instance to wake. Any later instance destroys its own GameObject, so only
	/// one handles purchases.
	/// </summary>
	public static IAPManager instance;

    /// <summary>
    /// These are static, so the store connection outlives this component. A new instance's Start
    /// sees it already set and does not initialize again.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.


    // Product identifiers for the non-consumable and consumable products, used both as the general
    // identifiers in the code and as the store-specific identifiers on each store.


    public static string NO_ADS = "com.dorraren.wordtravelturkish.noads";
    /// <summary>
    /// Each identifier is used unchanged on both Apple and Google Play, so definition.id and
    /// storeSpecificId are the same string. GetProductInfo and ProcessPurchase rely on that.
    /// </summary>
    public static string COIN_PACK1 = "com.dorraren.wordtravelturkish.coinpack1";
    public static string COIN_PACK2 = "com.dorraren.wordtravelturkish.coinpack2";
    public static string COIN_PACK3 = "com.dorraren.wordtravelturkish.coinpack3";
    public static string COIN_PACK4 = "com.dorraren.wordtravelturkish.coinpack4";
    public static string COIN_PACK5 = "com.dorraren.wordtravelturkish.coinpack5";
    public static string COIN_PACK6 = "com.dorraren.wordtravelturkish.coinpack6";



    /// <summary>
    /// Filled only by GetProductInfo after initialization succeeds. Until then the strings are null
    /// and the floats are 0.
    /// </summary>
    public string NoadsPrice;
    public string CoinGroup1Price;
    public string CoinGroup2Price;
    public string CoinGroup3Price;
    public string CoinGroup4Price;
    public string CoinGroup5Price;
    public string CoinGroup6Price;

    public float CoinGroup1Pricefloat;
    public float CoinGroup2Pricefloat;
    public float CoinGroup3Pricefloat;
    public float CoinGroup4Pricefloat;
    public float CoinGroup5Pricefloat;
    public float CoinGroup6Pricefloat;




	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			
			Destroy(gameObject);
		}
	}

    void Start()
    {
        if (m_StoreController == null)
        {
            Debug.Log("initialize inapp ....");
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    /// <summary>
    /// NO_ADS is NonConsumable, so it is owned once and comes back through restore. Coin packs are
    /// Consumable and can be bought again.
    /// </summary>
    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        

        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        builder.AddProduct(NO_ADS, ProductType.NonConsumable, new IDs(){
            { NO_ADS, AppleAppStore.Name },
            { NO_ADS, GooglePlay.Name },
        });

        builder.AddProduct(COIN_PACK1, ProductType.Consumable, new IDs(){
            { COIN_PACK1, AppleAppStore.Name },
            { COIN_PACK1, GooglePlay.Name },
        });

        builder.AddProduct(COIN_PACK2, ProductType.Consumable, new IDs(){
            { COIN_PACK2, AppleAppStore.Name },
            { COIN_PACK2, GooglePlay.Name },
        });

        builder.AddProduct(COIN_PACK3, ProductType.Consumable, new IDs(){
            { COIN_PACK3, AppleAppStore.Name },
            { COIN_PACK3, GooglePlay.Name },
        });

        builder.AddProduct(COIN_PACK4, ProductType.Consumable, new IDs(){
            { COIN_PACK4, AppleAppStore.Name },
            { COIN_PACK4, GooglePlay.Name },
        });


        builder.AddProduct(COIN_PACK5, ProductType.Consumable, new IDs(){
            { COIN_PACK5, AppleAppStore.Name },
            { COIN_PACK5, GooglePlay.Name },
        });


        builder.AddProduct(COIN_PACK6, ProductType.Consumable, new IDs(){
            { COIN_PACK6, AppleAppStore.Name },
            { COIN_PACK6, GooglePlay.Name },
        });



        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

   

	public void RemoveAds()
	{ 
		BuyProductID(NO_ADS); 
	}



    /// <summary>
    /// Matches on storeSpecificId, which equals the general id here. localizedPriceString is ready
    /// to show with its currency, while localizedPrice is a decimal cast to float: 9.99m becomes
    /// 9.99f, within float precision.
    /// </summary>
    public void GetProductInfo()
    {
        if (IsInitialized())
        {
            foreach (var product in m_StoreController.products.all)
            {
                if (product.definition.storeSpecificId == NO_ADS)
                {
                    NoadsPrice = product.metadata.localizedPriceString;
                }


                if (product.definition.storeSpecificId == COIN_PACK1)
                {
                    CoinGroup1Price = product.metadata.localizedPriceString;
                    CoinGroup1Pricefloat = (float)product.metadata.localizedPrice;
                }

                if (product.definition.storeSpecificId == COIN_PACK2)
                {
                    CoinGroup2Price = product.metadata.localizedPriceString;
                    CoinGroup2Pricefloat = (float)product.metadata.localizedPrice;
                }

                if (product.definition.storeSpecificId == COIN_PACK3)
                {
                    CoinGroup3Price = product.metadata.localizedPriceString;
                    CoinGroup3Pricefloat = (float)product.metadata.localizedPrice;
                }

                if (product.definition.storeSpecificId == COIN_PACK4)
                {
                    CoinGroup4Price = product.metadata.localizedPriceString;
                    CoinGroup4Pricefloat = (float)product.metadata.localizedPrice;
                }


                if (product.definition.storeSpecificId == COIN_PACK5)
                {
                    CoinGroup5Price = product.metadata.localizedPriceString;
                    CoinGroup5Pricefloat = (float)product.metadata.localizedPrice;
                }


                if (product.definition.storeSpecificId == COIN_PACK6)
                {
                    CoinGroup6Price = product.metadata.localizedPriceString;
                    CoinGroup6Pricefloat = (float)product.metadata.localizedPrice;
                }

                



            }

        }
    }


    /// <summary>
    /// When the store is not initialized, or the product is missing or not purchasable, this only
    /// logs. A started purchase reports back later in ProcessPurchase or OnPurchaseFailed.
    /// </summary>
    private void BuyProductID(string productId)
    {

       Debug.Log("BuyProductID :"+productId);

        // If Purchasing has been initialized ...
        if (IsInitialized()) 
        {
            Debug.Log("initialized and going to buying");
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product.
				m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
            // retrying initiailization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer || 
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                // result only says whether the restore request finished. Restored products
                // themselves arrive through ProcessPurchase.
                if(result)
                {
                    // Needs a SettingsController in the loaded scene.
                    FindObjectOfType<SettingsController>().CloseSettingsPanel();
                }
                else
                {
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                }
            });


        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("===================OnInitialized: PASS");
        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        // Prices are read here because product metadata is only available once the store has
        // initialized.
        GetProductInfo();
    }


	/// <summary>
	/// coinGroup 1 to 6 maps to COIN_PACK1 to COIN_PACK6, the same numbers ProcessPurchase passes
	/// to BuyCoinUISucces. Any other value is only logged.
	/// </summary>
	public void BuyCoin(int coinGroup)
	{ 
		switch(coinGroup) {
		case 1:
			BuyProductID(COIN_PACK1); 
			break;
		case 2:
			BuyProductID(COIN_PACK2);
			break;
		case 3:
			BuyProductID(COIN_PACK3);
			break;
		case 4:
			BuyProductID(COIN_PACK4);
			break;
		case 5:
			BuyProductID(COIN_PACK5);
			break;
		case 6:
			BuyProductID(COIN_PACK6);
			break;
		default:
			Debug.Log("Invalid group number");
			break;
		}

		 
	}


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Compares ordinally against the general id. A restored NO_ADS purchase also lands here, so
    /// RemoveAdsSuccess can run more than once. Rewards must be granted before returning, because
    /// Complete tells Unity IAP the purchase is finished and it is not delivered again.
    /// Unrecognized ids are completed too.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log("==========PurchaseProcessingResult "+ args.purchasedProduct.definition.id);

        if (String.Equals(args.purchasedProduct.definition.id, NO_ADS, StringComparison.Ordinal))
        {
		    ShopController.instance.RemoveAdsSuccess();

        }
		else if (String.Equals(args.purchasedProduct.definition.id, COIN_PACK1, StringComparison.Ordinal))
		{
			ShopController.instance.BuyCoinUISucces( 1 );
             
		}else if (String.Equals(args.purchasedProduct.definition.id, COIN_PACK2, StringComparison.Ordinal))
		{
			ShopController.instance.BuyCoinUISucces( 2 ); 
		}else if (String.Equals(args.purchasedProduct.definition.id, COIN_PACK3, StringComparison.Ordinal))
		{
			ShopController.instance.BuyCoinUISucces(3 );
			 
		}else if (String.Equals(args.purchasedProduct.definition.id, COIN_PACK4, StringComparison.Ordinal))
		{
			ShopController.instance.BuyCoinUISucces( 4 );
			 
		}else if (String.Equals(args.purchasedProduct.definition.id, COIN_PACK5, StringComparison.Ordinal))
		{
			ShopController.instance.BuyCoinUISucces( 5 );
				 
		}else if (String.Equals(args.purchasedProduct.definition.id, COIN_PACK6, StringComparison.Ordinal))
		{
			ShopController.instance.BuyCoinUISucces(6 );
			
			 
		}

        // Or ... an unknown product has been purchased by this user.
        else 
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("++++++++++++++OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    
}
