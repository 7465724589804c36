using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Jobs 6 and 7: level select and loading.
public class LevelSelectTests
{
    [Fact]
    public void LevelGridUnlocksUpToMaxLevelInPageOrderAndLoadsTheChosenLevel()
    {
        Host.Fresh();
        LoadMenu(3);

        Assert.Equal("1/3", MenuScene.PageLabel.text);
        Assert.Equal(new[] { "1", "2", "-", "-", "-", "-", "3", "-", "-", "-", "-", "-" }, Labels(MenuScene.Grid));
        Program.Click(MenuScene.Grid.GetChild(6).gameObject);

        Assert.Equal(3, LevelsController.LevelIndex);
        Assert.Equal(MenuWindows.Levels, GameStatics.menuWidow);
        Assert.Equal("Loading", Application.loadedLevelName);
        Player.Frame();
        Player.Frame();
        Assert.Equal("Level1", Application.loadedLevelName);
    }

    [Theory]
    [InlineData(20)]
    [InlineData(21)]
    public void EveryPageIsFullSoEachLevelKeepsItsPagePosition(int maxLevel)
    {
        Host.Fresh();
        LoadMenu(maxLevel);
        var lv = MenuScene.Grid.parent.GetComponent<LevelsView>();
        lv.levelsCount = 20;
        lv.columns = 3;
        lv.Apply();
        lv.Build();

        Assert.Equal("1 2 3 7 8 9 13 14 15 19 20 - 4 5 6 10 11 12 16 17 18 - - -", string.Join(" ", Labels(MenuScene.Grid)));
    }

    [Theory]
    [InlineData(2, "next", 0)]
    [InlineData(2, "next, no wrap", 2)]
    [InlineData(0, "prev", 2)]
    [InlineData(0, "prev, no wrap", 0)]
    [InlineData(1, "select 3", 1)]
    public void PagerPagesAndItsLabelAndRadioFollow(int from, string call, int page)
    {
        Host.Fresh();
        LoadMenu(3);
        MenuScene.Radio.GetComponent<RadioGroup>().Create(3);
        var pager = MenuScene.Pager;
        pager.PageSelect(from);
        if (call == "next") pager.PageNext();
        if (call == "next, no wrap") pager.PageNext(false);
        if (call == "prev") pager.PagePrev();
        if (call == "prev, no wrap") pager.PagePrev(false);
        if (call == "select 3") MenuScene.Radio.GetComponent<PagerRadioGroup>().PageSelect(3);
        Host.Run(2f);

        Assert.Equal(page + 1 + "/3", MenuScene.PageLabel.text);
        Assert.Equal(Enumerable.Range(0, 3).Select(i => i == page), MenuScene.Radio.GetComponentsInChildren<Toggle>(false).Select(t => t.isOn));
        Assert.Equal(-100 - 200 * page, MenuScene.Grid.localPosition.x, 2);
    }

    [Fact]
    public void DragEndSnapsToTheNearestPageAndAShortDragClicksTheButtonUnderIt()
    {
        Host.Fresh();
        LoadMenu(3);
        MenuScene.Grid.localPosition = new Vector3(-480, 0, 0);
        Drag(new Vector2(900, 500), new Vector2(400, 500), null);
        Host.Run(2f);
        Assert.Equal("3/3", MenuScene.PageLabel.text);
        Assert.Equal(-500f, MenuScene.Grid.localPosition.x, 2);

        Drag(new Vector2(900, 500), new Vector2(890, 500), MenuScene.Grid.GetChild(1).GetChild(0).gameObject);
        Assert.Equal(2, LevelsController.LevelIndex);
    }

    [Fact]
    public void RadioGroupCreateReplacesItsToggles()
    {
        Host.Fresh();
        LoadMenu(1);
        var radio = MenuScene.Radio.GetComponent<RadioGroup>();
        radio.Create(3);
        radio.Create(2);
        Player.Frame();

        Assert.Equal(radio.toggles, Object.FindObjectsOfType<Toggle>().Select(t => t.gameObject));
        Assert.Equal(new[] { -150f, 0f }, radio.toggles.Select(t => t.transform.localPosition.x));
        Assert.Equal(new[] { true, false }, radio.toggles.Select(t => t.GetComponent<Toggle>().isOn));
    }

    [Theory]
    [InlineData(3, "1 2 3 - -")]
    [InlineData(6, "1 2 3 4 5")]
    public void PlainLevelListUnlocksUpToMaxLevelAndLoadsTheChosenOne(int maxLevel, string labels)
    {
        Host.Fresh();
        GameStatics.levelsCount = 5;
        PlayerPrefsEncypted.getInstance().maxLevel = maxLevel;
        Register();
        Levels list = null;
        Host.Load("Levels", () =>
        {
            list = MenuScene.Go("List", null, typeof(GridLayoutGroup)).AddComponent<Levels>();
            list.levelUnlockedButton = MenuScene.LevelButton();
            list.levelLockedButton = Player.Prefab(new GameObject("Locked", typeof(RectTransform)));
        });

        Assert.Equal(labels, string.Join(" ", Labels(list.transform)));
        Program.Click(list.transform.GetChild(1).gameObject);
        Assert.Equal(2, LevelsController.LevelIndex);
        Assert.Equal("Loading", Application.loadedLevelName);
    }

    [Theory]
    [InlineData("Level1", "Level1")]
    [InlineData(null, "MainMenu")]
    public void LoadingSceneLoadsTheTargetAndFillsTheBar(string target, string loaded)
    {
        Host.Fresh();
        Register();
        Player.Register("MainMenu", () => new GameObject("Menu"));
        if (target == null)
            SceneManager.LoadScene("Loading");
        else
            Loading.Load(target);
        Player.Frame();
        Assert.Equal("Loading", Application.loadedLevelName);
        var bar = (RectTransform)GameObject.Find("ProgressBar").transform;
        Player.Frame();
        Player.Frame();

        Assert.Equal(loaded, Application.loadedLevelName);
        Assert.Equal(800f, bar.sizeDelta.x);
    }

    static void Register()
    {
        Player.Register("Loading", Level1Scene.BuildLoading);
        Player.Register("Level1", () => new GameObject("Level"));
    }

    static void LoadMenu(int maxLevel)
    {
        PlayerPrefsEncypted.getInstance().maxLevel = maxLevel;
        Register();
        Host.Load("MainMenu", MenuScene.Build);
        Program.Click(GameObject.Find("Play"));
    }

    static string[] Labels(Transform t) => t.Cast<Transform>().Select(c => c.GetComponent<Button>() ? c.GetComponentInChildren<Text>().text : "-").ToArray();

    static void Drag(Vector2 from, Vector2 to, GameObject hit)
    {
        var pager = MenuScene.Pager;
        ((IDragHandler)pager).OnDrag(new PointerEventData { position = from });
        ((IEndDragHandler)pager).OnEndDrag(new PointerEventData { position = to, pointerPressRaycast = new RaycastResult { gameObject = hit } });
    }
}
