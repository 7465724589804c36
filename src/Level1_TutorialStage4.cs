/*
 * Last step of the level 1 tutorial. It does not start until the height component reports that the
 * done button has been shown. Then it shows a timed hint with a UI arrow pointing at that button.
 * The step ends when the hint closes. Clicking the complete button also closes the hint if it is
 * still open.
 */
using UnityEngine;

public class Level1_TutorialStage4 : MonoBehaviour, ITutorialItem {
	private Level1_TutorialBase tut;

	public RectTransform doneButtonRectTransform;
	public GameObject towerHeightObject;

	private bool messageClosed;
	private bool heightEnough;

	private ToweerHeight towerHeight;
	private GameUIEvents gameUIEvents;
	
	public void Init() {
		this.tut = this.transform.parent.GetComponent<Level1_TutorialBase>();

		// Both components are read from the same towerHeightObject, so that object must carry
		// ToweerHeight and GameUIEvents.
		this.towerHeight = towerHeightObject.GetComponent<ToweerHeight>();
		this.towerHeight.OnDoneButtonShowEvent += towerHeight_OnDoneButtonShowEvent;

		this.gameUIEvents = towerHeightObject.GetComponent<GameUIEvents>();
		this.gameUIEvents.OnButtonCompleteClick += gameUIEvents_OnButtonCompleteClick;
	}
	
	void gameUIEvents_OnButtonCompleteClick() {
		// The messageClosed check keeps the button from closing a message this stage already saw
		// closed.
		if (!messageClosed) {
			tut.Message.Close();
		}
	}

	void towerHeight_OnDoneButtonShowEvent () {
		this.heightEnough = true;
	}
	
	public string GetName () {
		return "stage4";
	}

	public bool BeginTrigger () {
		// Returns false until the height event has fired, so this stage waits to begin.
		if (this.heightEnough) {
			this.tut.Message.TimerEnable = true;
			// Makes the message close on its own after this interval; closing it by the timer
			// still triggers Message_OnCloseEvent.
			this.tut.Message.TimerInterval = 10;
			
			this.tut.Message.Show(Localization.getInstance().Strings["TutorialLevel1Stage4Text"]);
			this.tut.Message.OnCloseEvent += Message_OnCloseEvent;

			this.tut.MessageRectTransform.anchoredPosition = new Vector2(750f, 200f);
			this.tut.ArrowUI.Hook(this.doneButtonRectTransform, new Vector2(0.5f, -0.5f), 135, Vector2.zero);

			return true;
		}
		
		return false;
	}

	void Message_OnCloseEvent () {
		this.tut.ArrowUI.Unhook();

		this.tut.Message.OnCloseEvent -= Message_OnCloseEvent;
		this.towerHeight.OnDoneButtonShowEvent -= towerHeight_OnDoneButtonShowEvent;

		this.messageClosed = true;
	}
	
	public bool EndTrigger () {
		return this.messageClosed;
	}
	
	public string GetNextStage () {
		// An empty name marks this as the end of the tutorial chain.
		return string.Empty;
	}
}
