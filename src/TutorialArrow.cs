/*
 * Attaches a world-space arrow to a target transform and detaches it again. Hook remembers the
 * first parent, reparents the arrow and places it at the target's sprite bounds size times pivot
 * plus offset (or pivot plus offset when there is no sprite) at z -1, then activates it. Unhook
 * restores that parent, zeroed and inactive.
 */
using UnityEngine;

public class TutorialArrow : MonoBehaviour {
	private Transform defaultParent;
	private bool hooked;

	public void Hook(Transform parent, Vector2 pivot, float angle, Vector2 offset) {
		if (transform.parent == parent)
			return;

		if (hooked) {
			Unhook();
		} else {
			defaultParent = transform.parent;
		}

		transform.SetParent(parent);

		var spriteRenderer = parent.GetComponent<SpriteRenderer>();
		if (spriteRenderer == null) {
			transform.localPosition = new Vector3(pivot.x + offset.x, pivot.y + offset.y, -1);
		} else {
			var size = spriteRenderer.bounds;
			transform.localPosition = new Vector3(size.size.x * pivot.x + offset.x, size.size.y * pivot.y + offset.y, -1);
		}

		transform.eulerAngles = new Vector3(0, 0, angle);

		hooked = true;

		if (!gameObject.activeSelf)
			gameObject.SetActive(true);
	}

	public void Unhook() {
		transform.SetParent(defaultParent);
		transform.localPosition = Vector3.zero;
		transform.eulerAngles = Vector3.zero;
		gameObject.SetActive(false);
	}
}
