/*
 * Second step. It points the world arrow at blockObject and waits until Cranecopter.block is
 * non-null. It then closes the message and hands over to stage3.
 */
using UnityEngine;

public class CraneCopter_TutorialStage2 : MonoBehaviour,
	ITutorialItem {

	private CraneCopter_TutorialBase tut;
	public GameObject blockObject;

	#region ITutorialItem implementation 

	public void Init ()
	{
		tut = transform.parent.GetComponent<CraneCopter_TutorialBase> ();
	}

	public string GetName ()
	{
		return "stage2";
	}

	public bool BeginTrigger ()
	{
		tut.Arrow.Hook (blockObject.transform, new Vector2(-0.5f,0.5f), -45, new Vector2(0,0.2f));
		tut.Message.Show (Localization.getInstance ().Strings ["TutorialCraneCopterStage2Text"]);
		tut.Message.OnCloseEvent += Message_OnCloseEvent;
		tut.MessageRectTransform.anchoredPosition = new Vector2 (0, 400);
		return true;
	}

	void Message_OnCloseEvent ()
	{
		tut.Arrow.Unhook ();
		tut.Message.OnCloseEvent -= Message_OnCloseEvent;
	}

	public bool EndTrigger ()
	{
		// The stage stays open while no block is held by Cranecopter.block.
		if (Cranecopter.block == null) {
			return false;
		}
		tut.Message.Close ();
		return true;
	}

	public string GetNextStage ()
	{
		return "stage3";
	}

	#endregion
}
