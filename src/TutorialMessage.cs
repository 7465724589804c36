/*
 * Shows a tutorial text panel that closes on click or after a countdown. Show activates the
 * object, raises OnShowEvent and, when TimerEnable is set, starts a TimerInterval-second countdown
 * in Update. When the countdown reaches zero, OnTimerEvent fires before Close. Click raises
 * OnClickEvent and then calls Close, which stops the timer, deactivates the object when AutoClose
 * is set and raises OnCloseEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TutorialMessage : MonoBehaviour {
	public bool ShowOnStart;
	
	public float TimerInterval = 60;
	public bool TimerEnable = true;

	public bool AutoClose = true;

	public string Text {
		get {
			return textElem.text;
		}

		set {
			textElem.text = value;
		}
	}

	private Text textElem;

	private float timeRemaining;

	/* MonoBehaviour functions
	 */

	void Awake() {
		textElem = gameObject.GetComponentInChildren<Text>();
	}

	void Start() {
		if (ShowOnStart) {
			Show();
		}
	}

	void Update() {
		if (timeRemaining > 0) {
			timeRemaining -= Time.deltaTime;
			if (timeRemaining <= 0) {
				if (OnTimerEvent != null) {
					OnTimerEvent();
				}
				Close();
			}
		}
	}

	/* Event functions
	 */

	public void Click() {
		if (OnClickEvent != null)
			OnClickEvent();
		Close();
	}

	/* Tutorial functions
	 */

	public void Show(string text) {
		// The text is set after Show, so OnShowEvent handlers still see the previous text.
		Show();
		textElem.text = text;
	}

	public void Show() {
		if (!gameObject.activeSelf)
			gameObject.SetActive(true);

		if (OnShowEvent != null)
			OnShowEvent();

		if (TimerEnable)
			timeRemaining = TimerInterval;
	}

	public void Close() {
		timeRemaining = 0;

		if (AutoClose && gameObject.activeSelf)
			gameObject.SetActive(false);

		if (OnCloseEvent != null)
			OnCloseEvent();
	}

	public event UnityAction OnShowEvent;
	public event UnityAction OnClickEvent;
	public event UnityAction OnTimerEvent;
	public event UnityAction OnCloseEvent;
}
