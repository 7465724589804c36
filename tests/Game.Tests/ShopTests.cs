using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

// Job 13: shop.
public class ShopTests
{
    [Fact]
    public void BlockIsLaidOutAndBoughtAfterConfirm()
    {
        Host.Fresh();
        PlayerPrefsEncypted.getInstance().wallet = 500;
        Host.Load("MainMenu", () => Build());
        var grid = o["Grid"].transform;
        var pic = grid.GetChild(1).Find("PreviewImage");

        Assert.Equal(new[] { "100", "300" }, grid.Cast<Transform>().Select(b => Text(b, "PriceText")));
        Assert.Same(o["Block2"].GetComponent<SpriteRenderer>().sprite, pic.GetComponent<Image>().sprite);
        Assert.Equal(1, pic.childCount);
        Assert.Equal("500 0", Text("WalletText") + " " + Text("BlocksText"));

        Program.Click(o["BlocksButton"]);
        Program.Click(grid.GetChild(1).gameObject);
        Assert.Contains("300", Text("MessageText"));
        Program.Click(o["OK"]);

        Assert.False(o["ConfirmPanel"].activeSelf);
        Assert.Equal("200 1", Text("WalletText") + " " + Text("BlocksText"));
        Host.Restart();
        Assert.Equal(200, PlayerPrefsEncypted.getInstance().wallet);
        Assert.Equal(1, PlayerPrefsEncypted.blocks[1]);
    }

    [Theory]
    [InlineData("Crane", 25000, true, 0, 1, 0, 2)]
    [InlineData("Freezing", 2000, true, 0, 0, 1, 2)]
    [InlineData("Crane", 25000, false, 25000, 0, 0, 2)]
    [InlineData("Block", 300, false, 300, 0, 0, 3)]
    [InlineData("Block", 299, true, 299, 0, 0, 1)]
    [InlineData("Crane", 24999, true, 24999, 0, 0, 1)]
    [InlineData("Freezing", 1999, true, 1999, 0, 0, 1)]
    [InlineData("Crane", 24999, false, 24999, 0, 0, 2)]
    public void ConfirmPaysOrSendsToCashTabAndCancelLeavesAll(string button, int wallet, bool ok, int left, int crane, int freezing, int tab)
    {
        Host.Fresh();
        PlayerPrefsEncypted.getInstance().wallet = wallet;
        Host.Load("MainMenu", () => Build());
        Program.Click(o[button == "Block" ? "BlocksButton" : "ToolsButton"]);

        Program.Click(button == "Block" ? o["Grid"].transform.GetChild(1).gameObject : o[button]);
        Program.Click(o[ok ? "OK" : "Cancel"]);

        Assert.False(o["ConfirmPanel"].activeSelf);
        Assert.Equal(tab, Tab());
        Assert.Equal(left + " " + crane + " " + freezing + " 0", Text("WalletText") + " " + Text("CraneText") + " " + Text("FreezingText") + " " + Text("BlocksText"));
    }

    [Fact]
    public void CraneCopterIsBoughtOnce()
    {
        Host.Fresh();
        PlayerPrefsEncypted.getInstance().wallet = 60000;
        Host.Load("MainMenu", () => Build());
        Program.Click(o["ToolsButton"]);
        for (int i = 0; i < 2; i++)
        {
            Program.Click(o["Crane"]);
            Program.Click(o["OK"]);
        }
        Assert.Equal("35000", Text("WalletText"));

        Host.Restart();
        Host.Load("MainMenu", () => Build());

        Assert.Equal("1", Text("CraneText"));
        Assert.False(o["Crane"].GetComponent<Button>().interactable);
    }

    [Fact]
    public void ShopOpensOnTheChosenTabAndGoesBack()
    {
        Host.Fresh();
        Host.Load("MainMenu", () => Build());
        Assert.Equal(0, Tab());

        Program.Click(o["ToolsButton"]);
        Assert.True(o["ShopPanel"].activeSelf && !o["MenuPanel"].activeSelf);
        Assert.Equal(2, Tab());
        Program.Click(o["Back"]);
        Assert.True(!o["ShopPanel"].activeSelf && o["MenuPanel"].activeSelf);
        Program.Click(o["DoubleCashButton"]);

        Assert.True(o["ShopPanel"].activeSelf);
        Assert.Equal(0, Tab());
    }

    [Theory]
    [InlineData(2, 2, "99 1 000|149 20 000")]
    [InlineData(2, 3, "99 1 000|149 20 000")]
    [InlineData(3, 2, "")]
    public void CashShopListsPacksWhenEachHasAPrice(int packs, int prices, string buttons)
    {
        Host.Fresh();
        Host.Load("MainMenu", () =>
        {
            o = new Dictionary<string, GameObject>();
            var shop = Ui("CashTab", null).AddComponent<CashShop>();
            shop.buyCashButton = Prefab("BuyCashButton", typeof(Button));
            Ui("PriceText", shop.buyCashButton, typeof(Text));
            Ui("ValueText", shop.buyCashButton, typeof(Text));
            shop.sums = new[] { 1000, 20000, 200000 }.Take(packs).ToArray();
            shop.prices = new[] { 99, 149, 299 }.Take(prices).ToArray();
        });

        Assert.Equal(buttons, string.Join("|", o["CashTab"].transform.Cast<Transform>().Select(b => Text(b, "PriceText") + " " + Text(b, "ValueText"))));
    }

    [Theory]
    [InlineData(100, 1.75f / 3)]
    [InlineData(220, 1.25f / 1.3636f)]
    [InlineData(400, 1f)]
    public void BlockPictureIsScaledToFitItsButton(int pixels, float scale)
    {
        Host.Fresh();
        Host.Load("MainMenu", () => Build(pixels));

        Assert.Equal(scale, o["Grid"].transform.GetChild(0).Find("PreviewImage").localScale.x, 3);
    }

    static Dictionary<string, GameObject> o;
    static readonly string[] tabs = { "DoubleCashTab", "CashTab", "ToolsTab", "BlocksTab" };

    static string Text(string name) { return o[name].GetComponent<Text>().text; }
    static string Text(Transform t, string child) { return t.Find(child).GetComponent<Text>().text; }
    static int Tab() { return System.Array.FindIndex(tabs, t => o[t].activeSelf); }

    static void Build(int pixels = 100)
    {
        o = new Dictionary<string, GameObject>();
        var canvas = Ui("Canvas", null);
        var menu = Ui("MenuPanel", canvas);
        BackStack.Push(menu);
        var wallet = Ui("Wallet", canvas);
        wallet.AddComponent<PlayerGoods>().walletTextTransform = Ui("WalletText", wallet, typeof(Text)).transform;
        var confirm = Ui("ConfirmPanel", canvas);
        confirm.SetActive(false);
        var mp = confirm.AddComponent<MessagePanel>();
        var box = Ui("Panel", confirm);
        Ui("HeaderText", box, typeof(Text));
        Ui("MessageText", box, typeof(Text));
        Button("OK", box, mp.OK);
        Button("Cancel", box, mp.Cancel);

        var shop = Ui("Shop", canvas);
        var panel = Ui("ShopPanel", shop);
        panel.SetActive(false);
        shop.AddComponent<TabView>().panels = tabs.Select(t => Ui(t, panel)).ToArray();
        var events = shop.AddComponent<ShopEvents>();
        events.shopPanel = panel;
        Button("Back", panel, events.OnButtonShopBackClick);
        Button("ToolsButton", menu, () => events.OnButtonShopSelectedClick(2));
        Button("BlocksButton", menu, () => events.OnButtonShopSelectedClick(3));
        var doubleCash = Ui("DoubleCashButton", menu, typeof(Button)).AddComponent<DoubleCash>();
        doubleCash.ShopObj = shop;
        doubleCash.GetComponent<Button>().onClick.AddListener(doubleCash.OnBuyDoubleCash);

        var collection = Prefab("BlocksCollection").AddComponent<BlocksCollection>();
        collection.prices = new[] { 100, 300 };
        collection.blocks = new[] { Block("Block1", pixels), Block("Block2", pixels) };
        var blocks = shop.AddComponent<BlockShop>();
        blocks.blocksCollectionPrefab = collection.gameObject;
        blocks.buyBlockButton = Prefab("BuyBlockButton", typeof(Button));
        Ui("PriceText", blocks.buyBlockButton, typeof(Text));
        Ui("PreviewImage", blocks.buyBlockButton, typeof(Image));
        blocks.WalletObj = wallet;
        blocks.confirmPanelObj = confirm;
        blocks.gridLayoutObj = Ui("Grid", o["BlocksTab"], typeof(GridLayoutGroup));
        blocks.blocksTextObj = Ui("BlocksText", canvas, typeof(Text));

        var tools = shop.AddComponent<ToolsShop>();
        tools.confirmPanelObj = confirm;
        tools.walletObj = wallet;
        tools.cranecopterTextObj = Ui("CraneText", canvas, typeof(Text));
        tools.freezingToolTextObj = Ui("FreezingText", canvas, typeof(Text));
        tools.buttonBuyCranecopterObj = Button("Crane", o["ToolsTab"], tools.BuyCranecopter);
        Button("Freezing", o["ToolsTab"], tools.BuyFreezingTool);
    }

    // A block with a bomb inside, its selection frame and a part behind it; only the bomb is pictured.
    static GameObject Block(string name, int pixels)
    {
        var block = Sprite(Prefab(name), pixels);
        Sprite(Ui("Bomb", block), 20);
        Sprite(Ui("tt_block_selection", block), pixels);
        Sprite(Ui("Shadow", block), pixels).transform.position = new Vector3(0, 0, 1);
        return block;
    }

    static GameObject Sprite(GameObject go, int pixels)
    {
        go.AddComponent<SpriteRenderer>().sprite = UnityEngine.Sprite.Create(new Texture2D(pixels, pixels), new Rect(0, 0, pixels, pixels), new Vector2(0.5f, 0.5f), 100);
        return go;
    }

    static GameObject Prefab(string name, params System.Type[] types)
    {
        var go = Player.Prefab(new GameObject(name));
        foreach (var t in types)
            go.AddComponent(t);
        return o[name] = go;
    }

    static GameObject Ui(string name, GameObject parent, params System.Type[] types)
    {
        return o[name] = Level1Scene.Make(name, parent == null ? null : parent.transform, types);
    }

    static GameObject Button(string name, GameObject parent, UnityAction call)
    {
        var go = Ui(name, parent, typeof(Button));
        Level1Scene.Wire(go, call);
        return go;
    }
}
