/*
 * Final step. It points at the done button and finishes only after the message has been closed,
 * which the close handler records in messageClosed.
 */
using UnityEngine;

public class CraneCopter_TutorialStage4 : MonoBehaviour,
	ITutorialItem {

	private CraneCopter_TutorialBase tut;

	public RectTransform doneButtonRectTransform;

	#region ITutorialItem implementation 

	public void Init ()
	{
		tut = transform.parent.GetComponent<CraneCopter_TutorialBase> ();
	}

	public string GetName ()
	{
		return "stage4";
	}

	public bool BeginTrigger ()
	{
		tut.ArrowUI.Hook (doneButtonRectTransform, new Vector2(0.5f,-0.5f), 135, Vector2.zero);
		tut.Message.Show (Localization.getInstance ().Strings ["TutorialCraneCopterStage4Text"]);
		tut.Message.OnCloseEvent += Message_OnCloseEvent;
		tut.MessageRectTransform.anchoredPosition = new Vector2 (600, 0);
		return true;
	}

	void Message_OnCloseEvent ()
	{
		tut.ArrowUI.Unhook ();
		tut.Message.OnCloseEvent -= Message_OnCloseEvent;
		messageClosed = true;
	}

	private bool messageClosed;

	public bool EndTrigger ()
	{
		return messageClosed;
	}

	public string GetNextStage ()
	{
		// An empty name is returned as the next stage.
		return string.Empty;
	}

	#endregion
}
