using System;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Job 21: screenshots and sharing.
public class ScreenshotTests
{
    static GameScreenshot shot;
    static GameObject button;

    [Theory]
    [InlineData("Ok", 2, 0)]
    [InlineData("Cancel", 1, 500)]
    public void ShotIsSavedAndToldAndTheDoubleOneCosts500(string buy, int scale, int wallet)
    {
        Host.Fresh();
        PlayerPrefsEncypted.getInstance().wallet = 500;
        LevelDone();
        AdMob.bottomBannerView.Show();

        Program.Click(Child(shot.LevelDonePanel, "Screenshot"));
        Assert.False(AdMob.bottomBannerView.IsShown);
        Assert.False(shot.LevelDonePanel.activeSelf);
        Assert.Equal(32, CameraMove.zoomMax);
        Program.Click(Child(shot.ScreenShotBuyPanel, buy));
        Program.Click(Child(shot.ScreenShotPanel, "Confirm"));
        Host.Run(1.5f);

        var file = Assert.Single(Directory.GetFiles(Path.Combine(Application.persistentDataPath, "Screens")));
        int w = Screen.width * scale, h = Screen.height * scale;
        Assert.Matches($@"/screen_{w}x{h}_\d{{4}}-\d\d-\d\d_\d\d-\d\d-\d\d\.png$", file);
        Assert.Equal(new[] { w, h }, PngSize(file));
        Assert.Equal("The screenshot is saved to " + Path.GetFullPath(file), Text(shot.MessageBoxObj, "MessageText"));
        Assert.Equal(wallet, PlayerPrefsEncypted.getInstance().wallet);
        Assert.True(shot.LevelDonePanel.activeSelf && shot.WalletObj.activeSelf && AdMob.bottomBannerView.IsShown);
        Assert.Equal(15.36f, CameraMove.zoomMax);
        Program.Click(Child(shot.MessageBoxObj, "OK"));
        Assert.False(shot.MessageBoxObj.activeSelf);
    }

    [Fact]
    public void CancelOnTheShotPanelGoesBackToTheLevelDonePanel()
    {
        Host.Fresh();
        LevelDone();
        Program.Click(Child(shot.LevelDonePanel, "Screenshot"));
        Program.Click(Child(shot.ScreenShotBuyPanel, "Cancel"));

        Program.Click(Child(shot.ScreenShotPanel, "Cancel"));

        Assert.False(shot.ScreenShotPanel.activeSelf);
        Assert.True(shot.LevelDonePanel.activeSelf);
        Assert.False(GameStatics.forceEnableMove);
        Assert.Equal(15.36f, CameraMove.zoomMax);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ShortWalletOffersTheCashTab(bool ok)
    {
        Host.Fresh();
        LevelDone();
        Program.Click(Child(shot.LevelDonePanel, "Screenshot"));

        Program.Click(Child(shot.ScreenShotBuyPanel, "Ok"));
        var cp = shot.ConfirmPanelObj.GetComponent<MessagePanel>();
        Assert.Equal("Double-size screenshot", Text(shot.ConfirmPanelObj, "HeaderText"));
        Assert.False(shot.ScreenShotPanel.activeSelf);
        Assert.True(shot.LevelDonePanel.activeSelf);
        if (ok) cp.OK(); else cp.Cancel();
        Player.Frame();

        var shop = shot.ShopObj.GetComponent<ShopEvents>().shopPanel;
        Assert.False(shot.ConfirmPanelObj.activeSelf);
        Assert.Null(cp.OnMessagePanelOk);
        Assert.Equal(ok, shop.activeSelf);
        Assert.Equal(ok, shop.transform.Find("CashTab").gameObject.activeSelf);
        Assert.Equal(100, PlayerPrefsEncypted.getInstance().wallet);
    }

    [Fact]
    public void ShareSavesTheScreenUnderScreensOnDesktop()
    {
        Host.Fresh();
        Host.Load("Share", BuildShare);

        Program.Click(button);

        var file = Assert.Single(Directory.GetFiles(Path.Combine(Application.persistentDataPath, "Screens")));
        Assert.Equal(new[] { Screen.width, Screen.height }, PngSize(file));
        Assert.Equal(RenderMode.ScreenSpaceOverlay, UnityEngine.Object.FindObjectsOfType<Canvas>()[0].renderMode);
        Assert.Null(Camera.main.targetTexture);
    }

    [Fact]
    public void ShareOnAndroidSavesToTheAlbumAndStartsASendIntent()
    {
        Host.Fresh();
        string root = Application.persistentDataPath;
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(root, "Android", "data", "app", "files"));
        Host.Load("Share", BuildShare);
        Application.platform = RuntimePlatform.Android;
        Program.Click(button);

        var file = Assert.Single(Directory.GetFiles(Path.Combine(root, "DCIM", "MyScreenshots")));
        Assert.Equal(new[] { Screen.width, Screen.height }, PngSize(file));
        var made = AndroidJavaObject.made;
        var intent = made.Single(o => o.className == "android.content.Intent" && !(o is AndroidJavaClass));
        Assert.Equal(new[] { "setAction", "putExtra", "putExtra", "putExtra", "setType" }, intent.calls);
        Assert.Equal(new[] { "startActivity" }, made.Single(o => o.className.EndsWith(".currentActivity")).calls);
    }

    static int[] PngSize(string file)
    {
        var b = File.ReadAllBytes(file);
        return new[] { b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23] };
    }

    static GameObject Child(GameObject parent, string name) => parent.transform.Find(name).gameObject;

    static string Text(GameObject box, string name) => Child(box, "Panel/" + name).GetComponent<Text>().text;

    // Level 1 with the screenshot panels, finished as OK on the done panel finishes it.
    static void LevelDone()
    {
        AdMob.bottomBannerView = new BannerView("", AdSize.Banner, AdPosition.Bottom);
        AdMob.bottomBannerView.LoadAd(new AdRequest.Builder().Build());
        Host.Load("Level1", () =>
        {
            Level1Scene.Build();
            var canvas = GameObject.Find("Canvas").transform;
            shot = Ui("Screenshot", canvas).AddComponent<GameScreenshot>();
            shot.LevelDonePanel = canvas.Find("LevelDonePanel").gameObject;
            shot.ScreenShotPanel = Panel("ScreenShotPanel", canvas, "Confirm", "Cancel");
            shot.ScreenShotBuyPanel = Panel("ScreenShotBuyPanel", canvas, "Ok", "Cancel");
            shot.MessageBoxObj = Panel("MessageBox", canvas, "OK");
            var box = Ui("Panel", shot.MessageBoxObj.transform);
            Ui("HeaderText", box.transform).AddComponent<Text>();
            Ui("MessageText", box.transform).AddComponent<Text>();
            var mp = shot.MessageBoxObj.AddComponent<MessagePanel>();
            shot.ShopObj = canvas.Find("Shop").gameObject;
            shot.ConfirmPanelObj = canvas.Find("ConfirmPanel").gameObject;
            shot.WalletObj = canvas.Find("GamePanel/Wallet").gameObject;
            shot.AudioEffects = GameObject.Find("AudioEffects");
            shot.ScreenShotCameraGO = new GameObject("ScreenShotCamera", typeof(Camera));
            shot.ScreenShotCameraGO.SetActive(false);
            Level1Scene.Wire(Ui("Screenshot", shot.LevelDonePanel.transform, typeof(Button)), shot.OnButtonScreenshotClick);
            Level1Scene.Wire(Child(shot.ScreenShotBuyPanel, "Ok"), shot.OnButtonBuyScreenShotOk);
            Level1Scene.Wire(Child(shot.ScreenShotBuyPanel, "Cancel"), shot.OnButtonBuyScreenShotCancel);
            Level1Scene.Wire(Child(shot.ScreenShotPanel, "Confirm"), shot.OnButtonScreenShotConfirmClick);
            Level1Scene.Wire(Child(shot.ScreenShotPanel, "Cancel"), shot.OnCancel);
            Level1Scene.Wire(Child(shot.MessageBoxObj, "OK"), mp.OK);
        });
        GameObject.Find("LevelController").GetComponent<GameUIEvents>().OnButtonCompleteOk();
        Player.Frame();
    }

    static void BuildShare()
    {
        var cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        var canvas = Ui("Canvas", null, typeof(Canvas));
        button = Ui("Share", canvas.transform, typeof(Button));
        var share = canvas.AddComponent<Share>();
        share.MainCamera = cam.GetComponent<Camera>();
        Level1Scene.Wire(button, share.OnButtonShareClick);
    }

    static GameObject Panel(string name, Transform parent, params string[] buttons)
    {
        var panel = Ui(name, parent);
        panel.SetActive(false);
        foreach (var b in buttons)
            Ui(b, panel.transform, typeof(Button));
        return panel;
    }

    static GameObject Ui(string name, Transform parent, params Type[] components) => Level1Scene.Ui(name, parent == null ? null : parent.gameObject, components);
}
