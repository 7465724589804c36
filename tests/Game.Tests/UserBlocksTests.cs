using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// Job 16: player's blocks.
public class UserBlocksTests
{
    [Fact]
    public void PickedBlockDropsUnderAParachuteAndTheCountIsSaved()
    {
        Host.Fresh();
        var p = PlayerPrefsEncypted.getInstance();
        p.AddBlock(1);
        p.AddBlock(1);
        p.AddBlock(0);
        Host.Load("Level1", Level1Scene.Build);
        var panel = Object.FindObjectsOfType<GameUIEvents>()[0].userBlocksObj;
        var grid = panel.GetComponent<UserBlocks>().gridLayoutObj.transform;

        Program.Click(GameObject.Find("BlocksButton"));
        Assert.True(panel.activeSelf);
        Assert.Equal(new[] { "2", "1" }, Counts(grid));
        Assert.Equal("3", GameObject.Find("BlocksTotal").GetComponent<Text>().text);
        var wide = panel.GetComponent<UserBlocks>().blocksCollectionPrefab.GetComponent<BlocksCollection>().blocks[1];
        Assert.Same(wide.GetComponent<SpriteRenderer>().sprite, grid.GetChild(0).GetComponentInChildren<Image>().sprite);

        Program.Click(grid.GetChild(0).gameObject);
        Assert.False(panel.activeSelf);
        var clone = GameObject.Find("WideBlock(Clone)");
        var parachute = GameObject.Find("Parachute(Clone)");
        Assert.Same(GameObject.Find("Blocks").transform, clone.transform.parent);
        Assert.Equal(15.36f + 0.5f, clone.transform.position.y, 3);
        Assert.InRange(Mathf.Abs(clone.transform.position.x), 2 + 2, 27.31f);
        Assert.Equal(clone.transform.position + new Vector3(0, 0.5f, 0), parachute.transform.position);
        Assert.Same(parachute.GetComponent<Rigidbody2D>(), clone.GetComponent<DistanceJoint2D>().connectedBody);
        Assert.Equal("2", GameObject.Find("BlocksCount").GetComponent<Text>().text);

        Program.Click(GameObject.Find("BlocksButton"));
        Assert.Equal(new[] { "1", "1" }, Counts(grid));
        Host.Restart();
        Assert.Equal(2, PlayerPrefsEncypted.getInstance().CountBlocks());
        Assert.Equal(1, PlayerPrefsEncypted.blocks[1]);
    }

    [Fact]
    public void ReopeningAfterTheLastPageEmptiedShowsTheFirstPage()
    {
        Host.Fresh();
        PlayerPrefsEncypted.getInstance().AddBlock(0);
        PlayerPrefsEncypted.getInstance().AddBlock(1);
        Host.Load("Level1", Level1Scene.Build);
        var ub = Object.FindObjectsOfType<GameUIEvents>()[0].userBlocksObj.GetComponent<UserBlocks>();
        ub.gridLayoutObj.GetComponent<GridLayoutGroup>().constraintCount = 1;
        ub.formWidth = 100;
        Program.Click(GameObject.Find("BlocksButton"));
        var first = ub.pager.content.localPosition;
        ub.pager.PageNext();
        Host.Run(1);
        Program.Click(ub.gridLayoutObj.transform.GetChild(1).gameObject);

        Program.Click(GameObject.Find("BlocksButton"));
        Assert.Equal(first, ub.pager.content.localPosition);
    }

    [Fact]
    public void LeavingWithoutAPickRestoresTheBanners()
    {
        Host.Fresh();
        PlayerPrefsEncypted.getInstance().AddBlock(0);
        Host.Load("Level1", () => { Level1Scene.Build(); new GameObject("Ads").AddComponent<AdMob>(); });
        Program.Click(GameObject.Find("BlocksButton"));
        Assert.False(AdMob.topBannerView.IsShown);

        Player.Key(KeyCode.Escape);
        Player.Frame();
        Assert.True(AdMob.topBannerView.IsShown);
    }

    [Theory]
    [InlineData("Parachute", true)]
    [InlineData("Ground", false)]
    public void FirstContactShedsTheParachuteUnlessItIsTheParachute(string tag, bool kept)
    {
        Host.Fresh();
        PlayerPrefsEncypted.getInstance().AddBlock(0);
        Host.Load("Level1", Level1Scene.Build);
        Program.Click(GameObject.Find("BlocksButton"));
        Program.Click(GameObject.Find("UserBlockButton(Clone)"));
        var block = GameObject.Find("Block(Clone)");
        var parachute = GameObject.Find("Parachute(Clone)");

        Program.Contact(block, tag == "Parachute" ? parachute : GameObject.Find(tag));
        Player.Frame();

        Assert.Equal(kept, parachute != null);
        Assert.Equal(kept, block.GetComponent<DistanceJoint2D>() != null);
        Assert.Equal(kept ? 0.05f : 1, block.GetComponent<Rigidbody2D>().gravityScale);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void RopeLineFollowsBothEndsUntilDestroyed(bool joint)
    {
        Host.Fresh();
        GameObject a = null, b = null;
        Host.Load("Rope", () =>
        {
            var cam = new GameObject("Main Camera", typeof(Camera));
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 0, -10);
            cam.AddComponent<LineConnectorCamera>().lineMaterial = new Material("");
            a = new GameObject("Hook", typeof(Rigidbody2D));
            a.transform.position = new Vector3(1, 2, 0);
            b = new GameObject("Load", typeof(Rigidbody2D));
            b.transform.position = new Vector3(3, -1, 0);
            if (joint)
                a.AddComponent<LineConnectorDistanceJoint>().GetComponent<DistanceJoint2D>().connectedBody = b.GetComponent<Rigidbody2D>();
            else
                a.AddComponent<LineConnector>().otherTransform = b.transform;
        });
        Assert.Equal(new[] { new Vector3(1, 2, 0), new Vector3(3, -1, 0) }, Line());

        b.transform.position = new Vector3(-4, 5, 0);
        Player.Frame();
        Assert.Equal(new[] { new Vector3(1, 2, 0), new Vector3(-4, 5, 0) }, Line());

        Object.Destroy(a);
        Player.Frame();
        Assert.Empty(Lines());
    }

    [Fact]
    public void DistanceJointRendererDrawsOneLinePerJoint()
    {
        Host.Fresh();
        GameObject a = null, b = null;
        Host.Load("Rope", () =>
        {
            var prefab = Player.Prefab(new GameObject("Line"));
            prefab.AddComponent<LineRenderer>();
            a = new GameObject("Hook");
            a.transform.position = new Vector3(1, 1, 0);
            a.AddComponent<DistanceJointRenderer>().LineRendererPrefab = prefab;
            var left = new GameObject("Left", typeof(Rigidbody2D));
            left.transform.position = new Vector3(-2, 3, 0);
            a.GetComponent<DistanceJoint2D>().connectedBody = left.GetComponent<Rigidbody2D>();
            var right = a.AddComponent<DistanceJoint2D>();
            right.anchor = new Vector2(0.5f, 0);
            right.connectedAnchor = new Vector2(0, 1);
            b = new GameObject("Right", typeof(Rigidbody2D));
            right.connectedBody = b.GetComponent<Rigidbody2D>();
        });
        b.transform.position = new Vector3(4, -2, 0);
        Player.Frame();

        var lines = a.GetComponentsInChildren<LineRenderer>(false);
        Assert.Equal(2, lines.Length);
        Assert.Equal(new[] { new Vector3(1, 1, 0), new Vector3(-2, 3, 0) }, Positions(lines[0]));
        Assert.Equal(new[] { new Vector3(1.5f, 1, 0), new Vector3(4, -1, 0) }, Positions(lines[1]));
    }

    static string[] Counts(Transform grid)
    {
        return Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).Find("CountText").GetComponent<Text>().text).ToArray();
    }

    static LineConnectorCamera.Line[] Lines()
    {
        var lines = (IDictionary)typeof(LineConnectorCamera).GetField("lines", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        return lines.Values.Cast<LineConnectorCamera.Line>().ToArray();
    }

    static Vector3[] Line()
    {
        var line = Assert.Single(Lines());
        return new[] { line.startPoint, line.endPoint };
    }

    static Vector3[] Positions(LineRenderer line)
    {
        return (Vector3[])typeof(LineRenderer).GetField("m_Positions", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(line);
    }
}
