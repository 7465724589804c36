using UnityEngine;
using OnePF;


// Copy this file into root "Assets" folder

// This config describes all In-App and Subscription items we are going to query from Billing service.
// All item names must be the same both in Google Play console and in iTunesConnect
// We are not editing this file in runtime.

public static class OpenIAB_Config
{
    
    public const string SKU_REMOVE_ADS = "remove_ads";
    public const string SKU_DOUBLE_CASH = "double_cash";
    public const string SKU_DOUBLE_WALLET = "double_wallet";
    public const string SKU_CASH_1000 = "cash_1000";
    public const string SKU_CASH_2000 = "cash_2000";
    public const string SKU_CASH_5000 = "cash_5000";
    public const string SKU_CASH_10000 = "cash_10000";
    public const string SKU_CASH_20000 = "cash_20000";
    public const string SKU_CASH_50000 = "cash_50000";
    public const string SKU_CASH_100000 = "cash_100000";
    public const string SKU_CASH_200000 = "cash_200000";

    private const string STORE_GOOGLE_PUBLIC_KEY =  "YOUR_GOOGLE_PLAY_PUBLIC_KEY"; 


    private const string STORE_YANDEX_PUBLIC_KEY = "YOUR_YANDEX_STORE_PUBLIC_KEY";

    public static string[] queriedInventory = new string[] {
        SKU_REMOVE_ADS, 
        SKU_DOUBLE_CASH,
        SKU_DOUBLE_WALLET,
        SKU_CASH_1000,
        SKU_CASH_2000,
        SKU_CASH_5000,
        SKU_CASH_10000,
        SKU_CASH_20000,
        SKU_CASH_50000,
        SKU_CASH_100000,
        SKU_CASH_200000 
    };



    
    // This function maps generic names (e.g. SAMPLE_SUBSCRIPTION) into
    // store specific names (e.g. "subscription1" for OpenIAB_Android.STORE_GOOGLE).
    // Unless the names match on all platforms, this step is required to normalize the names.
    // Call this function before using any inventory and billing functions.
    public static void MapSKUs()
    {
        // Map for Google Play (Android) store:
        OpenIAB.mapSku(SKU_REMOVE_ADS, OpenIAB_Android.STORE_GOOGLE, SKU_REMOVE_ADS);
        OpenIAB.mapSku(SKU_DOUBLE_CASH, OpenIAB_Android.STORE_GOOGLE, SKU_DOUBLE_CASH);
        OpenIAB.mapSku(SKU_DOUBLE_WALLET, OpenIAB_Android.STORE_GOOGLE, SKU_DOUBLE_WALLET);
        OpenIAB.mapSku(SKU_CASH_1000, OpenIAB_Android.STORE_GOOGLE, SKU_CASH_1000);
        OpenIAB.mapSku(SKU_CASH_2000, OpenIAB_Android.STORE_GOOGLE, SKU_CASH_2000);
        OpenIAB.mapSku(SKU_CASH_5000, OpenIAB_Android.STORE_GOOGLE, SKU_CASH_5000);
        OpenIAB.mapSku(SKU_CASH_10000, OpenIAB_Android.STORE_GOOGLE, SKU_CASH_10000);
        OpenIAB.mapSku(SKU_CASH_20000, OpenIAB_Android.STORE_GOOGLE, SKU_CASH_20000);
        OpenIAB.mapSku(SKU_CASH_50000, OpenIAB_Android.STORE_GOOGLE, SKU_CASH_50000);
        OpenIAB.mapSku(SKU_CASH_100000, OpenIAB_Android.STORE_GOOGLE, SKU_CASH_100000);
        OpenIAB.mapSku(SKU_CASH_200000, OpenIAB_Android.STORE_GOOGLE, SKU_CASH_200000);

        // Map for Yandex.Store:
        OpenIAB.mapSku(SKU_REMOVE_ADS, OpenIAB_Android.STORE_YANDEX, SKU_REMOVE_ADS);
        OpenIAB.mapSku(SKU_DOUBLE_CASH, OpenIAB_Android.STORE_YANDEX, SKU_DOUBLE_CASH);
        OpenIAB.mapSku(SKU_DOUBLE_WALLET, OpenIAB_Android.STORE_YANDEX, SKU_DOUBLE_WALLET);
        OpenIAB.mapSku(SKU_CASH_1000, OpenIAB_Android.STORE_YANDEX, SKU_CASH_1000);
        OpenIAB.mapSku(SKU_CASH_2000, OpenIAB_Android.STORE_YANDEX, SKU_CASH_2000);
        OpenIAB.mapSku(SKU_CASH_5000, OpenIAB_Android.STORE_YANDEX, SKU_CASH_5000);
        OpenIAB.mapSku(SKU_CASH_10000, OpenIAB_Android.STORE_YANDEX, SKU_CASH_10000);
        OpenIAB.mapSku(SKU_CASH_20000, OpenIAB_Android.STORE_YANDEX, SKU_CASH_20000);
        OpenIAB.mapSku(SKU_CASH_50000, OpenIAB_Android.STORE_YANDEX, SKU_CASH_50000);
        OpenIAB.mapSku(SKU_CASH_100000, OpenIAB_Android.STORE_YANDEX, SKU_CASH_100000);
        OpenIAB.mapSku(SKU_CASH_200000, OpenIAB_Android.STORE_YANDEX, SKU_CASH_200000);
    }

    
    // This is just helper function to reference Android options.
    private static Options options;

    public static Options GetOptions()
    {
        if (options == null)
        {
            // Create and initialize billing module
            options = new Options();
            options.checkInventoryTimeoutMs = 20000;
            options.discoveryTimeoutMs = 10000;
            options.checkInventory = false;

            options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;

            options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
            // Put preferred store names here, they will be used in the order you define.
            options.prefferedStoreNames = new string[] {OpenIAB_Android.STORE_GOOGLE, OpenIAB_Android.STORE_YANDEX};
            // You can specify available store names if store is installed, but undesirable.
            options.availableStoreNames = new string[] { OpenIAB_Android.STORE_GOOGLE, OpenIAB_Android.STORE_YANDEX };

            options.storeKeys = new System.Collections.Generic.Dictionary<string, string>
            { 
                { OpenIAB_Android.STORE_GOOGLE, STORE_GOOGLE_PUBLIC_KEY },
                { OpenIAB_Android.STORE_YANDEX, STORE_YANDEX_PUBLIC_KEY }
            };
        }

        return options;
    }
}
