using System.Linq;
using UnityEngine;
using Xunit;

// Job 22: helpers and effects.
public class HelperTests
{
    [Theory]
    [InlineData(0)]
    [InlineData(3)]
    public void BlurDownSamplesThenBlursInTurnsIntoTheCameraTarget(int iterations)
    {
        Host.Fresh();
        BlurEffect blur = null;
        Host.Load("Blur", () =>
        {
            blur = Cam().AddComponent<BlurEffect>();
            blur.iterations = iterations;
        });

        var b = Graphics.blits;
        Assert.True(blur.enabled);
        Assert.Equal(iterations + 2, b.Count);
        Assert.Equal(new[] { Screen.width, Screen.height, Screen.width / 4, Screen.height / 4 }, new[] { b[0][0].width, b[0][0].height, b[0][1].width, b[0][1].height });
        for (int i = 1; i < b.Count; i++)
            Assert.Same(b[i - 1][1], b[i][0]);
        Assert.Null(b[b.Count - 1][1]);
    }

    [Theory]
    [InlineData(0, 0, true)]
    [InlineData(9.2f, 0, true)]
    [InlineData(20, 0, false)]
    [InlineData(0, -20, false)]
    public void RendererIsVisibleOnlyWhenItsBoundsTouchTheView(float x, float z, bool visible)
    {
        Host.Fresh();
        SpriteRenderer sprite = null;
        Host.Load("View", () =>
        {
            Cam();
            var go = new GameObject("Block");
            go.transform.position = new Vector3(x, 0, z);
            sprite = go.AddComponent<SpriteRenderer>();
            sprite.sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), 100);
        });

        Assert.Equal(visible, sprite.IsVisibleFrom(Camera.main));
    }

    [Fact]
    public void ObjectArrayBuildsGrowsTrimsAndClearsAHingedChain()
    {
        Host.Fresh();
        ObjectArray array = null;
        Host.Load("Chain", () =>
        {
            var item = Player.Prefab(new GameObject("Segment"));
            item.AddComponent<HingeJoint2D>();
            array = new GameObject("Chain").AddComponent<ObjectArray>();
            array.item = item;
            array.count = 4;
        });

        array.Build();
        AssertChain(array, 4);
        array.count = 2;
        array.Build();
        AssertChain(array, 2);
        array.count = 3;
        array.Build();
        AssertChain(array, 3);
        array.Clear();
        Assert.Equal(0, array.transform.childCount);
    }

    [Fact]
    public void Test1SlowsTimeForOneUnscaledSecondThenRunsAtNormalSpeedForOne()
    {
        Host.Fresh();
        Host.Load("Slow", () => new GameObject("Test").AddComponent<Test1>());

        for (int round = 0; round < 2; round++)
        {
            Assert.Equal(0.1f, Time.timeScale);
            Host.Run(1.2f, 0.3f);
            Assert.Equal(1f, Time.timeScale);
            Host.Run(1.2f, 0.3f);
        }
    }

    [Fact]
    public void ReporterGUIDrawsTheReporterLogInOnGUI()
    {
        Host.Fresh();
        Host.Load("Log", () =>
        {
            var go = new GameObject("Reporter");
            go.AddComponent<ReporterGUI>();
            go.AddComponent<Reporter>();
        });

        Debug.Log("tower up");
        Player.Frame();

        Assert.Contains("Log: tower up", GUI.labels);
    }

    static void AssertChain(ObjectArray array, int count)
    {
        var t = array.transform;
        Assert.Equal(count, t.childCount);
        for (int i = 0; i < count; i++)
        {
            Assert.Equal(new Vector3(0, -i, 0), t.GetChild(i).localPosition);
            var body = t.GetChild(i).GetComponent<HingeJoint2D>().connectedBody;
            if (i == 0)
                Assert.Null(body);
            else
                Assert.Same(t.GetChild(i - 1).GetComponent<Rigidbody2D>(), body);
        }
    }

    static GameObject Cam()
    {
        var go = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        go.transform.position = new Vector3(0, 0, -10);
        return go;
    }
}
