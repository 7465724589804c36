/*
 * Fills a grid with one button per level. Unlocked levels up to the stored maximum get numbered
 * buttons that load the game scene; the remaining levels get locked buttons with no action.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Levels : MonoBehaviour
{
	public GameObject levelUnlockedButton;
	public GameObject levelLockedButton;
	private float maxPressDistance;
	
	void Start()
	{
		// Screen.height is an int, so this divides as integers before storing the value as a
		// float.
		this.maxPressDistance = Screen.height / 5;

		PrintLeveles();
	}
	
	public void PrintLeveles()
	{
		foreach (Transform child in transform)
		{
			// Clears any old buttons so calling this again rebuilds the grid instead of adding to
			// it.
			Destroy(child.gameObject);
		}
		
		var layout = gameObject.GetComponent<GridLayoutGroup>();
		
		float containerHeight;
		
		// Sizes the panel along the horizontal axis for ceil(levels / constraintCount) cells,
		// minus the trailing spacing. For example, cells of 100, spacing 20, 10 levels and 4 per
		// constraint give 120*3-20=340.
		containerHeight = 
			(layout.cellSize.x + layout.spacing.x) * 
				Mathf.Ceil(
					(float)GameStatics.levelsCount / layout.constraintCount) -
						layout.spacing.x;
		
		RectTransform levelsPanelTransform = (RectTransform)gameObject.transform;
		levelsPanelTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, containerHeight);
		
		int i;
		for (i = 1; i <= PlayerPrefsEncypted.getInstance().maxLevel && i <= GameStatics.levelsCount; i++)
		{
			GameObject levelButton = Instantiate(levelUnlockedButton) as GameObject;
			
			levelButton.transform.SetParent(transform, false);
	           
			Transform levelButtonText = levelButton.transform.Find("Text");
		    Text text = levelButtonText.GetComponent<Text>();
		    text.text = i.ToString();
		     
			// The loop variable is copied into j for the delegate; capturing i itself would give
			// every button the value i has after the loop.
			var j = i;

			levelButton.
				GetComponent<Button>().
					onClick.AddListener(delegate {
						this.SelectLevel(j);
					});
		}
		
		// Continues from where the unlocked loop stopped, so each level from 1 to levelsCount gets
		// exactly one button.
		for (; i <= GameStatics.levelsCount; i++) {
			GameObject levelButton = Instantiate(levelLockedButton) as GameObject;
			
			levelButton.transform.SetParent(transform, false);
		}
	}
	
	private void SelectLevel(int index) {
		GameStatics.menuWidow = MenuWindows.Levels;
		LevelsController.LevelIndex = index;
		
		// Every level loads the same "Level1" scene, and the chosen index travels through
		// LevelsController.LevelIndex.
		Loading.Load("Level1");
	}
	
	public class IntWrapper
	{
		public int value;
		
		public IntWrapper(int value)
		{
			this.value = value;
		}
	}
}
