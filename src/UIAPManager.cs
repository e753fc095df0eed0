using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The game's side of Unity IAP. DoPurchase starts a store purchase; only a purchase the store reports
/// as paid (ProcessPurchase) grants anything: jewels with their bonus, buffs, the rolled item of the
/// legend box, or the VIP pack. A refused purchase (OnPurchaseFailed) grants nothing.
/// </summary>
public class UIAPManager : SingletonMono<UIAPManager>, IStoreListener
{
    /// <summary>Outcome of the last purchase: "Purchased", or the store's failure reason. Sent with the purchase log.</summary>
    public string purchaseState = string.Empty;

    /// <summary>Jewels the last paid jewel product granted, bonus included (shown by ConfirmPopup Purchased).</summary>
    public int purchasedAmount = 0;

    IStoreController storeController;

    /// <summary>The item rolled by RandomBoxItem for the pending "itembox1" purchase.</summary>
    ItemInfo purchaseItem;

    #region Products
    /// <summary>
    /// Jewel products ("jewel" + amount, the StoreItemButton amounts of the store's jewel rows) and their
    /// bonus jewels and speed-up buff, as the store labels state them (UIManager.InitUILabel).
    /// </summary>
    static readonly Dictionary<string, int> jewelBonus = new Dictionary<string, int>
    {
        { "jewel100", 100 },
        { "jewel10000", 5000 },
        { "jewel30000", 15000 },
        { "jewel50000", 25000 },
        { "jewel100000", 50000 },
        { "jewel150000", 75000 },
        { "jewel200000", 100000 },
    };

    static readonly Dictionary<string, StoreItemType> jewelBonusBuff = new Dictionary<string, StoreItemType>
    {
        { "jewel10000", StoreItemType.GameSpeedUp2Hour },
        { "jewel30000", StoreItemType.GameSpeedUp4Hour },
        { "jewel50000", StoreItemType.GameSpeedUp6Hour },
        { "jewel100000", StoreItemType.GameSpeedUp12Hour },
        { "jewel150000", StoreItemType.GameSpeedUp24Hour },
        { "jewel200000", StoreItemType.GameSpeedUp48Hour },
    };

    /// <summary>
    /// Buff products. "speed1".."speed3" are the store's paid "Game Speed x2" rows (2H, 6H, 12H); the
    /// lengths of "speed4" and of the magic item find products "auto1".."auto4" are stated nowhere and
    /// are chosen to follow the same steps (2H, 6H, 12H, 24H).
    /// </summary>
    static readonly Dictionary<string, StoreItemType> buffProducts = new Dictionary<string, StoreItemType>
    {
        { "auto1", StoreItemType.MagicItemFind2Hour },
        { "auto2", StoreItemType.MagicItemFind6Hour },
        { "auto3", StoreItemType.MagicItemFind12Hour },
        { "auto4", StoreItemType.MagicItemFind24Hour },
        { "speed1", StoreItemType.GameSpeedUp2Hour },
        { "speed2", StoreItemType.GameSpeedUp6Hour },
        { "speed3", StoreItemType.GameSpeedUp12Hour },
        { "speed4", StoreItemType.GameSpeedUp24Hour },
    };

    static readonly Dictionary<string, VIPType> vipProducts = new Dictionary<string, VIPType>
    {
        { "vip1", VIPType.VIP1 },
        { "vip2", VIPType.VIP2 },
    };

    const string ITEM_BOX = "itembox1";
    #endregion

    #region Public Methods
    public void DoPurchase(string productId)
    {
        DoPurchase(productId, null);
    }

    /// <summary>
    /// Starts the store purchase of productId; item is the prize of the legend box ("itembox1").
    /// </summary>
    public void DoPurchase(string productId, ItemInfo item)
    {
        if (storeController == null)
        {
            InitializePurchasing();
        }
        if (storeController == null)
        {
            purchaseState = InitializationFailureReason.PurchasingUnavailable.ToString();
            Debug.Log("UIAPManager: the store is not available, " + productId + " was not bought.");
            return;
        }

        purchaseItem = item;
        storeController.InitiatePurchase(productId);
    }
    #endregion

    void InitializePurchasing()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (string id in jewelBonus.Keys)
        {
            builder.AddProduct(id, ProductType.Consumable);
        }
        foreach (string id in buffProducts.Keys)
        {
            builder.AddProduct(id, ProductType.Consumable);
        }
        foreach (string id in vipProducts.Keys)
        {
            builder.AddProduct(id, ProductType.NonConsumable);
        }
        builder.AddProduct(ITEM_BOX, ProductType.Consumable);

        UnityPurchasing.Initialize(this, builder);
    }

    #region IStoreListener
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        storeController = null;
        Debug.Log("UIAPManager: store initialization failed: " + error);
    }

    /// <summary>
    /// A paid purchase: grants the product, saves to the server and sends the purchase log.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Product product = e.purchasedProduct;
        string id = product.definition.id;
        purchaseState = "Purchased";

        UserData userData = Singleton<DataManager>.Instance.userData;
        int bonus;
        StoreItemType buff;
        VIPType vipType;

        if (jewelBonus.TryGetValue(id, out bonus))
        {
            purchasedAmount = int.Parse(id.Substring("jewel".Length)) + bonus;
            Singleton<DataManager>.Instance.IncreaseAsset(AssetType.Jewel, purchasedAmount, AssetGainReason.ChangeInStore);
            if (jewelBonusBuff.TryGetValue(id, out buff))
            {
                userData.AddStoreItemBuff(buff);
            }
            userData.ForceSaveToServer();
            SingletonMono<UIManager>.Instance.ShowConfirmPopup(ConfirmPopupType.Purchased);
        }
        else if (buffProducts.TryGetValue(id, out buff))
        {
            userData.AddStoreItemBuff(buff);
            userData.ForceSaveToServer();
            SingletonMono<UIManager>.Instance.ShowConfirmPopup(ConfirmPopupType.PurchasedBuff);
        }
        else if (vipProducts.TryGetValue(id, out vipType))
        {
            // UpdateVIP asks the player to restart (PopupRestart) once the server has the VIP pack.
            SingletonMono<WWWManager>.Instance.UpdateVIP(vipType);
        }
        else if (id == ITEM_BOX && purchaseItem != null)
        {
            SingletonMono<Inventory>.Instance.AddItem(purchaseItem);
            userData.ForceSaveToServer();
            SingletonMono<GameTooltip>.Instance.Show(GameTooltipType.GetItem, Locale.Text("You got the item."));
        }
        purchaseItem = null;

        SingletonMono<WWWManager>.Instance.SendPurchaseLog(product);
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// A refused purchase grants nothing; the rolled box item is dropped.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        purchaseState = reason.ToString();
        purchaseItem = null;
        Debug.Log("UIAPManager: purchase of " + (product != null ? product.definition.id : "?") + " failed: " + reason);
    }
    #endregion
}
