/*
 * Starts store purchases for a fixed set of product ids, typically wired to UI buttons. Each Buy
 * method first checks that OpenIAB_Manager reports initialization and a non-null inventory, and
 * otherwise does nothing. The purchase result arrives later through OpenIABEventManager events,
 * which OpenIAB_UIEvents handles to apply the product's effect.
 */
using UnityEngine;
using OnePF;

public class OpenIAB_Shop : MonoBehaviour {
    
	// Use this for initialization
	void Start () {
		
	}

    public void BuyRemoveAds() {
        if (OpenIAB_Manager.IsInitialized && OpenIAB_Manager.Inventory != null) {
            // One-time products are skipped once the stored flag says they are owned, so no second
            // purchase request is sent.
            if (!PlayerPrefsEncypted.getInstance().removeAds) {
                OpenIAB.purchaseProduct("remove_ads");    
            }
        }
    }

    public void BuyDoubleCash() {
        if (OpenIAB_Manager.IsInitialized && OpenIAB_Manager.Inventory != null) {
            if (!PlayerPrefsEncypted.getInstance().doubleCash) {
                OpenIAB.purchaseProduct("double_cash");
            }
        }
    }

    /// <summary>
    /// No stored flag gates this product or the cash packs, so they can be requested any number of
    /// times.
    /// </summary>
    public void BuyDoubleWallet() {
        if (OpenIAB_Manager.IsInitialized && OpenIAB_Manager.Inventory != null) {
            OpenIAB.purchaseProduct("double_wallet");
        }
    }

    /// <summary>
    /// Cash packs are consumed in OpenIAB_UIEvents.purchaseSucceededEvent before the cash is
    /// credited, which frees them to be bought again.
    /// </summary>
    public void BuyCash1000() {
        if (OpenIAB_Manager.IsInitialized && OpenIAB_Manager.Inventory != null) {
            OpenIAB.purchaseProduct("cash_1000");
        }
    }

    public void BuyCash2000() {
        if (OpenIAB_Manager.IsInitialized && OpenIAB_Manager.Inventory != null) {
            OpenIAB.purchaseProduct("cash_2000");
        }
    }

    public void BuyCash5000() {
        if (OpenIAB_Manager.IsInitialized && OpenIAB_Manager.Inventory != null) {
            OpenIAB.purchaseProduct("cash_5000");
        }
    }

    public void BuyCash10000() {
        if (OpenIAB_Manager.IsInitialized && OpenIAB_Manager.Inventory != null) {
            OpenIAB.purchaseProduct("cash_10000");
        }
    }

    public void BuyCash20000() {
        if (OpenIAB_Manager.IsInitialized && OpenIAB_Manager.Inventory != null) {
            OpenIAB.purchaseProduct("cash_20000");
        }
    }

    public void BuyCash50000() {
        if (OpenIAB_Manager.IsInitialized && OpenIAB_Manager.Inventory != null) {
            OpenIAB.purchaseProduct("cash_50000");
        }
    }

    public void BuyCash100000() {
        if (OpenIAB_Manager.IsInitialized && OpenIAB_Manager.Inventory != null) {
            OpenIAB.purchaseProduct("cash_100000");
        }       
    }

    public void BuyCash200000() {
        if (OpenIAB_Manager.IsInitialized && OpenIAB_Manager.Inventory != null) {
            OpenIAB.purchaseProduct("cash_200000");
        }
    }

}
