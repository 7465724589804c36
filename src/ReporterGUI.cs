/*
 * Forwards each OnGUI call to the sibling Reporter component found in Awake.
 */
using UnityEngine;

public class ReporterGUI : MonoBehaviour
{

	private Reporter reporter;

	void Awake ()
	{
		reporter = gameObject.GetComponent <Reporter> ();
	}

	void OnGUI ()
	{
		reporter.OnGUIDraw ();
	}
}
