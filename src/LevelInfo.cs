/*
 * Raises the stored highest unlocked level to the level after this one, and saves it only when it
 * grows.
 */
using UnityEngine;

public class LevelInfo : MonoBehaviour {

	public int levelIndex = 1;

	public void UnlockLevel() {
		int nextLvlIdx = levelIndex + 1;

		if (PlayerPrefsEncypted.getInstance().maxLevel < nextLvlIdx) {

			PlayerPrefsEncypted.getInstance().maxLevel = nextLvlIdx;
			PlayerPrefsEncypted.getInstance().Save();
		}
	}
}
