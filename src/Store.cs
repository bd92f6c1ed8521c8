/*
 * Buys shop items and validates in-app purchases with a server, keeping receipts on disk until a
 * reply arrives. A store plugin's completion event records the receipt in pendingReceipts, saves
 * it to Store.xml and sends it through RequestItemPurchase. OnValidated then drops the front
 * receipt, shows the result, pays for and uses the item, and reports analytics. Receipts left over
 * from an earlier run are loaded once per process and retried front to back, starting when the
 * shop items arrive and continuing after each reply. boughtItem is a single shared slot naming the
 * item whose reply is awaited, so a reply can be matched to only one item at a time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

public class Store : MonoBehaviour
{
    /// <summary>
    /// One purchase awaiting server validation: the store item ID, the raw receipt, and a signature
    /// that is empty for every store except Google.
    /// </summary>
    public class Receipt
    {
        public string itemID;
        public string receipt;
        public string signature;

        public Receipt(string id, string rec, string sig)
        {
            itemID = id;
            receipt = rec;
            signature = sig;
        }
    }

    /// <summary>
    /// When set, BuyItem skips item.Buy() and counts every purchase as successful.
    /// </summary>
    public bool automaticInAppPurchase;
    /// <summary>
    /// Static, so receipts are read from disk only once per process; a Store created later starts
    /// with an empty list.
    /// </summary>
    static bool loaded = false;

    /// <summary>
    /// Read by OnValidated, so each new request overwrites the item of the one before.
    /// </summary>
    protected Item boughtItem;
    /// <summary>
    /// Kept in arrival order; index 0 is the receipt that RetryValidation resends and OnValidated
    /// removes, and every change is saved to disk at once.
    /// </summary>
    List<Receipt> pendingReceipts = new List<Receipt>();

    public enum Status
    {
        BuySuccesfull,
        NotEnoughCoins,
        UpgradeAtMaxLevel,
        ConsumableAtMaxQuantity,
        WaitingForInApp,
        Error
    }

    public static event Action<Item> OnItemBought;
    public static event Action<bool> OnItemValidated;

    private static Store _instance = null;
    /// <summary>
    /// Falls back to a scene search when the field is unset, for example before Awake or after
    /// OnDestroy has cleared it.
    /// </summary>
    public static Store Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (Store)FindObjectOfType(typeof(Store));
            }
            return _instance;
        }
    }

    /// <summary>
    /// Subscribes to every purchase-outcome event of InAppPurchase, and OnDestroy removes the same
    /// handlers so a destroyed store gets no callbacks. Load runs last so that stored receipts are
    /// in memory before any retry.
    /// </summary>
    void Awake()
    {
        _instance = this;

        InAppPurchase.OnError += OnError;
        InAppPurchase.OnPurchaseCompleted += OnPurchaseCompleted;
        InAppPurchase.OnGooglePurchaseCompleted += OnGooglePurchaseCompleted;
        InAppPurchase.OnAmazonPurchaseCompleted += OnAmazonPurchaseCompleted;
        InAppPurchase.OnPlayPhonePurchaseCompleted += OnPlayPhonePurchaseCompleted;
        InAppPurchase.OnPurchaseCancelled += OnPurchaseCancelled;
        InAppPurchase.OnPurchaseFailed += OnPurchaseFailed;

        // Pending receipts are resent once the store items of the login are in (a reply of their
        // own), because Inventory.Items must be filled before the item can be looked up by ID.
        ShopData.OnShopItemsUpdated += OnShopItemsUpdated;

        Load();
    }

    void OnDestroy()
    {
        _instance = null;
        InAppPurchase.OnError -= OnError;
        InAppPurchase.OnPurchaseCompleted -= OnPurchaseCompleted;
        InAppPurchase.OnGooglePurchaseCompleted -= OnGooglePurchaseCompleted;
        InAppPurchase.OnAmazonPurchaseCompleted -= OnAmazonPurchaseCompleted;
        InAppPurchase.OnPlayPhonePurchaseCompleted -= OnPlayPhonePurchaseCompleted;
        InAppPurchase.OnPurchaseCancelled -= OnPurchaseCancelled;
        InAppPurchase.OnPurchaseFailed -= OnPurchaseFailed;

        ShopData.OnShopItemsUpdated -= OnShopItemsUpdated;
    }

    /// <summary>
    /// The four completion handlers differ only in the signature they keep. Each one records and
    /// saves the receipt before sending it, so the receipt is kept on disk while the request is
    /// open. Items with no Parent are ignored and nothing is stored.
    /// </summary>
    void OnPurchaseCompleted(string id, InAppItem inAppItem, string receipt)
    {
        Debug.Log("On purchase completed begin");

        var item = inAppItem.Parent;
        if (item == null)
        {  
            return;
        }

        boughtItem = item;

        Receipt r = new Receipt(id, receipt, string.Empty);
        pendingReceipts.Add(r);
        Save();
        RequestItemPurchase(id, item, receipt, string.Empty);
    }

    void OnGooglePurchaseCompleted(string id, InAppItem inAppItem, string receipt, string signature)
    {
        Debug.Log("On purchase completed begin");

        var item = inAppItem.Parent;
        if (item == null)
        {
            return;
        }

        boughtItem = item;

        Receipt r = new Receipt(id, receipt, signature);
        pendingReceipts.Add(r);
        Save();
        RequestItemPurchase(id, item, receipt, signature);
    }

    void OnAmazonPurchaseCompleted(string id, InAppItem inAppItem, string receipt)
    {
        Debug.Log("On purchase completed begin");

        var item = inAppItem.Parent;
        if (item == null)
        {
            return;
        }

        boughtItem = item;

        Receipt r = new Receipt(id, receipt, string.Empty);
        pendingReceipts.Add(r);
        Save();
        RequestItemPurchase(id, item, receipt, string.Empty);
    }

    void OnPlayPhonePurchaseCompleted(string id, InAppItem inAppItem, string receipt)
    {
        Debug.Log("On purchase completed begin");

        var item = inAppItem.Parent;
        if (item == null)
        {
            return;
        }

        boughtItem = item;

        Receipt r = new Receipt(id, receipt, string.Empty);
        pendingReceipts.Add(r);
        Save();
        RequestItemPurchase(id, item, receipt, string.Empty);
    }

    /// <summary>
    /// Handles the server reply for boughtItem. It unblocks the UI first; on OK it pays for and
    /// uses the item and raises OnItemValidated(true), and on any other reply it shows a failure
    /// popup and raises OnItemValidated(false).
    /// </summary>
    void OnValidated(Server.RequestResponse response)
    {
        UIClubManager.BlockUICamera(false);
        UIMatchManager.BlockUICamera(false);
        WaitingServerPopupProxy.Instance.WaitingServerPopup.HideLoading();

        Debug.Log("BOUGHT ITEM: " + boughtItem);
        Debug.Log("RESPONSE TYPE: " + response.type);

        // Drops index 0 on any response, success or not, on the assumption that the answered
        // request was for the front receipt, then moves on to the next one on the next frame,
        // once this answer's item has been given.
        if (!boughtItem.ShopItem.isNotIAP)
        {
            pendingReceipts.RemoveAt(0);
            Save();
            Invoke("RetryValidation", 0f);
        }
        

        if (boughtItem == null || response.type != RequestResponseType.OK)
        {
            UIPopupProxy.Instance.Popup.ShowMessage("warningPopupPurchaseFailed", true);

            if (OnItemValidated != null)
            {
                OnItemValidated(false);
            }

            return;
        }

        UIPopupProxy.Instance.Popup.ShowMessage("warningPopupPurchaseCompleted", true);

        // Payment and delivery happen only after the server has accepted the purchase.
        boughtItem.handler.Pay();

        boughtItem.Use();

        if (OnItemValidated != null)
        {
            OnItemValidated(true);
        }

        // Items that are not in-app purchases are not reported to analytics.
        if (boughtItem.ShopItem.isNotIAP)
        {
            return;
        }

        Dictionary<string, object> eventDetails = new Dictionary<string, object>();
        eventDetails.Add("Item ID", boughtItem.ShopItem.itemID);
        eventDetails.Add("Player ID", SessionManager.PlayerID);

        // Only hard currency and special offers pass the base price in cents; the other listed
        // types send just the item and player IDs, and any other type logs nothing.
        switch (boughtItem.ShopItem.type)
        {
            case ShopData.ShopItemData.Type.Energy:
                AnalyticsManager.BoughtEnergyPack(eventDetails);
                break;
            case ShopData.ShopItemData.Type.SoftCurrency:
                AnalyticsManager.BoughtSoftCurrencyPack(eventDetails);
                break;
            case ShopData.ShopItemData.Type.HardCurrency:
                AnalyticsManager.BoughtHardCurrencyPack(boughtItem.ShopItem.basePriceCents, eventDetails);
                break;
            case ShopData.ShopItemData.Type.Booster:
                AnalyticsManager.BoughtBoosterPack(eventDetails);
                break;
            case ShopData.ShopItemData.Type.SpecialOffer:
                AnalyticsManager.BoughtSpecialOffer(boughtItem.ShopItem.basePriceCents, eventDetails);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Cancellation only unblocks the UI, without the popup that failure and error show; the
    /// pending receipts are unchanged.
    /// </summary>
    void OnPurchaseCancelled(string error)
    {
        UIClubManager.BlockUICamera(false);
        UIMatchManager.BlockUICamera(false);
        WaitingServerPopupProxy.Instance.WaitingServerPopup.HideLoading();
        Debug.Log("Purchase Cancelled " + error);
    }

    void OnPurchaseFailed(string error)
    {
        UIClubManager.BlockUICamera(false);
        UIMatchManager.BlockUICamera(false);
        WaitingServerPopupProxy.Instance.WaitingServerPopup.HideLoading();
        UIPopupProxy.Instance.Popup.ShowMessage("warningPopupPurchaseFailed", true);
        Debug.Log("Purchase Failed " + error);
    }

    void OnError(InAppPurchase.Exception e)
    {
        UIClubManager.BlockUICamera(false);
        UIMatchManager.BlockUICamera(false);
        WaitingServerPopupProxy.Instance.WaitingServerPopup.HideLoading();
        UIPopupProxy.Instance.Popup.ShowMessage("warningPopupPurchaseFailed", true);
        Debug.Log("Error " + e);
    }

    /// <summary>
    /// The received list is not used; its arrival only starts the retry chain.
    /// </summary>
    void OnShopItemsUpdated(List<ShopData.ShopItemData> items)
    {
        RetryValidation();
    }

    /// <summary>
    /// Resends only the front receipt. If its ID matches no item in Inventory.Items, it stays in
    /// place and nothing is sent, so later receipts wait behind it.
    /// </summary>
    void RetryValidation()
    {
        if (pendingReceipts.Count > 0)
        {
            Receipt receipt = pendingReceipts[0];
            Debug.Log("Trying validation: " + receipt.itemID);
            
            Item item = Inventory.Items.Find(i => i.ID == receipt.itemID);
            if (item != null)
            {
                boughtItem = item;
                RequestItemPurchase(receipt.itemID, item, receipt.receipt, receipt.signature);
            }
        }
    }

    /// <summary>
    /// Returns Error when there is no Store. On success it marks the item as bought and raises
    /// OnItemBought; any other status from item.Buy() is returned as it is, with no further action
    /// here.
    /// </summary>
    public static Status BuyItem(Item item)
    {
        if (Instance == null)
        {
            return Status.Error;
        }

        Status status;

        if (Instance.automaticInAppPurchase)
        {
            status = Status.BuySuccesfull;
        }
        else
        {
            status = item.Buy();
        }

        if (status == Status.BuySuccesfull)
        {
            item.Bought();

            if (OnItemBought != null)
            {
                OnItemBought(item);
            }
        }

        return status;
    }

    /// <summary>
    /// Sets Purchased before calling Bought, so the item is already flagged when Bought runs.
    /// </summary>
    public static void SetPurchasedItem(PermanentItem item)
    {
        item.Purchased = true;
        item.Bought();
    }

    /// <summary>
    /// The base format carries the ID followed by an integer that is 0 for items that are not
    /// in-app purchases; the senders below extend it with the receipt. Every purchase goes through
    /// GoogleBuyStoreItem.
    /// </summary>
    public static void RequestItemPurchase(string id, Item item, string receipt, string signature)
    {
        Instance.boughtItem = item;

        string postFormat = "< 256s I";

        GoogleBuyStoreItem(id, item, receipt, signature, postFormat);


        Debug.Log("on purchase completed request sent");
    }

    /// <summary>
    /// For in-app items the format grows by the receipt length, with the length sent before the
    /// receipt; for example, a 120-character receipt gives "&lt; 256s I 120s".
    /// </summary>
    static void GenericBuyStoreItem(string id, Item item, string receipt, string signature, string postFormat)
    {
        if (item.ShopItem.isNotIAP)
        {
            Server.Request("buyStoreItem", postFormat, "<", Instance.OnValidated, true, id, (uint)0);       
        }
        else
        {
            int receiptSize = receipt.Length;
            postFormat = "< 256s I " + receiptSize + "s";
            Server.Request("buyStoreItem", postFormat, "<", Instance.OnValidated, true, id, (uint)receiptSize, receipt);
        }
    }

    /// <summary>
    /// Like the generic sender, but it also appends the signature length and the signature: a
    /// 120-character receipt and a 344-character signature give "&lt; 256s I 120s I 344s". An empty
    /// signature still sends a zero length as "I 0s".
    /// </summary>
    static void GoogleBuyStoreItem(string id, Item item, string receipt, string signature, string postFormat)
    {
        if (item.ShopItem.isNotIAP)
        {
            Server.Request("buyStoreItemGoogle", postFormat, "<", Instance.OnValidated, true, id, (uint)0);
        }
        else
        {
            int receiptSize = receipt.Length;
            postFormat = "< 256s I " + receiptSize + "s";
            int signatureSize = signature.Length;
            postFormat += " I " + signatureSize + "s";
            Server.Request("buyStoreItemGoogle", postFormat, "<", Instance.OnValidated, true, id, (uint)receiptSize, receipt, (uint)signatureSize, signature);
        }
    }

    /// <summary>
    /// Same layout as GenericBuyStoreItem, sent to the buyStoreItemAmazon request.
    /// </summary>
    static void AmazonBuyStoreItem(string id, Item item, string receipt, string signature, string postFormat)
    {
        if (item.ShopItem.isNotIAP)
        {
            Server.Request("buyStoreItemAmazon", postFormat, "<", Instance.OnValidated, true, id, (uint)0);
        }
        else
        {
            int receiptSize = receipt.Length;
            postFormat = "< 256s I " + receiptSize + "s";
            Server.Request("buyStoreItemAmazon", postFormat, "<", Instance.OnValidated, true, id, (uint)receiptSize, receipt);
        }
    }

    /// <summary>
    /// Same layout as GenericBuyStoreItem, sent to the buyStoreItemPlayPhone request.
    /// </summary>
    static void PlayPhoneBuyStoreItem(string id, Item item, string receipt, string signature, string postFormat)
    {
        if (item.ShopItem.isNotIAP)
        {
            Server.Request("buyStoreItemPlayPhone", postFormat, "<", Instance.OnValidated, true, id, (uint)0);
        }
        else
        {
            int receiptSize = receipt.Length;
            postFormat = "< 256s I " + receiptSize + "s";
            Server.Request("buyStoreItemPlayPhone", postFormat, "<", Instance.OnValidated, true, id, (uint)receiptSize, receipt);
        }
    }

   
    //////////////////////////////////
    /// DATA
    ////////////////////////////////// 

    public class Data : PersistentData
    {
        static string fileName = "Store.xml";

        List<Receipt> receipts;

        /// <summary>
        /// Receipts are stored as three parallel string lists because the serializer writes the
        /// public list properties while Receipts is marked XmlIgnore; entry i of each list forms
        /// one receipt.
        /// </summary>
        List<string> ids = new List<string>();
        List<string> recs = new List<string>();
        List<string> signatures = new List<string>();

        public Data() : base(fileName)
        {
            receipts = new List<Receipt>();

            ids = new List<string>();
            recs = new List<string>();
            signatures = new List<string>();
        }

        /// <summary>
        /// All three lists need at least ids.Count entries, since each index is read from every
        /// list.
        /// </summary>
        public Data(List<string> ids, List<string> recs, List<string> signatures) : base(fileName) 
        {
            List<Receipt> r = new List<Receipt>();

            this.ids = ids;
            this.recs = recs;
            this.signatures = signatures;

            for (int i = 0; i < ids.Count; i++)
            {
                r.Add(new Receipt(ids[i], recs[i], signatures[i]));
            }

            Receipts = r;
        }


        public List<string> IDs
        {
            get { return ids; }
            set { ids = value; }
        }

        public List<string> Recs
        {
            get { return recs; }
            set { recs = value; }
        }

        public List<string> Signatures
        {
            get { return signatures; }
            set { signatures = value; }
        }

        [XmlIgnore]
        public List<Receipt> Receipts
        {
            get { return receipts; }
            set { receipts = value; }
        }

        /// <summary>
        /// Reads the XML through PersistentData and returns null when nothing is read; Receipts is
        /// rebuilt from the lists because that property is not serialized.
        /// </summary>
        public static Data Load()
        {
            var data = (Data)(new Data()).ReadXML();
            if (data == null)
            {
                return null;
            }

            List<Receipt> r = new List<Receipt>();

            for (int i = 0; i < data.ids.Count; i++)
            {
                r.Add(new Receipt(data.ids[i], data.recs[i], data.signatures[i]));
            }

            data.receipts = r;

            return data;
        }

        /// <summary>
        /// Rewrites the whole file from the given list, so an empty list saves empty lists instead
        /// of deleting the file.
        /// </summary>
        public static void Save(List<Receipt> items)
        {
            List<string> ids = new List<string>();
            List<string> recs = new List<string>();
            List<string> signatures = new List<string>();

            foreach (var item in items)
            {
                ids.Add(item.itemID);
                recs.Add(item.receipt);
                signatures.Add(item.signature);
            }

            var data = new Data(ids, recs, signatures);

            data.WriteXML();
        }

        /// <summary>
        /// Deletes the file and leaves any in-memory receipts untouched.
        /// </summary>
        public static void Clear()
        {
            var data = new Data();
            data.DeleteXML();
        }
    }
    //////////////////////////////////
    /// DATA
    //////////////////////////////////  

    public void Load()
    {
        // Sets loaded even when no file exists, so the file is not read again; otherwise it
        // replaces pendingReceipts with the stored list.
        if (loaded)
        {
            return;
        }

        var data = Data.Load();
        loaded = true;

        if (data == null)
        {
            return;
        }

        pendingReceipts = data.Receipts;

        Debug.Log("Loaded " + pendingReceipts.Count + " pending receipts");
    }

    /// <summary>
    /// Does nothing without a Store; otherwise it writes every pending receipt.
    /// </summary>
    public static void Save()
    {
        if (Instance == null)
        {
            return;
        }

        Data.Save(Instance.pendingReceipts);
    }

    /// <summary>
    /// Removes only the saved file; pendingReceipts keeps its entries, and the next Save writes
    /// them back.
    /// </summary>
    public void Clear()
    {
        Data.Clear();
    }
}
