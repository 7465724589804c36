/*
 * Builds the shared tutorial visuals that stage components reach through the read-only properties.
 * These are a container stretched over the canvas, holding an instantiated message and UI arrow,
 * plus a world-space arrow under the foreground transform. The properties stay null until Start
 * has run.
 */
using UnityEngine;
using UnityEngine.Events;


public class FreezingTool_TutorialBase : TutorialBase {
  public RectTransform CanvasRectTransform;
  public Transform ForegroundTransform;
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


  public RectTransform MessageRectTransform {
    get { return messageRectTransform; }
  }

  public TutorialArrowUI ArrowUI {
    get { return arrowUI; }
  }

  public TutorialArrow Arrow {
    get { return arrow; }
  }

  public TutorialMessage Message {
    get { return message; }
  }


  public void Start() {
    // container
    uiContainer = new GameObject("tutorialContainer");
    uiContainerRectTransform = uiContainer.AddComponent<RectTransform>();
    uiContainerRectTransform.SetParent(CanvasRectTransform);
    // Anchors from 0 to 1 with zero offsets make the container fill the canvas exactly at any
    // resolution.
    uiContainerRectTransform.anchorMin = Vector2.zero;
    uiContainerRectTransform.anchorMax = Vector2.one;
    uiContainerRectTransform.anchoredPosition3D = Vector3.zero;
    uiContainerRectTransform.anchoredPosition = Vector2.zero;
    uiContainerRectTransform.offsetMax = Vector2.zero;
    uiContainerRectTransform.offsetMin = Vector2.zero;

    // offset
    uiContainerRectTransform.localPosition = Vector3.zero;
    uiContainerRectTransform.sizeDelta = Vector2.zero;
    // scale
    uiContainerRectTransform.localScale = Vector3.one;


    // components
    // - message
    messageRectTransform = Instantiate(MessagePrefabRectTransform);
    // SetParent keeps world position by default, so each child's position and scale are reset
    // afterwards to put it at the parent's origin at unit scale.
    messageRectTransform.SetParent(uiContainerRectTransform);
    messageRectTransform.anchoredPosition = Vector2.zero;
    messageRectTransform.localScale = Vector3.one;
    // Each prefab must carry the matching component, or the corresponding property stays null.
    message = messageRectTransform.GetComponent<TutorialMessage>();
    // - arrowUI
    arrowUIRectTransform = Instantiate(ArrowUIPrefabRectTransform);
    arrowUIRectTransform.SetParent(uiContainerRectTransform);
    arrowUIRectTransform.anchoredPosition = Vector2.zero;
    arrowUIRectTransform.localScale = Vector3.one;
    arrowUI = arrowUIRectTransform.GetComponent<TutorialArrowUI>();
    // - arrow
    arrowTransform = Instantiate(ArrowPrefabTransform);
    // The arrow is parented to the foreground transform instead of the canvas, and its position is
    // zeroed in world space.
    arrowTransform.SetParent(ForegroundTransform);
    arrowTransform.position = Vector2.zero;
    arrowTransform.localScale = Vector3.one;
    arrow = arrowTransform.GetComponent<TutorialArrow>();
  }
}
