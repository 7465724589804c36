/*
 * Puts the scene into the crane-copter demo state at start: hides every listed object, makes every
 * listed button non-interactive, and activates the crane-copter button and the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;


public class CraneCopterDemo : MonoBehaviour
{
	public GameObject[] toHide;
	public Button[] toDisable;
	public GameObject craneCopterButton;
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
		
		if(!craneCopterButton.activeSelf)
		{
			craneCopterButton.SetActive(true);
		}

		if(!tutorial.activeSelf)
		{
			tutorial.SetActive(true);
		}
	}
}
