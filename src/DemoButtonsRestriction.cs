/*
 * Makes both demo buttons non-interactive in every scene except the one named MainMenu.
 */
using UnityEngine;
using UnityEngine.UI;

public class DemoButtonsRestriction : MonoBehaviour
{
	public Button demo1;
	public Button demo2;
	// Use this for initialization
	void Start ()
	{
		if (Application.loadedLevelName!="MainMenu") 
		{
			demo1.interactable=demo2.interactable=false;
		}
	}
}
