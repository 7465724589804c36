using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

// Job 15: ads.
public class AdsTests
{
    [Fact]
    public void MenuShowsTheBottomBannerShopHidesItLevelShowsTheTop()
    {
        Host.Fresh();
        Host.Load("MainMenu", Menu);
        var bottom = AdMob.bottomBannerView;
        Assert.Equal("100", Shown());

        Program.Click(shopButton);
        Assert.Equal("000", Shown());
        Program.Click(backButton);
        Assert.Equal("100", Shown());

        Host.Load("Level1", () =>
        {
            Level1Scene.Build();
            new GameObject("Ads").AddComponent<AdMob>();
        });
        Assert.Same(bottom, AdMob.bottomBannerView);
        Assert.Equal("010", Shown());
    }

    [Fact]
    public void MenuOpenedOnTheShopHidesAllUntilRestore()
    {
        Host.Fresh();
        GameStatics.menuWidow = MenuWindows.Shop;
        Host.Load("MainMenu", Menu);
        Assert.Equal("000", Shown());

        AdMob.RestoreBanners();

        Assert.Equal("100", Shown());
    }

    [Theory]
    [InlineData("ShowPause", "101")]
    [InlineData("ShowTop", "110")]
    [InlineData("HideBottom", "000")]
    [InlineData("ShowAll", "111")]
    [InlineData("Set", "011")]
    public void BannerCallsApplyNowAndAfterRebuild(string call, string shown)
    {
        Host.Fresh();
        Host.Load("MainMenu", Menu);
        Apply(call);
        Assert.Equal(shown, Shown());

        Player.Pause(true);
        AdMob.SetBanners(true, false, false);
        Apply(call);
        Player.Pause(false);

        Assert.Equal(shown, Shown());
    }

    [Theory]
    [InlineData(false, false, true)]
    [InlineData(true, false, false)]
    [InlineData(true, true, true)]
    public void RestoreHonoursTheBlockUntilForced(bool block, bool force, bool restored)
    {
        Host.Fresh();
        Host.Load("MainMenu", Menu);
        AdMob.SaveBanners(block);
        AdMob.HideAllBanners();

        AdMob.RestoreBanners(force);
        Assert.Equal(restored ? "100" : "000", Shown());
        AdMob.RestoreBanners();

        Assert.Equal(restored ? "100" : "000", Shown());
    }

    [Theory]
    [InlineData("none")]
    [InlineData("interval")]
    [InlineData("removeAds")]
    [InlineData("showAds")]
    [InlineData("dropped")]
    public void InterstitialIsOfferedOnlyWhenAllConditionsHold(string broken)
    {
        Host.Fresh();
        AdMob.interstitialTimeIntervalMinutes = broken == "interval" ? 1 : -1;
        Host.Load("MainMenu", Menu);

        PlayerPrefsEncypted.getInstance().removeAds = broken == "removeAds";
        GameStatics.showAds = broken != "showAds";
        if (broken == "dropped")
            Player.Pause(true);

        Assert.Equal(broken == "none", AdMob.CheckInterstitial());
    }

    [Fact]
    public void ClosedInterstitialReloadsAndPauseWhileOpenKeepsTheAds()
    {
        Host.Fresh();
        AdMob.interstitialTimeIntervalMinutes = -1;
        Host.Load("MainMenu", Menu);
        var bottom = AdMob.bottomBannerView;

        AdMob.ShowInterstitial();
        Player.Pause(true);
        Player.Pause(false);
        Assert.True(AdMob.interstitialBannerView.IsShown && !AdMob.CheckInterstitial());
        Assert.Same(bottom, AdMob.bottomBannerView);
        Player.Frame();

        Assert.True(!AdMob.interstitialBannerView.IsShown && AdMob.CheckInterstitial());
        Player.Pause(true);
        Assert.True(bottom.IsDestroyed);
    }

    [Fact]
    public void PauseDropsTheAdsResumeRebuildsThemQuitDrops()
    {
        Host.Fresh();
        Host.Load("Level1", () => new GameObject("Ads").AddComponent<AdMob>());
        var top = AdMob.topBannerView;
        var interstitial = AdMob.interstitialBannerView;

        Player.Pause(true);
        Assert.True(top.IsDestroyed && interstitial.IsDestroyed);
        Player.Pause(false);
        Assert.NotSame(top, AdMob.topBannerView);
        Assert.Equal("010", Shown());
        Assert.True(AdMob.interstitialBannerView.IsLoaded());

        Player.Quit();
        Assert.True(AdMob.topBannerView.IsDestroyed && AdMob.interstitialBannerView.IsDestroyed);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void NothingIsShownOnceAdsAreRemoved(bool beforeStart)
    {
        Host.Fresh();
        PlayerPrefsEncypted.getInstance().removeAds = beforeStart;
        Host.Load("MainMenu", Menu);
        if (!beforeStart)
        {
            PlayerPrefsEncypted.getInstance().removeAds = true;
            AdMob.DropBanners();
        }

        Player.Pause(true);
        Player.Pause(false);

        Assert.Equal("000", Shown());
        Assert.Equal(beforeStart, AdMob.bottomBannerView == null);
        Assert.False(AdMob.CheckInterstitial());
    }

    static GameObject shopButton, backButton;

    static string Shown()
    {
        return string.Concat(new[] { AdMob.bottomBannerView, AdMob.topBannerView, AdMob.pauseBannerView }.Select(v => v != null && v.IsShown ? "1" : "0"));
    }

    static void Apply(string call)
    {
        switch (call)
        {
            case "ShowPause": AdMob.ShowBanner(AdMob.GameBanners.Pause); break;
            case "ShowTop": AdMob.ShowBanner(AdMob.GameBanners.Top); break;
            case "HideBottom": AdMob.HideBanner(AdMob.GameBanners.Bottom); break;
            case "ShowAll": AdMob.ShowAllBanners(); break;
            default: AdMob.SetBanners(false, true, true); break;
        }
    }

    static void Menu()
    {
        var menu = new GameObject("MenuPanel");
        BackStack.Push(menu);
        var panel = new GameObject("ShopPanel");
        panel.SetActive(false);
        var shop = new GameObject("Shop").AddComponent<ShopEvents>();
        shop.shopPanel = panel;
        shopButton = Button(menu, shop.OnButtonShopClick);
        backButton = Button(panel, shop.OnButtonShopBackClick);
        new GameObject("Ads").AddComponent<AdMob>();
    }

    static GameObject Button(GameObject parent, UnityAction call)
    {
        var go = Level1Scene.Make("Button", parent.transform, typeof(Button));
        Level1Scene.Wire(go, call);
        return go;
    }
}
