/*
 * Builds the shared tutorial visuals at Start. It creates a container stretched over the canvas
 * and instantiates the message and UI-arrow prefabs into it. A world-space arrow goes under
 * ForegroundTransform. Read-only properties expose these components. Stage scripts on child
 * objects reach them through this component, so Start must run before any stage's BeginTrigger
 * uses Message, Arrow or ArrowUI.
 */
using UnityEngine;
using UnityEngine.UI;

public class CraneCopter_TutorialBase : TutorialBase {



	public RectTransform CanvasRectTransform;
	public Transform ForegroundTransform;
	public RectTransform MessagePrefabRectTransform;
	public RectTransform ArrowUIPrefabRectTransform;
	public Transform ArrowPrefabTransform;

	private GameObject uiContainer;
	private RectTransform uiContainerRectTransform;


	private RectTransform messageRectTransform; 

	public RectTransform MessageRectTransform {
		get { return messageRectTransform; }
	}

	private TutorialArrowUI arrowUI;

	public TutorialArrowUI ArrowUI {
		get { return arrowUI; }
	}

	private RectTransform arrowUIRectTransform;

	private Transform arrowTransform;

	private TutorialArrow arrow;

	public TutorialArrow Arrow {
		get { return arrow; }
	}


	private TutorialMessage message;

	public TutorialMessage Message {
		get { return message; }
	}

	// Use this for initialization
	public void Start ()
	{
		// Anchors from zero to one with zero offsets make the container fill the canvas. SetParent
		// keeps the world transform by default, so the local position and scale are reset
		// afterwards.
		uiContainer = new GameObject("tutorialContainer");
		uiContainerRectTransform = uiContainer.AddComponent<RectTransform>();
		uiContainerRectTransform.SetParent (CanvasRectTransform);
		uiContainerRectTransform.anchorMin = Vector2.zero;
		uiContainerRectTransform.anchorMax = Vector2.one;
		uiContainerRectTransform.anchoredPosition3D = Vector3.zero;
		uiContainerRectTransform.anchoredPosition = Vector2.zero;
		uiContainerRectTransform.offsetMax = Vector2.zero;
		uiContainerRectTransform.offsetMin = Vector2.zero;
		uiContainerRectTransform.localPosition = Vector3.zero;
		uiContainerRectTransform.sizeDelta = Vector2.zero;
		uiContainerRectTransform.localScale = Vector3.one;



		// The message and UI arrow start at the container's centre. Stages then move the message
		// through MessageRectTransform.
		messageRectTransform = Instantiate<RectTransform> (MessagePrefabRectTransform);
		messageRectTransform.SetParent (uiContainerRectTransform);
		messageRectTransform.anchoredPosition = Vector2.zero;
		messageRectTransform.localScale = Vector3.one;
		message = messageRectTransform.GetComponent<TutorialMessage> ();

		arrowUIRectTransform = Instantiate<RectTransform> (ArrowUIPrefabRectTransform);
		arrowUIRectTransform.SetParent (uiContainerRectTransform);
		arrowUIRectTransform.anchoredPosition = Vector2.zero;
		arrowUIRectTransform.localScale = Vector3.one;
		arrowUI = arrowUIRectTransform.GetComponent<TutorialArrowUI>();

		// This arrow lives in the scene rather than the canvas, so it can point at world objects
		// such as blocks.
		arrowTransform = Instantiate<Transform> (ArrowPrefabTransform);
		arrowTransform.SetParent (ForegroundTransform);
		arrowTransform.position = Vector2.zero;
		arrowTransform.localScale = Vector3.one;

		arrow = arrowTransform.GetComponent<TutorialArrow> ();

	}
}
