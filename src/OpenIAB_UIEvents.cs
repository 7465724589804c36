/*
 * Keeps the shop's buttons and price labels in step with the store and applies the effect of each
 * successful purchase. While enabled it listens to OpenIABEventManager's static events. An
 * inventory result fills price labels and sets button states, and copies store-reported ownership
 * of remove_ads and double_cash into PlayerPrefsEncypted. A successful purchase sets a saved flag,
 * doubles the wallet, or consumes and credits a cash pack, then shows a localized message panel
 * pushed onto BackStack. Failures either disable every button or show an error message.
 */
using UnityEngine;
using UnityEngine.UI;
using OnePF;
using System.Collections.Generic;
using UnityEngine.Events;

public class OpenIAB_UIEvents : MonoBehaviour {
    /// <summary>
    /// Buttons and their price labels are paired by product. All of them must be assigned in the
    /// scene, because the handlers use them without null checks.
    /// </summary>
    public Button buttonRemoveAds;
    public Button buttonDoubleCash;
    public Button buttonDoubleWallet;
    public Button buttonCash1000;
    public Button buttonCash2000;
    public Button buttonCash5000;
    public Button buttonCash10000;
    public Button buttonCash20000;
    public Button buttonCash50000;
    public Button buttonCash100000;
    public Button buttonCash200000;

    public Text textRemoveAds;
    public Text textDoubleCash;
    public Text textDoubleWallet;
    public Text textCash1000;
    public Text textCash2000;
    public Text textCash5000;
    public Text textCash10000;
    public Text textCash20000;
    public Text textCash50000;
    public Text textCash100000;
    public Text textCash200000;

    /// <summary>
    /// A single panel is reused for every purchase message; showMessagePanel wires it up each time.
    /// </summary>
    public MessagePanel messagePanel;
    /// <summary>
    /// Receives the credited cash. AddWallet saves the new balance and updates the on-screen
    /// amount.
    /// </summary>
    public PlayerGoods wallet;
    /// <summary>
    /// This is the only reference the handlers check for null; it is told when double cash is
    /// bought.
    /// </summary>
    public GameUIEvents gameUiEvents;
    /// <summary>
    /// Set in Start, and used by every handler that builds text.
    /// </summary>
    private Localization loc;
    
	// Use this for initialization
	void Start () {
        loc = Localization.getInstance();
        // Buttons for one-time products that are already recorded as owned start out disabled.
        if (PlayerPrefsEncypted.getInstance().removeAds) {
            buttonRemoveAds.interactable = false;
        }
        if (PlayerPrefsEncypted.getInstance().doubleCash) {
            buttonDoubleCash.interactable = false;
        }
	}

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps the static events from calling
    /// handlers on an inactive object.
    /// </summary>
    private void OnEnable() {
        OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
    }

    private void OnDisable() {
        OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
    }

    private void queryInventorySucceededEvent(Inventory inventory) {
        if (inventory != null) {
            // Every price label is built as the localized buy text, a space, and then the store's
            // own price string.
            string textBuy = loc.Strings["ButtonBuyText"] + " ";
            List<SkuDetails> availableSkus = inventory.GetAllAvailableSkus();
            // When the store lists no products, labels and buttons keep their current state and
            // nothing is saved.
            if (availableSkus.Count == 0) {
                return;
            }
            SkuDetails details;
            // Collects whether any ownership flag changed, so Save runs at most once for the whole
            // result.
            bool savePrefs = false;

            // For the two one-time products, the button is left untouched when the store returns
            // no details.
            if ((details = inventory.GetSkuDetails("remove_ads")) != null) {
                textRemoveAds.text = textBuy + details.Price;
                // If the store reports a purchase that the local flag lacks, the flag is set,
                // banners are hidden and dropped, and the button is disabled.
                if (inventory.HasPurchase("remove_ads") && !PlayerPrefsEncypted.getInstance().removeAds) {
                    PlayerPrefsEncypted.getInstance().removeAds = true;
                    savePrefs = true;
                    AdMob.HideAllBanners();
                    AdMob.DropBanners();
                    buttonRemoveAds.interactable = false;
                } else {
                    buttonRemoveAds.interactable = true;
                }
            }

            if ((details = inventory.GetSkuDetails("double_cash")) != null) {
                textDoubleCash.text = textBuy + details.Price;
                if (inventory.HasPurchase("double_cash") && !PlayerPrefsEncypted.getInstance().doubleCash) {
                    PlayerPrefsEncypted.getInstance().doubleCash = true;
                    savePrefs = true;
                    buttonDoubleCash.interactable = false;
                } else {
                    buttonDoubleCash.interactable = true;
                }
            }

            // For repeatable products, a button is enabled exactly when the store returned details
            // for it.
            if ((details = inventory.GetSkuDetails("double_wallet")) != null) {
                textDoubleWallet.text = textBuy + details.Price;
                buttonDoubleWallet.interactable = true;
            } else {
                buttonDoubleWallet.interactable = false;
            }

            if ((details = inventory.GetSkuDetails("cash_1000")) != null) {
                textCash1000.text = textBuy + details.Price;
                buttonCash1000.interactable = true;
            } else {
                buttonCash1000.interactable = false;
            }

            if ((details = inventory.GetSkuDetails("cash_2000")) != null) {
                textCash2000.text = textBuy + details.Price;
                buttonCash2000.interactable = true;
            } else {
                buttonCash2000.interactable = false;
            }

            if ((details = inventory.GetSkuDetails("cash_5000")) != null) {
                textCash5000.text = textBuy + details.Price;
                buttonCash5000.interactable = true;
            } else {
                buttonCash5000.interactable = false;
            }

            if ((details = inventory.GetSkuDetails("cash_10000")) != null) {
                textCash10000.text = textBuy + details.Price;
                buttonCash10000.interactable = true;
            } else {
                buttonCash10000.interactable = false;
            }

            if ((details = inventory.GetSkuDetails("cash_20000")) != null) {
                textCash20000.text = textBuy + details.Price;
                buttonCash20000.interactable = true;
            } else {
                buttonCash20000.interactable = false;
            }

            if ((details = inventory.GetSkuDetails("cash_50000")) != null) {
                textCash50000.text = textBuy + details.Price;
                buttonCash50000.interactable = true;
            } else {
                buttonCash50000.interactable = false;
            }

            if ((details = inventory.GetSkuDetails("cash_100000")) != null) {
                textCash100000.text = textBuy + details.Price;
                buttonCash100000.interactable = true;
            } else {
                buttonCash100000.interactable = false;
            }

            if ((details = inventory.GetSkuDetails("cash_200000")) != null) {
                textCash200000.text = textBuy + details.Price;
                buttonCash200000.interactable = true;
            } else {
                buttonCash200000.interactable = false;
            }

            // Writes the flags set above in one save.
            if (savePrefs) {
                PlayerPrefsEncypted.getInstance().Save();
            }
        }
    }

    /// <summary>
    /// The error text is ignored. All eleven labels show N/A and all eleven buttons are disabled
    /// until a later query succeeds.
    /// </summary>
    private void queryInventoryFailedEvent(string error) {
        textRemoveAds.text = "N/A";
        textCash200000.text = "N/A";
        textCash100000.text = "N/A";
        textCash50000.text = "N/A";
        textCash20000.text = "N/A";
        textCash10000.text = "N/A";
        textCash5000.text = "N/A";
        textCash2000.text = "N/A";
        textCash1000.text = "N/A";
        textDoubleWallet.text = "N/A";
        textDoubleCash.text = "N/A";

        buttonRemoveAds.interactable = false;
        buttonCash200000.interactable = false;
        buttonCash100000.interactable = false;
        buttonCash50000.interactable = false;
        buttonCash20000.interactable = false;
        buttonCash10000.interactable = false;
        buttonCash5000.interactable = false;
        buttonCash2000.interactable = false;
        buttonCash1000.interactable = false;
        buttonDoubleWallet.interactable = false;
        buttonDoubleCash.interactable = false;
    }
    
    private void purchaseSucceededEvent(Purchase purchase) {
        // SKUs not listed here are ignored, because the switch has no default case.
        switch (purchase.Sku) {
            case "remove_ads":
                // The flag is saved before any UI work, so ownership persists even if a later step
                // fails.
                PlayerPrefsEncypted.getInstance().removeAds = true;
                PlayerPrefsEncypted.getInstance().Save();
                showMessagePanel(loc.Strings["ADSRemovedText"], loc.Strings["CongratulationsText"] + " " +
                    loc.Strings["ADSRemovedMessageText"]);
                AdMob.HideAllBanners();
                AdMob.DropBanners();
                buttonRemoveAds.interactable = false;
                break;
            case "double_cash":
                PlayerPrefsEncypted.getInstance().doubleCash = true;
                PlayerPrefsEncypted.getInstance().Save();
                showMessagePanel(loc.Strings["DoubleCashText"], loc.Strings["CongratulationsText"] + " " +
                    loc.Strings["DoubleCashAppliedMessageText"]);
                if (gameUiEvents != null) {
                    gameUiEvents.SetDoubleCash();
                }
                buttonDoubleCash.interactable = false;
                break;
            case "double_wallet":
                // Adds the current balance to itself, so 1500 becomes 3000. Unlike the cash packs,
                // no consume call is made here.
                wallet.AddWallet(PlayerPrefsEncypted.getInstance().wallet);
                showMessagePanel(loc.Strings["DoubleCashText"], loc.Strings["CongratulationsText"] + " " +
                    loc.Strings["CashHasBeenDoubledMessageText"]);
                break;
            case "cash_1000":
                // The consume request is sent, but the cash is credited at once rather than
                // waiting for its result.
                OpenIAB.consumeProduct(purchase);
                wallet.AddWallet(1000);
                // The amount is written with a space as the thousands separator, between the
                // congratulations text and the localized suffix.
                showMessagePanel(loc.Strings["ButtonBuyCashText"], loc.Strings["CongratulationsText"] + " 1 000 " +
                    loc.Strings["CashHasBeenAddedMessageText"]);
                break;
            case "cash_2000":
                OpenIAB.consumeProduct(purchase);
                wallet.AddWallet(2000);
                showMessagePanel(loc.Strings["ButtonBuyCashText"], loc.Strings["CongratulationsText"] + " 2 000 " +
                    loc.Strings["CashHasBeenAddedMessageText"]);
                break;
            case "cash_5000":
                OpenIAB.consumeProduct(purchase);
                wallet.AddWallet(5000);
                showMessagePanel(loc.Strings["ButtonBuyCashText"], loc.Strings["CongratulationsText"] + " 5 000 " +
                    loc.Strings["CashHasBeenAddedMessageText"]);
                break;
            case "cash_10000":
                OpenIAB.consumeProduct(purchase);
                wallet.AddWallet(10000);
                showMessagePanel(loc.Strings["ButtonBuyCashText"], loc.Strings["CongratulationsText"] + " 10 000 " +
                    loc.Strings["CashHasBeenAddedMessageText"]);
                break;
            case "cash_20000":
                OpenIAB.consumeProduct(purchase);
                wallet.AddWallet(20000);
                showMessagePanel(loc.Strings["ButtonBuyCashText"], loc.Strings["CongratulationsText"] + " 20 000 " +
                    loc.Strings["CashHasBeenAddedMessageText"]);
                break;
            case "cash_50000":
                OpenIAB.consumeProduct(purchase);
                wallet.AddWallet(50000);
                showMessagePanel(loc.Strings["ButtonBuyCashText"], loc.Strings["CongratulationsText"] + " 50 000 " +
                    loc.Strings["CashHasBeenAddedMessageText"]);
                break;
            case "cash_100000":
                OpenIAB.consumeProduct(purchase);
                wallet.AddWallet(100000);
                showMessagePanel(loc.Strings["ButtonBuyCashText"], loc.Strings["CongratulationsText"] + " 100 000 " +
                    loc.Strings["CashHasBeenAddedMessageText"]);
                break;
            case "cash_200000":
                OpenIAB.consumeProduct(purchase);
                wallet.AddWallet(200000);
                showMessagePanel(loc.Strings["ButtonBuyCashText"], loc.Strings["CongratulationsText"] + " 200 000 " +
                    loc.Strings["CashHasBeenAddedMessageText"]);
                break;
        }
    }

    private void purchaseFailedEvent(int errorCode, string errorMessage) {
        // Code -1005 shows no panel. Any other code shows the localized failure text followed by
        // the store's error message.
        if (errorCode != -1005) {
            showMessagePanel(loc.Strings["PurchaseFailedText"],
                loc.Strings["PurchaseFailedMessageText"] + " " + errorMessage);
        }
    }

    /// <summary>
    /// Each call adds the OK handler again. The delegate passed to BackStack.Push is what removes
    /// that subscription.
    /// </summary>
    private void showMessagePanel(string header, string message) {
        messagePanel.Show(header, message);

        messagePanel.OnMessagePanelOk += onMessagePanelOk;
        BackStack.Push(messagePanel.gameObject, false, delegate {
            messagePanel.OnMessagePanelOk -= onMessagePanelOk;
        });
    }

    private void onMessagePanelOk(object sender, System.EventArgs e) {
        // Pops the top BackStack entry, which is the panel pushed in showMessagePanel.
        BackStack.Pop();
    }

    /// <summary>
    /// Consume results are received but not acted on, since the cash was already credited when the
    /// purchase succeeded.
    /// </summary>
    private void consumePurchaseSucceededEvent(Purchase purchase) {
    }

    private void consumePurchaseFailedEvent(string error) {
    }
}
