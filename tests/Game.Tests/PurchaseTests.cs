using System.Collections.Generic;
using System.Reflection;
using OnePF;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

// Job 14: in-app purchases.
public class PurchaseTests
{
    [Fact]
    public void BillingShowsPricesAndAnUnpaidPurchaseShowsTheFailure()
    {
        Host.Fresh();
        Host.Load("MainMenu", Build);
        foreach (var n in names)
            Btn(n).interactable = false;
        Host.Run(0.03f);

        Assert.True(OpenIAB_Manager.IsInitialized && OpenIAB_Manager.Inventory != null);
        Assert.Equal("Buy $1.99", Text("RemoveAdsText"));
        Assert.All(names, n => Assert.True(Btn(n).interactable));

        Program.Click(o["RemoveAds"]);
        Player.Frame();
        Assert.Equal("Purchase failed", Text("HeaderText"));
        Assert.EndsWith("this store takes no payment", Text("MessageText"));
        Program.Click(o["OK"]);

        Assert.False(o["MessagePanel"].activeSelf);
        Assert.False(PlayerPrefsEncypted.getInstance().removeAds);
    }

    [Fact]
    public void FailedQueryShowsNotAvailable()
    {
        Host.Fresh();
        Host.Load("MainMenu", () =>
        {
            Build();
            OpenIAB.queryInventory(OpenIAB_Config.queriedInventory);
        });

        Assert.All(names, n => Assert.True(Text(n + "Text") == "N/A" && !Btn(n).interactable));
    }

    [Fact]
    public void ResumeQueriesTheInventoryAgain()
    {
        Host.Fresh();
        Host.Load("MainMenu", Build);
        Host.Run(0.03f);
        o["RemoveAdsText"].GetComponent<Text>().text = "";

        Player.Pause(true);
        Player.Pause(false);
        Player.Frame();

        Assert.Equal("Buy $1.99", Text("RemoveAdsText"));
    }

    [Theory]
    [InlineData("RemoveAds", false, false)]
    [InlineData("RemoveAds", true, true)]
    [InlineData("DoubleCash", true, true)]
    public void ShopBuysOnlyWithBillingUpAndItemNotOwned(string item, bool billingUp, bool owned)
    {
        Host.Fresh();
        PlayerPrefsEncypted.getInstance().removeAds = owned;
        PlayerPrefsEncypted.getInstance().doubleCash = owned;
        Host.Load("MainMenu", Build);
        Host.Run(billingUp ? 0.03f : 0);
        Assert.Equal(billingUp, OpenIAB_Manager.Inventory != null);

        typeof(OpenIAB_Shop).GetMethod("Buy" + item).Invoke(o["Billing"].GetComponent<OpenIAB_Shop>(), null);
        Host.Run(0.04f);

        Assert.False(o["MessagePanel"].activeSelf);
    }

    [Fact]
    public void CancelledPurchaseShowsNoMessage()
    {
        Host.Fresh();
        Host.Load("MainMenu", Build);

        Raise("purchaseFailedEvent", -1005, "cancelled");

        Assert.False(o["MessagePanel"].activeSelf);
    }

    [Theory]
    [InlineData("remove_ads", "Ads removed", 100, true, false)]
    [InlineData("double_cash", "Double cash", 100, false, true)]
    [InlineData("double_wallet", "Double cash", 200, false, false)]
    [InlineData("cash_5000", "Buy cash", 5100, false, false)]
    public void PaidPurchaseGivesItsReward(string sku, string header, int wallet, bool removeAds, bool doubleCash)
    {
        Host.Fresh();
        Host.Load("MainMenu", Build);
        Host.Run(0.03f);

        Raise("purchaseSucceededEvent", new Purchase(sku));
        Player.Frame();

        Assert.Equal(header, Text("HeaderText"));
        Assert.StartsWith("Congratulations!", Text("MessageText"));
        Assert.Equal(wallet.ToString(), Text("WalletText"));
        Assert.Equal(removeAds, AdMob.bottomBannerView.IsDestroyed);
        Assert.Equal(new[] { !removeAds, !doubleCash }, new[] { Btn("RemoveAds").interactable, Btn("DoubleCash").interactable });
        Host.Restart();
        var p = PlayerPrefsEncypted.getInstance();
        Assert.Equal(new object[] { wallet, removeAds, doubleCash }, new object[] { p.wallet, p.removeAds, p.doubleCash });
    }

    static Dictionary<string, GameObject> o;
    static readonly string[] names = { "RemoveAds", "DoubleCash", "DoubleWallet", "Cash1000", "Cash2000", "Cash5000", "Cash10000", "Cash20000", "Cash50000", "Cash100000", "Cash200000" };

    static string Text(string name) { return o[name].GetComponent<Text>().text; }

    static Button Btn(string name) { return o[name].GetComponent<Button>(); }

    static void Raise(string name, params object[] args)
    {
        var f = typeof(OpenIABEventManager).GetField(name, BindingFlags.Static | BindingFlags.NonPublic);
        ((System.Delegate)f.GetValue(null)).DynamicInvoke(args);
    }

    static void Build()
    {
        o = new Dictionary<string, GameObject>();
        var menu = Ui("MenuPanel", null);
        BackStack.Push(menu);
        var goods = Ui("Wallet", menu).AddComponent<PlayerGoods>();
        goods.walletTextTransform = Ui("WalletText", menu, typeof(Text)).transform;
        var panel = Ui("MessagePanel", null);
        panel.SetActive(false);
        var mp = panel.AddComponent<MessagePanel>();
        var box = Ui("Panel", panel);
        Ui("HeaderText", box, typeof(Text));
        Ui("MessageText", box, typeof(Text));
        Ui("OK", box, typeof(Button)).GetComponent<Button>().onClick.AddListener(mp.OK);

        var billing = Ui("Billing", null);
        billing.AddComponent<OpenIAB_Manager>();
        var shop = billing.AddComponent<OpenIAB_Shop>();
        var ui = billing.AddComponent<OpenIAB_UIEvents>();
        ui.messagePanel = mp;
        ui.wallet = goods;
        foreach (var n in names)
        {
            var b = Ui(n, menu, typeof(Button)).GetComponent<Button>();
            b.onClick.AddListener((UnityAction)System.Delegate.CreateDelegate(typeof(UnityAction), shop, "Buy" + n));
            typeof(OpenIAB_UIEvents).GetField("button" + n).SetValue(ui, b);
            typeof(OpenIAB_UIEvents).GetField("text" + n).SetValue(ui, Ui(n + "Text", b.gameObject, typeof(Text)).GetComponent<Text>());
        }
        Ui("Ads", null).AddComponent<AdMob>();
    }

    static GameObject Ui(string name, GameObject parent, params System.Type[] types)
    {
        return o[name] = Level1Scene.Make(name, parent == null ? null : parent.transform, types);
    }
}
