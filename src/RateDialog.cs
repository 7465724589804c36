/*
 * Handles the rate prompt's buttons. Each one stores the choice in OptionsManager and saves it.
 * All but OnRateReset then move on to the next level or the level menu.
 */
using UnityEngine;

public class RateDialog : MonoBehaviour {
    
    public void OnRate() {
        OptionsManager.askRate = OptionsManager.AskRate.NEVER;
        OptionsManager.Save();
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.torvira.trashtower");
		StartNextLevel();
    }

    public void OnLater() {
        OptionsManager.askRate = OptionsManager.AskRate.LATER;
        // Stores the level index at which the prompt was postponed.
        OptionsManager.lastAskRateLevel = LevelsController.LevelIndex;
        OptionsManager.Save();
        StartNextLevel();
    }
    public void OnNever() {
        OptionsManager.askRate = OptionsManager.AskRate.NEVER;
        OptionsManager.Save();
        StartNextLevel();
    }

    private void StartNextLevel() {
        // While LevelIndex is within levelsCount, banners are hidden and the "Level1" scene loads.
        // Past that point, the main menu opens on the levels window.
        if (LevelsController.LevelIndex <= GameStatics.levelsCount) {
            AdMob.HideAllBanners();
            Loading.Load("Level1");
        } else {
            GameStatics.menuWidow = MenuWindows.Levels;
            Loading.Load("MainMenu");
        }
    }

    /// <summary>
    /// Returns the options to their initial state, so the prompt can be asked again.
    /// </summary>
    public void OnRateReset() {
        OptionsManager.askRate = OptionsManager.AskRate.ASK;
        OptionsManager.lastAskRateLevel = 0;
        OptionsManager.Save();
    }
}
