/*
 * Puts the scene into the freezing-tool demo state at start: hides every listed object, makes
 * every listed button non-interactive, and activates the freezing tool button and the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;


public class FreezingToolDemo : MonoBehaviour
{
	public GameObject[] toHide;
	public Button[] toDisable;
	public GameObject freezingToolButton;
	public GameObject tutorial;
	
	void Start()
	{
		Run();
	}
	
	public void Run()
	{
		foreach(GameObject obj in toHide)
		{
			if(obj.activeSelf)
			{
				obj.SetActive(false);
			}
		}

		foreach(Button btn in toDisable)
		{
			btn.interactable = false;
		}
		if(!freezingToolButton.activeSelf)
		{
			freezingToolButton.SetActive(true);
		}
		
		if(!tutorial.activeSelf)
		{
			tutorial.SetActive(true);
		}
	}
}
