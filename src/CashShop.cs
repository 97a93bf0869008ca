/*
 * Runs the in-app store with Unity IAP. Awake registers the products once and initializes
 * purchasing; the listener callbacks unlock the shop and give each item box its localized price
 * and buy action. ProcessPurchase grants solarites or ad removal and saves them through
 * DataManager. The controller is static, so later instances reuse it and skip initialization.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class CashShop : MonoBehaviour, IStoreListener {

    #region Member Variables
    public CashShop_ItemMenu[] ItemBoxes;
    public GameObject UIRefShopLocker;
    public Text UIRefShopLockerReason;
    public GameObject UIRefAdsLocker;
    /// <summary>
    /// Because this is static, an initialized store outlives this component; Awake checks it to
    /// decide whether to initialize again.
    /// </summary>
    private static IStoreController _controller;
    private static IExtensionProvider _extensions;
    private bool _available;
    private bool _adsPurchased;
    #endregion

    #region Properties
    /// <summary>
    /// The instance is found in the scene on first access and then cached.
    /// </summary>
    public static CashShop instance {
        get {
            if(_instance == null) _instance = FindObjectOfType<CashShop>();
            return _instance;
        }
    }
    public bool available {
        get {
            return _available;
        }
    }
    /// <summary>
    /// This becomes true once the store holds a receipt for remove_ads and stays true afterwards;
    /// Awake also sets it from the save data.
    /// </summary>
    public bool adsPurchased {
        get {
            if(_controller != null && GetProductFromID("remove_ads").hasReceipt) {
                _adsPurchased = true;
            }
            return _adsPurchased;
        }
    }
    #endregion

    public void Awake() {
        Debug.Log("AWAKE CASH SHOP");
        if(_controller == null) {
            var module = StandardPurchasingModule.Instance();
            var builder = ConfigurationBuilder.Instance(module);

            builder.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");

            // Each IDs entry pairs a store-specific product ID with a store name, here the same ID
            // for Google Play.
            builder.AddProduct("remove_ads", ProductType.NonConsumable, new IDs() {
                "remove_ads", "GooglePlay"
            });

            builder.AddProduct("solarite_5000", ProductType.Consumable, new IDs() {
                "solarite_5000", "GooglePlay"
            });

            builder.AddProduct("solarite_26500", ProductType.Consumable, new IDs() {
                "solarite_26500", "GooglePlay"
            });

            builder.AddProduct("solarite_55000", ProductType.Consumable, new IDs() {
                "solarite_55000", "GooglePlay"
            });

            builder.AddProduct("solarite_600000", ProductType.Consumable, new IDs() {
                "solarite_600000", "GooglePlay"
            });

            UnityPurchasing.Initialize(this, builder);
        }
        else {
            _available = true;
            UIRefShopLocker.SetActive(false);
            Debug.Log("Init success");
            UpdateItemBoxes();
        }

        // ItemBoxes[0] is treated as the remove-ads entry and is disabled once ads are owned.
        if(DataManager.instance.ActiveSaveData.PurchasedAds) {
            _adsPurchased = true;
            UIRefAdsLocker.SetActive(true);
            ItemBoxes[0].GetComponent<Button>().interactable = false;
        }
    }

    #region StoreListener

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
            _controller = controller;
            _extensions = extensions;
            _available = true;
            UIRefShopLocker.SetActive(false);
            Debug.Log("Init success");
            UpdateItemBoxes();
    }

    /// <summary>
    /// Only three failure reasons set a message; any other reason leaves the text as it was.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error) {
        _available = false;
        UIRefShopLocker.SetActive(false);
        Debug.Log(UIRefShopLockerReason.text);
        switch(error) {
            case InitializationFailureReason.AppNotKnown:
                UIRefShopLockerReason.text = "Could not identify this application version";
                break;
            case InitializationFailureReason.NoProductsAvailable:
                UIRefShopLockerReason.text = "Failed loading purchaseable products";
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                UIRefShopLockerReason.text = "In-App Purchases are disabled in this device. Please check your device settings";
                break;
        }
    }

    /// <summary>
    /// Each consumable grants the amount in its case, not the number in its ID; solarite_5000 gives
    /// 10000.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {

        switch(e.purchasedProduct.definition.id) {
            case "solarite_5000":
                GiveSolarites(10000);
                break;
            case "solarite_26500":
                GiveSolarites(52500);
                break;
            case "solarite_55000":
                GiveSolarites(110000);
                break;
            case "solarite_600000":
                GiveSolarites(1200000);
                break;
            case "remove_ads":
                _adsPurchased = true;
                UIRefAdsLocker.SetActive(true);
                ItemBoxes[0].GetComponent<Button>().interactable = false;
                GiveSolarites(50000);
                DataManager.instance.ActiveSaveData.PurchasedAds = true;
                DataManager.instance.SaveData();
                break;
        }

        // After granting, returns the player to the store's Category view, switching layers first
        // if another layer is open.
        if(MenuManager.instance.ActiveLayer.LayerObject.name != "StoreLayer") {
            MenuManager.instance.LayerChange("StoreLayer");
        }
        else {
            if(MenuManager.instance.ActiveLayer.ActiveSublayer.name != "Category") MenuManager.instance.SublayerChange("Category");
        }

        // Complete tells Unity IAP that the purchase is fully handled.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p) {
    }
    #endregion

    #region ManualMethods
    /// <summary>
    /// Searches the controller's products one by one and returns null when no ID matches; the
    /// controller must already be initialized.
    /// </summary>
    public Product GetProductFromID(string id) {
        for(int i = 0; i < _controller.products.all.Length; i++) {
            if(_controller.products.all[i].definition.id == id)
                return _controller.products.all[i];
        }
        return null;
    }

    public void UpdateItemBoxes() {
        for(int i = 0; i < ItemBoxes.Length; i++) {
            // product is declared inside the loop, so each lambda captures its own product rather
            // than the last one.
            Product product = GetProductFromID(ItemBoxes[i].ItemID);
            ItemBoxes[i].UIRefPrice.text = product.metadata.localizedPriceString;
            ItemBoxes[i].UIRefPurchaseButton.onClick.AddListener(() => {
                OnPurchaseClicked(product);
            });
        }
    }

    public void OnPurchaseClicked(Product item) {
        _controller.InitiatePurchase(item);
    }

    /// <summary>
    /// Adds to the saved balance, saves at once and refreshes the on-screen counter.
    /// </summary>
    public void GiveSolarites(int quantity) {
        DataManager.instance.ActiveSaveData.Solarites += quantity;
        DataManager.instance.SaveData();
        FindObjectOfType<SolariteCounter>().UpdateValue();
    }
    #endregion

    #region SingletonReference
    private static CashShop _instance;
    #endregion
}
