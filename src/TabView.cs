/*
 * Shows one panel at a time: Start hides all panels and shows the current one, and a valid tab
 * index swaps it in; out-of-range indexes are ignored.
 */
using UnityEngine;

public class TabView : MonoBehaviour
{
    public GameObject[] panels;
    private int preIndex = 0;

    void Start()
    {
        foreach (GameObject panel in panels)
        {
            panel.SetActive(false);
        }
        panels[preIndex].SetActive(true);
    }

    public void OnPanelTabClick(int index)
    {
        if (index >= 0 && index < panels.Length)
        {
            panels[preIndex].SetActive(false);
            panels[index].SetActive(true);
            preIndex = index;
        }
    }
}
