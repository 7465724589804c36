/*
 * Drives the in-level UI: pause, completion, level-done and navigation buttons, plus Escape
 * handling. Panels are tracked on BackStack, which Start resets to hold the game panel alone;
 * Update uses its count to decide whether Escape pauses, returns to the menu or pops the top
 * panel. Completion moves from the done panel through an optional interstitial ad to the
 * level-done panel, and moving on may first show a rate dialog depending on OptionsManager.askRate
 * and a connectivity check. The static paused flag and GameStatics.blockIsBusy follow whether the
 * game panel is visible.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class GameUIEvents : MonoBehaviour
{
	public GameObject gamePanel;
	public GameObject pausePanel;
	public GameObject donePanel;
	public GameObject levelDonePanel;
	public GameObject optionsPanel;
	public GameObject videoButton;
	public GameObject userBlocksObj;
	public GameObject doubleCashButtonObj;
	public CanvasGroup canvasGroup;
	public GameObject RateDialog;
	
	private ToweerHeight th;
	private LevelScore levelScore;
	private LevelInfo li;
	private static UnityAction cb;
	public static bool paused = false;
	
	public event UnityAction OnButtonCompleteClick;

	void Start ()
	{
		doubleCashButtonObj.SetActive (!PlayerPrefsEncypted.getInstance().doubleCash);
		th = gameObject.GetComponent<ToweerHeight> ();
		levelScore = gameObject.GetComponent<LevelScore> ();
		li = gameObject.GetComponent<LevelInfo> ();
		gamePanel.SetActive (true);
		donePanel.SetActive (false);
		levelDonePanel.SetActive (false);
		optionsPanel.SetActive (false);
		GameStatics.blockIsBusy = false;
		GameObject.Find ("HelpCamera").GetComponent<Camera> ().enabled = false;
		BackStack.Clear ();
		BackStack.Push (gamePanel, true);
		OptionsManager.Init ();
	}

	public void SetDoubleCash ()
	{
		// Passes twice the current income to AddIncome, then hides the button, which only Start
		// shows again.
		levelScore.AddIncome (levelScore.Income * 2);
		doubleCashButtonObj.SetActive (false);
	}

	public void OnButtonPause ()
	{
		gamePanel.SetActive (false);
		pausePanel.SetActive (true);
		BackStack.Push (pausePanel, true);
		// The banner layout is saved before the pause banner is shown; OnButtonResume switches
		// back to the in-game banner.
		AdMob.SaveBanners (false);
		AdMob.SetBanners (false, false, true);
	}

	public void OnButtonResume ()
	{
		BackStack.Pop ();
		AdMob.SetBanners (false, true, false);
	}
	
	public void OnButtonMenu ()
	{
		levelScore.EndAnimation ();
		AdMob.HideAllBanners (); 
		Loading.Load ("MainMenu");
	}

	public void OnButtonReset ()
	{
		levelScore.EndAnimation ();
		AdMob.HideAllBanners (); 
		Loading.Load ("Level1");
	}

	public void OnButtonNext ()
	{
		levelScore.EndAnimation ();
		//Load Main Menu If last level completed
		if (li.levelIndex >= GameStatics.levelsCount) {
			GameStatics.menuWidow = MenuWindows.Levels;
			Loading.Load ("MainMenu");
		} else {
			OnNextLevel ();
		}
	}
	
	public void OnNextLevel ()
	{
		LevelsController.LevelIndex = li.levelIndex + 1;
		switch (OptionsManager.askRate) {
		case OptionsManager.AskRate.LATER:
			// For example, with lastAskRateLevel 7 the dialog can return from level 12, since
			// addLaterLevel is 5.
			if (LevelsController.LevelIndex >= OptionsManager.lastAskRateLevel + GameStatics.addLaterLevel) {
				// The rate dialog needs a successful request; when offline, the next level loads
				// directly.
				StartCoroutine (checkInternetConnection ((isConnected) => {
					if (isConnected) {
						ShowRateDialog ();
					} else {
						StartNextLevel ();
					}
				}));
			} else {
				StartNextLevel ();
			}
			break;
		case OptionsManager.AskRate.ASK:
			if (LevelsController.LevelIndex >= GameStatics.startAskRateLevel) {
				StartCoroutine (checkInternetConnection ((isConnected) => {
					if (isConnected) {
						ShowRateDialog ();
					} else {
						StartNextLevel ();
					}
				}));
			} else {
				StartNextLevel ();
			}
			break;
		default:
			StartNextLevel ();
			break;
		}
	}

	//Show first time "Rate dialog"
	private void ShowRateDialog ()
	{
		RateDialog.SetActive (true);
		BackStack.Push (RateDialog, true);
	}

	private void StartNextLevel ()
	{
		AdMob.HideAllBanners (); 
		Loading.Load ("Level1");
	}

	private IEnumerator checkInternetConnection (Action<bool> action)
	{
		WWW www = new WWW ("http://empty.torvira.example");
		yield return www;
		// Any request error counts as offline, and the request is disposed after the callback
		// runs.
		if (www.error != null) {
			action (false);
		} else {
			action (true);
		}
		www.Dispose ();
	}
	
	public void OnButtonComplete ()
	{
		//If demo then menu
		if (LevelsController.LevelIndex < 0) {
			GameStatics.menuWidow = MenuWindows.Shop;
			AdMob.HideAllBanners (); 
			Loading.Load ("MainMenu");
		} else {
			donePanel.SetActive (true);
			GameStatics.blockIsBusy = true;
			// Popping the done panel through this delegate lets blocks be dragged again.
			BackStack.Push (donePanel, false, delegate {
				GameStatics.blockIsBusy = false;
			});
			if (OnButtonCompleteClick != null) {
				OnButtonCompleteClick ();
			}
		}
	}
	
	public void OnButtonCompleteOk ()
	{
		th.enableMesure = false;
		GameStatics.blockIsBusy = true;
		// When an interstitial is ready, the canvas is made non-interactive until the ad closes,
		// and the closing handler unsubscribes itself after showing the level-done panel.
		if (AdMob.CheckInterstitial ()) {
			canvasGroup.interactable = false;
			AdMob.interstitialBannerView.AdClosing += InterstitialBannerView_AdClosing;
			AdMob.ShowInterstitial ();
		} else {
			ShowLevelCompleted ();
		}
	}
	
	void InterstitialBannerView_AdClosing (object sender, EventArgs e)
	{
		ShowLevelCompleted ();
		canvasGroup.interactable = true;
		AdMob.interstitialBannerView.AdClosing -= InterstitialBannerView_AdClosing;
	}
	
	private void ShowLevelCompleted ()
	{
		AdMob.SaveBanners (false);
		AdMob.SetBanners (true, false, false);
		videoButton.SetActive (true);
		li.UnlockLevel ();
		donePanel.SetActive (false);
		gamePanel.SetActive (false);
		levelDonePanel.SetActive (true);
		// BackStack is reset so the level-done panel is its only entry, which makes Escape go to
		// the main menu from here.
		BackStack.Clear ();
		BackStack.Push (levelDonePanel, true);
		// Scores the current tower height against the target and maximum target heights.
		levelScore.SetScore (th.currentHeight, th.targetHeight, th.targetMaxHeight);
	}

	public void OnButtonCompleteCancel ()
	{
		BackStack.Pop ();
		th.enableMesure = true;
		GameStatics.blockIsBusy = false;
	}

	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			int backStackCount = BackStack.getCount ();
			//last - do not pop it
			if (backStackCount == 1) {
				if (BackStack.IsLasEqual (levelDonePanel)) {
					OnButtonMenu ();
				} else {
					OnButtonPause ();
				}
			} else if (backStackCount == 0) {
				OnButtonMenu ();
			} else {
				// Leaving the pause panel by Escape also restores the in-game banner, as
				// OnButtonResume does.
				if (BackStack.IsLasEqual (pausePanel)) {
					AdMob.SetBanners (false, true, false);
				}
				BackStack.Pop ();
			}
		}
		//Pause detector
		if (gamePanel.activeSelf && paused) {
			// The flags change only on transitions of the game panel's visibility, so blockIsBusy
			// set elsewhere is not overwritten every frame.
			paused = false;
			GameStatics.blockIsBusy = false;
		} else if (!gamePanel.activeSelf && !paused) {
			paused = true;
			GameStatics.blockIsBusy = true;
		}
	}
	 
	void OnApplicationPause (bool pauseStatus)
	{
		// When the app goes to the background, the pause panel opens only if the game panel is
		// showing and BackStack holds just its base entry.
		if (pauseStatus == true && gamePanel.activeSelf && BackStack.getCount () == 1) {
			if (!pausePanel.activeSelf || !donePanel.activeSelf || !levelDonePanel.activeSelf) {
				OnButtonPause ();
			}
		}
	}
}
