/*
 * Describes one purchasable product as a component: its ID, quantity, currency and consumable
 * flags, and per-store ID overrides. Each PurchaseOverride pairs a flag with a store-specific ID,
 * and the Unibill integration writes a store's ID only when that store's flag is set.
 */
using System;
using UnityEngine;

namespace Phoenix.Billing
{
    public class Purchase : MonoBehaviour
    {
        [Serializable]
        public class PurchaseOverride
        {
            public bool Override;
            public string ID;
        }

        public string ID;

        public int Amount = 1;

        public bool IsCurrency = true;

        public bool IsConsumable = true;

        public PurchaseOverride GooglePlay = new PurchaseOverride();
        public PurchaseOverride AmazonAppStore = new PurchaseOverride();
        public PurchaseOverride AppleAppStore = new PurchaseOverride();
        public PurchaseOverride MacAppStore = new PurchaseOverride();
        public PurchaseOverride WindowsPhone8AppStore = new PurchaseOverride();
        public PurchaseOverride WindowsAppStore = new PurchaseOverride();
        public PurchaseOverride NokiaAppStore = new PurchaseOverride();
    }
}
