/*
 * First freezing-tool tutorial stage. It points the UI arrow at the freezing tool button and shows
 * an instruction message. It finishes once FreezingAppearence reports a demo freeze, and names
 * stage2 as the next stage.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class FreezingTool_TutorialStage1 : MonoBehaviour, ITutorialItem {
  FreezingTool_TutorialBase tut;

  public RectTransform freezingToolButton;


  public void Init() {
    // This component must be a child of the object that holds FreezingTool_TutorialBase.
    tut = transform.parent.GetComponent<FreezingTool_TutorialBase>();
  }

  public string GetName() {
    return "stage1";
  }

  public bool BeginTrigger() {
    // setup items
    tut.ArrowUI.Hook(freezingToolButton, new Vector2(0.5f, 0.5f), 225f, Vector2.zero);
    tut.Message.Show(Localization.getInstance().Strings["TutorialFreezingToolStage1Text"]);
    tut.Message.OnCloseEvent += Message_OnCloseEvent;
    tut.MessageRectTransform.anchoredPosition = new Vector2(-700f, -200f);

    // good
    return true;
  }

  /// <summary>
  /// Removes the arrow and unsubscribes, so the handler runs once per shown message.
  /// </summary>
  void Message_OnCloseEvent() {
    tut.ArrowUI.Unhook();
    tut.Message.OnCloseEvent -= Message_OnCloseEvent;
  }

  public bool EndTrigger() {
    // if freezed
    if(FreezingAppearence.demoFreezingFlag) {
      tut.Message.Close();
      return true;
		}
    
    return false;
  }

  public string GetNextStage() {
    return "stage2";
  }
}
