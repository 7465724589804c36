/*
 * Second freezing-tool tutorial stage. It points the world arrow at the block and the UI arrow at
 * the done button, shows a message, and finishes once that message is closed.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class FreezingTool_TutorialStage2 : MonoBehaviour, ITutorialItem {
  FreezingTool_TutorialBase tut;

  public GameObject blockObject;
  public RectTransform doneButtonRectTransform;

  private bool messageClosed;


  public void Init() {
    tut = transform.parent.GetComponent<FreezingTool_TutorialBase>();
  }

  public string GetName() {
    return "stage2";
  }

  public bool BeginTrigger() {
    // setup items
    tut.Arrow.Hook(blockObject.transform, new Vector2(-0.5f, 0.5f), -45f, new Vector2(0f, 0.2f));
    tut.ArrowUI.Hook(doneButtonRectTransform, new Vector2(0.5f, -0.5f), 135f, Vector2.zero);
    tut.Message.Show(Localization.getInstance().Strings["TutorialFreezingToolStage2Text"]);
    tut.Message.OnCloseEvent += Message_OnCloseEvent;
    tut.MessageRectTransform.anchoredPosition = new Vector2(650f, 0f);

    // good
    return true;
  }

  void Message_OnCloseEvent() {
    tut.Arrow.Unhook();
    tut.ArrowUI.Unhook();
    tut.Message.OnCloseEvent -= Message_OnCloseEvent;

    // Set only here, so EndTrigger stays false until the player closes the message.
    messageClosed = true;
  }

  public bool EndTrigger() {
    return messageClosed;
  }

  public string GetNextStage() {
    // Returns an empty name instead of another stage's name.
    return "";
  }
}
