/*
 * The host's part for the Level1 and Loading scenes: scene files are not written, so these builders
 * make in code the objects, components and field links the scenes' scripts read, with blank sprites,
 * and wire the buttons the scenes wire. Prefabs are marked as such.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Level1Scene
{
    /// <summary>Registers the builders with Player under "Level1" and "Loading".</summary>
    public static void Register()
    {
        Player.Register("Level1", Build);
        Player.Register("Loading", BuildLoading);
    }

    public static void BuildLoading()
    {
        var canvas = Ui("Canvas", null, typeof(Canvas));
        var bar = Ui("ProgressBar", canvas);
        ((RectTransform)bar.transform).sizeDelta = new Vector2(800, 20);
        Make("Loading", null).AddComponent<Loading>().progress = (RectTransform)bar.transform;
    }

    public static void Build()
    {
        // Cameras.
        var mainCamera = Make("Main Camera", null, typeof(Camera));
        mainCamera.tag = "MainCamera";
        mainCamera.transform.position = new Vector3(0, 0, -10);
        mainCamera.GetComponent<Camera>().orthographicSize = 7.68f;
        Make("BackgroundCamera", mainCamera.transform, typeof(Camera));
        var helpCamera = Make("HelpCamera", null, typeof(Camera));
        helpCamera.transform.position = new Vector3(0, 0, -10);
        helpCamera.GetComponent<Camera>().rect = new Rect(0.79f, 0.6f, 0.2f, 0.35f);

        // Prefabs.
        var star = Sprite(Player.Prefab(new GameObject("Star")), 0.5f, 0.5f);
        star.AddComponent<Star>();
        var parachute = Sprite(Player.Prefab(new GameObject("Parachute")), 1.5f, 1f);
        parachute.AddComponent<Rigidbody2D>();
        var explosion = Player.Prefab(new GameObject("Explosion"));
        var message = Player.Prefab(new GameObject("TutorialMessage", typeof(RectTransform)));
        message.AddComponent<Button>();
        Wire(message, message.AddComponent<TutorialMessage>().Click);
        Ui("Text", message, typeof(Text));
        var arrowUI = Player.Prefab(new GameObject("ArrowUI", typeof(RectTransform)));
        arrowUI.AddComponent<TutorialArrowUI>();
        var arrow = Sprite(Player.Prefab(new GameObject("Arrow")), 0.5f, 0.5f);
        arrow.AddComponent<TutorialArrow>();
        var blocksCollection = Player.Prefab(new GameObject("BlocksCollection"));
        var collection = blocksCollection.AddComponent<BlocksCollection>();
        collection.blocks = new[] { Block(Player.Prefab(new GameObject("Block")), explosion), Block(Player.Prefab(new GameObject("WideBlock")), explosion) };
        collection.blocks[1].transform.localScale = new Vector3(2, 1, 1);
        collection.prices = new[] { 100, 200 };
        var userBlockButton = Player.Prefab(new GameObject("UserBlockButton", typeof(Button)));
        Ui("PreviewImage", userBlockButton, typeof(Image));
        Ui("CountText", userBlockButton, typeof(Text));

        // The world.
        var foreground = Make("Foreground", null);
        var ground = Sprite(Make("Ground", null), 122f, 1f);
        ground.transform.position = new Vector3(0, -7.5f, 0);
        ground.tag = "Ground";
        ground.AddComponent<Collider2D>();
        var targets = Make("Targets", null);
        Make("OldMarker", targets.transform);
        var basementSets = Make("BasementSets", null);
        var set1 = Make("set1", basementSets.transform);
        set1.SetActive(false);
        var basement = Basement(set1.transform);
        var basementDefault = Make("BasementDefault", null);
        basementDefault.SetActive(false);
        Basement(basementDefault.transform);
        var obstacles = Make("Obstacles", null);
        var blocksContainer = Make("Blocks", null);
        var level1 = Make("blocks_level1", blocksContainer.transform);
        level1.SetActive(false);
        var config = level1.AddComponent<BlocksLevelConfig>();
        config.targetHeight = 1000;
        config.recordHeight = 2000;
        for (int i = 0; i < 3; i++)
        {
            var block = Block(Make("Block" + (i + 1), level1.transform), explosion);
            block.transform.position = new Vector3(-6 - 2 * i, -6.5f, 0);
        }
        var back = Make("BackNature", null);
        back.SetActive(false);
        back.AddComponent<ColorParam>().color = new Color(0.5f, 0.8f, 1f);
        var middle = Make("MiddleNature", null);
        middle.SetActive(false);
        var front = Make("FrontNature", null);
        front.SetActive(false);
        var crane = Make("Crane", null);
        crane.SetActive(false);

        // The interface.
        var canvas = Ui("Canvas", null, typeof(Canvas));
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(1920, 1080);
        var canvasGroup = canvas.AddComponent<CanvasGroup>();
        var gamePanel = Ui("GamePanel", canvas);
        var done = Ui("Done", gamePanel, typeof(Button));
        var pause = Ui("Pause", gamePanel, typeof(Button));
        var blocksButton = Ui("BlocksButton", gamePanel, typeof(Button));
        var freezeButton = Ui("FreezeButton", gamePanel, typeof(Button));
        var heightValue = Ui("HeightValue", gamePanel, typeof(Text));
        var heightTarget = Ui("HeightTarget", gamePanel, typeof(Text));
        var levelText = Ui("LevelText", gamePanel, typeof(Text));
        var levelTextGameplay = Ui("LevelTextGameplay", gamePanel, typeof(Text));
        var blocksCount = Ui("BlocksCount", gamePanel, typeof(Text));
        var freezingCount = Ui("FreezingToolCount", gamePanel, typeof(Text));
        var doubleCashButton = Ui("DoubleCashButton", gamePanel, typeof(Button));
        var wallet = Ui("Wallet", gamePanel);
        var walletText = Ui("WalletText", wallet, typeof(Text));
        wallet.AddComponent<PlayerGoods>().walletTextTransform = walletText.transform;

        var pausePanel = Ui("PausePanel", canvas);
        pausePanel.SetActive(false);
        pausePanel.tag = "Pause";
        var resume = Ui("Resume", pausePanel, typeof(Button));
        var pauseMenu = Ui("Menu", pausePanel, typeof(Button));

        var donePanel = Ui("DonePanel", canvas);
        var ok = Ui("OK", donePanel, typeof(Button));
        var cancel = Ui("Cancel", donePanel, typeof(Button));

        var levelDonePanel = Ui("LevelDonePanel", canvas, typeof(Animator));
        var scoreImage = Ui("ScoreImage", levelDonePanel, typeof(Image));
        ((RectTransform)scoreImage.transform).sizeDelta = new Vector2(600, 40);
        var scoreText = Ui("ScoreText", levelDonePanel, typeof(Text));
        var money = Ui("Money", levelDonePanel);
        var moneyText = Ui("MoneyText", money, typeof(Text));
        var levelBonusText = Ui("LevelBonusText", money, typeof(Text));
        var recordBonusText = Ui("RecordBonusText", money, typeof(Text));
        var recordText = Ui("RecordText", levelDonePanel, typeof(Text));
        var newRecord = Ui("NewRecord", levelDonePanel);
        var video = Ui("VideoButton", levelDonePanel, typeof(Button));
        var next = Ui("Next", levelDonePanel, typeof(Button));
        var reset = Ui("Reset", levelDonePanel, typeof(Button));
        var levelDoneMenu = Ui("Menu", levelDonePanel, typeof(Button));

        var optionsPanel = Ui("OptionsPanel", canvas);
        var rateDialog = Ui("RateDialog", canvas);
        rateDialog.SetActive(false);
        rateDialog.AddComponent<RateDialog>();

        var confirmPanel = Ui("ConfirmPanel", canvas);
        confirmPanel.SetActive(false);
        confirmPanel.AddComponent<MessagePanel>();
        var confirmBox = Ui("Panel", confirmPanel);
        Ui("HeaderText", confirmBox, typeof(Text));
        Ui("MessageText", confirmBox, typeof(Text));

        var shop = Ui("Shop", canvas);
        var shopPanel = Ui("ShopPanel", shop);
        shopPanel.SetActive(false);
        var tabs = shop.AddComponent<TabView>();
        tabs.panels = new[] { Ui("DoubleCashTab", shopPanel), Ui("CashTab", shopPanel), Ui("ToolsTab", shopPanel) };
        shop.AddComponent<ShopEvents>().shopPanel = shopPanel;

        var blocksPanel = Ui("BlocksPanel", canvas);
        blocksPanel.SetActive(false);
        var pager = Ui("Pager", blocksPanel, typeof(HorizontalScrollPager));
        var content = Ui("Content", pager, typeof(GridLayoutGroup));
        var userBlocks = blocksPanel.AddComponent<UserBlocks>();
        userBlocks.userBlockButton = userBlockButton;
        userBlocks.blocksCollectionPrefab = blocksCollection;
        userBlocks.gridLayoutObj = content;
        userBlocks.blocksTextObj = Ui("BlocksTotal", blocksPanel, typeof(Text));
        userBlocks.pager = pager.GetComponent<HorizontalScrollPager>();
        userBlocks.pager.content = content.transform;

        var audioEffects = Make("AudioEffects", null, typeof(AudioSource), typeof(AudioSource), typeof(AudioSource));
        var iceSmoke = Make("IceSmoke", null);
        iceSmoke.SetActive(false);

        // The level's controller.
        var controller = Make("LevelController", null);
        var levels = controller.AddComponent<LevelsController>();
        var ui = controller.AddComponent<GameUIEvents>();
        var score = controller.AddComponent<LevelScore>();
        controller.AddComponent<RecordTable>();
        var freezing = controller.AddComponent<FreezingAppearence>();
        var appearence = controller.AddComponent<BlocksAppearence>();
        var height = controller.GetComponent<ToweerHeight>();

        levels.blocksContainer = blocksContainer.transform;
        levels.targets = targets.transform;
        levels.basement_sets = basementSets.transform;
        levels.obstacles_sets = obstacles.transform;
        levels.basement_set_default = basementDefault.transform;
        levels.star = star;
        levels.bg_back = new[] { back };
        levels.bg_middle = new[] { middle };
        levels.bg_front = new[] { front };
        levels.levelIndexTextObj = levelText;
        levels.levelIndexTextGameplayObj = levelTextGameplay;
        levels.crane = crane;

        height.textValueTransform = heightValue.transform;
        height.textTargetTransform = heightTarget.transform;
        height.doneButton = done;

        ui.gamePanel = gamePanel;
        ui.pausePanel = pausePanel;
        ui.donePanel = donePanel;
        ui.levelDonePanel = levelDonePanel;
        ui.optionsPanel = optionsPanel;
        ui.videoButton = video;
        ui.userBlocksObj = blocksPanel;
        ui.doubleCashButtonObj = doubleCashButton;
        ui.canvasGroup = canvasGroup;
        ui.RateDialog = rateDialog;

        score.moneyObj = money;
        score.walletObj = wallet;
        score.scoreImageTransform = (RectTransform)scoreImage.transform;
        score.levelDonePanel = (RectTransform)levelDonePanel.transform;
        score.scoreTextTransform = (RectTransform)scoreText.transform;
        score.moneyTextTransform = (RectTransform)moneyText.transform;
        score.levelBonusTextTransform = (RectTransform)levelBonusText.transform;
        score.recordBonusTextTransform = (RectTransform)recordBonusText.transform;
        score.recordTextObj = recordText;
        score.newRecordObj = newRecord;
        score.AudioEffects = audioEffects;

        freezing.shop = shop;
        freezing.confirmPanelObj = confirmPanel;
        freezing.freezingToolTextObj = freezingCount;
        freezing.IceSmoke = iceSmoke;
        freezing.AudioEffects = audioEffects;

        appearence.blocksParentTransform = blocksContainer.transform;
        appearence.userBlocksObj = blocksPanel;
        appearence.blocksTextObj = blocksCount;
        appearence.ParachutePrefab = parachute;

        // The level 1 tutorial, which LevelsController turns on.
        var tutorial = Make("Tutorial", null);
        tutorial.SetActive(false);
        levels.tutorial = tutorial;
        var stage1 = Make("stage1", tutorial.transform);
        stage1.AddComponent<Level1_TutorialStage1>();
        Make("stage2", tutorial.transform).AddComponent<Level1_TutorialStage2>();
        Make("stage3", tutorial.transform).AddComponent<Level1_TutorialStage3>().minHeightRectTransform = (RectTransform)heightTarget.transform;
        var stage4 = Make("stage4", tutorial.transform).AddComponent<Level1_TutorialStage4>();
        stage4.doneButtonRectTransform = (RectTransform)done.transform;
        stage4.towerHeightObject = controller;
        var tutorialBase = tutorial.AddComponent<Level1_TutorialBase>();
        tutorialBase.initialStage = stage1;
        tutorialBase.CanvasRectTransform = (RectTransform)canvas.transform;
        tutorialBase.ForegroundTransform = foreground.transform;
        tutorialBase.baseTransform = basement.transform;
        tutorialBase.MessagePrefabRectTransform = (RectTransform)message.transform;
        tutorialBase.ArrowUIPrefabRectTransform = (RectTransform)arrowUI.transform;
        tutorialBase.ArrowPrefabTransform = arrow.transform;

        // The buttons as the scene wires them.
        Wire(done, ui.OnButtonComplete);
        Wire(ok, ui.OnButtonCompleteOk);
        Wire(cancel, ui.OnButtonCompleteCancel);
        Wire(pause, ui.OnButtonPause);
        Wire(resume, ui.OnButtonResume);
        Wire(pauseMenu, ui.OnButtonMenu);
        Wire(next, ui.OnButtonNext);
        Wire(reset, ui.OnButtonReset);
        Wire(levelDoneMenu, ui.OnButtonMenu);
        Wire(blocksButton, userBlocks.OnButtonBlocksClick);
        Wire(freezeButton, freezing.OnButtonFreezingClick);
    }

    public static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null)
            go.transform.SetParent(parent, false);
        return go;
    }

    public static GameObject Ui(string name, GameObject parent, params Type[] components)
    {
        var go = Make(name, parent == null ? null : parent.transform, typeof(RectTransform));
        foreach (var t in components)
            go.AddComponent(t);
        return go;
    }

    /// <summary>Gives the object a blank sprite of the given size in world units.</summary>
    public static GameObject Sprite(GameObject go, float width, float height)
    {
        var texture = new Texture2D((int)(width * 100), (int)(height * 100));
        go.AddComponent<SpriteRenderer>().sprite = UnityEngine.Sprite.Create(texture, new Rect(0, 0, width * 100, height * 100), new Vector2(0.5f, 0.5f), 100);
        return go;
    }

    static GameObject Basement(Transform set)
    {
        var basement = Sprite(Make("Basement", set), 4f, 1f);
        basement.transform.position = new Vector3(0, -6.5f, 0);
        basement.tag = "Base";
        basement.AddComponent<Collider2D>();
        basement.AddComponent<Base>();
        return basement;
    }

    /// <summary>A one-unit block with its selection child, frozen overlay and damage sprite.</summary>
    public static GameObject Block(GameObject go, GameObject explosion)
    {
        Sprite(go, 1f, 1f);
        go.tag = "Block";
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<Collider2D>();
        go.AddComponent<AudioSource>();
        var block = go.AddComponent<Block>();
        block.explosion = explosion.transform;
        block.damageSprite = go.GetComponent<SpriteRenderer>().sprite;
        block.frozen = Sprite(Make("Frozen", go.transform), 1f, 1f);
        block.frozen.SetActive(false);
        Sprite(Make("tt_block_selection", go.transform), 1f, 1f).AddComponent<SubBlock>();
        return go;
    }

    public static void Wire(GameObject button, UnityAction call)
    {
        button.GetComponent<Button>().onClick.AddListener(call);
    }
}
