using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Job 20: free cash.
public class FreeCashTests
{
    const string Key = "FREE_CASH_PARAMS_KEY";
    const string Pass = "H6R$-P98G-{k0*-Gf$D";

    [Fact]
    public void DailyBonusLevelCountsDownAndTheMenuPaysTenPercentOfTheTower()
    {
        Host.Fresh();
        Player.Register("Level1", DailyBonusLevel);
        Host.Load("MainMenu", MenuScene.Build);
        Program.Click(GameObject.Find("FreeCashButton"));
        Program.Click(GameObject.Find("DailyBonusButton"));
        Player.Frame();

        Assert.Equal(-1, LevelsController.LevelIndex);
        Assert.Equal("00:59", GameObject.Find("Timer").GetComponent<Text>().text);
        Assert.Null(GameObject.Find("Done"));
        Assert.False(GameObject.Find("Pause").GetComponent<Button>().interactable);
        var block = GameObject.Find("Block1");
        var basement = GameObject.Find("Basement");
        Program.Drag(block, new Vector3(0, basement.GetComponent<SpriteRenderer>().bounds.max.y + 0.5f, 0));
        Program.Contact(block, basement);
        for (int i = 0; i < 300 && Application.loadedLevelName == "Level1"; i++)
            Player.Frame(0.25f);
        Player.Frame();

        Assert.Equal(142, PlayerPrefsEncypted.getInstance().wallet);
        Assert.Equal("You have earned 42 cash", GameObject.Find("MessageText").GetComponent<Text>().text);
        Assert.True(MenuScene.FreeCash.activeSelf && !MenuScene.Main.activeSelf);
        Assert.False(GameObject.Find("DailyBonusButton").GetComponent<Button>().interactable);
        Assert.Equal(-1, GameStatics.dailyBonusScore);
        Program.Click(GameObject.Find("OK"));
        Assert.False(MenuScene.Message.activeSelf);
        Host.Restart();
        FreeCashManager.Init();
        Assert.False(FreeCashManager.isDailyBonusEnabled());
    }

    [Theory]
    [InlineData("Facebook", "facebook.com", SocialMask.FACEBOOK)]
    [InlineData("Twitter", "twitter.com", SocialMask.TWITTER)]
    [InlineData("VK", "vk.com", SocialMask.VK)]
    [InlineData("GooglePlus", "plus.google.com", SocialMask.VK)]
    public void SocialPagePaysFiveHundredOnceWhenTheAppComesBack(string button, string site, SocialMask mask)
    {
        Host.Fresh();
        Host.Load("MainMenu", MenuScene.Build);
        Program.Click(GameObject.Find("FreeCashButton"));
        for (int i = 0; i < 2; i++)
        {
            Program.Click(GameObject.Find(button));
            Player.Pause(true);
            Player.Pause(false);
            Player.Frame();
        }

        Assert.Contains(site, Application.openedURL);
        Assert.Equal(600, PlayerPrefsEncypted.getInstance().wallet);
        Assert.Equal("You have earned 500 cash", GameObject.Find("MessageText").GetComponent<Text>().text);
        Assert.False(GameObject.Find(button).GetComponent<Button>().interactable);
        Host.Restart();
        FreeCashManager.Init();
        Assert.Equal((byte)mask, FreeCashManager.socialUsedMask);
    }

    [Theory]
    [InlineData(0, 25, "3")]
    [InlineData(1, 23, "2")]
    [InlineData(7, 25, "2")]
    [InlineData(7, 23, "1")]
    public void CounterAndButtonsFollowTheSavedDailyBonusAndSocialBits(int mask, int hoursAgo, string count)
    {
        Host.Fresh();
        FreeCashManager.Init();
        FreeCashManager.socialUsedMask = (byte)mask;
        FreeCashManager.lastDailyBonus = DateTime.Now.AddHours(-hoursAgo);
        FreeCashManager.Save();
        Assert.DoesNotContain(FreeCashManager.lastDailyBonus.Ticks.ToString(), File.ReadAllText(Application.persistentDataPath + "/PlayerPrefs.json"));
        Host.Restart();
        Host.Load("MainMenu", MenuScene.Build);

        Assert.Equal(count, MenuScene.Count.GetComponent<Text>().text);
        Assert.Equal(new[] { hoursAgo >= 24, (mask & 1) == 0, (mask & 2) == 0, (mask & 4) == 0, (mask & 4) == 0 },
            new[] { On("DailyBonusButton"), On("Facebook"), On("Twitter"), On("VK"), On("GooglePlus") });
    }

    [Theory]
    [InlineData("another password", "3@5")]
    [InlineData(Pass, "3")]
    [InlineData(Pass, "x@5")]
    public void UnreadableFreeCashDataLeavesTheDefaults(string password, string stored)
    {
        Host.Fresh();
        SecurePlayerPrefs.SetString(Key, stored, password);
        FreeCashManager.Init();

        Assert.Equal(0, FreeCashManager.socialUsedMask);
        Assert.Equal(0, FreeCashManager.lastDailyBonus.Ticks);
        Assert.True(FreeCashManager.isDailyBonusEnabled());
    }

    static bool On(string button) => MenuScene.FreeCash.transform.Find(button).GetComponent<Button>().interactable;

    /// <summary>Level1 with a daily bonus block set (a copy of level 1's) holding the DailyBonus timer.</summary>
    static void DailyBonusLevel()
    {
        Level1Scene.Build();
        var blocks = GameObject.Find("Blocks").transform;
        var daily = UnityEngine.Object.Instantiate(blocks.Find("blocks_level1").gameObject);
        daily.name = "blocks_daily_bonus";
        daily.transform.SetParent(blocks, false);
        var timer = MenuScene.Go("Timer", GameObject.Find("GamePanel"), typeof(Text));
        timer.SetActive(false);
        var bonus = MenuScene.Go("DailyBonus", daily).AddComponent<DailyBonus>();
        bonus.toHide = new[] { GameObject.Find("Done") };
        bonus.toDisable = new[] { GameObject.Find("Pause").GetComponent<Button>() };
        bonus.timerLabel = timer.GetComponent<Text>();
        bonus.towerHeight = GameObject.Find("LevelController").GetComponent<ToweerHeight>();
    }
}
