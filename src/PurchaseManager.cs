using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

/// <summary>
/// The manager is built from this prefab path and is marked persistent.
/// </summary>
[PrefabAttribute("Managers/PurchaseManager", persistent: true)]
public class PurchaseManager : Singleton<PurchaseManager>, IStoreListener
{
    /// <summary>
    /// Events start with empty delegates, so they can be invoked without a null check.
    /// </summary>
    public event System.Action OnSuperheroPurchased = () => { };

    public event System.Action<string> OnRestorePurchasesError = (s) => { };
    public event System.Action OnRestorePurchasesSuccess = () => { };

    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    public static readonly string DISABLE_ADS = "disable_ads";
    public static readonly string MONEY_FEW = "money_few";
    public static readonly string MONEY_MEDIUM = "money_medium";
    public static readonly string MONEY_MANY = "money_many";

    public List<PurchaseItem> purchaseItemList = new List<PurchaseItem>();

    private void Start()
    {
        // If we haven't set up the Unity Purchasing reference
        m_StoreController = null;
        // The controller was just cleared, so IsInitialized is false and a fresh
        // UnityPurchasing.Initialize always starts.
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are already initialized
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        builder.AddProduct(DISABLE_ADS, ProductType.NonConsumable);
        // Consumables can be bought repeatedly, and each purchase is credited again in
        // ProcessPurchase. DISABLE_ADS is bought once.
        builder.AddProduct(MONEY_FEW, ProductType.Consumable);
        builder.AddProduct(MONEY_MEDIUM, ProductType.Consumable);
        builder.AddProduct(MONEY_MANY, ProductType.Consumable);

        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Both references are set only in OnInitialized.
    /// </summary>
    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void Purchase_DISABLE_ADS()
    {
        Purchase(DISABLE_ADS);
    }
    public void Purchase_MONEY_FEW()
    {
        Purchase(MONEY_FEW);
    }
    public void Purchase_MONEY_MEDIUM()
    {
        Purchase(MONEY_MEDIUM);
    }
    public void Purchase_MONEY_MANY()
    {
        Purchase(MONEY_MANY);
    }

    /// <summary>
    /// Failures are only logged. No event tells the caller.
    /// </summary>
    private void Purchase(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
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

    // Called when Unity IAP is ready to make purchases.
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        // Only purchasable products are listed, keyed by store-specific id. The list is appended
        // to and never cleared, so entries accumulate if initialization completes more than once.
        foreach (Product product in controller.products.all)
        {
            if (product.availableToPurchase)
            {
                string code = product.definition.storeSpecificId;
                string price = product.metadata.localizedPriceString;

                PurchaseItem item = new PurchaseItem(code, price);

                purchaseItemList.Add(item);
            }
        }

        print("lista_datos_producto " + purchaseItemList.Count);
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with 
        // the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Starts as valid. Only an IAPSecurityException from Validate turns it false.
        bool validPurchase = true; // Presume valid for platforms with no R.V.

        // Prepare the validator with the secrets we prepared in the Editor
        // obfuscation window.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(),
            AppleTangle.Data(), Application.identifier);


            // Any exception other than IAPSecurityException propagates out of ProcessPurchase.
            try
            {
                // On Google Play, result has a single product ID.
                // On Apple stores, receipts contain multiple products.
                var result = validator.Validate(args.purchasedProduct.receipt);
                // For informational purposes, we list the receipt(s)
                Debug.Log("Receipt is valid. Contents:");
                foreach (IPurchaseReceipt productReceipt in result)
                {
                    Debug.Log(productReceipt.productID);
                    Debug.Log(productReceipt.purchaseDate);
                    Debug.Log(productReceipt.transactionID);
                }
            }
            catch (IAPSecurityException)
            {
                Debug.Log("Invalid receipt, not unlocking content");
                validPurchase = false;
            }

            // Complete is returned in both branches, so a rejected receipt is also marked finished
            // and the store does not redeliver it.
            if (validPurchase)
            {
                // Unlock item by ID
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

                // Ids are compared ignoring case. Coin packs add 1500, 3000 or 35000. An unknown
                // id changes nothing but still saves.
                if (string.Equals(args.purchasedProduct.definition.id, PurchaseManager.MONEY_FEW, System.StringComparison.OrdinalIgnoreCase))
                {
                    GameManager.Instance.SavedData.money += 1500;
                }
                else if (string.Equals(args.purchasedProduct.definition.id, PurchaseManager.MONEY_MEDIUM, System.StringComparison.OrdinalIgnoreCase))
                {
                    GameManager.Instance.SavedData.money += 3000;
                }
                else if (string.Equals(args.purchasedProduct.definition.id, PurchaseManager.MONEY_MANY, System.StringComparison.OrdinalIgnoreCase))
                {
                    GameManager.Instance.SavedData.money += 35000;
                }
                else if (string.Equals(args.purchasedProduct.definition.id, PurchaseManager.DISABLE_ADS, System.StringComparison.OrdinalIgnoreCase))
                {
                    GameManager.Instance.SavedData.noAds = true;
                }

                // One save covers whichever grant was applied.
                GameManager.Instance.SaveGame();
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
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
                                product.definition.storeSpecificId, failureReason));
    }

    #region RestorePurchases

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // Results are reported through the restore events, never through a return value.
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            OnRestorePurchasesError("Component not initialized.");
            return;
        }

        // We are not running on an Apple device. No work is necessary to restore purchases.
        if (Application.platform != RuntimePlatform.IPhonePlayer &&
            Application.platform != RuntimePlatform.OSXPlayer)
        {
            string message = "Restoring is not supported on this platform. Current platform is '" + Application.platform + "'.";
            Debug.Log("RestorePurchases FAIL. " + message);
            OnRestorePurchasesError(message);
            return;
        }

        Debug.Log("RestorePurchases started ...");

        // Fetch the Apple store-specific subsystem.
        var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

        // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
        // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
        apple.RestoreTransactions((result) =>
        {
            // The first phase of restoration. If no more responses are received on ProcessPurchase then 
            // no purchases are available to be restored.
            Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            // True only means the restore pass ended. Restored items themselves arrive through
            // ProcessPurchase.
            if (result)
            {
                OnRestorePurchasesSuccess();
            }
            else
            {
                OnRestorePurchasesError("Could not restore purchases because of an unknown error.");
            }
        });
    }

    #endregion

    /// <summary>
    /// Holds the store-specific id and the localized price text of one purchasable product.
    /// </summary>
    public class PurchaseItem
    {
        public string code;
        public string price;

        public PurchaseItem(string code, string price)
        {
            this.code = code;
            this.price = price;
        }
    }
}
