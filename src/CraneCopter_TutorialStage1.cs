/*
 * First crane-copter tutorial step. It points the UI arrow at the crane-copter button and shows
 * the stage text. It ends once CranecopterAppearence.active becomes true, closes the message, and
 * names stage2 next.
 */
using UnityEngine;
using UnityEngine.UI;

public class CraneCopter_TutorialStage1 : MonoBehaviour,
	ITutorialItem {

	private CraneCopter_TutorialBase tut;
	public RectTransform craneCopterButton;

	#region ITutorialItem implementation 

	public void Init ()
	{
		// Init relies on this object being a child of the CraneCopter_TutorialBase object.
		tut = transform.parent.GetComponent<CraneCopter_TutorialBase> ();
	}

	public string GetName ()
	{
		return "stage1";
	}

	public bool BeginTrigger ()
	{
		tut.ArrowUI.Hook (craneCopterButton, new Vector2(0.5f,-0.5f), 135, Vector2.zero);
		tut.Message.Show (Localization.getInstance ().Strings ["TutorialCraneCopterStage1Text"]);
		// The handler unsubscribes itself on close, so it runs once per Show and removes the arrow
		// along with the message.
		tut.Message.OnCloseEvent += Message_OnCloseEvent;
		tut.MessageRectTransform.anchoredPosition = new Vector2 (0, 300);
		return true;
	}

	void Message_OnCloseEvent ()
	{
		tut.ArrowUI.Unhook ();
		tut.Message.OnCloseEvent -= Message_OnCloseEvent;
	}

	public bool EndTrigger ()
	{
		if (!CranecopterAppearence.active) {
			return false;
		}
		tut.Message.Close ();
		return true;
	}

	public string GetNextStage ()
	{
		return "stage2";
	}

	#endregion
}
