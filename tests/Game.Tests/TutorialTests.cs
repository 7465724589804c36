using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static ToolsScene;
using Object = UnityEngine.Object;

// Job 19: tutorials.
public class TutorialTests
{
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Level1TutorialRunsItsFourStages(bool pressDone)
    {
        Host.Fresh();
        Host.Load("Level1", Level1Scene.Build);
        var tut = Object.FindObjectsOfType<Level1_TutorialBase>()[0];
        var basement = tut.baseTransform.gameObject;
        var blocks = Blocks();
        Assert.Equal(Text("TutorialLevel1Stage1Text"), tut.Message.Text);
        Assert.Same(basement.transform, tut.Arrow.transform.parent);

        Put(blocks[0], basement);
        Assert.Equal(Text("TutorialLevel1Stage2Text"), tut.Message.Text);
        Assert.Same(blocks[0].transform, tut.Arrow.transform.parent);

        Put(blocks[1], blocks[0]);
        Assert.False(tut.Arrow.gameObject.activeSelf);
        Assert.Equal(Text("TutorialLevel1Stage3Text"), tut.Message.Text);
        Assert.Equal("HeightTarget", tut.ArrowUI.transform.parent.name);

        Put(blocks[2], blocks[1]);
        Assert.False(tut.Message.gameObject.activeSelf || tut.ArrowUI.gameObject.activeSelf);
        Host.Run(1.5f);
        Assert.True(tut.Message.gameObject.activeSelf);
        Assert.Equal(Text("TutorialLevel1Stage4Text"), tut.Message.Text);
        Assert.Equal("Done", tut.ArrowUI.transform.parent.name);

        if (pressDone)
            Program.Click(GameObject.Find("Done"));
        else
            Host.Run(10, 0.5f);
        Assert.False(tut.Message.gameObject.activeSelf || tut.ArrowUI.gameObject.activeSelf);
    }

    [Fact]
    public void Level1TutorialSkipsABlockDestroyedWhileItWaits()
    {
        Host.Fresh();
        Host.Load("Level1", Level1Scene.Build);
        var tut = Object.FindObjectsOfType<Level1_TutorialBase>()[0];
        Put(Blocks()[0], tut.baseTransform.gameObject);
        Object.Destroy(Blocks()[0]);
        Host.Run(1.5f);
        Assert.Equal(Text("TutorialLevel1Stage2Text"), tut.Message.Text);
    }

    [Fact]
    public void TappingTheShownMessageRaisesItsOwnClickOnceAndClosesIt()
    {
        Host.Fresh();
        Host.Load("Level1", Level1Scene.Build);
        var tut = Object.FindObjectsOfType<Level1_TutorialBase>()[0];
        int clicks = 0, prefabClicks = 0;
        tut.Message.OnClickEvent += () => clicks++;
        tut.MessagePrefabRectTransform.GetComponent<TutorialMessage>().OnClickEvent += () => prefabClicks++;

        Program.Click(tut.Message.gameObject);
        Assert.Equal(new[] { 1, 0 }, new[] { clicks, prefabClicks });
        Assert.False(tut.Message.gameObject.activeSelf);
    }

    [Fact]
    public void CraneCopterDemoFromTheShopRunsItsFourStages()
    {
        Host.Fresh();
        var tut = Demo<CraneCopter_TutorialBase>("DemoCopter", -2);
        var button = GameObject.Find("CraneCopterDemoButton");
        var block = GameObject.Find("DemoBlock");
        Assert.Equal(Text("TutorialCraneCopterStage1Text"), tut.Message.Text);
        Assert.Same(button.transform, tut.ArrowUI.transform.parent);

        Program.Click(button);
        Host.Run(0.5f);
        Assert.Equal(Text("TutorialCraneCopterStage2Text"), tut.Message.Text);
        Assert.Same(block.transform, tut.Arrow.transform.parent);
        Assert.False(tut.ArrowUI.gameObject.activeSelf);

        Program.Drag(block, GameObject.Find("CraneCopter(Clone)").transform.position);
        Player.Frame();
        Assert.Equal(Text("TutorialCraneCopterStage3Text"), tut.Message.Text);
        Assert.Same(button.transform, tut.ArrowUI.transform.parent);

        Program.Click(button);
        Player.Frame();
        Assert.Equal(Text("TutorialCraneCopterStage4Text"), tut.Message.Text);
        Assert.Equal("Done", tut.ArrowUI.transform.parent.name);
        Assert.False(tut.Arrow.gameObject.activeSelf);

        Host.Run(60, 0.5f);
        Assert.False(tut.Message.gameObject.activeSelf || tut.ArrowUI.gameObject.activeSelf);
    }

    [Fact]
    public void FreezingToolDemoFromTheShopRunsItsTwoStages()
    {
        Host.Fresh();
        var tut = Demo<FreezingTool_TutorialBase>("DemoFreezing", -3);
        var button = GameObject.Find("FreezeDemoButton");
        Assert.Equal(Text("TutorialFreezingToolStage1Text"), tut.Message.Text);
        Assert.Same(button.transform, tut.ArrowUI.transform.parent);

        var block = GameObject.Find("DemoBlock");
        Program.Contact(block, GameObject.Find("Basement"));
        Program.Click(button);
        Player.Frame();
        Assert.True(FreezingAppearence.demoFreezingFlag && block.GetComponent<Block>().isFrozen);
        Assert.Equal(0, PlayerPrefsEncypted.getInstance().freezingTool);
        Assert.Equal(Text("TutorialFreezingToolStage2Text"), tut.Message.Text);
        Assert.Same(block.transform, tut.Arrow.transform.parent);
        Assert.Equal("Done", tut.ArrowUI.transform.parent.name);

        Host.Run(60, 0.5f);
        Assert.False(tut.Message.gameObject.activeSelf || tut.Arrow.gameObject.activeSelf || tut.ArrowUI.gameObject.activeSelf);
    }

    [Theory]
    [InlineData("MainMenu", true)]
    [InlineData("Shop", false)]
    public void DemosAreOfferedOnlyFromTheMenu(string scene, bool offered)
    {
        Host.Fresh();
        Player.Register("Level1", ToolsScene.Build);
        Host.Load(scene, BuildMenu);
        Assert.Equal(offered, GameObject.Find("DemoCopter").GetComponent<Button>().interactable);
        Assert.Equal(offered, GameObject.Find("DemoFreezing").GetComponent<Button>().interactable);

        Object.FindObjectsOfType<ToolsShop>()[0].DemoCranecopter();
        Player.Frame();

        Assert.Equal(offered ? "Level1" : scene, Application.loadedLevelName);
        Assert.Equal(offered ? -2 : 1, LevelsController.LevelIndex);
    }

    [Fact]
    public void StageListFaultsAreLoggedAndEndTheTutorial()
    {
        Host.Fresh();
        var errors = new List<string>();
        Application.logMessageReceived += (message, stack, type) => errors.Add(message);
        LevelsController.LevelIndex = -3;
        Host.Load("Level1", () =>
        {
            ToolsScene.Build();
            var tutorial = Object.FindObjectsOfType<LevelsController>()[0].blocksContainer.Find("blocks_freezing_tool/Demo").GetComponent<FreezingToolDemo>().tutorial;
            Object.DestroyImmediate(tutorial.transform.Find("stage2").gameObject);
            Child("Note", tutorial);
        });
        Assert.Contains("Tutorial stage 'Note' has no ITutorialItem implementations", errors);

        Program.Click(GameObject.Find("FreezeDemoButton"));
        Player.Frame();

        Assert.Contains("Stage 'stage2' was not fount in sages list", errors);
        Assert.False(Object.FindObjectsOfType<FreezingTool_TutorialBase>()[0].Message.gameObject.activeSelf);
    }

    [Fact]
    public void OlderTutorialRunsStagesOneToFive()
    {
        Host.Fresh();
        Host.Load("Level1", BuildOlderTutorial);
        var box = GameObject.Find("TutorialContainer");
        var text = box.transform.Find("MsgButton/Text").GetComponent<Text>();
        var arrow = GameObject.Find("Arrow(Clone)").transform;
        var arrowUI = box.transform.Find("ArrowUI(Clone)");
        var basement = GameObject.Find("Basement");
        var blocks = Blocks();
        Assert.Equal(Text("TutorialLevel1Stage1Text"), text.text);
        Assert.Equal(new Vector3(-2, -6, 0), arrow.position);

        Put(blocks[0], basement);
        Assert.Equal(Text("TutorialLevel1Stage2Text"), text.text);
        Assert.Equal(new Vector3(0.5f, -5, 0), arrow.position);

        Put(blocks[1], blocks[0]);
        Assert.Equal(Text("TutorialLevel1Stage3Text"), text.text);
        Assert.False(arrow.gameObject.activeSelf);
        Assert.True(arrowUI.gameObject.activeSelf);

        Put(blocks[2], blocks[1]);
        Assert.False(box.activeSelf);
        Host.Run(1.5f);
        Assert.True(box.activeSelf);
        Assert.Equal(Text("TutorialLevel1Stage4Text"), text.text);
        Assert.Equal(GameObject.Find("Done").transform.position + new Vector3(50, -50, 0), arrowUI.position);

        Host.Run(10, 0.5f);
        Assert.False(box.activeSelf);
    }

    static string Text(string key)
    {
        return Localization.getInstance().Strings[key];
    }

    static GameObject[] Blocks()
    {
        return new[] { GameObject.Find("Block1"), GameObject.Find("Block2"), GameObject.Find("Block3") };
    }

    // Drags the block onto the one below and sends the landing.
    static void Put(GameObject block, GameObject below)
    {
        Program.Drag(block, below.transform.position + new Vector3(0, 1, 0));
        Program.Contact(block, below);
        Player.Frame();
        Player.Frame();
    }

    static T Demo<T>(string button, int level) where T : TutorialBase
    {
        Player.Register("Level1", ToolsScene.Build);
        Host.Load("MainMenu", BuildMenu);
        Program.Click(GameObject.Find(button));
        Player.Frame();
        Assert.Equal(level, LevelsController.LevelIndex);
        Assert.Null(GameObject.Find("FreezeButton") ?? GameObject.Find("BlocksButton"));
        Assert.False(GameObject.Find("Pause").GetComponent<Button>().interactable);
        return Object.FindObjectsOfType<T>()[0];
    }

    static void BuildMenu()
    {
        var shop = new GameObject("Shop", typeof(RectTransform));
        var confirm = Child("ConfirmPanel", shop);
        confirm.AddComponent<MessagePanel>();
        confirm.SetActive(false);
        var wallet = Child("Wallet", shop);
        wallet.AddComponent<PlayerGoods>().walletTextTransform = Child("WalletText", wallet, typeof(Text)).transform;
        shop.AddComponent<TabView>().panels = new[] { Child("ToolsTab", shop) };
        var tools = shop.AddComponent<ToolsShop>();
        tools.confirmPanelObj = confirm;
        tools.walletObj = wallet;
        tools.buttonBuyCranecopterObj = Child("BuyCranecopter", shop, typeof(Button));
        tools.cranecopterTextObj = Child("CranecopterCount", shop, typeof(Text));
        tools.freezingToolTextObj = Child("FreezingToolCount", shop, typeof(Text));
        var demos = shop.AddComponent<DemoButtonsRestriction>();
        demos.demo1 = Button("DemoCopter", shop, tools.DemoCranecopter).GetComponent<Button>();
        demos.demo2 = Button("DemoFreezing", shop, tools.DemoFreezingTool).GetComponent<Button>();
    }

    // Level1 with the older tutorial in place of the staged one.
    static void BuildOlderTutorial()
    {
        Level1Scene.Build();
        var level = Object.FindObjectsOfType<LevelsController>()[0];
        var staged = level.tutorial.GetComponent<Level1_TutorialBase>();
        var height = level.GetComponent<ToweerHeight>();
        var box = Child("TutorialContainer", staged.CanvasRectTransform.gameObject, typeof(RectTransform));
        var message = box.AddComponent<MessageButton>();
        Child("Text", Button("MsgButton", box, message.OnClick), typeof(Text));
        var old = new GameObject("OlderTutorial");
        old.SetActive(false);
        var t = old.AddComponent<Tutorial>();
        t.TutorialComtainerObj = box;
        t.TextHeightTargetValueGameObject = height.textTargetTransform.gameObject;
        t.DoneButtonGameObject = height.doneButton;
        t.BasementGameObject = staged.baseTransform.gameObject;
        t.TowerHeightOwner = level.gameObject;
        t.ArrowUiPrefab = staged.ArrowUIPrefabRectTransform;
        t.ArrowSpritePrefab = staged.ArrowPrefabTransform;
        t.Canvas = staged.CanvasRectTransform.GetComponent<Canvas>();
        Object.DestroyImmediate(level.tutorial);
        level.tutorial = old;
    }
}
