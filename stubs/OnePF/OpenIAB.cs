/*
 * Stand-in for the in-app billing service. It answers on a later frame, never inside the call, as
 * the store does: init reports billing supported; queryInventory reports the details of each
 * queried SKU that mapSku mapped, with a price from a small table, and no purchases. It takes no
 * payment: every purchase fails with a store error, and consuming fails too.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
    public enum OptionsVerifyMode { VERIFY_EVERYTHING, VERIFY_SKIP, VERIFY_ONLY_KNOWN }

    public enum SearchStrategy { INSTALLER, BEST_FIT, INSTALLER_THEN_BEST_FIT }

    public class Options
    {
        public int checkInventoryTimeoutMs;
        public int discoveryTimeoutMs;
        public bool checkInventory;
        public OptionsVerifyMode verifyMode;
        public SearchStrategy storeSearchStrategy;
        public string[] prefferedStoreNames;
        public string[] availableStoreNames;
        public Dictionary<string, string> storeKeys;
    }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
        public const string STORE_YANDEX = "com.yandex.store";
    }

    public class SkuDetails
    {
        public string Sku { get; internal set; }
        public string Price { get; internal set; }
    }

    public class Purchase
    {
        public Purchase(string sku) { Sku = sku; }

        public string Sku { get; private set; }
    }

    public class Inventory
    {
        internal readonly Dictionary<string, SkuDetails> details = new Dictionary<string, SkuDetails>();

        public List<SkuDetails> GetAllAvailableSkus() { return new List<SkuDetails>(details.Values); }

        public SkuDetails GetSkuDetails(string sku)
        {
            SkuDetails d;
            return details.TryGetValue(sku, out d) ? d : null;
        }

        /// <summary>The stand-in's store never holds a purchase.</summary>
        public bool HasPurchase(string sku) { return false; }
    }

    public static class OpenIABEventManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<Inventory> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;
        public static event Action<Purchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
        internal static void InventorySucceeded(Inventory inventory) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(inventory); }
        internal static void InventoryFailed(string error) { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(error); }
        internal static void PurchaseFailed(int code, string message) { if (purchaseFailedEvent != null) purchaseFailedEvent(code, message); }
        internal static void ConsumeFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }

        /// <summary>Drops every listener, as a new process has none.</summary>
        internal static void Reset()
        {
            foreach (var f in typeof(OpenIABEventManager).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic))
                f.SetValue(null, null);
        }
    }

    public static class OpenIAB
    {
        /// <summary>The store's "billing unavailable" answer; -1005 would be the player's cancel.</summary>
        public const int BILLING_UNAVAILABLE = 3;

        static readonly HashSet<string> mapped = new HashSet<string>();
        static readonly Dictionary<string, string> prices = new Dictionary<string, string>
        {
            { "remove_ads", "$1.99" }, { "double_cash", "$2.99" }, { "double_wallet", "$4.99" },
            { "cash_1000", "$0.99" }, { "cash_2000", "$1.49" }, { "cash_5000", "$2.99" },
            { "cash_10000", "$4.99" }, { "cash_20000", "$8.99" }, { "cash_50000", "$19.99" },
            { "cash_100000", "$34.99" }, { "cash_200000", "$59.99" },
        };
        static bool initialized;

        /// <summary>A new process: the service starts uninitialized, with nothing mapped and no listeners.</summary>
        internal static void Reset()
        {
            initialized = false;
            mapped.Clear();
            OpenIABEventManager.Reset();
        }

        public static void mapSku(string sku, string storeName, string storeSku)
        {
            mapped.Add(sku);
        }

        public static void init(Options options)
        {
            Engine.Later(() =>
            {
                initialized = true;
                OpenIABEventManager.BillingSupported();
            });
        }

        public static void queryInventory(string[] skus)
        {
            Engine.Later(() =>
            {
                if (!initialized)
                {
                    OpenIABEventManager.InventoryFailed("Billing is not initialized");
                    return;
                }
                var inventory = new Inventory();
                foreach (var sku in skus)
                    if (mapped.Contains(sku))
                        inventory.details[sku] = new SkuDetails { Sku = sku, Price = prices.ContainsKey(sku) ? prices[sku] : "$0.99" };
                OpenIABEventManager.InventorySucceeded(inventory);
            });
        }

        public static void purchaseProduct(string sku)
        {
            Engine.Later(() => OpenIABEventManager.PurchaseFailed(BILLING_UNAVAILABLE, "Billing unavailable: this store takes no payment"));
        }

        public static void consumeProduct(Purchase purchase)
        {
            Engine.Later(() => OpenIABEventManager.ConsumeFailed("Item not owned"));
        }
    }
}
