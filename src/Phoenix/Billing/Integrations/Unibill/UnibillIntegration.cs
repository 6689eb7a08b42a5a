/*
 * Connects the billing layer to the Unibill plugin. Initialize subscribes to Unibill's events,
 * writes a JSON inventory describing every Purchase to the persistent data folder, and then starts
 * Unibill. Later Unibill callbacks are turned into the base Biller's Fire...Event calls, with user
 * cancellations reported as cancels rather than failures. Price, title, count, purchase and
 * restore requests are forwarded to Unibiller by purchase ID, the same ID used as the inventory
 * key.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Unibill;
using Unibill.Impl;

namespace Phoenix.Billing.Integrations.Unibill
{
    public class UnibillIntegration : Biller
    {
        /// <summary>
        /// These values are copied unchanged into the inventory's top-level settings.
        /// </summary>
        public string AppleStoreSKU = string.Empty;
        public string GooglePlayPublicKey = string.Empty;
        public bool UseAmazonSandbox = false;
        public bool UseWP8MockingFramework = false;
        public bool UseW8MockingFramework = false;

        /// <summary>
        /// Handlers are attached before Unibiller.Initialise so the ready event is not missed. The
        /// inventory is written before that call and is built from billerManager.Purchases, which
        /// BillerManager.Initialize must already have filled.
        /// </summary>
        public override void Initialize(BillerManager billerManager)
        {
            Unibiller.onBillerReady += UnibillOnBillerReady;
            Unibiller.onPurchaseComplete += UnibillOnPurchaseComplete;
            Unibiller.onPurchaseFailed += UnibillOnPurchaseFailed;
            Unibiller.onPurchaseRefunded += UnibillOnPurchaseRefunded;
            Unibiller.onTransactionsRestored += UnibillOnTransactionsRestored;

            BuildInventoryJsonFile(billerManager.Purchases);
            Unibiller.Initialise(null);
        }

        /// <summary>
        /// Builds nested dictionaries that MiniJSON encodes as one JSON object: top-level store
        /// settings, a purchasableItems object keyed by purchase ID, and a currencies object that
        /// stays empty.
        /// </summary>
        private void BuildInventoryJsonFile(List<Purchase> items)
        {
            Dictionary<string, object> root = new Dictionary<string, object>();

            //Store settings
            Dictionary<string, object> purchaseItems = new Dictionary<string, object>();
            Dictionary<string, object> currencies = new Dictionary<string, object>();

            //Billing platform (usually Google Play)
            string androidPlatform;
            // Only GooglePlay is written as "GooglePlay"; every other AndroidStore value is
            // written as "AmazonAppstore".
            switch (PhoenixCore.Instance.AndroidStore)
            {
                case AndroidStore.GooglePlay:
                    androidPlatform = "GooglePlay";
                    break;
                default:
                    androidPlatform = "AmazonAppstore";
                    break;
            }

            //Settings
            root.Add("iOSSKU", AppleStoreSKU);
            root.Add("androidBillingPlatform", androidPlatform);
            root.Add("GooglePlayPublicKey", GooglePlayPublicKey);
            root.Add("useAmazonSandbox", UseAmazonSandbox);
            root.Add("UseWP8MockingFramework", UseWP8MockingFramework);
            root.Add("useHostedConfig", false);
            root.Add("hostedConfigUrl", null);
            root.Add("UseWin8_1Sandbox", UseW8MockingFramework);
            root.Add("samsungAppsMode", "PRODUCTION");
            root.Add("samsungAppsItemGroupId", string.Empty);

            //Purchase items
            foreach (Purchase item in items)
            {
                // Dictionary.Add throws on a repeated or null ID. So two Purchase components
                // sharing an ID end Initialize before Unibiller.Initialise runs, and no ready
                // event follows.
                purchaseItems.Add(item.ID, PurchaseToDict(item));
            }

            //Populate root
            root.Add("purchasableItems", purchaseItems);
            root.Add("currencies", currencies);

            //Generate JSON
            string json = global::Unibill.Impl.MiniJSON.jsonEncode(root);
            // WriteAllBytes replaces any existing file, so the inventory is rebuilt from the
            // current components on every start.
            File.WriteAllBytes(Application.persistentDataPath + "/unibillInventory.json.txt", Encoding.UTF8.GetBytes(json));
        }

        /// <summary>
        /// Every item gets an entry for each of the eight platform keys, left empty when that store
        /// has no override, so each item has the same set of keys. Name and description both take
        /// the GameObject's name.
        /// </summary>
        private Dictionary<string, object> PurchaseToDict(Purchase item)
        {
            Dictionary<string, object> itemDict = new Dictionary<string, object>();
            Dictionary<string, object> platforms = new Dictionary<string, object>();

            itemDict.Add("@id", item.ID);
            itemDict.Add("@purchaseType", item.IsConsumable ? "Consumable" : "NonConsumable");
            itemDict.Add("name", item.name);
            itemDict.Add("description", item.name);

            //Google play specific
            Dictionary<string, object> google = new Dictionary<string, object>();
            // Besides the store ID, the Google and Apple entries get a fixed price field of "1"
            // plus a locale or screenshot field.
            if (item.GooglePlay.Override)
            {
                google.Add("GooglePlay.Id", item.GooglePlay.ID);
                google.Add("priceInLocalCurrency", "1");
                google.Add("defaultLocale", "en_US");
            }
            platforms.Add("GooglePlay", google);

            //Amazon app store specific
            Dictionary<string, object> amazon = new Dictionary<string, object>();
            if (item.AmazonAppStore.Override)
                amazon.Add("AmazonAppstore.Id", item.AmazonAppStore.ID);
            platforms.Add("AmazonAppstore", amazon);

            //Samsung apps specific
            Dictionary<string, object> samsung = new Dictionary<string, object>();
            platforms.Add("SamsungApps", samsung);

            //Apple app store specific
            Dictionary<string, object> apple = new Dictionary<string, object>();
            if (item.AppleAppStore.Override)
            {
                apple.Add("AppleAppStore.Id", item.AppleAppStore.ID);
                apple.Add("appleAppStorePriceTier", "1");
                apple.Add("screenshotPath", string.Empty);
            }
            platforms.Add("AppleAppStore", apple);

            //Mac app store specific
            Dictionary<string, object> mac = new Dictionary<string, object>();
            if (item.MacAppStore.Override)
                mac.Add("MacAppStore.Id", item.MacAppStore.ID);
            platforms.Add("MacAppStore", mac);

            //Windows phone 7 & 8 app store specific
            Dictionary<string, object> wp8 = new Dictionary<string, object>();
            if (item.WindowsPhone8AppStore.Override)
                wp8.Add("WindowPhone8.Id", item.WindowsPhone8AppStore.ID);
            platforms.Add("WindowsPhone8", wp8);

            Dictionary<string, object> win8 = new Dictionary<string, object>();
            if (item.WindowsAppStore.Override)
                win8.Add("Windows8_1", item.WindowsAppStore.ID);
            platforms.Add("Windows8_1", win8);

            Dictionary<string, object> unity = new Dictionary<string, object>();
            platforms.Add("UnityEditor", unity);

            itemDict.Add("platforms", platforms);
            return itemDict;
        }

        /// <summary>
        /// The result arrives later through the purchase handlers below, not as a return value.
        /// </summary>
        public override void InitiatePurchase(string purchasableId)
        {
            Unibiller.initiatePurchase(purchasableId, string.Empty);
        }

        public override string GetPurchasePrice(string purchaseId)
        {
            PurchasableItem p = Unibiller.GetPurchasableItemById(purchaseId);
            return p.localizedPriceString;
        }

        public override string GetPurchaseTitle(string purchaseId)
        {
            PurchasableItem p = Unibiller.GetPurchasableItemById(purchaseId);
            return p.localizedTitle;
        }

        public override int GetPurchaseCount(string purchaseID)
        {
            return Unibiller.GetPurchaseCount(purchaseID);
        }

        public override void RestoreTransactions()
        {
            Unibiller.restoreTransactions();
        }

        /// <summary>
        /// Moves Unibill's helper object under this one when it is found, then maps the three
        /// Unibill states one-to-one onto BillerInitializationResult. A state outside these three
        /// fires no initialized event, so PhoenixCore keeps waiting until its timeout.
        /// </summary>
        public void UnibillOnBillerReady(UnibillState state)
        {
            /*
             * Unibill creates a game object at start to bootstrap its operations. This object is called "UnibillUnityUtil" and will show up in the hierarchy on game start.
             * This object can be moved to a manager object or hidden from the hierarchy.
             */
            var unibillUnityUtil = GameObject.FindObjectOfType<UnibillUnityUtil>();
            if(unibillUnityUtil != null)
                unibillUnityUtil.transform.parent = transform;
            switch (state)
            {
                case UnibillState.CRITICAL_ERROR:
                    FireInitializedEvent(BillerInitializationResult.CriticalError);
                    break;
                case UnibillState.SUCCESS:
                    FireInitializedEvent(BillerInitializationResult.Success);
                    break;
                case UnibillState.SUCCESS_WITH_ERRORS:
                    FireInitializedEvent(BillerInitializationResult.SuccessWithErrors);
                    break;
            }
        }

        public void UnibillOnPurchaseCancelled(PurchasableItem item)
        {
            FirePurchaseCancelledEvent(item.Id);
        }

        public void UnibillOnPurchaseComplete(PurchasableItem item)
        {
            Debug.Log("Unibill purchase completed.");
            // The store receipt is sent with the completion event along with the item ID.
            FirePurchaseCompleteEvent(item.Id, item.receipt);      
        }
        
        /// <summary>
        /// UserCancelled goes to the cancelled event, so a user backing out is reported as a
        /// cancel; every other reason is reported as a failure.
        /// </summary>
        public void UnibillOnPurchaseFailed(global::Unibill.PurchaseFailedEvent failedEvent)
        {
            if (failedEvent.Reason == global::Unibill.PurchaseFailureReason.UserCancelled)
                FirePurchaseCancelledEvent(failedEvent.PurchasedItem.Id);
            else
                FirePurchaseFailedEvent(failedEvent.PurchasedItem.Id);
        }

        public void UnibillOnPurchaseRefunded(PurchasableItem item)
        {
            FirePurchaseRefundedEvent(item.Id);
        }

        public void UnibillOnTransactionsRestored(bool success)
        {
            FireTransactionsRestoredEvent(success);
        }
    }
}
