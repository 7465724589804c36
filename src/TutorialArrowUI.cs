/*
 * UI version of the arrow hook. Hook remembers the first parent, reparents to a RectTransform and
 * sets anchoredPosition to the parent's sizeDelta times pivot plus offset, applies the angle and
 * activates. Unhook restores the parent, zeroes position and rotation, and deactivates.
 */
using UnityEngine;

public class TutorialArrowUI : MonoBehaviour {
	private RectTransform defaultParent;
	private bool hooked;

	public void Hook(RectTransform parent, Vector2 pivot, float angle, Vector2 offset) {
		if (transform.parent == parent)
			return;

		if (hooked) {
			Unhook();
		} else {
			defaultParent = (RectTransform)transform.parent;
		}

		transform.SetParent(parent);

		((RectTransform)transform).anchoredPosition = new Vector2(parent.sizeDelta.x * pivot.x + offset.x, parent.sizeDelta.y * pivot.y + offset.y);
		transform.eulerAngles = new Vector3(0, 0, angle);

		hooked = true;

		if (!gameObject.activeSelf)
			gameObject.SetActive(true);
	}

	public void Unhook() {
		transform.SetParent(defaultParent);
		((RectTransform)transform).anchoredPosition = Vector2.zero;
		transform.eulerAngles = Vector3.zero;
		gameObject.SetActive(false);
	}
}
