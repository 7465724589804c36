/*
 * Configures the LevelsView on the same object in Awake. It passes the highest unlocked level,
 * builds the view, and on selection stores the level index, hides ad banners and loads the game
 * scene.
 */
using UnityEngine;

[RequireComponent (typeof (LevelsView))]
public class LevelsAdapter : MonoBehaviour {

	void Awake () {
		LevelsView lv = this.gameObject.GetComponent<LevelsView>();

		// RequireComponent adds a LevelsView to the object, so this check only guards against it
		// being missing when Awake runs.
		if (lv != null) {
			lv.levelsAvailable = PlayerPrefsEncypted.getInstance().maxLevel;
			
			lv.Build();
			
			lv.OnLevelSelected += delegate(int index) {
				GameStatics.menuWidow = MenuWindows.Levels;
				LevelsController.LevelIndex = index;
				
				AdMob.HideAllBanners();
				Loading.Load("Level1");
			};
		}
	}
}
