using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Job 18: freezing tool.
public class FreezingTests
{
    [Fact]
    public void ToolFreezesTheBlocksConnectedToTheBasements()
    {
        Host.Fresh();
        PlayerPrefsEncypted.getInstance().freezingTool = 2;
        Host.Load("Level1", Level1Scene.Build);
        var b1 = GameObject.Find("Block1");
        var b2 = GameObject.Find("Block2");
        var b3 = GameObject.Find("Block3");
        Program.Contact(b1, GameObject.Find("Basement"));
        Program.Contact(b2, b1);
        Program.Contact(b3, GameObject.Find("Ground"));

        Program.Click(GameObject.Find("FreezeButton"));
        Assert.True(b1.GetComponent<Block>().isFrozen && b2.GetComponent<Block>().isFrozen);
        Assert.False(b3.GetComponent<Block>().isFrozen);
        Assert.Null(b1.GetComponent<Rigidbody2D>());
        Assert.Null(b2.GetComponent<Rigidbody2D>());
        Assert.NotNull(b3.GetComponent<Rigidbody2D>());
        Assert.Equal("1", GameObject.Find("FreezingToolCount").GetComponent<Text>().text);
        Assert.True(GameObject.Find("IceSmoke"));

        Host.Run(2.5f - 1 / 60f);
        Assert.Equal(0.5f, Ice(b2).color.a, 2);
        Assert.True(GameObject.Find("IceSmoke"));
        Host.Run(2.6f);
        Assert.Equal(1f, Ice(b2).color.a);
        Assert.False(Ice(b3).gameObject.activeSelf);
        Assert.Null(GameObject.Find("IceSmoke"));

        Host.Restart();
        Assert.Equal(1, PlayerPrefsEncypted.getInstance().freezingTool);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void WithoutToolsTheButtonOffersTheToolsShop(bool ok)
    {
        Host.Fresh();
        Host.Load("Level1", ToolsScene.Build);
        var block = GameObject.Find("Block1");
        Program.Contact(block, GameObject.Find("Basement"));
        Program.Click(GameObject.Find("FreezeButton"));

        var confirm = GameObject.Find("ConfirmPanel");
        Assert.Equal("You have no freezing tools. Open the tools shop?", confirm.transform.Find("Panel/MessageText").GetComponent<Text>().text);
        Program.Click(confirm.transform.Find(ok ? "OK" : "Cancel").gameObject);

        Assert.False(confirm.activeSelf);
        Assert.Null(confirm.GetComponent<MessagePanel>().OnMessagePanelOk);
        Assert.Equal(ok, GameObject.Find("ToolsTab") != null);
        Assert.False(block.GetComponent<Block>().isFrozen);
        Assert.Equal(0, PlayerPrefsEncypted.getInstance().freezingTool);
    }

    static SpriteRenderer Ice(GameObject block)
    {
        return block.GetComponent<Block>().frozen.GetComponent<SpriteRenderer>();
    }
}
