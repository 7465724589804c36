using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

// Jobs 3, 4, 5: main menu and back navigation, menu scenery, options.
public class MenuTests
{
    [Fact]
    public void MenuButtonsOpenPanelsAndEscapeGoesBackThenAsksToQuit()
    {
        Host.Fresh();
        Host.Load("MainMenu", MenuScene.Build);
        Assert.True(MenuScene.Main.activeSelf);
        Assert.False(MenuScene.Levels.activeSelf || MenuScene.Info.activeSelf || MenuScene.Quit.activeSelf);

        foreach (var (button, panel) in new[] { ("Play", MenuScene.Levels), ("Info", MenuScene.Info), ("FreeCashButton", MenuScene.FreeCash) })
        {
            Program.Click(GameObject.Find(button));
            Assert.True(panel.activeSelf && !MenuScene.Main.activeSelf);
            if (button == "Info")
                Program.Click(GameObject.Find("Back"));
            else
                Escape();
            Assert.True(!panel.activeSelf && MenuScene.Main.activeSelf);
        }
        Escape();
        Assert.True(MenuScene.Quit.activeSelf && MenuScene.Main.activeSelf);
        Program.Click(GameObject.Find("Yes"));
        Assert.True(Application.quitRequested);
    }

    [Theory]
    [InlineData(true, "Pause", 0f)]
    [InlineData(false, "Untagged", 1f)]
    public void BackStackHidesShowsPausesAndKeepsTheLastPanel(bool hide, string tag, float timeScale)
    {
        Host.Fresh();
        var below = new GameObject("Below");
        var top = new GameObject("Top") { tag = tag };
        top.SetActive(false);
        bool popped = false;
        BackStack.Push(below);
        BackStack.PushExecute(top, hide, () => popped = true);
        BackStack.PushExecute(top, hide);

        Assert.Equal(new[] { true, !hide }, new[] { top.activeSelf, below.activeSelf });
        Assert.Equal(timeScale, Time.timeScale);
        Assert.Equal(2, BackStack.getCount());
        BackStack.Pop();
        BackStack.Pop();
        Assert.True(popped && below.activeSelf && !top.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1, BackStack.getCount());
    }

    [Theory]
    [InlineData("OK", true)]
    [InlineData("OK", false)]
    [InlineData("Cancel", true)]
    [InlineData("Cancel", false)]
    public void MessagePanelButtonCallsItsHandlerOrPops(string button, bool handler)
    {
        Host.Fresh();
        Host.Load("MainMenu", MenuScene.Build);
        var mp = MenuScene.Message.GetComponent<MessagePanel>();
        string called = null;
        if (handler)
        {
            mp.OnMessagePanelOk = (s, e) => called = "OK";
            mp.OnMessagePanelCancel = (s, e) => called = "Cancel";
        }
        mp.Show("Head", "Body");
        BackStack.Push(mp.gameObject);
        Assert.Equal(new[] { "Head", "Body" }, new[] { Get<Text>("HeaderText").text, Get<Text>("MessageText").text });

        Program.Click(GameObject.Find(button));

        Assert.Equal(handler ? button : null, called);
        Assert.Equal(handler, mp.gameObject.activeSelf);
        Assert.Equal(handler ? 2 : 1, BackStack.getCount());
    }

    [Fact]
    public void MenuSceneryShowsASetPlaysMusicAndTurnsItsMachines()
    {
        Host.Fresh();
        Host.Load("MainMenu", MenuScene.Build);
        int set = Shown(MenuScene.Fore).Single();
        Assert.Equal(new[] { set }, Shown(MenuScene.Back));
        Assert.Equal(MenuScene.Back.GetChild(set).GetComponent<ColorParam>().color, Camera.main.backgroundColor);
        Assert.True(MenuScene.Music.isPlaying);
        Assert.Equal(0.5f, MenuScene.Music.volume);

        MenuScene.Dozer.transform.position += new Vector3(Mathf.PI / 4, 0, 0);
        Host.Run(0.5f);

        Assert.InRange(MenuScene.Windmill.transform.eulerAngles.y, 50f, 53f);
        Assert.Equal(270f, MenuScene.Dozer.transform.GetChild(0).eulerAngles.z, 1);
        Assert.True(GameStatics.blockIsBusy);
    }

    [Fact]
    public void ABlockSelectedInTheMenuFollowsThePointer()
    {
        Host.Fresh();
        Host.Load("MainMenu", MenuScene.Build);
        var block = Level1Scene.Block(new GameObject("Block"), new GameObject("Boom"));
        block.transform.SetParent(MenuScene.Falling.transform);
        Player.Frame();
        block.GetComponentInChildren<SubBlock>().Select();
        Player.Pointer(Camera.main.WorldToScreenPoint(new Vector3(2, 1)), true);
        Player.Frame();
        Assert.Equal(2f, block.transform.position.x, 3);
    }

    [Theory]
    [InlineData(true, 4)]
    [InlineData(false, 3)]
    public void MainMenuDropsABlockPerDelayAcrossItsColumns(bool loop, int drops)
    {
        Host.Fresh();
        Host.Load("MainMenu", () =>
        {
            MenuScene.Build();
            var m = MenuScene.Thrower;
            m.columns = 3;
            m.minDelay = m.maxDelay = 1;
            m.isLooping = loop;
        });
        Host.Run(4.5f);

        var blocks = MenuScene.Falling.transform.Cast<Transform>().ToList();
        Assert.Equal(drops, blocks.Count);
        float step = Screen.width / 4;
        for (int i = 0; i < drops; i++)
            Assert.Equal(Camera.main.ScreenToWorldPoint(new Vector3(step / 2 + i % 3 * step, Screen.height, 10)), blocks[i].position);
    }

    [Fact]
    public void MainMenuDropsEveryKindOfBlock()
    {
        Host.Fresh();
        Host.Load("MainMenu", () =>
        {
            MenuScene.Build();
            MenuScene.Thrower.minDelay = MenuScene.Thrower.maxDelay = 0.02f;
        });
        Host.Run(1f);

        var kinds = MenuScene.Falling.transform.Cast<Transform>().Select(t => t.name).Distinct().OrderBy(n => n);
        Assert.Equal(new[] { "Brick(Clone)", "Plank(Clone)" }, kinds);
    }

    [Fact]
    public void MenuBackgroundCrossFadesToTheNextSetAfterShowTime()
    {
        Host.Fresh();
        Host.Load("MainMenu", MenuScene.Build);
        int set = Shown(MenuScene.Fore).Single(), next = (set + 1) % 3;

        Host.Run(5.5f);
        Assert.Equal(new[] { set, next }.OrderBy(i => i), Shown(MenuScene.Middle));
        Assert.InRange(MenuScene.Fore.GetChild(next).GetComponentInChildren<SpriteRenderer>().color.a, 0.2f, 0.8f);
        Assert.Equal(1f, MenuScene.Fore.GetChild(next).localPosition.z);

        Host.Run(1f);
        foreach (var layer in new[] { MenuScene.Fore, MenuScene.Middle, MenuScene.Back })
            Assert.Equal(new[] { next }, Shown(layer));
        Assert.Equal(0f, MenuScene.Fore.GetChild(next).localPosition.z);
        Assert.Equal(MenuScene.Back.GetChild(next).GetComponent<ColorParam>().color, Camera.main.backgroundColor);
        Host.Run(6.5f);
        Assert.Equal(new[] { (next + 1) % 3 }, Shown(MenuScene.Fore));
    }

    [Fact]
    public void MenuBackgroundLogsAnErrorWhenContainersDiffer()
    {
        Host.Fresh();
        Host.ExpectExceptions();
        var errors = new List<string>();
        Application.logMessageReceived += (m, s, t) => { if (t == LogType.Error) errors.Add(m); };
        Host.Load("MainMenu", () =>
        {
            MenuScene.Build();
            MenuScene.Go("Extra", MenuScene.Middle.gameObject);
        });

        Assert.Contains("Background arrays are not equal", errors);
        Assert.Equal(new[] { 0, 1, 2 }, Shown(MenuScene.Fore));
    }

    [Theory]
    [InlineData("OptionsApply")]
    [InlineData("OptionsBack")]
    public void OptionsApplySavesAndClosingWithoutApplyBringsTheSavedValuesBack(string button)
    {
        Host.Fresh();
        Host.Load("MainMenu", MenuScene.Build);
        Program.Click(GameObject.Find("OptionsButton"));
        var o = MenuScene.Options.GetComponent<GameOptions>();
        Assert.True(MenuScene.Options.activeSelf && MenuScene.Main.activeSelf);
        Assert.False(AdMob.bottomBannerView.IsShown);
        Assert.Equal(new object[] { true, 1f, true }, new object[] { Get<Toggle>("MusicToggle").isOn, Get<Slider>("MusicSlider").value, Get<Toggle>("HelpCamToggle").isOn });

        Get<Toggle>("MusicToggle").isOn = Get<Toggle>("SfxToggle").isOn = Get<Toggle>("HelpCamToggle").isOn = false;
        Get<Slider>("MusicSlider").value = 0.4f;
        Get<Slider>("SfxSlider").value = 0.2f;
        o.ChangeMusicEnable();
        o.ChangeMusicValue();
        o.ChangeSFXEnable();
        o.ChangeSFXValue();
        Player.Frame();
        Assert.False(MenuScene.Music.isPlaying);
        Assert.Equal(0.2f, MenuScene.Music.volume);

        Program.Click(GameObject.Find(button));

        bool applied = button == "OptionsApply";
        var expected = applied ? new object[] { false, 0.4f, false, 0.2f, false } : new object[] { true, 1f, true, 1f, true };
        Assert.False(MenuScene.Options.activeSelf);
        Assert.Equal(expected, Values());
        Assert.Equal(!applied, MenuScene.Music.isPlaying);
        Assert.True(AdMob.bottomBannerView.IsShown);
        Host.Restart();
        OptionsManager.Init();
        Assert.Equal(expected, Values());
    }

    [Fact]
    public void OptionsOpenOverThePausePanelOfALevelAndGiveThePauseBannerBack()
    {
        Host.Fresh();
        Host.Load("Level1", () =>
        {
            Level1Scene.Build();
            var panel = GameObject.Find("OptionsPanel");
            panel.SetActive(false);
            MenuScene.AddOptions(panel, GameObject.Find("Canvas").transform.Find("PausePanel").gameObject);
            MenuScene.Go("Ads", null, typeof(AdMob));
        });
        OptionsManager.sfxEnable = false;
        Program.Click(GameObject.Find("Pause"));
        Program.Click(GameObject.Find("OptionsButton"));

        Assert.True(GameObject.Find("OptionsPanel") && GameObject.Find("PausePanel"));
        Assert.False(Get<Toggle>("SfxToggle").isOn);
        Assert.False(AdMob.pauseBannerView.IsShown);
        Program.Click(GameObject.Find("OptionsBack"));

        Assert.Null(GameObject.Find("OptionsPanel"));
        Assert.NotNull(GameObject.Find("PausePanel"));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(AdMob.pauseBannerView.IsShown && !AdMob.topBannerView.IsShown);
    }

    static void Escape()
    {
        Player.Key(KeyCode.Escape);
        Player.Frame();
    }

    static int[] Shown(Transform layer) => Enumerable.Range(0, layer.childCount).Where(i => layer.GetChild(i).gameObject.activeSelf).ToArray();

    static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    static object[] Values() => new object[] { OptionsManager.musicEnable, OptionsManager.musicVolume, OptionsManager.sfxEnable, OptionsManager.sfxVolume, OptionsManager.showHelpCam };
}

/// <summary>The MainMenu scene: panels, free-cash buttons, level grid, options, scenery and ads.</summary>
static class MenuScene
{
    public static GameObject Main, Levels, Info, Quit, Options, FreeCash, Message, Count, Falling, Radio, Dozer, Windmill;
    public static Transform Grid, Fore, Middle, Back;
    public static ButtonsScrollPager Pager;
    public static Text PageLabel;
    public static MainMenu Thrower;
    public static AudioSource Music;

    public static void Build()
    {
        var cam = Go("Main Camera", null, typeof(Camera));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        var canvas = Go("Canvas", null, typeof(Canvas));
        var stack = canvas.AddComponent<BackStackEvents>();
        var wallet = Go("Wallet", canvas);
        wallet.AddComponent<PlayerGoods>().walletTextTransform = Go("WalletText", wallet, typeof(Text)).transform;
        var e = Go("MenuEvents", null).AddComponent<MenuEvents>();
        e.walletObj = wallet;
        e.mainMenuPanel = Main = Go("MainMenuPanel", canvas);
        e.levelsPanel = Levels = Go("LevelsPanel", canvas);
        e.infoPanel = Info = Go("InfoPanel", canvas);
        e.quitPanel = Quit = Go("QuitPanel", canvas);
        e.freeCashPanel = FreeCash = Go("FreeCashPanel", canvas);
        e.messagePanel = Message = Go("MessagePanel", canvas);
        e.confirmPanel = Go("ConfirmPanel", canvas);
        e.blocksPanel = Go("BlocksPanel", canvas);
        e.optionsPanel = Options = Go("OptionsPanel", canvas);
        Options.SetActive(false);
        AddOptions(Options, Main);
        Btn("Play", Main, e.OnButtonPlayClick);
        Btn("Info", Main, e.OnButtonInfoClick);
        e.freeCashCountLabel = Count = Go("Count", Btn("FreeCashButton", Main, e.OnButtonFreeCashClick), typeof(Text));
        Btn("Back", Info, stack.Pop);
        Btn("Yes", Quit, e.OnButtonQuitClick);
        Go("Text", e.dailyBonusButtonObj = Btn("DailyBonusButton", FreeCash, e.OnDailyBonusButton), typeof(Text));
        e.fbButtonObj = Btn("Facebook", FreeCash, e.OpenFacebook);
        e.twitterButtonObj = Btn("Twitter", FreeCash, e.OpenTwitter);
        e.vkButtonObj = Btn("VK", FreeCash, e.OpenVK);
        e.googlePlusButton = Btn("GooglePlus", FreeCash, e.OpenGooglePlus).GetComponent<Button>();
        var mp = Message.AddComponent<MessagePanel>();
        var box = Go("Panel", Message);
        Go("HeaderText", box, typeof(Text));
        Go("MessageText", box, typeof(Text));
        Btn("OK", Message, mp.OK);
        Btn("Cancel", Message, mp.Cancel);

        var view = Go("LevelsView", Levels, typeof(LevelsAdapter));
        var lv = view.GetComponent<LevelsView>();
        lv.buttonLevelSelect = LevelButton();
        lv.levelLocked = Player.Prefab(new GameObject("Locked", typeof(RectTransform)));
        lv.levelsCount = 12;
        lv.columns = lv.rows = 2;
        Grid = Go("Grid", view, typeof(LevelsGrid)).transform;
        (Pager = view.GetComponent<ButtonsScrollPager>()).content = Grid;
        lv.Apply();
        PageLabel = Go("PageLabel", Levels, typeof(PagerLabel)).GetComponent<Text>();
        PageLabel.GetComponent<PagerLabel>().pagerComponent = view;
        Radio = Go("Radio", Levels, typeof(PagerRadioGroup), typeof(RadioGroup));
        Radio.GetComponent<PagerRadioGroup>().horizontalScrollPager = Pager;
        var toggle = Player.Prefab(new GameObject("Toggle", typeof(RectTransform)));
        toggle.AddComponent<Toggle>();
        Radio.GetComponent<RadioGroup>().toggleButton = toggle;

        var collection = Player.Prefab(new GameObject("BlocksCollection"));
        collection.AddComponent<BlocksCollection>().blocks = new[] { Player.Prefab(new GameObject("Brick")), Player.Prefab(new GameObject("Plank")) };
        Thrower = Go("Thrower", null).AddComponent<MainMenu>();
        Thrower.blocksCollectionPrefab = collection;
        Thrower.parent = (Falling = Go("FallingBlocks", null)).transform;
        var bg = Go("Scenery", null).AddComponent<MenuBackgroundChange>();
        bg.foregroundsContainer = Fore = Layers("Foregrounds");
        bg.middlegroundsContainer = Middle = Layers("Middlegrounds");
        bg.backgroundsContainer = Back = Layers("Backgrounds");
        for (int i = 0; i < 3; i++)
            Back.GetChild(i).gameObject.AddComponent<ColorParam>().color = new Color(i / 4f, 0, 0);
        Music = Go("Music", null, typeof(MusicScript)).GetComponent<AudioSource>();
        Windmill = Go("Windmill", null, typeof(Rotate));
        Dozer = Go("Dozer", null, typeof(Dozer));
        var wheel = Go("Wheel", Dozer).AddComponent<SpriteRenderer>();
        wheel.sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), 100);
        Dozer.GetComponent<Dozer>().wheels = new[] { wheel.transform };
        Go("Excavator", null, typeof(Machines));
        Go("Ads", null, typeof(AdMob));
    }

    /// <summary>GameOptions on the panel, opened by an OptionsButton on the given panel.</summary>
    public static GameOptions AddOptions(GameObject panel, GameObject from)
    {
        var o = panel.AddComponent<GameOptions>();
        o.musicEnableCheckBoxTransform = Rt("MusicToggle", panel, typeof(Toggle));
        o.musicVolumeSliderTransform = Rt("MusicSlider", panel, typeof(Slider));
        o.sfxEnableCheckBoxTransform = Rt("SfxToggle", panel, typeof(Toggle));
        o.sfxVolumeSliderTransform = Rt("SfxSlider", panel, typeof(Slider));
        o.helCamCheckBoxTransform = Rt("HelpCamToggle", panel, typeof(Toggle));
        o.backTransform = (RectTransform)Btn("OptionsBack", panel, o.OnButtonOptionsBackClick).transform;
        Btn("OptionsApply", panel, o.OnButtonOptionsApplyClick);
        Btn("OptionsButton", from, o.OnButtonOptionsClick);
        return o;
    }

    public static GameObject LevelButton()
    {
        var b = Player.Prefab(new GameObject("LevelButton", typeof(RectTransform)));
        b.AddComponent<Button>();
        Go("Text", b, typeof(Text));
        return b;
    }

    public static GameObject Go(string name, GameObject parent, params Type[] types)
    {
        return Level1Scene.Make(name, parent == null ? null : parent.transform, types);
    }

    static GameObject Btn(string name, GameObject parent, UnityAction call)
    {
        var b = Go(name, parent, typeof(RectTransform), typeof(Button));
        b.GetComponent<Button>().onClick.AddListener(call);
        return b;
    }

    static RectTransform Rt(string name, GameObject parent, Type type) => (RectTransform)Go(name, parent, typeof(RectTransform), type).transform;

    static Transform Layers(string name)
    {
        var layer = Go(name, null);
        for (int i = 0; i < 3; i++)
            Go("Image", Go(name + i, layer), typeof(SpriteRenderer));
        return layer.transform;
    }
}
