/*
 * Runs a sequence of tutorial stages, each a child object implementing ITutorialItem and
 * registered under its GetName value. Update polls the current item's BeginTrigger each frame
 * until it returns true, then polls EndTrigger. When EndTrigger returns true, it switches to the
 * item named by GetNextStage and polls BeginTrigger again.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialBase : MonoBehaviour {
	public GameObject initialStage;
	
	private Dictionary<string, ITutorialItem> items = new Dictionary<string, ITutorialItem>();

	private ITutorialItem currentItem;

	private bool stageBeginFlag = true;

	/* MonoBehaviour functions
	 */

	protected void Awake() {
		currentItem = initialStage.GetComponent(typeof(ITutorialItem)) as ITutorialItem;
		// Without a usable initial stage, Awake returns before registering children, and Update
		// then does nothing.
		if (currentItem == null) {
			Debug.LogError("Tutorial initial stage has no ITutorialItem implementations");
			return;
		}

		foreach (Transform child in transform) {
			var item = child.gameObject.GetComponent(typeof(ITutorialItem)) as ITutorialItem;
			if (item == null) {
				Debug.LogError("Tutorial stage '" + child.name + "' has no ITutorialItem implementations"); 
			} else {
				items.Add(item.GetName(), item);
				item.Init();
			}
		}
	}


	protected void Update() {
		if (currentItem != null) {
			if (stageBeginFlag) {
				if (currentItem.BeginTrigger()) {
					stageBeginFlag = false;
				}
			} else {
				if (currentItem.EndTrigger()) {
					var next = currentItem.GetNextStage();
					// A next name of length zero ends the tutorial; an unregistered name logs an
					// error and also ends it.
					if (next.Length == 0) {
						currentItem = null;
					} else if (items.ContainsKey(next)) {
						currentItem = items[next];
					} else {
						Debug.LogError("Stage '" + next + "' was not fount in sages list");
						currentItem = null;
					}

					stageBeginFlag = true;
				}
			}
		}
	}

	/* Tutorial functions
	 */

	public ITutorialItem GetItem(string name) {
		return items.ContainsKey(name) ? items[name] : null;
	}
}
