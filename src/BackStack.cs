/*
 * Keeps a static stack of UI panels for back navigation, with the newest panel at index 0.
 * PushExecute activates the new panel, hides the current one when hide is true, and records it.
 * Pop closes the top panel, runs its callback, and reactivates the panel below when the popped
 * item was pushed with hide. After every push or pop, a top panel tagged Pause sets Time.timeScale
 * to 0 and any other panel sets it to 1; a top panel named BlocksPanel also has its pager laid
 * out again.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public static class BackStack {
	public class BackStackItem {
		public GameObject gameObj;
		public UnityAction OnPopAction;
		public bool hide = true;
	}

	private static List<BackStackItem> backStackList = new List<BackStackItem> ();

	public static void Push(GameObject gameObj, bool hide = true) {
		// Pushing the panel already on top is ignored, so repeated taps don't stack duplicates.
		if (backStackList.Count > 0 && backStackList[0].gameObj == gameObj)
			return;

		pushBackStackList (new BackStackItem () {gameObj = gameObj, hide = hide});
	}

	static void pushBackStackList (BackStackItem item) {
		backStackList.Insert (0, item);

		checkPauseGame ();
		checkBlocksPanel ();
	}

	static void checkPauseGame() {
		if (backStackList.Count > 0) {
			BackStackItem item = backStackList[0];
			if (item.gameObj.tag == "Pause") {
				Time.timeScale = 0f;
			} else {
				Time.timeScale = 1f;
			}
		}
	}

	static void checkBlocksPanel() {
		if (backStackList.Count > 0) {
			BackStackItem item = backStackList[0];
			if (item.gameObj.name == "BlocksPanel") {
				Debug.Log ("On Block Panel");
				item.gameObj.GetComponentInChildren<HorizontalScrollPager>().Build();			}
		}
	}

	static void popBackStackList () {
		backStackList.RemoveAt (0);

		checkPauseGame ();

		checkBlocksPanel ();
	}

	public static void Push(GameObject gameObj, bool hide, UnityAction onPop) {
		if (backStackList.Count > 0 && backStackList[0].gameObj == gameObj)
			return;
		
		pushBackStackList (new BackStackItem () {gameObj = gameObj, hide = hide, OnPopAction = onPop});
	}
	
	public static void PushExecute (GameObject gameObj, bool hide = true) {
		if (backStackList.Count > 0 && backStackList[0].gameObj == gameObj)
			return;

		if (hide && backStackList.Count > 0) {
			backStackList[0].gameObj.SetActive (false);
		}
		gameObj.SetActive (true);
		Push (gameObj, hide);
	}

	public static void PushExecute (GameObject gameObj, bool hide, UnityAction onPop) {
		if (backStackList.Count > 0 && backStackList[0].gameObj == gameObj)
			return;

		if (hide && backStackList.Count > 0) {
			backStackList[0].gameObj.SetActive (false);
		}
		gameObj.SetActive (true);
		Push (gameObj, hide, onPop);
	}

	public static void Pop() {
		// The last remaining panel is never popped; with one item or none this does nothing.
		if (backStackList.Count > 1) {
			BackStackItem itemNext = backStackList[0];
			BackStackItem itemPrevious = backStackList[1];
			if (itemNext.OnPopAction != null)
				itemNext.OnPopAction.Invoke();
			itemNext.gameObj.SetActive (false);
			if (itemNext.hide) {
				itemPrevious.gameObj.SetActive (true);
			}
			popBackStackList ();
		}
	}

	public static int getCount ()
	{
		return backStackList.Count;
	}

	/// <summary>
	/// Empties the list only, leaving panel activity and time scale as they are.
	/// </summary>
	public static void Clear() {
		backStackList.Clear ();
	}

	/// <summary>
	/// Precondition: the stack isn't empty, because index 0 is read directly.
	/// </summary>
	public static bool IsLasEqual(GameObject gameObject)
	{
		return backStackList[0].gameObj == gameObject;
	}
}
