/*
 * Third step. It points both arrows, one at the block and one at the crane-copter button. It
 * finishes only when Cranecopter.block is null again, the reverse of stage2's condition, and then
 * hands over to stage4.
 */
using UnityEngine;

public class CraneCopter_TutorialStage3 : MonoBehaviour,
	ITutorialItem {

	private CraneCopter_TutorialBase tut;
	public GameObject blockObject;
	public RectTransform craneCopterButton;

	#region ITutorialItem implementation 

	public void Init ()
	{
		tut = transform.parent.GetComponent<CraneCopter_TutorialBase> ();
	}

	public string GetName ()
	{
		return "stage3";
	}

	public bool BeginTrigger ()
	{
		tut.Arrow.Hook (blockObject.transform, new Vector2(-0.5f,0.5f), -45, new Vector2(0,0.2f));
		tut.ArrowUI.Hook (craneCopterButton, new Vector2(0.5f,-0.5f), 135, Vector2.zero);
		tut.Message.Show (Localization.getInstance ().Strings ["TutorialCraneCopterStage3Text"]);
		tut.Message.OnCloseEvent += Message_OnCloseEvent;
		tut.MessageRectTransform.anchoredPosition = new Vector2 (600, 0);
		return true;
	}

	void Message_OnCloseEvent ()
	{
		tut.ArrowUI.Unhook ();
		tut.Arrow.Unhook ();
		// Both arrows are removed before unsubscribing, because both were hooked in BeginTrigger.
		tut.Message.OnCloseEvent -= Message_OnCloseEvent;
	}

	public bool EndTrigger ()
	{
		if (Cranecopter.block != null) {
			return false;
		}

		tut.Message.Close ();
		return true;
	}

	public string GetNextStage ()
	{
		return "stage4";
	}

	#endregion
}
