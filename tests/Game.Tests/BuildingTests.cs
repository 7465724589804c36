using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Job 9: building.
public class BuildingTests
{
    [Fact]
    public void BlockIsPickedDraggedAndReleasedOntoTheBasement()
    {
        Host.Fresh();
        LevelSetupTests.Level(2);
        var block = GameObject.Find("Block1");
        var basement = GameObject.Find("Basement");
        var help = GameObject.Find("HelpCamera").GetComponent<Camera>();
        var body = block.GetComponent<Rigidbody2D>();
        var collider = block.GetComponent<Collider2D>();

        Press(block.transform.Find("tt_block_selection").position + new Vector3(0.2f, 0.1f), true);
        Assert.True(GameStatics.blockIsBusy && body.isKinematic && !collider.enabled && help.enabled);
        Assert.Equal(-10f, block.transform.position.z);
        Assert.Same(block.GetComponent<Block>(), GameStatics.block);
        Assert.Equal(0.79f, help.rect.x);

        Press(new Vector3(0.2f, -5.4f), true);
        Assert.Equal(new Vector3(0, -5.5f, -10), block.transform.position);
        Assert.Equal(new Vector3(0, -6f, -10), help.transform.position);
        Press(new Vector3(0.2f, -5.4f), false);
        Program.Contact(block, basement);

        Assert.True(collider.enabled);
        Assert.False(body.isKinematic || GameStatics.blockIsBusy || help.enabled);
        Assert.Null(GameStatics.block);
        Assert.Equal(0f, block.transform.position.z);
        Assert.True(basement.GetComponent<Base>().ContainsKeyInCollision(block.GetComponent<Block>().Index));
    }

    [Theory]
    [InlineData(0.6f, false, false)]
    [InlineData(0f, true, false)]
    [InlineData(0f, false, true)]
    public void BlockIsNotPickedOutsideItsSelectionOrWhileBusyOrFrozen(float offset, bool busy, bool frozen)
    {
        Host.Fresh();
        LevelSetupTests.Level(2);
        var block = GameObject.Find("Block1");
        GameStatics.blockIsBusy = busy;
        block.GetComponent<Block>().isFrozen = frozen;

        Press(block.transform.position + new Vector3(offset, 0), true);
        Press(new Vector3(0, 3), true);

        Assert.Equal(new Vector3(-6, -6.5f), block.transform.position);
        Assert.True(block.GetComponent<Collider2D>().enabled);
        Assert.Null(GameStatics.block);
    }

    [Fact]
    public void DraggingToTheEdgeMovesTheCamera()
    {
        Host.Fresh();
        LevelSetupTests.Level(2);

        Press(GameObject.Find("Block1").transform.position, true);
        Press(new Vector3(13.6f, 7.6f), true);

        Assert.True(Camera.main.transform.position.x > 0 && Camera.main.transform.position.y > 0);
    }

    [Fact]
    public void ContactsAreCountedOnEnterAndExit()
    {
        Host.Fresh();
        LevelSetupTests.Level(2);
        var a = GameObject.Find("Block2").GetComponent<Block>();
        var b = GameObject.Find("Block1");
        var basement = GameObject.Find("Basement").GetComponent<Base>();
        int exits = 0;
        basement.OnCollisionExitEvent += c => exits++;

        for (int i = 0; i < 2; i++)
        {
            Send(a.gameObject, "OnCollisionEnter2D", b);
            Send(basement.gameObject, "OnCollisionEnter2D", a.gameObject);
            Send(a.gameObject, "OnCollisionEnter2D", GameObject.Find("Ground"));
        }
        Assert.Equal(2, a.collisions[b.GetComponent<Block>().Index].Count);
        Assert.Equal(1, basement.CountCollisions());
        Assert.True(a.groungTouch);
        basement.Reset();
        Assert.True(basement.MoveNext());
        Assert.Same(a.gameObject, ((Block.MyCollision)basement.Current).Collision.gameObject);

        Send(a.gameObject, "OnCollisionExit2D", b);
        Send(basement.gameObject, "OnCollisionExit2D", a.gameObject);
        Send(a.gameObject, "OnCollisionExit2D", GameObject.Find("Ground"));
        Assert.Equal(1, a.collisions[b.GetComponent<Block>().Index].Count);
        Assert.Equal(0, basement.CountCollisions());
        Assert.Equal(1, exits);
        Assert.False(a.groungTouch);

        Send(a.gameObject, "OnCollisionExit2D", b);
        Assert.Empty(a.collisions);
    }

    [Theory]
    [InlineData("Ground", 50f, false, 0.25f, false)]
    [InlineData("Ground", 150f, false, 0.75f, false)]
    [InlineData("Ground", 250f, false, 0f, true)]
    [InlineData("Ground", 250f, true, 0f, false)]
    [InlineData("Block2", 250f, false, 0f, false)]
    public void HitsDamageByImpulse(string other, float speed, bool frozen, float damage, bool exploded)
    {
        Host.Fresh();
        LevelSetupTests.Level(2);
        var block = GameObject.Find("Block1").GetComponent<Block>();
        var hit = GameObject.Find(other);
        var sprite = block.damageSprite = GameObject.Find("Ground").GetComponent<SpriteRenderer>().sprite;
        block.isFrozen = frozen;
        block.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -speed);
        if (hit.GetComponent<Rigidbody2D>() != null)
            hit.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -speed);

        Send(block.gameObject, "OnCollisionEnter2D", hit);
        Player.Frame();

        Assert.Equal(exploded, block == null);
        Assert.Equal(exploded, GameObject.Find("Explosion(Clone)") != null);
        if (!exploded)
        {
            Assert.Equal(damage, block.damage, 4);
            Assert.Equal(damage > 0.5f, block.GetComponent<SpriteRenderer>().sprite == sprite);
        }
    }

    [Fact]
    public void DamageViewShowsTheDraggedBlocksDamage()
    {
        Host.Fresh();
        DamageView view = null;
        LevelSetupTests.Level(2, null, () =>
        {
            view = new GameObject("DamageView").AddComponent<DamageView>();
            view.damageLabel = new GameObject("DamageLabel", typeof(Text));
            view.damageValue = new GameObject("DamageValue", typeof(Text));
        });
        var block = GameObject.Find("Block1");
        block.GetComponent<Block>().damage = 0.3f;
        Assert.False(view.damageLabel.activeSelf || view.damageValue.activeSelf);

        Press(block.transform.position, true);
        Player.Frame();
        Assert.True(view.damageLabel.activeSelf && view.damageValue.activeSelf);
        Assert.Equal("30%", view.damageValue.GetComponent<Text>().text);

        Press(block.transform.position, false);
        Player.Frame();
        Assert.False(view.damageLabel.activeSelf || view.damageValue.activeSelf);
    }

    [Theory]
    [InlineData("GameExtends", "OnTriggerExit2D", "Block", true)]
    [InlineData("GameExtends", "OnTriggerExit2D", "Ground", false)]
    [InlineData("Truck", "OnTriggerEnter2D", "Ground", true)]
    public void LeavingThePlayAreaRemovesBlocks(string script, string message, string tag, bool removed)
    {
        Host.Fresh();
        var area = new GameObject("Area");
        area.AddComponent(System.Type.GetType(script + ", Game"));
        var thing = new GameObject("Thing");
        thing.tag = tag;

        area.SendMessage(message, thing.AddComponent<Collider2D>());
        Player.Frame();

        Assert.Equal(removed, thing == null);
    }

    [Fact]
    public void CameraPansAndGlidesAfterRelease()
    {
        Host.Fresh();
        LevelSetupTests.Level(2);
        var cam = Camera.main.transform;

        Press(Vector3.zero, true);
        Press(new Vector3(-1, -1), true);
        Assert.Equal(new Vector3(1, 1, -10), cam.position);
        Press(Vector3.zero, false);
        var released = cam.position;
        Host.Run(0.5f);

        Assert.True(cam.position.x > released.x + 1 && cam.position.y > released.y + 1);
        Host.Run(1);
        var still = cam.position;
        Host.Run(1);
        Assert.Equal(still, cam.position);
    }

    [Theory]
    [InlineData(1f, 9.68f, 2f)]
    [InlineData(10f, 15.36f, 7.68f)]
    [InlineData(-10f, 3.84f, 0f)]
    public void WheelZoomsWithinLimitsAndKeepsTheViewAboveGround(float wheel, float size, float y)
    {
        Host.Fresh();
        LevelSetupTests.Level(2);

        Player.Wheel(wheel);
        Player.Frame();

        Assert.Equal(size, Camera.main.orthographicSize, 4);
        Assert.Equal(y, Camera.main.transform.position.y, 4);
    }

    [Fact]
    public void DoubleTapResetsTheCamera()
    {
        Host.Fresh();
        LevelSetupTests.Level(2);
        Player.Wheel(1);
        Player.Frame();
        Host.Run(1);

        Press(Vector3.zero, true);
        Press(Vector3.zero, false);
        Assert.Equal(9.68f, Camera.main.orthographicSize, 4);
        Press(Vector3.zero, true);

        Assert.Equal(7.68f, Camera.main.orthographicSize);
        Assert.Equal(new Vector3(0, 0, -10), Camera.main.transform.position);
    }

    [Fact]
    public void BackgroundLayersFollowTheCameraByTheirSpeeds()
    {
        Host.Fresh();
        BackgroundMove move = null;
        Host.Load("Scene", () =>
        {
            new GameObject("Camera", typeof(Camera)).tag = "MainCamera";
            move = new GameObject("Move").AddComponent<BackgroundMove>();
            move.background1 = new GameObject("Far").transform;
            move.background2 = new GameObject("Near").transform;
            move.background2.position = new Vector3(1, 2, 3);
        });

        Camera.main.transform.position = new Vector3(10, 4, 0);
        Player.Frame();

        Assert.Equal(new Vector3(3, 0, 0), move.background1.position);
        Assert.Equal(new Vector3(6, 2, 3), move.background2.position);
    }

    [Fact]
    public void BackgroundLayersReturnWhenADoubleTapResetsTheCamera()
    {
        Host.Fresh();
        BackgroundMove move = null;
        LevelSetupTests.Level(2, null, () =>
        {
            move = new GameObject("Move").AddComponent<BackgroundMove>();
            move.background1 = new GameObject("Far").transform;
            (move.background2 = new GameObject("Near").transform).position = new Vector3(5, 0, 0);
        });
        Press(Vector3.zero, true);
        Press(new Vector3(-4, 0), true);
        Press(Vector3.zero, false);
        Host.Run(1);
        Assert.True(move.background1.position.x > 1);

        Press(Vector3.zero, true);
        Press(Vector3.zero, false);
        Press(Vector3.zero, true);
        Player.Frame();
        Assert.Equal(0, Camera.main.transform.position.x);
        Assert.Equal(new[] { 0f, 5 }, new[] { move.background1.position.x, move.background2.position.x });
    }

    [Fact]
    public void OrthographicBoundsSpanTheScreen()
    {
        Host.Fresh();
        var cam = new GameObject("Camera").AddComponent<Camera>();
        cam.transform.position = new Vector3(2, 3, -10);
        cam.orthographicSize = 4.5f;

        var bounds = cam.OrthographicBounds();

        Assert.Equal(new Vector3(2, 3, -10), bounds.center);
        Assert.Equal(new Vector3(16, 9, 0), bounds.size);
    }

    // The pointer at a world point, then a frame.
    static void Press(Vector3 world, bool pressed)
    {
        Player.Pointer(Camera.main.WorldToScreenPoint(world), pressed);
        Player.Frame();
    }

    static void Send(GameObject to, string message, GameObject other)
    {
        var point = new ContactPoint2D { point = (to.transform.position + other.transform.position) / 2 };
        to.SendMessage(message, new Collision2D { gameObject = other, contacts = new[] { point } });
    }
}
