/*
 * Exposes BackStack.Pop as an instance method that UI events can call.
 */
using UnityEngine;

public class BackStackEvents : MonoBehaviour {
	public void Pop() {
		BackStack.Pop ();
	}
}
