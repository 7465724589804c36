/*
 * First step of the level 1 tutorial. It points an arrow at the base and shows a localized hint.
 * It then waits until any object collides with the base, and remembers that object so the next
 * step can point at it. Once something has landed, it closes the hint and stops listening to
 * collisions.
 */
using UnityEngine;

public class Level1_TutorialStage1 : MonoBehaviour, ITutorialItem {

	private Level1_TutorialBase tut;

	private GameObject blockObject;

	public GameObject BlockObject {
		get {
			return this.blockObject;
		}
	}

	public void Init() {
		// The parent object must carry a Level1_TutorialBase, because every later call goes
		// through tut.
		this.tut = this.transform.parent.GetComponent<Level1_TutorialBase>();

		this.tut.BaseScript.OnCollisionEnterEvent += Level1_TutorialStage1_OnCollisionEnterEvent;
	}

	void Level1_TutorialStage1_OnCollisionEnterEvent (Collision2D obj) {
		// Each new collision overwrites the stored object, so this holds the most recent block to
		// touch the base.
		this.blockObject = obj.gameObject;
	}

	public string GetName () {
		return "stage1";
	}

	public bool BeginTrigger () {
		this.tut.Arrow.Hook(tut.BaseScript.transform, new Vector2(-0.5f, 0.5f), -45, new Vector2(0f, 0.2f));
		
		this.tut.Message.Show(Localization.getInstance().Strings["TutorialLevel1Stage1Text"]);
		this.tut.Message.OnCloseEvent += Message_OnCloseEvent;

		this.tut.MessageRectTransform.anchoredPosition = new Vector2(0f, 300f);

		return true;
	}

	void Message_OnCloseEvent () {
		this.tut.Arrow.Unhook();
		// Unhooks itself so that closing a later message does not unhook the arrow again.
		this.tut.Message.OnCloseEvent -= Message_OnCloseEvent;
	}

	public bool EndTrigger () {
		// Returns false until some collision has been recorded, so this stage stays active.
		if (this.blockObject == null) {
			return false;
		}

		this.tut.Message.Close();

		// Stops listening once the stage ends, so later collisions do not change BlockObject.
		this.tut.BaseScript.OnCollisionEnterEvent -= Level1_TutorialStage1_OnCollisionEnterEvent;

		return true;
	}

	public string GetNextStage () {
		return "stage2";
	}
}
