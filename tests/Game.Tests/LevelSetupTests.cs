using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Job 8: level setup.
public class LevelSetupTests
{
    [Fact]
    public void Level1IsSetUpFromItsContainer()
    {
        Host.Fresh();
        Level(1);
        var lc = Get<LevelsController>();
        var th = lc.GetComponent<ToweerHeight>();

        Assert.True(lc.blocksContainer.Find("blocks_level1").gameObject.activeSelf);
        Assert.Equal(new[] { 1000, 2000, 1 }, new[] { th.targetHeight, th.targetMaxHeight, lc.GetComponent<LevelInfo>().levelIndex });
        Assert.True(lc.basement_sets.Find("set1").gameObject.activeSelf);
        Assert.False(lc.basement_set_default.gameObject.activeSelf);
        Assert.Same(lc.basement_sets.Find("set1/Basement"), th.basements[0]);
        Assert.Same(th.basements, lc.GetComponent<FreezingAppearence>().basements);
        Assert.Same(th.basements, lc.GetComponent<BlocksAppearence>().basements);
        Assert.Equal(2, lc.targets.childCount);
        Assert.Equal(-6f + 1000 / 415f + 0.25f, lc.targets.GetChild(0).position.y, 4);
        Assert.Equal(-6f + 2000 / 415f + 0.25f, lc.targets.GetChild(1).position.y, 4);
        Assert.True(lc.bg_back[0].activeSelf && lc.bg_middle[0].activeSelf && lc.bg_front[0].activeSelf);
        Assert.Equal(new Color(0.5f, 0.8f, 1f), Camera.main.backgroundColor);
        Assert.Equal(new Color(0.5f, 0.8f, 1f), GameObject.Find("BackgroundCamera").GetComponent<Camera>().backgroundColor);
        Assert.Equal("1", lc.levelIndexTextObj.GetComponent<Text>().text);
        Assert.Equal("Level 1", lc.levelIndexTextGameplayObj.GetComponent<Text>().text);
        Assert.True(lc.crane.activeSelf && lc.tutorial.activeSelf);
    }

    [Fact]
    public void LevelWithoutContainerSetsNothingUp()
    {
        Host.Fresh();
        Level(7, "blocks_level1");
        Player.Frame();
        var lc = Get<LevelsController>();

        Assert.False(lc.blocksContainer.Find("blocks_level1").gameObject.activeSelf);
        Assert.Equal("OldMarker", lc.targets.GetChild(0).name);
        Assert.Null(lc.GetComponent<ToweerHeight>().basements);
        Assert.Equal("", lc.levelIndexTextObj.GetComponent<Text>().text);
        Assert.False(lc.crane.activeSelf || lc.tutorial.activeSelf);
    }

    [Theory]
    [InlineData(-1, "blocks_daily_bonus")]
    [InlineData(-2, "blocks_crane_copter")]
    [InlineData(-3, "blocks_freezing_tool")]
    [InlineData(-4, "blocks_level1")]
    public void SpecialIndicesPickTheirContainers(int index, string container)
    {
        Host.Fresh();
        Level(index, container);
        var lc = Get<LevelsController>();

        Assert.True(lc.blocksContainer.Find(container).gameObject.activeSelf);
        Assert.Equal(index, lc.GetComponent<LevelInfo>().levelIndex);
        Assert.Equal("Level " + index, lc.levelIndexTextGameplayObj.GetComponent<Text>().text);
        Assert.False(lc.tutorial.activeSelf);
    }

    [Theory]
    [InlineData(9, 2, LevelsController.Backgrounds.CITY, false)]
    [InlineData(1, 5, LevelsController.Backgrounds.DESERT, true)]
    public void ConfigPicksBasementObstaclesBackgroundAndCrane(int basementSet, int obstacles, LevelsController.Backgrounds bg, bool crane)
    {
        Host.Fresh();
        Level(2, null, () =>
        {
            var lc = Get<LevelsController>();
            var config = lc.blocksContainer.Find("blocks_level2").GetComponent<BlocksLevelConfig>();
            config.basement_set = basementSet;
            config.obstacles_set = obstacles;
            config.bg = bg;
            config.craneRequired = crane;
            config.targetShift = 1.5f;
            Inactive("set2", lc.obstacles_sets);
            lc.bg_back = new[] { lc.bg_back[0], Inactive("BackCity", null) };
            lc.bg_middle = new[] { lc.bg_middle[0], Inactive("MiddleCity", null) };
            lc.bg_front = new[] { lc.bg_front[0], Inactive("FrontCity", null) };
        });
        var c = Get<LevelsController>();

        Assert.Equal(basementSet == 1, c.basement_sets.Find("set1").gameObject.activeSelf);
        Assert.Equal(basementSet != 1, c.basement_set_default.gameObject.activeSelf);
        Assert.Equal(basementSet == 1 ? "set1" : "BasementDefault", c.GetComponent<ToweerHeight>().basements[0].parent.name);
        Assert.Equal(obstacles == 2, c.obstacles_sets.Find("set2").gameObject.activeSelf);
        Assert.False(c.bg_back[0].activeSelf || c.bg_middle[0].activeSelf);
        Assert.Equal(bg == LevelsController.Backgrounds.CITY, c.bg_back[1].activeSelf && c.bg_middle[1].activeSelf && c.bg_front[1].activeSelf);
        Assert.NotEqual(new Color(0.5f, 0.8f, 1f), Camera.main.backgroundColor);
        Assert.Equal(crane, c.crane.activeSelf);
        Assert.Equal(1.5f, c.targets.GetChild(0).position.x);
    }

    [Theory]
    [InlineData(999, 1f, 1f)]
    [InlineData(1000, 0.2f, 1f)]
    [InlineData(2000, 0.2f, 0.2f)]
    public void StarsDimWhileTheTowerReachesThem(int height, float target, float record)
    {
        Host.Fresh();
        Level(2);
        var lc = Get<LevelsController>();
        var th = lc.GetComponent<ToweerHeight>();
        th.enableMesure = false;
        th.currentHeight = 2000;
        Player.Frame();

        th.currentHeight = height;
        Player.Frame();

        Assert.Equal(target, lc.targets.GetChild(0).GetComponent<SpriteRenderer>().color.a);
        Assert.Equal(record, lc.targets.GetChild(1).GetComponent<SpriteRenderer>().color.a);
        Assert.Equal(target < 1, lc.targets.GetChild(0).GetComponent<Star>().forceInvisible);
    }

    // The Level1 scene for the level, its block container renamed.
    internal static void Level(int index, string container = null, Action extra = null)
    {
        LevelsController.LevelIndex = index;
        Host.Load("Level1", () =>
        {
            Level1Scene.Build();
            GameObject.Find("Blocks").transform.Find("blocks_level1").name = container ?? "blocks_level" + index;
            if (extra != null)
                extra();
        });
    }

    internal static T Get<T>() where T : Component => GameObject.Find("LevelController").GetComponent<T>();

    static GameObject Inactive(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(false);
        return go;
    }
}
