using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// Job 17: crane copter.
public class CraneCopterTests
{
    [Fact]
    public void OwnedCopterFliesInCarriesABlockAndDropsIt()
    {
        Host.Fresh();
        var cc = CallCopter(0.25f - 1 / 60f);
        float x = -7.68f * 1920 / 1080 / 2;
        Assert.Equal(new Vector3(x, 7.68f - 3.84f / 2, -3), cc.transform.position);
        Assert.Same(GameObject.Find("Playground").transform, cc.transform.parent);
        Assert.False(GameObject.Find("Counter"));
        Host.Run(0.25f);
        Assert.Equal(new Vector3(x, 3.84f, -5), cc.transform.position);

        // Drag the copter by the pointer.
        var to = Camera.main.WorldToScreenPoint(new Vector3(-3, 3, 0));
        Player.Pointer(Camera.main.WorldToScreenPoint(cc.transform.position), true);
        Player.Frame();
        Player.Pointer(to, true);
        Player.Frame();
        Player.Pointer(to, false);
        Player.Frame();
        Assert.Equal(new Vector3(-3, 3, 0), cc.transform.position);

        var block = GameObject.Find("Block1");
        var level = block.transform.parent;
        Program.Drag(block, cc.transform.position);
        Assert.Same(block.transform, Cranecopter.block);
        Assert.Same(cc.container, block.transform.parent);
        Assert.Equal(new Vector3(-3, cc.hookRenderer.bounds.min.y - 0.5f, 0), block.transform.position);
        Assert.Equal(new Color(1, 0, 0, 200 / 255f), cc.buttonImage.color);

        Program.Click(GameObject.Find("CraneCopterButton"));
        Assert.Null(Cranecopter.block);
        Assert.Same(level, block.transform.parent);
        Assert.True(block.GetComponent<Collider2D>().enabled);
        Assert.False(block.GetComponent<Rigidbody2D>().isKinematic);
        Assert.Equal(Color.green, cc.buttonImage.color);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void WithoutCopterTheButtonOffersTheToolsShop(bool ok)
    {
        Host.Fresh();
        Host.Load("Level1", ToolsScene.Build);
        Program.Click(GameObject.Find("CraneCopterButton"));

        var confirm = GameObject.Find("ConfirmPanel");
        Assert.Equal("You have no crane copter. Open the tools shop?", confirm.transform.Find("Panel/MessageText").GetComponent<Text>().text);
        Program.Click(confirm.transform.Find(ok ? "OK" : "Cancel").gameObject);

        Assert.False(confirm.activeSelf);
        Assert.Null(confirm.GetComponent<MessagePanel>().OnMessagePanelOk);
        Assert.Equal(ok, GameObject.Find("ToolsTab") != null);
        Assert.Equal(!ok, GameObject.Find("GamePanel") != null);
        Assert.Null(GameObject.Find("CraneCopter(Clone)"));
    }

    [Fact]
    public void BusyCopterLetsASecondBlockFallAndPickingTheHungOneFreesIt()
    {
        Host.Fresh();
        var cc = CallCopter(0.5f);
        var first = GameObject.Find("Block1");
        var second = GameObject.Find("Block2");
        var level = second.transform.parent;
        Program.Drag(first, cc.transform.position);

        Program.Drag(second, cc.transform.position);
        Assert.Same(first.transform, Cranecopter.block);
        Assert.Same(level, second.transform.parent);
        Assert.True(second.GetComponent<Collider2D>().enabled);

        Program.Drag(first, new Vector3(0, -5.5f, 0));
        Assert.Null(Cranecopter.block);
        Assert.False(cc.isBusy);
        Assert.Same(level, first.transform.parent);
    }

    static Cranecopter CallCopter(float wait)
    {
        PlayerPrefsEncypted.getInstance().craneCopter = 1;
        Host.Load("Level1", ToolsScene.Build);
        Program.Click(GameObject.Find("CraneCopterButton"));
        Player.Frame(wait);
        return GameObject.Find("CraneCopter(Clone)").GetComponent<Cranecopter>();
    }
}

// Level1 with the crane copter, the confirm panel's buttons and the demo levels -2 and -3.
static class ToolsScene
{
    public static void Build()
    {
        Level1Scene.Build();
        var level = Object.FindObjectsOfType<LevelsController>()[0];
        var freezing = level.GetComponent<FreezingAppearence>();
        var panel = level.GetComponent<GameUIEvents>().gamePanel;
        var l1 = level.tutorial.GetComponent<Level1_TutorialBase>();
        var confirm = freezing.confirmPanelObj;
        Button("OK", confirm, confirm.GetComponent<MessagePanel>().OK);
        Button("Cancel", confirm, confirm.GetComponent<MessagePanel>().Cancel);

        var copter = Level1Scene.Sprite(Player.Prefab(new GameObject("CraneCopter")), 3, 2);
        copter.tag = "CraneCopter";
        copter.AddComponent<Collider2D>();
        var cc = copter.AddComponent<Cranecopter>();
        cc.frameRenderer = copter.GetComponent<SpriteRenderer>();
        cc.hookRenderer = Level1Scene.Sprite(Child("Hook", copter), 0.5f, 0.5f).GetComponent<SpriteRenderer>();
        cc.hookRenderer.transform.localPosition = new Vector3(0, -1.5f, 0);
        cc.container = Child("Container", copter).transform;

        var ca = level.gameObject.AddComponent<CranecopterAppearence>();
        ca.shop = freezing.shop;
        ca.confirmPanelObj = confirm;
        ca.cranecopterTextObj = Child("CraneCopterCount", panel, typeof(Text));
        ca.cranecopterPrefab = copter;
        ca.playGround = new GameObject("Playground");
        ca.cranecopterButton = Button("CraneCopterButton", panel, ca.OnButtonCranecopterClick);
        ca.cranecopterCounter = Child("Counter", ca.cranecopterButton);
        ca.blocksContainer = level.blocksContainer;

        var hide = new[] { ca.cranecopterButton, panel.transform.Find("BlocksButton").gameObject, panel.transform.Find("FreezeButton").gameObject };
        var disable = new[] { panel.transform.Find("Pause").GetComponent<Button>() };
        var done = (RectTransform)panel.transform.Find("Done");

        var copterLevel = Level(level, "blocks_crane_copter");
        var copterBlock = Block(copterLevel, -6);
        var copterDemo = Button("CraneCopterDemoButton", panel, ca.CraneCopterShow);
        copterDemo.SetActive(false);
        var ct = Tutorial<CraneCopter_TutorialBase>(l1);
        var c1 = Child("stage1", ct);
        c1.AddComponent<CraneCopter_TutorialStage1>().craneCopterButton = (RectTransform)copterDemo.transform;
        Child("stage2", ct).AddComponent<CraneCopter_TutorialStage2>().blockObject = copterBlock;
        var c3 = Child("stage3", ct).AddComponent<CraneCopter_TutorialStage3>();
        c3.blockObject = copterBlock;
        c3.craneCopterButton = (RectTransform)copterDemo.transform;
        Child("stage4", ct).AddComponent<CraneCopter_TutorialStage4>().doneButtonRectTransform = done;
        ct.GetComponent<TutorialBase>().initialStage = c1;
        var cd = Child("Demo", copterLevel).AddComponent<CraneCopterDemo>();
        cd.toHide = hide;
        cd.toDisable = disable;
        cd.craneCopterButton = copterDemo;
        cd.tutorial = ct;

        var freezeLevel = Level(level, "blocks_freezing_tool");
        var freezeBlock = Block(freezeLevel, 0);
        var freezeDemo = Button("FreezeDemoButton", panel, freezing.FreezeDemo);
        freezeDemo.SetActive(false);
        var ft = Tutorial<FreezingTool_TutorialBase>(l1);
        var f1 = Child("stage1", ft);
        f1.AddComponent<FreezingTool_TutorialStage1>().freezingToolButton = (RectTransform)freezeDemo.transform;
        var f2 = Child("stage2", ft).AddComponent<FreezingTool_TutorialStage2>();
        f2.blockObject = freezeBlock;
        f2.doneButtonRectTransform = done;
        ft.GetComponent<TutorialBase>().initialStage = f1;
        var fd = Child("Demo", freezeLevel).AddComponent<FreezingToolDemo>();
        fd.toHide = hide;
        fd.toDisable = disable;
        fd.freezingToolButton = freezeDemo;
        fd.tutorial = ft;
    }

    public static GameObject Child(string name, GameObject parent, params Type[] components)
    {
        return Level1Scene.Make(name, parent.transform, components);
    }

    public static GameObject Button(string name, GameObject parent, UnityAction call)
    {
        var go = Child(name, parent, typeof(Image), typeof(Button));
        Level1Scene.Wire(go, call);
        return go;
    }

    // An inactive tutorial with the level 1 tutorial's canvas, foreground and prefabs.
    static GameObject Tutorial<T>(Level1_TutorialBase like) where T : TutorialBase
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        var t = go.AddComponent<T>();
        foreach (var f in typeof(T).GetFields())
            if (f.DeclaringType == typeof(T))
                f.SetValue(t, typeof(Level1_TutorialBase).GetField(f.Name).GetValue(like));
        return go;
    }

    static GameObject Level(LevelsController level, string name)
    {
        var go = Child(name, level.blocksContainer.gameObject);
        go.SetActive(false);
        go.AddComponent<BlocksLevelConfig>();
        return go;
    }

    static GameObject Block(GameObject level, float x)
    {
        var block = (GameObject)Object.Instantiate(level.transform.parent.Find("blocks_level1/Block1").gameObject);
        block.name = "DemoBlock";
        block.transform.SetParent(level.transform, false);
        block.transform.position = new Vector3(x, -5.5f, 0);
        return block;
    }
}
