/*
 * Sets up the first level's tutorial visuals: Awake caches the Base component before the base
 * class Awake runs, and Start builds a full-screen container under the canvas. Start then
 * instantiates the message and UI arrow prefabs into that container and a world-space arrow under
 * the foreground. The created instances are exposed through read-only properties and stay null
 * until Start has run.
 */
using UnityEngine;

public class Level1_TutorialBase : TutorialBase
{
    public RectTransform CanvasRectTransform;
    public Transform ForegroundTransform;
    public Transform baseTransform;
    public RectTransform MessagePrefabRectTransform;
    public RectTransform ArrowUIPrefabRectTransform;
    public Transform ArrowPrefabTransform;

    private GameObject uiContainer;
    private RectTransform uiContainerRectTransform;

    private RectTransform messageRectTransform;
    private RectTransform arrowUIRectTransform;
    private TutorialArrowUI arrowUI;
    private Transform arrowTransform;
    private TutorialArrow arrow;
    private TutorialMessage message;

    private Base baseScript;

    public RectTransform MessageRectTransform { get { return this.messageRectTransform; } }
    public TutorialArrowUI ArrowUI { get { return this.arrowUI; } }
    public TutorialArrow Arrow { get { return this.arrow; } }
    public TutorialMessage Message { get { return this.message; } }
    public Base BaseScript { get { return this.baseScript; } }

    // Use this for initialization
    void Awake()
    {
        // Fetched before base.Awake, so the field is already set for anything that call reaches.
        baseScript = baseTransform.GetComponent<Base>();

        base.Awake();
    }
    // Use this for initialization
    public void Start()
    {
        uiContainer = new GameObject("tutorialContainer");
        uiContainerRectTransform = uiContainer.AddComponent<RectTransform>();
        uiContainerRectTransform.SetParent(CanvasRectTransform);

        // Anchors spanning 0 to 1 with zero offsets and zero size delta stretch the container to
        // fill the canvas.
        uiContainerRectTransform.anchorMin = Vector2.zero;
        uiContainerRectTransform.anchorMax = Vector2.one;
        uiContainerRectTransform.anchoredPosition3D = Vector3.zero;
        uiContainerRectTransform.anchoredPosition = Vector2.zero;
        uiContainerRectTransform.offsetMax = Vector2.zero;
        uiContainerRectTransform.offsetMin = Vector2.zero;
        // SetParent keeps the world transform by default, so local position and scale are reset
        // afterwards to sit at the canvas origin at unit scale.
        uiContainerRectTransform.localPosition = Vector3.zero;
        uiContainerRectTransform.sizeDelta = Vector2.zero;
        uiContainerRectTransform.localScale = Vector3.one;

        messageRectTransform = Instantiate(MessagePrefabRectTransform);
        messageRectTransform.SetParent(uiContainerRectTransform);
        // Each instance is reparented, centred on the container and reset to unit scale after
        // SetParent's world-preserving adjustment.
        messageRectTransform.anchoredPosition = Vector2.zero;
        messageRectTransform.localScale = Vector3.one;
        message = messageRectTransform.GetComponent<TutorialMessage>();

        arrowUIRectTransform = Instantiate(ArrowUIPrefabRectTransform);
        arrowUIRectTransform.SetParent(uiContainerRectTransform);
        arrowUIRectTransform.anchoredPosition = Vector2.zero;
        arrowUIRectTransform.localScale = Vector3.one;
        arrowUI = arrowUIRectTransform.GetComponent<TutorialArrowUI>();

        arrowTransform = Instantiate(ArrowPrefabTransform);
        arrowTransform.SetParent(ForegroundTransform);
        // The world arrow starts at the world origin under the foreground transform, not inside
        // the UI container.
        arrowTransform.position = Vector2.zero;
        arrowTransform.localScale = Vector3.one;
        arrow = arrowTransform.GetComponent<TutorialArrow>();
    }
}
