/*
 * Runs a timed daily-bonus round. Run hides and disables the listed UI, shows the timer label and
 * starts a countdown from timerInterval. Update ticks the countdown down while the game is not
 * paused. At zero it stores the tower height as the bonus score, selects the FreeCash menu window
 * and loads the main menu.
 */
using UnityEngine;
using UnityEngine.UI;


public class DailyBonus : MonoBehaviour
{
		public GameObject[] toHide;
		public Button[] toDisable;
		public Text timerLabel;
		public ToweerHeight towerHeight;

		private bool timeStarted;
		private float timerCounter = 0f;
		public float timerInterval = 60f;

		private void Start ()
		{
				Run ();
		}

		public void Run ()
		{
				foreach (GameObject obj in toHide) {
						if (obj.activeSelf) {
								obj.SetActive (false);
						}
				}
				
				foreach (Button btn in toDisable) {
						btn.interactable = false;
				}
				
				if (!timerLabel.gameObject.activeSelf) {
						timerLabel.gameObject.SetActive (true);
				}
				
				timerCounter = timerInterval;
				timeStarted = true;
		}
		
		private void ReturnResult ()
		{
				GameStatics.dailyBonusScore = towerHeight.height;
				GameStatics.menuWidow = MenuWindows.FreeCash;
				
				Application.LoadLevel ("MainMenu");
		}
		
		private void Update ()
		{
				if (timeStarted && !GameUIEvents.paused) {
						timerCounter -= Time.deltaTime;

						if (timerCounter <= 0.0f) {
								timerCounter = 0.0f;
								ReturnResult ();
						} 

						// Formats the remaining time as mm:ss. For example, 75.4 s gives 1 minute
						// and FloorToInt(15.4) = 15 seconds, shown as 01:15.
						int minutes = Mathf.FloorToInt (timerCounter / 60F);
						int seconds = Mathf.FloorToInt (timerCounter - minutes * 60);
						string niceTime = string.Format ("{0:00}:{1:00}", minutes, seconds);
			
						timerLabel.text = niceTime;
				}
		}
}
