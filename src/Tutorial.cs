/*
 * Runs the level-one tutorial as a chain of stages, moving a message panel, a world-space sprite
 * arrow and a UI arrow in response to events. Each startStage method removes the previous stage's
 * handlers and subscribes new ones, on the Base collision events or on the tower-height
 * done-button events. It then shows a localized text and sets curStage, which Update switches on
 * to decide what to poll each frame. In stage 2, enter and exit collisions feed two countdown
 * dictionaries that Update drains to re-aim the arrow. A block resting on a base-touching block
 * moves on to stage 3, where a three-block stack hides the hints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    /// <summary>
    /// Countdown record for one block. Update subtracts frame time from RestTime and acts once it
    /// is zero or below. Key repeats the block's Index so expired entries can be removed from their
    /// dictionary after the loop.
    /// </summary>
    private class BlockWait
    {
        public BlockWait(Block waitBlock, float restTime, int key)
        {
            WaitBlock = waitBlock;
            RestTime = restTime;
            Key = key;
        }

        public Block WaitBlock { get; set; }
        public float RestTime { get; set; }
        public int Key { get; set; }
    }

    private enum State
    {
        stage1,
        stage2,
        stage3,
        stage4,
        stage5
    }

    /// <summary>
    /// Picks which corner of a target the arrow is placed at, and which of four fixed z rotations
    /// it gets, in both setArrow methods.
    /// </summary>
    private enum Corner
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }

    /// <summary>
    /// Seconds a block must go without an exit event after its latest enter event before the arrow
    /// moves onto it.
    /// </summary>
    private const float BLOCK_ENTER_WAIT_TIME = 1f;
    /// <summary>
    /// Seconds after a block's exit event before the arrow is re-aimed at a remaining base contact,
    /// or all hints are hidden when none remain.
    /// </summary>
    private const float BLOCK_EXIT_WAIT_TIME = 1f;

    public GameObject TutorialComtainerObj;
    public GameObject TextHeightTargetValueGameObject;
    public GameObject DoneButtonGameObject;
    public GameObject BasementGameObject;
    public GameObject TowerHeightOwner;
    public Transform ArrowUiPrefab;
    public Transform ArrowSpritePrefab;
    public Canvas Canvas;

    private State curStage;
    private MessageButton messageContainer;
    private Transform arrowImageTransform;
    private Transform arrowSpriteTransform;

    private Base _base;
    /// <summary>
    /// The stage handlers are kept in fields so the same delegate instances can later be removed
    /// with -=. A new lambda with the same body would not match and would stay subscribed.
    /// </summary>
    private Action<Collision2D> onEnterBlockStage1;

    private Action<Collision2D> onEnterBlockStage2;

    private Action<Collision2D> onExitBlockStage2;

    private ToweerHeight towerHeight;
    private Action onShowDoneStage3;
    private Action onHideDoneStage4;

    /// <summary>
    /// Set by startStage3 and cleared once a three-block stack is found; while false, the stage-3
    /// branch of Update does nothing.
    /// </summary>
    private bool checkThirdBlock;

    private Transform messageButtonTransform;

    /// <summary>
    /// Both maps are keyed by block Index. After either collision handler runs, a block is in at
    /// most one of them.
    /// </summary>
    private Dictionary<int, BlockWait> blockWaitEaseDictionary;
    private Dictionary<int, BlockWait> blockDeleteWaitDictionary;

    // Use this for initialization
    private void Start()
    {
        curStage = State.stage1;

        // Created before startStage1 runs, because the stage-2 handlers and Update use them.
        blockWaitEaseDictionary = new Dictionary<int, BlockWait>();
        blockDeleteWaitDictionary = new Dictionary<int, BlockWait>();
        messageContainer = TutorialComtainerObj.GetComponent<MessageButton>();
        messageButtonTransform = TutorialComtainerObj.transform.Find("MsgButton");
        // The UI arrow is parented to the message container so it is hidden along with it. It
        // starts inactive and is first shown by startStage3.
        arrowImageTransform = Instantiate(ArrowUiPrefab);
        arrowImageTransform.transform.SetParent(TutorialComtainerObj.GetComponent<Transform>());
        arrowImageTransform.gameObject.SetActive(false);
        // The sprite arrow has no parent here, so hideAll and the stage methods switch it on and
        // off separately.
        arrowSpriteTransform = Instantiate(ArrowSpritePrefab);

        towerHeight = TowerHeightOwner.GetComponent<ToweerHeight>();

        // A click hides the hints in any stage but leaves curStage unchanged, so later stage
        // methods can show them again.
        messageContainer.OnClickEvent += () =>
                         {
                             hideAll();
                         };

        startStage1();
    }

    private void hideAll()
    {
        TutorialComtainerObj.SetActive(false);
        arrowSpriteTransform.gameObject.SetActive(false);
    }

    private void startStage1()
    {
        _base = BasementGameObject.GetComponent<Base>();
        // The first block to touch the base aims the arrow at that block and starts stage 2, which
        // removes this handler, so the handler runs once.
        onEnterBlockStage1 = coll =>
                             {
                                 arrowSpriteTransform.gameObject.SetActive(true);
                                 var block = coll.gameObject.GetComponent<Block>();
                                 startStage2(block);
                             };

        _base.OnCollisionEnterEvent += onEnterBlockStage1;

        TutorialComtainerObj.SetActive(true);
        arrowSpriteTransform.gameObject.SetActive(true);
        messageContainer.Show(Localization.getInstance().Strings["TutorialLevel1Stage1Text"]);
        setArrowPositionAndRotationToGameObject(arrowSpriteTransform, BasementGameObject, Corner.TopLeft);

        curStage = State.stage1;

        // Anchors the panel at top centre with its top edge 220 units below the anchor, and the
        // button flush at the panel's top centre.
        var messageContainerTransform = TutorialComtainerObj.transform.GetComponent<RectTransform>();
        messageContainerTransform.anchoredPosition = new Vector2(0, -220);
        messageContainerTransform.anchorMin = new Vector2(0.5f, 1);
        messageContainerTransform.anchorMax = new Vector2(0.5f, 1);
        messageContainerTransform.pivot = new Vector3(0.5f, 1);

        var messageButtonRect = messageButtonTransform.GetComponent<RectTransform>();
        messageButtonRect.anchoredPosition = new Vector2(0, 0);
        messageButtonRect.anchorMin = new Vector2(0.5f, 1);
        messageButtonRect.anchorMax = new Vector2(0.5f, 1);
        messageButtonRect.pivot = new Vector3(0.5f, 1);
    }

    private void startStage2(Block block)
    {
        // Removed first so that later base contacts do not restart stage 2.
        _base.OnCollisionEnterEvent -= onEnterBlockStage1;

        onEnterBlockStage2 = coll =>
                             {
                                 addToWaitEnterList(coll.gameObject.GetComponent<Block>());
                             };

        onExitBlockStage2 = coll =>
                            {
                                addToWaitExitList(coll.gameObject.GetComponent<Block>());
                            };

        _base.OnCollisionEnterEvent += onEnterBlockStage2;
        _base.OnCollisionExitEvent += onExitBlockStage2;

        TutorialComtainerObj.SetActive(true);
        arrowSpriteTransform.gameObject.SetActive(true);
        arrowImageTransform.gameObject.SetActive(false);
        messageContainer.Show(Localization.getInstance().Strings["TutorialLevel1Stage2Text"]);
        setArrowPositionAndRotationToGameObject(arrowSpriteTransform, block.gameObject, Corner.TopRight);

        curStage = State.stage2;
    }

    /// <summary>
    /// Starts or restarts a BLOCK_ENTER_WAIT_TIME countdown and cancels any pending exit countdown.
    /// Example: an exit at t=0 queues a 1 s exit timer; a re-entry at t=0.3 drops that timer and
    /// starts a fresh 1 s enter timer.
    /// </summary>
    private void addToWaitEnterList(Block block)
    {
        if (blockWaitEaseDictionary.ContainsKey(block.Index))
            blockWaitEaseDictionary[block.Index].RestTime = BLOCK_ENTER_WAIT_TIME;
        else
            blockWaitEaseDictionary.Add(block.Index, new BlockWait(block, BLOCK_ENTER_WAIT_TIME, block.Index));

        if (blockDeleteWaitDictionary.ContainsKey(block.Index))
            blockDeleteWaitDictionary.Remove(block.Index);
    }

    /// <summary>
    /// Mirror of addToWaitEnterList: starts or restarts the exit countdown and drops any pending
    /// enter countdown for the same block.
    /// </summary>
    private void addToWaitExitList(Block block)
    {
        if (blockDeleteWaitDictionary.ContainsKey(block.Index))
            blockDeleteWaitDictionary[block.Index].RestTime = BLOCK_EXIT_WAIT_TIME;
        else
            blockDeleteWaitDictionary.Add(block.Index, new BlockWait(block, BLOCK_EXIT_WAIT_TIME, block.Index));

        if (blockWaitEaseDictionary.ContainsKey(block.Index))
            blockWaitEaseDictionary.Remove(block.Index);
    }

    // Update is called once per frame
    private void Update()
    {
        // Only stages 2 and 3 poll anything; the other stages wait for events.
        switch (curStage)
        {
            case State.stage1:
                break;
            case State.stage2:
                var tmpList = new List<BlockWait>();
                // Entries whose block is null are skipped without being decremented, so they stay
                // in the dictionary.
                foreach (var blockWait in blockWaitEaseDictionary)
                {
                    if (blockWait.Value == null || blockWait.Value.WaitBlock == null)
                        continue;

                    blockWait.Value.RestTime -= Time.deltaTime;
                    if (blockWait.Value.RestTime <= 0) tmpList.Add(blockWait.Value);
                }

                if (tmpList.Count > 0)
                {
                    // Ascending sort puts the most recently expired entry last. Example: -0.03 and
                    // -0.01 sort to [-0.03, -0.01], so the arrow goes to the block at -0.01.
                    tmpList.Sort((blockWait1, blockWait2) => blockWait1.RestTime.CompareTo(blockWait2.RestTime));
                    setArrowPositionAndRotationToGameObject(arrowSpriteTransform, tmpList.Last().WaitBlock.gameObject, Corner.TopRight);
                    // Removal happens after the loop, because changing a Dictionary while
                    // enumerating it throws.
                    foreach (var blockWait in tmpList)
                            blockWaitEaseDictionary.Remove(blockWait.Key);
                }

                var tmpDeleteList = new List<BlockWait>();
                foreach (var blockWait in blockDeleteWaitDictionary)
                {
                    if (blockWait.Value == null || blockWait.Value.WaitBlock == null)
                        continue;

                    blockWait.Value.RestTime -= Time.deltaTime;
                    if (blockWait.Value.RestTime <= 0) tmpDeleteList.Add(blockWait.Value);
                }

                if (tmpDeleteList.Count > 0)
                {
                    foreach (var blockWait in tmpDeleteList)
                        blockDeleteWaitDictionary.Remove(blockWait.Key);

                    // When blocks still touch the base, the arrow moves to the Base's last value;
                    // otherwise the panel and both arrows are hidden.
                    if (_base.CountCollisions() > 0)
                    {
                        var block = _base.GetLastValue().gameObject.GetComponent<Block>();
                        setArrowPositionAndRotationToGameObject(arrowSpriteTransform, block.gameObject, Corner.TopRight);
                    }
                    else
                    {
                        TutorialComtainerObj.SetActive(false);
                        arrowSpriteTransform.gameObject.SetActive(false);
                        arrowImageTransform.gameObject.SetActive(false);
                    }
                }

                // Looks for a block resting on a base-touching block, meaning the neighbour's
                // renderer bottom is at or above the base block's renderer top. Example: base
                // block top y=1.0 and neighbour bottom y=1.0 starts stage 3, while a side-by-side
                // neighbour with bottom y=0.0 does not. Neighbours already visited as base
                // contacts are skipped.
                var checkCollisions = new HashSet<int>();

                if (_base.CountCollisions() > 0)
                {
                    foreach (var blockCollision in _base)
                    {
                        if (checkCollisions.Contains(blockCollision.Key))
                            continue;

                        checkCollisions.Add(blockCollision.Key);

                        var go = blockCollision.Value.Collision.gameObject;
                        var block = go.GetComponent<Block>();
                        foreach (var blockCollisionCol in block.collisions)
                        {
                            if (checkCollisions.Contains(blockCollisionCol.Key))
                                continue;

                            if (go.transform.GetComponent<Renderer>().bounds.max.y <=
                                blockCollisionCol.Value.Collision.gameObject.transform.GetComponent<Renderer>().bounds.min.y)
                            {
                                startStage3();
                                // Returns at once so that nothing else in this frame runs against
                                // the stage-2 state.
                                return;
                            }
                        }
                    }
                }
                break;
            case State.stage3:
                // Same walk one level deeper: base contact A, then B resting on A, then C resting
                // on B. Example: A top y=1, B spanning 1–2, and C bottom y=2 clears the flag and
                // hides the hints. Every visited key is recorded, so each B is expanded only once.
                if (checkThirdBlock)
                {
                    var checkCollisionsStage3 = new HashSet<int>();
                    if (_base.CountCollisions() > 0)
                    {
                        foreach (var blockCollision in _base)
                        {
                            if (checkCollisionsStage3.Contains(blockCollision.Key))
                                continue;

                            checkCollisionsStage3.Add(blockCollision.Key);

                            var go = blockCollision.Value.Collision.gameObject;
                            var block = go.GetComponent<Block>();
                            foreach (var blockCollisionCol in block.collisions)
                            {
                                if (checkCollisionsStage3.Contains(blockCollisionCol.Key))
                                    continue;
                                checkCollisionsStage3.Add(blockCollisionCol.Key);

                                if (go.transform.GetComponent<Renderer>().bounds.max.y <=
                                    blockCollisionCol.Value.Collision.gameObject.transform.GetComponent<Renderer>().bounds.min.y)
                                {
                                    foreach (var blockCollisionCollCollision in blockCollisionCol.Value.Collision.gameObject.GetComponent<Block>().collisions)
                                    {
                                        if (checkCollisionsStage3.Contains(blockCollisionCollCollision.Key))
                                            continue;

                                        if (blockCollisionCol.Value.Collision.gameObject.transform.GetComponent<Renderer>().bounds.max.y <=
                                            blockCollisionCollCollision.Value.Collision.gameObject.transform.GetComponent<Renderer>().bounds.min.y)
                                        {
                                            checkThirdBlock = false;
                                            hideAll();
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                break;
            case State.stage4:
                break;
        }
    }

    private void startStage3()
    {
        checkThirdBlock = true;
        _base.OnCollisionEnterEvent -= onEnterBlockStage2;
        _base.OnCollisionExitEvent -= onExitBlockStage2;

        // Stage 4 starts when the tower-height component raises its done-button-show event,
        // whether or not the three-block stack was found first.
        onShowDoneStage3 = () =>
                           {
                               startStage4();
                           };

        towerHeight.OnDoneButtonShowEvent += onShowDoneStage3;

        TutorialComtainerObj.SetActive(true);
        arrowSpriteTransform.gameObject.SetActive(false);
        arrowImageTransform.gameObject.SetActive(true);
        messageContainer.Show(Localization.getInstance().Strings["TutorialLevel1Stage3Text"]);
        // Points the UI arrow at the bottom-left of the height target text.
        setArrowPositionAndRotationToUI(arrowImageTransform, TextHeightTargetValueGameObject, Corner.BottomLeft);

        curStage = State.stage3;
    }

    private void startStage4()
    {
        towerHeight.OnDoneButtonShowEvent -= onShowDoneStage3;

        onHideDoneStage4 = () =>
                           {
                               startStage5();
                           };
        // Either the done button hiding or the message's timer event leads to startStage5.
        towerHeight.OnDoneButtonHideEvent += onHideDoneStage4;

        messageContainer.TimerEnable = true;
        messageContainer.TimerTime = 10;
        messageContainer.OnTimerEvent += () =>
                                         {
                                             Debug.Log("onTimer");
                                             startStage5();
                                         };

        TutorialComtainerObj.SetActive(true);
        arrowSpriteTransform.gameObject.SetActive(false);
        arrowImageTransform.gameObject.SetActive(true);
        messageContainer.Show(Localization.getInstance().Strings["TutorialLevel1Stage4Text"]);

        // Moves the panel to the right-middle of its parent and the button 40 units in from the
        // right edge, then points the arrow at the done button's bottom-right.
        var messageContainerTransform = messageContainer.GetComponent<RectTransform>();
        messageContainerTransform.anchoredPosition = new Vector2(0, 0);
        messageContainerTransform.anchorMin = new Vector2(1, 0.5f);
        messageContainerTransform.anchorMax = new Vector2(1, 0.5f);
        messageContainerTransform.pivot = new Vector3(1, 0.5f);

        var messageButtonRect = messageButtonTransform.GetComponent<RectTransform>();
        messageButtonRect.anchoredPosition = new Vector2(-40, 0);
        messageButtonRect.anchorMin = new Vector2(1, 0.5f);
        messageButtonRect.anchorMax = new Vector2(1, 0.5f);
        messageButtonRect.pivot = new Vector3(1, 0.5f);
        setArrowPositionAndRotationToUI(arrowImageTransform, DoneButtonGameObject, Corner.BottomRight);

        curStage = State.stage4;
    }

    /// <summary>
    /// Removes the last stage handler and hides the hints. Update has no stage-5 branch, so nothing
    /// further is polled.
    /// </summary>
    private void startStage5()
    {
        towerHeight.OnDoneButtonHideEvent -= onHideDoneStage4;

        hideAll();

        curStage = State.stage5;
    }

    /// <summary>
    /// Places the arrow in world space at a UI element's corner. The rect size is scaled by
    /// Canvas.scaleFactor, multiplied by the element's pivot, and added to its world position with
    /// signs chosen by corner. Example: a 200×100 rect at scale 1 with pivot (0.5,0.5) gives
    /// TopLeft an offset of (-100, 50). The result is the named corner when the pivot is centred.
    /// </summary>
    private void setArrowPositionAndRotationToUI(Transform arrow, GameObject go, Corner corner)
    {
        var pos = go.transform.position;

        var goTransform = go.GetComponent<RectTransform>();
        var size = goTransform.rect;
        var width = size.width * Canvas.scaleFactor;
        var height = size.height * Canvas.scaleFactor;

        var pivot = goTransform.pivot;

        var offsetOnX = pivot.x * width;
        var offsetOnY = pivot.y * height;

        int angle;

        // Fixed z rotations: TopLeft -45, TopRight -135, BottomLeft 45, BottomRight 135 degrees.
        // BottomRight is handled by the default branch.
        switch (corner)
        {
            case Corner.TopLeft:
                pos += new Vector3(-offsetOnX, offsetOnY, 0);
                angle = -45;
                break;
            case Corner.TopRight:
                pos += new Vector3(offsetOnX, offsetOnY, 0);
                angle = -135;
                break;
            case Corner.BottomLeft:
                pos += new Vector3(-offsetOnX, -offsetOnY, 0);
                angle = 45;
                break;
            default:
                pos += new Vector3(offsetOnX, -offsetOnY, 0);
                angle = 135;
                break;
        }

        arrow.position = pos;
        // Assigning eulerAngles sets the world rotation outright, so any earlier rotation is
        // replaced rather than added to.
        arrow.transform.eulerAngles = new Vector3(0, 0, angle);
    }

    /// <summary>
    /// World-space version: adds half of the SpriteRenderer bounds size to the object's position.
    /// Example: 2×1 bounds at (0,0) with TopRight gives (1, 0.5) at -135 degrees. This is the
    /// bounds corner when the transform sits at the bounds centre.
    /// </summary>
    private void setArrowPositionAndRotationToGameObject(Transform arrow, GameObject go, Corner corner)
    {
        var blockBoundsSize = go.GetComponent<SpriteRenderer>().bounds;
        var pos = go.transform.position;

        int angle;

        switch (corner)
        {
            case Corner.TopLeft:
                pos += new Vector3(-blockBoundsSize.size.x / 2, blockBoundsSize.size.y / 2, 0);
                angle = -45;
                break;
            case Corner.TopRight:
                pos += new Vector3(blockBoundsSize.size.x / 2, blockBoundsSize.size.y / 2, 0);
                angle = -135;
                break;
            case Corner.BottomLeft:
                pos += new Vector3(-blockBoundsSize.size.x / 2, -blockBoundsSize.size.y / 2, 0);
                angle = 45;
                break;
            default:
                pos += new Vector3(blockBoundsSize.size.x / 2, -blockBoundsSize.size.y / 2, 0);
                angle = 135;
                break;
        }

        arrow.position = pos;
        arrow.transform.eulerAngles = new Vector3(0, 0, angle);
    }
}
