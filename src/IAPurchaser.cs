/*
 * Sells the game's Google Play products through Unity IAP and turns completed purchases into saved
 * player rewards. Two inspector lists of Store entries make up the catalogue. Start registers each
 * entry with the purchasing module, and OnInitialized keeps the returned controller in static
 * fields and writes localized prices into each entry's Text labels. The Get/Buy methods then start
 * purchases by fixed list index. Unity IAP answers through ProcessPurchase, which finds the entry
 * by ID, adds its currencies or sets unlock flags in DataManager, saves, and raises the matching
 * Action. Until initialization succeeds, purchase and restore requests are ignored.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine.UI;
using System;
using torrelio.ui.mazemilitia;

[Serializable]
public struct Store : IEquatable<Store>
{
    public string StoreSpecificProductID;
    public int cash;
    public int gold;
    public int diamond;
    public float extraGift;
    /// <summary>
    /// Receive the localized price after initialization; a null list or null entries are skipped.
    /// </summary>
    public List<Text> priceTexts;

    public bool Equals(Store other)
    {
        return other.StoreSpecificProductID == this.StoreSpecificProductID;
    }
}

public class IAPurchaser : MonoBehaviour, IStoreListener
{
    #region InappPurchaseProductID

    [Header("In App Product IDs")]
    [SerializeField]
    public List<Store> GooglePlayStoreConsumableProductID = new List<Store>();

    [SerializeField]
    public List<Store> GooglePlayStoreNonConsumableProductID = new List<Store>();

    #endregion

    // Unity IAP objects
    private static IStoreController m_StoreController;
    /// <summary>
    /// Static, so they belong to the class rather than one component: a second IAPurchaser sees the
    /// first one's connection. Both stay null until OnInitialized runs.
    /// </summary>
    private static IExtensionProvider m_StoreExtensionProvider;
    /// <summary>
    /// Set by the first IAPurchaser to wake; later instances leave it pointing at the first.
    /// </summary>
    public static IAPurchaser Instance;

    /// <summary>
    /// Raised after the matching currencies or flags have been updated in DataManager; they are
    /// null when nobody subscribes.
    /// </summary>
    public Action inAppItemPurchased;
    public Action propackPurchased;
    public Action xpBoosterPurchased;
    public Action adFreePurchased;


    #region UNITY_CALLBACKS

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Waits until the end of the second frame before connecting, and connects only when no
    /// controller exists yet.
    /// </summary>
    System.Collections.IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            this.InitializePurchasing();
        }
    }

    #endregion
    #region INITIALIZE_PURCHASING

    /// <summary>
    /// Registers every entry of both lists and hands the builder to Unity IAP; the result arrives
    /// asynchronously, so nothing here sets the static references.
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
        var builder = UnityEngine.Purchasing.ConfigurationBuilder.Instance(UnityEngine.Purchasing.StandardPurchasingModule.Instance());

        for (int i = 0; i < GooglePlayStoreConsumableProductID.Count; i++)
        {
            // The same string serves as the product ID and the Google Play ID, so definition.id in
            // ProcessPurchase equals StoreSpecificProductID and WithID in BuyProductByID finds it.
            builder.AddProduct(GooglePlayStoreConsumableProductID[i].StoreSpecificProductID, ProductType.Consumable, new IDs
            {
                { GooglePlayStoreConsumableProductID[i].StoreSpecificProductID, GooglePlay.Name }
            });
        }

        for (int i = 0; i < GooglePlayStoreNonConsumableProductID.Count; i++)
        {
            builder.AddProduct(GooglePlayStoreNonConsumableProductID[i].StoreSpecificProductID, ProductType.NonConsumable, new IDs
            {
                { GooglePlayStoreNonConsumableProductID[i].StoreSpecificProductID, GooglePlay.Name }
            });
        }

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    #endregion
    #region BUY_PRODUCT_BY_ID

    /// <summary>
    /// Only starts the store flow; the outcome arrives later through ProcessPurchase or
    /// OnPurchaseFailed. Missing initialization, an unknown ID or an unavailable product all return
    /// without any feedback.
    /// </summary>
    private void BuyProductByID(string productId)
    {

        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
            }
        }
        else
        {
        }
    }
    #endregion
    #region SET_LOCALIZED_PRIZE_TEXT

    /// <summary>
    /// Runs from OnInitialized, after the controller is stored. Writing through the struct copy
    /// returned by the list indexer still reaches the scene labels, because the copy's priceTexts
    /// refers to the same List and Text objects.
    /// </summary>
    private void SetLocalizedString()
    {
        Product product;
        for (int i = 0; i < GooglePlayStoreConsumableProductID.Count; i++)
        {
            product = m_StoreController.products.WithStoreSpecificID(GooglePlayStoreConsumableProductID[i].StoreSpecificProductID);
            if (GooglePlayStoreConsumableProductID[i].priceTexts != null)
            {
                for (int j = 0; j < GooglePlayStoreConsumableProductID[i].priceTexts.Count; j++)
                {
                    if (GooglePlayStoreConsumableProductID[i].priceTexts[j] != null)
                    {
                        GooglePlayStoreConsumableProductID[i].priceTexts[j].text = product.metadata.localizedPriceString;
                    }
                }
            }
        }

        for (int i = 0; i < GooglePlayStoreNonConsumableProductID.Count; i++)
        {
            product = m_StoreController.products.WithStoreSpecificID(GooglePlayStoreNonConsumableProductID[i].StoreSpecificProductID);
            if (GooglePlayStoreNonConsumableProductID[i].priceTexts != null)
            {
                for (int j = 0; j < GooglePlayStoreNonConsumableProductID[i].priceTexts.Count; j++)
                {
                    if (GooglePlayStoreNonConsumableProductID[i].priceTexts[j] != null)
                    {
                        GooglePlayStoreNonConsumableProductID[i].priceTexts[j].text = product.metadata.localizedPriceString;
                    }
                }
            }
        }
    }

    #endregion
    /// <summary>
    /// Returns the localized price of the last product in the controller's product array. It needs
    /// OnInitialized to have run, and which product comes last depends on the order of that array.
    /// </summary>
    public string PropackLocalizedText()
    {
        Product[] tempProducts = m_StoreController.products.all;


        return tempProducts[tempProducts.Length - 1].metadata.localizedPriceString;
    }


    #region PURCHASE_PROCESS

    //  
    // --- IStoreListener
    //

    // Assign Coins to player according purchased item 
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A consumable product has been purchased by this user.
        bool validPurchase = false;

        // Or ... a non-consumable product has been purchased by this user.
        Store tempStore = new Store();
        // A probe Store carrying only the purchased ID. The reward values come from the configured
        // list entry that IndexOf finds, not from this probe.
        tempStore.StoreSpecificProductID = args.purchasedProduct.definition.id;
        int tempIndex = GooglePlayStoreConsumableProductID.IndexOf(tempStore);
        // Consumables are checked first and return immediately. For example, an ID stored at
        // consumable index 3 grants that entry's cash, gold and diamond and never reaches the
        // non-consumable lookup.
        if (tempIndex != -1)
        {
            validPurchase = true;
            OnSuccessFullyPurchaseConsumableProduct(GooglePlayStoreConsumableProductID[tempIndex]);
            return PurchaseProcessingResult.Complete;
        }
        // Reached only for IDs that are not consumables; non-consumables are matched by ID here
        // and then by position in the reward method.
        int NonConsumableIndex = GooglePlayStoreNonConsumableProductID.IndexOf(tempStore);
        if (NonConsumableIndex != -1)
        {
            validPurchase = true;
            OnSuccessFullyPurchaseNonConsumableProduct(args.purchasedProduct.definition.id);
        }

        // Or ... an unknown product has been purchased by this user.
        if (!validPurchase)
        {
            // An ID found in neither list grants nothing and is only logged.
            DebugHelper.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// A failure leaves both static references null, so IsInitialized stays false and the buy and
    /// restore methods return without effect until InitializePurchasing succeeds.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }


    /// <summary>
    /// Nothing needs undoing here, because rewards are applied only in ProcessPurchase.
    /// </summary>
    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
    }

    // Called after IAP script has been initialized
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // The controller must be stored before SetLocalizedString, which reads it to look up
        // prices.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        SetLocalizedString();
    }

    #endregion
    #region RESTORE_PURCHASES
    /// <summary>
    /// Items restored on Apple platforms reach ProcessPurchase like new purchases, so
    /// non-consumable flags are set again.
    /// </summary>
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... stop restoring.
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions(
                (bool result) =>
                {
                    // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                    // no purchases are available to be restored.
                    DebugHelper.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            DebugHelper.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }
    #endregion

    // Assign player reward according successfully purchased consumable products
    public void OnSuccessFullyPurchaseConsumableProduct(Store tempStoreItem)
    {
        // Adds all three currencies from the entry (any of them may be zero), syncs through
        // AWSManager, saves, and only then raises inAppItemPurchased, so listeners read the
        // updated totals.
        DataManager.Instance.Gamedata.Cash += tempStoreItem.cash;
        DataManager.Instance.Gamedata.Gold += tempStoreItem.gold;
        DataManager.Instance.Gamedata.Diamond += tempStoreItem.diamond;
        AWSManager.Instance.SynchronizeCognitoData(null, true);
        DataManager.Instance.SaveGameData(true);
        OnInAppItemPurchased();
    }

    public void OnSuccessFullyPurchaseNonConsumableProduct(string productID)
    {
        // Each if compares against a fixed index, so every call reads indices 0, 1 and 2 whatever
        // the ID. The list therefore needs at least three entries.
        if (productID == GooglePlayStoreNonConsumableProductID[0].StoreSpecificProductID)
        {
            DataManager.Instance.Gamedata.playerProfile.hasPropackPurchased = true;
            DataManager.Instance.SaveGameData(true);
            OnPropackPurchased();
        }
        if (productID == GooglePlayStoreNonConsumableProductID[1].StoreSpecificProductID)
        {
            DataManager.Instance.Gamedata.XpBoosterPurchased = true;
            DataManager.Instance.SaveGameData(true);
            OnxpBoosterPurchased();
        }
        // Ad-free also sets the XP booster and pro pack flags and raises all three events, so
        // listeners for either of those unlocks react as well.
        if (productID == GooglePlayStoreNonConsumableProductID[2].StoreSpecificProductID)
        {
            DataManager.Instance.Gamedata.AdFreePurchased = true;
            DataManager.Instance.Gamedata.XpBoosterPurchased = true;
            DataManager.Instance.Gamedata.playerProfile.hasPropackPurchased = true;
            OnPropackPurchased();
            OnxpBoosterPurchased();
            OnAdFreePurchased();

            // The main menu may not exist when the purchase completes; when it does, its ad-free
            // popup and panel are hidden.
            if (MainMenuManager.Instance != null)
            {
                MainMenuManager.Instance.adfreePopup.SetActive(false);
                MainMenuManager.Instance.adfreePanel.SetActive(false);
            }
            DataManager.Instance.SaveGameData(true);
        }
    }

    /// <summary>
    /// Each raiser checks for null, so a purchase with no subscribers does nothing instead of
    /// throwing.
    /// </summary>
    void OnInAppItemPurchased()
    {
        if (inAppItemPurchased != null) inAppItemPurchased();
    }
    void OnPropackPurchased()
    {
        if (propackPurchased != null) propackPurchased();
    }
    void OnxpBoosterPurchased()
    {
        if (xpBoosterPurchased != null) xpBoosterPurchased();
    }
    void OnAdFreePurchased()
    {
        if (adFreePurchased != null) adFreePurchased();
    }

    #region BUY_PRODUCT_FUNCTIONS

    /// <summary>
    /// Each Get method starts a purchase of the consumable at a fixed index: the Cash methods cover
    /// 0–7, the Gold methods 8–15 and GetCashGold1–8 cover 16–23. The amounts granted come from
    /// that entry's fields, not from the number in the method name.
    /// </summary>
    public void Get100000Cash()
    {
        BuyProductByID(GooglePlayStoreConsumableProductID[0].StoreSpecificProductID);
    }

    public void Get250000Cash()
    {
        BuyProductByID(GooglePlayStoreConsumableProductID[1].StoreSpecificProductID);
    }

    public void Get455000Cash()
    {
        BuyProductByID(GooglePlayStoreConsumableProductID[2].StoreSpecificProductID);
    }

    public void Get652500Cash()
    {
        BuyProductByID(GooglePlayStoreConsumableProductID[3].StoreSpecificProductID);
    }

    public void Get900000Cash()
    {
        BuyProductByID(GooglePlayStoreConsumableProductID[4].StoreSpecificProductID);
    }

    public void Get1085000Cash()
    {
        BuyProductByID(GooglePlayStoreConsumableProductID[5].StoreSpecificProductID);
    }

    public void Get1485000Cash()
    {
        BuyProductByID(GooglePlayStoreConsumableProductID[6].StoreSpecificProductID);
    }

    public void Get2070000Cash()
    {
        BuyProductByID(GooglePlayStoreConsumableProductID[7].StoreSpecificProductID);
    }

    public void Get30000Gold()
    {
        BuyProductByID(GooglePlayStoreConsumableProductID[8].StoreSpecificProductID);
    }

    public void Get69000Gold()
    {
        BuyProductByID(GooglePlayStoreConsumableProductID[9].StoreSpecificProductID);
    }

    public void Get108000Gold()
    {
        BuyProductByID(GooglePlayStoreConsumableProductID[10].StoreSpecificProductID);
    }

    public void Get150000Gold()
    {
        BuyProductByID(GooglePlayStoreConsumableProductID[11].StoreSpecificProductID);
    }

    public void Get195000Gold()
    {
        BuyProductByID(GooglePlayStoreConsumableProductID[12].StoreSpecificProductID);
    }

    public void Get252000Gold()
    {
        BuyProductByID(GooglePlayStoreConsumableProductID[13].StoreSpecificProductID);
    }

    public void Get348000Gold()
    {
        BuyProductByID(GooglePlayStoreConsumableProductID[14].StoreSpecificProductID);
    }

    public void Get465000Gold()
    {
        BuyProductByID(GooglePlayStoreConsumableProductID[15].StoreSpecificProductID);
    }

    public void GetCashGold1()
    {
        BuyProductByID(GooglePlayStoreConsumableProductID[16].StoreSpecificProductID);
    }

    public void GetCashGold2()
    {
        BuyProductByID(GooglePlayStoreConsumableProductID[17].StoreSpecificProductID);
    }

    public void GetCashGold3()
    {
        BuyProductByID(GooglePlayStoreConsumableProductID[18].StoreSpecificProductID);
    }

    public void GetCashGold4()
    {
        BuyProductByID(GooglePlayStoreConsumableProductID[19].StoreSpecificProductID);
    }

    public void GetCashGold5()
    {
        BuyProductByID(GooglePlayStoreConsumableProductID[20].StoreSpecificProductID);
    }

    public void GetCashGold6()
    {
        BuyProductByID(GooglePlayStoreConsumableProductID[21].StoreSpecificProductID);
    }

    public void GetCashGold7()
    {
        BuyProductByID(GooglePlayStoreConsumableProductID[22].StoreSpecificProductID);
    }

    public void GetCashGold8()
    {
        BuyProductByID(GooglePlayStoreConsumableProductID[23].StoreSpecificProductID);
    }

    /// <summary>
    /// Pro pack, XP booster and ad-free map to non-consumable indices 0, 1 and 2, matching the
    /// checks in OnSuccessFullyPurchaseNonConsumableProduct.
    /// </summary>
    public void BuyPropack()
    {
        BuyProductByID(GooglePlayStoreNonConsumableProductID[0].StoreSpecificProductID);
    }

    public void BuyXpBooster()
    {
        BuyProductByID(GooglePlayStoreNonConsumableProductID[1].StoreSpecificProductID);
    }

    public void BuyAdFree()
    {

        // PlayerPrefs.GetInt returns 0 for missing keys, so this branch also runs when neither
        // tutorial key has been stored. It requires MainMenuManager.Instance to exist, and it
        // opens the daily gift panel with its close button hidden before the purchase flow starts.
        if (PlayerPrefs.GetInt("Tutorial") == 0 && PlayerPrefs.GetInt("NewTutorial") == 0)
        {
            MainMenuManager.Instance.adfreePopup.SetActive(false);
            MainMenuManager.Instance.dailyGiftController.TutorialSetStatus();
            MainMenuManager.Instance.dailyGiftController.transform.parent.gameObject.SetActive(true);
            MainMenuManager.Instance.dailyGiftController.closeButton.gameObject.SetActive(false);
        }
        BuyProductByID(GooglePlayStoreNonConsumableProductID[2].StoreSpecificProductID);
    }
    #endregion
}
