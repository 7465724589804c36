using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 10-12: tower height, finishing a level, pause.
public class FinishTests
{
    [Fact]
    public void TowerHeightEnablesDoneOnceItHolds()
    {
        Host.Fresh();
        Level(2);
        var th = Get<ToweerHeight>();
        var done = th.doneButton.GetComponent<Button>();
        var events = "";
        th.OnDoneButtonShowEvent += () => events += "show ";
        th.OnDoneButtonHideEvent += () => events += "hide ";
        var value = th.textValueTransform.GetComponent<Text>();
        Stack(3);

        for (int i = 0; i < 20 && value.text != "1245"; i++)
            Player.Frame(0.25f);
        Assert.Equal("1000", th.textTargetTransform.GetComponent<Text>().text);
        for (int i = 0; i < GameStatics.stableHeightIterations; i++)
        {
            Measure();
            Assert.False(done.interactable);
        }
        Measure();
        Assert.True(done.interactable);
        Assert.Equal(1245, th.currentHeight);

        Exit(GameObject.Find("Block3"), GameObject.Find("Block2"));
        Measure();
        Assert.False(done.interactable);
        Assert.Equal(830, th.currentHeight);
        Assert.Equal("show hide ", events);
    }

    [Fact]
    public void BlocksTouchingTheGroundDoNotCount()
    {
        Host.Fresh();
        Level(2);
        var th = Get<ToweerHeight>();
        Stack(3);

        Program.Contact(GameObject.Find("Block2"), GameObject.Find("Ground"));

        Assert.Equal(415, Mathf.RoundToInt(th.GetHeight() * GameStatics.blocksScale));
    }

    [Fact]
    public void FinishingPaysUnlocksAndKeepsTheRecord()
    {
        Host.Fresh();
        Level(2);
        var score = Get<LevelScore>();
        Ready();

        Click("Done");
        Assert.True(GameObject.Find("DonePanel").activeSelf && GameStatics.blockIsBusy);
        Click("OK");
        Assert.True(GameObject.Find("LevelDonePanel").activeSelf);
        Assert.Null(GameObject.Find("GamePanel"));
        Host.Run(5);

        Assert.False(score.busy);
        Assert.Equal(1, score.AudioEffects.GetComponents<AudioSource>()[2].oneShots);
        Assert.Equal(65, score.Income);
        Assert.Equal("3", Text("LevelBonusText"));
        Assert.Equal(165, PlayerPrefsEncypted.getInstance().wallet);
        Assert.True(System.IO.File.Exists(Application.persistentDataPath + "/Records/Records.json"));

        Host.Restart();
        var records = new GameObject("Records").AddComponent<RecordTable>();
        Player.Frame();
        Assert.Equal(1245, records.GetRecord(2));
        Assert.Equal(3, PlayerPrefsEncypted.getInstance().maxLevel);
    }

    [Fact]
    public void CancelClosesTheConfirmPanel()
    {
        Host.Fresh();
        Level(2);
        var ui = Get<GameUIEvents>();
        int clicks = 0;
        ui.OnButtonCompleteClick += () => clicks++;
        Ready();

        Click("Done");
        Click("Cancel");

        Assert.Equal(1, clicks);
        Assert.False(ui.donePanel.activeSelf || GameStatics.blockIsBusy);
        Assert.True(ui.gamePanel.activeSelf);
    }

    [Fact]
    public void DoneInADemoLevelGoesToTheShop()
    {
        Host.Fresh();
        Level(-2, "blocks_crane_copter");
        Ready();

        Click("Done");

        Assert.Equal("MainMenu", Target());
        Assert.Equal(MenuWindows.Shop, GameStatics.menuWidow);
    }

    [Theory]
    [InlineData(0f, true)]
    [InlineData(1f, false)]
    public void OkShowsTheLevelDonePanelAfterADueInterstitial(float minutes, bool due)
    {
        Host.Fresh();
        AdMob.interstitialTimeIntervalMinutes = minutes;
        Level(2, null, Ads);
        var ui = Get<GameUIEvents>();
        Ready();
        Click("Done");

        GameObject.Find("OK").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(due, AdMob.interstitialBannerView.IsShown);
        Assert.Equal(!due, ui.levelDonePanel.activeSelf && ui.canvasGroup.interactable);
        Player.Frame();

        Assert.False(AdMob.interstitialBannerView.IsShown);
        Assert.True(ui.levelDonePanel.activeSelf && ui.canvasGroup.interactable);
        Assert.True(AdMob.bottomBannerView.IsShown);
        Assert.False(AdMob.topBannerView.IsShown || AdMob.pauseBannerView.IsShown);
    }

    [Theory]
    [InlineData(0, false, false, "", 68, 6, 0)]
    [InlineData(1000, false, true, "", 86, 6, 17)]
    [InlineData(2000, false, false, "Record: 2000", 68, 6, 0)]
    [InlineData(0, true, false, "", 136, 6, 0)]
    public void ScoreRunsThenPaysWithLevelAndRecordBonus(int record, bool doubleCash, bool newRecord, string recordText, int income, int levelBonus, int recordBonus)
    {
        Host.Fresh();
        if (record > 0)
        {
            var table = new GameObject("Records").AddComponent<RecordTable>();
            Player.Frame();
            table.SetRecord(3, record);
        }
        PlayerPrefsEncypted.getInstance().doubleCash = doubleCash;
        Level(3);
        var bar = Get<LevelScore>().scoreImageTransform;
        Ready();
        Click("Done");

        Click("OK");
        Player.Frame(0.6f - 1 / 60f);
        Assert.Equal(90f, bar.sizeDelta.x, 1);
        Assert.Equal("1150", Text("ScoreText"));
        Player.Frame(0.5f);

        Assert.Equal(147f, bar.sizeDelta.x, 1);
        Assert.Equal("1245", Text("ScoreText"));
        Assert.Equal(newRecord, Get<LevelScore>().newRecordObj.activeSelf);
        Assert.Equal(recordText, GameObject.Find("RecordText") == null ? "" : Text("RecordText"));
        Assert.Equal(new[] { income, levelBonus, recordBonus }, new[] { "MoneyText", "LevelBonusText", "RecordBonusText" }.Select(n => int.Parse(Text(n))));
        Assert.Equal(100 + income, PlayerPrefsEncypted.getInstance().wallet);
        Assert.Equal(Math.Max(record, 1245), Get<RecordTable>().GetRecord(3));
    }

    [Theory]
    [InlineData(1, 1, 2)]
    [InlineData(5, 3, 5)]
    public void LevelInfoUnlocksTheNextLevelOnce(int maxLevel, int level, int unlocked)
    {
        Host.Fresh();
        PlayerPrefsEncypted.getInstance().maxLevel = maxLevel;
        PlayerPrefsEncypted.getInstance().Save();
        var info = new GameObject("Info").AddComponent<LevelInfo>();
        info.levelIndex = level;

        info.UnlockLevel();
        Host.Restart();

        Assert.Equal(unlocked, PlayerPrefsEncypted.getInstance().maxLevel);
    }

    [Theory]
    [InlineData("Next", 3, "Level1", 4, MenuWindows.MainMenu)]
    [InlineData("Next", 60, "MainMenu", 60, MenuWindows.Levels)]
    [InlineData("Reset", 3, "Level1", 3, MenuWindows.MainMenu)]
    [InlineData("Menu", 3, "MainMenu", 3, MenuWindows.MainMenu)]
    public void LevelDoneButtonsEndTheScoreAndLeave(string button, int level, string scene, int next, MenuWindows window)
    {
        Host.Fresh();
        Level(level);
        var score = Get<LevelScore>();
        Ready();
        Click("Done");
        Click("OK");

        Click(button);
        Assert.False(score.busy);
        Assert.Equal(100 + score.Income, PlayerPrefsEncypted.getInstance().wallet);

        Assert.Equal(scene, Target());
        Assert.Equal(next, LevelsController.LevelIndex);
        Assert.Equal(window, GameStatics.menuWidow);
    }

    [Theory]
    [InlineData(OptionsManager.AskRate.ASK, 0, 4)]
    [InlineData(OptionsManager.AskRate.ASK, 0, 3)]
    [InlineData(OptionsManager.AskRate.LATER, 3, 7)]
    [InlineData(OptionsManager.AskRate.LATER, 3, 6)]
    [InlineData(OptionsManager.AskRate.NEVER, 0, 9)]
    public void NextLevelGoesOnWhenOfflineWhateverTheRateRule(OptionsManager.AskRate ask, int lastAsk, int level)
    {
        Host.Fresh();
        OptionsManager.askRate = ask;
        OptionsManager.lastAskRateLevel = lastAsk;
        OptionsManager.Save();
        Level(level);
        Ready();
        Click("Done");
        Click("OK");
        var rate = Get<GameUIEvents>().RateDialog;

        Click("Next");

        Assert.Equal("Level1", Target(() => Assert.False(rate.activeSelf)));
        Assert.Equal(level + 1, LevelsController.LevelIndex);
    }

    [Theory]
    [InlineData("OnRate", OptionsManager.AskRate.NEVER, 3)]
    [InlineData("OnLater", OptionsManager.AskRate.LATER, 7)]
    [InlineData("OnNever", OptionsManager.AskRate.NEVER, 3)]
    [InlineData("OnRateReset", OptionsManager.AskRate.ASK, 0)]
    public void RateDialogSavesTheAnswer(string answer, OptionsManager.AskRate ask, int lastAsk)
    {
        Host.Fresh();
        OptionsManager.askRate = OptionsManager.AskRate.LATER;
        OptionsManager.lastAskRateLevel = 3;
        OptionsManager.Save();
        Level(7);
        var rate = Get<GameUIEvents>().RateDialog;
        rate.SetActive(true);

        rate.SendMessage(answer, null);

        Assert.Equal(answer == "OnRate", Application.openedURL != null);
        if (answer != "OnRateReset")
            Assert.Equal("Level1", Target());
        Host.Restart();
        OptionsManager.Load();
        Assert.Equal(ask, OptionsManager.askRate);
        Assert.Equal(lastAsk, OptionsManager.lastAskRateLevel);
    }

    [Fact]
    public void PauseButtonPausesAndResumeGoesBack()
    {
        Host.Fresh();
        Level(2, null, Ads);
        var ui = Get<GameUIEvents>();
        Assert.True(AdMob.topBannerView.IsShown);

        Click("Pause");
        Assert.True(ui.pausePanel.activeSelf && GameStatics.blockIsBusy && GameUIEvents.paused);
        Assert.False(ui.gamePanel.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(AdMob.pauseBannerView.IsShown);
        Assert.False(AdMob.topBannerView.IsShown);

        Click("Resume");
        Assert.True(ui.gamePanel.activeSelf);
        Assert.False(ui.pausePanel.activeSelf || GameStatics.blockIsBusy || GameUIEvents.paused);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(AdMob.topBannerView.IsShown);
        Assert.False(AdMob.pauseBannerView.IsShown);
    }

    [Theory]
    [InlineData(null, "PausePanel")]
    [InlineData("Pause", "GamePanel")]
    [InlineData("Done", "GamePanel")]
    [InlineData("OK", "MainMenu")]
    [InlineData("Clear", "MainMenu")]
    public void EscapeGoesBackOneStep(string before, string shown)
    {
        Host.Fresh();
        Level(2, null, Ads);
        Ready();
        if (before == "OK")
            Click("Done");
        if (before == "Clear")
            BackStack.Clear();
        else if (before != null)
            Click(before);
        var open = new[] { "PausePanel", "DonePanel", "LevelDonePanel" }.Where(n => GameObject.Find(n) != null).ToArray();

        Player.Key(KeyCode.Escape);
        Player.Frame();

        if (shown == "MainMenu")
        {
            Assert.Equal("MainMenu", Target());
            return;
        }
        Assert.NotNull(GameObject.Find(shown));
        Assert.All(open, n => Assert.Null(GameObject.Find(n)));
        Assert.Equal(shown == "GamePanel", AdMob.topBannerView.IsShown);
        Assert.Equal(shown != "GamePanel", AdMob.pauseBannerView.IsShown);
    }

    [Theory]
    [InlineData(null, true)]
    [InlineData("Done", false)]
    public void GoingToTheBackgroundPausesAPlainGame(string before, bool paused)
    {
        Host.Fresh();
        Level(2);
        Ready();
        if (before != null)
            Click(before);

        Player.Pause(true);
        Player.Frame();

        Assert.Equal(paused, GameObject.Find("PausePanel") != null);
    }

    static void Level(int index, string container = null, Action extra = null)
    {
        Player.Register("Loading", Level1Scene.BuildLoading);
        Player.Register("MainMenu", () => { });
        LevelSetupTests.Level(index, container, extra);
    }

    // Three blocks held until Done is enabled.
    static void Ready()
    {
        Stack(3);
        for (int i = 0; i < 40 && !GameObject.Find("Done").GetComponent<Button>().interactable; i++)
            Player.Frame(0.25f);
    }

    static void Stack(int count)
    {
        GameObject below = GameObject.Find("Basement");
        float top = below.GetComponent<SpriteRenderer>().bounds.max.y;
        for (int i = 1; i <= count; i++, top++)
        {
            var block = GameObject.Find("Block" + i);
            Program.Drag(block, new Vector3(0, top + 0.5f, 0));
            Program.Contact(block, below);
            below = block;
        }
    }

    // One measurement once in phase.
    static void Measure()
    {
        Player.Frame(0.25f);
        Player.Frame(0.25f);
    }

    static void Exit(GameObject a, GameObject b)
    {
        a.SendMessage("OnCollisionExit2D", new Collision2D { gameObject = b });
        b.SendMessage("OnCollisionExit2D", new Collision2D { gameObject = a });
    }

    static void Click(string button) => Program.Click(GameObject.Find(button));

    static T Get<T>() where T : Component => LevelSetupTests.Get<T>();

    static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

    static void Ads() => new GameObject("AdMob").AddComponent<AdMob>();

    // The scene Loading loads, waiting in real time for the connection check.
    static string Target(Action whileWaiting = null)
    {
        for (var end = DateTime.Now.AddSeconds(10); Application.loadedLevelName != "Loading" && DateTime.Now < end; System.Threading.Thread.Sleep(5))
        {
            if (whileWaiting != null)
                whileWaiting();
            Player.Frame();
        }
        for (int i = 0; i < 5 && Application.loadedLevelName == "Loading"; i++)
            Player.Frame();
        return Application.loadedLevelName;
    }
}
